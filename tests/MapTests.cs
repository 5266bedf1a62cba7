using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The map scene as the game starts it: MapsManager's Awake/Start build the level buttons from the
// save and chain the popups; the HUD (HeadInMap, "UIHead") shows gold, hearts and their countdown.
// The features that come at their levels: the joker's gift (Map_GiftJoker, the gift box and its pack,
// PopupPackInMap), the new items on the level buttons (NewItemInMap), the daily gold chests the joker
// drops (Map_GoldChest), the map guide of the level-start gift (GuideManager_Map), and the per-level
// moves offset that MapOffsetTest reads for the level.
public abstract class MapTest : GameTest
{
    /// <summary>
    /// Every error or exception the game logs while a test runs lands here as message and stack
    /// trace. Each test ends by asserting the list is empty.
    /// </summary>
    protected readonly List<string> errors = new List<string>();

    protected MapTest()
    {
        Application.logMessageReceived += (c, s, t) =>
        {
            if (t == LogType.Exception || t == LogType.Error)
                errors.Add(c + "\n" + s);
        };
    }

    // Loads the map and lets its Start and popup chain run.
    internal static void OpenMap(float seconds = 2f)
    {
        SceneManager.LoadScene("MapSence");
        Engine.Run(seconds);
    }

    internal static Map_BtnLevel[] Buttons()
    {
        return GameObject.Find("MapsManager").GetComponentsInChildren<Map_BtnLevel>(true);
    }

    // The map's button of the level.
    internal static Map_BtnLevel Button(int level)
    {
        // rwIndex counts from 0, so level 1 is rwIndex 0. Single fails when the map has no button
        // of the level, or more than one.
        return Buttons().Single(b => b.rwIndex == level - 1);
    }

    protected static Transform Hud(string path)
    {
        return GameObject.Find("UIHead").transform.Find(path);
    }

    protected static string HudText(string path)
    {
        return Hud(path).GetComponent<Text>().text;
    }

    // What a player back from a level who has had today's daily bonus has: the map does not roll it again.
    protected static void BackFromALevelWithTodaysBonusTaken()
    {
        M_GameData.CanDailyBonusShow = true;
        // The stored value is the timestamp divided by DayOnSeconds with the fraction dropped. It
        // is therefore the same number at any time within the current span of that length.
        PlayerPrefs.SetInt("TurnRewardTime", (int)(M_Functions.GetTimeStampToInt64() / M_Functions.DayOnSeconds));
    }

    // The activities' popups that come before the map steps on (the day's first energy activity, a new
    // activity's start): the player closes each (its close, or its OK where it has no close).
    protected static void CloseTheActivityPopups()
    {
        // At most four popups are closed. The loop ends early once no activity popup is left, or
        // none with a close or OK button.
        for (int i = 0; i < 4; i++)
        {
            // Only root objects whose type name starts with "Activity" count; ActivityManage is
            // excluded.
            MonoBehaviour popup = Object.FindObjectsOfType<MonoBehaviour>().FirstOrDefault(m => m.transform.parent == null && m.GetType().Name.StartsWith("Activity") && !(m is ActivityManage));
            Transform button = popup == null ? null : popup.GetComponentsInChildren<Transform>().FirstOrDefault(t => t.name == "Button_Close" || t.name == "Button_Ok");
            if (button == null)
                return;
            Click(button.gameObject);
            // This gives the closing popup time to go and the next one time to come up.
            Engine.Run(1.5f);
        }
    }

    // Claims what the reward popup shows, with its claim button.
    protected static void ClaimRewards()
    {
        Click(Popup<RewardClaimPopup>()._claimButton.gameObject);
    }
}

public class MapTests : MapTest
{
    static bool Locked(int level)
    {
        return Button(level).transform.Find("Lock").gameObject.activeSelf;
    }

    static int StarsShown(int level)
    {
        // A star child with no sprite counts as not shown.
        return Enumerable.Range(0, 3).Count(i => Button(level).transform.Find("Star" + i).GetComponent<Image>().sprite?.name == "starGet");
    }

