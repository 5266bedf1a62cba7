// A level whose map file has a GUIDE line (level 6: two steps): LevelManager.StartGuide opens the guide canvas
// (GuideCanvasManager) with the step's text; a tap on the mask ends the first step, the second opens; while it
// is up only the items in its window answer a touch (AnimationPlay), and the swap there ends the guide for good.
using System.Reflection;
using Fenrirel.Language;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GuideTests : LevelTest
{
    static string GuideText()
    {
        return Part(Popup<GuideCanvasManager>(), "Canvas_Active/Scaler_NO/HeroUI/GuideText/Text").GetComponent<Text>().text;
    }

    // A finger on the item, slid onto the other, lifted: Unity sends OnMouseDown/OnMouseUp to the item's
    // AnimationPlay, and M_GamePlay reads the slide from the mouse.
    static void Slide(GameObject item, GameObject onto)
    {
        AnimationPlay touch = item.transform.Find("Item").GetComponent<AnimationPlay>();
        // OnMouseDown and OnMouseUp are private, so they are reached through reflection with the
        // NonPublic flag.
        MethodInfo down = typeof(AnimationPlay).GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.NonPublic);
        MethodInfo up = typeof(AnimationPlay).GetMethod("OnMouseUp", BindingFlags.Instance | BindingFlags.NonPublic);
        down.Invoke(touch, null);
        // The button is held on the item for two frames before the finger moves onto the other
        // item.
        Input.mousePosition = Camera.main.WorldToScreenPoint(item.transform.position);
        Input.PressMouseButton(0);
        Engine.Frame();
        Engine.Frame();
        Input.mousePosition = Camera.main.WorldToScreenPoint(onto.transform.position);
        Engine.Frame();
        Input.ReleaseMouseButton(0);
        up.Invoke(touch, null);
    }

    // The map seeds the level from the clock as it loads it (PopupManager); each seed here deals another board.
    [Theory]
    [InlineData(1)]
    [InlineData(2)]
    [InlineData(7)]
    public void TheGuideShowsItsStepsOnlyItsWindowAnswersAndItsSwapEndsIt(int seed)
    {
        // Level 6 is the level with the GUIDE line. The seed only changes the board that is dealt
        // around it.
        M_GamePlay board = LevelBoard.Open(6, seed);
        Engine.Run(1f);
        LevelManager level = LevelManager.Instance;
        Assert.True(level.isGuiding);
        Assert.Equal(LanguageUtil.instance.GetUI("Guide_Level_6_1"), GuideText());

        Click(Part(Popup<GuideCanvasManager>(), "Canvas_Active/Scaler_NO/Image_Active"));
        Engine.Run(2f);
        Assert.Equal(LanguageUtil.instance.GetUI("Guide_Level_6_2"), GuideText());
        Assert.True(level.isGuiding);

        // a match waiting outside the window (1,8 onto 1,7), in a colour that level 6 does not deal
        LevelBoard.Paint(board, (x, y) => (y == 7 && (x == 0 || x == 2)) || (x == 1 && y == 8) ? M_ItemColor.Color_O : LevelBoard.ColorAt(board, x, y));
        // Keep the object itself: if the swap were taken, another object would stand at 1,8.
        GameObject outside = board.ItemPool[1, 8];
        Slide(outside, board.ItemPool[1, 7]);
        Engine.Run(2f);
        Assert.Same(outside, board.ItemPool[1, 8]);
        // Still 20 moves: a slide outside the window is ignored and costs nothing.
        Assert.Equal(20, level.getSteps());

        Slide(board.ItemPool[3, 4], board.ItemPool[4, 4]);   // the finger's slide (the GUIDE line: 3,4 onto 4,4)
        Engine.Run(3f);
        // The guide's own swap is a real move: 20 becomes 19.
        Assert.Equal(19, level.getSteps());
        Assert.False(level.isGuiding);
        // Recorded per level, so the guide for level 6 does not open again.
        Assert.True(M_GameData.isGuideOpened(6));
        Assert.Null(Popup<GuideCanvasManager>());
        Assert.Empty(errors);
    }
}
