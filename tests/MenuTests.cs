// Jobs 1 to 6: the start, the menus, settings, music and quitting.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Each test boots a fresh game through Play.Boot and ends with Play.Clean, which fails if any
/// engine log line starts with "error". Play.cs turns off test parallelization for the assembly, so
/// the tests run one after another and share the static Play.data field and the engine.
/// </summary>
public class MenuTests
{
    [Fact]
    public void Job01_BootLoadsMainMenuWithLocalizedLabels()
    {
        // With no arguments, Boot uses a new temporary data folder and the StreamingAssets folder
        // beside the test binaries. It returns only once the active scene is main_menu and fails
        // after 1200 frames.
        Play.Boot();
        Assert.Equal("main_menu", Play.Scene);
        localizator loc = Object.FindObjectOfType<localizator>();
        Assert.Equal("en", loc.lang_tupe);
        get_my_text label = Object.FindObjectOfType<get_my_text>();
        // The label's Text must equal the English table entry at that label's my_id, so this
        // passes only once the labels have been filled in at start.
        Assert.Equal(loc.en[label.my_id], label.GetComponent<Text>().text);
        // Assert.Single fails on zero as well as on two or more, so booting must leave exactly one
        // settings_manager.
        Assert.Single(Object.FindObjectsOfType<settings_manager>());
        Play.Clean();
    }

    [Fact]
    public void LocalizatorPicksRussianWhenLangIsRu()
    {
        // LANG is saved here and restored in finally, so later tests in the same process boot with
        // the original locale even if Boot throws. Setting a null old value removes the variable
        // again.
        string old = Environment.GetEnvironmentVariable("LANG");
        Environment.SetEnvironmentVariable("LANG", "ru_RU.UTF-8");
        try
        {
            Play.Boot();
        }
        finally
        {
            Environment.SetEnvironmentVariable("LANG", old);
        }
        localizator loc = Object.FindObjectOfType<localizator>();
        Assert.Equal("rus", loc.lang_tupe);
        // Assert.Same checks reference identity: the active object list must be the rus_objs
        // instance itself.
        Assert.Same(loc.rus_objs, loc.objs_lang);
        get_my_text label = Object.FindObjectOfType<get_my_text>();
        Assert.Equal(loc.rus[label.my_id], label.GetComponent<Text>().text);
        Play.Clean();
    }

    [Fact]
    public void Job02_StoryListSortedByFolderNumberAndLockedAboveCurLevel()
    {
        // Folders named 1 to 10 would put "10" before "2" in a plain string sort, so the expected
        // order 1 to 10 only holds if the list is sorted by folder number.
        Play.Boot(Story(10));
        // With CurLevel 1, only the first button is expected to be interactable, unlocked and
        // showing its preview. Every later one is expected to be locked and greyed.
        Assert.Equal(1, PlayerPrefs.GetInt("CurLevel"));
        Play.Call("GUI", "OpenLevelsGUI");
        load_button[] list = Play.Find("GUI/levels/panel/scroll/buttons").GetComponentsInChildren<load_button>();
        Assert.Equal(Enumerable.Range(1, 10).Select(i => "n" + i), list.Select(b => b.transform.Find("name").GetComponent<Text>().text));
        Assert.Equal(Enumerable.Range(1, 10), list.Select(b => b.level_num));
        // file_name is relative to the assets folder and uses forward slashes.
        Assert.Equal("levels/10/n10.lev", list[9].file_name);
        Assert.True(list[0].GetComponent<Button>().interactable);
        Assert.False(list[0].transform.Find("lock").gameObject.activeSelf);
        // The 8-pixel width matches the 8x4 jpg that Story writes for level 1 only, which shows
        // the icon was loaded from the file beside the level.
        Assert.Equal(8, list[0].transform.Find("ico").GetComponent<Image>().sprite.texture.width);
        foreach (load_button b in list.Skip(1))
        {
            Assert.False(b.GetComponent<Button>().interactable);
            Assert.True(b.transform.Find("lock").gameObject.activeSelf);
            Assert.Equal(new Color(0.2f, 0.2f, 0.2f), b.transform.Find("ico").GetComponent<Image>().color);
        }
        Play.Clean();
    }

