// The editor scene `constructor`: level pieces, camera rig with grid, undo_redo, tools, and the GUI object
// (constructor) with every window its Awake finds.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Prefabs;

public static partial class Scenes
{
    /// <summary>
    /// p is the dictionary from Prefabs.Make. Each name read here must be in it, or the indexer
    /// throws KeyNotFoundException.
    /// </summary>
    static void Constructor(Dictionary<string, GameObject> p)
    {
        Common();
        LevelPieces();
        // The level end sits at z -5 and is found by its "level_end" tag.
        GameObject end = At(Obj("level_end"), V(0, 0, -5));
        end.tag = "level_end";
        Rend(end, Color.green);
        Rig(true);
        Obj("undo_redo").AddComponent<undo_redo>();
        Obj("workshop_manager").AddComponent<workshop_manager>();
        GameObject tools = Obj("tools");
        tools.AddComponent<screehoter>();
        tools.AddComponent<fix_ids>();
        Ctl<Text>(null, "fps_counter").gameObject.AddComponent<fps_counter>();

        GameObject gui = Gui();
        constructor c = gui.AddComponent<constructor>();
        c.obj_button = p["obj_button"];
        c.editor_load_button = p["load_button"];
        c.gizmo_move = p["gizmo"];
        c.switch_edit_button = p["switch_edit_button"];
        c.switch_obj_button = p["switch_obj_button"];
        c.switch_line_obj = p["switch_line"];
        // Layer numbers become bit masks: gizmo is 1 << 9 = 512, grid is 1 << 8 = 256. def_layer
        // is every layer except 2, 8 and 9, that is ~772.
        c.gizmo_layer = 1 << gizmo_layer;
        c.grid_layer = 1 << grid_layer;
        c.def_layer = ~((1 << gizmo_layer) | (1 << grid_layer) | (1 << ignore_raycast_layer));
        c.button_normal_color = Color.white;
        c.button_select_color = new Color(1, 0.8f, 0.2f);
        c.click = Clip("click", 0.2f);
        c.popup = Clip("popup", 0.5f);
        c.anhor_click = Clip("anchor_click", 0.2f);
        c.anhor_click_off = Clip("anchor_click_off", 0.2f);
        c.create_sound = Clip("create", 0.3f);
        c.add_obj_to_swith_sound = Clip("switch_add", 0.3f);
        c.remove_obj_from_switch = Clip("switch_remove", 0.3f);
        c.toggle_sound = Clip("toggle", 0.2f);

        Label(Ui(gui, "loading", false), "Text", 8);
        Btn(Ui(gui, "game_test", false), "stop", 36);
        GameObject win = Ui(gui, "level_win", false);
        Label(win, "Text", 21);
        Btn(win, "stop", 36);

        GameObject ed = Ui(gui, "editor");
        GameObject main = Ui(ed, "main");
        main.AddComponent<Animator>();
        main.AddComponent<event_translator>();
        GameObject all = Ui(main, "all");
        // The close button is hidden at start, with category 0 and text id 7.
        CategoryButton(Ui(all, "close", false), 0, 7);
        GameObject cats = Ui(Ui(all, "categories"), "buttons");
        for (int i = 1; i <= 3; i++)
        {
            // Categories 1 to 3 get text ids 25 to 27.
            CategoryButton(Ui(cats, "category_" + i), i, 24 + i);
        }
        foreach (string s in new[] { "static", "dynamic", "cubes" })
        {
            // Each of the three lists starts hidden with an empty "buttons" child.
            Ui(Ui(all, s, false), "buttons");
        }
        Ui(main, "switch_edit_buttons");

        GameObject help = Ui(ed, "button_help_window", false);
        help.AddComponent<Image>();
        Label(help, "Text");

        GameObject sw = Ui(Ui(ed, "buttons_controls", false), "panel");
        Ctl<Toggle>(sw, "is_on");
        Ctl<Toggle>(sw, "is_trigger");
        Ui(Ui(sw, "scroll"), "buttons");
        Btn(sw, "apply", 37);

        GameObject cubes = Ui(ed, "cubes_controls", false);
        Ctl<Toggle>(cubes, "use_phy");
        Btn(cubes, "apply", 37);
        Window(ed, "get_for_edit", 15);
        Window(ed, "camera_focus", 16);
        Window(ed, "remove", 14);
        Window(ed, "remove_all", 38);

        GameObject send = Ui(Ui(ed, "send_to_workshop", false), "window");
        Ctl<InputField>(send, "title_field");
        Ctl<InputField>(send, "description_field");
        Ctl<Toggle>(send, "send_as_new");
        Ctl<Image>(send, "preview_img");
        Window(ed, "send_to_workshop_shade", 8);
        Window(ed, "level_sended_to_workshop", 39);
        Window(ed, "send_error_to_workshop", 40);
        Window(ed, "send_error_need_save", 41);

        GameObject controls = Ui(ed, "controls");
        controls.AddComponent<Animator>();
        GameObject panel = Ui(controls, "panel");
        GameObject undo = Ui(panel, "panel_undo");
        Hint(Btn(undo, "undo", -1, false), 12);
        Hint(Btn(undo, "redo", -1, false), 13);
        string[] tools_names = { "test", "save", "load", "remove", "edit", "focus", "workshop", "menu" };
        // Read in step with tools_names, so each tool gets the hint at the same index: test 9,
        // save 10 and so on up to menu 18. Both arrays must keep the same length.
        int[] hints = { 9, 10, 11, 14, 15, 16, 17, 18 };
        for (int i = 0; i < tools_names.Length; i++)
        {
            Hint(Btn(panel, tools_names[i]), hints[i]);
        }

        // Only load_gui starts hidden. Its panel, scroll and buttons children start active beneath
        // it.
        Ui(Ui(Ui(Ui(ed, "load_gui", false), "panel"), "scroll"), "buttons");
        GameObject save = Ui(ed, "save_gui", false);
        Ctl<InputField>(Ui(Ui(save, "save_input"), "panel"), "input");
        Window(save, "name_allready", 42);
    }

    static void CategoryButton(GameObject go, int category, int text_id)
    {
        go.AddComponent<Image>();
        go.AddComponent<Button>();
        obj_button b = go.AddComponent<obj_button>();
        b.category_button = true;
        b.category = category;
        Label(go, "Text", text_id);
    }

    static void Window(GameObject parent, string name, int text_id)
    {
        // Each window starts hidden, with its message label, an "ok" button with text 37 and a
        // "cancel" button with text 7.
        GameObject w = Ui(parent, name, false);
        Label(w, "Text", text_id);
        Btn(w, "ok", 37);
        Btn(w, "cancel", 7);
    }

    static void Hint(GameObject button, int text_id)
    {
        // The hint's text id is stored in editor_button_info.name_index.
        button.AddComponent<editor_button_info>().name_index = text_id;
    }
}
