/// <summary>
/// Shared game enums that hold values only, several of which line up numerically. M_ItemColor,
/// M_SpecialAnim and SG_TaskDataType all give the colours G, Y, B, R, V and O the values 1 to 6 and
/// Bless the value 7. From 34 upward, M_ItemColor, M_ItemType and M_SquareState give matching names
/// the same number. Members without an explicit value are numbered from 0 by position, so inserting
/// one in the middle shifts every later value. ERankPerson itself starts at 1, so its default value
/// of 0 names no member.
/// </summary>
public enum ERankPerson
{
    Npc1 = 1,
    Npc2 = 2,
    Player = 3,
}

/// <summary>
/// Default takes 0, so Up, Down, Left and Right are 1 to 4. PassLineDir builds its two-digit values
/// from these same digits.
/// </summary>
public enum Forward
{
    Default,
    Up,
    Down,
    Left,
    Right,
}

public enum GoldFlyType
{
    Default,
    GoldPack,
    Ads_Gold,
    Buy_Gold100,
    Buy_Gold550,
    Buy_Gold1200,
    Buy_SpecialOffer,
    Redeem_Gold88,
    Buy_Pack100,
    Buy_Pack150,
    Buy_Pack400,
    Buy_Gold320,
    Buy_Pack4,
    Buy_Pack5,
    Buy_Pack6,
}

public enum LanguageIndex
{
    English,
    Chinese,
}

/// <summary>
/// Values come from position alone, running from Language at 0 to Notice at 119. Inserting or
/// removing a member renumbers every member after it, so an integer stored for an entry would then
/// name a different text.
/// </summary>
public enum LanguageText
{
    Language,
    LanguageIndex,
    FontName,
    CandyLands,
    PleaseWait,
    GetMore,
    LifeFull,
    AdsLife,
    RefillLives,
    Title_Gold,
    NoAds,
    Title_Special,
    OneHour,
    FreeLives,
    BuyOneHourFreeLives,
    Title_DailyBonus,
    TextBonus,
    Today,
    Day1,
    Day2,
    Day3,
    Day4,
    Day5,
    Day6,
    Day7,
    Full,
    QuitGame,
    Resume,
    QuitGameDetail,
    NewChapter,
    Price_100,
    Price_550,
    Price_1200,
    TextBonus2,
    GetBonus,
    FreeBoosters,
    Level_Start,
    Goals_Title,
    Goals_Collect,
    Goals_Candies,
    Goals_Chocolates,
    Goals_Bears,
    Goals_GingerMan,
    Goals_Cookies,
    Goals_Lollipops,
    Goals_Bird,
    Goals_CookieDog,
    Goals_CookieClown,
    Goals_Pearl,
    Goals_Macaron,
    Goals_IceCreamCandy,
    Goals_Marshmallow_Color,
    Goals_Chocolate_Color,
    Goals_BottleCandy,
    Goals_Level,
    Level_Next,
    Revive_Text,
    Revive_Ads,
    Revive_Golds,
    Fail_Text,
    Fail_TryAgian,
    Fail_ActivityAgain,
    Quit,
    Quit_Text,
    Quit_OK,
    Guide_Level_1,
    Guide_Level_6,
    Guide_Level_7_1,
    Guide_Level_7_2,
    Guide_Level_9,
    Guide_Level_10_1,
    Guide_Level_10_2,
    Guide_Level_11,
    Guide_Level_15,
    Guide_Level_16_1,
    Guide_Level_16_2,
    Guide_Level_21,
    Guide_Level_31,
    Guide_Level_41,
    Guide_Level_51,
    Guide_Level_61,
    Guide_Level_71,
    Guide_Level_81,
    Guide_Level_91,
    Guide_Level_101,
    Guide_Level_104,
    Guide_Level_121,
    Guide_Level_135,
    Guide_Level_141,
    Guide_Level_161,
    Guide_Level_181,
    Guide_Level_201,
    Guide_Level_241,
    Guide_Level_281,
    Guide_Level_321,
    Guide_Level_361,
    Guide_Level_401,
    Guide_Level_451,
    Guide_Level_501,
    Guide_Level_511,
    Guide_Level_551,
    Guide_Booster_Ads,
    Guide_Task,
    BuyTool_Title,
    BuyTool_Text_Lollipop,
    Buy,
    Tool_Lollipop,
    Tool_Glove,
    BuyTool_Glove,
    Tool_FireWork,
    BuyTool_FireWork,
    Tool_FairyWand,
    BuyTool_FairyWand,
    Tool_Saucer,
    BuyTool_Saucer,
    Title_RemoveAds,
    Connect,
    Logout,
    Guest,
    Notice,
}

