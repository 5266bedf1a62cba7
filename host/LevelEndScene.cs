// The level scene's popups and in-level parts that end or pause a level, blank (no art), as their prefabs hold
// them: the fail popup, buying moves, leaving the level (and the activity's warning), the tool buttons and their
// "get more" popup, the tutorial's guide canvas, the victory's golden pig and buttons; the scripts, the objects
// their serialized fields and Finds name, and the buttons' On Click entries.
using System;
using System.Reflection;
using CommonCode;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    // The Spine events that the tools wait for: the hammer and the fly broom strike at "yuanjian_baozha" and
    // stay until the items they struck are gone; the swapping hand puts its item down at "yuanjian_DL" and lets
    // go at "yuanjian_R" as it moves out.
    static void LevelEndArt(SkeletonAnimation tool)
    {
        // (the board waits for the strike's lightnings while the tool is still there: the tools stay a while)
        Spine.StandInArt.Define(M_Functions.Tool_Hammer_Launch, 3f);
        Spine.StandInArt.Define(M_Functions.Tool_FlyBroom_Launch, 3f);
        KeyEvent(tool, M_Functions.Tool_Hammer_Launch, 0.5f, "yuanjian_baozha");
        KeyEvent(tool, M_Functions.Tool_FlyBroom_Launch, 0.5f, "yuanjian_baozha");
        KeyEvent(tool, M_Functions.Tool_Hand_Move_Out, 0.4f, "yuanjian_DL");
        KeyEvent(tool, M_Functions.Tool_Hand_Move_Out, 0.6f, "yuanjian_R");
    }

    // M_GamePlay.m_PopupCanvas_Fail: the level failed (PopupManager_Fail). The hero and the lamp, the hearts that
    // fall, then Try again (back to the level-start popup) and Close (back to the map); with no heart left, Try
    // again opens the hearts popup.
    public static GameObject FailPopup()
    {
        GameObject go = Prefab("LevelScene/PopupCanvas_Fail", typeof(Canvas));
        Image curtain = Add<Image>("Curtain", go.transform);
        Transform scaler = Object("Scaler", Object("Scaler", go.transform).transform).transform;
        Transform level = Object("Background_Level", scaler).transform;
        Transform info = Object("LevelInfo", level).transform;
        GameObject again = Object("TryAgain", level, typeof(Image), typeof(CanvasGroup));
        GameObject close = Object("Button_Close", level, typeof(Image));
        GameObject light = Object("FailLight", level, typeof(MeshRenderer), typeof(SkeletonAnimation));
        GameObject man = Object("LoseMan", level, typeof(MeshRenderer), typeof(SkeletonAnimation));
        Transform hearts = Object("Hearts", level, typeof(CanvasGroup)).transform;
        GameObject heart = Object("Heart", hearts, typeof(Image));
        GameObject text = Object("Text_Continue", hearts, typeof(Text));
        GameObject broken = Object("BrokeHeart", hearts, typeof(Image));
        GameObject breaking = Object("HeartBreakAnim", hearts, typeof(MeshRenderer), typeof(SkeletonAnimation));
        GameObject[] heartRow = new GameObject[5];
        for (int i = 0; i < heartRow.Length; i++)
        {
            heartRow[i] = Object("Heart" + (i + 1), hearts, typeof(Image));
            heartRow[i].SetActive(false);
        }
        foreach (GameObject hidden in new[] { again, close, light, man, breaking, hearts.gameObject })
        {
            hidden.SetActive(false);
        }
        PopupManager_Fail fail = go.AddComponent<PopupManager_Fail>();
        OnClick(again, fail, "OnButtonClick", "TryAgain");
        OnClick(close, fail, "OnButtonClick", "Button_Close");
        Set(fail, "m_GetMovesPopup", GetMorePrefab());
        Set(fail, "Button_Close", close);
        Set(fail, "Text_TryAgain", Add<Text>("Text", again.transform));
        Set(fail, "Text_Level", Add<Text>("Text_Level", info));
        Set(fail, "FailLight", light.GetComponent<SkeletonAnimation>());
        Set(fail, "LevelInfo", info);
        Set(fail, "LightBgPrefab", Prefab("LevelScene/FailLightBg", typeof(ParticleSystem)));
        Set(fail, "LightBgPos", Object("LightBgPos", level).transform);
        Set(fail, "LoseMan", man.GetComponent<SkeletonAnimation>());
        Set(fail, "Curtain", curtain);
        Set(fail, "Go_Heart", heart);
        Set(fail, "Go_Text", text);
        Set(fail, "Go_BrokeHeart", broken);
        Set(fail, "Go_HeartBreakAnim", breaking);
        Set(fail, "Go_Hearts", heartRow);
        DefaultCurves(fail);
        return go;
    }

    // M_GamePlay.BuyMoves: five more moves for gold (BuyMovesManager), the goals still missing, the shop when
    // the gold is short, the video button (shown only when a video is ready) and the close button.
    public static GameObject BuyMovesPopup()
    {
        GameObject go = Prefab("LevelScene/BuyMoves", typeof(Canvas));
        Transform outer = Object("Scaler", go.transform).transform;
        Transform scaler = Object("Scaler", outer).transform;
        Transform level = Object("Background_Level", scaler).transform;
        Object("Button_Close", level, typeof(Image));
        Text describe = Add<Text>("Text_Describe", level);
        GameObject playOn = Object("PlayOn", level, typeof(Image));
        Add<Text>("Text", playOn.transform);
        Add<Text>("Text_Count", Object("GoldBar", playOn.transform).transform);
        GameObject goldNormal = Object("GoldImg_Normal", playOn.transform, typeof(Image));
        GameObject goldVip = Object("GoldImg_VIP", playOn.transform, typeof(Image));
        goldVip.SetActive(false);
        GameObject discount = Object("DiscountPlayOn", level, typeof(Image));
        Text reviveGolds = Add<Text>("Text", discount.transform);
        Add<Text>("Text_Count", Object("OldGoldBar", discount.transform).transform);
        Add<Text>("Text_Count", Object("GoldBar", discount.transform).transform);
        discount.SetActive(false);
        Transform goals = Object("Goals", level).transform;
        for (int i = 1; i <= 3; i++)
        {
            Transform goal = Object("Goal" + i, goals).transform;
            Object("Target", goal, typeof(Image));
            Add<Text>("Text_Count", goal);
            Object("Image", goal, typeof(Image));
            Object("Image_Leak", goal, typeof(Image));
            Object("Image_Full", goal, typeof(Image));
        }
        Object("GoalBoss", level);
        Transform newAds = Object("NewAds", Object("ads", outer).transform).transform;
        GameObject ads = Object("Ads", newAds, typeof(Image));
        Text reviveAds = Add<Text>("Text", ads.transform);
        Transform gold = Object("Gold", go.transform, typeof(Image)).transform;
        BuyMovesManager buy = go.AddComponent<BuyMovesManager>();
        buy.Shop = ShopPopup();
        Set(buy, "VideoNotReady", VideoNotReadyPopup());
        Set(buy, "GoldImg_Normal", goldNormal);
        Set(buy, "GoldImg_VIP", goldVip);
        Set(buy, "_out", new Tween[] { OutTween(scaler, buy, "ui_destroy") });
        Set(buy, "Text_Desribe", describe);
        Set(buy, "Text_ReviveAds", reviveAds);
        Set(buy, "Text_ReviveGolds", reviveGolds);
        Set(buy, "ActivityTips", ActivityTipsPopup());
        Set(buy, "ActivityEnergyTips", ActivityEnergyTipsPopup());
        Set(buy, "_goldRect", gold.GetComponent<RectTransform>());
        Set(buy, "_text_gold", Add<Text>("Text_Gold", gold));
        OnClick(gold.gameObject, buy, "OpenShop");   // the gold bar opens the shop
        DefaultCurves(buy);
        return go;
    }

    // MeunManager.ExitLevelCanvas: "Quit the level?" (ExitLevelManager): Close stays, OK goes back to the map;
    // in an activity level, OK first asks through the activity's warning (ActivityTips).
    public static GameObject ExitLevelPopup()
    {
        GameObject go = Prefab("LevelScene/ExitLevelCanvas", typeof(Canvas));
        Transform scaler = Object("Scaler", go.transform).transform;
        GameObject close = Object("Button_Close", scaler, typeof(Image));
        GameObject ok = Object("Button_OK", scaler, typeof(Image));
        ExitLevelManager exit = go.AddComponent<ExitLevelManager>();
        OnClick(close, exit, "ui_btnClose");
        OnClick(ok, exit, "ui_btnExit");
        Set(exit, "activityTips", ActivityTipsPopup());
        Set(exit, "activityEnergyTips", ActivityEnergyTipsPopup());
        Set(exit, "_out", new Tween[] { OutTween(scaler, exit, "ui_destroy") });
        Set(exit, "Text_Title", Add<Text>("Text_Title", scaler));
        Set(exit, "Text_Describe", Add<Text>("Text_Describe", scaler));
        Set(exit, "Text_OK", Add<Text>("Text", ok.transform));
        return go;
    }

    // ExitLevelManager.activityTips, BuyMovesManager.ActivityTips: "leaving loses your activity progress":
    // Yes goes on with the leaving, No stays; either way the popup fades out and destroys itself.
    public static GameObject ActivityTipsPopup()
    {
        GameObject go = Prefab("LevelScene/ActivityTips", typeof(Canvas));
        Transform scaler = Object("Scaler", go.transform).transform;
        Add<Text>("Text", scaler);
        GameObject yes = Object("Button_Yes", scaler, typeof(Image));
        GameObject no = Object("Button_No", scaler, typeof(Image));
        ActivityTips tips = go.AddComponent<ActivityTips>();
        OnClick(yes, tips, "ui_btnYes");
        OnClick(no, tips, "ui_btnNo");
        Set(tips, "_out", new Tween[] { OutTween(scaler, tips, "ui_destroy") });
        return go;
    }

    // A popup's way out (CommonCode.Tween in its _out list): idle until replay(), then it shrinks the panel
    // and its end event calls the popup's method (ui_destroy).
    static Tween OutTween(Transform panel, MonoBehaviour target, string method)
    {
        TweenScale fade = panel.gameObject.AddComponent<TweenScale>();
        Set(fade, "_preUpdate", false);
        Set(fade, "_duration", 0.3f);
        Set(fade, "_to", new Vector3(0.5f, 0.5f, 1f));
        fade.enabled = false;
        TweenEndCall end = panel.gameObject.AddComponent<TweenEndCall>();
        end.tween = fade;
        end.target = target;
        end.method = method;
        return fade;
    }

    // A tool button of the level's "Tools" row (ToolManager, tagged "ToolButton"): the Spine tool, its "Button",
    // the count board, the free-time board, and the "get more" popup it opens when none is left.
    public static GameObject ToolButton(string name, Transform parent, GameObject getMore)
    {
        GameObject go = Object(name, parent, typeof(MeshRenderer), typeof(SkeletonAnimation));
        go.tag = "ToolButton";
        Object("Button", go.transform, typeof(Image));
        Add<Text>("Text_Count", Object("suiliang_diban", go.transform, typeof(Image)).transform);
        GameObject free = Object("FreeBoard", go.transform, typeof(Image));
        Text freeTime = Add<Text>("Text_FreeTime", free.transform);
        free.SetActive(false);
        ToolManager tool = go.AddComponent<ToolManager>();
        tool.m_ItemPark = getMore;
        Set(tool, "Go_FreeBoard", free);
        Set(tool, "Text_FreeTime", freeTime);
        return go;
    }

    // ToolManager.m_ItemPark: three of a tool for gold (GetMoreTool), the shop when the gold is short.
    public static GameObject GetMoreToolPopup()
    {
        GameObject go = Prefab("LevelScene/GetMoreTool", typeof(Canvas));
        Transform scaler = Object("Scaler", Object("Scaler", go.transform).transform).transform;
        Transform level = Object("Background_Level", scaler).transform;
        Object("Button_Close", level, typeof(Image));
        Object("Image", Object("Item", level).transform, typeof(Image));
        GameObject buy = Object("Buy", level, typeof(Image));
        Add<Text>("Text_Count", Object("GoldBar", buy.transform).transform);
        GameObject goldNormal = Object("GoldImg_Normal", buy.transform, typeof(Image));
        GameObject goldVip = Object("GoldImg_VIP", buy.transform, typeof(Image));
        goldVip.SetActive(false);
        Transform gold = Object("Gold", go.transform, typeof(Image)).transform;
        GetMoreTool more = go.AddComponent<GetMoreTool>();
        more.m_items = BlankSprites(5);
        Set(more, "Shop", ShopPopup());
        Set(more, "GoldImg_Normal", goldNormal);
        Set(more, "GoldImg_VIP", goldVip);
        Set(more, "Text_Item", Add<Text>("Text_Item", level));
        Set(more, "Text_Title", Add<Text>("Text_Title", scaler));
        Set(more, "Text_Buy", Add<Text>("Text", buy.transform));
        Set(more, "m_Text_Discribe", Add<Text>("Text_Describe", level));
        Set(more, "_goldRect", gold.GetComponent<RectTransform>());
        Set(more, "_text_gold", Add<Text>("Text_Gold", gold));
        OnClick(gold.gameObject, more, "OpenShop");   // the gold bar opens the shop
        DefaultCurves(more);
        return go;
    }

    // LevelManager.m_GuideCanvas: a tutorial step (GuideCanvasManager): the dark mask with its window
    // ("Image_Active" and its four sides), the window's button, the hero with the hint text and the finger.
    public static GameObject GuideCanvasPrefab()
    {
        GameObject go = Prefab("LevelScene/GuideCanvas", typeof(Canvas), typeof(CanvasGroup));
        Transform scaler = Object("Scaler_NO", Object("Canvas_Active", go.transform).transform).transform;
        Transform window = Object("Image_Active", scaler, typeof(Image)).transform;
        foreach (string side in new[] { "Image_Right", "Image_Left", "Image_Up", "Image_Down" })
        {
            Object(side, window, typeof(Image));
        }
        Object("Image_Button", scaler, typeof(Image));
        Transform hero = Object("HeroUI", scaler).transform;
        Add<Text>("Text", Object("GuideText", hero, typeof(Image)).transform);
        GameObject heroAnim = Object("Hero", hero, typeof(MeshRenderer), typeof(SkeletonAnimation));
        GameObject finger = Object("FingerRoot", scaler);
        SkeletonAnimation fingerAnim = Object("Finger", finger.transform, typeof(MeshRenderer), typeof(SkeletonAnimation)).GetComponent<SkeletonAnimation>();
        Set(fingerAnim, "_animationName", "SZ_HD_RC");   // the finger comes in as it is made, then taps or slides
        GuideCanvasManager guide = go.AddComponent<GuideCanvasManager>();
        guide.m_Finger = finger;
        Set(guide, "_heroRender", heroAnim.GetComponent<MeshRenderer>());
        Set(guide, "_HeroAnim", heroAnim.GetComponent<SkeletonAnimation>());
        return go;
    }

    // The victory popup's golden pig (the stars fly into it while it fills), its coin count and the places the
    // stars fall to when it is full, and the Replay button beside Next (which the popup wires itself).
    static void VictoryPigAndButtons(GameObject popupGo)
    {
        PopupManager_Victory popup = popupGo.GetComponent<PopupManager_Victory>();
        Transform scaler = popupGo.transform.Find("Scaler/Scaler");
        Transform fall = scaler.Find("FallPoints");
        for (int i = 0; i < 4; i++)
        {
            Object("Point" + i, fall).transform.localPosition = new Vector3(-300f + 200f * i, -800f, 0f);
        }
        scaler.Find("FlyPoint").localPosition = new Vector3(0f, -600f, 0f);
        GameObject replay = Object("Button_Replay", scaler, typeof(Image));
        Add<Text>("Text", replay.transform);
        GuiClickCall call = replay.AddComponent<GuiClickCall>();
        call.target = popup;
        call.method = "ui_btnReplay";
    }

    // A GuiEvt click entry as the prefab holds it (the popup's ui_btnX(GameObject, PointerEventData)), added to
    // the button when it wakes, so a clone calls its own copy of the popup.
    public class GuiClickCall : MonoBehaviour
    {
        public MonoBehaviour target;
        public string method;

        void Awake()
        {
            MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            Common_Expand.onGui(gameObject).click += (Action<GameObject, PointerEventData>)Delegate.CreateDelegate(typeof(Action<GameObject, PointerEventData>), target, m);
        }
    }
}
