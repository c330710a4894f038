// The start: does the engine's part for the game. It builds the scenes, loads scene 0, then reads
// one command a line, runs the frames it asks for and prints the screen.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// The order matters: Command looks up the argument's index here, 0 left, 1 right, 2 up, 3
    /// down, and uses it to pick the input axis, its sign and the swipe step.
    /// </summary>
    static readonly string[] Directions = { "left", "right", "up", "down" };

    public static void Main()
    {
        // LoadScene only queues scene 0. The first Frame builds the menu at its end. The second
        // sends OnEnable and Start to the new behaviours, so the first printed screen shows their
        // effects.
        Scenes.Register();
        SceneManager.LoadScene(0);
        Engine.Frame();
        Engine.Frame();
        Print();
        string line;
        // Input ends at end of stream or at a line that reads "quit" after trimming, and
        // PlayerPrefs are written only after that.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Command(line);
            Print();
        }
        PlayerPrefs.Save();
    }

    public static void Command(string line)
    {
        // A limit of 2 keeps everything after the first space as one argument, so "tap Level1"
        // gives "Level1". An empty line gives the word "" and falls through to the help text.
        var words = line.Trim().Split(' ', 2);
        var arg = words.Length > 1 ? words[1].Trim() : "";
        int direction = Array.IndexOf(Directions, arg);
        switch (words[0])
        {
            case "tap":
                // Engine.Objects holds only objects active in their hierarchy, so a button under
                // an inactive canvas reports "no button". If two buttons share a name, the first
                // one listed wins.
                var button = Engine.Objects.Select(o => o.GetComponent<Button>()).FirstOrDefault(b => b && b.name == arg);
                if (!button)
                {
                    Console.WriteLine("no button " + arg + " on screen");
                }
                else if (!button.interactable)
                {
                    Console.WriteLine(arg + " is locked");
                }
                else
                {
                    button.onClick.Invoke();
                    // Math.Round(2/60 * 60) is 2 frames. That is enough for a scene load queued by
                    // a listener to happen at the end of the first frame and for the new scene's
                    // Start to run in the second.
                    Engine.Run(2 / 60f);
                }
                break;
            case "key" when direction >= 0:
                // Left (0) and right (1) set Horizontal, and up and down set Vertical. Indexes 0
                // and 3 give -1 and the others +1, so "key up" sets Vertical to +1. Input is
                // cleared after every frame, so the key lasts one frame.
                Input.axes[direction < 2 ? "Horizontal" : "Vertical"] = direction % 3 == 0 ? -1 : 1;
                Engine.Frame();
                break;
            case "swipe" when direction >= 0:
                // A touch that begins, moves for ten frames and ends.
                var step = new Vector2[] { new Vector2(-30, 0), new Vector2(30, 0), new Vector2(0, 30), new Vector2(0, -30) }[direction];
                // Eleven frames with one touch each: Began at i 0, Moved for 1 to 9, Ended at 10,
                // ending 300 units from (500, 500). For example, "swipe left" ends at (200, 500).
                for (int i = 0; i <= 10; i++)
                {
                    var phase = i == 0 ? TouchPhase.Began : i == 10 ? TouchPhase.Ended : TouchPhase.Moved;
                    Input.touches.Add(new Touch { phase = phase, position = new Vector2(500 + step.x * i, 500 + step.y * i) });
                    Engine.Frame();
                }
                break;
            // The invariant culture makes "0.5" parse the same way on every locale. A value that
            // does not parse falls through to the help text.
            case "wait" when float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds):
                Engine.Run(seconds);
                break;
            case "look":
                // UI objects are built with a RectTransform, so this lists only the world objects.
                foreach (var o in Engine.Objects.Where(o => !(o.transform is RectTransform)))
                {
                    Console.WriteLine($"  {o.name} at {o.transform.position} rotation {o.transform.eulerAngles} scale {o.transform.localScale}");
                }
                break;
            default:
                Console.WriteLine("commands: tap NAME, key left|right|up|down, swipe left|right|up|down, wait SECONDS, look, quit");
                break;
        }
    }

    /// <summary>
    /// Each active object may print several lines, one for each of these components it carries.
    /// </summary>
    static void Print()
    {
        Console.WriteLine("scene " + SceneManager.GetActiveScene().buildIndex);
        foreach (var o in Engine.Objects)
        {
            var text = o.GetComponent<Text>();
            var button = o.GetComponent<Button>();
            var image = o.GetComponent<Image>();
            var slider = o.GetComponent<Slider>();
            if (text)
            {
                // Newlines are flattened so a label stays on one line, and the alpha is shown only
                // when the text is partly transparent.
                Console.WriteLine($"  {o.name}: {text.text.Replace("\n", " ").Trim()}" + (text.color.a < 1 ? $" (alpha {text.color.a:F2})" : ""));
            }
            if (button)
            {
                Console.WriteLine($"  [{o.name}]" + (button.interactable ? "" : " (locked)"));
            }
            if (image)
            {
                Console.WriteLine($"  {o.name}: {image.color}");
            }
            if (slider)
            {
                Console.WriteLine($"  {o.name}: {slider.value:F1}/{slider.maxValue:F1}");
            }
        }
        // Find returns only an active object, so this block prints only in level scenes, where a
        // Player is built.
        var player = GameObject.Find("Player");
        if (player)
        {
            var controller = player.GetComponent<PlayerController>();
            Console.WriteLine($"  player: rail {controller.rail()}, {controller.state_}, at {player.transform.position}, skin {player.GetComponent<Renderer>().material?.name}");
        }
        var audio = UnityEngine.Object.FindObjectOfType<AudioManager>();
        // With no active AudioManager, the implicit bool is false and music reads "off". The
        // banner flag comes from the ad service's Banner class.
        Console.WriteLine($"  skybox {RenderSettings.skybox?.name}; music {(audio && audio.musicSource.isPlaying ? "playing" : "off")}; banner {(Advertisement.Banner.isShowing ? "shown" : "hidden")}");
    }
}
