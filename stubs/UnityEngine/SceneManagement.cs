// Stands in for the Unity engine: UnityEngine.SceneManagement (build list, LoadScene, LoadSceneAsync, active scene).
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    internal class SceneData
    {
        public string name;
        public int buildIndex;
        public bool loaded;
    }

    public struct Scene
    {
        internal readonly SceneData data;
        internal Scene(SceneData data) { this.data = data; }
        public string name { get { return data != null ? data.name : null; } }
        public int buildIndex { get { return data != null ? data.buildIndex : -1; } }
        public bool isLoaded { get { return data != null && data.loaded; } }
        public bool IsValid() { return data != null; }
        public GameObject[] GetRootGameObjects() { return new List<GameObject>(Engine.Roots(data)).ToArray(); }
        public static bool operator ==(Scene a, Scene b) { return a.data == b.data; }
        public static bool operator !=(Scene a, Scene b) { return a.data != b.data; }
        public override bool Equals(object o) { return o is Scene && ((Scene)o).data == data; }
        public override int GetHashCode() { return data != null ? data.GetHashCode() : 0; }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static int sceneCount { get { return Engine.scenes.Count; } }
        public static int sceneCountInBuildSettings { get { return Engine.buildList.Count; } }
        public static Scene GetActiveScene() { return new Scene(Engine.active); }
        public static Scene GetSceneAt(int index) { return new Scene(Engine.scenes[index]); }
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Engine.RequestLoad(Engine.SceneIndex(sceneName), sceneName, mode == LoadSceneMode.Additive, false); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { Engine.RequestLoad(sceneBuildIndex, null, mode == LoadSceneMode.Additive, false); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Engine.RequestLoad(Engine.SceneIndex(sceneName), sceneName, mode == LoadSceneMode.Additive, true); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Engine.RequestLoad(sceneBuildIndex, null, false, true); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { return Engine.RequestLoad(sceneBuildIndex, null, mode == LoadSceneMode.Additive, true); }
    }
}
