// The level's obstacles and specials from the map file (levels 4, 5, 7...: copies of level 1 with one family each),
// on the level scene: built on the board by the game's own reader, then hit by a swap that lines up three beside
// or over them, as the game's own match and blast code does it.
using UnityEngine;
using Xunit;

/// <summary>
/// Each LineUp lets the board settle before the next one starts. Squares named in the comments are
/// (x, y), with row 0 at the bottom.
/// </summary>
public class ObstacleTests : LevelTest
{
    /// <summary>
    /// These are short names for the colours most lines here use.
    /// </summary>
    const M_ItemColor G = M_ItemColor.Color_G;
    const M_ItemColor Y = M_ItemColor.Color_Y;
    const M_ItemColor O = M_ItemColor.Color_O;

    [Fact]
    public void AStoneTakesAHitPerMatchBesideItAndAColouredStoneBreaksOnlyForItsColour()
    {
        M_GamePlay board = LevelBoard.Open(4);
        // Block2 means two hits to go.
        Assert.Equal(M_SquareState.Block2, board.FloorPool[0, 0].SquareState);
        GameObject stone = board.ItemPool[0, 0];
        Assert.Equal(M_ItemType.Stone, stone.GetComponent<ItemManager>().ItemType);
        GameObject colourStone = board.ItemPool[8, 0];
        Assert.Equal(M_ItemType.Stone_G, colourStone.GetComponent<ItemManager>().ItemType);

        // The line is (0..2, 1), with the slide coming down from (2, 2).
        LevelBoard.LineUp(board, 0, 1, Y);          // above the stone
        Assert.Equal(M_SquareState.Block1, board.FloorPool[0, 0].SquareState);
        Assert.Same(stone, board.ItemPool[0, 0]);
        LevelBoard.LineUp(board, 0, 1, Y);
        // Unity's == reports a destroyed object as null while the C# reference stays set. That is
        // why these checks compare with == instead of using Assert.Null.
        Assert.True(stone == null);
        Assert.Equal(M_SquareState.Normal, board.FloorPool[0, 0].SquareState);

        // The line is (6..8, 1), over the green stone at (8, 0).
        LevelBoard.LineUp(board, 6, 1, Y);          // a yellow line over the green stone leaves it
        Assert.Same(colourStone, board.ItemPool[8, 0]);
        LevelBoard.LineUp(board, 6, 1, G);          // a green one breaks it
        Assert.True(colourStone == null);
        Assert.True(LevelBoard.IsFull(board));
    }

    [Fact]
    public void IceOfTwoLayersUnderAMatchLosesALayerEachTime()
    {
        M_GamePlay board = LevelBoard.Open(5);
        // (3,1) lies in the line (2..4, 1). (5,1) does not, so it keeps both layers.
        Assert.Equal(M_SquareState.Frozen2, board.FloorPool[3, 1].SquareState_Down);
        LevelBoard.LineUp(board, 2, 1, Y);
        Assert.Equal(M_SquareState.Frozen1, board.FloorPool[3, 1].SquareState_Down);
        Assert.Equal(M_SquareState.Frozen2, board.FloorPool[5, 1].SquareState_Down);
        LevelBoard.LineUp(board, 2, 1, Y);
        Assert.False(board.FloorPool[3, 1].isFrozen);
        Assert.Equal(M_SquareState.Frozen2, board.FloorPool[5, 1].SquareState_Down);
    }

    [Fact]
    public void AMacaroonLosesACakePerMatchBesideIt()
    {
        M_GamePlay board = LevelBoard.Open(7);
        MacaroonManager plate = Object.FindObjectOfType<MacaroonManager>();
        Assert.NotNull(plate);
        Assert.Equal(M_SquareState.Macaroon, board.FloorPool[4, 4].SquareState);
        Assert.Null(board.ItemPool[4, 4]);
        int cakes = plate.GetComponentsInChildren<MacaroonCake>().Length;
        LevelBoard.LineUp(board, 0, 3, Y);          // ends at (2,3), beside the plate
        Assert.Equal(cakes - 1, plate.GetComponentsInChildren<MacaroonCake>().Length);
    }

    [Fact]
    public void EachCakeOfTheMacaroonPlateGoesToTheMacaroonGoalAndTheNineWinTheLevel()
    {
        M_GamePlay board = LevelBoard.Open(7);      // CIN1 38/9/0: the plate's nine cakes
        for (int cake = 1; cake <= 9; cake++)
        {
            LevelBoard.LineUp(board, 0, 3, Y);      // beside the plate: a cake jumps out and flies to the goal
            // The rate is compared to three places: after the third cake, 3 / 9 = 0.333.
            Assert.Equal(cake / 9f, LevelManager.Instance.m_UIHeadManager.CollectRate(1), 3);
        }
        // This gives the last cake time to fly and the win popup time to come up.
        Engine.Run(30f);
        Assert.NotNull(Popup<PopupManager_Victory>());
    }

