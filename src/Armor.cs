/// <summary>
/// Adds 0.25 to Armor; ApplyDamage multiplies incoming damage by 1 minus Armor.
/// </summary>
public class Armor : IBoonEffect
{
    public void ApplyEffect(PlayerData player)
    {
        player.Armor += 0.25f;
    }
    public void RemoveEffect(PlayerData player)
    {
        player.Armor -= 0.25f;
    }
}