public enum M_AudioIndex_Map
{
    UI_ButtonPush,
}

public enum M_BossSkill
{
    Stone,
    Move,
}

/// <summary>
/// Only 0, 1, 3 and 5 are named. Casting 2 or 4 still yields an M_CollegeName, but Enum.IsDefined
/// returns false for it and ToString prints the bare number.
/// </summary>
public enum M_CollegeName
{
    nonCollege = 0,
    Hepathet = 1,
    Duggly = 3,
    Kilysicy = 5,
}

/// <summary>
/// Each member's numeric prefix equals its implicit value, from Skill_0_BlessItem at 0 to
/// Skill_12_CreateCrossMarch at 12. Reordering the members would break that match.
/// </summary>
public enum M_CollegeSkillIndex
{
    Skill_0_BlessItem,
    Skill_1_PositiveCreate,
    Skill_2_CreateSquareMarch,
    Skill_3_CreateFourMarch_C,
    Skill_4_FindKey,
    Skill_5_CleanIce,
    Skill_6_CleanBlock,
    Skill_7_CleanBook,
    Skill_8_CleanSantaGift,
    Skill_9_CleanLock,
    Skill_10_CleanScorchedPlace,
    Skill_11_BreakDragonEgg,
    Skill_12_CreateCrossMarch,
}

public enum M_FacebookAds
{
    Ads_PlayGame,
    Ads_Challenge,
    Ads_LevelFailed,
    Ads_LevelSuccess,
    Ads_ToolsReward,
    Ads_QuitGame,
}

public enum M_FightMaps
{
    LuxMagicSchool,
    SchoolCeremony,
    ChristmasParty,
    ForbiddenForest,
    FinalMagicQuiz,
    PrankToyShop,
}

public enum M_GameMod
{
    Score,
    CollectMagic,
    SpecailCollect,
    Boss,
    CollectKey,
}

/// <summary>
/// start is 0, so a field of this type that is never assigned reads as start.
/// </summary>
public enum M_GameState
{
    start,
    justWait,
    playing,
    checkAndChange,
    waitToPlay,
    waitToCheck,
    waitToReset,
    waitToCreateNew,
    waitToFiveMarchExplosion,
    harvest,
    levelComplete,
    gameOver,
    revive,
    useTools,
    waitToolLaunch,
    waitItemFly,
    waitToColorBomb,
    waitToOpenExtend,
    waitToCreateStones,
    waitToOfferGift,
    waitToPassLine,
}

public enum M_ItemAnimState
{
    stay,
    hint,
    wave,
    drop,
    click,
    exchange,
    adduct,
    explosion,
    grow,
    collect,
    dead,
}

