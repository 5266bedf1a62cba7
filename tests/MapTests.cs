using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The map scene as the game starts it: MapsManager's Awake/Start build the level buttons from the
// save and chain the popups; the HUD (HeadInMap, "UIHead") shows gold, hearts and their countdown.
public abstract class MapTest : GameTest
{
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
    protected void OpenMap(float seconds = 2f)
    {
        SceneManager.LoadScene("MapSence");
        Engine.Run(seconds);
    }

    protected static Transform Hud(string path)
    {
        return GameObject.Find("UIHead").transform.Find(path);
    }

    protected static string HudText(string path)
    {
        return Hud(path).GetComponent<Text>().text;
    }

    // Claims what the reward popup shows, with its claim button.
    protected static void ClaimRewards()
    {
        Click(Popup<RewardClaimPopup>()._claimButton.gameObject);
    }
}

public class MapTests : MapTest
{
    static Map_BtnLevel[] Buttons()
    {
        return GameObject.Find("MapsManager").GetComponentsInChildren<Map_BtnLevel>(true);
    }

    static Map_BtnLevel Button(int level)
    {
        return Buttons().Single(b => b.rwIndex == level - 1);
    }

    static bool Locked(int level)
    {
        return Button(level).transform.Find("Lock").gameObject.activeSelf;
    }

    static int StarsShown(int level)
    {
        return Enumerable.Range(0, 3).Count(i => Button(level).transform.Find("Star" + i).GetComponent<Image>().sprite?.name == "starGet");
    }

    static string StartPopupLevel()
    {
        PopupManager[] popups = Object.FindObjectsOfType<PopupManager>();
        return popups.Length == 1 ? popups[0].transform.Find("Scaler/Scaler/Background_Level/Text_Level0").GetComponent<Text>().text : popups.Length + " popups";
    }

    [Fact]
    public void LevelButtonsFollowTheSaveAndOpenTheLevelStartPopup()
    {
        M_GameData.setLastLevel(3);
        M_GameData.setLevelStar(1, 3);
        M_GameData.setLevelStar(2, 1);
        OpenMap();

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
    public void AfterAWinTheNextLevelOpensAndItsPopupFollows()
    {
        // what the victory popup's Next leaves in the save for the map
        M_GameData.setLastLevel(3);
        M_GameData.setLevelStar(2, 2);
        M_GameData.setTurnNextLevel(true);
        M_GameData.setIsOpenNewLevel(true);
        OpenMap(6f);

        Assert.False(M_GameData.getIsOpenNewLevel());
        Assert.Equal(2, StarsShown(2));
        Assert.Equal("Level 3", StartPopupLevel());
        Assert.Empty(errors);
    }

    [Fact]
    public void HudShowsGoldHeartsCountdownAndUnlimitedLives()
    {
        M_GameData.setLastLevel(3);
        M_GameData.AddPlayerGold(500 - M_GameData.GetPlayerGold());
        M_GameData.setHeartUse(true);   // a level was started: a heart is spent
        M_GameData.UpdateHeart();
        OpenMap();

        Assert.Equal("500", HudText("Scaler/Head/Golds/Text_Gold"));
        Assert.Equal("4", HudText("Scaler/Head/Heart/Text_Heart"));
        string countdown = HudText("Scaler/Head/Heart/Text_Timer");
        Engine.Run(2f);
        Assert.NotEqual(countdown, HudText("Scaler/Head/Heart/Text_Timer"));

        M_GameData.SetUnlimitedLivesTimeStamp(1800);
        GameObject.Find("UIHead").GetComponent<HeadInMap>().checkTime();
        Assert.False(Hud("Scaler/Head/Heart/Text_Heart").gameObject.activeSelf);
        Assert.True(Hud("Scaler/Head/Heart/Heart_Image/Image").gameObject.activeSelf);
        Click(Hud("Scaler/Head/Heart").gameObject);   // with unlimited lives the hearts button does nothing
        Assert.Null(Popup<GetMoreManager>());

        Click(Hud("Scaler/Head/Golds").gameObject);
        Assert.NotNull(Popup<ShopManager>());
        Assert.Empty(errors);
    }
}
