public class FlightVectorAbility : Ability
{
    // Degrees from forward toward up.
    public float currentVector;
}
