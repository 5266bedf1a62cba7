// The end of a level on the level scene: the victory popup (stars, score, last level, the golden pig, Next and
// Replay), buying moves when they run out, the fail popup (Try again, Close) and leaving the level from the menu;
// every scene change goes through the loading screen (LoadingManager).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// A level played from the level scene, with the game time a win or a fail needs.
public abstract class LevelTest : GameTest
{
    /// <summary>
    /// Only exceptions are collected, each with its stack. Errors and warnings logged by the game
    /// do not fail a test.
    /// </summary>
    protected readonly List<string> errors = new List<string>();

    protected LevelTest()
    {
        // At 0.05 s a frame, a run of 30 s is 600 frames.
        Engine.FrameTime = 0.05f;
        Application.logMessageReceived += (c, s, t) =>
        {
            if (t == LogType.Exception)
                errors.Add(c + "\n" + s);
        };
    }

    protected static string Scene()
    {
        return SceneManager.GetActiveScene().name;
    }

    // The popup's gold bar opens the shop, where 320 gold are bought (billing set paid by the test).
    protected static void BuyGoldThroughTheGoldBar(Component popup)
    {
        Click(Part(popup, "Gold"));
        // Set paid before the shop button is clicked; otherwise billing answers unpaid and nothing
        // is bought.
        FENNERA.FENNERA_IAPManager.SetPaidForTest("com.candy.bomb.crush.free.coins320");
        Click(Part(Popup<ShopManager>(), "Scaler/Buttons/Button_coins320"));
        // The bought gold reaches the player only through the claim button.
        Click(Popup<RewardClaimPopup>()._claimButton.gameObject);
        Engine.Run(2f);
    }

    // The shop's close, and the time the shop takes to go out.
    protected static void CloseTheShop()
    {
        Click(Part(Popup<ShopManager>(), "Scaler/Top/Button_Close"));
        Engine.Run(1.5f);
    }

    // 11 of level 1's 12 greens already collected; a swap lines up the last three.
    protected static void WinLevelOne(M_GamePlay board)
    {
        // Goal 1 gets 11 of its 12. The three lined up next complete it.
        LevelManager.Instance.m_UIHeadManager.addOwnCount(1, 11);
        LevelBoard.LineUp(board, 0, 4, M_ItemColor.Color_G, 0f);
    }

    // Two moves left, both played: the moves run out before the goals are met.
    protected static void RunOutOfMoves(M_GamePlay board)
    {
        LevelManager level = LevelManager.Instance;
        // Adds the difference, so exactly 2 moves are left whatever the count was.
        level.AddSteps(2 - level.getSteps());
        for (int i = 0; i < 2; i++)
        {
            Assert.True(LevelBoard.FindSwap(board, true, out Cell a, out Cell b));
            LevelBoard.Swap(board, a, b);
            // Each move is given 6 s to settle before the next swap is looked for.
            Engine.Run(6f);
        }
    }
}

public class LevelEndTests : LevelTest
{
    [Fact]
    public void AWinKeepsStarsAndScoreRaisesTheLastLevelAndNextNeedsAHeartThenOpensTheNextLevelFromTheMap()
    {
        M_GamePlay board = LevelBoard.Open(1);
        WinLevelOne(board);
        // Time for the match, the cascades and the victory popup to come up.
        Engine.Run(30f);

        PopupManager_Victory victory = Popup<PopupManager_Victory>();
        Assert.Equal("Level 1", Part(victory, "Scaler/Scaler/Background_Level/Text_Level").GetComponent<Text>().text);
        int stars = LevelManager.Instance.m_UIHeadManager.lightStar;
        Assert.True(stars >= 1);
        Assert.Equal(stars, M_GameData.getLevelStar(1));
        Assert.Equal(LevelManager.Instance.m_scoreInLevel, M_GameData.GetLevelScore(1));
        // Winning level 1 as the last level opens level 2.
        Assert.Equal(2, M_GameData.getLastLevel());
        Assert.Equal(0, M_GameData.FailTimes);
        Assert.False(Part(victory, "Scaler/Scaler/GoldenPig").activeSelf);   // the pig starts past its level
        GameObject next = Part(victory, "Scaler/Scaler/Button_Next");
        Assert.True(next.activeSelf);

        M_GameData.setHeart(0);   // no heart: Next does nothing
        Click(next);
        Engine.Run(4f);
        // Still on the level scene after 4 s: nothing was loaded.
        Assert.Equal("LevelScene", Scene());

        M_GameData.setHeart(5);
        Click(next);
        // Set by Next, and cleared once the map has opened the new level, as the asserts below
        // check.
        Assert.True(M_GameData.getIsOpenNewLevel());
        Engine.Run(10f);   // the loading screen, then the map opens the new level's lock and its popup
        Assert.Equal("MapSence", Scene());
        Assert.False(M_GameData.getIsOpenNewLevel());
        PopupManager start = Popup<PopupManager>();
        Assert.Equal("Level 2", Part(start, "Scaler/Scaler/Background_Level/Text_Level0").GetComponent<Text>().text);
        Assert.Empty(errors);
    }

