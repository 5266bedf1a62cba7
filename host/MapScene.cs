// The map scene ("MapSence", build index 1) and the prefabs the map opens. Unity builds the scene
// from its scene file and the prefabs from their prefab files, which are not here: these builders
// create the root objects that carry MapsManager, HeadInMap ("UIHead"), MapSource, ActivityManage
// and the camera, and everything their serialized fields and Finds name, blank (no art), with the
// serialized fields set as Unity's loader sets them. Level buttons and popups are prefabs taken out
// of the scene (registered), carrying the scripts the code takes from them; their buttons are wired
// as the prefabs wire them (Button.onClick to the handler the prefab names).
using System;
using System.Collections.Generic;
using CommonCode;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Root of every map resource path: MapPrefab prepends it directly, MapSprite adds "Sprites/"
    /// after it, and GetMorePrefab and TaskPrefab use it to look up popups already built.
    /// </summary>
    const string MapRes = "Host/Map/";

    /// <summary>
    /// Builds the scene roots in a fixed order and activates them only at the end. Cross-wiring
    /// such as the task button therefore happens before any root runs Awake.
    /// </summary>
    static partial void Map()
    {
        // The pooled effect prefabs are set up before any root exists, so they are already in
        // place when the map scripts come to use them.
        MapEffects();
        // Collects every root made by MapRoot, in creation order; the closing loop activates them
        // in this same order.
        List<GameObject> roots = new List<GameObject>();

        GameObject camera = MapRoot(roots, "Main Camera", typeof(Camera));
        // The tag is set right after creation, while the camera is still inactive, so it is
        // already there when the roots come alive.
        camera.tag = "MainCamera";

        GameObject source = MapRoot(roots, "MapSource", typeof(MapSource));
        // An empty array rather than none, matching what Unity's loader gives a serialized array
        // with no entries.
        Set(source.GetComponent<MapSource>(), "m_collections", new Sprite[0]);
        source.GetComponent<MapSource>().m_LoadingCanvas = LoadingCanvasPrefab();

        // Called without adding anything to roots, so the closing activation loop does not reach
        // whatever it builds.
        ActivityManager(null);
        // MapRoot only creates and registers the inactive object; MapHead adds HeadInMap and its
        // whole tree onto it.
        HeadInMap head = MapHead(MapRoot(roots, "UIHead"));
        MapsManager maps = MapManager(MapRoot(roots, "MapsManager"));
        // Wired here rather than inside MapHead because it needs both objects. _taskImgGo is set
        // inside MapHead, and a press on it calls ShowTaskManager on the MapsManager.
        OnClick(head._taskImgGo, maps, "ShowTaskManager");
        // the menu (music, sound, quit): on the map it starts the map's music; only the level reads its gifts board
        Menu(MapRoot(roots, "MeunCanvas").transform);

        foreach (GameObject root in roots)
        {
            // Unity calls Awake when an inactive object becomes active. Each root's scripts
            // therefore wake up here, one root after another in list order: camera, MapSource,
            // UIHead, MapsManager, then the menu canvas.
            root.SetActive(true);
        }
    }

    // A root of the scene, built inactive: Awake runs once its fields are set, as when Unity loads it.
    static GameObject MapRoot(List<GameObject> roots, string name, params Type[] components)
    {
        // A null parent makes the object a root of the scene.
        GameObject go = Object(name, null);
        // Deactivated before the components are added, because AddComponent on an inactive object
        // defers Awake. That leaves room for the builders to set fields first.
        go.SetActive(false);
        foreach (Type t in components)
        {
            // The types are added in the order given; a call with no types leaves a bare object.
            go.AddComponent(t);
        }
        roots.Add(go);
        return go;
    }

    // A prefab: a blank object taken out of the scene before its scripts are added.
    static GameObject MapPrefab(string name)
    {
        // For example, "BtnLevel" becomes the path "Host/Map/BtnLevel".
        return Prefab(MapRes + name);
    }

    static Sprite MapSprite(string name)
    {
        // For example, "starGet" loads "Host/Map/Sprites/starGet". Resources.Load returns null
        // when nothing exists at that path, so a missing sprite leaves a null entry rather than
        // failing.
        return Resources.Load<Sprite>(MapRes + "Sprites/" + name);
    }

    static Sprite[] MapSprites(string name, int count)
    {
        // The array always has exactly count slots, whether or not each load succeeds; a count of
        // zero gives an empty array.
        Sprite[] sprites = new Sprite[count];
        for (int i = 0; i < count; i++)
        {
            // Appends the index to the name, so ("headFrame", 4) loads headFrame0 through
            // headFrame3, in index order.
            sprites[i] = MapSprite(name + i);
        }
        return sprites;
    }

    // ---- the scene ----

    // The HUD at the top of the map: gold, hearts and their countdown, the golden pig and task buttons.
    static HeadInMap MapHead(GameObject go)
    {
        HeadInMap head = go.AddComponent<HeadInMap>();
        Transform scaler = Object("Scaler", go.transform).transform;
        Transform headTrans = Object("Head", scaler).transform;
        Transform heart = Object("Heart", headTrans, typeof(Image)).transform;
        Transform heartImage = Object("Heart_Image", heart, typeof(Image)).transform;
        // The inner heart image starts hidden.
        Object("Image", heartImage, typeof(Image)).SetActive(false);
        Object("Add_button", heart, typeof(Image));
        Transform golds = Object("Golds", headTrans, typeof(Image)).transform;

        // The three heart texts share the Heart parent with the Add_button made above; the gold
        // text lives under Golds.
        Set(head, "m_Gold", Add<Text>("Text_Gold", golds));
        Set(head, "m_heart", Add<Text>("Text_Heart", heart));
        Set(head, "m_Timer", Add<Text>("Text_Timer", heart));
        Set(head, "_timerFullTxt", Add<Text>("Text_Full", heart));
        head._heartTrans = heart as RectTransform;
        head._goldTrans = golds as RectTransform;
        head._goldImgTrans = Object("GoldImg", golds, typeof(Image)).transform as RectTransform;
        // Gives the tween a non-null end event, as Unity's loader does for a serialized
        // UnityEvent, so the head can add listeners to it.
        head._goldImgTrans.gameObject.AddComponent<TweenScale>()._onEnd = new UnityEngine.Events.UnityEvent();

        // GetMorePrefab reuses an existing PopupGetMore if one can be loaded, so the head and the
        // level-start popup can share one.
        head.GetMore = GetMorePrefab();
        head.m_SpecialOffer = SpecialOfferPopup();
        head.Shop = ShopPopup();
        head.GetGoldenPigCanvas = GoldenPigPrefab();
        // Created directly under Scaler as a scene child, not as a prefab.
        head.SpecialOfferButton = Object("SpecialOfferButton", scaler, typeof(Image));

        // The golden pig button has a Bar child holding a fill image and a text; the click handler
        // is wired straight onto the pig object.
        GameObject pig = Object("GoldenPig", scaler, typeof(Image));
        Transform bar = Object("Bar", pig.transform, typeof(Image)).transform;
        Object("fill", bar, typeof(Image));
        Add<Text>("Text", bar);
        OnClick(pig, head, "ClickGoldenPigBtn");
        head._goldPig = pig;

        GameObject task = Object("Task", scaler, typeof(Image));
        Transform pos = Object("pos", task.transform, typeof(Image)).transform;
        // The task button's red point starts hidden, and so does the whole button on the next
        // line; HeadInMap receives the button through _taskImgGo.
        Object("redPoint", pos, typeof(Image)).SetActive(false);
        task.SetActive(false);
        head._taskImgGo = task;

        // A separate prefab rather than a child of the HUD, carrying only a SpriteRenderer.
        GameObject flyGold = MapPrefab("FlyGold");
        flyGold.AddComponent<SpriteRenderer>();
        Set(head, "_FlyGold", flyGold);
        // Every animation curve the head reads is filled with the same Ramp(), all seven named
        // fields alike.
        foreach (string curve in new string[] { "goldenPigButtonCurve", "goldenPigButtonScaleAppear", "goldenPigButtonRotApear", "_FlyGoldCurve", "_MoveCurve", "_ColorCurve", "_ScaleCurve" })
        {
            Set(head, curve, Ramp());
        }
        return head;
    }

    static MapsManager MapManager(GameObject go)
    {
        // The cast requires the MapsManager root to carry a RectTransform. Its size is set to 1080
        // by 1920, the same size the scroll view gets below.
        RectTransform rect = (RectTransform)go.transform;
        rect.sizeDelta = new Vector2(1080f, 1920f);
        MapsManager maps = go.AddComponent<MapsManager>();
        Transform t = go.transform;

        Set(maps, "_glbScaleTrans", Object("GlbScale", t).transform);
        ScrollRect scroll = Add<ScrollRect>("Scroll", t);
        RectTransform view = (RectTransform)Object("View", scroll.transform).transform;
        view.sizeDelta = new Vector2(1080f, 1920f);
        // The view is both the scroll content and the parent of the clouds, so the clouds scroll
        // with it.
        scroll.content = view;
        Transform clouds = Object("Clouds", view).transform;
        Set(maps, "_viewRootTrans", view);
        Set(maps, "_scrollRect", scroll);
        Set(maps, "_cloudsRootTrans", clouds);

        // The level button prefab is built here; MapsManager gets it through its _btnLevelPfb
        // field.
        Set(maps, "_btnLevelPfb", LevelButtonPrefab());
        // Twelve cloud slices, made by CloudPrefabs.
        Set(maps, "panelPrafabs", CloudPrefabs());

        // The end panel is a Canvas under the clouds, so it scrolls along with them; DoorRing and
        // Finger are added to it further down.
        GameObject end = Object("Panel_End", clouds, typeof(Canvas));
        Object("Door", end.transform, typeof(Image));
        Object("cloudEnd", end.transform, typeof(Image)).SetActive(false);
        Object("men", end.transform, typeof(Image)).SetActive(false);
        Set(maps, "panel_end", end);

        // The joker needs a MeshRenderer next to its SkeletonAnimation, and its own script's _ani
        // points back at that same animation.
        GameObject joker = Object("GiftJoker", t, typeof(MeshRenderer), typeof(SkeletonAnimation), typeof(Map_GiftJoker));
        Set(joker.GetComponent<Map_GiftJoker>(), "_ani", joker.GetComponent<SkeletonAnimation>());
        Set(maps, "_giftJoker", joker.GetComponent<Map_GiftJoker>());
        // the Spine events the map waits for: the joker's throws land at "luodi", its leave sets off at "chufa"
        for (int i = 1; i <= 3; i++)
            KeyEvent(joker.GetComponent<SkeletonAnimation>(), "T_diu" + i, 0.5f, "luodi");
        KeyEvent(joker.GetComponent<SkeletonAnimation>(), "SL_CF", 0.5f, "chufa");

        GameObject chest = MapPrefab("GoldChest");
        chest.AddComponent<SpriteRenderer>();
        chest.AddComponent<Map_GoldChest>();
        Set(maps, "_goldChest", chest);

        // The gift box starts inactive and opens on a press through ClickToOpenGift.
        GameObject giftBox = Object("GiftBox", t, typeof(MeshRenderer), typeof(SkeletonAnimation));
        OnClick(giftBox, maps, "ClickToOpenGift");
        giftBox.SetActive(false);
        Set(maps, "_giftBoxAnim", giftBox.GetComponent<SkeletonAnimation>());
        KeyEvent(giftBox.GetComponent<SkeletonAnimation>(), "TC", 0.5f, "kai");   // the gift box opens at "kai"
        // Like FlyGold, a standalone prefab with a SpriteRenderer, here handed to MapsManager as
        // _giftFlyGold.
        GameObject giftGold = MapPrefab("GiftFlyGold");
        giftGold.AddComponent<SpriteRenderer>();
        Set(maps, "_giftFlyGold", giftGold);

        // Eight curve fields of MapsManager, each given its own Ramp().
        foreach (string curve in new string[] { "_TaskIconIn", "_giftFlyGoldCurve", "positionCurve", "scaleCurve", "_colorCurve", "_jumpCurve", "_taskMoveCurve", "_taskScaleCurve" })
        {
            Set(maps, curve, Ramp());
        }

        GameObject background = Object("BackGround", t, typeof(Image));
        Set(maps, "backGround", background);
        // Bg_Far and Bg_Clip1 both become children of the BackGround image, in that array order.
        Set(maps, "_bgList", new Graphic[] { Add<Image>("Bg_Far", background.transform), Add<Image>("Bg_Clip1", background.transform) });
        // Three empty map backgrounds, MapBG0 to MapBG2, with array indices matching their names.
        Set(maps, "mapBGs", new Transform[] { Object("MapBG0", background.transform).transform, Object("MapBG1", background.transform).transform, Object("MapBG2", background.transform).transform });

        Transform ui = Object("UI", t).transform;
        Image headImg = Add<Image>("HeadImg", ui);
        headImg.sprite = MapSprite("headGuest");   // the guest's head, until a Facebook picture replaces it
        Set(maps, "m_HeadImg", headImg);
        Set(maps, "headFrameBig", Add<Image>("HeadFrameBig", ui));
        Set(maps, "headFrameSmall", Add<Image>("HeadFrameSmall", ui));
        // Four frame sprites, headFrame0 to headFrame3.
        Set(maps, "headFrameSprite", MapSprites("headFrame", 4));
        // Three curtain canvases. Each of them receives one BG and one Img below, and index i of
        // both lists belongs to curtains[i].
        Canvas[] curtains = Many<Canvas>("Curtain", t, 3);
        Set(maps, "_Curtain_Canvas", curtains);
        Set(maps, "_CurtainList_BG", new Graphic[] { Add<Image>("BG", curtains[0].transform), Add<Image>("BG", curtains[1].transform), Add<Image>("BG", curtains[2].transform) });
        Set(maps, "_curtainList", new Graphic[] { Add<Image>("Img", curtains[0].transform), Add<Image>("Img", curtains[1].transform), Add<Image>("Img", curtains[2].transform) });

        GameObject loadBar = Object("LoadBar", ui, typeof(Image));
        // The bar's RectTransform is kept, not its Image. The whole load bar starts hidden.
        Set(maps, "_loadBar_Image", (RectTransform)Object("Bar", loadBar.transform, typeof(Image)).transform);
        loadBar.SetActive(false);
        Set(maps, "_loadBar_Go", loadBar);

        GameObject ring = Object("DoorRing", end.transform, typeof(Image), typeof(Tween_Rotate));
        // Disabled so the ring does not rotate until something enables the tween.
        ring.GetComponent<Tween_Rotate>().enabled = false;
        Set(maps, "_doorRing", ring.transform);
        GameObject finger = Object("Finger", end.transform, typeof(MeshRenderer), typeof(SkeletonAnimation));
        // Hidden until it is shown from elsewhere.
        finger.SetActive(false);
        Set(maps, "_fingerAmin", finger.GetComponent<SkeletonAnimation>());

        // Step and the two cloud holders are public fields, assigned directly rather than through
        // Set.
        maps.Step = Object("Step", t, typeof(Canvas));
        Set(maps, "ScreenShot", Object("ScreenShot", ui, typeof(Image)));
        maps.m_Cloud_Panel = Object("Cloud_Panel", t).transform;
        maps.m_Cloud_Pool = Object("Cloud_Pool", t).transform;

        // Each of these builders makes its popup afresh. SpecialOfferPopup is called here and
        // again in MapHead, and GetMorePrefab is also reached through LevelStartPopup.
        maps.m_PopupCanvas = LevelStartPopup();
        maps.m_Popup_Fabulous = FabulousPopup();
        maps._packInMap = PackInMapPrefab();
        maps.SpecialOffer = SpecialOfferPopup();
        Set(maps, "_taskPrefab", TaskPrefab());
        Set(maps, "DailyBonus", DailyBonusPrefab());
        return maps;
    }

    // ---- the prefabs ----

    // The pooled pieces that drift over the map ("LevelRes/Effects/" + PoolType, one kind per chapter
    // of three): a blank pooled effect is not enough for them, the map calls their scripts.
    static void MapEffects()
    {
        // Concatenating an enum uses its name, so this path reads
        // "LevelRes/Effects/Map1_cloudGroup".
        GameObject clouds = Prefab("LevelRes/Effects/" + PoolType.Map1_cloudGroup);
        // The cloud group script moves an empty Clouds child inside its own prefab.
        Set(clouds.AddComponent<map1_cloud>(), "_cloudTrans", Object("Clouds", clouds.transform).transform);
        Prefab("LevelRes/Effects/" + PoolType.Map2_fishGroup).AddComponent<map2_fish>();
        // The dust group receives only a move curve.
        map3_dust dusts = Prefab("LevelRes/Effects/" + PoolType.Map3_dustGroup).AddComponent<map3_dust>();
        Set(dusts, "_moveCurve", Ramp());
        // The fish item's _anim and _trans_direction point to the Animation and transform of that
        // same prefab.
        GameObject fishGo = Prefab("LevelRes/Effects/" + PoolType.map_fish, typeof(SpriteRenderer), typeof(Animation));
        fish fishItem = fishGo.AddComponent<fish>();
        Set(fishItem, "_anim", fishGo.GetComponent<Animation>());
        Set(fishItem, "_trans_direction", fishGo.transform);
        GameObject dustGo = Prefab("LevelRes/Effects/" + PoolType.map_dust);
        dust dustItem = dustGo.AddComponent<dust>();
        // Two dust sprites, dust0 and dust1.
        Set(dustItem, "_dustSprites", MapSprites("dust", 2));
        Set(dustItem, "_dustImg", Add<SpriteRenderer>("Dust", dustGo.transform));
        Set(dustItem, "_dustTrans", dustGo.transform);
        // The default duration and the original speed are both set to 10.
        Set(dustItem, "_defaultDuration", 10f);
        Set(dustItem, "origSpeed", 10f);
        Set(dustItem, "_addRotateCurve", Ramp());
        Set(dustItem, "_selfMoveCurve", Ramp());
    }

    static partial void MapPrefabs()
    {
        // The two resource prefabs are built one after the other; neither call depends on the
        // other.
        MapSourcesPrefab();
        MapRewardClaimPopup();
    }

    // The map's art per chapter and the icons of the levels that unlock something (tools, tasks,
    // the golden pig): the map waits for those icons to fly to the HUD.
    static void MapSourcesPrefab()
    {
        GameObject go = Object("Map_Sources", null);
        // Registered under "LevelRes/Map_Sources" before its script is added, matching the note on
        // MapPrefab.
        Engine.RegisterResource("LevelRes/Map_Sources", go);
        Map_Sources sources = go.AddComponent<Map_Sources>();
        MapSprites sprites = new MapSprites();
        // Fills every public field of MapSprites with the sprite of the same name.
        // FieldInfo.SetValue throws if a field cannot hold a Sprite, and a field with no matching
        // sprite gets null.
        foreach (System.Reflection.FieldInfo f in typeof(MapSprites).GetFields())
        {
            f.SetValue(sprites, MapSprite(f.Name));
        }
        // One MapSprites set is shared by all chapters, as the array's single entry.
        sources._mapSprites = new MapSprites[] { sprites };
        // The SortedSet drops duplicates and keeps the levels ascending. With tool levels {5, 10},
        // task level 10 and pig level 15, it yields 5, 10, 15. A null tool list adds nothing.
        SortedSet<int> levels = new SortedSet<int>(Vals.Inst._toolUnlockLevels ?? new int[0]);
        levels.Add(Vals.Inst._taskStartLevel);
        levels.Add(Vals.Inst._goldenPigLevel);
        List<NewItemPair> pairs = new List<NewItemPair>();
        foreach (int level in levels)
        {
            // One pair per level, with an icon named after it, for example NewItem15 for level 15.
            pairs.Add(new NewItemPair() { Level = level, Icon = MapSprite("NewItem" + level) });
        }
        Set(sources, "ItemPair", pairs.ToArray());
    }

    static GameObject LevelButtonPrefab()
    {
        GameObject go = MapPrefab("BtnLevel");
        Transform t = go.transform;
        Image frame = Add<Image>("Frame", t);
        Text id = Add<Text>("MapId", t);
        Image lockImg = Add<Image>("Lock", t);
        // The lock starts hidden.
        lockImg.gameObject.SetActive(false);
        // The three star images come from Many.
        Image[] stars = Many<Image>("Star", t, 3);
        Map_BtnLevel button = go.AddComponent<Map_BtnLevel>();
        // Added before the Set on _anim below, so that GetComponent finds it.
        go.AddComponent<Animation>();
        Set(button, "_frame", frame);
        Set(button, "_mapId", id);
        Set(button, "_lock", lockImg);
        Set(button, "_stars", stars);
        // Passed and colours
        Map_BtnLevelCfg cfg = new Map_BtnLevelCfg();
        cfg._colorPassed = Color.white;
        cfg._colorCur = Color.yellow;
        // A single sprite for an earned star. The three frame sets each hold two sprites, for
        // example framePassed0 and framePassed1.
        cfg._starSprGet = MapSprite("starGet");
        cfg._frameSprPassed = MapSprites("framePassed", 2);
        cfg._frameSprCur = MapSprites("frameCur", 2);
        cfg._frameSprHardLevel_Lock = MapSprites("frameLock", 2);
        Set(button, "_cfg", cfg);
        // An empty array: the button has no entry tweens.
        Set(button, "_in", new CommonCode.Tween[0]);
        Set(button, "_anim", go.GetComponent<Animation>());
        // Each level button prefab carries its own NewItemTag prefab, built once for each
        // LevelButtonPrefab call.
        Set(button, "_Prefab_NewItemTag", NewItemPrefab());
        // A press on the button object calls ButtonClick on Map_BtnLevel.
        OnClick(go, button, "ButtonClick");
        return go;
    }

    static GameObject NewItemPrefab()
    {
        GameObject go = MapPrefab("NewItemTag");
        go.AddComponent<Canvas>();
        go.AddComponent<Animation>();
        // The item's _anim is the Animation added just above.
        NewItemInMap item = go.AddComponent<NewItemInMap>();
        Set(item, "_Icon", Add<Image>("Icon", go.transform));
        Set(item, "_anim", go.GetComponent<Animation>());
        GameObject breakGo = Object("Break", go.transform);
        // The Break child starts hidden.
        breakGo.SetActive(false);
        Set(item, "_animBreak", breakGo);
        Set(item, "_moveInCurve", Ramp());
        return go;
    }

    // The twelve cloud slices of a chapter (three kinds of four), each holding three level points.
    static GameObject[] CloudPrefabs()
    {
        // The count of twelve comes from the array length. Each slice is named Cloud0 to Cloud11
        // and registered under that name.
        GameObject[] list = new GameObject[12];
        for (int i = 0; i < list.Length; i++)
        {
            GameObject go = MapPrefab("Cloud" + i);
            go.AddComponent<Canvas>();
            Image bg = Add<Image>("Bg", go.transform);
            Transform[] points = new Transform[3];
            for (int k = 0; k < 3; k++)
            {
                // The points are named BtnLevel0, BtnLevel1 and BtnLevel2, in the same order as
                // the _btnLevel array.
                points[k] = Object("BtnLevel" + k, go.transform).transform;
            }
            Map_BgCloud cloud = go.AddComponent<Map_BgCloud>();
            // _btnLevel is a public field and is assigned directly. The other fields go through
            // Set, with empty arrays for the attach points, random image points and random
            // sprites.
            cloud._btnLevel = points;
            Set(cloud, "_attachPt", new Transform[0]);
            Set(cloud, "_randImgPt", new Transform[0]);
            Set(cloud, "_randSpr", new RandSpr[0]);
            Set(cloud, "_bg", bg);
            list[i] = go;
        }
        return list;
    }
}

