using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts afresh (PlayerPrefs cleared, time scale 1, no input) in its scene as the
/// example builds it.
/// </summary>
public abstract class SceneTest
{
    protected static void Load(int buildIndex)
    {
        PlayerPrefs.DeleteAll();
        Time.timeScale = 1f;
        Input.SetAxis("Horizontal", 0f);
        Application.quitRequested = false;
        Scenes.Register();
        SceneManager.LoadScene(buildIndex);
    }

    protected static int ActiveScene()
    {
        return SceneManager.GetActiveScene().buildIndex;
    }

    protected static GameObject Get(string name)
    {
        return GameObject.Find(name);
    }

    protected static T Get<T>(string name)
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    protected static bool Active(string name)
    {
        return GameObject.Find(name).activeSelf;
    }
}
