// Jobs 25 to 38: the editor scene, its tools, saving, loading and the workshop.
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test boots the game through Play, drives it with simulated input or direct handler calls,
/// checks the scene and ends with Play.Clean. The helpers below run frames themselves, so they
/// decide when later checks see results.
/// </summary>
public class EditorTests
{
    /// <summary>
    /// Prefix of the editor's UI paths under the GUI object; On and the tests join it to paths such
    /// as main/all.
    /// </summary>
    const string Ed = "GUI/editor/";
    /// <summary>
    /// A fixed screen point (960, 540) used for clicks that need no particular grid spot; with
    /// nothing chosen in the palette a click there places a static_cube, as Job26 checks.
    /// </summary>
    static readonly Vector3 Centre = new Vector3(960, 540, 0);

    /// <summary>
    /// The constructor component on the GUI object, read for the palette list (objs), the button
    /// colours, the create sound and the editor state string.
    /// </summary>
    static constructor C => Play.Get<constructor>("GUI");

    static void BootEditor()
    {
        Play.Boot();
        Play.Editor();
    }

    /// <summary>
    /// Calls a handler on the GUI object by name, the way the UI's own controls would; arguments go
    /// as text, such as "true", "false" or "-1".
    /// </summary>
    static void Gui(string method, string arg = null) => Play.Call("GUI", method, arg);

    static bool On(string path) => Play.Active(Ed + path);

    /// <summary>
    /// All placed objects, found as obj_id components under the object tagged root; tests take Last
    /// as the newest, so they rely on new objects being appended at the end of that hierarchy.
    /// </summary>
    static obj_id[] Placed() => GameObject.FindGameObjectWithTag("root").GetComponentsInChildren<obj_id>();

    /// <summary>
    /// Moves the pointer, presses the left button and lets two frames run, so the press is handled
    /// before the caller's next step.
    /// </summary>
    static void Click(Vector3 screen)
    {
        Engine.MoveMouse(screen.x, screen.y);
        Engine.Press(KeyCode.Mouse0);
        Play.Frames(2);
    }

    /// <summary>
    /// Projects the world point through the main camera first, so the click lands where that grid
    /// point appears on screen.
    /// </summary>
    static void ClickAt(Vector3 world) => Click(Camera.main.WorldToScreenPoint(world));

    /// <summary>
    /// Searches inactive buttons too, skips category buttons and matches on the name of the palette
    /// object at obj_index rather than on the button's label; First throws when no such object is
    /// listed.
    /// </summary>
    static obj_button Palette(string name) =>
        Play.Find(Ed + "main/all").GetComponentsInChildren<obj_button>(true).First(b => !b.category_button && C.objs[b.obj_index].name == name);

    // Chooses a palette object and clicks the grid at (x, 0, z).
    static GameObject Place(string name, float x, float z)
    {
        Palette(name).Click();
        ClickAt(new Vector3(x, 0, z));
        return Placed().Last().gameObject;
    }

    static gizmo_trigger Handle(GizmoType type, Vector3 axis) =>
        Object.FindObjectsOfType<gizmo_trigger>().First(g => g.gt == type && g.axis == axis);

    // Presses mouse0 on a gizmo handle, moves the pointer dx pixels across the screen, releases.
    static void Drag(gizmo_trigger handle, float dx)
    {
        // Starts on the handle's screen point; hold, move and release each get their own frame, so
        // the press, the drag and the release are handled as separate steps.
        Vector3 p = Camera.main.WorldToScreenPoint(handle.transform.position);
        Engine.MoveMouse(p.x, p.y);
        Engine.Hold(KeyCode.Mouse0);
        Play.Frames(1);
        Engine.MoveMouse(p.x + dx, p.y);
        Play.Frames(1);
        Engine.Release(KeyCode.Mouse0);
        Play.Frames(1);
    }

    /// <summary>
    /// Holds LeftControl across the key press; in these tests Ctrl+Z undoes and Ctrl+X redoes, as
    /// Job29 shows by undoing a placement and getting back the same id.
    /// </summary>
    static void Ctrl(KeyCode key)
    {
        Engine.Hold(KeyCode.LeftControl);
        Engine.Press(key);
        Play.Frames(2);
        Engine.Release(KeyCode.LeftControl);
        Play.Frames(1);
    }

    /// <summary>
    /// Enters pick mode, then clicks the object's own position to select it for editing.
    /// </summary>
    static void Pick(GameObject go)
    {
        Gui("GoToPickForEdit");
        ClickAt(go.transform.position);
    }

