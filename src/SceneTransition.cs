/*
 * TransitionToScene logs the scene name and loads it at once through SceneManager, with no
 * animation in between; Load only writes a log line.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Moves between scenes; made on first use and kept across scene loads.
/// </summary>
public class SceneTransition : MonoBehaviour
{
    public void Load()
    {
        GameUtils.Log("SceneTransition Load");
    }

    public void TransitionToScene(string _scene)
    {
        GameUtils.Log("TransitionToScene: " + _scene);
        SceneManager.LoadScene(_scene);
    }

    private static SceneTransition instance;

    public static SceneTransition Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("SceneTransition").AddComponent<SceneTransition>();
                // As a DontDestroyOnLoad root, it prints after the scene's roots in the player.
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }
}
