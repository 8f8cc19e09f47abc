using UnityEngine;

/// <summary>
/// Receives animation events on the animator's object and forwards them to EnemyAI. The method
/// names must match the event names in the clips.
/// </summary>
public class AnimationEventRelay : MonoBehaviour
{
    // Reference to the enemy AI script. Assign in Inspector
    public EnemyAI enemyAI;


    // This public method matches the animation event function name
    public void OnDeathAnimationFinishedRelay() //for enemies
    {
        // Call the enemyAI script's function, if assigned
        if (enemyAI != null)
        {
            enemyAI.OnDeathAnimationFinished();
        }
    }

    public void ShootProjectile()
    {
        enemyAI.ShootAProjectile();
    }
}
