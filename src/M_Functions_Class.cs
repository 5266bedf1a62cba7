/*
 * Holds the game's shared settings and lookup strings as static fields, plus static helpers for
 * random numbers, number and time formatting, code-point conversion, map and board math, and a
 * camera shake. Most members are plain strings used as save keys, event names, product IDs,
 * animation and sound names, or popup text. The helpers read some of these fields, such as
 * DailyTaskRefreshTimeInSeconds and GrassAddRate, so editing a field changes their results.
 * GrassAddRate is shared mutable state: RefreshGrassRate rescales it in place and
 * GetRandomPowerOfGrass draws from it, so the rescale belongs between any edit and the next draw.
 * Static initializers run top to bottom, and the chained position offsets rely on that order.
 */
using LitJson;
using System;
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Derives from MonoBehaviour, but every member here is static or a nested type, so callers use the
/// class name and never need an instance.
/// </summary>
public class M_Functions : MonoBehaviour
{
    #region 默认全局设置
    #region AB TEST
    //此处宏定义应该用地区来区分
    public static bool IsVersion_CN = false;
    #endregion

    #region 正式服测试服
    /// <summary>
    /// Copied from Config.IsTestMod once, when this class is first initialized. Later changes to
    /// Config.IsTestMod do not reach this field, and assigning this field does not change Config.
    /// </summary>
    public static bool IsTestMod = Config.IsTestMod; //是否是测试环境，用以解锁所有内容
    /// <summary>
    /// ABTestGroupName reads this flag on every access, so flipping it at runtime switches the
    /// reported group at once.
    /// </summary>
    public static bool isPlan_TestMap = true;  //开启新地图计划
    /// <summary>
    /// Computed on each get rather than stored: with isPlan_TestMap true (its initial value) the
    /// test group name comes back, otherwise the normal one.
    /// </summary>
    public static string ABTestGroupName  // AB分组
    {
        get
        {
            if (isPlan_TestMap)
                return "Test003_LvUp1";
            return "Normal003";
        }
    }
    #endregion

    #region 邮箱

    #endregion

    #region 固定的static全局数值
    #region 自建法则相关 && Const

    #endregion
    #endregion
    #region 声音 && BGM

    #endregion

    #region 外网相关
    public static string APPURL = "https://play.google.com/store/apps/details?id=com.candy.bomb.crush.free";
    #endregion
    #endregion

    #region 局内控制数据
    #region 棋盘相关
    /// <summary>
    /// Board size is 9 by 9. SetItemLayer below turns a y of 0 through MaxRow − 1 into depths −9
    /// through −1, so a larger board would push the last rows to z of 0 and above.
    /// </summary>
    public static int MaxRow = 9;
    public static int MaxColumn = 9;
    #endregion

    #region 主流程相关
    /// <summary>
    /// One refresh cycle is 24 × 3600 seconds. GetTimeLastToday divides the epoch second count by
    /// this value and takes a remainder by it, so a value of 0 would throw DivideByZeroException
    /// there.
    /// </summary>
    public static int DailyTaskRefreshTimeInSeconds = 86400;
    /// <summary>
    /// Timeratio equals TimeSpan.TicksPerSecond (10,000,000 ticks of 100 ns each), so dividing a
    /// tick count by it gives whole seconds. giveHeartCD and halfHourOnSeconds are both 1800 s,
    /// which is 30 minutes.
    /// </summary>
    public static int giveHeartCD = 1800, halfHourOnSeconds = 1800, LevelsOfOneChapter = 30, Timeratio = 10000000; //一颗体力的恢复秒数; 半小时; 每章关卡数; 每秒的Ticks
    /// <summary>
    /// Both hold one day in seconds as long, so arithmetic with the long epoch stamps from
    /// GetTimeStampToInt64 stays 64-bit without casts.
    /// </summary>
    public static long DayOnSeconds = 86400, UNIX_DAY = 86400;
    public static int TitleTime = 0;
    #endregion

    #region 体验&&触感
    public static int targetFrameRate = 60;

    #endregion

    #region 成就系统
    #endregion
    public static int SpecialOfferLevel = 5;
    #region 开心姐BOSS相关
    #endregion

    #region 饼干怪付费埋点
    public static int CreazyCrashLoseTime = 2;
    #endregion

    #endregion

    #region 算法配置
    /// <summary>
    /// Both default to 9, the same as MaxRow and MaxColumn, but they are separate fields: changing
    /// the board size leaves them as they are.
    /// </summary>
    public static int MacaroonCount_Default = 9;
    public static int BonusBoxCount = 9;
    /// <summary>
    /// Vector2 is a value type, so every read hands out a copy. Moving one element to this spot
    /// cannot change the shared value; only assigning the field itself can.
    /// </summary>
    public static Vector2 Pos_Unavailable = new Vector2(0,1000); //不会显示的位置
    #endregion

    #region 变量数据
    #region 游戏配置数据
    /// <summary>
    /// As a mutable static, this holds one language choice for the whole process. The choice stays
    /// the same across scenes, and English is the starting value.
    /// </summary>
    public static LanguageIndex m_GameLanguage = LanguageIndex.English;
    #endregion

    #region 局内控制数据

    #region 关卡数据
    /// <summary>
    /// Three rows of six multipliers. Each row starts at 1f and never decreases from left to right,
    /// so a larger column index never gives a smaller factor. A row above 2 or a column above 5
    /// throws IndexOutOfRangeException.
    /// </summary>
    public static float[,] CollectionRateChange_FailTime =
    {
        { 1f,1.3f,1.3f,1.3f,1.3f,1.35f},
        { 1f,1.1f,1.15f,1.25f,1.25f,1.25f},
        { 1f,1.1f,1.13f,1.16f,1.2f,1.25f},
    };
    public static float CollectionRateChange_LastStep = 1.4f;
    /// <summary>
    /// Relative weights for GetRandomPowerOfGrass, one for each power 0 through 4. The defaults
    /// already sum to 100. RefreshGrassRate rescales them in place to percentages, so after editing
    /// a weight, call it before drawing; otherwise the running totals may stop short of 100.
    /// </summary>
    public static float[] GrassAddRate = new float[] { 40, 30, 10, 10, 10 };
    #endregion

    #region 体验&&触感
    //JuiceBoard & JuiceChecker
    public static Vector2 GamePosOffset_Orig = new Vector2(0, 0);
    /// <summary>
    /// Static initializers run in textual order, and Vector2 is a value type, so this field gets a
    /// copy of GamePosOffset_Orig when the class loads. A later change to GamePosOffset_Orig does
    /// not reach it.
    /// </summary>
    public static Vector2 GamePosOffset_Level = GamePosOffset_Orig; //关卡内
    /// <summary>
    /// This field is another load-time copy, taken from GamePosOffset_Level. Code that changes one
    /// offset has to assign the others itself to keep them equal.
    /// </summary>
    public static Vector2 GamePosOffset = GamePosOffset_Level;//所有的Juice交互位置均需偏移
    /// <summary>
    /// The implicit Vector2-to-Vector3 conversion sets z to 0. Like the offsets above, this is a
    /// snapshot of GamePosOffset when the class loads, not a live link.
    /// </summary>
    public static Vector3 GamePosOffsetV3 = GamePosOffset;
    public static float MaxScale = 1;
    #endregion

    #region 关卡状态
    /// <summary>
    /// Level-state flags start false. As statics they keep their values across scenes until some
    /// code resets them.
    /// </summary>
    public static bool isHardLevel = false;
    public static bool isAdsSelfShow = false;
    //建议修改为开关而不是标带―――开关是谁是否能打开，标带是游戏的流程状态
    public static bool isShopOpen = false;  //防止短时间内连续弹出
    /// <summary>
    /// Ad cooldown of 1800 seconds, the same half hour as halfHourOnSeconds, though the two are
    /// independent fields.
    /// </summary>
    public static int AdsCDTimeInSeconds = 1800;
    #endregion

    #region 游戏中道具UI
    #endregion

    #region 游戏中金币UI
    #endregion
    #region 游戏中音乐动态
    public static int MusicLoopTime = 0;

    #endregion

    #region 游戏音乐
    #endregion

    #region PK系统 && 扫描二维码 && "Ping"
    #endregion

    #endregion
    #endregion

    #region 存取值
    #region PlayerPrefs Value不要用中文
    /// <summary>
    /// A runtime flag, not a key name like the strings that follow it.
    /// </summary>
    public static bool IsScreenshotMod = false;

    /*
     * 以下为存档类型
     */
    #region 属于关卡基本进程的存档
    public static string LastLevel = "March3_LastLevel";
    #endregion

