// Ads on the stand-ins: the ads SDK comes up and keeps asking, no ad ever fills, so nothing is
// shown and no rewarded video is ever granted: a video button runs its caller's not-ready path.
using System;
using FENNERA;
using SDKAds;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class AdsTests : GameTest
{
    [Fact]
    public void AdsSdkStartsItsPoolsAndNoAdEverFills()
    {
        Engine.FrameTime = 0.1f;
        TestAds screen = Scenes.AdsTestScreen();
        Engine.Run(16f);
        SG_AdsSDK sdk = SG_AdsSDK.Instance;
        Assert.NotNull(sdk.Pool_Video);
        Assert.NotNull(sdk.Pool_Inter);
        // each pool asked twice (at start and 15 s later); each failure put the unit back in the queue
        Assert.Equal(new[] { "YOUR_REWARDED_VIDEO_AD_UNIT_ID" }, sdk.Pool_Video.Pool_WaitLoad);
        Assert.Empty(sdk.Pool_Video.Pool_Loading);
        Assert.Equal(new[] { "YOUR_INTERSTITIAL_AD_UNIT_ID" }, sdk.Pool_Inter.Pool_WaitLoad);
        Assert.False(sdk.isVideoReady);
        Assert.False(sdk.isInterReady);
        Assert.False(screen.transform.Find("VideoReady").gameObject.activeSelf);
        Assert.False(screen.transform.Find("InterReady").gameObject.activeSelf);

        bool granted = false;
        sdk.SetCallBackRuntime(new SG_AdsSDK.CallBackUnit { _AdsType = AdsType.Video, _CallBackType = CallBackType.Complete, _Action = () => granted = true });
        screen.ShowVideo();
        screen.ShowInter();
        screen.ShowBanner(true);
        Engine.Run(1f);
        Assert.False(granted);
    }

    [Fact]
    public void RewardedVideoIsNeverGrantedAndTheDailyCountIsKept()
    {
        Aux_UnityAndroid aux = Glb<Aux_UnityAndroid>.Inst;
        PlayerPrefs.SetInt("lastPlayDay", DateTime.Now.DayOfYear - 1);
        PlayerPrefs.SetInt("rwAdsVideoLeft", 0);

        // a new day gives the day's videos back; still none is ready
        Assert.False(aux.hasAdVideo(true));
        Assert.Equal(Vals.Inst._adVideoMax, PlayerPrefs.GetInt("rwAdsVideoLeft"));

        // the revive button (BuyMovesManager) asks for one anyway: it counts, and never answers
        bool shown = false, ended = false;
        aux.showAdVideo(M_Functions.Event_Count_AdsShow_Video_Revive, () => shown = true, () => ended = true);
        Engine.Run(2f);
        Assert.False(shown);
        Assert.False(ended);
        Assert.Equal(Vals.Inst._adVideoMax - 1, PlayerPrefs.GetInt("rwAdsVideoLeft"));
        Assert.Contains(MetaUnity.GetInstance().Calls, c => c.Key == (int)MetaType.mt_show_reward);

        // with the day's videos used up, the game does not even ask the ads SDK
        PlayerPrefs.SetInt("rwAdsVideoLeft", 0);
        string log = null;
        Application.LogCallback collect = (condition, stack, type) => log += condition + "\n";
        Application.logMessageReceived += collect;
        Assert.False(aux.hasAdVideo(true));
        Application.logMessageReceived -= collect;
        Assert.Contains("今天次数用完", log);
    }

    [Fact]
    public void AnInterstitialAskedForWhileOneIsPlayingKeepsThePlayingOnesEndCallback()
    {
        Aux_UnityAndroid aux = Glb<Aux_UnityAndroid>.Inst;
        string ended = null;
        aux.isAdInterPlaying = false;
        aux.showAdInter(M_Functions.Event_Count_AdsShow_Inter_LevelPass, "main", () => ended += "pass");
        Assert.False(aux.showAdInter(M_Functions.Event_Count_AdsShow_Inter_WakeUp, "main", () => ended += "wake up"));
        aux.OnAdInterClosed();   // the plugin: the playing interstitial closed
        Assert.Equal("pass", ended);
    }

    [Fact]
    public void TheLevelStartGiftsVideoButtonShowsTheNoVideoNoticeAndGivesNoBooster()
    {
        M_GameData.setLastLevel(5);
        M_GameData.rwIsFirstGift = false;   // the first gift was opened: the gift comes in with its own animation
        MapTest.OpenMap();
        Click(MapTest.Button(5).gameObject);
        Engine.Run(2f);
        Transform level = UnityEngine.Object.FindObjectOfType<PopupManager>().transform.Find("Scaler/Scaler/Background_Level");
        int videosLeft = PlayerPrefs.GetInt("rwAdsVideoLeft");

        Click(level.Find("Gift").gameObject);
        Assert.True(level.Find("NoNetwork").gameObject.activeSelf);   // PopupManager.ui_btnGift: no video ready
        Engine.Run(1.5f);
        Assert.False(level.Find("NoNetwork").gameObject.activeSelf);
        Assert.DoesNotContain(true, M_GameData.m_PreItemUse);
        Assert.Equal(videosLeft, PlayerPrefs.GetInt("rwAdsVideoLeft"));   // no video was asked for
    }
}
