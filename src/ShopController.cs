/*
 * Initialize asks every ShopPanel beneath it, hidden ones included, to set itself up.
 */
using UnityEngine;

public class ShopController : MonoBehaviour
{
    public void Initialize()
    {
        foreach (ShopPanel panel in GetComponentsInChildren<ShopPanel>(true))
        {
            panel.Initialize();
        }
    }
}
