// Stand-in for UnityEngine.SceneManagement's SceneManager: a scene load at the end of the frame, built by what the host registered.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName);
    }
}
