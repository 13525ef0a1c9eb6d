// The host's setup: data folders, scenes and prefabs, and the first scene, as the Unity player does.
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Game
{
    /// <summary>
    /// A fresh engine with the data folders set and the scenes and prefabs registered.
    /// </summary>
    public static void Setup(string data_folder, string streaming_assets)
    {
        Engine.Reset();
        Engine.SetDataFolders(data_folder, streaming_assets);
        Scenes.Register();
        SceneManager.sceneLoaded += (s, m) => Commands.Output("scene loaded: " + s.name);
    }

    /// <summary>
    /// Loads the scene init, which loads at the end of the first frame.
    /// </summary>
    public static void Start()
    {
        SceneManager.LoadScene("init");
        Engine.Step();
    }
}
