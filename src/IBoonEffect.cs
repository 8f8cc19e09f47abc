/*
 * Boon effects apply and remove changes on PlayerData; the initial hook is optional and empty by
 * default.
 */
using UnityEngine;

public interface IBoonEffect
{
    void ApplyEffect(PlayerData player);
    void RemoveEffect(PlayerData player);
    public void ApplyInitialEffect(PlayerData player) { }
}
