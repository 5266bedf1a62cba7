using FENNERA;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The golden pig: past its level the HUD shows the pig and the coins it holds; its popup
// (GetGoldenPig) sells the coins once it holds enough, through billing, which answers unpaid
// unless a test sets the purchase paid.
public class GoldenPigTests : MapTest
{
    const string Product = "com.candy.bomb.crush.free.goldenpiggy";

    void OpenPig(int coins)
    {
        // One past the pig's level, so the HUD shows the pig and its button opens the GetGoldenPig
        // popup.
        M_GameData.setLastLevel(Vals.Inst._goldenPigLevel + 1);
        M_GameData.SetGoldenPigCoinNum(coins);
        OpenMap();
        Click(Hud("Scaler/GoldenPig").gameObject);
        Engine.Run(0.5f);
    }

    static GameObject Pig(string name)
    {
        return Popup<GetGoldenPig>().transform.Find("Scaler/Scaler/" + name).gameObject;
    }

    [Fact]
    public void BuyingThePigGoesThroughBilling()
    {
        int coins = Vals.Inst.goldenPigBuyAmount;
        OpenPig(coins);
        Assert.Equal(coins + "/" + Vals.Inst.goldenPigTotalAmount, HudText("Scaler/GoldenPig/Bar/Text"));
        Assert.Equal(coins + "/" + Vals.Inst.goldenPigTotalAmount, Pig("CoinNum").GetComponent<Text>().text);
        int gold = M_GameData.GetPlayerGold();

        Click(Pig("BuyBtn"));   // billing answers unpaid: nothing is given
        Engine.Run(1f);
        Assert.Null(Popup<RewardClaimPopup>());
        Assert.Equal(gold, M_GameData.GetPlayerGold());
        Assert.False(M_GameData.GetIsDestroyGoldenPigBtn());

        // Only after this does billing answer paid. The coins reach the gold only once the reward
        // popup is claimed.
        FENNERA_IAPManager.SetPaidForTest(Product);
        Click(Pig("BuyBtn"));
        ClaimRewards();
        Engine.Run(2f);
        Assert.Equal(gold + coins, M_GameData.GetPlayerGold());
        Assert.True(M_GameData.GetIsDestroyGoldenPigBtn());
        // A bought pig is gone for good: its HUD button is destroyed and the flag saying so is
        // set.
        Assert.Null(Hud("Scaler/GoldenPig"));
        Assert.Empty(errors);
    }

    [Fact]
    public void APigWithTooFewCoinsCannotBeBought()
    {
        // One coin short of the buy amount: the buy button is hidden and the cannot-buy one shows
        // instead.
        OpenPig(Vals.Inst.goldenPigBuyAmount - 1);
        Assert.False(Pig("BuyBtn").activeSelf);
        Assert.True(Pig("CannotBuyBtn").activeSelf);
    }
}