    [Fact]
    public void PastThePigsLevelTheNewStarsFillTheGoldenPigAndReplayPlaysTheSameLevelAgain()
    {
        M_GameData.setLastLevel(Vals.Inst._goldenPigLevel + 1);
        M_GameData.SetGoldenPigCoinNum(100);
        M_GamePlay board = LevelBoard.Open(1);
        WinLevelOne(board);
        Engine.Run(30f);

        int stars = LevelManager.Instance.m_UIHeadManager.lightStar;
        // Coins = the 100 set before + stars x coinNumPerStar.
        int coins = 100 + stars * Vals.Inst.coinNumPerStar;
        PopupManager_Victory victory = Popup<PopupManager_Victory>();
        Assert.Equal(coins, M_GameData.GetGoldenPigCoinNum());
        Assert.True(Part(victory, "Scaler/Scaler/GoldenPig").activeSelf);
        Assert.Equal(coins + "/" + Vals.Inst.goldenPigTotalAmount, Part(victory, "Scaler/Scaler/GoldenPig/Progress/Text").GetComponent<Text>().text);
        Assert.True(Part(victory, "Scaler/Scaler/Button_Next").activeSelf);
        Assert.Equal(Vals.Inst._goldenPigLevel + 1, M_GameData.getLastLevel());   // a replayed level does not raise it

        Click(Part(victory, "Scaler/Scaler/Button_Replay"));
        Engine.Run(6f);
        Assert.Equal("LevelScene", Scene());
        Assert.Null(Popup<PopupManager_Victory>());
        // Replay loads the same level: map level 1 with a fresh 20 moves.
        Assert.Equal(1, M_GameData.getMapLevel());
        Assert.Equal(20, LevelManager.Instance.getSteps());
        Assert.Empty(errors);
    }

    [Fact]
    public void BuyingMovesCosts80DoublingEachTimeVipPaysLessAndTooLittleGoldOpensTheShop()
    {
        M_GamePlay board = LevelBoard.Open(1);
        // Gold set to exactly 100.
        M_GameData.AddPlayerGold(100 - M_GameData.GetPlayerGold());
        RunOutOfMoves(board);

        BuyMovesManager buy = Popup<BuyMovesManager>();
        Assert.Equal("80", Part(buy, "Scaler/Scaler/Background_Level/PlayOn/GoldBar/Text_Count").GetComponent<Text>().text);
        Click(Part(buy, "Scaler/Scaler/Background_Level/PlayOn"));
        Engine.Run(2f);
        // 100 - 80 = 20 gold, and the 0 moves become 5.
        Assert.Equal(20, M_GameData.GetPlayerGold());
        Assert.Equal(5, LevelManager.Instance.getSteps());
        Assert.Equal("5", GameObject.Find("UIHead").transform.Find("Scaler/bgFrame/Step_Text").GetComponent<Text>().text);
        Assert.Null(Popup<BuyMovesManager>());
        Assert.Equal(M_GameState.playing, board.m_gameState);

        M_GameData.SetVIPState(VIPState.Subscribe);
        // The second purchase in the level doubles the price to 160.
        RunOutOfMoves(board);
        buy = Popup<BuyMovesManager>();
        Assert.Equal("128", Part(buy, "Scaler/Scaler/Background_Level/PlayOn/GoldBar/Text_Count").GetComponent<Text>().text);   // 160, VIP -20%
        Assert.False(Part(buy, "Scaler/ads/NewAds").activeSelf);   // the ads stand-in has no video to offer
        Click(Part(buy, "Scaler/Scaler/Background_Level/PlayOn"));
        // 20 gold is less than 128: nothing is paid, the moves stay at 0, the popup stays and the
        // shop opens over it.
        Assert.Equal(20, M_GameData.GetPlayerGold());
        Assert.Equal(0, LevelManager.Instance.getSteps());
        Assert.NotNull(Popup<BuyMovesManager>());

        // the shop closes over the popup, whose gold bar opens it again; its gold follows a purchase
        Engine.Run(1f);
        CloseTheShop();
        Assert.Null(Popup<ShopManager>());
        BuyGoldThroughTheGoldBar(buy);
        // 20 + 320 = 340, and the popup's own gold bar shows it.
        Assert.Equal("340", Part(buy, "Gold/Text_Gold").GetComponent<Text>().text);
        CloseTheShop();
        // 340 covers 128, so the moves are bought this time.
        Click(Part(buy, "Scaler/Scaler/Background_Level/PlayOn"));
        Engine.Run(2f);
        Assert.Equal(5, LevelManager.Instance.getSteps());
        Assert.Equal(M_GameState.playing, board.m_gameState);
        Assert.Null(Popup<ShopManager>());
        Assert.Empty(errors);
    }

    // Fails level 1: its moves run out, the buy-moves popup is closed.
    PopupManager_Fail Fail(M_GamePlay board)
    {
        RunOutOfMoves(board);
        // With no moves left, closing the buy-moves popup fails the level. The fail popup is up
        // after 8 s.
        Click(Part(Popup<BuyMovesManager>(), "Scaler/Scaler/Background_Level/Button_Close"));
        Engine.Run(8f);
        return Popup<PopupManager_Fail>();
    }

