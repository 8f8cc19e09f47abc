/*
 * Tracks a single extra life that exists only once LivesUnlockedKey holds 1 in PlayerPrefs, and
 * mirrors it in two icons. Start reads both flags and finds the PlayerData, so UseLife and
 * CheckGameOver depend on Start having run. UseLife spends the life by fully healing the player
 * and refreshing the health bar.
 */
using UnityEngine;

public class LivesManager : MonoBehaviour
{
    [SerializeField] private GameObject lifeIcon;
    [SerializeField] private GameObject lifeSocketIcon;
    [SerializeField] private Healthbar healthbar;
    
    private PlayerData playerData;
    
    private const string LivesUnlockedKey = "fucked_shrimp";
    /// <summary>
    /// Menu.ResetSave writes 1 under this same key, which restores the life for the next run.
    /// </summary>
    private const string HasLifeKey = "livesCount";
    
    bool _livesUnlocked;
    bool _hasLife;
    
    private void Start()
    {
        _livesUnlocked = PlayerPrefs.GetInt(LivesUnlockedKey, 0) == 1;
        // A missing HasLifeKey counts as having the life; when lives are locked the flag is forced
        // false whatever is stored.
        _hasLife = _livesUnlocked ? PlayerPrefs.GetInt(HasLifeKey, 1) == 1 : false;
        
        playerData = FindFirstObjectByType<PlayerData>();
        
        UpdateUI();
    }
    
    public void UseLife()
    {
        if (!_livesUnlocked || !_hasLife) return;

        _hasLife = false;
        // Saved at once so the spent life stays spent even if the game closes before the next
        // save.
        PlayerPrefs.SetInt(HasLifeKey, 0);
        PlayerPrefs.Save();
        
        playerData.FullRecovery();
        healthbar.SetUp(playerData.MaxHealth, playerData.Health);

        UpdateUI();
    }
    
    /// <summary>
    /// True when lives are locked or the one life is already spent.
    /// </summary>
    public bool CheckGameOver()
    {
        if (!_livesUnlocked) return true;
        return !_hasLife;
    }

    private void UpdateUI()
    {
        // The socket shows whenever lives are unlocked; the life icon inside it shows only while
        // the life is unspent.
        if (_livesUnlocked)
        {
            lifeSocketIcon.SetActive(true);
            lifeIcon.SetActive(_hasLife);
        }
        else
        {
            lifeSocketIcon.SetActive(false);
            lifeIcon.SetActive(false);
        }
    }
}
