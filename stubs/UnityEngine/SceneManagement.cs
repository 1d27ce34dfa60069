// Stand-in for the game engine's scene loading: the host lists the build's scenes, each as the code
// that builds it.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>For the host: the build's scenes by build index.</summary>
        public static List<Action> scenesInBuild = new();
        internal static List<GameObject> sObjects = new();
        private static int sActiveBuildIndex;

        public static Scene GetActiveScene() => new Scene { buildIndex = sActiveBuildIndex };

        /// <summary>Drops every object of the loaded scene and builds that scene afresh.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            sObjects = new List<GameObject>();
            sActiveBuildIndex = sceneBuildIndex;
            scenesInBuild[sceneBuildIndex]();
        }
    }
}
