using UnityEngine;

[System.Serializable]
public class Girl
{
    public string name;
    public string type;
    public Sprite[] looks;
}
