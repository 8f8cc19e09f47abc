using UnityEngine;

[CreateAssetMenu]
public class Character : ScriptableObject
{
    public string characterName;
    public Sprite portrait;
}