    // CurLevel at the story count leaves one level to play; above it the message shows, then never again.
    [Fact]
    public void StoryCompleteMessageShowsOnlyOnce()
    {
        // All four boots share the same assets and data folders, so whatever one boot writes is
        // seen by the next. With two story levels, CurLevel 2 shows no message, CurLevel 3 shows
        // it, and after it is closed a further boot must not show it again.
        string assets = Story(2);
        string data = Play.NewFolder();
        Play.Boot(assets, data);
        PlayerPrefs.SetInt("CurLevel", 2);
        Play.Boot(assets, data);
        Assert.False(Play.Active("GUI/story_mess"));
        PlayerPrefs.SetInt("CurLevel", 3);
        Play.Boot(assets, data);
        Assert.True(Play.Active("GUI/story_mess"));
        Assert.False(Play.Active("GUI/main"));
        // Opening the message is expected to play the window_up clip once through the GUI audio
        // source.
        Assert.Contains(Play.Get<AudioSource>("GUI").oneShots, c => c.name == "window_up");
        Play.Call("GUI", "CloseStoryMess");
        Assert.True(Play.Active("GUI/main"));
        Play.Boot(assets, data);
        Assert.False(Play.Active("GUI/story_mess"));
        Assert.True(Play.Active("GUI/main"));
        Play.Clean();
    }

    [Fact]
    public void Job03_UserLevelButtonStartsTheLevel()
    {
        Play.Boot();
        // Level writes user_levels/mine/mine.lev under Play.data in the binary save format and
        // returns the path with forward slashes, which is the form LevelForLoad must hold.
        string path = Play.Level("mine", new Vector3(2, 0.5f, 3), new Vector3(0, 0.5f, -5));
        Play.Call("GUI", "OpenLevelsGUI");
        Play.Call("GUI", "OpenUserLevels");
        // One frame lets the user list build its buttons before they are searched.
        Play.Frames(1);
        load_button b = Assert.Single(Object.FindObjectsOfType<load_button>());
        Assert.Equal("mine", b.transform.Find("name").GetComponent<Text>().text);
        Assert.Null(b.transform.Find("remove"));
        b.Click();
        Assert.Equal(0, PlayerPrefs.GetInt("IsStoryLevel"));
        Assert.Equal(path, PlayerPrefs.GetString("LevelForLoad"));
        Assert.True(Play.Active("GUI/loading"));
        Play.Until(() => Play.Scene == "story_level");
        // Two more frames after the scene switch let the level place the ball before its position
        // is read.
        Play.Frames(2);
        Assert.Equal(new Vector3(2, 0.5f, 3), Play.Find("ball").transform.position);
        Play.Clean();
    }

    // The start makes a relative --data folder full, as Unity's persistentDataPath is, so the level lists read it.
    [Fact]
    public void StartListsUserLevelsOfARelativeDataFolder()
    {
        // The working directory and console streams are saved because Program.Main reads commands
        // from Console.In and writes to Console.Out, and all tests share this process.
        string cwd = Environment.CurrentDirectory;
        TextReader stdin = Console.In;
        TextWriter stdout = Console.Out;
        StringWriter output = new StringWriter();
        // The working directory moves to a new folder so that the relative "mydata" resolves
        // inside it. Play.data gets the full path so that Play.Level writes the level where the
        // game will look.
        Environment.CurrentDirectory = Play.NewFolder();
        Play.data = Path.GetFullPath("mydata");
        Play.Level("one", Vector3.zero, Vector3.zero);
        // The script steps frames before any menu call because Play.Boot is not used here. The
        // final show command prints the button objects so their name text can be matched.
        Console.SetIn(new StringReader("frames 130\ncall GUI OpenLevelsGUI\ncall GUI OpenUserLevels\nframes 1\nshow levels/panel/scroll/buttons\n"));
        Console.SetOut(output);
        try
        {
            Program.Main(new[] { "--data", "mydata" });
        }
        finally
        {
            Environment.CurrentDirectory = cwd;
            Console.SetIn(stdin);
            Console.SetOut(stdout);
            // EchoLog and Commands.Output are set back to quiet values so that later tests print
            // nothing to the restored console.
            Engine.EchoLog = false;
            Commands.Output = s => { };
        }
        Assert.Contains("name text \"one\"", output.ToString());
    }

