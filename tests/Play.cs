// Test helper: a fresh game on a new data folder, driven as the host drives it (frames, keys,
// handler calls), and level files written in the game's own save format.
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
    public static string data;

    public static string Scene
    {
        get { return SceneManager.GetActiveScene().name; }
    }

    /// <summary>
    /// Boots the host's scenes into the main menu.
    /// </summary>
    public static void Boot(string assets = null, string data_folder = null)
    {
        data = data_folder ?? NewFolder();
        Game.Setup(data, assets ?? Path.Combine(AppContext.BaseDirectory, "StreamingAssets"));
        Game.Start();
        Until(() => Scene == "main_menu");
    }

    /// <summary>
    /// A new empty folder for a test's data or streaming assets.
    /// </summary>
    public static string NewFolder()
    {
        return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "game_tests", Guid.NewGuid().ToString("N"))).FullName;
    }

    /// <summary>
    /// Steps frames until done() holds, failing after the given number of frames.
    /// </summary>
    public static void Until(Func<bool> done, int frames = 1200)
    {
        for (int i = 0; i < frames && !done(); i++)
        {
            Engine.Step();
        }
        Assert.True(done(), "timed out in scene " + Scene);
    }

    public static void Frames(int n)
    {
        Engine.Frames(n);
    }

    public static void Call(string name, string method, string arg = null)
    {
        Commands.Call(name, method, arg);
    }

    public static GameObject Find(string path)
    {
        GameObject go = GameObject.Find(path);
        Assert.True(go != null, "no active object " + path);
        return go;
    }

    public static T Get<T>(string path)
    {
        return Find(path).GetComponent<T>();
    }

    public static bool Active(string path)
    {
        return GameObject.Find(path) != null;
    }

    /// <summary>
    /// Opens the editor from the main menu the way its button does, and waits until it is ready.
    /// </summary>
    public static void Editor()
    {
        Call("GUI", "LoadEditor");
        Until(() => Scene == "constructor" && Get<constructor>("GUI").state == "building");
    }

    /// <summary>
    /// Plays a level file as a user level, the way a level button of the menu does.
    /// </summary>
    public static void PlayLevel(string path)
    {
        Call("GUI", "LoadLevelUser", path);
        Until(() => Scene == "story_level");
        Frames(2);
    }

    /// <summary>
    /// Writes a user level in the game's format: ball and finish positions and the given objects.
    /// </summary>
    public static string Level(string name, Vector3 ball, Vector3 finish, params object[] objects)
    {
        return Write(Path.Combine(data, "user_levels", name, name + ".lev"), Save(ball, finish, objects));
    }

    public static LevelSaveUnsteam Save(Vector3 ball, Vector3 finish, params object[] objects)
    {
        LevelSaveUnsteam save = new LevelSaveUnsteam();
        save.ball = new LevelBallObject { pos_x = ball.x, pos_y = ball.y, pos_z = ball.z };
        save.finish = new LevelFinishObject { pos_x = finish.x, pos_y = finish.y, pos_z = finish.z };
        foreach (object o in objects)
        {
            if (o is LevelSwitchObject sw)
            {
                save.switches_objects.Add(sw);
            }
            else
            {
                save.simple_objects.Add((LevelSimpleObject)o);
            }
        }
        return save;
    }

    public static string Write(string path, LevelSaveUnsteam save)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        using (FileStream f = File.Create(path))
        {
            new BinaryFormatter().Serialize(f, save);
        }
        return path.Replace('\\', '/');
    }

    public static LevelSimpleObject Obj(string name, string id, Vector3 pos, bool physics = false)
    {
        return new LevelSimpleObject { name = name, id = id, physics = physics, pos_x = pos.x, pos_y = pos.y, pos_z = pos.z, scale_x = 1, scale_y = 1, scale_z = 1 };
    }

    public static LevelSwitchObject Switch(string id, Vector3 pos, bool trigger, params string[] linked)
    {
        LevelSwitchObject sw = new LevelSwitchObject { name = "switch_button", id = id, is_trigger = trigger, pos_x = pos.x, pos_y = pos.y, pos_z = pos.z };
        foreach (string l in linked)
        {
            sw.s_info.Add(new SwitchInfo { switchsble_id = l, switchable_default = false });
        }
        return sw;
    }

    /// <summary>
    /// The object of the loaded level with this obj_id.
    /// </summary>
    public static GameObject ById(string id)
    {
        foreach (obj_id o in UnityEngine.Object.FindObjectsOfType<obj_id>())
        {
            if (o.id == id)
            {
                return o.gameObject;
            }
        }
        return null;
    }

    /// <summary>
    /// No script threw and nothing logged an error.
    /// </summary>
    public static void Clean()
    {
        Assert.DoesNotContain(Engine.Log, l => l.StartsWith("error"));
    }
}
