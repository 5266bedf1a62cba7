// The level's HUD as the level changes it: the goals shown at the start (LevelTargetManager), the moves, the goal
// counts and the score at the top (UIHeadManager), the score floating over the board (ScoreShowManager, through
// ScoreManager's pool), and the hero's skill count at the bottom (SkillManManager).
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HudTests : LevelTest
{
    static string Head(string path)
    {
        return GameObject.Find("UIHead").transform.Find("Scaler/bgFrame/" + path).GetComponent<Text>().text;
    }

    [Fact]
    public void GoalsMovesScoreAndTheHerosCountFollowTheLevel()
    {
        // The goals popup is read before the further 3 s after which the HUD is checked.
        M_GamePlay board = LevelBoard.Open(1, seconds: 1.5f);
        LevelTargetManager goals = Popup<LevelTargetManager>();
        Assert.Equal(LevelManager.Instance.m_levelGoals, Part(goals, "Scaler/Text_Goals").GetComponent<Text>().text);
        Assert.True(Part(goals, "Scaler/Target1").activeSelf);
        // Level 1's only goal is 12 greens, so the second goal slot is hidden.
        Assert.Equal("12", Part(goals, "Scaler/Target1/Text").GetComponent<Text>().text);
        Assert.False(Part(goals, "Scaler/Target2").activeSelf);
        Engine.Run(3f);
        Text heroCount = GameObject.Find("MeunCanvas").transform.Find("SkillMan/Text_CollectCount").GetComponent<Text>();
        Assert.Equal("20", Head("Step_Text"));
        Assert.Equal("0/12", Head("ConditionFrame/Condition1/NeedCount"));
        Assert.Equal("0", Head("Score_Text"));
        Assert.Equal("0/60", heroCount.text);

        // The score that floats over the board is read 0.6 s after the line-up, while it is still
        // shown.
        LevelBoard.LineUp(board, 0, 4, M_ItemColor.Color_G, 0.6f);
        ScoreShowManager shown = Popup<ScoreShowManager>();
        Assert.Equal("60", Part(shown, "Text_Score").GetComponent<Text>().text);   // three in a line: 3 x 2 x 10
        Engine.Run(4f);

        LevelManager level = LevelManager.Instance;
        Assert.Equal("19", Head("Step_Text"));
        Assert.Equal(level.m_UIHeadManager.GetLevelTarget(1).OwnCount + "/12", Head("ConditionFrame/Condition1/NeedCount"));
        // At least the three that were lined up. Cascades can add more, hence >= here and for the
        // score.
        Assert.True(level.m_UIHeadManager.GetLevelTarget(1).OwnCount >= 3);
        Assert.Equal(level.m_scoreInLevel.ToString(), Head("Score_Text"));
        Assert.True(level.m_scoreInLevel >= 60);
        Assert.NotEqual("0/60", heroCount.text);
        Assert.Empty(errors);
    }
}
