/*
 * A stat whose value stays between zero and its max and starts full.
 */
using UnityEngine;

public class StatAbility : Ability
{
    public float maxValue;

    float value;

    public float Value
    {
        get { return value; }
        // Max 100: setting 130 stores 100, and -5 stores 0.
        set { this.value = Mathf.Clamp(value, 0, maxValue); }
    }

    public override void AbilityAwake()
    {
        base.AbilityAwake();
        Value = maxValue;
    }
}
