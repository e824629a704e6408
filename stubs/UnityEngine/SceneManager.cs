// Stand-in for the Unity engine (scene loading): not the project's code.
namespace UnityEngine.SceneManagement;

public static class SceneManager
{
    // Runs at the end of the frame, through the scenes the host registered.
    public static void LoadScene(int sceneBuildIndex) => Host.pendingScene = sceneBuildIndex;
}
