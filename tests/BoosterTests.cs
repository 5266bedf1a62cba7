// The boosters in a level: a tool button (ToolManager) arms the tool, a touch on an item launches it (M_GamePlay,
// ToolAnimation), the tool acts on the board and one tool, or a free-time use, is spent; with none left the
// button opens GetMoreTool, which sells three for gold.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BoosterTests : LevelTest
{
    /// <summary>
    /// Tool buttons are found by name under the menu's Tools object, so a renamed child breaks
    /// every test here.
    /// </summary>
    static GameObject Tool(string name)
    {
        return GameObject.Find("MeunCanvas/Menu/Tools").transform.Find(name).gameObject;
    }

    static string Count(string tool)
    {
        return Tool(tool).transform.Find("suiliang_diban/Text_Count").GetComponent<Text>().text;
    }

    // The three tools of the menu open past level 16.
    static M_GamePlay Open()
    {
        M_GameData.setLastLevel(17);
        M_GamePlay board = LevelBoard.Open(1);
        Engine.Run(3f);
        return board;
    }

    // Arms the tool and touches the item: AnimationPlay hands the touch to M_GamePlay.ClickUp.
    static void Use(M_GamePlay board, string tool, GameObject item, float seconds)
    {
        Click(Tool(tool).transform.Find("Button").gameObject);
        Assert.Equal(M_GameState.useTools, board.m_gameState);
        board.ClickUp(item);
        Engine.Run(seconds);
    }

    /// <summary>
    /// Unity's == makes a destroyed object equal null, so this counts the items the tool destroyed.
    /// </summary>
    static int Gone(IEnumerable<GameObject> items)
    {
        int n = 0;
        foreach (GameObject g in items)
            if (g == null)
                n++;
        return n;
    }

    [Fact]
    public void HammerBroomAndMagicCapClearTheBoardAndEachSpendsATool()
    {
        M_GamePlay board = Open();
        Assert.Equal("2", Count("Tool1"));   // a new player's hammers

        // The reference is kept before the hammer acts; afterwards it compares equal to null once
        // the item is destroyed.
        GameObject hit = board.ItemPool[4, 4];
        Use(board, "Tool1", hit, 4f);
        Assert.True(hit == null);
        Assert.Equal(1, M_GameData.getToolCount(M_Tool_Type.Hammer));
        Assert.Equal("1", Count("Tool1"));
        Assert.True(LevelBoard.IsFull(board));
        Assert.Equal(M_GameState.playing, board.m_gameState);

        // The whole column x = 3 is captured before the broom, so all 9 of its items must be gone.
        GameObject[] column = new GameObject[9];
        for (int y = 0; y < 9; y++)
            column[y] = board.ItemPool[3, y];
        Use(board, "Tool2", board.ItemPool[3, 5], 8f);
        Assert.Equal(9, Gone(column));
        Assert.Equal(1, M_GameData.getToolCount(M_Tool_Type.FlyBroom));

        // Same-coloured items are collected before the cap acts, so the count is taken from the
        // board as it was.
        M_ItemColor colour = board.ItemPool[2, 2].GetComponent<ItemManager>().m_Color;
        List<GameObject> same = new List<GameObject>();
        foreach (GameObject g in board.ItemPool)
            if (g != null && g.GetComponent<ItemManager>().m_Color == colour)
                same.Add(g);
        Use(board, "Tool3", board.ItemPool[2, 2], 12f);
        Assert.Equal(same.Count, Gone(same));
        Assert.Equal(1, M_GameData.getToolCount(M_Tool_Type.MagicCap));
        Assert.True(LevelBoard.IsFull(board));
        Assert.Equal(M_GameState.playing, board.m_gameState);
        Assert.Equal(20, LevelManager.Instance.getSteps());   // tools cost no move
        Assert.Empty(errors);
    }

    [Fact]
    public void WithFourToolsUnlockedTheGuideAtFiveMovesLeftPointsAtTheHammersButton()
    {
        M_GameData.setLastLevel(13);
        M_GameData.CheckUnlockTools();   // as the title does on start: four tools open, the hammer on Tool2, the broom on Tool3, Tool1 hidden
        M_GameData.ResetTool(M_Tool_Type.FlyBroom, 0);   // only a hammer in hand
        M_GamePlay board = LevelBoard.Open(13);
        Assert.False(Tool("Tool1").activeSelf);
        List<string> played = new List<string>();   // the guide's loop lasts ten frames (ToolManager.GuideThisTool)
        Tool("Tool2").GetComponent<Spine.Unity.SkeletonAnimation>().state.Start += e => played.Add(e.ToString());
        // This sets the moves to exactly 6, so the one swap leaves 5, where the guide starts.
        LevelManager.Instance.AddSteps(6 - LevelManager.Instance.getSteps());
        Assert.True(LevelBoard.FindSwap(board, true, out Cell a, out Cell b));
        LevelBoard.Swap(board, a, b);
        Engine.Run(6f);
        Assert.Equal(5, LevelManager.Instance.getSteps());
        Assert.Contains(M_Functions.Tool_Hammer_Loop_Guide, played);
        Assert.Empty(errors);
    }

    [Fact]
    public void TheResetAndTheSwappingHandActOnTheBoard()
    {
        M_GamePlay board = Open();
        // the shipped menu hides Tool4 and Tool5 (MeunManager.CheckTools): set up as it sets up the others
        foreach (KeyValuePair<string, M_Tool_Type> t in new Dictionary<string, M_Tool_Type> { { "Tool4", M_Tool_Type.ExchangeItems }, { "Tool5", M_Tool_Type.ResetAllItems } })
        {
            Tool(t.Key).SetActive(true);
            Tool(t.Key).GetComponent<ToolManager>().InitButtonTool(t.Value);
        }
        Engine.Frame();

        // The clone copies references only, so a cell counts as moved when it holds a different
        // object; more than 40 of the 81 must change.
        GameObject[,] before = (GameObject[,])board.ItemPool.Clone();
        Use(board, "Tool5", board.ItemPool[4, 4], 5f);
        int moved = 0;
        for (int x = 0; x < 9; x++)
            for (int y = 0; y < 9; y++)
                if (before[x, y] != board.ItemPool[x, y])
                    moved++;
        Assert.True(moved > 40);
        Assert.Equal(1, M_GameData.getToolCount(M_Tool_Type.ResetAllItems));
        Assert.True(LevelBoard.Settled(board));

        // The asserts after the exchange need both items still in the cells they were swapped
        // into.
        LevelBoard.Paint(board, LevelBoard.NoLines);
        GameObject a = board.ItemPool[1, 1], b = board.ItemPool[6, 6];
        Use(board, "Tool4", a, 0.5f);
        // The tool is armed and the first item picked; this second touch chooses where it goes.
        board.ClickUp(b);   // the second item for the second hand
        Engine.Run(4f);
        Assert.Same(b, board.ItemPool[1, 1]);
        Assert.Same(a, board.ItemPool[6, 6]);
        Assert.Equal(1, M_GameData.getToolCount(M_Tool_Type.ExchangeItems));
        // Further time lets the board finish before the state is checked to be back to playing.
        Engine.Run(6f);
        Assert.Equal(M_GameState.playing, board.m_gameState);
        Assert.Empty(errors);
    }

    [Fact]
    public void AFreeUseSpendsNoToolWithNoneLeftGetMoreOpensAndSellsThreeForGoldWhenThereIsEnough()
    {
        M_GameData.ResetTool(M_Tool_Type.Hammer, 0);
        // No hammers but a free-use time, so the button shows FreeBoard and the first use costs
        // nothing.
        M_GameData.SetToolFreeTimeStamp(M_Tool_Type.Hammer, 60);
        // This sets the gold to exactly 100, below the price of 190.
        M_GameData.AddPlayerGold(100 - M_GameData.GetPlayerGold());
        M_GamePlay board = Open();
        Assert.True(Tool("Tool1").transform.Find("FreeBoard").gameObject.activeSelf);

        Use(board, "Tool1", board.ItemPool[4, 4], 4f);   // the free use
        Assert.Equal(0, M_GameData.getToolCount(M_Tool_Type.Hammer));
        Assert.Null(Popup<GetMoreTool>());

        Click(Tool("Tool1").transform.Find("Button").gameObject);   // none left
        GetMoreTool more = Popup<GetMoreTool>();
        Assert.NotNull(more);
        Assert.Equal(M_GameState.playing, board.m_gameState);
        // The price of three hammers.
        Assert.Equal("190", Part(more, "Scaler/Scaler/Background_Level/Buy/GoldBar/Text_Count").GetComponent<Text>().text);
        Engine.Run(1f);

        GameObject buy = Part(more, "Scaler/Scaler/Background_Level/Buy");
        Click(buy);   // 100 gold is too little
        Assert.NotNull(Popup<ShopManager>());
        Assert.Equal(100, M_GameData.GetPlayerGold());
        Assert.Equal(0, M_GameData.getToolCount(M_Tool_Type.Hammer));
        Engine.Run(1f);
        CloseTheShop();
        Assert.Null(Popup<ShopManager>());

        BuyGoldThroughTheGoldBar(more);   // the popup's gold follows a purchase
        Assert.Equal("420", Part(more, "Gold/Text_Gold").GetComponent<Text>().text);
        CloseTheShop();
        Click(buy);
        Click(Popup<RewardClaimPopup>()._claimButton.gameObject);
        Engine.Run(2f);
        // 420 after buying gold, less the 190 price, leaves 230.
        Assert.Equal(230, M_GameData.GetPlayerGold());
        Assert.Equal(3, M_GameData.getToolCount(M_Tool_Type.Hammer));
        Assert.Null(Popup<GetMoreTool>());
        Assert.Equal("3", Count("Tool1"));
        Assert.Empty(errors);
    }
}
