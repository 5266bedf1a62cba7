using UnityEngine;
using Xunit;

// The daily bonus: once a day, when the player comes back to the map from a level, DailyBonus rolls
// the day's reward and PopupBonus hands it out through the reward popup; the next day it comes again.
public class DailyBonusTests : MapTest
{
    // Back on the map from a level (M_GamePlay.Awake allows the daily bonus), then claim what shows.
    void ComeBackToTheMap()
    {
        M_GameData.CanDailyBonusShow = true;
        OpenMap(4f);
    }

    void Claim()
    {
        Click(Popup<PopupBonus>().transform.Find("Scaler/Ordinary/Button_Claim").gameObject);
        ClaimRewards();
        Engine.Run(2f);
    }

    [Fact]
    public void OnceADayARewardIsClaimedAndTheNextDayTheNextOne()
    {
        M_GameData.setLastLevel(Vals.Inst._dailyBonusStartLevel);
        int gold = M_GameData.GetPlayerGold();
        ComeBackToTheMap();
        Claim();   // day 1: gold
        Assert.InRange(M_GameData.GetPlayerGold() - gold, 40, 79);
        Assert.Equal(1, M_GameData.GetDailyBonusID());
        Assert.Equal((int)BonusType.Gold, M_GameData.GetBonusTypes()[0]);

        ComeBackToTheMap();   // the same day: no bonus
        Assert.Null(Popup<DailyBonus>());
        Assert.Null(Popup<PopupBonus>());

        PlayerPrefs.SetInt("TurnRewardTime", PlayerPrefs.GetInt("TurnRewardTime") - 1);   // a day later
        int hammers = M_GameData.getToolCount(M_Tool_Type.Hammer);
        ComeBackToTheMap();
        Claim();   // day 2: a lollipop hammer
        Assert.Equal(hammers + 1, M_GameData.getToolCount(M_Tool_Type.Hammer));
        Assert.Equal(2, M_GameData.GetDailyBonusID());
        Assert.Empty(errors);
    }

    [Fact]
    public void AnAdThatDoesNotPlayToItsEndDoesNotDoubleTheReward()
    {
        M_GameData.setLastLevel(Vals.Inst._dailyBonusStartLevel);
        int gold = M_GameData.GetPlayerGold();
        ComeBackToTheMap();
        GameObject ads = Part(Popup<PopupBonus>(), "Scaler/Ordinary/Button_Ads");
        ads.SetActive(true);   // a video was ready as the popup opened; asked for, it never plays to its end
        Click(ads);
        ClaimRewards();
        Engine.Run(2f);
        Assert.InRange(M_GameData.GetPlayerGold() - gold, 40, 79);
        Assert.Equal(1, M_GameData.GetDailyBonusID());
        Assert.Empty(errors);
    }

    [Fact]
    public void BelowItsLevelThereIsNoDailyBonus()
    {
        M_GameData.setLastLevel(Vals.Inst._dailyBonusStartLevel - 1);
        ComeBackToTheMap();
        Assert.Null(Popup<DailyBonus>());
        Assert.Equal(0, M_GameData.GetDailyBonusID());
    }
}
