// The level-start popup (PopupManager.InitLevel) from the map: Play needs a heart (none: the hearts popup opens),
// then the level loads and the items the free-boosters gift chose are spent and placed on the board
// (M_GamePlay.PreItemsIn); the first move puts the heart at stake.
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PreLevelTests : LevelTest
{
    [Fact]
    public void PlayNeedsAHeartLoadsTheLevelAndPlacesTheGiftsItems()
    {
        M_GameData.setLastLevel(5);
        MapTest.OpenMap();
        Click(MapTest.Button(5).gameObject);
        Engine.Run(1.5f);
        PopupManager start = Popup<PopupManager>();
        Assert.Equal("x3", Part(start, "Scaler/Scaler/Background_Level/Text_GiftCount").GetComponent<UnityEngine.UI.Text>().text);
        GameObject play = Part(start, "Scaler/Scaler/Background_Level/Play");

        // With no hearts, Play opens the hearts popup and the map stays loaded; that popup is
        // destroyed before Play is pressed again.
        M_GameData.setHeart(0);
        Click(play);
        Engine.Run(1f);
        Assert.NotNull(Popup<GetMoreManager>());
        Assert.Equal("MapSence", Scene());
        Object.Destroy(Popup<GetMoreManager>().gameObject);

        M_GameData.setHeart(5);
        // what the gift leaves once its video is watched (the ads stand-in has none): a line and a five-match item
        M_GameData.m_PreItemUse[1] = true;
        M_GameData.m_PreItemUse[3] = true;
        Click(play);
        // Single frames stop right at the scene switch, so the seed below goes in after the
        // popup's clock seed and before the board is played.
        while (Scene() != "LevelScene")
            Engine.Frame();
        Random.InitState(7);   // the popup seeds the level from the clock as it loads it: the same board each run
        Engine.Run(8f);
        Assert.Equal("LevelScene", Scene());
        Assert.Equal(5, M_GameData.getMapLevel());
        M_GamePlay board = M_GamePlay.Instance;
        int lines = 0, fives = 0;
        foreach (GameObject g in board.ItemPool)
        {
            // Empty pool cells count as Normal and add to neither tally.
            M_ItemType t = g == null ? M_ItemType.Normal : g.GetComponent<ItemManager>().ItemType;
            lines += t == M_ItemType.FourMarch_Column ? 1 : 0;
            fives += t == M_ItemType.FiveMarch ? 1 : 0;
        }
        Assert.Equal(1, lines);
        Assert.Equal(1, fives);
        Assert.Equal(2, M_GameData.GetPreGiftAdsCount());   // one gift of three spent
        Assert.Equal(M_GameState.playing, board.m_gameState);

        // No heart is at stake until a move is made; the swap found here is the first move.
        Assert.False(M_GameData.getHeartUse());
        Assert.True(LevelBoard.FindSwap(board, true, out Cell a, out Cell b));
        LevelBoard.Swap(board, a, b);
        Assert.True(M_GameData.getHeartUse());
        Assert.Empty(errors);
    }
}