    /// <summary>
    /// Opens the save window, types the name and confirms; SaveAs(null) leaves the name empty, and
    /// SaveAsksForTakenNamesAndGeneratesEmptyOnes then expects a generated LevelN folder.
    /// </summary>
    static void SaveAs(string name)
    {
        Gui("OpenSaveGUI");
        Gui("NameInput", name);
        Gui("OkSave");
    }

    /// <summary>
    /// Reads a .lev file back with BinaryFormatter as LevelSaveUnsteam, the type every save in
    /// these tests is checked as.
    /// </summary>
    static LevelSaveUnsteam Read(string path)
    {
        using (FileStream f = File.OpenRead(path))
        {
            return (LevelSaveUnsteam)new BinaryFormatter().Deserialize(f);
        }
    }

    /// <summary>
    /// Centre of the collider on the door's root child, so clicks hit that collider rather than the
    /// door object's own origin.
    /// </summary>
    static Vector3 DoorPoint(GameObject door) => door.transform.Find("root").GetComponent<Collider>().bounds.center;

    [Fact]
    public void Job25_PaletteShowsCategoriesAndChoosesObject()
    {
        BootEditor();
        // Index 0 is left empty so that i matches the category numbers 1 to 3: static, dynamic and
        // cubes.
        string[] scrolls = { "", "static", "dynamic", "cubes" };
        for (int i = 1; i <= 3; i++)
        {
            // Each scroll holds one button per palette object of that category, inactive buttons
            // counted too.
            int n = Play.Find(Ed + "main/all").transform.Find(scrolls[i]).GetComponentsInChildren<obj_button>(true).Length;
            Assert.Equal(C.objs.Count(o => o.GetComponent<obj_info>().category == i), n);
        }
        Assert.Equal("Door", Palette("door").transform.Find("name").GetComponent<Text>().text);

        // Opening a category first sets the Animator's open flag; the lists only change once
        // AnimEnd runs, which the test calls directly.
        Play.Call(Ed + "main/all/categories/buttons/category_2", "Click");
        Assert.True(Play.Get<Animator>(Ed + "main").GetBool("open"));
        Play.Call(Ed + "main", "AnimEnd");
        Assert.True(On("main/all/dynamic") && On("main/all/close") && !On("main/all/categories"));

        obj_button barrel = Palette("barrel");
        // Choosing barrel gives its button the select colour while the others, static_cube among
        // them, keep the normal colour; the next click then places a barrel.
        barrel.Click();
        Assert.Equal(C.button_select_color, barrel.GetComponent<Image>().color);
        Assert.Equal(C.button_normal_color, Palette("static_cube").GetComponent<Image>().color);
        Click(Centre);
        Assert.Equal("barrel", Placed().Single().name);

        // Closing mirrors opening: after AnimEnd the category list shows again and the dynamic
        // list and close button hide.
        Play.Call(Ed + "main/all/close", "Click");
        Play.Call(Ed + "main", "AnimEnd");
        Assert.True(On("main/all/categories") && !On("main/all/close") && !On("main/all/dynamic"));
        Play.Clean();
    }

    [Fact]
    public void Job26_ClickPlacesSnappedObjectsWithNewIds()
    {
        BootEditor();
        // With nothing chosen a click places static_cube; snapping is off, so z is not a multiple
        // of 0.5, and the create sound is played.
        Click(Centre);
        obj_id first = Placed().Single();
        Assert.Equal("static_cube", first.name);
        Assert.NotEqual(0f, first.transform.position.z % 0.5f);
        Assert.Contains(C.create_sound, Play.Get<AudioSource>("GUI").oneShots);

        // With snapping on, positions round to the nearest 0.5: x 2.3 gives 2.5 (4.6 halves round
        // to 5) and z -1.2 gives -1 (-2.4 halves round to -2).
        Gui("EnableGridSnapping", "true");
        ClickAt(new Vector3(2.3f, 0, -1.2f));
        obj_id second = Placed().Last();
        Assert.Equal(new Vector3(2.5f, 0, -1f), second.transform.position);
        // Ids are 10 characters long and differ between objects.
        Assert.True(second.id.Length == 10 && second.id != first.id);

        // With EditAfterCreate on, a placement goes straight to the edit state, and the move gizmo
        // sits on the new object.
        Gui("EditAfterCreate", "true");
        ClickAt(new Vector3(-2, 0, 0));
        Assert.True(C.state == "edit" && On("cubes_controls"));
        Assert.Equal(Placed().Last().transform.position, Handle(GizmoType.move, Vector3.up).transform.parent.position);
        Play.Clean();
    }