    [Fact]
    public void ALockedItemCannotBeSwappedAndAMatchThroughItOpensTheLock()
    {
        M_GamePlay board = LevelBoard.Open(8);
        Assert.Equal(M_SquareState.Lock1, board.FloorPool[3, 1].SquareState_Top);
        Assert.True(board.FloorPool[3, 1].isLock);
        int moves = LevelManager.Instance.getSteps();

        // sliding a free item onto a locked one, to line up three: nothing moves
        GameObject locked = board.ItemPool[4, 1], free = board.ItemPool[4, 2];
        // The slide is (4, 2) onto the locked (4, 1).
        LevelBoard.LineUp(board, 2, 1, Y);
        Assert.Same(locked, board.ItemPool[4, 1]);
        Assert.Same(free, board.ItemPool[4, 2]);
        // A refused slide spends no move.
        Assert.Equal(moves, LevelManager.Instance.getSteps());
        Assert.True(board.FloorPool[4, 1].isLock);

        // a line through the locked item (slid in from above): the lock opens, the item stays
        LevelBoard.LineUpColumn(board, 3, 1, Y);
        Assert.False(board.FloorPool[3, 1].isLock);
        Assert.Equal(M_SquareState.Normal, board.FloorPool[3, 1].SquareState_Top);
        Assert.True(board.FloorPool[4, 1].isLock);
    }

    [Fact]
    public void ALineThroughTwoLocksOpensBoth()
    {
        M_GamePlay board = LevelBoard.Open(8);   // locks at (2..6, 1)
        // (2,1) (3,1) locked, (1,1) free: sliding one down onto (1,1) lines up three through two locks
        LevelBoard.Paint(board, (x, y) => (y == 1 && (x == 2 || x == 3)) || (x == 1 && y == 2) ? Y : LevelBoard.Safe(x, y, Y));
        // This makes the line (1..3, 1). The free square takes the slide; the two locked squares
        // only need the colour.
        LevelBoard.Swap(board, new Cell(1, 2), new Cell(1, 1));
        Engine.Run(4f);
        Assert.False(board.FloorPool[2, 1].isLock);
        Assert.False(board.FloorPool[3, 1].isLock);
        Assert.True(board.FloorPool[4, 1].isLock);
        Assert.Equal(M_GameState.playing, board.m_gameState);
    }

    [Fact]
    public void JellyBreaksUnderAMatchBesideIt()
    {
        M_GamePlay board = LevelBoard.Open(11);
        GameObject jelly = board.ItemPool[4, 0];
        Assert.Equal(M_ItemType.Jelly, jelly.GetComponent<ItemManager>().ItemType);
        // The line is (2..4, 1), over the jelly at (4, 0).
        LevelBoard.LineUp(board, 2, 1, Y);
        Assert.True(jelly == null);
    }

    [Fact]
    public void JellyLeftAloneForAMoveSpreadsToAnItemBesideIt()
    {
        M_GamePlay board = LevelBoard.Open(11);   // one jelly at (4,0)
        LevelBoard.LineUp(board, 0, 6, Y);          // far from it
        // The one jelly from the start plus the one it spread to.
        Assert.Equal(2, LevelBoard.Count(board, m => m.ItemType == M_ItemType.Jelly));
        foreach (GameObject g in board.Level_Jelly)
            Assert.True(g.transform.Find("Item").gameObject.activeSelf);   // each shows its picture once the spread is over
        Assert.True(LevelBoard.IsFull(board));
        Assert.Equal(M_GameState.playing, board.m_gameState);
    }

    [Fact]
    public void ItemsFallThroughAPassDoorIntoTheColumnBelowTheGap()
    {
        M_GamePlay board = LevelBoard.Open(9);
        // In at (4, 5), out at (4, 3), with no square at (4, 4) between them.
        Assert.True(board.FloorPool[4, 5].isDoorIn);
        Assert.True(board.FloorPool[4, 3].isDoorOut);
        Assert.False(board.FloorPool[4, 4].CanMove);
        Assert.True(LevelBoard.IsFull(board));

        GameObject aboveTheDoor = board.ItemPool[4, 5];
        LevelBoard.LineUpColumn(board, 4, 0, Y);    // column 4 from row 0 to 2, below the gap
        Assert.True(LevelBoard.IsFull(board));
        // The item goes from row 5 to row 1 but skips (4, 4), so it moves three squares of board,
        // like (4,3) to (4,0).
        Assert.Same(aboveTheDoor, board.ItemPool[4, 1]);   // through the door, past the gap, down to the fallen line
    }

    [Fact]
    public void APassLineMovesItsItemsOneSquareAlongAfterAMove()
    {
        M_GamePlay board = LevelBoard.Open(10);
        GameObject[] row = new GameObject[9];
        for (int x = 0; x < 9; x++)
        {
            // Row 4 as it was before the move.
            row[x] = board.ItemPool[x, 4];
        }
        LevelBoard.LineUp(board, 0, 7, O);          // far above the line: nothing on it falls (orange: the rest keeps NoLines, no line after the shift)
        for (int x = 0; x < 8; x++)
        {
            // Each item moves one column right, from x to x + 1.
            Assert.Same(row[x], board.ItemPool[x + 1, 4]);
        }
        Assert.Same(row[8], board.ItemPool[0, 4]);   // from its out back to its in
        Assert.Equal(M_GameState.playing, board.m_gameState);
    }

    [Fact]
    public void AnItemMachineOverAColumnDropsItsItemAsEveryThirdItemFallsThroughIt()
    {
        M_GamePlay board = LevelBoard.Open(12);   // a machine over column 4 (MOD_IM 1021/3/4/8: a green cross every 3 items)
        Assert.NotNull(Object.FindObjectOfType<ItemMachineManager>());
        // This counts only green crosses in column x.
        Assert.Equal(0, GreenCrosses(board, 4));
        // The line is column 4, rows 0..2, slid from (5, 2).
        LevelBoard.LineUpColumn(board, 4, 0, Y);    // three fall through the machine: the third is its cross
        Assert.Equal(1, GreenCrosses(board, 4));
        Assert.True(LevelBoard.IsFull(board));
    }