    static string StartPopupLevel()
    {
        PopupManager[] popups = Object.FindObjectsOfType<PopupManager>();
        // Any other number of popups gives a text such as "2 popups", so a failing assertion shows
        // the count.
        return popups.Length == 1 ? popups[0].transform.Find("Scaler/Scaler/Background_Level/Text_Level0").GetComponent<Text>().text : popups.Length + " popups";
    }

    [Fact]
    public void LevelButtonsFollowTheSaveAndOpenTheLevelStartPopup()
    {
        M_GameData.setLastLevel(3);
        M_GameData.setLevelStar(1, 3);
        M_GameData.setLevelStar(2, 1);
        OpenMap();

        // There is one button per level of the map: 30.
        Assert.Equal(30, Buttons().Length);
        Assert.Equal(3, StarsShown(1));
        Assert.Equal(1, StarsShown(2));
        Assert.False(Locked(3));
        Assert.True(Locked(4));

        Click(Button(4).gameObject);   // a locked level does nothing
        Assert.Empty(Object.FindObjectsOfType<PopupManager>());

        Click(Button(2).gameObject);
        Assert.Equal("Level 2", StartPopupLevel());
        Assert.Empty(errors);
    }

    [Fact]
    public void HudShowsGoldHeartsCountdownAndUnlimitedLives()
    {
        M_GameData.setLastLevel(3);
        // The difference is added, so the gold is 500 whatever the save held.
        M_GameData.AddPlayerGold(500 - M_GameData.GetPlayerGold());
        M_GameData.setHeartUse(true);   // a level was started: a heart is spent
        M_GameData.UpdateHeart();
        OpenMap();

        Assert.Equal("500", HudText("Scaler/Head/Golds/Text_Gold"));
        Assert.Equal("4", HudText("Scaler/Head/Heart/Text_Heart"));
        string countdown = HudText("Scaler/Head/Heart/Text_Timer");
        Engine.Run(2f);
        // The countdown runs while a heart is missing, so two seconds later it reads differently.
        Assert.NotEqual(countdown, HudText("Scaler/Head/Heart/Text_Timer"));

        M_GameData.SetUnlimitedLivesTimeStamp(1800);
        // checkTime is called directly so the HUD shows the unlimited lives at once.
        GameObject.Find("UIHead").GetComponent<HeadInMap>().checkTime();
        Assert.False(Hud("Scaler/Head/Heart/Text_Heart").gameObject.activeSelf);
        Assert.True(Hud("Scaler/Head/Heart/Heart_Image/Image").gameObject.activeSelf);
        Click(Hud("Scaler/Head/Heart").gameObject);   // with unlimited lives the hearts button does nothing
        Assert.Null(Popup<GetMoreManager>());

        Click(Hud("Scaler/Head/Golds").gameObject);
        Assert.NotNull(Popup<ShopManager>());
        Assert.Empty(errors);
    }

    // What a win leaves in the save for the map: the new last level, opened and to be stepped to.
    static void AfterAWinOpens(int level)
    {
        M_GameData.setLastLevel(level);
        // The level before the new last one carries stars, as a win leaves it.
        M_GameData.setLevelStar(level - 1, 2);
        M_GameData.setTurnNextLevel(true);
        M_GameData.setIsOpenNewLevel(true);
        BackFromALevelWithTodaysBonusTaken();
    }

    static Transform Maps(string path)
    {
        return GameObject.Find("MapsManager").transform.Find(path);
    }

    static Map_GiftJoker Joker()
    {
        return GameObject.Find("MapsManager").GetComponentsInChildren<Map_GiftJoker>(true).Single();
    }

    static int[] NewItemLevels()
    {
        return GameObject.Find("MapsManager").GetComponentsInChildren<NewItemInMap>(true).Select(t => t.transform.parent.GetComponent<Map_BtnLevel>().rwIndex + 1).OrderBy(l => l).ToArray();
    }