    [Fact]
    public void Job27_EditPicksHighlightsDragsAndAppliesButtons()
    {
        BootEditor();
        Click(Centre);
        GameObject cube = Placed().Single().gameObject;
        Vector3 start = cube.transform.position;
        // Picks the cube for editing by clicking where it stands.
        Gui("GoToPickForEdit");
        ClickAt(start);

        gizmo_trigger mx = Handle(GizmoType.move, Vector3.right);
        Vector3 p = Camera.main.WorldToScreenPoint(mx.transform.position);
        // Hovering the x move handle for one frame turns it yellow.
        Engine.MoveMouse(p.x, p.y);
        Play.Frames(1);
        Assert.Equal(Color.yellow, mx.GetComponent<MeshRenderer>().material.color);
        // Dragging that handle 100 pixels left moves the cube 2.5 along world x; == compares
        // within the Vector3 stub's small tolerance.
        Drag(mx, -100);
        Assert.True(start + new Vector3(2.5f, 0, 0) == cube.transform.position);
        Drag(Handle(GizmoType.scale, Vector3.up), 100);
        Assert.NotEqual(1f, cube.transform.localScale.y);

        // RotateObjectToNinety gives 90 degrees about y, checked to 2 decimal places; the three
        // Reset handlers then bring rotation, position and scale back to identity, zero and one.
        Gui("RotateObjectToNinety");
        Assert.Equal(90f, cube.transform.eulerAngles.y, 2);
        Gui("ResetRotatin");
        Gui("ResetPosition");
        Gui("ResetScale");
        Assert.True(cube.transform.rotation == Quaternion.identity && cube.transform.position == Vector3.zero && cube.transform.localScale == Vector3.one);

        Gui("DuplicateObject");
        GameObject copy = Placed().Last().gameObject;
        Assert.Equal(2, Placed().Length);
        // The removed copy only reads as null after a frame has run.
        Gui("RemoveEditableObject");
        Play.Frames(1);
        Assert.True(copy == null);

        GameObject box = Place("box", 2, 0);
        Pick(box);
        // A picked box shows its use_phy toggle on; turning it off clears phy_obj.use_physics.
        Assert.True(Play.Get<Toggle>(Ed + "cubes_controls/use_phy").isOn);
        Gui("UsePhysicsChange", "false");
        Assert.False(box.GetComponent<phy_obj>().use_physics);
        Play.Clean();
    }

    [Fact]
    public void Job28_RemoveModeAndRemoveAll()
    {
        BootEditor();
        GameObject cube = Place("static_cube", 2, 0);
        Place("box", -2, 0);
        Place("switch_button", 2, -2);
        // In remove mode a click deletes the cube under it, but a click on the ball's start leaves
        // the ball in place.
        Gui("GoToRemoveObjects");
        ClickAt(cube.transform.position);
        ClickAt(Scenes.ball_start);
        Assert.True(cube == null);
        Assert.True(Play.Active("ball"));

        // RemoveCurLevel only opens a confirmation; YesRemoveAllLevel clears the level and hides
        // undo and redo, and a later Ctrl+Z brings nothing back, switch edit buttons included.
        Gui("RemoveCurLevel");
        Assert.True(On("remove_all"));
        Gui("YesRemoveAllLevel");
        Play.Frames(2);
        Assert.False(On("controls/panel/panel_undo/undo") || On("controls/panel/panel_undo/redo"));
        Ctrl(KeyCode.Z);
        Assert.Empty(Placed());
        Assert.Empty(Object.FindObjectsOfType<edit_switch_button>());
        Assert.True(C.state == "building" && !On("remove_all"));

        // Removing the last object forgets the save name: fast save asks for one.
        GameObject last = Place("static_cube", 2, 0);
        SaveAs("last");
        Gui("GoToRemoveObjects");
        ClickAt(last.transform.position);
        Gui("CanselRemoveObjects");
        Gui("FastSave");
        Assert.True(On("save_gui/save_input"));
        Play.Clean();
    }