    #region 属于General存档
    /// <summary>
    /// From here on, the string fields are the key names of stored save data, not the stored
    /// values. Changing the text of one makes code address a different entry, so values saved under
    /// the old text are no longer found.
    /// </summary>
    public static string TimeStamp = "March3_TimeStamp";
    public static string HeartLeft = "March3_HeartLeft";
    public static string HeartUse = "March3_HeartUse";
    #endregion

    #region 属于临时存档
    /// <summary>
    /// Most keys start with March3_, but some, such as MapLevel, FirstUnlockCollege and
    /// IsNewRecord, do not. The prefix is part of the key, so each text must stay exactly as
    /// written.
    /// </summary>
    public static string Level = "March3_Level";
    public static string LevelScore = "March3_Score_Level";
    public static string Timer = "March3_Timer";
    public static string MapLevel = "MapLevel";
    #endregion

    #region 属于PC
    /// <summary>
    /// Music and audio each have two separate keys, an Is… one and a Real… one, so each of the four
    /// entries keeps its own stored value.
    /// </summary>
    public static string IsMusicOpen = "March3_IsMusicOpen";
    public static string IsAudioOpen = "March3_IsAudioOpen";
    public static string RealMusicOpen = "March3_RealMusicOpen";
    public static string RealAudioOpen = "March3_RealAudioOpen";
    #endregion

    #region 属于关卡基本进程的存档
    public static string IsTrunNextLevel = "March3_IsTrunNextLevel";
    public static string IsOpenNewLevel = "March3_IsOpenNewLevel";
    #endregion

    #region 关于地图关卡的记录
    public static string MapIndex = "March3_MapIndex";
    //老的关卡进度数据保存
    public static string PreLevelInMap = "PreLevelInMap";

    #endregion

    public static string LevelState = "March3_LevelState";

    public static string PlayerGold = "March3_PlayerGold";
    #region College学院 && 关卡

    public static string IsCollegeUnlock = "March3_IsCollegeUnlcok";
    public static string FirstUnlockCollege = "FirstUnlockCollege";
    public static string IsCollegeOpen = "March3_IsCollegeOpen";
    public static string IsCollegeActive = "March3_IsCollegeActive";

    public static string ChallengeRound = "March3_ChallengeRound";
    public static string IsNewRecord = "IsNewRecord";
    #endregion

    #region FB信息
    /// <summary>
    /// PlayerFBID and FBID are different keys: one has no prefix and the other is March3_FBID. They
    /// read and write separate entries.
    /// </summary>
    public static string PlayerFBID = "PlayerFBID";
    public static string FBID = "March3_FBID";
    public static string UserName = "March3_UserName";
    public static string UserMail = "March3_UserMail";
    public static string UserCollege = "March3_UserCollege";

    /// <summary>
    /// This is a count, not a key. GetMapIndexFromLevel does not read it; levels from 136 on return
    /// 8 and above whatever this is set to.
    /// </summary>
    public static int MaxMapIndex = 7; //最大地图数

    public static string DefaultUserName = "Name?";
    #endregion

    #region PK比赛
    /// <summary>
    /// Six keys for one stored winner record. They cover the same data as WinnerInfo's fields plus
    /// an image key, which has no field in WinnerInfo.
    /// </summary>
    public static string WinnerName = "March3_WinnerName";
    public static string WinnerScore = "March3_WinnerScore";
    public static string WinnerTime = "March3_WinnerTime";
    public static string WinnerFBID = "March3_WinnerFBID";
    public static string WinnerCollege = "March3_WinnerCollege";
    public static string WinnerImg = "March3_WinnerImg";
    #endregion
    #region 道具
    //道具解锁次数
    public static string Tools_UnclockNum = "March3_Tools_UnclockNum";
    public static string Tools_Count = "March3_Tools_Count"; //当前道具数量  因为H5没有自定义数据类型,转换json又太蛋疼加decimal转float

    public static string BuyMovesIsLookAds = "BuyMovesIsLookAds"; //H5平台通知H5是否看广告了
    #endregion
    #region CollegeName
    /// <summary>
    /// The college feature unlocks at level 11. Text_UnlockCollege asks the player to pass level
    /// 10, one below this value, so the two have to change together.
    /// </summary>
    public static int CollegeUnlockLevel = 11;
    public static string[] CollegeName = new string[] { "Hepathet", "Duggly", "Kilysicy" };
    #endregion

    #region 会员块独立 魔琴那种 不是小幸运
    public static string VIPState = "VIPState";
    public static string VIPRewardState = "VIPRewardState";

    #endregion

    #region 小金猪活动

    public static string GoldenPigCoinNum = "GoldenPigCoinNum";
    public static string isDestroyGoldenPigBtn = "isDestroyGoldenPigBtn";
    public static string isStartGoldenPig = "isStartGoldenPig";
    public static string CurrentActivityIndex = "CurrentActivityIndex";
    /// <summary>
    /// The stored text of these keys drops the Activity word from the field names, for example
    /// IsTakePrize and IsInChallenge. Code refers to the field, but the saved entry goes by the
    /// text.
    /// </summary>
    public static string ActivityIsTakePrize = "IsTakePrize";
    public static string ActivityIsChallengeIsFirst = "IsChallenegeFirst";
    public static string ActivityIsInChallenge = "IsInChallenge";
    public static string ActivityChallengeStartTime = "ChallengeStartTime";
    public static string ActivityChallengePlayerLevel = "ChallengePlayerLevel";
    public static string ActivityChallengeNpc1Level = "ChallengeNpc1Level";
    public static string ActivityChallengeNpc2Level = "ChallengeNpc2Level";
    public static string ActivityChallengeNpc1Time = "ChallengeNpc1Time";
    public static string ActivityChallengeNpc2Time = "ChallengeNpc2Time";
    public static string ActivityChallengeRewardNum = "ChallengeRewardNum";
    public static string IsInActivity = "IsInActivity";
    public static string ActivityMap = "ActivityMap";
    public static string ActivityLevel = "ActivityLevel";
    public static string ActivityWin = "ActivityWin";
    public static string ActivityEndTimeStamp = "ActivityEndTimeStamp";
    public static string ActivityNextRewardIndex = "ActivityNextRewardIndex";
    public static string ActivityIsUseHeart = "ActivityIsUseHeart";
    public static string ActivityStartTimeStamp = "ActivityStartTimeStamp";
    public static string ActivityIsEnd = "ActivityIsEnd";
    #endregion

    #region 活动能量赛活动

    /// <summary>
    /// Energy-race keys are separate from the gold-pig activity keys above, so the two activities
    /// store their state independently.
    /// </summary>
    public static string ActivityEnergyEndTimeStamp = "ActivityEnergyEndTimeStamp";
    public static string ActivityEnergyOneWinBefLv = "ActivityEnergyOneWinBefLv";
    public static string ActivityEnergyOneWinCurLv = "ActivityEnergyOneWinCurLv";
    public static string ActivityEnergyTotalWinBefLv = "ActivityEnergyTotalWinBefLv";
    public static string ActivityEnergyTotalWinCurLv = "ActivityEnergyTotalWinCurLv";
    public static string CurrentActivityEnergyIndex = "CurrentActivityEnergyIndex";
    public static string CurrentActivityEnergyBefIndex = "CurrentActivityEnergyBefIndex";
    public static string ActivityEnergyIsEnd = "ActivityEnergyIsEnd";
    public static string IsInActivityEnergy = "IsInActivityEnergy";
    public static string ActivityEnergyIsTakePrize = "ActivityEnergyIsTakePrize";
    public static string ActivityEnergyOneWinGetReward = "ActivityEnergyOneWinGetReward";
    public static string IsFirstIntoActivityEnergy = "IsFirstIntoActivityEnergy";
    #endregion

    #region 布尔值设置

    #region 新手引导
    /// <summary>
    /// 记录mopub有没有隐私提示了
    /// </summary>
    public static string IsPrivacyProvided = "IsPrivacyProvided_mopub";
    public static string HasGiftAdsGuided = "HasGiftAdsGuided";
    public static string HasTaskGuided = "HasTaskGuided";
    #endregion

    //检测应用程序回调从暂停恢复时是否显示广告
    public static string OnApplicationResume_ads = "OnApplicationResume_ads";

    public static string IsVIP199UpdateNoticeShow = "IsVIP199UpdateNoticeShow"; //VIP199的更新推送是否弹出过
    #endregion

    #region 引导
    public static string IsChallengeSetHarvest = "IsChallengeSetHarvest_MM2";
    #endregion
    #region 赞助登录
    public static string LastFabulousShowTimes = "LastFabulousShowTimes";
    #endregion

