// The rules a level rests on, on the level scene: what the match finder finds, specials made and used, a block
// hit, winning and failing, and the reshuffle of a board with no move left.
using UnityEngine;
using Xunit;

public class LevelRuleTests : GameTest
{
    [Fact]
    public void MatchFinderFindsRowsColumnsAndSquaresAndNothingElse()
    {
        M_GamePlay board = LevelBoard.Open(1);
        MarchManager march = MarchManager.Instance;
        M_ItemColor G = M_ItemColor.Color_G;

        LevelBoard.Paint(board, LevelBoard.NoLines);
        Assert.False(march.checkMatch(false));

        LevelBoard.Paint(board, (x, y) => x >= 2 && x <= 4 && y == 3 ? G : LevelBoard.NoLines(x, y));
        Assert.True(march.checkMatch(false));

        LevelBoard.Paint(board, (x, y) => x == 6 && y >= 5 && y <= 7 ? G : LevelBoard.NoLines(x, y));
        Assert.True(march.checkMatch(false));

        LevelBoard.Paint(board, (x, y) => x >= 3 && x <= 4 && y >= 3 && y <= 4 ? G : LevelBoard.NoLines(x, y));
        Assert.True(march.checkMatch(false));

        // two of a colour, and three in an L, are no match
        LevelBoard.Paint(board, (x, y) => (x == 1 && y == 1) || (x == 2 && y == 1) || (x == 2 && y == 2) ? G : Safe(x, y, G));
        Assert.False(march.checkMatch(false));
    }

    [Fact]
    public void FourInALineMakesALineItemThatClearsItsLineFiveMakesAFiveItem()
    {
        M_GamePlay board = LevelBoard.Open(1);
        M_ItemColor G = M_ItemColor.Color_G;

        // G G . G on row 4 with a G above the gap: sliding it down lines up four
        LevelBoard.Paint(board, (x, y) => (y == 4 && (x == 0 || x == 1 || x == 3)) || (x == 2 && y == 5) ? G : LevelBoard.NoLines(x, y));
        LevelBoard.Swap(board, new Cell(2, 5), new Cell(2, 4));
        Engine.Run(4f);
        ItemManager line = Find(board, M_ItemType.FourMarch_Row, M_ItemType.FourMarch_Column);
        Assert.NotNull(line);

        // used: lined up with two of its colour, it takes its whole row (or column) with it
        int lx = line.X, ly = line.Y;
        bool isRow = line.ItemType == M_ItemType.FourMarch_Row;
        GameObject[] lineBefore = new GameObject[9];
        for (int i = 0; i < 9; i++)
            lineBefore[i] = isRow ? board.ItemPool[i, ly] : board.ItemPool[lx, i];
        M_ItemColor c = line.m_Color;
        int ox = isRow ? (lx < 7 ? lx + 1 : lx - 1) : (lx < 7 ? lx + 1 : lx - 1);
        int oy = isRow ? (ly < 7 ? ly + 1 : ly - 1) : ly;
        // two of its colour beside it across the line's direction, so that the match runs through it
        LevelBoard.Paint(board, (x, y) => isRow ? (x == lx && (y == ly + (ly < 7 ? 1 : -1) || y == ly + (ly < 7 ? 2 : -2)) ? c : Safe(x, y, c))
                                               : (y == ly && (x == lx + (lx < 7 ? 1 : -1) || x == lx + (lx < 7 ? 2 : -2)) ? c : Safe(x, y, c)));
        board.m_SortExchange.Clear();
        Assert.True(MarchManager.Instance.checkMatch(false));
        board.m_gameState = M_GameState.checkAndChange;   // as after a swap: the board checks and explodes
        Engine.Run(5f);
        foreach (GameObject g in lineBefore)
            Assert.True(g == null);
        Assert.True(LevelBoard.IsFull(board));

        // five in a line makes the five-match item
        LevelBoard.Paint(board, (x, y) => (y == 4 && (x == 0 || x == 1 || x == 3 || x == 4)) || (x == 2 && y == 5) ? G : Safe(x, y, G));
        LevelBoard.Swap(board, new Cell(2, 5), new Cell(2, 4));
        Engine.Run(4f);
        Assert.NotNull(Find(board, M_ItemType.FiveMarch));
    }

