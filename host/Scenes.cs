// The scenes, built in code with just what the scripts look up: init (the kept managers), main_menu,
// story_level, and the pieces the level scenes share (ball, finish, death zone, camera rig); the editor
// scene is in SceneConstructor.cs.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;
using static Prefabs;

public static partial class Scenes
{
    /// <summary>
    /// Passed for both the ball and the camera rig, and its y (0.5) becomes the editor grid's
    /// pos_y, so changing it affects all three.
    /// </summary>
    public static readonly Vector3 ball_start = new Vector3(0, 0.5f, 0);

    /// <summary>
    /// Builds the prefabs and registers the scene builders init, main_menu, constructor and story_level.
    /// </summary>
    public static void Register()
    {
        // The scene lambdas below capture the variable p, not its current null value. Each one
        // reads whatever dictionary Build's action has stored by the time that scene is built.
        Dictionary<string, GameObject> p = null;
        Engine.Build(() => p = Prefabs.Make());
        // Only init is registered as a plain method, as it uses no prefabs.
        Engine.RegisterScene("init", Init);
        Engine.RegisterScene("main_menu", () => MainMenu(p));
        Engine.RegisterScene("constructor", () => Constructor(p));
        Engine.RegisterScene("story_level", () => StoryLevel(p));
    }

    // init: loader, localizator, music, settings canvas, achievements popup (all kept across scenes).
    static void Init()
    {
        Obj("init_load").AddComponent<init_load>();

        localizator loc = Obj("localizator").AddComponent<localizator>();
        // Clone gives the localizator its own arrays, so writes into them leave the static tables
        // in Texts unchanged; only the arrays are copied, and the strings inside are shared.
        loc.en = (string[])Texts.en.Clone();
        loc.rus = (string[])Texts.rus.Clone();
        loc.en_objs = (string[])Texts.en_objs.Clone();
        loc.rus_objs = (string[])Texts.rus_objs.Clone();

        GameObject music = Obj("music_manager");
        Sound(music);
        music_manager mm = music.AddComponent<music_manager>();
        mm.main_menu_music = Clip("menu_music", 120);
        mm.constructor_music = Clip("editor_music", 120);
        mm.levels_misics = Clips("level_music", 3, 150);

        Settings();

        GameObject atch = Obj("steam_atchvments");
        atch.AddComponent<RectTransform>();
        Sound(atch, "achievement");
        steam_atchvments sa = atch.AddComponent<steam_atchvments>();
        // Five blank icon sprites; the array length and the loop bound must change together.
        sa.icos_images = new Sprite[5];
        for (int i = 0; i < 5; i++)
        {
            sa.icos_images[i] = Blank();
        }
        sa.cat_sound = Clip("cat");
        GameObject panel = Ui(atch, "panel");
        panel.AddComponent<Animation>();
        GameObject img = Ui(panel, "Image");
        img.AddComponent<Image>();
        Ctl<Image>(img, "ico");
    }

    // settings_manager: settings (window, inactive) with panel_buttons/audio and settings/{audio,video,controls,input_shade}.
    static void Settings()
    {
        GameObject root = Obj("settings_manager");
        root.AddComponent<RectTransform>();
        root.AddComponent<settings_manager>();
        GameObject win = Ui(root, "settings", false);
        GameObject pb = Ui(win, "panel_buttons");
        // The numbers are positions in Texts.en and Texts.rus: 29 to 32 are Audio, Video, Controls
        // and Apply, and 7 is Back, reused here for close.
        Btn(pb, "audio", 29);
        Btn(pb, "video", 30);
        Btn(pb, "controls", 31);
        Btn(pb, "apply", 32);
        Btn(pb, "close", 7);
        GameObject s = Ui(win, "settings");
        GameObject au = Ui(s, "audio");
        Slide(au, "sounds", 0, 1, 1);
        Slide(au, "music", 0, 1, 1);
        Slide(au, "voice", 0, 1, 1);
        GameObject tg = Ui(Ui(s, "video", false), "toggles");
        foreach (string t in new[] { "fullscreen", "anti", "ao", "mb", "bloom", "cg" })
        {
            Ctl<Toggle>(tg, t);
        }
        Ctl<Dropdown>(tg, "res");
        GameObject co = Ui(s, "controls", false);
        GameObject joy = Ui(co, "joystick");
        // Each option list is passed to two dropdowns: the stick choices to the two movement
        // controls, the button choices to the two zoom controls.
        string[] sticks = { "Left stick", "Right stick", "D-pad", "None" };
        string[] pads = { "Y", "B", "X", "RB", "LB", "LT", "RT" };
        Drop(joy, "cam_move", sticks);
        Drop(joy, "ball_move", sticks);
        Drop(joy, "cam_zoom_in", pads);
        Drop(joy, "cam_zoom_out", pads);
        Slide(joy, "sens", 1, 20, 4);
        Slide(joy, "sens_zoom", 1, 20, 3);
        GameObject kb = Ui(co, "keyboard");
        // Four rows, one per direction, each with a main and an alternative button, in parallel
        // with ball_control's move_* and alt_move_* key pairs.
        foreach (string k in new[] { "fwd", "back", "left", "right" })
        {
            GameObject row = Ui(kb, k);
            Label(Btn(row, "pos"), "Text");
            Label(Btn(row, "alt"), "Text");
        }
        // 33 is the key prompt, Press a key (Esc cancels).
        Label(Ui(s, "input_shade", false), "Text", 33);
    }

