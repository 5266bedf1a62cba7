// The player's save: progress, gold, tools, hearts and unlimited lives as M_GameData keeps them in
// PlayerPrefs. The hearts' clock is the save's time stamp: moving it back stands for the time that passed.
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Checks the save kept by M_GameData: each test calls its setters and getters in turn and asserts
/// what they read back. Level progress and best score keep their highest value, and tool counts
/// start at two and stop at zero. The heart clock is driven by moving the save's time stamp back by
/// the seconds that should have passed and then calling UpdateHeart. Unlimited lives are run out by
/// editing their stored start value in PlayerPrefs directly.
/// </summary>
public class PlayerDataTests : GameTest
{
    [Fact]
    public void ProgressStarsAndBestScoreAreKept()
    {
        // A fresh save starts at level 1, and setting 2 after 4 still leaves 4, so the last level
        // only rises.
        Assert.Equal(1, M_GameData.getLastLevel());
        M_GameData.setLastLevel(4);
        M_GameData.setLastLevel(2);
        Assert.Equal(4, M_GameData.getLastLevel());

        M_GameData.setLevelStar(1, 3);
        M_GameData.setLevelStar(2, 1);
        M_GameData.setLevelStar(3, 2);
        Assert.Equal(2, M_GameData.getLevelStar(3));
        // Totals sum the stars of levels 1 up to the given level: 3+1+2=6 through level 3 and
        // 3+1=4 through level 2.
        Assert.Equal(6, M_GameData.getTotalStar(3));
        Assert.Equal(4, M_GameData.getTotalStar(2));

        M_GameData.SetLevelScore(1, 5000);
        M_GameData.SetLevelScore(1, 3000);
        Assert.Equal(5000, M_GameData.GetLevelScore(1));
    }

    [Fact]
    public void ToolsAreAddedAndSpentAndNeverGoBelowNone()
    {
        Assert.Equal(2, M_GameData.getToolCount(M_Tool_Type.Hammer));   // a new player's gift
        M_GameData.AddTool(M_Tool_Type.Hammer, 3, FENNERA.ResourceItemType.IAP);
        M_GameData.UseTool(M_Tool_Type.Hammer);
        // Two gifted plus three added is five, and one use leaves four.
        Assert.Equal(4, M_GameData.getToolCount(M_Tool_Type.Hammer));
        Assert.Equal(2, M_GameData.getToolCount(M_Tool_Type.FlyBroom));
        // Using a tool already at zero must leave zero, not -1.
        M_GameData.ResetTool(M_Tool_Type.MagicCap, 0);
        M_GameData.UseTool(M_Tool_Type.MagicCap);
        Assert.Equal(0, M_GameData.getToolCount(M_Tool_Type.MagicCap));
    }

    [Fact]
    public void ALostHeartComesBackAfterTheCooldown()
    {
        // With all hearts full, the timer shows the whole cooldown in seconds.
        int cd = M_Functions.giveHeartCD;
        M_GameData.UpdateHeart();
        Assert.Equal(5, M_GameData.getHeart());
        Assert.Equal(cd, M_GameData.getTimer());

        M_GameData.setHeartUse(true);                                        // a level starts on a heart...
        // The heart in use is taken at UpdateHeart, and 60 s of the cooldown have run, or 61 if a
        // real second ticks during the test.
        M_GameData.SetTimeStamp(M_GameData.getTimeStamp() - 60);            // ...a minute goes by...
        M_GameData.UpdateHeart();                                           // ...and it is lost
        Assert.Equal(4, M_GameData.getHeart());
        Assert.InRange(M_GameData.getTimer(), cd - 61, cd - 60);
        Assert.False(M_GameData.getHeartUse());

        // Rewinding by the timer less 10 leaves 10 s of cooldown, so the heart is not back yet.
        M_GameData.SetTimeStamp(M_GameData.getTimeStamp() - (M_GameData.getTimer() - 10));
        M_GameData.UpdateHeart();
        Assert.Equal(4, M_GameData.getHeart());
        Assert.InRange(M_GameData.getTimer(), 9, 10);

        // Eleven more seconds pass the cooldown, so the heart returns and, at five hearts, the
        // timer resets to the full cooldown.
        M_GameData.SetTimeStamp(M_GameData.getTimeStamp() - 11);
        M_GameData.UpdateHeart();
        Assert.Equal(5, M_GameData.getHeart());
        Assert.Equal(cd, M_GameData.getTimer());
    }

    [Fact]
    public void UnlimitedLivesAddUpAndRefillTheHeartsWhenTheyEnd()
    {
        M_GameData.setHeart(2);
        Assert.False(M_GameData.IsLifeUnlimited());
        M_GameData.SetUnlimitedLivesTimeStamp(3600);
        M_GameData.SetUnlimitedLivesTimeStamp(1800);
        Assert.True(M_GameData.IsLifeUnlimited());
        // Two grants add up: 3600 + 1800 = 5400 s, with a one-second margin for the clock.
        Assert.InRange(M_GameData.GetLifeUnlimitedTimeLeft(), 5399, 5400);

        long start = long.Parse(PlayerPrefs.GetString("March3_UnlimitedLivesTimeStamp"));
        // Shifting the stored start back 5400 s ends the time without waiting, and reading it then
        // refills the hearts from 2 to 5.
        PlayerPrefs.SetString("March3_UnlimitedLivesTimeStamp", (start - 5400).ToString());   // the time runs out
        Assert.False(M_GameData.IsLifeUnlimited());
        Assert.Equal(0, M_GameData.GetLifeUnlimitedTimeLeft());
        Assert.Equal(5, M_GameData.getHeart());
    }
}
