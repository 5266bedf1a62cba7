// Analytics on the SDK stand-ins: every event the game sends is recorded with the values the game computed
// (the sign-in that answers not logged in is in TitleTests).
using com.adjust.sdk;
using FENNERA;
using GameAnalyticsSDK;
using UnityEngine;
using Xunit;

public class SdkTests : GameTest
{
    [Fact]
    public void AnalyticsRecordTheValuesTheGameComputed()
    {
        Aux_UnityAndroid aux = Glb<Aux_UnityAndroid>.Inst;
        // as PopupManager starts a level, PopupManager_Fail fails an activity level, MapsManager's ad gold lands
        aux.umengLevel(612, Aux_UnityAndroid.eUmengLevelState.Start);
        aux.umengLevel(305, Aux_UnityAndroid.eUmengLevelState.Fail, ActivityName.Challenge.ToString(), 0);
        aux.umengBonus_Gold(Aux_UnityAndroid.BonusID_Gold_WatchAds, 50, "default");
        M_GameData.setLastLevel(6);

        // Level 612 falls in stage03 and is padded to four digits; an activity level's name
        // replaces Normal and its event carries no stage.
        Assert.Equal(new[]
        {
            "Progression:Start:Normal:stage03:Level_0612",
            "Progression:Fail:Challenge:Level_0305",
            "Resource:Source:Gold:50:WatchAds:default",
        }, GameAnalytics.Events);
        // Setting the last level to 6 is enough to send this event and the player-level event with
        // "6".
        Assert.Equal(new[] { "YOUR_ADJUST_TOKEN_LEVEL_6" }, Adjust.TrackedEvents);
        // MetaUnity gets the level unpadded (Level_612), unlike the four-digit name above.
        Assert.Contains(MetaUnity.GetInstance().Calls, c => c.Key == (int)MetaType.mt_event_level_start && c.Value == "Level_612");
        Assert.Contains(MetaUnity.GetInstance().Calls, c => c.Key == (int)MetaType.mt_event_resource_add && c.Value == "{\"ID\":5,\"golds\":50}");
        Assert.Contains(MetaUnity.GetInstance().Calls, c => c.Key == (int)MetaType.mt_event_player_level && c.Value == "6");
    }
}
