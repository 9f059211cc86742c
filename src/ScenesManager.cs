using UnityEngine;
using UnityEngine.SceneManagement;

public class ScenesManager : MonoBehaviour
{
    public static ScenesManager instance;

    void Awake()
    {
        instance = this;
    }

    public void SceneTransition(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }

    /// <summary>
    /// Every game goes to the transition scene when it ends, and so does a new run.
    /// </summary>
    public void StartGame()
    {
        SceneTransition("TransitionScene");
    }
}
