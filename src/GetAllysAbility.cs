/*
 * Keeps the followers that joined this animal and the saved ally count.
 */
using UnityEngine;
using System.Collections.Generic;

public class GetAllysAbility : Ability
{
    public List<AllyAbility> allies;
    public int alliesCount;

    public override void AbilityStart()
    {
        base.AbilityStart();
        // Reads 0 when the key was never saved.
        alliesCount = PlayerPrefs.GetInt("alliesCount");
    }
}