public static partial class Scenes
{
    // "LevelRes/RewardClaimPopup/RewardClaimPopup": what a claim gives, with its claim button.
    static void MapRewardClaimPopup()
    {
        GameObject go = Object("RewardClaimPopup", null);
        // Registered before its children and scripts are added, like Map_Sources.
        Engine.RegisterResource("LevelRes/RewardClaimPopup/RewardClaimPopup", go);
        Transform items = Object("Items", go.transform).transform;
        // The item template lives under Items and includes the CanvasGroup that RewardClaimItem is
        // handed below.
        GameObject item = Object("Item", items, typeof(CanvasGroup));
        RewardClaimItem claimItem = item.AddComponent<RewardClaimItem>();
        claimItem._rewardImage = Add<Image>("Icon", item.transform);
        claimItem._rewardText = Add<Text>("Text", item.transform);
        claimItem._canvasGroup = item.GetComponent<CanvasGroup>();
        RewardClaimPopup popup = go.AddComponent<RewardClaimPopup>();
        // The prefab field points at the RewardClaimItem component, not at its GameObject.
        popup._itemPrefab = claimItem;
        popup._claimButton = Add<Button>("Button_Claim", go.transform);
        // One sprite per value of RewardClaimItemType, named reward0 upward. With three enum
        // values this loads reward0, reward1 and reward2.
        popup._rewardSprites = MapSprites("reward", Enum.GetValues(typeof(RewardClaimItemType)).Length);
    }