    #region 超级婆婆黑五活动
    public static string LastPoint_RichMan = "LastPoint_RichMan"; //记录幸运之轮进入前的关卡Index值
    public static string PrizeLevelPoint_RichMan = "PrizeLevelPoint_RichMan"; //记录碰到的是什么格子  道具|| 金币
    public static string CompleteLastLevel_RichMan = "CompleteLastLevel_RichMan"; //记录碰到的是什么格子  道具|| 金币
    #endregion

    #region 2019.12.20圣诞节版本礼包、装饰
    public static string CurrentDecorateIndex = "CurrentDecorateIndex";
    public static string CurrentSurplusGiftIndex = "CurrentSurplusGiftIndex";
    public static string SantaClausAward = "SantaClausAward";

    #endregion

    #region 限时VIP
    public static string TempVipEndStamp = "TempVipEndStamp";
    #endregion

    #region NY添加关卡步数
    public static string AddOneMoveChance = "AddOneMoveChance";
    #endregion

    #endregion
    #region 参数
    #endregion
    #endregion

    #region 常用方法错开关卡冲突

    #region 关卡开始时初始化方法
    public static int MaxReviveTime = 5;//最多复活5次
    #endregion
    #endregion

    #region 打点事件
    /// <summary>
    /// Some event names end in a separator: the two Values: names, Activity_Complete_, Activity:
    /// and the Tools: names. The rest are complete names used as they stand.
    /// </summary>
    public static string Event_Values_FailTimes_Pass = "Values:FailTimes_Pass:";
    public static string Event_Values_StepLeft_Pass = "Values:StepLeft_Pass:";
    public static string Event_Count_OpenShop = "OpenShop";
    public static string Event_Count_Click_Buy_Coin100 = "TryBuyCoin100";
    public static string Event_Count_Click_Buy_Coin550 = "TryBuyCoin550";
    public static string Event_Count_Click_Buy_Coin1200 = "TryBuyCoin1200";
    public static string Event_Count_Click_Buy_Coin320 = "TryBuyCoin320";
    public static string Event_Count_Click_Buy_beginner = "TryBuybeginner";
    public static string Event_Count_Click_Buy_sweet = "TryBuySweet";
    public static string Event_Count_Click_Buy_giant = "TryBuyGiant";
    public static string Event_Count_Click_Buy_piggy = "TryBuyPiggy";
    public static string Event_Count_Click_Buy_pack4 = "TryBuyPack4";
    public static string Event_Count_Click_Buy_pack5 = "TryBuyPack5";
    public static string Event_Count_Click_Buy_pack6 = "TryBuyPack6";
    public static string Event_Count_Click_Buy_noads = "TryBuyNoads";
    public static string Event_Count_Click_Buy_vip = "TryBuyVip";
    public static string Event_Count_Click_Buy_vip499 = "TryBuyVip499";
    public static string Event_Count_PreStartLevel = "PreStartLevel";
    public static string Event_Count_StartALevel = "StartALevel";
    public static string Event_Count_PlayGameAfterAdsSelf = "PlayGameAfterAdsSelf";
    public static string Event_Count_QuitGameAfterAdsSelf = "QuitGameAfterAdsSelf";
    public static string Event_Count_ShowAdsSelf = "ShowAdsSelf";
    public static string Event_Count_ClickLevelPack = "ClickLevelPack";
    public static string Event_Count_Tool_ExchangeItems = "Tool_ExchangeItems";
    public static string Event_Count_Tool_FlyBroom = "Tool_FlyBroom";
    public static string Event_Count_Tool_Hammer = "Tool_Hammer";
    public static string Event_Count_Tool_MagicCap = "Tool_MagicCap";
    public static string Event_Count_Tool_ResetAllItems = "Tool_ResetAllItems";
    public static string Event_Count_Fabulous_Click = "Fabulous_Click";
    public static string Event_Count_Fabulous_Show = "Fabulous_Show";
    public static string Event_Count_OutOfHeart = "OutOfHeart";
    public static string Event_Count_PageRevive_Show = "RevivePage_Show";
    public static string Event_Count_IAP_ReAward = "IAP_ReAward";
    /// <summary>
    /// Ad event names form colon-separated paths of ad type (Video or Inter), placement and
    /// outcome, for example Ads:Video:Daily:AdsReady.
    /// </summary>
    public static string Event_Count_DailyBonus_AdsReady = "Ads:Video:Daily:AdsReady";
    public static string Event_Count_DailyBonus_AdsNoReady = "Ads:Video:Daily:AdsNoReady";
    public static string Event_Count_DailyBonus_AdsNoNet = "Ads:Video:Daily:AdsNoNet";
    public static string Event_Count_PreGift_AdsReady = "Ads:Video:PreGift:AdsReady";
    public static string Event_Count_PreGift_AdsNoReady = "Ads:Video:PreGift:AdsNoReady";
    public static string Event_Count_PreGift_AdsReady_Replay = "Ads:Video:PreGift:AdsReady_Replay";
    public static string Event_Count_PreGift_AdsNoReady_Replay = "Ads:Video:PreGift:AdsNoReady_Replay";
    public static string Event_Count_PreGift_AdsNoNet = "Ads:Video:PreGift:AdsNoNet";
    public static string Event_Count_AdsAppear_Video_Revive = "Ads:Video:Revive:Appear";
    public static string Event_Count_AdsAppear_Video_Daily = "Ads:Video:Daily:Appear";
    public static string Event_Count_AdsAppear_Video_PreGift = "Ads:Video:PreGift:Appear";
    public static string Event_Count_AdsAppear_Video_PreGift_Replay = "Ads:Video:PreGift:Appear_Replay";
    public static string Event_Count_AdsAppear_Video_JokerPack = "Ads:Video:JokerPack:Appear";
    /// <summary>
    /// The InLevel fields use Add1Step as their placement text, so reports list them under that
    /// name rather than InLevel.
    /// </summary>
    public static string Event_Count_AdsAppear_Video_InLevel = "Ads:Video:Add1Step:Appear";
    public static string Event_Count_AdsAppear_Video_AddHeart = "Ads:Video:AddHeart:Appear";
    public static string Event_Count_AdsShow_Video_Revive = "Ads:Video:Revive:Show";
    public static string Event_Count_AdsShow_Video_Daily = "Ads:Video:Daily:Show";
    public static string Event_Count_AdsShow_Video_PreGift = "Ads:Video:PreGift:Show";
    public static string Event_Count_AdsShow_Video_PreGift_Replay = "Ads:Video:PreGift:Show_Replay";
    public static string Event_Count_AdsShow_Video_JokerPack = "Ads:Video:JokerPack:Show";
    public static string Event_Count_AdsShow_Video_InLevel = "Ads:Video:Add1Step:Show";
    public static string Event_Count_AdsShow_Video_AddHeart = "Ads:Video:AddHeart:Show";
    public static string Event_Count_AdsShow_Inter_IapCancel = "Ads:Inter:ShowType:IapCancel";
    public static string Event_Count_AdsShow_Inter_LevelFail = "Ads:Inter:ShowType:LevelFail";
    public static string Event_Count_AdsShow_Inter_LevelPass = "Ads:Inter:ShowType:LevelPass";
    public static string Event_Count_AdsShow_Inter_TitleESC = "Ads:Inter:ShowType:TitleESC";
    public static string Event_Count_AdsShow_Inter_MeunClick = "Ads:Inter:ShowType:MeunClick";
    public static string Event_Count_AdsShow_Inter_LevelESC = "Ads:Inter:ShowType:LevelESC";
    public static string Event_Count_AdsShow_Inter_LevelExit = "Ads:Inter:ShowType:LevelExit";
    public static string Event_Count_AdsShow_Inter_WakeUp = "Ads:Inter:ShowType:WakeUp";
    public static string Event_Count_Ads_Inter_Ready = "Ads:Inter:Ready";
    public static string Event_Count_Ads_Inter_NotReady = "Ads:Inter:NotReady";
    public static string Event_Count_Ads_Inter_OnClose = "Ads:Inter:OnClose";
    public static string Event_Count_Ads_Inter_OnShow = "Ads:Inter:OnShow";
    public static string Event_Count_Ads_Video_OnClose = "Ads:Video:OnClose";
    public static string Event_Count_Ads_Video_OnShow = "Ads:Video:OnShow";
    public static string Event_Count_Ads_Video_ReadyToShow = "Ads:Video:ReadyToShow";
    public static string Event_Count_Ads_Video_OnComplete = "Ads:Video:OnComplete";
    public static string Event_Count_Activity_Complete = "Activity_Complete_";
    public static string Event_Count_RankActivity_Win = "Activity:RankActivity:Win";
    public static string Event_Count_RankActivity_Lose = "Activity:RankActivity:Lose";
    public static string Event_Count_Activity = "Activity:";
    public static string Event_Count_Activity_IconClick = "IconClick";
    public static string Event_Tool_HammerUse = "Tools:HammerUse:";
    public static string Event_Tool_FlyBroomUse = "Tools:FlyBroomUse:";
    public static string Event_Tool_MagicCapUse = "Tools:MagicCapUse:";
    public static string Event_Tool_HammerGet = "Tools:HammerGet:";
    public static string Event_Tool_FlyBroomGet = "Tools:FlyBroomGet:";
    public static string Event_Tool_MagicCapGet = "Tools:MagicCapGet:";
    public static string Event_Count_Revive_Gold = "Revive_Gold";
    public static string Event_Count_Revive_Ads = "Revive_Ads";
    #endregion