    [Fact]
    public void Job29_UndoRedoCreateDeleteMoveRotateScale()
    {
        BootEditor();
        Click(Centre);
        string id = Placed().Single().id;
        // Undo takes the placement away; redo restores it with the same id.
        Ctrl(KeyCode.Z);
        Assert.Empty(Placed());
        Ctrl(KeyCode.X);
        GameObject cube = Placed().Single().gameObject;
        Assert.Equal(id, cube.GetComponent<obj_id>().id);

        Vector3 pos = cube.transform.position;
        Pick(cube);
        // The move, rotate and scale drags make three separate undo steps, so three undos return
        // the cube to its first state and three redos reach the dragged state again.
        Drag(Handle(GizmoType.move, Vector3.right), -100);
        Drag(Handle(GizmoType.rotate, Vector3.up), 100);
        Drag(Handle(GizmoType.scale, Vector3.right), -100);
        Vector3 moved = cube.transform.position, scaled = cube.transform.localScale;
        Quaternion turned = cube.transform.rotation;
        Assert.True(turned != Quaternion.identity && scaled != Vector3.one);
        Gui("UndoRedo", "-1");
        Gui("UndoRedo", "-1");
        Gui("UndoRedo", "-1");
        Assert.True(cube.transform.position == pos && cube.transform.rotation == Quaternion.identity && cube.transform.localScale == Vector3.one);
        Gui("UndoRedo", "1");
        Gui("UndoRedo", "1");
        Gui("UndoRedo", "1");
        Assert.True(cube.transform.position == moved && cube.transform.rotation == turned && cube.transform.localScale == scaled);

        // Undoing a removal restores the object with its id, its moved position and its scale.
        Gui("RemoveEditableObject");
        Play.Frames(1);
        Assert.Empty(Placed());
        Ctrl(KeyCode.Z);
        Transform back = Placed().Single().transform;
        Assert.True(back.GetComponent<obj_id>().id == id && back.position == moved && back.localScale == scaled);
        Play.Clean();
    }

    // Undoing a switch's delete restores its links; a new action after an undo drops the redo branch.
    [Fact]
    public void UndoRestoresSwitchLinksAndNewActionDropsRedo()
    {
        BootEditor();
        GameObject door = Place("door", 3, 0);
        GameObject sw = Place("switch_button", -2, 0);
        // Links the door to the switch through the switch's edit button, then deletes the switch
        // in remove mode.
        Play.Call(Ed + "main/switch_edit_buttons/switch_edit_button", "EditThisButton");
        ClickAt(DoorPoint(door));
        Gui("ApplyEditSwitch");
        Gui("GoToRemoveObjects");
        ClickAt(sw.transform.position);
        Gui("CanselRemoveObjects");
        Assert.True(sw == null);

        // Undo brings the switch back linked to the same door object, and its edit button targets
        // the restored switch.
        Ctrl(KeyCode.Z);
        button back = Object.FindObjectOfType<button>();
        Assert.Same(door, back.objs.Single().obj);
        Assert.Same(back, Object.FindObjectsOfType<edit_switch_button>().Single().target);

        // A new placement after the undo clears the redo branch: Ctrl+X then does nothing, leaving
        // door, switch and cube, with the redo button hidden.
        Place("static_cube", 0, 3);
        Ctrl(KeyCode.X);
        Assert.Equal(3, Placed().Length);
        Assert.False(On("controls/panel/panel_undo/redo"));
        Play.Clean();
    }

    // A second switch edit gives each object its own colour back; a door brought back by undo is driven again in test play.
    [Fact]
    public void SecondSwitchEditRestoresColoursAndUndoneDeleteStaysLinked()
    {
        BootEditor();
        GameObject door = Place("door", 3, 0);
        button sw = Place("switch_button", -2, 0).GetComponent<button>();
        string eb = Ed + "main/switch_edit_buttons/switch_edit_button";
        Play.Call(eb, "EditThisButton");
        ClickAt(DoorPoint(door));
        Gui("ApplyEditSwitch");
        // The conveyor is placed after the first switch edit; entering and applying a second edit
        // must leave its colour as it was before.
        MeshRenderer track = Place("conveyor", 0, 3).GetComponentInChildren<MeshRenderer>();
        Color before = track.material.color;
        Play.Call(eb, "EditThisButton");
        Gui("ApplyEditSwitch");
        Assert.Equal(before, track.material.color);

        // Deleting the linked door and undoing that, then starting test play, leaves the switch
        // pointing at the restored door.
        Gui("GoToRemoveObjects");
        ClickAt(DoorPoint(door));
        Gui("CanselRemoveObjects");
        Ctrl(KeyCode.Z);
        Gui("TestGame");
        Assert.Same(Object.FindObjectOfType<door>().gameObject, sw.objs.Single().obj);
        Play.Clean();
    }

