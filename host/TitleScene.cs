// The title scene (build index 0) and the prefabs the whole game needs from the start: Unity builds them from
// the project's scene and prefab files, which are not here. These builders create them blank (no art), each
// object carrying the script the code takes from it, with the serialized fields set as Unity's loader sets them.
using System;
using System.Reflection;
using CommonCode;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void RegisterPrefabs()
    {
        TitlePrefabs();
        MapPrefabs();
        LevelPrefabs();
        ShopPrefabs();
        ActivityPrefabs();
        PopupPrefabs();
    }

    // A prefab asset: a blank root outside the scene (no Awake/Start/Update, not found) under the given
    // Resources path; add its components after this call.
    public static GameObject Prefab(string path, params Type[] components)
    {
        GameObject go = new GameObject(path.Substring(path.LastIndexOf('/') + 1), typeof(RectTransform));
        Engine.RegisterResource(path, go);
        foreach (Type t in components)
            go.AddComponent(t);
        return go;
    }

    // A Button's On Click entry as set in the editor: a method of a script, by name, with an optional argument.
    public static GameObject OnClick(GameObject button, MonoBehaviour target, string method, string argument = null)
    {
        if (button.GetComponent<Button>() == null)
            button.AddComponent<Button>();
        PersistentCall call = button.AddComponent<PersistentCall>();
        call.target = target;
        call.method = method;
        call.argument = argument;
        return button;
    }

    // ---- scene 0: the title ----

    static partial void Title()
    {
        GameObject camera = new GameObject("Main Camera", typeof(Camera));
        camera.tag = "MainCamera";

        GameObject root = Object("TitleCanvas", null, typeof(Canvas));
        root.SetActive(false);   // the fields are set before Awake, as Unity's loader does
        Transform scaler = Object("Scaler", root.transform).transform;

        GameObject cover = Object("Cover", scaler, typeof(SkeletonAnimation));
        SkeletonAnimation coverAnim = cover.GetComponent<SkeletonAnimation>();
        Set(coverAnim, "_animationName", "RC");   // the cover opens, then TilteManager loops "XH"
        coverAnim.loop = false;

        Text infos = Add<Text>("Text_Infos", scaler);
        GameObject play = Object("Button_Play", scaler, typeof(Image));
        GameObject connect = Object("Button_Connect", scaler, typeof(Image));
        GameObject logout = Object("Button_Logout", scaler, typeof(Image));
        GameObject guest = Object("Button_Guest", scaler, typeof(Image));

        TilteManager title = root.AddComponent<TilteManager>();
        Set(title, "Text_Infos", infos);
        Set(title, "Text_Play", Add<Text>("Text", play.transform));
        Set(title, "Text_Connect", Add<Text>("Text", connect.transform));
        Set(title, "Text_Logout", Add<Text>("Text", logout.transform));
        Set(title, "Text_Guest", Add<Text>("Text", guest.transform));
        Set(title, "m_coverAnim", coverAnim);
        Set(title, "m_PlayButton", play);
        Set(title, "m_FbLoginButton", connect);
        Set(title, "m_FbLogoutButton", logout);
        Set(title, "m_GuestButton", guest);
        Set(title, "LoadingCanvas", LoadingCanvasPrefab());
        Set(title, "PopupPrivacy", PrivacyPrefab());
        Set(title, "PopupSync", SyncPrefab());
        Set(title, "ExitApp", ExitAppPrefab());
        Set(title, "m_toast", ToastPrefab());

        root.SetActive(true);
    }

    // The loading screen every scene change shows (LoadingManager: "Scaler/Loading" plays "RC" in, "TC" out).
    public static GameObject LoadingCanvasPrefab()
    {
        GameObject go = Prefab("Prefabs/LoadingCanvas", typeof(Canvas));
        Transform scaler = Object("Scaler", go.transform).transform;
        Object("Loading", scaler, typeof(SkeletonAnimation));
        Text loadText = Add<Text>("Text_Loading", scaler);
        Add<Text>("Text_Guide", scaler);
        Image img = Add<Image>("Image_Loading", scaler);
        Image shadow = Add<Image>("Image_LoadingShadow", scaler);
        LoadingManager loading = go.AddComponent<LoadingManager>();
        Set(loading, "m_LoadText", loadText);
        Set(loading, "_imgLoading", img);
        Set(loading, "_imgLoadingShadow", shadow);
        return go;
    }

    // The privacy notice (Popup_Privacy; its texts follow the language through PrivacyPanelLanguageContent).
    public static GameObject PrivacyPrefab()
    {
        GameObject go = Prefab("Prefabs/PopupPrivacy", typeof(Canvas));
        Image curtain = Add<Image>("Curtain", go.transform);
        Transform popup = Object("Popup", go.transform, typeof(Image)).transform;
        GameObject content = Object("Content", popup);
        GameObject en = Object("Content_EN", content.transform);
        GameObject zh = Object("Content_ZH", content.transform);
        Text enText = Add<Text>("Text", en.transform);
        Text zhText = Add<Text>("Text", zh.transform);
        enText.text = "Privacy Policy";
        zhText.text = "隐私政策";
        PrivacyPanelLanguageContent lang = content.AddComponent<PrivacyPanelLanguageContent>();
        lang.contentRt = content.GetComponent<RectTransform>();
        lang.enContent = en.GetComponent<RectTransform>();
        lang.zhContent = zh.GetComponent<RectTransform>();
        Scrollbar scrollbar = Add<Scrollbar>("Scrollbar", popup);
        GameObject accept = Object("Button_Accept", popup, typeof(Image));
        GameObject refuse = Object("Button_Refuse", popup, typeof(Image));
        Popup_Privacy privacy = go.AddComponent<Popup_Privacy>();
        Set(privacy, "_curtain", curtain);
        Set(privacy, "_popup", popup);
        Set(privacy, "_scrollbar", scrollbar);
        Set(privacy, "_txts", new[] { enText, zhText });
        OnClick(accept, privacy, "PrivacyClick", "true");
        OnClick(refuse, privacy, "PrivacyClick", "false");
        return go;
    }

    // The cloud sync question (PopupCanvas_Sync).
    public static GameObject SyncPrefab()
    {
        GameObject go = Prefab("Prefabs/PopupCanvas_Sync", typeof(Canvas));
        Transform scaler = Object("Scaler", go.transform).transform;
        Text content = Add<Text>("Text_Content", scaler);
        // the question that the prefab shows, the text PopupCanvas_Sync holds for it (its Start only sets the conflict's)
        content.text = (string)typeof(PopupCanvas_Sync).GetField("str_notice", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        GameObject yes = Object("Button_Yes", scaler, typeof(Image));
        GameObject no = Object("Button_No", scaler, typeof(Image));
        PopupCanvas_Sync sync = go.AddComponent<PopupCanvas_Sync>();
        Set(sync, "Text_Content", content);
        OnClick(yes, sync, "ClickButtonYES");
        OnClick(no, sync, "ClickButtonNO");
        return go;
    }

    // The "quit the game?" question (ExitAppManager).
    public static GameObject ExitAppPrefab()
    {
        GameObject go = Prefab("Prefabs/ExitApp", typeof(Canvas));
        Transform scaler = Object("Scaler", go.transform).transform;
        GameObject resume = Object("Button_Resume", scaler, typeof(Image));
        GameObject quit = Object("Button_Quit", scaler, typeof(Image));
        Text describe = Add<Text>("Text_Describe", scaler);
        Text resumeText = Add<Text>("Text", resume.transform);
        Text quitText = Add<Text>("Text", quit.transform);
        ExitAppManager exit = go.AddComponent<ExitAppManager>();
        Set(exit, "_out", new CommonCode.Tween[0]);
        Set(exit, "Text_Resume", resumeText);
        Set(exit, "Text_Describe", describe);
        Set(exit, "Text_Quit", quitText);
        OnClick(resume, exit, "ui_btnClose");
        OnClick(quit, exit, "ui_btnExit");
        return go;
    }

    // A short message that slides in and out (GameToast).
    public static GameObject ToastPrefab()
    {
        GameObject go = Prefab("Prefabs/GameToast", typeof(Canvas));
        Image curtain = Add<Image>("Curtain", go.transform);
        GameObject panel = Object("Panel", go.transform, typeof(CanvasGroup));
        GameToast toast = go.AddComponent<GameToast>();
        Set(toast, "_curtain", curtain);
        Set(toast, "_chaseAlpha", panel.GetComponent<CanvasGroup>());
        Set(toast, "_PosRect", panel.GetComponent<RectTransform>());
        Set(toast, "Title", Add<Text>("Text_Title", panel.transform));
        Set(toast, "m_text", Add<Text>("Text", panel.transform));
        Set(toast, "Curve_MoveIn", Ramp());
        return go;
    }

    // ---- what the whole game loads from the start ----

    static partial void TitlePrefabs()
    {
        ValsPrefab();
        SndMgrPrefab();
    }

    static RefAudioClip Clip(string path)
    {
        RefAudioClip clip = new RefAudioClip();
        Set(clip, "_assetPath", path);
        return clip;
    }

    static Sprite Art(string path)
    {
        return Resources.Load<Sprite>(path);
    }

    // "LevelRes/Vals": the game's settings (Vals.Inst). The level numbers at which the features open are
    // set here, in one place: the data the project did not ship.
    static void ValsPrefab()
    {
        GameObject go = Prefab("LevelRes/Vals");
        Vals vals = go.AddComponent<Vals>();
        vals._isDebug = true;          // Awake sets Debug.unityLogger.logEnabled from it: the log is printed
        vals._totalLevelCount = 60;    // two chapters of M_Functions.LevelsOfOneChapter
        vals._mapScrollSpeed = 2000f;
        vals._changeSceneAniScale = 1.2f;
        vals._adsVideoAwardDelay = 0.5f;
        vals._giftAdsLevel = 4;
        vals._giftStartLevel = 5;
        vals._giftGoldLevel = 10;
        vals._taskStartLevel = 13;
        vals._goldenPigLevel = 21;
        vals._VIPStartLevel = 25;
        vals._dailyBonusStartLevel = 8;
        vals._GoldChestStartLevel = 30;
        vals._toolUnlockLevels = new[] { 8, 9, 11, 12, 17 };   // M_GameData.CheckUnlockTools opens a tool past 7, 8, 10, 11, 16
        vals.goldenPigTotalAmount = 3000;
        vals.goldenPigBuyAmount = 1500;
        vals.coinNumPerStar = 10;
        vals._bookSpr = new[] { Art("LevelRes/Items/Book_0"), Art("LevelRes/Items/Book_1"), Art("LevelRes/Items/Book_2") };
        vals._floatScoreColors = new[]
        {
            Color.white, Color.green, Color.yellow, Color.blue, Color.red, new Color(0.6f, 0.2f, 0.8f), new Color(1f, 0.5f, 0f),
        };
        BatSprCfg[] bats = new BatSprCfg[6];
        M_ItemColor[] colors = { M_ItemColor.Color_G, M_ItemColor.Color_Y, M_ItemColor.Color_B, M_ItemColor.Color_R, M_ItemColor.Color_V, M_ItemColor.Color_O };
        for (int i = 0; i < colors.Length; i++)
        {
            string name = "LevelRes/Items/" + colors[i];
            bats[i] = new BatSprCfg
            {
                _color = colors[i],
                _sprBase = Art(name + "_Square"),
                _sprList = new[] { Art(name + "_Column"), Art(name + "_Row"), Art(name + "_Cross") },
            };
        }
        Set(vals, "_batSprCfg", bats);
        vals._adsGiftPacks = new AdsGiftPack[0];
        vals._skillManData = new SkillManDatas
        {
            Data_G = ScriptableObject.CreateInstance<SkeletonDataAsset>(),
            Data_R = ScriptableObject.CreateInstance<SkeletonDataAsset>(),
            Data_Y = ScriptableObject.CreateInstance<SkeletonDataAsset>(),
        };
        foreach (SkeletonDataAsset hero in new[] { vals._skillManData.Data_G, vals._skillManData.Data_R, vals._skillManData.Data_Y })
        {
            Spine.StandInArt.DefineEvent(hero, "win_TZ", 0.5f, "fang");   // the hero's victory jump throws the sweets (Anim_Victory)
            Spine.StandInArt.DefineEvent(hero, "CF", 0.5f, "QQ");         // the hero's launch throws its shots (SkillManManager.state_Event)
        }
        vals.passDoorInfo = new PassDoorInfo { Out_Curve_Scale = Ramp(), Out_Curve_Alpha = Ramp() };
        vals.passLineInfo = new PassLineInfo { MoveOut_Curve_ScaleSpeed = Ramp(), MoveIn_Curve_ScaleSpeed = Ramp(), Move_Curve_Speed = Ramp() };
        const string snd = "LevelRes/Sounds/Audios/";
        vals._sndList = new SndCfg
        {
            _btnClick = Clip(snd + "btnClick"),
            _levelEnd = Clip(snd + "levelEnd"),
            _sndHammer = Clip(snd + "hammer"),
            _sndMagicRod = Clip(snd + "magicRod"),
            _sndAlien = Clip(snd + "alien"),
            _sndThrowGold = Clip(snd + "throwGold"),
            _sndFlyGold = Clip(snd + "flyGold"),
            _sndStarGet = Clip(snd + "starGet"),
            _Voice_Haha = Clip(snd + "voice_haha"),
            _Voice_CollectJungle = Clip(snd + "voice_collectJungle"),
            _Voice_OpenGift = Clip(snd + "voice_openGift"),
            _GetItemReward = Clip(snd + "getItemReward"),
            _candyShow = Clip(snd + "candyShow"),
            _candySwitch = Clip(snd + "candySwitch"),
            _uiLevelEnd = Clip(snd + "uiLevelEnd"),
            _uiPopupEnd = Clip(snd + "uiPopupEnd"),
            _uiPopupShow = Clip(snd + "uiPopupShow"),
        };
    }

    // "LevelRes/SndMgr" (Glb<SndMgr>.Inst): music, ambience and effect sources, and the music groups the
    // game changes to ("map" on the title and map, "game" in a level).
    static void SndMgrPrefab()
    {
        GameObject go = Prefab("LevelRes/SndMgr");
        AudioSource bgm = Add<AudioSource>("Bgm", go.transform);
        AudioSource amb = Add<AudioSource>("Amb", go.transform);
        AudioSource sfx = Add<AudioSource>("Snd", go.transform);
        SndMgr mgr = go.AddComponent<SndMgr>();
        Set(mgr, "_bgm", bgm);
        Set(mgr, "_amb", amb);
        Set(mgr, "_snd", sfx);
        const string music = "LevelRes/Sounds/Music/";
        Set(mgr, "_bgmList", new[]
        {
            new KeyRefAudio { _key = "map", _val = Clip(music + "map_0") },
            new KeyRefAudio { _key = "map", _val = Clip(music + "map_1") },
            new KeyRefAudio { _key = "game", _val = Clip(music + "game_0") },
            new KeyRefAudio { _key = "game", _val = Clip(music + "game_1") },
        });
    }
}

// What Unity's scene file holds for a Button's On Click entry: Awake adds the call to the Button, so a
// clone of a prefab calls its own copy of the target script.
public class PersistentCall : MonoBehaviour
{
    public MonoBehaviour target;
    public string method;
    public string argument;

    void Awake()
    {
        GetComponent<Button>().onClick.AddListener(Call);
    }

    void Call()
    {
        MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        ParameterInfo[] ps = m.GetParameters();
        object[] args = ps.Length == 0 ? null : new[] { Convert.ChangeType(argument, ps[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture) };
        try
        {
            m.Invoke(target, args);
        }
        catch (TargetInvocationException e)
        {
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
    }
}
