// The timed activities, blank (no art), as their prefabs hold them: Activity_Configuration's settings
// (read from src/Assets/Resources/LevelRes/Activity_Configuration.json, the component's serialized
// fields), ActivityManage with its two entry buttons (the map scene carries it: Scenes.ActivityManager),
// the activity popups it instantiates (ice, pearl, rich man, challenge and its rank, the two energy
// activities), and the level scene's pieces (the energy gifts board, the energy tips popup). Each
// carries its script, the objects its serialized fields and Finds name, and the buttons' persistent calls.
using System;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using CommonCode;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void ActivityPrefabs()
    {
        ActivityConfiguration();
    }

    // The component's serialized fields, as the prefab keeps them.
    class ActivityConfigurationData
    {
        public Activity[] activity;
        public ActivityEnergy[] _activityEnergy;
    }

    // Resources "LevelRes/Activity_Configuration": the settings prefab that Activity_Configuration.Inst loads.
    static void ActivityConfiguration()
    {
        TextAsset text = Resources.Load<TextAsset>("LevelRes/Activity_Configuration");
        // If the asset is missing, nothing is built or registered, and Activity_Configuration gets
        // no object from this step.
        if (text == null)
        {
            return;
        }
        // IncludeFields is required because ActivityConfigurationData exposes public fields rather
        // than properties, and System.Text.Json skips fields unless this option is set.
        JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        // With JsonStringEnumConverter, enum values written as names in the JSON map onto the enum
        // members; numeric enum values are still accepted.
        options.Converters.Add(new JsonStringEnumConverter());
        ActivityConfigurationData data = JsonSerializer.Deserialize<ActivityConfigurationData>(text.text, options);
        // The settings live on a plain new GameObject rather than a loaded prefab, so the arrays
        // below are its only contents.
        GameObject go = new GameObject("Activity_Configuration");
        // The object is registered before the component is added and filled, under the same path
        // string the text was loaded from.
        Engine.RegisterResource("LevelRes/Activity_Configuration", go);
        Activity_Configuration cfg = go.AddComponent<Activity_Configuration>();
        // Both arrays are assigned as deserialized, without copying or validation, so a field
        // missing from the JSON stays null here.
        cfg.activity = data.activity;
        cfg._activityEnergy = data._activityEnergy;
    }

    static GameObject ActPrefab(string name)
    {
        // Every activity popup and the challenge rank are built under "Prefabs/" with a Canvas, so
        // each is a separate canvas root.
        return Prefab("Prefabs/" + name, typeof(Canvas));
    }

    // An effect as the energy popups hold it: child 0 / child 0 carries the ParticleSystem.
    static GameObject ActEffect(string name, Transform parent)
    {
        GameObject go = Object(name, parent);
        // The effect is built three levels deep as name / Root / Particle, so the ParticleSystem
        // sits at child 0 of child 0.
        Object("Particle", Object("Root", go.transform).transform, typeof(ParticleSystem));
        // The effect is returned inactive, so its particles stay off until the popup script turns
        // the object on.
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// This builds n empty children named name0..name(n-1) and lays them out in a row along x, each
    /// step apart.
    /// </summary>
    static GameObject[] ActObjects(string name, Transform parent, int n, float step = 100f)
    {
        GameObject[] a = new GameObject[n];
        for (int i = 0; i < n; i++)
        {
            a[i] = Object(name + i, parent);
            // The x position is i * step; with n = 4 and step = 100, the children sit at x = 0,
            // 100, 200 and 300.
            a[i].transform.localPosition = new Vector3(i * step, 0f, 0f);
        }
        return a;
    }

    // Sets the head frame fields that the activity popups share (the player's picture and its VIP frame).
    static void ActHead(MonoBehaviour popup, Transform scaler, string img, string big, string small, string sprites)
    {
        // The four head-frame pieces are set on the popup by field name, so each caller passes
        // that popup's own names, which differ between the scripts.
        Set(popup, img, Add<Image>("Head", scaler));
        Set(popup, big, Add<Image>("HeadFrameBig", scaler));
        Set(popup, small, Add<Image>("HeadFrameSmall", scaler));
        // The frame sprite list always gets four blank sprites, whichever popup calls this.
        Set(popup, sprites, BlankSprites(4));
    }

    // The map scene's activity manager: the activity and energy entry buttons (ActivityButton), the
    // popups it opens by activity index and the challenge rank's place on the map.
    public static ActivityManage ActivityManager(Transform parent)
    {
        GameObject go = Object("ActivityManage", parent);
        go.SetActive(false);
        ActivityManage manage = go.AddComponent<ActivityManage>();
        // Both entry buttons are built by ActivityEntry, which wires their clicks to the named
        // methods on this manager.
        GameObject button = ActivityEntry("ActivityButton", go.transform, manage, "ActivityButtonClick");
        GameObject energyButton = ActivityEntry("ActivityEnergyButton", go.transform, manage, "ActivityEnergyButtonClick");
        Set(manage, "activityButton", button);
        Set(manage, "_activityEnergyButton", energyButton);
        // The array order is the activity index: 0 ice, 1 pearl, 2 rich man, 3 challenge, matching
        // each builder's comment.
        Set(manage, "activityPopups", new[] { IcePopup(), PearlPopup(), RichManPopup(), ChallengePopup() });
        // Index 0 of the energy popups is null, so only energy activities 1 (one win) and 2 (total
        // win) have a popup.
        Set(manage, "activityEnergyPopups", new[] { null, OneWinPopup(), TotalWinPopup() });
        // The sprite list lengths follow the popup arrays: four for the activities and three for
        // the energy activities, including the empty index 0.
        Set(manage, "activitySprite", BlankSprites(4));
        Set(manage, "activityEnergySprite", BlankSprites(3));
        Set(manage, "activityEnergySpriteBg", BlankSprites(3));
        Set(manage, "activityBtnBgSprites", BlankSprites(2));
        Set(manage, "activityTimeBgSprites", BlankSprites(2));
        // The curve runs 1 → 1.03 → 1 over 0..1, a 3% swell at the midpoint.
        manage.activityIconCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.5f, 1.03f), new Keyframe(1f, 1f));
        // ActivityRankRoot is the parent object on the map that is handed to the manager alongside
        // the rank prefab.
        Set(manage, "activityRankRoot", Object("ActivityRankRoot", go.transform));
        Set(manage, "activityRankPrefab", ChallengeRankPrefab());
        button.SetActive(false);
        energyButton.SetActive(false);
        // Activating the object now triggers ActivityManage's Awake and OnEnable with every
        // serialized field filled.
        go.SetActive(true);
        return manage;
    }

    static GameObject ActivityEntry(string name, Transform parent, ActivityManage manage, string method)
    {
        // The click is bound to the manager's method by name, so the entry button itself carries
        // no logic of its own.
        GameObject go = OnClick(Object(name, parent, typeof(Image)), manage, method);
        ActivityButton entry = go.AddComponent<ActivityButton>();
        Set(entry, "_activityBtn", go.GetComponent<Button>());
        Set(entry, "_bgImg", Add<Image>("Bg", go.transform));
        Set(entry, "_activityImg", Add<Image>("Icon", go.transform));
        Set(entry, "_timeBgImg", Add<Image>("TimeBg", go.transform));
        Set(entry, "_timeText", Add<Text>("Text_Time", go.transform));
        // the energy progress: [0] four win marks under child 1, [1] a bar under child 1
        GameObject marks = Object("OneWinValue", go.transform);
        Object("Bg", marks.transform);
        // The four win marks are laid out by ActObjects at x = 0, 100, 200 and 300 under Marks.
        ActObjects("Mark", Object("Marks", marks.transform).transform, 4);
        GameObject bar = Object("TotalWinValue", go.transform);
        Object("Bg", bar.transform);
        // Only Fill carries an Image, nested as TotalWinValue / Bar / Fill.
        Object("Fill", Object("Bar", bar.transform).transform, typeof(Image));
        Set(entry, "_valueGos", new[] { marks, bar });
        return go;
    }

    // activityPopups[0]: the ice activity, its levels in a row with the gift pack on the last one.
    static GameObject IcePopup()
    {
        // The level count drives the row's length and also picks the last level, which holds the
        // gift pack.
        int levels = 5;
        GameObject go = ActPrefab("ActivityIce");
        ActivityIce ice = go.AddComponent<ActivityIce>();
        Transform scaler = Object("Scaler", go.transform, typeof(CanvasGroup)).transform;
        Transform row = Object("Levels", scaler).transform;
        Image[] level = Many<Image>("Level", row, levels);
        for (int i = 0; i < levels; i++)
        {
            // The levels sit 150 apart, so with 5 levels x = 0, 150, 300, 450 and 600.
            level[i].transform.localPosition = new Vector3(i * 150f, 0f, 0f);
            Object("Snow", level[i].transform, typeof(Image));
        }
        // The gift pack is parented to level[levels - 1]; with 5 levels that is level[4] at x =
        // 600, and it starts hidden.
        GameObject gift = Object("GiftPack", level[levels - 1].transform, typeof(SkeletonAnimation));
        gift.SetActive(false);
        // The snow animation is its own canvas prefab rather than a child of the popup, and it is
        // handed to the ice script as a separate object.
        GameObject snow = ActPrefab("SnowSugar");
        snow.AddComponent<SkeletonAnimation>();
        Set(ice, "m_Scaler", scaler.gameObject);
        Set(ice, "levelSprite", BlankSprites(3));
        Set(ice, "level", level);
        Set(ice, "snowAnimGo", snow);
        Set(ice, "giftPackAnim", gift.GetComponent<SkeletonAnimation>());
        Set(ice, "countDown", Add<Text>("Text_CountDown", scaler));
        // A flat curve holding 1 from 0 to 1 leaves the snow animation's scale unchanged.
        Set(ice, "snowAnimCurve", new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 1f)));
        ActHead(ice, scaler, "m_HeadImg", "headFrameBig", "headFrameSmall", "headFrameSprite");
        Set(ice, "step", Object("Step", scaler, typeof(Image)));
        // The curtain is a child of the popup root, not of the Scaler, so it sits outside the
        // Scaler's CanvasGroup.
        Set(ice, "curtain1", Object("Curtain", go.transform, typeof(Image)));
        Set(ice, "playButton", OnClick(Object("Button_Play", scaler, typeof(Image)), ice, "playButtonClick"));
        // The close button is not kept in a field; it is only wired to CloseButtonClick.
        OnClick(Object("Button_Close", scaler, typeof(Image)), ice, "CloseButtonClick");
        return go;
    }

    // activityPopups[1]: the pearl activity.
    static GameObject PearlPopup()
    {
        // The pearl popup carries only the Scaler, the play and close buttons and the level text.
        GameObject go = ActPrefab("ActivityPearl");
        ActivityPearl pearl = go.AddComponent<ActivityPearl>();
        Transform scaler = Object("Scaler", go.transform, typeof(CanvasGroup)).transform;
        Set(pearl, "m_Scaler", scaler.gameObject);
        Set(pearl, "playButton", OnClick(Object("Button_Play", scaler, typeof(Image)), pearl, "playButtonClick"));
        Set(pearl, "levelText", Add<Text>("Text_Level", scaler));
        OnClick(Object("Button_Close", scaler, typeof(Image)), pearl, "CloseButtonClick");
        return go;
    }

    // activityPopups[2]: the rich man board, 27 level points (prize boxes at 7, 15, 22, 26: child 0 shut, child 1 open).
    static GameObject RichManPopup()
    {
        GameObject go = ActPrefab("ActivityRichMan");
        ActivityRichMan rich = go.AddComponent<ActivityRichMan>();
        Transform scaler = Object("Scaler", go.transform, typeof(CanvasGroup)).transform;
        GameObject points = Object("LevelPoints", scaler);
        // 27 points at a step of 100 put the board on x = 0..2600; each point gets a Shut image
        // shown and an Open image hidden.
        foreach (GameObject p in ActObjects("Point", points.transform, 27))
        {
            Object("Shut", p.transform, typeof(Image));
            Object("Open", p.transform, typeof(Image)).SetActive(false);
        }
        GameObject dice = OnClick(Object("Button_Dice", scaler, typeof(Image)), rich, "ClickDice");
        GameObject play = OnClick(Object("Button_Play", scaler, typeof(Image)), rich, "PlayStart");
        // The play button starts hidden while the dice button is visible.
        play.SetActive(false);
        Set(rich, "m_Scaler", scaler.gameObject);
        Set(rich, "levelPoints", points);
        Set(rich, "smallPerson", Object("SmallPerson", scaler, typeof(Image)));
        Set(rich, "countDown", Add<Text>("Text_CountDown", scaler));
        Set(rich, "diceButton", dice.GetComponent<Button>());
        Set(rich, "PlayButton", play);
        Set(rich, "diceAnimationFrame", BlankSprites(3));
        // Each of the six dice faces gets its own two-sprite list, set by field name.
        foreach (string f in new[] { "diceResult1Frame", "diceResult2Frame", "diceResult3Frame", "diceResult4Frame", "diceResult5Frame", "diceResult6Frame" })
        {
            Set(rich, f, BlankSprites(2));
        }
        ActHead(rich, scaler, "profileImage", "profileOutsideImage", "profileInsideImage", "profileFrameSprite");
        OnClick(Object("Button_Close", scaler, typeof(Image)), rich, "CloseButtonClick");
        return go;
    }

    // activityPopups[3]: the challenge's start, win and fail panels.
    static GameObject ChallengePopup()
    {
        GameObject go = ActPrefab("ActivityChallenge");
        ActivityChallenge ch = go.AddComponent<ActivityChallenge>();
        Transform scaler = Object("Scaler", go.transform, typeof(CanvasGroup)).transform;
        // The three panels share the Scaler, and each holds its own copies of the gift and rank
        // rows.
        GameObject start = Object("Start", scaler);
        GameObject win = Object("Win", scaler);
        GameObject fail = Object("Fail", scaler);
        Set(ch, "m_Scaler", scaler.gameObject);
        Set(ch, "m_Shade", Object("Shade", go.transform, typeof(Image)));
        Set(ch, "_giftSprite", BlankSprites(5));
        Set(ch, "_startObj", start);
        Set(ch, "_startLight", Object("Light", start.transform));
        // Many builds three children with the given name and component, so each panel's gift,
        // count, head and level rows have three entries.
        Set(ch, "_giftImg", Many<Image>("Gift", start.transform, 3));
        Set(ch, "_giftNumText", Many<Text>("GiftNum", start.transform, 3));
        Set(ch, "_countDownText", Add<Text>("Text_CountDown", start.transform));
        OnClick(Object("Button_Ok", start.transform, typeof(Image)), ch, "startOkButtonClick");
        Set(ch, "_winObj", win);
        Set(ch, "_winLight", Object("Light", win.transform));
        Set(ch, "_giftWinImg", Many<Image>("Gift", win.transform, 3));
        Set(ch, "_giftWinNumText", Many<Text>("GiftNum", win.transform, 3));
        Set(ch, "_rankWinHeadImg", Many<Image>("Head", win.transform, 3));
        Set(ch, "_rankWinHeadBgImg", Many<Image>("HeadBg", win.transform, 3));
        Set(ch, "_rankWinLevelText", Many<Text>("Level", win.transform, 3));
        Set(ch, "_rankWinVipImg", Many<Image>("Vip", win.transform, 3));
        OnClick(Object("Button_Claim", win.transform, typeof(Image)), ch, "claimButtonClick");
        Set(ch, "_failObj", fail);
        Set(ch, "_giftFailImg", Many<Image>("Gift", fail.transform, 3));
        Set(ch, "_giftFailNumText", Many<Text>("GiftNum", fail.transform, 3));
        Set(ch, "_rankFailHeadImg", Many<Image>("Head", fail.transform, 3));
        Set(ch, "_rankFailHeadBgImg", Many<Image>("HeadBg", fail.transform, 3));
        Set(ch, "_rankFailLevelText", Many<Text>("Level", fail.transform, 3));
        Set(ch, "_rankFailVipImg", Many<Image>("Vip", fail.transform, 3));
        // _failFlagRect is the RectTransform of the Flag object under the fail panel.
        Set(ch, "_failFlagRect", Object("Flag", fail.transform).GetComponent<RectTransform>());
        OnClick(Object("Button_Ok", fail.transform, typeof(Image)), ch, "failOkButtonClick");
        Set(ch, "_headSprite", BlankSprites(2));
        Set(ch, "_headBgSprite", BlankSprites(2));
        Set(ch, "m_HeadSpr", new Sprite());
        return go;
    }

    // activityRankPrefab: the challenge's race on the map, the player and two simulated players.
    static GameObject ChallengeRankPrefab()
    {
        GameObject go = ActPrefab("ActivityChallengeRank");
        ActivityChallengeRank rank = go.AddComponent<ActivityChallengeRank>();
        Transform par = Object("Rank", go.transform).transform;
        // There are three race slots: index 0 is the topmost slot, then two more below it.
        RectTransform[] pos = new RectTransform[3];
        GameObject[] words = new GameObject[3];
        Text[] wordTexts = new Text[3];
        for (int i = 0; i < 3; i++)
        {
            pos[i] = Object("Pos" + i, par).GetComponent<RectTransform>();
            // Each slot sits at y = 200 - 100 * i: 200, 100 and 0.
            pos[i].localPosition = new Vector3(0f, 200f - 100f * i, 0f);
            words[i] = Object("Word", pos[i]);
            wordTexts[i] = Add<Text>("Text", words[i].transform);
        }
        Set(rank, "_rankParRect", par.GetComponent<RectTransform>());
        Set(rank, "_rankFlagFillImg", Add<Image>("Flag", go.transform));
        // Each per-slot array is built in slot order, so index i of the head, level, background
        // and VIP arrays all refer to pos[i].
        Set(rank, "_rankHeadImg", new[] { Add<Image>("Head", pos[0]), Add<Image>("Head", pos[1]), Add<Image>("Head", pos[2]) });
        Set(rank, "_rankLevelText", new[] { Add<Text>("Level", pos[0]), Add<Text>("Level", pos[1]), Add<Text>("Level", pos[2]) });
        Set(rank, "_headSprite", BlankSprites(2));
        Set(rank, "_rankWordObj", words);
        Set(rank, "_rankWordText", wordTexts);
        Set(rank, "_rankHeadBgImg", new[] { Add<Image>("HeadBg", pos[0]), Add<Image>("HeadBg", pos[1]), Add<Image>("HeadBg", pos[2]) });
        Set(rank, "_rankVipImg", new[] { Add<Image>("Vip", pos[0]), Add<Image>("Vip", pos[1]), Add<Image>("Vip", pos[2]) });
        Set(rank, "_headBgSpr", BlankSprites(2));
        Set(rank, "_rankPos", pos);
        Set(rank, "m_HeadSpr", new Sprite());
        // The curve rises from 0 to 1 at the midpoint and falls back to 0.
        Set(rank, "_leftUpCur", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f)));
        OnClick(Object("Button_Head", go.transform, typeof(Image)), rank, "HeadClick");
        return go;
    }

    // activityEnergyPopups[1]: wins in a row, a path of four stops with their gifts.
    static GameObject OneWinPopup()
    {
        GameObject go = ActPrefab("ActivityEnergyOneWin");
        ActivityEnergyOneWin win = go.AddComponent<ActivityEnergyOneWin>();
        Transform scaler = Object("Scaler", go.transform, typeof(CanvasGroup)).transform;
        GameObject[] lines = ActObjects("Line", Object("Lines", scaler).transform, 18, 20f);
        foreach (GameObject l in lines)
        {
            Object("Blue", l.transform, typeof(Image));
            Object("White", l.transform, typeof(Image));
        }
        // Five stops for four paths: path i runs from stop i to stop i + 1.
        GameObject[] moves = ActObjects("Stop", Object("Stops", scaler).transform, 5, 100f);
        GameObject[] gifts = ActObjects("Gifts", Object("GiftGroups", scaler).transform, 4, 100f);
        // Group i gets i + 1 gifts, so the four groups hold 1, 2, 3 and 4 gifts, ten in all.
        for (int i = 0; i < gifts.Length; i++)
        {
            for (int j = 0; j <= i; j++)
            {
                ActivityEnergyOneWinGiftPos pos = Object("Gift" + j, gifts[i].transform, typeof(Image), typeof(ActivityEnergyOneWinGiftPos)).GetComponent<ActivityEnergyOneWinGiftPos>();
                Set(pos, "startVc3", Vector3.zero);
                // Each gift's fly point sits 30 * j along x and 60 up, so within a group the fly
                // points are spaced 30 apart.
                Set(pos, "FlyVc3", new Vector3(30f * j, 60f, 0f));
            }
        }
        // the head's path to each stop: a point between two stops, then the stop
        Type pathType = typeof(ActivityEnergyOneWin).Assembly.GetType("PathTran");
        Array paths = Array.CreateInstance(pathType, 4);
        for (int i = 0; i < 4; i++)
        {
            // Passing true lets Activator use a non-public parameterless constructor.
            object p = Activator.CreateInstance(pathType, true);
            Transform mid = Object("Path" + i, scaler).transform;
            // The midpoint for path i is at x = 100 * i + 50, y = 40; for i = 0 that is (50, 40),
            // halfway between stops at x = 0 and x = 100.
            mid.localPosition = new Vector3(100f * i + 50f, 40f, 0f);
            // Each path holds three transforms in order: start stop, midpoint, end stop.
            pathType.GetField("pathTrans").SetValue(p, new[] { moves[i].transform, mid, moves[i + 1].transform });
            paths.SetValue(p, i);
        }
        GameObject[] effects = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            effects[i] = ActEffect("Effect" + i, scaler);
        }
        Set(win, "m_Scaler", scaler.gameObject);
        Set(win, "_lineGos", lines);
        // _stepGos is set to an empty array.
        Set(win, "_stepGos", new GameObject[0]);
        Set(win, "_moveGos", moves);
        Set(win, "_headGos", Object("HeadGo", scaler));
        Set(win, "effectGos", effects);
        Set(win, "Curve_MultyItemLoop_Rotation", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 0f)));
        Set(win, "Curve_MultyItemLoop_Scale", new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 1f)));
        Set(win, "Curve_Shine_MultyItemLoop", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 0f)));
        Set(win, "showMaterial", new Material((Shader)null));
        Set(win, "giftPackAnim", Add<SkeletonAnimation>("GiftPack", scaler));
        ActHead(win, scaler, "m_HeadImg", "headFrameBig", "headFrameSmall", "headFrameSprite");
        Set(win, "countDown", Add<Text>("Text_CountDown", scaler));
        Set(win, "playButton", OnClick(Object("Button_Play", scaler, typeof(Image)), win, "playButtonClick"));
        Set(win, "closeButton", OnClick(Object("Button_Close", scaler, typeof(Image)), win, "CloseButtonClick"));
        Set(win, "_giftParGos", gifts);
        // The PathTran array built above is assigned to the popup's pathTrans field.
        Set(win, "pathTrans", paths);
        return go;
    }

    // activityEnergyPopups[2]: total wins, a 20-step track with the heart milestones at 2, 8 and 20.
    static GameObject TotalWinPopup()
    {
        GameObject go = ActPrefab("ActivityEnergyTotalWin");
        ActivityEnergyTotalWin total = go.AddComponent<ActivityEnergyTotalWin>();
        Transform scaler = Object("Scaler", go.transform, typeof(CanvasGroup)).transform;
        // 20 grids 50 apart span x = 0..950, each with a Green image.
        GameObject[] grids = ActObjects("Grid", Object("Grids", scaler).transform, 20, 50f);
        foreach (GameObject g in grids)
        {
            Object("Green", g.transform, typeof(Image));
        }
        // There are 21 move points against 20 grids, covering x = 0..1000.
        GameObject[] moves = ActObjects("Move", Object("Moves", scaler).transform, 21, 50f);
        GameObject[] lineHeads = ActObjects("LineHead", Object("LineHeads", scaler).transform, 20, 50f);
        // The three reward boxes sit 200 apart, at x = 0, 200 and 400.
        GameObject[] rewards = ActObjects("Reward", Object("Rewards", scaler).transform, 3, 200f);
        GameObject[] hearts = new GameObject[3];
        GameObject[] moveHearts = new GameObject[3];
        GameObject[] effects = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            Object("Shut", rewards[i].transform, typeof(Image));
            Object("Open", rewards[i].transform, typeof(Image));
            // Each reward gets a Hearts object holding a Heart image; the Heart images become
            // moveHeartGos, indexed like the rewards.
            hearts[i] = Object("Hearts", rewards[i].transform);
            moveHearts[i] = Object("Heart", hearts[i].transform, typeof(Image));
            // Each reward's effect is parented to that reward and starts inactive.
            effects[i] = ActEffect("Effect" + i, rewards[i].transform);
        }
        Set(total, "m_Scaler", scaler.gameObject);
        Set(total, "_gridGos", grids);
        Set(total, "_stepGos", new GameObject[0]);
        Set(total, "_moveGos", moves);
        // _headGo carries a Canvas of its own.
        Set(total, "_headGo", Object("HeadGo", scaler, typeof(Canvas)));
        Set(total, "_moveLineHeadGos", lineHeads);
        Set(total, "_lineHeadGo", Object("LineHead", scaler));
        Set(total, "_rewardGos", rewards);
        Set(total, "effectGos", effects);
        Set(total, "_heartGos", hearts);
        Set(total, "Curve_MultyItemLoop_Rotation", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 0f)));
        Set(total, "Curve_MultyItemLoop_Scale", new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 1f)));
        Set(total, "Curve_Shine_MultyItemLoop", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 0f)));
        Set(total, "showMaterial", new Material((Shader)null));
        Set(total, "giftPackAnim", Add<SkeletonAnimation>("GiftPack", scaler));
        Set(total, "countDown", Add<Text>("Text_CountDown", scaler));
        ActHead(total, scaler, "m_HeadImg", "headFrameBig", "headFrameSmall", "headFrameSprite");
        Set(total, "step", Object("Step", scaler));
        Set(total, "playButton", OnClick(Object("Button_Play", scaler, typeof(Image)), total, "playButtonClick"));
        Set(total, "closeButton", OnClick(Object("Button_Close", scaler, typeof(Image)), total, "CloseButtonClick"));
        Set(total, "moveHeartGos", moveHearts);
        Set(total, "centerMoveGos", Object("Center", scaler));
        // The heart display's pieces are all children of one Heart object, which is also set as
        // heartGo.
        Transform heart = Object("Heart", scaler).transform;
        Set(total, "AddHeart_Image", Object("AddHeart_Image", heart, typeof(Image)));
        Set(total, "m_Timer", Add<Text>("Text_Timer", heart));
        Set(total, "m_heart", Add<Text>("Text_Heart", heart));
        Set(total, "LifeUnlimitedImage", Object("LifeUnlimitedImage", heart, typeof(Image)));
        Set(total, "heartGo", heart.gameObject);
        return go;
    }

    // The level scene's board for the energy gifts (MeunManager._activeGifts): four gifts (a move, a
    // line, a cross and a colour bomb) that fly from the board "RC" into the level when it says "jieshu".
    public static ActiveGifts ActiveGiftsBoard(Transform parent)
    {
        GameObject go = Object("ActiveGifts", parent);
        // The board is built inactive, so ActiveGifts' Awake waits until something activates it;
        // it is returned in that state.
        go.SetActive(false);
        ActiveGifts board = go.AddComponent<ActiveGifts>();
        // The order of the types fixes each gift's index i, which drives its poses and rotations
        // below.
        ActivityEnergyItemType[] types = { ActivityEnergyItemType.ItemMove, ActivityEnergyItemType.ItemCol, ActivityEnergyItemType.ItemCross, ActivityEnergyItemType.ItemFive };
        Gift_A[] gifts = new Gift_A[types.Length];
        for (int i = 0; i < types.Length; i++)
        {
            GameObject g = Object("Gift" + i, go.transform, typeof(Image));
            // Every gift starts hidden.
            g.SetActive(false);
            gifts[i] = g.AddComponent<Gift_A>();
            Set(gifts[i], "_type", types[i]);
            // There are four poses per gift. For gift i: index 0 is (0, 0); index 1 is x = -100 +
            // 200i (-100, 100, 300, 500); index 2 is -150 + 150i (-150, 0, 150, 300); index 3 is
            // -225 + 150i (-225, -75, 75, 225).
            Set(gifts[i], "poses", new[] { new Vector2(0f, 0f), new Vector2(-100f + 200f * i, 0f), new Vector2(-150f + 150f * i, 0f), new Vector2(-225f + 150f * i, 0f) });
            // The rotations follow the same pattern per gift: index 1 is 10 - 20i (10, -10, -30,
            // -50); index 2 is 10 - 10i; index 3 is 15 - 10i (15, 5, -5, -15).
            Set(gifts[i], "rotations", new[] { 0, 10 - 20 * i, 10 - 10 * i, 15 - 10 * i });
            Set(gifts[i], "rectTrans", g.GetComponent<RectTransform>());
            Set(gifts[i], "Img_Gift", g.GetComponent<Image>());
            Set(gifts[i], "Curve_Scale", new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 1f)));
            // Each gift gets its own list of twelve blank sprites.
            Set(gifts[i], "ColorSprites", BlankSprites(12));
        }
        SkeletonAnimation giftBoard = Add<SkeletonAnimation>("GiftBoard", go.transform);
        // The "jieshu" event fires halfway through "RC", at 0.5.
        KeyEvent(giftBoard, "RC", 0.5f, "jieshu");
        Set(board, "_Anim_giftBord", giftBoard);
        Set(board, "_boneFollower", Object("BoneFollower", go.transform).transform);
        Set(board, "_gifts", gifts);
        return board;
    }

    // The level scene's energy tips (ExitLevelManager.activityEnergyTips, BuyMovesManager.ActivityEnergyTips):
    // Yes / No, then the popup fades out and its tween's end calls ui_destroy.
    public static GameObject ActivityEnergyTipsPopup()
    {
        GameObject go = ActPrefab("ActivityEnergyTips");
        ActivityEnergyTips tips = go.AddComponent<ActivityEnergyTips>();
        Transform scaler = Object("Scaler", go.transform, typeof(CanvasGroup)).transform;
        // The tween is added to the Scaler, so the fade-out acts on the panel and not on the popup
        // root.
        TweenScale fade = scaler.gameObject.AddComponent<TweenScale>();
        Set(fade, "_preUpdate", false);
        // The tween starts disabled, so it does not run when the popup appears.
        fade.enabled = false;
        // TweenEndCall sits on the same object as the tween, so it wakes with the popup and hooks
        // the end event on each instance.
        TweenEndCall end = scaler.gameObject.AddComponent<TweenEndCall>();
        end.tween = fade;
        end.target = tips;
        end.method = "ui_destroy";
        // The fade is the only entry in _out.
        Set(tips, "_out", new Tween[] { fade });
        OnClick(Object("Button_Yes", scaler, typeof(Image)), tips, "ui_btnYes");
        OnClick(Object("Button_No", scaler, typeof(Image)), tips, "ui_btnNo");
        return go;
    }

    // A tween's end event's persistent call (kept over Instantiate, added when the tween wakes).
    public class TweenEndCall : MonoBehaviour
    {
        /// <summary>
        /// tween, target and method are public fields, so they are serialized and carried over to
        /// clones.
        /// </summary>
        public Tween tween;
        public MonoBehaviour target;
        public string method;

        /// <summary>
        /// Awake runs once per instance, so every clone adds its own listener, bound to its own
        /// target.
        /// </summary>
        void Awake()
        {
            // If the tween has no end event yet, a new UnityEvent is created so AddListener has
            // something to attach to.
            if (tween._onEnd == null)
            {
                tween._onEnd = new UnityEvent();
            }
            // The method is looked up by name on each call; it must be a public instance method
            // taking no arguments, and it is invoked on target.
            tween._onEnd.AddListener(() => target.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance).Invoke(target, null));
        }
    }
}
