/*
 * Runs a level editor scene. Awake caches the scene objects and UI windows, loads the placeable
 * prefabs from Resources and then builds one picker button per visible prefab. Update routes mouse
 * and key input by the string field state, which the UI handlers switch between modes such as
 * "building", "edit", "move", "remove", "select_for_edit", "edit_button", "camera_focus" and
 * "game_test". Creations, deletions and gizmo edits of objects under the root object are recorded
 * as UndoRendo entries with the undo_redo manager. Levels are written as a binary-serialized
 * LevelSaveUnsteam plus a JPG screenshot in a per-level folder under persistentDataPath. Static
 * helpers rebuild, reset, pause and clear a level and need no constructor instance to do so.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine.SceneManagement;

public class constructor : MonoBehaviour
{
    /// <summary>
    /// Bounds used only by ClampVector on the move-gizmo path: with the defaults x and z stay
    /// within -200 to 200 and y within -100 to 100. Placement by click, duplication and
    /// ResetPosition do not pass through this clamp.
    /// </summary>
    public int max_level_xz = 200;
    public int max_level_y = 100;

    /// <summary>
    /// Filled in Awake from Resources/objects. Picker buttons store an index into this array, and
    /// saved levels find their prefabs by matching object names against the names in it.
    /// </summary>
    public GameObject[] objs;

    private GameObject root_obj;

    /// <summary>
    /// temp_build_obj is the prefab placed by a click in "building" state and is set by
    /// ChoseObject. obj_to_edit is the scene object bound to the gizmo, and it is null outside the
    /// edit modes.
    /// </summary>
    private GameObject temp_build_obj = null;
    private GameObject obj_to_edit = null;

    /// <summary>
    /// When true, GetSnapPos rounds positions and scales to a 0.5 grid and RotateGizmo turns in 5
    /// degree steps instead of turning smoothly.
    /// </summary>
    public bool snaping = false;
    public bool edit_after_create = false;
    /// <summary>
    /// When true, DuplicateObject offsets the copy by +1 on x and z, so it does not sit exactly on
    /// top of the original.
    /// </summary>
    public bool move_duplacate = false;

    //categories
    private int temp_category_index = 0;
    /// <summary>
    /// Animator on the main editor window. OpenCategory fires its "open" trigger, and SwichCategory
    /// applies the stored category index.
    /// </summary>
    private Animator category_animator;

    private GameObject close_category_button;

    public GameObject obj_button;
    /// <summary>
    /// FullButtons uses obj_info.category directly as an index into this array, so every visible
    /// prefab must have a category from 0 to 3.
    /// </summary>
    private GameObject[] button_scrolls = new GameObject[4]; //0 - categories chose, 1 - static objs, 2 - dynamic objects, 3 - cubes
    /// <summary>
    /// Image of every picker button. ChoseObject recolours these to mark the selection, and
    /// ClearButtons destroys them through this list.
    /// </summary>
    private List<Image> all_buttons = new List<Image>();


    //windows
    //windows root
    private GameObject main_menu_window;
    private GameObject editor_window;
    private GameObject game_test_window;
    private GameObject level_complete_window;


    //editor windows
    private GameObject editor_main_window;

    private GameObject editor_buttons_controls_window;
    /// <summary>
    /// Toggle that shows and edits the start state (is_on_on_start) of the switch being configured.
    /// </summary>
    private Toggle editor_buttons_defailt_toggle;

    private GameObject editor_cubes_controls_window;
    /// <summary>
    /// Physics toggle in the object edit panel. GetObjToEdit shows it only for objects that carry a
    /// phy_obj component.
    /// </summary>
    private Toggle editor_cubes_control_use_phy_toggle;

    private GameObject editor_get_obj_for_edit_window;

    private GameObject editor_controls_panel_window;
    /// <summary>
    /// Animator whose "open" bool is flipped by OpenControlsPanel to slide the controls panel in
    /// and out.
    /// </summary>
    private Animator editor_controls_panel_anim;

    private GameObject editor_remove_objects_window;

    private GameObject editor_remove_all_question_window;

    private GameObject camera_focus_window;

    private GameObject editor_load_gui;
    private GameObject editor_load_buttons_root;
    public GameObject editor_load_button;

    private GameObject editor_save_gui;
    private GameObject editor_save_input_window;
    private InputField editor_save_input_field;
    /// <summary>
    /// Shown by OkSave instead of saving when a level file with the typed name already exists.
    /// </summary>
    private GameObject editor_save_name_allready_window;

    /// <summary>
    /// Taken from Camera.main in Awake. CaptureScreen renders it into a RenderTexture to make the
    /// level's preview JPG.
    /// </summary>
    private Camera screenshot_camera;

    private GameObject editor_send_to_workshop_window;
    private InputField editor_workshop_title_field;
    private InputField editor_workshop_description_field;
    private Toggle editor_workshop_send_as_new;
    /// <summary>
    /// Shows the preview JPG that LoadPreviewWorkshopImg reads from the level folder.
    /// </summary>
    private Image editor_workshop_preview_img;

    private GameObject send_to_workshop_shade;
    private GameObject send_to_workshop_ok_window;
    private GameObject send_to_workshop_error_window;
    private GameObject send_to_workshop_error_need_save;

    private GameObject editor_statics_scroll;
    private GameObject editor_dynamics_scroll;
    private GameObject editor_cubes_scroll;


    private localizator loc;

    //colors
    public Color button_normal_color;
    public Color button_select_color;

    //cameras
    private orbit_camera camera_controls;

    private Camera main_cam;
    /// <summary>
    /// Child camera of the main camera. CheckGizmo raycasts from it against gizmo_layer, so gizmo
    /// handles are picked separately from level geometry.
    /// </summary>
    private Camera gizmo_camera;

    public LayerMask gizmo_layer;

    //gizmos

    public GameObject gizmo_move;

    private GameObject temp_gizmo;

    /// <summary>
    /// While in "edit" this is the handle under the cursor. While in "move" it is the handle being
    /// dragged, and the move branch of Update dereferences it every frame, so it must be non-null
    /// whenever state is "move".
    /// </summary>
    private gizmo_trigger temp_gizmo_trigger = null;

    /// <summary>
    /// Unit screen-space direction along the dragged handle, computed when a move or scale drag
    /// starts. The mouse delta is projected onto it to get a signed drag amount.
    /// </summary>
    private Vector3 screen_vector;
    private Vector3 temp_move_vector;

    /// <summary>
    /// Collects mouse movement during snapped rotation until it reaches plus or minus 10, which
    /// triggers one 5 degree step.
    /// </summary>
    private float temp_rot_angle;

    private Vector3 temp_scale_vector;

    /// <summary>
    /// Previous mouse position for GetMouseDelta. Each drag start resets it to the click point, so
    /// the first delta of a drag is zero rather than a jump.
    /// </summary>
    private Vector3 last_mouse_pos;
    private Vector3 mouse_delta;

    /// <summary>
    /// Scales move drags and unsnapped rotation. It is changed by SetSensitivityGizmos, while scale
    /// drags use a fixed 0.1 factor instead.
    /// </summary>
    private float sensitivity_gizmos = 0.1f;

    //switchs
    private GameObject switch_objs_infos_scroll;

    private GameObject switch_edit_buttons;
    public GameObject switch_edit_button;

    public GameObject switch_obj_button;

    public GameObject switch_line_obj;

    /// <summary>
    /// One entry per linked object of the switch being edited. Each entry pairs the target with the
    /// LineRenderer drawn from the switch to that target.
    /// </summary>
    private List<SwitchLine> switch_lines = new List<SwitchLine>();

    /// <summary>
    /// Original material colours saved by PaintAllSwitchableObjs, in the order given by
    /// FindGameObjectsWithTag and then the child renderers. PaintAllSwitchableObjsBack restores
    /// them by walking the same order, so the switchable objects and their renderers must stay the
    /// same between those two calls.
    /// </summary>
    private List<Color> switchable_objs_colors = new List<Color>();
    private List<Color> switchable_objs_skined_colors = new List<Color>();

    /// <summary>
    /// The switch being configured in "edit_button" state. It is null otherwise, and
    /// DefaultIsOnSwitch checks for that.
    /// </summary>
    private button switch_for_edit = null;

   

    //grid
    private MeshRenderer grid;

    public LayerMask grid_layer;
    /// <summary>
    /// Mask used by the raycasts that pick level objects in remove, focus, pick-for-edit and
    /// switch-linking modes.
    /// </summary>
    public LayerMask def_layer;

    //game
    private GameObject ball;
    private ball_control ball_con;

    private GameObject level_end;

    private undo_redo undo_redo_manager;

    /// <summary>
    /// Entry under construction. A drag start fills in the old values, and the mouse release fills
    /// in the new ones, registers the entry and sets this field back to null.
    /// </summary>
    private UndoRendo temp_undo = null;

    private GameObject undo_button;
    private GameObject redo_button;

    private workshop_manager wp_manager;

    /// <summary>
    /// Null means no workshop data. Save sets the name, SetTitle and SetDescription set the texts,
    /// GetWorkshopData sets all three, and ClearWorkshopData resets all three. SendLevelToWorkshop
    /// needs a non-null name, so a level must be saved or carry workshop data first.
    /// </summary>
    private string level_workshop_title = null;
    private string level_workshop_description = null;
    private string level_workshop_name = null;

    //current state
    public string state = "wait";

    public string story_folder = "story_levels";
    public string user_folder = "user_levels";

    /// <summary>
    /// Name of the current level file. While it is "", FastSave opens the save dialog instead of
    /// overwriting a file.
    /// </summary>
    private string temp_save_file_name = "";

    private GameObject loading_window;



    //sound
    private AudioSource aud;
    public AudioClip click;
    public AudioClip popup;
    public AudioClip anhor_click;
    public AudioClip anhor_click_off;

    public AudioClip create_sound;

    public AudioClip add_obj_to_swith_sound;
    public AudioClip remove_obj_from_switch;

    public AudioClip toggle_sound;

    /// <summary>
    /// Only gathers references and starts button creation. The scene must contain every tagged
    /// object and child path used below, or the lookups throw.
    /// </summary>
    private void Awake()
    {
        aud = GetComponent<AudioSource>();

        wp_manager = FindObjectOfType<workshop_manager>();
        undo_redo_manager = FindObjectOfType<undo_redo>();

        // Requires a GameObject tagged "Player" with a ball_control component. Save reads its
        // position, and the test and reset helpers drive it.
        ball = GameObject.FindGameObjectWithTag("Player");
        ball_con = ball.GetComponent<ball_control>();

        camera_controls = FindObjectOfType<orbit_camera>();

        // The grid renderer is the child named "grid" of the orbit camera's object, so ShowGrid
        // and StartTestGame toggle it there.
        grid = camera_controls.transform.Find("grid").GetComponent<MeshRenderer>();

        screenshot_camera = Camera.main;

        root_obj = GameObject.FindGameObjectWithTag("root");

        level_end = GameObject.FindGameObjectWithTag("level_end");

        loading_window = transform.Find("loading").gameObject;

        editor_window = transform.Find("editor").gameObject;

        game_test_window = transform.Find("game_test").gameObject;

        level_complete_window = transform.Find("level_win").gameObject;

        editor_main_window = editor_window.transform.Find("main").gameObject;

        category_animator = editor_main_window.GetComponent<Animator>();

        editor_buttons_controls_window = editor_window.transform.Find("buttons_controls").gameObject;
        editor_buttons_defailt_toggle = editor_buttons_controls_window.transform.Find("panel/is_on").GetComponent<Toggle>();

        editor_cubes_controls_window = editor_window.transform.Find("cubes_controls").gameObject;
        editor_cubes_control_use_phy_toggle = editor_cubes_controls_window.transform.Find("use_phy").GetComponent<Toggle>();

        editor_get_obj_for_edit_window = editor_window.transform.Find("get_for_edit").gameObject;

        camera_focus_window = editor_window.transform.Find("camera_focus").gameObject;

        editor_send_to_workshop_window = editor_window.transform.Find("send_to_workshop").gameObject;
        editor_workshop_title_field = editor_send_to_workshop_window.transform.Find("window/title_field").GetComponent<InputField>();
        editor_workshop_description_field = editor_send_to_workshop_window.transform.Find("window/description_field").GetComponent<InputField>();
        editor_workshop_send_as_new = editor_send_to_workshop_window.transform.Find("window/send_as_new").GetComponent<Toggle>();
        editor_workshop_preview_img = editor_send_to_workshop_window.transform.Find("window/preview_img").GetComponent<Image>();

        send_to_workshop_shade = editor_window.transform.Find("send_to_workshop_shade").gameObject;
        send_to_workshop_ok_window = editor_window.transform.Find("level_sended_to_workshop").gameObject;
        send_to_workshop_error_window = editor_window.transform.Find("send_error_to_workshop").gameObject;
        send_to_workshop_error_need_save = editor_window.transform.Find("send_error_need_save").gameObject;

        editor_controls_panel_window = editor_window.transform.Find("controls").gameObject;
        editor_controls_panel_anim = editor_window.transform.Find("controls").GetComponent<Animator>();

        undo_button = editor_controls_panel_window.transform.Find("panel/panel_undo/undo").gameObject;
        redo_button = editor_controls_panel_window.transform.Find("panel/panel_undo/redo").gameObject;

        editor_remove_objects_window = editor_window.transform.Find("remove").gameObject;
        editor_remove_all_question_window = editor_window.transform.Find("remove_all").gameObject;

        close_category_button = editor_main_window.transform.Find("all/close").gameObject;

        button_scrolls[0] = editor_main_window.transform.Find("all/categories").gameObject;
        button_scrolls[1] = editor_main_window.transform.Find("all/static").gameObject;
        button_scrolls[2] = editor_main_window.transform.Find("all/dynamic").gameObject;
        button_scrolls[3] = editor_main_window.transform.Find("all/cubes").gameObject;

        editor_load_gui = editor_window.transform.Find("load_gui").gameObject;
        editor_load_buttons_root = editor_load_gui.transform.Find("panel/scroll/buttons").gameObject;

        editor_save_gui = editor_window.transform.Find("save_gui").gameObject;
        editor_save_input_window = editor_save_gui.transform.Find("save_input").gameObject;
        editor_save_input_field = editor_save_input_window.transform.Find("panel/input").GetComponent<InputField>();
        editor_save_name_allready_window = editor_save_gui.transform.Find("name_allready").gameObject;

        switch_objs_infos_scroll = editor_buttons_controls_window.transform.Find("panel/scroll/buttons").gameObject;

        switch_edit_buttons = editor_main_window.transform.Find("switch_edit_buttons").gameObject;
        

        loc = FindObjectOfType<localizator>();

        main_cam = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
        gizmo_camera = main_cam.transform.Find("Camera").GetComponent<Camera>();


        // Must run before FullButtons, because that coroutine iterates objs. FullButtons also
        // reads loc, which is looked up just above.
        LoadObjsList();

        StartCoroutine(FullButtons());
    }




    /// <summary>
    /// Opens the workshop dialog only when level_workshop_name is set, which Save or
    /// GetWorkshopData does. It then shows the saved preview, hides the editor panels and fills in
    /// "Title" and "Description" for fields that have no text yet. Otherwise it shows the need-save
    /// error.
    /// </summary>
    public void SendLevelToWorkshop()
    {
        aud.PlayOneShot(click);

        if(level_workshop_name != null)
        {
            aud.PlayOneShot(popup);

            // Reads the JPG that CaptureScreen wrote when the level was saved, so the preview
            // matches the last save.
            LoadPreviewWorkshopImg(level_workshop_name);

            editor_controls_panel_window.SetActive(false);
            editor_main_window.SetActive(false);

            state = "send_to_workshop";

            if(level_workshop_title == null)
            {
                level_workshop_title = "Title";
            }
            if(level_workshop_description == null)
            {
                level_workshop_description = "Description";
            }

            editor_workshop_title_field.text = level_workshop_title;
            editor_workshop_description_field.text = level_workshop_description;
            editor_send_to_workshop_window.SetActive(true);
        }
        else
        {
            send_to_workshop_error_need_save.SetActive(true);
            aud.PlayOneShot(popup);
        }

        
    }

    private void LoadPreviewWorkshopImg(string file_name)
    {
        // The folder segment is the literal "user_levels", which matches the default value of
        // user_folder.
        string path = Application.persistentDataPath + "/user_levels/" + file_name + "/" + file_name + ".jpg";

        // The 2×2 size is only a starting size. LoadImage resizes the texture to the decoded
        // image.
        Texture2D texture = new Texture2D(2, 2);
        texture.LoadImage(File.ReadAllBytes(path));

        // The sprite covers the whole texture, with its pivot at the centre.
        Sprite sp = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));

        editor_workshop_preview_img.sprite = sp;
    }

    /// <summary>
    /// Hides the dialog, shows the blocking shade and hands the stored name, title and description
    /// to wp_manager. SendToWorkshopOk and SendToWorkshopError are the handlers that hide the shade
    /// again.
    /// </summary>
    public void SendToWorkshop()
    {
        aud.PlayOneShot(click);

        editor_send_to_workshop_window.SetActive(false);

        SendToWorkshopSade(true);
        wp_manager.SendLevel(level_workshop_name, level_workshop_title, level_workshop_description);
    }

    public void SendToWorkshopSade(bool e)
    {
        send_to_workshop_shade.SetActive(e);
    }

    /// <summary>
    /// Hides the shade and shows the success window. When a steam_atchvments component exists in
    /// the scene, it is notified through SetLevelToWorkshop, and when it is absent nothing more
    /// happens.
    /// </summary>
    public void SendToWorkshopOk()
    {
        aud.PlayOneShot(popup);

        SendToWorkshopSade(false);
        
        send_to_workshop_ok_window.SetActive(true);

        steam_atchvments a = FindObjectOfType<steam_atchvments>();

        if(a != null)
        {
            a.SetLevelToWorkshop();
        }
    }

    public void SendToWorkshopError()
    {
        aud.PlayOneShot(popup);

        SendToWorkshopSade(false);

        send_to_workshop_error_window.SetActive(true);
    }

    /// <summary>
    /// Closes every workshop dialog, whichever of them is open, restores the editor panels and
    /// returns to "building".
    /// </summary>
    public void CanselSendToWorkshop()
    {
        aud.PlayOneShot(click);

        send_to_workshop_error_need_save.SetActive(false);

        send_to_workshop_error_window.SetActive(false);
        send_to_workshop_ok_window.SetActive(false);

        editor_send_to_workshop_window.SetActive(false);

        editor_controls_panel_window.SetActive(true);
        editor_main_window.SetActive(true);

        state = "building";

    }

    /// <summary>
    /// Keeps the typed text, so reopening the dialog shows the last title instead of the "Title"
    /// default.
    /// </summary>
    public void SetTitle(string t)
    {
        level_workshop_title = t;
    }

    public void SetDescription(string d)
    {
        level_workshop_description = d;
    }

    /// <summary>
    /// dir selects the direction. Update passes -1 for Ctrl+Z and 1 for Ctrl+X.
    /// </summary>
    public void UndoRedo(int dir)
    {
        aud.PlayOneShot(click);

        undo_redo_manager.UndoRendo(dir);
    }


    /// <summary>
    /// Shows undo while the manager's step is above 0 and redo while it is below list_count. For
    /// example, with 3 entries and step 3 undo is shown and redo is hidden, and after one undo
    /// (step 2) both are shown.
    /// </summary>
    private void CheckUndoButtons()
    {
        if(undo_redo_manager.undo_rendo_step > 0)
        {
            undo_button.SetActive(true);
        }
        else
        {
            undo_button.SetActive(false);
        }

        if(undo_redo_manager.undo_rendo_step < undo_redo_manager.list_count)
        {
            redo_button.SetActive(true);
        }
        else
        {
            redo_button.SetActive(false);
        }
    }

    /// <summary>
    /// Called with the kind of step just undone or redone. A create step taken while editing leaves
    /// edit mode through ApplyObjToEdit, which drops the gizmo and obj_to_edit. A move or rotate
    /// step puts the gizmo back on the object's pose: InitMoveGizmo starts from the gizmo's
    /// position, and the move branch of Update copies the gizmo onto the object, so a stale gizmo
    /// would pull the object back on the next drag.
    /// </summary>
    public void CheckStateAfterUndo(UndoRedoTupe t)
    {
        if(t == UndoRedoTupe.create && state == "edit")
        {
            ApplyObjToEdit();
        }


        if(t == UndoRedoTupe.move || t == UndoRedoTupe.rotate)
        {
            if(temp_gizmo != null)
            {
                temp_gizmo.transform.position = obj_to_edit.transform.position;
                temp_gizmo.transform.rotation = obj_to_edit.transform.rotation;
            }
        }
    }

    private void LoadObjsList()
    {
        // The order of this array sets the order of the picker buttons and which prefab is
        // selected first.
        objs = Resources.LoadAll<GameObject>("objects");
    }

    public void LoadMainMenu()
    {
        aud.PlayOneShot(click);
        LoadScene("main_menu");
    }

    /// <summary>
    /// Shows the loading window, then the Load coroutine waits 3 seconds before starting the
    /// asynchronous scene load.
    /// </summary>
    private void LoadScene(string s)
    {
        loading_window.SetActive(true);
        StartCoroutine(Load(s));
        
    }

    /// <summary>
    /// Coroutine overload of Load. The static Load with more parameters reads level files instead.
    /// </summary>
    IEnumerator Load(string s)
    {
        yield return new WaitForSeconds(3);
        SceneManager.LoadSceneAsync(s);
    }

    public void CloseEditor()
    {
        LoadMainMenu();
    }




    //game
    private void GameLose()
    {
        // Forwards a loss to the ball, which is sent back to its checkpoint.
        ball_con.GoToChecPoint();
    }

    private void GameWin()
    {
        level_complete_window.SetActive(true);
        
    }

    private void SetNewCheckPintPos(Vector3 pos)
    {
        ball_con.SetNewCheckPointPos(pos);
    }


    /// <summary>
    /// Swaps the editor UI for the test UI before starting. The "game_test" state lets Escape in
    /// Update call StopTest.
    /// </summary>
    public void TestGame()
    {
        aud.PlayOneShot(click);

        editor_window.SetActive(false);
        game_test_window.SetActive(true);

        state = "game_test";

        StartTestGame();
    }

    public void StopTest()
    {
        aud.PlayOneShot(click);

        editor_window.SetActive(true);
        game_test_window.SetActive(false);

        state = "building";

        StopTestGame();
    }


    /// <summary>
    /// Start positions are saved before anything moves, so StopTestGame can restore them. Switches
    /// are initialised and conveyors started next, and unpausing comes last, so the simulation runs
    /// only once everything is set up.
    /// </summary>
    private void StartTestGame()
    {
        grid.gameObject.SetActive(false);
        level_end.SetActive(false);

        FindObjectOfType<orbit_camera>().gameObject.SendMessage("StartGame", true, SendMessageOptions.DontRequireReceiver);

        SaveObjectsStartPositions();

        SetSwitchesStart();

        ActivateConveuors(true);

        SetPause(false);
    }

    /// <summary>
    /// Pauses first and then restores start positions, so nothing moves while being reset. It also
    /// switches the conveyors off, turns the doors back on and turns the finish off, and it tells
    /// the camera the game has ended.
    /// </summary>
    private void StopTestGame()
    {
        level_complete_window.SetActive(false);

        grid.gameObject.SetActive(true);
        level_end.SetActive(true);

        SetPause(true);

        SetObjectsToStart();

        ActivateConveuors(false);

        OnDoors();

        GameObject.FindGameObjectWithTag("finish").SendMessage("TurnOff", SendMessageOptions.DontRequireReceiver);

        FindObjectOfType<orbit_camera>().gameObject.SendMessage("StartGame", false, SendMessageOptions.DontRequireReceiver);
    }


    /// <summary>
    /// Static so that it works in any scene with these tagged objects. It broadcasts SaveStartPos
    /// to every component under root and turns the finish on, so it requires objects tagged "root"
    /// and "finish" and a death_trigger in the scene.
    /// </summary>
    public static void SaveObjectsStartPositions()
    {
        FindObjectOfType<ball_control>().SaveStartPos();

        GameObject root_object = GameObject.FindGameObjectWithTag("root");

        root_object.BroadcastMessage("SaveStartPos", SendMessageOptions.DontRequireReceiver);

        GameObject.FindGameObjectWithTag("finish").SendMessage("TurnOn", SendMessageOptions.DontRequireReceiver);

        FindObjectOfType<death_trigger>().InitGame(root_object.transform);
    }

    //swich constructor
    public static void SetSwitchesStart()
    {
        // FindObjectsOfType returns only active objects, so switches on inactive objects are not
        // started.
        button[] switches = FindObjectsOfType<button>();

        for (int i = 0; i < switches.Length; i++)
        {
            switches[i].StartSwitch();
        }
    }

    /// <summary>
    /// Turns every active conveuor on or off. StartTestGame passes true and StopTestGame passes
    /// false.
    /// </summary>
    public static void ActivateConveuors(bool b)
    {
        conveuor[] convesors = FindObjectsOfType<conveuor>();

        for(int i = 0; i < convesors.Length; i++)
        {
            convesors[i].Activate(b);
        }
    }

    /// <summary>
    /// Sends "On" to each active door, which puts the doors back before editing resumes.
    /// </summary>
    private void OnDoors()
    {
        door[] doors = FindObjectsOfType<door>();

        for(int i = 0; i < doors.Length; i++)
        {
            doors[i].SendMessage("On", SendMessageOptions.DontRequireReceiver);
        }
    }


    /// <summary>
    /// The reverse of SaveObjectsStartPositions. It sends the ball and every object under root back
    /// to their saved positions, then resets the finish, the death trigger and each checkpoint.
    /// </summary>
    public static void SetObjectsToStart()
    {
        FindObjectOfType<ball_control>().GoToStartPos();

        GameObject.FindGameObjectWithTag("root").BroadcastMessage("GoToStartPos", SendMessageOptions.DontRequireReceiver);

        FindObjectOfType<finish_trigger>().ResetFinish();
        FindObjectOfType<death_trigger>().StopGame();

        check_point_trigger[] chech_points = FindObjectsOfType<check_point_trigger>();

        for(int i = 0; i < chech_points.Length; i++)
        {
            chech_points[i].ResetCheckpoint();
        }
    }


    /// <summary>
    /// Sends Pause with p to the ball and to every object under root. The camera is first told
    /// StartGame(true) whether it is pausing or not. In StopTestGame the later StartGame(false)
    /// message therefore decides the camera's final state.
    /// </summary>
    public static void SetPause(bool p)
    {
        GameObject.FindGameObjectWithTag("Player").SendMessage("Pause", p, SendMessageOptions.DontRequireReceiver);
        GameObject.FindGameObjectWithTag("root").BroadcastMessage("Pause", p, SendMessageOptions.DontRequireReceiver);

        orbit_camera obj = FindObjectOfType<orbit_camera>();
        obj.StartGame(true);
        obj.SetPause(p);
    }


    public void ResetCamera()
    {
        aud.PlayOneShot(click);

        camera_controls.ResetCamera();
    }

    /// <summary>
    /// Waits until the end of the first frame, then creates a button for each prefab whose obj_info
    /// is not hidden and finally enters "building". The auto-selection applies only when the prefab
    /// at index 0 is visible. Otherwise temp_build_obj stays null until a button is chosen.
    /// </summary>
    IEnumerator FullButtons()
    {
        yield return new WaitForEndOfFrame();
        for (int i = 0; i < objs.Length; i++)
        {
            if(objs[i].GetComponent<obj_info>().hide == false)
            {
                GameObject new_button = Instantiate(obj_button);

                obj_info info = objs[i].GetComponent<obj_info>();
                // Each button is placed under the "buttons" child of the scroll for the prefab's
                // category.
                new_button.transform.SetParent(button_scrolls[info.category].transform.Find("buttons"));
                new_button.transform.localScale = Vector3.one;

                new_button.transform.Find("ico").GetComponent<Image>().sprite = info.ico;
                // The label comes from the localizator's object-name table, indexed by
                // obj_info.name_index.
                new_button.transform.Find("name").GetComponent<Text>().text = loc.objs_lang[info.name_index];

                // This stores the prefab index i, not a count of buttons. Hidden prefabs therefore
                // leave gaps in the numbering, but each button still points at its own prefab.
                new_button.GetComponent<obj_button>().obj_index = i;

                all_buttons.Add(new_button.GetComponent<Image>());

                if (i == 0)
                {
                    ChoseObject(new_button);
                }
            }
            
        }

        state = "building";
    }

    //button filling
    private void ClearButtons()
    {
        for(int i = 0; i < all_buttons.Count; i++)
        {
            Destroy(all_buttons[i].gameObject);
        }

        all_buttons.Clear();
    }

    

    /// <summary>
    /// Resets every button to the normal colour and marks the one matching button. It then takes
    /// the build prefab from that button's stored obj_index.
    /// </summary>
    private void ChoseObject(GameObject button)
    {
        aud.PlayOneShot(click);

        for (int i = 0; i < all_buttons.Count; i++)
        {
            all_buttons[i].color = button_normal_color;
            if(all_buttons[i].gameObject == button)
            {
                all_buttons[i].color = button_select_color;
            }
        }


        temp_build_obj = objs[button.GetComponent<obj_button>().obj_index];
    }

    //controls windows
    private void OpenCategory(int index)
    {
        aud.PlayOneShot(click);
        temp_category_index = index;
        category_animator.SetTrigger("open");
    }

    /// <summary>
    /// Shows only the scroll at temp_category_index. The close button is hidden for category 0, the
    /// category chooser, and shown for the others. Its state does not depend on i, so each pass of
    /// the loop sets the same value.
    /// </summary>
    private void SwichCategory()
    {
        for(int i = 0; i < button_scrolls.Length; i++)
        {
            if(temp_category_index == 0)
            {
                close_category_button.SetActive(false);
            }
            else
            {
                close_category_button.SetActive(true);
            }

            if(i == temp_category_index)
            {
                button_scrolls[i].SetActive(true);
            }
            else
            {
                button_scrolls[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Flips the animator's "open" bool, so each call reverses the panel's last state.
    /// </summary>
    public void OpenControlsPanel()
    {
        aud.PlayOneShot(click);

        if(editor_controls_panel_anim.GetBool("open") == true)
        {
            editor_controls_panel_anim.SetBool("open", false);
        }
        else
        {
            editor_controls_panel_anim.SetBool("open", true);
        }
    }

    public void EnableGridSnapping(bool e)
    {
        aud.PlayOneShot(toggle_sound);
        snaping = e;
    }

    public void ShowGrid(bool e)
    {
        aud.PlayOneShot(toggle_sound);
        grid.enabled = e;
    }

    public void EditAfterCreate(bool e)
    {
        aud.PlayOneShot(toggle_sound);
        edit_after_create = e;
    }


    /// <summary>
    /// Runs a separate branch for each state. The click branches skip clicks over UI elements
    /// through IsPointerOverGameObject, so pressing editor buttons does not also place or pick
    /// objects.
    /// </summary>
    void Update()
    {
        //if esc then stop test
        if(state == "game_test" && Input.GetKeyDown(KeyCode.Escape))
        {
            StopTest();
        }


        //undo_redo
        if(state == "edit" || state == "building" || state == "remove")
        {
            if(Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.Z))
            {
                UndoRedo(-1);
            }

            if(Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.X))
            {
                UndoRedo(1);
            }
        }


        if(state == "edit")
        {
            // Hover picking runs every frame while editing, so temp_gizmo_trigger tracks the
            // handle under the cursor before any click.
            CheckGizmo(Input.mousePosition);

            if(temp_gizmo_trigger != null && Input.GetMouseButtonDown(0))
            {
                aud.PlayOneShot(anhor_click);
                if(temp_gizmo_trigger.gt == GizmoType.move)
                {
                    // Each Init method switches state to "move". Because the move branch is
                    // checked later in this same Update, it runs in this frame too, with a zero
                    // mouse delta since last_mouse_pos was just set to the click point.
                    InitMoveGizmo(Input.mousePosition);
                }

                if(temp_gizmo_trigger.gt == GizmoType.rotate)
                {
                    InitRotateGizmo(Input.mousePosition);
                }
                

                if(temp_gizmo_trigger.gt == GizmoType.scale)
                {
                    InitScaleGizmo(Input.mousePosition);
                }
            }
        }

        


        if(state == "building" && !EventSystem.current.IsPointerOverGameObject() && Input.GetMouseButtonDown(0))
        {
            CreateObject(Input.mousePosition, null);
        }

        

        if(state == "camera_focus" && !EventSystem.current.IsPointerOverGameObject() && Input.GetMouseButtonDown(0))
        {
            FocusCameraToObject(Input.mousePosition);
        }

        if(state == "remove" && !EventSystem.current.IsPointerOverGameObject() && Input.GetMouseButtonDown(0))
        {
            RemoveObject(Input.mousePosition);
        }

        if(state == "select_for_edit" && !EventSystem.current.IsPointerOverGameObject() && Input.GetMouseButtonDown(0))
        {
            PickObjToEdit(Input.mousePosition);
        }


        if(state == "edit_button" && !EventSystem.current.IsPointerOverGameObject() && Input.GetMouseButtonDown(0))
        {
            AddOrRemoveObjToSwitch(Input.mousePosition);
        }


        // Move and rotate drags change the gizmo, which is copied onto the object at the end of
        // this branch. Scale drags write the object's localScale directly.
        if(state == "move")
        {
            if(temp_gizmo_trigger.gt == GizmoType.move)
            {
                MoveGizmo(Input.mousePosition);
            }

            if(temp_gizmo_trigger.gt == GizmoType.rotate)
            {
                RotateGizmo(Input.mousePosition);
            }

            if(temp_gizmo_trigger.gt == GizmoType.scale)
            {
                ScaleGizmo(Input.mousePosition);
            }

            if(Input.GetMouseButtonUp(0))
            {
                aud.PlayOneShot(anhor_click_off);

                // Leaves "move" on release and deselects the handle. It then completes and
                // registers the pending undo entry with the object's final transform.
                state = "edit";
                temp_gizmo_trigger.Select(false);
                temp_gizmo_trigger = null;

                // New position, rotation and scale are all stored whatever the drag kind. The Init
                // method filled in only the old value of the kind being dragged.
                temp_undo.pos = obj_to_edit.transform.position;
                temp_undo.rot = obj_to_edit.transform.rotation;
                temp_undo.scale = obj_to_edit.transform.localScale;

                undo_redo_manager.RegisterUndoRendo(temp_undo);
                temp_undo = null;

            }

            // Still runs on the release frame. After a scale drag the gizmo has not moved, so this
            // leaves position and rotation as they were.
            obj_to_edit.transform.position = temp_gizmo.transform.position;
            obj_to_edit.transform.rotation = temp_gizmo.transform.rotation;

        }
    }



    /// <summary>
    /// With trs null, the object is placed where a ray from the screen point hits any collider
    /// within 1000 units. If nothing is hit, it goes 10 units in front of the camera at screen
    /// centre. A non-null trs overrides the prefab, position and rotation, which is how
    /// DuplicateObject calls it. The final position goes through GetSnapPos.
    /// </summary>
    private GameObject CreateObject(Vector3 screen_pos, ObjTransform trs)
    {
        aud.PlayOneShot(create_sound);

        RaycastHit hit;

        Physics.Raycast(main_cam.ScreenPointToRay(screen_pos), out hit, 1000);

        GameObject obj_to_build = temp_build_obj;
        Vector3 pos = main_cam.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height / 2, 10));

        if(hit.collider != null)
        {
            pos = hit.point;
        }

        Quaternion new_rot = Quaternion.identity;

        if(trs != null)
        {
            obj_to_build = trs.obj;
            pos = trs.pos;
            new_rot = trs.rot;
        }

        GameObject build = Instantiate(obj_to_build, GetSnapPos(pos) , new_rot);

        // Instantiate appends "(Clone)" to the name, and this restores the prefab name. Save
        // stores the name and the loaders match it against prefab names, so it must stay equal.
        build.name = obj_to_build.name;

        build.transform.SetParent(root_obj.transform);

        // Makes sure an obj_id component exists before SetID, because the undo entry below and
        // Save both read obj_id.id.
        obj_id o_id = build.GetComponent<obj_id>();

        if(o_id == null)
        {
            build.AddComponent<obj_id>().SetID("");
        }
        else
        {
            o_id.SetID("");
        }


        if (edit_after_create)
        {
            GetObjToEdit(build, build.GetComponent<obj_info>());
        }

        // A new switch also gets an edit button in the switch-button panel. Loaded switches get
        // theirs in LoadSwitches.
        button switcher = build.GetComponent<button>();

        if(switcher != null)
        {
            CreateButtonForSwitch(switcher);
        }


        // A create entry holds the new object, its id, its name and its starting transform.
        temp_undo = new UndoRendo();
        temp_undo.action = UndoRedoTupe.create;
        temp_undo.obj_id = build.GetComponent<obj_id>().id;
        temp_undo.obj = build;
        temp_undo.obj_name = build.name;
        temp_undo.pos = build.transform.position;
        temp_undo.rot = build.transform.rotation;
        temp_undo.scale = build.transform.localScale;
        undo_redo_manager.RegisterUndoRendo(temp_undo);
        temp_undo = null;

        return build;
    }


    /// <summary>
    /// The button is parented to the switch-button panel and keeps unit scale. It is then given its
    /// switch and the panel's RectTransform through Init.
    /// </summary>
    public void CreateButtonForSwitch(button b)
    {
        GameObject new_button = Instantiate(switch_edit_button);
        new_button.transform.SetParent(switch_edit_buttons.transform);
        new_button.transform.localScale = Vector3.one;
        new_button.GetComponent<edit_switch_button>().target = b;
        new_button.GetComponent<edit_switch_button>().Init(switch_edit_buttons.GetComponent<RectTransform>());
    }


    /// <summary>
    /// Works only while an object is being edited, since it reads obj_to_edit. The object itself
    /// serves as the template, so the copy inherits its current scale and component values.
    /// CreateObject snaps the copy's position, and the editor then switches to the copy. For
    /// example, with the offset on, an original at (2, 0, 3) yields a copy at (3, 0, 4).
    /// </summary>
    public void DuplicateObject()
    {
        aud.PlayOneShot(click);

        if (obj_to_edit.GetComponent<obj_info>().can_duplicate)
        {
            ObjTransform duplicate = new ObjTransform();
            duplicate.obj = obj_to_edit;
            duplicate.pos = obj_to_edit.transform.position;

            if (move_duplacate)
            {
                duplicate.pos.x += 1;
                duplicate.pos.z += 1;
            }

            duplicate.rot = obj_to_edit.transform.rotation;

            GameObject build = CreateObject(Vector3.zero, duplicate);

            GetObjToEdit(build, build.GetComponent<obj_info>());
        }
    }

    /// <summary>
    /// Sets move_duplacate, which DuplicateObject reads to decide whether to offset copies.
    /// </summary>
    public void MoveDuplicateToOne(bool m)
    {
        aud.PlayOneShot(toggle_sound);
        move_duplacate = m;
    }

    /// <summary>
    /// Enters "camera_focus", where Update sends each click to FocusCameraToObject until
    /// CloseCameraFocus.
    /// </summary>
    public void GoToFocusCamera()
    {
        aud.PlayOneShot(click);

        editor_main_window.SetActive(false);
        camera_focus_window.SetActive(true);

        state = "camera_focus";
    }

    /// <summary>
    /// Walks up from the hit collider to the object carrying obj_info, so clicking any part of a
    /// compound object centres the camera on that object's root position.
    /// </summary>
    private void FocusCameraToObject(Vector3 screen_pos)
    {
        RaycastHit hit;

        if (Physics.Raycast(main_cam.ScreenPointToRay(screen_pos), out hit, 1000, def_layer))
        {
            obj_info info = hit.collider.GetComponentInParent<obj_info>();

            if (info != null)
            {
                camera_controls.SetNewTargetPoint(info.gameObject.transform.position);
            }
        }
    }

    public void CloseCameraFocus()
    {
        aud.PlayOneShot(click);

        editor_main_window.SetActive(true);
        camera_focus_window.SetActive(false);

        state = "building";
    }

    //remove
    public void GoToRemoveObjects()
    {
        aud.PlayOneShot(click);

        editor_main_window.SetActive(false);
        editor_remove_objects_window.SetActive(true);

        state = "remove";
    }

    public void CanselRemoveObjects()
    {
        aud.PlayOneShot(click);

        editor_main_window.SetActive(true);
        editor_remove_objects_window.SetActive(false);

        state = "building";
    }

    /// <summary>
    /// Picks the object that owns obj_info above the hit collider, and ignores objects whose
    /// deletable flag is false.
    /// </summary>
    private void RemoveObject(Vector3 screen_pos)
    {
        RaycastHit hit;

        if (Physics.Raycast(main_cam.ScreenPointToRay(screen_pos), out hit, 1000, def_layer))
        {
            obj_info info = hit.collider.GetComponentInParent<obj_info>();

            if (info != null)
            {
                if (info.deletable)
                {
                    DeleteObject(info.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// The undo entry is registered before Destroy, so it holds the object's name, id and transform
    /// while they still exist.
    /// </summary>
    private void DeleteObject(GameObject o)
    {
        temp_undo = new UndoRendo();
        temp_undo.action = UndoRedoTupe.delete;
        temp_undo.obj_id = o.GetComponent<obj_id>().id;
        temp_undo.obj = o;
        temp_undo.obj_name = o.name;
        temp_undo.pos = o.transform.position;
        temp_undo.rot = o.transform.rotation;
        temp_undo.scale = o.transform.localScale;
        undo_redo_manager.RegisterUndoRendo(temp_undo);

        Destroy(o);

        temp_undo = null;

        // Destroy takes effect at the end of the frame, so o is still counted here.
        if (root_obj.transform.childCount == 1)
        {
            // The last child has been removed, so the level counts as new. The save name and
            // workshop data are dropped, and the next FastSave opens the save dialog.
            temp_save_file_name = "";
            ClearWorkshopData();
        }
    }


    /// <summary>
    /// Only asks for confirmation. YesRemoveAllLevel or CanselRemoveAllLevel then closes the
    /// question.
    /// </summary>
    public void RemoveCurLevel()
    {
        aud.PlayOneShot(popup);

        editor_remove_objects_window.SetActive(false);
        editor_remove_all_question_window.SetActive(true);

        state = "remove_all";
    }

    /// <summary>
    /// Undo history is cleared along with the objects, because its entries hold references to the
    /// objects that RemoveAll destroys.
    /// </summary>
    public void YesRemoveAllLevel()
    {
        aud.PlayOneShot(click);

        RemoveAll();
        undo_redo_manager.ClearUndoRendo();
        CanselRemoveAllLevel();
    }

    public void CanselRemoveAllLevel()
    {
        aud.PlayOneShot(click);

        editor_main_window.SetActive(true);
        editor_remove_all_question_window.SetActive(false);
        editor_remove_objects_window.SetActive(false);

        state = "building";
    }

    /// <summary>
    /// Static so that level loading can use it without an editor. It destroys deletable objects
    /// under root and every switch edit button under the "GUI" tagged object's
    /// editor/main/switch_edit_buttons, if that path exists. Objects that are not deletable stay.
    /// Workshop data is cleared only when a constructor exists in the scene.
    /// </summary>
    public static void RemoveAll()
    {
        Transform all_switches = GameObject.FindGameObjectWithTag("GUI").transform.Find("editor/main/switch_edit_buttons");

        obj_info[] root_objects = GameObject.FindGameObjectWithTag("root").GetComponentsInChildren<obj_info>();

        for (int i = 0; i < root_objects.Length; i++)
        {
            if (root_objects[i].deletable)
            {
                Destroy(root_objects[i].gameObject);
            }
        }

        if(all_switches != null)
        {
            edit_switch_button[] sw = all_switches.GetComponentsInChildren<edit_switch_button>();

            foreach (edit_switch_button s in sw)
            {
                Destroy(s.gameObject);
            }
        }
        
        constructor c = FindObjectOfType<constructor>();
        if(c != null)
        {
            c.ClearWorkshopData();
        }
    }

    /// <summary>
    /// Resets the save name to "" and the workshop fields to null, so FastSave asks for a name and
    /// SendLevelToWorkshop asks for a save.
    /// </summary>
    public void ClearWorkshopData()
    {
        temp_save_file_name = "";
        level_workshop_title = null;
        level_workshop_name = null;
        level_workshop_description = null;
    }

    //switches
    public void EditSwitch(button butt)
    {
        aud.PlayOneShot(click);

        editor_controls_panel_window.SetActive(false);
        editor_main_window.SetActive(false);

        editor_buttons_controls_window.SetActive(true);

        state = "edit_button";

        switch_for_edit = butt;

        

        PaintAllSwitchableObjs();
        FullSwitchScroll(butt);

        editor_buttons_defailt_toggle.isOn = butt.is_on_on_start;
    }

    //switcher settings
    public void DefaultIsOnSwitch(bool b)
    {
        if(switch_for_edit != null)
        {
            switch_for_edit.is_on_on_start = b;
        }
    }


    /// <summary>
    /// Link changes were already written into switch_for_edit.objs as they were clicked, so
    /// applying only tears down the lines, colours and row buttons and returns to "building".
    /// </summary>
    public void ApplyEditSwitch()
    {
        aud.PlayOneShot(click);

        ClearSwitchLines();
        PaintAllSwitchableObjsBack();
        ClearSwitchButtons();

        switch_for_edit = null;

        editor_controls_panel_window.SetActive(true);
        editor_main_window.SetActive(true);
        editor_buttons_controls_window.SetActive(false);

        state = "building";
    }


    /// <summary>
    /// Destroys every row in the switch info scroll. The SwitchObject data itself stays on the
    /// switch.
    /// </summary>
    private void ClearSwitchButtons()
    {
        switch_obj_info[] buttons = switch_objs_infos_scroll.GetComponentsInChildren<switch_obj_info>();

        for (int i = 0; i < buttons.Length; i++)
        {
            Destroy(buttons[i].gameObject);
        }
    }


    /// <summary>
    /// Tints every object tagged "switchable" yellow and saves each original colour first. Reading
    /// Renderer.material gives the renderer its own material instance, so only that renderer
    /// changes colour.
    /// </summary>
    private void PaintAllSwitchableObjs()
    {
        GameObject[] objs = GameObject.FindGameObjectsWithTag("switchable");

        for (int i = 0; i < objs.Length; i++)
        {
            MeshRenderer[] childs = objs[i].GetComponentsInChildren<MeshRenderer>();

            for (int j = 0; j < childs.Length; j++)
            {
                switchable_objs_colors.Add(childs[j].material.color);
                childs[j].material.color = Color.yellow;
            }

            SkinnedMeshRenderer[] childs_skinned = objs[i].GetComponentsInChildren<SkinnedMeshRenderer>();

            for (int j = 0; j < childs_skinned.Length; j++)
            {
                switchable_objs_skined_colors.Add(childs_skinned[j].material.color);
                childs_skinned[j].material.color = Color.yellow;
            }
        }
    }


    /// <summary>
    /// A click on a switchable object toggles its link. If it is already linked, RemoveObjSwitch
    /// unlinks it. Otherwise it is added with is_on false and its obj_id. Because of this check the
    /// same object cannot be linked twice. Clicks on objects without obj_info or without the
    /// "switchable" tag do nothing.
    /// </summary>
    private void AddOrRemoveObjToSwitch(Vector3 screen_pos)
    {
        RaycastHit hit;

        if(Physics.Raycast(main_cam.ScreenPointToRay(screen_pos), out hit, 1000, def_layer))
        {
            obj_info info = hit.collider.GetComponentInParent<obj_info>();

            if (info == null)
            {
                return;
            }

            GameObject hit_obj = info.gameObject;

            if (hit_obj.CompareTag("switchable"))
            {
                if (RemoveObjSwitch(hit_obj))
                {
                    return;
                }

                aud.PlayOneShot(add_obj_to_swith_sound);
                SwitchObject switch_obj = new SwitchObject();
                switch_obj.obj = hit_obj;
                switch_obj.is_on = false;
                switch_obj.id = hit_obj.GetComponent<obj_id>().id;

                switch_for_edit.objs.Add(switch_obj);

                AddSwitchButton(switch_obj);
            }
        }
    }

    /// <summary>
    /// Creates the UI row for one link, showing the object's localized name and its default state.
    /// It also draws the line from the switch and marks the object blue.
    /// </summary>
    private void AddSwitchButton(SwitchObject t)
    {
        GameObject new_button = Instantiate(switch_obj_button);
        new_button.transform.SetParent(switch_objs_infos_scroll.transform);
        new_button.transform.localScale = Vector3.one;

        new_button.GetComponent<switch_obj_info>().target = t.obj;

        new_button.transform.Find("name").GetComponent<Text>().text = loc.objs_lang[t.obj.GetComponent<obj_info>().name_index];

        new_button.transform.Find("default").GetComponent<Toggle>().isOn = t.is_on;

        PaintLineForSwitchObj(switch_for_edit.gameObject, t.obj);
        PaintSwitchObjToBlue(t.obj);
    }

    /// <summary>
    /// Removes the row, or rows, whose target is the given object.
    /// </summary>
    private void RemoveSwitchButton(GameObject o)
    {
        switch_obj_info[] buttons = switch_objs_infos_scroll.GetComponentsInChildren<switch_obj_info>();

        for (int i = 0; i < buttons.Length; i++)
        {
            if(buttons[i].target == o)
            {
                Destroy(buttons[i].gameObject);
            }
        }
    }

    /// <summary>
    /// Returns an unlinked object to the yellow "available" tint. Its original colour is still held
    /// in the saved lists for PaintAllSwitchableObjsBack.
    /// </summary>
    private void PaintSwitchableObjToYelow(GameObject o)
    {
        MeshRenderer[] mesh = o.GetComponentsInChildren<MeshRenderer>();

        for (int j = 0; j < mesh.Length; j++)
        {
            
            mesh[j].material.color = Color.yellow;
        }

        SkinnedMeshRenderer[] childs_skinned = o.GetComponentsInChildren<SkinnedMeshRenderer>();

        for (int j = 0; j < childs_skinned.Length; j++)
        {
            childs_skinned[j].material.color = Color.yellow;
        }
    }


    /// <summary>
    /// Links read from a save carry only an id. This resolves each missing reference by id among
    /// switchable objects under root and drops links whose target no longer exists. After a
    /// removal, i-- makes the next element be checked. For example, with [A, B missing, C], B is
    /// removed at i = 1, i drops to 0 and then rises to 1, which is now C.
    /// </summary>
    private void FullSwitchScroll(button b)
    {

        for(int i = 0; i < b.objs.Count; i++)
        {
            if(b.objs[i].obj != null)
            {
                AddSwitchButton(b.objs[i]);
            }
            else
            {
                GameObject f = FindObjById(b.objs[i].id);

                if(f != null)
                {
                    b.objs[i].obj = f;
                    AddSwitchButton(b.objs[i]);
                }
                else
                {
                    b.objs.Remove(b.objs[i]);
                    i--;
                }                
            }
        }
    }

    /// <summary>
    /// Returns the first object under root whose obj_id matches and whose tag is "switchable", or
    /// null if none matches.
    /// </summary>
    private GameObject FindObjById(string id)
    {
        obj_id[] all_switchables = root_obj.GetComponentsInChildren<obj_id>();

        for(int i = 0; i < all_switchables.Length; i++)
        {
            if (all_switchables[i].id == id && all_switchables[i].gameObject.tag == "switchable")
            {
                return all_switchables[i].gameObject;
            }
        }

        return null;
    }



    private void PaintSwitchObjToBlue(GameObject o)
    {
        MeshRenderer[] mesh = o.GetComponentsInChildren<MeshRenderer>();

        for (int j = 0; j < mesh.Length; j++)
        {

            mesh[j].material.color = Color.blue;
        }

        SkinnedMeshRenderer[] childs_skinned = o.GetComponentsInChildren<SkinnedMeshRenderer>();

        for (int j = 0; j < childs_skinned.Length; j++)
        {
            childs_skinned[j].material.color = Color.blue;
        }
    }


    /// <summary>
    /// The line starts 0.5 units above the switch's position and ends at the target's position. It
    /// is a fixed snapshot and does not follow later moves.
    /// </summary>
    private void PaintLineForSwitchObj(GameObject root, GameObject target)
    {
        SwitchLine l = new SwitchLine();
        l.target = target;

        LineRenderer line = Instantiate(switch_line_obj).GetComponent<LineRenderer>();
        line.SetPosition(0, root.transform.position + new Vector3(0, 0.5f, 0));
        line.SetPosition(1, target.transform.position);

        l.line = line;

        switch_lines.Add(l);
        
    }

    /// <summary>
    /// Links are matched by object reference. The line's GameObject is destroyed along with its
    /// list entry.
    /// </summary>
    private void RemoveLineWithSwichObj(GameObject o)
    {
        for(int i = 0; i < switch_lines.Count; i++)
        {
            if(switch_lines[i].target == o)
            {
                Destroy(switch_lines[i].line.gameObject);
                switch_lines.Remove(switch_lines[i]);
            }
        }
    }

    /// <summary>
    /// Destroys every drawn line and empties the list.
    /// </summary>
    private void ClearSwitchLines()
    {
        for(int i = 0; i < switch_lines.Count; i++)
        {
            Destroy(switch_lines[i].line.gameObject);
        }

        switch_lines.Clear();
    }

    /// <summary>
    /// Restores colours by walking the same objects and renderers in the same order as
    /// PaintAllSwitchableObjs, with j counting mesh renderers and h counting skinned ones. For
    /// example, if the first object has 2 mesh renderers and the second has 1, they get saved
    /// colours 0, 1 and 2. Both lists are then cleared for the next edit session.
    /// </summary>
    private void PaintAllSwitchableObjsBack()
    {
        GameObject[] objs = GameObject.FindGameObjectsWithTag("switchable");

        int h = 0;
        int j = 0;
        for (int i = 0; i < objs.Length; i++)
        {
            MeshRenderer[] childs = objs[i].GetComponentsInChildren<MeshRenderer>();
            foreach (MeshRenderer c in childs)
            {
                c.material.color = switchable_objs_colors[j];
                j++;
            }

            SkinnedMeshRenderer[] childs_skinned = objs[i].GetComponentsInChildren<SkinnedMeshRenderer>();
            foreach (SkinnedMeshRenderer c in childs_skinned)
            {
                c.material.color = switchable_objs_skined_colors[h];
                h++;
            }
        }
        switchable_objs_colors.Clear();
        switchable_objs_skined_colors.Clear();
    }

    /// <summary>
    /// Stores the toggle value in the edited switch's triggered flag, which Save writes out as
    /// is_trigger.
    /// </summary>
    public void SwitchIsSwitchOrTrigger(bool e)
    {
        aud.PlayOneShot(toggle_sound);
        switch_for_edit.triggered = e;
    }

    /// <summary>
    /// Moves the orbit camera's target to the given object.
    /// </summary>
    private void ShowButtonObj(GameObject t)
    {
        camera_controls.SetNewTargetPoint(t.transform.position);
    }

    /// <summary>
    /// Marks every link that points at t as on. SwitchButtonObjOff below does the same with off.
    /// </summary>
    private void SwitchButtonObjOn(GameObject t)
    {
        aud.PlayOneShot(toggle_sound);
        for (int i = 0; i < switch_for_edit.objs.Count; i++)
        {
            if(t == switch_for_edit.objs[i].obj)
            {
                switch_for_edit.objs[i].is_on = true;
            }
        }
    }

    private void SwitchButtonObjOff(GameObject t)
    {
        aud.PlayOneShot(toggle_sound);
        for (int i = 0; i < switch_for_edit.objs.Count; i++)
        {
            if (t == switch_for_edit.objs[i].obj)
            {
                switch_for_edit.objs[i].is_on = false;
            }
        }
    }

    /// <summary>
    /// Returns true after unlinking t, so that AddOrRemoveObjToSwitch does not add it again. The
    /// row, colour and line are removed while objs[i] still exists, and the list entry is removed
    /// last.
    /// </summary>
    private bool RemoveObjSwitch(GameObject t)
    {
        for(int i = 0; i < switch_for_edit.objs.Count; i++)
        {
            if(t == switch_for_edit.objs[i].obj)
            {
                aud.PlayOneShot(remove_obj_from_switch);
                RemoveSwitchButton(switch_for_edit.objs[i].obj);//remove button
                PaintSwitchableObjToYelow(switch_for_edit.objs[i].obj);//paint yelow switchable obj
                RemoveLineWithSwichObj(switch_for_edit.objs[i].obj);//remove line
                switch_for_edit.objs.Remove(switch_for_edit.objs[i]);//remove in switcher
                return true;
            }
        }

        return false;
    }
    //cubes edit system

    public void GoToPickForEdit()
    {
        aud.PlayOneShot(click);

        editor_main_window.SetActive(false);
        editor_get_obj_for_edit_window.SetActive(true);

        state = "select_for_edit";
    }

    public void CanselPickToEdit()
    {
        aud.PlayOneShot(click);

        editor_main_window.SetActive(true);
        editor_get_obj_for_edit_window.SetActive(false);

        state = "building";
    }

    /// <summary>
    /// Like RemoveObject, this walks up to the object carrying obj_info. Any such object can be
    /// picked for editing.
    /// </summary>
    private void PickObjToEdit(Vector3 screen_pos)
    {
        RaycastHit hit;

        if (Physics.Raycast(main_cam.ScreenPointToRay(screen_pos), out hit, 1000, def_layer))
        {
            obj_info info = hit.collider.GetComponentInParent<obj_info>();

            if (info != null)
            {
                GetObjToEdit(info.gameObject, info);
            }
        }
    }



    /// <summary>
    /// Replaces any existing gizmo with a new one at the object's pose. Scale and rotate handles
    /// are only switched on here, when obj_info allows them, so the prefab's own defaults decide
    /// them otherwise. The physics toggle appears only for phy_obj objects and shows their current
    /// setting.
    /// </summary>
    private void GetObjToEdit(GameObject o, obj_info info)
    {
        aud.PlayOneShot(anhor_click);

        editor_get_obj_for_edit_window.SetActive(false);
        editor_main_window.SetActive(false);
        editor_cubes_controls_window.SetActive(true);

        if (temp_gizmo != null)
        {
            Destroy(temp_gizmo);
        }

        temp_gizmo = Instantiate(gizmo_move, o.transform.position, o.transform.rotation);



        if (info.scalable)
        {
            temp_gizmo.transform.Find("scale_x").gameObject.SetActive(true);
            temp_gizmo.transform.Find("scale_y").gameObject.SetActive(true);
            temp_gizmo.transform.Find("scale_z").gameObject.SetActive(true);
        }

        if (info.rotatable)
        {
            temp_gizmo.transform.Find("rotate_x").gameObject.SetActive(true);
            temp_gizmo.transform.Find("rotate_y").gameObject.SetActive(true);
            temp_gizmo.transform.Find("rotate_z").gameObject.SetActive(true);
        }

        obj_to_edit = o;
        phy_obj p = o.GetComponent<phy_obj>();

        if (p != null)
        {
            editor_cubes_control_use_phy_toggle.gameObject.SetActive(true);
            editor_cubes_control_use_phy_toggle.isOn = p.use_physics;
        }
        else
        {
            editor_cubes_control_use_phy_toggle.gameObject.SetActive(false);
        }

        
            
        

        state = "edit";
    }

    /// <summary>
    /// Leaves edit mode, destroys the gizmo and forgets obj_to_edit. DeleteObject,
    /// RemoveEditableObject and CheckStateAfterUndo also end editing through this method.
    /// </summary>
    public void ApplyObjToEdit()
    {
        aud.PlayOneShot(click);

        editor_main_window.SetActive(true);
        editor_cubes_controls_window.SetActive(false);

        state = "building";

        Destroy(temp_gizmo);

        obj_to_edit = null;
    }


    /// <summary>
    /// Writes the toggle value to the edited object's phy_obj. Save stores it as physics.
    /// </summary>
    public void UsePhysicsChange(bool b)
    {
        phy_obj p = obj_to_edit.GetComponent<phy_obj>();

        if (p != null)
        {
            p.use_physics = b;
        }
    }
    

    /// <summary>
    /// Moves the gizmo and the object to the world origin and registers a move entry with the old
    /// and new positions. Neither clamping nor snapping is applied.
    /// </summary>
    public void ResetPosition()
    {
        aud.PlayOneShot(click);

        temp_undo = new UndoRendo();
        temp_undo.action = UndoRedoTupe.move;
        temp_undo.obj = obj_to_edit;
        temp_undo.obj_id = obj_to_edit.GetComponent<obj_id>().id;
        temp_undo.old_pos = obj_to_edit.transform.position;

        temp_gizmo.transform.position = Vector3.zero;
        obj_to_edit.transform.position = temp_gizmo.transform.position;

        temp_undo.pos = obj_to_edit.transform.position;

        undo_redo_manager.RegisterUndoRendo(temp_undo);
        temp_undo = null;
    }

    /// <summary>
    /// Sets rotation to identity through the gizmo, so the gizmo and the object stay aligned. A
    /// rotate entry is recorded.
    /// </summary>
    public void ResetRotatin()
    {
        aud.PlayOneShot(click);

        temp_undo = new UndoRendo();
        temp_undo.action = UndoRedoTupe.rotate;
        temp_undo.obj = obj_to_edit;
        temp_undo.obj_id = obj_to_edit.GetComponent<obj_id>().id;
        temp_undo.old_rot = obj_to_edit.transform.rotation;

        temp_gizmo.transform.rotation = Quaternion.identity;

        obj_to_edit.transform.rotation = temp_gizmo.transform.rotation;

        temp_undo.rot = obj_to_edit.transform.rotation;

        undo_redo_manager.RegisterUndoRendo(temp_undo);
        temp_undo = null;
    }

    /// <summary>
    /// Sets localScale straight to one. The gizmo carries no scale, so it is not touched here.
    /// </summary>
    public void ResetScale()
    {
        aud.PlayOneShot(click);

        temp_undo = new UndoRendo();
        temp_undo.action = UndoRedoTupe.scale;
        temp_undo.obj = obj_to_edit;
        temp_undo.obj_id = obj_to_edit.GetComponent<obj_id>().id;
        temp_undo.old_scale = obj_to_edit.transform.localScale;

        obj_to_edit.transform.localScale = Vector3.one;

        temp_undo.scale = obj_to_edit.transform.localScale;

        undo_redo_manager.RegisterUndoRendo(temp_undo);
        temp_undo = null;
    }
    

    /// <summary>
    /// Transform.Rotate defaults to local space, so this turns 90 degrees about the gizmo's own up
    /// axis, and then the result is copied onto the object.
    /// </summary>
    public void RotateObjectToNinety()
    {
        aud.PlayOneShot(click);

        temp_undo = new UndoRendo();
        temp_undo.action = UndoRedoTupe.rotate;
        temp_undo.obj = obj_to_edit;
        temp_undo.obj_id = obj_to_edit.GetComponent<obj_id>().id;
        temp_undo.old_rot = obj_to_edit.transform.rotation;

        temp_gizmo.transform.Rotate(Vector3.up, 90);

        obj_to_edit.transform.rotation = temp_gizmo.transform.rotation;

        temp_undo.rot = obj_to_edit.transform.rotation;

        undo_redo_manager.RegisterUndoRendo(temp_undo);
        temp_undo = null;
    }

    /// <summary>
    /// Deletes the object only if it is deletable, but leaves edit mode in either case.
    /// </summary>
    public void RemoveEditableObject()
    {
        aud.PlayOneShot(click);

        if (obj_to_edit.GetComponent<obj_info>().deletable)
        {
            DeleteObject(obj_to_edit);
        }

        ApplyObjToEdit();
    }
    //gizmo
    private void InitScaleGizmo(Vector3 screen_pos)
    {
        state = "move";
        last_mouse_pos = screen_pos;
        temp_scale_vector = obj_to_edit.transform.localScale;

        Vector3 obj_trg = main_cam.WorldToScreenPoint(temp_gizmo_trigger.transform.position);
        Vector3 obj_trg_forward = main_cam.WorldToScreenPoint(temp_gizmo_trigger.transform.position + temp_gizmo_trigger.transform.forward * 3);

        screen_vector = (obj_trg - obj_trg_forward).normalized;

        temp_undo = new UndoRendo();
        temp_undo.action = UndoRedoTupe.scale;
        temp_undo.obj = obj_to_edit;
        temp_undo.obj_id = obj_to_edit.GetComponent<obj_id>().id;
        temp_undo.old_scale = obj_to_edit.transform.localScale;
    }

    /// <summary>
    /// Uses the drag along the handle divided by 4, times -0.1, added to the axis in local space.
    /// For example, 40 pixels toward the tip gives a dot of -40, then -10, then +1 scale unit.
    /// temp_scale_vector keeps the unsnapped sum, so slow drags still add up before snapping rounds
    /// to 0.5.
    /// </summary>
    private void ScaleGizmo(Vector3 screen_pos)
    {
        float mouse_dir = Vector3.Dot(GetMouseDelta(screen_pos), screen_vector) / 4;

        temp_scale_vector += temp_gizmo_trigger.axis * (-mouse_dir * 0.1f);

        obj_to_edit.transform.localScale = temp_scale_vector;
        obj_to_edit.transform.localScale = GetSnapPos(obj_to_edit.transform.localScale);
    }


    /// <summary>
    /// temp_move_vector starts at the gizmo's position and collects unsnapped movement. Only the
    /// gizmo's displayed position is snapped.
    /// </summary>
    private void InitMoveGizmo(Vector3 screen_pos)
    {
        state = "move";
        last_mouse_pos = screen_pos;
        temp_move_vector = temp_gizmo.transform.position;

        Vector3 obj_trg = main_cam.WorldToScreenPoint(temp_gizmo_trigger.transform.position);
        Vector3 obj_trg_forward = main_cam.WorldToScreenPoint(temp_gizmo_trigger.transform.position + temp_gizmo_trigger.transform.forward * 3);

        screen_vector = (obj_trg - obj_trg_forward).normalized;

        temp_undo = new UndoRendo();
        temp_undo.action = UndoRedoTupe.move;
        temp_undo.obj = obj_to_edit;
        temp_undo.obj_id = obj_to_edit.GetComponent<obj_id>().id;
        temp_undo.old_pos = obj_to_edit.transform.position;
    }


    /// <summary>
    /// The handle's local axis is turned into world space by the gizmo's rotation. With sensitivity
    /// 0.1, 40 pixels toward the tip moves 1 world unit, as in ScaleGizmo. The result is clamped to
    /// the level bounds and then snapped.
    /// </summary>
    private void MoveGizmo(Vector3 screen_pos)
    {
        float mouse_dir = Vector3.Dot(GetMouseDelta(screen_pos), screen_vector) / 4;

        temp_move_vector += temp_gizmo.transform.TransformDirection(temp_gizmo_trigger.axis * (-mouse_dir * sensitivity_gizmos));
        temp_move_vector = ClampVector(temp_move_vector);

        temp_gizmo.transform.position = temp_move_vector;

        temp_gizmo.transform.position = GetSnapPos(temp_gizmo.transform.position);
    }

    /// <summary>
    /// Sets the factor used by move drags and by unsnapped rotation.
    /// </summary>
    public void SetSensitivityGizmos(float s)
    {
        sensitivity_gizmos = s;
    }

    /// <summary>
    /// Clamps each axis on its own. For example, (250, -120, 10) becomes (200, -100, 10) with the
    /// default limits.
    /// </summary>
    private Vector3 ClampVector(Vector3 v)
    {
        if(v.x > max_level_xz)
        {
            v.x = max_level_xz;
        }
        if(v.x < -max_level_xz)
        {
            v.x = -max_level_xz;
        }

        if(v.z > max_level_xz)
        {
            v.z = max_level_xz;
        }
        if(v.z < -max_level_xz)
        {
            v.z = -max_level_xz;
        }

        if(v.y < -max_level_y)
        {
            v.y = -max_level_y;
        }
        if(v.y > max_level_y)
        {
            v.y = max_level_y;
        }


        return v;
    }

    /// <summary>
    /// Rotation needs no screen direction. RotateGizmo uses the raw mouse delta.
    /// </summary>
    private void InitRotateGizmo(Vector3 screen_pos)
    {
        state = "move";

        last_mouse_pos = screen_pos;

        temp_undo = new UndoRendo();
        temp_undo.action = UndoRedoTupe.rotate;
        temp_undo.obj = obj_to_edit;
        temp_undo.obj_id = obj_to_edit.GetComponent<obj_id>().id;
        temp_undo.old_rot = obj_to_edit.transform.rotation;
    }

    /// <summary>
    /// Unsnapped, it turns by (dx + dy) × sensitivity degrees per frame about the handle's axis in
    /// world space. Snapped, it adds half of (dx + dy), and at plus or minus 10 it turns 5 degrees
    /// and resets. For example, dx = 12 and dy = 8 adds 10 and gives one 5 degree step, and any
    /// amount past 10 is dropped. The remainder is not reset at drag start, so it carries into the
    /// next snapped drag.
    /// </summary>
    private void RotateGizmo(Vector3 screen_pos)
    {
        Vector3 mouse_dir = GetMouseDelta(screen_pos);

        if (snaping == false)
        {
            temp_gizmo.transform.Rotate(temp_gizmo_trigger.axis, (mouse_dir.x + mouse_dir.y) * sensitivity_gizmos, Space.World);
        }
        else
        {
            temp_rot_angle += (mouse_dir.x + mouse_dir.y) / 2;
            if (temp_rot_angle >= 10)
            {
                temp_rot_angle = 10;
                temp_gizmo.transform.Rotate(temp_gizmo_trigger.axis, 5, Space.World);
                temp_rot_angle = 0;
            }
            if (temp_rot_angle <= -10)
            {
                temp_rot_angle = -10;
                temp_gizmo.transform.Rotate(temp_gizmo_trigger.axis, -5, Space.World);
                temp_rot_angle = 0;
            }
        }
    }

    /// <summary>
    /// Returns the movement since the previous call and stores the new position. Drag code calls it
    /// once per frame, and a second call in the same frame would return zero.
    /// </summary>
    private Vector3 GetMouseDelta(Vector3 mouse_pos)
    {
        mouse_delta = mouse_pos - last_mouse_pos;
        last_mouse_pos = mouse_pos;
        return mouse_delta;
    }



    /// <summary>
    /// Keeps hover highlighting consistent. A different handle under the cursor deselects the
    /// previous one. A hit without a gizmo_trigger leaves the trigger null. No hit clears the
    /// selection. Update starts a drag only when the trigger is non-null.
    /// </summary>
    private void CheckGizmo(Vector3 screen_pos)
    {
        RaycastHit hit;

        if (Physics.Raycast(gizmo_camera.ScreenPointToRay(screen_pos), out hit, 1000, gizmo_layer))
        {
            if(temp_gizmo_trigger != null && temp_gizmo_trigger != hit.collider.GetComponent<gizmo_trigger>())
            {
                temp_gizmo_trigger.Select(false);
            }

            temp_gizmo_trigger = hit.collider.GetComponent<gizmo_trigger>();

            if (temp_gizmo_trigger != null)
            {
                temp_gizmo_trigger.Select(true);
                
            }
        }
        else
        {
            if(temp_gizmo_trigger != null)
            {
                temp_gizmo_trigger.Select(false);
                temp_gizmo_trigger = null;
            }
        }
    }

    /// <summary>
    /// Rounds each component to the nearest multiple of 0.5 when snapping is on. For example, 1.26
    /// becomes 1.5 and 0.74 becomes 0.5. Mathf.Round sends exact halves to the even integer, so
    /// 0.25 (0.5 grid steps) rounds to 0.
    /// </summary>
    private Vector3 GetSnapPos(Vector3 pos)
    {
        if (snaping)
        {
            const float size_grid = 0.5f;

            pos.x = Mathf.Round(pos.x / size_grid) * size_grid;
            pos.y = Mathf.Round(pos.y / size_grid) * size_grid;
            pos.z = Mathf.Round(pos.z / size_grid) * size_grid;

            return pos;
        }
        else
        {
            return pos;
        }
    }

    //save gui
    public void OpenSaveGUI()
    {
        aud.PlayOneShot(popup);

        editor_main_window.SetActive(false);
        editor_controls_panel_window.SetActive(false);

        editor_save_gui.SetActive(true);
        editor_save_input_window.SetActive(true);
        editor_save_name_allready_window.SetActive(false);

        if(temp_save_file_name != "")
        {
            editor_save_input_field.text = temp_save_file_name;
        }

        state = "save";
    }

    /// <summary>
    /// Also clears the load list, since the save and load dialogs share this way back to
    /// "building".
    /// </summary>
    public void CloseSaveGUI()
    {
        aud.PlayOneShot(click);

        editor_main_window.SetActive(true);
        editor_controls_panel_window.SetActive(true);

        editor_save_gui.SetActive(false);
        editor_save_input_window.SetActive(false);
        editor_save_name_allready_window.SetActive(false);

        ClearLoadScroll(editor_load_buttons_root);

        state = "building";
    }

    /// <summary>
    /// Writes straight over the current file when the level already has a name, and otherwise asks
    /// for one.
    /// </summary>
    public void FastSave()
    {
        aud.PlayOneShot(click);

        print("fast_save");

        if (temp_save_file_name == "")
        {
            OpenSaveGUI();
        }
        else
        {
            SaveLevel();
        }
    }

    public void NameInput(string n)
    {
        temp_save_file_name = n;
    }

    /// <summary>
    /// An empty name is replaced by a generated one. If a .lev file with that name already exists,
    /// the name-exists window is shown instead of saving.
    /// </summary>
    public void OkSave()
    {
        aud.PlayOneShot(click);

        if (temp_save_file_name == "")
        {
            temp_save_file_name = GenName();
        }

        if (!CheckName(temp_save_file_name))
        {
            SaveLevel();
        }
        else
        {
            editor_save_input_window.SetActive(false);
            editor_save_name_allready_window.SetActive(true);
        }
    }

    /// <summary>
    /// Save must run before CaptureScreen, because Save creates the level folder that the JPG is
    /// written into.
    /// </summary>
    public void SaveLevel()
    {
        Save(user_folder, temp_save_file_name);
        CaptureScreen(temp_save_file_name);
        CloseSaveGUI();
    }

    /// <summary>
    /// Random.Range with int arguments excludes the upper bound, so names run from Level0 to
    /// Level9998. A repeated name is caught by CheckName in OkSave.
    /// </summary>
    private string GenName()
    {
        return "Level" + Random.Range(0, 9999).ToString();
    }

    /// <summary>
    /// Checks &lt;persistentDataPath&gt;/&lt;user_folder&gt;/&lt;n&gt;/&lt;n&gt;.lev, the same path
    /// Save writes to.
    /// </summary>
    private bool CheckName(string n)
    {
        if (File.Exists(Application.persistentDataPath + "/" + user_folder + "/" + n + "/" + n + ".lev"))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Renders the screenshot camera into a screen-sized RenderTexture with level_end hidden.
    /// ReadPixels copies from RenderTexture.active, which is set here, into an RGB24 texture. That
    /// texture is saved as a quality-100 JPG beside the .lev file.
    /// </summary>
    private void CaptureScreen(string file_name)
    {
        screenshot_camera.gameObject.SetActive(true);
        level_end.SetActive(false);

        RenderTexture render_tex = new RenderTexture(Screen.width, Screen.height, 24);

        screenshot_camera.targetTexture = render_tex;
        RenderTexture.active = render_tex;

        

        screenshot_camera.Render();

        Texture2D texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);

        texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        texture.Apply();

        byte[] bytes = texture.EncodeToJPG(100);

        File.WriteAllBytes(Application.persistentDataPath + "/" + user_folder + "/" + file_name + "/" + file_name + ".jpg", bytes);

        editor_window.SetActive(true);

        // The camera is released from the RenderTexture before it is destroyed. The temporary
        // texture is destroyed as well, and level_end is shown again.
        screenshot_camera.targetTexture = null;
        RenderTexture.active = null;
        Destroy(render_tex);
        Destroy(texture);

        level_end.SetActive(true);
    }

    /// <summary>
    /// Sets level_workshop_name so the level can then be sent to the workshop. It stores the ball
    /// position and the finish position and angles. Each obj_info object under root becomes either
    /// a switch record, with its links as ids and defaults, or a simple record with scale and
    /// physics. Switch records carry no scale.
    /// </summary>
    private void Save(string folder, string file_name)
    {
        //save ball postition
        LevelSaveUnsteam save = new LevelSaveUnsteam();

        level_workshop_name = file_name;

        save.ball = new LevelBallObject();
        save.ball.pos_x = ball.transform.position.x;
        save.ball.pos_y = ball.transform.position.y;
        save.ball.pos_z = ball.transform.position.z;

        save.finish = new LevelFinishObject();

        GameObject finish_obj = GameObject.FindGameObjectWithTag("finish");

        save.finish.pos_x = finish_obj.transform.position.x;
        save.finish.pos_y = finish_obj.transform.position.y;
        save.finish.pos_z = finish_obj.transform.position.z;

        save.finish.rot_x = finish_obj.transform.eulerAngles.x;
        save.finish.rot_y = finish_obj.transform.eulerAngles.y;
        save.finish.rot_z = finish_obj.transform.eulerAngles.z;



        //save all scene objs
        obj_info[] infos = root_obj.GetComponentsInChildren<obj_info>();

        for(int i = 0; i < infos.Length; i++)
        {
            button butt = infos[i].GetComponent<button>();

            if(butt != null) //save switch
            {
                LevelSwitchObject sw = new LevelSwitchObject();

                sw.name = infos[i].gameObject.name;
                sw.id = butt.GetComponent<obj_id>().id;
                sw.is_trigger = butt.triggered;
                sw.is_on = butt.is_on_on_start;

                sw.pos_x = butt.transform.position.x;
                sw.pos_y = butt.transform.position.y;
                sw.pos_z = butt.transform.position.z;

                sw.rot_x = butt.transform.eulerAngles.x;
                sw.rot_y = butt.transform.eulerAngles.y;
                sw.rot_z = butt.transform.eulerAngles.z;

                for(int j = 0; j < butt.objs.Count; j++)
                {
                    SwitchInfo new_info = new SwitchInfo();

                    // Links are saved by id, not by reference, and FullSwitchScroll and the
                    // switch's GetObjsByIds turn them back into objects.
                    new_info.switchsble_id = butt.objs[j].id;
                    new_info.switchable_default = butt.objs[j].is_on;

                    sw.s_info.Add(new_info);
                }

                save.switches_objects.Add(sw);
            }
            else //save other objs
            {
                LevelSimpleObject simp = new LevelSimpleObject();

                simp.name = infos[i].gameObject.name;
                simp.id = infos[i].GetComponent<obj_id>().id;

                simp.pos_x = infos[i].transform.position.x;
                simp.pos_y = infos[i].transform.position.y;
                simp.pos_z = infos[i].transform.position.z;

                simp.rot_x = infos[i].transform.eulerAngles.x;
                simp.rot_y = infos[i].transform.eulerAngles.y;
                simp.rot_z = infos[i].transform.eulerAngles.z;

                simp.scale_x = infos[i].transform.localScale.x;
                simp.scale_y = infos[i].transform.localScale.y;
                simp.scale_z = infos[i].transform.localScale.z;

                save.simple_objects.Add(simp);

                phy_obj p = infos[i].GetComponent<phy_obj>();

                if(p != null)
                {
                    simp.physics = p.use_physics;
                }
            }
        }


        // Creates the level folder if needed. File.Create overwrites an existing .lev, which is
        // how FastSave replaces a level.
        CheckDerictory(folder + "/" + file_name);

        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/" + folder + "/" + file_name + "/" + file_name + ".lev");
        bf.Serialize(file, save);
        file.Close();
    }
 
    //load gui
    public void OpenLoadGUI()
    {
        aud.PlayOneShot(click);

        editor_main_window.SetActive(false);
        editor_controls_panel_window.SetActive(false);

        editor_load_gui.SetActive(true);

        LoadLevelsList(Application.persistentDataPath + "/" + user_folder, editor_load_buttons_root, editor_load_button, "LoadLevel", false, Color.black);

        state = "load";
    }

    public void CloseLoadGUI()
    {
        aud.PlayOneShot(click);

        editor_main_window.SetActive(true);
        editor_controls_panel_window.SetActive(true);

        editor_load_gui.SetActive(false);

        ClearLoadScroll(editor_load_buttons_root);

        state = "building";
    }

    /// <summary>
    /// Destroys every load_button under the given root. It is used both before filling the list and
    /// on closing.
    /// </summary>
    public static void ClearLoadScroll(GameObject scroll_root)
    {
        load_button[] buttons = scroll_root.GetComponentsInChildren<load_button>();

        foreach (load_button b in buttons)
        {
            Destroy(b.gameObject);
        }
    }

    //for story levels
    public static int GetStoryLevelsCount()
    {
        string[] files = BetterStreamingAssets.GetFiles("levels", "*.lev", SearchOption.AllDirectories);

        return files.Length;
    }

    /// <summary>
    /// Returns the full file name, extension included, of the first .lev file directly in folder f,
    /// or "" when there is none.
    /// </summary>
    public static string GetLevelNameFromFolder(string f)
    {
        DirectoryInfo dr = new DirectoryInfo(f);

        FileInfo[] infos = dr.GetFiles();


        for(int i = 0; i < infos.Length; i++)
        {
            if(infos[i].Extension == ".lev")
            {
                return infos[i].Name;
            }
        }

        return "";
    }

    

    /// <summary>
    /// Makes one button per .lev file, labelled with the file name without its extension. Each
    /// button's icon is the JPG with the same base name, and the last match wins. With no match,
    /// bytes stays empty and the icon keeps the 2×2 placeholder texture. Story buttons are numbered
    /// from 1 and locked while their number exceeds PlayerPrefs "CurLevel", which reads 0 when
    /// unset. For example, CurLevel 3 leaves buttons 1 to 3 usable.
    /// </summary>
    public static void LoadLevelsList(string fo, GameObject scroll_root, GameObject button, string func_name, bool is_story, Color lock_color)
    {
        ClearLoadScroll(scroll_root);

        //Puts all files names into strings array
        string[] files = BetterStreamingAssets.GetFiles(fo, "*.lev", SearchOption.AllDirectories);
        string[] imgs = BetterStreamingAssets.GetFiles(fo, "*.jpg", SearchOption.AllDirectories);

        if (is_story)
        {
            files = SortDirictories(files);
        }

        int j = 1;

        for (int i = 0; i < files.Length; i++)
        {
            string str = Path.GetFileNameWithoutExtension(files[i]);

            GameObject new_but = Instantiate(button);

            if (is_story)
            {
                new_but.name = (i + 1).ToString();
            }

            new_but.transform.SetParent(scroll_root.transform);
            new_but.transform.localScale = Vector3.one;
            new_but.transform.Find("name").GetComponent<Text>().text = str;

            Texture2D t2 = new Texture2D(2, 2);

            byte[] bytes = new byte[0];

            for(int k = 0; k < imgs.Length; k++)
            {
                if(Path.GetFileNameWithoutExtension(imgs[k]) == str)
                {
                    bytes = BetterStreamingAssets.ReadAllBytes(imgs[k]);
                }
            }

            t2.LoadImage(bytes);

            Sprite sp = Sprite.Create(t2, new Rect(0, 0, t2.width, t2.height), new Vector2(0.5f, 0.5f));

            new_but.transform.Find("ico").GetComponent<Image>().sprite = sp;

            load_button b = new_but.GetComponent<load_button>();

            if (b != null)
            {
                // The button keeps the full file path and the name of the method to call for
                // loading.
                b.file_name = files[i];
                b.load_func_name = func_name;
            }


            

            if (is_story)
            {
                b.level_num = i + 1;

                if(j > PlayerPrefs.GetInt("CurLevel"))
                {
                    new_but.GetComponent<Button>().interactable = false;
                    new_but.transform.Find("lock").gameObject.SetActive(true);
                    new_but.transform.Find("ico").GetComponent<Image>().color = lock_color;
                }
                j++;
            }
        }
    }

    /// <summary>
    /// Orders files by folder number "levels/1", "levels/2" and so on, up to the number of files
    /// given. Files in any other folder, or in a folder numbered higher than the count, are left
    /// out. For example, [levels/2/b.lev, levels/1/a.lev] becomes [a, b].
    /// </summary>
    public static string[] SortDirictories(string[] root)
    {
        List<string> sorted_arr = new List<string>();

        for(int i = 0; i < root.Length; i++)
        {
            for(int j = 0; j < root.Length; j++)
            {
                if (!sorted_arr.Contains(root[j]))
                {
                    if (Path.Combine("levels", (i + 1).ToString()) == Path.GetDirectoryName(root[j]))
                    {
                        sorted_arr.Add(root[j]);
                    }
                }
            }
        }

        root = new string[sorted_arr.Count];

        for(int i = 0; i < root.Length; i++)
        {
            root[i] = sorted_arr[i];
        }

        return root;
    }

    //load
    private void LoadLevel(string file_name)
    {
        Load(file_name, objs, root_obj, switch_edit_buttons, switch_edit_button, false);
        undo_redo_manager.ClearUndoRendo();
        temp_save_file_name = Path.GetFileNameWithoutExtension(file_name);
        CloseLoadGUI();
    }

    /// <summary>
    /// Does nothing if the file is missing. Otherwise it clears the current level and deserializes.
    /// An ArgumentNullException during that step is caught, and the save created above is kept. The
    /// stream is closed in every case. Simple objects are loaded before switches, so every object a
    /// link id refers to is already under root when the switches are built.
    /// </summary>
    public static void Load(string file_name, GameObject[] objs_list, GameObject root, GameObject sw_root, GameObject sw_butt, bool is_story)
    {
        if (BetterStreamingAssets.FileExists(file_name))
        {
            LevelSaveUnsteam save = new LevelSaveUnsteam();

            BinaryFormatter bf = new BinaryFormatter();
            Stream fs = BetterStreamingAssets.OpenRead(file_name);

            try
            {
                RemoveAll();


                save = (LevelSaveUnsteam)bf.Deserialize(fs);
            }
            catch(System.ArgumentNullException)
            {
            }
            finally
            {
                fs.Close();
            }

            LoadBall(save.ball);

            LoadFinish(save.finish);
            LoadSimpleObjects(save.simple_objects, objs_list, root);
            LoadSwitches(save.switches_objects, objs_list, root, sw_root, sw_butt, is_story);
        }
    }


    /// <summary>
    /// Static route to the scene's constructor. It does nothing when no constructor exists.
    /// </summary>
    private static void LoadWorkshopData(WorkshopData wd)
    {
        constructor c = FindObjectOfType<constructor>();

        if(c != null)
        {
            c.GetWorkshopData(wd);
        }
    }

    /// <summary>
    /// A null argument leaves the current workshop fields unchanged.
    /// </summary>
    public void GetWorkshopData(WorkshopData wd)
    {
        if(wd != null)
        {
            level_workshop_title = wd.title;
            level_workshop_description = wd.description;
            level_workshop_name = wd.file_name;
        }
    }

    /// <summary>
    /// Matches each record to prefabs by name and instantiates it for every prefab with that name.
    /// It restores the id, the trigger and start state, and the links as ids only, before
    /// GetObjsByIds is called. Story loads skip the editor's switch buttons.
    /// </summary>
    private static void LoadSwitches(List<LevelSwitchObject> sws, GameObject[] objs, GameObject root, GameObject sw_root, GameObject sw_butt, bool is_story)
    {
        foreach (LevelSwitchObject sw in sws)
        {
            for (int i = 0; i < objs.Length; i++)
            {
                if (sw.name == objs[i].name)
                {
                    Vector3 pos = new Vector3(sw.pos_x, sw.pos_y, sw.pos_z);
                    Vector3 rot = new Vector3(sw.rot_x, sw.rot_y, sw.rot_z);

                    GameObject new_switch = Instantiate(objs[i]);
                    new_switch.name = objs[i].name;
                    new_switch.transform.SetParent(root.transform);
                    new_switch.transform.position = pos;
                    new_switch.transform.eulerAngles = rot;
                    new_switch.AddComponent<obj_id>().id = sw.id;

                    button b = new_switch.GetComponent<button>();
                    b.triggered = sw.is_trigger;
                    b.is_on_on_start = sw.is_on;

                    for(int j = 0; j < sw.s_info.Count; j++)
                    {
                        SwitchObject o = new SwitchObject();

                        o.id = sw.s_info[j].switchsble_id;
                        o.is_on = sw.s_info[j].switchable_default;

                        b.objs.Add(o);
                    }

                    

                    b.GetObjsByIds();

                    if (is_story == false)
                    {
                        GameObject new_button = Instantiate(sw_butt);
                        new_button.transform.SetParent(sw_root.transform);
                        new_button.transform.localScale = Vector3.one;
                        new_button.GetComponent<edit_switch_button>().target = b;
                        new_button.GetComponent<edit_switch_button>().Init(sw_root.GetComponent<RectTransform>());
                    }
                }
            }
        }
    }


    /// <summary>
    /// A record whose name matches no prefab is skipped without error. Physics is restored only on
    /// prefabs that have a phy_obj.
    /// </summary>
    private static void LoadSimpleObjects(List<LevelSimpleObject> sos, GameObject[] objs, GameObject root)
    {
        foreach (LevelSimpleObject so in sos)
        {
            for (int i = 0; i < objs.Length; i++)
            {
                if (objs[i].name == so.name)
                {
                    Vector3 pos = new Vector3(so.pos_x, so.pos_y, so.pos_z);
                    Vector3 rot = new Vector3(so.rot_x, so.rot_y, so.rot_z);
                    Vector3 scale = new Vector3(so.scale_x, so.scale_y, so.scale_z);

                    GameObject new_so = Instantiate(objs[i]);
                    new_so.name = objs[i].name;
                    new_so.transform.SetParent(root.transform);
                    new_so.transform.position = pos;
                    new_so.transform.eulerAngles = rot;
                    new_so.transform.localScale = scale;
                    new_so.AddComponent<obj_id>().id = so.id;

                    phy_obj p = new_so.GetComponent<phy_obj>();
                    if (p != null)
                    {
                        p.use_physics = so.physics;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only the position is restored, because Save stores only the ball's position.
    /// </summary>
    private static void LoadBall(LevelBallObject bo)
    {
        GameObject ball = GameObject.FindGameObjectWithTag("Player");

        Vector3 pos = new Vector3(bo.pos_x, bo.pos_y, bo.pos_z);

        ball.transform.position = pos;
    }

    /// <summary>
    /// Position and Euler angles are restored, matching what Save stored for the finish.
    /// </summary>
    private static void LoadFinish(LevelFinishObject fo)
    {
        GameObject o = GameObject.FindGameObjectWithTag("finish");

        Vector3 pos = new Vector3(fo.pos_x, fo.pos_y, fo.pos_z);
        Vector3 rot = new Vector3(fo.rot_x, fo.rot_y, fo.rot_z);

        o.transform.position = pos;
        o.transform.eulerAngles = rot;
    }

    /// <summary>
    /// Directory.CreateDirectory also creates missing parent folders, so the user folder and the
    /// level folder are made together.
    /// </summary>
    private static void CheckDerictory(string folder)
    {
        if (!Directory.Exists(Application.persistentDataPath + "/" + folder))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/" + folder);
        }
    }

    /// <summary>
    /// Deletes the whole folder that contains file n, recursively, so the .lev and its JPG go
    /// together.
    /// </summary>
    private void RemoveSave(string n)
    {
        Directory.Delete(Path.GetDirectoryName(n), true);
    }
}
