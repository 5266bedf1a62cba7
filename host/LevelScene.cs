// Scene 2, "LevelScene": the board (LevelManager, M_GamePlay, MoveEffectManager, MarchManager...) and what
// their serialized fields and Finds name, blank (no art), and the "LevelRes/..." prefabs that the level loads.
using System;
using System.Collections.Generic;
using System.Reflection;
using CommonCode;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // The colour endings of the effects' Spine animations (M_GamePlay.GetAnimationName).
    static readonly string[] SpineColours = { "_lan", "_lv", "_cheng", "_hong", "_zi", "_huang" };

    static partial void Level()
    {
        // The Spine events that the level's logic waits for are keyed within their animations (1 s each) on the
        // skeletons that play them, as each prefab is built.
        // Prefabs that the scene's fields hold (assets: out of the scene until instantiated).
        GameObject[] floors = { BoardFloor("Floor_0"), BoardFloor("Floor_1") };
        GameObject[] items = new GameObject[9];
        for (int i = 0; i < items.Length; i++)
        {
            items[i] = BoardItem("Item_" + (M_ItemColor)(i + 1), M_ItemType.Normal, (M_ItemColor)(i + 1));
        }
        items[7] = DragonPrefab("Item_Dragon");   // the eighth drop rate (ITR) is the dragon egg's (LevelManager.addChangeIndex)
        // [0] is no item: the line special's look laid over an item turned into one, its Spine on its root (M_GamePlay.
        // resetFiveMarchExplosionItems, MoveEffectManager); an item whose lock opens drops it as "MultyItems(Clone)".
        GameObject[] multyItems =
        {
            Prefab("LevelScene/MultyItems", typeof(MeshRenderer), typeof(SkeletonAnimation)),
            BoardItem("Item_Five", M_ItemType.FiveMarch, M_ItemColor.Color_Multy, typeof(MultyExPlosionEffect_5)),
            BoardItem("Item_Square", M_ItemType.SquareMarch, M_ItemColor.Color_Null),
            BoardItem("Item_Cross", M_ItemType.CrossMarch, M_ItemColor.Color_Null),
        };
        // the five-match item idles in its loop on track 0 as it is made (MultyExPlosionEffect_5.Hint waits for it)
        SkeletonAnimation fiveIdle = multyItems[1].transform.Find("Item").GetComponent<SkeletonAnimation>();
        Set(fiveIdle, "_animationName", M_Functions.AniamtionAction.xunhuan_5);
        // its blast sends out its shine at "yuanjian_tiao" (MultyExPlosionEffect_5)
        foreach (string colour in SpineColours)
        {
            KeyEvent(fiveIdle, M_Functions.AniamtionAction.baozha_5 + colour, 0.3f, "yuanjian_tiao");
        }
        fiveIdle.loop = true;
        // Each family's prefab as its code reads it; the indexes left are plain blocks and special items (below).
        GameObject[] blocks = new GameObject[18];
        blocks[2] = BookPrefab("Book", M_ItemColor.Color_Book);
        blocks[3] = SantaGiftPrefab();
        blocks[4] = BombBoxPrefab();
        for (int i = 0; i < 6; i++)
        {
            blocks[5 + i] = BookPrefab((M_ItemType.Book_G + i).ToString(), M_ItemColor.Color_Book_G + i);   // [5..10] green, yellow, blue, red, purple, orange
        }
        blocks[17] = JellyPrefab();
        GameObject[] specialItems = new GameObject[15];
        specialItems[1] = DragonPrefab("Special_Dragon");   // the dragon egg of the map and of the hen (CreateAnItemInStart, BearEgg)
        specialItems[2] = ColorBombPrefab();
        specialItems[3] = DropInPrefab("DeriveBox", M_ItemType.DeriveBox, M_ItemColor.Color_DeriveBox);
        specialItems[4] = CookieDogPrefab();
        specialItems[5] = PearlShellPrefab();
        specialItems[7] = CookieClownPrefab();
        specialItems[8] = HenPrefab();
        specialItems[9] = IceCreamPrefab();
        specialItems[10] = BirdEggPrefab();
        specialItems[11] = DropInPrefab("Doughnut", M_ItemType.Doughnut, M_ItemColor.Color_Doughnut);
        specialItems[12] = DropInPrefab("CookieMaker", M_ItemType.CookieMaker, M_ItemColor.Color_CookieMaker);
        specialItems[13] = IceBearPrefab();
        specialItems[14] = GemBoxPrefab();
        for (int i = 0; i < blocks.Length; i++)
        {
            if (blocks[i] == null)
            {
                blocks[i] = BoardItem("Block_" + i, M_ItemType.Stone, M_ItemColor.Color_Null, typeof(StoneManager));
            }
        }
        for (int i = 0; i < specialItems.Length; i++)
        {
            if (specialItems[i] == null)
            {
                specialItems[i] = BoardItem("Special_" + i, M_ItemType.Specail, M_ItemColor.Color_specail_Pos1, typeof(StoneManager));
            }
        }
        // What the plain prefabs at these indexes are (M_GamePlay.TryCreateASquareItem/CreateAnItemInStart, SquareManager.setState_Top):
        // blocks [0] the stones, [1] the rope, [11..16] the coloured stones; special items [0] SpecialItem_P, [6] the macaroon plate.
        blocks[1].AddComponent<LockManager>();
        blocks[1].name = "Lock";   // a square finds its rope as "Lock(Clone)" (MoveEffectManager.tryCleanLock)
        for (int i = 0; i < 6; i++)
        {
            blocks[11 + i].GetComponent<ItemManager>().ItemType = M_ItemType.Stone_G + i;
        }
        Array.Resize(ref blocks, 20);   // [18] a square of a hidden area, [19] the bomb that opens it (M_GamePlay.CreateExtendBlock)
        blocks[18] = ExtendBlockPrefab();
        blocks[19] = ExtendBombPrefab();
        MacaroonManager macaroon = specialItems[6].AddComponent<MacaroonManager>();
        Set(macaroon, "m_MacaroonPlateAnim", specialItems[6].transform.Find("Item").GetComponent<SkeletonAnimation>());
        GameObject cake = Prefab("LevelScene/MacaroonCake", typeof(MeshRenderer), typeof(SkeletonAnimation), typeof(MacaroonCake));
        Set(cake.GetComponent<MacaroonCake>(), "cakeAnim", cake.GetComponent<SkeletonAnimation>());
        KeyEvent(cake.GetComponent<SkeletonAnimation>(), "4_collect", 0.3f, "shouji");   // the cake leaves for the macaroon goal (MacaroonCake.CleanCake)
        Set(macaroon, "macaroonCake", cake);

        // The camera (CameraAdjust fits it to the level's map before the board places itself).
        GameObject cameraGo = new GameObject("Main Camera");
        cameraGo.SetActive(false);
        cameraGo.tag = "MainCamera";
        cameraGo.transform.position = new Vector3(0f, 0f, -1000f);
        Camera camera = cameraGo.AddComponent<Camera>();
        camera.orthographicSize = 960f;
        cameraGo.AddComponent<CameraAdjust>();
        cameraGo.SetActive(true);

        // The HUD at the top (moves, goals, score, stars); it hands itself to LevelManager in its Start,
        // before LevelManager's Start reads the map into it.
        GameObject uiHead = Object("UIHead", null);
        uiHead.SetActive(false);
        UIHeadManager head = uiHead.AddComponent<UIHeadManager>();
        Transform frame = Object("Scaler", uiHead.transform).transform;
        frame = Object("bgFrame", frame, typeof(Image)).transform;
        Transform conditions = Object("ConditionFrame", frame, typeof(HorizontalLayoutGroup)).transform;
        for (int i = 1; i <= 3; i++)
        {
            Transform c = Object("Condition" + i, conditions).transform;
            Object("Full", c, typeof(Image));
            Object("NeedItem", c, typeof(Image), typeof(Animation));
            Object("NeedCount", c, typeof(Text));
            Object("NeedCount2", c, typeof(Text)).SetActive(false);
        }
        Transform bar = Object("ProgressBar", frame).transform;
        Object("Bar_Gray", bar, typeof(Image));
        Object("Bubble", bar, typeof(SkeletonAnimation));
        Object("Text_Score", bar, typeof(Text)).SetActive(false);
        foreach (string part in new[] { "CollegeSkill", "CollegeSkill_N" })
        {
            Transform s = Object(part, frame).transform;
            Object("HeadImg", s, typeof(Image));
            Object("Collections", s, typeof(Text));
            Object("Image_Collection", s, typeof(Image));
            Object("SkillType_Image", Object("SkillType", s).transform, typeof(Image));
        }
        Object("Step_Text", frame, typeof(Text));
        Set(head, "m_ScoreText", Add<Text>("Score_Text", frame));
        Set(head, "m_Stars", BlankSprites(4));
        Set(head, "m_SkillIcons", BlankSprites(16));
        Set(head, "m_StarGos", new[] { Object("Star1", bar, typeof(Image)), Object("Star2", bar, typeof(Image)), Object("Star3", bar, typeof(Image)) });
        Set(head, "m_Hero", Object("Hero", frame));
        Set(head, "_jokerAni", Add<SkeletonAnimation>("Joker", frame));
        Set(head, "m_collectionGroup", conditions.GetComponent<HorizontalLayoutGroup>());
        Set(head, "skillShadowImage", Add<Image>("SkillShadow", frame));
        Set(head, "Text_Rate", Add<Text>("Text_Rate", frame));
        Set(head, "_imagePairs", new UIImg_Spr_Pairs[0]);
        Set(head, "_textPairs", new UIText_Color_Pairs[0]);
        Set(head, "_conditionFrame", conditions.GetComponent<RectTransform>());
        Set(head, "_bgFrame", frame.GetComponent<RectTransform>());
        Set(head, "adsButton", Object("AdsButton", frame, typeof(Image)));
        Set(head, "giftOpenEffect", Object("GiftOpenEffect", frame));
        GameObject addOneMove = Object("AddOneMove", frame);
        addOneMove.SetActive(false);   // shown only for the Santa's extra move (UIHeadManager.Start)
        Set(head, "addOneMove", addOneMove);
        Set(head, "addOneMoveText", Object("AddOneMoveText", frame, typeof(Text)));
        Set(head, "addOneMoveImage", Object("AddOneMoveImage", frame, typeof(Image), typeof(Animation)));
        Set(head, "addOneMoveAniGo", Object("AddOneMoveAni", frame));
        DefaultCurves(head);

        // The level: reads the map file and keeps moves, goals and score.
        GameObject levelGo = Object("LevelManager", null);
        levelGo.SetActive(false);
        LevelManager level = levelGo.AddComponent<LevelManager>();
        level.m_Items = items;
        level.m_Needs = BlankSprites(32);
        level.m_FightMaps = BlankSprites(4);
        level.m_Edges = new GameObject[16];
        for (int i = 0; i < level.m_Edges.Length; i++)
        {
            level.m_Edges[i] = Prefab("LevelScene/Edge_" + i, typeof(SpriteRenderer));
        }
        level.m_ScoreShow = Prefab("LevelScene/ScoreShow", typeof(ScoreShowManager));
        level.m_GoldKey = GoldKeyPrefab();
        level.m_PassDoor = Prefab("LevelScene/PassDoor", typeof(SpriteRenderer), typeof(PassDoor));
        foreach (string part in new[] { "_goIn", "_particalIn", "_particalOut", "_goOut" })
        {
            GameObject g = Object(part, level.m_PassDoor.transform);
            g.SetActive(false);
            Set(level.m_PassDoor.GetComponent<PassDoor>(), part, g);
        }
        level.m_PassLine = Prefab("LevelScene/PassLine", typeof(PassLine));
        foreach (string part in new[] { "_normalGo", "_normal_bgRect", "_normal_dirRect", "_pivotGo", "_pivotRect", "_pivot_dirParRect", "_effectDoor", "_enterParGo" })
        {
            GameObject g = Object(part, level.m_PassLine.transform);
            Set(level.m_PassLine.GetComponent<PassLine>(), part, part.EndsWith("Rect") ? g.GetComponent<RectTransform>() : (object)g);
        }
        Set(level.m_PassLine.GetComponent<PassLine>(), "_noNullDirs", new GameObject[0]);
        level.m_PendingItem_Sun = PendingItemPrefab("PendItem_Sun");
        level.m_PendingItem_Cloud = PendingItemPrefab("PendItem_Cloud");
        level.m_LevelTarget = LevelTargetPrefab();
        level.m_GuideCanvas = GuideCanvasPrefab();
        Set(level, "m_SkillBallFollower", Object("SkillBallFollower", levelGo.transform).transform);

        // The board.
        GameObject boardGo = Object("GamePlay", null);
        boardGo.SetActive(false);
        M_GamePlay board = boardGo.AddComponent<M_GamePlay>();
        board.m_Floors = floors;
        board.m_MultyItems = multyItems;
        board.m_SpecialItems = specialItems;
        board.m_Blocks = blocks;
        board.m_lightning = Prefab("LevelScene/Lighting", typeof(SkeletonAnimation));   // an item carries it as "Lighting(Clone)" (ItemManager.StopFiveMarchDance)
        board.m_LightningHarvest = Prefab("LevelScene/LightningHarvest", typeof(MeshRenderer), typeof(SkeletonAnimation), typeof(MultyExPlosionEffect));
        GameObject harvestFx = Prefab("LevelScene/HarvestFx", typeof(MeshRenderer), typeof(SkeletonAnimation), typeof(MultyExPlosionEffect));
        Set(board, "m_harvestFx", harvestFx);
        // the five-match lightning hands each struck item on at "launch" (MultyExPlosionEffect)
        KeyEvent(board.m_LightningHarvest.GetComponent<SkeletonAnimation>(), M_Functions.AniamtionAction.lighting_5, 0.4f, "launch");
        KeyEvent(harvestFx.GetComponent<SkeletonAnimation>(), M_Functions.AniamtionAction.lighting_5, 0.4f, "launch");
        board.m_Tool = Prefab("LevelScene/Tool", typeof(ToolAnimation), typeof(SkeletonAnimation), typeof(MeshRenderer));
        LevelEndArt(board.m_Tool.GetComponent<SkeletonAnimation>());
        board.m_PopupCanvas_Victory = VictoryPopupPrefab();
        board.m_PopupCanvas_Fail = FailPopup();
        board.m_PopupCanvas_Start = LevelStartPopup();
        board.LoadingCanvas = LoadingCanvasPrefab();
        board.BuyMoves = BuyMovesPopup();
        board.m_Flag = Prefab("LevelScene/Flag", typeof(SpriteRenderer));
        Set(board, "background", Object("Background", boardGo.transform, typeof(SpriteRenderer)).transform);
        Set(board, "Prefab_ItemMachine", ItemMachinePrefab());
        Set(board, "Prefab_StoneMaker", StoneMakerPrefab());
        DefaultCurves(board);
        boardGo.AddComponent<MarchManager>();
        MoveEffectManager effects = boardGo.AddComponent<MoveEffectManager>();
        effects.m_ItemDeadEffect = Prefab("LevelScene/ItemDeadEffect", typeof(SkeletonAnimation));
        effects.m_CookieBreak = Prefab("LevelScene/CookieBreak", typeof(SkeletonAnimation));
        effects.m_flyCookie = Prefab("LevelScene/FlyCookie", typeof(SpriteRenderer));
        effects.m_flyDonut = Prefab("LevelScene/FlyDonut", typeof(SpriteRenderer));
        // the count on a blessed item, under its "Item" as "Corner(Clone)": CornerManager writes it on its "CornerText"
        effects.m_Corner = Prefab("LevelScene/Corner", typeof(SpriteRenderer), typeof(CornerManager));
        Object("CornerText", effects.m_Corner.transform, typeof(MeshRenderer), typeof(TextMesh));
        DefaultCurves(effects);
        boardGo.AddComponent<MapManager>();
        // The combo words and the stars lit in the HUD and the victory (ScoreManager: [3] and [4]).
        GameObject[] evaluates = new GameObject[5];
        for (int i = 0; i < evaluates.Length; i++)
        {
            evaluates[i] = Prefab("LevelScene/Evaluate_" + i, typeof(MeshRenderer), typeof(SkeletonAnimation), typeof(EvaluateAnim));
        }
        boardGo.AddComponent<ScoreManager>().m_evaluates = evaluates;

        // The menu (sound buttons, quit, tools) and the hero at the bottom.
        GameObject menuGo = Object("MeunCanvas", null);
        menuGo.SetActive(false);
        MeunManager menu = Menu(menuGo.transform);
        Transform tools = Object("Tools", menu.transform).transform;
        GameObject getMoreTool = GetMoreToolPopup();
        for (int i = 1; i <= 5; i++)
        {
            ToolButton("Tool" + i, tools, getMoreTool);
        }
        Set(menu, "_btnAdMore", Object("BtnAdMore", menuGo.transform, typeof(Button)));
        Set(menu, "_btnTestWin", Object("BtnTestWin", menuGo.transform, typeof(Button)));
        menu.ExitLevelCanvas = ExitLevelPopup();
        Set(menu, "_activeGifts", ActiveGiftsBoard(menu.transform));
        SkillManManager hero = Add<SkillManManager>("SkillMan", menuGo.transform);
        SkeletonAnimation heroAnim = Add<SkeletonAnimation>("Anim_SkillMan", hero.transform);
        Set(heroAnim, "_animationName", "XH");   // the hero idles from the start (SkillManManager reads its loop as it collects)
        heroAnim.loop = true;
        Set(hero, "m_Anim_SkillMan", heroAnim);
        Set(hero, "m_scaler", Object("Scaler", hero.transform).transform);
        Set(hero, "Text_CollectCount", Add<Text>("Text_CollectCount", hero.transform));
        foreach (string image in new[] { "Image_CollectBar", "Image_CollectOrig", "Image_CollectFinal", "Image_CollectFill" })
        {
            Set(hero, image, Add<Image>(image, hero.transform));
        }
        Set(head, "m_skillManager", hero);
        // The level's canvas moves the HUD in and out and plays the victory (PopupManager_Victory finds it by name).
        UIHandler_Level ui = Add<UIHandler_Level>("GamePlayCanvas", null);
        Set(ui, "_ui_Bottoms", new[] { tools });
        Set(ui, "_ui_Tops", new[] { uiHead.transform });
        Set(ui, "_ui_Hero", hero);
        Set(ui, "_anim_Victory", AnimVictoryPrefab());
        Set(ui, "_Buttons", new GameObject[0]);
        Set(board, "SkillManege", hero);
        Set(board, "_uiHandler", ui);
        Set(board, "_meunManager", menu);

        cameraGo.SetActive(true);
        uiHead.SetActive(true);
        levelGo.SetActive(true);
        boardGo.SetActive(true);
        menuGo.SetActive(true);
    }

    static partial void LevelPrefabs()
    {
        // The pooled effects (PoolMaster: "LevelRes/Effects/" + PoolType).
        FlyDonutPrefab();   // built with its parts (the loop leaves a registered one as it is)
        foreach (PoolType type in Enum.GetValues(typeof(PoolType)))
        {
            string path = "LevelRes/Effects/" + type;
            if (type == PoolType.Null || Resources.Load<GameObject>(path) != null)
            {
                continue;
            }
            GameObject go = Prefab(path, typeof(MeshRenderer), typeof(SkeletonAnimation));
            switch (type)
            {
                case PoolType.MultyExplosionEffect:
                    go.AddComponent<MultyExPlosionEffect>();
                    // the hero's shot replaces its target at "tihuan" (college skills); a cross blast shakes at "zhen"
                    KeyEvent(go.GetComponent<SkeletonAnimation>(), M_Functions.AniamtionAction.CollegeSkill_ShootItem, 0.5f, "tihuan");
                    foreach (string colour in SpineColours)
                    {
                        KeyEvent(go.GetComponent<SkeletonAnimation>(), "L_baozha" + colour, 0.2f, "zhen");
                    }
                    break;
                case PoolType.FlyBottleItem:   // the Santa gift's bottle, the gem box's gem and a cookie fly as pictures (MoveEffectManager.BottleItemCollect, PearlCollect, CookieCollect)
                case PoolType.FlyGem:
                case PoolType.FlyCookie:
                    go.AddComponent<SpriteRenderer>();
                    break;
                case PoolType.FlyMacaroon:     // a cake flies as a picture of its colour (MoveEffectManager.MacaroonCollect: 0 "qian", 1 "sheng")
                    FlyMacaroonEffect macaroon = go.AddComponent<FlyMacaroonEffect>();
                    Set(macaroon, "m_macaroonSprite", go.AddComponent<SpriteRenderer>());
                    Set(macaroon, "_sprites", BlankSprites(2));
                    break;
                case PoolType.Score_Show:
                    ScoreShowManager score = go.AddComponent<ScoreShowManager>();
                    Set(score, "Text_Score", Add<Text>("Text_Score", go.transform));
                    Set(score, "m_animation", go.AddComponent<Animation>());
                    break;
            }
        }
    }

    // A square of the board: the floor and its lower layers (ice, cookie...).
    static GameObject BoardFloor(string name)
    {
        GameObject go = Prefab(name, typeof(SquareManager), typeof(SpriteRenderer));
        SquareManager square = go.GetComponent<SquareManager>();
        square.m_lowerSpriteRender = Add<SpriteRenderer>("Lower", go.transform);
        square.m_lowerSpriteRender2 = Add<SpriteRenderer>("Lower2", go.transform);
        square.m_lowerSprites = BlankSprites(8);
        square.m_Blocks = new[] { Prefab("LevelScene/Lock", typeof(LockManager)) };
        Color[] colours = new Color[9];   // the floor flashes in the colour of what it clears (FloorShine: 0..8)
        for (int i = 0; i < colours.Length; i++)
        {
            colours[i] = Color.white;
        }
        Set(square, "FloorColors", colours);
        Set(square, "m_floorSprite", go.GetComponent<SpriteRenderer>());
        return go;
    }

    // An item of the board: the root carries ItemManager, the "Item" child its picture and the touch (AnimationPlay).
    static GameObject BoardItem(string name, M_ItemType type, M_ItemColor color, params Type[] itemComponents)
    {
        GameObject go = Prefab(name, typeof(ItemManager));
        GameObject picture = Object("Item", go.transform, typeof(SpriteRenderer), typeof(MeshRenderer), typeof(Animation), typeof(SkeletonAnimation), typeof(AnimationPlay));
        foreach (Type t in itemComponents)
        {
            (t == typeof(StoneManager) ? go : picture).AddComponent(t);
        }
        StoneManager stone = go.GetComponent<StoneManager>();
        if (stone != null)
        {
            stone.m_itemManager = go.GetComponent<ItemManager>();
            stone.m_sprites = BlankSprites(8);   // one per strength of the block
        }
        Object("Image", go.transform, typeof(SpriteRenderer));
        ItemManager item = go.GetComponent<ItemManager>();
        item.ItemType = type;
        item.m_Color = color;
        item.m_spriteRenderer = picture.GetComponent<SpriteRenderer>();
        item.m_sprites = BlankSprites(8);   // one per colour (setSprite: 0..6)
        item.m_newSprChange = BlankSprites(2);
        item.m_ScorechedSprite = new Sprite();
        return go;
    }

    // The goals shown as the level starts (LevelTargetManager: title, goals text, the goal pictures with
    // their counts, the hero).
    static GameObject LevelTargetPrefab()
    {
        GameObject go = Prefab("LevelScene/LevelTarget", typeof(CanvasGroup));
        Transform scaler = Object("Scaler", go.transform).transform;
        Image[] targets = new Image[3];
        for (int i = 0; i < targets.Length; i++)
        {
            targets[i] = Object("Target" + (i + 1), scaler, typeof(Image)).GetComponent<Image>();
            Object("Text", targets[i].transform, typeof(Text));
            targets[i].gameObject.SetActive(false);
        }
        GameObject heroGo = Object("Hero", scaler, typeof(MeshRenderer), typeof(SkeletonAnimation));
        LevelTargetManager target = go.AddComponent<LevelTargetManager>();
        Set(target, "Title", Add<Text>("Title", scaler));
        Set(target, "m_TextGoals", Add<Text>("Text_Goals", scaler));
        Set(target, "_chaseAlpha", go.GetComponent<CanvasGroup>());
        Set(target, "_collectTarget", targets);
        Set(target, "_heroRender", heroGo.GetComponent<MeshRenderer>());
        Set(target, "_HeroAnim", heroGo.GetComponent<SkeletonAnimation>());
        return go;
    }

    // The hero's victory dance over the board (Anim_Victory: the hero and the item pool animations, the
    // falling sweets and the burst at "fang").
    static GameObject AnimVictoryPrefab()
    {
        GameObject go = Prefab("LevelScene/Anim_Victory");
        Transform scaler = Object("Scaler", go.transform).transform;
        Anim_Victory victory = go.AddComponent<Anim_Victory>();
        Set(victory, "m_scaler", scaler);
        SkeletonAnimation hero = Object("Hero", scaler, typeof(MeshRenderer), typeof(SkeletonAnimation)).GetComponent<SkeletonAnimation>();
        Set(hero, "_animationName", "win_RC2");   // both come in with their "RC" as they are made
        SkeletonAnimation pool = Object("ItemPool", scaler, typeof(MeshRenderer), typeof(SkeletonAnimation)).GetComponent<SkeletonAnimation>();
        Set(pool, "_animationName", "RC");
        Set(victory, "_anim_hero", hero);
        Set(victory, "_anim_itemPool", pool);
        Set(victory, "partical_dropItems", Prefab("LevelScene/DropItems", typeof(ParticleSystem)));
        GameObject burst = Object("Partical", scaler, typeof(ParticleSystem));
        burst.SetActive(false);
        Set(victory, "_partical", burst);
        return go;
    }

    // The victory popup (PopupManager_Victory: keeps the stars, raises the last level, lights the stars,
    // then the golden pig and Next).
    static GameObject VictoryPopupPrefab()
    {
        GameObject go = Prefab("LevelScene/PopupCanvas_Victory", typeof(Canvas));
        Transform scaler = Object("Scaler", Object("Scaler", go.transform).transform).transform;
        Transform part = Object("Background_Level", scaler, typeof(Image)).transform;
        Transform stars = Object("Stars_lighting", part).transform;
        for (int i = 1; i <= 3; i++)
        {
            Object("Star" + i, stars, typeof(Image));
        }
        GameObject next = Object("Button_Next", scaler, typeof(Image), typeof(Button));
        GameObject pig = Object("GoldenPig", scaler, typeof(MeshRenderer), typeof(SkeletonAnimation));
        pig.SetActive(false);
        GameObject progress = Object("Progress", pig.transform, typeof(Image));   // the pig's coin count, shown with the pig
        Object("Text", progress.transform, typeof(Text));
        PopupManager_Victory popup = go.AddComponent<PopupManager_Victory>();
        Set(popup, "_starScale", Vector3.one);
        Set(popup, "_sndVictory", new AudioClip());
        Set(popup, "_btnNext", next);
        Set(popup, "Text_Level", Add<Text>("Text_Level", part));
        Set(popup, "Text_Next", Add<Text>("Text", next.transform));
        Set(popup, "_curtain", Add<Image>("Curtain", go.transform));
        Set(popup, "goldenPig", pig);
        Set(popup, "progress", progress);
        Set(popup, "fallPoints", Object("FallPoints", scaler));
        Set(popup, "flyPoint", Object("FlyPoint", scaler));
        Set(popup, "goldenPigAnimation", pig.GetComponent<SkeletonAnimation>());
        Set(popup, "starPrefab", Prefab("LevelScene/VictoryStar", typeof(Canvas), typeof(Image)));
        DefaultCurves(popup);
        VictoryPigAndButtons(go);
        return go;
    }

    // Unity's loader gives every serialized AnimationCurve a curve; the scene's are plain 0..1 ramps.
    static void DefaultCurves(Component c)
    {
        for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            {
                if (f.FieldType == typeof(AnimationCurve) && f.GetValue(c) == null)
                {
                    f.SetValue(c, AnimationCurve.Linear(0f, 0f, 1f, 1f));
                }
                else if (f.FieldType == typeof(AnimationCurve[]) && f.GetValue(c) == null)
                {
                    AnimationCurve[] curves = new AnimationCurve[9];   // one per row of the board (MoveEffectManager.CollectItem)
                    for (int i = 0; i < curves.Length; i++)
                    {
                        curves[i] = AnimationCurve.Linear(0f, 0f, 1f, 1f);
                    }
                    f.SetValue(c, curves);
                }
            }
        }
    }
}
