// Stand-in for UnityEngine.SceneManagement.SceneManager: scenes are built by the player's SceneBuilder, loaded on the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private sealed class Load
        {
            public string Name;
            public LoadSceneMode Mode;
            public AsyncOperation Operation;
            public int Frame;
        }

        // The player sets it: builds the named scene's root objects (AddComponent in wake order).
        public static Action<string> SceneBuilder;

        private static readonly Dictionary<int, string> s_names = new Dictionary<int, string>();
        private static readonly HashSet<int> s_loaded = new HashSet<int>();
        private static readonly List<Load> s_pending = new List<Load>();
        private static int s_nextHandle;
        private static Scene s_active;
        private static Scene s_target;

        internal static Scene DontDestroyScene { get; private set; }

        static SceneManager()
        {
            Clear();
        }

        internal static void Clear()
        {
            s_names.Clear();
            s_loaded.Clear();
            s_pending.Clear();
            s_nextHandle = 0;
            DontDestroyScene = NewScene("DontDestroyOnLoad");
            s_active = NewScene("");
            s_loaded.Add(DontDestroyScene.m_handle);
            s_loaded.Add(s_active.m_handle);
            s_target = default;
        }

        private static Scene NewScene(string name)
        {
            Scene s = new Scene(++s_nextHandle);
            s_names[s.m_handle] = name;
            return s;
        }

        internal static string NameOf(int handle) => s_names.TryGetValue(handle, out string n) ? n : null;

        internal static bool IsLoaded(int handle) => s_loaded.Contains(handle);

        internal static Scene CreationScene => s_target.IsValid() ? s_target : s_active;

        public static Scene GetActiveScene() => s_active;

        public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            // Any name is queued and built here, whereas Unity logs an error and returns null for
            // a scene missing from the build settings.
            Load load = new Load { Name = sceneName, Mode = mode, Operation = new AsyncOperation(), Frame = Time.frameCount };
            s_pending.Add(load);
            return load.Operation;
        }

        internal static void RunPending()
        {
            foreach (Load load in s_pending.ToArray())
            {
                if (load.Frame >= Time.frameCount)
                {
                    continue;
                }
                s_pending.Remove(load);
                Build(load.Name, load.Mode);
                load.Operation.Complete();
            }
        }

        /// <summary>
        /// No sceneLoaded or sceneUnloaded event is raised here, unlike Unity's SceneManager.
        /// </summary>
        private static void Build(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in new List<GameObject>(GameObject.Live()))
                {
                    if (go.transform.parent == null && go.m_scene != DontDestroyScene)
                    {
                        EngineLoop.DestroyNow(go);
                    }
                }
                s_loaded.Clear();
                s_loaded.Add(DontDestroyScene.m_handle);
            }
            Scene scene = NewScene(sceneName);
            if (mode == LoadSceneMode.Single)
            {
                s_active = scene;
            }
            s_target = scene;
            try
            {
                SceneBuilder?.Invoke(sceneName);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            s_target = default;
            s_loaded.Add(scene.m_handle);
        }
    }
}
