// Playing a level from the level scene: a touch goes to M_GamePlay.ClickItem/ClickUp as AnimationPlay hands it on,
// and the slide is read from the mouse by M_GamePlay's own input, frame by frame.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Each swap here is a real drag through M_GamePlay's input. The board's own match, drop and refill
/// code decides what happens, and the assertions only read the result.
/// </summary>
public class LevelTests : GameTest
{
    [Fact]
    public void PlayLevelOneMatchingSwapClearsDropsAndRefillsAndASwapThatMatchesNothingSwapsBack()
    {
        M_GamePlay board = LevelBoard.Open(1);
        Assert.Equal(20, LevelManager.Instance.getSteps());
        Assert.True(LevelBoard.IsFull(board));

        Assert.True(LevelBoard.FindSwap(board, true, out Cell a, out Cell b));
        // This is a shallow copy holding the same GameObjects. An item destroyed by the match
        // compares equal to null through Unity's overloaded ==, and the count below relies on
        // that.
        GameObject[,] before = (GameObject[,])board.ItemPool.Clone();
        LevelBoard.Swap(board, a, b);
        Engine.Run(4f);

        int removed = 0;
        foreach (GameObject item in before)
        {
            if (item == null)
                removed++;
        }
        Assert.True(removed >= 3);                                 // the line is gone
        Assert.True(LevelBoard.IsFull(board));                     // what was above dropped, new items came in
        Assert.True(LevelBoard.Settled(board));
        // The matching swap spends one move: 20 at the start, 19 after.
        Assert.Equal(19, LevelManager.Instance.getSteps());
        Assert.True(LevelManager.Instance.m_scoreInLevel > 0);
        Assert.Equal(M_GameState.playing, board.m_gameState);

        // The pair is searched on the refilled board, so which pair is found depends on the seed
        // Open set.
        Assert.True(LevelBoard.FindSwap(board, false, out a, out b));
        GameObject first = board.ItemPool[a.x, a.y];
        GameObject second = board.ItemPool[b.x, b.y];
        LevelBoard.Swap(board, a, b);
        Engine.Run(2f);
        Assert.Same(first, board.ItemPool[a.x, a.y]);
        Assert.Same(second, board.ItemPool[b.x, b.y]);
        Assert.True(LevelBoard.Settled(board));
        // A swap that swaps back costs no move, so the count is still 19.
        Assert.Equal(19, LevelManager.Instance.getSteps());
    }
}

/// <summary>
/// A square of the 9 by 9 board: x is the column (0 to 8), y the row, with 0 at the bottom where
/// items fall to. (-1, -1) stands for none when a search finds nothing.
/// </summary>
public struct Cell
{
    public int x, y;

    public Cell(int x, int y)
    {
        this.x = x;
        this.y = y;
    }
}

// The board as a player sees it: colours of the plain items, the swaps, and a touch on it.
public static class LevelBoard
{
    // The level scene for the given level, built, its items in and play started.
    public static M_GamePlay Open(int level, int seed = 7, float seconds = 4f)
    {
        // The seed is set before the scene loads. That way the random fill of the board, and every
        // position the obstacle tests count on, repeats from run to run.
        Random.InitState(seed);
        // This must come before the load, because the scene reads the level as it builds.
        M_GameData.setMapLevel(level);
        Application.LoadLevel(2);
        Engine.Run(seconds);
        return M_GamePlay.Instance;
    }

    public static M_ItemColor ColorAt(M_GamePlay board, int x, int y)
    {
        // Off-board squares give Color_Null, so the counting loops in Lines stop at the edge
        // without a bounds check of their own.
        if (x < 0 || y < 0 || x > 8 || y > 8 || board.ItemPool[x, y] == null)
            return M_ItemColor.Color_Null;
        ItemManager m = board.ItemPool[x, y].GetComponent<ItemManager>();
        // Only Normal items have a colour here; an item of any other type breaks a run.
        return m.ItemType == M_ItemType.Normal ? m.m_Color : M_ItemColor.Color_Null;
    }

    static bool Lines(M_GamePlay board, int x, int y)
    {
        M_ItemColor c = ColorAt(board, x, y);
        if (c == M_ItemColor.Color_Null)
            return false;
        // Both counts include the item itself. G G G on row y at x = 2..4, checked from x = 3,
        // gives h = 1 + 1 + 1 = 3.
        int h = 1, v = 1;
        for (int i = x - 1; ColorAt(board, i, y) == c; i--) h++;
        for (int i = x + 1; ColorAt(board, i, y) == c; i++) h++;
        for (int j = y - 1; ColorAt(board, x, j) == c; j--) v++;
        for (int j = y + 1; ColorAt(board, x, j) == c; j++) v++;
        return h >= 3 || v >= 3;
    }

    // No line of three left on the board.
    public static bool Settled(M_GamePlay board)
    {
        for (int x = 0; x < 9; x++)
            for (int y = 0; y < 9; y++)
                if (Lines(board, x, y))
                    return false;
        return true;
    }

    // The items on the board that a rule picks.
    public static int Count(M_GamePlay board, System.Func<ItemManager, bool> rule)
    {
        int n = 0;
        foreach (GameObject item in board.ItemPool)
        {
            if (item != null && rule(item.GetComponent<ItemManager>()))
                n++;
        }
        return n;
    }

