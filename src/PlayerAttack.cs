using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Hits every living enemy within attackRange on the Attack input, and every one within aoeRadius
/// when a dash starts while an AoE boon is held. Crits double the damage; Vamp heals per hit.
/// </summary>
public class PlayerAttack : MonoBehaviour
{
    [SerializeField]
    private int damage = 10;
    [SerializeField]
    private float attackRange = 2f;
    [SerializeField]
    private float aoeRadius = 3f;
    [SerializeField]
    private Healthbar healthbar;

    private PlayerController controller;
    private PlayerData playerData;
    private Animator animator;
    private PlayerInputActions playerInputActions;
    private bool wasDashing = false;
    private Coroutine endAttackRoutine;

    private void Awake()
    {
        controller = GetComponent<PlayerController>();
        playerData = GetComponent<PlayerData>();
        animator = GetComponentInChildren<Animator>();

        playerInputActions = new PlayerInputActions();
        playerInputActions.Player.Attack.performed += OnAttack;
    }

    private void OnEnable()
    {
        playerInputActions.Player.Attack.Enable();
    }

    private void OnDisable()
    {
        playerInputActions.Player.Attack.Disable();
    }

    private void OnDestroy()
    {
        playerInputActions.Player.Attack.performed -= OnAttack;
        playerInputActions.Dispose();
    }

    private void Update()
    {
        // Polled, since PlayerController starts the dash itself. Only the first dashing frame
        // counts.
        bool isDashing = controller.IsDashing();
        if (isDashing && !wasDashing && playerData.AoEPrefab != null)
        {
            Instantiate(playerData.AoEPrefab, transform.position, Quaternion.identity);
            foreach (EnemyAI enemy in FindObjectsByType<EnemyAI>(FindObjectsSortMode.None))
            {
                if (!enemy.IsDead && Vector3.Distance(transform.position, enemy.transform.position) <= aoeRadius)
                {
                    enemy.TakeDamage(damage);
                }
            }
        }
        wasDashing = isDashing;
    }

    private void OnAttack(InputAction.CallbackContext context)
    {
        if (!controller.CanMove || controller.IsDashing()) return;

        controller.StartAttack();
        animator.SetTrigger("Attack");
        if (endAttackRoutine != null)
        {
            StopCoroutine(endAttackRoutine);
        }
        endAttackRoutine = StartCoroutine(EndAttack());

        if (playerData.AttackPrefab != null)
        {
            Instantiate(playerData.AttackPrefab, transform.position, controller.CharacterRotation.rotation);
        }

        foreach (EnemyAI enemy in FindObjectsByType<EnemyAI>(FindObjectsSortMode.None))
        {
            if (enemy.IsDead || Vector3.Distance(transform.position, enemy.transform.position) > attackRange) continue;

            // Each enemy rolls its own crit.
            int hitDamage = Random.value < playerData.AdditionalCritChance ? damage * 2 : damage;
            enemy.TakeDamage(hitDamage);

            // With Vamp 3 at 98/100, health becomes 100.
            playerData.Health = Mathf.Min(playerData.Health + playerData.Vamp, playerData.MaxHealth);
            healthbar.ChangeHealth(playerData.Health);
        }
    }

    /// <summary>
    /// StartAttack takes control away and nothing in PlayerController gives it back, so it is
    /// returned here once attackDuration has passed. A hit in the meantime returns it on its own.
    /// </summary>
    private IEnumerator EndAttack()
    {
        yield return new WaitForSeconds(controller.attackDuration);
        if (!controller.isPlayerHit)
        {
            controller.canPlayerMove = true;
        }
    }
}