    [Fact]
    public void ThreeDragonEggsInALineHatchIntoOneAndThreeGrownDragonsFlyToTheGoal()
    {
        M_GamePlay board = LevelBoard.Open(13);   // eggs at (0,1) (1,1) (2,2), grown dragons at (6,1) (7,1) (8,2); goal: one dragon
        GameObject egg = board.ItemPool[2, 2];
        Assert.Equal(M_ItemType.Dragon, egg.GetComponent<ItemManager>().ItemType);
        // Moving (2,2) down to (2,1) lines up the three eggs of row 1. They become one
        // half-hatched egg in the moved one's square.
        LevelBoard.Swap(board, new Cell(2, 2), new Cell(2, 1));
        Engine.Run(4f);
        Assert.Same(egg, board.ItemPool[2, 1]);
        Assert.Equal(M_ItemColor.Color_Dragon2, egg.GetComponent<ItemManager>().m_Color);
        Assert.NotEqual(M_ItemType.Dragon, board.ItemPool[0, 1].GetComponent<ItemManager>().ItemType);
        // A half-hatched egg does not count for the goal's dragon yet.
        Assert.Equal(0f, LevelManager.Instance.m_UIHeadManager.CollectRate(1));

        // The grown dragons' line is (6,1), (7,1) and the one slid down from (8,2).
        LevelBoard.Swap(board, new Cell(8, 2), new Cell(8, 1));
        Engine.Run(5f);
        Assert.Equal(1f, LevelManager.Instance.m_UIHeadManager.CollectRate(1));
        Assert.Same(egg, board.ItemPool[2, 1]);   // the half-hatched egg stays
    }

    [Fact]
    public void AHiddenAreaOpensWhenItsBombHasCollectedItsColour()
    {
        M_GamePlay board = LevelBoard.Open(14);   // (3..5, 0) hidden; its bomb wants 3 greens (EXTEND 4/0/1/3)
        Assert.False(board.FloorPool[4, 0].CanMove);
        Assert.Null(board.ItemPool[4, 0]);
        // The line is (0..2, 4) in yellow.
        LevelBoard.LineUp(board, 0, 4, Y);          // another colour: it stays shut
        Assert.False(board.FloorPool[4, 0].CanMove);
        LevelBoard.LineUp(board, 0, 4, G);
        for (int x = 3; x <= 5; x++)
        {
            Assert.Equal(M_SquareState.Normal, board.FloorPool[x, 0].SquareState);
            Assert.NotNull(board.ItemPool[x, 0]);
        }
        Assert.True(LevelBoard.IsFull(board));
    }

    [Fact]
    public void AKeyUnderIceIsCollectedWhenTheIceOverItIsGone()
    {
        LevelBoard.Open(15);   // a small key under the ice at (4,0) (4,1); goal: that key
        M_GamePlay board = M_GamePlay.Instance;
        GoldKeyManager key = Object.FindObjectOfType<GoldKeyManager>();
        Assert.NotNull(key);
        // The line is (2..4, 1).
        LevelBoard.LineUp(board, 2, 1, Y);          // the ice at (4,1) only: the key stays
        Assert.False(key == null);
        Assert.Equal(0f, LevelManager.Instance.m_UIHeadManager.CollectRate(1));
        // The line is (2..4, 0), slid down from (4, 1), over the ice at (4, 0).
        LevelBoard.LineUp(board, 2, 0, Y);
        Assert.True(key == null);
        Assert.Equal(1f, LevelManager.Instance.m_UIHeadManager.CollectRate(1));
    }

    [Fact]
    public void TheSunFreedFromTheIceBringsInTheHiddenSquares()
    {
        M_GamePlay board = LevelBoard.Open(16);   // the sun under the ice at (2..3, 0..1); (6..8, 0) hidden
        Assert.NotNull(Object.FindObjectOfType<PendItemManager>());
        Assert.False(board.FloorPool[7, 0].CanMove);
        LevelBoard.LineUp(board, 0, 0, Y);          // (2,0)
        LevelBoard.LineUp(board, 1, 1, Y);          // (2,1) (3,1): one square still frozen, the squares stay hidden
        Assert.False(board.FloorPool[7, 0].CanMove);
        LevelBoard.LineUp(board, 2, 0, Y);          // (3,0)
        Assert.Null(Object.FindObjectOfType<PendItemManager>());
        for (int x = 6; x <= 8; x++)
        {
            Assert.Equal(M_SquareState.Normal, board.FloorPool[x, 0].SquareState);
            Assert.NotNull(board.ItemPool[x, 0]);
        }
    }