    // The level-start popup (PopupManager.InitLevel): Play and Close, the stars, the free boosters gift.
    public static GameObject LevelStartPopup()
    {
        GameObject go = MapPrefab("PopupCanvas_Start");
        // Two nested Scaler objects; everything in the popup hangs under the inner one.
        Transform scaler = Object("Scaler", Object("Scaler", go.transform).transform).transform;
        Transform level = Object("Background_Level", scaler).transform;
        // This close button is looked up again by name through level.Find further down.
        Object("Button_Close", level, typeof(Image));
        GameObject play = Object("Play", level, typeof(Image));
        Transform stars = Object("Stars_lighting", level).transform;
        for (int i = 1; i <= 3; i++)
        {
            Object("Star" + i, stars, typeof(Image));
        }
        Text textPlay = Add<Text>("Text_Play", play.transform);
        // The Play text carries a CustomOutline next to its Text.
        textPlay.gameObject.AddComponent<CustomOutline>();
        PopupManager popup = go.AddComponent<PopupManager>();
        Set(popup, "Text_CDTime", Add<Text>("Text_CDTime", level));
        Set(popup, "Text_GiftCount", Add<Text>("Text_GiftCount", level));
        Set(popup, "Text_Play", textPlay);
        Set(popup, "Text_Describe", Add<Text>("Text_Describe", level));
        Set(popup, "_titleBg_B", Add<Image>("TitleBg_B", level));
        Set(popup, "GetMore", GetMorePrefab());
        Set(popup, "_imgNoGift", Object("ImgNoGift", level, typeof(Image)));
        // the free boosters gift: it comes in ("RC"; the popup waits for its end to take a press) and is the video button
        GameObject gift = Object("Gift", level, typeof(MeshRenderer), typeof(SkeletonAnimation));
        // Sets the gift's serialized starting animation to "RC".
        Set(gift.GetComponent<SkeletonAnimation>(), "_animationName", "RC");
        OnClick(gift, popup, "ui_btnGift");
        Set(popup, "_aniGift", gift.GetComponent<SkeletonAnimation>());
        // Transform.Find returns the Button_Close child made above, so its Image is the one stored
        // in _buttonClose.
        Set(popup, "_buttonClose", level.Find("Button_Close").GetComponent<Image>());
        // Two title backgrounds, three pre-game items and two level texts, each made by Many.
        Set(popup, "_titleBgs", Many<Image>("TitleBg", level, 2));
        Set(popup, "_preitems", Many<Image>("PreItem", level, 3));
        Set(popup, "_textLevel", Many<Text>("Text_Level", level, 2));
        Set(popup, "_titleBg_BSprs", MapSprites("titleBgB", 2));
        // Four sprites for the pre-game items, preItem0 to preItem3.
        Set(popup, "_preItemSprs", MapSprites("preItem", 4));
        Set(popup, "_buttonPlaySprs", MapSprites("buttonPlay", 2));
        GameObject timer = Object("Timer", level);
        timer.SetActive(false);
        Set(popup, "Timer", timer);
        GameObject noNet = Object("NoNetwork", level);
        Set(popup, "noNetCutain", Add<Image>("Curtain", noNet.transform));
        // The no-network animation sits inside the NoNetwork object, which starts hidden together
        // with its curtain.
        Set(popup, "m_NoNetAnimation", Object("Anim", noNet.transform, typeof(MeshRenderer), typeof(SkeletonAnimation)).GetComponent<SkeletonAnimation>());
        noNet.SetActive(false);
        Set(popup, "NoNetwork", noNet);
        GameObject hard = Object("HardImages", level);
        hard.SetActive(false);
        Set(popup, "HardImages", hard);
        Set(popup, "Light", Add<Image>("Light", level));
        Set(popup, "xvLight", Add<Image>("xvLight", level));
        Set(popup, "CDBar", (RectTransform)Object("CDBar", level, typeof(Image)).transform);
        // Every level-start popup gets a newly built GuideCanvas_Map.
        Set(popup, "_guideCanvas", GuideMapPrefab());
        return go;
    }