    #region 地图锁定 && 关卡帮助
    public static string LockMap = "March3_LockMap";
    public static string HelperInLevel = "March3_HelperInLevel";
    #endregion

    #region 商品ID
    /// <summary>
    /// Product IDs go by their text, which does not always match the number in the field name:
    /// Gold_500 is c550 and Gold_2560 is c2650. The DCEventID names further down use 550 and 2650.
    /// </summary>
    public static string Gold_100 = "c100";
    public static string Gold_500 = "c550";
    public static string Gold_1200 = "c1200";
    public static string Gold_2560 = "c2650";
    public static string Gold_6800 = "c6800";
    public static string Pack_SpecialOffer = "pack001";
    public static string Pack_5 = "packa";
    public static string Pack_10 = "packb";
    public static string Pack_15 = "packc";
    public static string Pack_25 = "packd";
    public static string Pack_50 = "packe";
    public static string NoAds = "noads";
    public static string IAB_HeartSpeed = "heartspeed";
    public static string IAB_HeartFree2Hour = "heart2hour";
    public static string IAB_HeartFree1Week = "heart1week";
    public static string IAB_ChangeCamp = "changecamp";
    #endregion

    #region 星星点击特效类型
    public static string Star_Shining_in = "shengli_tanchuang_ruchang";
    public static string Star_Shining_loop = "shengli_tanchuang_xunhuan";
    public static string Star_Shining_in_map = "XX_RC";
    public static string Star_Shining_loop_map = "XX_XH";
    #endregion

    #region 关卡图标类型
    /// <summary>
    /// The N and P boss sets differ only by the _W marker in the text. Each set has entry, loop and
    /// exit clips.
    /// </summary>
    public static string Level_BOSS_N_in = "bossGQ_W_ruchang";
    public static string Level_BOSS_N_loop = "bossGQ_W_xunhuan";
    public static string Level_BOSS_N_out = "bossGQ_W_tuichang";
    public static string Level_BOSS_P_in = "bossGQ_ruchang";
    public static string Level_BOSS_P_loop = "bossGQ_xunhuan";
    public static string Level_BOSS_P_out = "bossGQ_tuichang";

    public static string Level_BOSS_unlock = "bossGQ_jiesuo";

    /// <summary>
    /// Level_Normal_N_loop and Level_Normal_P_loop hold the same text, and so do the two exit
    /// names, so both normal states play one loop and one exit clip. Only the P state has an entry
    /// clip.
    /// </summary>
    public static string Level_Normal_N_loop = "putongGQ_xunhuan";
    public static string Level_Normal_N_out = "putongGQ_tuichang";
    public static string Level_Normal_P_in = "putongGQ_ruchang";
    public static string Level_Normal_P_loop = "putongGQ_xunhuan";
    public static string Level_Normal_P_out = "putongGQ_tuichang";

    public static string Level_Normal_unlock = "putongGQ_jiesuo";
    public static string Level_Player_loop = "kapian_xunhuan";
    public static string Level_Player_move = "kapian_yidong";
    #endregion

    #region 获得的道具
    #region Item5,镜子道具
    /// <summary>
    /// Every tool in this group names its states the same way: _lan_JS for Supply, _huang_XH for
    /// Normal, _huang_XZ_XH for Active and _lan_XH for Empty, with a huang_XZ_XH2_ prefix for
    /// Guide.
    /// </summary>
    public static string Tool_Mirror_Launch_Top = "jingzi_shifa1";
    public static string Tool_Mirror_Launch_Middle = "jingzi_shifa2";
    public static string Tool_Mirror_Launch_Bottom = "jingzi_shifa3";
    public static string Tool_Mirror_Supply = "jingzi_lan_JS";
    public static string Tool_Mirror_Loop_Active = "jingzi_huang_XZ_XH";
    public static string Tool_Mirror_Loop_Normal = "jingzi_huang_XH";
    public static string Tool_Mirror_Loop_Empty = "jingzi_lan_XH";
    public static string Tool_Mirror_Loop_Guide = "huang_XZ_XH2_jingzi";
    #endregion

    #region Item6,手掌道具
    /// <summary>
    /// The hand tool also has move clips (in, loop and out) next to its launch clips, which the
    /// other tools lack.
    /// </summary>
    public static string Tool_Hand_Launch_In = "shou_RC";
    public static string Tool_Hand_Launch_Loop = "shou_XH";
    public static string Tool_Hand_Move_In = "shou_Z_RC";
    public static string Tool_Hand_Move_Loop = "shou_Z_XH";
    public static string Tool_Hand_Move_Out = "shou_Z_TC";
    public static string Tool_Hand_Supply = "shou_lan_JS";
    public static string Tool_Hand_Loop_Active = "shou_huang_XZ_XH";
    public static string Tool_Hand_Loop_Normal = "shou_huang_XH";
    public static string Tool_Hand_Loop_Empty = "shou_lan_XH";
    public static string Tool_Hand_Loop_Guide = "huang_XZ_XH2_shou";
    #endregion

    #region Item4,飞行扫帚
    public static string Tool_FlyBroom_Launch = "shaoba_shifa";
    public static string Tool_FlyBroom_Supply = "shaoba_lan_JS";
    public static string Tool_FlyBroom_Loop_Active = "shaoba_huang_XZ_XH";
    public static string Tool_FlyBroom_Loop_Normal = "shaoba_huang_XH";
    public static string Tool_FlyBroom_Loop_Empty = "shaoba_lan_XH";
    public static string Tool_FlyBroom_Loop_Guide = "huang_XZ_XH2_shaoba";
    #endregion

    #region Item3,交换道具
    /// <summary>
    /// The cap has launch in, loop and out clips, where the hammer and broom each have a single
    /// launch clip.
    /// </summary>
    public static string Tool_MagicCap_Launch_In = "maozi_shifa_RC";
    public static string Tool_MagicCap_Launch_Out = "maozi_shifa_TC";
    public static string Tool_MagicCap_Launch_Loop = "maozi_shifa_XH";
    public static string Tool_MagicCap_Supply = "maozi_lan_JS";
    public static string Tool_MagicCap_Loop_Active = "maozi_huang_XZ_XH";
    public static string Tool_MagicCap_Loop_Normal = "maozi_huang_XH";
    public static string Tool_MagicCap_Loop_Empty = "maozi_lan_XH";
    public static string Tool_MagicCap_Loop_Guide = "huang_XZ_XH2_maozi";
    #endregion

    #region Item1,铁锤
    public static string Tool_Hammer_Launch = "chuizi_shifa";
    public static string Tool_Hammer_Supply = "chuizi_lan_JS";
    public static string Tool_Hammer_Loop_Active = "chuizi_huang_XZ_XH";
    public static string Tool_Hammer_Loop_Normal = "chuizi_huang_XH";
    public static string Tool_Hammer_Loop_Guide = "huang_XZ_XH2_chuizi";
    public static string Tool_Hammer_Loop_Empty = "chuizi_lan_XH";
    #endregion
    #endregion

    #region ADS

    #endregion

    #region 通用方法

    #region 随机数
    /// <summary>
    /// Returns a value from 0 to n − 1 when n is 1 or more. Above 100 it calls Random.Range(0, n),
    /// whose int overload leaves out n itself. From 1 to 100 it draws from 0..9999 and takes the
    /// remainder, so n = 6 gives 0..5. For n = 0 it returns 0 instead of dividing by zero.
    /// </summary>
    public static int RandomInt(int n)
    {
        if (n > 100)
            return UnityEngine.Random.Range(0, n);
        if (n == 0)
            return 0;
        return UnityEngine.Random.Range(0, 10000) % n;
    }
    #endregion

