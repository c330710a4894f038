// The game's scenes in build order, as the engine would load them: scene 0 the main menu, then
// the levels, each from a text map (a row a stretch of track, a character a rail), and the assets.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Register must run before the first LoadScene. Engine.Scenes is indexed by build index, so index
/// 0 builds the menu and index i builds Level(i) from Maps[i - 1].
/// </summary>
public static class Scenes
{
    // c coin, S special coin, B block, H high block, F finish, 1-4 tutorial triggers.
    static readonly string[] Maps =
    {
        ".c. .c. .1. .B. c.c .2. B.B .c. .3. BBB ... .c. .4. HHH ... .S. .F.",
        ".c. cB. c.c cS. S.c ... .F.",
        "... c.c .B. .c. .F."
    };

    /// <summary>
    /// These prefabs and clips are made once in Register and handed to each level's player and
    /// pickups, so a level built before Register would get nulls.
    /// </summary>
    static GameObject dust, railChange;
    static AudioClip music, jump, coin;

    public static void Register()
    {
        Engine.Scenes.Add(MainMenu);
        for (int i = 1; i <= Maps.Length; i++)
        {
            // A fresh copy per pass: the for variable is shared by all passes, so capturing i
            // would make every builder use Maps.Length + 1.
            int level = i;
            Engine.Scenes.Add(() => Level(level));
        }
        music = new AudioClip { name = "Music" };
        jump = new AudioClip { name = "Jump" };
        coin = new AudioClip { name = "Coin" };
        // These clips are only registered under their paths, so Resources.Load("Audio/Explosion")
        // returns them; Engine.Asset takes only GameObjects out of the scene.
        Engine.Asset(new AudioClip { name = "Explosion" }, "Audio/Explosion");
        Engine.Asset(new AudioClip { name = "FireworksSound" }, "Audio/FireworksSound");
        Effect("DeathExplosion", 1, false, typeof(CFX_Demo_RandomDirectionTranslate)).GetComponent<CFX_Demo_RandomDirectionTranslate>().gravity = true;
        Effect("Fireworks", 1, true, typeof(CFX_AutoStopLoopedEffect), typeof(CFX_Demo_Translate));
        // Dust and RailChange are kept in fields for the player. DeathExplosion and Fireworks are
        // reachable only through Resources.Load under "Particles/".
        dust = Effect("Dust", 0.5f, false, typeof(CFX_Demo_RandomDir));
        dust.GetComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = true;
        railChange = Effect("RailChange", 0.3f, false, typeof(CFX_AutoRotate));
        railChange.GetComponent<CFX_AutoRotate>().rotation = new Vector3(0, 0, 360);
    }

    static GameObject Effect(string name, float duration, bool loop, params Type[] scripts)
    {
        // The two Prepends put ParticleSystem first and the auto-destruct script second, ahead of
        // the given scripts, so every effect gets both and GetComponent<ParticleSystem> finds the
        // system.
        var effect = new GameObject(name, scripts.Prepend(typeof(CFX_AutoDestructShuriken)).Prepend(typeof(ParticleSystem)).ToArray());
        var particles = effect.GetComponent<ParticleSystem>();
        particles.duration = duration;
        particles.loop = loop;
        // Engine.Asset takes the effect out of the scene, so its scripts do not run until it is
        // instantiated; the path lets Resources.Load("Particles/Dust") find it.
        return Engine.Asset(effect, "Particles/" + name);
    }

    static GameObject Ui(string name, GameObject parent, bool active = true)
    {
        // The RectTransform marks the object as UI, which the host's "look" skips. A null parent
        // makes it a root, and an inactive one hides all its children from Engine.Objects.
        var ui = new GameObject(name, typeof(RectTransform));
        ui.transform.SetParent(parent?.transform);
        ui.SetActive(active);
        return ui;
    }

