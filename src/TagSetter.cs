/*
 * Writes an int under the PlayerPrefs key Tag, the kind of flag TagCompleter reads.
 */
using UnityEngine;

public class TagSetter : MonoBehaviour
{
    [SerializeField]
    private string Tag;

    public void SetVal(int value)
    {
        PlayerPrefs.SetInt(Tag, value);
    }
}