/// <summary>
/// Declaration order does not follow the numbers: Color_Multy (12) is listed before 10 and 11, and
/// Color_IceCream (44) is listed before the Dragon values 41 to 43. Enum.GetValues returns members
/// sorted by value, not in written order.
/// </summary>
public enum M_ItemColor
{
    Color_Null = 0,
    /// <summary>
    /// The plain colours G, Y, B, R, V and O take 1 to 6 and Bless takes 7. The Book, Stone and
    /// specail_C families below use this order as an offset.
    /// </summary>
    Color_G = 1,
    Color_Y = 2,
    Color_B = 3,
    Color_R = 4,
    Color_V = 5,
    Color_O = 6,
    Color_Bless = 7,
    Color_Multy = 12,
    Color_Specail_P = 10,
    Color_specail_B = 11,
    Color_Book = 13,
    Color_Donut = 16,
    Color_ColorBomb = 34,
    Color_DeriveBox = 35,
    Color_CookieDog = 36,
    Color_PearlShell = 37,
    Color_Macaroon = 38,
    Color_CookieClown = 39,
    Color_Item_Hen = 40,
    Color_IceCream = 44,
    Color_Dragon1 = 41,
    Color_Dragon2 = 42,
    Color_Dragon3 = 43,
    Color_Universal = 50,
    Color_specail_Pos1 = 51,
    Color_specail_Pos2 = 52,
    Color_specail_Pos3 = 53,
    /// <summary>
    /// Each Book colour is 53 plus its plain colour, so Color_Book_R is 53 + 4 = 57.
    /// </summary>
    Color_Book_G = 54,
    Color_Book_Y = 55,
    Color_Book_B = 56,
    Color_Book_R = 57,
    Color_Book_V = 58,
    Color_Book_O = 59,
    /// <summary>
    /// Each Stone colour is 60 plus its plain colour, so Color_Stone_V is 60 + 5 = 65. The value 60
    /// itself is unnamed.
    /// </summary>
    Color_Stone_G = 61,
    Color_Stone_Y = 62,
    Color_Stone_B = 63,
    Color_Stone_R = 64,
    Color_Stone_V = 65,
    Color_Stone_O = 66,
    Bottle_Item = 67,
    Color_BirdEgg = 68,
    Color_Doughnut = 69,
    Color_Jelly = 70,
    Color_CookieMaker = 71,
    Color_IceBear = 73,
    Color_GemBox = 76,
    Color_Extend = 78,
    Color_specail = 100,
    /// <summary>
    /// These are 100 plus the plain colour, Bless included, so Color_specail_CBless is 100 + 7 =
    /// 107.
    /// </summary>
    Color_specail_CG = 101,
    Color_specail_CY = 102,
    Color_specail_CB = 103,
    Color_specail_CR = 104,
    Color_specail_CV = 105,
    Color_specail_CO = 106,
    Color_specail_CBless = 107,
    Color_specail_Scoreched = 108,
}

public enum M_ItemCreateSort
{
    Normal,
    Exchange,
    Active,
    Multy,
}

/// <summary>
/// Values 0 to 13 are contiguous. Nothing is named from 14 to 33, and the next value is ColorBomb
/// at 34.
/// </summary>
public enum M_ItemType
{
    Normal = 0,
    FiveMarch = 1,
    CrossMarch = 2,
    FourMarch_Row = 3,
    FourMarch_Column = 4,
    SquareMarch = 5,
    Specail = 6,
    Stone = 7,
    Scoreched = 8,
    Book = 9,
    SantaGift = 10,
    BombBox = 11,
    Boss = 12,
    Dragon = 13,
    /// <summary>
    /// From here on, matching names in M_ItemColor (with its Color_ prefix) and M_SquareState carry
    /// the same numbers; for example, Jelly is 70 in all three. IceBlock (72), the two small
    /// IceBear values and GemBoxOpen (77) have no M_ItemColor counterpart.
    /// </summary>
    ColorBomb = 34,
    DeriveBox = 35,
    CookieDog = 36,
    PearlShell = 37,
    Macaroon = 38,
    CookieClown = 39,
    Item_Hen = 40,
    IceCream = 44,
    Book_G = 54,
    Book_Y = 55,
    Book_B = 56,
    Book_R = 57,
    Book_V = 58,
    Book_O = 59,
    Stone_G = 61,
    Stone_Y = 62,
    Stone_B = 63,
    Stone_R = 64,
    Stone_V = 65,
    Stone_O = 66,
    Bottle_Item = 67,
    BirdEgg = 68,
    Doughnut = 69,
    Jelly = 70,
    CookieMaker = 71,
    IceBlock = 72,
    Big_Col_IceBear = 73,
    Small_Row_IceBear = 74,
    Small_Col_IceBear = 75,
    GemBoxClose = 76,
    GemBoxOpen = 77,
    Extend = 78,
}

public enum M_LevelMatrixType
{
    Mix,
    Bottom,
    Upper,
    Top,
    PassDoor,
    PassDoorOut,
    PassLine,
}

