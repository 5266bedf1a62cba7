/*
 * Keeps the game's saved player state as static get/set pairs over PlayerPrefs, mostly keyed by
 * M_Functions constants, with a level, map, tool or index number appended to make per-item keys. A
 * few values live only in static fields for the current run, such as the star-transfer counts, the
 * challenge runtimes and the energy popup flag. Some methods derive state rather than just storing
 * it. UpdateHeart turns elapsed time into regenerated hearts and schedules a full-hearts
 * notification. getLevelState reads level text resources and caches the result, and the timer
 * methods turn stored timestamps into remaining seconds or formatted countdowns. getInstance
 * lazily builds one persistent GameObject that carries components created by type name.
 */
using FENNERA;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Derives from MonoBehaviour only so a single hidden container object can carry it and survive
/// scene loads; every data member is static, so all getters and setters work without an instance.
/// </summary>
public class M_GameData : MonoBehaviour
{
    #region is destroy golden pig button
    public static void SetIsDestroyGoldenPigBtn(bool b)
    {
        // Stores the flag as 1 or 0 so the getter can compare against 1.
        PlayerPrefs.SetInt(M_Functions.isDestroyGoldenPigBtn, b ? 1 : 0);
    }

    public static bool GetIsDestroyGoldenPigBtn()
    {
        // A missing key defaults to 0 and reads as false; any stored value other than 1 also reads
        // as false.
        return PlayerPrefs.GetInt(M_Functions.isDestroyGoldenPigBtn, 0) == 1 ? true : false;
    }
    #endregion

    /// <summary>
    /// Set to true only in OnApplicationQuit, after the container has been destroyed, and never set
    /// back to false.
    /// </summary>
    public static bool IsDestroying
    {
        get
        {
            return m_IsDestroying;
        }
    }

    /// <summary>
    /// Created on the first getInstance call; it holds this component plus every component
    /// registered in m_SingletonMap, and is nulled again at quit.
    /// </summary>
    private static GameObject m_Container = null;
    private static string m_Name = "GameData";
    /// <summary>
    /// Maps the type name passed to getInstance to the component added for it, so each name gets at
    /// most one component on the container.
    /// </summary>
    private static Dictionary<string, object> m_SingletonMap = new Dictionary<string, object>();
    private static bool m_IsDestroying = false;
    /// <summary>
    /// Run-only value with no PlayerPrefs backing; it restarts at 0 on every launch.
    /// </summary>
    private static int starNumTransferToCoin = 0;
    private static int starNumPreviousOnLevel = 0;
    /// <summary>
    /// Remembers whether the last UpdateHeart found zero hearts, so the out-of-heart analytics
    /// event fires only on a drop from some hearts to none; it starts true, so a run that begins at
    /// zero hearts sends nothing.
    /// </summary>
    private static bool IsHeartEmpty = true;
    public static bool isChallengeMod = false;
    public static bool isModGrow = false;
    /// <summary>
    /// Four run-only flags indexed 0 to 3; they are not persisted.
    /// </summary>
    public static bool[] m_PreItemUse = new bool[4];

    public static bool IsCreatedInstance(string Name)
    {
        // Returns false whenever the container is gone, including after quit, even though map
        // entries from earlier calls may remain.
        if (m_Container == null)
            return false;

        if (m_SingletonMap != null && m_SingletonMap.ContainsKey(Name))
            return true;

        return false;
    }


    /// <summary>
    /// Name must be resolvable by System.Type.GetType, so a namespace-qualified name only works for
    /// types in the calling assembly or mscorlib unless it is assembly-qualified. An unresolvable
    /// name logs a warning and then the final dictionary lookup throws KeyNotFoundException.
    /// </summary>
    public static object getInstance(string Name)
    {
        if (m_Container == null)
        {
            Debug.Log("Create GameData.");
            m_Container = new GameObject();
            m_Container.name = m_Name;
            // Adding this component runs Awake on the new object, which marks it
            // DontDestroyOnLoad, so the container and every component later added to it survive
            // scene changes.
            m_Container.AddComponent(typeof(M_GameData));
        }

        if (!m_SingletonMap.ContainsKey(Name))
        {
            if (System.Type.GetType(Name) != null)
            {
                // The component is created once per name and cached; later calls with the same
                // name return the same instance.
                m_SingletonMap.Add(Name, m_Container.AddComponent(System.Type.GetType(Name)));
            }
            else
            {
                Debug.LogWarning("GameData Type ERROR! (" + Name + ")");
            }
        }

        return m_SingletonMap[Name];
    }

    /// <summary>
    /// Does nothing when the container is missing or the name was never registered. Otherwise it
    /// destroys the component, which Unity removes at the end of the frame, and drops the map
    /// entry, so the next getInstance with that name adds a fresh component.
    /// </summary>
    public static void RemoveInstance(string Name)
    {
        if (m_Container != null && m_SingletonMap.ContainsKey(Name))
        {
            Destroy((UnityEngine.Object)m_SingletonMap[Name]);
            m_SingletonMap.Remove(Name);
        }
    }

