/*
 * Shop panel that sells and equips skins for one CustomizeAbillity on the player. Initialize runs
 * once: it binds the customize component by type name, lays cloud balance values over the
 * inspector data and loads ownership from PlayerPrefs. It then clones the template item once per
 * skin, each with a mannequin showing that skin, and selects the saved skin. SelectSkin either
 * equips a skin already owned or tries to buy it through GameManager.Buy. It then saves, mirrors
 * the choice onto the mannequins of the other shop items and refreshes the labels. Every
 * PlayerPrefs key is built from the customize component's type.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class SkinsShop : ShopPanel
{
    [System.Serializable]
    public class Skin
    {
        public string name;
        public int price;
        public bool bought;

        public string description;

        public int minValue, maxValue;
    }
    /// <summary>
    /// A shop with mainShop set claims this field during Initialize. Without one, Instance falls
    /// back to FindObjectOfType.
    /// </summary>
    static SkinsShop instance;
    public static SkinsShop Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Object.FindObjectOfType<SkinsShop>();
            }
            return instance;
        }
    }

    [UnityEngine.Header("Подгружать значения из облака (лист по имени gameObject'а")]
    public bool useCloudData;

    public bool mainShop;

    [HideInInspector]
    public string customizeName;
    public CustomizeAbillity customize;
    public SkinShopItem templateSkin;
    public List<ShopItem> otherItems;
    public List<CustomizeAbillity> otherCustomizeAbillities;

    public Skin[] skins;
    [HideInInspector]
    public int selectedSkin;

    SkinShopItem[] skinsItems;

    void OnValidate()
    {
        if (customize != null)
            customizeName = customize.GetType().FullName;
    }

    public override void Initialize()
    { 
        if (!initialized)
        {
            if (mainShop && instance != this)
            {
                instance = this;
            }
            FindCustomize();

            LoadCloudData();

            LoadPlayerPrefs();

            var parent = templateSkin.transform.parent;
            // The template itself becomes item 0, so skins must hold at least one entry. Skin 0 is
            // always marked bought.
            templateSkin.skin = skins[0];
            templateSkin.price = skins[0].price;
            Mannequin.CreateMannequin(templateSkin);
            CustomizeAbillity[] abilities = templateSkin.GetComponentsInChildren<CustomizeAbillity>(true);
            foreach (var ab in abilities)
            {
                // For a non-generic type, Type.ToString returns the full name, so this matches the
                // FullName stored in customizeName.
                if (ab.GetType().ToString().Equals(customizeName))
                {
                    templateSkin.mannequin.mainCustomize = ab;
                    ab.SetCustom(0);
                }
            }

            skinsItems = new SkinShopItem[skins.Length];
            skinsItems[0] = templateSkin;
            for (int j = 1; j < skins.Length; j++)
            {
                skinsItems[j] = Object.Instantiate(templateSkin);
                skinsItems[j].transform.parent = parent;
                skinsItems[j].transform.localScale = templateSkin.transform.localScale;
                skinsItems[j].skin = skins[j];
                skinsItems[j].index = j;
                Mannequin.CreateMannequin(skinsItems[j]);
                skinsItems[j].mannequin.mainCustomize.SetCustom(j);
            }

            // customize.selected comes from PlayerPrefs and defaults to 0. If the saved skin is
            // not bought, this call tries to buy it.
            SelectSkin(customize.selected);

            otherItems = new List<ShopItem>(LANRIDOR.GameManager.Instance.GetComponentsInChildren<ShopItem>(true));
            // The shop's own skin items are dropped, leaving every other ShopItem under
            // GameManager.
            otherItems.RemoveAll(o => skinsItems.Contains(o));

            initialized = true;
        }
    }

    void LoadCloudData()
    {
        SkinCloudData[] data = null;

        if (useCloudData)
        {
            if (LANRIDOR.GameManager.balanceSheetId != null)
            {                
                    data = LANRIDORCloud.ReadSheet<SkinCloudData>(LANRIDOR.GameManager.balanceSheetId, name);
            }
            // With no sheet id, or nothing read, the inspector values stay as they are.
            if (data == null)
                return;

            // Rows are matched to skins by index, so the two counts must be equal.
            if (data.Length == skins.Length)
            {
                for (int i = 0; i < data.Length; i++)
                {
                    skins[i].name = data[i].name;
                    skins[i].minValue = data[i].bonusStats;
                    skins[i].maxValue = data[i].maxStats;
                    skins[i].price = data[i].price;
                }
            }
            else
            {
                Debug.LogError("Количество скинов в магазине и в облаке не совпадает! " + skins.Length + " в магазине и " + data.Length + " в таблице");
            }
        }
    }

    public void SelectSkin(int index)
    {
        if (skins[index].bought)
        {
            selectedSkin = index;
            customize.SetCustom(selectedSkin);
        }
        else
        {
            // After a successful buy, the recursive call takes the bought branch, so saving,
            // mirroring and labelling run twice.
            if (BuyCustom(index))
            {
                GBNHZshow.Instance.Show("buyitem");
                skinsItems[index].Bought = true;
                skinsItems[index].priceText.gameObject.SetActive(false);
                selectedSkin = index;
                customize.SetCustom(selectedSkin);
                SelectSkin(index);
            }
        }

        SavePlayerPrefs();

        UpdateOtherItems(selectedSkin);


        // All labels are reset first, then the one at index is marked.
        foreach (var item in skinsItems)
        {
            item.stateText.text = "Select";
        }

        skinsItems[index].stateText.text = "Selected";
    }

    public override void OnOpen()
    {
        UpdateOtherItems(selectedSkin);
    }

    public override void OnClose()
    {
        
    }

    private void UpdateOtherItems(int index)
    {
        // The cache is built lazily and never rebuilt once it is non-empty. For each other item it
        // makes sure a mannequin exists, then takes a child component, inactive ones included, of
        // customize's exact runtime type.
        if (otherCustomizeAbillities == null || otherCustomizeAbillities.Count == 0)
        {
            otherCustomizeAbillities = new List<CustomizeAbillity>();
            foreach (var item in otherItems)
            {
                if (item.mannequin == null)
                {
                    Mannequin.CreateMannequin(item);
                }
                var customizeAbillity = item.mannequin.GetComponentInChildren(customize.GetType(), true) as CustomizeAbillity;
                if (customizeAbillity)
                {
                    otherCustomizeAbillities.Add(customizeAbillity);
                }
            }
        }

        foreach (var ca in otherCustomizeAbillities)
        {
            ca.SetCustom(index);
        }
    }

    /// <summary>
    /// Returns true only for an unbought skin whose price GameManager.Buy accepts. A skin already
    /// bought returns false.
    /// </summary>
    public virtual bool BuyCustom(int index)
    {
        var skin = skins[index];
        if (!skin.bought)
        {
            if (LANRIDOR.GameManager.Instance.Buy(skin.price))
            {
                skin.bought = true;
                this.customize.selected = index;
                return true;
            }
        }
        customize.SetCustom();
        return false;
    }

    void SavePlayerPrefs()
    {
        // For a customize type named T, keys look like "Customizable_T_selected" and
        // "Customizable_T_3_bought".
        PlayerPrefs.SetInt("Customizable_" + customize.GetType() + "_selected", selectedSkin);
        // Skin 0 is skipped because LoadPlayerPrefs always marks it bought.
        for (int i = 1; i < skins.Length; i++)
        {
            PlayerPrefs.SetInt("Customizable_" + customize.GetType() + "_" + i + "_bought", skins[i].bought ? 1 : 0);
        }
    }

    void LoadPlayerPrefs()
    {
        // A missing key reads as 0, so a first run selects skin 0.
        customize.selected = PlayerPrefs.GetInt("Customizable_" + customize.GetType() + "_selected");
        skins[0].bought = true;
        for (int i = 1; i < skins.Length; i++)
        {
            skins[i].bought = PlayerPrefs.GetInt("Customizable_" + customize.GetType() + "_" + i + "_bought") != 0;
        }
    }

    //Ищет компонент по имени
    void FindCustomize()
    {
        // The first ability whose type matches wins. If none matches, customize keeps its
        // inspector value.
        foreach (var ability in Player.Instance.abilities)
        {
            string abName = ability.GetType().FullName;
            if (string.Equals(abName, customizeName))
            {
                customize = ability as CustomizeAbillity;
                break;
            }
        }
    }
}
