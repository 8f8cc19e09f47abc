/*
 * Boon asset holding display text, icon, element, exclusion list and an effect module. OnEnable
 * fills defaults so the exclusion array is not null and the ID falls back to the asset name.
 */
using UnityEngine;
using Zenject;

[CreateAssetMenu(fileName = "New Boon", menuName = "Roguelike/Boon")]
public class Boon : ScriptableObject
{
    public string boonName;
    public string description;
    public Sprite icon;
    public Boon[] mutuallyExclusiveWith;
    public Element element;
    public string boonID;
    [SerializeReference] public IBoonEffect boonEffect; // Reference to effect module

    private void OnEnable()
    {
        if (mutuallyExclusiveWith == null)
        {
            mutuallyExclusiveWith = new Boon[0];
        }
        if (string.IsNullOrEmpty(boonID))
        {
            boonID = this.name;
        }
    }
}
