/*
 * Sets up the new-game button from a PlayerPrefs flag and starts fresh runs. When the requiredTag
 * flag is 0 or missing, the continue button is disabled and clicks fire OnNew; otherwise clicks
 * fire OnNotNew. StartNewGame wipes every PlayerPrefs key listed in the PlayerPrefsKeys resource,
 * resets boons and the scene controller, and loads the Intro scene.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;

public class NewGameButton : MonoBehaviour
{
    [SerializeField] private GameObject continueButton;
    private string requiredTag = "shark_meet_seen";
    [SerializeField] private UnityEvent OnNew;
    [SerializeField] private UnityEvent OnNotNew;

    [Inject] private BoonManager BM;
    [Inject] private RoguelikeSceneController SC;

    private void Start()
    {
        if (PlayerPrefs.GetInt(requiredTag, 0) == 0)
        {
            continueButton.GetComponent<Button>().interactable = false; 
            // Added in Start, so this listener runs alongside any onClick handlers set in the
            // Inspector.
            GetComponent<Button>().onClick.AddListener(OnNew.Invoke);
        }
        else
        {
            GetComponent<Button>().onClick.AddListener(OnNotNew.Invoke);
        }
    }

    public void StartNewGame()
    {
        ClearSaves();
        BM.StartNewRun();
        SC.Reset();
        SceneManager.LoadScene("Intro");

    }

    private void ClearSaves()
    {
        // Needs the PlayerPrefsKeys text asset, the same newline-separated key list
        // PlayerPrefsEncryption uses, so a key left out of it survives a new game.
        TextAsset keys = Resources.Load<TextAsset>("PlayerPrefsKeys");
        var inputKeys = keys.text.Split(new[] { '\r', '\n' },
            System.StringSplitOptions.RemoveEmptyEntries).Select(key => key.Trim()).ToList();
        
        var result = 0;
        foreach (string key in inputKeys)
        {
            if (PlayerPrefs.HasKey(key))
            {
                PlayerPrefs.DeleteKey(key);
                result++;
            }
        }
        
        // result counts only keys that existed: 3 listed keys with 2 present logs 2.
        PlayerPrefs.Save();
        Debug.Log($"Deleted {result} PlayerPrefs entries.");
    }
}