    [Fact]
    public void Job30_SwitchEditingLinksObjects()
    {
        BootEditor();
        GameObject door = Place("door", 3, 0);
        button sw = Place("switch_button", -2, 0).GetComponent<button>();
        string eb = Ed + "main/switch_edit_buttons/switch_edit_button";
        // Each switch gets an edit button whose target is that switch, placed at the switch's
        // screen point; the cast to Vector2 drops the depth.
        Assert.Same(sw, Play.Get<edit_switch_button>(eb).target);
        Assert.Equal((Vector2)Camera.main.WorldToScreenPoint(sw.transform.position), Play.Get<RectTransform>(eb).anchoredPosition);

        // While editing the switch the door's leaf shows yellow; a click links the door and turns
        // the leaf blue, and a row named Door appears in the list.
        Play.Call(eb, "EditThisButton");
        MeshRenderer leaf = door.transform.Find("root").GetComponent<MeshRenderer>();
        Assert.Equal(Color.yellow, leaf.material.color);
        ClickAt(DoorPoint(door));
        Assert.Same(door, sw.objs.Single().obj);
        Assert.Equal(Color.blue, leaf.material.color);
        string row = Ed + "buttons_controls/panel/scroll/buttons/switch_obj_button";
        Assert.Equal("Door", Play.Get<Text>(row + "/name").text);

        // The row's OnOff and the two GUI handlers set the link's is_on, the switch's
        // is_on_on_start and its triggered flag.
        Play.Call(row, "OnOff", "true");
        Gui("DefaultIsOnSwitch", "true");
        Gui("SwitchIsSwitchOrTrigger", "true");
        Assert.True(sw.objs[0].is_on && sw.is_on_on_start && sw.triggered);
        // Removing through the row drops the link, and the row is gone after one frame.
        Play.Call(row, "RemoveObjFromSwitch");
        Play.Frames(1);
        Assert.True(sw.objs.Count == 0 && !Play.Active(row));
        // Clicking the door toggles its link: two clicks link then unlink, and a third links it
        // again.
        ClickAt(DoorPoint(door));
        ClickAt(DoorPoint(door));
        Assert.Empty(sw.objs);
        ClickAt(DoorPoint(door));

        // Applying returns to building with the link kept and the leaf shown green.
        Gui("ApplyEditSwitch");
        Assert.True(C.state == "building" && !On("buttons_controls"));
        Assert.Same(door, sw.objs.Single().obj);
        Assert.Equal(Color.green, leaf.material.color);
        Play.Clean();
    }

    [Fact]
    public void Job31_EditorCameraPansTurnsZoomsFocusesAndResets()
    {
        BootEditor();
        orbit_camera cam = Object.FindObjectOfType<orbit_camera>();
        GameObject cube = Place("static_cube", 2, 0);
        // Focus mode sets the orbit target to the clicked object's position.
        Gui("GoToFocusCamera");
        ClickAt(cube.transform.position);
        Assert.Equal(cube.transform.position, cam.target_point);
        Gui("CloseCameraFocus");

        Vector3 start = cam.target_point;
        // Holding W for 30 frames moves the target more than 4.5 units against the camera's
        // forward direction.
        Engine.Hold(KeyCode.W);
        Play.Frames(30);
        Engine.Release(KeyCode.W);
        Assert.True(Vector3.Dot(cam.target_point - start, cam.transform.forward) < -4.5f);

        // A right-button drag of 50 pixels turns angle.y by 5 times speed_rot, that is a tenth of
        // speed_rot for each pixel.
        float turn = cam.angle.y;
        Engine.Hold(KeyCode.Mouse1);
        Play.Frames(1);
        Engine.MoveMouse(Input.mousePosition.x + 50, Input.mousePosition.y);
        Play.Frames(1);
        Engine.Release(KeyCode.Mouse1);
        Play.Frames(1);
        Assert.Equal(turn + 5 * cam.speed_rot, cam.angle.y, 2);

        // Scrolling 2 sets the distance to 5.64; scrolling -100 stops at max_dist, checked on the
        // camera child's local z.
        Engine.Scroll(2);
        Play.Frames(1);
        Assert.Equal(5.64f, cam.dist.z, 2);
        Engine.Scroll(-100);
        Play.Frames(1);
        Assert.Equal(cam.max_dist, cam.transform.Find("camera").localPosition.z);

        // Reset puts the target back on the ball.
        Gui("ResetCamera");
        Assert.Equal(Play.Find("ball").transform.position, cam.target_point);
        Play.Clean();
    }