public enum M_LevelState
{
    EMPTY,
    BOSS_P,
    BOSS_N,
    NORMAL_P,
    NORMAL_N,
}

public enum M_LoadingSence
{
    LoadingFromMap,
    LoadingFromVictory,
    LoadingFromVictory_Challenge,
    LoadingFromFail,
    LoadingTitle,
    LoadingNextMap,
    LoadingExMap,
    LoadingExitLevel,
    LoadingChallenge,
    LoadingChangeMap,
    LoadingFromVictory_Replay,
    LoadingFromActivity,
}

public enum M_MessageType
{
    NonMessage,
    AskForLive,
    ReciveLive,
    AskForLevel,
    ReciveForLevel,
}

public enum M_MusicIndex_Level
{
    BackGround,
    Bonus,
    Win,
    Lose,
    /// <summary>
    /// Length takes 4, which equals the number of members declared before it.
    /// </summary>
    Length,
}

public enum M_MusicIndex_Map
{
    BackGround,
    /// <summary>
    /// Length takes 1, which equals the number of members declared before it.
    /// </summary>
    Length,
}

public enum M_PurchaseID
{
    Gold_200,
    Gold_500,
    Gold_1200,
    Gold_2560,
    Gold_6800,
    Pack_SpecialOffer,
    Pack_5,
    Pack_10,
    Pack_15,
    Pack_25,
    Pack_50,
    NoAds,
    HeartSpeed,
    HeartFree2Hour,
    HeartFree1Week,
    ChangeCamp,
}

public enum M_Sences
{
    Title,
    Map,
    Level,
}

/// <summary>
/// PCItem_G to PCItem_Bless take 1 to 7, the same values as Color_G to Color_Bless in M_ItemColor.
/// Pumpking (10) is declared after Box (11).
/// </summary>
public enum M_SpecialAnim
{
    Flag_deleted = 0,
    PCItem_G = 1,
    PCItem_Y = 2,
    PCItem_B = 3,
    PCItem_R = 4,
    PCItem_V = 5,
    PCItem_O = 6,
    PCItem_Bless = 7,
    Box = 11,
    Pumpking = 10,
}