    static Text Label(string name, GameObject parent, string text = "")
    {
        var label = Ui(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// On a click, listeners run in the given order. For example, "Options" first records that the
    /// player came from the main menu, then hides it, then shows the options canvas.
    /// </summary>
    static Button Press(string name, GameObject parent, params UnityAction[] calls)
    {
        var button = Ui(name, parent).AddComponent<Button>();
        foreach (var call in calls)
        {
            button.onClick.AddListener(call);
        }
        return button;
    }

    /// <summary>
    /// Position is world space. localScale also sets the box size that colliders use for overlap,
    /// so a Block of scale (1.5, 1, 1) is 1.5 units wide.
    /// </summary>
    static GameObject Thing(string name, Vector3 position, Vector3 scale, params Type[] types)
    {
        var thing = new GameObject(name, types);
        thing.transform.position = position;
        thing.transform.localScale = scale;
        return thing;
    }

    // A serialized field as the scene file sets it.
    static void Set(object target, string field, object value)
    {
        // Looks up a non-public instance field on the runtime type by exact name. An unknown name
        // gives a null FieldInfo and SetValue throws; a value of the wrong type, such as a boxed
        // int for a float field, throws an ArgumentException.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    static void MainMenu()
    {
        var manager = new GameObject("MenuManager");
        var menu = manager.AddComponent<MenuManager>();
        var keep = manager.AddComponent<DontDestroyScript>();
        // Eleven materials: indices 0 to 8 are named Skybox0 to Skybox8, and 9 and 10 are Skin9
        // and Skin10, the same naming the shop items use below.
        menu.Materials = Enumerable.Range(0, 11).Select(i => new Material { name = (i < 9 ? "Skybox" : "Skin") + i }).ToArray();

        var canvas = Ui("MenuCanvas", null);
        var main = Ui("MainMenu", canvas);
        // Only MainMenu starts visible. Options, pause and the HUD start inactive and are switched
        // by the button listeners.
        var options = Ui("OptionsMenu", canvas, false);
        var pause = Ui("PauseMenu", canvas, false);
        var hud = Ui("Hud", canvas, false);
        menu.MainMenuCanvas = main;
        menu.OptionsMenuCanvas = options;
        menu.PauseMenuCanvas = pause;
        menu.LevelText = Label("LevelText", canvas).gameObject;
        menu.Coins = Label("Coins", hud);
        menu.SpecialCoins = Label("SpecialCoins", hud);
        // PauseGame runs before the pause canvas is shown.
        Press("Pause", hud, menu.PauseGame, () => menu.EnableCanvas(pause));
        Press("Options", main, () => menu.SetWasPlayerOnMainMenu(true), () => menu.DisableCanvas(main), () => menu.EnableCanvas(options));
        menu.MusicEnabledButton = Press("MusicEnabled", options, menu.DisableMusic).gameObject;
        menu.MusicDisabledButton = Press("MusicDisabled", options, menu.EnableMusic).gameObject;
        menu.SfxEnabledButton = Press("SfxEnabled", options, menu.DisableSFX).gameObject;
        menu.SfxDisabledButton = Press("SfxDisabled", options, menu.EnableSFX).gameObject;
        menu.RetryEnabledButton = Press("RetryEnabled", options, menu.DisableAutoRetry).gameObject;
        menu.RetryDisabledButton = Press("RetryDisabled", options, menu.EnableAutoRetry).gameObject;
        // Each option has an enabled and a disabled button; hiding the disabled ones leaves one of
        // each pair on screen.
        menu.MusicDisabledButton.SetActive(false);
        menu.SfxDisabledButton.SetActive(false);
        menu.RetryDisabledButton.SetActive(false);
        Press("Back", options, menu.ReturnFromOptions);
        Press("Resume", pause, menu.ResumeGame, () => menu.DisableCanvas(pause));
        Press("PauseOptions", pause, () => menu.SetWasPlayerOnMainMenu(false), () => menu.DisableCanvas(pause), () => menu.EnableCanvas(options));
        Press("Restart", pause, menu.ReloadLevel);
        // DestroyAll runs before loading scene 0, so objects carried into the level are handled
        // before the menu is rebuilt.
        Press("PauseMainMenu", pause, keep.DestroyAll, () => menu.LoadLevel(0));

        var events = new GameObject("EventSystem");
        var sound = new GameObject("AudioManager");
        var audio = sound.AddComponent<AudioManager>();
        // Two AudioSources sit on one object: the first is the looping music, the second the
        // effects source.
        audio.musicSource = sound.AddComponent<AudioSource>();
        audio.musicSource.clip = music;
        audio.musicSource.loop = true;
        audio.SfxSource = sound.AddComponent<AudioSource>();
        menu.audioManager = audio;
        var banner = new GameObject("Banner", typeof(BannerAdScript), typeof(InterstitialAdsScript));
        banner.GetComponent<InterstitialAdsScript>().win_ad_freq_ = 1;
        banner.GetComponent<InterstitialAdsScript>().death_ad_freq_ = 2;
        // The keeper gets the objects that must outlive a level load; the level buttons call its
        // DontDestroy before LoadLevel.
        keep.MenuManager = manager;
        keep.MenuCanvas = canvas;
        keep.EventSystem = events;
        keep.audioManager = sound;
        keep.banner = banner;

        // LevelSelect is a root of its own, outside MenuCanvas, so hiding the main menu does not
        // hide the list.
        var list = Ui("LevelList", Ui("LevelSelect", null));
        list.AddComponent<SliderControl>();
        for (int i = 1; i <= Maps.Length; i++)
        {
            int level = i;
            // Click order: keep the persistent objects, hide the main menu, show the HUD, then
            // queue the level load.
            var button = Press("Level" + level, list, keep.DontDestroy, () => menu.DisableCanvas(main), () => menu.EnableCanvas(hud), () => menu.LoadLevel(level));
            // Buttons start locked, and until something sets interactable the host's "tap" reports
            // the level as locked. Each gets UnlockLevels with its level number.
            button.interactable = false;
            button.gameObject.AddComponent<UnlockLevels>().id_ = level;
        }

        var shop = Ui("ShopMenu", null, false);
        Press("Shop", main, () => menu.EnableCanvas(shop));
        var coinNumber = Label("CoinNumber", shop);
        var confirm = Ui("Confirm", shop, false);
        var buy = Press("Buy", confirm);
        // Added after Press because ConfirmationMenu lives on the Buy button's own object, which
        // exists only once Press returns. ConfirmButtonPress runs before the confirm panel closes.
        buy.onClick.AddListener(buy.gameObject.AddComponent<ConfirmationMenu>().ConfirmButtonPress);
        buy.onClick.AddListener(() => menu.DisableCanvas(confirm));
        Press("Cancel", confirm, () => menu.DisableCanvas(confirm));
        // Item ids below 9 are skyboxes with type 1, the rest skins with type 0; for example, (10,
        // 500) is Skin10 at price 500.
        foreach (var (id, price) in new[] { (0, 0), (1, 300), (9, 0), (10, 500) })
        {
            var name = (id < 9 ? "Skybox" : "Skin") + id;
            var item = Ui(name, shop).AddComponent<ItemBuy>();
            item.itemID_ = id;
            item.price_ = price;
            item.type_ = id < 9 ? 1 : 0;
            item.gameObject.AddComponent<Button>().onClick.AddListener(item.AssignItem);
            // AssignItem runs first, then the confirm panel opens, so Buy acts on the item tapped
            // last.
            item.GetComponent<Button>().onClick.AddListener(() => menu.EnableCanvas(confirm));
            // Each item's price label and coin image start hidden.
            Label(name + "Price", item.gameObject).gameObject.SetActive(false);
            Ui(name + "Coin", item.gameObject, false).AddComponent<Image>();
        }
        var store = new GameObject("Store").AddComponent<Purchaser>();
        Press("RemoveAds", shop, store.BuyRemoveAds);
        Press("Restore", shop, store.RestorePurchases);
        // The shop's coin label is given to the earn-coins script.
        var earn = Offer<EarnCoinsAd>(shop, "EarnCoins", menu, "You got 500 coins!", out var earned);
        earn.earn_coins_panel_ = earned;
        earn.coinNumber_ = coinNumber;
        Offer<DoubleCoinsAd>(shop, "DoubleCoins", menu, "Your next 15 levels give double coins!", out var doubled).double_coins_panel_ = doubled;
        Press("CloseShop", shop, () => menu.DisableCanvas(shop));

        // An empty object at the origin that the menu camera rotates around.
        var centre = new GameObject("Centre");
        var camera = Thing("Main Camera", new Vector3(0, 2, -10), Vector3.one, typeof(CFX_Demo_RotateCamera));
        camera.GetComponent<CFX_Demo_RotateCamera>().rotationCenter = centre.transform;
    }

    // A rewarded video offer: its button, the ask panel whose watch button holds the ad script, and the done panel.
    static T Offer<T>(GameObject shop, string name, MenuManager menu, string done, out GameObject donePanel) where T : MonoBehaviour
    {
        var ask = Ui(name + "Ask", shop, false);
        donePanel = Ui(name + "Done", shop, false);
        // Declared before the buttons because their lambdas capture the variable and read it only
        // when clicked, after it is assigned. It is dynamic because T is only known as a
        // MonoBehaviour, so mm_, ask_panel_ and the panel methods bind at run time and throw if T
        // lacks them.
        dynamic ad = null;
        // The ad script is attached to this Watch button, whose first listener hides the ask
        // panel.
        var watch = Press("Watch" + name, ask, () => ad.hideAskPanel());
        ad = watch.gameObject.AddComponent<T>();
        ad.mm_ = menu;
        ad.ask_panel_ = ask;
        Press("No" + name, ask, () => ad.hideAskPanel());
        Label(name + "DoneText", donePanel, done);
        Press(name + "Ok", donePanel, () => ad.hidePanel());
        // The shop button only opens the ask panel. Its Done panel is returned through donePanel,
        // and the caller gives it to the ad script.
        Press(name, shop, () => ad.showAskPanel());
        return (T)ad;
    }

    static void Level(int level)
    {
        // Expects the MenuManager carried over from scene 0 by the level button's DontDestroy; its
        // keeper script sits on the same object.
        var menu = UnityEngine.Object.FindObjectOfType<MenuManager>();
        var keep = menu.GetComponent<DontDestroyScript>();
        // Rows are split on spaces; each row is a 5-unit stretch of track whose three characters
        // are the left, middle and right rails.
        var rows = Maps[level - 1].Split(' ');

        // At y 0.4 with height 0.8 the player spans 0 to 0.8, resting on the ground's top face at
        // y 0.
        var player = Thing("Player", new Vector3(0, 0.4f, 0), new Vector3(1, 0.8f, 1), typeof(Collider), typeof(Rigidbody), typeof(Renderer), typeof(PlayerController), typeof(LevelFinished));
        if (level == 1)
        {
            player.AddComponent<TutorialManager>();
        }
        var controller = player.GetComponent<PlayerController>();
        // Private serialized fields set through reflection, as a scene file would set them; the
        // values must be floats.
        Set(controller, "speed_", 10f);
        Set(controller, "jump_force_", 300f);
        Set(controller, "rail_gap_", 2f);
        Set(controller, "ducking_time_", 0.5f);
        Set(controller, "ducking_anim_time_", 0.1f);
        Set(controller, "turn_anim_time_", 0.15f);
        controller.a_jump_ = jump;
        controller.ps_falling_ = dust;
        controller.ps_change_rail_ = railChange;
        controller.ps_falling_pos_ = new Vector3(0, -0.4f, 0);
        controller.ps_change_rail_pos_left_ = new Vector3(0.5f, 0, 0);
        controller.ps_change_rail_pos_right_ = new Vector3(-0.5f, 0, 0);
        new GameObject("CurrentPoint").transform.SetParent(player.transform);

        Thing("Main Camera", new Vector3(0, 2.4f, -5), Vector3.one, typeof(CameraMovement)).GetComponent<CameraMovement>().offset_z_ = 5;
        Thing("Trail", new Vector3(0, 0.1f, -1), Vector3.one, typeof(ParticleSystem), typeof(ParticleComponentMovement)).GetComponent<ParticleComponentMovement>().offset = 1;
        // The last row sits at 10 + (rows - 1) * 5. For level 2's seven rows, end is 40, the z of
        // the F row and of FinalPoint.
        float end = 10 + (rows.Length - 1) * 5;
        // Centred at end / 2 with length end + 30, so the ground reaches 15 units past both the
        // start and the finish; for end 40 it spans z -15 to 55.
        Thing("Ground", new Vector3(0, -0.5f, end / 2), new Vector3(9, 1, end + 30), typeof(Collider));
        Thing("StartingPoint", new Vector3(0, 0.4f, 0), Vector3.one);
        Thing("FinalPoint", new Vector3(0, 0.4f, end), Vector3.one);
        for (int r = 0; r < rows.Length; r++)
        {
            for (int c = 0; c < 3; c++)
            {
                char ch = rows[r][c];
                // Column c sits at x (c - 1) * 2, so the rails are at -2, 0 and 2, matching
                // rail_gap_ 2; row r sits at z 10 + r * 5.
                var at = new Vector3((c - 1) * 2, 0.5f, 10 + r * 5);
                var track = new Vector3(0, 1, at.z);
                GameObject thing = ch switch
                {
                    'c' => Thing("Coin", at, Vector3.one * 0.5f, typeof(Collider), typeof(LowerCoins)),
                    'S' => Thing("SpecialCoin", at, Vector3.one * 0.5f, typeof(Collider), typeof(BigCoins)),
                    'B' => Thing("Block", at, new Vector3(1.5f, 1, 1), typeof(Collider)),
                    'H' => Thing("Block", at + new Vector3(0, 0.6f, 0), new Vector3(1.5f, 1, 1), typeof(Collider)),
                    'F' => Thing("Finish", track, new Vector3(9, 2, 1), typeof(Collider)),
                    >= '1' and <= '4' => Thing("SlideTutorial_" + ch, track, new Vector3(9, 2, 1), typeof(Collider)),
                    _ => null
                };
                if (thing)
                {
                    // Every placed object is a trigger, so the player passes into it and gets
                    // trigger messages instead of landing on it.
                    thing.GetComponent<Collider>().isTrigger = true;
                    // The Finish is tagged Win and both block kinds are tagged Block; coins and
                    // tutorial triggers stay Untagged.
                    thing.tag = ch == 'F' ? "Win" : ch == 'B' || ch == 'H' ? "Block" : "Untagged";
                    if (ch == 'c')
                    {
                        thing.GetComponent<LowerCoins>().source = coin;
                    }
                    if (ch == 'S')
                    {
                        thing.GetComponent<BigCoins>().source = coin;
                    }
                }
            }
        }

        var canvas = Ui("GameCanvas", null);
        var bar = Ui("LevelProggressBar", canvas);
        bar.AddComponent<Slider>();
        bar.AddComponent<ProgressBar>();
        // Level 1 gets Swipes in place of Panel1, while every level gets Panel2 to Panel7 from the
        // loop below.
        var swipes = Ui(level == 1 ? "Swipes" : "Panel1", canvas);
        if (level == 1)
        {
            // The tutorial hints start hidden.
            Label("SwipeSide", swipes, "Swipe left or right").gameObject.SetActive(false);
            Label("SwipeUp", swipes, "Swipe up to jump").gameObject.SetActive(false);
            Label("SwipeDown", swipes, "Swipe down to duck").gameObject.SetActive(false);
        }
        for (int i = 2; i < 8; i++)
        {
            Ui("Panel" + i, canvas);
        }
        // The game-over and win menus start inactive.
        var over = Ui("GameOverMenu", canvas, false);
        Label("GameOverTitle", over, "Game over");
        Press("Retry", over, menu.ReloadLevelSaving);
        Label("GameOverInfo", over);
        Press("GameOverMainMenu", over, keep.DestroyAll, () => menu.LoadLevel(0));
        var win = Ui("WinMenu", canvas, false);
        Label("WinTitle", win, "Level complete!");
        Label("WinInfo", win);
        // Next exists only when a later map exists; otherwise an empty NoNext object is built in
        // its place, as NoPrevious is for level 1.
        if (level < Maps.Length)
        {
            Press("Next", win, menu.LoadNextLevel);
        }
        else
        {
            Ui("NoNext", win);
        }
        Press("Replay", win, menu.ReloadLevel);
        Press("WinMainMenu", win, keep.DestroyAll, () => menu.LoadLevel(0));
        if (level > 1)
        {
            Press("Previous", win, menu.LoadPreviousLevel);
        }
        else
        {
            Ui("NoPrevious", win);
        }
        // Three coin images, Coin1 to Coin3, on the win menu.
        for (int i = 1; i <= 3; i++)
        {
            Ui("Coin" + i, win).AddComponent<Image>();
        }
    }
}