    [Fact]
    public void ABombBoxCountsDownEachMoveBreaksUnderAMatchBesideItAndEndsTheLevelWhenItsCountRunsOut()
    {
        M_GamePlay board = LevelBoard.Open(19);   // bomb boxes at (4,0) and (4,7), 5 moves each (BOMB 1/5/2)
        GameObject near = board.ItemPool[4, 0], far = board.ItemPool[4, 7];
        Assert.Equal(M_ItemType.BombBox, far.GetComponent<ItemManager>().ItemType);
        Assert.Equal("5", BombCount(far));
        // The far box counts down from 5 to 4 although the line does not touch it.
        LevelBoard.LineUp(board, 1, 0, Y);          // (1..3, 0), beside the box at (4,0)
        Assert.True(near == null);
        Assert.Equal("4", BombCount(far));
        // Three more moves take it from 4 to 1.
        for (int move = 0; move < 3; move++)
        {
            LevelBoard.LineUp(board, 0, 2, Y);
        }
        Assert.Equal("1", BombCount(far));
        Assert.Null(Popup<BuyMovesManager>());
        LevelBoard.LineUp(board, 0, 2, Y);          // its count runs out: the level is over, with moves left
        Assert.True(LevelManager.Instance.isGameOver);
        Assert.NotNull(Popup<BuyMovesManager>());
        // 20 moves at the start, less the five made.
        Assert.Equal(15, LevelManager.Instance.getSteps());
    }

    [Fact]
    public void AColourBombTakesTheColoursOfTheLinesBesideItAndWithAllSixClearsTheBoardAndFliesToTheGoal()
    {
        M_GamePlay board = LevelBoard.Open(20);   // a colour bomb over (3..4, 3..4) waiting for the six colours; goal: that bomb
        ColorBombManager bomb = Object.FindObjectOfType<ColorBombManager>();
        Assert.NotNull(bomb);
        Assert.False(board.FloorPool[4, 4].CanMove);
        // Six seconds per line leave time for the bomb to take each colour.
        LevelBoard.LineUp(board, 3, 2, G, 6f);      // below it
        LevelBoard.LineUp(board, 3, 5, Y, 6f);      // above it
        LevelBoard.LineUp(board, 5, 3, M_ItemColor.Color_B, 6f);   // right of it
        LevelBoard.LineUp(board, 0, 3, M_ItemColor.Color_R, 6f);   // left of it
        // The line is (5..7, 4), right of the bomb's upper row.
        LevelBoard.LineUp(board, 5, 4, M_ItemColor.Color_V, 6f);
        Assert.False(bomb == null);
        Assert.Equal(0f, LevelManager.Instance.m_UIHeadManager.CollectRate(1));

        GameObject far = board.ItemPool[8, 8];
        // The line is (0..2, 4), left of its upper row.
        LevelBoard.LineUp(board, 0, 4, O, 6f);      // its last colour: it goes off over the whole board
        Assert.True(bomb == null);
        // (8, 8), the far corner, goes with the rest of the board.
        Assert.True(far == null);
        Assert.True(board.FloorPool[4, 4].CanMove);
        Assert.NotNull(board.ItemPool[4, 4]);
        Assert.Equal(1f, LevelManager.Instance.m_UIHeadManager.CollectRate(1));
    }

    [Fact]
    public void BooksLoseALayerPerMatchBesideThemAndFlyToTheGoalColouredBooksOnlyForTheirColourAndTheSantaGiftThrowsABottle()
    {
        M_GamePlay board = LevelBoard.Open(17);   // row 0: books of 1, 2, 3 layers, the gift, books green, yellow, blue, red, purple
        GameObject twoLayers = board.ItemPool[1, 0], threeLayers = board.ItemPool[2, 0];
        GameObject gift = board.ItemPool[3, 0], green = board.ItemPool[4, 0], yellow = board.ItemPool[5, 0];
        Assert.Equal(M_ItemType.Book, twoLayers.GetComponent<ItemManager>().ItemType);
        Assert.Equal(M_ItemColor.Color_Book_G, green.GetComponent<ItemManager>().m_Color);
        Assert.False(board.FloorPool[3, 0].CanMove);

        LevelBoard.LineUp(board, 0, 1, Y);          // over the three books: the first is through
        // One goal item of three: 0.333.
        Assert.Equal(1f / 3, LevelManager.Instance.m_UIHeadManager.CollectRate(1));
        Assert.Same(twoLayers, board.ItemPool[1, 0]);
        LevelBoard.LineUp(board, 0, 1, Y);
        Assert.True(twoLayers == null);
        Assert.Same(threeLayers, board.ItemPool[2, 0]);
        // The three-layer book has taken two hits so far.
        Assert.Equal(2f / 3, LevelManager.Instance.m_UIHeadManager.CollectRate(1));

        // The line is (3..5, 1).
        LevelBoard.LineUp(board, 3, 1, G, 6f);      // over the gift and the green and yellow books (the bottle flies longer)
        Assert.True(green == null);
        Assert.Same(yellow, board.ItemPool[5, 0]);
        // One of five coloured books, and one bottle of four.
        Assert.Equal(1f / 5, LevelManager.Instance.m_UIHeadManager.CollectRate(2));
        Assert.Same(gift, board.ItemPool[3, 0]);
        Assert.Equal(1f / 4, LevelManager.Instance.m_UIHeadManager.CollectRate(3));
        Assert.True(LevelBoard.IsFull(board));
        Assert.Equal(M_GameState.playing, board.m_gameState);
    }

