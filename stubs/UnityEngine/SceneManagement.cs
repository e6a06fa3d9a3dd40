// Stand-in for Unity: UnityEngine.SceneManagement (scenes are built by the host's registered builders, see FrameRunner).
using System;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal SceneData data;
        internal Scene(SceneData data) { this.data = data; }
        public string name => data?.name;
        public bool isLoaded => data != null && data.loaded;
        public int buildIndex => -1;
        public bool IsValid() => data != null;
        public int rootCount => GetRootGameObjects().Length;
        public GameObject[] GetRootGameObjects()
        {
            var d = data;
            return Engine.objects.Where(g => !g.destroyed && g.scene == d && g.parentGo == null).ToArray();
        }
        public static bool operator ==(Scene a, Scene b) => a.data == b.data;
        public static bool operator !=(Scene a, Scene b) => a.data != b.data;
        public override bool Equals(object o) => o is Scene s && s.data == data;
        public override int GetHashCode() => data?.GetHashCode() ?? 0;
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        // Takes effect at the start of the next frame
        public static void LoadScene(string sceneName) => Engine.QueueLoad(sceneName, false);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Engine.QueueLoad(sceneName, mode == LoadSceneMode.Additive);
        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.QueueLoad(sceneName, false);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => Engine.QueueLoad(sceneName, mode == LoadSceneMode.Additive);
        // The scene's objects are destroyed at the end of the frame
        public static AsyncOperation UnloadSceneAsync(string sceneName) => Engine.QueueUnload(sceneName);
        public static AsyncOperation UnloadSceneAsync(Scene scene) => Engine.QueueUnload(scene.name);

        public static Scene GetActiveScene() => new Scene(Engine.ActiveScene);
        public static Scene GetSceneByName(string name) => new Scene(Engine.scenes.LastOrDefault(s => s.name == name));
        public static int sceneCount => Engine.scenes.Count(s => s != Engine.ddol);
        public static Scene GetSceneAt(int index) => new Scene(Engine.scenes.Where(s => s != Engine.ddol).ElementAt(index));

        internal static void RaiseLoaded(SceneData s, bool additive)
        {
            try { sceneLoaded?.Invoke(new Scene(s), additive ? LoadSceneMode.Additive : LoadSceneMode.Single); }
            catch (Exception e) { Engine.WriteException(e); }
        }
    }
}