    [Fact]
    public void AtTheGiftLevelTheJokersGiftBoxOpensItsPackOnceThenTheJokerJumpsOnAndTheLevelOpens()
    {
        // level 4 (as level 1: twelve greens) won by play, then Next: the map opens the gift level
        M_GameData.setLastLevel(Vals.Inst._giftStartLevel - 1);
        // Every level before the one won below gets three stars.
        for (int level = 1; level < Vals.Inst._giftStartLevel - 1; level++)
            M_GameData.setLevelStar(level, 3);
        BackFromALevelWithTodaysBonusTaken();
        M_GamePlay board = LevelBoard.Open(Vals.Inst._giftStartLevel - 1);
        // Eleven greens are counted already, so the green line below completes the goal.
        LevelManager.Instance.m_UIHeadManager.addOwnCount(1, 11);
        // With zero seconds here, the 30 below cover the win, its popup and Next.
        LevelBoard.LineUp(board, 0, 4, M_ItemColor.Color_G, 0f);
        Engine.Run(30f);
        Click(Popup<PopupManager_Victory>().transform.Find("Scaler/Scaler/Button_Next").gameObject);
        Engine.Run(18f);
        Assert.True(Maps("GiftBox").gameObject.activeSelf);   // the joker threw its gift box: the map waits for it
        Assert.True(Joker().gameObject.activeSelf);
        Click(Button(3).gameObject);   // meanwhile the map takes no level press
        Assert.Empty(Object.FindObjectsOfType<PopupManager>());

        Click(Maps("GiftBox").gameObject);
        Engine.Run(2f);
        Assert.Null(Maps("GiftBox"));
        PopupPackInMap pack = Object.FindObjectsOfType<PopupPackInMap>().Single();   // one pack
        Assert.Equal(Vals.Inst._giftStartLevel, M_GameData.GiftLevel);
        Assert.Empty(Object.FindObjectsOfType<PopupManager>());

        Click(pack.transform.Find("Scaler/Button_Close").gameObject);
        Engine.Run(10f);
        Assert.Null(Popup<PopupPackInMap>());
        // The joker's parent is now the cloud of the button of level _giftGoldLevel.
        Assert.Same(Button(Vals.Inst._giftGoldLevel).rwOnCloud.transform, Joker().transform.parent);   // it waits at the next gift
        Assert.Equal("Level " + Vals.Inst._giftStartLevel, StartPopupLevel());

        AfterAWinOpens(Vals.Inst._giftStartLevel);   // the same level opened again: its gift was given
        OpenMap(12f);
        Assert.False(Maps("GiftBox").gameObject.activeSelf);
        Assert.Null(Popup<PopupPackInMap>());
        Assert.Equal("Level " + Vals.Inst._giftStartLevel, StartPopupLevel());
        Assert.Empty(errors);
    }

    [Fact]
    public void ANewItemShowsOnItsLevelsAndIsUnlockedOnceWhenItsLevelOpens()
    {
        int level = Vals.Inst._toolUnlockLevels[0];
        AfterAWinOpens(level);
        OpenMap(2f);
        // Level 8 drops from this list below, so the test relies on _toolUnlockLevels[0] being 8.
        Assert.Equal(new[] { 8, 9, 11, 12, 13, 17, 21 }, NewItemLevels());
        Assert.Equal("NewItem" + level, Button(level).gameObject.GetComponentsInChildren<NewItemInMap>(true).Single().transform.Find("Icon").GetComponent<Image>().sprite.name);

        CloseTheActivityPopups();
        Engine.Run(6f);
        Assert.Equal(new[] { 9, 11, 12, 13, 17, 21 }, NewItemLevels());
        Assert.Equal("Level " + level, StartPopupLevel());

        M_GameData.setTurnNextLevel(false);   // back on the map: the unlocked item does not show again
        OpenMap(2f);
        Assert.Equal(new[] { 9, 11, 12, 13, 17, 21 }, NewItemLevels());
        Assert.Empty(errors);
    }

    [Fact]
    public void OnceADayTheJokerDropsThreeGoldChestsOnTheLevelsAhead()
    {
        // Map 1 holds the levels after the first chapter's 30, such as 31 and 35.
        M_GameData.GameMapID = 1;
        M_GameData.setLastLevel(35);
        BackFromALevelWithTodaysBonusTaken();
        OpenMap(3f);
        CloseTheActivityPopups();
        Engine.Run(12f);
        Map_GoldChest[] chests = GameObject.Find("MapsManager").GetComponentsInChildren<Map_GoldChest>(true);
        Assert.Equal(new[] { 1, 2, 3 }, chests.Select(c => c.m_index).OrderBy(i => i));

        OpenMap(12f);   // the same day: no chests
        Assert.Empty(GameObject.Find("MapsManager").GetComponentsInChildren<Map_GoldChest>(true));
        Assert.Empty(errors);
    }

