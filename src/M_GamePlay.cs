/*
 * Holds the board state for a 9 by 9 match game: the prefabs, the floor, item and index grids,
 * many per-turn flags, the match and explosion lists, and the drop-speed settings that other parts
 * of this partial class read and write. Awake registers this object as Instance and shifts its
 * RectTransform into place. Start then caches the march, move-effect and level managers, sets the
 * state to start, scales the background to the screen, and launches the floor-building coroutine.
 * Ad, analytics and UI calls round off the start of a level.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using System;

public partial class M_GamePlay : MonoBehaviour
{
	#region Fileds：Public
	/*---Prefabs---*/
	public GameObject[] m_Floors;
	public GameObject[] m_MultyItems;
	public GameObject[] m_SpecialItems;
	public GameObject[] m_Blocks;

	/*---特效Prafabs---*/
	public GameObject m_lightning;
	public GameObject m_LightningHarvest; //变色特效
	[SerializeField]
	private GameObject m_harvestFx;

	/*---大图片动画图---*/
	public GameObject m_Tool;
	public GameObject m_PopupCanvas_Victory;                   //过关弹出倒计时
	public GameObject m_PopupCanvas_Fail;                   //失败弹出
	public GameObject m_PopupCanvas_Start;                  //关卡开始弹出显示
	public GameObject LoadingCanvas;                        //加载动画
	public GameObject BuyMoves;                             //当交换不了的时候弹出的购买不能得到道具的弹出
	public GameObject m_Flag;                              //棋盘里的小旗子
	private ToolAnimation m_Tool_Anim;                           //4个连内弹出棋盘内的锤子

	[HideInInspector]
	public M_Tool_Type m_tool_Type;

	[HideInInspector]
	public bool isMultyExchange;

	/***消除相关***/

	[HideInInspector]
	public bool isPendingSpace;                            //是否存在待消除的点

	/***道具操作***/
	[HideInInspector]
	public bool isCheckTags;                                 //直接刷选出的是否还可以通过提示道具消除的优先性较高【曾经弃用过】

	[HideInInspector]
	public bool isExchangeMarch;

	/***交换相关***/


	[HideInInspector]
	public bool isSwapItem;                                  //是否正在交换中

	/***收获相关***/
	[HideInInspector]
	public bool isHarvest;                                   //是否在收获中        
	[HideInInspector]
	public bool isPrepareHarvest;                              //是否开始收获
	[HideInInspector]
	public bool isReadyToHarvest;                              //是否准备开始收获

	/***过关条件达成相关判定***/

	[HideInInspector]
	public bool isSquareMarchCheck;
	[HideInInspector]
	public bool isChangeBless;

	/***DydingGameBlock***/
	[HideInInspector]
	public bool isScoreched;
	/***草块生长的bool***/
	[HideInInspector]
	public bool isGrassGrow;
	//障碍物宝箱打开判定
	[HideInInspector]
	public bool isGemBoxOpen;
	[HideInInspector]
	public bool isStoneMakerChecked;          //每操作一次，刷新一次石头建造者，【直接复制过来的】(╯‵□′)╯︵┻━┻...

	/***邻近格子周围格子***/
	[HideInInspector]
	public bool isBombing;
	[HideInInspector]
	public bool isOpenExtend;                        //是否进入升级判定


	[HideInInspector]
	public bool isReadyToEvaluateCombos;                       //是否准备评估Combo奖励，是的话就让连击大于0不再清零

	private int DropSpeedIndex = 0;
	private float LastSpeedChangeTime;

	[HideInInspector]
	public MultyExPlosionEffect_5 m_multyExplosionEffect_5;
	#endregion

	#region Fileds：Private
	private Transform m_transform;

	#region 
	/*---状态标识---*/

	private bool isCreazyCrashMod;						//疯狂的状态

	private bool isCookieClownFlyChecked;
	private bool isPearlCloseChecked;              //是否正在进行收缩的判定
	/*---滑动点击判定---*/
	private bool isClick;
	private bool isSlide;

	private bool isReadyToHint;                           //提示的准备
	private bool isReadyToStart;                               //提示开始
	/*---判断新的一轮操作开始---*/
	private bool isNewMoveCheck;
	#endregion

	/*---循环计次数---*/
	private int i;
	private int j;
	[HideInInspector]
	public int soundCombo;                                     //combo的数值【爆炸过1个不加1而是清零】

	[HideInInspector]
	public int _explosionCount;							//爆炸发生的次数

	[SerializeField]
	private M_GameState _gameState;						//私游戏状态判定

	#endregion

	#region Fileds:CacheComponent
	private bool isDoExplosion;
	private MarchManager m_marchManager;
	private MoveEffectManager m_moveEffectManager;
	private LevelManager m_leveManager;
	#endregion

	#region Fileds：Hide
	/*---五连情况下的特殊条件判定---*/
	private bool isInFiveMarchExplosion;
	[HideInInspector]
	public M_ItemColor m_FiveMarchColor;
	[HideInInspector]
	public Vector2 m_BossCenter;
	//是否触发过染色重置
	[HideInInspector]
	public bool isCheckedPlaying;
	#endregion

	#region Fileds：Serializable
	[SerializeField]
	private AnimationCurve Curve_Shine_ItemSwap;
	[SerializeField]
	private AnimationCurve Curve_StoneMake_ItemIn_Scale;
	//---------三连前交换交换的动画曲线---------
	[SerializeField]
	private AnimationCurve Curve_SwapItem_Advance_Move_Down;
	[SerializeField]
	private AnimationCurve Curve_SwapItem_Advance_Scale_Down;
	[SerializeField]
	private AnimationCurve Curve_SwapItem_Advance_Rotate_Down;
	[SerializeField]
	private AnimationCurve Curve_SwapItem_Advance_Scale_Up;
	//---------三连交换的动画曲线---------
	[SerializeField]
	private AnimationCurve Curve_SwapItem_Scale_Up;
	[SerializeField]
	private AnimationCurve Curve_SwapItem_Scale_Down;
	[SerializeField]
	private AnimationCurve Curve_SwapItem_Move_Up;
	[SerializeField]
	private AnimationCurve Curve_SwapItem_Move_Down;
	//-------------初始化的时候背景的缩放------------
	[SerializeField]
	private Transform background;
	private Action waitToAddJelly;
	[SerializeField]
	private GameObject Prefab_ItemMachine;
	[SerializeField]
	private GameObject Prefab_StoneMaker;
	[SerializeField]
	private SkillManManager SkillManege;
	[SerializeField]
	private UIHandler_Level _uiHandler;
	[SerializeField]
	private MeunManager _meunManager;
	#endregion

	bool isCheckPassLine;

	//当前选择的道具的判定
	[HideInInspector]
	public GameObject currentItem;
	private GameObject targetItem;

	/*---锤子相关---*/
	private GameObject m_toolTarget;
	[HideInInspector]
	public bool isToolMarch;//锤子砸块的连接管理
	[HideInInspector]
	public ToolAnimation m_FirtFingerAnim;

	/*---方形特效---*/
	[HideInInspector]
	public M_ItemType m_typeCur;
	[HideInInspector]
	public M_ItemType m_typeTar;
	/***点击打中Boss内部***/
	private bool IsBossBeenHurt;
	/***交换到位置判定***/
	private bool isExhangeSuccess;
	//-------交换动画-------
	private Transform moveEffect;
	/***滑动情况下起始点是否在棋盘内***/
	private bool isSlideInMap;
	/*---是否没达成条件交换失败---*/
	private bool isSwapSuccess;
	//连线sucess判定
	private bool isMarchSucces;
	//非连线条件道具使用的判定
	private bool isUseStep;
	/***收获系统需要最初的收获数***/
	[HideInInspector]
	public int HarvestOrigCount;
	//过关所有combo全部消除
	private bool isResetAllItems;
	//私闪存储最大值记录
	[HideInInspector]
	public int FiveMarch2FourMarch;
	//五连连击从4连刷出后，爆炸完开启下一轮连击，在结束后操作一轮
	private bool isFiveMarchMultyExplosion;
	//棋盘内没有可以点击的Item则重染
	private bool _isResetCheced;

	//提示开启的时间间隔
	private float HintIntervalTime;
	[HideInInspector]
	public bool isDoMagicBottleChean;

	private bool isDeadBombing = false;

	#region Properties
	[HideInInspector]
	public ArrayList m_DropPoses = new ArrayList();

	[HideInInspector]
	public float gameoverWaitTime = 0.5f;
	[HideInInspector]
	public float UnitScale = 160f;
	[HideInInspector]
	public float SlideUnit = 60f;
	[HideInInspector]
	public float waitTime = 0.05f;
	/// <summary>
	/// FloorPool, ItemPool and ItemIndex are all 9 by 9, so valid indices are 0 to 8 on each axis,
	/// and an index of 9 or a negative one throws IndexOutOfRangeException.
	/// </summary>
	[HideInInspector]
	public SquareManager[,] FloorPool = new SquareManager[9, 9];
	[HideInInspector]
	public GameObject[,] ItemPool = new GameObject[9, 9];                    //Item水池
	[HideInInspector]
	/*---checkPoint的位置---*/
	public int[,] ItemIndex = new int[9, 9];
	[HideInInspector]
	public bool isFirstCheck = true;
	[HideInInspector]
	public bool isFirstSwap = true;             //控制只检查第一次交换的情况，其他的情况不必检查了
	[HideInInspector]
	public bool isGrow = true;                    //控制草块的生长，只生成一次，回收后倒计时再生成，所以在关卡开始的时候进行计算
	[HideInInspector]
	public bool isChangeBombPower = true;         //金熊控制的计时的时候炸弹加速【加1】，不加速的时候恢复加1
	[HideInInspector]
	public bool isAddJelly = true;          //控制只在持续性消除的情隔【时间3秒】下亮起
	[HideInInspector]
	public bool isChangeGemBoxState = true;

	//控制道具的下落速度
	private float[] DropSpeeds = new float[10] { 300f, 480f, 640f, 880f, 1000f, 1400f, 1600f, 1800f, 2200f, 2400f };
	/// <summary>
	/// These two limits equal the first and last DropSpeeds entries, 300 and 2400. If that array
	/// changes, these values must be updated by hand to stay in step with it.
	/// </summary>
	private float minDropSpeed = 300f;
	private float maxDropSpeed = 2400f;
	//下落加速标准index值
	private int FiveMarchIndex = 1050;
	//每一次的下落增加的速度
	private float acceleration = 40;
	//默认的标准速度【一个unit一个unit的下落，0.12f】
	private float dropTimeStandard = 0.12f;
	/// <summary>
	/// Starts equal to dropTimeStandard at 0.12, so the per-unit drop time begins at the standard
	/// value.
	/// </summary>
	private float dropTimeUnit = 0.12f;
	//开始进行速度增加计算的combo标准
	private int fiveMarchCount = 100;

	[HideInInspector]
	public ArrayList flyItems = new ArrayList();

	private ArrayList m_moveTerms = new ArrayList();

	//炸弹激活计数起始爆炸次数
	private int MinBombStep = 5;
	private List<ColorBombItem> m_ColorBombs = new List<ColorBombItem>();     //普通的爆炸【3~4连生成的道具】
	private List<ColorBombItem> m_BombStartList = new List<ColorBombItem>();     //普通的爆炸【3~4连生成的道具】
	private List<MacaroonItem> m_Macaroons = new List<MacaroonItem>();     //普通的爆炸【3~4连生成的道具】
	private List<IceBearItem> m_IceBear = new List<IceBearItem>();     //普通的爆炸【3~4连生成的道具】
	private List<ItemManager> CookieDogPoses = new List<ItemManager>(); //饼干狗的位置存储
	private List<StoneManager> PearlShells = new List<StoneManager>();
	//本轮所有的Jelly中是否需要往上飞的宝箱
	[HideInInspector]
	public List<StoneManager> GemBoxs = new List<StoneManager>(); //牧人老婆的位置存储【顺序保存，先生生成的先开启】
	private List<ItemManager> FlyClowns = new List<ItemManager>(); //飞行小丑在棋盘【运动棋盘】中的位置存储
	private List<ItemManager> CookieClowns = new List<ItemManager>(); //小丑待命
	//本轮所有活动的军火商
	[HideInInspector]
	public List<StoneManager> ActiveIceCreams = new List<StoneManager>();
	//本轮所有活动的埃及约翰
	[HideInInspector]
	public List<StoneManager> ActiveHens = new List<StoneManager>();
	//本轮Jelly的存储
	[HideInInspector]
	public List<GameObject> Level_Jelly = new List<GameObject>();
	/*---道具收集---*/
	private List<ItemMachineInfo> Level_ItemMachines = new List<ItemMachineInfo>();
	private List<StoneMakerInfo> Level_StoneMaker_Ready = new List<StoneMakerInfo>();
	private List<int> ItemMachineAtTop_X = new List<int>();
	private List<Vector2> Level_ItemMachinePoses = new List<Vector2>();

	private List<StoneManager> extendGembox = new List<StoneManager>();                              //关卡升级填入的箱子

	//向道具下落方向的提示准备的时间间隔【延迟时间】
	private float guideDelay = 1.2f;
	private M_GameState lastState = M_GameState.justWait;
	private Vector2 currentPositionByPexil = Vector2.zero;
	[HideInInspector]
	public Vector2 currentPositionByIndex = Vector2.zero;
	private Vector2 targetPositionByPexil = Vector2.zero;
	[HideInInspector]
	public Vector2 targetPositionByIndex = Vector2.zero;

	/*---锤子相关---*/
	private Vector2 m_toolTargetPos;
	[HideInInspector]
	public ArrayList m_toolDestryItem = new ArrayList();

	#region 碰撞检查周围四个占
	private ArrayList m_ExchangeItems = new ArrayList();
	private ArrayList m_ExchangePoses = new ArrayList();
	#endregion

	private bool isFirstHand = true;
	[HideInInspector]
	public ArrayList m_SortExchange = new ArrayList(64);
	private ArrayList m_preLoadPoses = new ArrayList();
	private Vector3 touchSpeed = Vector3.zero;                 //虽然以一个unit为基准，但是速度不尽相同
	//滑动方向判定
	private Vector2 moveDirection = Vector2.zero;
	private Vector2 lastPosition = Vector2.zero;
	//判定单击不在棋盘内
	private Vector2 StartPos = M_Functions.Pos_Unavailable;
	//总的连接条件列表【凡是整列或者整行的位置都算】
	[HideInInspector]
	public ArrayList m_wholeMarch = new ArrayList();
	//新的匹配队列
	[HideInInspector]
	public ArrayList m_ItemPoint_FiveMarch = new ArrayList();
	[HideInInspector]
	public ArrayList m_ItemPoint_CrossMarch = new ArrayList();
	[HideInInspector]
	public ArrayList m_ItemPoint_FourMarchRow = new ArrayList();
	[HideInInspector]
	public ArrayList m_ItemPoint_FourMarchColumn = new ArrayList();
	[HideInInspector]
	public ArrayList m_ItemPoint_SquareMarch = new ArrayList();
	[HideInInspector]
	public ArrayList m_ItemPoint_All = new ArrayList();
	//所有关联的位置，排序爆破
	[HideInInspector]
	public ArrayList m_AllOrderExplosionPairs = new ArrayList();
	//所有爆炸列表
	[HideInInspector]
	public ArrayList m_MultyExplosionList = new ArrayList();
	//相关的爆炸列表
	[HideInInspector]
	public ArrayList m_MultyExplosionMarch = new ArrayList();
	ArrayList m_AllExplosionPairList = new ArrayList();
	ArrayList m_AllExplosionPointInPairs = new ArrayList();

	private bool isFirstHarvest = true;

	//接收检查五连情况下的出现的位置列表
	private ArrayList m_CheckPoses1050 = new ArrayList();

	//本次爆炸列表
	private ArrayList m_ExploedItems = new ArrayList(32);
	//五连爆炸列表
	[HideInInspector]
	public ArrayList m_FiveMarchMultyExploList = new ArrayList();
	#endregion
	/// <summary>
	/// HintTime and waitHintTime both start at 3 seconds.
	/// </summary>
	private float HintTime = 3f;
	private float waitHintTime = 3f;
	private bool isNewTurnMagic = true;                  //新的回合的计次用的判定

	//---------------对魔瓶然而清除-----------
	private ArrayList m_CleanItems = new ArrayList();
	#region List Magic Claen
	private List<MacaroonItem> checkedMacaroon = new List<MacaroonItem>();
	private List<Vector2> checkedPos_StoneMaker = new List<Vector2>();
	#endregion

	/// <summary>
	/// The setter clears isResetChecked only when the new count is above zero and the flag is
	/// currently true. For example, setting 3 while the flag is true leaves the count at 3 and the
	/// flag false, while setting 0 leaves the flag as it was. Writes that go straight to the public
	/// _explosionCount field skip this step.
	/// </summary>
	public int explosionCount
	{
		get
		{
			return _explosionCount;
		}
		set
		{
			if (value > 0 && isResetChecked)
				isResetChecked = false;

			_explosionCount = value;
		}
	}

	/// <summary>
	/// Passes straight through to the serialized _gameState with no checks, so any state can be set
	/// at any time, and the Inspector shows the backing field.
	/// </summary>
	[HideInInspector]
	public M_GameState m_gameState
	{
		get
		{
			return _gameState;
		}
		set
		{
			_gameState = value;
		}
	}

	#region UnityMethods
	/// <summary>
	/// Awake runs before Start, so Instance is already set when Start methods on scene objects run.
	/// </summary>
	void Awake()
	{
		Instance = this;
		// Resets the menu click counter each time a gameplay scene loads.
		Vals._menuClickTimes = 0;
		// The offset is added to the current anchored position rather than assigned, so it must
		// happen only once per object. This line needs a RectTransform on the same GameObject, or
		// GetComponent returns null and the line throws.
		GetComponent<RectTransform>().anchoredPosition += M_Functions.GamePosOffset;
		//TaskManager
		SG_TaskManager.GetInstance();
		//DailyBonusShow
		M_GameData.CanDailyBonusShow = true;
	}

	/// <summary>
	/// The steps run in order: hide the native ad, set isScoreched, show and end the loading
	/// canvas, cache the managers, set the state and transform, scale the background, start
	/// initFloor, then make the analytics, data, UI and banner calls.
	/// </summary>
	void Start()
	{
		//首先隐藏Ad Native
		Glb<Aux_UnityAndroid>.Inst.hideAdNative();
		//已经有了一个初始值
		isScoreched = true;

		//读取加载关卡，同时熄灭Loading
		GameObject loading = Instantiate(LoadingCanvas, Vector2.zero, Quaternion.identity) as GameObject;
		// endLoading is called on the new instance right away, in the same frame the canvas is
		// created.
		loading.GetComponent<LoadingManager>().endLoading();

		/*---初始化m_marchManager---*/
		m_marchManager = MarchManager.Instance;
		m_moveEffectManager = MoveEffectManager.Instance;
		m_leveManager = LevelManager.Instance;

		// The state is set to start before the coroutine begins, so initFloor sees start from its
		// first step.
		m_gameState = M_GameState.start;
		// The background scale below multiplies the current scale by (1920/1080) times width over
		// height, plus 0.025. A 1080x1920 screen gives 1.0 + 0.025 = 1.025, and a 1080x2160 screen
		// gives about 0.889 + 0.025 = 0.914. Because it multiplies rather than assigns, running it
		// again would compound the scale.
		m_transform = transform;
		/*---以横屏模式为基准的调整尺寸---*/
		background.localScale *= (1920f / 1080f / Screen.height * Screen.width) + .025f;

		//故事背景结束之后启动
		StartCoroutine(initFloor());

		// StartCoroutine above runs initFloor only up to its first yield. The calls from here on
		// then run in the same frame, before the rest of the floor setup continues.
		Glb<Aux_UnityAndroid>.Inst.umengEvent_Count(M_Functions.Event_Count_StartALevel);

		M_Functions.RefreshGrassRate();
		// Clears the buy-moves ad flag to 0 at the start of every level.
		M_GameData.SetBuyMovesIsLookAds(0);
		// _uiHandler is a serialized reference, so it must be set in the Inspector or this call
		// throws NullReferenceException.
		_uiHandler.UIMoveIn();
		//显示 admob或 mopub banner广告
		Glb<Aux_UnityAndroid>.Inst.showAdBanner(false, true);
	}
	#endregion

}
