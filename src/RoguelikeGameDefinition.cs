/*
 * Asset that defines a run as an ordered list of realms, each naming its candidate scenes and how
 * many scenes to play.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Level Order", menuName = "Roguelike/LevelOrder")]
public class RoguelikeGameDefinition : ScriptableObject
{
    public List<RealmData> realms;
}

[System.Serializable]
public class RealmData
{
    public string realmName;
    public List<string> sceneNames;
    public int scenesToPlay;
}
