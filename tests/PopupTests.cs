// The popups of the title and the map, opened as their callers open them and pressed through their own buttons.
using System;
using System.Collections.Generic;
using System.Reflection;
using Fenrirel.Language;
using FENNERA;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Drives the title and map popups the way the game opens them. Each test either instantiates a
/// prefab or loads a scene, then advances the engine with Engine.Frame or Engine.Run so start-up
/// and animations happen. It presses buttons through Click and checks M_GameData, the shown texts,
/// the server helper or the engine's records. Click finds a child by its transform path, and
/// PressEscape holds Escape down for one frame and up for the next, so the key is seen both ways.
/// Most popups close by hiding their Scaler child after a short run, while the exit popup is
/// destroyed.
/// </summary>
public class PopupTests : GameTest
{
    static void Click(GameObject root, string path)
    {
        // Transform.Find takes a slash path under root, so a wrong path gives null and fails here
        // on .gameObject.
        Press(root.transform.Find(path).gameObject);
    }

    [Fact]
    public void SyncNoKeepsTheFacebookIdAndVipAndClearsTheRestAndYesFailsWithoutServerData()
    {
        // The previous id differs from the current one, which picks the popup's first text, the
        // one for starting a new progress.
        M_GameData.PlayerFBID = "fb-last";
        M_GameData.SetFBID("fb-now");
        M_GameData.SetVIPState(VIPState.Subscribe);
        M_GameData.setLastLevel(12);
        // as TilteManager does when the server has other data
        GameObject popup = Object.Instantiate(Scenes.SyncPrefab());
        // One frame lets the popup start and fill Text_Content before it is read.
        Engine.Frame();
        Text content = Part(popup.transform, "Scaler/Text_Content").GetComponent<Text>();
        Assert.Contains("former progress before. Press NO to start a new progress", content.text);

        // No starts over at level 1 but keeps the VIP state with ads off, marks privacy as given,
        // and copies the current id into PlayerFBID.
        Click(popup, "Scaler/Button_No");
        Assert.Equal("fb-now", M_GameData.GetFBID());
        Assert.Equal("fb-now", M_GameData.PlayerFBID);
        Assert.Equal(VIPState.Subscribe, M_GameData.GetVIPState());
        Assert.False(M_GameData.GetIsPlayAds());
        Assert.True(M_GameData.IsPrivacyProvided);
        Assert.Equal(1, M_GameData.getLastLevel());
        // The check is on Scaler, which the closing animation hides within 0.4 s.
        Engine.Run(0.4f);
        Assert.False(Part(popup.transform, "Scaler").activeSelf);

        // the same player again: Yes asks the server, which has nothing
        GameObject again = Object.Instantiate(Scenes.SyncPrefab());
        Engine.Frame();
        // With both ids now equal, the popup shows its other text.
        Assert.Contains("higher progress before. Press NO to keep present progress", Part(again.transform, "Scaler/Text_Content").GetComponent<Text>().text);
        // Yes asks the server helper, which holds no data here, so it fails and leaves the id
        // unchanged.
        Click(again, "Scaler/Button_Yes");
        Assert.Equal("Fail to synchronize!", Part(again.transform, "Scaler/Text_Content").GetComponent<Text>().text);
        Assert.Equal("fb-now", M_GameData.GetFBID());
        // The failure message needs the longer run of 1 s before Scaler is hidden.
        Engine.Run(1f);
        Assert.False(Part(again.transform, "Scaler").activeSelf);
    }

    [Fact]
    public void ExitAppOpensOnEscapeOnTheTitleShowsItsTextsClosesOnEscapeAndQuits()
    {
        SceneManager.LoadScene(0);
        // One frame lets TilteManager start before Escape is read.
        Engine.Frame();
        TilteManager title = Object.FindObjectOfType<TilteManager>();
        PressEscape();
        ExitAppManager exit = Object.FindObjectOfType<ExitAppManager>();
        Assert.NotNull(exit);
        Assert.True(title.isOpenPop);
        string resume = LanguageManager.GetInstance().GetGameText(LanguageText.Resume);
        // Guards against both texts being empty, which would let the next equality pass for
        // nothing.
        Assert.NotEmpty(resume);
        Assert.Equal(resume, exit.transform.Find("Scaler/Button_Resume/Text").GetComponent<Text>().text);
        Assert.Equal(LanguageManager.GetInstance().GetGameText(LanguageText.QuitGameDetail), exit.transform.Find("Scaler/Text_Describe").GetComponent<Text>().text);
        // A second Escape closes the popup, and after 0.6 s it is destroyed, so Unity's overloaded
        // == reports it as null.
        PressEscape();
        Engine.Run(0.6f);
        Assert.True(exit == null);
        Assert.False(title.isOpenPop);
        Assert.False(Engine.HasQuit);

        PressEscape();
        exit = Object.FindObjectOfType<ExitAppManager>();
        // One frame lets the reopened popup start before its Quit button is pressed.
        Engine.Frame();
        Click(exit.gameObject, "Scaler/Button_Quit");
        Assert.True(Engine.HasQuit);
    }

