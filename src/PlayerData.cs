/*
 * Holds the player's movement, combat and health tuning values and carries current health between
 * scenes in the PlayerPrefs "Health" key. Awake loads the saved value, Start adds Regeneration
 * capped at MaxHealth, and OnDestroy writes health back only while it is above zero.
 */
using UnityEngine;

public class PlayerData : MonoBehaviour
{
    public float PlayerSpeed = 6f;
    public float JumpForce = 8f;
    public float GravitationalForce = 20f;
    public float RotationSmoothing = 10f;
    public float PlayerMass = 60f;
    public bool EnableAirControl = true;
    public float DashDuration = 0.25f;
    public float DashVelocity = 20f;
    public float MinimumInputMagnitude = 0.1f;
    public float GroundCheckDistance = 0.1f;
    public float FallSoundDelay = 0.2f;
    public float FallingAnimationTransition = 0.2f;
    public float FallingEndAnimationTransition = 0.1f;
    public float ImpactDecayRate = 5f;
    public float ImpactThreshold = 0.2f;
    public float RampDescentForce = -10f;
    public float AirControlSpeedMultiplier = 0.8f;

    public int MaxHealth = 100;
    public int Health = 100;

    public float Armor;

    public float AdditionalCritChance;

    public float ComboWindow = 1f;
    public int Vamp;

    public int Regeneration;
    
    public GameObject AttackPrefab;
    public GameObject AoEPrefab;

    public void FullRecovery()
    {
        Health = this.MaxHealth;
    }

    void Awake()
    {
        // A missing key, as after Menu.ResetSave deletes it, starts the player at MaxHealth.
        Health = PlayerPrefs.GetInt("Health", this.MaxHealth);
    }
    
    void Start()
    {
        // With 70 saved, Regeneration 5 and MaxHealth 100, Health becomes 75; with 98 saved it is
        // capped at 100.
        Health += Regeneration;
        if (Health > this.MaxHealth) {Health = this.MaxHealth;}
    }

    void OnDestroy()
    {
        // Zero or negative health is not written, so after a death the stored key keeps its
        // previous value.
        if (Health > 0)
        { 
            PlayerPrefs.SetInt("Health", Health);
        }
    }
}
