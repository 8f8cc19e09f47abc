using System.Collections;
using System.Collections.Generic;
using AYellowpaper.SerializedCollections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using Zenject;

/// <summary>
/// Drives the player through four movement modes: attack surge, dash, hit knockback and normal
/// walking. Update runs them in a fixed order, so a change to one mode can affect the others.
/// </summary>
public class PlayerController : MonoBehaviour
{
    public GameObject childPlayer;
    public Camera cam; // Reference to the main camera
    public Transform CharacterRotation; // Transform for handling model rotation
    public GameObject movIndicator; // Object to visually indicate movement direction

    // Reference to external scripts/components
    Menu menu;
    private CharacterController characterController;
    private Animator animator;
    private SoundManager soundManager;
    private PlayerData playerData;
    private BoonManager _boonManager;
    [SerializeField]
    private Healthbar healthbar;
    [SerializeField]
    private UnityEvent onDeath;
    [SerializeField]
    private GameObject LifeUsedVFX; // VFX to play when a life is used


    // Movement, jumping, and physics variables
    private Vector3 movementDirection = Vector3.zero;
    private Vector3 impactForce = Vector3.zero;
    private LivesManager livesManager;
    private Vector3 groundNormal;
    private float distanceToGround;
    private float fallTimer;
    private bool isGroundedPreviously;

    // Player state variables
    public bool isPlayerHit = false;

    // Attack
    [SerializeField]
    private float attackSurgeForce = 10f; // Force to move player forward during attack
    [HideInInspector]
    public float attackDuration = 0.3f; // Total attack duration from animation event
    [HideInInspector]
    public float attackMovementDuration = 0.15f; // Movement duration from animation event
    private float currentAttackTimer = 0f;
    private bool isAttacking = false;

    // Input handling
    private PlayerInputActions playerInputActions;
    private Vector2 moveInput;

    // Triggers for player capabilities and constrols

    private bool canPlayerJump = true;
    private bool canPlayerDash = true;
    public bool canPlayerMove = true;

    //dict to store flashing coroutine
    private Dictionary<Renderer, Material[]> originalMaterials = new Dictionary<Renderer, Material[]>();
    [Tooltip("The material to apply during the flash effect.  Should be in Resources folder.")]
    [SerializeField]
    private Material flashMaterial;
    private float flashDuration = 0.15f;

    
    [SerializeField]
    private float dashCooldown = 1f;
    private float dashCooldownTimer = 0f;
    private bool isDashing = false;
    private float currentDashTime = 0f;

    /// <summary>
    /// Zenject calls this during injection; _boonManager is assigned only here.
    /// </summary>
    [Inject]
    public void Construct(BoonManager boonManager)
    {
        _boonManager = boonManager;
    }

    private void Awake()
    {
        // Get references to required components on the player
        characterController = GetComponent<CharacterController>();
        soundManager = GetComponent<SoundManager>();
        animator = GetComponentInChildren<Animator>();
        playerData = GetComponent<PlayerData>();
        menu = FindFirstObjectByType<Menu>();
        // Store half the height of the character controller for grounding calculations
        distanceToGround = characterController.bounds.extents.y;


        livesManager = FindFirstObjectByType<LivesManager>();


        // Debug error checks for missing components
        if (characterController == null)
        {
            Debug.LogError("CharacterController not found on " + gameObject.name);
        }
        if (soundManager == null)
        {
            Debug.LogError("SoundManager not found on " + gameObject.name);
        }
        if (animator == null)
        {
            Debug.LogError("Animator not found as a child of " + gameObject.name);
        }
        if (playerData == null)
        {
            Debug.LogError("PlayerData not found on " + gameObject.name);
        }

        if (livesManager == null)
        {
            Debug.LogError("LivesManager not found");
        }

        // Initialize and enable input actions
        playerInputActions = new PlayerInputActions();
        playerInputActions.Player.Enable();

        // Bind input events to methods
        playerInputActions.Player.Move.performed += OnMove;
        // Move is bound to canceled as well as performed, so releasing the stick writes zero into
        // moveInput instead of leaving the last direction.
        playerInputActions.Player.Move.canceled += OnMove;
        playerInputActions.Player.Dash.performed += OnDash;
    }

    private void OnDestroy()
    {
        // Unbind input events to avoid memory leaks
        playerInputActions.Player.Move.performed -= OnMove;
        playerInputActions.Player.Move.canceled -= OnMove;
        playerInputActions.Player.Dash.performed -= OnDash;

        // Disable input actions when the script is destroyed
        playerInputActions.Player.Disable();
        playerInputActions.Dispose();
    }