    [Fact]
    public void StonesBreakUnderMatchesBesideThemAndTheStoneMakerFillsItsLineAgainOnceNoStoneIsLeftInIt()
    {
        M_GamePlay board = LevelBoard.Open(18);   // MOD_SM 3/2/8/0: from the right of (8,0) leftwards, up to the gap at (5,0)
        Assert.NotNull(Object.FindObjectOfType<StoneMakerManager>());
        // The line is (0..2, 1).
        LevelBoard.LineUp(board, 0, 1, Y);          // over a stone of three layers and a yellow stone
        Assert.Equal(M_SquareState.Block2, board.FloorPool[0, 0].SquareState);
        Assert.Equal(M_ItemType.Normal, board.ItemPool[1, 0].GetComponent<ItemManager>().ItemType);
        for (int x = 6; x <= 8; x++)
            Assert.Equal(M_SquareState.Block1, board.FloorPool[x, 0].SquareState);
        // The line is (5..7, 1).
        LevelBoard.LineUp(board, 5, 1, Y);          // breaks (6,0) (7,0): a stone is left, nothing is made
        Assert.Equal(M_ItemType.Normal, board.ItemPool[6, 0].GetComponent<ItemManager>().ItemType);
        Assert.Equal(M_SquareState.Block1, board.FloorPool[8, 0].SquareState);
        // The line is (6..8, 1).
        LevelBoard.LineUp(board, 6, 1, Y);          // breaks (8,0): the line is free, the maker fills it again
        for (int x = 6; x <= 8; x++)
        {
            Assert.Equal(M_SquareState.Block1, board.FloorPool[x, 0].SquareState);
            Assert.Equal(M_ItemType.Stone, board.ItemPool[x, 0].GetComponent<ItemManager>().ItemType);
        }
        Assert.Equal(M_GameState.playing, board.m_gameState);
    }

    [Fact]
    public void AGemBoxOpensAndShutsMoveByMoveAndAMatchBesideItWhileOpenSendsItsGemToTheGoal()
    {
        M_GamePlay board = LevelBoard.Open(18);   // a shut box at (2,0), an open one at (3,0); goal: two gems
        GameObject shut = board.ItemPool[2, 0], open = board.ItemPool[3, 0];
        // The line is (1..3, 1).
        LevelBoard.LineUp(board, 1, 1, Y);          // over both
        Assert.True(open == null);
        // One gem of two.
        Assert.Equal(0.5f, LevelManager.Instance.m_UIHeadManager.CollectRate(1));
        Assert.Same(shut, board.ItemPool[2, 0]);
        Assert.True(shut.GetComponent<StoneManager>().GetGemBoxState());   // opened after the move
        LevelBoard.LineUp(board, 1, 1, Y);
        Assert.True(shut == null);
        Assert.Equal(1f, LevelManager.Instance.m_UIHeadManager.CollectRate(1));
        Assert.True(LevelBoard.IsFull(board));
    }

    [Fact]
    public void AnIceBearComesFreeWhenTheLastIceOverItBreaksAndFliesToTheGoal()
    {
        M_GamePlay board = LevelBoard.Open(21);   // bears under ice at (0, 0..1), (3..4, 0), (6..7, 0..2); goal: the three bears
        Assert.Equal(3, Object.FindObjectsOfType<IceBearManager>().Length);
        Assert.False(board.FloorPool[3, 0].CanMove);
        // The line is (2..4, 1).
        LevelBoard.LineUp(board, 2, 1, Y);          // (2..4, 1), over both ices of the bear at (3..4, 0)
        Assert.Equal(2, Object.FindObjectsOfType<IceBearManager>().Length);
        // Compared to three places: 0.333.
        Assert.Equal(1f / 3, LevelManager.Instance.m_UIHeadManager.CollectRate(1), 3);
        Assert.True(board.FloorPool[3, 0].CanMove);
        Assert.True(LevelBoard.IsFull(board));

        // The line is (5..7, 3), so the big bear's top row at (6..7, 2) takes two of its six hits.
        LevelBoard.LineUp(board, 5, 3, Y);          // (5..7, 3), over two of the big bear's six ices: it stays
        Assert.False(board.FloorPool[7, 2].CanMove);
        Assert.Null(board.ItemPool[7, 2]);
        Assert.Equal(1f / 3, LevelManager.Instance.m_UIHeadManager.CollectRate(1), 3);
        LevelBoard.LineUpColumn(board, 1, 0, Y);    // (1, 0..2), beside both ices of the bear at (0, 0..1)
        Assert.Equal(2f / 3, LevelManager.Instance.m_UIHeadManager.CollectRate(1), 3);
        // (5,0), (5,1) and (4,2) are yellow. The slide from (4,2) to (5,2) lines up column 5, rows
        // 0..2.
        LevelBoard.Paint(board, (x, y) => x == 5 && y <= 1 || x == 4 && y == 2 ? Y : LevelBoard.Safe(x, y, Y));
        LevelBoard.Swap(board, new Cell(4, 2), new Cell(5, 2));
        Engine.Run(6f);                             // (5, 0..2), beside two more
        // (8,0), (8,1) and (8,3) are yellow. The slide down lines up column 8, rows 0..2.
        LevelBoard.Paint(board, (x, y) => x == 8 && (y <= 1 || y == 3) ? Y : LevelBoard.Safe(x, y, Y));
        LevelBoard.Swap(board, new Cell(8, 3), new Cell(8, 2));
        Engine.Run(8f);                             // (8, 0..2), beside the last two: the last bear flies and the level is won
        Assert.Empty(Object.FindObjectsOfType<IceBearManager>());
        Assert.Equal(1f, LevelManager.Instance.m_UIHeadManager.CollectRate(1));
        Assert.True(board.FloorPool[7, 2].CanMove);
        Engine.Run(30f);
        Assert.NotNull(Popup<PopupManager_Victory>());
    }