    [Fact]
    public void Job32_TestPlayAndEscapePutEverythingBack()
    {
        BootEditor();
        GameObject box = Place("box", 2, 0);
        Vector3 box_start = box.transform.position;
        orbit_camera cam = Object.FindObjectOfType<orbit_camera>();
        // A middle-button drag of 100 pixels before test play gives a camera state that must be
        // restored after Escape.
        Engine.Hold(KeyCode.Mouse2);
        Play.Frames(1);
        Engine.MoveMouse(Input.mousePosition.x + 100, Input.mousePosition.y);
        Play.Frames(1);
        Vector3 cam_start = cam.transform.position;
        // Test play shows the game_test UI, hides the editor and level_end, and makes the box's
        // Rigidbody non-kinematic so it can be pushed.
        Gui("TestGame");
        Assert.True(C.state == "game_test" && Play.Active("GUI/game_test") && !Play.Active("GUI/editor") && !Play.Active("level_end"));
        Assert.False(box.GetComponent<Rigidbody>().isKinematic);
        box.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 3);
        GameObject ball = Play.Find("ball");
        Engine.Hold(KeyCode.W);
        Play.Frames(30);
        Engine.Release(KeyCode.W);
        Engine.Release(KeyCode.Mouse2);
        Assert.NotEqual(Scenes.ball_start, ball.transform.position);
        Assert.NotEqual(box_start, box.transform.position);