    [Fact]
    public void TheFirstLevelStartGiftShowsTheMapGuideATapEndsItAndItDoesNotComeAgain()
    {
        // The last level is one past the gift level, so the gift level's button is open.
        M_GameData.setLastLevel(Vals.Inst._giftAdsLevel + 1);
        OpenMap();
        Click(Button(Vals.Inst._giftAdsLevel).gameObject);
        Engine.Run(2f);
        GuideManager_Map guide = Popup<GuideManager_Map>();
        Assert.Equal(LanguageManager.GetInstance().GetGameText(LanguageText.Guide_Booster_Ads), guide.transform.Find("Canvas_Active/Scaler_NO/HeroUI/GuideText/Text").GetComponent<Text>().text);

        // A tap anywhere: one frame with the button down.
        Input.PressMouseButton(0);
        Engine.Frame();
        Input.ReleaseMouseButton(0);
        Engine.Run(1f);
        Assert.Null(Popup<GuideManager_Map>());
        Assert.True(M_GameData.HasGiftAdsGuided);

        OpenMap();
        Click(Button(Vals.Inst._giftAdsLevel).gameObject);
        Engine.Run(2f);
        Assert.NotNull(Popup<PopupManager>());
        Assert.Null(Popup<GuideManager_Map>());
        Assert.Empty(errors);
    }

    [Fact]
    public void TheLevelAfterTheFirstChapterOpensFromTheMapWithItsOwnFileAndCanBeWon()
    {
        M_GameData.GameMapID = 1;
        // Level 31, the first after the first map's 30 buttons, is the last one reached.
        M_GameData.setLastLevel(31);
        BackFromALevelWithTodaysBonusTaken();
        OpenMap(3f);
        CloseTheActivityPopups();
        Click(Button(31).gameObject);
        Engine.Run(1.5f);
        Click(Part(Popup<PopupManager>(), "Scaler/Scaler/Background_Level/Play"));
        // There is no time limit; the loop waits for the scene as long as it takes.
        while (SceneManager.GetActiveScene().name != "LevelScene")
            Engine.Frame();
        // The seed is set after the scene change here, since Open is not used.
        Random.InitState(7);
        Engine.Run(5f);
        M_GamePlay board = M_GamePlay.Instance;
        Assert.Equal(31, M_GameData.getMapLevel());
        Assert.Equal(20, LevelManager.Instance.getSteps());   // the file's 20 moves, not the board's default
        LevelManager.Instance.m_UIHeadManager.addOwnCount(1, 11);   // a plain level: the goal is in reach
        LevelBoard.LineUp(board, 0, 4, M_ItemColor.Color_G, 0f);
        Engine.Run(30f);
        Assert.NotNull(Popup<PopupManager_Victory>());
        // The win moves the last level from 31 to 32.
        Assert.Equal(32, M_GameData.getLastLevel());
        Assert.Empty(errors);
    }

    [Fact]
    public void ALevelsMovesTakeItsMapOffsetAndACutIsKeptToAFifth()
    {
        // the offsets the map file lists per level (level 1 has 20 moves, level 2 has 25)
        Engine.RegisterResource("LevelRes/Maps/MapLevelInfo/LevelOffset", new TextAsset("1 : 3\n2 : -10\n"));
        LevelBoard.Open(1);
        // 20 + 3.
        Assert.Equal(23, LevelManager.Instance.getSteps());
        // A fifth of 25 is 5, so the moves are 25 - 5 = 20 rather than 25 - 10 = 15.
        LevelBoard.Open(2);
        Assert.Equal(20, LevelManager.Instance.getSteps());   // -10 of 25 is more than a fifth: only 5 are cut
        Assert.Empty(errors);
    }
}