    [Fact]
    public void Job04_SettingsReachTheGameAndApplyWritesTheFile()
    {
        Play.Boot();
        Play.Call("GUI", "OpenSettings");
        Assert.False(Play.Active("GUI/main"));
        Assert.True(Play.Active("settings_manager/settings/settings/audio"));
        Play.Call("settings_manager", "OpenVideoSettings");
        Assert.False(Play.Active("settings_manager/settings/settings/audio"));
        // Each change first sets the UI toggle, then calls its handler with the same value, as a
        // click would do.
        Commands.Run("set settings_manager/settings/settings/video/toggles/bloom true");
        Play.Call("settings_manager", "SetBloom", "true");
        Commands.Run("set settings_manager/settings/settings/video/toggles/fullscreen false");
        Play.Call("settings_manager", "SetFullScreen", "false");
        Play.Call("settings_manager", "SetResolution", "0");
        PostProcessProfile profile = Object.FindObjectOfType<PostProcessVolume>().profile;
        Assert.True(profile.TryGetSettings(out Bloom bloom) && bloom.active);
        // Turning bloom on is expected to leave motion blur inactive.
        Assert.True(profile.TryGetSettings(out MotionBlur blur) && !blur.active);
        Assert.Equal(FullScreenMode.Windowed, Screen.fullScreenMode);
        Assert.Equal(1366, Screen.width);
        Play.Call("settings_manager", "ApplySettings");
        // ApplySettings writes settings.sav as JSON into the data folder, and it is read back here
        // with JsonUtility.
        SettingsSave saved = JsonUtility.FromJson<SettingsSave>(File.ReadAllText(Path.Combine(Play.data, "settings.sav")));
        Assert.True(saved.bloom);
        Assert.False(saved.full_screen_mode);
        Assert.Equal(0, saved.res_index);
        Play.Call("settings_manager", "CloseSettings");
        Assert.False(Play.Active("settings_manager/settings"));
        Assert.True(Play.Active("GUI/main"));
        // A newly loaded level must still have bloom on, so the setting has to outlive the scene
        // change.
        Play.PlayLevel(Play.Level("pp", Vector3.zero, new Vector3(0, 0, -5)));
        Assert.True(Object.FindObjectOfType<PostProcessVolume>().profile.TryGetSettings(out bloom) && bloom.active);
        Play.Clean();
    }

    [Fact]
    public void SettingsFileBrokenFallsBackAndSavedIsReadAtStart()
    {
        string data = Play.NewFolder();
        // The JSON is cut off, so the game is expected to fall back to defaults: sounds volume 1
        // and W for forward.
        File.WriteAllText(Path.Combine(data, "settings.sav"), "{\"sounds_volume\": 0.3,");
        Play.Boot(null, data);
        Assert.Equal(1f, Setting<Slider>("audio/sounds").value);
        Assert.Equal("W", Setting<Text>("controls/keyboard/fwd/pos/Text").text);
        Play.Call("settings_manager", "ApplySettings");
        int res = JsonUtility.FromJson<SettingsSave>(File.ReadAllText(Path.Combine(data, "settings.sav"))).res_index;
        Assert.Equal("1920x1080", Setting<Dropdown>("video/toggles/res").options[res].text);
        // Fields not set here keep their SettingsSave defaults. The file is then written as valid
        // JSON and read at the next boot.
        SettingsSave s = new SettingsSave { sounds_volume = 0.3f, cam_move_sensetivity = 9, full_screen_mode = false };
        s.bb.fwd_pb = KeyCode.T;
        File.WriteAllText(Path.Combine(data, "settings.sav"), JsonUtility.ToJson(s));
        Play.Boot(null, data);
        Assert.Equal(0.3f, Setting<Slider>("audio/sounds").value);
        Assert.Equal("T", Setting<Text>("controls/keyboard/fwd/pos/Text").text);
        Assert.Equal(FullScreenMode.Windowed, Screen.fullScreenMode);
        // Only the editor scene holds orbit_camera and ball_control, so the saved sensitivity and
        // key are checked there.
        Play.Editor();
        Assert.Equal(9f, Object.FindObjectOfType<orbit_camera>().speed_rot);
        Assert.Equal(KeyCode.T, Object.FindObjectOfType<ball_control>().move_fwd);
        Play.Clean();
    }

    [Fact]
    public void KeyRebindReachesBallAndEscapeCancels()
    {
        Play.Boot();
        Play.Editor();
        ball_control ball = Object.FindObjectOfType<ball_control>();
        Play.Call("settings_manager", "OpenSettings");
        Play.Call("settings_manager", "OpenControlsSettings");
        Play.Call("settings_manager", "SetFWDPB");
        Assert.True(Play.Active("settings_manager/settings/settings/input_shade"));
        // A frame passes before the key press so that the rebind wait has started when T arrives.
        Play.Frames(1);
        Engine.Press(KeyCode.T);
        Play.Frames(1);
        Assert.Equal(KeyCode.T, ball.move_fwd);
        Assert.Equal("T", Setting<Text>("controls/keyboard/fwd/pos/Text").text);
        Assert.False(Play.Active("settings_manager/settings/settings/input_shade"));
        Play.Call("settings_manager", "SetBackPB");
        // Escape cancels the rebind: move_back keeps S and the shade closes.
        Engine.Press(KeyCode.Escape);
        Play.Frames(1);
        Assert.Equal(KeyCode.S, ball.move_back);
        Assert.False(Play.Active("settings_manager/settings/settings/input_shade"));
        Play.Clean();
    }