    static GameObject GuideMapPrefab()
    {
        GameObject go = MapPrefab("GuideCanvas_Map");
        go.AddComponent<CanvasGroup>();
        // The chain Canvas_Active / Scaler_NO / HeroUI holds the guide text and the Spine hero.
        Transform hero = Object("HeroUI", Object("Scaler_NO", Object("Canvas_Active", go.transform).transform).transform).transform;
        Add<Text>("Text", Object("GuideText", hero).transform);
        GameObject heroAnim = Object("Hero", hero, typeof(MeshRenderer), typeof(SkeletonAnimation));
        GuideManager_Map guide = go.AddComponent<GuideManager_Map>();
        Set(guide, "_heroRender", heroAnim.GetComponent<MeshRenderer>());
        Set(guide, "_HeroAnim", heroAnim.GetComponent<SkeletonAnimation>());
        return go;
    }

    // Hearts for gold or a video (GetMoreManager), and the "no video" notice (VideoNotReady).
    static GameObject GetMorePrefab()
    {
        // Reuses a PopupGetMore that Resources.Load can already find, instead of building it a
        // second time for the next caller.
        GameObject existing = Resources.Load<GameObject>(MapRes + "PopupGetMore");
        if (existing != null)
        {
            return existing;
        }
        GameObject go = MapPrefab("PopupGetMore");
        // Curtain sits under the outer Scaler; the title, message, close button and content sit
        // under the inner one.
        Transform outer = Object("Scaler", go.transform).transform;
        Object("Curtain", outer, typeof(Image));
        Transform scaler = Object("Scaler", outer).transform;
        Object("Button_Close", scaler, typeof(Image));
        Transform level = Object("Background_Level", scaler).transform;
        Transform refill = Object("RefillLives", level, typeof(Image)).transform;
        Transform bar = Object("GoldBar", refill).transform;
        Add<Text>("Text_Count", bar);
        GameObject ads = Object("AdsButton", level, typeof(Image));
        GetMoreManager manager = go.AddComponent<GetMoreManager>();
        // The popup builds its own video notice and shop.
        manager.VideoNotReady = VideoNotReadyPopup();
        manager.Shop = ShopPopup();
        Set(manager, "Title", Add<Text>("Title", scaler));
        Set(manager, "MSG", Add<Text>("MSG", scaler));
        // The cooldown text, the cooldown images and the ads image all hang under AdsButton.
        Set(manager, "CDTimer", Add<Text>("CDTimer", ads.transform));
        Set(manager, "Text_Golds", Add<Text>("Text_Golds", refill));
        Set(manager, "CD_Mask", Object("CD_Mask", ads.transform, typeof(Image)));
        Set(manager, "CD_Ads", Object("CD_Ads", ads.transform, typeof(Image)));
        Set(manager, "Ads_Img", Object("Ads_Img", ads.transform, typeof(Image)));
        Set(manager, "GoldImg_Normal", Object("GoldImg_Normal", refill, typeof(Image)));
        GameObject vip = Object("GoldImg_VIP", refill, typeof(Image));
        // The VIP gold image starts hidden, while the normal one stays visible.
        vip.SetActive(false);
        Set(manager, "GoldImg_VIP", vip);
        return go;
    }

