/// <summary>
/// Declares nothing beyond Ability; Scenes adds it to the bear only.
/// </summary>
public class BossAbility : Ability { }
