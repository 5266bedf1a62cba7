/*
 * Runs one level of a 9x9 match board. It reads the level's text resource into goals, colour
 * weights, layer maps and mechanic settings, then serves the game loop: step counting, item colour
 * rolls, reveals of pending and extend cells, college skills, guides and the end-of-level flow.
 * Start calls InitMap first, so steps, skills and maps are parsed before the header UI is filled.
 * The shared state is the three layer maps (map_Upper, map_Bottom, map_Top) and ItemRates: reveals
 * subtract 100 from hidden map values, and StartEasyMode rewrites ItemRates from OrigRates until
 * ResetRate restores them. Timed work runs in coroutines or DOTween callbacks that hand control
 * back by setting M_GamePlay's m_gameState and waitTime.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so other scripts reach the level through Instance only after this object has
	/// awoken; a newer LevelManager overwrites it.
	/// </summary>
	public static LevelManager Instance = null;

	public GameObject m_ScoreShow;

	public GameObject m_GoldKey;

	public GameObject m_PassDoor;

	public GameObject m_PassLine;

	public GameObject m_PendingItem_Sun;

	public GameObject m_PendingItem_Cloud;

	public GameObject m_LevelTarget;

	public GameObject m_GuideCanvas;

	[SerializeField]
	private Vector3 _heroPosOffset;

	private GameObject PendingItemInLevel;

	public GameObject[] m_Items;

	public Sprite[] m_Needs;

	[HideInInspector]
	public int GameMod;

	[HideInInspector]
	public bool isRevivedByAds;

	[HideInInspector]
	public bool isBossSkillLaunch;

	[HideInInspector]
	public bool isMod_Collect;

	[HideInInspector]
	public bool isCollection1Full;

	[HideInInspector]
	public bool isCollection2Full;

	[HideInInspector]
	public bool isCollection3Full;

	[HideInInspector]
	public bool isModBoss;

	[HideInInspector]
	public bool isModKey;

	[HideInInspector]
	public bool isMod_SpecailCollect;

	[HideInInspector]
	public bool isMod_Scorched;

	[HideInInspector]
	public bool isMod_MagicGrass;

	[HideInInspector]
	public bool isMod_SantaGift;

	[HideInInspector]
	public bool isMod_BombBox;

	[HideInInspector]
	public bool isMod_Dragon;

	[HideInInspector]
	public bool isMod_CollegeSkill;

	[HideInInspector]
	public bool isMod_Hard;

	[HideInInspector]
	public bool isMod_Guide;

	[HideInInspector]
	public bool isMod_ItemMachine;

	[HideInInspector]
	public bool isMod_StoneMaker;

	[HideInInspector]
	public bool isMod_Jelly;

	[HideInInspector]
	public bool isMod_GemBox;

	[HideInInspector]
	public bool isMod_PassDoor;

	[HideInInspector]
	public bool isMod_CustomDrop;

	[HideInInspector]
	public bool isMod_PassLine;

	[HideInInspector]
	public bool isMod_Extend;

	[HideInInspector]
	public bool isSwapToStopGuide;

	[HideInInspector]
	public bool isGuiding;

	[HideInInspector]
	public bool isHideCondisions;

	[HideInInspector]
	public bool isModPending;

	[HideInInspector]
	public bool isPendOver;

	[HideInInspector]
	public bool isPendDropOver;

	[HideInInspector]
	public bool isStartOpenExtend;

	[HideInInspector]
	public bool isModBless;

	[HideInInspector]
	public bool isCollegeSkillLaunching;

	[HideInInspector]
	public bool isMod_MagicBottle;

	[HideInInspector]
	public bool isLevelEnd;

	[HideInInspector]
	public bool isGameOver;

	[HideInInspector]
	public int LimitType;

	[HideInInspector]
	public int ReviveTime;

	[HideInInspector]
	public int LevelStep;

	[HideInInspector]
	public int LevelTime;

	[HideInInspector]
	public int CollectCount;

	[HideInInspector]
	public int TopLine;

	[HideInInspector]
	public int BossBloods;

	[HideInInspector]
	public int BossSkillBlood;

	[HideInInspector]
	public int BossSkillInterval;

	[HideInInspector]
	public int BossSkillInterval_Current;

	[HideInInspector]
	public int BossBloodRest;

	[HideInInspector]
	public int MapCount;

	[HideInInspector]
	public int MapIndex;

	/// <summary>
	/// Steps still allowed. 30 is only the starting value: an LMT line with limit type 0 replaces
	/// it with LevelStep, plus one when a stored bonus move is used up.
	/// </summary>
	private int StepLeft = 30;

	[HideInInspector]
	public int m_specailItemInGame;

	private int m_targetScore = 6000;

	/// <summary>
	/// Highest row holding a playable cell in each of the nine columns. It is raised while Normal
	/// cells are parsed and again in expandSquare, and PreLoadSpecialItem reads it to find each
	/// column's top cell.
	/// </summary>
	public int[] ColumnTopLine = new int[9];

	/// <summary>
	/// Special items still to preload for each goal slot. PhaseCollections fills a slot only for
	/// Specail_P and CookieClown goals, and PreLoadSpecialItem counts the slots down.
	/// </summary>
	[HideInInspector]
	public int[] SpecialNeeds = new int[3];

	/// <summary>
	/// The level's own colour weights per item index; the defaults sum to 17*4 + 16*2 = 100. An ITR
	/// line replaces them, and ResetRate copies them back into ItemRates.
	/// </summary>
	[HideInInspector]
	public int[] OrigRates = new int[9] { 17, 17, 17, 17, 16, 16, 0, 0, 0 };

	/// <summary>
	/// Live weights read by RandomItemIndex and RandomItemColor. StartEasyMode and SetHarvestRate
	/// change them in place, so code that needs the level's configured values must read OrigRates
	/// instead.
	/// </summary>
	[HideInInspector]
	public int[] ItemRates = new int[9] { 17, 17, 17, 17, 16, 16, 0, 0, 0 };

	/// <summary>
	/// Goal for each header slot 0..2, written by PhaseCollections from the CIN lines and mirrored
	/// into m_UIHeadManager.m_Collections.
	/// </summary>
	[HideInInspector]
	public Collections[] m_Collections = new Collections[3];

	[HideInInspector]
	public string m_levelGoals = string.Empty;

	private ArrayList m_CloudObjs = new ArrayList();

	/// <summary>
	/// Grid cells whose bottom layer is frozen. It is built while the map is parsed and consumed by
	/// FindSunPos and key placement. The end of InitMap clears it, and RefreshPendingSpaceState
	/// rebuilds it as hidden cells open.
	/// </summary>
	private ArrayList m_IcePoses = new ArrayList();

	/// <summary>
	/// Items waiting on hidden cells, each an int[4] of item type, colour, x and y. PendingSpace or
	/// OpenExtendBlock creates them when their cell opens.
	/// </summary>
	[HideInInspector]
	public ArrayList m_PreloadPendingItems = new ArrayList();

	private List<Vector2> m_ColorBombs = new List<Vector2>();

	private ArrayList m_bossBloods = new ArrayList();

	/// <summary>
	/// Items placed at level start, each an int[4] of item type, colour, x and y. They come from
	/// PREL lines, from multi-cell squares in the map and from PreLoadSpecialItem.
	/// </summary>
	[HideInInspector]
	public ArrayList m_PreLoadItems = new ArrayList();

	[HideInInspector]
	public int BombStepInLevel = 5;

	[HideInInspector]
	public int maxMagicBottles;

	[HideInInspector]
	public int m_MagicBottleInGame;

	[HideInInspector]
	public int m_TotleMagicBottle;

	[HideInInspector]
	public int PCIndex1;

	[HideInInspector]
	public int PCIndex2;

	public bool isNewTurn;

	[HideInInspector]
	public Vector2 m_HeroCollectPos;

	[HideInInspector]
	public Vector2 m_StepPos;

	[HideInInspector]
	public Vector2 m_CollectionPos1;

	[HideInInspector]
	public Vector2 m_CollectionPos2;

	[HideInInspector]
	public Vector2 m_CollectionPos3;

	[HideInInspector]
	public int m_scoreInLevel;

	private int BlessCount;

	[HideInInspector]
	public UIHeadManager m_UIHeadManager;

	private M_GamePlay m_gamePlay;

	[HideInInspector]
	public TextMesh m_bless;

	[HideInInspector]
	public int m_ChallengeScore;

	[HideInInspector]
	public int BombsInLevel;

	[HideInInspector]
	public int MaxBombs;

	[HideInInspector]
	public GuideCanvasManager m_guideCanvasManager;

	[HideInInspector]
	public int m_StepAdd;

	[HideInInspector]
	public int m_StepLeft_Win;

	[HideInInspector]
	public int m_CurrentSkill;

	[HideInInspector]
	public Collections m_CollegeCollection;

	[HideInInspector]
	public Vector2 m_CollegeCollectionPos;

	private int m_skillCount;

	[HideInInspector]
	public bool isBossSheild;

	private M_GuideInfo m_guideInfo = new M_GuideInfo();

	private ArrayList m_GuideInfos = new ArrayList();

	[HideInInspector]
	public Vector2 ActivePosMax_Guide = Vector2.zero;

	[HideInInspector]
	public Vector2 ActivePosMin_Guide = Vector2.zero;

	public Sprite[] m_FightMaps;

	[HideInInspector]
	public float DropRate_BirdEgg;

	[HideInInspector]
	public float DropRate_DeriveBox;

	[HideInInspector]
	public float DropRate_Doughnut;

	[HideInInspector]
	public float DropRate_CookieMaker;

	public GameObject[] m_Edges;

	private DateTime LevelStartTime;

	private bool _needCollectBookColor;

	private bool _needCollectBook;

	/// <summary>
	/// Key goal counts for big (B) and small (S) keys. The ...1 values are placed when the pending
	/// space opens (PendingSpace) and the ...2 values at load (end of InitMap). A PEND line with a
	/// zero flag swaps each pair.
	/// </summary>
	private int Key_B1;

	private int Key_B2;

	private int Key_S1;

	private int Key_S2;

	private bool hasBigKey;

	private bool hasSmallKey;

	private bool isHalfMoveAdsShow;

	[HideInInspector]
	public Vector2 m_bossPos;

	[HideInInspector]
	public bool isBatTryHurtBoss;

	[HideInInspector]
	public bool isHurtBossLastTurn;

	[HideInInspector]
	public bool isHurtBoss;

	private M_ItemType m_CheckSkillItemType;

	private GameObject m_CheckSkillItem;

	[HideInInspector]
	public bool IsBossDead;

	[SerializeField]
	private Transform m_SkillBallFollower;

	private bool isSkillStart;

	[HideInInspector]
	public bool NoMoreTarget;

	private bool isPCing;

	private bool isLastStep;

	/// <summary>
	/// Moves since the last collected goal item. AddCollection zeroes it; moveOnce sends one report
	/// after it passes 5, and a later collection re-arms that report.
	/// </summary>
	private int UselessStep;

	private bool isReadyReportStepPass = true;

	/// <summary>
	/// Moves since the last collection or tool guide; CheckToolUseGuide compares it with GuideStep.
	/// </summary>
	private int PassSteps;

	private int GuideStep = 4;

	/// <summary>
	/// Board squares addressed [x, y]. Only RefreshPendingSpaceState, RefreshMapIndexDown and
	/// CollegeSkill_CleanScorchedPlace use this field; the other methods go through
	/// m_gamePlay.FloorPool.
	/// </summary>
	public SquareManager[,] floorPool = new SquareManager[9, 9];

	[HideInInspector]
	public MeunManager m_MeunManager;

	[HideInInspector]
	public Vector2 m_toolGuidePos;

	/// <summary>
	/// Backing array for map_Upper. The 81 entries are a 9x9 board stored row by row as y * 9 + x,
	/// with y = 0 the bottom row, so cell (3, 2) is entry 21.
	/// </summary>
	private int[] map0 = new int[81]
	{
		1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
		1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
		1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
		1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
		1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
		1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
		1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
		1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
		1
	};

	private int[] map1 = new int[81]
	{
		1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
		1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
		1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
		1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
		1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
		1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
		1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
		1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
		1
	};

	private int[] map2 = new int[81]
	{
		1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
		1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
		1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
		1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
		1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
		1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
		1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
		1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
		1
	};

	/// <summary>
	/// InitMap re-points map_Upper, map_Bottom and map_Top at map0, map1 and map2. When the level
	/// has no MATRIX_TOP or MATRIX_DOWN section, the missing layer becomes the very same array as
	/// map_Upper, so a write to one shows in the other.
	/// </summary>
	[HideInInspector]
	public int[] map_Top = new int[81]
	{
		1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
		1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
		1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
		1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
		1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
		1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
		1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
		1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
		1
	};

	[HideInInspector]
	public int[] map_Upper = new int[81]
	{
		1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
		1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
		1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
		1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
		1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
		1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
		1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
		1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
		1
	};

	[HideInInspector]
	public int[] map_Bottom = new int[81]
	{
		1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
		1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
		1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
		1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
		1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
		1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
		1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
		1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
		1
	};

	/// <summary>
	/// Grid positions of keys and the sun that are still hidden. CollegeSkill_StartFindKey picks
	/// from these before it falls back to m_KeyVisablePoses.
	/// </summary>
	[HideInInspector]
	public ArrayList m_KeyPoses = new ArrayList();

	[HideInInspector]
	public ArrayList m_KeyVisablePoses = new ArrayList();

	/// <summary>
	/// Candidate cells for big keys (slot 0) and small keys (slot 1). CreateKeys points both slots
	/// at m_IcePoses itself, so removing a cell from either list also removes it from the ice list.
	/// </summary>
	private ArrayList[] m_possiblePoses = new ArrayList[2];

	/// <summary>
	/// Board occupancy padded by one empty cell on every side, so the 2x2 corner windows in
	/// createEdgeAndShadow never leave the array.
	/// </summary>
	private int[,] m_SquareEx = new int[11, 11];

	/// <summary>
	/// How many targets one college-skill round may shoot at. It is taken from the active skill's
	/// PrivateParameter and is at least 1.
	/// </summary>
	private int SkillParameter = 1;

	private ArrayList m_CleanIceTargets = new ArrayList();

	private ArrayList m_CleanBlockTargets = new ArrayList();

	private ArrayList m_CleanBookTargets = new ArrayList();

	private ArrayList m_CleanSantaGiftTargets = new ArrayList();

	private ArrayList m_CleanLockTargets = new ArrayList();

	private ArrayList m_CleanScorchedPlaceTargets = new ArrayList();

	private ArrayList m_DragonEggTargets = new ArrayList();

	/// <summary>
	/// Queue of Santa gift stones waiting for their positive create. DoPositiveCreate_SantaGift
	/// processes the head and then removes it.
	/// </summary>
	[HideInInspector]
	public ArrayList m_PCLists = new ArrayList();

	/// <summary>
	/// Two skill slots, filled in order by CS lines; m_CurrentSkill selects the active one.
	/// </summary>
	[HideInInspector]
	public M_CollegeSkill[] m_CollegeSkills = new M_CollegeSkill[2];

	/// <summary>
	/// Weight left for boosted items in StartEasyMode after other unfinished colour goals keep
	/// their current share.
	/// </summary>
	private int maxCollectRate = 100;

	/// <summary>
	/// Cells already claimed by preloaded items, including every cell of a multi-cell item, so
	/// PreLoadSpecialItem does not place a special item on them.
	/// </summary>
	private ArrayList PreLoadUserdPoses = new ArrayList();

	/// <summary>
	/// Pixels per grid cell. It stays 160 until Start copies M_GamePlay's value, and InitMap runs
	/// before that copy.
	/// </summary>
	private float UnitScale = 160f;

	/// <summary>
	/// Entry 0 holds one total weight. Each later entry is an {item id, weight} pair read from a
	/// DERIVE line, and GetDeriveItemID draws from them.
	/// </summary>
	private List<int[]> DeriveItemRates = new List<int[]>();

	[HideInInspector]
	public List<ItemMachineInfo> Level_ItemMachineIfos = new List<ItemMachineInfo>();

	[HideInInspector]
	public List<StoneMakerInfo> Level_StoneMachineInfos = new List<StoneMakerInfo>();

	[HideInInspector]
	public List<Vector2> Level_PassDoorPosList = new List<Vector2>();

	[HideInInspector]
	public List<Vector2> Level_DropPoints = new List<Vector2>();

	[HideInInspector]
	public List<PassDoorPair> Level_PassDoorPair = new List<PassDoorPair>();

	/// <summary>
	/// Door pairs keyed by pair id (door code % 1000). The values are the same objects held in
	/// Level_PassDoorPair.
	/// </summary>
	[HideInInspector]
	public Dictionary<int, PassDoorPair> Dic_PassDoorPair = new Dictionary<int, PassDoorPair>();

	[HideInInspector]
	public List<PassLine> Level_PassLines = new List<PassLine>();

	/// <summary>
	/// Conveyor In pieces keyed by line id, so each Out piece can find its partner once the whole
	/// map has been read.
	/// </summary>
	[HideInInspector]
	public Dictionary<int, PassLine> Dic_PassLineIn = new Dictionary<int, PassLine>();

	[HideInInspector]
	public List<PassLineMove> Level_PassLineMoves = new List<PassLineMove>();

	[HideInInspector]
	public Dictionary<int, int> needCounts = new Dictionary<int, int>();

	[HideInInspector]
	public Dictionary<int, Sprite> collectItems = new Dictionary<int, Sprite>();

	/// <summary>
	/// Cells of each extend group, keyed by the text after '_' in a map token. OpenExtendBlock
	/// looks groups up as (canOpenIndex + 1).ToString().
	/// </summary>
	[HideInInspector]
	public Dictionary<string, List<Vector2>> extendVectorDic = new Dictionary<string, List<Vector2>>();

	[HideInInspector]
	public List<M_ItemColor> extendNeedColor = new List<M_ItemColor>();

	[HideInInspector]
	public List<int> extendNeedNum = new List<int>();

	[HideInInspector]
	public List<Vector2> extendBombVector = new List<Vector2>();

	[HideInInspector]
	public List<ExtendBombManager> extendBomb = new List<ExtendBombManager>();

	[HideInInspector]
	public List<GameObject> flyItemToExtend = new List<GameObject>();

	[HideInInspector]
	public List<int> canOpenIndex = new List<int>();

	/// <summary>
	/// State behind MarchItemIndex: how many more items of colour _MarchItemIndex would complete a
	/// group of three, and which colour that is (-1 for none).
	/// </summary>
	private int _ItemNeedCount = 3;

	/// <summary>
	/// Number of item kinds whose running weight reaches 100, as computed by CheckActiveKind.
	/// </summary>
	private int _ActiveItemKind = 6;

	private int _ActivePosCount;

	private int _MarchItemIndex = -1;

	[HideInInspector]
	public bool isFirstLightning = true;

	[HideInInspector]
	public int StarScore1 = 2000;

	[HideInInspector]
	public int StarScore2 = 6000;

	[HideInInspector]
	public int StarScore3 = 8000;

	[HideInInspector]
	public int m_maxSpecailItemInGame = 2;

	[HideInInspector]
	public int m_MagicBottleAddSteps = 5;

	[HideInInspector]
	public int PCTimes1 = 1;

	[HideInInspector]
	public int PCTimes2 = 1;

	/// <summary>
	/// While true, every read of MarchItemIndex rescans the whole board; MarchItemIndexReset sets
	/// it.
	/// </summary>
	private bool isNewCheck = true;

	private void Awake()
	{
		// Awake runs before any Start, so other scripts can use Instance in their own Start. The
		// goal arrays are recreated here, which discards whatever the serialized fields held.
		Instance = this;
		m_Collections = new Collections[3];
		SpecialNeeds = new int[3];
	}

	private void Start()
	{
		// Start time for getUseTime.
		LevelStartTime = DateTime.UtcNow;
		MapCount = M_GameData.getMapLevel();
		// InitMap must come before the header calls below, because it sets StepLeft, m_skillCount
		// and the skill slots from the level file.
		InitMap();
		m_UIHeadManager.changeStep(StepLeft);
		m_UIHeadManager.SetCollegeSkillCount(m_skillCount);
		// With at least one CS skill, slot 0 becomes active and its collection type becomes
		// m_CollegeCollection, which easy mode falls back on.
		if (m_skillCount > 0)
		{
			m_UIHeadManager.SetCollegeSkill(m_CollegeSkills[0], m_CollegeSkills[1]);
			m_CurrentSkill = 0;
			m_CollegeCollection = m_CollegeSkills[0].Collections;
			isMod_CollegeSkill = true;
		}
		m_UIHeadManager.SetCollectionsPos(isMod_CollegeSkill);
		m_gamePlay = M_GamePlay.Instance;
		// The copy happens after InitMap, so cloud and conveyor positions computed while parsing
		// use the field's earlier value.
		UnitScale = m_gamePlay.UnitScale;
		MapIndex = M_Functions.GetMapIndexFromLevel(MapCount);
		if (M_Functions.IsScreenshotMod)
		{
			Debug.Log("截图模式！");
			StartCoroutine(ScreenShot());
		}
		// At load StepLeft is usually above 5, so this boosts rates only when the level has a
		// recorded failure (the LevelFailTime_ key) or starts with 5 steps or fewer.
		StartEasyMode();
	}

	private IEnumerator ScreenShot()
	{
		// Only waits four seconds.
		yield return new WaitForSeconds(4f);
	}

	private void LoadNextLevel()
	{
		// Advances the saved level only outside activities or in activity 3, so activity play
		// leaves main progress alone. The scene at build index 2 is loaded either way.
		if (MapCount < Vals.Inst._totalLevelCount)
		{
			if (!M_GameData.GetIsInActivity() || M_GameData.GetActivityIndex() == 3)
			{
				M_GameData.setMapLevel(MapCount + 1);
			}
			Application.LoadLevel(2);
		}
	}

	/// <summary>
	/// Maps a goal code to its localized noun with a leading space, ready to append to
	/// m_levelGoals. Codes 1..7 all read as candies, and any unlisted code returns " somthing".
	/// </summary>
	private string getCollectionTypeStr(int collectType)
	{
		switch (collectType)
		{
		case 1:
		case 2:
		case 3:
		case 4:
		case 5:
		case 6:
		case 7:
			return " " + LanguageManager.GetInstance().GetGameText(LanguageText.Goals_Candies);
		case 8:
		case 9:
			return " " + LanguageManager.GetInstance().GetGameText(LanguageText.Goals_Bears);
		case 10:
			return " " + LanguageManager.GetInstance().GetGameText(LanguageText.Goals_GingerMan);
		case 13:
			return " " + LanguageManager.GetInstance().GetGameText(LanguageText.Goals_Lollipops);
		case 14:
			return " " + LanguageManager.GetInstance().GetGameText(LanguageText.Goals_Bird);
		case 15:
			return " " + LanguageManager.GetInstance().GetGameText(LanguageText.Goals_Cookies);
		case 16:
			return " " + LanguageManager.GetInstance().GetGameText(LanguageText.Goals_Chocolates);
		case 36:
			return " " + LanguageManager.GetInstance().GetGameText(LanguageText.Goals_CookieDog);
		case 37:
			return " " + LanguageManager.GetInstance().GetGameText(LanguageText.Goals_Pearl);
		case 38:
			return " " + LanguageManager.GetInstance().GetGameText(LanguageText.Goals_Macaron);
		case 39:
			return " " + LanguageManager.GetInstance().GetGameText(LanguageText.Goals_CookieClown);
		case 44:
			return " " + LanguageManager.GetInstance().GetGameText(LanguageText.Goals_IceCreamCandy);
		case 54:
			return " " + LanguageManager.GetInstance().GetGameText(LanguageText.Goals_Marshmallow_Color);
		case 61:
			return " " + LanguageManager.GetInstance().GetGameText(LanguageText.Goals_Chocolate_Color);
		case 67:
			return " " + LanguageManager.GetInstance().GetGameText(LanguageText.Goals_BottleCandy);
		default:
			return " somthing";
		}
	}

	/// <summary>
	/// Reads the level text line by line. Keyword lines set options. Any other line is a map row
	/// for the layer chosen by the last MATRIX_, PASSDOOR, DOOROUT or PASSLINE keyword, and the
	/// first such layer is Mix, which parses like Upper. Several keywords read flags set by earlier
	/// lines: HARD and BOSS use isModBoss from GM, EXTEND must come before the rows that carry
	/// groups, and PEND's swap uses counts from earlier CIN lines. The order of lines in the file
	/// therefore matters.
	/// </summary>
	private void InitMap()
	{
		map_Upper = map0;
		map_Bottom = map1;
		map_Top = map2;
		string text = string.Empty;
		// Activity levels other than activity 3 load from a per-activity subfolder and report a
		// level start. Files are named by MapCount % 100000, so level 100012 loads file "12".
		if (M_GameData.GetIsInActivity() && M_GameData.GetActivityIndex() != 3)
		{
			text = Activity_Configuration.Inst.activity[M_GameData.GetActivityIndex()].floderName + "/";
			Glb<Aux_UnityAndroid>.Inst.umengLevel(MapCount % 100000, Aux_UnityAndroid.eUmengLevelState.Start, ((ActivityName)M_GameData.GetActivityIndex()).ToString());
		}
		TextAsset textAsset = Resources.Load("LevelRes/Maps/" + text + MapCount % 100000) as TextAsset;
		string text2 = textAsset.text;
		// Lines are split on "\n" only; a trailing "\r" is removed later, when each field is
		// trimmed.
		string[] array = text2.Split(new string[1] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
		// Row counters, one per layer section, so each section numbers its own rows from the top.
		// num is shared by the Mix and Upper sections.
		int num = 0;
		int num2 = 0;
		int num3 = 0;
		int num4 = 0;
		int num5 = 0;
		int num6 = 0;
		// Layer that plain rows go to. It starts as Mix, and only the section keywords change it.
		M_LevelMatrixType mIX = M_LevelMatrixType.Mix;
		// flag and flag2 record whether MATRIX_DOWN and MATRIX_TOP appeared; without them the
		// layer falls back to map_Upper after the loop.
		bool flag = false;
		bool flag2 = false;
		for (int i = 0; i < array.Length; i++)
		{
			string text3 = array[i];
			// Lines shorter than four characters are skipped, so every map row needs at least four
			// characters.
			if (text3.Length < 4)
			{
				continue;
			}
			if (text3.StartsWith("GM"))
			{
				string text4 = text3.Replace("GM", string.Empty).Trim();
				// GM selects the goal mode; mode 4 turns on both collect and key modes. When music
				// is on, the game music starts 2.25 s later.
				GameMod = int.Parse(text4);
				switch (GameMod)
				{
				case 1:
					isMod_Collect = true;
					break;
				case 2:
					isMod_SpecailCollect = true;
					break;
				case 3:
					isModBoss = true;
					break;
				case 4:
					isMod_Collect = true;
					isModKey = true;
					break;
				}
				if (M_GameData.getIsMusicOpen())
				{
					this.delayCall(delegate
					{
						Glb<CommonCode.SndMgr>.Inst.changeBgm("game", true, true);
						M_Functions.MusicLoopTime++;
					}, 2.25f);
				}
				continue;
			}
			if (text3.StartsWith("LMT"))
			{
				string text5 = text3.Replace("LMT", string.Empty).Trim();
				string[] array2 = text5.Split(new string[1] { "/" }, StringSplitOptions.RemoveEmptyEntries);
				// LMT reads "type/value": type 0 is a step limit, and any other type is a time
				// limit stored in LevelTime.
				LimitType = int.Parse(array2[0].Trim());
				if (LimitType == 0)
				{
					LevelStep = int.Parse(array2[1].Trim());
					// LevelStep is the file's value plus the MapOffsetTest offset. A stored bonus
					// move adds one to StepLeft only and is used up, so LevelStep stays the base
					// for the half-move check in moveOnce.
					LevelStep += MapOffsetTest.Instance.GetLevelOffset(M_GameData.getMapLevel(), LevelStep);
					StepLeft = LevelStep;
					if (M_GameData.AddOneMoveChance > 0)
					{
						StepLeft++;
						M_GameData.AddOneMoveChance--;
					}
				}
				else
				{
					LevelTime = int.Parse(array2[1].Trim());
				}
				continue;
			}
			if (text3.StartsWith("SSC"))
			{
				string text6 = text3.Replace("SSC", string.Empty).Trim();
				string[] array3 = text6.Split(new string[1] { "/" }, StringSplitOptions.RemoveEmptyEntries);
				StarScore1 = int.Parse(array3[0].Trim());
				StarScore2 = int.Parse(array3[1].Trim());
				StarScore3 = int.Parse(array3[2].Trim());
				// Star thresholds are shown as fractions of the third one: 2000/6000/8000 gives
				// 0.25, 0.75 and 1.
				m_UIHeadManager.setMaxScore(StarScore3);
				float[] array4 = new float[3]
				{
					1f * (float)StarScore1 / (float)StarScore3,
					1f * (float)StarScore2 / (float)StarScore3,
					1f
				};
				m_UIHeadManager.setStars(array4);
				continue;
			}
			if (text3.StartsWith("CIN1"))
			{
				string text7 = text3.Replace("CIN1", string.Empty).Trim();
				string[] array5 = text7.Split(new string[1] { "/" }, StringSplitOptions.RemoveEmptyEntries);
				// CIN1 fills goal slot 1, and its goal word starts m_levelGoals. CIN2 and CIN3
				// append a word, after a comma, only when the text is already non-empty and lacks
				// that word, so if slot 1 adds no word the other slots add none either.
				PhaseCollections(array5, 1);
				int val = array5.getVal<int>(0, 0);
				if (val == 7)
				{
					val = 4;
				}
				if (val != 0 && getCollectionTypeStr(val) != string.Empty)
				{
					m_levelGoals += getCollectionTypeStr(val);
				}
				// In collect mode, goal code 13 sets rNeedColletBook and code 54 sets
				// rNeedColletBookColor, for other scripts to read.
				if (isMod_Collect)
				{
					if (val == 13)
					{
						_needCollectBook = true;
					}
					if (val == 54)
					{
						_needCollectBookColor = true;
					}
				}
				continue;
			}
			if (text3.StartsWith("CIN2"))
			{
				// Skipped once CIN1 declared no collection, which hides the remaining slots.
				if (isHideCondisions)
				{
					continue;
				}
				string text8 = text3.Replace("CIN2", string.Empty).Trim();
				string[] array6 = text8.Split(new string[1] { "/" }, StringSplitOptions.RemoveEmptyEntries);
				PhaseCollections(array6, 2);
				int val2 = array6.getVal<int>(0, 0);
				if (val2 == 7)
				{
					val2 = 4;
				}
				if (val2 != 0)
				{
					string collectionTypeStr = getCollectionTypeStr(val2);
					if (m_levelGoals.Length > 0 && !m_levelGoals.Contains(collectionTypeStr))
					{
						m_levelGoals = m_levelGoals + "," + collectionTypeStr;
					}
				}
				if (isMod_Collect)
				{
					if (val2 == 13)
					{
						_needCollectBook = true;
					}
					if (val2 == 54)
					{
						_needCollectBookColor = true;
					}
				}
				continue;
			}
			if (text3.StartsWith("CIN3"))
			{
				if (isHideCondisions)
				{
					continue;
				}
				string text9 = text3.Replace("CIN3", string.Empty).Trim();
				string[] array7 = text9.Split(new string[1] { "/" }, StringSplitOptions.RemoveEmptyEntries);
				PhaseCollections(array7, 3);
				int val3 = array7.getVal<int>(0, 0);
				if (val3 == 7)
				{
					val3 = 4;
				}
				if (val3 != 0)
				{
					string collectionTypeStr2 = getCollectionTypeStr(val3);
					if (m_levelGoals.Length > 0 && !m_levelGoals.Contains(collectionTypeStr2))
					{
						m_levelGoals = m_levelGoals + "," + collectionTypeStr2;
					}
				}
				if (isMod_Collect)
				{
					if (val3 == 13)
					{
						_needCollectBook = true;
					}
					if (val3 == 54)
					{
						_needCollectBookColor = true;
					}
				}
				continue;
			}
			if (text3.StartsWith("BOSS"))
			{
				// BOSS lines count only after GM has turned on boss mode. Fields 1 to 3 give total
				// blood, skill blood and skill interval, and the interval counter restarts at 0.
				if (!isModBoss)
				{
					continue;
				}
				string text10 = text3.Replace("BOSS", string.Empty).Trim();
				string[] array8 = text10.Split(new string[1] { "/" }, StringSplitOptions.RemoveEmptyEntries);
				for (int j = 1; j < array8.Length; j++)
				{
					switch (j)
					{
					case 1:
						BossBloods = int.Parse(array8[j].Trim());
						break;
					case 2:
						BossSkillBlood = int.Parse(array8[j].Trim());
						break;
					case 3:
						BossSkillInterval = int.Parse(array8[j].Trim());
						BossSkillInterval_Current = 0;
						break;
					}
				}
				continue;
			}
			if (text3.StartsWith("PC"))
			{
				string text11 = text3.Replace("PC", string.Empty).Trim();
				string[] array9 = text11.Split(new string[1] { "/" }, StringSplitOptions.RemoveEmptyEntries);
				// PC: field 0 above zero turns on magic bottles with that maximum, field 1 is the
				// steps a bottle adds and field 2 the total bottles. When field 0 is zero the loop
				// stops after it. The lines after the loop set the maximum and the added steps
				// again, the steps even when field 0 is zero.
				for (int k = 0; k < array9.Length; k++)
				{
					switch (k)
					{
					case 0:
						if (int.Parse(array9[0].Trim()) > 0)
						{
							isMod_MagicBottle = true;
							maxMagicBottles = int.Parse(array9[0].Trim());
						}
						break;
					case 1:
						m_MagicBottleAddSteps = int.Parse(array9[1].Trim());
						break;
					case 2:
						m_TotleMagicBottle = int.Parse(array9[2].Trim());
						break;
					}
					if (!isMod_MagicBottle)
					{
						break;
					}
				}
				if (int.Parse(array9[0].Trim()) > 0)
				{
					isMod_MagicBottle = true;
					maxMagicBottles = int.Parse(array9[0].Trim());
				}
				if (array9.Length > 1)
				{
					m_MagicBottleAddSteps = int.Parse(array9[1].Trim());
				}
				continue;
			}
			if (text3.StartsWith("PEND"))
			{
				string text12 = text3.Replace("PEND", string.Empty).Trim();
				string[] array10 = text12.Split(new string[1] { "/" }, StringSplitOptions.RemoveEmptyEntries);
				// PEND field 0 above zero turns on pending mode. Otherwise the key counts swap
				// between the pending-time and load-time slots, so the end of InitMap places them;
				// only counts read from earlier CIN lines move.
				if (int.Parse(array10[0].Trim()) > 0)
				{
					isModPending = true;
				}
				else
				{
					int key_B = 0;
					key_B = Key_B1;
					Key_B1 = Key_B2;
					Key_B2 = key_B;
					key_B = Key_S1;
					Key_S1 = Key_S2;
					Key_S2 = key_B;
				}
				// Only flag value 1 places clouds; the coordinate pairs begin at fields 3 and 4.
				if (int.Parse(array10[0].Trim()) != 1)
				{
					continue;
				}
				for (int l = 4; l < array10.Length; l += 2)
				{
					Quaternion identity = Quaternion.identity;
					// Each cloud's grid point is shifted by 3.5 so the board middle becomes the
					// origin, e.g. (7, 3) gives (3.5, -0.5). The prefab's down axis is turned
					// toward that offset, and the cloud sits 20 pixels above the scaled point.
					Vector2 vector = new Vector2((float)int.Parse(array10[l - 1].Trim()) - 3.5f, (float)int.Parse(array10[l].Trim()) - 3.5f);
					identity = Quaternion.FromToRotation(new Vector3(0f, -1f, 0f), vector);
					GameObject gameObject = UnityEngine.Object.Instantiate(m_PendingItem_Cloud, vector * UnitScale + new Vector2(0f, 20f) + M_Functions.GamePosOffset, identity) as GameObject;
					gameObject.transform.SetParent(base.transform);
					gameObject.transform.localScale = Vector3.one;
					gameObject.GetComponent<PendItemManager>().setCloud();
					m_CloudObjs.Add(gameObject);
				}
				continue;
			}
			if (text3.StartsWith("ITR"))
			{
				string text13 = text3.Replace("ITR", string.Empty).Trim();
				string[] array11 = text13.Split(new string[1] { "/" }, StringSplitOptions.RemoveEmptyEntries);
				// ITR takes up to nine weights. A positive weight at index 6 is added to index 3
				// and cleared, e.g. 20/20/20/10/15/10/5 leaves index 3 at 15 and index 6 at 0, so
				// the total stays 100. A positive weight at index 7 or 8 turns on dragon mode.
				// OrigRates is copied from the result.
				for (int m = 0; m < array11.Length && m < 9; m++)
				{
					ItemRates[m] = int.Parse(array11[m].Trim());
					if (m == 6 && ItemRates[m] > 0)
					{
						ItemRates[3] += ItemRates[m];
						ItemRates[m] = 0;
					}
					if (m == 7 && ItemRates[m] > 0)
					{
						isMod_Dragon = true;
					}
					else if (m == 8 && ItemRates[m] > 0)
					{
						isMod_Dragon = true;
					}
				}
				OrigRates = (int[])ItemRates.Clone();
				m_UIHeadManager.RefreshRate();
				continue;
			}
			if (text3.StartsWith("GOAL"))
			{
				continue;
			}
			if (text3.StartsWith("PREL"))
			{
				string text15 = text3.Replace("PREL", string.Empty).Trim();
				string[] array13 = text15.Split(new string[1] { "/" }, StringSplitOptions.RemoveEmptyEntries);
				// PREL holds groups of four ints: item type, colour, x and y. The x, y cell is
				// also marked as used, and trailing fields that do not fill a group are ignored.
				for (int num7 = 0; num7 + 3 < array13.Length; num7 += 4)
				{
					int[] array14 = new int[4];
					for (int num8 = 0; num8 < 4; num8++)
					{
						array14[num8] = int.Parse(array13[num7 + num8].Trim());
					}
					PreLoadUserdPoses.Add(new Vector2(int.Parse(array13[num7 + 2].Trim()), int.Parse(array13[num7 + 3].Trim())));
					m_PreLoadItems.Add(array14);
				}
				continue;
			}
			if (text3.StartsWith("BOMB"))
			{
				string text16 = text3.Replace("BOMB", string.Empty).Trim();
				string[] array15 = text16.Split(new string[1] { "/" }, StringSplitOptions.RemoveEmptyEntries);
				// BOMB reads "flag/steps/max"; only flag 1 turns on bomb boxes.
				if (int.Parse(array15[0].Trim()) == 1)
				{
					isMod_BombBox = true;
					MaxBombs = int.Parse(array15[2].Trim());
					BombStepInLevel = int.Parse(array15[1].Trim());
				}
				continue;
			}
			if (text3.StartsWith("CS"))
			{
				string text17 = text3.Replace("CS", string.Empty).Trim();
				string[] array16 = text17.Split(new string[1] { "/" }, StringSplitOptions.RemoveEmptyEntries);
				int num9 = 0;
				int num10 = array16.Length;
				// CS holds groups of four fields; fields 0, 2 and 3 of a group give the skill
				// index, the need count and the private parameter. Skills 0, 1, 3 and 12 get a
				// collection type here, and other skills keep the default. m_CollegeSkills has
				// room for two skills.
				while (num9 * 4 + 3 < num10)
				{
					M_CollegeSkill collegeSkill = new M_CollegeSkill();
					collegeSkill.Index = (M_CollegeSkillIndex)int.Parse(array16[num9 * 4].Trim());
					switch (collegeSkill.Index)
					{
					case M_CollegeSkillIndex.Skill_0_BlessItem:
						collegeSkill.Collections = Collections.Item_G;
						break;
					case M_CollegeSkillIndex.Skill_1_PositiveCreate:
						collegeSkill.Collections = Collections.Item_G;
						break;
					case M_CollegeSkillIndex.Skill_3_CreateFourMarch_C:
						collegeSkill.Collections = Collections.Item_Y;
						break;
					case M_CollegeSkillIndex.Skill_12_CreateCrossMarch:
						collegeSkill.Collections = Collections.Item_R;
						break;
					}
					collegeSkill.NeedCount = int.Parse(array16[num9 * 4 + 2].Trim());
					collegeSkill.PrivateParameter = int.Parse(array16[num9 * 4 + 3].Trim());
					m_CollegeSkills[num9] = collegeSkill;
					m_skillCount++;
					num9++;
				}
				continue;
			}
			if (text3.StartsWith("HARD"))
			{
				// HARD is ignored in boss levels, which relies on the GM line having been read
				// earlier.
				if (!isModBoss)
				{
					string text18 = text3.Replace("HARD", string.Empty).Trim();
					if (int.Parse(text18) == 1)
					{
						isMod_Hard = true;
					}
				}
				continue;
			}
			if (text3.StartsWith("GUIDE"))
			{
				string text19 = text3.Replace("GUIDE", string.Empty).Trim();
				string[] array17 = text19.Split('/');
				// GUIDE with flag 1: each step takes 12 fields after the flag, in this order: hero
				// position, a slot whose text is instead taken from LanguageManager, window
				// position, window size (1 is added to each axis), finger mode, finger start,
				// finger stop and end mode. A line of exactly three fields is a single step whose
				// text comes from the file. Screenshot mode turns guides off.
				if (int.Parse(array17[0].Trim()) == 1)
				{
					int num11 = 12;
					int num12 = (array17.Length - 1) / num11;
					for (int num13 = 0; num13 < num12; num13++)
					{
						isMod_Guide = true;
						M_GuideInfo m_GuideInfo = new M_GuideInfo();
						m_GuideInfo.HeroPos = int.Parse(array17[1 + num13 * num11].Trim());
						m_GuideInfo.GuideText = LanguageManager.GetInstance().GetGuideText(MapCount, num13 + 1);
						m_GuideInfo.WindowPos = new Vector2(float.Parse(array17[3 + num13 * num11].Trim()), float.Parse(array17[4 + num13 * num11].Trim()));
						m_GuideInfo.WindowScale = new Vector2(float.Parse(array17[5 + num13 * num11].Trim()), float.Parse(array17[6 + num13 * num11].Trim())) + Vector2.one;
						m_GuideInfo.FingerMod = int.Parse(array17[7 + num13 * num11].Trim());
						m_GuideInfo.FingerStartPos = new Vector2(float.Parse(array17[8 + num13 * num11].Trim()), float.Parse(array17[9 + num13 * num11].Trim()));
						m_GuideInfo.FingerStopPos = new Vector2(float.Parse(array17[10 + num13 * num11].Trim()), float.Parse(array17[11 + num13 * num11].Trim()));
						m_GuideInfo.EndMod = int.Parse(array17[12 + num13 * num11].Trim());
						m_GuideInfos.Add(m_GuideInfo);
					}
					if (num12 == 0 && array17.Length == 3)
					{
						isMod_Guide = true;
						M_GuideInfo m_GuideInfo2 = new M_GuideInfo();
						m_GuideInfo2.HeroPos = int.Parse(array17[1].Trim());
						m_GuideInfo2.GuideText = array17[2].Trim();
						m_GuideInfos.Add(m_GuideInfo2);
					}
				}
				if (M_Functions.IsScreenshotMod)
				{
					isMod_Guide = false;
				}
				continue;
			}
			if (text3.StartsWith("DERIVE"))
			{
				string text20 = text3.Replace("DERIVE", string.Empty).Trim();
				string[] array18 = text20.Split(new string[1] { "/" }, StringSplitOptions.RemoveEmptyEntries);
				// DERIVE reads "dropRate/id/weight/id/weight...", and the weights are summed into
				// DeriveItemRates[0][0]. A zero total logs an error and disables the drop, and a
				// rate of 0.001 or less is treated as 0.
				DropRate_DeriveBox = float.Parse(array18[0].Trim());
				DeriveItemRates.Add(new int[1]);
				int num14 = 0;
				int num15 = array18.Length;
				while (num14 * 2 + 2 < num15)
				{
					int num16 = int.Parse(array18[num14 * 2 + 1].Trim());
					int num17 = int.Parse(array18[num14 * 2 + 2].Trim());
					DeriveItemRates.Add(new int[2] { num16, num17 });
					DeriveItemRates[0][0] += num17;
					num14++;
				}
				if (DeriveItemRates[0][0] == 0)
				{
					Debug.LogError("没有读取到元件概率");
					DropRate_DeriveBox = 0f;
				}
				if (DropRate_DeriveBox <= 0.001f)
				{
					DropRate_DeriveBox = 0f;
				}
				continue;
			}
			if (text3.StartsWith("EGG"))
			{
				string text21 = text3.Replace("EGG", string.Empty).Trim();
				string[] array19 = text21.Split(new string[1] { "/" }, StringSplitOptions.RemoveEmptyEntries);
				DropRate_BirdEgg = float.Parse(array19[0].Trim());
				continue;
			}
			if (text3.StartsWith("DOUGHNUT"))
			{
				string text22 = text3.Replace("DOUGHNUT", string.Empty).Trim();
				string[] array20 = text22.Split(new string[1] { "/" }, StringSplitOptions.RemoveEmptyEntries);
				DropRate_Doughnut = float.Parse(array20[0].Trim());
				continue;
			}
			if (text3.StartsWith("COOKIEMK"))
			{
				string text23 = text3.Replace("COOKIEMK", string.Empty).Trim();
				string[] array21 = text23.Split(new string[1] { "/" }, StringSplitOptions.RemoveEmptyEntries);
				DropRate_CookieMaker = float.Parse(array21[0].Trim());
				continue;
			}
			if (text3.StartsWith("MOD_IM"))
			{
				// MOD_IM holds groups of (item, steps, x, y). A machine's cell leaves the ice
				// list, so the sun and keys cannot land on it; this covers only ice cells read
				// before this line.
				isMod_ItemMachine = true;
				string text24 = text3.Replace("MOD_IM", string.Empty).Trim();
				string[] array22 = text24.Split(new string[1] { "/" }, StringSplitOptions.RemoveEmptyEntries);
				Debug.Log(array22.Length);
				int num18 = 0;
				int num19 = array22.Length;
				while (num18 * 4 + 3 < num19)
				{
					ItemMachineInfo itemMachineInfo = new ItemMachineInfo();
					itemMachineInfo.ItemIndex = int.Parse(array22[num18 * 4].Trim());
					itemMachineInfo.Steps = int.Parse(array22[num18 * 4 + 1].Trim());
					itemMachineInfo.PosX = int.Parse(array22[num18 * 4 + 2].Trim());
					itemMachineInfo.PosY = int.Parse(array22[num18 * 4 + 3].Trim());
					Level_ItemMachineIfos.Add(itemMachineInfo);
					if (m_IcePoses.Contains(new Vector2(itemMachineInfo.PosX, itemMachineInfo.PosY)))
					{
						m_IcePoses.Remove(new Vector2(itemMachineInfo.PosX, itemMachineInfo.PosY));
					}
					num18++;
				}
				continue;
			}
			if (text3.StartsWith("MOD_SM"))
			{
				isMod_StoneMaker = true;
				string text25 = text3.Replace("MOD_SM", string.Empty).Trim();
				string[] array23 = text25.Split(new string[1] { "/" }, StringSplitOptions.RemoveEmptyEntries);
				Debug.Log("MOD_SM " + array23.Length);
				int num20 = 0;
				int num21 = array23.Length;
				// MOD_SM holds groups of (direction, stone state, start x, start y).
				while (num20 * 4 + 3 < num21)
				{
					StoneMakerInfo stoneMakerInfo = new StoneMakerInfo();
					stoneMakerInfo.forward = (Forward)int.Parse(array23[num20 * 4].Trim());
					stoneMakerInfo.StoneType = (M_SquareState)int.Parse(array23[num20 * 4 + 1].Trim());
					stoneMakerInfo.StartPos = new Vector2(int.Parse(array23[num20 * 4 + 2].Trim()), int.Parse(array23[num20 * 4 + 3].Trim()));
					Level_StoneMachineInfos.Add(stoneMakerInfo);
					num20++;
				}
				continue;
			}
			// Section keywords: the following rows go to the named layer until the next keyword.
			if (text3.StartsWith("MATRIX_UP"))
			{
				mIX = M_LevelMatrixType.Upper;
				continue;
			}
			if (text3.StartsWith("MATRIX_DOWN"))
			{
				mIX = M_LevelMatrixType.Bottom;
				flag = true;
				continue;
			}
			if (text3.StartsWith("MATRIX_TOP"))
			{
				mIX = M_LevelMatrixType.Top;
				flag2 = true;
				continue;
			}
			if (text3.StartsWith("PASSDOOR"))
			{
				mIX = M_LevelMatrixType.PassDoor;
				isMod_PassDoor = true;
				continue;
			}
			if (text3.StartsWith("DOOROUT"))
			{
				mIX = M_LevelMatrixType.PassDoorOut;
				continue;
			}
			if (text3.StartsWith("EXTEND"))
			{
				// EXTEND holds groups of (x, y, colour, count), one per extend bomb. It has to
				// come before the map rows, because rows record their "_group" suffix only once
				// isMod_Extend is set.
				string text26 = text3.Replace("EXTEND", string.Empty).Trim();
				string[] array24 = text26.Split(new string[1] { "/" }, StringSplitOptions.RemoveEmptyEntries);
				int num22 = 0;
				int num23 = array24.Length;
				while (num22 * 4 + 3 < num23)
				{
					extendBombVector.Add(new Vector2(float.Parse(array24[num22 * 4]), float.Parse(array24[num22 * 4 + 1])));
					extendNeedColor.Add((M_ItemColor)int.Parse(array24[num22 * 4 + 2]));
					extendNeedNum.Add(int.Parse(array24[num22 * 4 + 3]));
					num22++;
				}
				isMod_Extend = true;
				continue;
			}
			if (text3.StartsWith("PASSLINE"))
			{
				mIX = M_LevelMatrixType.PassLine;
				isMod_PassLine = true;
				continue;
			}
			if (text3.Length < 3)
			{
				continue;
			}
			switch (mIX)
			{
			case M_LevelMatrixType.Mix:
			{
				// A Mix or Upper row holds tokens "value" or "value_group". Row counter num maps
				// the first row to y = 8, which fills map_Upper[72..80]. A Normal cell raises its
				// column's top line. A multi-cell square adds a preload entry and claims its whole
				// footprint: 2x2 for ColorBomb and Macaroon, 2 wide by 3 tall for Big_Col_IceBear,
				// and 2x1 or 1x2 for the small bears.
				string[] array12 = text3.Split(new string[1] { " " }, StringSplitOptions.RemoveEmptyEntries);
				for (int num10 = 0; num10 < array12.Length; num10++)
				{
					string[] array25 = array12[num10].Trim().Split('_');
					int num24 = int.Parse(array25[0].Trim());
					map_Upper[(8 - num) * 9 + num10] = num24;
					if (isMod_Extend && array25.Length >= 2)
					{
						List<Vector2> value;
						if (extendVectorDic.TryGetValue(array25[1].Trim(), out value))
						{
							value.Add(new Vector2(num10, 8 - num));
						}
						else
						{
							value = new List<Vector2>();
							value.Add(new Vector2(num10, 8 - num));
							extendVectorDic.Add(array25[1].Trim(), value);
						}
					}
					switch ((M_SquareState)num24)
					{
					case M_SquareState.Normal:
						if (8 - num > ColumnTopLine[num10])
						{
							ColumnTopLine[num10] = 8 - num;
						}
						break;
					case M_SquareState.ColorBomb:
					{
						m_ColorBombs.Add(new Vector2(num10, 8 - num));
						int[] array18 = new int[4];
						array18[0] = 34;
						array18[2] = num10;
						array18[3] = 8 - num;
						PreLoadUserdPoses.Add(new Vector2(num10, 8 - num));
						PreLoadUserdPoses.Add(new Vector2(num10 + 1, 8 - num));
						PreLoadUserdPoses.Add(new Vector2(num10 + 1, 8 - num + 1));
						PreLoadUserdPoses.Add(new Vector2(num10, 8 - num + 1));
						m_PreLoadItems.Add(array18);
						break;
					}
					case M_SquareState.Macaroon:
					{
						int[] array17 = new int[4];
						array17[0] = 38;
						array17[2] = num10;
						array17[3] = 8 - num;
						PreLoadUserdPoses.Add(new Vector2(num10, 8 - num));
						PreLoadUserdPoses.Add(new Vector2(num10 + 1, 8 - num));
						PreLoadUserdPoses.Add(new Vector2(num10 + 1, 8 - num + 1));
						PreLoadUserdPoses.Add(new Vector2(num10, 8 - num + 1));
						m_PreLoadItems.Add(array17);
						break;
					}
					case M_SquareState.Big_Col_IceBear:
					{
						int[] array16 = new int[4];
						array16[0] = 73;
						array16[2] = num10;
						array16[3] = 8 - num;
						PreLoadUserdPoses.Add(new Vector2(num10, 8 - num));
						PreLoadUserdPoses.Add(new Vector2(num10 + 1, 8 - num));
						PreLoadUserdPoses.Add(new Vector2(num10 + 1, 8 - num + 1));
						PreLoadUserdPoses.Add(new Vector2(num10 + 1, 8 - num + 2));
						PreLoadUserdPoses.Add(new Vector2(num10, 8 - num + 1));
						PreLoadUserdPoses.Add(new Vector2(num10, 8 - num + 2));
						m_PreLoadItems.Add(array16);
						break;
					}
					case M_SquareState.Small_Row_IceBear:
					{
						int[] array15 = new int[4];
						array15[0] = 74;
						array15[2] = num10;
						array15[3] = 8 - num;
						PreLoadUserdPoses.Add(new Vector2(num10, 8 - num));
						PreLoadUserdPoses.Add(new Vector2(num10 + 1, 8 - num));
						m_PreLoadItems.Add(array15);
						break;
					}
					case M_SquareState.Small_Col_IceBear:
					{
						int[] array14 = new int[4];
						array14[0] = 75;
						array14[2] = num10;
						array14[3] = 8 - num;
						PreLoadUserdPoses.Add(new Vector2(num10, 8 - num));
						PreLoadUserdPoses.Add(new Vector2(num10, 8 - num + 1));
						m_PreLoadItems.Add(array14);
						break;
					}
					}
				}
				num++;
				break;
			}
			// Parsed exactly like a Mix row, and the shared counter num keeps counting.
			case M_LevelMatrixType.Upper:
			{
				string[] array8 = text3.Split(new string[1] { " " }, StringSplitOptions.RemoveEmptyEntries);
				for (int num25 = 0; num25 < array8.Length; num25++)
				{
					string[] array26 = array8[num25].Trim().Split('_');
					int num24 = int.Parse(array26[0].Trim());
					map_Upper[(8 - num) * 9 + num25] = num24;
					if (isMod_Extend && array26.Length >= 2)
					{
						List<Vector2> value2;
						if (extendVectorDic.TryGetValue(array26[1].Trim(), out value2))
						{
							value2.Add(new Vector2(num25, 8 - num));
						}
						else
						{
							value2 = new List<Vector2>();
							value2.Add(new Vector2(num25, 8 - num));
							extendVectorDic.Add(array26[1].Trim(), value2);
						}
					}
					switch ((M_SquareState)num24)
					{
					case M_SquareState.Normal:
						if (8 - num > ColumnTopLine[num25])
						{
							ColumnTopLine[num25] = 8 - num;
						}
						break;
					case M_SquareState.ColorBomb:
					{
						m_ColorBombs.Add(new Vector2(num25, 8 - num));
						int[] array21 = new int[4];
						array21[0] = 34;
						array21[2] = num25;
						array21[3] = 8 - num;
						PreLoadUserdPoses.Add(new Vector2(num25, 8 - num));
						PreLoadUserdPoses.Add(new Vector2(num25 + 1, 8 - num));
						PreLoadUserdPoses.Add(new Vector2(num25 + 1, 8 - num + 1));
						PreLoadUserdPoses.Add(new Vector2(num25, 8 - num + 1));
						m_PreLoadItems.Add(array21);
						break;
					}
					case M_SquareState.Macaroon:
					{
						int[] array20 = new int[4];
						array20[0] = 38;
						array20[2] = num25;
						array20[3] = 8 - num;
						PreLoadUserdPoses.Add(new Vector2(num25, 8 - num));
						PreLoadUserdPoses.Add(new Vector2(num25 + 1, 8 - num));
						PreLoadUserdPoses.Add(new Vector2(num25 + 1, 8 - num + 1));
						PreLoadUserdPoses.Add(new Vector2(num25, 8 - num + 1));
						m_PreLoadItems.Add(array20);
						break;
					}
					case M_SquareState.Big_Col_IceBear:
					{
						int[] array19 = new int[4];
						array19[0] = 73;
						array19[2] = num25;
						array19[3] = 8 - num;
						PreLoadUserdPoses.Add(new Vector2(num25, 8 - num));
						PreLoadUserdPoses.Add(new Vector2(num25 + 1, 8 - num));
						PreLoadUserdPoses.Add(new Vector2(num25 + 1, 8 - num + 1));
						PreLoadUserdPoses.Add(new Vector2(num25 + 1, 8 - num + 2));
						PreLoadUserdPoses.Add(new Vector2(num25, 8 - num + 1));
						PreLoadUserdPoses.Add(new Vector2(num25, 8 - num + 2));
						m_PreLoadItems.Add(array19);
						break;
					}
					case M_SquareState.Small_Row_IceBear:
					{
						int[] array13 = new int[4];
						array13[0] = 74;
						array13[2] = num25;
						array13[3] = 8 - num;
						PreLoadUserdPoses.Add(new Vector2(num25, 8 - num));
						PreLoadUserdPoses.Add(new Vector2(num25 + 1, 8 - num));
						m_PreLoadItems.Add(array13);
						break;
					}
					case M_SquareState.Small_Col_IceBear:
					{
						int[] array7 = new int[4];
						array7[0] = 75;
						array7[2] = num25;
						array7[3] = 8 - num;
						PreLoadUserdPoses.Add(new Vector2(num25, 8 - num));
						PreLoadUserdPoses.Add(new Vector2(num25, 8 - num + 1));
						m_PreLoadItems.Add(array7);
						break;
					}
					}
				}
				num++;
				break;
			}
			case M_LevelMatrixType.Bottom:
			{
				// Bottom rows fill map_Bottom and record every Frozen1..4 cell as ice.
				string[] array6 = text3.Split(new string[1] { " " }, StringSplitOptions.RemoveEmptyEntries);
				for (int num26 = 0; num26 < array6.Length; num26++)
				{
					int num24 = int.Parse(array6[num26].Trim());
					map_Bottom[(8 - num2) * 9 + num26] = num24;
					switch ((M_SquareState)num24)
					{
					case M_SquareState.Frozen1:
						m_IcePoses.Add(new Vector2(num26, 8 - num2));
						break;
					case M_SquareState.Frozen2:
						m_IcePoses.Add(new Vector2(num26, 8 - num2));
						break;
					case M_SquareState.Frozen3:
						m_IcePoses.Add(new Vector2(num26, 8 - num2));
						break;
					case M_SquareState.Frozen4:
						m_IcePoses.Add(new Vector2(num26, 8 - num2));
						break;
					}
				}
				num2++;
				break;
			}
			case M_LevelMatrixType.Top:
			{
				// Top rows are copied as they are.
				string[] array4 = text3.Split(new string[1] { " " }, StringSplitOptions.RemoveEmptyEntries);
				for (int num27 = 0; num27 < array4.Length; num27++)
				{
					int num24 = int.Parse(array4[num27].Trim());
					map_Top[(8 - num3) * 9 + num27] = num24;
				}
				num3++;
				break;
			}
			// Door and conveyor sections keep their own row counters, so PASSDOOR and DOOROUT rows
			// both start at y = 8.
			case M_LevelMatrixType.PassDoor:
				CheckPassDoorLine(text3, num4);
				num4++;
				break;
			case M_LevelMatrixType.PassDoorOut:
				CheckPassDoorLine(text3, num5);
				num5++;
				break;
			case M_LevelMatrixType.PassLine:
				CheckPassLineLine(text3, num6);
				num6++;
				break;
			}
		}
		// After all rows are read, a door pair missing its In or Out piece only logs an error.
		if (isMod_PassDoor)
		{
			int i = 0;
			for (int count = Level_PassDoorPair.Count; i < count; i++)
			{
				if (Level_PassDoorPair[i].Src_DoorIn == null || Level_PassDoorPair[i].Src_DoorOut == null)
				{
					Debug.LogError("传送门配对信息不完整，ID：" + Level_PassDoorPair[i].DoorID);
				}
			}
		}
		if (isMod_PassLine)
		{
			int j = 0;
			for (int count2 = Level_PassLines.Count; j < count2; j++)
			{
				PassLine pl = Level_PassLines[j];
				Vector2 nextGridPos = new Vector2(0f, 0f);
				List<Vector2> list = new List<Vector2>();
				// An Out piece routes items to its In partner through three waypoints: the Out
				// cell's edge (chosen by dir % 10), the In cell's edge (chosen by the partner's
				// dir / 10) and the In cell's centre. E.g. an Out at (2,3) with last digit 1
				// starts at (-2, -0.5); an In at (6,0) with tens digit 2 gives (2, -4.5), then (2,
				// -4). All are in cells times UnitScale.
				if (pl._passLineType == PassLineType.Out)
				{
					PassLine value3 = null;
					Dic_PassLineIn.TryGetValue(pl._lineID, out value3);
					if (value3 == null)
					{
						Debug.LogError("传送带配对信息不完整，ID：" + pl._lineID);
					}
					else
					{
						nextGridPos = new Vector2(value3._gridPos.x, value3._gridPos.y);
						int num7 = (int)pl._passLineDir % 10;
						Vector2 vector2 = (pl._gridPos - Vector2.one * 4f) * UnitScale;
						switch (num7)
						{
						case 1:
							vector2 += new Vector2(0f, 0.5f) * UnitScale;
							break;
						case 2:
							vector2 += new Vector2(0f, -0.5f) * UnitScale;
							break;
						case 3:
							vector2 += new Vector2(-0.5f, 0f) * UnitScale;
							break;
						case 4:
							vector2 += new Vector2(0.5f, 0f) * UnitScale;
							break;
						}
						Vector2 vector3 = (value3._gridPos - Vector2.one * 4f) * UnitScale;
						Vector2 item = vector3;
						switch ((int)value3._passLineDir / 10)
						{
						case 1:
							vector3 += new Vector2(0f, 0.5f) * UnitScale;
							break;
						case 2:
							vector3 += new Vector2(0f, -0.5f) * UnitScale;
							break;
						case 3:
							vector3 += new Vector2(-0.5f, 0f) * UnitScale;
							break;
						case 4:
							vector3 += new Vector2(0.5f, 0f) * UnitScale;
							break;
						}
						list.Add(vector2);
						list.Add(vector3);
						list.Add(item);
					}
				}
				else
				{
					// Any other piece moves items one cell in direction dir % 10 (1 up, 2 down, 3
					// left, 4 right), and the neighbour's centre is its only waypoint.
					int num8 = (int)pl._passLineDir % 10;
					Vector2 vector4 = (pl._gridPos - Vector2.one * 4f) * UnitScale;
					switch (num8)
					{
					case 1:
						nextGridPos = new Vector2(pl._gridPos.x, pl._gridPos.y + 1f);
						vector4 += new Vector2(0f, 1f) * UnitScale;
						break;
					case 2:
						nextGridPos = new Vector2(pl._gridPos.x, pl._gridPos.y - 1f);
						vector4 += new Vector2(0f, -1f) * UnitScale;
						break;
					case 3:
						nextGridPos = new Vector2(pl._gridPos.x - 1f, pl._gridPos.y);
						vector4 += new Vector2(-1f, 0f) * UnitScale;
						break;
					case 4:
						nextGridPos = new Vector2(pl._gridPos.x + 1f, pl._gridPos.y);
						vector4 += new Vector2(1f, 0f) * UnitScale;
						break;
					}
					list.Add(vector4);
				}
				PassLineMove item2 = new PassLineMove
				{
					passLine = pl,
					nextGridPos = nextGridPos,
					nextMovePos = list.ToArray()
				};
				Level_PassLineMoves.Add(item2);
			}
		}
		// Without MATRIX_TOP, map_Top becomes the same array as map_Upper.
		if (!flag2)
		{
			map_Top = map_Upper;
		}
		// Without MATRIX_DOWN, the bottom layer is map_Upper itself. Its ice cells are found by a
		// scan that uses index % MaxColumn as x and index / MaxColumn as y.
		if (!flag)
		{
			map_Bottom = map_Upper;
			int i2 = 0;
			for (int num9 = map_Bottom.Length; i2 < num9; i2++)
			{
				switch ((M_SquareState)map_Bottom[i2])
				{
				case M_SquareState.Frozen1:
					m_IcePoses.Add(new Vector2(i2 % M_Functions.MaxColumn, i2 / M_Functions.MaxColumn));
					break;
				case M_SquareState.Frozen2:
					m_IcePoses.Add(new Vector2(i2 % M_Functions.MaxColumn, i2 / M_Functions.MaxColumn));
					break;
				case M_SquareState.Frozen3:
					m_IcePoses.Add(new Vector2(i2 % M_Functions.MaxColumn, i2 / M_Functions.MaxColumn));
					break;
				case M_SquareState.Frozen4:
					m_IcePoses.Add(new Vector2(i2 % M_Functions.MaxColumn, i2 / M_Functions.MaxColumn));
					break;
				}
			}
		}
		m_levelGoals = LanguageManager.GetInstance().GetGameText(LanguageText.Goals_Collect) + m_levelGoals;
		if (isModPending)
		{
			// In pending mode the sun is centred on a 2x2 ice block. Cell centres sit at (x - 4, y
			// - 4), so (x - 3.5, y - 3.5) is the centre of the block whose bottom-left cell is (x,
			// y).
			Vector2 vector5 = FindSunPos();
			PendingItemInLevel = UnityEngine.Object.Instantiate(m_PendingItem_Sun, new Vector2(vector5.x - 3.5f, vector5.y - 3.5f) * UnitScale + M_Functions.GamePosOffset, Quaternion.identity) as GameObject;
			PendingItemInLevel.transform.SetParent(base.transform);
			PendingItemInLevel.transform.localScale = Vector3.one;
			PendingItemInLevel.GetComponent<PendItemManager>().setItemPosition(vector5);
			m_KeyPoses.Add(vector5);
		}
		// Load-time keys are placed next and their counts zeroed. The ice list is then cleared, so
		// the pending phase rebuilds it from revealed cells.
		if (Key_B2 > 0)
		{
			CreateKeys(false, false);
			Key_B2 = 0;
		}
		if (Key_S2 > 0)
		{
			CreateKeys(true, false);
			Key_S2 = 0;
		}
		m_IcePoses.Clear();
		// The target panel is started only when the composed goal text is not empty.
		if (!(m_levelGoals == string.Empty))
		{
			StartCoroutine(ShowLevelTarget());
		}
	}

	/// <summary>
	/// True when a collect goal uses code 13; set while CIN lines are parsed.
	/// </summary>
	public bool rNeedColletBook
	{
		get
		{
			return _needCollectBook;
		}
	}

	public bool rNeedColletBookColor
	{
		get
		{
			return _needCollectBookColor;
		}
	}

	private IEnumerator ShowLevelTarget()
	{
		// Shows the target panel 0.5 s after load, passing the active skill slot's index.
		yield return new WaitForSeconds(0.5f);
		GameObject levelTarget = UnityEngine.Object.Instantiate(m_LevelTarget);
		levelTarget.GetComponent<LevelTargetManager>().SetHeroSkin(m_CollegeSkills[m_CurrentSkill].Index);
	}

	public void StartGuide()
	{
		// Does nothing in a level without guide steps. Otherwise it turns on guiding, under which
		// CheckGuidePos limits touches to the active rectangle.
		if (m_GuideInfos.Count > 0)
		{
			isGuiding = true;
			StartCoroutine(_StartGuide());
		}
	}

	private IEnumerator _StartGuide()
	{
		// Shows the first step after 0.6 s and turns its file window into the active rectangle.
		// The position is shifted by 4 cells, and y is scaled by (1 / aspect) * 1080 / 1920, where
		// aspect = width / height capped at 0.62. On a 1080x1920 screen the factor is 1; on wider
		// screens it is 0.5625 / 0.62, about 0.91. The step is then removed from the queue.
		yield return new WaitForSeconds(0.6f);
		GameObject m_guide = UnityEngine.Object.Instantiate(m_GuideCanvas, Vector2.zero, Quaternion.identity);
		m_guideCanvasManager = m_guide.GetComponent<GuideCanvasManager>();
		m_guideInfo = (M_GuideInfo)m_GuideInfos[0];
		m_guideCanvasManager.InitGuideCanvas(m_guideInfo, m_CollegeSkills[m_CurrentSkill].Index);
		float HeightRate = 1f * (float)Screen.width / (float)Screen.height;
		if (HeightRate > 0.62f)
		{
			HeightRate = 0.62f;
		}
		float scale = 1f;
		// A raw window y below -1 also scales x by the menu canvas scale.
		if (m_guideInfo.WindowPos.y < -1f)
		{
			scale = GameObject.Find("MeunCanvas").transform.localScale.x;
		}
		m_guideInfo.WindowPos -= Vector2.one * 4f;
		m_guideInfo.WindowPos.x *= scale;
		m_guideInfo.WindowPos.y *= 1f / HeightRate * 1080f / 1920f;
		Vector2 checkPos = m_guideInfo.WindowPos;
		// A converted y below -10 anchors the rectangle on m_toolGuidePos instead of the grid.
		// Otherwise, e.g. position (0,0) after the shift with size (2,2) gives min -0.5 and max
		// 0.5 cells, a one-cell area.
		if (checkPos.y < -10f)
		{
			ActivePosMin_Guide = m_toolGuidePos - (m_guideInfo.WindowScale / 2f + Vector2.one * 0.5f) * UnitScale;
			ActivePosMax_Guide = m_toolGuidePos + (m_guideInfo.WindowScale / 2f - Vector2.one * 0.5f) * UnitScale;
		}
		else
		{
			ActivePosMin_Guide = (m_guideInfo.WindowPos - m_guideInfo.WindowScale / 2f + Vector2.one * 0.5f) * UnitScale;
			ActivePosMax_Guide = (m_guideInfo.WindowPos + m_guideInfo.WindowScale / 2f - Vector2.one * 0.5f) * UnitScale;
		}
		m_GuideInfos.RemoveAt(0);
	}

	public void GuideOver()
	{
		// With no steps left the guide ends; otherwise the current canvas closes and
		// _ExchangeGuide opens the next step.
		if (m_GuideInfos.Count < 1)
		{
			isGuiding = false;
			m_guideCanvasManager.EndGuide();
		}
		else
		{
			m_guideCanvasManager.EndGuide();
			StartCoroutine(_ExchangeGuide());
		}
	}

	private IEnumerator _ExchangeGuide()
	{
		// The next step opens after 0.8 s; on level 18, when it is the last step, the wait is 3 s
		// longer.
		yield return new WaitForSeconds(0.8f);
		if (MapCount == 18 && m_GuideInfos.Count == 1)
		{
			yield return new WaitForSeconds(3f);
		}
		GameObject m_guide = UnityEngine.Object.Instantiate(m_GuideCanvas, Vector2.zero, Quaternion.identity);
		m_guideCanvasManager = m_guide.GetComponent<GuideCanvasManager>();
		m_guideInfo = (M_GuideInfo)m_GuideInfos[0];
		m_GuideInfos.RemoveAt(0);
		m_guideCanvasManager.InitGuideCanvas(m_guideInfo, m_CollegeSkills[m_CurrentSkill].Index);
		// These bounds use the raw position: -3.5 and -4.5 combine the 4-cell shift with the
		// half-cell inset. E.g. position (4,4) with size (2,2) gives min -0.5 and max 0.5 cells,
		// the same as _StartGuide but without screen scaling.
		ActivePosMin_Guide = (m_guideInfo.WindowPos - m_guideInfo.WindowScale / 2f - Vector2.one * 3.5f) * UnitScale;
		ActivePosMax_Guide = (m_guideInfo.WindowPos + m_guideInfo.WindowScale / 2f - Vector2.one * 4.5f) * UnitScale;
	}

	/// <summary>
	/// Returns the bottom-left cell of a 2x2 all-ice block that contains a randomly chosen ice
	/// cell, trying the four placements around it. E.g. a pick of (3,4) with (4,4), (3,5) and (4,5)
	/// frozen returns (3,4). A cell that fits no block is dropped from m_IcePoses and the search
	/// repeats; an empty list gives (0,0).
	/// </summary>
	private Vector2 FindSunPos()
	{
		if (m_IcePoses.Count < 1)
		{
			return Vector2.zero;
		}
		int index = M_Functions.RandomInt(m_IcePoses.Count);
		Vector2 vector = (Vector2)m_IcePoses[index];
		if (m_IcePoses.Contains(vector + Vector2.right))
		{
			if (m_IcePoses.Contains(vector + Vector2.up) && m_IcePoses.Contains(vector + Vector2.up + Vector2.right))
			{
				return vector;
			}
			if (m_IcePoses.Contains(vector + Vector2.down) && m_IcePoses.Contains(vector + Vector2.down + Vector2.right))
			{
				return vector + Vector2.down;
			}
		}
		if (m_IcePoses.Contains(vector + Vector2.left))
		{
			if (m_IcePoses.Contains(vector + Vector2.up) && m_IcePoses.Contains(vector + Vector2.up + Vector2.left))
			{
				return vector + Vector2.left;
			}
			if (m_IcePoses.Contains(vector + Vector2.down) && m_IcePoses.Contains(vector + Vector2.down + Vector2.left))
			{
				return vector + Vector2.down + Vector2.left;
			}
		}
		m_IcePoses.RemoveAt(index);
		return FindSunPos();
	}

	private void CheckPassDoorLine(string line, int mapLineDoor)
	{
		// Each positive token in a door row becomes a door at (column, 8 - row); zero tokens are
		// empty cells.
		string[] array = line.Split(new string[1] { " " }, StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < array.Length; i++)
		{
			int num = int.Parse(array[i].Trim());
			if (num > 0)
			{
				CreatePassDoor(num, new Vector2(i, 8 - mapLineDoor));
			}
		}
	}

	private void CreatePassDoor(int id, Vector2 DoorPos)
	{
		// A door code packs its kind and its pair: id / 1000 is the PassDoorID and id % 1000 the
		// pair id, so 2005 is kind 2, pair 5. Drop kinds register a custom drop point. Drop makes
		// no door object, while OutDrop builds one and also serves as the pair's exit.
		PassDoorID passDoorID = (PassDoorID)(id / 1000);
		bool flag = false;
		if (passDoorID == PassDoorID.Drop)
		{
			flag = true;
		}
		else
		{
			if (passDoorID == PassDoorID.OutDrop)
			{
				flag = true;
			}
			GameObject gameObject = UnityEngine.Object.Instantiate(m_PassDoor, base.transform);
			Vector2 vector = (DoorPos - Vector2.one * 4f) * UnitScale;
			PassDoor component = gameObject.GetComponent<PassDoor>();
			component.SetPassDoor((PassDoorID)(id / 1000), vector);
			Level_PassDoorPosList.Add(DoorPos);
			PassDoorPair passDoorPair = new PassDoorPair();
			int num = id % 1000;
			passDoorPair.DoorID = num;
			bool flag2 = false;
			int i = 0;
			// An existing record with the same pair id is reused, so In and Out pieces from
			// different rows or sections join one pair.
			for (int count = Level_PassDoorPair.Count; i < count; i++)
			{
				if (Level_PassDoorPair[i].DoorID == num)
				{
					passDoorPair = Level_PassDoorPair[i];
					flag2 = true;
					break;
				}
			}
			switch (passDoorID)
			{
			case PassDoorID.In:
				passDoorPair.Pos_DoorIn = DoorPos;
				passDoorPair.Src_DoorIn = component;
				break;
			case PassDoorID.Out:
				passDoorPair.Pos_DoorOut = DoorPos;
				passDoorPair.Src_DoorOut = component;
				break;
			case PassDoorID.OutDrop:
				passDoorPair.Pos_DoorOut = DoorPos;
				passDoorPair.Src_DoorOut = component;
				break;
			default:
				Debug.LogError("没处理的传送门状态：" + passDoorID);
				break;
			}
			if (!flag2)
			{
				Level_PassDoorPair.Add(passDoorPair);
				Dic_PassDoorPair.Add(num, passDoorPair);
			}
		}
		if (flag)
		{
			if (!isMod_CustomDrop)
			{
				isMod_CustomDrop = true;
			}
			Level_DropPoints.Add(DoorPos);
		}
	}

	private void CheckPassLineLine(string line, int mapLineLine)
	{
		// Each positive token in a conveyor row becomes a piece at (column, 8 - row).
		string[] array = line.Split(new string[1] { " " }, StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < array.Length; i++)
		{
			int num = int.Parse(array[i].Trim());
			if (num > 0)
			{
				CreatePassLine(num, new Vector2(i, 8 - mapLineLine));
			}
		}
	}

	private void CreatePassLine(int id, Vector2 LinePos)
	{
		int num = id / 1000;
		int num2 = (id - 1000 * num) / 100;
		int num3 = id % 100;
		PassLineType passLineType = (PassLineType)num2;
		PassLineDir passLineDir = (PassLineDir)num3;
		GameObject gameObject = UnityEngine.Object.Instantiate(m_PassLine, base.transform);
		Vector2 pos = (LinePos - Vector2.one * 4f) * UnitScale;
		PassLine component = gameObject.GetComponent<PassLine>();
		component.InitPassLine(num, passLineType, passLineDir, LinePos, pos);
		Level_PassLines.Add(component);
		if (num2 == 1)
		{
			Dic_PassLineIn.Add(num, component);
		}
	}

	private void CreateKeys(bool isSmall, bool isPending)
	{
		// Creates load-time (isPending false) or pending-time keys, one CreateAKey call per key of
		// the matching count. Both candidate slots point at the ice list itself.
		int num = 0;
		if (isSmall)
		{
			if (isPending)
			{
				num = Key_S1;
			}
			else
			{
				num = Key_S2;
			}
		}
		else if (isPending)
		{
			num = Key_B1;
		}
		else
		{
			num = Key_B2;
		}
		m_possiblePoses[0] = m_IcePoses;
		m_possiblePoses[1] = m_IcePoses;
		for (int i = 0; i < num; i++)
		{
			CreateAKey(isSmall);
		}
	}

	/// <summary>
	/// Places one key on ice. A small key needs two neighbouring ice cells: from a random direction
	/// the four neighbours are tried in turn (left, up, right, down), the key sits halfway between
	/// the pair, and both cells leave every list. A big key needs a 2x3 block of ice. A start cell
	/// that fits nothing is dropped and the method calls itself again; an empty candidate list logs
	/// and stops.
	/// </summary>
	private void CreateAKey(bool isSmall)
	{
		int num = M_Functions.BoolToInt(isSmall);
		if (m_possiblePoses[num].Count < 1)
		{
			Debug.LogError("没有找到能生成冰熊的位置！");
			return;
		}
		int index = M_Functions.RandomInt(m_possiblePoses[num].Count);
		Vector2 vector = (Vector2)m_possiblePoses[num][index];
		Vector2 vector2 = Vector2.zero;
		int num2 = M_Functions.RandomInt(4);
		if (isSmall)
		{
			Vector2 vector3 = Vector2.left;
			int num3 = num2;
			while (true)
			{
				num3 = (num3 + 1) % 4;
				switch (num3)
				{
				case 0:
					vector3 = Vector2.left;
					break;
				case 1:
					vector3 = Vector2.up;
					break;
				case 2:
					vector3 = Vector2.right;
					break;
				case 3:
					vector3 = Vector2.down;
					break;
				}
				if (m_IcePoses.Contains(vector + vector3))
				{
					vector2 = vector + vector3 * 0.5f;
					num2 = num3;
					m_IcePoses.Remove(vector);
					m_IcePoses.Remove(vector + vector3);
					RemoveIfContains(m_possiblePoses[0], vector);
					RemoveIfContains(m_possiblePoses[0], vector + vector3);
					RemoveIfContains(m_possiblePoses[1], vector);
					RemoveIfContains(m_possiblePoses[1], vector + vector3);
					break;
				}
				if (num3 == num2)
				{
					RemoveIfContains(m_possiblePoses[0], vector);
					RemoveIfContains(m_possiblePoses[1], vector);
					CreateAKey(isSmall);
					return;
				}
			}
		}
		else
		{
			int num4 = num2;
			while (true)
			{
				num4 = (num4 + 1) % 4;
				bool flag = false;
				bool flag2 = false;
				// An even random direction looks for vertical 1x3 strips paired with the column to
				// the left or right, a block 2 wide and 3 tall. An odd direction looks for
				// horizontal strips paired with the row below or above.
				if (num2 % 2 == 0)
				{
					for (int i = -1; i < 2; i++)
					{
						if (!m_IcePoses.Contains(vector + new Vector2(0f, i - 1)) || !m_IcePoses.Contains(vector + new Vector2(0f, i + 1)) || !m_IcePoses.Contains(vector + new Vector2(0f, i)))
						{
							continue;
						}
						if (m_IcePoses.Contains(vector + new Vector2(-1f, i - 1)) && m_IcePoses.Contains(vector + new Vector2(-1f, i + 1)) && m_IcePoses.Contains(vector + new Vector2(-1f, i)))
						{
							vector2 = vector + new Vector2(-0.5f, i);
							flag = true;
							break;
						}
						if (m_IcePoses.Contains(vector + new Vector2(1f, i - 1)) && m_IcePoses.Contains(vector + new Vector2(1f, i + 1)) && m_IcePoses.Contains(vector + new Vector2(1f, i)))
						{
							vector2 = vector + new Vector2(0.5f, i);
							flag = true;
							break;
						}
					}
				}
				else
				{
					for (int j = -1; j < 2; j++)
					{
						if (!m_IcePoses.Contains(vector + new Vector2(j - 1, 0f)) || !m_IcePoses.Contains(vector + new Vector2(j + 1, 0f)) || !m_IcePoses.Contains(vector + new Vector2(j, 0f)))
						{
							continue;
						}
						if (m_IcePoses.Contains(vector + new Vector2(j - 1, -1f)) && m_IcePoses.Contains(vector + new Vector2(j + 1, -1f)) && m_IcePoses.Contains(vector + new Vector2(j, -1f)))
						{
							vector2 = vector + new Vector2(j, -0.5f);
							flag = true;
							flag2 = true;
							break;
						}
						if (m_IcePoses.Contains(vector + new Vector2(j - 1, 1f)) && m_IcePoses.Contains(vector + new Vector2(j + 1, 1f)) && m_IcePoses.Contains(vector + new Vector2(j, 1f)))
						{
							vector2 = vector + new Vector2(j, 0.5f);
							flag = true;
							flag2 = true;
							break;
						}
					}
				}
				if (flag)
				{
					num2 = num4;
					if (flag2)
					{
						for (int k = -1; k < 2; k++)
						{
							m_IcePoses.Remove(vector2 + new Vector2(k, -0.5f));
							m_IcePoses.Remove(vector2 + new Vector2(k, 0.5f));
							RemoveIfContains(m_possiblePoses[0], vector2 + new Vector2(k, -0.5f));
							RemoveIfContains(m_possiblePoses[0], vector2 + new Vector2(k, 0.5f));
							RemoveIfContains(m_possiblePoses[1], vector2 + new Vector2(k, -0.5f));
							RemoveIfContains(m_possiblePoses[1], vector2 + new Vector2(k, 0.5f));
						}
					}
					else
					{
						for (int l = -1; l < 2; l++)
						{
							m_IcePoses.Remove(vector2 + new Vector2(-0.5f, l));
							m_IcePoses.Remove(vector2 + new Vector2(0.5f, l));
							RemoveIfContains(m_possiblePoses[0], vector2 + new Vector2(-0.5f, l));
							RemoveIfContains(m_possiblePoses[0], vector2 + new Vector2(-0.5f, l));
							RemoveIfContains(m_possiblePoses[1], vector2 + new Vector2(0.5f, l));
							RemoveIfContains(m_possiblePoses[1], vector2 + new Vector2(0.5f, l));
						}
					}
					break;
				}
				if (num4 == num2)
				{
					RemoveIfContains(m_possiblePoses[0], vector);
					CreateAKey(isSmall);
					return;
				}
			}
		}
		// The key is rotated by 90 * (direction - 1) degrees: direction 0 gives -90, 1 gives 0, 2
		// gives 90 and 3 gives 180.
		CreateGoldKeys(isSmall, vector2, 90 * (num2 - 1));
		m_KeyPoses.Add(vector2);
	}

	private void RemoveIfContains(ArrayList list, Vector2 pos)
	{
		if (list.Contains(pos))
		{
			list.Remove(pos);
		}
	}

	/// <summary>
	/// Applies one CIN line, "type/count1/count2[/extra]", to goal slot index (1-based); the target
	/// is count1 + count2. Big and small key goals share one slot: when the other key kind was
	/// already seen, the index moves down by one. Once both kinds are seen, later lines also move
	/// down and slot 3 is hidden. E.g. CIN1 big keys, CIN2 small keys and CIN3 a colour put the
	/// keys together in slot 1 and the colour in slot 2.
	/// </summary>
	private void PhaseCollections(string[] CollectNumbers, int index)
	{
		if (hasSmallKey && hasBigKey)
		{
			index--;
			if (index == 2)
			{
				m_UIHeadManager.hideCondition(index + 1);
			}
		}
		int num = int.Parse(CollectNumbers[0].Trim());
		// Goal code 7 is read as 4 here, matching the text mapping in InitMap.
		if (num == 7)
		{
			num = 4;
		}
		CollectCount = int.Parse(CollectNumbers[1].Trim()) + int.Parse(CollectNumbers[2].Trim());
		switch ((Collections)num)
		{
		// A no-collection goal hides its slot and returns before m_Collections is written. In slot
		// 1 it also stops CIN2 and CIN3 from being read.
		case Collections.NoCollection:
			m_UIHeadManager.hideCondition(index);
			if (index == 1)
			{
				isHideCondisions = true;
			}
			return;
		case Collections.Key_B:
			// Key counts accumulate: count1 goes to the pending-time slot and count2 to the
			// load-time slot, and the shown target counts all keys of both kinds.
			Key_B1 += int.Parse(CollectNumbers[1].Trim());
			Key_B2 += int.Parse(CollectNumbers[2].Trim());
			CollectCount = Key_B1 + Key_B2 + Key_S1 + Key_S2;
			if (hasSmallKey)
			{
				index--;
				if (index == 2)
				{
					m_UIHeadManager.hideCondition(index + 1);
				}
			}
			hasBigKey = true;
			isModKey = true;
			m_UIHeadManager.ResetCondition(index, m_Needs[0], Vector2.one, Quaternion.identity, CollectCount);
			break;
		case Collections.Key_S:
			Key_S1 += int.Parse(CollectNumbers[1].Trim());
			Key_S2 += int.Parse(CollectNumbers[2].Trim());
			CollectCount = Key_B1 + Key_B2 + Key_S1 + Key_S2;
			if (hasBigKey)
			{
				index--;
				if (index == 2)
				{
					m_UIHeadManager.hideCondition(index + 1);
				}
			}
			hasSmallKey = true;
			isModKey = true;
			m_UIHeadManager.ResetCondition(index, m_Needs[0], Vector2.one, Quaternion.identity, CollectCount);
			break;
		case Collections.Item_B:
			m_UIHeadManager.ResetCondition(index, m_Needs[2], Vector2.one, Quaternion.identity, CollectCount);
			break;
		case Collections.Item_G:
			m_UIHeadManager.ResetCondition(index, m_Needs[3], Vector2.one, Quaternion.identity, CollectCount);
			break;
		case Collections.Item_O:
			m_UIHeadManager.ResetCondition(index, m_Needs[4], Vector2.one, Quaternion.identity, CollectCount);
			break;
		case Collections.Item_R:
			m_UIHeadManager.ResetCondition(index, m_Needs[5], Vector2.one, Quaternion.identity, CollectCount);
			break;
		case Collections.Item_V:
			m_UIHeadManager.ResetCondition(index, m_Needs[6], Vector2.one, Quaternion.identity, CollectCount);
			break;
		case Collections.Item_Y:
			m_UIHeadManager.ResetCondition(index, m_Needs[7], Vector2.one, Quaternion.identity, CollectCount);
			break;
		// For these special goals a fourth field sets m_maxSpecailItemInGame; PreLoadSpecialItem
		// preloads nothing while that value is 0 or less.
		case Collections.Specail_B:
			isMod_SpecailCollect = true;
			m_UIHeadManager.ResetCondition(index, m_Needs[10], Vector2.one, Quaternion.identity, CollectCount);
			if (CollectNumbers.Length > 3)
			{
				m_maxSpecailItemInGame = int.Parse(CollectNumbers[3].Trim());
			}
			break;
		case Collections.Specail_P:
			isMod_SpecailCollect = true;
			m_UIHeadManager.ResetCondition(index, m_Needs[9], Vector2.one, Quaternion.identity, CollectCount);
			if (CollectNumbers.Length > 3)
			{
				m_maxSpecailItemInGame = int.Parse(CollectNumbers[3].Trim());
			}
			break;
		case Collections.Book:
			m_UIHeadManager.ResetCondition(index, m_Needs[11], Vector2.one, Quaternion.identity, CollectCount);
			break;
		case Collections.Item_Bless:
			m_UIHeadManager.ResetCondition(index, m_Needs[12], Vector2.one, Quaternion.identity, CollectCount);
			break;
		case Collections.Item_Dragon:
			m_UIHeadManager.ResetCondition(index, m_Needs[13], Vector2.one, Quaternion.identity, CollectCount);
			break;
		case Collections.Cookie:
			m_UIHeadManager.ResetCondition(index, m_Needs[14], Vector2.one, Quaternion.identity, CollectCount);
			break;
		case Collections.Donut:
			m_UIHeadManager.ResetCondition(index, m_Needs[15], Vector2.one, Quaternion.identity, CollectCount);
			break;
		case Collections.CookieDog:
			isMod_SpecailCollect = true;
			m_UIHeadManager.ResetCondition(index, m_Needs[16], Vector2.one, Quaternion.identity, CollectCount);
			break;
		case Collections.PearlShell:
			m_UIHeadManager.ResetCondition(index, m_Needs[17], Vector2.one, Quaternion.identity, CollectCount);
			break;
		case Collections.Macaroon:
			m_UIHeadManager.ResetCondition(index, m_Needs[20], Vector2.one, Quaternion.identity, CollectCount);
			break;
		case Collections.CookieClown:
			isMod_SpecailCollect = true;
			m_UIHeadManager.ResetCondition(index, m_Needs[18], Vector2.one, Quaternion.identity, CollectCount);
			break;
		case Collections.IceCream:
			m_UIHeadManager.ResetCondition(index, m_Needs[19], Vector2.one, Quaternion.identity, CollectCount);
			break;
		case Collections.Book_G:
			m_UIHeadManager.ResetCondition(index, m_Needs[21], Vector2.one, Quaternion.identity, CollectCount);
			break;
		case Collections.Stone_G:
			m_UIHeadManager.ResetCondition(index, m_Needs[22], Vector2.one, Quaternion.identity, CollectCount);
			break;
		case Collections.Bottle_Item:
			m_UIHeadManager.ResetCondition(index, m_Needs[23], Vector2.one, Quaternion.identity, CollectCount);
			break;
		case Collections.ColorBomb:
			m_UIHeadManager.ResetCondition(index, m_Needs[24], Vector2.one, Quaternion.identity, CollectCount);
			break;
		case Collections.BirdEgg:
			m_UIHeadManager.ResetCondition(index, m_Needs[13], Vector2.one, Quaternion.identity, CollectCount);
			break;
		case Collections.Doughnut:
			m_UIHeadManager.ResetCondition(index, m_Needs[25], Vector2.one, Quaternion.identity, CollectCount);
			break;
		case Collections.CookieMaker:
			m_UIHeadManager.ResetCondition(index, m_Needs[26], Vector2.one, Quaternion.identity, CollectCount);
			break;
		case Collections.Jelly:
			m_UIHeadManager.ResetCondition(index, m_Needs[27], Vector2.one, Quaternion.identity, CollectCount);
			break;
		case Collections.Big_Col_IceBear:
			m_UIHeadManager.ResetCondition(index, m_Needs[28], Vector2.one, Quaternion.identity, CollectCount);
			break;
		case Collections.Small_Row_IceBear:
			m_UIHeadManager.ResetCondition(index, m_Needs[28], Vector2.one, Quaternion.identity, CollectCount);
			break;
		case Collections.Small_Col_IceBear:
			m_UIHeadManager.ResetCondition(index, m_Needs[28], Vector2.one, Quaternion.identity, CollectCount);
			break;
		case Collections.GemBox:
			m_UIHeadManager.ResetCondition(index, m_Needs[29], Vector2.one, Quaternion.identity, CollectCount);
			break;
		}
		// Converts to the 0-based slot. Special counts are kept only for Specail_P and CookieClown
		// goals.
		index--;
		m_Collections[index] = (Collections)num;
		m_UIHeadManager.m_Collections[index] = m_Collections[index];
		if (m_Collections[index] == Collections.Specail_P || m_Collections[index] == Collections.CookieClown)
		{
			SpecialNeeds[index] = CollectCount;
		}
	}

	public void addScore(int Count, Vector2 m_pos, float time, Color scoreColor)
	{
		// Two chained DOTween runs of a throwaway float act as timers. After time seconds a pooled
		// popup shows Count at m_pos, and after another time seconds the total and the header
		// update, so m_scoreInLevel lags the call by 2 * time.
		float m_Timer = 0f;
		DOTween.To(() => m_Timer, delegate(float x)
		{
			m_Timer = x;
		}, 1f, time).OnComplete(delegate
		{
			GameObject gameObject = PoolMaster.GetInstance().SpawnItem(PoolType.Score_Show, m_pos, Quaternion.identity).gameObject;
			gameObject.GetComponent<ScoreShowManager>().setScore(Count, scoreColor);
			m_Timer = 0f;
			DOTween.To(() => m_Timer, delegate(float x)
			{
				m_Timer = x;
			}, 1f, time).OnComplete(delegate
			{
				m_scoreInLevel += Count;
				m_UIHeadManager.showScore(m_scoreInLevel);
			});
		});
	}

	public void moveOnce()
	{
		// Spends one step and counts it as passed and as useless until a collection resets those
		// counters.
		StepLeft--;
		PassSteps++;
		UselessStep++;
		if (isReadyReportStepPass && UselessStep > 5)
		{
			isReadyReportStepPass = false;
			Glb<Aux_UnityAndroid>.Inst.GAEvent("UselessStep_Level_" + M_GameData.getMapLevel());
		}
		m_UIHeadManager.changeStep(StepLeft);
		// Exactly 5 steps left starts easy mode, unless the harvest has begun or the player has
		// revived by either route.
		if (StepLeft == 5 && !m_gamePlay.isHarvest && ReviveTime == 0 && !isRevivedByAds)
		{
			StartEasyMode();
		}
		// The add-steps offer shows once, when integer LevelStep / StepLeft reaches 2: 30 / 15 = 2
		// shows it, 30 / 16 = 1 does not.
		if (!isHalfMoveAdsShow && StepLeft > 0 && LevelStep / StepLeft >= 2)
		{
			isHalfMoveAdsShow = true;
			m_UIHeadManager.CheckAddStepAdsShow();
		}
		// Tool guide errors are caught and logged so they cannot break the move.
		try
		{
			CheckToolUseGuide();
		}
		catch (Exception ex)
		{
			Debug.LogError(ex.ToString());
		}
	}

	public void restoreOnce()
	{
		// Reverses moveOnce's three counters; the one-time report and ad flags stay as they are.
		StepLeft++;
		PassSteps--;
		UselessStep--;
		m_UIHeadManager.changeStep(StepLeft);
	}

	public int getSteps()
	{
		return StepLeft;
	}

	public void AddSteps(int step = 1)
	{
		StepLeft += step;
		m_UIHeadManager.changeStep(StepLeft);
	}

	public void Revive()
	{
		Revive(false);
	}

	public void AdsRevive()
	{
		Revive(true);
	}

	private void Revive(bool isAdsRevive)
	{
		// Clears easy-mode rates and gives five more steps, or exactly five when none are left: 2
		// steps become 7, and 0 or fewer become 5. An ad revive sets a flag and any other revive
		// counts in ReviveTime; either one keeps moveOnce from starting easy mode again.
		ResetRate();
		isGameOver = false;
		StepLeft = ((StepLeft >= 1) ? (StepLeft + 5) : 5);
		m_StepAdd += 5;
		if (isAdsRevive)
		{
			isRevivedByAds = true;
		}
		else
		{
			ReviveTime++;
		}
		m_UIHeadManager.changeStep(StepLeft);
		m_gamePlay.m_gameState = M_GameState.playing;
		// Bomb levels clear bomb frogs, reset every bomb box's power and send the game to
		// waitToCreateNew instead of plain play.
		if (isMod_BombBox)
		{
			GameObject[] array = GameObject.FindGameObjectsWithTag("Item_Bomb");
			for (int i = 0; i < array.Length; i++)
			{
				array[i].GetComponent<ItemManager>().CleanBombFrog();
			}
			for (int j = 0; j < 9; j++)
			{
				for (int k = 0; k < 9; k++)
				{
					if (m_gamePlay.ItemPool[j, k] != null && m_gamePlay.ItemPool[j, k].GetComponent<ItemManager>().ItemType == M_ItemType.BombBox)
					{
						m_gamePlay.ItemPool[j, k].GetComponent<ItemManager>().resetPower();
					}
				}
			}
			m_gamePlay.m_gameState = M_GameState.waitToCreateNew;
		}
	}

	/// <summary>
	/// Draws board edges from 2x2 windows over the padded grid. Each window's occupancy forms a
	/// 4-bit mask (1 = [i,j], 2 = [i+1,j], 4 = [i,j+1], 8 = [i+1,j+1]), and masks 1..14 pick
	/// m_Edges[mask - 1]; 0 (all empty) and 15 (all filled) draw nothing. E.g. only bits 1 and 2
	/// give mask 3 and m_Edges[2]. Each window is drawn at a cell corner.
	/// </summary>
	public void createEdgeAndShadow()
	{
		UnitScale = M_GamePlay.Instance.UnitScale;
		expandSquare();
		Transform parent = M_GamePlay.Instance.transform;
		int num = 0;
		for (int i = 0; i < 10; i++)
		{
			for (int j = 0; j < 10; j++)
			{
				num = m_SquareEx[i, j] * 1 + m_SquareEx[i + 1, j] * 2 + m_SquareEx[i, j + 1] * 4 + m_SquareEx[i + 1, j + 1] * 8;
				Vector2 vector = new Vector2((float)(i - 4) - 0.5f, (float)(4 - j) + 0.5f) * UnitScale;
				if (num > 0 && num < 15)
				{
					Transform transform = (UnityEngine.Object.Instantiate(m_Edges[num - 1], vector, Quaternion.identity) as GameObject).transform;
					transform.parent = parent;
					transform.localScale = Vector3.one;
					transform.localPosition = vector;
				}
			}
		}
	}

	/// <summary>
	/// Rebuilds the padded grid, where [i, j] covers map column i - 1 and row 9 - j, so j = 1 is
	/// the top row. Values of 100 or more count as empty unless extend mode is on. TopLine and
	/// ColumnTopLine can only grow here.
	/// </summary>
	private void expandSquare()
	{
		m_SquareEx = new int[11, 11];
		for (int i = 0; i < 11; i++)
		{
			for (int j = 0; j < 11; j++)
			{
				if (i == 0 || j == 0 || i == 10 || j == 10)
				{
					m_SquareEx[i, j] = 0;
					continue;
				}
				int num = map_Upper[i - 1 + (9 - j) * 9];
				if (num >= 100 && !isMod_Extend)
				{
					num = 0;
				}
				m_SquareEx[i, j] = ((num > 0) ? 1 : 0);
				if (9 - j > TopLine && m_SquareEx[i, j] == 1)
				{
					TopLine = 9 - j;
				}
				if (i > 0 && i < 10 && 9 - j > ColumnTopLine[i - 1] && m_SquareEx[i, j] == 1)
				{
					ColumnTopLine[i - 1] = 9 - j;
				}
			}
		}
	}

	private void CreateGoldKeys(bool isSmall, Vector2 m_pos, int rotationZ)
	{
		// m_pos can be a half cell, so keys can sit between cells; e.g. (3.5, 2) lands at (-0.5,
		// -2) cells times UnitScale, plus the game offset.
		GameObject gameObject = UnityEngine.Object.Instantiate(m_GoldKey, new Vector2((m_pos.x - 4f) * M_GamePlay.Instance.UnitScale, (m_pos.y - 4f) * M_GamePlay.Instance.UnitScale) + M_Functions.GamePosOffset, Quaternion.Euler(0f, 0f, rotationZ)) as GameObject;
		gameObject.GetComponent<GoldKeyManager>().setKeyPosition(isSmall, m_pos);
		gameObject.transform.SetParent(base.transform);
	}

	public void tryCollectGoldKeys()
	{
		// Key mode only: asks every GoldKey-tagged object, and the pending sun if there is one, to
		// check whether it is now free.
		if (!isModKey)
		{
			return;
		}
		GameObject[] array = GameObject.FindGameObjectsWithTag("GoldKey");
		foreach (GameObject gameObject in array)
		{
			gameObject.GetComponent<GoldKeyManager>().CheckFree();
		}
		if (isModPending && PendingItemInLevel != null)
		{
			PendingItemInLevel.GetComponent<PendItemManager>().CheckFree();
		}
	}

	public void StartPending()
	{
		// Ends the animation of every cloud made from the PEND line.
		for (int i = 0; i < m_CloudObjs.Count; i++)
		{
			(m_CloudObjs[i] as GameObject).GetComponent<PendItemManager>().EndAnimaiton();
		}
	}

	/// <summary>
	/// Opens the pending space once. Preloaded pending items are created first; Stone colours carry
	/// a 1000 offset that is removed here. Their hidden cells are revealed and remembered, and
	/// every other hidden cell (state 100 or more) is then revealed and filled by
	/// tryCreatePendingItem. If anything opened, edges and clouds are rebuilt and play goes back to
	/// refill. Pending-time keys come last and use the ice list the reveals just rebuilt.
	/// </summary>
	public void PendingSpace()
	{
		if (isPendOver)
		{
			return;
		}
		Glb<CommonCode.SndMgr>.Inst.playSnd(Vals.Inst._sndList._sndThrowGold.loaded);
		SquareManager[,] floorPool = m_gamePlay.FloorPool;
		bool flag = false;
		ArrayList arrayList = new ArrayList();
		int i = 0;
		for (int count = m_PreloadPendingItems.Count; i < count; i++)
		{
			int[] array = (int[])m_PreloadPendingItems[i];
			float delayTime = UnityEngine.Random.Range(0f, 0.5f);
			int num = array[2];
			int num2 = array[3];
			if ((M_ItemType)array[0] == M_ItemType.Stone)
			{
				array[1] -= 1000;
			}
			if ((int)floorPool[num, num2].SquareState >= 100)
			{
				arrayList.Add(new Vector2(num, num2));
				RefreshPendingSpaceState(num, num2);
				flag = true;
			}
			m_gamePlay.CreateAnItemInStart((M_ItemType)array[0], (M_ItemColor)array[1], num, num2, delayTime, true, false);
		}
		for (int j = 0; j < 9; j++)
		{
			for (int k = 0; k < 9; k++)
			{
				if ((int)floorPool[j, k].SquareState >= 100)
				{
					if (arrayList.Contains(new Vector2(j, k)))
					{
						continue;
					}
					Debug.Log(string.Concat("扩展前：", map_Upper[k * 9 + j], "/", map_Bottom[k * 9 + j], "/", map_Top[k * 9 + j], "  @  ", j, ",", k));
					RefreshPendingSpaceState(j, k);
					Debug.Log(string.Concat("扩展后：", map_Upper[k * 9 + j], "/", map_Bottom[k * 9 + j], "/", map_Top[k * 9 + j], "  @  ", j, ",", k));
					tryCreatePendingItem(map_Upper[k * 9 + j], map_Bottom[k * 9 + j], map_Top[k * 9 + j], j, k);
					flag = true;
				}
			}
		}
		if (flag)
		{
			GameObject[] array2 = GameObject.FindGameObjectsWithTag("Edges");
			for (int l = 0; l < array2.Length; l++)
			{
				UnityEngine.Object.Destroy(array2[l]);
			}
			GameObject[] array3 = GameObject.FindGameObjectsWithTag("Clouds");
			for (int m = 0; m < array3.Length; m++)
			{
				UnityEngine.Object.Destroy(array3[m]);
			}
			createEdgeAndShadow();
			isPendOver = true;
			if (m_gamePlay.m_gameState == M_GameState.playing)
			{
				m_gamePlay.m_gameState = M_GameState.waitToCreateNew;
				m_gamePlay.waitTime = 0f;
			}
		}
		if (Key_B1 > 0)
		{
			CreateKeys(false, true);
		}
		if (Key_S1 > 0)
		{
			CreateKeys(true, true);
		}
	}

	/// <summary>
	/// Works like PendingSpace but only for the groups listed in canOpenIndex. Those indexes are
	/// 0-based while group keys are 1-based text, so index 0 opens group "1". The flag blocks
	/// re-entry while it runs; edges are not rebuilt, and canOpenIndex is cleared at the end.
	/// </summary>
	public void OpenExtendBlock()
	{
		if (isStartOpenExtend)
		{
			return;
		}
		isStartOpenExtend = true;
		SquareManager[,] floorPool = m_gamePlay.FloorPool;
		ArrayList arrayList = new ArrayList();
		List<Vector2> list = new List<Vector2>();
		for (int i = 0; i < canOpenIndex.Count; i++)
		{
			List<Vector2> value;
			if (extendVectorDic.TryGetValue((canOpenIndex[i] + 1).ToString(), out value))
			{
				list.AddRange(value);
			}
		}
		int j = 0;
		for (int count = m_PreloadPendingItems.Count; j < count; j++)
		{
			int[] array = m_PreloadPendingItems[j] as int[];
			float delayTime = UnityEngine.Random.Range(0f, 0.5f);
			int num = array[2];
			int num2 = array[3];
			if (!list.Contains(new Vector2(num, num2)))
			{
				continue;
			}
			if ((M_ItemType)array[0] == M_ItemType.Stone)
			{
				array[1] -= 1000;
			}
			if ((int)floorPool[num, num2].SquareState >= 100)
			{
				arrayList.Add(new Vector2(num, num2));
				RefreshPendingSpaceState(num, num2);
			}
			m_gamePlay.CreateAnItemInStart((M_ItemType)array[0], (M_ItemColor)array[1], num, num2, delayTime, false, false);
		}
		for (int k = 0; k < 9; k++)
		{
			for (int l = 0; l < 9; l++)
			{
				if (!list.Contains(new Vector2(k, l)) || (int)floorPool[k, l].SquareState < 100 || arrayList.Contains(new Vector2(k, l)))
				{
					continue;
				}
				RefreshPendingSpaceState(k, l);
				tryCreatePendingItem(map_Upper[l * 9 + k], map_Bottom[l * 9 + k], map_Top[l * 9 + k], k, l);
			}
		}
		isStartOpenExtend = false;
		canOpenIndex.Clear();
	}

	/// <summary>
	/// Unhides one cell. The upper value loses its 100 offset, and the bottom values under the
	/// cell, and under a multi-cell item's footprint, lose theirs. The square then gets all three
	/// layers. Bottom value 29 turns on magic grass, and frozen bottoms go back into the ice list.
	/// </summary>
	private void RefreshPendingSpaceState(int x, int y)
	{
		if (map_Upper[y * 9 + x] >= 100)
		{
			map_Upper[y * 9 + x] -= 100;
		}
		RefreshMapIndexDown(x, y);
		switch ((M_SquareState)map_Upper[y * 9 + x])
		{
		case M_SquareState.ColorBomb:
			RefreshMapIndexDown(x + 1, y);
			RefreshMapIndexDown(x, y + 1);
			RefreshMapIndexDown(x + 1, y + 1);
			break;
		case M_SquareState.Macaroon:
			RefreshMapIndexDown(x + 1, y);
			RefreshMapIndexDown(x, y + 1);
			RefreshMapIndexDown(x + 1, y + 1);
			break;
		case M_SquareState.CookieDog:
			RefreshMapIndexDown(x + 1, y);
			break;
		case M_SquareState.Big_Col_IceBear:
			RefreshMapIndexDown(x + 1, y);
			RefreshMapIndexDown(x, y + 1);
			RefreshMapIndexDown(x + 1, y + 1);
			RefreshMapIndexDown(x, y + 2);
			RefreshMapIndexDown(x + 1, y + 2);
			break;
		case M_SquareState.Small_Row_IceBear:
			RefreshMapIndexDown(x + 1, y);
			break;
		case M_SquareState.Small_Col_IceBear:
			RefreshMapIndexDown(x, y + 1);
			break;
		}
		M_SquareState m_SquareState_Top = (M_SquareState)map_Top[y * 9 + x];
		M_SquareState m_SquareState_Down = (M_SquareState)map_Bottom[y * 9 + x];
		M_SquareState state = (M_SquareState)map_Upper[y * 9 + x];
		floorPool[x, y].setState(state, m_SquareState_Down, m_SquareState_Top);
		if (!isMod_MagicGrass && map_Bottom[y * 9 + x] == 29)
		{
			isMod_MagicGrass = true;
		}
		if (m_SquareState_Down == M_SquareState.Frozen2 || m_SquareState_Down == M_SquareState.Frozen1 || m_SquareState_Down == M_SquareState.Frozen3 || m_SquareState_Down == M_SquareState.Frozen4)
		{
			m_IcePoses.Add(new Vector2(x, y));
		}
	}

	private void RefreshMapIndexDown(int x, int y)
	{
		// Requires both the square's bottom state and map_Bottom to be 100 or more, so the
		// square's own state decides whether the map value is lowered.
		if ((int)floorPool[x, y].SquareState_Down >= 100 && map_Bottom[y * 9 + x] >= 100)
		{
			map_Bottom[y * 9 + x] -= 100;
		}
	}

	public void PendDropItem()
	{
		// Only once, and only while playing, sends the game straight to refill.
		if (!isPendDropOver && m_gamePlay.m_gameState == M_GameState.playing)
		{
			m_gamePlay.m_gameState = M_GameState.waitToCreateNew;
			m_gamePlay.waitTime = 0f;
			isPendDropOver = true;
		}
	}

	/// <summary>
	/// Builds the object for a revealed cell from its three layer values. Collectible and special
	/// upper states go through CreateAnItemInStart; the gift, bomb box and jelly are built here.
	/// After that a block stone takes the cell before a top Lock1, which gets a random item, and a
	/// book gets its own stone object.
	/// </summary>
	private void tryCreatePendingItem(int mapIndex_Up, int mapIndex_Down, int mapIndex_Top, int i, int j)
	{
		bool flag = false;
		bool flag2 = false;
		bool flag3 = false;
		M_SquareState m_SquareState = M_SquareState.Normal;
		switch ((M_SquareState)mapIndex_Top)
		{
		case M_SquareState.Lock1:
			flag2 = true;
			break;
		}
		switch ((M_SquareState)mapIndex_Up)
		{
		case M_SquareState.Block1:
			flag3 = true;
			m_SquareState = M_SquareState.Block1;
			break;
		case M_SquareState.Block2:
			flag3 = true;
			m_SquareState = M_SquareState.Block2;
			break;
		case M_SquareState.Block3:
			flag3 = true;
			m_SquareState = M_SquareState.Block3;
			break;
		case M_SquareState.Book1:
			flag = true;
			m_SquareState = M_SquareState.Book1;
			break;
		case M_SquareState.Book2:
			flag = true;
			m_SquareState = M_SquareState.Book2;
			break;
		case M_SquareState.Book3:
			flag = true;
			m_SquareState = M_SquareState.Book3;
			break;
		case M_SquareState.Book_G:
		case M_SquareState.Book_Y:
		case M_SquareState.Book_B:
		case M_SquareState.Book_R:
		case M_SquareState.Book_V:
		case M_SquareState.Book_O:
		case M_SquareState.Stone_G:
		case M_SquareState.Stone_Y:
		case M_SquareState.Stone_B:
		case M_SquareState.Stone_R:
		case M_SquareState.Stone_V:
		case M_SquareState.Stone_O:
			// For book and stone colours the same value is cast to both item type and colour.
			m_gamePlay.CreateAnItemInStart((M_ItemType)mapIndex_Up, (M_ItemColor)mapIndex_Up, i, j, 0f, false, false);
			break;
		case M_SquareState.SantaGift:
		{
			m_SquareState = M_SquareState.SantaGift;
			if (!isMod_SantaGift)
			{
				isMod_SantaGift = true;
			}
			GameObject gameObject3 = UnityEngine.Object.Instantiate(m_gamePlay.m_Blocks[3], new Vector2((i - 4) * UnitScale, (j - 4) * UnitScale) + M_Functions.GamePosOffset, Quaternion.identity) as GameObject;
			gameObject3.transform.parent = base.transform;
			gameObject3.GetComponent<StoneManager>().SetStone(m_SquareState);
			M_Functions.SetItemLayer(gameObject3, j);
			m_gamePlay.ItemPool[i, j] = gameObject3;
			break;
		}
		case M_SquareState.BombBox:
		{
			m_gamePlay.FloorPool[i, j].setState_Upper(M_SquareState.Normal);
			if (!isMod_BombBox)
			{
				isMod_BombBox = true;
			}
			GameObject gameObject = UnityEngine.Object.Instantiate(m_gamePlay.m_Blocks[4], new Vector2((i - 4) * UnitScale, (j - 4) * UnitScale) + M_Functions.GamePosOffset, Quaternion.identity) as GameObject;
			gameObject.transform.parent = base.transform;
			gameObject.GetComponent<ItemManager>().SetBombBox(BombStepInLevel);
			gameObject.GetComponent<StoneManager>().SetStone(M_SquareState.BombBox);
			M_Functions.SetItemLayer(gameObject, j);
			m_gamePlay.ItemPool[i, j] = gameObject;
			BombsInLevel++;
			break;
		}
		case M_SquareState.ColorBomb:
			m_gamePlay.CreateAnItemInStart(M_ItemType.ColorBomb, M_ItemColor.Color_Null, i, j, 0f, false, false);
			break;
		case M_SquareState.SpecialItem_P:
			m_gamePlay.CreateAnItemInStart(M_ItemType.Specail, M_ItemColor.Color_Specail_P, i, j, 0f, false, false);
			break;
		case M_SquareState.DeriveBox:
			m_gamePlay.CreateAnItemInStart(M_ItemType.DeriveBox, M_ItemColor.Color_DeriveBox, i, j, 0f, false, false);
			break;
		case M_SquareState.CookieDog:
			m_gamePlay.CreateAnItemInStart(M_ItemType.CookieDog, M_ItemColor.Color_CookieDog, i, j, 0f, false, false);
			break;
		case M_SquareState.Macaroon:
			m_gamePlay.CreateAnItemInStart(M_ItemType.Macaroon, M_ItemColor.Color_Macaroon, i, j, 0f, false, false);
			break;
		case M_SquareState.PearlShell:
			m_gamePlay.CreateAnItemInStart(M_ItemType.PearlShell, M_ItemColor.Color_PearlShell, i, j, 0f, false, false);
			break;
		case M_SquareState.CookieClown:
			m_gamePlay.CreateAnItemInStart(M_ItemType.CookieClown, M_ItemColor.Color_CookieClown, i, j, 0f, false, false);
			break;
		case M_SquareState.Item_Hen:
			m_gamePlay.CreateAnItemInStart(M_ItemType.Item_Hen, M_ItemColor.Color_Item_Hen, i, j, 0f, false, false);
			break;
		case M_SquareState.IceCream:
			m_gamePlay.CreateAnItemInStart(M_ItemType.IceCream, M_ItemColor.Color_IceCream, i, j, 0f, false, false);
			break;
		case M_SquareState.BirdEgg:
			m_gamePlay.CreateAnItemInStart(M_ItemType.BirdEgg, M_ItemColor.Color_BirdEgg, i, j, 0f, false, false);
			break;
		case M_SquareState.Doughnut:
			m_gamePlay.CreateAnItemInStart(M_ItemType.Doughnut, M_ItemColor.Color_Doughnut, i, j, 0f, false, false);
			break;
		case M_SquareState.CookieMaker:
			m_gamePlay.CreateAnItemInStart(M_ItemType.CookieMaker, M_ItemColor.Color_CookieMaker, i, j, 0f, false, false);
			break;
		case M_SquareState.Jelly:
		{
			GameObject gameObject2 = UnityEngine.Object.Instantiate(m_gamePlay.m_Blocks[17], Vector2.zero, Quaternion.identity) as GameObject;
			gameObject2.transform.SetParent(m_gamePlay.transform);
			gameObject2.transform.localPosition = new Vector2(i - 4, j - 4) * UnitScale;
			gameObject2.GetComponent<StoneManager>().SetStone(M_SquareState.Jelly);
			M_Functions.SetItemLayer(gameObject2, j);
			m_gamePlay.ItemPool[i, j] = gameObject2;
			m_gamePlay.Level_Jelly.Add(gameObject2);
			isMod_Jelly = true;
			break;
		}
		case M_SquareState.GemBoxClose:
			m_gamePlay.CreateAnItemInStart(M_ItemType.GemBoxClose, M_ItemColor.Color_GemBox, i, j, 0f, false, true);
			break;
		case M_SquareState.GemBoxOpen:
			m_gamePlay.CreateAnItemInStart(M_ItemType.GemBoxOpen, M_ItemColor.Color_GemBox, i, j, 0f, false, true);
			break;
		case M_SquareState.Big_Col_IceBear:
			m_gamePlay.CreateAnItemInStart(M_ItemType.Big_Col_IceBear, M_ItemColor.Color_IceBear, i, j, 0f, false, false);
			break;
		case M_SquareState.Small_Row_IceBear:
			m_gamePlay.CreateAnItemInStart(M_ItemType.Small_Row_IceBear, M_ItemColor.Color_IceBear, i, j, 0f, false, false);
			break;
		case M_SquareState.Small_Col_IceBear:
			m_gamePlay.CreateAnItemInStart(M_ItemType.Small_Col_IceBear, M_ItemColor.Color_IceBear, i, j, 0f, false, false);
			break;
		}
		if (flag3)
		{
			GameObject gameObject4 = UnityEngine.Object.Instantiate(m_gamePlay.m_Blocks[0], Vector2.zero, Quaternion.identity) as GameObject;
			gameObject4.transform.SetParent(m_gamePlay.transform);
			gameObject4.transform.localPosition = new Vector2(i - 4, j - 4) * UnitScale;
			gameObject4.GetComponent<StoneManager>().SetStone(m_SquareState);
			M_Functions.SetItemLayer(gameObject4, j);
			m_gamePlay.ItemPool[i, j] = gameObject4;
		}
		else if (flag2)
		{
			m_gamePlay.CreateANewItemInStart(RandomItem(), i, j, 0f, false, true);
		}
		else if (flag)
		{
			GameObject gameObject5 = UnityEngine.Object.Instantiate(m_gamePlay.m_Blocks[2], new Vector2((i - 4) * UnitScale, (j - 4) * UnitScale) + M_Functions.GamePosOffset, Quaternion.identity) as GameObject;
			gameObject5.transform.parent = base.transform;
			gameObject5.GetComponent<StoneManager>().SetStone(m_SquareState);
			M_Functions.SetItemLayer(gameObject5, j);
			m_gamePlay.ItemPool[i, j] = gameObject5;
		}
	}

	public void AddCollection(int index, int n = 1)
	{
		// Forwards the count to the header and resets the idle counters, which re-arms the
		// useless-step report.
		m_UIHeadManager.addOwnCount(index, n);
		PassSteps = 0;
		UselessStep = 0;
		isReadyReportStepPass = true;
	}

	private void ResetBossPoses()
	{
		for (int i = 0; i < 9; i++)
		{
			for (int j = 0; j < 9; j++)
			{
				m_gamePlay.FloorPool[i, j].resetBossPosition();
				m_gamePlay.FloorPool[i, j].resetBossHurtPosition();
			}
		}
	}

	private void AddScorechedPos(ArrayList poses, int x, int y)
	{
		// Scorches only cells that hold an item and have a normal bottom.
		if (!(m_gamePlay.ItemPool[x, y] == null) && m_gamePlay.FloorPool[x, y].SquareState_Down == M_SquareState.Normal)
		{
			poses.Add(new Vector2(x, y));
			if (!isMod_Scorched)
			{
				isMod_Scorched = true;
			}
			m_gamePlay.FloorPool[x, y].setState_Bottom(M_SquareState.ScorchedPlace);
		}
	}

	private IEnumerator bossPosReset(Vector2 m_pos)
	{
		// Sends the game back to refill after 0.5 s.
		yield return new WaitForSeconds(0.5f);
		m_gamePlay.m_gameState = M_GameState.waitToCreateNew;
		m_gamePlay.waitTime = 0f;
	}

	/// <summary>
	/// True only when the 3x3 area running from m_pos toward +x and +y has every square present,
	/// not state 0 and not BossBlock.
	/// </summary>
	private bool checkPositiveBossPos(Vector2 m_pos)
	{
		for (int i = 0; i < 3; i++)
		{
			for (int j = 0; j < 3; j++)
			{
				SquareManager squareManager = m_gamePlay.FloorPool[(int)m_pos.x + i, (int)m_pos.y + j];
				if (!(squareManager != null) || (int)squareManager.SquareState == 0 || squareManager.SquareState == M_SquareState.BossBlock)
				{
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Only a normal item on a movable square can change: 1 removes the item and places a stone, 2
	/// locks the square and 3 replaces the item with a bomb box. Returns whether a change was made.
	/// </summary>
	private bool BossTryCreateBlock(int x, int y, int index)
	{
		if (m_gamePlay.ItemPool[x, y] != null && m_gamePlay.ItemPool[x, y].GetComponent<ItemManager>().ItemType == M_ItemType.Normal && m_gamePlay.FloorPool[x, y].CanMove)
		{
			switch (index)
			{
			case 1:
				MoveEffectManager.Instance.removeItem(m_gamePlay.ItemPool[x, y], new Vector2(x, y));
				m_gamePlay.FloorPool[x, y].setState_Upper(M_SquareState.Block1);
				createStone(x, y);
				return true;
			case 2:
				m_gamePlay.FloorPool[x, y].setState_Upper(M_SquareState.Lock1);
				createLock(x, y);
				return true;
			case 3:
				createBombBox(x, y);
				return true;
			}
		}
		return false;
	}

	public void createStone(int x, int y)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(m_gamePlay.m_Blocks[0], Vector2.zero, Quaternion.identity) as GameObject;
		gameObject.transform.SetParent(m_gamePlay.transform);
		gameObject.transform.localPosition = new Vector2(x - 4, y - 4) * UnitScale;
		gameObject.GetComponent<StoneManager>().SetStone(M_SquareState.Block1);
		m_gamePlay.ItemPool[x, y] = gameObject;
		M_Functions.SetItemLayer(gameObject, y);
	}

	public void createLock(int x, int y)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(m_gamePlay.m_Blocks[1], new Vector2((x - 4) * UnitScale, (y - 4) * UnitScale), Quaternion.identity) as GameObject;
		gameObject.GetComponent<LockManager>().SetLock(M_SquareState.Lock1, true);
		gameObject.transform.parent = m_gamePlay.FloorPool[x, y].transform;
		gameObject.transform.localScale = Vector3.one;
	}

	public void createBombBox(int x, int y)
	{
		// The old item is destroyed before the bomb box takes its slot; the bomb is counted and
		// the game is left in waitToPlay.
		GameObject gameObject = UnityEngine.Object.Instantiate(m_gamePlay.m_Blocks[4], new Vector2((x - 4) * UnitScale, (y - 4) * UnitScale), Quaternion.identity) as GameObject;
		gameObject.GetComponent<ItemManager>().SetBombBox(BombStepInLevel);
		M_Functions.SetItemLayer(gameObject, y);
		UnityEngine.Object.Destroy(m_gamePlay.ItemPool[x, y]);
		m_gamePlay.ItemPool[x, y] = gameObject;
		BombsInLevel++;
		m_gamePlay.m_gameState = M_GameState.waitToPlay;
	}

	public void EndLevel(string m_endString, bool isLevelComplete = false)
	{
		// Stops any color bomb sound first.
		LevelSounds.Instance.StopTagAudio("ColorBomb");
		if (isLevelComplete)
		{
			m_StepLeft_Win = StepLeft;
		}
		// A win records the steps left, closes the add-moves offer and starts harvest preparation
		// only once. A loss only flags game over.
		if (isLevelComplete)
		{
			m_UIHeadManager.CloseAddOneMoves();
			M_GameData.setHeartUse(false);
			if (!isLevelEnd)
			{
				m_gamePlay.isPrepareHarvest = true;
				isLevelEnd = true;
			}
		}
		else
		{
			isGameOver = true;
		}
	}

	public void StartPrepareHarvest()
	{
		if (m_gamePlay.isPrepareHarvest)
		{
			// The harvest waits 1.6 s while a boss is still alive and 1 s otherwise.
			if (isModBoss && !IsBossDead)
			{
				waitToHarvest(1.6f);
			}
			else
			{
				waitToHarvest(1f);
			}
		}
	}

	private void waitToHarvest(float time)
	{
		// After the delay the harvest sound plays, rates return to the level's own, play resumes
		// and every item machine stops creating.
		this.delayCall(delegate
		{
			Glb<CommonCode.SndMgr>.Inst.playSnd(Vals.Inst._sndList._levelEnd.loaded);
			M_GamePlay.Instance.isHarvest = true;
			ResetRate();
			M_GamePlay.Instance.m_gameState = M_GameState.playing;
			int i = 0;
			for (int count = Level_ItemMachineIfos.Count; i < count; i++)
			{
				Level_ItemMachineIfos[i].Manager.StopCreate();
			}
			LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.HarvestBoom);
		}, time);
	}

	public void HarvestEnd()
	{
		// Shows victory 0.5 s later, then updates the energy event.
		this.delayCall(delegate
		{
			M_GamePlay.Instance.StartPopupVictory();
			CheckActivtyEnergyState();
		}, 0.5f);
	}

	private void CheckActivtyEnergyState()
	{
		// Runs only when the level just played is the newest one (or in test mode), outside
		// activities other than 3, and during an energy event. Event 1 grants a prize below stage
		// 4 and a stage reward from stage 4 on. Event 2 grants a prize at stages 1, 7 and 19. Both
		// events advance their stage by one.
		if ((M_GameData.getMapLevel() < M_GameData.getLastLevel() && !M_Functions.IsTestMod) || (M_GameData.GetIsInActivity() && M_GameData.GetActivityIndex() != 3) || !M_GameData.GetIsInActivityEnergy())
		{
			return;
		}
		if (M_GameData.GetActivityEnergyIndex() == 1)
		{
			int activityEnergyOneWinBefLv = M_GameData.GetActivityEnergyOneWinBefLv();
			if (activityEnergyOneWinBefLv < 4)
			{
				M_GameData.SetActivityEnergyTakePrize(true);
			}
			else
			{
				M_GameData.SetActivityEnergyOneWinGetReward(activityEnergyOneWinBefLv);
			}
			M_GameData.SetActivityEnergyOneWinCurLv(activityEnergyOneWinBefLv + 1);
		}
		else if (M_GameData.GetActivityEnergyIndex() == 2)
		{
			int activityEnergyTotalWinBefLv = M_GameData.GetActivityEnergyTotalWinBefLv();
			if (activityEnergyTotalWinBefLv < 20 && (activityEnergyTotalWinBefLv == 1 || activityEnergyTotalWinBefLv == 7 || activityEnergyTotalWinBefLv == 19))
			{
				M_GameData.SetActivityEnergyTakePrize(true);
			}
			M_GameData.SetActivityEnergyTotalWinCurLv(activityEnergyTotalWinBefLv + 1);
		}
	}

	public void restartLevel()
	{
		SceneManager.LoadScene(Config.Scenes_LevelReplay);
	}

	public void startLevel(int n)
	{
		// Saves the chosen level under "MapLevel" and reloads the replay scene.
		MapCount = n;
		PlayerPrefs.SetInt("MapLevel", MapCount);
		SceneManager.LoadScene(Config.Scenes_LevelReplay);
	}

	public GameObject RandomItem(bool isCheckIndex = false)
	{
		return m_Items[RandomItemIndex(isCheckIndex)];
	}

	/// <summary>
	/// Picks an index by running weight: with 17,17,17,17,16,16 a roll of 40 passes 17 and 34 and
	/// stops at 51, which gives 2. When the weights sum to less than the roll, the result stays 0.
	/// </summary>
	public int RandomItemIndex(bool isCheckIndex = false)
	{
		int num = 0;
		int result = 0;
		int num2 = M_Functions.RandomInt(100);
		for (int i = 0; i < ItemRates.Length; i++)
		{
			num += ItemRates[i];
			if (num2 < num)
			{
				result = i;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Same method over the first six weights only, rolling within their own total, so weights at
	/// indexes 6..8 never take part.
	/// </summary>
	public int RandomItemColor()
	{
		int num = 0;
		for (int i = 0; i < 6; i++)
		{
			num += ItemRates[i];
		}
		int num2 = 0;
		int result = 0;
		int num3 = M_Functions.RandomInt(num);
		for (int j = 0; j < 6; j++)
		{
			num2 += ItemRates[j];
			if (num3 < num2)
			{
				result = j;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Returns the first 1-based item index that has positive weight and is not already a value in
	/// usedItems, or 100 when every such index is taken.
	/// </summary>
	public int ChangeItemIndex(Dictionary<int, int> usedItems)
	{
		for (int i = 0; i < ItemRates.Length; i++)
		{
			if (!usedItems.ContainsValue(i + 1) && ItemRates[i] > 0)
			{
				return i + 1;
			}
		}
		return 100;
	}

	public GameObject CertainItem(int n)
	{
		return m_Items[n];
	}

	public void CollectBless(int n)
	{
		m_UIHeadManager.AddCollegeCollection(n);
	}

	public bool TryLaunchCollegeSkill()
	{
		// Starts a launch only when the header reports the skill ready and the active skill is 0,
		// 1, 3 or 12. The header's launch state is switched on or off to match the result.
		if (!isCollegeSkillLaunching && m_UIHeadManager.isSkillReady())
		{
			isCollegeSkillLaunching = true;
			switch (m_CollegeSkills[m_CurrentSkill].Index)
			{
			case M_CollegeSkillIndex.Skill_0_BlessItem:
			case M_CollegeSkillIndex.Skill_1_PositiveCreate:
			case M_CollegeSkillIndex.Skill_3_CreateFourMarch_C:
			case M_CollegeSkillIndex.Skill_12_CreateCrossMarch:
				break;
			default:
				isCollegeSkillLaunching = false;
				break;
			}
		}
		if (isCollegeSkillLaunching)
		{
			m_UIHeadManager.StartLaunchSkill();
			isSkillStart = true;
		}
		else if (isSkillStart)
		{
			isSkillStart = false;
			m_UIHeadManager.EndLaunchSkill();
		}
		return isCollegeSkillLaunching;
	}

	public void DoLaunchCollegeSkill()
	{
		// Plays the launch effect, then dispatches the active skill. SkillParameter is the skill's
		// private parameter but at least 1. Skill 0 fires three balls, skill 1 four, and skills 3
		// and 12 one each.
		GameObject gameObject = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, m_CollegeCollectionPos, Quaternion.identity).gameObject;
		gameObject.GetComponent<MultyExPlosionEffect>().setAnimation("JN_JC", false);
		gameObject.GetComponent<MeshRenderer>().sortingOrder = 500;
		SkillParameter = ((m_CollegeSkills[m_CurrentSkill].PrivateParameter > 1) ? m_CollegeSkills[m_CurrentSkill].PrivateParameter : 1);
		switch (m_CollegeSkills[m_CurrentSkill].Index)
		{
		case M_CollegeSkillIndex.Skill_0_BlessItem:
			NewSkillEffect(3);
			break;
		case M_CollegeSkillIndex.Skill_1_PositiveCreate:
			NewSkillEffect(4);
			break;
		case M_CollegeSkillIndex.Skill_2_CreateSquareMarch:
			CollegeSkill_StartCreateSquareMarch();
			break;
		case M_CollegeSkillIndex.Skill_3_CreateFourMarch_C:
			NewSkillEffect(1);
			break;
		case M_CollegeSkillIndex.Skill_4_FindKey:
			StartCoroutine(CollegeSkill_StartFindKey());
			break;
		case M_CollegeSkillIndex.Skill_5_CleanIce:
			getCleanIceTargets();
			CollegeSkill_StartCleanIce();
			break;
		case M_CollegeSkillIndex.Skill_6_CleanBlock:
			getCleanBlockTargets();
			CollegeSkill_StartCleanBlock();
			break;
		case M_CollegeSkillIndex.Skill_7_CleanBook:
			getCleanBookTargets();
			CollegeSkill_StartCleanBook();
			break;
		case M_CollegeSkillIndex.Skill_8_CleanSantaGift:
			getCleanSantaGiftTargets();
			CollegeSkill_StartCleanSantaGift();
			break;
		case M_CollegeSkillIndex.Skill_9_CleanLock:
			getCleanLockTargets();
			CollegeSkill_StartCleanLock();
			break;
		case M_CollegeSkillIndex.Skill_10_CleanScorchedPlace:
			getCleanScorchedPlaceTargets();
			CollegeSkill_StartCleanScorchedPlace();
			break;
		case M_CollegeSkillIndex.Skill_11_BreakDragonEgg:
			Debug.Log("学院技能孵化龙蛋！");
			getDragonEggTargets();
			CollegeSkill_StartHatchDragonEgg();
			break;
		case M_CollegeSkillIndex.Skill_12_CreateCrossMarch:
			NewSkillEffect(1);
			break;
		default:
			isCollegeSkillLaunching = false;
			break;
		}
	}

	/// <summary>
	/// Blesses five items: one at once, one after 1 s and three at random delays under 1 s. When
	/// the skill is spent the game refills, sooner if no target was left.
	/// </summary>
	private void CollegeSkill_BlessItem()
	{
		int num = 5;
		if (num > 0)
		{
			Debug.Log("???");
			StartCoroutine(BlessItem(1, 0f));
		}
		if (num > 1)
		{
			StartCoroutine(BlessItem(1, 1f));
		}
		if (num > 2)
		{
			for (int i = 0; i < num - 2; i++)
			{
				StartCoroutine(BlessItem(1, UnityEngine.Random.Range(0f, 1f)));
			}
		}
		if (!m_UIHeadManager.isSkillReady())
		{
			m_gamePlay.m_gameState = M_GameState.waitToCreateNew;
			if (NoMoreTarget)
			{
				m_gamePlay.waitTime = 0.1f;
			}
			else
			{
				m_gamePlay.waitTime = 1.3f;
			}
		}
	}

	/// <summary>
	/// Recolours up to three items to the colour of a goal that is still short; (0, 1000) from
	/// FindColorTarget means no target. It repeats while the skill stays ready, then resumes
	/// refill.
	/// </summary>
	private IEnumerator DoPositiveCreate_CollegeSkill()
	{
		M_ItemColor m_color = CheckLeakColor();
		if (m_color != 0)
		{
			int PCCount = 3;
			ArrayList m_CreatePoss = new ArrayList();
			for (int i = 0; i < PCCount; i++)
			{
				Vector2 vector = MarchManager.Instance.FindColorTarget(m_color, m_CreatePoss, true);
				if (vector != new Vector2(0f, 1000f))
				{
					m_CreatePoss.Add(vector);
				}
			}
			MoveEffectManager.Instance.tryPC(m_CreatePoss, (int)m_color, m_CollegeCollectionPos);
			yield return new WaitForSeconds(0.45f);
			if (m_UIHeadManager.isSkillReady())
			{
				StartCoroutine(DoPositiveCreate_CollegeSkill());
				yield break;
			}
			yield return new WaitForSeconds(0.4f);
		}
		else
		{
			yield return new WaitForSeconds(0.4f);
		}
		m_gamePlay.m_gameState = M_GameState.waitToCreateNew;
		m_gamePlay.waitTime = 0f;
	}

	/// <summary>
	/// Aims one shot at a random normal item. The skill's pixel position divided by UnitScale, plus
	/// 4, gives grid coordinates. The beam turns to face the target and stretches to distance / 9,
	/// so a target 5 cells away scales it to about 0.56.
	/// </summary>
	private void CollegeSkill_StartCreateSquareMarch()
	{
		MarchManager.Instance.refreshNormalItemList(M_ItemColor.Color_Null);
		Vector2 vector = MarchManager.Instance.FindANormalItem();
		if (!(vector != M_Functions.Pos_Unavailable))
		{
			return;
		}
		Vector2 vector2 = vector - (m_CollegeCollectionPos / UnitScale + Vector2.one * 4f);
		float x = vector2.magnitude / 9f;
		GameObject gameObject = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, m_CollegeCollectionPos, Quaternion.Euler(0f, 180f, (0f - Mathf.Atan2(vector2.y, vector2.x)) / (float)Math.PI * 180f - 90f)).gameObject;
		gameObject.GetComponent<MultyExPlosionEffect>().setAnimation(M_Functions.AniamtionAction.CollegeSkill_ShootItem, vector, M_CollegeSkillIndex.Skill_2_CreateSquareMarch);
		gameObject.transform.localScale = new Vector2(1f, x);
	}

	/// <summary>
	/// Same aiming as the square-march shot, tagged for skill 3.
	/// </summary>
	private void CollegeSkill_StartCreate4March_C()
	{
		MarchManager.Instance.refreshNormalItemList(M_ItemColor.Color_Null);
		Vector2 vector = MarchManager.Instance.FindANormalItem();
		if (!(vector != M_Functions.Pos_Unavailable))
		{
			return;
		}
		Vector2 vector2 = vector - (m_CollegeCollectionPos / UnitScale + Vector2.one * 4f);
		float x = vector2.magnitude / 9f;
		GameObject gameObject = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, m_CollegeCollectionPos, Quaternion.Euler(0f, 180f, (0f - Mathf.Atan2(vector2.y, vector2.x)) / (float)Math.PI * 180f - 90f)).gameObject;
		gameObject.GetComponent<MultyExPlosionEffect>().setAnimation(M_Functions.AniamtionAction.CollegeSkill_ShootItem, vector, M_CollegeSkillIndex.Skill_3_CreateFourMarch_C);
		gameObject.transform.localScale = new Vector2(1f, x);
	}

	/// <summary>
	/// Turns the target into a row or column striped item with even odds, swapping in the matching
	/// sprite when the item has one. Refill resumes once the skill is spent.
	/// </summary>
	public void CollegeSkill_Create4March(Vector2 m_TargetPos)
	{
		GameObject gameObject = m_gamePlay.ItemPool[(int)m_TargetPos.x, (int)m_TargetPos.y];
		LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.MultyItemCreate_Four);
		ItemManager component = gameObject.GetComponent<ItemManager>();
		if (M_Functions.RandomInt(100) < 50)
		{
			component.ItemType = M_ItemType.FourMarch_Column;
			if (component.m_newSprChange[1] != null)
			{
				component.m_spriteRenderer.sprite = component.m_newSprChange[1];
			}
		}
		else
		{
			component.ItemType = M_ItemType.FourMarch_Row;
			if (component.m_newSprChange[0] != null)
			{
				component.m_spriteRenderer.sprite = component.m_newSprChange[0];
			}
		}
		component.TryCleanPower();
		component.isIcing = false;
		MoveEffectManager.Instance.entrance(gameObject, m_TargetPos);
		if (!m_UIHeadManager.isSkillReady())
		{
			m_gamePlay.m_gameState = M_GameState.waitToCreateNew;
			m_gamePlay.waitTime = 0.35f;
		}
	}

	private IEnumerator CollegeSkill_StartFindKey()
	{
		// With no keys left it just resumes refill. Otherwise it marks a random hidden key, or a
		// visible one when none are hidden, and repeats every 0.2 s while the skill stays ready.
		if (m_KeyPoses.Count + m_KeyVisablePoses.Count < 1)
		{
			yield return new WaitForSeconds(0.2f);
			m_gamePlay.m_gameState = M_GameState.waitToCreateNew;
			m_gamePlay.waitTime = 0.1f;
			yield break;
		}
		Vector2 m_pos = (((m_KeyPoses.Count > 0) ? ((Vector2)m_KeyPoses[M_Functions.RandomInt(m_KeyPoses.Count)]) : ((Vector2)m_KeyVisablePoses[M_Functions.RandomInt(m_KeyVisablePoses.Count)])) - Vector2.one * 4f) * UnitScale;
		GameObject m_Effect = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, m_pos, Quaternion.identity).gameObject;
		m_Effect.GetComponent<MultyExPlosionEffect>().setAnimation(M_Functions.AniamtionAction.CollegeSkill_FindKey, false);
		yield return new WaitForSeconds(0.2f);
		if (m_UIHeadManager.isSkillReady())
		{
			StartCoroutine(CollegeSkill_StartFindKey());
			yield break;
		}
		m_gamePlay.m_gameState = M_GameState.waitToCreateNew;
		m_gamePlay.waitTime = 0.1f;
	}

	private void getCleanIceTargets()
	{
		// Targets are frozen squares that hold a normal item.
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < 9; i++)
		{
			for (int j = 0; j < 9; j++)
			{
				if (m_gamePlay.FloorPool[i, j].isFrozen && m_gamePlay.ItemPool[i, j] != null && m_gamePlay.ItemPool[i, j].GetComponent<ItemManager>().ItemType == M_ItemType.Normal)
				{
					arrayList.Add(new Vector2(i, j));
				}
			}
		}
		m_CleanIceTargets = arrayList;
	}

	/// <summary>
	/// Fires one beam at each of up to SkillParameter random targets and removes each from the list
	/// so it is not hit twice. The check coroutine waits 0.4 s, or one frame if nothing fired.
	/// While the skill is still ready it refills SkillParameter and runs another round on the
	/// remaining targets; otherwise play resumes. The other clean skills below follow the same
	/// two-step pattern.
	/// </summary>
	private void CollegeSkill_StartCleanIce()
	{
		bool flag = false;
		while (SkillParameter > 0 && m_CleanIceTargets.Count > 0)
		{
			flag = true;
			Vector2 vector = (Vector2)m_CleanIceTargets[M_Functions.RandomInt(m_CleanIceTargets.Count)];
			m_CleanIceTargets.Remove(vector);
			GameObject gameObject = m_gamePlay.ItemPool[(int)vector.x, (int)vector.y];
			Vector2 vector2 = vector - (m_CollegeCollectionPos / UnitScale + Vector2.one * 4f);
			float x = vector2.magnitude / 9f;
			GameObject gameObject2 = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, m_CollegeCollectionPos, Quaternion.Euler(0f, 180f, (0f - Mathf.Atan2(vector2.y, vector2.x)) / (float)Math.PI * 180f - 90f)).gameObject;
			gameObject2.GetComponent<MultyExPlosionEffect>().setAnimation(M_Functions.AniamtionAction.CollegeSkill_ShootItem, vector, M_CollegeSkillIndex.Skill_5_CleanIce);
			gameObject2.transform.localScale = new Vector2(1f, x);
			SkillParameter--;
		}
		StartCoroutine(_CheckIsCleanIceOver(flag));
	}

	private IEnumerator _CheckIsCleanIceOver(bool isCleanIceing)
	{
		if (isCleanIceing)
		{
			yield return new WaitForSeconds(0.4f);
		}
		else
		{
			yield return 0;
		}
		if (!m_UIHeadManager.isSkillReady())
		{
			m_gamePlay.m_gameState = M_GameState.waitToCreateNew;
			m_gamePlay.waitTime = 0.1f;
			yield break;
		}
		SkillParameter = ((m_CollegeSkills[m_CurrentSkill].PrivateParameter > 1) ? m_CollegeSkills[m_CurrentSkill].PrivateParameter : 1);
		CollegeSkill_StartCleanIce();
	}

	public void CollegeSkill_CleanIce(Vector2 m_TargetPos)
	{
		// Called when the beam lands: the item is removed and its pool slot emptied.
		MoveEffectManager.Instance.removeItem(m_gamePlay.ItemPool[(int)m_TargetPos.x, (int)m_TargetPos.y], m_TargetPos);
		m_gamePlay.ItemPool[(int)m_TargetPos.x, (int)m_TargetPos.y] = null;
	}

	private void getCleanBlockTargets()
	{
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < 9; i++)
		{
			for (int j = 0; j < 9; j++)
			{
				if (m_gamePlay.FloorPool[i, j].SquareState == M_SquareState.Block1 || m_gamePlay.FloorPool[i, j].SquareState == M_SquareState.Block2 || m_gamePlay.FloorPool[i, j].SquareState == M_SquareState.Block3)
				{
					arrayList.Add(new Vector2(i, j));
				}
			}
		}
		m_CleanBlockTargets = arrayList;
	}

	private void CollegeSkill_StartCleanBlock()
	{
		bool flag = false;
		while (SkillParameter > 0 && m_CleanBlockTargets.Count > 0)
		{
			flag = true;
			Vector2 vector = (Vector2)m_CleanBlockTargets[M_Functions.RandomInt(m_CleanBlockTargets.Count)];
			m_CleanBlockTargets.Remove(vector);
			GameObject gameObject = m_gamePlay.ItemPool[(int)vector.x, (int)vector.y];
			Vector2 vector2 = vector - (m_CollegeCollectionPos / UnitScale + Vector2.one * 4f);
			float x = vector2.magnitude / 9f;
			GameObject gameObject2 = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, m_CollegeCollectionPos, Quaternion.Euler(0f, 180f, (0f - Mathf.Atan2(vector2.y, vector2.x)) / (float)Math.PI * 180f - 90f)).gameObject;
			gameObject2.GetComponent<MultyExPlosionEffect>().setAnimation(M_Functions.AniamtionAction.CollegeSkill_ShootItem, vector, M_CollegeSkillIndex.Skill_6_CleanBlock);
			gameObject2.transform.localScale = new Vector2(1f, x);
			SkillParameter--;
		}
		StartCoroutine(_CheckIsCleanBlockOver(flag));
	}

	private IEnumerator _CheckIsCleanBlockOver(bool isCleanBlocking)
	{
		if (isCleanBlocking)
		{
			yield return new WaitForSeconds(0.4f);
		}
		else
		{
			yield return 0;
		}
		if (!m_UIHeadManager.isSkillReady())
		{
			m_gamePlay.m_gameState = M_GameState.waitToCreateNew;
			m_gamePlay.waitTime = 0.1f;
			yield break;
		}
		SkillParameter = ((m_CollegeSkills[m_CurrentSkill].PrivateParameter > 1) ? m_CollegeSkills[m_CurrentSkill].PrivateParameter : 1);
		CollegeSkill_StartCleanBlock();
	}

	public void CollegeSkill_CleanBlock(Vector2 m_TargetPos)
	{
		// Wraps the target as a one-entry list of (position, 7, universal colour) for
		// MoveEffectManager.checkCleanBlock; the book and gift versions put 9 and 10 in that slot.
		ArrayList arrayList = new ArrayList();
		ArrayList arrayList2 = new ArrayList();
		arrayList2.Add(m_TargetPos);
		arrayList2.Add(7);
		arrayList2.Add(M_ItemColor.Color_Universal);
		arrayList.Add(arrayList2);
		MoveEffectManager.Instance.checkCleanBlock(arrayList, m_TargetPos);
	}

	private void getCleanBookTargets()
	{
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < 9; i++)
		{
			for (int j = 0; j < 9; j++)
			{
				if (m_gamePlay.FloorPool[i, j].SquareState == M_SquareState.Book1 || m_gamePlay.FloorPool[i, j].SquareState == M_SquareState.Book2 || m_gamePlay.FloorPool[i, j].SquareState == M_SquareState.Book3)
				{
					arrayList.Add(new Vector2(i, j));
				}
			}
		}
		m_CleanBookTargets = arrayList;
	}

	private void CollegeSkill_StartCleanBook()
	{
		bool flag = false;
		while (SkillParameter > 0 && m_CleanBookTargets.Count > 0)
		{
			flag = true;
			Vector2 vector = (Vector2)m_CleanBookTargets[M_Functions.RandomInt(m_CleanBookTargets.Count)];
			m_CleanBookTargets.Remove(vector);
			GameObject gameObject = m_gamePlay.ItemPool[(int)vector.x, (int)vector.y];
			Vector2 vector2 = vector - (m_CollegeCollectionPos / UnitScale + Vector2.one * 4f);
			float x = vector2.magnitude / 9f;
			GameObject gameObject2 = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, m_CollegeCollectionPos, Quaternion.Euler(0f, 180f, (0f - Mathf.Atan2(vector2.y, vector2.x)) / (float)Math.PI * 180f - 90f)).gameObject;
			gameObject2.GetComponent<MultyExPlosionEffect>().setAnimation(M_Functions.AniamtionAction.CollegeSkill_ShootItem, vector, M_CollegeSkillIndex.Skill_7_CleanBook);
			gameObject2.transform.localScale = new Vector2(1f, x);
			SkillParameter--;
		}
		StartCoroutine(_CheckIsCleanBookOver(flag));
	}

	private IEnumerator _CheckIsCleanBookOver(bool isCleanBooking)
	{
		if (isCleanBooking)
		{
			yield return new WaitForSeconds(0.4f);
		}
		else
		{
			yield return 0;
		}
		if (!m_UIHeadManager.isSkillReady())
		{
			m_gamePlay.m_gameState = M_GameState.waitToCreateNew;
			m_gamePlay.waitTime = 0.1f;
			yield break;
		}
		SkillParameter = ((m_CollegeSkills[m_CurrentSkill].PrivateParameter > 1) ? m_CollegeSkills[m_CurrentSkill].PrivateParameter : 1);
		CollegeSkill_StartCleanBook();
	}

	public void CollegeSkill_CleanBook(Vector2 m_TargetPos)
	{
		ArrayList arrayList = new ArrayList();
		ArrayList arrayList2 = new ArrayList();
		arrayList2.Add(m_TargetPos);
		arrayList2.Add(9);
		arrayList2.Add(M_ItemColor.Color_Universal);
		arrayList.Add(arrayList2);
		MoveEffectManager.Instance.checkCleanBlock(arrayList, m_TargetPos);
	}

	private void getCleanSantaGiftTargets()
	{
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < 9; i++)
		{
			for (int j = 0; j < 9; j++)
			{
				if (m_gamePlay.FloorPool[i, j].SquareState == M_SquareState.SantaGift)
				{
					arrayList.Add(new Vector2(i, j));
				}
			}
		}
		m_CleanSantaGiftTargets = arrayList;
	}

	private void CollegeSkill_StartCleanSantaGift()
	{
		bool flag = false;
		while (SkillParameter > 0 && m_CleanSantaGiftTargets.Count > 0)
		{
			flag = true;
			Vector2 vector = (Vector2)m_CleanSantaGiftTargets[M_Functions.RandomInt(m_CleanSantaGiftTargets.Count)];
			m_CleanSantaGiftTargets.Remove(vector);
			GameObject gameObject = m_gamePlay.ItemPool[(int)vector.x, (int)vector.y];
			Vector2 vector2 = vector - (m_CollegeCollectionPos / UnitScale + Vector2.one * 4f);
			float x = vector2.magnitude / 9f;
			GameObject gameObject2 = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, m_CollegeCollectionPos, Quaternion.Euler(0f, 180f, (0f - Mathf.Atan2(vector2.y, vector2.x)) / (float)Math.PI * 180f - 90f)).gameObject;
			gameObject2.GetComponent<MultyExPlosionEffect>().setAnimation(M_Functions.AniamtionAction.CollegeSkill_ShootItem, vector, M_CollegeSkillIndex.Skill_8_CleanSantaGift);
			gameObject2.transform.localScale = new Vector2(1f, x);
			SkillParameter--;
		}
		StartCoroutine(_CheckIsCleanSantaGiftOver(flag));
	}

	private IEnumerator _CheckIsCleanSantaGiftOver(bool isCleanSantaGifting)
	{
		if (isCleanSantaGifting)
		{
			yield return new WaitForSeconds(0.4f);
		}
		else
		{
			yield return 0;
		}
		if (!m_UIHeadManager.isSkillReady())
		{
			m_gamePlay.m_gameState = M_GameState.waitToCreateNew;
			m_gamePlay.waitTime = 0.1f;
			yield break;
		}
		SkillParameter = ((m_CollegeSkills[m_CurrentSkill].PrivateParameter > 1) ? m_CollegeSkills[m_CurrentSkill].PrivateParameter : 1);
		CollegeSkill_StartCleanSantaGift();
	}

	public void CollegeSkill_CleanSantaGift(Vector2 m_TargetPos)
	{
		ArrayList arrayList = new ArrayList();
		ArrayList arrayList2 = new ArrayList();
		arrayList2.Add(m_TargetPos);
		arrayList2.Add(10);
		arrayList2.Add(M_ItemColor.Color_Universal);
		arrayList.Add(arrayList2);
		MoveEffectManager.Instance.checkCleanBlock(arrayList, m_TargetPos);
	}

	private void getCleanLockTargets()
	{
		// Locks live on the top layer, so the top state is checked, not the upper one.
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < 9; i++)
		{
			for (int j = 0; j < 9; j++)
			{
				if (m_gamePlay.FloorPool[i, j].SquareState_Top == M_SquareState.Lock1 || m_gamePlay.FloorPool[i, j].SquareState_Top == M_SquareState.Lock2 || m_gamePlay.FloorPool[i, j].SquareState_Top == M_SquareState.Lock3)
				{
					arrayList.Add(new Vector2(i, j));
				}
			}
		}
		m_CleanLockTargets = arrayList;
	}

	private void CollegeSkill_StartCleanLock()
	{
		bool flag = false;
		while (SkillParameter > 0 && m_CleanLockTargets.Count > 0)
		{
			flag = true;
			Vector2 vector = (Vector2)m_CleanLockTargets[M_Functions.RandomInt(m_CleanLockTargets.Count)];
			m_CleanLockTargets.Remove(vector);
			GameObject gameObject = m_gamePlay.ItemPool[(int)vector.x, (int)vector.y];
			Vector2 vector2 = vector - (m_CollegeCollectionPos / UnitScale + Vector2.one * 4f);
			float x = vector2.magnitude / 9f;
			GameObject gameObject2 = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, m_CollegeCollectionPos, Quaternion.Euler(0f, 180f, (0f - Mathf.Atan2(vector2.y, vector2.x)) / (float)Math.PI * 180f - 90f)).gameObject;
			gameObject2.GetComponent<MultyExPlosionEffect>().setAnimation(M_Functions.AniamtionAction.CollegeSkill_ShootItem, vector, M_CollegeSkillIndex.Skill_9_CleanLock);
			gameObject2.transform.localScale = new Vector2(1f, x);
			SkillParameter--;
		}
		StartCoroutine(_CheckIsCleanLockOver(flag));
	}

	private IEnumerator _CheckIsCleanLockOver(bool isCleanLocking)
	{
		if (isCleanLocking)
		{
			yield return new WaitForSeconds(0.4f);
		}
		else
		{
			yield return 0;
		}
		if (!m_UIHeadManager.isSkillReady())
		{
			m_gamePlay.m_gameState = M_GameState.waitToCreateNew;
			m_gamePlay.waitTime = 0.1f;
			yield break;
		}
		SkillParameter = ((m_CollegeSkills[m_CurrentSkill].PrivateParameter > 1) ? m_CollegeSkills[m_CurrentSkill].PrivateParameter : 1);
		CollegeSkill_StartCleanLock();
	}

	public void CollegeSkill_CleanLock(Vector2 m_TargetPos)
	{
		MoveEffectManager.Instance.tryCleanLock(m_TargetPos);
	}

	private void getCleanScorchedPlaceTargets()
	{
		// Targets are scorched bottoms that are empty or hold a normal item.
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < 9; i++)
		{
			for (int j = 0; j < 9; j++)
			{
				if (m_gamePlay.FloorPool[i, j].SquareState_Down == M_SquareState.ScorchedPlace && (m_gamePlay.ItemPool[i, j] == null || m_gamePlay.ItemPool[i, j].GetComponent<ItemManager>().ItemType == M_ItemType.Normal))
				{
					arrayList.Add(new Vector2(i, j));
				}
			}
		}
		m_CleanScorchedPlaceTargets = arrayList;
	}

	private void CollegeSkill_StartCleanScorchedPlace()
	{
		bool flag = false;
		while (SkillParameter > 0 && m_CleanScorchedPlaceTargets.Count > 0)
		{
			flag = true;
			Vector2 vector = (Vector2)m_CleanScorchedPlaceTargets[M_Functions.RandomInt(m_CleanScorchedPlaceTargets.Count)];
			m_CleanScorchedPlaceTargets.Remove(vector);
			Vector2 vector2 = vector - (m_CollegeCollectionPos / UnitScale + Vector2.one * 4f);
			float x = vector2.magnitude / 9f;
			GameObject gameObject = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, m_CollegeCollectionPos, Quaternion.Euler(0f, 180f, (0f - Mathf.Atan2(vector2.y, vector2.x)) / (float)Math.PI * 180f - 90f)).gameObject;
			gameObject.GetComponent<MultyExPlosionEffect>().setAnimation(M_Functions.AniamtionAction.CollegeSkill_ShootItem, vector, M_CollegeSkillIndex.Skill_10_CleanScorchedPlace);
			gameObject.transform.localScale = new Vector2(1f, x);
			SkillParameter--;
		}
		StartCoroutine(_CheckIsCleanScorchedPlaceOver(flag));
	}

	private IEnumerator _CheckIsCleanScorchedPlaceOver(bool isCleanScorchedPlaceing)
	{
		if (isCleanScorchedPlaceing)
		{
			yield return new WaitForSeconds(0.4f);
		}
		else
		{
			yield return 0;
		}
		if (!m_UIHeadManager.isSkillReady())
		{
			m_gamePlay.m_gameState = M_GameState.waitToCreateNew;
			m_gamePlay.waitTime = 0.1f;
			yield break;
		}
		SkillParameter = ((m_CollegeSkills[m_CurrentSkill].PrivateParameter > 1) ? m_CollegeSkills[m_CurrentSkill].PrivateParameter : 1);
		CollegeSkill_StartCleanScorchedPlace();
	}

	public void CollegeSkill_CleanScorchedPlace(Vector2 m_TargetPos)
	{
		// The scorch is cleared through the floorPool field, and any item on the cell is removed.
		floorPool[(int)m_TargetPos.x, (int)m_TargetPos.y].setState_Bottom(M_SquareState.Normal);
		GameObject gameObject = m_gamePlay.ItemPool[(int)m_TargetPos.x, (int)m_TargetPos.y];
		if (gameObject != null)
		{
			MoveEffectManager.Instance.removeItem(gameObject, m_TargetPos);
			m_gamePlay.ItemPool[(int)m_TargetPos.x, (int)m_TargetPos.y] = null;
		}
	}

	private void getDragonEggTargets()
	{
		// Targets are items in any of the three dragon colours.
		m_DragonEggTargets.Clear();
		for (int i = 0; i < 9; i++)
		{
			for (int j = 0; j < 9; j++)
			{
				if (m_gamePlay.ItemPool[i, j] != null && (m_gamePlay.ItemPool[i, j].GetComponent<ItemManager>().m_Color == M_ItemColor.Color_Dragon1 || m_gamePlay.ItemPool[i, j].GetComponent<ItemManager>().m_Color == M_ItemColor.Color_Dragon2 || m_gamePlay.ItemPool[i, j].GetComponent<ItemManager>().m_Color == M_ItemColor.Color_Dragon3))
				{
					m_DragonEggTargets.Add(new Vector2(i, j));
				}
			}
		}
	}

	private void CollegeSkill_StartHatchDragonEgg()
	{
		bool flag = false;
		while (SkillParameter > 0 && m_DragonEggTargets.Count > 0)
		{
			flag = true;
			Vector2 vector = (Vector2)m_DragonEggTargets[M_Functions.RandomInt(m_DragonEggTargets.Count)];
			m_DragonEggTargets.Remove(vector);
			Vector2 vector2 = vector - (m_CollegeCollectionPos / UnitScale + Vector2.one * 4f);
			float x = vector2.magnitude / 9f;
			GameObject gameObject = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, m_CollegeCollectionPos, Quaternion.Euler(0f, 180f, (0f - Mathf.Atan2(vector2.y, vector2.x)) / (float)Math.PI * 180f - 90f)).gameObject;
			gameObject.GetComponent<MultyExPlosionEffect>().setAnimation(M_Functions.AniamtionAction.CollegeSkill_ShootItem, vector, M_CollegeSkillIndex.Skill_11_BreakDragonEgg);
			gameObject.transform.localScale = new Vector2(1f, x);
			SkillParameter--;
		}
		StartCoroutine(_CheckIsHatchDragonEggOver(flag));
	}

	private IEnumerator _CheckIsHatchDragonEggOver(bool isDragonEggHatching)
	{
		if (isDragonEggHatching)
		{
			yield return new WaitForSeconds(0.4f);
		}
		else
		{
			yield return 0;
		}
		if (!m_UIHeadManager.isSkillReady())
		{
			m_gamePlay.m_gameState = M_GameState.waitToCreateNew;
			// The dragon version waits 0.5 s before refill instead of 0.1 s.
			m_gamePlay.waitTime = 0.5f;
			yield break;
		}
		SkillParameter = ((m_CollegeSkills[m_CurrentSkill].PrivateParameter > 1) ? m_CollegeSkills[m_CurrentSkill].PrivateParameter : 1);
		CollegeSkill_StartHatchDragonEgg();
	}

	public void CollegeSkill_HatchDragonEgg(Vector2 m_TargetPos)
	{
		// Checks that the target is still a dragon egg when the beam lands. A stage-3 egg is
		// collected and its pool slot emptied before it levels up.
		Debug.Log("效果打到,孵化龙蛋!");
		GameObject gameObject = m_gamePlay.ItemPool[(int)m_TargetPos.x, (int)m_TargetPos.y];
		if (gameObject != null && (gameObject.GetComponent<ItemManager>().m_Color == M_ItemColor.Color_Dragon1 || gameObject.GetComponent<ItemManager>().m_Color == M_ItemColor.Color_Dragon2 || gameObject.GetComponent<ItemManager>().m_Color == M_ItemColor.Color_Dragon3))
		{
			gameObject.GetComponent<ItemManager>().DropItem(8);
			if (gameObject.GetComponent<ItemManager>().m_Color == M_ItemColor.Color_Dragon3)
			{
				MoveEffectManager.Instance.DragonCollect(gameObject, UnityEngine.Random.Range(0.95f, 1.15f));
				m_gamePlay.ItemPool[(int)m_TargetPos.x, (int)m_TargetPos.y] = null;
			}
			gameObject.GetComponent<ItemManager>().DragonLevelUp();
		}
	}

	private void CollegeSkill_StartCreateCrossMarch()
	{
		NewSkillEffect();
	}

	public void CollegeSkill_CreateCrossMarch(Vector2 m_TargetPos)
	{
		// Replaces the target with a cross item of the same colour and destroys the old object.
		GameObject gameObject = m_gamePlay.ItemPool[(int)m_TargetPos.x, (int)m_TargetPos.y];
		M_ItemColor m_Color = gameObject.GetComponent<ItemManager>().m_Color;
		GameObject gameObject2 = m_gamePlay.CreateCrossItem(m_TargetPos, m_Color);
		UnityEngine.Object.Destroy(gameObject);
		m_gamePlay.ItemPool[(int)m_TargetPos.x, (int)m_TargetPos.y] = gameObject2;
		MoveEffectManager.Instance.entrance(gameObject2, m_TargetPos);
		if (!m_UIHeadManager.isSkillReady())
		{
			m_gamePlay.m_gameState = M_GameState.waitToCreateNew;
			m_gamePlay.waitTime = 0.35f;
		}
	}

	/// <summary>
	/// Fires count skill balls. Each loop pass declares its own m_TargetPos, so every tween
	/// callback acts on its own target. A missing target hands play back once the skill is spent.
	/// Flight time is the distance in cells / 12, so 6 cells take 0.5 s while the ball shrinks to
	/// 0.65. On arrival the skill action runs, an explosion plays, the ball returns to the pool and
	/// the camera shakes.
	/// </summary>
	private void NewSkillEffect(int count = 1)
	{
		switch (m_CollegeSkills[m_CurrentSkill].Index)
		{
		case M_CollegeSkillIndex.Skill_0_BlessItem:
			MarchManager.Instance.RefreshBlessTargetList();
			break;
		case M_CollegeSkillIndex.Skill_1_PositiveCreate:
			MarchManager.Instance.refreshNormalItemList(M_ItemColor.Color_G);
			break;
		default:
			MarchManager.Instance.refreshNormalItemList(M_ItemColor.Color_Null);
			break;
		}
		for (int i = 0; i < count; i++)
		{
			Vector2 m_TargetPos = M_Functions.Pos_Unavailable;
			switch (m_CollegeSkills[m_CurrentSkill].Index)
			{
			case M_CollegeSkillIndex.Skill_0_BlessItem:
				m_TargetPos = MarchManager.Instance.FindABlessTargetPos();
				break;
			case M_CollegeSkillIndex.Skill_1_PositiveCreate:
				m_TargetPos = MarchManager.Instance.FindANormalItem();
				break;
			default:
				m_TargetPos = MarchManager.Instance.FindANormalItem();
				break;
			}
			if (!(m_TargetPos != M_Functions.Pos_Unavailable))
			{
				if (!m_UIHeadManager.isSkillReady())
				{
					m_gamePlay.m_gameState = M_GameState.waitToCreateNew;
					m_gamePlay.waitTime = 0.5f;
				}
				continue;
			}
			Vector2 vector = m_TargetPos - (m_CollegeCollectionPos / UnitScale + Vector2.one * 4f);
			float x = vector.magnitude / 9f;
			GameObject m_Effect = null;
			Action m_Action = null;
			switch (m_CollegeSkills[m_CurrentSkill].Index)
			{
			case M_CollegeSkillIndex.Skill_0_BlessItem:
				m_Effect = PoolMaster.GetInstance().SpawnItem(PoolType.SkillBall_G, m_SkillBallFollower.position, Quaternion.identity).gameObject;
				m_Action = delegate
				{
					MoveEffectManager.Instance.Bless(m_TargetPos);
					if (!m_UIHeadManager.isSkillReady())
					{
						m_gamePlay.m_gameState = M_GameState.waitToCreateNew;
						m_gamePlay.waitTime = 0.6f;
					}
				};
				break;
			case M_CollegeSkillIndex.Skill_1_PositiveCreate:
				m_Effect = PoolMaster.GetInstance().SpawnItem(PoolType.SkillBall_G, m_SkillBallFollower.position, Quaternion.identity).gameObject;
				m_Action = delegate
				{
					MoveEffectManager.Instance.ChangeItem(m_TargetPos, M_ItemColor.Color_G);
					if (!m_UIHeadManager.isSkillReady())
					{
						m_gamePlay.m_gameState = M_GameState.waitToCreateNew;
						m_gamePlay.waitTime = 0.6f;
					}
				};
				break;
			case M_CollegeSkillIndex.Skill_3_CreateFourMarch_C:
				m_Effect = PoolMaster.GetInstance().SpawnItem(PoolType.SkillBall_Y, m_SkillBallFollower.position, Quaternion.identity).gameObject;
				m_Action = delegate
				{
					CollegeSkill_Create4March(m_TargetPos);
				};
				break;
			case M_CollegeSkillIndex.Skill_12_CreateCrossMarch:
				m_Effect = PoolMaster.GetInstance().SpawnItem(PoolType.SkillBall_R, m_SkillBallFollower.position, Quaternion.identity).gameObject;
				m_Action = delegate
				{
					CollegeSkill_CreateCrossMarch(m_TargetPos);
				};
				break;
			default:
				Debug.LogError("没找到技能球球？");
				break;
			}
			Vector3 vector2 = (m_TargetPos - Vector2.one * 4f) * UnitScale + M_Functions.GamePosOffset;
			float num = (vector2 - m_Effect.transform.position).magnitude / UnitScale / 12f;
			m_Effect.transform.DOScale(0.65f, num).SetEase(Ease.OutCubic);
			m_Effect.transform.DOLocalMove(vector2, num).SetEase(Ease.OutCubic).OnComplete(delegate
			{
				m_Action();
				GameObject obj = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, m_Effect.transform.position, Quaternion.identity).gameObject;
				obj.GetComponent<MultyExPlosionEffect>().setAnimation("BG", false);
				PoolMaster.GetInstance().DespawnItem(m_Effect.transform);
				M_Functions.ShakeCamera();
			});
		}
	}

	private IEnumerator BlessItem(int n, float waitTime)
	{
		// Waits, then starts MoveEffectManager's blessing of n items.
		yield return new WaitForSeconds(waitTime);
		StartCoroutine(MoveEffectManager.Instance.BlessItem(n));
	}

	public void UpdateCollectPos()
	{
	}

	public bool TryDoPC()
	{
		// Starts the head gift's positive create unless one is already running;
		// DoPositiveCreate_SantaGift clears isPCing.
		if (m_PCLists.Count > 0 && !isPCing)
		{
			isPCing = true;
			if (isMod_SantaGift)
			{
				((StoneManager)m_PCLists[0]).SantaGiftPCing();
			}
			return true;
		}
		return false;
	}

	private void OnDestroy()
	{
		// Leaving the newest level sets that level's star value to 0.
		if (M_GameData.getMapLevel() == M_GameData.getLastLevel())
		{
			M_GameData.setLevelStar(M_GameData.getMapLevel(), 0);
		}
	}

	/// <summary>
	/// Raises the weights of goal colours to help the player. It runs when the level has a recorded
	/// failure, or in last-step mode with 5 steps or fewer, where only the goal with the lowest
	/// collect rate is boosted. Boosted weights are scaled by num5, and the other weights shrink to
	/// keep the total at 100. E.g. with default weights, index 0 boosted and num5 = 1.5: num2 = 17,
	/// num = 25, num4 = 25/17, num3 = 75/83. That gives 25, three 15s and two 14s (sum 98), and the
	/// missing 2 go to index 0, making 27.
	/// </summary>
	public void StartEasyMode()
	{
		if (StepLeft > 5)
		{
			isLastStep = false;
		}
		else
		{
			isLastStep = true;
		}
		if (!isLastStep && PlayerPrefs.GetInt("LevelFailTime_" + MapCount, 0) == 0)
		{
			return;
		}
		int num = 0;
		int num2 = 0;
		float num3 = 1f;
		float num4 = 1f;
		float num5 = 1f;
		ArrayList arrayList = new ArrayList();
		float num6 = 1f;
		if (isLastStep)
		{
			// The goal with the strictly lowest unfinished rate replaces the list, so ties keep
			// the earlier slot.
			for (int i = 0; i < 3; i++)
			{
				if (m_Collections[i] != 0 && m_UIHeadManager.CollectRate(i + 1) < num6)
				{
					num6 = m_UIHeadManager.CollectRate(i + 1);
					arrayList.Clear();
					addChangeIndex(arrayList, i);
				}
			}
			num5 = M_Functions.CollectionRateChange_LastStep * M_GameData.GetLevelCollectionRate(MapCount);
		}
		else
		{
			for (int j = 0; j < 3; j++)
			{
				addChangeIndex(arrayList, j);
			}
			num5 = M_GameData.GetLevelCollectionRate(MapCount);
		}
		int count = arrayList.Count;
		if (count < 1)
		{
			Debug.Log("没有可修改目标");
			return;
		}
		for (int k = 0; k < count; k++)
		{
			num2 += OrigRates[(int)arrayList[k]];
			num += (int)((float)OrigRates[(int)arrayList[k]] * num5);
		}
		// Unfinished colour goals that are not boosted keep their current weight, and that weight
		// is taken out of the 100 that boosted items may reach.
		maxCollectRate = 100;
		List<int> list = new List<int>();
		for (int l = 0; l < 3; l++)
		{
			if (m_Collections[l] != 0 && m_UIHeadManager.CollectRate(l + 1) < 1f)
			{
				int num7 = -1;
				if ((int)m_Collections[l] < 8)
				{
					num7 = (int)(m_Collections[l] - 1);
				}
				if (num7 != -1 && !arrayList.Contains(num7))
				{
					maxCollectRate -= ItemRates[num7];
					list.Add(num7);
				}
			}
		}
		Debug.Log("允许最高概率：" + maxCollectRate);
		// Nothing changes when the boosted items already hold the whole allowed share.
		if (num2 >= maxCollectRate)
		{
			return;
		}
		if (num > maxCollectRate)
		{
			num = maxCollectRate;
		}
		// num4 scales boosted weights and num3 scales the remaining ones, so their sums become num
		// and maxCollectRate - num.
		num4 = (float)num * 1f / (float)num2;
		num3 = (float)(maxCollectRate - num) * 1f / (float)(maxCollectRate - num2);
		maxCollectRate /= arrayList.Count;
		int num8 = 0;
		int j2 = 0;
		for (int count2 = OrigRates.Length; j2 < count2; j2++)
		{
			if (list.Contains(j2))
			{
				num8 += OrigRates[j2];
				continue;
			}
			if (arrayList.Contains(j2))
			{
				ItemRates[j2] = Mathf.RoundToInt((float)OrigRates[j2] * num4);
			}
			else
			{
				ItemRates[j2] = Mathf.RoundToInt((float)OrigRates[j2] * num3);
			}
			num8 += ItemRates[j2];
			// Rounding drift is added to the first boosted index so the nine weights sum to 100.
			if (num8 != 100 && j2 == count2 - 1)
			{
				ItemRates[(int)arrayList[0]] += 100 - num8;
			}
		}
		m_UIHeadManager.RefreshRate();
	}

	/// <summary>
	/// Skips finished goals. A dragon goal boosts index 7, and a colour goal (code below 8) boosts
	/// its own index. If that weight is 0, or for any other goal, the college skill's collection
	/// index is used instead.
	/// </summary>
	private void addChangeIndex(ArrayList m_ChangeIndexes, int index)
	{
		if (!(m_UIHeadManager.CollectRate(index + 1) >= 1f))
		{
			if (m_Collections[index] == Collections.Item_Dragon)
			{
				if (ItemRates[7] == 0)
				{
					DoAddChangeIndex(m_ChangeIndexes, (int)(m_CollegeCollection - 1));
				}
				else
				{
					DoAddChangeIndex(m_ChangeIndexes, 7);
				}
			}
			else if ((int)m_Collections[index] < 8)
			{
				if (ItemRates[(int)m_Collections[index] - 1] == 0)
				{
					DoAddChangeIndex(m_ChangeIndexes, (int)(m_CollegeCollection - 1));
				}
				else
				{
					DoAddChangeIndex(m_ChangeIndexes, (int)(m_Collections[index] - 1));
				}
			}
			else
			{
				DoAddChangeIndex(m_ChangeIndexes, (int)(m_CollegeCollection - 1));
			}
		}
	}

	private void DoAddChangeIndex(ArrayList m_ChangeIndexes, int index)
	{
		// Ignores negative indexes (a collection value of 0 gives -1) and duplicates.
		if (index >= 0 && !m_ChangeIndexes.Contains(index))
		{
			Debug.Log("增加" + index);
			m_ChangeIndexes.Add(index);
		}
	}

	public void ResetRate()
	{
		// Copies, so later in-place changes to ItemRates leave OrigRates untouched.
		ItemRates = (int[])OrigRates.Clone();
		m_UIHeadManager.RefreshRate();
	}

	/// <summary>
	/// Evens out the six colours for the harvest: 5 * 20 = 100 when index 3 has no weight,
	/// otherwise index 3 gets 20 and the rest 16, again 100.
	/// </summary>
	public void SetHarvestRate()
	{
		int num = 20;
		if (ItemRates[3] != 0)
		{
			num = 16;
			ItemRates[3] = 20;
		}
		for (int i = 0; i < 6; i++)
		{
			if (i != 3)
			{
				ItemRates[i] = num;
			}
		}
		m_UIHeadManager.RefreshRate();
	}

	/// <summary>
	/// Lists the colours with positive original weight, then fills the gap to six by repeating a
	/// random subset of them, at most as many as were found. E.g. 4 colours add 2 random repeats; 2
	/// colours add both once, leaving two default entries.
	/// </summary>
	public M_ItemColor[] checkBombColors()
	{
		M_ItemColor[] array = new M_ItemColor[6];
		int num = 0;
		for (int i = 0; i < OrigRates.Length; i++)
		{
			if (OrigRates[i] > 0 && i < 6)
			{
				array[num++] = (M_ItemColor)(i + 1);
			}
			if (num >= 6)
			{
				break;
			}
		}
		int num2 = 6 - num;
		if (num2 > 0)
		{
			List<M_ItemColor> list = new List<M_ItemColor>();
			for (int j = 0; j < num; j++)
			{
				list.Add(array[j]);
			}
			while (list.Count > num2)
			{
				list.RemoveAt(M_Functions.RandomInt(list.Count));
			}
			for (int k = 0; k < list.Count; k++)
			{
				array[num++] = list[k];
			}
		}
		if (num < 5)
		{
			Debug.Log("配置颜色过少！");
		}
		return array;
	}

	public void PreLoadSpecialItem()
	{
		// Needs fewer than 2 special items in play, remaining special needs in slot 1 or 2, and a
		// positive m_maxSpecailItemInGame.
		if (m_specailItemInGame >= 2 || SpecialNeeds[0] + SpecialNeeds[1] < 1 || m_maxSpecailItemInGame <= 0)
		{
			return;
		}
		int num = M_Functions.RandomInt(9);
		// Starting from a random column, checks each column's top cell once, including the start
		// column; the cell must hold value 1 and be unclaimed.
		for (int i = 1; i <= 9; i++)
		{
			int num2 = (i + num) % 9;
			Vector2 item = new Vector2(num2, ColumnTopLine[num2]);
			if (map_Upper[9 * ColumnTopLine[num2] + num2] == 1 && !PreLoadUserdPoses.Contains(item))
			{
				int[] array = new int[4];
				array[0] = 6;
				array[2] = num2;
				array[3] = ColumnTopLine[num2];
				array[1] = (int)m_Collections[0];
				int num3 = M_Functions.RandomInt(3);
				// A roll of 0..2 spreads picks across slots: 2 prefers slot 3 and 1 or 2 prefers
				// slot 2, each while its count lasts; otherwise slot 1 is used. When the other
				// slots are spent, a slot is used whatever the roll. Code 39 is also used as the
				// item type.
				if ((num3 > 1 || (SpecialNeeds[0] <= 0 && SpecialNeeds[1] <= 0)) && m_Collections[2] != 0 && SpecialNeeds[2] > 0)
				{
					array[1] = (int)m_Collections[2];
					SpecialNeeds[2]--;
				}
				else if ((num3 > 0 || (SpecialNeeds[0] <= 0 && SpecialNeeds[2] <= 0)) && m_Collections[1] != 0 && SpecialNeeds[1] > 0)
				{
					array[1] = (int)m_Collections[1];
					SpecialNeeds[1]--;
				}
				else
				{
					SpecialNeeds[0]--;
				}
				if (array[1] == 39)
				{
					array[0] = array[1];
				}
				m_specailItemInGame++;
				m_PreLoadItems.Add(array);
				PreLoadUserdPoses.Add(new Vector2(num2, ColumnTopLine[num2]));
				// The neighbouring columns' top cells are claimed too, so the next pick is not
				// beside this one; the method then recurses for another item.
				if (num2 < 8)
				{
					PreLoadUserdPoses.Add(new Vector2(num2 + 1, ColumnTopLine[num2 + 1]));
				}
				if (num2 > 0)
				{
					PreLoadUserdPoses.Add(new Vector2(num2 - 1, ColumnTopLine[num2 - 1]));
				}
				PreLoadSpecialItem();
				return;
			}
			if (num2 == num)
			{
				return;
			}
		}
	}

	public string getUseTime()
	{
		// Cuts the TimeSpan text at its first ".", e.g. "00:01:23.4567" becomes "00:01:23".
		string text = (DateTime.UtcNow - LevelStartTime).ToString();
		string[] array = text.Split(new string[1] { "." }, StringSplitOptions.RemoveEmptyEntries);
		return array[0];
	}

	public void AddPositiveCreate_SantaGift(StoneManager m_stoneManager)
	{
		// Each gift is queued once, and the queue starts at once if the game is in play.
		if (!m_PCLists.Contains(m_stoneManager))
		{
			m_PCLists.Add(m_stoneManager);
			if (m_gamePlay.m_gameState == M_GameState.playing)
			{
				TryDoPC();
			}
		}
	}

	public void PositiveCreate_SantaGift()
	{
		if (m_PCLists.Count > 0)
		{
			StartCoroutine(DoPositiveCreate_SantaGift());
		}
	}

	/// <summary>
	/// Sends one red recolour from the head gift to a target near the gift's grid cell, found by
	/// dividing its position by UnitScale, adding 4 and rounding. It then pops the gift and either
	/// starts the next one or sends the game to waitToCheck.
	/// </summary>
	private IEnumerator DoPositiveCreate_SantaGift()
	{
		M_ItemColor m_color = M_ItemColor.Color_R;
		if (m_color != 0)
		{
			int PCCount = 1;
			ArrayList m_CreatePoss = new ArrayList();
			Vector2 m_GiftBoxPosition = new Vector2(((StoneManager)m_PCLists[0]).transform.position.x * 1f / UnitScale, ((StoneManager)m_PCLists[0]).transform.position.y * 1f / UnitScale) + Vector2.one * 4f;
			Vector2 m_GiftBoxPos = new Vector2(Mathf.RoundToInt(m_GiftBoxPosition.x), Mathf.RoundToInt(m_GiftBoxPosition.y));
			for (int i = 0; i < PCCount; i++)
			{
				Vector2 vector = MarchManager.Instance.FindColorTarget(m_color, m_CreatePoss, m_GiftBoxPos, true);
				if (vector != M_Functions.Pos_Unavailable)
				{
					m_CreatePoss.Add(vector);
				}
			}
			MoveEffectManager.Instance.tryPC(m_CreatePoss, (int)m_color, ((StoneManager)m_PCLists[0]).transform.position);
			yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 0.1f));
			if (m_PCLists.Count > 0)
			{
				m_PCLists.RemoveAt(0);
			}
			isPCing = false;
			if (m_PCLists.Count > 0)
			{
				((StoneManager)m_PCLists[0]).SantaGiftPCing();
			}
			else
			{
				m_gamePlay.m_gameState = M_GameState.waitToCheck;
				m_gamePlay.waitTime = 0.1f;
			}
		}
		else
		{
			m_gamePlay.m_gameState = M_GameState.waitToCheck;
			m_gamePlay.waitTime = 0.1f;
		}
	}

	private M_ItemColor CheckLeakColor()
	{
		M_ItemColor result = M_ItemColor.Color_Null;
		// FindLeakCollection returns a 1-based slot, and that slot's collection value is cast to a
		// colour.
		result = (M_ItemColor)m_Collections[m_UIHeadManager.FindLeakCollection(false) - 1];
		return result;
	}

	public void magicBottleAddStep(Vector2 m_StartPos)
	{
		// Only lowers the count of magic bottles in play.
		m_MagicBottleInGame--;
	}

	/// <summary>
	/// Returns the 1-based slot whose goal matches the colour; a Book_G goal matches any book
	/// colour from Book_G to Book_O. Returns 0 when nothing matches or the colour is null.
	/// </summary>
	public int checkCollectionColor(M_ItemColor m_color)
	{
		int result = 0;
		if (m_color == M_ItemColor.Color_Null)
		{
			return result;
		}
		for (int i = 0; i < 3; i++)
		{
			if (m_color == (M_ItemColor)m_Collections[i] || (m_Collections[i] == Collections.Book_G && m_color >= M_ItemColor.Color_Book_G && m_color <= M_ItemColor.Color_Book_O))
			{
				result = i + 1;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Switches to the first slot that is not the current one, which with two slots toggles between
	/// 0 and 1, and shows the other slot as the second skill.
	/// </summary>
	public bool ExchangeCollegeSkill()
	{
		for (int i = 0; i < m_CollegeSkills.Length; i++)
		{
			if (i != m_CurrentSkill)
			{
				m_UIHeadManager.SetCollegeSkill(m_CollegeSkills[i], m_CollegeSkills[(i + 1) % 2]);
				m_CurrentSkill = i;
				m_CollegeCollection = m_CollegeSkills[i].Collections;
				return true;
			}
		}
		return false;
	}

	public bool CheckGuidePos(Vector2 m_pos, bool isItem = false)
	{
		// Pixel positions that fail the edge check have the game offset removed first. While
		// guiding, anything outside the active rectangle is rejected.
		if (!isItem && !m_gamePlay.checkEdgeByPixel(m_pos))
		{
			m_pos -= M_Functions.GamePosOffset;
		}
		if (isGuiding && (m_pos.x < ActivePosMin_Guide.x || m_pos.x > ActivePosMax_Guide.x || m_pos.y < ActivePosMin_Guide.y || m_pos.y > ActivePosMax_Guide.y))
		{
			return false;
		}
		return true;
	}

	public void glbScaleAni(float from, float to, float time)
	{
		StartCoroutine(_glbScaleAni(from, to, time));
	}

	private IEnumerator _glbScaleAni(float from, float to, float time)
	{
		// Waits for the end of the frame, sets the start scale, then cancels older tweens before
		// scaling.
		yield return new WaitForEndOfFrame();
		Transform selfTrans = base.transform;
		selfTrans.localScale = new Vector3(from, from, 1f);
		selfTrans.DOKill();
		selfTrans.DOScale(to, time);
	}

	/// <summary>
	/// Offers the tool guide only with 10 or fewer steps left. It triggers after more than
	/// GuideStep idle moves or at exactly 5 steps, at most once per 10 s. After 2.7 s it fires only
	/// if no move or collection changed PassSteps since, or if fewer than 5 steps remain.
	/// </summary>
	private void CheckToolUseGuide()
	{
		if (m_gamePlay.isHarvest || m_MeunManager == null || StepLeft > 10)
		{
			return;
		}
		if (PassSteps > GuideStep || StepLeft == 5)
		{
			if (Common_Expand.isTimeLock("istoolGuiding", 10f))
			{
				return;
			}
			int tempStep = PassSteps;
			this.delayCall(delegate
			{
				if (!(m_MeunManager == null) && (PassSteps == tempStep || StepLeft < 5))
				{
					PassSteps = 0;
					toolUseGuide();
				}
			}, 2.7f);
		}
	}

	public void toolUseGuide()
	{
		if (!(m_MeunManager == null))
		{
			m_MeunManager.toolUseGuide();
		}
	}

	/// <summary>
	/// Draws an item id by weight: with pairs (5, 30) and (8, 70), total 100, a roll of 45 drops to
	/// 15 after the first pair and to -55 after the second, giving 8. 0 comes back if no pair is
	/// reached.
	/// </summary>
	public int GetDeriveItemID()
	{
		int result = 0;
		int num = DeriveItemRates[0][0];
		int num2 = M_Functions.RandomInt(num);
		int i = 1;
		for (int count = DeriveItemRates.Count; i < count; i++)
		{
			num2 -= DeriveItemRates[i][1];
			if (num2 < 0)
			{
				return DeriveItemRates[i][0];
			}
		}
		return result;
	}

	/// <summary>
	/// Finds the first index where the running weight reaches 100: 17,17,17,17,16,16 reaches it at
	/// index 5, so 6 kinds.
	/// </summary>
	private void CheckActiveKind()
	{
		float num = 0f;
		for (int i = 0; i < ItemRates.Length; i++)
		{
			num += (float)ItemRates[i];
			if (num >= 100f)
			{
				_ActiveItemKind = i + 1;
				break;
			}
		}
	}

	private bool CheckActivePos()
	{
		// Keeps _ActivePosCount only in jelly mode once it reaches twice the kinds plus one;
		// otherwise it resets the count.
		if (isMod_Jelly && _ActivePosCount >= _ActiveItemKind * 2 + 1)
		{
			return true;
		}
		_ActivePosCount = 0;
		return true;
	}

	/// <summary>
	/// While a new check is on, scans normal items on movable squares by colour. If any colour
	/// already has three it returns -1; otherwise it returns the colour closest to three, with the
	/// earlier colour kept on ties. Outside a new check, each read spends one from _ItemNeedCount
	/// and returns -1 once it is used up.
	/// </summary>
	public int MarchItemIndex
	{
		get
		{
			if (isNewCheck)
			{
				int[] array = new int[6];
				_ItemNeedCount = 3;
				for (int i = 0; i < 9; i++)
				{
					for (int j = 0; j < 9; j++)
					{
						if (!(m_gamePlay.ItemPool[i, j] == null) && m_gamePlay.ItemPool[i, j].GetComponent<ItemManager>().ItemType == M_ItemType.Normal && m_gamePlay.FloorPool[i, j].CanMove)
						{
							int num = (int)(m_gamePlay.ItemPool[i, j].GetComponent<ItemManager>().m_Color - 1);
							if (num >= 0 && num < 6)
							{
								array[num]++;
								if (array[num] >= 3)
								{
									_MarchItemIndex = -1;
									return _MarchItemIndex;
								}
								if (3 - array[num] < _ItemNeedCount)
								{
									_ItemNeedCount = 3 - array[num];
									_MarchItemIndex = num;
								}
							}
						}
					}
				}
				return _MarchItemIndex;
			}
			if (_ItemNeedCount > 0)
			{
				_ItemNeedCount--;
				return _MarchItemIndex;
			}
			_MarchItemIndex = -1;
			return _MarchItemIndex;
		}
	}

	public void MarchItemIndexReset()
	{
		// Forces the next read of MarchItemIndex to rescan the board.
		isNewCheck = true;
		_MarchItemIndex = -1;
	}
}