    /// <summary>
    /// Shared by main_menu and story_level: an EventSystem, and a post-process volume whose new
    /// profile gets one entry for each of four effect types, which TryGetSettings later finds by
    /// exact type.
    /// </summary>
    static void Common()
    {
        Obj("EventSystem").AddComponent<EventSystem>();
        PostProcessVolume v = Obj("post_process").AddComponent<PostProcessVolume>();
        v.profile = new PostProcessProfile();
        v.profile.AddSettings<AmbientOcclusion>();
        v.profile.AddSettings<MotionBlur>();
        v.profile.AddSettings<Bloom>();
        v.profile.AddSettings<ColorGrading>();
    }

    /// <summary>
    /// The GUI tag is how other objects reach the scene's controller: check_point_trigger looks it
    /// up in Awake and sends it SetNewCheckPintPos. Each scene builder then adds its own controller
    /// component to the returned object.
    /// </summary>
    static GameObject Gui()
    {
        GameObject gui = Obj("GUI");
        gui.AddComponent<RectTransform>();
        gui.tag = "GUI";
        Sound(gui);
        return gui;
    }

    // main_menu: GUI (main_menu) with main/panel/game, levels/{panel_buttons/story, panel/scroll/buttons, ...}, story_mess, loading.
    static void MainMenu(Dictionary<string, GameObject> p)
    {
        Common();
        Obj("workshop_manager").AddComponent<workshop_manager>();
        GameObject gui = Gui();
        main_menu mm = gui.AddComponent<main_menu>();
        // The dictionary indexer throws KeyNotFoundException if Prefabs.Make built no entry under
        // that key.
        mm.levels_load_button = p["level_button"];
        mm.workshop_button = p["workshop_button"];
        mm.level_ico_lock_color = new Color(0.2f, 0.2f, 0.2f);
        mm.click = Clip("click", 0.2f);
        mm.window_up = Clip("window_up", 0.5f);
        mm.toggle_sound = Clip("toggle", 0.2f);
        GameObject panel = Ui(Ui(gui, "main"), "panel");
        // 0 to 3 are Play, Level editor, Settings and Quit.
        Btn(panel, "game", 0);
        Btn(panel, "editor", 1);
        Btn(panel, "settings", 2);
        Btn(panel, "quit", 3);
        GameObject levels = Ui(gui, "levels", false);
        GameObject pb = Ui(levels, "panel_buttons");
        // 4 to 7 are Story, My levels, Workshop and Back; 8 and 34 below are Loading... and
        // Download failed.
        Btn(pb, "story", 4);
        Btn(pb, "user", 5);
        Btn(pb, "workshop", 6);
        Btn(pb, "back", 7);
        Label(Ui(levels, "downlod_from_workshop_shade", false), "Text", 8);
        Label(Ui(levels, "download_error", false), "Text", 34);
        Ui(Ui(Ui(levels, "panel"), "scroll"), "buttons");
        // 24 is You have completed the story!
        Label(Ui(gui, "story_mess", false), "Text", 24);
        Label(Ui(gui, "loading", false), "Text", 8);
    }

    // story_level: level pieces, rig, level_start with its particles, then GUI (story_level) with game, pause, win, loading.
    static void StoryLevel(Dictionary<string, GameObject> p)
    {
        // Rig(false) locks the camera and adds no grid.
        Common();
        LevelPieces();
        Rig(false);
        GameObject start = Obj("level_start");
        start.AddComponent<level_start>();
        Particles(start, "parts", true);

        GameObject gui = Gui();
        story_level sl = gui.AddComponent<story_level>();
        sl.help_line = p["help_line"];
        sl.click = Clip("click", 0.2f);
        sl.popup = Clip("popup", 0.5f);
        sl.toggle_sound = Clip("toggle", 0.2f);
        // 19 is Pause; in the pause panel, 20 is Resume, 35 Back to checkpoint, 2 Settings and 18
        // Main menu.
        Btn(Ui(Ui(gui, "game"), "panel"), "pause", 19);
        GameObject pause = Ui(Ui(gui, "pause", false), "Panel");
        Btn(pause, "resume", 20);
        Btn(pause, "checkpoint", 35);
        Btn(pause, "settings", 2);
        Btn(pause, "menu", 18);
        GameObject win = Ui(Ui(gui, "win", false), "panel");
        // 21 to 23 are Level complete!, Next level and Restart, then 18 is Main menu again.
        Label(win, "Text", 21);
        Btn(win, "next_level", 22);
        Btn(win, "reload", 23);
        Btn(win, "menu", 18);
        Label(Ui(gui, "loading", false), "Text", 8);
    }

