// The start: the title scene built as the host builds it, the cover animation, the privacy notice (its
// text by language), the sign-in buttons (Facebook's answers not logged in: a toast) and Guest through the
// loading screen to the first scene of play.
using System;
using FENNERA;
using Fenrirel.Language;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class TitleTests : GameTest
{
    public TitleTests()
    {
        // All frames here are 0.05 s; RunUntil counts its time in these steps.
        Engine.FrameTime = 0.05f;
    }

    static bool RunUntil(Func<bool> done, float seconds)
    {
        // The condition is checked before each frame and once more at the limit, and the loop
        // returns at the first frame it holds.
        for (float t = 0f; t < seconds; t += Engine.FrameTime)
        {
            if (done())
                return true;
            Engine.Frame();
        }
        return done();
    }

    static bool Shows(string name)
    {
        // GameObject.Find finds only active objects, so a hidden button does not show.
        return GameObject.Find(name) != null;
    }

    static void Press(string name)
    {
        Press(GameObject.Find(name));
    }

    [Fact]
    public void NewPlayerReadsAndAcceptsPrivacyAndGuestLoadsTheFirstLevel()
    {
        SceneManager.LoadScene(0);
        Assert.True(RunUntil(() => Shows("Button_Accept"), 3f));   // the cover's "RC" ended: the privacy notice
        // Guest appears only once privacy is accepted.
        Assert.False(Shows("Button_Guest"));
        Engine.Run(0.5f);
        // its text follows the language
        Transform content = UnityEngine.Object.FindObjectOfType<Popup_Privacy>().transform.Find("Popup/Content");
        GameObject en = content.Find("Content_EN").gameObject;
        GameObject zh = content.Find("Content_ZH").gameObject;
        Assert.True(en.activeSelf && !zh.activeSelf);
        // The switch of language takes effect at once, with no frame run, and the content box
        // takes the Chinese text's size; the finally puts English back even if an assertion fails.
        LanguageUtil.instance.languageType = LanguageType.CN;
        try
        {
            Assert.True(zh.activeSelf && !en.activeSelf);
            Assert.Equal(zh.GetComponent<RectTransform>().sizeDelta, content.GetComponent<RectTransform>().sizeDelta);
        }
        finally
        {
            LanguageUtil.instance.languageType = LanguageType.EN;
        }
        Press("Button_Accept");
        Assert.True(RunUntil(() => Shows("Button_Guest"), 2f));
        Assert.True(Shows("Button_Connect"));                       // nobody is signed in
        Assert.False(Shows("Button_Play"));
        Assert.True(M_GameData.IsPrivacyProvided);
        // Accepting also allows personal information to be collected for MoPub.
        Assert.True(MoPubAndroid.CanCollectPersonalInfo);
        Assert.Null(UnityEngine.Object.FindObjectOfType<Popup_Privacy>());

        Press("Button_Guest");
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<LoadingManager>());
        Assert.True(RunUntil(() => SceneManager.GetActiveScene().name != "TitleScene", 4f));
        // A new player goes from the loading screen straight into a level; a returning player past
        // level one goes to the map.
        Assert.Equal("LevelScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ReturningPlayerPastLevelOneSkipsPrivacyFailsToSignInAndAsAGuestGoesToTheMap()
    {
        M_GameData.IsPrivacyProvided = true;
        M_GameData.setLastLevel(5);
        SceneManager.LoadScene(0);
        Assert.True(RunUntil(() => Shows("Button_Guest"), 3f));
        Assert.Null(UnityEngine.Object.FindObjectOfType<Popup_Privacy>());

        // Facebook sign-in answers not logged in: a toast comes down with the notice, stays and goes; the player stays a guest
        Press("Button_Connect");
        Engine.Run(0.6f);
        GameToast toast = UnityEngine.Object.FindObjectOfType<GameToast>();
        RectTransform panel = toast.transform.Find("Panel").GetComponent<RectTransform>();
        // After 0.6 s the panel has come down to y 400 and is fully shown; it is still there at
        // 1.4 s and gone by 2.2 s.
        Assert.Equal(400f, panel.anchoredPosition.y, 3);
        Assert.Equal(1f, panel.GetComponent<CanvasGroup>().alpha, 3);
        Assert.Equal("Login failed!\r\nTry again later.", panel.Find("Text").GetComponent<Text>().text);
        Assert.Equal(LanguageManager.GetInstance().GetGameText(LanguageText.Notice), panel.Find("Text_Title").GetComponent<Text>().text);
        Assert.Contains(MetaUnity.GetInstance().Calls, c => c.Key == (int)MetaType.mt_fb_login);
        Assert.False(Glb<Aux_UnityAndroid>.Inst.isFBLoggedIn());
        Assert.Equal(string.Empty, M_GameData.GetFBID());
        Assert.True(Shows("Button_Connect"));
        Assert.False(Shows("Button_Play"));
        Assert.False(Shows("Button_Logout"));
        Engine.Run(0.8f);
        Assert.True(toast != null);
        Engine.Run(0.8f);
        Assert.True(toast == null);

        Press("Button_Guest");
        // Only one loading screen is opened for two presses.
        Press("Button_Guest");                                      // a second press is ignored
        Assert.Single(UnityEngine.Object.FindObjectsOfType<LoadingManager>());
        Assert.True(RunUntil(() => SceneManager.GetActiveScene().name != "TitleScene", 4f));
        Assert.Equal("MapSence", SceneManager.GetActiveScene().name);
        Engine.Run(2f);   // the map's head (MapsManager.InitHeadImg) keeps the guest's picture
        Assert.Equal("headGuest", GameObject.Find("MapsManager").transform.Find("UI/HeadImg").GetComponent<Image>().sprite.name);
    }
}