    [Fact]
    public void TheDeriveBoxOpensIntoItsItemTheDoughnutTakesAColourThenGoesTheCookieMakerLaysCookiesThatGoToTheGoalAndTheEggHatches()
    {
        M_GamePlay board = LevelBoard.Open(25);   // a derive box (0,0), a bird egg (2,0), a doughnut (4,0), a cookie maker (6,0); goal 3: 4 cookies
        GameObject box = board.ItemPool[0, 0], egg = board.ItemPool[2, 0], doughnut = board.ItemPool[4, 0], maker = board.ItemPool[6, 0];
        Assert.Equal(M_ItemType.DeriveBox, box.GetComponent<ItemManager>().ItemType);
        Assert.Equal(M_ItemType.BirdEgg, egg.GetComponent<ItemManager>().ItemType);
        Assert.Equal(M_ItemType.Doughnut, doughnut.GetComponent<ItemManager>().ItemType);
        Assert.Equal(M_ItemType.CookieMaker, maker.GetComponent<ItemManager>().ItemType);

        // The line is (0..2, 1), over (0, 0) and (2, 0).
        LevelBoard.LineUp(board, 0, 1, Y);          // over the box and the egg: the box opens into its item (DERIVE: a green cross)
        Assert.True(box == null);
        ItemManager derived = board.ItemPool[0, 0].GetComponent<ItemManager>();
        Assert.Equal(M_ItemType.CrossMarch, derived.ItemType);
        Assert.Equal(G, derived.m_Color);
        Assert.Same(egg, board.ItemPool[2, 0]);     // a match beside it leaves the egg

        // The line is (4..6, 1). Seven seconds leave time for the cookies to be laid.
        LevelBoard.LineUp(board, 4, 1, Y, 7f);      // over the doughnut and the cookie maker
        Assert.Equal(Y, doughnut.GetComponent<StoneManager>().doughnutColor);
        Assert.True(maker == null);
        // The cookies lie on the maker's square and its three neighbours on the board.
        foreach (Cell c in new[] { new Cell(6, 0), new Cell(5, 0), new Cell(7, 0), new Cell(6, 1) })
            Assert.Equal(M_SquareState.Cookie1, board.FloorPool[c.x, c.y].SquareState_Down);
        LevelBoard.LineUp(board, 4, 1, Y, 7f);      // a yellow line again: the yellow doughnut goes to the goal, and the cookie at (6,1)
        Assert.True(doughnut == null);
        Assert.Equal(1f, LevelManager.Instance.m_UIHeadManager.CollectRate(2));
        Assert.Equal(1f / 4, LevelManager.Instance.m_UIHeadManager.CollectRate(3));
        // The line is (5..7, 0), slid down from (7, 1).
        LevelBoard.LineUp(board, 5, 0, Y);          // over the other three cookies
        Assert.Equal(M_SquareState.Normal, board.FloorPool[6, 0].SquareState_Down);
        Assert.Equal(1f, LevelManager.Instance.m_UIHeadManager.CollectRate(3));

        // a column item in a line over the egg: its blast hatches the egg, whose bird flies to the goal
        ItemManager line = board.ItemPool[2, 1].GetComponent<ItemManager>();
        // The colour is set by hand because Paint recolours only Normal items. LineUp then leaves
        // this item as set, and the line (1..3, 1) runs through it.
        line.m_Color = Y;
        line.ItemType = M_ItemType.FourMarch_Column;
        LevelBoard.LineUp(board, 1, 1, Y);
        Assert.True(egg == null);
        Assert.Equal(1f, LevelManager.Instance.m_UIHeadManager.CollectRate(1));
        Engine.Run(30f);
        Assert.NotNull(Popup<PopupManager_Victory>());
    }

    [Fact]
    public void AShellOpensAndGivesItsPearlAHenLaysAnEggAndAnIceCreamIcesTheItemsAroundIt()
    {
        M_GamePlay board = LevelBoard.Open(22);   // a shell at (1,0), a hen at (4,0), an ice cream at (7,0); goals: a pearl, 3 iced items
        GameObject shell = board.ItemPool[1, 0], hen = board.ItemPool[4, 0], iceCream = board.ItemPool[7, 0];
        Assert.Equal(M_ItemType.PearlShell, shell.GetComponent<ItemManager>().ItemType);
        // The line is (0..2, 1).
        LevelBoard.LineUp(board, 0, 1, Y);          // over the shell: it opens
        Assert.Same(shell, board.ItemPool[1, 0]);
        Assert.Equal(0f, LevelManager.Instance.m_UIHeadManager.CollectRate(1));
        LevelBoard.LineUp(board, 0, 1, Y);          // again while it is open: its pearl flies to the goal
        Assert.True(shell == null);
        Assert.Equal(1f, LevelManager.Instance.m_UIHeadManager.CollectRate(1));

        // The line is (3..5, 1).
        LevelBoard.LineUp(board, 3, 1, Y);          // over the hen: it lays a dragon egg in its place and flies onto an item
        Assert.Equal(M_ItemType.Dragon, board.ItemPool[4, 0].GetComponent<ItemManager>().ItemType);
        Cell landed = Find(board, hen);
        // (-1, -1) from Find would mean the hen is not on the board.
        Assert.NotEqual(-1, landed.x);
        Assert.Equal(M_SquareState.Item_Hen, board.FloorPool[landed.x, landed.y].SquareState);

        LevelBoard.LineUp(board, 6, 1, Y);          // over the ice cream: it ices the plain items around it
        Assert.Same(iceCream, board.ItemPool[7, 0]);
        Assert.True(board.ItemPool[6, 1].GetComponent<ItemManager>().isIcing);
        Assert.True(board.ItemPool[7, 1].GetComponent<ItemManager>().isIcing);
        LevelBoard.LineUp(board, 6, 1, G);          // two iced items in a line go to the goal
        // Two of three: 0.667 to three places.
        Assert.Equal(2f / 3, LevelManager.Instance.m_UIHeadManager.CollectRate(2), 3);
        Assert.True(LevelBoard.IsFull(board));
    }