    // The golden pig popup (GetGoldenPig): its coins, and Buy once it holds enough.
    static GameObject GoldenPigPrefab()
    {
        GameObject go = MapPrefab("GetGoldenPigCanvas");
        // Again two nested Scalers. m_transform is the inner one, which holds all the pig popup's
        // parts.
        Transform scaler = Object("Scaler", Object("Scaler", go.transform).transform).transform;
        GetGoldenPig pig = go.AddComponent<GetGoldenPig>();
        Set(pig, "m_transform", scaler);
        Set(pig, "pig", Object("Pig", scaler, typeof(MeshRenderer), typeof(SkeletonAnimation)).GetComponent<SkeletonAnimation>());
        Set(pig, "coinNum", Add<Text>("CoinNum", scaler));
        Set(pig, "introduction", Add<Text>("Introduction", scaler));
        GameObject buy = Object("BuyBtn", scaler, typeof(Image));
        // Only the buy button is wired here; the close button is passed as a Button in closeBtn.
        OnClick(buy, pig, "ClickBuyBtn");
        Set(pig, "buyBtn", buy);
        Set(pig, "cannotBuyBtn", Object("CannotBuyBtn", scaler, typeof(Image)));
        Set(pig, "disappearPoint", Object("DisappearPoint", scaler).transform);
        Set(pig, "popScale", Ramp());
        Set(pig, "popMove", Ramp());
        Set(pig, "closeBtn", Add<Button>("CloseBtn", scaler));
        return go;
    }

