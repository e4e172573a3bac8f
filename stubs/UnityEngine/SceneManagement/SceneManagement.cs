// Stand-in for the Unity engine's scene management: a load replaces the scene's objects and raises
// sceneLoaded, where the host builds the named scene.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        public string name { get; internal set; }

        // The scene's top objects; those kept across loads are in a scene of their own.
        public GameObject[] GetRootGameObjects()
        {
            return World.objects.FindAll(go => go.transform.parent == null && !go.keepOnLoad).ToArray();
        }
    }

    public static class SceneManager
    {
        static Scene _Active;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return _Active;
        }

        public static void LoadScene(string sceneName)
        {
            LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        // Within a frame the load happens at the frame's end; the operation is done once it has.
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation operation = new AsyncOperation();
            void Load()
            {
                _Active = new Scene { name = sceneName };
                World.LoadScene(_Active, mode, sceneLoaded);
                operation.isDone = true;
            }
            if (World.inFrame)
            {
                World.pendingLoad = Load;
            }
            else
            {
                Load();
            }
            return operation;
        }

        internal static void Reset()
        {
            _Active = new Scene();
            sceneLoaded = null;
        }
    }
}