    [Fact]
    public void TheDropRateLinesDropTheirItemsInAndAMatchBesideThemDoesWhatEachDoes()
    {
        M_GamePlay board = LevelBoard.Open(26);   // DERIVE (a green cross or an egg), EGG, DOUGHNUT, COOKIEMK: none on the board at the start
        M_ItemType[] families = { M_ItemType.DeriveBox, M_ItemType.BirdEgg, M_ItemType.Doughnut, M_ItemType.CookieMaker };
        foreach (M_ItemType t in families)
            Assert.Equal(-1, Where(board, t).x);
        for (int x = 0; x < 3; x++)
            LevelBoard.LineUpColumn(board, x, 0, (M_ItemColor)(1 + x));   // the items that fill the columns drop in by the rates
        foreach (M_ItemType t in families)
            Assert.NotEqual(-1, Where(board, t).x);
        Assert.True(LevelBoard.IsFull(board));

        Cell at = Where(board, M_ItemType.Doughnut);
        // This depends on seed 7 from Open; another seed can put another item beside the doughnut.
        GameObject doughnut = board.ItemPool[at.x, at.y], box = board.ItemPool[at.x + 1, at.y];   // with this seed, beside it
        Assert.Equal(M_ItemType.DeriveBox, box.GetComponent<ItemManager>().ItemType);
        // The doughnut must be at row 2 or higher, since the line goes on row at.y - 1 and slides
        // from at.y - 2.
        LineUpUnder(board, at.x, at.y, O);          // under the doughnut and the derive box beside it
        Assert.Equal(O, doughnut.GetComponent<StoneManager>().doughnutColor);
        Assert.True(box == null);
        // The doughnut may have moved as the board refilled, so it is looked up again.
        at = Where(board, M_ItemType.Doughnut);
        LineUpUnder(board, at.x, at.y, O);
        Assert.True(doughnut == null);

        at = Where(board, M_ItemType.CookieMaker);
        LineUpUnder(board, at.x, at.y, Y);
        Assert.Equal(M_SquareState.Cookie1, board.FloorPool[at.x, at.y].SquareState_Down);
        Assert.True(LevelManager.Instance.m_UIHeadManager.CollectRate(3) > 0f);
        Assert.True(LevelManager.Instance.m_UIHeadManager.CollectRate(2) > 0f);
        Assert.Equal(M_GameState.playing, board.m_gameState);
    }

    [Fact]
    public void ACookieDogComesDownWhenBothItsSquaresAreFreedAndAClownLeftAloneFliesUpBothAreCollectedAtTheBottom()
    {
        M_GamePlay board = LevelBoard.Open(23);   // the dog at (3..4, 1), the clown at (7,1); goals: the dog, the clown
        GameObject dog = board.ItemPool[3, 1], clown = board.ItemPool[7, 1];
        Assert.Equal(M_ItemType.CookieDog, dog.GetComponent<ItemManager>().ItemType);
        Assert.Equal(M_SquareState.CookieDog, board.FloorPool[4, 1].SquareState);
        Assert.Equal(M_ItemType.CookieClown, clown.GetComponent<ItemManager>().ItemType);

        LevelBoard.LineUp(board, 0, 6, Y);          // far from both: the clown waits
        Assert.Same(clown, board.ItemPool[7, 1]);
        // Left alone, the clown goes up on every second move: (7,2) after two moves, (7,3) after
        // four.
        LevelBoard.LineUp(board, 0, 6, Y);          // left alone long enough, it flies a square up
        Assert.Same(clown, board.ItemPool[7, 2]);

        // a line under the dog's left half only (slid in from its right half's square): it stays
        LevelBoard.Paint(board, (x, y) => y == 0 && (x == 1 || x == 2 || x == 4) ? Y : LevelBoard.Safe(x, y, Y));
        LevelBoard.Swap(board, new Cell(4, 0), new Cell(3, 0));
        Engine.Run(4f);
        Assert.Same(dog, board.ItemPool[3, 1]);
        // The line is (3..5, 0).
        LevelBoard.LineUp(board, 3, 0, Y, 6f);      // under both halves: it comes down to the bottom and to its goal
        Assert.True(dog == null);
        Assert.Equal(1f, LevelManager.Instance.m_UIHeadManager.CollectRate(1));
        Assert.Equal(M_SquareState.Normal, board.FloorPool[4, 1].SquareState);
        Assert.Same(clown, board.ItemPool[7, 3]);   // two more moves: up again

        // The line is (7, 0..2), slid from (8, 2).
        LevelBoard.LineUpColumn(board, 7, 0, Y);    // the three under it: down to the bottom and to its goal
        Assert.True(clown == null);
        Assert.Equal(1f, LevelManager.Instance.m_UIHeadManager.CollectRate(2));
        Engine.Run(30f);
        Assert.NotNull(Object.FindObjectOfType<PopupManager_Victory>());
    }

