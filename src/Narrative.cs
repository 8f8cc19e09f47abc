using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class Narrative : ScriptableObject
{
    /// <summary>
    /// SerializeReference lets one list hold every kind of element.
    /// </summary>
    [SerializeReference] public List<NarrativeElementBase> elements = new List<NarrativeElementBase>();
    public Sprite InitialBackground;
    public AudioClip InitialMusic;
}