/// <summary>
/// Each Block, Frozen and Lock group climbs by one per level: Block1 to Block3 are 2 to 4, Frozen1
/// to Frozen3 are 5 to 7, and Lock1 to Lock3 are 8 to 10. Frozen4 sits apart at 18.
/// </summary>
public enum M_SquareState
{
    Empty = 0,
    Normal = 1,
    Block1 = 2,
    Block2 = 3,
    Block3 = 4,
    Frozen1 = 5,
    Frozen2 = 6,
    Frozen3 = 7,
    Lock1 = 8,
    Lock2 = 9,
    Lock3 = 10,
    Boss = 11,
    BossBlock = 12,
    Pend = 13,
    ItemNull = 14,
    SpecialItem_P = 15,
    Frozen4 = 18,
    Book1 = 22,
    Book2 = 23,
    Book3 = 24,
    SantaGift = 26,
    BombBox = 27,
    MagicBottle = 28,
    MagicGrass = 29,
    Cookie1 = 30,
    Cookie2 = 31,
    Cookie3 = 32,
    ColorBomb = 34,
    DeriveBox = 35,
    CookieDog = 36,
    PearlShell = 37,
    Macaroon = 38,
    CookieClown = 39,
    Item_Hen = 40,
    IceCream = 44,
    ScorchedPlace = 51,
    Book_G = 54,
    Book_Y = 55,
    Book_B = 56,
    Book_R = 57,
    Book_V = 58,
    Book_O = 59,
    Stone_G = 61,
    Stone_Y = 62,
    Stone_B = 63,
    Stone_R = 64,
    Stone_V = 65,
    Stone_O = 66,
    Bottle_Item = 67,
    BirdEgg = 68,
    Doughnut = 69,
    Jelly = 70,
    CookieMaker = 71,
    IceBlock = 72,
    Big_Col_IceBear = 73,
    Small_Row_IceBear = 74,
    Small_Col_IceBear = 75,
    GemBoxClose = 76,
    GemBoxOpen = 77,
    Extend = 78,
    /// <summary>
    /// Each Pending_ value is its base state plus 100; for example, Pending_Frozen3 is Frozen3 (7)
    /// + 100 = 107, and bare Pending (100) pairs with Empty (0). Pending_GemBox (176) pairs with
    /// GemBoxClose (76). Boss, BossBlock, Pend, GemBoxOpen and Extend have no Pending_ member, so
    /// 111 to 113, 177 and 178 are unnamed.
    /// </summary>
    Pending = 100,
    Pending_Normal = 101,
    Pending_Block1 = 102,
    Pending_Block2 = 103,
    Pending_Block3 = 104,
    Pending_Frozen1 = 105,
    Pending_Frozen2 = 106,
    Pending_Frozen3 = 107,
    Pending_Lock1 = 108,
    Pending_Lock2 = 109,
    Pending_Lock3 = 110,
    Pending_ItemNull = 114,
    Pending_SpecialItem_P = 115,
    Pending_Frozen4 = 118,
    Pending_Book1 = 122,
    Pending_Book2 = 123,
    Pending_Book3 = 124,
    Pending_SantaGift = 126,
    Pending_BombBox = 127,
    Pending_MagicBottle = 128,
    Pending_MagicGrass = 129,
    /// <summary>
    /// Pending_ScorchedPlace (151) is listed ahead of the 130s, and its position does not affect
    /// its value.
    /// </summary>
    Pending_ScorchedPlace = 151,
    Pending_Cookie1 = 130,
    Pending_Cookie2 = 131,
    Pending_Cookie3 = 132,
    Pending_ColorBomb = 134,
    Pending_DeriveBox = 135,
    Pending_CookieDog = 136,
    Pending_PearlShell = 137,
    Pending_Macaroon = 138,
    Pending_CookieClown = 139,
    Pending_Item_Hen = 140,
    Pending_IceCream = 144,
    Pending_Book_G = 154,
    Pending_Book_Y = 155,
    Pending_Book_B = 156,
    Pending_Book_R = 157,
    Pending_Book_V = 158,
    Pending_Book_O = 159,
    Pending_Stone_G = 161,
    Pending_Stone_Y = 162,
    Pending_Stone_B = 163,
    Pending_Stone_R = 164,
    Pending_Stone_V = 165,
    Pending_Stone_O = 166,
    Pending_Bottle_Item = 167,
    Pending_BirdEgg = 168,
    Pending_Doughnut = 169,
    Pending_Jelly = 170,
    Pending_CookieMaker = 171,
    Pending_IceBlock = 172,
    Pending_Big_Col_IceBear = 173,
    Pending_Small_Row_IceBear = 174,
    Pending_Small_Col_IceBear = 175,
    Pending_GemBox = 176,
}

public enum M_Tool_Type
{
    Hammer,
    FlyBroom,
    MagicCap,
    ExchangeItems,
    ResetAllItems,
}

/// <summary>
/// Normal and Rare declare the same ten members in the same order, so each name has the same value
/// in both, from Bat at 0 to Gold at 9.
/// </summary>
public enum M_TurnTableRewardNormal
{
    Bat,
    FourMarch,
    FullSkill,
    FiveMarch,
    Hammer,
    Hand,
    Broom,
    Mirror,
    Hat,
    Gold,
}

public enum M_TurnTableRewardRare
{
    Bat,
    FourMarch,
    FullSkill,
    FiveMarch,
    Hammer,
    Hand,
    Broom,
    Mirror,
    Hat,
    Gold,
}

/// <summary>
/// Each Ads_Pack_Level_N has the value N, so Ads_Pack_Level_49 is 49. The values 4 and 5 are
/// unnamed, and Ads_DoubleReward sits apart at 1000.
/// </summary>
public enum M_VungleAds
{
    Ads_AddGolds = 0,
    Ads_AddHeart = 1,
    Ads_AddSteps = 2,
    Ads_AdsRevive = 3,
    Ads_Pack_Level_6 = 6,
    Ads_Pack_Level_13 = 13,
    Ads_Pack_Level_21 = 21,
    Ads_Pack_Level_29 = 29,
    Ads_Pack_Level_35 = 35,
    Ads_Pack_Level_49 = 49,
    Ads_Pack_Level_69 = 69,
    Ads_Pack_Level_89 = 89,
    Ads_Pack_Level_109 = 109,
    Ads_DoubleReward = 1000,
}

