/// <summary>
/// A StatAbility with nothing added: a clamped value that starts full; the player's max is 100.
/// </summary>
public class Endurance : StatAbility { }
