// Stand-in for Unity's scene loading: there is one scene, the one the host hands to Host.Launch.
namespace UnityEngine.SceneManagement;

/// <summary>A loaded scene.</summary>
public struct Scene
{
    public int buildIndex;
}

/// <summary>Builds the scene anew; kept objects, Time and PlayerPrefs live on.</summary>
public static class SceneManager
{
    public static void LoadScene(int sceneBuildIndex) => Host.Load();

    public static Scene GetActiveScene() => new Scene();
}
