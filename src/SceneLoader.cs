/*
 * Loads a scene by name and ignores null or empty names.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
    public void LoadScene(string targetSceneName)
    {
        if (string.IsNullOrEmpty(targetSceneName))
        {
            return;
        }

        SceneManager.LoadScene(targetSceneName);
    }
}
