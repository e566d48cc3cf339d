/// <summary>
/// An Ability with no members of its own, added to the wolf and the bear.
/// </summary>
public class AgressiveAbility : Ability { }
