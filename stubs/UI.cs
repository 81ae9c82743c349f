// Stand-in for Unity's UI (UnityEngine.UI), TextMeshPro (TMPro) and scene loading
// (UnityEngine.SceneManagement), which can't be had outside Unity: images and texts only hold their
// values (there is no rendering). Written from the game's scripts' calls.
using System;
using System.Linq;
using UnityEngine;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = new Color(1, 1, 1, 1);
        public bool raycastTarget = true;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : Behaviour
    {
        public string text = "";

        public void SetText(string sourceText) => text = sourceText;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single
    }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    // A scene is the host's to build: it does so when sceneLoaded names it.
    public static class SceneManager
    {
        static string active = "", pending;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => new Scene { name = active };

        // Takes effect at the end of the frame.
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => pending = sceneName;

        // Every root object not kept by DontDestroyOnLoad goes.
        internal static void LoadPending()
        {
            if (pending == null) return;
            active = pending;
            pending = null;
            foreach (GameObject root in Engine.objects.Where(o => o.transform.parent is null && !o.kept).ToList()) Engine.Remove(root);
            sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
        }

        internal static void Clear()
        {
            active = "";
            pending = null;
        }
    }
}