    [Fact]
    public void AFailCountsTakesTheHeartAndTryAgainNeedsAHeartThenOpensTheLevelStartPopupAndPlaysTheLevelAgain()
    {
        M_GamePlay board = LevelBoard.Open(1);
        PopupManager_Fail fail = Fail(board);
        Assert.Null(Popup<BuyMovesManager>());
        Assert.Equal(1, M_GameData.FailTimes);
        Assert.Equal(4, M_GameData.getHeart());   // the heart the first move put at stake
        Assert.Equal("Level 1", Part(fail, "Scaler/Scaler/Background_Level/LevelInfo/Text_Level").GetComponent<Text>().text);
        GameObject again = Part(fail, "Scaler/Scaler/Background_Level/TryAgain");
        Assert.True(again.activeSelf);

        M_GameData.setHeart(0);   // no heart: the hearts popup instead
        Click(again);
        Engine.Run(1f);
        Assert.NotNull(Popup<GetMoreManager>());
        Assert.NotNull(Popup<PopupManager_Fail>());
        // Taken off directly, so the fail popup is the one left for the next click.
        Object.Destroy(Popup<GetMoreManager>().gameObject);

        M_GameData.setHeart(4);
        Click(again);
        Engine.Run(2f);
        Assert.Null(Popup<PopupManager_Fail>());
        PopupManager start = Popup<PopupManager>();
        Assert.Equal("Level 1", Part(start, "Scaler/Scaler/Background_Level/Text_Level0").GetComponent<Text>().text);
        Click(Part(start, "Scaler/Scaler/Background_Level/Play"));
        Engine.Run(6f);
        Assert.Equal("LevelScene", Scene());
        // A new board: the level was loaded again.
        Assert.NotSame(board, M_GamePlay.Instance);
        Assert.Equal(20, LevelManager.Instance.getSteps());
        Assert.Empty(errors);
    }

    [Fact]
    public void CloseOnTheFailPopupGoesBackToTheMap()
    {
        PopupManager_Fail fail = Fail(LevelBoard.Open(1));
        Click(Part(fail, "Scaler/Scaler/Background_Level/Button_Close"));
        Engine.Run(6f);
        Assert.Equal("MapSence", Scene());
        // A fail never raises the last level.
        Assert.Equal(1, M_GameData.getLastLevel());
        Assert.Empty(errors);
    }

    [Fact]
    public void LeavingTheLevelAfterAMoveCostsAHeartAndLoadsTheMapCloseStays()
    {
        M_GamePlay board = LevelBoard.Open(1);
        Assert.True(LevelBoard.FindSwap(board, true, out Cell a, out Cell b));
        LevelBoard.Swap(board, a, b);
        Engine.Run(4f);
        GameObject quit = GameObject.Find("MeunCanvas/Menu/Buttons/Quit");

        Click(quit);
        // Close on the exit popup keeps the level going.
        Click(Part(Popup<ExitLevelManager>(), "Scaler/Button_Close"));
        Engine.Run(1f);
        Assert.Null(Popup<ExitLevelManager>());
        Assert.Equal("LevelScene", Scene());

        Click(quit);
        Click(Part(Popup<ExitLevelManager>(), "Scaler/Button_OK"));
        Engine.Run(6f);
        Assert.Equal("MapSence", Scene());
        // The heart staked by the move is gone: 4 left.
        Assert.Equal(4, M_GameData.getHeart());
        Assert.Equal("4", GameObject.Find("UIHead").transform.Find("Scaler/Head/Heart/Text_Heart").GetComponent<Text>().text);
        Assert.Empty(errors);
    }

    [Fact]
    public void LeavingAnActivityLevelAsksFirstNoStaysYesLeaves()
    {
        M_GamePlay board = LevelBoard.Open(1);
        Assert.True(LevelBoard.FindSwap(board, true, out Cell a, out Cell b));
        LevelBoard.Swap(board, a, b);
        Engine.Run(4f);
        // as in the second level of the ice activity
        M_GameData.SetActivityIndex((int)ActivityName.Ice);
        M_GameData.SetIsInActivity(true);
        M_GameData.SetActivityLevel(2);
        GameObject quit = GameObject.Find("MeunCanvas/Menu/Buttons/Quit");

        Click(quit);
        ExitLevelManager exit = Popup<ExitLevelManager>();
        Click(Part(exit, "Scaler/Button_OK"));
        // In an activity level, OK first asks through ActivityTips. No keeps the level.
        Click(Part(Popup<ActivityTips>(), "Scaler/Button_No"));
        Engine.Run(2f);
        Assert.Null(Popup<ActivityTips>());
        Assert.Equal("LevelScene", Scene());

        Engine.Run(1f);   // the exit button's own lock
        Click(Part(exit, "Scaler/Button_OK"));
        Click(Part(Popup<ActivityTips>(), "Scaler/Button_Yes"));
        Engine.Run(6f);
        Assert.Equal("MapSence", Scene());
    }
}
