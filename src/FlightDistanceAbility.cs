/// <summary>
/// An Ability with no members of its own, added to the player.
/// </summary>
public class FlightDistanceAbility : Ability { }
