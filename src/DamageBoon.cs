/*
 * Three boon effects that each replace the player's AttackPrefab with one loaded from Resources
 * under Attacks. Removal changes nothing, so after several are applied the player keeps whichever
 * attack was applied last.
 */
using UnityEngine;

public class FireAttack : IBoonEffect
{
    public void ApplyEffect(PlayerData player)
    {
        player.AttackPrefab = Resources.Load<GameObject>("Attacks/FireAttack");
    }

    public void RemoveEffect(PlayerData player)
    {
    }
}
public class LightningAttack : IBoonEffect
{
    public void ApplyEffect(PlayerData player)
    {
        player.AttackPrefab = Resources.Load<GameObject>("Attacks/LightningAttack");
    }

    public void RemoveEffect(PlayerData player)
    {
    }
}

public class IceAttack : IBoonEffect
{
    public void ApplyEffect(PlayerData player)
    {
        player.AttackPrefab = Resources.Load<GameObject>("Attacks/IceAttack");
    }

    public void RemoveEffect(PlayerData player)
    {
    }
}
