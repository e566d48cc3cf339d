using UnityEngine;

public class Food : MonoBehaviour
{
    public int size;

    public static Food Check(GameObject item)
    {
        return item.GetComponent<Food>();
    }

    // Carried food becomes a trigger so it does not push the carrier.
    public void SetTrigger(bool trigger)
    {
        foreach (Collider col in GetComponentsInChildren<Collider>())
        {
            col.isTrigger = trigger;
        }
    }
}
