// The start (job 1): the title scene built as the host builds it, the cover animation, the privacy notice,
// the sign-in buttons and Guest through the loading screen to the first scene of play.
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

public class TitleTests : GameTest
{
    public TitleTests()
    {
        Engine.FrameTime = 0.05f;
    }

    static bool RunUntil(Func<bool> done, float seconds)
    {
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
        return GameObject.Find(name) != null;
    }

    static void Press(string name)
    {
        Press(GameObject.Find(name));
    }

    [Fact]
    public void NewPlayerAcceptsPrivacyAndGuestLoadsTheFirstLevel()
    {
        SceneManager.LoadScene(0);
        Assert.True(RunUntil(() => Shows("Button_Accept"), 3f));   // the cover's "RC" ended: the privacy notice
        Assert.False(Shows("Button_Guest"));
        Engine.Run(0.5f);
        Press("Button_Accept");
        Assert.True(RunUntil(() => Shows("Button_Guest"), 2f));
        Assert.True(Shows("Button_Connect"));                       // nobody is signed in
        Assert.False(Shows("Button_Play"));
        Assert.True(M_GameData.IsPrivacyProvided);
        Assert.Null(UnityEngine.Object.FindObjectOfType<Popup_Privacy>());

        Press("Button_Guest");
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<LoadingManager>());
        Assert.True(RunUntil(() => SceneManager.GetActiveScene().name != "TitleScene", 4f));
        Assert.Equal("LevelScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ReturningPlayerPastLevelOneSkipsPrivacyAndGoesToTheMap()
    {
        M_GameData.IsPrivacyProvided = true;
        M_GameData.setLastLevel(5);
        SceneManager.LoadScene(0);
        Assert.True(RunUntil(() => Shows("Button_Guest"), 3f));
        Assert.Null(UnityEngine.Object.FindObjectOfType<Popup_Privacy>());
        Press("Button_Guest");
        Press("Button_Guest");                                      // a second press is ignored
        Assert.Single(UnityEngine.Object.FindObjectsOfType<LoadingManager>());
        Assert.True(RunUntil(() => SceneManager.GetActiveScene().name != "TitleScene", 4f));
        Assert.Equal("MapSence", SceneManager.GetActiveScene().name);
    }
}
