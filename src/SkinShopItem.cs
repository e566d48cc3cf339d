/*
 * A shop entry for one skin, showing its price until bought.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinShopItem : ShopItem
{
    public SkinsShop.Skin skin;
    public int index;
    public Text priceText;
    public Text stateText;

    public bool Bought
    {
        get { return skin.bought; }
        set { skin.bought = value; }
    }

    void Start()
    {
        priceText.text = skin.price.ToString();
        // The price shows only while the skin is not bought.
        priceText.gameObject.SetActive(!Bought);
    }

    // Called by the item's button.
    public void Select()
    {
        // Selection goes to the nearest SkinsShop above, by this item's index.
        GetComponentInParent<SkinsShop>().SelectSkin(index);
    }
}