    private void Start()
    {
        // Initialize health bar
        healthbar.SetUp(playerData.MaxHealth, playerData.Health);
    }

    /// <summary>
    /// Ground state is updated before any movement so landing and fall checks use this frame's
    /// result. Attack and dash move the player even while canPlayerMove is false.
    /// </summary>
    private void Update()
    {
        // Check and update grounding state
        HandleGroundState();

        // Handle attack movement if attacking
        if (isAttacking)
        {
            HandleAttackMovement();
        }

        if(isDashing)
        {
            HandleDashMovement();
        }

            // Handle movement when player is hit or cannot move
        if (!canPlayerMove)
        {
            // The input map is disabled every frame while immobile, so Dash cannot fire during a
            // hit or an attack. It is re-enabled on the first frame control returns.
            HandleMovementWhenImmobile();
            playerInputActions.Player.Disable(); // Disable input actions
            return;
        }
        playerInputActions.Player.Enable(); // Enable input actions

        // Handle movement input and animations
        HandleMovement();


        // Decrease the dash cooldown timer
        if (dashCooldownTimer > 0f)
        {
            // The cooldown counts down only on frames where the player can move, because the
            // immobile branch returns first.
            dashCooldownTimer -= Time.deltaTime;
        }

    }

        // Call this when attack starts
    public void StartAttack()
    {
        // The surge direction is fixed from the model's facing when the attack starts. Its
        // vertical part is zeroed so the surge never lifts the player.
        isAttacking = true;
        canPlayerMove = false; // Disable normal movement control
        currentAttackTimer = 0f;

        // Calculate initial movement direction
        movementDirection = CharacterRotation.forward * attackSurgeForce;
        movementDirection.y = 0; // Keep grounded movement

      
    }

    private void HandleAttackMovement()
    {
        currentAttackTimer += Time.deltaTime;

        // Apply decreasing movement speed
        float movementPercentage = currentAttackTimer / attackMovementDuration;
        // With attackMovementDuration 0.15, the speed is 0.75 at t = 0.075 and 0 at t = 0.15. Past
        // that point 1 - p² goes negative, for example -3 at t = 0.3, and the clamp holds it at 0.
        float currentSpeed = 1 - (movementPercentage * movementPercentage); // Quadratic easing

        currentSpeed = Mathf.Clamp01(currentSpeed);

        characterController.Move(movementDirection * currentSpeed * Time.deltaTime);

        if (!IsGrounded())
        {
            // Gravity here is a fixed displacement each frame, not an accumulated velocity.
            characterController.Move(Time.deltaTime * Physics.gravity);
        }

        // Stop movement after specified duration
        if (currentAttackTimer >= attackMovementDuration)
        {
            movementDirection = Vector3.zero;
        }

        // End attack after full duration
        if (currentAttackTimer >= attackDuration)
        {
            // The surge stops at attackMovementDuration and the attack flag clears at
            // attackDuration. These are two separate limits.
            isAttacking = false;
        }
    }


    public bool IsGrounded()
    {
        return characterController.isGrounded;
    }

    public bool CanMove
    {
        get { return canPlayerMove; }
    }

    /// <summary>
    /// Compares this frame's grounded flag with last frame's to catch the frames where the player
    /// lands or leaves the ground.
    /// </summary>
    private void HandleGroundState()
    {
        if (characterController.isGrounded)
        {
            // Reset jump state and handle landing logic
            if (!isGroundedPreviously)
            {
                canPlayerJump = true;
                animator.SetBool("Jump", false);

                // Play falling land animations if the fall was long
                if (fallTimer > playerData.FallSoundDelay)
                {
                    soundManager.PlaySound("Land");

                    if (!isPlayerHit)
                    {
                        // The FallingEnd animation is skipped while hit, so it does not override
                        // the hit reaction.
                        animator.CrossFade("FallingEnd", playerData.FallingEndAnimationTransition);
                    }
                }
                fallTimer = 0;
            }
        }
        else
        {
            // Apply falling physics and handle airborne state
            animator.SetFloat("SpeedY", characterController.velocity.y);

            // Trigger falling animation if conditions are met
            if (isGroundedPreviously && canPlayerJump && CalculateDistanceToGround() > playerData.FallSoundDelay)
            {
                movementDirection.y = 0; // Reset vertical movement to prevent stacking impulses
                isGroundedPreviously = false;
                animator.SetBool("Jump", true);
                animator.CrossFade("Falling", playerData.FallingAnimationTransition);
            }

            // Accumulate fall timer during descent
            if (characterController.velocity.y < 0)
            {
                // Only descending frames count toward fallTimer, so the rising part of a jump is
                // excluded.
                fallTimer += Time.deltaTime;
            }
        }
        // Update grounded state for next frame
        isGroundedPreviously = characterController.isGrounded;
    }