    static GameObject PackInMapPrefab()
    {
        GameObject go = MapPrefab("PackInMap");
        Transform scaler = Object("Scaler", go.transform).transform;
        PopupPackInMap pack = go.AddComponent<PopupPackInMap>();
        // The close button is created inline and wired to ClosePack.
        OnClick(Object("Button_Close", scaler, typeof(Image)), pack, "ClosePack");
        return go;
    }

    // The daily bonus: seven days of boxes (DailyBonus), then the reward of the day (PopupBonus).
    static GameObject DailyBonusPrefab()
    {
        GameObject go = MapPrefab("DailyBonus");
        go.AddComponent<CanvasGroup>();
        Transform t = go.transform;
        DailyBonus bonus = go.AddComponent<DailyBonus>();
        Set(bonus, "PopupBonus", PopupBonusPrefab());
        Set(bonus, "m_DownBg", Add<Image>("DownBg", t));
        Set(bonus, "m_Curtain", Add<Image>("Curtain", t));
        Set(bonus, "m_upBg", Add<Image>("UpBg", t));
        // Seven day slots are fixed, while the number of box icons comes from
        // M_Functions.BonusBoxCount.
        int boxes = M_Functions.BonusBoxCount;
        Image[] icons = new Image[boxes];
        GameObject[] nomus = new GameObject[7];
        Text[] days = new Text[7];
        for (int i = 0; i < 7; i++)
        {
            nomus[i] = Object("Nomus" + i, t);
            // Each day slot starts with its OK mark and its Day text hidden.
            Object("OK", nomus[i].transform, typeof(Image)).SetActive(false);
            Add<Text>("Text", Object("Box", nomus[i].transform).transform);
            days[i] = Add<Text>("Day", nomus[i].transform);
            days[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < boxes; i++)
        {
            // Icon i goes to day slot i, and icons past the seventh are all placed in the last
            // slot. With nine boxes, Icon7 and Icon8 both land under Nomus6.
            icons[i] = Add<Image>("Icon" + i, nomus[Math.Min(i, 6)].transform);
            icons[i].gameObject.SetActive(false);
        }
        Set(bonus, "BonusIcons", icons);
        Set(bonus, "Nomus", nomus);
        Set(bonus, "Days", days);
        // One box sprite per BonusType value, box0 upward.
        Set(bonus, "BoxIcons", MapSprites("box", Enum.GetValues(typeof(BonusType)).Length));
        Set(bonus, "Lines", Add<CanvasGroup>("Lines", t));
        Set(bonus, "m_Curves", Ramp());
        Set(bonus, "m_todayCurves", Ramp());
        GameObject vip = Object("VIPReward", t);
        vip.SetActive(false);
        Set(bonus, "VIPReward", vip);
        return go;
    }

    static GameObject PopupBonusPrefab()
    {
        GameObject go = MapPrefab("PopupBonus");
        Transform t = go.transform;
        GameObject scaler = Object("Scaler", t);
        PopupBonus popup = go.AddComponent<PopupBonus>();
        Set(popup, "m_Scaler", scaler);
        GameObject light = Object("Light", scaler.transform, typeof(Image));
        light.SetActive(false);
        Set(popup, "m_light", light);
        GameObject[] bonus = new GameObject[3];
        Text[] numbers = new Text[3];
        Image[] icons = new Image[3];
        // The three bonus slots each hold a number and an icon and start hidden. Index i of the
        // three arrays belongs to Bonus i.
        for (int i = 0; i < 3; i++)
        {
            bonus[i] = Object("Bonus" + i, scaler.transform);
            bonus[i].SetActive(false);
            numbers[i] = Add<Text>("Number", bonus[i].transform);
            icons[i] = Add<Image>("Icon", bonus[i].transform);
        }
        Set(popup, "Go_Bonus", bonus);
        Set(popup, "Bonus_Numbers", numbers);
        Set(popup, "Bonus_Icons", icons);
        // One icon sprite per BonusType value, bonus0 upward.
        Set(popup, "Sprite_Icons", MapSprites("bonus", Enum.GetValues(typeof(BonusType)).Length));
        GameObject ordinary = Object("Ordinary", scaler.transform);
        GameObject vip = Object("VIP", scaler.transform);
        GameObject vipPure = Object("VIPPure", scaler.transform);
        // Ordinary and VIP stay active, while VIPPure starts hidden.
        vipPure.SetActive(false);
        Set(popup, "Describe", Add<Text>("Describe", ordinary.transform));
        Set(popup, "GetBonus", Add<Text>("GetBonus", ordinary.transform));
        Set(popup, "VIPDescribe", Add<Text>("VIPDescribe", vip.transform));
        Set(popup, "VIPGetBonus", Add<Text>("VIPGetBonus", vip.transform));
        Set(popup, "Ordinary", ordinary);
        Set(popup, "VIP", vip);
        Set(popup, "VIPPure", vipPure);
        Set(popup, "VIPGiftBox", Object("VIPGiftBox", vip.transform));
        Set(popup, "VIPGifts", new GameObject[] { Object("VIPGift0", vip.transform), Object("VIPGift1", vip.transform) });
        Set(popup, "VIPPureGifts", new GameObject[] { Object("VIPPureGift0", vipPure.transform) });
        GameObject claim = Object("Button_Claim", ordinary.transform, typeof(Image));
        // Both buttons call ClaimPrize, with the argument "False" for the plain claim and "True"
        // for the ads button.
        OnClick(claim, popup, "ClaimPrize", "False");
        GameObject ads = Object("Button_Ads", ordinary.transform, typeof(Image));
        OnClick(ads, popup, "ClaimPrize", "True");
        Set(popup, "Button_Claim", claim);
        Set(popup, "Button_Ads", ads);
        return go;
    }

    // The task board (TaskManager) with one row per task (SingleTaskManager), its requests
    // (SingleRequestManager) and rewards (SingleRewardManager), and the progress flags (SingleTaskProcess).
    static GameObject TaskPrefab()
    {
        GameObject go = MapPrefab("TaskCanvas");
        Transform t = go.transform;
        GameObject scaler = Object("Scaler", t);
        TaskManager manager = go.AddComponent<TaskManager>();
        Set(manager, "m_Scaler", scaler);
        // Each of these fields receives the RectTransform of a child of the Scaler, so the objects
        // must carry a RectTransform for the casts to succeed.
        Set(manager, "Trans_ButtonTask", (RectTransform)Object("ButtonTask", scaler.transform, typeof(Image)).transform);
        Set(manager, "Trans_CountTag", (RectTransform)Object("CountTag", scaler.transform, typeof(Image)).transform);
        Set(manager, "Trans_UITask", (RectTransform)Object("UITask", scaler.transform).transform);
        Set(manager, "Trans_Details", (RectTransform)Object("Details", scaler.transform).transform);
        Set(manager, "Trans_Tasks", (RectTransform)Object("Tasks", scaler.transform).transform);
        // The task row template is handed over as its transform. Its reward and request items are
        // built inside SingleTaskPrefab.
        Set(manager, "Task_Prefab", SingleTaskPrefab().transform);
        Text next = Add<Text>("Text_Next", scaler.transform);
        next.gameObject.SetActive(false);
        Set(manager, "Text_Next", next);
        // Reuses a loadable GuideCanvas_Map if there is one, and builds a new one only when
        // Resources.Load returns null.
        Set(manager, "_guideCanvas", Resources.Load<GameObject>(MapRes + "GuideCanvas_Map") ?? GuideMapPrefab());
        Set(manager, "TaskProcess", TaskProcessPrefab());
        Set(manager, "_MoveCurve", Ramp());
        Set(manager, "_ScaleCurve", Ramp());
        // The close button is created and wired to CloseBtnClick in one step.
        OnClick(Object("Button_Close", scaler.transform, typeof(Image)), manager, "CloseBtnClick");
        return go;
    }

    static SG_TaskIcons TaskIcons()
    {
        // Created at run time as a ScriptableObject instance, not loaded from an asset.
        SG_TaskIcons icons = ScriptableObject.CreateInstance<SG_TaskIcons>();
        List<Sprite> list = new List<Sprite>();
        // Sprites named after every SG_TaskDataType name come first and every SG_Task_ReqwardType
        // name after them. If the first enum has four names, the reward icons begin at index 4.
        foreach (string name in Enum.GetNames(typeof(SG_TaskDataType)))
        {
            list.Add(MapSprite(name));
        }
        foreach (string name in Enum.GetNames(typeof(SG_Task_ReqwardType)))
        {
            list.Add(MapSprite(name));
        }
        icons.icons = list.ToArray();
        return icons;
    }

    static GameObject SingleTaskPrefab()
    {
        // Built once per task row and shared by that row's reward item and request item.
        SG_TaskIcons icons = TaskIcons();
        GameObject go = MapPrefab("SingleTask");
        Transform t = go.transform;
        SingleTaskManager task = go.AddComponent<SingleTaskManager>();
        RectTransform trans = (RectTransform)Object("Task", t).transform;
        Image claim = Add<Image>("Button_Claim", trans);
        // The claim press goes to ClaimButtonClick on the row's own SingleTaskManager.
        OnClick(claim.gameObject, task, "ClaimButtonClick");
        Text claimText = Add<Text>("Text_Claim", claim.transform);
        claimText.gameObject.AddComponent<CustomOutline>();
        Set(task, "Button_Claim", claim);
        Set(task, "Bg_Task", Add<Image>("Bg_Task", trans));
        Set(task, "Bg_Request", Add<Image>("Bg_Request", trans));
        Set(task, "Bg_Reward", Add<Image>("Bg_Reward", trans));
        Set(task, "Icon_IsHard", Add<Image>("Icon_IsHard", trans));
        // The daily timer holds Text_Timer and stays active.
        GameObject timer = Object("Daily_Timer", trans);
        Set(task, "Daily_Timer", timer);
        Set(task, "Text_Timer", Add<Text>("Text_Timer", timer.transform));
        Set(task, "Text_Claim", claimText);

        // The reward and request items are separate prefabs that the row receives through their
        // transforms.
        GameObject reward = MapPrefab("RewardItem");
        SingleRewardManager rewardItem = reward.AddComponent<SingleRewardManager>();
        reward.AddComponent<CanvasGroup>();
        Set(rewardItem, "Image_Icon", Add<Image>("Icon", reward.transform));
        Set(rewardItem, "Text_Count", Add<Text>("Count", reward.transform));
        Set(rewardItem, "m_taskIcons", icons);
        Set(task, "RewardItem_Prefab", reward.transform);

        GameObject request = MapPrefab("RequestItem");
        SingleRequestManager requestItem = request.AddComponent<SingleRequestManager>();
        Set(requestItem, "bg_Icon", Add<Image>("Bg_Icon", request.transform));
        Set(requestItem, "request_Icon", Add<Image>("Icon", request.transform));
        Set(requestItem, "Rect_Bar", (RectTransform)Object("Bar", request.transform, typeof(Image)).transform);
        // Two request background sprites, requestBg0 and requestBg1.
        Set(requestItem, "bg_Icon_Sprites", MapSprites("requestBg", 2));
        Set(requestItem, "Text_Describe", Add<Text>("Describe", request.transform));
        Set(requestItem, "Text_Count", Add<Text>("Count", request.transform));
        Set(requestItem, "txt_complete", Add<Text>("Complete", request.transform));
        Set(requestItem, "m_taskIcons", icons);
        Set(task, "RequestItem_Prefab", request.transform);

        Set(task, "Trans_Task", trans);
        Set(task, "Trans_Requests", (RectTransform)Object("Requests", trans).transform);
        Set(task, "Trans_Rewards", (RectTransform)Object("Rewards", trans).transform);
        Set(task, "Trans_Claim", (RectTransform)claim.transform);
        Set(task, "Trans_Bg", (RectTransform)Object("Bg", trans).transform);
        // Two claim button sprites, claimButton0 and claimButton1.
        Set(task, "sprite_ClaimButton", MapSprites("claimButton", 2));
        foreach (string curve in new string[] { "MoveUpCurve", "MoveDownCurve", "MoveUpCurve_S", "MoveDownCurve_S", "RemoveCurve" })
        {
            Set(task, curve, Ramp());
        }
        // Two outline colours for the claim text: gray at index 0 and white at index 1.
        Set(task, "Color_Claim_outLine", new Color[] { Color.gray, Color.white });

        GameObject fly = MapPrefab("TaskReward");
        TaskReward flyReward = fly.AddComponent<TaskReward>();
        // The explosion and trail effects are blank prefabs with no scripts.
        Set(flyReward, "explodeEffect", MapPrefab("TaskExplode"));
        Set(flyReward, "trailingEffect", MapPrefab("TaskTrailing"));
        Set(flyReward, "itemSprite", Add<SpriteRenderer>("Item", fly.transform));
        Set(flyReward, "changeScaleCurve", Ramp());
        Set(task, "taskReward", fly);
        return go;
    }

    static GameObject TaskProcessPrefab()
    {
        GameObject go = MapPrefab("TaskProcess");
        Transform t = go.transform;
        Image icon = Add<Image>("Icon", t);
        Text count = Add<Text>("Count", t);
        SingleTaskProcess process = go.AddComponent<SingleTaskProcess>();
        Set(process, "_curve_MoveIn", Ramp());
        Set(process, "_curve_MoveOut", Ramp());
        Set(process, "_curve_MoveIn_Icon", Ramp());
        Set(process, "_target_icon", Object("Target", t).transform);
        Set(process, "_bar", (RectTransform)Object("Bar", t, typeof(Image)).transform);
        Set(process, "_icon", icon);
        Set(process, "_text_count", count);
        // A new, default UIImg_Spr_Pairs.
        Set(process, "_icon_bg_pair", new UIImg_Spr_Pairs());
        return go;
    }
}