    // root, ball, finish and the death zone: what every level scene has.
    static void LevelPieces()
    {
        GameObject root = Obj("root");
        // button.GetObjsByIds searches for obj_id components under the object with this tag.
        root.tag = "root";

        GameObject ball = At(Obj("ball"), ball_start);
        // Switches and checkpoints react to colliders with this tag; switches also accept physics
        // objects.
        ball.tag = "Player";
        Rend(ball, new Color(0.9f, 0.9f, 1));
        ball.AddComponent<SphereCollider>();
        ball.AddComponent<Rigidbody>();
        Sound(ball);
        ball.AddComponent<ball_control>();
        phy_obj_hit_effect hit = ball.AddComponent<phy_obj_hit_effect>();
        hit.advansed = true;
        hit.hit_sounds = Clips("ball_hit", 2);
        ball.AddComponent<ball_voice>().voice_clips = Clips("ball_voice", 3);
        // 18 is Ball in Texts.en_objs; the finish below uses 19, Finish.
        Fixed(ball, 18, "ball");
        Obj("light", ball).AddComponent<Light>();

        GameObject fin = At(Obj("finish"), V(0, 0, -5));
        fin.tag = "finish";
        Sound(fin, "finish");
        fin.AddComponent<finish_trigger>();
        Box(fin, V(1.5f, 1.5f, 1.5f), true, V(0, 0.75f, 0));
        At(Particles(fin, "point", false), V(0, 0.75f, 0));
        // Three green markers under finish/Armature/root, named 1 to 3 and given V(0, 0.25 * i,
        // 0): 0.25, 0.5 and 0.75 for i = 1, 2, 3.
        GameObject bones = Obj("root", Obj("Armature", fin));
        for (int i = 1; i <= 3; i++)
        {
            Rend(At(Obj(i.ToString(), bones), V(0, 0.25f * i, 0)), Color.green);
        }
        Fixed(fin, 19, "finish");

        GameObject death = At(Obj("death_trigger"), V(0, -10, 0));
        death.layer = ignore_raycast_layer;
        Sound(death, "fall");
        death.AddComponent<death_trigger>();
        Box(death, V(1000, 1, 1000), true);
    }

    // Ball and finish can be picked and moved in the editor, but not deleted or duplicated.
    static void Fixed(GameObject go, int name_index, string id)
    {
        // name_index picks the object's name in Texts.en_objs and rus_objs; id is the string that
        // button.GetObjsByIds matches a SwitchObject.id against.
        obj_info info = go.AddComponent<obj_info>();
        info.hide = true;
        info.deletable = false;
        info.can_duplicate = false;
        info.name_index = name_index;
        go.AddComponent<obj_id>().id = id;
    }

    // orbit_camera rig at the ball, looking down at 40 degrees; child camera (MainCamera, pitched 10 degrees more
    // so the screen centre falls on the ground before the ball) with gizmo child Camera; in the editor the grid.
    static orbit_camera Rig(bool editor)
    {
        GameObject rig = At(Obj("orbit_camera"), ball_start);
        orbit_camera oc = rig.AddComponent<orbit_camera>();
        oc.locked = !editor;
        oc.move_speed = 10;
        // Pitch starts at -40, inside the -80 to -10 range set below.
        oc.angle = V(-40, 0, 0);
        oc.min_angle = -80;
        oc.max_angle = -10;
        oc.dist = V(0, 0, 7.64f);
        // The transform starts at oc.angle, the same value given to the component.
        rig.transform.eulerAngles = oc.angle;
        GameObject cam = At(Obj("camera", rig), oc.dist);
        // Yaw 180 points the camera along the rig's local negative z.
        cam.transform.localRotation = Quaternion.Euler(10, 180, 0);
        // ball_control reads Camera.main, which Unity finds by this tag, to turn key input into
        // force directions on the ground plane.
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        Obj("Camera", cam).AddComponent<Camera>();
        if (editor)
        {
            GameObject g = Obj("grid", rig);
            g.layer = grid_layer;
            // pos_y takes the start height, 0.5.
            g.AddComponent<grid>().pos_y = ball_start.y;
            Rend(g, new Color(1, 1, 1, 0.3f));
            Box(g, V(400, 400, 0.01f), true);
            g.transform.position = V(0.5f, 0, 0.5f);
            // The 90-degree turn about x makes the grid's local z vertical, the axis that gets the
            // 0.01 value in the Box call above.
            g.transform.rotation = Quaternion.Euler(90, 0, 0);
        }
        return oc;
    }
}
