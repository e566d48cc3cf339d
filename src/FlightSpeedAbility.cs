/// <summary>
/// Holds the current flight speed as a float; the player's starts at 8.
/// </summary>
public class FlightSpeedAbility : Ability
{
    public float currentSpeed;
}
