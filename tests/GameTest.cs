using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a clean engine and the game's statics as they are at launch, then the main menu.
public abstract class GameTest
{
    // The game's statics as they are before it runs.
    static readonly List<(FieldInfo, object)> launch = typeof(MenuManager).Assembly.GetTypes()
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        .Where(f => !f.IsInitOnly && !f.IsLiteral)
        .Select(f => (f, f.GetValue(null))).ToList();

    protected readonly StringWriter output = new StringWriter();

    protected GameTest()
    {
        Engine.Reset();
        foreach (var (field, value) in launch)
        {
            field.SetValue(null, value);
        }
        Console.SetOut(output);
        Scenes.Register();
        SceneManager.LoadScene(0);
        Engine.Run(2 / 60f);
    }

    // The main menu again, as a player who has reached this level would find it.
    protected static void Unlock(int levels)
    {
        PlayerPrefs.SetInt("UnlockedLevels", levels);
        SceneManager.LoadScene(0);
        Engine.Run(2 / 60f);
    }

    protected static void Do(params string[] commands)
    {
        foreach (var command in commands)
        {
            Program.Command(command);
        }
    }

    protected static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    protected static string Text(string name) => Find<UnityEngine.UI.Text>(name).text;

    protected static bool Shown(string name) => GameObject.Find(name) != null;

    protected static int Scene => SceneManager.GetActiveScene().buildIndex;
}