    void Awake()
    {
        // Keeps the container alive across scene loads; without it the registered components would
        // be destroyed with the first scene.
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Tears down the container and raises IsDestroying first. It then settles heart regeneration
    /// so the stored count and timer are current before the notification delay is derived from
    /// them.
    /// </summary>
    void OnApplicationQuit()
    {
        if (m_Container != null)
        {
            Destroy(m_Container);
            m_Container = null;
            m_IsDestroying = true;
        }

        UpdateHeart();
        int heart = getHeart();

        if (heart < 4)
        {
            // The delay until five hearts is the time left on the running cooldown plus one full
            // cooldown for each further heart, plus a tenth of a cooldown as margin. For example,
            // with 2 hearts and the timer at T, the delay is T + 2·giveHeartCD + giveHeartCD/10.
            int time = getTimer() + (4 - heart) * M_Functions.giveHeartCD + M_Functions.giveHeartCD / 10;
            FENNERAAgent.Instance.Notification_heart_full(time);
        }
    }

    public static void setLastLevel(int n)
    {
        // Only raises the stored frontier level; a lower or equal n is ignored unless test mode is
        // on, which lets the level be moved either way.
        if (getLastLevel() < n || M_Functions.IsTestMod)
        {
            PlayerPrefs.SetInt(M_Functions.LastLevel, n);
            // Reports every accepted new frontier level to the analytics wrapper.
            Glb<Aux_UnityAndroid>.Inst.umengPlayerLevel(n);

            // for adjust track
            if (n == 6)
            {
                // Reached only when the stored level rises to exactly 6; a jump straight past 6
                // sends nothing, and the same holds for 31 below.
                FENNERAAgent.Instance.Adjust_SimpleEvent("YOUR_ADJUST_TOKEN_LEVEL_6");
            }
            else if (n == 31)
            {
                FENNERAAgent.Instance.Adjust_SimpleEvent("YOUR_ADJUST_TOKEN_LEVEL_31");
            }
        }
    }

    public static int getLastLevel()
    {
        // Defaults to 1, so a fresh save treats level 1 as the frontier and the first playable
        // level.
        return PlayerPrefs.GetInt(M_Functions.LastLevel, 1);
    }

    public static void setLevelStar(int level, int star)
    {
        // The key is the Level prefix with the level number appended, so level 12 uses prefix +
        // "12"; a level never cleared reads as 0 stars.
        PlayerPrefs.SetInt(M_Functions.Level + level, star);
    }

    public static int getLevelStar(int level)
    {
        return PlayerPrefs.GetInt(M_Functions.Level + level, 0);
    }

    /// <summary>
    /// Sums stars for levels 1 through endLevel inclusive, with one PlayerPrefs read per level; an
    /// endLevel below 1 gives 0.
    /// </summary>
    public static int getTotalStar(int endLevel)
    {
        int total = 0;

        for (int i = 1; i <= endLevel; ++i)
        {
            total += getLevelStar(i);
        }

        return total;
    }

    public static int rwOwnStar
    {
        get
        {
            // Uses a literal key rather than an M_Functions constant, and defaults to 0.
            return PlayerPrefs.GetInt("rwOwnStar", 0);
        }
        set
        {
            PlayerPrefs.SetInt("rwOwnStar", value);
        }
    }

    #region golden pig coin num
    public static void SetGoldenPigCoinNum(int num)
    {
        PlayerPrefs.SetInt(M_Functions.GoldenPigCoinNum, num);
    }

    public static int GetGoldenPigCoinNum()
    {
        return PlayerPrefs.GetInt(M_Functions.GoldenPigCoinNum, 0);
    }

    /// <summary>
    /// Read-modify-write with no bounds, so a negative num subtracts and can take the stored total
    /// below zero.
    /// </summary>
    public static void AddGoldenPigCoinNum(int num)
    {
        int num1 = GetGoldenPigCoinNum();

        SetGoldenPigCoinNum(num1 + num);
    }
    #endregion

    #region is start golden pig
    public static void SetIsStartGoldenPig(bool b)
    {
        PlayerPrefs.SetInt(M_Functions.isStartGoldenPig, b ? 1 : 0);
    }

    public static bool GetIsStartGoldenPig()
    {
        // Once the frontier is strictly past the configured golden pig level, this reports started
        // regardless of the stored flag; at or below that level the flag decides.
        if (getLastLevel() > Vals.Inst._goldenPigLevel)
        {
            return true;
        }

        return PlayerPrefs.GetInt(M_Functions.isStartGoldenPig, 0) == 1 ? true : false;
    }

    public static void SetStarNumTransferToCoin(int num)
    {
        // Run-only value handed between screens; it is not saved and resets to 0 on launch.
        starNumTransferToCoin = num;
    }

    public static int GetStarNumTransferToCoin()
    {
        return starNumTransferToCoin;
    }

    public static void SetStarNumPreviousOnLevel(int num)
    {
        // Run-only, like the transfer count above.
        starNumPreviousOnLevel = num;
    }

    public static int GetStarNumPreviousOnLevel()
    {
        return starNumPreviousOnLevel;
    }
    #endregion


    #region level score

    public static void SetLevelScore(int level, int score)
    {
        // Keeps only the best score. Equal or lower scores are ignored, and since a missing key
        // reads as 0, a score of 0 or less is never written.
        if (score > GetLevelScore(level))
        {
            PlayerPrefs.SetInt(M_Functions.LevelScore + level, score);
        }
    }
    public static int GetLevelScore(int level)
    {
        return PlayerPrefs.GetInt(M_Functions.LevelScore + level, 0);
    }

    #endregion

    public static void SetTimeStamp(float timeStamp)
    {
        // Stored as a float, so it carries float precision rather than that of the long tick
        // values it is computed from.
        PlayerPrefs.SetFloat(M_Functions.TimeStamp, timeStamp);
    }

    public static float getTimeStamp()
    {
        return PlayerPrefs.GetFloat(M_Functions.TimeStamp, (float)(DateTime.Now.Ticks / 1000000L));
    }

    public static void setTimer(int time)
    {
        // Holds the seconds left on the current heart cooldown as last settled by UpdateHeart.
        PlayerPrefs.SetInt(M_Functions.Timer, time);
    }

    public static int getTimer()
    {
        return PlayerPrefs.GetInt(M_Functions.Timer, 0);
    }

    public static void setHeart(int heart)
    {
        PlayerPrefs.SetInt(M_Functions.HeartLeft, heart);
    }

    public static void AddHeart()
    {
        // Settles any time-based regeneration and any pending heart use first, so the extra heart
        // is added to an up-to-date count.
        UpdateHeart();
        int heart = getHeart();
        // Caps at 5; adding to a full stock leaves it at 5.
        heart = heart + 1 > 5 ? 5 : heart + 1;
        PlayerPrefs.SetInt(M_Functions.HeartLeft, heart);
        try
        {
            // Refreshes the map header's timer display when it exists. If no object named UIHead
            // is in the scene, Find returns null and the resulting exception is swallowed by the
            // empty catch.
            GameObject.Find("UIHead").GetComponent<HeadInMap>().checkTime();
        }
        catch
        {

        }
    }

    public static int getHeart()
    {
        // A fresh save starts with a full stock of 5 hearts.
        return PlayerPrefs.GetInt(M_Functions.HeartLeft, 5);
    }

    public static void setHeartUse(bool state)
    {
        // Marks that a heart has been spent but not yet subtracted; the next UpdateHeart charges
        // it and clears the flag.
        PlayerPrefs.SetInt(M_Functions.HeartUse, state ? 1 : 0);
    }

    public static bool getHeartUse()
    {
        return PlayerPrefs.GetInt(M_Functions.HeartUse, 0) == 0 ? false : true;
    }

    /// <summary>
    /// 更新心状态 计算玩家剩余的心
    /// </summary>
    public static void UpdateHeart()
    {
        // Read once into a local, because the flag is cleared below and the end of the method
        // still needs to know whether this call charged a heart.
        bool isHeartTime = getHeartUse();


        // Charges the pending use by subtracting BoolToInt of the flag from the stored count; the
        // result may be -1 when the stock was already 0, which is clamped further down.
        int heart = getHeart() - M_Functions.BoolToInt(isHeartTime);


        #region 防止给心导致异常，有限制
        if (getHeartUse())
        {
            // Records for the activity logic that a heart was used, before the pending flag is
            // cleared and the information is lost.
            SetActivityIsUseHeart(true);
        }
        #endregion

        // Clearing the flag here keeps repeated calls from charging the same use more than once.
        setHeartUse(false);



        // With a full stock nothing regenerates, so the reference time moves to now and the timer
        // resets to a full cooldown. The method returns without calling setHeart, leaving the
        // stored count as it was.
        if (heart >= 5)
        {
            heart = 5;
            SetTimeStamp(DateTime.Now.Ticks / (long)M_Functions.Timeratio % M_Functions.Timeratio);
            setTimer(M_Functions.giveHeartCD);
            return;
        }

        // Current time in the same scaled form SetTimeStamp receives, so it can be subtracted
        // directly from the recorded stamp.
        float nowTimeStamp = DateTime.Now.Ticks / (long)M_Functions.Timeratio % M_Functions.Timeratio;
        float recordTimeStamp = getTimeStamp();
        int oldTimer = getTimer();

        // Cooldowns completed since the last settle: (elapsed + time already spent on the running
        // cooldown) / giveHeartCD, where time already spent is giveHeartCD - oldTimer. For
        // example, with a cooldown of 600, oldTimer 200 and 1000 elapsed, the result is (1000 +
        // 400) / 600 ≈ 2.33.
        float changeHeartCount = (nowTimeStamp - recordTimeStamp + (M_Functions.giveHeartCD - oldTimer)) / (float)M_Functions.giveHeartCD;

        // Only a ratio strictly above 1 is added; the fractional part is kept here and dropped by
        // the int cast below, so 2.33 adds two hearts.
        float changeHeartResult = heart + (changeHeartCount > 1 ? changeHeartCount : 0);
        // Seconds left on the next cooldown after whole cooldowns are removed. With the numbers
        // above, 1400 % 600 = 200, so (600 - 200) % 600 = 400; the outer modulo turns an exact
        // multiple into 0 instead of a full cooldown.
        int newTimer = (M_Functions.giveHeartCD - (int)(nowTimeStamp - recordTimeStamp + (M_Functions.giveHeartCD - oldTimer)) % M_Functions.giveHeartCD) % M_Functions.giveHeartCD;

        // Anything beyond 5 is capped, and the timer is set to a full cooldown because no cooldown
        // runs at full stock.
        if (changeHeartResult > 5)
        {
            heart = 5;
            newTimer = M_Functions.giveHeartCD;
        }

        else
        {
            heart = (int)changeHeartResult;
        }


        // The reference time moves to now, so the timer must carry the partial progress; otherwise
        // time spent toward the next heart would be lost on every call.
        setTimer(newTimer);
        SetTimeStamp(nowTimeStamp);

        // Covers a pending use charged against an empty stock.
        if (heart < 0)
            heart = 0;

        // Test mode never lets the player run out of hearts.
        if (M_Functions.IsTestMod && heart < 1)
        {
            heart = 1;
        }

        // Only the transition from some hearts to none sends the out-of-heart event; staying at
        // zero across calls sends nothing more.
        if (heart > 0)
        {
            IsHeartEmpty = false;
        }
        else if (!IsHeartEmpty)
        {
            IsHeartEmpty = true;
            Glb<Aux_UnityAndroid>.Inst.umengEvent_Count(M_Functions.Event_Count_OutOfHeart);
        }
        setHeart(heart);

        // At 5 hearts any scheduled full-hearts notification is cancelled. Below that, a new one
        // is scheduled only when this call charged a heart, using the same delay formula as at
        // quit.
        if (heart > 4)
        {
            FENNERAAgent.Instance.Cancel_Notification_heart_full();
        }
        else if (isHeartTime)
        {
            int time = getTimer() + (4 - heart) * M_Functions.giveHeartCD + M_Functions.giveHeartCD / 10;
            FENNERAAgent.Instance.Notification_heart_full(time);
        }
    }

    public static void setMapLevel(int n)
    {
        // Stores the level currently selected for play, as opposed to the frontier held by
        // getLastLevel.
        PlayerPrefs.SetInt(M_Functions.MapLevel, n);
    }
    public static void ResetMapLevel()
    {
        PlayerPrefs.SetInt(M_Functions.MapLevel, 1);
    }
    /// <summary>
    /// With isNoActivity, or outside an activity, this returns the stored map level. Inside an
    /// activity other than index 3, it builds a composite id: ((index + 1) · 10 + map + 1) · 10000
    /// + activity level. For example, index 0, map 2 and level 7 give 130007. The default map of -1
    /// contributes 0.
    /// </summary>
    public static int getMapLevel(bool isNoActivity = false)
    {
        if (isNoActivity)
        {
            return PlayerPrefs.GetInt(M_Functions.MapLevel, 1);
        }

        if (GetIsInActivity())
        {
            // 4是特殊化活动
            if (GetActivityIndex() != 3)
            {
                return ((GetActivityIndex() + 1) * 10 + GetActivityMap(GetActivityIndex()) + 1) * 10000 + GetActivityLevel();
            }
            else
            {
                return PlayerPrefs.GetInt(M_Functions.MapLevel, 1);
            }
        }

        return PlayerPrefs.GetInt(M_Functions.MapLevel, 1);
    }

    public static bool IsPlayedInCurrentMap
    {
        get
        {
            // Level 1 is treated as not yet played in any map.
            if (getMapLevel() == 1)
            {
                return false;
            }
            else if ((getMapLevel() - 1) / 30 == GameMapID)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    public static void setMapLevel_Next(int n)
    {
        // Stores the level after n, not n itself.
        PlayerPrefs.SetInt(M_Functions.MapLevel, n + 1);
    }

    public static void setTurnNextLevel(bool TorF)
    {
        Debug.Log("跳下一关：" + TorF);
        PlayerPrefs.SetInt(M_Functions.IsTrunNextLevel, M_Functions.BoolToInt(TorF));
    }

    public static bool getTurnNextLevel()
    {
        return M_Functions.IntToBool(PlayerPrefs.GetInt(M_Functions.IsTrunNextLevel, 0));
    }

    public static void setIsOpenNewLevel(bool TorF)
    {
        // Also writes true into IsNewItemUnlock whatever TorF is; that property's getter reports
        // true only while its stored value is 0.
        IsNewItemUnlock = true;
        PlayerPrefs.SetInt(M_Functions.IsOpenNewLevel, M_Functions.BoolToInt(TorF));
    }

    public static bool getIsOpenNewLevel()
    {
        return M_Functions.IntToBool(PlayerPrefs.GetInt(M_Functions.IsOpenNewLevel, 0));
    }

    public static void setIsMusicOpen(bool Open, bool isReal = false)
    {
        // Writes the visible music setting. The separate real preference is updated only when
        // isReal is set, so a temporary mute can later be undone by resumeAudiostates.
        PlayerPrefs.SetInt(M_Functions.IsMusicOpen, M_Functions.BoolToInt(Open));

        if (isReal)
        {
            isMusicOpen = Open;
        }
    }

    public static bool getIsMusicOpen()
    {
        // Music and sound default to on for a fresh save.
        return M_Functions.IntToBool(PlayerPrefs.GetInt(M_Functions.IsMusicOpen, 1));
    }

    public static void setIsAudioOpen(bool Open, bool isReal = false)
    {
        PlayerPrefs.SetInt(M_Functions.IsAudioOpen, M_Functions.BoolToInt(Open));
        if (isReal)
        {
            isAudioOpen = Open;
        }
    }

    public static bool getIsAudioOpen()
    {
        return M_Functions.IntToBool(PlayerPrefs.GetInt(M_Functions.IsAudioOpen, 1));
    }

    public static void resumeAudiostates()
    {
        // Copies the real preferences back over the visible settings, undoing any change made
        // without isReal.
        PlayerPrefs.SetInt(M_Functions.IsAudioOpen, M_Functions.BoolToInt(isAudioOpen));
        PlayerPrefs.SetInt(M_Functions.IsMusicOpen, M_Functions.BoolToInt(isMusicOpen));
    }

    public static bool isMusicOpen
    {
        // The player's real music choice, kept apart from the visible setting and defaulting to
        // on.
        get { return M_Functions.IntToBool(PlayerPrefs.GetInt(M_Functions.RealMusicOpen, 1)); }
        set { PlayerPrefs.SetInt(M_Functions.RealMusicOpen, M_Functions.BoolToInt(value)); }
    }

    public static bool isAudioOpen
    {
        get { return M_Functions.IntToBool(PlayerPrefs.GetInt(M_Functions.RealAudioOpen, 1)); }
        set { PlayerPrefs.SetInt(M_Functions.RealAudioOpen, M_Functions.BoolToInt(value)); }
    }

    public static void setMapIndex(int n)
    {
        PlayerPrefs.SetInt(M_Functions.MapIndex, n);
    }

    public static int getMapIndex()
    {
        return PlayerPrefs.GetInt(M_Functions.MapIndex, 0);
    }

    /// <summary>
    /// Builds a running total of levels before each map. Map 0 is always 0, and map k is levelCount
    /// plus the stored total for map k-1, so maps must be set in increasing order. For example,
    /// with 30 levels each, map 1 stores 30 and map 2 stores 60.
    /// </summary>
    public static void setPreLevelInMap(int MapIndex, int levelCount)
    {
        if (MapIndex == 0)
        {
            PlayerPrefs.SetInt(M_Functions.PreLevelInMap + MapIndex, 0);
        }
        else
        {
            PlayerPrefs.SetInt(M_Functions.PreLevelInMap + MapIndex, levelCount + getPreLevelInMap(MapIndex - 1));
        }
    }

    public static int getPreLevelInMap(int MapIndex)
    {
        return PlayerPrefs.GetInt(M_Functions.PreLevelInMap + MapIndex, 0);
    }

    public static void setLevelState(int n, M_LevelState state)
    {
        // Stores the enum's underlying int under LevelState + n.
        PlayerPrefs.SetInt(M_Functions.LevelState + n, (int)state);
    }

    public static M_LevelState getLevelState(int n)
    {
        // A stored nonzero value is a cached state and is returned at once. A stored 0 means not
        // computed yet, so a state whose int value is 0 is recomputed on every call.
        if (PlayerPrefs.GetInt(M_Functions.LevelState + n, 0) != 0)
        {
            return (M_LevelState)PlayerPrefs.GetInt(M_Functions.LevelState + n, 0);
        }

        int lastLevel = getLastLevel();

        //改为从本地加载的关卡xml,（需要额外加入到项目中）
        TextAsset bindata = Resources.Load("LevelRes/Maps/" + n) as TextAsset;

        // Reads the TextAsset at Resources/LevelRes/Maps/<n>. If no such asset exists, bindata is
        // null and this line throws a NullReferenceException.
        string str = bindata.text;

        // Splits on newlines and drops empty lines; any trailing carriage return is removed later
        // by Trim on the value.
        string[] key = str.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);

        foreach (var item in key)
        {
            // The first line starting with GM decides the state. Its value must parse as an int,
            // or int.Parse throws FormatException.
            if (item.StartsWith("GM"))
            {
                string mapname = item.Replace("GM", string.Empty).Trim();

                // Map type 3 gives a boss state, and anything else gives a normal one. The N
                // variants apply when the level is past the frontier, or is the frontier while the
                // new-level flag is set; otherwise the P variant is used.
                if (int.Parse(mapname) == 3)
                {
                    if (n > lastLevel || n == lastLevel && getIsOpenNewLevel())
                    {
                        // Each branch caches its result, so later calls return the stored state
                        // without rereading the resource.
                        setLevelState(n, M_LevelState.BOSS_N);
                        return (M_LevelState.BOSS_N);
                    }
                    else
                    {
                        setLevelState(n, M_LevelState.BOSS_P);
                        return (M_LevelState.BOSS_P);
                    }
                }
                else
                {
                    if (n > lastLevel || n == lastLevel && getIsOpenNewLevel())
                    {
                        setLevelState(n, M_LevelState.NORMAL_N);
                        return (M_LevelState.NORMAL_N);
                    }
                    else
                    {
                        setLevelState(n, M_LevelState.NORMAL_P);
                        return (M_LevelState.NORMAL_P);
                    }
                }
            }
        }
        // A resource with no GM line gives EMPTY, and that result is not cached.
        return (M_LevelState.EMPTY);
    }

    #region 测试组
    public static void CheckFirstPlay()
    {
        #region 30%折扣测试组
        // Runs the group assignment only on the first call per save; the checked flag makes later
        // launches keep the stored group.
        if (PlayerPrefs.GetInt("ifHasCheckedPlayerTest", 0) == 0)
        {
            PlayerPrefs.SetInt("ifHasCheckedPlayerTest", 1);

            int randInt = M_Functions.RandomInt(100);

            //不给任何测试组
            if (randInt < 101)
            {
                PlayerPrefs.SetInt("isThisTestGroupPlayer", 1);
            }
        }

        // A missing group key reads as 1.
        M_Functions.isPlan_TestMap = M_Functions.IntToBool(PlayerPrefs.GetInt("isThisTestGroupPlayer", 1));

        #endregion

        if (getLastLevel() == 1)
        {
            // The group name is reported only while the player is still on level 1.
            Glb<Aux_UnityAndroid>.Inst.SetGroup(M_Functions.ABTestGroupName);
        }
    }
    #endregion

    #region player gold

    public static void SetPlayerGold(int n)
    {
        PlayerPrefs.SetInt(M_Functions.PlayerGold, n);
    }

    public static void AddPlayerGold(int n)
    {
        #region 星星消耗  短线使用
        // Spending, passed as a negative n, is reported to the task manager as a positive coin
        // count before the balance changes.
        if (n < 0)
        {
            SG_TaskManager.GetInstance().AddDataForce(SG_TaskDataType.UseCoins, -n);
        }
        #endregion

        // No lower bound is applied, so the stored gold follows whatever sum results.
        SetPlayerGold(GetPlayerGold() + n);
    }

    public static int GetPlayerGold()
    {
        int levelGold = 0;
        if (M_Functions.IsTestMod)
        {
            levelGold = 0;
        }
        return PlayerPrefs.GetInt(M_Functions.PlayerGold, levelGold);
    }
    #endregion

    #region isCollegeUnlock

    public static void SetIsCollegeUnlock(bool isUnlock)
    {
        PlayerPrefs.SetInt(M_Functions.IsCollegeUnlock, M_Functions.BoolToInt(isUnlock));
    }

    public static bool GetIsCollegeUnlock()
    {
        return M_Functions.IntToBool(PlayerPrefs.GetInt(M_Functions.IsCollegeUnlock, 0));
    }
    #endregion

    #region isCollegeOpen

    public static void SetIsCollegeOpen(bool isOpen)
    {
        PlayerPrefs.SetInt(M_Functions.IsCollegeOpen, M_Functions.BoolToInt(isOpen));
    }

    public static bool GetIsCollegeOpen()
    {
        return M_Functions.IntToBool(PlayerPrefs.GetInt(M_Functions.IsCollegeOpen, 0));
    }
    #endregion

    #region IsCollegeActive

    public static void SetIsCollegeActive(bool isActive)
    {
        PlayerPrefs.SetInt(M_Functions.IsCollegeActive, M_Functions.BoolToInt(isActive));
    }

    public static bool GetIsCollegeActive()
    {
        // Unlike the unlock and open flags, this one defaults to true.
        return M_Functions.IntToBool(PlayerPrefs.GetInt(M_Functions.IsCollegeActive, 1));
    }

    #endregion

    #region ChallengeRound

    public static void SetChallengeRound(int Round)
    {
        PlayerPrefs.SetInt(M_Functions.ChallengeRound, Round);
    }

    public static int GetChallengeRound()
    {
        return PlayerPrefs.GetInt(M_Functions.ChallengeRound, 0);
    }

    #endregion

    #region FBID


    public static void SetFBID(string FBID)
    {
        // Hands the id to DataNetManager, with an empty string as the first argument, before
        // saving it locally.
        DataNet.DataNetManager.Init(string.Empty, FBID);
        PlayerPrefs.SetString(M_Functions.FBID, FBID);
    }

    public static string GetFBID()
    {
        return PlayerPrefs.GetString(M_Functions.FBID, string.Empty);
    }

    #endregion

    #region userCollege
    public static void SetUserCollege(M_CollegeName name)
    {
        PlayerPrefs.SetInt(M_Functions.UserCollege, (int)name);
    }

    public static M_CollegeName GetUserCollege()
    {
        return (M_CollegeName)PlayerPrefs.GetInt(M_Functions.UserCollege, 0);
    }
    #endregion

    #region UserName
    public static void SetUserName(string UserName)
    {
        PlayerPrefs.SetString(M_Functions.UserName, UserName);
    }

    public static string GetUserName()
    {
        return PlayerPrefs.GetString(M_Functions.UserName, string.Empty);
    }
    #endregion

    #region UserMail

    public static void SetUserMail(string UserMail)
    {
        PlayerPrefs.SetString(M_Functions.UserMail, UserMail);
    }

    public static string GetUserMail()
    {
        return PlayerPrefs.GetString(M_Functions.UserMail, string.Empty);
    }

    #endregion

    #region isFirstTimeUnlockCollege
    public static bool IsFirsTimeUnlockCollege()
    {
        return M_Functions.IntToBool(PlayerPrefs.GetInt(M_Functions.FirstUnlockCollege, 1));
    }

    public static void RecordFirsTimeUnlockCollege()
    {
        PlayerPrefs.SetInt(M_Functions.FirstUnlockCollege, 0);
    }
    #endregion

    #region levelWinnerInfo
    /// <summary>
    /// Writes five keys, each with the level number appended; the college is stored as its enum
    /// int.
    /// </summary>
    public static void setWinnerInfo(int level, M_Functions.WinnerInfo winnerInfo)
    {
        PlayerPrefs.SetString(M_Functions.WinnerName + level, winnerInfo.Name);
        PlayerPrefs.SetInt(M_Functions.WinnerScore + level, winnerInfo.score);
        PlayerPrefs.SetString(M_Functions.WinnerTime + level, winnerInfo.Time);
        PlayerPrefs.SetInt(M_Functions.WinnerCollege + level, (int)winnerInfo.College);
        PlayerPrefs.SetString(M_Functions.WinnerFBID + level, winnerInfo.WinnerFBID);
    }

    /// <summary>
    /// For a level with no stored winner, PlayerPrefs.GetString returns the null default, so Name,
    /// Time and WinnerFBID come back null while score and College are 0.
    /// </summary>
    public static M_Functions.WinnerInfo getWinnerInfo(int level)
    {
        return new M_Functions.WinnerInfo()
        {
            Name = PlayerPrefs.GetString(M_Functions.WinnerName + level, null),
            score = PlayerPrefs.GetInt(M_Functions.WinnerScore + level, 0),
            Time = PlayerPrefs.GetString(M_Functions.WinnerTime + level, null),
            College = (M_CollegeName)PlayerPrefs.GetInt(M_Functions.WinnerCollege + level, 0),
            WinnerFBID = PlayerPrefs.GetString(M_Functions.WinnerFBID + level, null),
        };
    }
    #endregion

    #region tools
    public static void setToolUnlockNum(int n)
    {
        PlayerPrefs.SetInt(M_Functions.Tools_UnclockNum, n);
    }

    public static int getToolUnlockNum()
    {
        // A stored count above 4, or test mode, means all five tools are unlocked, and the method
        // returns 5 without writing anything.
        int toolUnlockNum = PlayerPrefs.GetInt(M_Functions.Tools_UnclockNum, 0);
        if (toolUnlockNum > 4 || M_Functions.IsTestMod)
            return 5;

        // Playing exactly one of the unlock levels 7, 8, 10, 11 or 16 raises the stored count to
        // that level's tool number; the stored count is never lowered.
        switch (getMapLevel())
        {
            case 7:
                if (toolUnlockNum < 1)
                {
                    setToolUnlockNum(1);
                }
                break;
            case 8:
                if (toolUnlockNum < 2)
                {
                    setToolUnlockNum(2);
                }
                break;
            case 10:
                if (toolUnlockNum < 3)
                {
                    setToolUnlockNum(3);
                }
                break;
            case 11:
                if (toolUnlockNum < 4)
                {
                    setToolUnlockNum(4);
                }
                break;
            case 16:
                if (toolUnlockNum < 5)
                {
                    setToolUnlockNum(5);
                }
                break;
            default:
                break;
        }

        // A frontier past level 16 unlocks all five tools, even if the player never played the
        // unlock levels.
        if (toolUnlockNum < 5 && getLastLevel() > 16)
        {
            setToolUnlockNum(5);
        }

        // Re-reads the stored value so any raise made above is returned; for example, playing
        // level 10 with one tool unlocked returns 3.
        return PlayerPrefs.GetInt(M_Functions.Tools_UnclockNum, 0);
    }

    public static void CheckUnlockTools()
    {
        // getToolUnlockNum may already raise the count as a side effect before the frontier checks
        // here run.
        int lv_unlockNum = getToolUnlockNum();
        int LastLevel = getLastLevel();
        if (lv_unlockNum >= 5)
        {
            return;
        }
        else
        {
            // Only the first matching branch runs, picking the highest threshold the frontier has
            // passed; for example, frontier 12 with count 2 sets 4.
            if (lv_unlockNum < 5 && LastLevel > 16)
            {
                setToolUnlockNum(5);
            }
            else if (lv_unlockNum < 4 && LastLevel > 11)
            {
                setToolUnlockNum(4);
            }
            else if (lv_unlockNum < 3 && LastLevel > 10)
            {
                setToolUnlockNum(3);
            }
            else if (lv_unlockNum < 2 && LastLevel > 8)
            {
                setToolUnlockNum(2);
            }
            else if (lv_unlockNum < 1 && LastLevel > 7)
            {
                setToolUnlockNum(1);
            }
        }
    }

    public static void UseTool(M_Tool_Type m_type)
    {
        Debug.Log("UseTool:" + m_type);
        // Decrements the stored count and floors it at 0, so using a tool with none left stores 0.
        int count = getToolCount(m_type) - 1;
        if (count < 0) count = 0;
        PlayerPrefs.SetInt(M_Functions.Tools_Count + (int)m_type, count);

        // Only Hammer, FlyBroom and MagicCap send analytics; any other tool type is just
        // decremented. The sink events carry the level description from GetLevelInfo.
        switch (m_type)
        {
            case M_Tool_Type.Hammer:
                Glb<Aux_UnityAndroid>.Inst.umengEvent_Count(M_Functions.Event_Count_Tool_Hammer);
                FENNERAAgent.Instance.Event_Resource(
                    ResourceType.Hammer,
                    ResourceItemType.UseTool,
                    1,
                    ResourceEvent.Sink,
                    GetLevelInfo());
                break;
            case M_Tool_Type.FlyBroom:
                Glb<Aux_UnityAndroid>.Inst.umengEvent_Count(M_Functions.Event_Count_Tool_FlyBroom);
                FENNERAAgent.Instance.Event_Resource(
                    ResourceType.FlyBroom,
                    ResourceItemType.UseTool,
                    1,
                    ResourceEvent.Sink,
                    GetLevelInfo());
                break;
            case M_Tool_Type.MagicCap:
                Glb<Aux_UnityAndroid>.Inst.umengEvent_Count(M_Functions.Event_Count_Tool_MagicCap);
                FENNERAAgent.Instance.Event_Resource(
                    ResourceType.MagicCap,
                    ResourceItemType.UseTool,
                    1,
                    ResourceEvent.Sink, GetLevelInfo());
                break;
        }
    }

    public static void AddTool(M_Tool_Type m_type, int n, ResourceItemType itemType)
    {
        // No clamp is applied, so a negative n lowers the count and can take it below zero.
        int count = getToolCount(m_type) + n;
        PlayerPrefs.SetInt(M_Functions.Tools_Count + (int)m_type, count);
        // Source events carry the active scene name rather than the level description used when a
        // tool is spent.
        switch (m_type)
        {
            case M_Tool_Type.Hammer:
                FENNERAAgent.Instance.Event_Resource(
                    ResourceType.Hammer,
                    itemType,
                    n,
                    ResourceEvent.Resource,
                    UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
                break;
            case M_Tool_Type.FlyBroom:
                FENNERAAgent.Instance.Event_Resource(
                    ResourceType.FlyBroom,
                    itemType,
                    n,
                    ResourceEvent.Resource,
                    UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
                break;
            case M_Tool_Type.MagicCap:
                FENNERAAgent.Instance.Event_Resource(
                    ResourceType.MagicCap,
                    itemType,
                    n,
                    ResourceEvent.Resource,
                    UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
                break;
        }
    }

    public static void ResetTool(M_Tool_Type m_type, int n)
    {
        PlayerPrefs.SetInt(M_Functions.Tools_Count + (int)m_type, n);
    }

    public static int getToolCount(M_Tool_Type m_type)
    {
        // A fresh save starts with two of each tool.
        return PlayerPrefs.GetInt(M_Functions.Tools_Count + (int)m_type, 2);
    }
    /// <summary>
    /// Free-use seconds left for a tool: stored start stamp + stored duration - now. For example,
    /// start 1000, duration 300 and now 1100 give 200. A missing stamp gives 0.
    /// </summary>
    public static int GetToolFreeTimeLeft(M_Tool_Type type)
    {
        string stampstr = GetToolFreeTimeStamp(type);
        if (stampstr == string.Empty)
            return 0;

        // Both stamps are parsed as longs, so a malformed stored string throws FormatException.
        long timestamp = long.Parse(stampstr);
        long nowstamp = long.Parse(M_Functions.GetTimeStamp());
        long timeleft = timestamp + GetToolFreeTime(type) - nowstamp;
        // On expiry the keys are cleared when a duration is stored, so the next query sees no
        // stamp.
        if (timeleft <= 0) {
            if (GetToolFreeTime(type) != 0) {
                ClearToolFreeTime(type);
            }
            return 0;
        }

        // Capped at a quarter of DayOnSeconds.
        if (timeleft > M_Functions.DayOnSeconds / 4)
            return (int)M_Functions.DayOnSeconds / 4;

        return int.Parse(timeleft.ToString());
    }

    static string GetToolFreeTimeStamp(M_Tool_Type type)
    {
        return PlayerPrefs.GetString("March3_ToolFreeTimeStamp_" + type, string.Empty);
    }

    /// <summary>
    /// The order matters. AddToolFreeTime first measures the time still left against the old stamp,
    /// and only then is the stamp moved to now. Leftover time therefore carries into the new
    /// window; for example, 200 left plus 600 added gives 800 from now.
    /// </summary>
    public static void SetToolFreeTimeStamp(M_Tool_Type type, int AddTimeInSeconds)
    {
        AddToolFreeTime(type, AddTimeInSeconds);
        PlayerPrefs.SetString("March3_ToolFreeTimeStamp_" + type, M_Functions.GetTimeStamp());
    }

    static void AddToolFreeTime(M_Tool_Type type, int timeInSeconds)
    {
        timeInSeconds += GetToolFreeTimeLeft(type);
        // The combined duration is capped at a quarter of DayOnSeconds, the same cap the getter
        // uses.
        if (timeInSeconds > M_Functions.DayOnSeconds / 4)
            timeInSeconds = (int)M_Functions.DayOnSeconds / 4;

        PlayerPrefs.SetInt("March3_ToolFreeTimeInSeconds_" + type, timeInSeconds);
    }

    static int GetToolFreeTime(M_Tool_Type type)
    {
        return PlayerPrefs.GetInt("March3_ToolFreeTimeInSeconds_" + type, 0);
    }

    static void ClearToolFreeTime(M_Tool_Type type)
    {
        // Both keys are removed, so GetToolFreeTimeStamp returns an empty string and the tool
        // reads as having no free time.
        PlayerPrefs.DeleteKey("March3_ToolFreeTimeInSeconds_" + type);
        PlayerPrefs.DeleteKey("March3_ToolFreeTimeStamp_" + type);
    }
    #endregion

    #region unlimit life
    /// <summary>
    /// Active while the stored start stamp plus duration is still ahead of now.
    /// </summary>
    public static bool IsLifeUnlimited()
    {
        string stampstr = GetUnlimitedLivesTimeStamp();
        if (stampstr == string.Empty)
            return false;

        long timestamp = long.Parse(stampstr);
        long nowstamp = long.Parse(M_Functions.GetTimeStamp());
        long timeleft = timestamp + GetUnlimitedLivesTime() - nowstamp;
        // When the window has just expired and a duration is still stored, the keys are cleared,
        // hearts are refilled to 5, and UpdateHeart resets the cooldown state for a full stock.
        if (timeleft <= 0) {
            if (GetUnlimitedLivesTime() != 0) {
                ClearUnlimitedLivesTime();
                setHeart(5);
                UpdateHeart();
            }
            return false;
        }

        return true;
    }

    /// <summary>
    /// As with tool free time, the remaining time is added before the stamp moves to now, so an
    /// active window is extended rather than restarted.
    /// </summary>
    public static void SetUnlimitedLivesTimeStamp(int AddTimeInSeconds)
    {
        AddUnlimitedLivesTime(AddTimeInSeconds);
        PlayerPrefs.SetString("March3_UnlimitedLivesTimeStamp", M_Functions.GetTimeStamp());
    }

    static string GetUnlimitedLivesTimeStamp()
    {
        return PlayerPrefs.GetString("March3_UnlimitedLivesTimeStamp", string.Empty);
    }

    static void AddUnlimitedLivesTime(int timeInSeconds)
    {
        // Reads the time left through GetLifeUnlimitedTimeLeft, which can itself clear an expired
        // window and refill hearts before the new duration is stored.
        PlayerPrefs.SetInt("March3_UnlimitedLivesTimeInSeconds", GetLifeUnlimitedTimeLeft() + timeInSeconds);
    }

    static int GetUnlimitedLivesTime()
    {
        return PlayerPrefs.GetInt("March3_UnlimitedLivesTimeInSeconds", 0);
    }

    static void ClearUnlimitedLivesTime()
    {
        PlayerPrefs.DeleteKey("March3_UnlimitedLivesTimeInSeconds");
        PlayerPrefs.DeleteKey("March3_UnlimitedLivesTimeStamp");
    }

    public static int GetLifeUnlimitedTimeLeft()
    {
        string stampstr = GetUnlimitedLivesTimeStamp();
        if (stampstr == string.Empty)
            return 0;

        long timestamp = long.Parse(stampstr);
        long nowstamp = long.Parse(M_Functions.GetTimeStamp());
        long timeleft = timestamp + GetUnlimitedLivesTime() - nowstamp;
        if (timeleft <= 0) {
            if (GetUnlimitedLivesTime() != 0) {
                ClearUnlimitedLivesTime();
                setHeart(5);
                UpdateHeart();
            }
            return 0;
        }

        // The returned value is capped at one hundred times DayOnSeconds.
        if (timeleft > M_Functions.DayOnSeconds * 100)
            return (int)M_Functions.DayOnSeconds * 100;

        return int.Parse(timeleft.ToString());
    }

    /// <summary>
    /// Returns null when there is no stamp or the window has expired, with the same clean-up and
    /// heart refill as above.
    /// </summary>
    public static string GetLifeUnlimitedTime()
    {
        string stampstr = GetUnlimitedLivesTimeStamp();
        if (stampstr == string.Empty)
            return null;

        long timestamp = long.Parse(stampstr);
        long nowstamp = long.Parse(M_Functions.GetTimeStamp());
        long timeleft = timestamp + GetUnlimitedLivesTime() - nowstamp;
        if (timeleft <= 0) {
            if (GetUnlimitedLivesTime() != 0) {
                ClearUnlimitedLivesTime();
                setHeart(5);
                UpdateHeart();
            }
            return null;
        }

        // Splits the remaining seconds into seconds, minutes, hours within the day, and whole
        // days.
        long second = timeleft % 60;
        long mi = (timeleft / 60) % 60;
        long h = (timeleft / 3600) % 24;
        long d = timeleft / 3600 / 24;

        string str = string.Empty;

        // More than 99 days shows a fixed 99D23H. At least one day shows days and hours, for
        // example 90061 → "1D1H". At least one hour shows unpadded hours and minutes, for example
        // 3725 → "1H2M". Anything shorter shows zero-padded mm:ss, for example 125 → "02:05".
        if (d > 99) {
            str = "99D23H";
        } else if (d > 0) {
            str = d + "D" + h + "H";
        } else if (h > 0) {
            str = h + "H" + mi + "M";
        } else {
            if (mi < 10)
                str += "0";

            str += mi + ":";

            if (second < 10)
                str += "0";

            str += second;
        }

        return str;
    }
    #endregion

    #region PreItem
    public static void SetPreItemUnlock(int n)
    {
        // Only raises the unlocked count; a lower or equal n is ignored.
        if (n > GetPreItemUnlock())
            PlayerPrefs.SetInt("PreItemUnlock", n);
    }

    public static int GetPreItemUnlock()
    {
        // Test mode reports all four pre-game items as unlocked without changing the stored value.
        if (M_Functions.IsTestMod)
            return 4;

        return PlayerPrefs.GetInt("PreItemUnlock", 0);
    }

    public static void CheckPreitem()
    {
        int index_lv = GetPreItemUnlock();
        // Once all four are unlocked there is nothing left to check.
        if (index_lv == 4)
            return;
        int topLevel = getLastLevel();
        // Unlocks by frontier: 24 or more gives 4, 20 gives 3, 13 gives 2 and 6 gives 1. For
        // example, frontier 15 unlocks 2; SetPreItemUnlock never lowers the count.
        if (topLevel >= 24)
        {
            SetPreItemUnlock(4);
        }
        else if (topLevel >= 20)
        {
            SetPreItemUnlock(3);
        }
        else if (topLevel >= 13)
        {
            SetPreItemUnlock(2);
        }
        else if (topLevel >= 6)
        {
            SetPreItemUnlock(1);
        }
    }

    // 1/2/3/4
    public static void AddPreItem(int index, int count)
    {
        // Indexes outside 1 to 4 are ignored without effect.
        if (index < 1 || index > 4)
            return;
        string key = "March3_PreItem" + index;
        PlayerPrefs.SetInt(key, GetPreItem(index) + count);
    }

    public static void UsePreItem(int index)
    {
        // Stores one less than the current count under the same key AddPreItem uses.
        PlayerPrefs.SetInt("March3_PreItem" + index, GetPreItem(index) - 1);
    }

    // 1/2/3/4
    public static int GetPreItem(int index)
    {
        // A fresh save starts with two of each pre-game item.
        int states = PlayerPrefs.GetInt("March3_PreItem" + index, 2);
        return states;
    }

    #endregion

    #region AD
    /// <summary>
    /// The CN version always reports ads off; elsewhere ads default to on.
    /// </summary>
    public static bool GetIsPlayAds()
    {
        // 高价  普通视频关闭
        if (M_Functions.IsVersion_CN)
            return false;

        return M_Functions.IntToBool(PlayerPrefs.GetInt("March3_IsPlayAds", 1));
    }

    public static void SetIsPlayAds(bool TorF)
    {
        // 广告关闭  设置计时初始时间
        if (!TorF) {
            // Turning ads off records when the no-ads window began and hides the banner; turning
            // them on only writes the flag.
            SetNoAdsTimeStamp();
            Glb<Aux_UnityAndroid>.Inst.showAdBanner(false, true);
        }

        PlayerPrefs.SetInt("March3_IsPlayAds", M_Functions.BoolToInt(TorF));
    }

    static void SetNoAdsTimeStamp()
    {
        PlayerPrefs.SetString("March3_UnlimitedLivesTimeStamp", M_Functions.GetTimeStamp());
    }

    static string GetNoAdsTimeStamp()
    {
        return PlayerPrefs.GetString("March3_UnlimitedLivesTimeStamp", string.Empty);
    }

    /// <summary>
    /// A missing stamp, or a window that has run past m_NoAdsTime, turns ads back on and returns
    /// true. While the window runs it returns false.
    /// </summary>
    static bool CheckNoAdsTimeLeft()
    {
        string stampstr = GetNoAdsTimeStamp();
        if (stampstr == string.Empty) {
            // 第一次进入游戏
            SetIsPlayAds(true);
            return true;
        }

        long timestamp = long.Parse(stampstr);
        long nowstamp = long.Parse(M_Functions.GetTimeStamp());
        long timeleft = timestamp + m_NoAdsTime - nowstamp;
        if (timeleft <= 0) {
            // 广告关闭时间结束  恢复正常
            SetIsPlayAds(true);
            return true;
        }

        // A remaining time longer than the whole window means the stored stamp lies in the future,
        // so the window restarts from now.
        if (timeleft > m_NoAdsTime) {
            // 系统时间更改
            SetNoAdsTimeStamp();
        }

        return false;
    }
    /// <summary>
    /// Length of the no-ads window, in the units of M_Functions.GetTimeStamp.
    /// </summary>
    static long m_NoAdsTime = 604800;
    #endregion

    #region Loading Text
    public static void SetLoadingIndex(int index)
    {
        // 记录当前读取的文本序号
        PlayerPrefs.SetInt("March_3_LoadingIndex", index);
    }

    public static int GetLoadingIndex()
    {
        return PlayerPrefs.GetInt("March_3_LoadingIndex", 0);
    }
    #endregion

    #region free turn reward

    static int GetTurnRewardTime()
    {
        return PlayerPrefs.GetInt("TurnRewardTime", 0);
    }

    static void SetTurnRewardTime(int time)
    {
        PlayerPrefs.SetInt("TurnRewardTime", time);
    }
    public static bool CanDailyBonusShow = false;
    /// <summary>
    /// True only when the frontier has reached the daily bonus start level, the current day index
    /// is later than the last claimed day, and CanDailyBonusShow has been set by other code.
    /// </summary>
    public static bool CheckFreeTurnReward()
    {
        if (getLastLevel() < Vals.Inst._dailyBonusStartLevel)
        {
            return false;
        }

        long longTimeStamp = M_Functions.GetTimeStampToInt64();

        // The day index is the timestamp divided by DayOnSeconds, so two calls on the same day
        // index compare equal.
        string timeStampStr = (longTimeStamp / M_Functions.DayOnSeconds).ToString();

        int timeStampDay = int.Parse(timeStampStr);

        if (timeStampDay > GetTurnRewardTime())
        {
            if (CanDailyBonusShow)
            {
                return true;
            }
            return false;
        }
        return false;
    }

    static void SetDailyBonusClaimed()
    {
        long longTimeStamp = M_Functions.GetTimeStampToInt64();

        string timeStampStr = (longTimeStamp / M_Functions.DayOnSeconds).ToString();

        int timeStampDay = int.Parse(timeStampStr);

        // Storing today's index makes CheckFreeTurnReward return false until the day index
        // advances.
        SetTurnRewardTime(timeStampDay);
    }

    #endregion

    #region gold chest

    /// <summary>
    /// Day index on which the last gold chest was started.
    /// </summary>
    static int GoldChestTimerInDay
    {
        get
        {
            return PlayerPrefs.GetInt("GoldChestTimerInDay", 0);
        }
        set
        {
            PlayerPrefs.SetInt("GoldChestTimerInDay", value);
        }
    }

    /// <summary>
    /// Run-only; it holds -10 until CheckGoldChestReady starts a chest, and GoldChestLevels reads
    /// it.
    /// </summary>
    static int goldChestStartLevel = -10;

    public static bool CheckGoldChestReady()
    {
        // Needs the configured start level and at least 10 levels remaining before the end of the
        // content.
        if (getLastLevel() < Vals.Inst._GoldChestStartLevel)
        {
            return false;
        }

        if (Vals.Inst._totalLevelCount - getLastLevel() < 10)
        {
            return false;
        }

        long longTimeStamp = M_Functions.GetTimeStampToInt64();

        string timeStampStr = (longTimeStamp / M_Functions.DayOnSeconds).ToString();

        int timeStampDay = int.Parse(timeStampStr);

        // A new day starts a chest at the level after the frontier and computes its three target
        // levels.
        if (timeStampDay > GoldChestTimerInDay)
        {
            goldChestStartLevel = getLastLevel() + 1;

            // If the first target falls in a later chapter than the frontier, the day is not
            // recorded and the check fails. For example, with 30-level chapters, frontier 28 and
            // first target 31, index 1 exceeds 0.
            int lvIndex = (GoldChestLevels()[0] - 1) / M_Functions.LevelsOfOneChapter;
            int curlvIndex = (getLastLevel() - 1) / M_Functions.LevelsOfOneChapter;

            if (lvIndex > curlvIndex)
            {
                return false;
            }

            // Recording the day makes CheckGoldChestCanShow true for the rest of this day index
            // and stops a second start.
            GoldChestTimerInDay = timeStampDay;

            return true;
        }
        return false;
    }

    public static bool CheckGoldChestCanShow()
    {
        if (getLastLevel() < Vals.Inst._GoldChestStartLevel)
        {
            return false;
        }

        long longTimeStamp = M_Functions.GetTimeStampToInt64();

        string timeStampStr = (longTimeStamp / M_Functions.DayOnSeconds).ToString();

        int timeStampDay = int.Parse(timeStampStr);

        // Showable only during the same day index on which the chest was started.
        if (timeStampDay == GoldChestTimerInDay)
        {
            return true;
        }


        return false;
    }

    public static int[] GoldChestLevels()
    {
        // Three targets spaced 4 levels apart from the start level, each moved forward past
        // unsuitable levels.
        int[] lvs = new int[3];

        lvs[0] = GetChestLevel(goldChestStartLevel);
        lvs[1] = GetChestLevel(goldChestStartLevel + 4);
        lvs[2] = GetChestLevel(goldChestStartLevel + 8);

        return lvs;
    }

    static int GetChestLevel(int Level)
    {
        // Skips levels that already have an icon in Map_Sources and levels that open a chapter
        // (Level % LevelsOfOneChapter == 1), stopping at the first level with neither.
        while (Map_Sources._Inst.GetLevelIcon(Level) != null || (Level % M_Functions.LevelsOfOneChapter == 1))
        {
            Level++;
            continue;
        }

        return Level;
    }

    public static int GoldChestTimeLeft()
    {
        if (CheckGoldChestCanShow())
        {
            // Seconds until the current day index ends: DayOnSeconds minus the seconds already
            // elapsed in this day.
            return (int)(M_Functions.DayOnSeconds - M_Functions.GetTimeStampToInt64() % M_Functions.DayOnSeconds);
        }

        return 0;
    }

    public static string GetGoldChestTimerInfo()
    {
        int timeLeft = GoldChestTimeLeft();

        // Gives an empty string when the chest is not showable or no time is left.
        if (timeLeft <= 0)
        {
            return string.Empty;
        }
        StringBuilder timeInfo = new StringBuilder();
        // Hours appear only when at least one hour remains, zero-padded to two digits; for
        // example, 3725 → "01:02:05" and 125 → "02:05".
        int time = timeLeft / 3600;
        if (time > 0)
        {
            if (time < 10)
                timeInfo.Append("0");
            timeInfo.Append(time);

            timeInfo.Append(":");
        }

        time = timeLeft / 60 % 60;

        if (time < 10)
            timeInfo.Append("0");
        timeInfo.Append(time);

        timeInfo.Append(":");

        time = timeLeft % 60;
        if (time < 10)
            timeInfo.Append("0");
        timeInfo.Append(time);

        return timeInfo.ToString();
    }
    #endregion

    public static float GetLevelCollectionRate(int level)
    {
        // Picks the table row by level tier (up to 20 → 0, 21 to 50 → 1, above 50 → 2) and the
        // column by the stored fail count, which SetLevelEnd keeps between 0 and 5.
        int partIndex = 0;
        if (level > 50)
        {
            partIndex = 2;
        }
        else if (level > 20)
        {
            partIndex = 1;
        }
        return M_Functions.CollectionRateChange_FailTime[partIndex, PlayerPrefs.GetInt("LevelFailTime_" + level, 0)];
    }

    public static void SetLevelEnd(int level, bool isFail = false)
    {
        if (!isFail)
        {
            // 第一次胜利时预遍历打开的关卡，第2-5次打开关卡不需要
            if (level == getLastLevel() - 1)
            {
                StringBuilder eventStr = new StringBuilder();
                eventStr.Append(M_Functions.Event_Values_FailTimes_Pass);
                eventStr.Append("stage");
                // The event name is the pass prefix + "stage" + a block index of ten chapters +
                // ":level_" + the level.
                eventStr.Append((level - 1) / (M_Functions.LevelsOfOneChapter * 10));
                eventStr.Append(":level_");
                eventStr.Append(level);
                Glb<Aux_UnityAndroid>.Inst.GAEvent(eventStr.ToString(), PlayerPrefs.GetInt("LevelFailTime_" + level, 0));
            }
            // Every win clears the level's fail count, so the collection rate returns to the first
            // column.
            PlayerPrefs.DeleteKey("LevelFailTime_" + level);
        }
        else
        {
            // Failures are counted up to 5; further failures leave the stored count at 5.
            int count_level = PlayerPrefs.GetInt("LevelFailTime_" + level, 0) + 1;
            if (count_level < 6)
            {
                PlayerPrefs.SetInt("LevelFailTime_" + level, PlayerPrefs.GetInt("LevelFailTime_" + level, 0) + 1);
            }
        }
    }

    //add for rw offers
    #region rw first gift
    public static bool rwIsFirstGift
    {
        get
        {
            // Defaults to true until set false.
            return PlayerPrefs.GetInt("rIsFirstGift", 1) == 1;
        }
        set
        {
            if (value) {
                PlayerPrefs.SetInt("rIsFirstGift", 1);
            } else {
                PlayerPrefs.SetInt("rIsFirstGift", 0);
            }
        }
    }
    #endregion

    #region IsGuide
    public static bool isGuideOpened(int level)
    {
        // One flag per level under guide_<level>; it stays set once guideEnd writes it.
        string key = string.Format("guide_{0}", level);
        return PlayerPrefs.GetInt(key, 0) != 0;
    }

    public static void guideEnd(int level)
    {
        string key = string.Format("guide_{0}", level);
        PlayerPrefs.SetInt(key, 1);
    }

    #endregion

    #region cheap offer

    public static bool rwHasCheapOffer
    {
        get
        {
            // Below the VIP start level this always reports false, whatever is stored; above it
            // the offer defaults to available.
            int testLevel = getLastLevel();
            if (testLevel < Vals.Inst._VIPStartLevel)
            {
                return false;
            }

            return PlayerPrefs.GetInt("rwHasCheapOffer", 1) == 1;
        }

        set
        {
            PlayerPrefs.SetInt("rwHasCheapOffer", value ? 1 : 0);
        }
    }

    #endregion

    #region free turn reward

    public static int GetDailyBonusID()
    {
        return PlayerPrefs.GetInt("DailyBonusID", 0);
    }

    public static void SetDailyBonusID(int ID)
    {
        // Records today's day index as claimed before saving the ID, so the daily bonus check
        // fails until the next day.
        SetDailyBonusClaimed();

        PlayerPrefs.SetInt("DailyBonusID", ID);
    }

    public static int[] GetBonusTypes()
    {
        // One entry per bonus box; boxes never set read as 0.
        int[] IDs = new int[M_Functions.BonusBoxCount];

        for (int i = 0; i < M_Functions.BonusBoxCount; ++i)
        {
            IDs[i] = PlayerPrefs.GetInt("BonusTypes" + i, 0);
        }

        return IDs;
    }

    public static void SetBonusTypes(int id, BonusType type)
    {
        PlayerPrefs.SetInt("BonusTypes" + id, (int)type);
    }

    public static void ResetBonusTypes()
    {
        for (int i = 0; i < M_Functions.BonusBoxCount; ++i)
        {
            PlayerPrefs.SetInt("BonusTypes" + i, 0);
        }
    }

    #endregion

    #region Fabulous

    public static void SetWinLevel(int Level)
    {
        // Counts consecutive wins that are on the frontier level or on composite activity ids,
        // which exceed 10000; any other win resets the count to 0.
        if (Level == getLastLevel() || Level > 10000)
        {
            PlayerPrefs.SetInt("WinTime", PlayerPrefs.GetInt("WinTime", 0) + 1);
        }
        else
        {
            PlayerPrefs.SetInt("WinTime", 0);
        }
    }

    public static bool GetIsReadyToShowFabulous()
    {
        // Never shown in the CN version, below level 15, or after the player has clicked five
        // stars.
        if (M_Functions.IsVersion_CN)
        {
            return false;
        }

        if (getLastLevel() < 15)
        {
            return false;
        }

        if (IsPlayerClickFiveStar)
        {
            return false;
        }

        // Reading this property also updates the stored streak as a side effect.
        int DayPlayed = ContinuousPlayingDays;

        int showTimes = PlayerPrefs.GetInt(M_Functions.LastFabulousShowTimes, 0);

        // The gap between shows grows with each show: after n shows, at least n × DayOnSeconds
        // must pass on the heart timestamp. The first check passes at once, since 0 shows need no
        // gap.
        if (getTimeStamp() - PlayerPrefs.GetFloat("LastFabulousShow", 0) < M_Functions.DayOnSeconds * showTimes)
        {
            return false;
        }

        // Also needs at least two counted wins and a streak of consecutive days at least as long
        // as the number of earlier shows.
        if (PlayerPrefs.GetInt("WinTime", 0) >= 2
            && DayPlayed >= PlayerPrefs.GetInt(M_Functions.LastFabulousShowTimes, 0))
        {
            // A successful check resets the win count, stamps the show time and increments the
            // show count, so the next show waits longer.
            PlayerPrefs.SetInt("WinTime", 0);
            PlayerPrefs.SetFloat("LastFabulousShow", getTimeStamp());
            PlayerPrefs.SetInt(M_Functions.LastFabulousShowTimes, PlayerPrefs.GetInt(M_Functions.LastFabulousShowTimes, 0) + 1);
            return true;
        }
        else
        {
            return false;
        }
    }

    public static bool IsPlayerClickFiveStar
    {
        get
        {
            return PlayerPrefs.GetInt("FabulousClick5Star", 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("FabulousClick5Star", value ? 1 : 0);
        }
    }

    public static int ContinuousPlayingDays
    {
        get
        {
            long longTimeStamp = M_Functions.GetTimeStampToInt64();

            string timeStampStr = (longTimeStamp / M_Functions.DayOnSeconds).ToString();

            int timeStampDay = int.Parse(timeStampStr);

            int recordStampday = PlayerPrefs.GetInt("lastContinuousPlayingDay", 0);

            // Same day: no change. The following day: the streak grows by one and the day is
            // recorded. A later day: the streak resets to 0 and the day is recorded. An earlier
            // day, after a clock change: the streak resets but the recorded day stays.
            if (timeStampDay == recordStampday)
            {
                //无操作
            }
            else if (timeStampDay == recordStampday + 1)
            {
                PlayerPrefs.SetInt("ContinuousPlayingDays", PlayerPrefs.GetInt("ContinuousPlayingDays", 0) + 1);
                PlayerPrefs.SetInt("lastContinuousPlayingDay", timeStampDay);
            }
            else if (timeStampDay > recordStampday + 1)
            {
                PlayerPrefs.SetInt("lastContinuousPlayingDay", timeStampDay);
                PlayerPrefs.SetInt("ContinuousPlayingDays", 0);
            }
            else if (timeStampDay < recordStampday)
            {
                //改系统时间不做任何处理
                PlayerPrefs.SetInt("ContinuousPlayingDays", 0);
            }

            return PlayerPrefs.GetInt("ContinuousPlayingDays", 0);
        }

        set
        {
            // Only 0 has an effect: it zeroes the recorded day, so the next read sees a gap and
            // resets the streak, unless the day index is exactly 1.
            if (value == 0) {
                PlayerPrefs.SetInt("lastContinuousPlayingDay", 0);
                PlayerPrefs.GetInt("ContinuousPlayingDays", 0);
            }
        }
    }

    #endregion

    #region GoldPack
    static int GetTodaysGoldPackTimes()
    {
        // Gold packs left in the current cycle, defaulting to 2.
        return PlayerPrefs.GetInt("TodaysGoldPackTimes", 2);
    }
    static void SetTodaysGoldPackTime(int timeLeft)
    {
        PlayerPrefs.SetInt("TodaysGoldPackTimes", timeLeft);
    }

    public static int GetGoldPackLevel()
    {
        int GoldPackLevel = PlayerPrefs.GetInt("GoldPackLevel", 0);

        // When no target is stored, it aims 5 levels past the frontier without crossing a chapter
        // end. With 30-level chapters, frontier 27 gives remainder 27 > 25 and rounds up to 30,
        // while frontier 12 gives 17.
        if (GoldPackLevel == 0)
        {
            GoldPackLevel = getLastLevel();

            int tempLV = GoldPackLevel % M_Functions.LevelsOfOneChapter;

            if (tempLV > M_Functions.LevelsOfOneChapter - 5)
            {
                GoldPackLevel += M_Functions.LevelsOfOneChapter - tempLV;
            }
            else
            {
                GoldPackLevel += 5;
            }
        }

        // Written on every call, so the first chosen target stays fixed until its key is deleted.
        PlayerPrefs.SetInt("GoldPackLevel", GoldPackLevel);

        return GoldPackLevel;
    }

    public static long GetGoldPackStartTime()
    {
        // A missing start time is set to now on first read, which starts the pack's countdown.
        long time = long.Parse(PlayerPrefs.GetString("GoldPackStartTime", "0"));

        if (time == 0)
        {
            time = M_Functions.GetTimeStampToInt64();

            PlayerPrefs.SetString("GoldPackStartTime", time.ToString());
        }

        return time;
    }

    public static int GetGoldPackLeftTime()
    {
        // Window length is two halfHourOnSeconds; the remainder is floored at 0.
        int timeLeft = M_Functions.halfHourOnSeconds*2 - (int)(M_Functions.GetTimeStampToInt64() - GetGoldPackStartTime());

        if (timeLeft < 0)
        {
            timeLeft = 0;
        }

        return timeLeft;
    }

    public static bool GetIsGoldPackReady()
    {
        bool state = false;

        // Requires frontier level 19 or later and at least two levels remaining before the end of
        // the content.
        if (getLastLevel() < 19 || getLastLevel() + 2 > Vals.Inst._totalLevelCount)
        {
            return state;
        }

        // Ready while inside the window with packs left. Once more than 72000 have passed since
        // the start, the target, the count and the start time are deleted, so the next reads pick
        // a new target, restore 2 packs and restart the clock. Between those two it reports not
        // ready.
        if (M_Functions.GetTimeStampToInt64() - GetGoldPackStartTime() < M_Functions.halfHourOnSeconds*2
            && GetTodaysGoldPackTimes() > 0)
        {
            state = true;
        }
        else if (M_Functions.GetTimeStampToInt64() - GetGoldPackStartTime() > 72000)
        {
            PlayerPrefs.DeleteKey("TodaysGoldPackTimes");
            PlayerPrefs.DeleteKey("GoldPackLevel");
            PlayerPrefs.DeleteKey("GoldPackStartTime");

            state = true;
        }

        return state;
    }

    public static void GoldPackOut(bool isTimeOut)
    {
        // 超时
        if (isTimeOut)
        {
            // A timeout uses up the cycle's remaining packs.
            SetTodaysGoldPackTime(0);
        }
        else
        {
            // 获得金币按钮被点击
            SetTodaysGoldPackTime(GetTodaysGoldPackTimes() - 1);
            // After a claim with packs still left, the target and start time are cleared so the
            // next pack picks a new level and a new window.
            if (GetTodaysGoldPackTimes() > 0)
            {
                PlayerPrefs.DeleteKey("GoldPackLevel");
                PlayerPrefs.DeleteKey("GoldPackStartTime");
            }
        }
    }
    #endregion

    /// <summary>
    /// 记录冷却开始时间
    /// </summary>
    public static void resetRewardAdsCDTime(AdsCDType m_type)
    {
        // Stores the cooldown start per ad type, keyed by the enum's int value.
        PlayerPrefs.SetString("RewardAdsCDTime" + (int)m_type, M_Functions.GetTimeStamp());
    }
    /// <summary>
    /// 获得剩余冷却时间
    /// </summary>
    public static int GetRewardAdsCDTime(AdsCDType m_type)
    {
        // Remaining seconds are the cooldown length minus the elapsed time, for example 300 - 120
        // = 180. The result is 0 when no stamp exists, the cooldown is over, or the stamp lies in
        // the future.
        int left_time = 0;
        // 上一次记录
        long timestamp = long.Parse(PlayerPrefs.GetString("RewardAdsCDTime" + (int)m_type, "0"));
        if (timestamp != 0)
        {
            // 现在时间
            long nowstamp = M_Functions.GetTimeStampToInt64();
            // 剩余时间
            long timeleft = nowstamp - timestamp;

            if (timeleft >= 0 && timeleft <= M_Functions.AdsCDTimeInSeconds)
            {
                timeleft = M_Functions.AdsCDTimeInSeconds - timeleft;
                left_time = (int)timeleft;
            }
        }

        return left_time;
    }

    /// <summary>
    /// 得到当前预付礼包广告剩余次数
    /// </summary>
    public static int GetPreGiftAdsCount()
    {
        // Defaults to three uses.
        return PlayerPrefs.GetInt("PreGiftAdsTime", 3);
    }
    /// <summary>
    /// 预付礼包广告次数-1
    /// </summary>
    public static void UsePreGiftAds()
    {
        // Using the last one starts that ad type's cooldown.
        PlayerPrefs.SetInt("PreGiftAdsTime", GetPreGiftAdsCount() - 1);
        if (GetPreGiftAdsCount() < 1)
        {
            resetRewardAdsCDTime(AdsCDType.Ads_PreGift);
        }
    }
    /// <summary>
    /// 预付礼包广告次数刷新至3
    /// </summary>
    public static void ResetPreGiftAdsCount()
    {
        PlayerPrefs.SetInt("PreGiftAdsTime", 3);
    }

    #region Task States

    public static bool IsTaskOpen
    {
        get
        {
            // Latches open once the frontier passes the task start level, or sits on it with the
            // new-level flag off; this getter never closes it again.
            bool isOpen = M_Functions.IntToBool(PlayerPrefs.GetInt("IsTaskOpen", 0));
            if (!isOpen)
            {
                if (getLastLevel() > Vals.Inst._taskStartLevel
                || getLastLevel() == Vals.Inst._taskStartLevel && !getIsOpenNewLevel())
                {
                    PlayerPrefs.SetInt("IsTaskOpen", 1);
                    isOpen = true;
                }
            }

            return isOpen;
        }
    }


    public static bool IfHasShowTaskToday
    {
        get
        {
            return true;
        }

        set
        {
            // Stores the value as an int.
            PlayerPrefs.SetInt("HasShowTaskToday", M_Functions.BoolToInt(value));
        }
    }

    public static int GiftLevel
    {
        get
        {
            // Defaults to 0.
            return PlayerPrefs.GetInt("march3_giftLevel", 0);
        }

        set
        {
            PlayerPrefs.SetInt("march3_giftLevel", value);
        }
    }
    #endregion Task

    #region Playing Level Info


    /// <summary>
    /// 当前关卡失败次数
    /// </summary>
    public static int FailTimes
    {
        get
        {
            // Replaying an older level always reports 0 failures, and the setter writes only while
            // the current level is the frontier, so the count tracks the frontier level alone.
            if (getLastLevel() > getMapLevel())
            {
                return 0;
            }
            return PlayerPrefs.GetInt("LastLevelFailTimes", 0);
        }

        set
        {
            if (getLastLevel() == getMapLevel())
            {
                PlayerPrefs.SetInt("LastLevelFailTimes", value);
            }
        }
    }
    #endregion


    #region Game Map Info

    public static int GameMapID
    {
        get
        {
            return PlayerPrefs.GetInt("march3_GameMapID", 0);
        }

        set
        {
            // Clamped to the last chapter index, total levels / LevelsOfOneChapter - 1; for
            // example, 300 levels in chapters of 30 allow at most 9.
            if (value > Vals.Inst._totalLevelCount / M_Functions.LevelsOfOneChapter - 1)
            {
                value = Vals.Inst._totalLevelCount / M_Functions.LevelsOfOneChapter - 1;
            }

            PlayerPrefs.SetInt("march3_GameMapID", value);
        }
    }

    public static bool IsMapLoadToTop
    {
        get
        {
            // True only when the stored value is exactly 1.
            return PlayerPrefs.GetInt("march3_GameMapLoadToTop", 0) == 1;
        }

        set
        {
            PlayerPrefs.SetInt("march3_GameMapLoadToTop", M_Functions.BoolToInt(value));
        }
    }

    public static bool IsNewItemUnlock
    {
        get
        {
            // Returns true while the key is unset or stored as 0.
            return PlayerPrefs.GetInt("march3_IsNewItemUnlock", 0) == 0;
        }

        set
        {
            PlayerPrefs.SetInt("march3_IsNewItemUnlock", M_Functions.BoolToInt(value));
        }
    }
    #endregion

    #region testUseFunctions
    /// <summary>
    /// Plain holder of five string fields with no behaviour of its own.
    /// </summary>
    public class MessageInfo
    {
        public string Type;
        public string Name;
        public string FBID;
        public string ReQuestID;
        public string Message;
    }

    static ArrayList M_Messages = new ArrayList();

    #region buyMoves

    /// <summary>
    /// Gets the state of buying steps(one click two steps).
    /// </summary>
    /// <returns></returns>
    public static bool GetBuyMovesIsLookAds()
    {
        // Only a stored 1 counts as true, and the setter takes a raw int rather than a bool.
        return PlayerPrefs.GetInt(M_Functions.BuyMovesIsLookAds, 0) == 1;
    }
    /// <summary>
    /// Sets the state of buying steps.
    /// </summary>
    /// <param name="isLook"></param>
    public static void SetBuyMovesIsLookAds(int isLook)
    {
        PlayerPrefs.SetInt(M_Functions.BuyMovesIsLookAds, isLook);
    }
    #endregion

    #endregion

    #region New VIP Functions

    public static VIPState GetVIPState()
    {
        // A fresh save reads as the enum value 0.
        return (VIPState)PlayerPrefs.GetInt(M_Functions.VIPState, 0);
    }

    public static void SetVIPState(VIPState vipState)
    {
        PlayerPrefs.SetInt(M_Functions.VIPState, (int)vipState);
    }

    public static void SetIsReceivedVIPRewarding(int VIPRewardState)
    {
        PlayerPrefs.SetInt(M_Functions.VIPRewardState, VIPRewardState);
    }

    public static int GetIsReceivedVIPRewarding()
    {
        return PlayerPrefs.GetInt(M_Functions.VIPRewardState, 0);
    }

    #endregion

    #region Activity

    public static int GetActivityIndex()
    {
        // -1 means no activity index has been set.
        return PlayerPrefs.GetInt(M_Functions.CurrentActivityIndex, -1);
    }

    public static void SetActivityIndex(int index)
    {
        // The event name uses the ActivityName enum name for index; a value outside the enum
        // prints as its number.
        Glb<Aux_UnityAndroid>.Inst.GAEvent(M_Functions.Event_Count_Activity + ((ActivityName)index).ToString() + ":Start");
        PlayerPrefs.SetInt(M_Functions.CurrentActivityIndex, index);
    }

    public static bool GetActivityTakePrize()
    {
        return PlayerPrefs.GetInt(M_Functions.ActivityIsTakePrize, 0) == 1;
    }

    public static void SetActivityTakePrize(bool isTakePrize)
    {
        if (isTakePrize)
        {
            PlayerPrefs.SetInt(M_Functions.ActivityIsTakePrize, 1);
        }
        else
        {
            PlayerPrefs.SetInt(M_Functions.ActivityIsTakePrize, 0);
        }
    }


    public static bool GetIsInActivity()
    {
        // When true, getMapLevel switches to composite activity ids for every activity except
        // index 3.
        return PlayerPrefs.GetInt(M_Functions.IsInActivity, 0) == 1;
    }

    public static void SetIsInActivity(bool isInActivity)
    {
        if (isInActivity)
        {
            PlayerPrefs.SetInt(M_Functions.IsInActivity, 1);
        }
        else
        {
            PlayerPrefs.SetInt(M_Functions.IsInActivity, 0);
        }
    }


    public static int GetActivityMap(int index)
    {
        // Defaults to -1, which getMapLevel turns into 0 through its + 1.
        return PlayerPrefs.GetInt(M_Functions.ActivityMap + index, -1);
    }

    public static void SetActivityMap(int activityMap, int index)
    {
        PlayerPrefs.SetInt(M_Functions.ActivityMap + index, activityMap);
    }


    public static int GetActivityLevel()
    {
        // Activity levels start at 1.
        return PlayerPrefs.GetInt(M_Functions.ActivityLevel, 1);
    }

    public static void SetActivityLevel(int activityLevel)
    {
        PlayerPrefs.SetInt(M_Functions.ActivityLevel, activityLevel);
    }


    public static bool GetActivityWin()
    {
        return PlayerPrefs.GetInt(M_Functions.ActivityWin, 0) == 1;
    }

    public static void SetActivityWin(bool isWin)
    {
        if (isWin)
        {
            PlayerPrefs.SetInt(M_Functions.ActivityWin, 1);
        }
        else
        {
            PlayerPrefs.SetInt(M_Functions.ActivityWin, 0);
        }
    }


    public static long GetActivityEndTimeStamp()
    {
        // Stored as a string so the full long survives; a missing key parses as 0.
        return long.Parse(PlayerPrefs.GetString(M_Functions.ActivityEndTimeStamp, "0"));
    }

    public static void SetActivityEndTimeStamp(long timeStamp)
    {
        PlayerPrefs.SetString(M_Functions.ActivityEndTimeStamp, timeStamp.ToString());
    }

    /// <summary>
    /// 判断能量活动3心回复是否能通过累计获奖次数获得奖励，获得奖励有多种情况，这些返回true的情况都没说在惊喜面板领取奖励
    /// </summary>
    /// <returns>获得某个心回复活动累计获奖次数的奖励的状态</returns>
    public static bool GetIsHaveMapsActivtyEnergyReward()
    {
        // True only inside the energy activity with energy index 1, a reward index of 0 or more,
        // and a configured reward that has items. The && order keeps a negative index from
        // reaching the array access.
        if (GetIsInActivityEnergy() && GetActivityEnergyIndex() == 1)
        {
            if (GetActivityEnergyOneWinGetReward() >= 0 && Activity_Configuration.Inst._activityEnergy[M_GameData.GetActivityEnergyIndex()]
                .activityEnergyReward[M_GameData.GetActivityEnergyOneWinGetReward()].activityEnergyItems.Length > 0)
            {
                return true;
            }

            return false;
        }
        return false;
    }

    /// <summary>
    /// 得到当前累计获奖次数奖励的列表
    /// </summary>
    /// <returns></returns>
    public static ActivityEnergyItem[] GetMapsActivtyEnergyReward()
    {
        // Indexes the configuration directly with no checks, so it throws if either index is out
        // of range, including the default -1 reward index.
        return Activity_Configuration.Inst._activityEnergy[GetActivityEnergyIndex()]
            .activityEnergyReward[GetActivityEnergyOneWinGetReward()].activityEnergyItems;
    }


    private static bool isOpenActvivtyEnergyPopup = false;
    /// <summary>
    /// 是否打开能量活动主界面，给最开始打开点击小心时添加界面消失动画实现（开了的话就不让消失）
    /// </summary>
    public static void SetIsOpenActvivtyEnergyPopup(bool TorF)
    {
        // Run-only flag that is not saved.
        isOpenActvivtyEnergyPopup = TorF;
    }
    /// <summary>
    /// 是否打开能量活动主界面，给最开始打开点击小心时添加界面消失动画实现（开了的话就不让消失）
    /// </summary>
    public static bool GetIsOpenActvivtyEnergyPopup()
    {
        return isOpenActvivtyEnergyPopup;
    }

    public static bool GetActivityEnergyTakePrize()
    {
        return PlayerPrefs.GetInt(M_Functions.ActivityEnergyIsTakePrize, 0) == 1;
    }

    public static void SetActivityEnergyTakePrize(bool isTakePrize)
    {
        if (isTakePrize)
        {
            PlayerPrefs.SetInt(M_Functions.ActivityEnergyIsTakePrize, 1);
        }
        else
        {
            PlayerPrefs.SetInt(M_Functions.ActivityEnergyIsTakePrize, 0);
        }
    }

    public static bool GetIsInActivityEnergy()
    {
        return PlayerPrefs.GetInt(M_Functions.IsInActivityEnergy, 0) == 1;
    }

    public static void SetIsInActivityEnergy(bool isInActivity)
    {
        if (isInActivity)
        {
            PlayerPrefs.SetInt(M_Functions.IsInActivityEnergy, 1);
        }
        else
        {
            PlayerPrefs.SetInt(M_Functions.IsInActivityEnergy, 0);
        }
    }


    public static bool GetIsFirstIntoActivityEnergy()
    {
        return PlayerPrefs.GetInt(M_Functions.IsFirstIntoActivityEnergy, 0) == 1;
    }

    public static void SetIsFirstIntoActivityEnergy(bool isInActivity)
    {
        if (isInActivity)
        {
            PlayerPrefs.SetInt(M_Functions.IsFirstIntoActivityEnergy, 1);
        }
        else
        {
            PlayerPrefs.SetInt(M_Functions.IsFirstIntoActivityEnergy, 0);
        }
    }

    /// <summary>
    /// 得到能量活动还剩下的时间，格式为 时:分:秒
    /// </summary>
    /// <returns></returns>
    public static string GetActivityEnergyCountdown()
    {
        // Formats the remaining time as hh:mm:ss with hours not wrapped at 24, so 90061 gives
        // "25:01:01"; a past end time shows 00:00:00.
        long timeleft = GetActivityEnergyEndTimeStamp() - M_Functions.GetTimeStampToInt64();
        if (timeleft < 0)
        {
            timeleft = 0;
        }
        return string.Format("{0:D2}", timeleft / 3600) + ":" + string.Format("{0:D2}", (timeleft % 3600) / 60) + ":" + string.Format("{0:D2}", (timeleft % 60));
    }

    public static bool GetActivityEnergyIsEnd()
    {
        return PlayerPrefs.GetInt(M_Functions.ActivityEnergyIsEnd, 0) == 1;
    }

    public static void SetActivityEnergyIsEnd(bool isEnd)
    {
        PlayerPrefs.SetInt(M_Functions.ActivityEnergyIsEnd, isEnd ? 1 : 0);
    }

    public static int GetActivityEnergyIndex()
    {
        // -1 means no energy activity has been set.
        return PlayerPrefs.GetInt(M_Functions.CurrentActivityEnergyIndex, -1);
    }

    public static void SetActivityEnergyIndex(int index)
    {
        // Logs the start under the ActivityEnergyName enum name for the index before storing it.
        Glb<Aux_UnityAndroid>.Inst.GAEvent(M_Functions.Event_Count_Activity + ((ActivityEnergyName)(index)).ToString() + ":Start");
        PlayerPrefs.SetInt(M_Functions.CurrentActivityEnergyIndex, index);
    }

    public static int GetActivityEnergyBefIndex()
    {
        return PlayerPrefs.GetInt(M_Functions.CurrentActivityEnergyBefIndex, 0);
    }

    public static void SetActivityEnergyBefIndex(int index)
    {
        PlayerPrefs.SetInt(M_Functions.CurrentActivityEnergyBefIndex, index);
    }

    public static int GetActivityEnergyOneWinBefLv()
    {
        return PlayerPrefs.GetInt(M_Functions.ActivityEnergyOneWinBefLv, 0);
    }

    public static void SetActivityEnergyOneWinBefLv(int lv)
    {
        PlayerPrefs.SetInt(M_Functions.ActivityEnergyOneWinBefLv, lv);
    }

    public static int GetActivityEnergyOneWinCurLv()
    {
        return PlayerPrefs.GetInt(M_Functions.ActivityEnergyOneWinCurLv, 0);
    }

    public static void SetActivityEnergyOneWinCurLv(int lv)
    {
        // Clamped to at most 4; there is no lower bound.
        if (lv > 4)
        {
            lv = 4;
        }
        PlayerPrefs.SetInt(M_Functions.ActivityEnergyOneWinCurLv, lv);
    }

    public static int GetActivityEnergyTotalWinBefLv()
    {
        return PlayerPrefs.GetInt(M_Functions.ActivityEnergyTotalWinBefLv, 0);
    }

    public static void SetActivityEnergyTotalWinBefLv(int lv)
    {
        PlayerPrefs.SetInt(M_Functions.ActivityEnergyTotalWinBefLv, lv);
    }

    public static int GetActivityEnergyTotalWinCurLv()
    {
        return PlayerPrefs.GetInt(M_Functions.ActivityEnergyTotalWinCurLv, 0);
    }

    public static void SetActivityEnergyTotalWinCurLv(int lv)
    {
        // Clamped to at most 20.
        if (lv > 20)
        {
            lv = 20;
        }
        PlayerPrefs.SetInt(M_Functions.ActivityEnergyTotalWinCurLv, lv);
    }

    public static int GetActivityEnergyOneWinGetReward()
    {
        // -1 means no per-win reward is pending.
        return PlayerPrefs.GetInt(M_Functions.ActivityEnergyOneWinGetReward, -1);
    }

    public static void SetActivityEnergyOneWinGetReward(int lv)
    {
        // Clamped to at most 3.
        if (lv > 3)
        {
            lv = 3;
        }
        PlayerPrefs.SetInt(M_Functions.ActivityEnergyOneWinGetReward, lv);
    }

    public static long GetActivityEnergyEndTimeStamp()
    {
        // Stored as a string so the full long survives; a missing key parses as 0.
        return long.Parse(PlayerPrefs.GetString(M_Functions.ActivityEnergyEndTimeStamp, "0"));
    }

    public static void SetActivityEnergyEndTimeStamp(long timeStamp)
    {
        PlayerPrefs.SetString(M_Functions.ActivityEnergyEndTimeStamp, timeStamp.ToString());
    }

    /// <summary>
    /// 得到活动还剩下的时间，格式为 时:分:秒，不需要格式化时可以使用GetActivityCountdownLong
    /// </summary>
    /// <returns></returns>
    public static string GetActivityCountdown()
    {
        // Same hh:mm:ss format as the energy countdown, clamped at zero.
        long timeleft = GetActivityEndTimeStamp() - M_Functions.GetTimeStampToInt64();
        if (timeleft < 0)
        {
            timeleft = 0;
        }
        return string.Format("{0:D2}", timeleft / 3600) + ":" + string.Format("{0:D2}", (timeleft % 3600) / 60) + ":" + string.Format("{0:D2}", (timeleft % 60));
    }

    public static long GetActivityCountdownLong()
    {
        // Unclamped, so the result becomes negative once the activity has ended.
        long timeleft = GetActivityEndTimeStamp() - M_Functions.GetTimeStampToInt64();
        return timeleft;
    }

    public static int GetActivityNextRewardIndex()
    {
        return PlayerPrefs.GetInt(M_Functions.ActivityNextRewardIndex, 0);
    }

    public static void SetActivityNextRewardIndex(int activityLevel)
    {
        PlayerPrefs.SetInt(M_Functions.ActivityNextRewardIndex, activityLevel);
    }

    public static bool GetActivityIsUseHeart()
    {
        // Set by UpdateHeart whenever it charges a pending heart use.
        return PlayerPrefs.GetInt(M_Functions.ActivityIsUseHeart, 0) == 1;
    }

    public static void SetActivityIsUseHeart(bool isUse)
    {
        if (isUse)
        {
            PlayerPrefs.SetInt(M_Functions.ActivityIsUseHeart, 1);
        }
        else
        {
            PlayerPrefs.SetInt(M_Functions.ActivityIsUseHeart, 0);
        }
    }


    public static bool GetActivityChallengeIsFirst()
    {
        // Defaults to true until cleared.
        return PlayerPrefs.GetInt(M_Functions.ActivityIsChallengeIsFirst, 1) == 1;
    }

    public static void SetActivityChallengeIsFirst(bool isFirst)
    {
        if (isFirst)
        {
            PlayerPrefs.SetInt(M_Functions.ActivityIsChallengeIsFirst, 1);
        }
        else
        {
            PlayerPrefs.SetInt(M_Functions.ActivityIsChallengeIsFirst, 0);
        }
    }


    public static bool GetActivityIsInChallenge()
    {
        return PlayerPrefs.GetInt(M_Functions.ActivityIsInChallenge, 0) == 1;
    }

    public static void SetActivityIsInChallenge(bool isIn)
    {
        if (isIn)
        {
            PlayerPrefs.SetInt(M_Functions.ActivityIsInChallenge, 1);
        }
        else
        {
            PlayerPrefs.SetInt(M_Functions.ActivityIsInChallenge, 0);
        }
    }


    public static int getActivityChallengePlayerLevel()
    {
        return PlayerPrefs.GetInt(M_Functions.ActivityChallengePlayerLevel, 0);
    }

    public static void setActivityChallengePlayerLevel(int n)
    {
        PlayerPrefs.SetInt(M_Functions.ActivityChallengePlayerLevel, n);
    }

    public static long getActivityChallengeStartTime()
    {
        // Stored as a string so the full long survives; a missing key parses as 0.
        return long.Parse(PlayerPrefs.GetString(M_Functions.ActivityChallengeStartTime, "0"));
    }

    public static void setActivityChallengeStartTime(long n)
    {
        PlayerPrefs.SetString(M_Functions.ActivityChallengeStartTime, n.ToString());
    }

    public static int getActivityChallengeNpc1Level()
    {
        return PlayerPrefs.GetInt(M_Functions.ActivityChallengeNpc1Level, 0);
    }

    public static void setActivityChallengeNpc1Level(int n)
    {
        PlayerPrefs.SetInt(M_Functions.ActivityChallengeNpc1Level, n);
    }

    public static int getActivityChallengeNpc2Level()
    {
        return PlayerPrefs.GetInt(M_Functions.ActivityChallengeNpc2Level, 0);
    }

    public static void setActivityChallengeNpc2Level(int n)
    {
        PlayerPrefs.SetInt(M_Functions.ActivityChallengeNpc2Level, n);
    }

    public static long getActivityChallengeNpc1Time()
    {
        return long.Parse(PlayerPrefs.GetString(M_Functions.ActivityChallengeNpc1Time, "0"));
    }

    public static void setActivityChallengeNpc1Time(long n)
    {
        PlayerPrefs.SetString(M_Functions.ActivityChallengeNpc1Time, n.ToString());
    }

    public static long getActivityChallengeNpc2Time()
    {
        return long.Parse(PlayerPrefs.GetString(M_Functions.ActivityChallengeNpc2Time, "0"));
    }

    public static void setActivityChallengeNpc2Time(long n)
    {
        PlayerPrefs.SetString(M_Functions.ActivityChallengeNpc2Time, n.ToString());
    }

    /// <summary>
    /// Run-only; true at each launch until set false.
    /// </summary>
    static bool isActivityChallengeFirstIntoApp = true;

    public static bool getActivityChallengeFirstIntoApp()
    {
        return isActivityChallengeFirstIntoApp;
    }

    public static void setActivityChallengeFirstIntoApp(bool isFirst)
    {
        isActivityChallengeFirstIntoApp = isFirst;
    }

    /// <summary>
    /// Run-only values that reset to 0 on launch.
    /// </summary>
    static int ChallengeRuntimeNpc1 = 0;
    public static int getChallengeRuntimeNpc1()
    {
        return ChallengeRuntimeNpc1;
    }

    public static void setChallengeRuntimeNpc1(int min)
    {
        ChallengeRuntimeNpc1 = min;
    }


    static int ChallengeRuntimeNpc2 = 0;
    public static int getChallengeRuntimeNpc2()
    {
        return ChallengeRuntimeNpc2;
    }

    public static void setChallengeRuntimeNpc2(int min)
    {
        ChallengeRuntimeNpc2 = min;
    }


    public static int getActivityChallengeRewardNum()
    {
        return PlayerPrefs.GetInt(M_Functions.ActivityChallengeRewardNum, 0);
    }

    public static void setActivityChallengeRewardNum(int n)
    {
        PlayerPrefs.SetInt(M_Functions.ActivityChallengeRewardNum, n);
    }

    public static bool GetActivityIsEnd()
    {
        return PlayerPrefs.GetInt(M_Functions.ActivityIsEnd, 0) == 1;
    }

    public static void SetActivityIsEnd(bool isEnd)
    {
        PlayerPrefs.SetInt(M_Functions.ActivityIsEnd, isEnd ? 1 : 0);
    }

    #endregion

    #region Is Privacy Provided

    public static bool IsPrivacyProvided
    {
        get
        {
            // True only when the stored value is exactly 1.
            return PlayerPrefs.GetInt(M_Functions.IsPrivacyProvided, 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt(M_Functions.IsPrivacyProvided, value ? 1 : 0);
        }
    }

    public static bool HasGiftAdsGuided
    {
        get
        {
            return PlayerPrefs.GetInt(M_Functions.HasGiftAdsGuided, 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt(M_Functions.HasGiftAdsGuided, value ? 1 : 0);
        }
    }

    public static bool HasTaskGuided
    {
        get
        {
            return PlayerPrefs.GetInt(M_Functions.HasTaskGuided, 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt(M_Functions.HasTaskGuided, value ? 1 : 0);
        }
    }
    #endregion


    #region IsVIP199UpdateShowed
    public static bool IsVIP199UpdateShowed
    {
        get
        {
            return PlayerPrefs.GetInt(M_Functions.IsVIP199UpdateNoticeShow, 0) == 1;
        }

        set
        {
            PlayerPrefs.SetInt(M_Functions.IsVIP199UpdateNoticeShow, value ? 1 : 0);
        }
    }
    #endregion

    #region IsVIPPlayer
    public static bool IsVIPPlayer
    {
        get
        {
            // Any state other than Not_Subscribed counts as VIP.
            return GetVIPState() != VIPState.Not_Subscribed;
        }
    }
    #endregion

    #region PlayerFBID
    public static string PlayerFBID
    {
        get
        {
            return PlayerPrefs.GetString(M_Functions.PlayerFBID, string.Empty);
        }
        set
        {
            PlayerPrefs.SetString(M_Functions.PlayerFBID, value);
        }
    }
    #endregion

    #region IsNewRecord
    public static bool IsNewRecord
    {
        get
        {
            return PlayerPrefs.GetInt(M_Functions.IsNewRecord, 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt(M_Functions.IsNewRecord, value ? 1 : 0);
        }
    }
    #endregion

    #region Decorate

    public static int CurrentDecorateIndex
    {
        get
        {
            return PlayerPrefs.GetInt(M_Functions.CurrentDecorateIndex, 0);
        }
        set
        {
            PlayerPrefs.SetInt(M_Functions.CurrentDecorateIndex, value);
        }
    }

    #endregion

    #region Surplus Gift

    public static int CurrentSurplusGiftIndex
    {
        get
        {
            return PlayerPrefs.GetInt(M_Functions.CurrentSurplusGiftIndex, -1);
        }
        set
        {
            PlayerPrefs.SetInt(M_Functions.CurrentSurplusGiftIndex, value);
        }
    }

    #endregion

    #region Santa Award

    public static SantaClausAwardType SantaClausAward
    {
        get
        {
            // Saved as the enum name. Enum.Parse throws ArgumentException if the stored text is
            // not a SantaClausAwardType name.
            string stateString = PlayerPrefs.GetString(M_Functions.SantaClausAward, SantaClausAwardType.Empty.ToString());

            return (SantaClausAwardType)Enum.Parse(typeof(SantaClausAwardType), stateString);
        }
        set
        {
            PlayerPrefs.SetString(M_Functions.SantaClausAward, value.ToString());
        }
    }

    #endregion

    #region TempVip

    public static long TempVipEndStamp
    {
        get
        {
            // Stored as a string of a long, defaulting to "0" when absent.
            return long.Parse(PlayerPrefs.GetString(M_Functions.TempVipEndStamp, 0.ToString()));
        }

        set
        {
            PlayerPrefs.SetString(M_Functions.TempVipEndStamp, value.ToString());
        }
    }

    #endregion

    #region AddOneMoveChance

    public static int AddOneMoveChance
    {
        get
        {
            // Defaults to 0.
            return PlayerPrefs.GetInt(M_Functions.AddOneMoveChance, 0);
        }

        set
        {
            PlayerPrefs.SetInt(M_Functions.AddOneMoveChance, value);
        }
    }

    #endregion

    #region 记录失败关卡和失败次数，分析用
    public static bool IsNewLevel()
    {
        // True when the level being played is the frontier; composite activity ids never equal the
        // frontier.
        if (getMapLevel() == getLastLevel())
        {
            return true;
        }
        return false;
    }
    public static bool IsActivityLevel()
    {
        // Mirrors getMapLevel: only activities other than index 3 use composite level ids.
        if (!GetIsInActivity() || GetActivityIndex() == 3)
        {
            return false;
        }
        return true;
    }
    public static string GetLevelInfo()
    {
        StringBuilder levelInfo = new StringBuilder();
        if (!IsActivityLevel())
        {
            // Normal levels give "stage" + (level - 1) / 300 + ":level_" + level; for example,
            // level 301 gives stage1:level_301.
            levelInfo.Append("stage");
            levelInfo.Append((getMapLevel() - 1) / 300);
            levelInfo.Append(":level_");
            levelInfo.Append(getMapLevel());
        }
        else
        {
            levelInfo.Append(((ActivityName)GetActivityIndex()).ToString());
            levelInfo.Append(":level_");
            // Activity levels keep the low five digits of the composite id; for example, 130007
            // gives 30007.
            levelInfo.Append(getMapLevel() % 100000);
        }
        Debug.Log(levelInfo);
        return levelInfo.ToString();
    }
    #endregion
}
