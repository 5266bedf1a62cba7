// The rules a level rests on, on the level scene: what the match finder finds, specials made and used, a special
// from the map file, and the reshuffle of a board with no move left.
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

        // A board painted by LevelBoard.NoLines has no match. Each case below adds one shape to
        // it.
        LevelBoard.Paint(board, LevelBoard.NoLines);
        Assert.False(march.checkMatch(false));

        LevelBoard.Paint(board, (x, y) => x >= 2 && x <= 4 && y == 3 ? G : LevelBoard.NoLines(x, y));
        Assert.True(march.checkMatch(false));

        LevelBoard.Paint(board, (x, y) => x == 6 && y >= 5 && y <= 7 ? G : LevelBoard.NoLines(x, y));
        Assert.True(march.checkMatch(false));

        // A 2x2 square of one colour counts as a match.
        LevelBoard.Paint(board, (x, y) => x >= 3 && x <= 4 && y >= 3 && y <= 4 ? G : LevelBoard.NoLines(x, y));
        Assert.True(march.checkMatch(false));

        // two of a colour, and three in an L, are no match
        LevelBoard.Paint(board, (x, y) => (x == 1 && y == 1) || (x == 2 && y == 1) || (x == 2 && y == 2) ? G : LevelBoard.Safe(x, y, G));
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
        // Either direction of line item is accepted.
        ItemManager line = Find(board, M_ItemType.FourMarch_Row, M_ItemType.FourMarch_Column);
        Assert.NotNull(line);

        // used: lined up with two of its colour, it takes its whole row (or column) with it
        int lx = line.X, ly = line.Y;
        bool isRow = line.ItemType == M_ItemType.FourMarch_Row;
        // The board is 9 x 9. The whole line is recorded before use, so every item on it can be
        // checked as gone afterwards.
        GameObject[] lineBefore = new GameObject[9];
        for (int i = 0; i < 9; i++)
            lineBefore[i] = isRow ? board.ItemPool[i, ly] : board.ItemPool[lx, i];
        M_ItemColor c = line.m_Color;
        // two of its colour across the line's direction, the second slid into place: the match runs through it
        int d = isRow ? (ly < 7 ? 1 : -1) : (lx < 7 ? 1 : -1);
        // e is the side step for the slid item: +1, or -1 from the last index 8.
        int e = isRow ? (lx < 8 ? 1 : -1) : (ly < 8 ? 1 : -1);
        // For example, a row item at (3,4) gives d = 1 and e = 1: c goes at (3,5), and (4,6)
        // slides to (3,6), lining up 3,4 to 3,6.
        Cell from = isRow ? new Cell(lx + e, ly + 2 * d) : new Cell(lx + 2 * d, ly + e);
        Cell to = isRow ? new Cell(lx, ly + 2 * d) : new Cell(lx + 2 * d, ly);
        LevelBoard.Paint(board, (x, y) => (isRow ? x == lx && y == ly + d : y == ly && x == lx + d) || (x == from.x && y == from.y) ? c : LevelBoard.Safe(x, y, c));
        LevelBoard.Swap(board, from, to);
        Engine.Run(5f);
        foreach (GameObject g in lineBefore)
            Assert.True(g == null);
        Assert.True(LevelBoard.IsFull(board));

        // five in a line makes the five-match item
        LevelBoard.Paint(board, (x, y) => (y == 4 && (x == 0 || x == 1 || x == 3 || x == 4)) || (x == 2 && y == 5) ? G : LevelBoard.Safe(x, y, G));
        LevelBoard.Swap(board, new Cell(2, 5), new Cell(2, 4));
        Engine.Run(4f);
        Assert.NotNull(Find(board, M_ItemType.FiveMarch));
    }

    [Fact]
    public void ASpecialItemFromTheMapFileIsOnTheBoard()
    {
        M_GamePlay board = LevelBoard.Open(3);
        // Level 3's map file puts a green row line item at (4,0).
        ItemManager item = board.ItemPool[4, 0].GetComponent<ItemManager>();
        Assert.Equal(M_ItemType.FourMarch_Row, item.ItemType);
        Assert.Equal(M_ItemColor.Color_G, item.m_Color);
    }

    [Fact]
    public void AFiveItemSlidOntoALineItemTurnsItsColourIntoLineItemsThatGoOff()
    {
        M_GamePlay board = LevelBoard.Open(3);   // a green line item at (4,0), a five item beside it
        GameObject five = board.ItemPool[3, 0], line = board.ItemPool[4, 0];
        Assert.Equal(M_ItemType.FiveMarch, five.GetComponent<ItemManager>().ItemType);
        // Every green is recorded before the swap; all must be gone after it.
        var greens = new System.Collections.Generic.List<GameObject>();
        for (int x = 0; x < 9; x++)
            for (int y = 0; y < 9; y++)
                if (LevelBoard.ColorAt(board, x, y) == M_ItemColor.Color_G)
                    greens.Add(board.ItemPool[x, y]);
        LevelBoard.Swap(board, new Cell(3, 0), new Cell(4, 0));
        Engine.Run(10f);
        Assert.True(five == null && line == null);
        Assert.All(greens, g => Assert.True(g == null));
        Assert.True(LevelBoard.IsFull(board));
        Assert.Equal(M_GameState.playing, board.m_gameState);
    }

    [Fact]
    public void AFiveItemsShineSendsASquareItemOfItsColourOffOnce()
    {
        M_GamePlay board = LevelBoard.Open(3);   // a five item at (3,0)
        M_ItemColor R = M_ItemColor.Color_R;
        // the five slid onto a red: its shine takes every red, here only a square item
        LevelBoard.Paint(board, (x, y) => (x == 3 && y == 1) || (x == 6 && y == 6) ? R : LevelBoard.Safe(x, y, R));
        GameObject square = board.ItemPool[6, 6];
        // Setting the type makes the only other red a square item.
        square.GetComponent<ItemManager>().ItemType = M_ItemType.SquareMarch;
        LevelBoard.Swap(board, new Cell(3, 0), new Cell(3, 1));
        // Read at 3.5 s while the flight is out; the square is gone only after the further 10 s.
        Engine.Run(3.5f);
        Assert.Single(MarchManager.Instance.UseredTarget);   // one flight, one target
        Engine.Run(10f);
        Assert.True(square == null);
        Assert.True(LevelBoard.IsFull(board));
        Assert.Equal(M_GameState.playing, board.m_gameState);
    }

    [Fact]
    public void ABoardWithNoMoveLeftIsReshuffled()
    {
        M_GamePlay board = LevelBoard.Open(1);
        // rows of 1 2 1 2... and 3 4 3 4...: no swap lines up three
        LevelBoard.Paint(board, (x, y) => (M_ItemColor)(1 + x % 2 + 2 * (y % 2)));
        Assert.Empty(MarchManager.Instance.findNextMove());
        Engine.Run(8f);

        // After the reshuffle more than one move is found, and the board is full and playing.
        Assert.True(MarchManager.Instance.findNextMove().Count > 1);
        Assert.True(LevelBoard.FindSwap(board, true, out Cell a, out Cell b));
        Assert.True(LevelBoard.IsFull(board));
        Assert.Equal(M_GameState.playing, board.m_gameState);
    }

    [Fact]
    public void ACrossItemAtTheCornerOfAnLGoesOffWithItAndTheBoardGoesOn()
    {
        M_GamePlay board = LevelBoard.Open(3);   // a yellow cross item at (7,5)
        GameObject cross = board.ItemPool[7, 5];
        M_ItemColor G = M_ItemColor.Color_G, Y = M_ItemColor.Color_Y;
        // an L of yellows with the cross at its corner, and greens lined up by a slide far from it: both go in one check
        LevelBoard.Paint(board, (x, y) => (y == 5 && (x == 5 || x == 6)) || (x == 7 && (y == 6 || y == 7)) ? Y
            : (y == 2 && (x == 0 || x == 1)) || (x == 2 && y == 3) ? G : LevelBoard.Safe(x, y, (x + y) % 2 == 0 ? G : Y));
        LevelBoard.Swap(board, new Cell(2, 3), new Cell(2, 2));
        Engine.Run(8f);
        Assert.True(cross == null);
        Assert.True(LevelBoard.IsFull(board));
        Assert.Equal(M_GameState.playing, board.m_gameState);
    }

    [Fact]
    public void AReshuffledBoardWhereOnlyTwoColoursDropInRunsItsChainsAndComesBackToPlay()
    {
        // Level 99 with seed 33.
        M_GamePlay board = LevelBoard.Open(99, 33);   // only greens and yellows drop in: long chains of specials
        LevelBoard.Paint(board, (x, y) => (M_ItemColor)(1 + x % 2 + 2 * (y % 2)));
        Assert.Empty(MarchManager.Instance.findNextMove());
        Engine.Run(2f);
        // After 2 s the chains are still running.
        Assert.NotEqual(M_GameState.playing, board.m_gameState);
        // Waits at most 30 more seconds for play to come back.
        for (int i = 0; i < 30 && board.m_gameState != M_GameState.playing; i++)
        {
            Engine.Run(1f);
        }
        Assert.Equal(M_GameState.playing, board.m_gameState);
        Assert.True(LevelBoard.IsFull(board));
    }

    [Fact]
    public void ANewSpecialGoneBeforeItsDropReleasesTheBoardOnce()
    {
        M_GamePlay board = LevelBoard.Open(1);
        GameObject item = board.ItemPool[4, 8];
        // 2 in all: the effect and the drop. Only the drop may release its count, leaving exactly
        // 1.
        board.explosionCount = 1;   // the new special's own effect, still running (MoveEffectManager.Converge)
        board.explosionCount += 1;   // its drop, as Converge starts it
        board.StartCoroutine(board.MultyItemDrop2(item, new Vector2(4, 8), new Vector3[] { new Vector3(4, 7, 0) }, 0.2f, 0.2f));
        Object.Destroy(item);   // a blast takes it before it drops
        Engine.Run(0.5f);
        Assert.Equal(1, board.explosionCount);
    }

    static ItemManager Find(M_GamePlay board, params M_ItemType[] types)
    {
        foreach (GameObject g in board.ItemPool)
        {
            // Empty cells are skipped. The first item whose type is among those given is returned,
            // or null if none is.
            if (g != null && System.Array.IndexOf(types, g.GetComponent<ItemManager>().ItemType) >= 0)
                return g.GetComponent<ItemManager>();
        }
        return null;
    }
}