    [Fact]
    public void IceUnderAMatchBreaks()
    {
        M_GamePlay board = LevelBoard.Open(2);
        Assert.Equal(M_SquareState.Frozen1, board.FloorPool[3, 1].SquareState_Down);
        Assert.Equal(M_ItemType.Stone, board.ItemPool[0, 0].GetComponent<ItemManager>().ItemType);

        M_ItemColor G = M_ItemColor.Color_G;
        LevelBoard.Paint(board, (x, y) => (y == 1 && (x == 2 || x == 4)) || (x == 3 && y == 2) ? G : LevelBoard.NoLines(x, y));
        LevelBoard.Swap(board, new Cell(3, 2), new Cell(3, 1));
        Engine.Run(4f);
        Assert.NotEqual(M_SquareState.Frozen1, board.FloorPool[3, 1].SquareState_Down);
        Assert.False(board.FloorPool[3, 1].isFrozen);
        Assert.Equal(M_SquareState.Frozen1, board.FloorPool[6, 1].SquareState_Down);
    }

    [Fact]
    public void ASpecialItemFromTheMapFileIsOnTheBoard()
    {
        M_GamePlay board = LevelBoard.Open(3);
        ItemManager item = board.ItemPool[4, 0].GetComponent<ItemManager>();
        Assert.Equal(M_ItemType.FourMarch_Row, item.ItemType);
        Assert.Equal(M_ItemColor.Color_G, item.m_Color);
    }

    [Fact]
    public void GoalsMetWinTheLevelStarsAndScoreAreKeptAndTheVictoryPopupShows()
    {
        Engine.FrameTime = 0.05f;
        M_GamePlay board = LevelBoard.Open(1);
        LevelManager level = LevelManager.Instance;
        level.m_UIHeadManager.addOwnCount(1, 11);   // 11 of the 12 green already collected
        M_ItemColor G = M_ItemColor.Color_G;
        LevelBoard.Paint(board, (x, y) => (y == 4 && (x == 0 || x == 1)) || (x == 2 && y == 5) ? G : LevelBoard.NoLines(x, y));
        LevelBoard.Swap(board, new Cell(2, 5), new Cell(2, 4));
        Engine.Run(30f);

        Assert.True(level.isLevelEnd);
        Assert.NotNull(GameObject.Find("PopupCanvas_Victory(Clone)"));
        Assert.True(M_GameData.GetLevelScore(1) > 0);
        Assert.Equal(M_GameData.GetLevelScore(1), level.m_scoreInLevel);
        Assert.True(M_GameData.getLevelStar(1) >= 1);
        Assert.Equal(2, M_GameData.getLastLevel());
    }

    [Fact]
    public void MovesRunOutBeforeTheGoalsAndBuyingMovesIsOffered()
    {
        M_GamePlay board = LevelBoard.Open(1);
        LevelManager level = LevelManager.Instance;
        level.AddSteps(2 - level.getSteps());   // two moves left of twenty
        for (int i = 0; i < 2; i++)
        {
            Assert.True(LevelBoard.FindSwap(board, true, out Cell a, out Cell b));
            LevelBoard.Swap(board, a, b);
            Engine.Run(6f);
        }

        Assert.Equal(0, level.getSteps());
        Assert.True(level.isGameOver);
        Assert.False(level.isLevelEnd);
        Assert.NotNull(GameObject.Find("BuyMoves(Clone)"));
    }

    [Fact]
    public void ABoardWithNoMoveLeftIsReshuffled()
    {
        M_GamePlay board = LevelBoard.Open(1);
        // rows of 1 2 1 2... and 3 4 3 4...: no swap lines up three
        LevelBoard.Paint(board, (x, y) => (M_ItemColor)(1 + x % 2 + 2 * (y % 2)));
        Assert.Equal(0, MarchManager.Instance.findNextMove().Count);
        Engine.Run(8f);

        Assert.True(MarchManager.Instance.findNextMove().Count > 1);
        Assert.True(LevelBoard.FindSwap(board, true, out Cell a, out Cell b));
        Assert.True(LevelBoard.IsFull(board));
        Assert.Equal(M_GameState.playing, board.m_gameState);
    }

    // NoLines, but never the given colour next to where it is placed by hand.
    static M_ItemColor Safe(int x, int y, M_ItemColor avoid)
    {
        M_ItemColor c = LevelBoard.NoLines(x, y);
        return c == avoid ? (M_ItemColor)(1 + ((int)c + 2) % 5) : c;
    }

    static ItemManager Find(M_GamePlay board, params M_ItemType[] types)
    {
        foreach (GameObject g in board.ItemPool)
        {
            if (g != null && System.Array.IndexOf(types, g.GetComponent<ItemManager>().ItemType) >= 0)
                return g.GetComponent<ItemManager>();
        }
        return null;
    }
}
