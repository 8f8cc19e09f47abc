/*
 * Runs ifWasntLikeThat on Start only when the PlayerPrefs int under Tag is 0 or absent, then sets
 * it to 1, so later Starts skip it until the value is set back to 0.
 */
using UnityEngine;
using UnityEngine.Events;

public class TagCompleter : MonoBehaviour
{
    [SerializeField]
    private string Tag;

    [SerializeField]
    private UnityEvent ifWasntLikeThat;

    void Start()
    {
        if (PlayerPrefs.GetInt(Tag, 0) == 0)
        {
            ifWasntLikeThat.Invoke();
        }
        Debug.Log("Setting " + Tag + " to 1");
        PlayerPrefs.SetInt(Tag, 1);
    }
}