    /// <summary>
    /// Only the hit state is handled here. While canPlayerMove is false for any other reason,
    /// nothing moves the player in this method.
    /// </summary>
    private void HandleMovementWhenImmobile()
    {
        // Handle movement logic when player cannot control movement (e.g., hit or being attacked)
        if (isPlayerHit)
        {
            // Simulate gravity pulling the player down
            movementDirection.y -= playerData.GravitationalForce * Time.deltaTime;

            // Apply impact force if it's above a threshold or player is still airborne
            Vector3 combinedForce = new Vector3(impactForce.x, impactForce.y + movementDirection.y, impactForce.z);

            // Gravity builds up in movementDirection.y and is added to the impact's vertical part.
            // The player moves only while the impact is still strong or the player is airborne.
            if (impactForce.magnitude > playerData.ImpactThreshold || !characterController.isGrounded)
            {
                characterController.Move(combinedForce * Time.deltaTime);
            }

            // Gradually reduce the impact force over time to simulate deceleration
            impactForce = Vector3.Lerp(impactForce, Vector3.zero, playerData.ImpactDecayRate * Time.deltaTime);

            // Reset the hit state once the impact is negligible and the player is grounded
            if (characterController.isGrounded && impactForce.magnitude <= playerData.ImpactThreshold)
            {
                // Control returns only once the player is grounded and the impact has decayed to
                // the threshold or below.
                isPlayerHit = false;
                canPlayerMove = true;
                animator.Play("Idle");
            }
        }
    }

    private void HandleMovement()
    {
        // Skipped while dashing, because HandleDashMovement has already moved the player this
        // frame.
        if (!isDashing)
            {
                if (characterController.isGrounded)
                {
                    HandleGroundedMovement();
                }
                else
                {
                    HandleAirborneMovement();
                }
                // The grounded handler overwrites y every frame, so gravity only builds up while
                // airborne. The airborne handler keeps y as it is.
                movementDirection.y -= playerData.GravitationalForce * Time.deltaTime;
                characterController.Move(movementDirection * Time.deltaTime);
            }
    }

    private void HandleGroundedMovement()
    {
        // Normalize input and scale by speed
        movementDirection = new Vector3(moveInput.x, 0, moveInput.y);

        // Input below MinimumInputMagnitude is treated as none. The clamp then limits a diagonal
        // such as (1,1), magnitude 1.414, to length 1.
        if (movementDirection.magnitude < playerData.MinimumInputMagnitude)
        {
            movementDirection = Vector3.zero;
        }
        movementDirection = Vector3.ClampMagnitude(movementDirection, 1.0f);
        animator.SetFloat("Speed", movementDirection.magnitude);

        // The indicator's local offset is the input direction. Below, its world position becomes
        // the look target for childPlayer.
        movIndicator.transform.localPosition = movementDirection;

        // Rotate the player model to face the direction of movement
        if (movementDirection != Vector3.zero)
        {
            Quaternion targetRotation = Quaternion.LookRotation(movementDirection, Vector3.up);
            CharacterRotation.localRotation = Quaternion.Slerp(
                CharacterRotation.localRotation,
                targetRotation,
                Time.deltaTime * playerData.RotationSmoothing
            );
        }

        // Adjust the character's rotation to match the camera's forward direction
        if (movementDirection.magnitude > 0)
        {
            // Rotate the character to face the same direction as the camera
            characterController.transform.rotation = new Quaternion(
                characterController.transform.rotation.x,
                cam.transform.rotation.y,
                characterController.transform.rotation.z,
                cam.transform.rotation.w
            );

            // The target is flattened to childPlayer's height, so the model only turns around the
            // vertical axis.
            Quaternion targetRotation = Quaternion.LookRotation(
                new Vector3(
                    movIndicator.transform.position.x,
                    childPlayer.transform.position.y,
                    movIndicator.transform.position.z
                ) - childPlayer.transform.position
            );

            childPlayer.transform.rotation = Quaternion.Slerp(
                childPlayer.transform.rotation,
                targetRotation,
                Time.deltaTime * playerData.RotationSmoothing
            );
        }

        // Transform movement direction to match the character's facing direction
        movementDirection = transform.TransformDirection(movementDirection);
        // For example, full forward input with PlayerSpeed 6 gives 6 units per second along the
        // player's forward axis.
        movementDirection *= playerData.PlayerSpeed;

        // Apply constant downward force
        movementDirection.y = playerData.RampDescentForce;

        // add another downwards force if the player is on a slope.
        // This is a check to see the steepness of the slope.
        // The lower the y on the normal, the steeper the slope.
        if (!IsGroundedWithRaycast())
        {
            // (1 - n.y) is 0 on flat ground and grows with steepness. A normal of (0.5, 0.866, 0)
            // adds about 0.067 to x.
            movementDirection.x += (1f - groundNormal.y) * groundNormal.x;
            movementDirection.z += (1f - groundNormal.y) * groundNormal.z;
        }
    }

