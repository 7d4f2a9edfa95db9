// A stand-in for the engine's scene loading: a scene is the objects that its registered builder makes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode
    {
        Single
    }

    public static class SceneManager
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static bool building;
        static Scene active;
        static string pending;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return active;
        }

        // The switch happens at the end of the frame.
        public static void LoadScene(string sceneName)
        {
            if (!Player.scenes.ContainsKey(sceneName))
            {
                Debug.LogError($"Scene '{sceneName}' couldn't be loaded: it has no builder.");
                return;
            }
            pending = sceneName;
        }

        internal static void SwitchIfPending()
        {
            if (pending == null) return;
            // Unloaded objects are only marked destroyed; no OnDisable or OnDestroy is called
            // here, unlike Unity's scene unload.
            foreach (var go in objects)
            {
                go.destroyed = true;
                foreach (var component in go.components) component.destroyed = true;
            }
            objects.Clear();
            Player.coroutines.Clear();
            Physics2D.Clear();

            active = new Scene { name = pending };
            pending = null;
            building = true;
            try
            {
                Player.scenes[active.name]();
            }
            finally
            {
                building = false;
            }
            foreach (var go in objects.ToList()) go.SyncSelf();
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }
    }
}