    #region 数字格式化
    //每三位加逗号
    public static string commafy(int num)
    {
        // Starts with the lowest three digits and works upward. Each pass divides num by 1000,
        // then puts the next group and a comma in front. For 1234567 the text goes "567", then
        // "234,567", then "1,234,567". Values from 0 to 999 come back as plain digits.
        string result = (num % 1000).ToString();
        while (num / 1000 > 0)
        {
            num /= 1000;
            if (num > 0)
            {
                int commaIndex = result.IndexOf(',');
                // The leftmost group is the text before the first comma, or all of it when there
                // is no comma yet. Padding by its length mod 3 makes it exactly three digits, so
                // inner zeros survive: for 1005, "5" becomes "005" and then "1,005".
                int groupLength = commaIndex < 0 ? result.Length : commaIndex;
                switch (groupLength % 3)
                {
                    case 1:
                        result = "00" + result;
                        break;
                    case 2:
                        result = "0" + result;
                        break;
                    default:
                        break;
                }
            }
            // After the division, num % 1000 is the next higher group. The loop ends once num has
            // no thousands left.
            result = (num % 1000).ToString() + "," + result;
        }
        if (result == string.Empty)
            result = "0";
        return result;
    }

    /// <summary>
    /// Integer division truncates rather than rounds. Below 10,000 the plain number comes back
    /// (9999 gives "9999"). Up to 9,999,999 it gives thousands with K (15,999 gives "15K",
    /// 9,999,999 gives "9999K"). From 10,000,000 it gives millions with M (12,345,678 gives "12M").
    /// </summary>
    public static string IntToShortString(int value)
    {
        if (value / 1000 < 10)
            return value.ToString();
        if (value / 1000000 < 10)
            return value / 1000 + "K";
        return value / 1000000 + "M";
    }
    #endregion

    #region DC关卡ID
    /// <summary>
    /// Builds a level label from M_GameData's map level. Level 12 gives "LV12", or "LV12_Challenge"
    /// while M_GameData.isChallengeMod is set.
    /// </summary>
    public static string getDClevelID()
    {
        int mapLevel = M_GameData.getMapLevel(false);
        if (M_GameData.isChallengeMod)
            return "LV" + mapLevel + "_Challenge";
        return "LV" + mapLevel;
    }
    #endregion

