using UnityEngine;
using System.Collections.Generic;

// The trigger zone in front of an animal. Destroyed entries stay in the list (callers skip them).
public class PlayerTriggerCollider : MonoBehaviour
{
    public List<GameObject> collidedObjects;
    public List<Ability> itemCheckers;

    void OnTriggerEnter(Collider other)
    {
        GameObject item = other.gameObject;
        if (!collidedObjects.Contains(item))
        {
            collidedObjects.Add(item);
            foreach (Ability checker in itemCheckers)
            {
                checker.CheckItem(item);
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        GameObject item = other.gameObject;
        if (collidedObjects.Remove(item))
        {
            foreach (Ability checker in itemCheckers)
            {
                checker.UncheckItem(item);
            }
        }
    }
}
