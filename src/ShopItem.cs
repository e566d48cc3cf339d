/*
 * Holds an item's price and its preview mannequin.
 */
using UnityEngine;

public class ShopItem : MonoBehaviour
{
    public Mannequin mannequin;
    public int price;
}