    public static bool IsFull(M_GamePlay board)
    {
        for (int x = 0; x < 9; x++)
            for (int y = 0; y < 9; y++)
                if (board.FloorPool[x, y].CanMove && board.ItemPool[x, y] == null)
                    return false;
        return true;
    }

    // Two neighbouring plain items whose swap lines up (or does not line up) three of a colour.
    public static bool FindSwap(M_GamePlay board, bool matching, out Cell a, out Cell b)
    {
        GameObject[,] pool = board.ItemPool;
        for (int x = 0; x < 9; x++)
            for (int y = 0; y < 9; y++)
                foreach (Cell d in new[] { new Cell(1, 0), new Cell(0, 1) })
                {
                    int x2 = x + d.x, y2 = y + d.y;
                    if (x2 > 8 || y2 > 8 || ColorAt(board, x, y) == M_ItemColor.Color_Null || ColorAt(board, x2, y2) == M_ItemColor.Color_Null)
                        continue;
                    // The trial swap is made on the live pool and undone two lines down, before
                    // any return, so the board is unchanged whatever the result.
                    GameObject t = pool[x, y]; pool[x, y] = pool[x2, y2]; pool[x2, y2] = t;
                    // Both ends are checked, since the moved item can complete a line at either
                    // square.
                    bool lines = Lines(board, x, y) || Lines(board, x2, y2);
                    t = pool[x, y]; pool[x, y] = pool[x2, y2]; pool[x2, y2] = t;
                    if (lines == matching)
                    {
                        a = new Cell(x, y);
                        b = new Cell(x2, y2);
                        return true;
                    }
                }
        // When nothing is found, a and b are (0, 0); callers go by the return value.
        a = b = default;
        return false;
    }

    // A finger on the item at a, slid onto b, lifted: AnimationPlay.OnMouseDown/OnMouseUp hand the touch to
    // M_GamePlay.ClickItem/ClickUp, and M_GamePlay reads the slide from the mouse through the main camera.
    public static void Swap(M_GamePlay board, Cell a, Cell b)
    {
        GameObject item = board.ItemPool[a.x, a.y];
        // The target is taken before any frame runs, while b's item is still in place.
        Vector3 target = board.ItemPool[b.x, b.y].transform.position;
        board.ClickItem(item, item.transform.localPosition);
        Input.mousePosition = Camera.main.WorldToScreenPoint(item.transform.position);
        Input.PressMouseButton(0);
        // The order is: ClickItem, button down over a for two frames, pointer over b for one
        // frame, release, then ClickUp.
        Engine.Frame();
        Engine.Frame();
        Input.mousePosition = Camera.main.WorldToScreenPoint(target);
        Engine.Frame();
        Input.ReleaseMouseButton(0);
        board.ClickUp(item);
    }

    // Gives the plain items colours from a rule (the rest of the board keeps its own).
    public static void Paint(M_GamePlay board, System.Func<int, int, M_ItemColor> colour)
    {
        for (int x = 0; x < 9; x++)
            for (int y = 0; y < 9; y++)
                if (ColorAt(board, x, y) != M_ItemColor.Color_Null)
                    board.ItemPool[x, y].GetComponent<ItemManager>().m_Color = colour(x, y);
    }

    // Five colours laid so that no two neighbours in a row or a column agree.
    public static M_ItemColor NoLines(int x, int y)
    {
        // Row neighbours differ by 1 and column neighbours by 2 (mod 5), so no two neighbours
        // agree. For example, (0,0) is 1, (1,0) is 2 and (0,1) is 3.
        return (M_ItemColor)(1 + (x + 2 * y) % 5);
    }

    // NoLines, but never the given colour.
    public static M_ItemColor Safe(int x, int y, M_ItemColor avoid)
    {
        M_ItemColor c = NoLines(x, y);
        // The replacement is three colours on (mod 5), so it can match the square below but never
        // makes three in a run. With avoid 3, (0,1) turns from 3 to 1, like (0,0), while (0,2) is
        // 5.
        return c == avoid ? (M_ItemColor)(1 + ((int)c + 2) % 5) : c;
    }

    // Lines up three of a colour on row y from x0 to x0 + 2 by sliding the one above the last into place.
    public static void LineUp(M_GamePlay board, int x0, int y, M_ItemColor c, float seconds = 4f)
    {
        // Everything but the three squares gets a colour other than c, so the slide makes no line
        // but the one asked for. It needs x0 at most 6 and y at most 7.
        Paint(board, (x, yy) => (yy == y && (x == x0 || x == x0 + 1)) || (x == x0 + 2 && yy == y + 1) ? c : Safe(x, yy, c));
        Swap(board, new Cell(x0 + 2, y + 1), new Cell(x0 + 2, y));
        // With seconds 0, the caller is left to let the board settle.
        Engine.Run(seconds);
    }

    // Lines up three of a colour in column x from y0 to y0 + 2 by sliding the one beside the top into place.
    public static void LineUpColumn(M_GamePlay board, int x, int y0, M_ItemColor c)
    {
        // It needs x at most 7 and y0 at most 6.
        Paint(board, (xx, y) => (xx == x && (y == y0 || y == y0 + 1)) || (xx == x + 1 && y == y0 + 2) ? c : Safe(xx, y, c));
        Swap(board, new Cell(x + 1, y0 + 2), new Cell(x, y0 + 2));
        Engine.Run(4f);
    }
}
