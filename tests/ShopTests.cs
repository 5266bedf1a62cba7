// The shop (from the map's gold button) and the VIP offer: purchases go to the billing stand-in, which answers
// unpaid unless the test's own call sets the product paid.
using FENNERA;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class ShopTests : MapTest
{
    const string SweetPack = "com.candy.bomb.crush.free.sweetpack";
    const string VipWeek = "com.candy.bomb.crush.free.vip.week499";

    // the weekly offer, opened as MapsManager's popup chain and HeadInMap's offer button open it
    static GameObject Open(GameObject prefab)
    {
        // The offer prefab is instantiated at the origin with no parent, and the 1.2 seconds let
        // its opening run before buttons are found.
        GameObject go = (GameObject)Object.Instantiate(prefab, Vector2.zero, Quaternion.identity);
        Engine.Run(1.2f);
        return go;
    }

    [Fact]
    public void ShopPackIsGivenOnlyWhenBillingAnswersPaid()
    {
        int gold = M_GameData.GetPlayerGold();
        int hammers = M_GameData.getToolCount(M_Tool_Type.Hammer);
        int brooms = M_GameData.getToolCount(M_Tool_Type.FlyBroom);
        M_GameData.setLastLevel(3);
        OpenMap();
        Click(Hud("Scaler/Head/Golds").gameObject);   // the map's gold button
        Engine.Run(1.2f);
        GameObject shop = Popup<ShopManager>().gameObject;
        GameObject buy = shop.transform.Find("Scaler/Buttons/Button_sweetpack").gameObject;

        // Billing still answers unpaid here, so this press only records a request.
        Press(buy);
        Engine.Run(1.2f);
        // The request is logged, but no claim popup, gold, tool or ad change follows.
        Assert.Equal(new[] { SweetPack }, FENNERA_IAPManager.GetInstance().PurchaseRequests);
        Assert.Null(Object.FindObjectOfType<RewardClaimPopup>());
        Assert.Equal(gold, M_GameData.GetPlayerGold());
        Assert.Equal(hammers, M_GameData.getToolCount(M_Tool_Type.Hammer));
        Assert.True(M_GameData.GetIsPlayAds());

        FENNERA_IAPManager.SetPaidForTest(SweetPack);
        Press(buy);
        // The claim popup is looked for with no frames run, so it must open during the press
        // itself.
        RewardClaimPopup popup = Object.FindObjectOfType<RewardClaimPopup>();
        Assert.NotNull(popup);
        Press(popup._claimButton.gameObject);
        Engine.Run(2f);
        // Claiming the sweet pack adds 200 gold, 2 hammers and 2 fly brooms and turns ads off.
        Assert.Equal(gold + 200, M_GameData.GetPlayerGold());
        Assert.Equal(hammers + 2, M_GameData.getToolCount(M_Tool_Type.Hammer));
        Assert.Equal(brooms + 2, M_GameData.getToolCount(M_Tool_Type.FlyBroom));
        Assert.False(M_GameData.GetIsPlayAds());
        // The shop's own gold label must refresh to the new total, not just the saved value.
        Assert.Equal((gold + 200).ToString(), shop.transform.Find("Scaler/Top/Text_Gold").GetComponent<UnityEngine.UI.Text>().text);

        Press(buy);
        Engine.Run(2f);
        // Three presses give three requests, yet gold stays at the first paid total, so this press
        // gives no second pack.
        Assert.Equal(3, FENNERA_IAPManager.GetInstance().PurchaseRequests.Count);
        Assert.Equal(gold + 200, M_GameData.GetPlayerGold());
    }

    [Fact]
    public void ShopClosesAndTheMapTakesPressesAgain()
    {
        M_GameData.setLastLevel(3);
        OpenMap();
        Click(Hud("Scaler/Head/Golds").gameObject);
        Engine.Run(1.2f);
        ShopManager shop = Popup<ShopManager>();

        Click(shop.transform.Find("Scaler/Top/Button_Close").gameObject);
        Engine.Run(1.5f);
        // Unity's overloaded == is used because a destroyed object is not a C# null reference, and
        // Assert.Null would still fail on it.
        Assert.True(shop == null);
        Assert.True(Hud("Scaler/Head/Golds").gameObject.activeSelf);
        // A level button opening its popup right away shows the shop left no overlay blocking the
        // map.
        Click(MapTest.Button(2).gameObject);
        Assert.NotNull(Popup<PopupManager>());
    }

    [Fact]
    public void VipOfferSubscribesOnlyWhenBillingAnswersPaid()
    {
        GameObject offer = Open(Scenes.SpecialOfferPopup());
        GameObject buy = offer.transform.Find("Scaler/Scaler/BUY").gameObject;

        Press(buy);
        Engine.Run(0.5f);
        Assert.Equal(new[] { VipWeek }, FENNERA_IAPManager.GetInstance().PurchaseRequests);
        // While unpaid, the VIP state, the VIP flag, unlimited lives and the bonus popup all stay
        // unchanged.
        Assert.Equal(VIPState.Not_Subscribed, M_GameData.GetVIPState());
        Assert.False(M_GameData.IsVIPPlayer);
        Assert.False(M_GameData.IsLifeUnlimited());
        Assert.Null(Object.FindObjectOfType<PopupBonus>());

        FENNERA_IAPManager.SetPaidForTest(VipWeek);
        Press(buy);
        Engine.Run(1f);
        // A paid subscription sets every VIP flag at once, stops ads and marks the VIP reward as
        // received once.
        Assert.Equal(VIPState.Subscribe, M_GameData.GetVIPState());
        Assert.True(M_GameData.IsVIPPlayer);
        Assert.False(M_GameData.GetIsPlayAds());
        Assert.True(M_GameData.IsLifeUnlimited());
        Assert.Equal(1, M_GameData.GetIsReceivedVIPRewarding());
        Assert.True(Object.FindObjectOfType<PopupBonus>().transform.Find("Scaler/VIPPure").gameObject.activeSelf);

        // opened again, the offer knows the player is VIP and offers nothing to buy
        GameObject again = Open(Scenes.SpecialOfferPopup());
        // The reopened offer reads the saved VIP state, hiding BUY and showing AlreadyVIP instead.
        Assert.False(again.transform.Find("Scaler/Scaler/BUY").gameObject.activeSelf);
        Assert.True(again.transform.Find("Scaler/Scaler/AlreadyVIP").gameObject.activeSelf);
    }
}
