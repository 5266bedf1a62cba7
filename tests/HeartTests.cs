using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Hearts for gold on the map: the HUD's hearts button opens GetMoreManager, which refills the
// hearts for 200 - 40 x hearts gold (VIP 20% less); the video button answers through the ads stand-in.
public class HeartTests : MapTest
{
    void Start(int hearts, int gold)
    {
        M_GameData.setLastLevel(3);
        M_GameData.setHeart(hearts);
        // Adds the difference, which is negative when the player holds more, so the gold becomes
        // exactly the given amount.
        M_GameData.AddPlayerGold(gold - M_GameData.GetPlayerGold());
        OpenMap();
        Click(Hud("Scaler/Head/Heart").gameObject);
        Engine.Run(0.5f);
    }

    static GameObject GetMore(string path)
    {
        return Popup<GetMoreManager>().transform.Find("Scaler/Scaler/" + path).gameObject;
    }

    [Fact]
    public void RefillingHeartsCostsGold()
    {
        Start(2, 500);
        // 200 - 40 x 2 hearts = 120.
        Assert.Equal("120", GetMore("Background_Level/RefillLives/Text_Golds").GetComponent<Text>().text);
        Assert.False(GetMore("Background_Level/AdsButton").activeSelf);   // the ads stand-in has no video

        Click(GetMore("Background_Level/RefillLives"));
        // The gold goes on the click (500 - 120 = 380). The hearts come only once the reward is
        // claimed.
        Assert.Equal(380, M_GameData.GetPlayerGold());
        ClaimRewards();
        Assert.Equal(5, M_GameData.getHeart());
        Assert.Equal("5", HudText("Scaler/Head/Heart/Text_Heart"));
        Assert.Equal("380", HudText("Scaler/Head/Golds/Text_Gold"));
        Assert.Empty(errors);
    }

    [Fact]
    public void VipPaysTwentyPercentLessAndWithTooLittleGoldTheShopOpensInstead()
    {
        M_GameData.SetVIPState(VIPState.Subscribe);
        Start(3, 63);
        // 200 - 40 x 3 = 80, less 20% for VIP = 64. That is one more than the 63 held.
        Assert.Equal("64", GetMore("Background_Level/RefillLives/Text_Golds").GetComponent<Text>().text);
        Click(GetMore("Background_Level/RefillLives"));
        // Nothing is taken and no heart is given. The shop opens over the popup.
        Assert.Equal(63, M_GameData.GetPlayerGold());
        Assert.Equal(3, M_GameData.getHeart());
        Assert.Null(Popup<RewardClaimPopup>());
        Assert.NotNull(Popup<ShopManager>());
    }
}
