// The host's part: it builds each scene's objects as the editor would, runs frames of 1/60 s and
// hands on typed commands (see README.md).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Every builder here only creates objects and wires their fields and listeners; all running state,
/// such as the loaded scene, the frame clock and the set of active objects, lives in Host, so
/// Register must fill Host.Scenes before any scene is loaded.
/// </summary>
public static class Program
{
    /// <summary>
    /// Its first entry is the clip the SongWriter scene loads, and its length sets how many entries
    /// waitBeforeMusicInSeconds gets in the game scene, one second each.
    /// </summary>
    public static readonly string[] Songs = { "Canon", "Spring", "Minuet", "Serenade", "Caprice", "Nocturne" };
    // The x of the four lanes; the README gives the screen point that touches each one.
    static readonly float[] LaneX = { -0.3f, -0.1f, 0.1f, 0.3f };

    /// <summary>
    /// args[0] names the first scene, Splash when there are no args, and args[1] and args[2] reach
    /// the SongWriter builder; PlayerPrefs.Save runs only once Run has returned.
    /// </summary>
    public static void Main(string[] args)
    {
        Register(args);
        Host.Load(args.Length > 0 ? args[0] : "Splash");
        Run(Console.In);
        PlayerPrefs.Save();
    }

    /// <summary>Reads commands until the end of input, `quit`, or the game quits.</summary>
    public static void Run(TextReader input)
    {
        string line;
        // QuitRequested is tested before reading, so no further line is taken once the game quits;
        // a line that trims to "quit" stops the loop without being run.
        while (!Host.QuitRequested && (line = input.ReadLine()) != null && line.Trim() != "quit")
        {
            // Empty entries are dropped, so runs of spaces act as one and a blank line gives an
            // empty array, which Do ignores.
            string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Any failure, such as a missing argument, an unparsable number or an unknown name, is
            // printed and the loop goes on with the next line.
            try
            {
                Do(word);
            }
            catch (Exception e)
            {
                Console.WriteLine("cannot do '" + line + "': " + e.Message);
            }
        }
    }

    /// <summary>
    /// Seconds asked for by wait but not yet run as frames. With frames of 1/60 s, "wait 0.01" runs
    /// one frame, since 0.01 is at least half a frame, and leaves about -0.0067; a second "wait
    /// 0.01" then brings it to about 0.0033 and runs none, so the two waits together run one frame.
    /// </summary>
    static double unrun;

    static void Do(string[] word)
    {
        switch (word.FirstOrDefault())
        {
            case null: break;
            // A frame runs while at least half a frame is left, so a wait rounds to the nearest
            // whole number of frames; if the game quits midway, the rest stays in unrun.
            case "wait":
                // Time left over from one wait is carried into the next, so that waits add up exactly.
                for (unrun += Number(word[1]); unrun >= Host.FrameTime / 2 && !Host.QuitRequested; unrun -= Host.FrameTime) Host.Frame();
                break;
            // The button's listeners are invoked directly, with no pointer or touch involved.
            case "click": Active<Button>(word[1]).onClick.Invoke(); break;
            case "set":
                // Active<Component> accepts any active object of that name; its Toggle is tried
                // first, then its Slider, then its Scrollbar.
                GameObject o = Active<Component>(word[1]).gameObject;
                // Any word other than "on", such as "off" or "yes", turns the toggle off.
                if (o.GetComponent<Toggle>() is Toggle toggle) toggle.isOn = word[2] == "on";
                else if (o.GetComponent<Slider>() is Slider slider) slider.value = Number(word[2]);
                else if (o.GetComponent<Scrollbar>() is Scrollbar bar) bar.value = Number(word[2]);
                else throw new ArgumentException(word[1] + " has no value to set");
                break;
            // The point is in screen coordinates; the tests touch a lane with x from their Lane
            // table and y 480, then send lift after a wait.
            case "touch": UnityEngine.Input.Press(new Vector2(Number(word[1]), Number(word[2]))); break;
            case "lift": UnityEngine.Input.Lift(); break;
            // The key must be a KeyCode member name, such as Escape; an unknown name throws and is
            // reported by Run.
            case "press": UnityEngine.Input.Press(Enum.Parse<KeyCode>(word[1])); break;
            case "release": UnityEngine.Input.Release(Enum.Parse<KeyCode>(word[1])); break;
            case "show": Show(); break;
            default: throw new ArgumentException("no such command");
        }
    }

