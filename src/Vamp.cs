/// <summary>
/// Adds 3 to the player's Vamp on apply and subtracts 3 on removal.
/// </summary>
public class Vamp : IBoonEffect
{
    public void ApplyEffect(PlayerData player)
    {
        player.Vamp += 3;
    }
    public void RemoveEffect(PlayerData player)
    {
        player.Vamp -= 3;
    }
}
