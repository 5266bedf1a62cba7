// The level's obstacles and specials from the map file (levels 4, 5, 7...: copies of level 1 with one family each),
// on the level scene: built on the board by the game's own reader, then hit by a swap that lines up three beside
// or over them, as the game's own match and blast code does it.
using UnityEngine;
using Xunit;

public class ObstacleTests : LevelTest
{
    const M_ItemColor G = M_ItemColor.Color_G;
    const M_ItemColor Y = M_ItemColor.Color_Y;
    const M_ItemColor O = M_ItemColor.Color_O;

    [Fact]
    public void AStoneTakesAHitPerMatchBesideItAndAColouredStoneBreaksOnlyForItsColour()
    {
        M_GamePlay board = LevelBoard.Open(4);
        Assert.Equal(M_SquareState.Block2, board.FloorPool[0, 0].SquareState);
        GameObject stone = board.ItemPool[0, 0];
        Assert.Equal(M_ItemType.Stone, stone.GetComponent<ItemManager>().ItemType);
        GameObject colourStone = board.ItemPool[8, 0];
        Assert.Equal(M_ItemType.Stone_G, colourStone.GetComponent<ItemManager>().ItemType);

        LevelBoard.LineUp(board, 0, 1, Y);          // above the stone
        Assert.Equal(M_SquareState.Block1, board.FloorPool[0, 0].SquareState);
        Assert.Same(stone, board.ItemPool[0, 0]);
        LevelBoard.LineUp(board, 0, 1, Y);
        Assert.True(stone == null);
        Assert.Equal(M_SquareState.Normal, board.FloorPool[0, 0].SquareState);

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
    public void ALockedItemCannotBeSwappedAndAMatchThroughItOpensTheLock()
    {
        M_GamePlay board = LevelBoard.Open(8);
        Assert.Equal(M_SquareState.Lock1, board.FloorPool[3, 1].SquareState_Top);
        Assert.True(board.FloorPool[3, 1].isLock);
        int moves = LevelManager.Instance.getSteps();

        // sliding a free item onto a locked one, to line up three: nothing moves
        GameObject locked = board.ItemPool[4, 1], free = board.ItemPool[4, 2];
        LevelBoard.LineUp(board, 2, 1, Y);
        Assert.Same(locked, board.ItemPool[4, 1]);
        Assert.Same(free, board.ItemPool[4, 2]);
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
        LevelBoard.LineUp(board, 2, 1, Y);
        Assert.True(jelly == null);
    }

    [Fact]
    public void JellyLeftAloneForAMoveSpreadsToAnItemBesideIt()
    {
        M_GamePlay board = LevelBoard.Open(11);   // one jelly at (4,0)
        LevelBoard.LineUp(board, 0, 6, Y);          // far from it
        Assert.Equal(2, Jellies(board));
        foreach (GameObject g in board.Level_Jelly)
            Assert.True(g.transform.Find("Item").gameObject.activeSelf);   // each shows its picture once the spread is over
        Assert.True(LevelBoard.IsFull(board));
        Assert.Equal(M_GameState.playing, board.m_gameState);
    }

    [Fact]
    public void ItemsFallThroughAPassDoorIntoTheColumnBelowTheGap()
    {
        M_GamePlay board = LevelBoard.Open(9);
        Assert.True(board.FloorPool[4, 5].isDoorIn);
        Assert.True(board.FloorPool[4, 3].isDoorOut);
        Assert.False(board.FloorPool[4, 4].CanMove);
        Assert.True(LevelBoard.IsFull(board));

        GameObject aboveTheDoor = board.ItemPool[4, 5];
        LevelBoard.LineUpColumn(board, 4, 0, Y);    // column 4 from row 0 to 2, below the gap
        Assert.True(LevelBoard.IsFull(board));
        Assert.Same(aboveTheDoor, board.ItemPool[4, 1]);   // through the door, past the gap, down to the fallen line
    }

    [Fact]
    public void APassLineMovesItsItemsOneSquareAlongAfterAMove()
    {
        M_GamePlay board = LevelBoard.Open(10);
        GameObject[] row = new GameObject[9];
        for (int x = 0; x < 9; x++)
        {
            row[x] = board.ItemPool[x, 4];
        }
        LevelBoard.LineUp(board, 0, 7, O);          // far above the line: nothing on it falls (orange: the rest keeps NoLines, no line after the shift)
        for (int x = 0; x < 8; x++)
        {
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
        Assert.Equal(0, GreenCrosses(board, 4));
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
        LevelBoard.Swap(board, new Cell(2, 2), new Cell(2, 1));
        Engine.Run(4f);
        Assert.Same(egg, board.ItemPool[2, 1]);
        Assert.Equal(M_ItemColor.Color_Dragon2, egg.GetComponent<ItemManager>().m_Color);
        Assert.NotEqual(M_ItemType.Dragon, board.ItemPool[0, 1].GetComponent<ItemManager>().ItemType);
        Assert.Equal(0f, LevelManager.Instance.m_UIHeadManager.CollectRate(1));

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
        LevelBoard.LineUp(board, 2, 1, Y);          // the ice at (4,1) only: the key stays
        Assert.False(key == null);
        Assert.Equal(0f, LevelManager.Instance.m_UIHeadManager.CollectRate(1));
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
    public void ACookieDogComesDownWhenBothItsSquaresAreFreedAndAClownLeftAloneFliesUpBothAreCollectedAtTheBottom()
    {
        M_GamePlay board = LevelBoard.Open(23);   // the dog at (3..4, 1), the clown at (7,1); goals: the dog, the clown
        GameObject dog = board.ItemPool[3, 1], clown = board.ItemPool[7, 1];
        Assert.Equal(M_ItemType.CookieDog, dog.GetComponent<ItemManager>().ItemType);
        Assert.Equal(M_SquareState.CookieDog, board.FloorPool[4, 1].SquareState);
        Assert.Equal(M_ItemType.CookieClown, clown.GetComponent<ItemManager>().ItemType);

        LevelBoard.LineUp(board, 0, 6, Y);          // far from both: the clown waits
        Assert.Same(clown, board.ItemPool[7, 1]);
        LevelBoard.LineUp(board, 0, 6, Y);          // left alone long enough, it flies a square up
        Assert.Same(clown, board.ItemPool[7, 2]);

        // a line under the dog's left half only (slid in from its right half's square): it stays
        LevelBoard.Paint(board, (x, y) => y == 0 && (x == 1 || x == 2 || x == 4) ? Y : LevelBoard.Safe(x, y, Y));
        LevelBoard.Swap(board, new Cell(4, 0), new Cell(3, 0));
        Engine.Run(4f);
        Assert.Same(dog, board.ItemPool[3, 1]);
        LevelBoard.LineUp(board, 3, 0, Y, 6f);      // under both halves: it comes down to the bottom and to its goal
        Assert.True(dog == null);
        Assert.Equal(1f, LevelManager.Instance.m_UIHeadManager.CollectRate(1));
        Assert.Equal(M_SquareState.Normal, board.FloorPool[4, 1].SquareState);
        Assert.Same(clown, board.ItemPool[7, 3]);   // two more moves: up again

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

        LevelBoard.LineUp(board, 3, 0, Y);          // under the low one: it drops to the bottom and is collected
        Assert.True(low == null);
        Assert.Equal(0.5f, LevelManager.Instance.m_UIHeadManager.CollectRate(1));
        LevelBoard.LineUpColumn(board, 4, 0, Y);
        LevelBoard.LineUpColumn(board, 4, 0, Y);
        Assert.True(high == null);
        Assert.Equal(1f, LevelManager.Instance.m_UIHeadManager.CollectRate(1));
        Engine.Run(30f);
        Assert.NotNull(Object.FindObjectOfType<PopupManager_Victory>());
    }

    static int Jellies(M_GamePlay board)
    {
        int n = 0;
        foreach (GameObject g in board.ItemPool)
        {
            if (g != null && g.GetComponent<ItemManager>().ItemType == M_ItemType.Jelly)
                n++;
        }
        return n;
    }

    static int GreenCrosses(M_GamePlay board, int x)
    {
        int n = 0;
        for (int y = 0; y < 9; y++)
        {
            ItemManager m = board.ItemPool[x, y] == null ? null : board.ItemPool[x, y].GetComponent<ItemManager>();
            if (m != null && m.ItemType == M_ItemType.CrossMarch && m.m_Color == G)
                n++;
        }
        return n;
    }
}
