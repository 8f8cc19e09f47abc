// MaxHealthModule.cs
using UnityEngine;
/// <summary>
/// Raises MaxHealth by 100 on apply and lowers it by 100 on removal, then lowers current Health to
/// the new cap if it is above it.
/// </summary>
public class MaxHealth : IBoonEffect
{
    public void ApplyEffect(PlayerData player)
    {
        player.MaxHealth += 100;
    }
    /// <summary>
    /// Adds 100 to current Health and saves the result in PlayerPrefs under the Health key.
    /// </summary>
    public void ApplyInitialEffect(PlayerData player)
    {
        player.Health += 100;
        PlayerPrefs.SetInt("Health", player.Health);
        Debug.Log("Giving you 100 initial health");
    }
    public void RemoveEffect(PlayerData player)
    {
        player.MaxHealth -= 100;
        // Optionally clamp the current health:
        if (player.Health > player.MaxHealth)
            player.Health = player.MaxHealth;
    }
}
