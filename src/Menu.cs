/*
 * Runs the in-game menus: it fades the screen in on start, fades to black before scene changes,
 * toggles pause with Escape, and resets or starts runs. Scene work goes to the injected
 * RoguelikeSceneController and boon state to BoonManager, while run data is wiped by deleting
 * PlayerPrefs keys. Start also saves through the scene controller each time this object starts.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;

public class Menu : MonoBehaviour
{
    [SerializeField] private float fadeDuration = 0.5f;
    
    [Inject] private BoonManager BM;
    [Inject] private RoguelikeSceneController _sceneController;
    
    [SerializeField] GameObject deathScreen;
    [SerializeField] GameObject pauseScreen;
    [SerializeField] private Image fade;

    private bool pause;

    void Start()
    {
        StartCoroutine(FadeOut());
        Save();
    }

    /// <summary>
    /// Raises the overlay alpha from 0 toward 1 over fadeDuration and then calls onFaded; unscaled
    /// time keeps it running while timeScale is 0, as when paused.
    /// </summary>
    IEnumerator FadeToBlack(System.Action onFaded)
    {
        fade.enabled = true;

        for (var t = 0.0f; t < fadeDuration; t += Time.unscaledDeltaTime)
        {
            // With fadeDuration 0.5, t = 0.25 gives alpha 0.5.
            var normalizedTime = t / fadeDuration;
            fade.color = new Color(fade.color.r, fade.color.g, fade.color.b, normalizedTime);
            yield return null;
        }
        
        // The loop exits before t reaches fadeDuration, so alpha is pinned to 1 before the
        // callback runs.
        fade.color = new Color(fade.color.r, fade.color.g, fade.color.b, 1);
        onFaded();
    }
    
    IEnumerator FadeOut()
    {
        fade.enabled = true;
        
        // Runs the alpha from 1 down toward 0, then hides the image so it stops covering the
        // screen.
        for (var t = fadeDuration; t > 0.0f; t -= Time.unscaledDeltaTime)
        {
            var normalizedTime = t / fadeDuration;
            fade.color = new Color(fade.color.r, fade.color.g, fade.color.b, normalizedTime);
            yield return null;
        }
        
        fade.enabled = false;
    }
    
    public void Quit()
    {
        Application.Quit();
    }
    
    /// <summary>
    /// Resets boons and saved data, then loads the game at once without a fade.
    /// </summary>
    public void Restart()
    {
        BM.StartNewRun();
        
        this.ResetSave();
        
        _sceneController.LoadGame();
    }

    /// <summary>
    /// Does the same reset as Restart but loads no scene.
    /// </summary>
    public void EndRun()
    {
        BM.StartNewRun();
        
        this.ResetSave();
    }

    public void ToMainMenu()
    {
        _sceneController.ResetForMainMenu();
        // The controller is reset for the menu before scene build index 0 loads.
        SceneManager.LoadScene(0);
    }
    
    public void ForceScene(string SceneName)
    {
        SceneManager.LoadScene(SceneName);
    }
    
    public void DeathScreen()
    {
        deathScreen.SetActive(true);
    }
    
    public void ResetSave()
    {
        PlayerPrefs.DeleteKey("Health");
        PlayerPrefs.DeleteKey("GameSaveData");
        PlayerPrefs.DeleteKey("BoonData");
        
        // With Health deleted, PlayerData starts at MaxHealth next time; livesCount 1 is
        // LivesManager's HasLifeKey, so the extra life comes back.
        PlayerPrefs.SetInt("livesCount", 1);
    }

    public void Save()
    {
        _sceneController.SaveGame();
    }

    public void StartRun()
    {
        // Boon data is loaded before the fade starts, so it is ready when the game scene loads.
        BM.LoadBoonData();
        
        StartCoroutine(FadeToBlack(_sceneController.LoadGame));
    }

    public void NextLevel()
    {
        StartCoroutine(FadeToBlack(_sceneController.GoToNextScene));
    }
    
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (pause)
            {
                Unpause();
            }
            else
            {
                Pause();
            }
        }
    }

    public void Pause()
    {
        pause = true;
        pauseScreen.SetActive(pause);
        
        // Pausing freezes scaled time; only unscaled-time code such as the fades keeps moving.
        Time.timeScale = 0.0f;
    }
    
    public void Unpause()
    {
        pause = false;
        pauseScreen.SetActive(pause);
        
        Time.timeScale = 1.0f;
    }
}