    static void PressEscape()
    {
        Input.PressKey(KeyCode.Escape);
        Engine.Frame();
        Input.ReleaseKey(KeyCode.Escape);
        Engine.Frame();
    }

    [Fact]
    public void RatingWithFiveStarsOpensTheStorePageAndWithFewerSendsAComment()
    {
        M_GameData.setLastLevel(20);
        SceneManager.LoadScene("MapSence");
        Engine.Run(1f);
        MapsManager map = MapsManager._inst;
        // Winning level 20 twice sets up the rating popup, which appears once the daily bonus
        // closes.
        M_GameData.SetWinLevel(20);
        M_GameData.SetWinLevel(20);
        map.DailyBonusClose();
        PopupManager_Fabulous rating = Object.FindObjectOfType<PopupManager_Fabulous>();
        Assert.NotNull(rating);
        Engine.Run(0.3f);
        // Three stars followed by Fabulous opens the comment popup instead of the store, and the
        // text and the star count 3 reach the server helper as one pair.
        Click(rating.gameObject, "Scaler/Scaler/Background/Star3");
        Click(rating.gameObject, "Scaler/Scaler/Background/Fabulous");
        PopupManager_Comment comment = Object.FindObjectOfType<PopupManager_Comment>();
        comment.transform.Find("Scaler/InputField").GetComponent<InputField>().text = "Too hard";
        Click(comment.gameObject, "Scaler/Button_Comment");
        Assert.Equal(new KeyValuePair<string, int>("Too hard", 3), Assert.Single(FENNERAServerHelper.Instance.Comments));
        Engine.Run(1f);
        Assert.False(rating.transform.Find("Scaler").gameObject.activeSelf);
        Assert.Null(Engine.OpenedURL);

        // A second popup is made from the map's prefab field; five stars opens APPURL, marks the
        // five-star click and clears the ready flag.
        rating = Object.Instantiate(map.m_Popup_Fabulous).GetComponent<PopupManager_Fabulous>();
        Engine.Run(0.3f);
        Click(rating.gameObject, "Scaler/Scaler/Background/Star5");
        Click(rating.gameObject, "Scaler/Scaler/Background/Fabulous");
        Assert.Equal(M_Functions.APPURL, Engine.OpenedURL);
        Assert.True(M_GameData.IsPlayerClickFiveStar);
        Assert.False(M_GameData.GetIsReadyToShowFabulous());
    }

    [Fact]
    public void DebugConsoleShowsTheLastLinesInColourAndFpsCounts()
    {
        // the console is made once per run of the game: start this test's run afresh
        foreach (string name in new[] { "_isInit", "_con" })
        {
            // Resetting the private statics lets logConsole build a new console in this test; the
            // bool goes to false and the other to null.
            FieldInfo f = typeof(DebugConsole).GetField(name, BindingFlags.Static | BindingFlags.NonPublic);
            f.SetValue(null, f.FieldType == typeof(bool) ? (object)false : null);
        }
        "start".logConsole(default(Color), true);
        for (int i = 1; i <= 21; i++)
        {
            ("line " + i).logConsole();
        }
        Text log = GameObject.Find("DebugConsole").transform.Find("Log").GetComponent<Text>();
        string[] lines = log.text.Split('\n');
        Assert.Equal(20, lines.Length);
        // Each line is wrapped in a colour tag written as RGBA hex, and a default colour comes out
        // as white.
        Assert.Equal("<color=#ffffffff>line 2</color>", lines[0]);
        Assert.Equal("<color=#ffffffff>line 21</color>", lines[19]);
        "shop close".logConsole(Color.red, true);
        // Passing true replaces the log, so only the red line is left.
        Assert.Equal("<color=#ff0000ff>shop close</color>", log.text);

        Text fps = Scenes.Object("FPS", null, typeof(Text), typeof(FPS2)).GetComponent<Text>();
        Engine.Run(1f);
        Assert.StartsWith("FPS:", fps.text);
        // The number after the four-character prefix is parsed with the invariant culture, so a
        // decimal point reads the same everywhere, and the range allows for a rate near 60.
        Assert.InRange(float.Parse(fps.text.Substring(4), System.Globalization.CultureInfo.InvariantCulture), 58f, 63f);
    }
}