    private void OnMove(InputAction.CallbackContext context)
    {
        // Update movement input value
        moveInput = context.ReadValue<Vector2>();
    }


    private void OnDash(InputAction.CallbackContext context)
    {
        // Requiring input beyond the dead zone guarantees a non-zero dash direction before it is
        // normalized.
        if (context.performed && canPlayerDash && dashCooldownTimer <= 0 && moveInput.magnitude > playerData.MinimumInputMagnitude)
        {
            StartDash();
        }
    }

    private void StartDash()
    {
        // Set dash state
        isDashing = true;
        canPlayerDash = false;
        currentDashTime = 0f;

        soundManager.PlaySound("Dash");

                // Play dash animation
        animator.SetTrigger("Dash");

        // Calculate dash direction based on movement input and character rotation
        Vector3 dashDirection = new Vector3(moveInput.x, 0, moveInput.y);
        dashDirection = transform.TransformDirection(dashDirection);
        // Normalizing makes the dash speed equal DashVelocity however far the stick is tilted.
        dashDirection.Normalize();

        // Apply dash force
        movementDirection = dashDirection * playerData.DashVelocity;
    }

    /// <summary>
    /// The dash moves before gravity is added, so the first dash frame is flat. The dash keeps
    /// running even if a hit disables movement.
    /// </summary>
    private void HandleDashMovement()
    {
        currentDashTime += Time.deltaTime;

        // Still apply normal movement
        characterController.Move(movementDirection * Time.deltaTime);

        // Apply gravity
        movementDirection.y -= playerData.GravitationalForce * Time.deltaTime;

        // End dash after duration
        if (currentDashTime >= playerData.DashDuration)
        {
            EndDash();
        }
    }

    private void EndDash()
    {
        isDashing = false;
        // Clearing the velocity means walking restarts from rest after a dash.
        movementDirection = Vector3.zero;

        // Reset dash cooldown
        dashCooldownTimer = dashCooldown;
        canPlayerDash = true;
    }


    /// <summary>
    /// Input replaces the horizontal velocity each frame and the vertical velocity is kept. With
    /// air control off, movementDirection is left unchanged, so the takeoff momentum carries on.
    /// </summary>
    private void HandleAirborneMovement()
    {
        if (playerData.EnableAirControl)
        {
            // Calculate air movement direction based on input
            Vector3 airMovementDirection = new Vector3(moveInput.x, 0, moveInput.y);
            airMovementDirection = Vector3.ClampMagnitude(airMovementDirection, 1.0f);

            // Maintain the current vertical velocity while applying air control
            movementDirection = new Vector3(airMovementDirection.x, movementDirection.y, airMovementDirection.z);
            movIndicator.transform.localPosition = new Vector3(movementDirection.x, 0, movementDirection.z);

            // Rotate character and movement indicator based on camera and movement direction
            if (airMovementDirection.magnitude > 0)
            {
                // Keep character rotation aligned with the camera's horizontal rotation
                characterController.transform.rotation = new Quaternion(
                    characterController.transform.rotation.x,
                    cam.transform.rotation.y,
                    characterController.transform.rotation.z,
                    cam.transform.rotation.w
                );

                // Smoothly rotate the child player to face the movement direction
                Quaternion targetRotation = Quaternion.LookRotation(
                    new Vector3(
                        movIndicator.transform.position.x,
                        childPlayer.transform.position.y,
                        movIndicator.transform.position.z
                    ) - childPlayer.transform.position
                );
                childPlayer.transform.rotation = Quaternion.Slerp(
                    childPlayer.transform.rotation,
                    targetRotation,
                    Time.deltaTime * playerData.RotationSmoothing
                );
            }

            // Apply directional transformation and player speed multiplier
            movementDirection = transform.TransformDirection(movementDirection);
            movementDirection = new Vector3(
                movementDirection.x * playerData.PlayerSpeed * playerData.AirControlSpeedMultiplier,
                movementDirection.y,
                movementDirection.z * playerData.PlayerSpeed * playerData.AirControlSpeedMultiplier
            );
        }
    }
    
