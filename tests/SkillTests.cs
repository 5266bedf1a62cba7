// The hero beside the board (SkillManManager, the level file's CS line): the items of its colour collected fill its
// count; full, it plays its launch, and at the launch's "QQ" its skill goes off (LevelManager.DoLaunchCollegeSkill),
// its count starts again and the board plays on.
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SkillTests : LevelTest
{
    [Fact]
    public void TheHerosCountFilledByPlayBlessesItemsStartsAgainAndTheBoardPlaysOn()
    {
        M_GamePlay board = LevelBoard.Open(17);   // CS 0/0/60/1: 60 greens; the skill blesses three greens
        Launch(board, M_ItemColor.Color_G);
        // An item with m_Power above 1 is a blessed one; exactly three are expected.
        Assert.Equal(3, LevelBoard.Count(board, m => m.m_Power > 1));
        PlaysOn(board);
    }

    [Fact]
    public void TheOtherSkillsGoOffFromTheirLevels()
    {
        M_GamePlay board = LevelBoard.Open(27);   // CS 1/0/20/1: 20 greens; the skill turns four items green
        Launch(board, M_ItemColor.Color_G);
        PlaysOn(board);

        board = LevelBoard.Open(28);              // CS 3/0/20/1: 20 yellows; the skill makes a line item
        int lines = LevelBoard.Count(board, m => m.ItemType == M_ItemType.FourMarch_Row || m.ItemType == M_ItemType.FourMarch_Column);
        Launch(board, M_ItemColor.Color_Y);
        Assert.Equal(lines + 1, LevelBoard.Count(board, m => m.ItemType == M_ItemType.FourMarch_Row || m.ItemType == M_ItemType.FourMarch_Column));
        PlaysOn(board);

        board = LevelBoard.Open(29);              // CS 12/0/20/1: 20 reds; the skill makes a cross item
        int crosses = LevelBoard.Count(board, m => m.ItemType == M_ItemType.CrossMarch);
        Launch(board, M_ItemColor.Color_R);
        Assert.Equal(crosses + 1, LevelBoard.Count(board, m => m.ItemType == M_ItemType.CrossMarch));
        PlaysOn(board);
    }

    // The hero's count as it shows it ("have/need").
    static int HeroCount()
    {
        Text count = Part(LevelManager.Instance.m_UIHeadManager, "Scaler/bgFrame/CollegeSkill/Collections").GetComponent<Text>();
        // The text is "have/need"; only the part before the slash is parsed, so a count that is
        // not a number throws.
        return int.Parse(count.text.Split('/')[0]);
    }

    // Lines up three of the hero's colour, move by move, with four more of it left on the board for its skill (columns
    // 4 and 7 at the top), until its count, full, starts again: its skill went off.
    static void Launch(M_GamePlay board, M_ItemColor colour)
    {
        int before = HeroCount();
        // Twenty moves cap the loop, so a count that never fills fails here instead of running on.
        for (int move = 0; move < 20; move++)
        {
            // The colour at (0,4), (1,4) and (2,5) means swapping (2,5) down to (2,4) makes three
            // in row 4; every other cell outside columns 4 and 7 comes from LevelBoard.Safe.
            LevelBoard.Paint(board, (x, y) => (y == 4 && x < 2) || (x == 2 && y == 5) || (y > 6 && (x == 4 || x == 7)) ? colour : LevelBoard.Safe(x, y, colour));
            LevelBoard.Swap(board, new Cell(2, 5), new Cell(2, 4));
            Engine.Run(6f);
            // A count lower than before the move, not a full one, is what shows the launch went
            // off and the count started again.
            if (HeroCount() < before)
                return;
            before = HeroCount();
        }
        Assert.Fail("the hero's count is " + before + " and its skill has not gone off");
    }

    // The launch is over and the next move plays.
    static void PlaysOn(M_GamePlay board)
    {
        Assert.False(LevelManager.Instance.isCollegeSkillLaunching);
        Assert.Equal(M_GameState.playing, board.m_gameState);
        int steps = LevelManager.Instance.getSteps();
        // One blue match at (0,6) uses exactly one step: the board takes moves after the launch.
        LevelBoard.LineUp(board, 0, 6, M_ItemColor.Color_B);
        Assert.Equal(steps - 1, LevelManager.Instance.getSteps());
    }
}
