/*
 * Builds one preview per shop item by copying every customization of the player, age included,
 * under a new child.
 */
using UnityEngine;

// A shop preview: copies of the player's customizable parts under a shop item.
public class Mannequin : MonoBehaviour
{
    public CustomizeAbillity mainCustomize;

    public static void CreateMannequin(ShopItem item)
    {
        // An item keeps its first mannequin; later calls do nothing.
        if (item.mannequin != null)
        {
            return;
        }
        Mannequin mannequin = new GameObject("Mannequin").AddComponent<Mannequin>();
        mannequin.transform.SetParent(item.transform, false);
        foreach (CustomizeAbillity customize in Player.Instance.GetAbilities<CustomizeAbillity>())
        {
            // Each copy is a whole ability object with its variants, parented keeping local
            // values.
            GameObject copy = Instantiate(customize.gameObject);
            copy.transform.SetParent(mannequin.transform, false);
        }
        item.mannequin = mannequin;
    }
}