public enum MissionType
{
    Score,
    Block,
    Ring,
}

public enum OSNotificationPermission
{
    NotDetermined,
    Denied,
    Authorized,
}

/// <summary>
/// Null takes 0 here and in PassLineType, so the default value of each is Null.
/// </summary>
public enum PassDoorID
{
    Null,
    In,
    Out,
    Drop,
    OutDrop,
}

/// <summary>
/// Each value has two digits, using Forward's numbers Up 1, Down 2, Left 3 and Right 4: the tens
/// digit is the first side in the name and the units digit is the second. LeftRight is therefore 3
/// then 4, giving 34. No value repeats a digit, and all twelve ordered pairs of distinct sides
/// appear.
/// </summary>
public enum PassLineDir
{
    Null = 0,
    UpDown = 12,
    UpLeft = 13,
    UpRight = 14,
    DownUp = 21,
    DownLeft = 23,
    DownRight = 24,
    LeftUp = 31,
    LeftDown = 32,
    LeftRight = 34,
    RightUp = 41,
    RightDown = 42,
    RightLeft = 43,
}

public enum PassLineType
{
    Null,
    In,
    Out,
}

/// <summary>
/// Item_G to Item_Bless take 7 to 13, which is the M_ItemColor value plus 6, so Item_R is 4 + 6 =
/// 10. The value 45 is the only gap up to 57.
/// </summary>
public enum PoolType
{
    Null = 0,
    ItemDeadEffect = 1,
    IceBreak = 2,
    CookieBreak = 3,
    FlyCookie = 4,
    FlyDonut = 5,
    MultyExplosionEffect = 6,
    Item_G = 7,
    Item_Y = 8,
    Item_B = 9,
    Item_R = 10,
    Item_V = 11,
    Item_O = 12,
    Item_Bless = 13,
    Item_Dragon = 14,
    Score_Show = 15,
    ItemMoveEffect = 16,
    GameToast = 17,
    FiveMarchShine = 18,
    SkillBall_Y = 19,
    SkillBall_G = 20,
    SkillBall_R = 21,
    ItemCollectEffect = 22,
    FlyMacaroon = 23,
    FlyPearl = 24,
    EggBorn = 25,
    IceCreamBlast = 26,
    Task_Effect = 27,
    Task_EffectFly = 28,
    StoneBreak = 29,
    FlyBottleItem = 30,
    BookBreak_Normal = 31,
    BookBreak_Color = 32,
    IceBoxBreak = 33,
    FireWork = 34,
    map_fish = 35,
    Map2_fishGroup = 36,
    Map2_bottom_fish = 37,
    map_dust = 38,
    Map3_dustGroup = 39,
    Map3_bottom_dust = 40,
    map_cloud = 41,
    Map1_cloudGroup = 42,
    Map1_bottom_cloud = 43,
    Task_Explode = 44,
    IceBlockBreak = 46,
    JellyBreak = 47,
    DoughnutBreakB = 48,
    DoughnutBreakG = 49,
    DoughnutBreakO = 50,
    DoughnutBreakP = 51,
    DoughnutBreakR = 52,
    DoughnutBreakY = 53,
    CookieMakerBreak = 54,
    FlyGem = 55,
    ExtendBlast = 56,
    ExtendCollect = 57,
}

public enum RewardClaimItemType
{
    Gold,
    Lollipop,
    Rocket,
    FlyingSaucer,
    Heart,
    FreeHeart,
    FreeLollipop,
    FreeRocket,
    FreeFlyingSaucer,
}

