// Stand-in for the Unity engine, not the engine itself: the UI image and scene loading; only what
// the game's scripts and the example call.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
        public float fillAmount = 1;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static Dictionary<string, Action> builders = new();

        // At the end of the frame.
        public static void LoadScene(string name) => Engine.sceneToLoad = name;
    }
}
