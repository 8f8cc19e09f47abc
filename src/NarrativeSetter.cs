/*
 * Picks which Narrative to play from flags stored in PlayerPrefs and starts it on the
 * NarrativeManager. The highest-priority tag whose flag is 1 is chosen. On its first play it gives
 * its first-time narrative, and after that a random narrative from its pool. Before starting, it
 * hands its own end event to the manager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Zenject;

[System.Serializable]
public class TagData
{
    public string tag;  // Should match the PlayerPrefs key
    public Narrative firstTimeNarrative;  // First-time seen narrative
    public Narrative[] poolNarratives;    // Random pool for subsequent plays
}

public class NarrativeSetter : MonoBehaviour
{
    [SerializeField] 
    private NarrativeManager NM;

    [SerializeField]
    private List<TagData> tags = new List<TagData>();
    
    [SerializeField]
    private bool PlayOnAwake;

    [SerializeField] 
    private UnityEvent OnNarrativeEneded;

    private void Start()
    {
        if(PlayOnAwake)
            Play();
    }

    public List<TagData> GetTags()
    {
        return this.tags;
    }

    public void Play()
    {
        Debug.Log("got a start call");
        var activeTag = GetHighestPriorityActiveTag();
        var narrativeToPlay = GetNarrativeForTag(activeTag);

        Debug.Log("calling start narration");
        // This replaces the manager's event object, so the listeners set up on this component are
        // the ones raised when the narrative ends.
        NM.OnNarrativeEneded = OnNarrativeEneded;
        NM.StartNarration(narrativeToPlay);
    }

    private TagData GetHighestPriorityActiveTag()
    {
        // Check tags in reverse order (assuming highest priority is last in list)
        for (int i = tags.Count - 1; i >= 1; i--)
        {
            // The scan stops before index 0. For three tags with flags 1 set on tags 1 and 2, tag
            // 2 is returned. If no flag is set, tag 0 is returned whatever its own flag is, so the
            // list needs at least one entry.
            if (PlayerPrefs.GetInt(tags[i].tag, 0) == 1)
                return tags[i];
        }
        
        // Fall back to default (first tag)
        return tags[0];
    }

    private Narrative GetNarrativeForTag(TagData tagData)
    {
        string seenKey = tagData.tag + "_seen";
        
        // First time logic
        if (PlayerPrefs.GetInt(seenKey, 0) != 1)
        {
            // The seen flag is written before the narrative plays, so every later call for this
            // tag draws from the pool.
            PlayerPrefs.SetInt(seenKey, 1);
            return tagData.firstTimeNarrative;
        }
        
        // Repeat logic
        return GetRandomPoolNarrative(tagData.poolNarratives);
    }

    private Narrative GetRandomPoolNarrative(Narrative[] pool)
    {
        if (pool == null || pool.Length == 0)
        {
            Debug.LogError("Empty narrative pool!");
            // A null narrative makes StartNarration end at once and raise the end event.
            return null;
        }

        // Fisher-Yates shuffle for proper randomness
        for (int i = pool.Length - 1; i > 0; i--)
        {
            // The shuffle reorders the serialized array in place, so its order changes on each
            // call.
            int randomIndex = Random.Range(0, i + 1);
            (pool[i], pool[randomIndex]) = (pool[randomIndex], pool[i]);
        }
        
        return pool[0]; // Now always random
    }
}
