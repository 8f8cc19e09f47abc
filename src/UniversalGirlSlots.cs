/*
 * Fills a fixed row of GirlSlot views for one named place. GirlPlace holds the place's girl types,
 * per-slot unlock prices and background. OpenGirlPlace asks the game how many slots are unlocked
 * there and which girls match.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class GirlPlace
{
    public string Name;
    public string[] GirlTypes;
    public float[] unlockPrices;
    public Sprite Background;
}

public class UniversalGirlSlots : MonoBehaviour
{
    [SerializeField]
    private List<GirlPlace> girlPlaces;

    [SerializeField]
    private GameBehaviour game;

    [SerializeField]
    private Image background;

    [SerializeField]
    private GirlSlot[] slots;

    public void OpenGirlPlace(string _placeName)
    {
        GirlPlace gP = girlPlaces.Find(i => i.Name == _placeName);
        if (gP == null)
        {
            Debug.LogWarning("Girl place " + _placeName + " not found");
            return;
        }

        background.sprite = gP.Background;
        // The place's position in girlPlaces, not its name, is the key passed to
        // GirlSlotsUnlockedFor.
        int gPIndex = girlPlaces.IndexOf(gP);
        var slotsUnlocked = game.GirlSlotsUnlockedFor(gPIndex);

        List<Girl> girls = game.GetGirlsOfTypes(gP.GirlTypes);
        // Slots fill in order: matching girls, empty slots up to the unlocked count, one
        // unlockable slot, then locked ones. For example, 2 girls, 3 unlocked and 6 slots give
        // girls in 0-1, empty 2, unlockable 3 priced at unlockPrices[3], and locked 4-5.
        int slotIndex = 0;
        for (; slotIndex < girls.Count; slotIndex++)
        {
            slots[slotIndex].SetGirl(girls[slotIndex], game.GetGirlsLook(girls[slotIndex]));
        }

        // With more girls than unlocked slots this loop does nothing, and the unlockable slot
        // follows the last girl.
        for (; slotIndex < slotsUnlocked; slotIndex++)
        {
            slots[slotIndex].SetEmpty();
        }

        if (slotIndex < slots.Length)
        {
            Debug.Log("setting number " + slotIndex + "as unlockable");
            slots[slotIndex].SetUnlockable(gP.unlockPrices[slotIndex]);
            slotIndex++;
            Debug.Log("the next one is " + slotIndex);
        }

        for (; slotIndex < slots.Length; slotIndex++)
        {
            slots[slotIndex].SetLocked();
        }
    }
}
