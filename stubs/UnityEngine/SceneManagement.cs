// Stand-in for UnityEngine.SceneManagement (Unity engine): SceneManager. There are no scene files: loading a scene
// destroys what is not kept across loads (at the end of the frame) and asks the host to build the scene again.
using System;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        private static string s_Active = "";

        // Stand-in: the host's builder of a scene's objects, called with the scene's name (an index as its string).
        public static Action<string> SceneBuilder;

        // Stand-in: raised after a scene has been built (the GameFramework stand-in fires LoadSceneSuccess from it).
        public static event Action<string> SceneBuilt;

        public static void LoadScene(string sceneName)
        {
            PlayerLoop.RequestSceneLoad(sceneName);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            PlayerLoop.RequestSceneLoad(sceneBuildIndex.ToString());
        }

        public static Scene GetActiveScene()
        {
            Scene s = new Scene();
            int index;
            s.buildIndex = int.TryParse(s_Active, out index) ? index : -1;
            return s;
        }

        // Stand-in: builds a scene right away (the host's first scene, before the first frame).
        // Exceptions from the builder propagate to the caller.
        public static void BuildNow(string sceneName)
        {
            s_Active = sceneName;
            Action<string> builder = SceneBuilder;
            if (builder != null)
            {
                builder(sceneName);
            }
            Action<string> built = SceneBuilt;
            if (built != null)
            {
                built(sceneName);
            }
        }

        // A load requested during a frame, at its end: exceptions are logged and the loop goes on.
        internal static void BuildScene(string sceneName)
        {
            try
            {
                BuildNow(sceneName);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
