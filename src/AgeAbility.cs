/// <summary>
/// A CustomizeAbillity with no members of its own; the scene gives it five variants and hands it to
/// Health.age.
/// </summary>
public class AgeAbility : CustomizeAbillity { }
