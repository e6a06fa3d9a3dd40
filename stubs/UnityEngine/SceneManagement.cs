// Stand-in for Unity: UnityEngine.SceneManagement (scenes are built by the host's registered builders, see FrameRunner).

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Additive }

    public static class SceneManager
    {
        // Takes effect at the start of the next frame
        public static void LoadScene(string sceneName) => Engine.QueueLoad(sceneName, false);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Engine.QueueLoad(sceneName, mode == LoadSceneMode.Additive);
        // The scene's objects are destroyed at the end of the frame
        public static AsyncOperation UnloadSceneAsync(string sceneName) => Engine.QueueUnload(sceneName);
    }
}
