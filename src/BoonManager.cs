using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

/// <summary>
/// Holds the boons of the current run, saves their IDs to PlayerPrefs and reapplies their effects
/// to the PlayerData of every scene that loads.
/// </summary>
public class BoonManager
{
    private readonly List<Boon> _allBoons;
    private const string SaveKey = "BoonData";

    public List<Boon> currentBoons = new List<Boon>();

    [Inject]
    public BoonManager(List<Boon> allBoons)
    {
        _allBoons = allBoons;
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    /// <summary>
    /// sceneLoaded fires after Awake and before Start, so the effects are in place before
    /// PlayerData and the health bar read them.
    /// </summary>
    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        PlayerData playerData = Object.FindFirstObjectByType<PlayerData>();
        if (playerData == null)
        {
            return;
        }

        foreach (Boon boon in currentBoons)
        {
            boon.boonEffect.ApplyEffect(playerData);
        }
    }

    public void AddBoon(Boon boon)
    {
        PlayerData playerData = Object.FindFirstObjectByType<PlayerData>();

        // A boon is exclusive with another if either of them lists the other.
        List<Boon> excluded = currentBoons
            .Where(held => boon.mutuallyExclusiveWith.Contains(held) || held.mutuallyExclusiveWith.Contains(boon))
            .ToList();
        foreach (Boon held in excluded)
        {
            held.boonEffect.RemoveEffect(playerData);
            currentBoons.Remove(held);
        }

        currentBoons.Add(boon);
        boon.boonEffect.ApplyEffect(playerData);
        boon.boonEffect.ApplyInitialEffect(playerData);

        SaveBoonData();
    }

    public void StartNewRun()
    {
        currentBoons.Clear();
    }

    private void SaveBoonData()
    {
        PlayerPrefs.SetString(SaveKey, string.Join(",", currentBoons.Select(b => b.boonID)));
        PlayerPrefs.Save();
    }

    /// <summary>
    /// IDs with no matching boon in allBoons are skipped.
    /// </summary>
    public void LoadBoonData()
    {
        currentBoons.Clear();
        string data = PlayerPrefs.GetString(SaveKey, "");
        foreach (string id in data.Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries))
        {
            Boon boon = _allBoons.Find(b => b.boonID == id);
            if (boon != null)
            {
                currentBoons.Add(boon);
            }
        }
    }
}
