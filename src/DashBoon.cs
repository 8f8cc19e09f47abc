// FireAoEModule.cs
using UnityEngine;
/// <summary>
/// Sets the player's AoEPrefab to the asset at AoEs/FireAoE in Resources; removal does nothing, so
/// it stays until another effect replaces it.
/// </summary>
public class FireAoE : IBoonEffect
{
    public void ApplyEffect(PlayerData player)
    {
        player.AoEPrefab = Resources.Load<GameObject>("AoEs/FireAoE");
    }

    public void RemoveEffect(PlayerData player)
    {
    }
}
/// <summary>
/// Same pattern, loading AoEs/LightningAoE as the AoE prefab.
/// </summary>
public class LightningAoE : IBoonEffect
{
    public void ApplyEffect(PlayerData player)
    {
        player.AoEPrefab = Resources.Load<GameObject>("AoEs/LightningAoE");
    }

    public void RemoveEffect(PlayerData player)
    {
    }
}

/// <summary>
/// Same pattern, loading AoEs/IceAoE as the AoE prefab.
/// </summary>
public class IceAoE : IBoonEffect
{
    public void ApplyEffect(PlayerData player)
    {
        player.AoEPrefab = Resources.Load<GameObject>("AoEs/IceAoE");
    }

    public void RemoveEffect(PlayerData player)
    {
    }
}