    #region 时间相关
    /// <summary>
    /// Seconds since 1970-01-01, as text. DateTime.Now is local time and the subtracted date has
    /// unspecified kind, so the count follows the local wall clock rather than UTC. Convert.ToInt64
    /// rounds a fractional second to the nearest whole second instead of truncating.
    /// </summary>
    public static string GetTimeStamp()
    {
        return Convert.ToInt64((DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds).ToString();
    }

    /// <summary>
    /// Gives the same count as GetTimeStamp but as a long, for arithmetic. Each call reads the
    /// clock on its own, so two calls made close together can differ by a second.
    /// </summary>
    public static long GetTimeStampToInt64()
    {
        return Convert.ToInt64((DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds);
    }

    public static int GetNextNoonTime()
    {
        TimeSpan span = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
        long days = Convert.ToInt64(span.TotalDays);
        return (int)(((days * 24L + 12L) * 60L * 60L - Convert.ToInt64(span.TotalSeconds)) % 129601L);
    }

    //距离每日刷新还剩多少秒
    public static int GetTimeLastToday()
    {
        // Returns the seconds left until the next multiple of DailyTaskRefreshTimeInSeconds on the
        // local count. At 3600 s past a boundary it gives 86400 − 3600 = 82800. Exactly on a
        // boundary the subtraction gives 86400, and the final remainder turns that into 0.
        TimeSpan span = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
        long seconds = Convert.ToInt64(span.TotalSeconds);
        return (int)(((seconds / DailyTaskRefreshTimeInSeconds + 1L) * DailyTaskRefreshTimeInSeconds - seconds) % DailyTaskRefreshTimeInSeconds);
    }

    public static int GetTodaysDate()
    {
        // Whole days since 1970-01-01 on the local clock. The cast truncates, so the value changes
        // at local midnight, unlike the seconds in GetTimeStamp, which round.
        return (int)(DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalDays;
    }

    /// <summary>
    /// Formats seconds as HH:MM:SS with each part padded to two digits, so 3725 gives "01:02:05".
    /// Zero or negative input gives "00:00:00". From 100 hours (360,000 s) on, it returns
    /// "99:99:99" instead of three-digit hours.
    /// </summary>
    public static string IntToTimeType_Hour(int time)
    {
        string result = "00:00:00";
        if (time > 0)
        {
            result = string.Empty;
            int value = time / 3600;
            if (value > 99)
                return "99:99:99";
            if (value < 10)
                result = result + "0" + value + ":";
            else
                result = result + value + ":";

            value = time % 3600 / 60;
            if (value < 10)
                result = result + "0" + value + ":";
            else
                result = result + value + ":";

            value = time % 60;
            if (value < 10)
                result = result + "0" + value;
            else
                result += value;
        }
        return result;
    }

    /// <summary>
    /// Formats seconds as MM:SS, so 125 gives "02:05", and zero or negative input gives "00:00".
    /// Minutes have no cap, so 6000 s gives "100:00".
    /// </summary>
    public static string IntToTimeType_Minute(int time)
    {
        string result = "00:00";
        if (time > 0)
        {
            result = string.Empty;
            int value = time / 60;
            if (value < 10)
                result = result + "0" + value + ":";
            else
                result = result + value + ":";

            value = time % 60;
            if (value < 10)
                result = result + "0" + value;
            else
                result += value;
        }
        return result;
    }
    #endregion

    #region 类型转换
    public static int BoolToInt(bool TorF)
    {
        if (TorF)
            return 1;
        return 0;
    }

    /// <summary>
    /// Any nonzero value, negatives included, maps to true. A bool passed through BoolToInt and
    /// back is unchanged, but an int such as 5 comes back from BoolToInt as 1.
    /// </summary>
    public static bool IntToBool(int n)
    {
        if (n == 0)
            return false;
        return true;
    }

    /// <summary>
    /// Writes a string as its Unicode code points in decimal, joined by '-', so "AB" gives "65-66".
    /// An empty string gives an empty result. A lone surrogate makes ConvertToUtf32 throw
    /// ArgumentException.
    /// </summary>
    public static string Chinese2Number(string text)
    {
        string result = string.Empty;
        for (int i = 0, length = text.Length; i < length; i++)
        {
            int code = char.ConvertToUtf32(text, i);
            // No separator goes in front of the first number, because result is still empty at
            // that point.
            result = result + (result == string.Empty ? string.Empty : "-") + code;
            // ConvertToUtf32 has already read both halves of a surrogate pair as one code point,
            // so skipping the low half here makes each pair yield a single number.
            if (char.IsHighSurrogate(text, i))
                i++;
        }
        return result;
    }

    /// <summary>
    /// Reverses Chinese2Number: it splits on '-', parses each piece and appends the character or
    /// characters for that code point, so "65-66" gives "AB". An empty input splits into one empty
    /// piece, and int.Parse throws FormatException on it. A value outside the Unicode range makes
    /// ConvertFromUtf32 throw.
    /// </summary>
    public static string Number2Chinese(string number)
    {
        string result = string.Empty;
        string[] codes = number.Split('-');
        foreach (string code in codes)
        {
            int value = int.Parse(code);
            result += char.ConvertFromUtf32(value);
        }
        return result;
    }
    #endregion

    #region 活动

    //测试时活动开始时间在未来则重置为当前时间并结束活动
    public static void CheatingInTesting()
    {
        // Does anything only when the stored challenge start lies later than now. In that case it
        // moves the start to now, clears the in-activity and win flags, marks the activity ended,
        // and sets the end stamp to the start of the current hour plus the configured duration.
        long now = GetTimeStampToInt64();
        if (now < M_GameData.getActivityChallengeStartTime())
        {
            // Truncates now to the start of its hour, so 7205 becomes 7200. The stored start uses
            // now itself, not this rounded value.
            long hourStart = now / 3600L * 3600L;
            // duration is a float number of hours. It is multiplied by 3600 and the long cast
            // truncates, so 1.5 adds 5400 s, and with 7205 and a duration of 2 the end is 7200 +
            // 7200 = 14400. An activity index out of the configuration's range throws.
            long endTimeStamp = hourStart + (long)(Activity_Configuration.Inst.activity[M_GameData.GetActivityIndex()].duration * 3600f);
            M_GameData.setActivityChallengeStartTime(now);
            M_GameData.SetIsInActivity(false);
            M_GameData.SetActivityWin(false);
            M_GameData.SetActivityIsEnd(true);
            M_GameData.SetActivityEndTimeStamp(endTimeStamp);
        }
    }
    #endregion

    #region 地图相关
    /// <summary>
    /// Levels 1 to 10 fall in map 1. Up to 110, each later map holds 20 levels (11–30 give 2,
    /// 91–110 give 6). From 111 on, each map holds 25 (111–135 give 7, 136–160 give 8). Level 0
    /// also gives 1.
    /// </summary>
    public static int GetMapIndexFromLevel(int level)
    {
        int mapIndex = 1;
        // The per-map size changes between 110 and 111: (111 − 111) / 25 + 7 = 7 follows straight
        // after map 6. Either branch overwrites the starting value of 1.
        if (level > 110)
            mapIndex = (level - 111) / 25 + 7;
        else
            mapIndex = (level + 9) / 20 + 1;
        return mapIndex;
    }
    #endregion

    #region 棋盘相关
    /// <summary>
    /// Sets only z of the local position, to y − 9, leaving x and y as they are, so each row sits
    /// at its own depth: y = 0 gives −9 and y = 8 gives −1. A null object is ignored.
    /// </summary>
    public static void SetItemLayer(GameObject m_item, int y)
    {
        if (m_item != null)
        {
            // localPosition returns a copy of the struct, so the copy is edited and then written
            // back. Changing pos.z without the assignment would not move the object.
            Vector3 pos = m_item.transform.localPosition;
            pos.z = -9 + y;
            m_item.transform.localPosition = pos;
        }
    }

    /// <summary>
    /// Returns the Chebyshev distance in cells, the larger of the horizontal and vertical gaps, so
    /// all eight cells around a centre are at distance 1. Centre (2,3) and (5,1) give max(3, 2) =
    /// 3. Each gap is made absolute before the int cast drops any fraction.
    /// </summary>
    public static int CheckDistanceByIndex(Vector2 centerPos, Vector2 checkPos)
    {
        int distance = 0;
        int distanceX = (int)Mathf.Abs(checkPos.x - centerPos.x);
        int distanceY = (int)Mathf.Abs(checkPos.y - centerPos.y);
        distance = distanceX > distanceY ? distanceX : distanceY;
        return distance;
    }

    /// <summary>
    /// Rescales GrassAddRate in place so the entries sum to 100 while keeping their ratios; weights
    /// {2, 1, 1} become {50, 25, 25}. The defaults already sum to 100 and keep their values apart
    /// from float rounding. If every weight is 0, each entry becomes NaN.
    /// </summary>
    public static void RefreshGrassRate()
    {
        float total = 0f;
        // The first loop must finish before any entry changes, because every new value is divided
        // by the old total.
        for (int i = 0, length = GrassAddRate.Length; i < length; i++)
        {
            total += GrassAddRate[i];
        }
        for (int i = 0, length = GrassAddRate.Length; i < length; i++)
        {
            GrassAddRate[i] = GrassAddRate[i] / total * 100f;
        }
    }

    /// <summary>
    /// Draws 0..99 and walks the running total of the weights, returning the index of the first one
    /// whose total exceeds the draw. With the defaults: 0–39 give 0, 40–69 give 1, 70–79 give 2,
    /// 80–89 give 3 and 90–99 give 4. If the weights sum to no more than the draw, nothing matches
    /// and 0 is returned.
    /// </summary>
    public static int GetRandomPowerOfGrass()
    {
        int power = 0;
        int random = RandomInt(100);
        float rateSum = 0f;
        for (int i = 0, length = GrassAddRate.Length; i < length; i++)
        {
            rateSum += GrassAddRate[i];
            if (random < rateSum)
            {
                // power starts at 0 and is added to once before the break, so it ends equal to i.
                power += i;
                break;
            }
        }
        return power;
    }
    #endregion

    #region 发生的各种特效
    /// <summary>
    /// The cached camera and its resting position. The default position is replaced on the first
    /// ShakeCamera call. Later camera moves are not picked up, so each shake puts the camera back
    /// at this cached spot.
    /// </summary>
    private static Camera _MainCamera = null;
    private static Vector3 _CameraPos = new Vector3(0f, 0f, -200f);

    /// <summary>
    /// Camera.main must exist on the first call, because its position is read straight away.
    /// Strength grows with power: 0 gives 15 and 2 gives 35.
    /// </summary>
    public static void ShakeCamera(int power = 0)
    {
        if (_MainCamera == null)
        {
            _MainCamera = Camera.main;
            _CameraPos = _MainCamera.transform.position;
        }
        // Killing with complete set to false stops a running shake where it is instead of jumping
        // it to its end. The next line then restores the resting position, so repeated shakes do
        // not pile up offsets.
        DOTween.Kill(_MainCamera, false);
        _MainCamera.transform.position = _CameraPos;
        // Shakes for 0.5 s with strength power × 10 + 15, vibrato 18 and randomness 90, eased with
        // OutSine.
        _MainCamera.DOShakePosition(0.5f, power * 10 + 15, 18, 90f, true).SetEase(Ease.OutSine);
    }
    #endregion
    #endregion

    #region 遗弃代码

    #region CollegeName
    #endregion




    #endregion

    #region AudioScript常量
    /// <summary>
    /// Animation clip names held as static strings. lighting_5 and harvestLightning have the same
    /// text, so both play one clip.
    /// </summary>
    public static class AniamtionAction
    {
        public static string baozha_5 = "5_baozha";
        public static string xunhuan_5 = "5_xunhuan";
        public static string hint_5 = "hint_5";
        public static string baozha_xunhuan_5 = "5_baozha_xunhuan";
        public static string putong_xunhuan_5 = "5_putong_xunhuan";
        public static string lighting_5 = "jiesuan_shandian";
        public static string baozha_L = "L_baozha";
        public static string xunhuan_L = "L_xunhuan";
        public static string baozha_lie = "lie_baozha";
        public static string xunhuan_lie = "lie_xunhuan";
        //飞鸟
        public static string bless = "zhufu_ruchang";
        public static string harvestLightning = "jiesuan_shandian";
        //boss
        public static string Boss_AddBlood = "BOSS_JX";
        public static string Boss_LossBlood = "BOSS_KX";
        //skill
        public static string CollegeSkill_ButtonClick = "JN_DJ";
        public static string CollegeSkill_Launch = "JN_JC";
        public static string CollegeSkill_ShootItem = "JN_TH";
        public static string CollegeSkill_FindKey = "JN_YS";
        public static string progressBarBubble = "JDT_PP";

    }
    #endregion

    #region 通知信息
    /// <summary>
    /// Request and reply names come in pairs, one pair for lives and one for levels.
    /// </summary>
    public static string AskForLive = "AskForLive";
    public static string ReciveLive = "ReciveLive";

    public static string AskForLevel = "AskForLevel";
    public static string ReciveLevel = "ReciveLevel";
    #endregion

    #region 活动相关
    #region 好友关卡数据
    /// <summary>
    /// A plain data holder for one friend entry. The string fields start empty rather than null,
    /// Level and rank start at 1, Score at 0 and m_HeadImg at null.
    /// </summary>
    public class FriendLevelScore
    {
        public string FBID = string.Empty; //关卡号
        public string Name = string.Empty;
        public int Level = 1; //显示的等级
        public int rank = 1; //同样的等级排名顺序
        public int Score; //分数排名
        public Sprite m_HeadImg;
    }
    #endregion
    #region PK排位

    #endregion

    #endregion

    #region 冠名商
    /// <summary>
    /// Has no initializers, so the strings start null and College starts at its type's default
    /// value.
    /// </summary>
    public class WinnerInfo
    {
        public string Name;
        public int score;
        public string WinnerFBID;
        public string Time;
        public M_CollegeName College;
    }

    #endregion

    /// <summary>
    /// Sound and effect names, looked up by their text. VictoryStarLight and LightStar share one
    /// text, so they play the same clip.
    /// </summary>
    public static class M_AudioName
    {
        //声音
        //飞棋
        public static string Hint5 = "Hint_5";
        //关卡
        public static string LevelFail = "Fail";
        //关卡
        public static string VoiceBearFind = "Voice_Bear_Find";
        //Skill_Launch
        public static string Voice_Skill_Launch = "Voice_Skill_Launch";
        //Skill_Show
        public static string Voice_Skill_Show = "Voice_Skill_Show";
        //Skill_Collect
        public static string Voice_Skill_Collect = "Voice_Skill_Collect";
        //Collect
        public static string Voice_Collect_CookieClown = "Voice_CollectCookieClown";
        public static string Voice_Collect_CookieDog = "Voice_CollectCookieDog";
        //dlc 油函动态音源
        public static string Item_DeriveBox_Open = "Item_DeriveBox_Open";
        public static string Item_Macaron_Out = "Item_Macaron_Out";
        public static string Item_Icecream_Blast = "Item_Icecream_Blast";
        public static string Voice_HenLayEgg = "Voice_HenLayEgg";
        public static string Item_Machine_Create = "Item_Machine_Create";
        public static string Voice_Lose = "Voice_Lose";
        public static string Voice_Egg1 = "Voice_Egg1";
        public static string Voice_Egg2 = "Voice_Egg2";
        public static string Voice_Bird_Fly = "Voice_Bird_Fly";

        public static string BombPowerChange = "Bomb_Change";
        public static string Big_Bomb = "big_bomb";
        public static string Big_bomb_count = "big_bomb_count";
        public static string Bomb_Actived = "bomb_actived";
        public static string VictoryStarLight = "LightStar";
        public static string EndPop = "EndPop";
        public static string Task_Progress_Show = "task_progress_show";
        public static string Task_Progress_Out = "task_progress_out";
        public static string Cover_in = "Cover_in";
        public static string GetItemReward = "GetItemReward"; //DLC Macaron Item
        public static string Rolling_dice = "rolling_dice"; //DLC Dice
        public static string UI_PushButton = "UI_PushButton"; //默认按钮按下去的音效

        //AnimationType
        public static readonly string CleanCookie = "CleanCookie";
        /// <summary>
        /// Unlike CleanCookie above, these fields are not readonly, so code can reassign them at
        /// runtime.
        /// </summary>
        public static string CleanIce = "CleanIce";
        public static string CleanStone = "CleanStone";
        public static string CleanRope = "CleanRope";
        public static string LightStar = "LightStar"; //棋子闪光 20190909 okay
        public static string ExchangeFail = "ExchangeFail"; //交换失败
        public static string HarvestLightning = "HarvestLightning";
        public static string BatFly = "BatFly";
        public static string CollectItem = "CollectItem"; //DLC Cookie Collect
        public static string CollectBlessItem = "CollectBlessItem"; //DLC Cookie Collect
        public static string CollectPCItem = "CollectPCItem"; //DLC Cookie Collect

        //BOSS相关
        public static string Boss_In = "BOSS_In";
        public static string Boss_Hurt = "BOSS_Hurt";
        public static string Boss_Skill = "BOSS_Skill";
        public static string Boss_Die = "BOSS_Die";
        public static string MultyItemCreate = "MultyItemCreate"; //创造特效

        //Combo
        public static string Combo = "combo";

        /// <summary>
        /// Boss, special and key level voices all hold the same text as Voice_LevelNormal, so each
        /// plays the normal-level sound.
        /// </summary>
        public static string Voice_LevelBoss = "Voice_LevelNormal";
        //Voice DLC
        public static string Voice_LevelNormal = "Voice_LevelNormal";
        public static string Voice_LevelSpecial = "Voice_LevelNormal";
        public static string Voice_LevelKey = "Voice_LevelNormal";
        public static string Voice_VictoryTag = "Voice_VictoryTag"; //DLC 胜利提示

        public static string Voice_Judge = "Voice_Judge";
        public static string ItemDrop = "ItemDrop";
        public static string ResetMap = "ResetMap";
        public static string Skill_fly = "skill_fly";
        public static string Skill_Bless = "Skill_Bless";

        public static string Explosion_Five_Show = "Explosion_Five_Show";
        /// <summary>
        /// The text ends in Boom while the field name ends in Bomb; lookups use the text.
        /// </summary>
        public static string Explosion_Five_Bomb = "Explosion_Five_Boom";
        public static string Explosion_Five_ER = "Explosion_Five_ER";
        public static string Explosion_Four = "Explosion_Four";
        public static string Explosion_Cross = "Explosion_Cross";
        public static string MultyItemCreate_Five = "MultyItemCreate_Five";
        public static string MultyItemCreate_Four = "MultyItemCreate_Four";
        public static string MultyItemCreate_Cross = "MultyItemCreate_Cross";
        public static string MultyItemCreate_Square = "MultyItemCreate_Square";

        public static string FoundSun = "FoundSun";
        public static string HarvestBoom = "HarvestBoom";

        //Item系统便携器
        //收集马卡龙
        public static string SpecialItemDrop_Start_Macaron = "SpecialItemDrop_Start_Macaron";
        //收集珍珠
        public static string SpecialItemDrop_Start_Pearl = "task_progress_out";
        //收集宝石宝箱
        public static string SpecialItemDrop_Start_GemBox = "Item_diamond_Collected";
        //收集罐子瓶子
        public static string SpecialItemDrop_Start_BottleItem = "SpecialItemDrop_Start_BottleItem";
        //收集棒棒糖
        public static string SpecialItemDrop_Start_Lollipop = "SpecialItemDrop_Start_Lollipop";

        /// <summary>
        /// Generic start and end names that sit next to the per-item start names above. The pearl
        /// entry reuses task_progress_out, the same text as Task_Progress_Out.
        /// </summary>
        public static string SpecialItemDrop_Start = "SpecialItemDrop_Start";
        public static string SpecialItemDrop_End = "SpecialItemDrop_End";
        public static string Item_Jelly_Copy = "Item_Jelly_Copy";

        public static string Item_UnlockNewArea = "Item_unlockNewArea";

        public static string Item_Donut_Creamed = "Item_donut_Creamed";


        public static string Santa_Show = "santa_show";
        public static string Decorate_Normal = "decorate_normal";
        public static string Decorate_Bell = "decorate_bell";
        public static string Wish_all_quest_finished = "wish_all_quest_finished";
    }

    #region 关卡移动
    /// <summary>
    /// Parameters for a board movement effect, with defaults of centre (0,0), power 1, time 1,
    /// range 2 and no scaling.
    /// </summary>
    public class MoveTerm
    {
        public Vector2 CenterPos = Vector2.zero;
        public float Power = 1;
        public float time = 1;
        public int range = 2;
        public bool isScale;
    }
    #endregion

    #region 地图关卡数据
    public class MapLevelData
    {
        public string MapName;
        public M_FightMaps MapIndex;
        public int LevelIndex;
        public Vector2 LevelPos;
    }
    #endregion

    #region 关卡目标
    /// <summary>
    /// Tracks one goal: NeedCount is the amount to reach and OwnCount the amount reached so far,
    /// both starting at 0. ImageRotation starts as the identity, meaning no rotation.
    /// </summary>
    public class LevelTarget
    {
        public int NeedCount; //需要消除数量
        public int OwnCount; //已经消除的数量
        public Sprite m_TargetSprite; //需要消除的目标
        public Quaternion ImageRotation = Quaternion.identity;
    }
    #endregion

    #region Tools

    #endregion

    #region Moves

    #endregion

    #region Message
    public static string MessageCount = "March3_MessageCount"; //已经发送的消息数量
    public static string Success = "SUCCESS";
    #endregion

    #region 弹窗文本
    public static string Text_ConnectFacebook = "Connect to Facebook to play with friends"; //连接FB弹窗文本
    public static string Text_UnlockCollege = "Pass Level 10 to Unlock College"; //解锁学院弹窗文本
    public static string Text_ConnectFacebookToJoinCollege = "Connect to Facebook to join college"; //没有连接FB但是已经解锁学院的弹窗文本
    /// <summary>
    /// Starts empty, unlike the other popup texts here.
    /// </summary>
    public static string Text_JoinCollege = string.Empty; //加入学院的弹窗文本
    public static string Text_Challenge = "Challenge him/her by a higher score"; //PK弹窗文本
    #endregion

    #region 能力介绍文本
    /// <summary>
    /// Both skill guide texts hold the same sentence as Text_Challenge.
    /// </summary>
    public static string Text_Guide_CollegeSkill1 = "Challenge him/her by a higher score";
    public static string Text_Guide_CollegeSkill2 = "Challenge him/her by a higher score";
    #endregion

    #region Guide

    /// <summary>
    /// 指引类型
    /// 三消游戏关卡指引:GuideType_Level
    /// </summary>
    public static string GuideType_Level = "Guide_Level"; //游戏关卡类型（强制）
    #endregion

    #region GoogleADS
    //Ads_FailedOut Video （视频）
    //Ads_PlayGame Interstitial（格子全满强制）

    //Ads_FailedOut Interstitial
    public static string Ads_LevelFailed = "YOUR_AD_UNIT_ID_LEVEL_FAILED";
    //Ads_PlayGame Video
    public static string Ads_LevelSuccess = "YOUR_AD_UNIT_ID_LEVEL_SUCCESS";
    //Ads_ToolReward Reward 
    public static string Ads_ToolsReward = "YOUR_AD_UNIT_ID_TOOLS_REWARD";
    //Ads_PlayGame Interstitial（格子全满强制）
    public static string Ads_PlayGame = "YOUR_AD_UNIT_ID_PLAY_GAME";
    //Ads_Challenge Interstitial(道具使用错误)
    public static string Ads_Challenge = "YOUR_AD_UNIT_ID_CHALLENGE";
    //Ads_QuitGame Interstitial(ESC强制) 
    public static string Ads_QuitGame = "YOUR_AD_UNIT_ID_QUIT_GAME";
    #endregion
    //设置引导文本和皮肤
    #region 关卡加载修改
    public static string Loading_GuideText_0 = "Bless 5 target runes more quantities randomly";
    public static string Loading_GuideText_1 = "Change 3 other runes to target runes";
    public static string Loading_GuideText_2 = "Change a normal rune to a bat";
    public static string Loading_GuideText_3 = "Change a normal rune to a beam rune";
    public static string Loading_GuideText_4 = "Hint the hidden sun location";//2比1新的
    public static string Loading_GuideText_5 = "Break 3 ices";
    public static string Loading_GuideText_6 = "Break 2 rocks";
    public static string Loading_GuideText_7 = "Hit 2 books";
    public static string Loading_GuideText_8 = "Hit 2 Chrismas Gifts";
    public static string Loading_GuideText_9 = "Untie two runes";
    public static string Loading_GuideText_10 = "Clear 3 scorched earth";
    public static string Loading_GuideText_11 = "Crack 2 eggs randomly";
    public static string Loading_GuideText_default = "Bats Aim at the Target Directly";

    /// <summary>
    /// Guide texts and skins share numeric suffixes 0 to 11 plus a default. Skins 4, 5 and 10 all
    /// hold "bing".
    /// </summary>
    public static string Loading_Skin_0 = "jia";   //假 炸弹
    public static string Loading_Skin_1 = "yuanjian"; //5消
    public static string Loading_Skin_2 = "bianfu"; //扁蝠
    public static string Loading_Skin_3 = "shu";   //叶子
    public static string Loading_Skin_4 = "bing";   //冰
    public static string Loading_Skin_5 = "bing";   //冰2
    public static string Loading_Skin_6 = "shitou";  //石头
    public static string Loading_Skin_7 = "gunzi";   //圆桶
    public static string Loading_Skin_8 = "hezi";   //礼盒
    public static string Loading_Skin_9 = "shengzi";    //绳子
    public static string Loading_Skin_10 = "bing";   //冰
    public static string Loading_Skin_11 = "dan";   //蛋
    public static string Loading_Skin_default = "bianfu2"; //扁蝠2
    public static int RandomLoading = 100;
    #endregion

    #region Easter Hunting 新的关卡设置

    /// <summary>
    /// Fixed 2D positions whose field names carry a level number. As non-readonly Vector2 statics,
    /// every read returns a copy.
    /// </summary>
    public static Vector2 Pack_Level_6 = new Vector2(370, -605);
    public static Vector2 Pack_Level_13 = new Vector2(-185, -678);
    public static Vector2 Pack_Level_21 = new Vector2(-17, 109);
    public static Vector2 Pack_Level_29 = new Vector2(1264, -675);
    public static Vector2 Pack_Level_35 = new Vector2(-574, -296);
    public static Vector2 Pack_Level_49 = new Vector2(1434, -310);
    public static Vector2 Pack_Level_69 = new Vector2(1099, -683);
    public static Vector2 Pack_Level_89 = new Vector2(-871, -49);
    public static Vector2 Pack_Level_109 = new Vector2(1410, -177);


    #endregion

    #region DC 接入
    //2109.11.18DC数数接入
    #region DC游戏内货币添加方式的参数设定

    public static string DCCoin_Add_Purchase = "Purchase";

    #endregion

    #region 金币购买埋点接入
    /// <summary>
    /// Button-press event names for the gold products. They use the amounts in the product ID text
    /// (550 and 2650) rather than the numbers in the Gold_500 and Gold_2560 field names.
    /// </summary>
    public static string DCEventID_PushButton_Gold100 = "PushButton_Gold_100";
    public static string DCEventID_PushButton_Gold550 = "PushButton_Gold_550";
    public static string DCEventID_PushButton_Gold1200 = "PushButton_Gold_1200";
    public static string DCEventID_PushButton_Gold2650 = "PushButton_Gold_2650";
    public static string DCEventID_PushButton_Gold6800 = "PushButton_Gold_6800";

    #endregion

    #region 礼包购买埋点接入
    public static string DCEventID_PushButton_SpecialOffer = "PushButton_Pack001";
    public static string DCEventID_PushButton_Pack_5 = "PushButton_Packa";
    public static string DCEventID_PushButton_Pack_10 = "PushButton_Packb";
    public static string DCEventID_PushButton_Pack_15 = "PushButton_Packc";
    public static string DCEventID_PushButton_Pack_25 = "PushButton_Packd";
    public static string DCEventID_PushButton_Pack_50 = "PushButton_Packe";
    public static string DCEventID_PushButton_NoAds = "PushButton_NoAds";

    #endregion

    #region 金币购买成功埋点接入
    /// <summary>
    /// Purchase names follow the PushButton names above with Purchase in place of PushButton, one
    /// for each gold amount, pack and the no-ads item.
    /// </summary>
    public static string DCEventID_Purchase_Gold100 = "Purchase_Gold_100";
    public static string DCEventID_Purchase_Gold550 = "Purchase_Gold_550";
    public static string DCEventID_Purchase_Gold1200 = "Purchase_Gold_1200";
    public static string DCEventID_Purchase_Gold2650 = "Purchase_Gold_2650";
    public static string DCEventID_Purchase_Gold6800 = "Purchase_Gold_6800";

    #endregion

    #region 礼包购买成功埋点接入
    public static string DCEventID_Purchase_SpecialOffer = "Purchase_Pack001";
    public static string DCEventID_Purchase_Pack_5 = "Purchase_Packa";
    public static string DCEventID_Purchase_Pack_10 = "Purchase_Packb";
    public static string DCEventID_Purchase_Pack_15 = "Purchase_Packc";
    public static string DCEventID_Purchase_Pack_25 = "Purchase_Packd";
    public static string DCEventID_Purchase_Pack_50 = "Purchase_Packe";
    public static string DCEventID_Purchase_NoAds = "Purchase_NoAds";
    #endregion

    #region 金币广告按钮埋点接入
    public static string DCEventID_PushButton_Shop_GoldAds = "PushButton_Shop_GoldAds"; //商店金币免费包
    #endregion

    #region 监测带有充值的广告按钮
    public static string DCEventID_PushButton_AddHeartAds = "PushButton_AddHeartAds";
    public static string DCEventID_PushButton_AddHeartFriends = "PushButton_AddHeartFriends";
    public static string DCEventID_PushButton_AdsInLevel = "PushButton_AdsInLevel";
    public static string DCEventID_PushButton_PackInMap = "PushButton_PackInMap"; //战斗地图礼包
    #endregion

    #region 监测游戏内道具使用埋点
    public static string DCEventID_PushButton_PreItem = "PushButton_PreItem"; //战斗关卡前
    public static string DCEventID_PushButton_ToolUse = "PushButton_ToolUse"; //刷新关卡前道具按钮
    #endregion

    #region 金币使用

    public static string DCEventID_GoldUse = "GoldUse";
    #endregion

    #region 关卡通关
    public static string DCEventID_LevelPass = "LevelPass";
    #endregion

    #region 转盘界面数据埋点
    /// <summary>
    /// These two names contain spaces, unlike the other event names in this class.
    /// </summary>
    public static string DCEventID_OpenTurnTable = "Open Spin Table"; //入口
    public static string DCEventID_SpinReward = "Spin Reward"; //领取
    #endregion

    #region  打开界面数据埋点
    public static string DCEventID_OpenShop_Gold = "Shop_Gold"; //入口
    public static string DCEventID_OpenShop_Pack = "Shop_Pack"; //领取
    #endregion
    #region 更新UI界面数据埋点
    public static string DCEventID_PushButton_Update = "PushButton_Update";
    #endregion
    #endregion

}