/// <summary>
/// Because PlayTimes holds 0, Collect_Item_G to Collect_Item_Bless take 1 to 7, matching Color_G to
/// Color_Bless in M_ItemColor.
/// </summary>
public enum SG_TaskDataType
{
    PlayTimes,
    Collect_Item_G,
    Collect_Item_Y,
    Collect_Item_B,
    Collect_Item_R,
    Collect_Item_V,
    Collect_Item_O,
    Collect_Item_Bless,
    Collect_Item_Key,
    Collect_Item_Specail,
    Collect_Item_Book,
    Collect_Item_Dragon,
    Collect_Item_Cookie,
    Collect_Donut,
    Collect_DeriveBox,
    Collect_CookieDog,
    Collect_PearlShell,
    Collect_Macaroon,
    Collect_CookieClown,
    Collect_IceCream,
    Collect_Item_All,
    Collect_Color_Bomb,
    Collect_Bomb,
    Collect_Oneshot_Item_All,
    Create_Explosion_Five,
    Create_Explosion_Cross,
    Create_Explosion_Row,
    Create_Explosion_Column,
    Create_Explosion_FourMatch,
    Create_Item_Multy,
    Combo,
    CollectStar,
    LevelPass,
    UseCoins,
    Collect_BirdEgg,
    Collect_Doughnut,
    Collect_Jelly,
    Collect_CookieMaker,
    Collect_IceBear,
    Collect_GemBox,
}

public enum SG_TaskType
{
    Normal,
    Daily_Normal,
    Daily_Hard,
    Growth,
    Medal,
}

public enum SG_Task_RequestType
{
    Null,
    PlayTimes,
    CollectItem,
    CreateItem,
    Combo,
    CollectStar,
    LevelPass,
    UseCoins,
}

/// <summary>
/// The tool members follow M_Tool_Type order. Reward_Tool_X is 3 plus that tool's M_Tool_Type value
/// and Reward_FreeTool_X is 8 plus it, so Reward_FreeTool_MagicCap is 8 + 2 = 10.
/// </summary>
public enum SG_Task_ReqwardType
{
    Reward_Gold,
    Reward_Heart,
    Reward_FreeHeart,
    Reward_Tool_Hammer,
    Reward_Tool_FlyBroom,
    Reward_Tool_MagicCap,
    Reward_Tool_ExchangeItems,
    Reward_Tool_ResetAllItems,
    Reward_FreeTool_Hammer,
    Reward_FreeTool_FlyBroom,
    Reward_FreeTool_MagicCap,
    Reward_FreeTool_ExchangeItems,
    Reward_FreeTool_ResetAllItems,
}

public enum SG_Task_ReqwardType1
{
    Null,
    Gold,
    Tool,
    Heart,
    FreeHeart,
    FreeTool,
}

/// <summary>
/// These are the same five names in the same order as M_Tool_Type, so each tool has the same value
/// in both, from Hammer at 0 to ResetAllItems at 4.
/// </summary>
public enum SG_Task_ReqwardType2
{
    Hammer,
    FlyBroom,
    MagicCap,
    ExchangeItems,
    ResetAllItems,
}

public enum SG_Task_State
{
    Normal,
    ClaimReady,
    Complete,
}

public enum SantaClausAwardType
{
    Empty,
    IsTempVip,
    ShopPreferences,
    AddOneMove,
}

public enum State
{
    none,
    open,
    close,
}

public enum StoneMakeState
{
    CanMake,
    Push,
    Break,
    End,
}

/// <summary>
/// FiveMatch to FourMatch_Column take 1 to 4, equal to FiveMarch to FourMarch_Column in M_ItemType.
/// FourMatch (5) and All (6) follow them.
/// </summary>
public enum SubTypeOfMultyItem
{
    Null,
    FiveMatch,
    CrossMatch,
    FourMatch_Row,
    FourMatch_Column,
    FourMatch,
    All,
}

public enum TaskState
{
    Hide,
    Show_Task,
    Show_Medal,
}

/// <summary>
/// Not_Subscribed is 0, so a VIPState that is never assigned reads as Not_Subscribed.
/// </summary>
public enum VIPState
{
    Not_Subscribed,
    Cancelled_Subscription,
    Subscribe,
}
