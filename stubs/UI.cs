// Stand-in for the Unity engine (not the engine): its UI image, TextMeshPro's text and scene loading.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI {
    public class Image : Component {
        private float fill = 1;

        public float fillAmount {
            get => fill;
            set => fill = Mathf.Clamp01(value);
        }
    }
}

namespace TMPro {
    public class TextMeshProUGUI : UnityEngine.Component {
        public string text;
    }
}

namespace UnityEngine.SceneManagement {
    public static class SceneManager {
        /// <summary>The host's builders, by scene name: what each scene file would hold.</summary>
        public static readonly Dictionary<string, Action> builders = new();
        internal static string pending;

        public static string activeScene { get; internal set; }

        /// <summary>At the end of the frame the scene is cleared and the named one built.</summary>
        public static void LoadScene(string sceneName) => pending = sceneName;
    }
}
