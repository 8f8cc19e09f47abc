using UnityEngine;

[CreateAssetMenu]
public class Element : ScriptableObject
{
    public Color elementColor;
}
