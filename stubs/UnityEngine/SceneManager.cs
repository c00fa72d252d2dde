// Stand-in for Unity's scene loading (UnityEngine.SceneManagement); not the real library. There are
// no scene files: the host registers a builder for each build index, and loading destroys the
// current scene's objects and builds the new one at the end of the frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
        private static int? pending;

        public static int sceneCountInBuildSettings => builders.Count;

        public static void Register(int sceneBuildIndex, Action build)
        {
            builders[sceneBuildIndex] = build;
        }

        public static void LoadSceneAsync(int sceneBuildIndex)
        {
            pending = sceneBuildIndex;
        }

        internal static void LoadPending()
        {
            if (pending is int index)
            {
                pending = null;
                Engine.Unload();
                builders[index]();
            }
        }
    }
}
