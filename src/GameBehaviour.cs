using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Holds every girl and reads the girl-related progress (unlocked slots, chosen looks) from PlayerPrefs.
/// </summary>
public class GameBehaviour : MonoBehaviour
{
    [SerializeField] private List<Girl> girls;

    public int GirlSlotsUnlockedFor(int placeIndex)
    {
        return PlayerPrefs.GetInt("GirlSlotsUnlocked_" + placeIndex, 0);
    }

    public List<Girl> GetGirlsOfTypes(string[] types)
    {
        return girls.Where(g => types.Contains(g.type)).ToList();
    }

    // The saved look index picks from the girl's looks; it defaults to the first.
    public Sprite GetGirlsLook(Girl girl)
    {
        return girl.looks[PlayerPrefs.GetInt(girl.name + "_look", 0)];
    }
}