    private void OnControllerColliderHit(ControllerColliderHit hit)
    {
        // This fires for any surface hit during Move, walls included, so groundNormal holds the
        // most recent contact.
        groundNormal = hit.normal;
    }


    /// <summary>
    /// Clears current movement so the knockback replaces it. Impacts add up with +=. A force of 20
    /// with PlayerMass 2 adds 10 units per second.
    /// </summary>
    public void AddImpact(Vector3 direction, float force)
    {
        movementDirection = Vector3.zero;
        // Apply an impact force when hit by an enemy or projectile
        animator.Play("Hit");
        direction.Normalize();
        // A downward hit direction is mirrored upward so the knockback never pushes into the
        // floor.
        if (direction.y < 0) direction.y = -direction.y; // reflect down force on the ground
        impactForce += direction.normalized * force / playerData.PlayerMass;
    }

    public void ApplyDamage(Vector3 direction, float force, int damageAmount)
    {
        // Further damage is ignored until HandleMovementWhenImmobile clears isPlayerHit, which
        // works as invulnerability during knockback.
        if (!isPlayerHit)
        {

            StartCoroutine("FlashWhite");
            isPlayerHit = true;
            canPlayerMove = false;
            soundManager.PlaySound("Hit");
            // With Armor 0.25, 30 damage becomes ceil(22.5) = 23. Rounding up means any positive
            // fraction still costs at least 1 health.
            playerData.Health -= (int)Mathf.Ceil(damageAmount*(1f - playerData.Armor));
            animator.SetFloat("Speed", 0);
            AddImpact(direction, force);
            healthbar.ChangeHealth(playerData.Health);

            if (playerData.Health <= 0)
            {
                // Either the game ends and the player is deactivated, or a life is spent. The
                // health bar has already been updated.
                if (livesManager.CheckGameOver())
                {
                    soundManager.PlaySound("Death");
                    onDeath.Invoke();
                    gameObject.SetActive(false);
                }
                else
                {
                    soundManager.PlaySound("Life");
                    Instantiate(LifeUsedVFX, transform);
                    livesManager.UseLife();
                }
            }
        }
    }

        /// <summary>
        /// Swaps every child renderer's materials for flashMaterial, then restores the cached
        /// arrays after flashDuration. The null check covers renderers destroyed during the wait.
        /// </summary>
        private IEnumerator FlashWhite()
    {
        // Store original materials
        originalMaterials.Clear();
        Renderer[] renderers = GetComponentsInChildren<Renderer>();
        foreach (Renderer renderer in renderers)
        {
            originalMaterials[renderer] = renderer.sharedMaterials;

            // Create array of flash materials matching number of original materials
            Material[] flashMaterials = new Material[renderer.sharedMaterials.Length];
            for (int i = 0; i < flashMaterials.Length; i++)
            {
                flashMaterials[i] = flashMaterial;
            }
            renderer.materials = flashMaterials;
        }

        // Wait for flash duration
        yield return new WaitForSeconds(flashDuration);

        // Restore original materials
        foreach (Renderer renderer in renderers)
        {
            if (renderer != null && originalMaterials.ContainsKey(renderer))
            {
                renderer.materials = originalMaterials[renderer];
            }
        }
    }

    /// <summary>
    /// Returns the gap below the controller's bottom, since the ray starts at its centre. A hit at
    /// 1.3 with half-height 1 gives 0.3. No hit within range returns 999.
    /// </summary>
    private float CalculateDistanceToGround()
    {
        // Cast a ray downward to calculate the distance to the ground
        if (Physics.Raycast(transform.position, -Vector3.up, out RaycastHit hit, distanceToGround + 999))
        {
            return hit.distance - distanceToGround;
        }
        else
        {
            return 999;
        }
    }

    /// <summary>
    /// True when ground lies within GroundCheckDistance below the controller's bottom.
    /// </summary>
    private bool IsGroundedWithRaycast()
    {
        // Perform a raycast downward to check if the player is grounded
        return Physics.Raycast(transform.position, -Vector3.up, distanceToGround + playerData.GroundCheckDistance);
    }

    public bool IsDashing()
    {
        return isDashing;
    }

}
