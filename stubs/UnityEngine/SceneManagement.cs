/*
 * Stand-in for Unity's scene loading. Scenes hold no objects of their own here: LoadScene takes
 * effect at the end of the frame, destroys every root object not kept with DontDestroyOnLoad, and
 * then raises sceneLoaded, where the host creates the new scene's objects.
 */
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0
    }

    public struct Scene
    {
        public string name { get; internal set; }

        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (Transform root in EngineLoop.sRoots)
            {
                roots.Add(root.gameObject);
            }
            return roots.ToArray();
        }
    }

    public static class SceneManager
    {
        static Scene sActiveScene;
        static string sPendingScene;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static void LoadScene(string sceneName)
        {
            sPendingScene = sceneName;
        }

        public static Scene GetActiveScene()
        {
            return sActiveScene;
        }

        internal static void LoadPendingScene()
        {
            if (sPendingScene == null)
            {
                return;
            }
            foreach (Transform root in EngineLoop.sRoots.ToArray())
            {
                if (!root.gameObject.mKeepOnLoad)
                {
                    EngineLoop.DestroyNow(root.gameObject);
                }
            }
            sActiveScene = new Scene();
            sActiveScene.name = sPendingScene;
            sPendingScene = null;
            if (sceneLoaded != null)
            {
                sceneLoaded(sActiveScene, LoadSceneMode.Single);
            }
        }
    }
}
