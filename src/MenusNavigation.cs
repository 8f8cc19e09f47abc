/*
 * Shows one menu from the serialized name-to-object map by activating the matching entry and
 * deactivating the others; an unknown name logs a warning and changes nothing.
 */
using AYellowpaper.SerializedCollections;
using UnityEngine;

public class MenusNavigation : MonoBehaviour
{
    [SerializeField] SerializedDictionary<string, GameObject> Menus;

    public void SwitchToMenu(string _menu)
    {
        if (!Menus.ContainsKey(_menu))
        {
            Debug.LogWarning("No menu called " + _menu);
            return;
        }

        foreach (var key in Menus.Keys)
        {
            Menus[key].SetActive(key == _menu);
        }
    }
}
