/// <summary>
/// Holds one public float, currentFatigue; the player starts it at 10.
/// </summary>
public class FatigueAbility : Ability
{
    public float currentFatigue;
}
