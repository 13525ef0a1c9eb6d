// The prefabs, built in code: the level objects Resources.LoadAll("objects") returns (the editor
// palette, saved levels by name), the UI prefabs and the edit gizmo; plus small helpers to make objects.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds every prefab in code and provides the small factory helpers that the scene builders
/// import through using static.
/// </summary>
public static class Prefabs
{
    /// <summary>
    /// Layer 2 is Unity's built-in Ignore Raycast layer. These numbers are shifted into masks in
    /// the constructor scene.
    /// </summary>
    public const int ignore_raycast_layer = 2;
    public const int grid_layer = 8;
    public const int gizmo_layer = 9;

    public static Vector3 V(float x, float y, float z)
    {
        return new Vector3(x, y, z);
    }

    /// <summary>
    /// SetParent with worldPositionStays false keeps the new object at the parent's local origin.
    /// </summary>
    public static GameObject Obj(string name, GameObject parent = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent.transform, false);
        }
        return go;
    }

    public static GameObject At(GameObject go, Vector3 pos)
    {
        go.transform.localPosition = pos;
        return go;
    }

    /// <summary>
    /// Passing active false creates the object already inactive, which is how hidden windows and
    /// handles start.
    /// </summary>
    public static GameObject Ui(GameObject parent, string name, bool active = true)
    {
        GameObject go = Obj(name, parent);
        go.AddComponent<RectTransform>();
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// A text_id of 0 or more adds get_my_text with that id. The default of -1 leaves only the
    /// given fixed text.
    /// </summary>
    public static Text Label(GameObject parent, string name, int text_id = -1, string text = "")
    {
        Text t = Ui(parent, name).AddComponent<Text>();
        t.text = text;
        if (text_id >= 0)
        {
            t.gameObject.AddComponent<get_my_text>().my_id = text_id;
        }
        return t;
    }

    /// <summary>
    /// The "Text" child label is created only when a text id is given.
    /// </summary>
    public static GameObject Btn(GameObject parent, string name, int text_id = -1, bool active = true)
    {
        GameObject b = Ui(parent, name, active);
        b.AddComponent<Image>();
        b.AddComponent<Button>();
        if (text_id >= 0)
        {
            Label(b, "Text", text_id);
        }
        return b;
    }

    public static T Ctl<T>(GameObject parent, string name) where T : Component
    {
        return Ui(parent, name).AddComponent<T>();
    }

    /// <summary>
    /// The value is set after both limits, so it is taken against the final range and not the
    /// default one.
    /// </summary>
    public static Slider Slide(GameObject parent, string name, float min, float max, float value)
    {
        Slider s = Ctl<Slider>(parent, name);
        s.maxValue = max;
        s.minValue = min;
        s.value = value;
        return s;
    }

    /// <summary>
    /// Options are appended in the order given, so the first has index 0.
    /// </summary>
    public static Dropdown Drop(GameObject parent, string name, params string[] options)
    {
        Dropdown d = Ctl<Dropdown>(parent, name);
        foreach (string o in options)
        {
            d.options.Add(new Dropdown.OptionData(o));
        }
        return d;
    }

    public static Material Mat(Color c)
    {
        Material m = new Material();
        m.color = c;
        return m;
    }

    /// <summary>
    /// Each call creates a new Material, so two objects given the same color still hold separate
    /// materials.
    /// </summary>
    public static MeshRenderer Rend(GameObject go, Color c)
    {
        MeshRenderer r = go.AddComponent<MeshRenderer>();
        r.sharedMaterial = Mat(c);
        return r;
    }

    public static BoxCollider Box(GameObject go, Vector3 size, bool trigger = false, Vector3 center = default(Vector3))
    {
        BoxCollider c = go.AddComponent<BoxCollider>();
        c.size = size;
        c.center = center;
        c.isTrigger = trigger;
        return c;
    }

    public static AudioClip Clip(string name, float seconds = 2)
    {
        // The clip is mono at 44100 Hz, with seconds × 44100 samples truncated to an int. A
        // 2-second clip has 88200 samples; a 0.2-second clip has 8820.
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
    }

    public static AudioClip[] Clips(string name, int count, float seconds = 1)
    {
        // Names are numbered from 1: Clips("box_hit", 2) gives box_hit_1 and box_hit_2.
        AudioClip[] all = new AudioClip[count];
        for (int i = 0; i < count; i++)
        {
            all[i] = Clip(name + "_" + (i + 1), seconds);
        }
        return all;
    }

    public static AudioSource Sound(GameObject go, string clip = null)
    {
        AudioSource a = go.AddComponent<AudioSource>();
        if (clip != null)
        {
            // A named clip is always 3 seconds long. Without a name, the source has no clip.
            a.clip = Clip(clip, 3);
        }
        return a;
    }

    public static Sprite Blank()
    {
        // A 2×2 texture with a centered pivot serves as the icon sprite for every level object.
        Texture2D t = new Texture2D(2, 2);
        return Sprite.Create(t, new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
    }

    public static GameObject Particles(GameObject parent, string name, bool callback)
    {
        GameObject p = Obj(name, parent);
        p.AddComponent<ParticleSystem>();
        if (callback)
        {
            // Only when callback is true does the particle object get patricle_call, with parent
            // set to true.
            p.AddComponent<patricle_call>().parent = true;
        }
        return p;
    }

    /// <summary>
    /// All prefabs by name; the level objects registered for Resources.LoadAll("objects") in palette order.
    /// </summary>
    public static Dictionary<string, GameObject> Make()
    {
        // Entries are keyed by the object's name, and the dictionary holds whatever
        // Engine.RegisterPrefab or Engine.Asset returns. A later prefab with the same name would
        // replace an earlier entry.
        Dictionary<string, GameObject> p = new Dictionary<string, GameObject>();
        foreach (GameObject go in LevelObjects())
        {
            p[go.name] = Engine.RegisterPrefab("objects", go);
        }
        foreach (GameObject go in UiPrefabs())
        {
            p[go.name] = Engine.Asset(go);
        }
        return p;
    }

    static obj_info Info(GameObject go, int category, int name_index, bool scalable, bool rotatable)
    {
        obj_info info = go.AddComponent<obj_info>();
        info.category = category;
        info.name_index = name_index;
        info.scalable = scalable;
        info.rotatable = rotatable;
        // Every level object gets its own blank icon sprite.
        info.ico = Blank();
        return info;
    }

    // A solid, visible child for objects whose root holds a zone trigger on the Ignore Raycast layer, so
    // editor clicks and the laser pass through the zone.
    static void Body(GameObject go, Color c)
    {
        // The root goes to layer 2, but body is a new object on layer 0, so rays still hit the
        // visible part.
        go.layer = ignore_raycast_layer;
        GameObject body = Obj("body", go);
        Rend(body, c);
        Box(body, Vector3.one);
    }

    static GameObject Level(string name, int category, int name_index, bool scalable, bool rotatable, string tag = "Untagged")
    {
        GameObject go = Obj(name);
        // Door, conveyor, jet_engine, loader, magnet, generator and rotatable are tagged
        // "switchable". metal_box is tagged "metal". The rest stay "Untagged".
        go.tag = tag;
        Info(go, category, name_index, scalable, rotatable);
        return go;
    }

    // Level objects: category 1 mechanisms, 2 physics objects, 3 cubes.
    static List<GameObject> LevelObjects()
    {
        // The order of adds here is the palette order.
        List<GameObject> all = new List<GameObject>();

        GameObject cube = Level("static_cube", 3, 0, true, true);
        Rend(cube, new Color(0.6f, 0.6f, 0.65f));
        Box(cube, Vector3.one);
        all.Add(cube);

        // box is kept in a variable because the generator below uses it as its obj.
        GameObject box = Physical("box", 1, phys_atchiv.Phytype.box, new Color(0.6f, 0.4f, 0.2f), false);
        all.Add(box);
        all.Add(Physical("barrel", 2, phys_atchiv.Phytype.barrel, new Color(0.2f, 0.5f, 0.3f), false));
        all.Add(Physical("sphere", 3, phys_atchiv.Phytype.sphere, new Color(0.8f, 0.8f, 0.8f), true));

        GameObject sw = Level("switch_button", 1, 4, false, true);
        Rend(sw, Color.red);
        sw.AddComponent<button>();
        // The trigger is 0.4 tall and centered at y 0.2, so it spans from the ground plane up to
        // 0.4.
        Box(sw, V(1, 0.4f, 1), true, V(0, 0.2f, 0));
        all.Add(sw);

        GameObject door = Level("door", 1, 5, false, true, "switchable");
        door.AddComponent<Animator>();
        Sound(door);
        door d = door.AddComponent<door>();
        d.on_material = Mat(Color.green);
        d.off_material = Mat(Color.red);
        d.open_sound = Clip("door_open");
        d.close_sound = Clip("door_close");
        // The door root sits on Ignore Raycast. Its 3×3×3 trigger starts disabled, leaving the
        // "root" child's solid box as the door's collider.
        door.layer = ignore_raycast_layer;
        Box(door, V(3, 3, 3), true, V(0, 1.5f, 0)).enabled = false;
        GameObject leaf = Obj("root", door);
        // The new material from Rend is replaced by the door's own on_material object.
        Rend(leaf, Color.green).sharedMaterial = d.on_material;
        // A 3-high box centered at y 1.5 stands on y 0.
        Box(leaf, V(2, 3, 0.3f), false, V(0, 1.5f, 0));
        all.Add(door);

        GameObject conv = Level("conveyor", 1, 6, false, true, "switchable");
        Sound(conv, "conveyor_loop");
        conv.AddComponent<conveuor>();
        Box(conv, V(2, 0.2f, 4), false, V(0, 0.1f, 0));
        Rend(At(Obj("treck", conv), V(0, 0.1f, 0)), Color.gray);
        all.Add(conv);

        GameObject jet = Level("jet_engine", 1, 7, false, true, "switchable");
        Sound(jet, "jet_loop");
        jet.AddComponent<jet_engine>();
        // A trigger 6 long centered at z -3.5 spans z -6.5 to -0.5 behind the engine. The
        // particles placed at z -0.5 start at its near end.
        Box(jet, V(1, 1, 6), true, V(0, 0, -3.5f));
        Body(jet, Color.gray);
        GameObject blades = Obj("blades", jet);
        Rend(blades, Color.white);
        rotarion rot = blades.AddComponent<rotarion>();
        // The blades turn about local z at speed 720, with onoff false at creation.
        rot.axis = V(0, 0, 1);
        rot.speed = 720;
        rot.onoff = false;
        At(Particles(jet, "parts", false), V(0, 0, -0.5f));
        all.Add(jet);

        GameObject load = Level("loader", 1, 8, false, true, "switchable");
        Sound(load, "loader_loop");
        loader l = load.AddComponent<loader>();
        l.axis = V(0, 1, 0);
        l.min = 0;
        l.max = 4;
        l.direction = 1;
        GameObject platform = Obj("platform", load);
        // Kinematic rigidbodies on the moving platform and the rotating bar keep them out of
        // gravity and collision pushes.
        platform.AddComponent<Rigidbody>().isKinematic = true;
        Box(platform, V(2, 0.2f, 2));
        Rend(platform, Color.yellow);
        all.Add(load);

        GameObject mag = Level("magnet", 1, 9, false, true, "switchable");
        mag.AddComponent<magnet>();
        Body(mag, Color.blue);
        SphereCollider range = mag.AddComponent<SphereCollider>();
        // A sphere trigger of radius 5 on the root, which Body moved to Ignore Raycast.
        range.radius = 5;
        range.isTrigger = true;
        all.Add(mag);

        GameObject gen = Level("generator", 1, 10, false, true, "switchable");
        Sound(gen, "generator_shot");
        Rend(gen, Color.cyan);
        Box(gen, Vector3.one);
        // obj is the box object built above, the same one Make registers as the "box" prefab.
        gen.AddComponent<obj_generator>().obj = box;
        Particles(gen, "parts", true);
        At(Obj("point", gen), V(0, 1.5f, 0));
        all.Add(gen);

        GameObject rota = Level("rotatable", 1, 11, false, true, "switchable");
        Sound(rota, "rotate_loop");
        rota.AddComponent<rotatable_object>().speed = 30;
        GameObject r = Obj("rot", rota);
        r.AddComponent<Rigidbody>().isKinematic = true;
        Box(r, V(4, 0.2f, 1));
        Rend(r, Color.magenta);
        all.Add(rota);

        GameObject tramp = Level("trampoline", 1, 12, false, true);
        Sound(tramp, "trampoline");
        tramp.AddComponent<trampline>();
        Rend(tramp, new Color(1, 0.5f, 0));
        Box(tramp, V(2, 0.2f, 2));
        all.Add(tramp);

        GameObject las = Level("laser", 1, 13, false, true);
        Sound(las, "laser_loop");
        Rend(las, Color.red);
        Box(las, V(0.5f, 0.5f, 1));
        GameObject beam = Obj("laser", las);
        beam.AddComponent<LineRenderer>().sharedMaterial = Mat(Color.red);
        beam.AddComponent<laser>();
        // The effect child starts inactive.
        Obj("effect", beam).SetActive(false);
        // The point sits at z 0.6, just past the front face of the 1-long box, whose half depth is
        // 0.5.
        At(Obj("point", beam), V(0, 0, 0.6f));
        all.Add(las);

        GameObject mir = Level("mirror", 1, 14, false, true);
        Rend(mir, Color.white);
        mir.AddComponent<mirror>();
        Box(mir, V(1, 1, 0.1f));
        all.Add(mir);

        GameObject cp = Level("checkpoint", 1, 15, false, true);
        Rend(cp, Color.green);
        cp.AddComponent<check_point_trigger>();
        Box(cp, V(1, 2, 1), true, V(0, 1, 0));
        all.Add(cp);

        // The metal box has category 2 from Physical and name index 16.
        all.Add(Physical("metal_box", 16, phys_atchiv.Phytype.box, Color.gray, false, "metal"));

        GameObject soft = Level("soft_cube", 3, 17, true, true);
        Mesh mesh = new Mesh();
        Vector3[] verts = new Vector3[8];
        for (int i = 0; i < 8; i++)
        {
            // The bits of i pick the corner: bit 0 gives x, bit 1 gives y, bit 2 gives z. i = 5
            // (binary 101) gives (0.5, -0.5, 0.5). Only vertices are set, no triangles.
            verts[i] = V((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f);
        }
        mesh.vertices = verts;
        soft.AddComponent<MeshFilter>().sharedMesh = mesh;
        Rend(soft, new Color(0.9f, 0.5f, 0.7f));
        soft.AddComponent<deform>();
        Box(soft, Vector3.one);
        all.Add(soft);

        return all;
    }

    // Box, barrel, sphere, metal box: kinematic until unpaused with use_physics.
    static GameObject Physical(string name, int name_index, phys_atchiv.Phytype kind, Color c, bool sphere, string tag = "Untagged")
    {
        // Every physical object has category 2 and is rotatable but not scalable.
        GameObject go = Level(name, 2, name_index, false, true, tag);
        Rend(go, c);
        if (sphere)
        {
            // A sphere gets a default SphereCollider. Every other kind gets a unit box.
            go.AddComponent<SphereCollider>();
        }
        else
        {
            Box(go, Vector3.one);
        }
        go.AddComponent<Rigidbody>().isKinematic = true;
        go.AddComponent<phy_obj>().use_physics = true;
        Sound(go);
        // Each kind gets two hit clips named after it, such as barrel_hit_1 and barrel_hit_2.
        go.AddComponent<phy_obj_hit_effect>().hit_sounds = Clips(name + "_hit", 2);
        go.AddComponent<phys_atchiv>().obj_type = kind;
        return go;
    }

    // UI prefabs the scripts take in public fields, and the gizmo.
    static List<GameObject> UiPrefabs()
    {
        List<GameObject> all = new List<GameObject>();

        // Prefab roots have no parent. No text id is given, so these buttons get a "name" label
        // instead of a "Text" one.
        GameObject ob = Btn(null, "obj_button");
        ob.AddComponent<obj_button>();
        Ctl<Image>(ob, "ico");
        Label(ob, "name");
        all.Add(ob);

        all.Add(LoadButton("level_button"));
        GameObject lb = LoadButton("load_button");
        Btn(lb, "remove");
        all.Add(lb);

        GameObject wb = Btn(null, "workshop_button");
        // The workshop button starts not interactable, and its subscrible child starts inactive.
        wb.GetComponent<Button>().interactable = false;
        wb.AddComponent<load_from_workshop>();
        Label(wb, "name");
        Btn(wb, "subscrible", -1, false);
        Btn(wb, "unsubscrible");
        Btn(wb, "download");
        Ctl<Image>(wb, "ico").color = Color.gray;
        Ui(wb, "wait");
        all.Add(wb);

        GameObject eb = Btn(null, "switch_edit_button");
        eb.AddComponent<edit_switch_button>();
        all.Add(eb);

        GameObject so = Ui(null, "switch_obj_button");
        so.AddComponent<Image>();
        so.AddComponent<switch_obj_info>();
        Label(so, "name");
        Ctl<Toggle>(so, "default");
        Btn(so, "show");
        Btn(so, "remove");
        all.Add(so);

        all.Add(Line("switch_line", Color.blue));
        all.Add(Line("help_line", Color.yellow));
        all.Add(Gizmo());
        return all;
    }

    // A level in a list: the menu's level_button, and the editor's load_button that adds a remove button.
    static GameObject LoadButton(string name)
    {
        GameObject lb = Btn(null, name);
        lb.AddComponent<load_button>();
        Label(lb, "name");
        Ctl<Image>(lb, "ico");
        Ui(lb, "lock", false).AddComponent<Image>();
        return lb;
    }

    static GameObject Line(string name, Color c)
    {
        GameObject go = Obj(name);
        LineRenderer lr = go.AddComponent<LineRenderer>();
        lr.sharedMaterial = Mat(c);
        // Line prefabs start with two points.
        lr.positionCount = 2;
        return go;
    }

    // Handles on the gizmo layer, each facing (forward) along its axis: move arrows, scale knobs, rotate plates.
    static GameObject Gizmo()
    {
        GameObject gz = Obj("gizmo");
        Vector3[] axes = { Vector3.right, Vector3.up, Vector3.forward };
        // The three arrays are read at the same index. Each turn maps local forward onto its axis:
        // Euler(0, 90, 0) sends +z to +x, and Euler(-90, 0, 0) sends +z to +y.
        Quaternion[] turns = { Quaternion.Euler(0, 90, 0), Quaternion.Euler(-90, 0, 0), Quaternion.identity };
        Color[] colors = { Color.red, Color.green, Color.blue };
        string[] names = { "x", "y", "z" };
        for (int i = 0; i < 3; i++)
        {
            Vector3 a = axes[i];
            // Move arrows sit 1 out along the axis and are 1.4 long along local z, which the turn
            // aligns with the axis.
            Handle(gz, "move_" + names[i], GizmoType.move, a, turns[i], colors[i], a, V(0.15f, 0.15f, 1.4f));
            // Scale knobs sit 2.1 out, beyond the tips of the move arrows.
            Handle(gz, "scale_" + names[i], GizmoType.scale, a, turns[i], colors[i], a * 2.1f, V(0.35f, 0.35f, 0.35f));
            // Rotate plates sit off the axis in the plane across it: for x, at (0, 1.3, 1.3). They
            // are thin along local z, so each faces along its axis.
            Handle(gz, "rotate_" + names[i], GizmoType.rotate, a, turns[i], colors[i], (Vector3.one - a) * 1.3f, V(0.8f, 0.8f, 0.05f));
        }
        return gz;
    }

    static void Handle(GameObject gz, string name, GizmoType type, Vector3 axis, Quaternion turn, Color c, Vector3 pos, Vector3 size)
    {
        GameObject h = At(Obj(name, gz), pos);
        h.transform.localRotation = turn;
        h.layer = gizmo_layer;
        Rend(h, c);
        Box(h, size);
        gizmo_trigger t = h.AddComponent<gizmo_trigger>();
        t.gt = type;
        t.axis = axis;
        // Only the move handles start active; scale and rotate handles start hidden.
        h.SetActive(type == GizmoType.move);
    }
}
