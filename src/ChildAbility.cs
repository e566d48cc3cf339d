public class ChildAbility : Ability
{
    /// <summary>
    /// Set by MakeChildAbility on cubs it spawns, and in Scenes for the kid.
    /// </summary>
    public MakeChildAbility parent;
}