    // Sound sources are scaled from the volume they had when the scene loaded; music and voice get the slider value.
    [Fact]
    public void VolumeSlidersScaleSourcesFromStartVolume()
    {
        Play.Boot();
        AudioSource menu = Play.Get<AudioSource>("GUI");
        // The volume is set to 0.5 and a frame runs before any slider call, so 0.5 becomes the
        // starting volume. The slider then gives 0.5 × 0.5 = 0.25, and 0.2 gives 0.5 × 0.2 = 0.1,
        // not 0.25 × 0.2, with 5-digit precision for float rounding.
        menu.volume = 0.5f;
        Play.Frames(1);
        Play.Call("settings_manager", "SetSoundsVolume", "0.5");
        Assert.Equal(0.25f, menu.volume);
        Play.Call("settings_manager", "SetSoundsVolume", "0.2");
        Assert.Equal(0.1f, menu.volume, 5);
        Play.Call("settings_manager", "SetMusicVolume", "0.4");
        Assert.Equal(0.4f, Play.Get<AudioSource>("music_manager").volume);
        Play.Editor();
        // The editor's new GUI source gets the stored sounds volume of 0.2. The voice slider
        // changes the ball but not this source.
        Assert.Equal(0.2f, Play.Get<AudioSource>("GUI").volume);
        Play.Call("settings_manager", "SetRoboVolume", "0.6");
        Assert.Equal(0.6f, Play.Get<AudioSource>("ball").volume);
        Assert.Equal(0.2f, Play.Get<AudioSource>("GUI").volume);
        Play.Clean();
    }

    [Fact]
    public void Job05_MusicPerSceneAndLevelTracksOneAfterAnother()
    {
        Play.Boot();
        music_manager mm = Object.FindObjectOfType<music_manager>();
        AudioSource aud = mm.GetComponent<AudioSource>();
        Assert.Same(mm.main_menu_music, aud.clip);
        Assert.True(aud.isPlaying);
        Play.Editor();
        Assert.Same(mm.constructor_music, aud.clip);
        Play.Call("GUI", "LoadMainMenu");
        Play.Until(() => Play.Scene == "main_menu");
        Assert.Same(mm.main_menu_music, aud.clip);
        Play.PlayLevel(Play.Level("tune", Vector3.zero, new Vector3(0, 0, -5)));
        Assert.Contains(aud.clip, mm.levels_misics);
        Assert.True(aud.isPlaying);
        // This steps past the clip's length, counted at 60 frames a second, plus two. The source
        // must then still be playing a level track, so playback has moved on to a next one.
        Play.Frames((int)(aud.clip.length * 60) + 2);
        Assert.True(aud.isPlaying);
        Assert.Contains(aud.clip, mm.levels_misics);
        Play.Clean();
    }

    [Fact]
    public void Job06_QuitEndsGameAndSavesAchievements()
    {
        string data = Play.NewFolder();
        // atch.dat starts with barrel b1 and SetCat adds cat c1, so quitting must write both,
        // keeping the entry that was already there.
        File.WriteAllText(Path.Combine(data, "atch.dat"), "{\"barrels\":[\"b1\"]}");
        Play.Boot(null, data);
        GameObject cat = new GameObject("cat");
        cat.AddComponent<obj_id>().id = "c1";
        Object.FindObjectOfType<steam_atchvments>().SetCat(cat.GetComponent<obj_id>());
        Play.Call("GUI", "QuaitGame");
        Assert.True(Engine.QuitRequested);
        AtchivmentsData saved = JsonUtility.FromJson<AtchivmentsData>(File.ReadAllText(Path.Combine(data, "atch.dat")));
        Assert.Equal(new[] { "b1" }, saved.barrels);
        Assert.Equal(new[] { "c1" }, saved.cats);
        Play.Clean();
    }

    // Story levels levels/N/nN.lev for N = 1..count in a new streaming-assets folder; level 1 has an 8x4 preview.
    private static string Story(int count)
    {
        // Each story level has its ball at the origin and its finish at (0, 0, -5).
        string assets = Play.NewFolder();
        for (int i = 1; i <= count; i++)
        {
            Play.Write(Path.Combine(assets, "levels", i.ToString(), "n" + i + ".lev"), Play.Save(Vector3.zero, new Vector3(0, 0, -5)));
        }
        File.WriteAllBytes(Path.Combine(assets, "levels", "1", "n1.jpg"), new Texture2D(8, 4).EncodeToJPG());
        return assets;
    }

    private static T Setting<T>(string path)
    {
        // The path is taken under the settings_manager's own transform. Transform.Find also
        // reaches inactive children, unlike Play.Find, and a missing path makes GetComponent throw
        // on null.
        return Object.FindObjectOfType<settings_manager>().transform.Find("settings/settings/" + path).GetComponent<T>();
    }
}
