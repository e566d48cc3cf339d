/*
 * Tests the skin shop: prices read from a balance sheet, buying with score money, selection,
 * previews and what survives a scene reload. A second test gives the shop a skin count that
 * differs from the sheet's and expects the inspector prices to stay, with an error logged.
 */
using System.Linq;
using LANRIDOR;
using UnityEngine;
using Xunit;

public class ShopTests
{
    /// <summary>
    /// Passing true finds the shop even while its panel is inactive.
    /// </summary>
    static SkinsShop Shop => GameManager.Instance.GetComponentInChildren<SkinsShop>(true);

    /// <summary>
    /// Rebuilt on each access, so reading it after a reload picks up the new items.
    /// </summary>
    static SkinShopItem[] Items => Engine.Objects.Select(g => g.GetComponent<SkinShopItem>()).Where(i => i != null).ToArray();

    [Fact]
    public void ASkinIsBoughtWithMoneySelectedKeptAndFollowedByThePreviews()
    {
        Game.Start();
        // The balance sheet's prices replace the inspector's.
        Assert.Equal(new[] { 0, 150, 400 }, Shop.skins.Select(s => s.price));
        Assert.Equal("Snow Fox", Shop.skins[1].name);
        GameManager.Instance.AddMoney(200);
        GameManager.Instance.ButtonShop(true);
        Engine.Frames(1);
        SkinShopItem[] items = Items;
        Assert.Equal("150", items[1].priceText.text);

        // Skin 2 costs 400 against 200 money: the no-money panel opens and nothing else changes.
        items[2].Select();
        Assert.False(Shop.skins[2].bought);
        Assert.True(GameManager.Instance.noMoneyPanel.activeSelf);
        Assert.Equal(0, Shop.selectedSkin);

        // Skin 1 costs 150, leaving 50, and becomes selected on the player and in the shop
        // previews.
        items[1].Select();
        Assert.Equal(50, GameManager.Instance.scores);
        Assert.Equal(1, Shop.selectedSkin);
        Assert.False(items[1].priceText.gameObject.activeSelf);
        Assert.Equal(new[] { "Select", "Selected", "Select" }, items.Select(i => i.stateText.text));
        var skin = Player.Instance.GetAbility<CustomizeAbillity>();
        Assert.Equal(new[] { false, true, false }, skin.variants.Select(v => v.activeSelf));
        var preview = Game.Get<ShopItem>("AgeItem").mannequin.GetComponentInChildren<CustomizeAbillity>(true);
        Assert.Equal(1, preview.selected);
        // A preview changed by hand returns to the selected skin when the shop reopens.
        preview.SetCustom(0);
        GameManager.Instance.ButtonShop(false);
        GameManager.Instance.ButtonShop(true);
        Assert.Equal(1, preview.selected);

        Engine.Load("Game");
        Engine.Frames(1);
        Assert.True(Shop.skins[1].bought);
        Assert.Equal(1, Shop.selectedSkin);
        Assert.Equal(1, Player.Instance.GetAbility<CustomizeAbillity>().selected);
        GameManager.Instance.ButtonShop(true);
        Engine.Frames(1);
        Assert.Equal(new[] { false, false, true }, Items.Select(i => i.priceText.gameObject.activeSelf));
        // A skin already bought is selected again without spending money.
        Items[0].Select();
        Assert.Equal(0, Shop.selectedSkin);
        Assert.Equal(50, GameManager.Instance.scores);
    }

    [Fact]
    public void ASheetWithAnotherCountOfSkinsLeavesTheInspectorValues()
    {
        Game.Start();
        Engine.Load("Game");
        // With a fourth skin appended before the next frame, the sheet's three prices are not
        // applied.
        Shop.skins = Shop.skins.Append(new SkinsShop.Skin { name = "Extra", price = 900 }).ToArray();
        Engine.Frames(1);
        Assert.Equal(new[] { 0, 100, 300, 900 }, Shop.skins.Select(s => s.price));
        Assert.Contains(Engine.Logs, l => l.StartsWith("Error:"));
        Assert.Equal(4, Items.Length);
    }
}
