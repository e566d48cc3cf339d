/// <summary>
/// An Ability with no members of its own; the player carries one.
/// </summary>
public class EatAbility : Ability { }
