using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Patrols its waypoints in a loop until the player comes within sightRange, then chases and
/// attacks. Melee enemies hit at the end of attackTime; ranged ones shoot from the clip's event.
/// </summary>
public class EnemyAI : MonoBehaviour
{
    [SerializeField]
    private AttackDefinition attack;
    [SerializeField]
    private float speed = 3f;
    [SerializeField]
    private float sightRange = 10f;
    [SerializeField]
    private int health = 30;
    [SerializeField]
    private int damage = 10;
    [SerializeField]
    private float knockbackForce = 300f;

    private Animator animator;
    private PlayerController player;
    private List<GameObject> waypoints = new List<GameObject>();
    private int currentWaypoint = 0;
    private bool isAttacking = false;
    private bool isDead = false;

    public bool IsDead
    {
        get { return isDead; }
    }

    private void Awake()
    {
        animator = GetComponentInChildren<Animator>();
    }

    private void Start()
    {
        player = FindFirstObjectByType<PlayerController>();
    }

    public void SetWaypoints(List<GameObject> newWaypoints)
    {
        waypoints = newWaypoints;
        currentWaypoint = 0;
    }

    private void Update()
    {
        if (isDead) return;

        if (!PlayerInSight())
        {
            Patrol();
            return;
        }

        // The player's position is taken at the enemy's height, so the enemy only turns and moves
        // on the ground plane.
        Vector3 target = PlayerPositionFlat();
        if (transform.position != target)
        {
            transform.LookAt(target);
        }

        if (isAttacking) return;

        if (Vector3.Distance(transform.position, target) <= attack.meleeDist)
        {
            StartCoroutine(Attack());
        }
        else
        {
            transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
        }
    }

    private bool PlayerInSight()
    {
        return player != null && player.gameObject.activeInHierarchy
            && Vector3.Distance(transform.position, PlayerPositionFlat()) <= sightRange;
    }

    private Vector3 PlayerPositionFlat()
    {
        Vector3 position = player.transform.position;
        position.y = transform.position.y;
        return position;
    }

    private void Patrol()
    {
        if (waypoints.Count == 0) return;

        Vector3 target = waypoints[currentWaypoint].transform.position;
        target.y = transform.position.y;

        if (transform.position == target)
        {
            currentWaypoint = (currentWaypoint + 1) % waypoints.Count;
            return;
        }

        transform.LookAt(target);
        transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
    }

    /// <summary>
    /// Only melee enemies deal damage here, and only if the player is still in reach when
    /// attackTime ends.
    /// </summary>
    private IEnumerator Attack()
    {
        isAttacking = true;
        animator.SetBool(attack.attackAnimationName, true);

        yield return new WaitForSeconds(attack.attackTime);

        if (!isDead && attack.projectilePrefab == null && PlayerInSight()
            && Vector3.Distance(transform.position, PlayerPositionFlat()) <= attack.meleeDist)
        {
            Vector3 direction = player.transform.position - transform.position;
            player.ApplyDamage(direction, knockbackForce, damage);
        }

        animator.SetBool(attack.attackAnimationName, false);
        isAttacking = false;
    }

    /// <summary>
    /// Called from the attack clip's event. Aims where the player will be shootTimeOffset seconds
    /// from now at its current velocity. A dead enemy's Die state has replaced the clip.
    /// </summary>
    public void ShootAProjectile()
    {
        if (isDead) return;

        Vector3 velocity = player.GetComponent<CharacterController>().velocity;
        Vector3 predictedPosition = player.transform.position + velocity * attack.shootTimeOffset;
        Quaternion rotation = Quaternion.LookRotation(predictedPosition - transform.position);
        Instantiate(attack.projectilePrefab, transform.position, rotation);
    }

    public void TakeDamage(int amount)
    {
        health -= amount;
        if (health <= 0 && !isDead)
        {
            isDead = true;
            animator.SetTrigger("Die");
        }
    }

    /// <summary>
    /// Called through AnimationEventRelay when the death clip ends.
    /// </summary>
    public void OnDeathAnimationFinished()
    {
        if (TryGetComponent(out ItemDropper itemDropper))
        {
            itemDropper.Drop();
        }
        Destroy(gameObject);
    }
}
