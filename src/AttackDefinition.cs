// Attack.cs
using UnityEngine;

/// <summary>
/// Adds an asset menu entry so attack settings can be created as separate ScriptableObject assets
/// in the editor.
/// </summary>
[CreateAssetMenu(fileName = "New Attack", menuName = "Enemy AI/Attack Definition")]
public class AttackDefinition : ScriptableObject
{
    public GameObject projectilePrefab;
    public float meleeDist = 1.5f;
    public float shootTimeOffset = 0.3f; 
     public string attackAnimationName = "isMeleeAttacking";
    public float attackTime = 1f;
}
