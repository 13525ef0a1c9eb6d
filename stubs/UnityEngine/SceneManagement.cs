// Stand-in for Unity's SceneManager: scenes load at the end of the frame from the builders the host
// registers, and sceneLoaded fires once the new objects are awake.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; private set; }
        public int handle { get; private set; }

        internal Scene(string name, int handle)
        {
            this.name = name;
            this.handle = handle;
        }
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return Engine.active_scene;
        }

        public static void LoadScene(string sceneName)
        {
            Engine.RequestLoad(sceneName, null);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation();
            Engine.RequestLoad(sceneName, op);
            return op;
        }

        internal static void RaiseSceneLoaded(Scene s)
        {
            // Like Unity: a handler's exception is logged and the handlers after it are skipped.
            try
            {
                sceneLoaded?.Invoke(s, LoadSceneMode.Single);
            }
            catch (Exception e)
            {
                Engine.LogException(e);
            }
        }

        internal static void ClearHandlers()
        {
            sceneLoaded = null;
        }
    }
}
