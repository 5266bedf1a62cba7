// Sign-in and analytics on the SDK stand-ins: no one signs in here, and every event the game sends
// is recorded with the values the game computed.
using com.adjust.sdk;
using FENNERA;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SdkTests : GameTest
{
    [Fact]
    public void FacebookSignInAnswersNotLoggedInAndTheTitleAndMapStayGuest()
    {
        M_GameData.IsPrivacyProvided = true;
        M_GameData.setLastLevel(5);
        SceneManager.LoadScene(0);
        Engine.Run(1.5f);
        Transform scaler = Object.FindObjectOfType<TilteManager>().transform.Find("Scaler");
        GameObject login = scaler.Find("Button_Connect").gameObject;
        Assert.True(login.activeSelf);

        ExecuteEvents.Execute(login, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        Engine.Run(1f);
        Assert.Equal("Login failed!\r\nTry again later.", Object.FindObjectOfType<GameToast>().transform.Find("Panel/Text").GetComponent<Text>().text);
        Assert.Contains(MetaUnity.GetInstance().Calls, c => c.Key == (int)MetaType.mt_fb_login);
        Assert.False(Glb<Aux_UnityAndroid>.Inst.isFBLoggedIn());
        Assert.Equal(string.Empty, M_GameData.GetFBID());
        Assert.True(login.activeSelf);
        Assert.True(scaler.Find("Button_Guest").gameObject.activeSelf);
        Assert.False(scaler.Find("Button_Play").gameObject.activeSelf);
        Assert.False(scaler.Find("Button_Logout").gameObject.activeSelf);

        // as a guest on to the map: its head (MapsManager.InitHeadImg) keeps the guest's picture
        ExecuteEvents.Execute(scaler.Find("Button_Guest").gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        Engine.Run(6f);
        Assert.Equal("MapSence", SceneManager.GetActiveScene().name);
        Assert.Equal("headGuest", GameObject.Find("MapsManager").transform.Find("UI/HeadImg").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void AnalyticsRecordTheValuesTheGameComputed()
    {
        Aux_UnityAndroid aux = Glb<Aux_UnityAndroid>.Inst;
        // as PopupManager starts a level, PopupManager_Fail fails an activity level, MapsManager's ad gold lands
        aux.umengLevel(612, Aux_UnityAndroid.eUmengLevelState.Start);
        aux.umengLevel(305, Aux_UnityAndroid.eUmengLevelState.Fail, ActivityName.Challenge.ToString(), 0);
        aux.umengBonus_Gold(Aux_UnityAndroid.BonusID_Gold_WatchAds, 50, "default");
        M_GameData.setLastLevel(6);

        Assert.Equal(new[]
        {
            "Progression:Start:Normal:stage03:Level_0612",
            "Progression:Fail:Challenge:Level_0305",
            "Resource:Source:Gold:50:WatchAds:default",
        }, GameAnalytics.Events);
        Assert.Equal(new[] { "YOUR_ADJUST_TOKEN_LEVEL_6" }, Adjust.TrackedEvents);
        Assert.Contains(MetaUnity.GetInstance().Calls, c => c.Key == (int)MetaType.mt_event_level_start && c.Value == "Level_612");
        Assert.Contains(MetaUnity.GetInstance().Calls, c => c.Key == (int)MetaType.mt_event_resource_add && c.Value == "{\"ID\":5,\"golds\":50}");
        Assert.Contains(MetaUnity.GetInstance().Calls, c => c.Key == (int)MetaType.mt_event_player_level && c.Value == "6");
    }
}