    /// <summary>
    /// The invariant culture makes "0.05" parse the same on a device whose locale writes decimals
    /// with a comma.
    /// </summary>
    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    /// <summary>The named active object's component T.</summary>
    public static T Active<T>(string name) =>
        Host.ActiveObjects.Where(o => o.name == name).Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null)
        ?? throw new ArgumentException("nothing active is named " + name);

    /// <summary>
    /// Each active object can print several lines, one per kind of component it carries, in
    /// Host.ActiveObjects order; a button prints its name alone, and values use the invariant
    /// culture.
    /// </summary>
    static void Show()
    {
        Console.WriteLine("Scene: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        foreach (GameObject o in Host.ActiveObjects)
        {
            if (o.GetComponent<Text>() is Text text) Console.WriteLine(o.name + ": " + text.text);
            if (o.GetComponent<Toggle>() is Toggle toggle) Console.WriteLine(o.name + ": " + (toggle.isOn ? "on" : "off"));
            if (o.GetComponent<Slider>() is Slider slider) Console.WriteLine(o.name + ": " + slider.value.ToString(CultureInfo.InvariantCulture));
            if (o.GetComponent<Scrollbar>() is Scrollbar bar) Console.WriteLine(o.name + ": " + bar.value.ToString(CultureInfo.InvariantCulture));
            if (o.GetComponent<Button>() != null) Console.WriteLine(o.name);
        }
    }

    /// <summary>
    /// The tag is set before the object gets a parent or is deactivated; a null parent leaves the
    /// object at the root.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, string tag = "Untagged", bool active = true)
    {
        var o = new GameObject(name) { tag = tag };
        o.transform.parent = parent?.transform;
        o.SetActive(active);
        return o;
    }

    /// <summary>
    /// The Text is returned so a builder can store it in a script's field, as the game scene does
    /// for its score and combo.
    /// </summary>
    static Text Label(GameObject o, string text)
    {
        Text label = o.AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// A null onClick leaves the button without listeners, as for Buy and Close, or lets the caller
    /// add one later, as the song buttons do.
    /// </summary>
    static GameObject Click(string name, GameObject parent, UnityAction onClick)
    {
        GameObject o = Obj(name, parent);
        Button button = o.AddComponent<Button>();
        if (onClick != null) button.onClick.AddListener(onClick);
        return o;
    }

    static AudioClip Clip(string name) => (AudioClip)Resources.Load(name, typeof(AudioClip));

    /// <summary>
    /// Shared by the Menu, Settings and Market scenes; the first fade image, FadedIn, starts
    /// inactive and the second, FadingIn, starts active.
    /// </summary>
    static Menu_Manager MenuManager()
    {
        GameObject o = Obj("Menu_Manager");
        o.AddComponent<AudioSource>();
        Obj("BackSound", o).AddComponent<AudioSource>();
        Menu_Manager manager = o.AddComponent<Menu_Manager>();
        manager.fadeImage = new[] { Obj("FadedIn", active: false), Obj("FadingIn") };
        return manager;
    }

    /// <summary>Gives each scene name the builder of its objects; the SongWriter scene takes a song's name and tempo from args.</summary>
    public static void Register(string[] args)
    {
        Host.Scenes["Splash"] = Splash;
        Host.Scenes["Menu"] = Menu;
        Host.Scenes["Settings"] = Settings;
        Host.Scenes["Market"] = Market;
        Host.Scenes["Game"] = GameScene;
        // The lambda keeps args, so the name and tempo are read each time the scene is built;
        // ElementAtOrDefault passes null when they are missing.
        Host.Scenes["SongWriter"] = () =>
        {
            GameObject o = Obj("SongWriter");
            o.AddComponent<AudioSource>().clip = Clip(Songs[0]);
            SongWriter writer = o.AddComponent<SongWriter>();
            writer.GetNameOfTheSong(args.ElementAtOrDefault(1));
            writer.TempoOfTheSong(args.ElementAtOrDefault(2));
            Click("Begin", null, writer.Begin);
        };
    }

    /// <summary>
    /// The Manager_ND object carries the song names, the star limits in rising order and, as
    /// children, the second song track and the looping menu music.
    /// </summary>
    static void Splash()
    {
        GameObject o = Obj("Manager_ND", tag: "Manager_ND");
        o.AddComponent<AudioSource>();
        Manager_NotDestroyed manager = o.AddComponent<Manager_NotDestroyed>();
        manager.songNames = Songs;
        manager.starLimits = new[] { 50, 75, 100 };
        o.AddComponent<TutorialScript>();
        Obj("SongSecondTrack", o).AddComponent<AudioSource>();
        AudioSource music = Obj("MenuMusic", o).AddComponent<AudioSource>();
        music.clip = Clip("MenuMusic");
        music.loop = true;
    }

    /// <summary>
    /// Twenty song buttons are built, each tagged with its own name and given a background image, a
    /// picture, three star toggles and a cost label.
    /// </summary>
    static void Menu()
    {
        Menu_Manager manager = MenuManager();
        GameObject main = Obj("MainMenu");
        manager.mainMenu = main.AddComponent<Canvas>();
        Click("Play", main, manager.PlayButtonClick);
        Click("Settings", main, manager.SettingsButtonClick);
        Click("Market", main, manager.MarketButtonClick);
        Click("Leaderboard", main, manager.ShowLeaderBoard);
        manager.mute = Obj("Mute", main).AddComponent<Toggle>();
        Label(Obj("TotalScore", main, "TotalScore"), "");
        Label(Obj("CoinsNumber", main, "CoinsNumber"), "");

        GameObject levels = Obj("CanvasOfLevels", tag: "CanvasOfLevels");
        manager.songsMenu = levels;
        GameObject panel = Obj("SongsMenu", levels, active: false);
        GameObject loading = Obj("LoadingImage", levels, active: false);
        Label(loading, "Loading");
        manager.scrollbarHorizontal = Obj("Scrollbar", panel).AddComponent<Scrollbar>();
        Click("BackFromSongs", panel, manager.BackButtonOfSongsMenu);
        GameObject board = Obj("SongPurchaseBoard", panel, "SongPurchaseBoard");
        GameObject confirm = Obj("ConfirmPurchase", board, active: false);
        Label(Obj("BuyThisSong", confirm), "Buy this song?");
        Click("Buy", confirm, null);
        Click("Close", confirm, null);
        Label(Obj("NotEnoughCoins", board, active: false), "Not enough coins");
        GameObject pages = Obj("Pages", panel);
        // Four page toggles, Page_1 to Page_4, held in order in slideViewToggles.
        manager.slideViewToggles = Enumerable.Range(1, 4).Select(i => Obj("Page_" + i, pages).AddComponent<Toggle>()).ToArray();
        GameObject songs = Obj("Songs", panel);
        for (int i = 1; i <= 20; i++)
        {
            GameObject song = Click("Song_" + i, songs, null);
            song.tag = song.name;
            song.AddComponent<Image>();
            Obj(song.name + "_Picture", song).AddComponent<Image>();
            for (int star = 1; star <= 3; star++) Obj(song.name + "_Star_" + star, song).AddComponent<Toggle>();
            Label(Obj(song.name + "_Cost", song), "");
            SongButtonsOnTheMenu songButton = song.AddComponent<SongButtonsOnTheMenu>();
            // The Menu_Manager object is the one that carries an AudioSource.
            songButton.audioSourceObject = manager.gameObject;
            songButton.loadingImage = loading;
            song.GetComponent<Button>().onClick.AddListener(songButton.SongButtonBehaviour);
        }
        // The panel already has five children, Scrollbar, BackFromSongs, SongPurchaseBoard, Pages
        // and Songs; eleven spacers take indices 5 to 15, so SongsTutorial becomes child 16.
        for (int child = 5; child < 16; child++) Obj("Space", panel);
        Label(Obj("SongsTutorial", panel, active: false), "Tap a song to play it, drag the list for more songs");
    }

    /// <summary>
    /// The three controls get only names and tags, no manager fields; the coin mode toggle has a
    /// background and a label as children.
    /// </summary>
    static void Settings()
    {
        Menu_Manager manager = MenuManager();
        Obj("Volume", tag: "VolumeSlider").AddComponent<Slider>();
        Obj("Accuracy", tag: "AccuracySlider").AddComponent<Slider>();
        GameObject coinMode = Obj("CoinMode", tag: "CoinModeToggle");
        coinMode.AddComponent<Toggle>();
        Obj("CoinModeBackground", coinMode);
        Label(Obj("CoinModeLabel", coinMode), "");
        Click("Back", null, manager.BackButtonOfSettingsMenu);
    }

    static void Market()
    {
        Menu_Manager manager = MenuManager();
        IAPManager store = Obj("IAPManager").AddComponent<IAPManager>();
        // foreach gives each lambda its own coins, so Buy500 sends "500_gold_coins".
        foreach (string coins in new[] { "100", "500", "1000", "2500", "10000" })
            Click("Buy" + coins, null, () => store.OnPurchaseClicked(coins + "_gold_coins"));
        Click("BuyFreeAds", null, () => store.OnPurchaseClicked("Free_Ads"));
        Click("Back", null, manager.BackButtonOfMarketMenu);
    }

    static void GameScene()
    {
        GameObject cameraObject = Obj("MainCamera", tag: "MainCamera");
        cameraObject.transform.position = new Vector3(0, 0.5f, 0);
        Camera camera = cameraObject.AddComponent<Camera>();
        CameraMovement movement = cameraObject.AddComponent<CameraMovement>();
        GameObject hud = Obj("HUD", cameraObject);

        // The lane buttons ride below the camera on the notes' path. Each one's touch collider lies ahead
        // of it, reaching from below the path to just above the notes' heads, so that a touch's ray meets
        // it before any note. The buttons start before the game manager, which asks them for input on
        // its first pass.
        movement.buttonBehaviour = new ButtonBehaviour[4];
        for (int lane = 0; lane < 4; lane++)
        {
            // Only Lane_A carries the "Button" tag.
            GameObject button = Obj("Lane_" + "ABCD"[lane], cameraObject, lane == 0 ? "Button" : "Untagged");
            // With the camera at y 0.5, local y -0.5 puts each button at world y 0, level with the
            // LaneStart objects at the same x.
            button.transform.localPosition = new Vector3(LaneX[lane], -0.5f, 0);
            // The one array is shared with the game manager, so both scripts see the same four
            // behaviours.
            ButtonBehaviour behaviour = movement.buttonBehaviour[lane] = button.AddComponent<ButtonBehaviour>();
            behaviour.captureRange = 0.1f;
            Box(button, new Vector3(0.18f, 0.2f, 0.2f), true);
            button.AddComponent<ButtonMovement>().buttunBehaviour = behaviour;
            Obj("Ring", button);
            GameObject touch = Obj("TouchArea", button);
            // With size 0.35 × 1 around this centre, the touch box spans y from -0.3 to 0.05 and z
            // from 1.5 to 2.5 relative to its button, and unlike the button's own box it is not a
            // trigger.
            touch.transform.localPosition = new Vector3(0, -0.125f, 2);
            Box(touch, new Vector3(0.18f, 0.35f, 1), false);
        }

        ManagerScript game = Obj("GameManager", tag: "GameManager").AddComponent<ManagerScript>();
        game.waitBeforeMusicInSeconds = Songs.Select(s => 1.0).ToArray();
        game.mainCamera = camera;
        game.buttonBehaviour = movement.buttonBehaviour;
        game.score = Label(Obj("Score", hud), "0");
        game.combo = Label(Obj("Combo", hud), "");
        game.failBar = Obj("FailBar", hud).AddComponent<Image>();
        Label(game.failBar.gameObject, "");
        game.failBarPointer = Obj("FailBarPointer", hud).AddComponent<Image>();
        // The tests read the fail bar back from this pointer's z rotation.
        Label(game.failBarPointer.gameObject, "");
        game.practiceMode = Label(Obj("PracticeMode", hud, active: false), "PRACTICE MODE");
        game.pauseMenu = Obj("PauseMenu", hud, active: false);
        // Restart and Menu each name two objects; Active takes the first active match, so which
        // one a click reaches depends on which menu is showing.
        Click("Resume", game.pauseMenu, game.Resume);
        Click("Restart", game.pauseMenu, game.Restart);
        Click("Exit", game.pauseMenu, game.ExitGame);
        game.gameOverMenu = Obj("GameOverMenu", hud, active: false);
        Label(Obj("GameOver", game.gameOverMenu), "GAME OVER");
        Click("Restart", game.gameOverMenu, game.Restart);
        Click("Menu", game.gameOverMenu, game.GoToMenu);
        game.completionMenu = Obj("CompletionMenu", hud, active: false);
        game.currentScore = Label(Obj("CurrentScore", game.completionMenu), "");
        game.highestScore = Label(Obj("HighestScore", game.completionMenu), "");
        game.gainedCoins = Label(Obj("GainedCoins", game.completionMenu), "");
        Click("Menu", game.completionMenu, game.GoToMenu);
        GameObject tutorial = Obj("Tutorial", hud, active: false);
        Label(Obj("TutorialImage", tutorial), "");
        Label(Obj("TutorialText", tutorial), "");

        SpawnerScript spawner = game.spawnerScript = Obj("Spawner", tag: "Spawner").AddComponent<SpawnerScript>();
        spawner.managerScript = game;
        // All four notes share these two materials.
        Material[] materials = { new Material { name = "Captured" }, new Material { name = "Passed" } };
        spawner.notePrefabs = new GameObject[4];
        spawner.noteTransforms = new GameObject[4];
        game.notes = new NoteBehaviour[4];
        for (int lane = 0; lane < 4; lane++)
        {
            GameObject note = Obj("Note_" + "ABCD"[lane]);
            game.notes[lane] = note.AddComponent<NoteBehaviour>();
            game.notes[lane].materialsToSwitch = materials;
            GameObject head = Obj("Note_head", note);
            head.AddComponent<Renderer>();
            head.AddComponent<NoteHeadMovement>();
            Box(head, new Vector3(0.15f, 0.02f, 0.1f), true);
            Obj("Note_tail", note).AddComponent<Renderer>();
            spawner.notePrefabs[lane] = Host.Prefab(note);
            spawner.noteTransforms[lane] = Obj("LaneStart_" + "ABCD"[lane]);
            spawner.noteTransforms[lane].transform.position = new Vector3(LaneX[lane], 0, 0);
        }
        spawner.beatLine = Host.Prefab(Obj("BeatLine"));
        spawner.beatLine.AddComponent<BeatLineBehaviour>();
        // The indicator sits just below the lane starts, at y -0.01.
        Obj("SpawnerPositionIndicator", tag: "SpawnerPositionIndicator").transform.position = new Vector3(0, -0.01f, 0);

        game.gameplayEffects = Obj("GameplayEffects");
        ComboLightsBehaviour lights = game.gameplayEffects.AddComponent<ComboLightsBehaviour>();
        // Ten flares, each labelled "*" and created inactive; the ten smoke objects are active.
        lights.bonusFlareObjects = Enumerable.Range(1, 10).Select(i => Label(Obj("Flare_" + i, game.gameplayEffects, active: false), "*").gameObject).ToArray();
        lights.bonusSmokeObjects = Enumerable.Range(1, 10).Select(i => Obj("Smoke_" + i, game.gameplayEffects)).ToArray();
        Obj("ProgressMoon").AddComponent<ProgressMoonBehaviour>();

        TouchEffectScript effects = Obj("TouchEffects").AddComponent<TouchEffectScript>();
        effects.managerScript = game;
        effects.mainCamera = cameraObject;
        effects.touchAnimObject = Mark("Ripple", "touchEffectAnimObject", "");
        effects.tooEarlyAnimObject = Mark("TooEarly", "tooEarlyAnimObject", "TOO EARLY");
        effects.missedAnimObject = Mark("Missed", "missedAnimObject", "MISSED");
    }

    static void Box(GameObject o, Vector3 size, bool trigger)
    {
        // The size is in the object's local units, and trigger decides whether the box is a
        // trigger.
        BoxCollider box = o.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
    }

    static GameObject Mark(string name, string tag, string text)
    {
        // The tag is the name of the TouchEffectScript field that receives the object; the text is
        // the label it shows, empty for the ripple.
        GameObject mark = Host.Prefab(Obj(name, tag: tag));
        mark.AddComponent<AnimObjectBehaviour>();
        Label(mark, text);
        return mark;
    }
}