    [Fact]
    public void InASpecialCollectLevelTheItemsBroughtDownToTheBottomAreCollectedAndWinIt()
    {
        M_GamePlay board = LevelBoard.Open(24);   // GM 2; one item from the map at (4,1), one the level drops in at the top; goal: two
        GameObject low = board.ItemPool[4, 1], high = board.ItemPool[4, 8];
        Assert.Equal(M_ItemType.Specail, low.GetComponent<ItemManager>().ItemType);
        Assert.Equal(M_ItemType.Specail, high.GetComponent<ItemManager>().ItemType);

        // The line is (3..5, 0).
        LevelBoard.LineUp(board, 3, 0, Y);          // under the low one: it drops to the bottom and is collected
        Assert.True(low == null);
        Assert.Equal(0.5f, LevelManager.Instance.m_UIHeadManager.CollectRate(1));
        // Each column line takes three squares out from under the high item, so the two bring it
        // down from row 8.
        LevelBoard.LineUpColumn(board, 4, 0, Y);
        LevelBoard.LineUpColumn(board, 4, 0, Y);
        Assert.True(high == null);
        Assert.Equal(1f, LevelManager.Instance.m_UIHeadManager.CollectRate(1));
        Engine.Run(30f);
        Assert.NotNull(Object.FindObjectOfType<PopupManager_Victory>());
    }

    [Fact]
    public void ALineItemsBlastHitsTheBlocksInItsRowFromBesideThemAndLeavesTheItemsThatAreCollectedAtTheBottom()
    {
        M_GamePlay board = LevelBoard.Open(18);   // row 0: a stone of three layers, a yellow stone, gem boxes, an orange book
        GameObject stone = board.ItemPool[0, 0];
        // The row item at (1, 1) is in the line (0..2, 1).
        RowBlast(board, 0, 1, Y);
        Assert.Same(stone, board.ItemPool[0, 0]);
        Assert.Equal(M_SquareState.Block2, board.FloorPool[0, 0].SquareState);   // one layer, as for a match beside it
        Assert.Equal(M_ItemType.Normal, board.ItemPool[1, 0].GetComponent<ItemManager>().ItemType);   // the yellow stone broke

        board = LevelBoard.Open(23);               // row 1: the dog at (3..4, 1), the clown at (7,1)
        GameObject dog = board.ItemPool[3, 1], clown = board.ItemPool[7, 1];
        RowBlast(board, 0, 1, Y);
        Assert.Same(dog, board.ItemPool[3, 1]);
        Assert.False(clown == null);
        Assert.Equal(M_SquareState.CookieDog, board.FloorPool[4, 1].SquareState);
        Assert.True(LevelBoard.IsFull(board));
        Assert.Equal(M_GameState.playing, board.m_gameState);
    }

    // A row item at (x0 + 1, y) set off by a line of three of its colour from x0.
    static void RowBlast(M_GamePlay board, int x0, int y, M_ItemColor c)
    {
        // The item is set in place because LineUp's Paint skips items that are not Normal. Its
        // type and colour therefore survive to the match.
        ItemManager line = board.ItemPool[x0 + 1, y].GetComponent<ItemManager>();
        line.m_Color = c;
        line.ItemType = M_ItemType.FourMarch_Row;
        LevelBoard.LineUp(board, x0, y, c, 6f);
    }

    static int GreenCrosses(M_GamePlay board, int x)
    {
        int n = 0;
        for (int y = 0; y < 9; y++)
        {
            // A square with no item, such as a gap, gives no ItemManager.
            ItemManager m = board.ItemPool[x, y] == null ? null : board.ItemPool[x, y].GetComponent<ItemManager>();
            if (m != null && m.ItemType == M_ItemType.CrossMarch && m.m_Color == G)
                n++;
        }
        return n;
    }

    static string BombCount(GameObject box)
    {
        return box.transform.Find("Power/Text").GetComponent<TextMesh>().text;
    }

    static Cell Find(M_GamePlay board, GameObject item)
    {
        for (int x = 0; x < 9; x++)
            for (int y = 0; y < 9; y++)
                if (board.ItemPool[x, y] == item)
                    return new Cell(x, y);
        return new Cell(-1, -1);
    }

    // The lowest item of a family on the board (x -1: none).
    static Cell Where(M_GamePlay board, M_ItemType type)
    {
        // Rows are scanned from the bottom, each left to right, so the first found is the lowest,
        // then the leftmost.
        for (int y = 0; y < 9; y++)
            for (int x = 0; x < 9; x++)
                if (board.ItemPool[x, y] != null && board.ItemPool[x, y].GetComponent<ItemManager>().ItemType == type)
                    return new Cell(x, y);
        return new Cell(-1, -1);
    }

    // Lines up three of a colour on row y - 1, under (x, y), by sliding the one below the last into place.
    static void LineUpUnder(M_GamePlay board, int x, int y, M_ItemColor c)
    {
        int x0 = Mathf.Min(x, 6);
        // It needs y at least 2.
        LevelBoard.Paint(board, (xx, yy) => (yy == y - 1 && (xx == x0 || xx == x0 + 1)) || (xx == x0 + 2 && yy == y - 2) ? c : LevelBoard.Safe(xx, yy, c));
        LevelBoard.Swap(board, new Cell(x0 + 2, y - 2), new Cell(x0 + 2, y - 1));
        Engine.Run(4f);
    }
}