        // Escape returns to building, puts the ball and box back at their starting positions,
        // makes the box kinematic again and restores the camera target.
        Engine.Press(KeyCode.Escape);
        Play.Frames(2);
        Assert.True(C.state == "building" && Play.Active("GUI/editor") && Play.Active("level_end"));
        Assert.Equal(Scenes.ball_start, ball.transform.position);
        Assert.Equal(box_start, box.transform.position);
        Assert.True(box.GetComponent<Rigidbody>().isKinematic);
        Assert.Equal(cam_start, cam.target_point);
        Play.Clean();
    }

    // Stopping test play while the finish pulls the ball in, or after a win, leaves the finish waiting and the ball shown.
    [Fact]
    public void StopTestResetsFinishMidPullAndAfterWin()
    {
        BootEditor();
        finish_trigger fin = Play.Get<finish_trigger>("finish");
        GameObject ball = Play.Find("ball");
        // The ball is pushed toward the finish, and Escape is pressed once the finish reaches each
        // state in turn; 200 frames then run so that any later finish step would show before the
        // checks.
        foreach (string state in new[] { "move_player", "ready" })
        {
            Gui("TestGame");
            ball.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, -3);
            Play.Until(() => fin.state == state);
            Engine.Press(KeyCode.Escape);
            Play.Frames(200);
            Assert.True(fin.state == "wait_player" && ball.GetComponent<MeshRenderer>().enabled);
            Assert.Equal(Scenes.ball_start, ball.transform.position);
            Assert.False(Play.Active("GUI/level_win"));
        }
        Play.Clean();
    }

    [Fact]
    public void Job33_SaveWritesLevelAndPreviewAndFastSaves()
    {
        BootEditor();
        Click(Centre);
        SaveAs("mine");
        // A save named mine goes to user_levels/mine/mine.lev, beside a mine.jpg preview.
        string lev = Path.Combine(Play.data, "user_levels", "mine", "mine.lev");
        Assert.True(File.Exists(Path.ChangeExtension(lev, ".jpg")));
        Assert.Equal("static_cube", Read(lev).simple_objects.Single().name);
        Assert.True(C.state == "building" && !On("save_gui"));

        // Fast save rewrites the same file without asking, now with two objects.
        Place("box", 2, 0);
        Gui("FastSave");
        Assert.Equal(2, Read(lev).simple_objects.Count);
        Play.Clean();
    }

    // Fast save without a name asks for one; a taken name asks before overwriting; an emptied one is generated.
    [Fact]
    public void SaveAsksForTakenNamesAndGeneratesEmptyOnes()
    {
        Play.Boot();
        // A saved level named taken, with no objects, exists before the editor opens.
        string taken = Play.Level("taken", Vector3.zero, Vector3.zero);
        Play.Editor();
        Click(Centre);
        Gui("FastSave");
        Assert.True(On("save_gui/save_input"));
        // Saving under that name asks first and leaves the file untouched; SaveLevel confirms and
        // overwrites it.
        SaveAs("taken");
        Assert.True(On("save_gui/name_allready") && !On("save_gui/save_input"));
        Assert.Empty(Read(taken).simple_objects);
        Gui("SaveLevel");
        Assert.Single(Read(taken).simple_objects);

        // An empty name gives a folder named Level plus one to four digits, with its preview.
        SaveAs(null);
        string made = Directory.GetDirectories(Path.Combine(Play.data, "user_levels")).Single(d => !d.EndsWith("taken"));
        Assert.Matches(@"^Level\d{1,4}$", Path.GetFileName(made));
        Assert.True(File.Exists(Path.Combine(made, Path.GetFileName(made) + ".jpg")));
        Play.Clean();
    }

    [Fact]
    public void Job34_LoadListsLevelsLoadsOneAndRemovesASave()
    {
        Play.Boot();
        // Level a holds a box, a door and a switch linked to the door by its id d1; its first
        // vector is where the ball ends up after loading.
        Play.Level("a", new Vector3(1, 0.5f, 1), new Vector3(0, 0, -4), Play.Obj("box", "b1", new Vector3(2, 0, 0), true),
            Play.Obj("door", "d1", new Vector3(3, 0, 0)), Play.Switch("s1", new Vector3(-2, 0, 0), false, "d1"));
        Play.Level("b", Vector3.zero, Vector3.zero);
        Play.Editor();
        Click(Centre);
        Gui("OpenLoadGUI");
        // Each saved level gets a button, in the order a then b.
        load_button[] list = Play.Find(Ed + "load_gui/panel/scroll/buttons").GetComponentsInChildren<load_button>();
        Assert.Equal(new[] { "a", "b" }, list.Select(b => b.transform.Find("name").GetComponent<Text>().text));

        // Remove deletes that level's folder; clicking a loads it after a frame, restoring
        // positions, the switch link and the ball, with the undo history empty.
        list[1].Remove();
        Assert.False(Directory.Exists(Path.Combine(Play.data, "user_levels", "b")));
        list[0].Click();
        Play.Frames(1);
        Assert.True(C.state == "building" && !On("load_gui"));
        Assert.Equal(new Vector3(2, 0, 0), Play.ById("b1").transform.position);
        Assert.Same(Play.ById("d1"), Play.ById("s1").GetComponent<button>().objs.Single().obj);
        Assert.Equal(new Vector3(1, 0.5f, 1), Play.Find("ball").transform.position);
        Assert.False(On("controls/panel/panel_undo/undo"));
        Play.Clean();
    }

    [Fact]
    public void Job35_SendSavedLevelToWorkshop()
    {
        BootEditor();
        Click(Centre);
        SaveAs("ws");
        // The send window opens with the default title and the level's preview as its sprite.
        Gui("SendLevelToWorkshop");
        Assert.Equal("Title", Play.Get<InputField>(Ed + "send_to_workshop/window/title_field").text);
        Assert.NotNull(Play.Get<Image>(Ed + "send_to_workshop/window/preview_img").sprite);
        Gui("SetTitle", "My level");
        Gui("SendToWorkshop");
        Assert.True(On("level_sended_to_workshop"));
        // The item is written under workshop/items/1, with the title in item.json and the .lev
        // under content; the achievement animation then plays with icon 4.
        string item = Path.Combine(Play.data, "workshop", "items", "1");
        Assert.Contains("My level", File.ReadAllText(Path.Combine(item, "item.json")));
        Assert.True(File.Exists(Path.Combine(item, "content", "ws.lev")));
        steam_atchvments atch = Object.FindObjectOfType<steam_atchvments>();
        Assert.True(atch.GetComponentInChildren<Animation>().isPlaying);
        Assert.Same(atch.icos_images[4], Play.Get<Image>("steam_atchvments/panel/Image/ico").sprite);
        Play.Clean();
    }

    // Sending needs a saved level, and a save whose .lev is gone fails with the error window.
    [Fact]
    public void WorkshopSendErrors()
    {
        BootEditor();
        Click(Centre);
        // Before any save, sending shows send_error_need_save instead of the send window.
        Gui("SendLevelToWorkshop");
        Assert.True(On("send_error_need_save") && !On("send_to_workshop"));
        Gui("CanselSendToWorkshop");

        SaveAs("ws");
        // With the saved .lev deleted, sending shows the error window and creates no items folder.
        File.Delete(Path.Combine(Play.data, "user_levels", "ws", "ws.lev"));
        Gui("SendLevelToWorkshop");
        Gui("SendToWorkshop");
        Assert.True(On("send_error_to_workshop") && !On("send_to_workshop_shade"));
        Assert.False(Directory.Exists(Path.Combine(Play.data, "workshop", "items")));
        Play.Clean();
    }

    [Fact]
    public void Job36_WorkshopLevelsInMenuSubscribeDownloadAndPlay()
    {
        BootEditor();
        Click(Centre);
        SaveAs("ws");
        Gui("SendLevelToWorkshop");
        Gui("SetTitle", "My level");
        Gui("SendToWorkshop");
        // Back in the main menu, the sent level is listed once, although the workshop list is
        // opened twice.
        Gui("LoadMainMenu");
        Play.Until(() => Play.Scene == "main_menu");
        Gui("OpenLevelsGUI");
        Gui("OpenWorkshopLevels");
        Gui("OpenWorkshopLevels");
        Play.Frames(1);
        Assert.Single(Play.Find("GUI/levels/panel/scroll/buttons").GetComponentsInChildren<load_from_workshop>());
        string w = "GUI/levels/panel/scroll/buttons/workshop_button";
        Assert.Equal("My level", Play.Get<Text>(w + "/name").text);
        // The entry can't be played until it is downloaded; SubUnsub 0 and 1 switch which of the
        // subscribe and unsubscribe marks shows.
        Assert.False(Play.Get<Button>(w).interactable);

        Play.Call(w, "SubUnsub", "0");
        Assert.True(Play.Active(w + "/subscrible") && !Play.Active(w + "/unsubscrible"));
        Play.Call(w, "SubUnsub", "1");
        Assert.True(Play.Active(w + "/unsubscrible") && !Play.Active(w + "/subscrible"));
        // Download enables the button and hides the download mark; LoadLevel then opens
        // story_level with the level's single static_cube.
        Play.Call(w, "Download");
        Assert.True(Play.Get<Button>(w).interactable && !Play.Active(w + "/download"));

        Play.Call(w, "LoadLevel");
        Play.Until(() => Play.Scene == "story_level");
        Assert.Equal("static_cube", Placed().Single().name);
        Play.Clean();
    }

    [Fact]
    public void Job37_HintShowsTranslatedTextByThePointer()
    {
        BootEditor();
        // Ten frames run before the hover, and ShowHelp then fills the window with localizator
        // entry 10.
        Play.Frames(10);
        string save = Ed + "controls/panel/save";
        string win = Ed + "button_help_window";
        Engine.MoveMouse(300, 200);
        Play.Call(save, "ShowHelp");
        Play.Frames(1);
        Assert.Equal(Object.FindObjectOfType<localizator>().lang[10], Play.Get<Text>(win + "/Text").text);
        Vector2 at = Play.Get<RectTransform>(win).anchoredPosition;
        // Moving the pointer by (100, 50) moves the window by the same offset, so it follows the
        // pointer; HideHelp hides it.
        Engine.MoveMouse(400, 250);
        Play.Frames(1);
        Assert.Equal(at + new Vector2(100, 50), Play.Get<RectTransform>(win).anchoredPosition);
        Play.Call(save, "HideHelp");
        Assert.False(Play.Active(win));
        Play.Clean();
    }

    [Fact]
    public void Job38_FpsScreenshotFixIdsAndResave()
    {
        // The asset folder holds a level saved as LevelSave rather than LevelSaveUnsteam, together
        // with its JPG preview.
        string assets = Play.NewFolder();
        LevelSaveUnsteam s = Play.Save(Vector3.zero, Vector3.one, Play.Obj("box", "b1", Vector3.zero));
        Directory.CreateDirectory(assets + "/levels/1");
        using (FileStream f = File.Create(assets + "/levels/1/x.lev"))
        {
            new BinaryFormatter().Serialize(f, new LevelSave { ball = s.ball, finish = s.finish, simple_objects = s.simple_objects });
        }
        File.WriteAllBytes(assets + "/levels/1/x.jpg", new Texture2D(2, 2).EncodeToJPG());
        Play.Boot(assets);
        // ResaveLevels writes the level and its preview under resave/1 and keeps the object's id
        // b1.
        Gui("ResaveLevels");
        Assert.Equal("b1", Read(assets + "/resave/1/x.lev").simple_objects.Single().id);
        Assert.True(File.Exists(assets + "/resave/1/x.jpg"));

        Play.Editor();
        // After 31 frames the counter reads FPS: 60.00.
        Play.Frames(31);
        Assert.Equal("FPS: 60.00", Play.Get<Text>("fps_counter").text);
        // Q writes exactly one screenshot, named screen plus digits .png, into the data folder.
        Engine.Press(KeyCode.Q);
        Play.Frames(1);
        Assert.Matches(@"screen\d+\.png$", Directory.GetFiles(Play.data, "screen*.png").Single());
        Click(Centre);
        string id = Placed().Single().id;
        // Space gives the placed object a new id.
        Engine.Press(KeyCode.Space);
        Play.Frames(1);
        Assert.NotEqual(id, Placed().Single().id);
        Play.Clean();
    }
}
