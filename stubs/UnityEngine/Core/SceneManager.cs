// Stand-in for Unity's SceneManager and Scene: scenes are build indices loaded through EngineLoop.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
        public string name => buildIndex.ToString();
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { buildIndex = EngineLoop.loadedLevel };
        public static void LoadScene(int sceneBuildIndex) => EngineLoop.RequestLoad(sceneBuildIndex);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => EngineLoop.RequestLoad(sceneBuildIndex);
    }
}
