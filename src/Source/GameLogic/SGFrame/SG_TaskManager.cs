/*
 * Counts player progress toward tasks and builds the daily, growth and medal task lists that are
 * shown to the player. Awake loads three XML tables (requests, rewards, tasks) from Resources into
 * ID-keyed dictionaries, and PhaseTask sorts task IDs into pools by ID band. Gameplay counters
 * enter through AddData/SetData into a buffer. PushData adds the buffer into the in-memory change
 * array and into PlayerPrefs under both a lifetime key and a daily key, then clears the buffer.
 * Completion flags, the current refresh period and the chosen daily task IDs are all kept in
 * PlayerPrefs, and RefreshDailyTask draws new daily picks once the refresh period number moves
 * past the stored one.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Fenrirel.Language;

public class SG_TaskManager : MonoBehaviour {
	/// <summary>
	/// Cached by GetInstance, which fetches the component by name through M_GameData.getInstance
	/// the first time it is asked for.
	/// </summary>
	static SG_TaskManager instance = null;
	/// <summary>
	/// Only the TaskData_DataChange setter writes this field in this class; it sets it back to 0
	/// whenever a new change array is assigned.
	/// </summary>
	public int TaskDataChangeID = 0;
	/// <summary>
	/// Cached count of SG_TaskDataType names; 0 means it has not been computed yet.
	/// </summary>
	int _length = 0;

	#region 任务配置初始化
	/// <summary>
	/// How many hard and normal daily tasks each refresh draws; the index suffix of the "ID_"
	/// PlayerPrefs keys runs from 0 to this count minus one.
	/// </summary>
	private readonly int Count_DailyTask_Hard = 1;
	private readonly int Count_DailyTask_Normal = 1;
	/// <summary>
	/// Seed IDs from which GetTasks walks the Next_Task chains; while these arrays are empty, the
	/// Growth and Medal lists come back empty.
	/// </summary>
	private readonly int[] Origin_GrowthTasks = { };
	private readonly int[] Origin_MedalTasks = { };

	/// <summary>
	/// Resources paths of the XML tables that PhaseRequest, PhaseReward and PhaseTask load.
	/// </summary>
	private string PATH_REWARD = "LevelRes/TaskInfos/reward";
	private string PATH_REQUEST = "LevelRes/TaskInfos/request";
	private string PATH_QUEST = "LevelRes/TaskInfos/quest";


	private int DailyTaskCount=2; //# 每日任务数 点进去的面板上。。2个，（标记一下）

	/// <summary>
	/// Template objects keyed by ID; GetTask copies the entries in Dic_AllTasks, and the daily
	/// pools hold plain IDs to draw from at random.
	/// </summary>
	private Dictionary<int, SG_Task_Request> Dic_Requests = new Dictionary<int, SG_Task_Request>();
	private Dictionary<int, SG_Task_Reward> Dic_Rewards = new Dictionary<int, SG_Task_Reward>();
	private Dictionary<int, SG_Task> Dic_GrowthTasks = new Dictionary<int, SG_Task>();
	private Dictionary<int, SG_Task> DIc_MedalTasks = new Dictionary<int, SG_Task>();
	private Dictionary<int, SG_Task> Dic_AllTasks = new Dictionary<int, SG_Task>();
	private List<int> Pool_DailyTasks_Hard = new List<int>();
	private List<int> Pool_DailyTasks_Normal = new List<int>();
	#endregion

	/// <summary>
	/// The same list objects are handed to callers and are cleared again on the next GetTasks call,
	/// so a caller that holds one sees it change.
	/// </summary>
	private List<SG_Task> Current_GrowthTasks = new List<SG_Task>();
	private List<SG_Task> Current_MedalTasks = new List<SG_Task>();
	private List<SG_Task> Current_DailyTasks_Normal = new List<SG_Task>();
	private List<SG_Task> Current_DailyTasks_Hard = new List<SG_Task>();


	/// <summary>
	/// Both arrays start empty so that their getters size them to the enum length on first access.
	/// </summary>
	private int[] _TaskData_DataChange = new int[0];
	private int[] _TaskData_Buffer = new int[0];

	/// <summary>
	/// Captured once when the component is created; GetTaskDataChange compares it with the current
	/// date so that daily change queries return 0 after the day rolls over.
	/// </summary>
	int todaysDay = M_Functions.GetTodaysDate();//客户端新一天的那个日期

	#region 单例
	public static SG_TaskManager GetInstance() {
		if (instance == null)
			instance = (SG_TaskManager)M_GameData.getInstance ("SG_TaskManager");
		return instance;
	}
	#endregion

	#region 初始化
	/// <summary>
	/// Tables are parsed here, so GetTask and the daily pools are empty before Awake has run.
	/// </summary>
	void Awake() {
		PhaseTask();
	}
	#endregion

	#region 数据管理
	/// <summary>
	/// Ignored during harvest unless isHarvestValid is set; otherwise the count is only buffered
	/// until PushData. The cast to int as an index requires the enum values to run from 0 to the
	/// enum length minus one.
	/// </summary>
	public void AddData(SG_TaskDataType type,int count=1,bool isHarvestValid=false){//理论上应该不用改
		if (M_GamePlay.Instance.isHarvest && !isHarvestValid) {
			return;
		}
		TaskData_Buffer [(int)type] += count;
	}
	/// <summary>
	/// Keeps a peak rather than a sum: with a buffer of 3, SetData(5) stores 5 and a later
	/// SetData(4) leaves it at 5.
	/// </summary>
	public void SetData(SG_TaskDataType type,int count,bool isHarvestValid=false){//理论上应该不用改
		if (M_GamePlay.Instance.isHarvest && !isHarvestValid) {
			return;
		}
		if (count > TaskData_Buffer[(int)type])
		{
			TaskData_Buffer [(int)type] = count;
		}

	}
	/// <summary>
	/// 增加任务数据（禁用下批处理）
	/// </summary>
	/// <param name="type">数据类型</param>
	/// <param name="count">增加量</param>
	public void AddDataForce(SG_TaskDataType type, int count)
	{
		// Skips both the buffer and the harvest check and persists at once; keys are "TaskData_"
		// plus the enum name, for example "TaskData_Combo", and the daily twin
		// "TaskData_Daily_Combo".
		addDataToPlayerPrefs("TaskData_"+type, count);
		addDataToPlayerPrefs("TaskData_Daily_"+type, count);
		TaskData_DataChange [(int)type] += count;
	}
	/// <summary>
	/// 增量数据
	/// </summary>
	public int[] TaskData_DataChange {
		// A zero-length array counts as unset, so assigning an empty array here gets it replaced
		// by a fresh enum-length array on the next read.
		get{
			if (_TaskData_DataChange.Length==0) {
				_TaskData_DataChange = new int[TaskDataLength];
			}
			return _TaskData_DataChange;
		}
		set{
			_TaskData_DataChange = value;
			TaskDataChangeID = 0;
		}
	}

	/// <summary>
	/// 增量数据缓存
	/// </summary>
	public int[] TaskData_Buffer {
		get{
			// Allocates lazily, because the enum length is not fixed into the field initializer.
			if (_TaskData_Buffer.Length ==0) {
				ResetDataBuffer();
			}
			return _TaskData_Buffer;
		}
	}

	/// <summary>
	/// 重置增量数据缓存
	/// </summary>
	public void ResetDataBuffer(){
		// Allocating a new array drops every buffered count.
		_TaskData_Buffer = new int[TaskDataLength];
	}

	/// <summary>
	/// 数据处理
	/// </summary>
	public void PushData(bool isAdd=true){
		// Each counter index first adds its buffered value into the in-memory change array, then
		// persists that value according to its kind.
		for (int i = 0,len= TaskData_Buffer.Length; i < len; i++) {
			TaskData_DataChange [i] += TaskData_Buffer [i];

			//最大分屏用
			if (i == (int)SG_TaskDataType.Combo ||
			    i == (int)SG_TaskDataType.Create_Item_Multy ||
			    i == (int)SG_TaskDataType.Collect_Oneshot_Item_All ||
			    i == (int)SG_TaskDataType.Create_Explosion_Five) {
				// These four types are stored as best-ever peaks instead of sums: if Combo is
				// stored as 7, a buffer of 9 raises it to 9, and a buffer of 5 leaves 7.
				if (TaskData_Buffer [i] > PlayerPrefs.GetInt ("TaskData_" + (SG_TaskDataType)i, 0)) {
					PlayerPrefs.SetInt ("TaskData_" + (SG_TaskDataType)i, TaskData_Buffer [i]);
				}
				if (TaskData_Buffer [i] > PlayerPrefs.GetInt ("TaskData_Daily_" + (SG_TaskDataType)i, 0)) {
					PlayerPrefs.SetInt ("TaskData_Daily_" + (SG_TaskDataType)i, TaskData_Buffer [i]);
				}

			} else {
				// All other types accumulate: a stored 10 plus a buffered 3 becomes 13 in both the
				// lifetime and the daily key.
				addDataToPlayerPrefs ("TaskData_" + (SG_TaskDataType)i, TaskData_Buffer [i]);
				addDataToPlayerPrefs ("TaskData_Daily_" + (SG_TaskDataType)i, TaskData_Buffer [i]);//别的都是
			}
		}

		// The buffer is cleared so that the next push does not count the same values twice.
		ResetDataBuffer();
	}

	/// <summary>
	/// 获取数据
	/// </summary>
	/// <returns>The task data.</returns>
	/// <param name="type">Type.</param>
	public int GetTaskData(SG_TaskDataType type,bool isDaily){
		// Daily keys are deleted by ResetDailyTaskState on a new refresh period; lifetime keys are
		// never cleared here.
		if (isDaily){
			return PlayerPrefs.GetInt ("TaskData_Daily_"+type,0);
		}
		return PlayerPrefs.GetInt ("TaskData_"+type,0);
	}

	/// <summary>
	/// 获取数据变化
	/// </summary>
	/// <returns>The task data change.</returns>
	/// <param name="type">Type. 增量数据查询</param>
	public int GetTaskDataChange(SG_TaskDataType type ,bool isDaily) {
		// The change array itself is not reset on a new day; daily queries simply report 0 once
		// the date differs from the one captured at creation.
		if (isDaily && todaysDay!=M_Functions.GetTodaysDate()) {
			return 0;
		}
		return TaskData_DataChange[(int)type];
	}
		
	// 用于标记行为 仅任务使用
	public List<SG_Task_Request> ListRequestChange
	{
		get{return _ListRequestChange;}
		set{_ListRequestChange = value;}
	}
	public void AddRequestChange(SG_Task_Request request)
	{
		// Requests that Contains already finds in the list are not added a second time.
		if (_ListRequestChange.Contains(request))
		{
			return;
		}
		_ListRequestChange.Add(request);
	}
	private List<SG_Task_Request> _ListRequestChange = new List<SG_Task_Request>();

	/// <summary>
	/// 增加  不细说 
	/// </summary>
	/// <param name="name">Name.</param>
	/// <param name="count">Count.</param>
	private void addDataToPlayerPrefs(string name, int count)
	{
		// Read-modify-write; a missing key counts as 0.
		count += PlayerPrefs.GetInt(name, 0);
		PlayerPrefs.SetInt(name, count);
	}

	private int TaskDataLength{
		get{
			// The enum's name count is fixed, so it is computed once and reused.
			if (_length==0) {
				string[] arr_names = Enum.GetNames(typeof(SG_TaskDataType));
				_length = arr_names.Length;
			}
			return _length;
		}
	}
		
	#endregion

	#region 获取 展示任务
	public List<SG_Task> GetTasks(SG_TaskType type) {
		// Both daily cases clear their list and call RefreshDailyTask, which fills both daily
		// lists, then return the list that was asked for.
		switch (type) {
		case SG_TaskType.Daily_Normal:
			Current_DailyTasks_Normal.Clear ();
			RefreshDailyTask();
			return Current_DailyTasks_Normal;
		case SG_TaskType.Daily_Hard:
			Current_DailyTasks_Hard.Clear ();
			RefreshDailyTask();
			return Current_DailyTasks_Hard;
		case SG_TaskType.Growth:
			Current_GrowthTasks.Clear();
			for (int i = 0,len= Origin_GrowthTasks.Length; i < len; i++) {
				int state = Origin_GrowthTasks[i];
				SG_Task task = GetTask (Origin_GrowthTasks [i]);
				if (task == null)
					continue;
				// Follows the chain past completed tasks until it reaches one that is not complete
				// or a task with Next_Task 0; for example, if seed 20001 is complete and its next
				// task 20002 is not, 20002 is checked in its place.
				while (task.State == SG_Task_State.Complete && task.Next_Task!=0) {
					task = GetTask(task.Next_Task);
					if (task == null)
						break;
				}
				if (task == null)
					continue;
				// The task is skipped when the chain ends on a completed task or when the player's
				// last level is below its Valid_Level.
				if (task.State== SG_Task_State.Complete)
					continue;
				if (task.Valid_Level > M_GameData.getLastLevel())
					continue;
				Current_GrowthTasks.Add (task);
			}
			Debug.Log("获取到成长任务："+Current_GrowthTasks.Count);
			return Current_GrowthTasks;
		case SG_TaskType.Medal:
			// The list is rebuilt only while its size differs from the seed count, so a fully
			// filled list is reused as it is, while a list that lacks any seed is rebuilt on every
			// call.
			if (Current_MedalTasks.Count != Origin_MedalTasks.Length) {
				Current_MedalTasks.Clear();
				for (int i = 0,len= Origin_MedalTasks.Length; i < len; i++) {
					int state = Origin_MedalTasks[i];
					SG_Task task = GetTask (Origin_MedalTasks [i]);
					if (task == null)
						continue;
					while (task.State == SG_Task_State.Complete && task.Next_Task!=0) {
						task = GetTask(task.Next_Task);
						if (task == null)
							break;
					}
					if (task == null)
						continue;
					if (task.State== SG_Task_State.Complete)
						continue;
					if (task.Valid_Level > M_GameData.getLastLevel())
						continue;
					Current_MedalTasks.Add (task);
				}
				Debug.Log("获取到勋章任务："+Current_MedalTasks.Count);
			}
			return Current_MedalTasks;
		default:
			// Any other task type returns null.
			return null;
		}
	}

	/// <summary>
	/// Builds a fresh ScriptableObject on every call by copying the template fields and then
	/// calling InitTask, so callers never edit the template; an unknown ID logs an error and
	/// returns null.
	/// </summary>
	public SG_Task GetTask(int ID) {
		if (Dic_AllTasks.ContainsKey(ID)) {
			SG_Task task = ScriptableObject.CreateInstance<SG_Task>();
			task.ID = ID;
			task.Valid_Level = Dic_AllTasks[ID].Valid_Level;
			task.Next_Task = Dic_AllTasks[ID].Next_Task;
			task.Str_Requests = Dic_AllTasks[ID].Str_Requests;
			task.Str_Rewards = Dic_AllTasks[ID].Str_Rewards;
			task.Name = Dic_AllTasks[ID].Name;
			task.InitTask ();
			return task;
		}
		Debug.LogError("没找到任务， ID：" + ID);
		return null;
	}

	public SG_Task_Request GetRequest(int ID) {
		if (Dic_Requests.ContainsKey(ID)) {
			SG_Task_Request item = new SG_Task_Request();
			item.ID = ID;
			item.Describe = Dic_Requests[ID].Describe;
			// Returns the table's own object, not the local copy, so any edits the caller makes
			// stay in Dic_Requests.
			return Dic_Requests[ID];
		}
		Debug.LogError("没找到任务目标， ID：" + ID);
		return null;
	}

	public SG_Task_Reward GetReward(int ID) {
		if (Dic_Rewards.ContainsKey(ID)) {
			// Returns a new object that carries only the ID and the Describe text of the table
			// entry.
			return new SG_Task_Reward() {
				ID =ID,
				Describe = Dic_Rewards[ID].Describe
			};
		}
		Debug.LogError("没找到任务奖励， ID：" + ID);
		return null;
	}
	#endregion

	#region 处理 数据
	public void PhaseRequestItems(SG_Task_Request request) {
		// Describe comes from the localized template "request.<ID>" with its "value" parameter
		// replaced by the short form of Count.
		string format = Fenrirel.Language.LanguageUtil.instance.GetTask ("request." + request.ID);

		//屏蔽食材和数值类配置 改为就地
		string title =  LanguageUtil.ReplaceParam(format, "value", M_Functions.IntToShortString(request.Count));
		request.Describe = title;

		//以前的 老版
		switch((SG_Task_RequestType)(request.ID/10000)) {
		case SG_Task_RequestType.PlayTimes:
			request.DataType = SG_TaskDataType.PlayTimes;
			break;
		case SG_Task_RequestType.CollectItem:
			// Several collections share one counter: both key kinds map to Collect_Item_Key, both
			// special kinds to Collect_Item_Specail, and the three IceBear shapes to
			// Collect_IceBear. Item_Hen only logs and leaves DataType unchanged.
			switch((Collections)(request.ID%10000)) {
			case Collections.Bomb:
				request.DataType = SG_TaskDataType.Collect_Bomb;
				break;
			case Collections.Book:
				request.DataType = SG_TaskDataType.Collect_Item_Book;
				break;
			case Collections.Color_Bomb:
				request.DataType = SG_TaskDataType.Collect_Color_Bomb;
				break;
			case Collections.Cookie:
				request.DataType = SG_TaskDataType.Collect_Item_Cookie;
				break;
			case Collections.CookieClown:
				request.DataType = SG_TaskDataType.Collect_CookieClown;
				break;
			case Collections.CookieDog:
				request.DataType = SG_TaskDataType.Collect_CookieDog;
				break;
			case Collections.DeriveBox:
				request.DataType = SG_TaskDataType.Collect_DeriveBox;
				break;
			case Collections.Donut:
				request.DataType = SG_TaskDataType.Collect_Donut;
				break;
			case Collections.IceCream:
				request.DataType = SG_TaskDataType.Collect_IceCream;
				break;
			case Collections.Item_All:
				request.DataType = SG_TaskDataType.Collect_Item_All;
				break;
			case Collections.Item_B:
				request.DataType = SG_TaskDataType.Collect_Item_B;
				break;
			case Collections.Item_Bless:
				request.DataType = SG_TaskDataType.Collect_Item_Bless;
				break;
			case Collections.Item_Dragon:
				request.DataType = SG_TaskDataType.Collect_Item_Dragon;
				break;
			case Collections.Item_G:
				request.DataType = SG_TaskDataType.Collect_Item_G;
				break;
			case Collections.Item_Hen:
				Debug.LogError("未匹配到任务目标："+request.ID);
				break;
			case Collections.Item_Multy:
				Debug.LogError("任务目标异常：" + request.ID);
				request.DataType = SG_TaskDataType.Create_Item_Multy;
				break;
			case Collections.Item_O:
				request.DataType = SG_TaskDataType.Collect_Item_O;
				break;
			case Collections.Item_R:
				request.DataType = SG_TaskDataType.Collect_Item_R;
				break;
			case Collections.Item_V:
				request.DataType = SG_TaskDataType.Collect_Item_V;
				break;
			case Collections.Item_Y:
				request.DataType = SG_TaskDataType.Collect_Item_Y;
				break;
			case Collections.Key_B:
				request.DataType = SG_TaskDataType.Collect_Item_Key;
				break;	
			case Collections.Key_S:
				request.DataType = SG_TaskDataType.Collect_Item_Key;
				break;	
			case Collections.Macaroon:
				request.DataType = SG_TaskDataType.Collect_Macaroon;
				break;
			case Collections.Oneshot_Item_All:
				request.DataType = SG_TaskDataType.Collect_Oneshot_Item_All;
				break;
			case Collections.PearlShell:
				request.DataType = SG_TaskDataType.Collect_PearlShell;
				break;
			case Collections.Specail_B:
				request.DataType = SG_TaskDataType.Collect_Item_Specail;
				break;
			case Collections.Specail_P:
				request.DataType = SG_TaskDataType.Collect_Item_Specail;
				break;
			case Collections.BirdEgg:
				request.DataType = SG_TaskDataType.Collect_BirdEgg;
				break;
			case Collections.Doughnut:
				request.DataType = SG_TaskDataType.Collect_Doughnut;
				break;
			case Collections.Jelly:
				request.DataType = SG_TaskDataType.Collect_Jelly;
				break;
			case Collections.CookieMaker:
				request.DataType = SG_TaskDataType.Collect_CookieMaker;
				break;
			case Collections.Big_Col_IceBear:
				request.DataType = SG_TaskDataType.Collect_IceBear;
				break;
			case Collections.Small_Row_IceBear:
				request.DataType = SG_TaskDataType.Collect_IceBear;
				break;
			case Collections.Small_Col_IceBear:
				request.DataType = SG_TaskDataType.Collect_IceBear;
				break;
			case Collections.GemBox:
				request.DataType = SG_TaskDataType.Collect_GemBox;
				break;
			default:
				Debug.LogError("未匹配到任务目标："+request.ID);
				break;
			}
			break;
		case SG_Task_RequestType.CollectStar:
			request.DataType = SG_TaskDataType.CollectStar;
			break;
		case SG_Task_RequestType.Combo:
			request.DataType = SG_TaskDataType.Combo;
			break;
		case SG_Task_RequestType.CreateItem:
			// Collection values that belong to collect counters are still mapped here, but each
			// one logs an error first.
			switch((Collections)(request.ID%10000)) {
			case Collections.Create_Explosion_Column:
				request.DataType = SG_TaskDataType.Create_Explosion_Column;
				break;
			case Collections.Create_Explosion_Cross:
				request.DataType = SG_TaskDataType.Create_Explosion_Cross;
				break;
			case Collections.Create_Explosion_Five:
				request.DataType = SG_TaskDataType.Create_Explosion_Five;
				break;
			case Collections.Create_Explosion_FourMatch:
				request.DataType = SG_TaskDataType.Create_Explosion_FourMatch;
				break;
			case Collections.Create_Explosion_Row:
				request.DataType = SG_TaskDataType.Create_Explosion_Row;
				break;
			case Collections.Item_Multy:
				request.DataType = SG_TaskDataType.Create_Item_Multy;
				break;
			case Collections.Color_Bomb:
				Debug.LogError("任务目标异常：" + request.ID);
				request.DataType = SG_TaskDataType.Collect_Color_Bomb;
				break;
			case Collections.Bomb:
				Debug.LogError("任务目标异常："+request.ID);
				request.DataType = SG_TaskDataType.Collect_Bomb;
				break;
            case Collections.Oneshot_Item_All:
			    Debug.LogError("任务目标异常："+request.ID);
			    request.DataType = SG_TaskDataType.Collect_Oneshot_Item_All;
			    break;
			case Collections.Item_All:
			    Debug.LogError("任务目标异常："+request.ID);
			    request.DataType = SG_TaskDataType.Collect_Item_All;
			    break;
			default:
				Debug.LogError ("未匹配到任务目标：" + request.ID);
				break;
			}
			break;
		case SG_Task_RequestType.LevelPass:
			request.DataType = SG_TaskDataType.LevelPass;
			break;
		case SG_Task_RequestType.UseCoins:
			request.DataType = SG_TaskDataType.UseCoins;
			break;
		default:
			Debug.LogError("未匹配到任务目标："+request.ID);
			break;
		}
	}

	public void PhaseRewardItems(SG_Task_Reward reward) {
		// Same split as for requests: ID/10000 selects the category and ID%10000 the tool.
		// FreeHeart and FreeTool counts are divided by 60 and given an "h" suffix, so a count of
		// 90 becomes "1.5h", while a Gold count of 200 stays "200".
		bool isTime = false;
		float value = reward.Count;
		switch ((SG_Task_ReqwardType1)(reward.ID / 10000)) {
		// A Null category still falls through to write the count as Describe.
		case SG_Task_ReqwardType1.Null:
			Debug.LogError("这是一个没有内容的奖励：" + reward.ID);
			break;
		case SG_Task_ReqwardType1.Gold:
			reward.Type = SG_Task_ReqwardType.Reward_Gold;
			break;
		case SG_Task_ReqwardType1.Heart:
			reward.Type = SG_Task_ReqwardType.Reward_Heart;
			break;
		case SG_Task_ReqwardType1.FreeHeart:
			reward.Type = SG_Task_ReqwardType.Reward_FreeHeart;
			value /= 60f;
			isTime = true;
			break;
		case SG_Task_ReqwardType1.Tool:
			switch ((SG_Task_ReqwardType2)(reward.ID % 10000)) {
			case SG_Task_ReqwardType2.Hammer:
				reward.Type = SG_Task_ReqwardType.Reward_Tool_Hammer;
				break;
			case SG_Task_ReqwardType2.FlyBroom:
				reward.Type = SG_Task_ReqwardType.Reward_Tool_FlyBroom;
				break;
			case SG_Task_ReqwardType2.ExchangeItems:
				reward.Type = SG_Task_ReqwardType.Reward_Tool_ExchangeItems;
				break;
			case SG_Task_ReqwardType2.ResetAllItems:
				reward.Type = SG_Task_ReqwardType.Reward_Tool_ResetAllItems;
				break;
			case SG_Task_ReqwardType2.MagicCap:
				reward.Type = SG_Task_ReqwardType.Reward_Tool_MagicCap;
				break;
			default:
				Debug.LogError("未匹配到任务奖励：" + reward.ID);
				break;
			}
			break;
		case SG_Task_ReqwardType1.FreeTool:
			switch ((SG_Task_ReqwardType2)(reward.ID % 10000) ) {
			case SG_Task_ReqwardType2.Hammer:
				reward.Type = SG_Task_ReqwardType.Reward_FreeTool_Hammer;
				break;
			case SG_Task_ReqwardType2.FlyBroom:
				reward.Type = SG_Task_ReqwardType.Reward_FreeTool_FlyBroom;
				break;
			case SG_Task_ReqwardType2.ExchangeItems:
				reward.Type = SG_Task_ReqwardType.Reward_FreeTool_ExchangeItems;
				break;
			case SG_Task_ReqwardType2.ResetAllItems:
				reward.Type = SG_Task_ReqwardType.Reward_FreeTool_ResetAllItems;
				break;
			case SG_Task_ReqwardType2.MagicCap:
				reward.Type = SG_Task_ReqwardType.Reward_FreeTool_MagicCap;
				break;
			default:
				Debug.LogError("未匹配到任务奖励：" + reward.ID);
				break;
			}
			value /= 60f;
			isTime = true;
			break;
		default:
			Debug.LogError("未匹配到任务奖励：" + reward.ID);
			break;	
		}
		string text = value.ToString();
		if (isTime) {
			text += "h";
		} 
		reward.Describe = text;
	}

	/// <summary>
	/// 每日任务刷新
	/// </summary>
	public void RefreshDailyTask() {
		// nowTime is the number of whole refresh periods since the Unix epoch, measured from local
		// DateTime.Now; it is stored under "todaysDate" and compared on each call.
		int nowTime = (int)((DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds / M_Functions.DailyTaskRefreshTimeInSeconds); //以每天5点为刷新时间，刷新的次数
		List<int> selectedIDs = new List<int>();
		Current_DailyTasks_Normal.Clear();
		Current_DailyTasks_Hard.Clear();
		// In a new period the daily completion slots and daily counters are reset, the new period
		// is stored, and fresh IDs are drawn with repeats excluded and written to the "ID_" keys
		// so that later calls in the same period load them again.
		if (nowTime > PlayerPrefs.GetInt("todaysDate", 0)) {
			GetInstance().ResetDailyTaskState();
			PlayerPrefs.SetInt("todaysDate", nowTime);

			for (int i = 0; i < Count_DailyTask_Normal; i++) {
				int ID = GetDailyTaskID(SG_TaskType.Daily_Normal,selectedIDs);
				SG_Task task = GetTask (ID);
				Current_DailyTasks_Normal.Add(GetTask(ID));
				SetDailyTaskID(SG_TaskType.Daily_Normal, i, ID);
				selectedIDs.Add(ID);
			}
			for (int i = 0; i < Count_DailyTask_Hard; i++) {
				int ID = GetDailyTaskID(SG_TaskType.Daily_Hard,selectedIDs);
				Current_DailyTasks_Hard.Add(GetTask(ID));
				SetDailyTaskID(SG_TaskType.Daily_Hard, i, ID);
				selectedIDs.Add(ID);
			}
		} else {
			// In the same period the stored IDs are reloaded, and any task already marked complete
			// is left out of the lists.
			for (int i = 0; i < Count_DailyTask_Normal; i++) {
				int ID = GetDailyTaskID(SG_TaskType.Daily_Normal,i);
				if (GetInstance().GetIsTaskComplete(ID))
					continue;
				Current_DailyTasks_Normal.Add(GetTask(ID));
				selectedIDs.Add(ID);
			}
			for (int i = 0; i < Count_DailyTask_Hard; i++) {
				int ID = GetDailyTaskID(SG_TaskType.Daily_Hard,i);
				if (GetInstance().GetIsTaskComplete(ID))
					continue;
				Current_DailyTasks_Hard.Add(GetTask(ID));
				selectedIDs.Add(ID);
			}
		}
	}

	/// <summary>
	/// 获取 新增 等级不够 对应的日常任务
	/// </summary>
	/// <returns>The daily task I.</returns>
	/// <param name="type">Type.</param>
	/// <param name="list">List.已经用过的任务</param>
	private int GetDailyTaskID(SG_TaskType type,List<int> list) {
		// Rerolls until the ID has not been picked yet and, if the pool still holds any eligible
		// task, until its Valid_Level is within the player's last level; when no eligible task is
		// left, only repeats are excluded. The pool must not be empty.
		int ID=0;
		switch (type) {
		case SG_TaskType.Daily_Normal:
			ID = Pool_DailyTasks_Normal[M_Functions.RandomInt(Pool_DailyTasks_Normal.Count)];
			bool hasEligibleNormal = HasEligibleDailyTask(Pool_DailyTasks_Normal, list);
			while (list.Contains(ID) || (hasEligibleNormal && GetTask(ID).Valid_Level > M_GameData.getLastLevel())) {
				ID = Pool_DailyTasks_Normal[M_Functions.RandomInt(Pool_DailyTasks_Normal.Count)];
			}
			break;
		case SG_TaskType.Daily_Hard:
			UnityEngine.Debug.Log(Pool_DailyTasks_Hard.Count+ " : "+M_Functions.RandomInt(Pool_DailyTasks_Hard.Count));
			ID = Pool_DailyTasks_Hard[M_Functions.RandomInt(Pool_DailyTasks_Hard.Count)];
			bool hasEligibleHard = HasEligibleDailyTask(Pool_DailyTasks_Hard, list);
			while (list.Contains(ID) || (hasEligibleHard && GetTask(ID).Valid_Level > M_GameData.getLastLevel())) {
				ID = Pool_DailyTasks_Hard[M_Functions.RandomInt(Pool_DailyTasks_Hard.Count)];
			}
			break;
		default:
			break;
		}
		return ID;
	}

	/// <summary>
	/// True when any pool ID is not yet used and its level is reached; it indexes Dic_AllTasks
	/// directly, which works because PhaseTask puts every pooled ID into that dictionary as well.
	/// </summary>
	private bool HasEligibleDailyTask(List<int> pool, List<int> list) {
		foreach (int id in pool) {
			if (!list.Contains(id) && Dic_AllTasks[id].Valid_Level <= M_GameData.getLastLevel())
				return true;
		}
		return false;
	}

	public int GetDailyTaskID(SG_TaskType type, int index) {
		// Key example: "ID_Daily_Normal0"; an unset key yields 0.
		return PlayerPrefs.GetInt("ID_" + type + index, 0);
	}
	void SetDailyTaskID(SG_TaskType type, int index, int ID) {
		PlayerPrefs.SetInt("ID_" + type + index, ID);
	}

	public int GetTaskLevel(SG_TaskType type, int index) {
		// Level keys use underscores, as in "TaskLevel_Daily_Hard_0".
		return PlayerPrefs.GetInt("TaskLevel_" + type + "_" + index, 0);
	}
	public void SetTaskLevel(SG_TaskType type, int index, int Level) {
		PlayerPrefs.SetInt("TaskLevel_" + type + "_" + index, Level);
	}
	#endregion

	#region IsComplete With PlayerPrefs
	public bool GetIsTaskComplete(int ID) {
		bool b = false;
		// IDs from 10000 to 19999, which covers both daily bands, are looked up in the slots
		// "Task_Daily_0", "Task_Daily_1" and so on until the first slot holding 0; all other IDs
		// use a per-ID "Task_<ID>" flag.
		if (ID / 10000 == 1) {
			int i = 0;
			while (true) {
				int taskID = PlayerPrefs.GetInt("Task_Daily_" + i, 0);
				if (taskID == 0) {
					break;
				} else if (taskID == ID) {
					b = true;
					break;
				}
				i++;
			}
		} else {
			b = M_Functions.IntToBool(PlayerPrefs.GetInt("Task_" + ID, 0));
		}
		return b;
	}

	public void SetTaskComplete(int ID, bool isDaily = false) {

		// A daily ID goes into the first slot whose value is below 10000, which means empty or
		// reset. A daily ID saved without isDaily goes into the per-ID flag, which
		// GetIsTaskComplete does not read for IDs in the daily range.
		if (isDaily) {
			int i = 0;
			while (true) {
				if (PlayerPrefs.GetInt("Task_Daily_" + i, 0) < 10000) {
					PlayerPrefs.SetInt("Task_Daily_" + i, ID);
					return;
				} else {
					i++;
				}
			}
		} else {
			PlayerPrefs.SetInt("Task_" + ID, 1);
		}
	}

	public void ResetDailyTaskState() {
		int i = 0;
		while (true) {
			// Zeroes the slots from 0 up to the first one below 10000, then deletes every daily
			// counter key, one per enum name.
			if (PlayerPrefs.GetInt("Task_Daily_" + i, 0) < 10000) {
				break;
			} else {
				PlayerPrefs.SetInt("Task_Daily_" + i, 0);
				i++;
			}
		}
		for (int i2 = 0,len= TaskDataLength; i2 < len; i2++) {
			PlayerPrefs.DeleteKey("TaskData_Daily_"+(SG_TaskDataType)i2);
		}
	}

	#endregion

	#region 配置的相关表
	/// <summary>
	/// 所有任务需求
	/// </summary>
	void PhaseRequest() {
		// Each Row under Root supplies an ID and a Describe. int.Parse throws on a malformed ID,
		// and Dictionary.Add throws on a duplicate ID.
		TextAsset tx_txt = (Resources.Load(PATH_REQUEST) as TextAsset);
		XMLParser parser = new XMLParser();
		XMLNode node = parser.Parse(tx_txt.text);
		XMLNodeList nodeList = node.GetNodeList("Root>0>Row");
		for (int i = 0,len= nodeList.Count; i < len; i++) {
			SG_Task_Request currentNode = new SG_Task_Request();
			currentNode.ID = int.Parse(Common_Expand.getVal((XMLNode)nodeList[i], "ID>0>_text"));
			currentNode.Describe = Common_Expand.getVal((XMLNode)nodeList[i], "Describe>0>_text");
			Dic_Requests.Add(currentNode.ID, currentNode);
		}
	}

	/// <summary>
	/// 所有任务奖励
	/// </summary>
	void PhaseReward() {
		TextAsset tx_txt = (Resources.Load(PATH_REWARD) as TextAsset);
		XMLParser parser = new XMLParser();
		XMLNode node = parser.Parse(tx_txt.text);
		XMLNodeList nodeList = node.GetNodeList("Root>0>Row");
		for (int i = 0,len= nodeList.Count; i < len; i++) {
			SG_Task_Reward currentNode = new SG_Task_Reward();
			currentNode.ID = int.Parse(Common_Expand.getVal((XMLNode)nodeList[i], "ID>0>_text"));
			currentNode.Describe = Common_Expand.getVal((XMLNode)nodeList[i], "Describe>0>_text");
			Dic_Rewards.Add(currentNode.ID, currentNode);
		}
	}

	/// <summary>
	/// 所有任务
	/// </summary>
	void PhaseTask() {
		// Requests and rewards are loaded before the task table itself.
		PhaseRequest();
		PhaseReward();
		TextAsset tx_txt = (Resources.Load(PATH_QUEST) as TextAsset);
		XMLParser parser = new XMLParser();
		XMLNode node = parser.Parse(tx_txt.text);
		Debug.Log(node.Count);
		XMLNodeList nodeList = node.GetNodeList("Root>0>Row");
		for (int i = 0,len= nodeList.Count; i < len; i++) {
			SG_Task currentNode = ScriptableObject.CreateInstance<SG_Task>();
			currentNode.ID = int.Parse(Common_Expand.getVal((XMLNode)nodeList[i], "ID>0>_text"));
			currentNode.Valid_Level = int.Parse(Common_Expand.getVal((XMLNode)nodeList[i], "Valid_Level>0>_text"));
			currentNode.Next_Task = int.Parse(Common_Expand.getVal((XMLNode)nodeList[i], "Next_Task>0>_text"));
			currentNode.Str_Requests = Common_Expand.getVal((XMLNode)nodeList[i], "Request>0>_text");
			currentNode.Str_Rewards =Common_Expand.getVal((XMLNode)nodeList[i], "Reward>0>_text");
			currentNode.Name = Common_Expand.getVal((XMLNode)nodeList[i], "Name>0>_text");
			Dic_AllTasks.Add(currentNode.ID, currentNode);

			// Tasks are banded by ID/1000: 10 goes to the normal daily pool, 15 to the hard daily
			// pool, 20 to growth and 30 to medal; for example 15003/1000 = 15 puts it in the hard
			// pool. IDs in other bands live only in Dic_AllTasks.
			switch (currentNode.ID / 1000) {
			case 10:
				Pool_DailyTasks_Normal.Add(currentNode.ID);
				break;
			case 15:
				Pool_DailyTasks_Hard.Add(currentNode.ID);
				break;
			case 20:
				Dic_GrowthTasks.Add(currentNode.ID, currentNode);
				break;
			case 30:
				DIc_MedalTasks.Add(currentNode.ID, currentNode);
				break;
			default:
				break;
			}
		}
		Debug.Log ("初始化数据 @ " + Time.time + "'/n'日常0：" + Pool_DailyTasks_Normal.Count + " 日常1:" + Pool_DailyTasks_Hard.Count);
	}
	#endregion
}
