/*
 * SetAlly makes an animal follow a leader: it joins the leader's side, targets the leader if it
 * has path finding, and joins its ally list.
 */
using UnityEngine;

public class AllyAbility : Ability
{
    public bool isAlly;

    public void SetAlly(Animal leader)
    {
        isAlly = true;
        animal.side = leader.side;
        PathFindAbility pathFind = GetAbility<PathFindAbility>();
        if (pathFind != null)
        {
            pathFind.target = leader.transform;
        }
        GetAllysAbility getAllys = leader.GetAbility<GetAllysAbility>();
        if (getAllys != null)
        {
            // Not checked for duplicates: two calls add this twice.
            getAllys.allies.Add(this);
        }
    }
}
