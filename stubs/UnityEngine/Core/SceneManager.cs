// Stand-in for Unity's UnityEngine.SceneManagement namespace, which the game names; scenes load through Application and EngineLoop.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}
