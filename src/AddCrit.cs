/// <summary>
/// Adds 0.1 to AdditionalCritChance on apply and subtracts the same 0.1 on removal.
/// </summary>
public class AddCrit : IBoonEffect
{
    public void ApplyEffect(PlayerData player)
    {
        player.AdditionalCritChance += 0.1f;
    }
    public void RemoveEffect(PlayerData player)
    {
        player.AdditionalCritChance -= 0.1f;
    }
}
