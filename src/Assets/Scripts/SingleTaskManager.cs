/*
 * Drives one task card in the task list. It lays out the card's request rows and reward items,
 * tracks whether every request is full, and handles claiming. InitTask builds the card and returns
 * its negative height. RefreshProcesses recomputes completion, restyles the claim button and
 * restarts the daily countdown. ClaimButtonClick opens a reward popup whose callback grants each
 * reward and marks the task complete through SG_TaskManager. It then either shrinks and destroys
 * the card or rebuilds it for the next task in the chain, and the owning TaskManager gets the
 * count-tag and height changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SingleTaskManager : MonoBehaviour {

	/// <summary>
	/// 组件
	/// </summary>
	#region
	[SerializeField]
	private Image Button_Claim;

	[SerializeField]
	private Image Bg_Task;

	[SerializeField]
	private Image Bg_Request;

	[SerializeField]
	private Image Bg_Reward;

	[SerializeField]
	private Image Icon_IsHard;

	[SerializeField]
	private GameObject Daily_Timer;

	[SerializeField]
	private Transform RewardItem_Prefab;

	[SerializeField]
	private Transform RequestItem_Prefab;

	[SerializeField]
	private RectTransform Trans_Task;

	[SerializeField]
	private RectTransform Trans_Requests;

	[SerializeField]
	private RectTransform Trans_Rewards;

	[SerializeField]
	private RectTransform Trans_Claim;

	[SerializeField]
	private RectTransform Trans_Bg;

	/// <summary>
	/// Indexed by BoolToInt(isComplete), so it needs at least two entries, one for the incomplete
	/// state and one for the complete state; Color_Claim_outLine is indexed the same way.
	/// </summary>
	[SerializeField]
	private Sprite[] sprite_ClaimButton;

	[SerializeField]
	private AnimationCurve MoveUpCurve;

	[SerializeField]
	private AnimationCurve MoveDownCurve;

	[SerializeField]
	private AnimationCurve MoveUpCurve_S;

	[SerializeField]
	private AnimationCurve MoveDownCurve_S;

	[SerializeField]
	private AnimationCurve RemoveCurve;

	[SerializeField]
	private Text Text_Timer;

	[SerializeField]
	private Text Text_Claim;

	/// <summary>
	/// Text colour of the claim label, chosen by the same BoolToInt(isComplete) index as the button
	/// sprite.
	/// </summary>
	private Color[] Color_Text_Claim = {new Color(204 / 255f, 207 / 255f, 205 / 255f), Color.white};

	[SerializeField]
	private Color[] Color_Claim_outLine;

	[SerializeField]
	private GameObject taskReward;

	/// <summary>
	/// PrizeEffect polls this every frame after spawning its fly rewards and grants nothing until
	/// other code sets it true.
	/// </summary>
	[HideInInspector]
	public bool animIsEnd;

	#endregion

	/// <summary>
	/// 变量
	/// </summary>
	#region

	private SG_Task m_task;

	/// <summary>
	/// Remaining time shown in Text_Timer; refreshTimer subtracts one per second and clamps it at
	/// zero.
	/// </summary>
	private int TimeLast;

	/// <summary>
	/// Target anchored Y of the card; MoveUp shifts it and tweens the card there, so it must track
	/// where the card should end up, not where it is mid-tween.
	/// </summary>
	private float FinalPosY;

	/// <summary>
	/// The taskHeight of the task shown before the last InitTask, kept so the height difference can
	/// be reported after the card is rebuilt.
	/// </summary>
	private float lastHeight;

	/// <summary>
	/// Running negative layout offset while InitTask builds the card; afterwards it is the card's
	/// full negative height plus a 40-unit gap.
	/// </summary>
	private float taskHeight;

	private bool isDaily;

	private bool isComplete;

	public bool isCanClaim = true;

	private List<SG_Task_Request> List_Requests = new List<SG_Task_Request>();

	private List<SingleRequestManager> List_RequestManagers = new List<SingleRequestManager>();

	private List<SG_Task_Reward> List_Rewards = new List<SG_Task_Reward>();

	private List<SingleRewardManager> List_RewardManager = new List<SingleRewardManager>();

	private TaskManager m_taskManager;

	/// <summary>
	/// Handle of the running countdown, kept so it can be stopped before a new one starts;
	/// otherwise two timers would each subtract a second.
	/// </summary>
	IEnumerator _coTime = null;

	/// <summary>
	/// Blocks a second claim while one is running; it is cleared only when the card is rebuilt for
	/// a next task.
	/// </summary>
	private bool isRemoved;

	#endregion

	#region 基础
	/// <summary>
	/// The default PosY of -0.01 means keep the current position. Example: a daily task with 2
	/// requests goes -60, -60 (requests at -120), -500 to -620, +20 (rewards and claim at -600),
	/// -180 (card height 780), -40, and returns -820. A non-daily task with 1 request returns -580.
	/// </summary>
	public float InitTask(SG_Task task, TaskManager taskManager, float PosY = -0.01f)
	{
		gameObject.SetActive(true);
		Trans_Task.localScale = Vector3.one;
		if(PosY != -0.01f)
		{
			FinalPosY = PosY;
			Trans_Task.anchoredPosition = new Vector2(0, FinalPosY);
		}
		m_taskManager = taskManager;
		m_task = task;
		lastHeight = taskHeight;
		taskHeight = 0f;

		taskHeight -= 60;
		// Integer division picks the task kind: ID 15003 gives 15, which is below 20, so the task
		// is daily; IDs from 20000 up take the non-daily branch.
		if(m_task.ID /1000 < 20)
		{
			isDaily = true;
			taskHeight -= 60;

			Trans_Requests.anchoredPosition = new Vector2(32, taskHeight);

			TimeLast = M_Functions.GetTimeLastToday();
			Text_Timer.text = M_Functions.IntToTimeType_Hour(TimeLast);
			gameObject.SetActive(true);
			if(_coTime != null)
			{
				StopCoroutine(_coTime);
			}
			_coTime = refreshTimer();
			StartCoroutine(_coTime);
		}
		else
		{
			// Only the non-daily branch hides the timer; the daily branch does not switch it on.
			Daily_Timer.SetActive(false);

			taskHeight -= 70;

			Trans_Requests.anchoredPosition = new Vector2(32, taskHeight);
		}


		Icon_IsHard.gameObject.SetActive(false);
		// Old rows are destroyed first so reusing the card for the next task does not stack rows
		// from the previous one.
		while(List_RequestManagers.Count > 0)
		{
			Destroy(List_RequestManagers[0].gameObject);
			List_RequestManagers.RemoveAt(0);
		}
		List_Requests = task.RequestList;
		// The container grows 250 per request on top of 60; each row sits at -80 - 250*i, so rows
		// 0 and 1 land at -80 and -330.
		Trans_Requests.sizeDelta = new Vector2(850f, 60 + 250 * List_Requests.Count);
		for (int i = 0, j = List_Requests.Count; i < j; i++)
		{
			Transform item =(Transform)Instantiate(RequestItem_Prefab, Trans_Requests);
			item.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -80 - 250 * i);
			SingleRequestManager requestItem = item.GetComponent<SingleRequestManager>();
			requestItem.InitRequest(List_Requests[i], isDaily);
			List_RequestManagers.Add(requestItem);
		}
		// Runs after the rows are built because it reads completion from List_RequestManagers.
		RefreshProcesses();
		taskHeight -= 250 * List_Requests.Count;


		// The background follows the same 250-per-request rule on a 200 base, e.g. 700 for 2
		// requests.
		Trans_Bg.sizeDelta = new Vector2(1050f, 200 + 250 * List_Requests.Count);

		List_Rewards = task.RewardList;
		while(List_RewardManager.Count > 0)
		{
			Destroy(List_RewardManager[0].gameObject);
			List_RewardManager.RemoveAt(0);
		}
		for (int i = 0, j = List_Rewards.Count; i < j; i++)
		{
			Transform item = (Transform)Instantiate(RewardItem_Prefab, Trans_Rewards);
			SingleRewardManager rewardItem = item.GetComponent<SingleRewardManager>();
			rewardItem.InitReward(List_Rewards[i]);
			List_RewardManager.Add (rewardItem);
		}
		// Rewards and the claim button share one row 20 above the bottom of the request block.
		taskHeight += 20;
		Trans_Rewards.anchoredPosition = new Vector2(-155f, taskHeight);
		Trans_Claim.anchoredPosition = new Vector2(360f, taskHeight);

		taskHeight -= 180;
		Trans_Task.sizeDelta = new Vector2(1050, -taskHeight);

		taskHeight -= 40;

		// Re-reads the actual position, so a call without PosY keeps whatever Y the card already
		// has.
		FinalPosY = Trans_Task.anchoredPosition.y;
		return taskHeight;
	}


	/// <summary>
	/// Runs as long as the task is daily, ticking once per second; at zero it stays at zero until
	/// RefreshProcesses resyncs it.
	/// </summary>
	IEnumerator refreshTimer(){
		while(isDaily)
		{
			yield return new WaitForSeconds(1f);
			TimeLast--;
			if (TimeLast < 0)
			{
				TimeLast = 0;
			}
			Text_Timer.text = M_Functions.IntToTimeType_Hour(TimeLast);
		}
	}

	/// <summary>
	/// isComplete becomes true only if every request reports full, so a task with no requests
	/// counts as complete. The count tag goes up only on the first change to ClaimReady; the state
	/// check stops repeat calls from counting twice.
	/// </summary>
	public void RefreshProcesses(){
		isComplete = true;
		for (int i = 0, j = List_RequestManagers.Count; i < j; i++)
		{
			if(!List_RequestManagers[i].CheckProcessFull(isDaily))
			{
				isComplete = false;
			}

			// A request is reported to SG_TaskManager as changed only when its data type has both
			// a positive change and a positive current value.
			if(SG_TaskManager.GetInstance().GetTaskDataChange(List_RequestManagers[i].m_request.DataType,isDaily) > 0 
				&& SG_TaskManager.GetInstance().GetTaskData(List_RequestManagers[i].m_request.DataType,isDaily) > 0){
				SG_TaskManager.GetInstance().AddRequestChange(List_RequestManagers[i].m_request);
			}
		}

		if(isComplete && m_task.State != SG_Task_State.ClaimReady){
			m_task.State = SG_Task_State.ClaimReady;
			m_taskManager.RefreshCountTag(1);
		}

		Button_Claim.sprite = sprite_ClaimButton[M_Functions.BoolToInt(isComplete)];
		Text_Claim.color = Color_Text_Claim[M_Functions.BoolToInt(isComplete)];
		Text_Claim.GetComponent<CustomOutline>().effectColor = Color_Claim_outLine[M_Functions.BoolToInt(isComplete)];

		// For daily tasks the countdown is resynced from GetTimeLastToday and its coroutine
		// restarted, so drift from the per-second decrement is dropped.
		if (isDaily)
		{
			TimeLast = M_Functions.GetTimeLastToday();
			Text_Timer.text = M_Functions.IntToTimeType_Hour(TimeLast);
			if(_coTime != null)
			{
				StopCoroutine(_coTime);
			}
			_coTime = refreshTimer();
			StartCoroutine(_coTime);
		}
	}

	//可被点击claim
	public void ClaimButtonClick(){
		//任务检查
		if (!isComplete && !M_Functions.IsTestMod)
		{
			return;
		}

		//一秒内不可重复点击
		if (Common_Expand.isTimeLock("isTaskClaim", 1f))
		{
			return;
		}
		if (!isCanClaim)
		{
			return;
		}

		if(isRemoved){
			return;
		}
		// Set before the popup opens so repeat clicks return early until the card is rebuilt or
		// destroyed.
		isRemoved = true;

		Glb<CommonCode.SndMgr>.Inst.playSnd(Vals.Inst._sndList._btnClick.loaded);

		// Invoked by the popup. It ignores the array it is given and grants from List_Rewards.
		// Gold is added directly unless the MapSence scene is loaded, in which case HeadInMap
		// animates it. Timed rewards pass Count * 60, e.g. 30 becomes 1800. Unknown types are only
		// logged.
		Action<RewardClaimItemData[]> rewardAction = (RewardClaimItemData[] rewardClaimItemData) => {
			for (int i = 0, j = List_Rewards.Count; i < j; i++)
			{
				switch (List_Rewards[i].Type){
					case SG_Task_ReqwardType.Reward_Gold:
					if(!SceneManager.GetSceneByName("MapSence").isLoaded)
					{
						M_GameData.AddPlayerGold(List_Rewards[i].Count);
						Glb<Aux_UnityAndroid>.Inst.umengBonus_Gold(8, List_Rewards[i].Count, "default");
						
					}else{
						HeadInMap.Instance.AddGoldFly(List_Rewards[i].Count, 8);
					}
					break;
					case SG_Task_ReqwardType.Reward_Heart:
					for (int k = 0, l = List_Rewards[i].Count; k < l; k++)
					{
						M_GameData.AddHeart();
					}
					HeadInMap.Instance.checkTime();
					break;
					case SG_Task_ReqwardType.Reward_Tool_Hammer:
					M_GameData.AddTool(M_Tool_Type.Hammer,List_Rewards[i].Count,FENNERA.ResourceItemType.Task);
					break;
					case SG_Task_ReqwardType.Reward_Tool_FlyBroom:
					M_GameData.AddTool(M_Tool_Type.FlyBroom,List_Rewards[i].Count,FENNERA.ResourceItemType.Task);
					break;
					case SG_Task_ReqwardType.Reward_Tool_ExchangeItems:
					M_GameData.AddTool(M_Tool_Type.ExchangeItems,List_Rewards[i].Count,FENNERA.ResourceItemType.Task);
					break;
					case SG_Task_ReqwardType.Reward_Tool_ResetAllItems:
					M_GameData.AddTool(M_Tool_Type.ResetAllItems,List_Rewards[i].Count,FENNERA.ResourceItemType.Task);
					break;
					case SG_Task_ReqwardType.Reward_Tool_MagicCap:
					M_GameData.AddTool(M_Tool_Type.MagicCap,List_Rewards[i].Count,FENNERA.ResourceItemType.Task);
					break;
					case SG_Task_ReqwardType.Reward_FreeHeart:
					M_GameData.SetUnlimitedLivesTimeStamp(List_Rewards[i].Count * 60);
					HeadInMap.Instance.checkTime();
					break;
					case SG_Task_ReqwardType.Reward_FreeTool_Hammer:
					M_GameData.SetToolFreeTimeStamp(M_Tool_Type.Hammer,List_Rewards[i].Count * 60);
					break;
					case SG_Task_ReqwardType.Reward_FreeTool_FlyBroom:
					M_GameData.SetToolFreeTimeStamp(M_Tool_Type.FlyBroom,List_Rewards[i].Count * 60);
					break;
					case SG_Task_ReqwardType.Reward_FreeTool_ExchangeItems:
					M_GameData.SetToolFreeTimeStamp(M_Tool_Type.ExchangeItems,List_Rewards[i].Count * 60);
					break;
					case SG_Task_ReqwardType.Reward_FreeTool_ResetAllItems:
					M_GameData.SetToolFreeTimeStamp(M_Tool_Type.ResetAllItems,List_Rewards[i].Count * 60);
					break;
					case SG_Task_ReqwardType.Reward_FreeTool_MagicCap:
					M_GameData.SetToolFreeTimeStamp(M_Tool_Type.MagicCap,List_Rewards[i].Count * 60);
					break;
					default:
					Debug.LogError("没找到奖励内容：" + List_Rewards[i].Type);
					break;
				}
			}
			
			
			// The tag is decremented and the task is marked complete before m_task moves to the
			// next task, because both steps use the finished task's data.
			m_taskManager.RefreshCountTag(-1);

			SG_TaskManager.GetInstance().SetTaskComplete(m_task.ID,isDaily);
			m_task = m_task.GetNextTask();

			HeadInMap.Instance.UpdateTaskRedPoint();
			
			
			// With no next task, the manager gets the full card height with the removal flag, and
			// the card is destroyed once its scale-to-zero tween ends.
			if(m_task == null)
			{
				m_taskManager.UpdatwNewTaskPos(this, taskHeight,true);
				transform.DOScale(0f, 0.6f).SetEase(RemoveCurve).
				OnComplete(delegate() {
					Destroy(gameObject);
				});
			}else{
				// Otherwise the card collapses to zero height and Y scale, and the rebuild happens
				// in the tween's OnComplete, so the new layout never shows at full size before the
				// grow tween.
				Vector2 size = Trans_Task.sizeDelta;
				size.y = 0;
				Trans_Task.DOScaleY(0f, 0.3f).SetEase(Ease.InSine);
				Trans_Task.DOSizeDelta(size, 0.4f).SetEase(Ease.InSine).
				OnComplete(delegate(){
					// InitTask runs without PosY, so the card keeps its place; if the next task
					// arrives already ClaimReady, its tag count is added back.
					InitTask(m_task, m_taskManager);
					if (m_task.State == SG_Task_State.ClaimReady)
					{
						m_taskManager.RefreshCountTag(1);
					}
				
					// Starts from the collapsed size and grows to the new height. The manager gets
					// lastHeight - taskHeight, e.g. -820 - (-580) = -240.
					Trans_Task.sizeDelta = size;
					size.y = -taskHeight;

					Trans_Task.DOSizeDelta(size, 0.4f).SetEase(Ease.OutSine);
					Trans_Task.DOScaleY(1f, 0.4f).SetEase(Ease.OutSine);
					isRemoved = false;
					m_taskManager.UpdatwNewTaskPos(this, lastHeight - taskHeight, false);
				});
			}
		};

		// Builds one popup entry per reward in list order, so the popup and the grant loop see the
		// same rewards.
		GameObject rewardPopupPrefab = Resources.Load<GameObject>("LevelRes/RewardClaimPopup/RewardClaimPopup");
		GameObject rewardPopup = GameObject.Instantiate<GameObject>(rewardPopupPrefab, Vector3.zero, Quaternion.identity);
			
		RewardClaimItemData[] rewardData = new RewardClaimItemData[List_Rewards.Count];
		for (int i = 0; i < List_Rewards.Count; i++)
		{
			// Heart is the fallback, so types without a case here, such as the ExchangeItems and
			// ResetAllItems tools, are shown as Heart; only gold gets id 8.
			RewardClaimItemType rewardType = RewardClaimItemType.Heart;
			int num = List_Rewards[i].Count;
			int id = 0;
			switch (List_Rewards[i].Type){
				case SG_Task_ReqwardType.Reward_Gold:
				rewardType = RewardClaimItemType.Gold;
				id = 8;
				break;
				case SG_Task_ReqwardType.Reward_Heart:
				rewardType = RewardClaimItemType.Heart;
				break;
				case SG_Task_ReqwardType.Reward_FreeHeart:
				rewardType = RewardClaimItemType.FreeHeart;
				break;
				case SG_Task_ReqwardType.Reward_Tool_Hammer:
				rewardType = RewardClaimItemType.Lollipop;
				break;
				case SG_Task_ReqwardType.Reward_Tool_FlyBroom:
				rewardType = RewardClaimItemType.Rocket;
				break;
				case SG_Task_ReqwardType.Reward_Tool_MagicCap:
				rewardType = RewardClaimItemType.FlyingSaucer;
				break;
				case SG_Task_ReqwardType.Reward_FreeTool_Hammer:
				rewardType = RewardClaimItemType.FreeLollipop;
				break;
				case SG_Task_ReqwardType.Reward_FreeTool_FlyBroom:
				rewardType = RewardClaimItemType.FreeRocket;
				break;
				case SG_Task_ReqwardType.Reward_FreeTool_MagicCap:
				rewardType = RewardClaimItemType.FreeFlyingSaucer;
				break;
				default:
				break;
			}
			rewardData[i] = new RewardClaimItemData(){ type = rewardType, number = num, id = id};
		}
		rewardPopup.GetComponent<RewardClaimPopup>().Init(rewardData, rewardAction, 0.5f, false);
	}

	/// <summary>
	/// Subtracts from FinalPosY, so a negative height moves the card up: FinalPosY -820 with height
	/// -240 tweens to -580.
	/// </summary>
	public void MoveUp(float height){
		FinalPosY -= height;
		Trans_Task.DOAnchorPosY(FinalPosY, 0.4f).SetEase(Ease.InSine);
	}

	public void MoveShake(){
	}

	/// <summary>
	/// Spawns one flying copy per reward icon, 0.2 s apart. The first gets offset -50 and the last
	/// +50, and only the last is given this card. A lone reward gets 0 and this card, and the
	/// middle of three gets 0. It then waits for animIsEnd, grants as rewardAction does with gold
	/// always added directly, and advances the task the same way.
	/// </summary>
	IEnumerator PrizeEffect()
	{
		List<GameObject> flyRewards = new List<GameObject>();
		for (int i = 0; i < List_Rewards.Count; i++)
		{
			flyRewards.Add(Instantiate(taskReward, List_RewardManager[i].transform.position, Quaternion.identity));
			if(i == List_Rewards.Count - 1 && List_Rewards.Count != 1)
			{
				flyRewards[i].GetComponent<TaskReward>().InitFlyReward(List_RewardManager[i].GetIconSprite(), List_RewardManager[i].GetComponent<CanvasGroup>(), 50, this);
			}else if( i == 0 && List_Rewards.Count != 1){
				flyRewards[i].GetComponent<TaskReward>().InitFlyReward(List_RewardManager[i].GetIconSprite(), List_RewardManager[i].GetComponent<CanvasGroup>(), -50, null);
			}else if( List_Rewards.Count == 3 && i == 1)
			{
				flyRewards[i].GetComponent<TaskReward>().InitFlyReward(List_RewardManager[i].GetIconSprite(), List_RewardManager[i].GetComponent<CanvasGroup>(), 0, null);
			}else if( List_Rewards.Count == 1)
			{
				flyRewards[i].GetComponent<TaskReward>().InitFlyReward(List_RewardManager[i].GetIconSprite(), List_RewardManager[i].GetComponent<CanvasGroup>(), 0, this);
			}
			yield return new WaitForSeconds(0.2f);
		}

		while(!animIsEnd)
		{
			yield return null;
		}

		for (int i = 0, j = List_Rewards.Count; i < j; i++)
		{
			switch (List_Rewards[i].Type){
				case SG_Task_ReqwardType.Reward_Gold:
				M_GameData.AddPlayerGold(List_Rewards[i].Count);
				Glb<Aux_UnityAndroid>.Inst.umengBonus_Gold(8, List_Rewards[i].Count, "default");
				break;
				case SG_Task_ReqwardType.Reward_Heart:
				for (int k = 0, l = List_Rewards[i].Count; k < l; k++)
				{
					M_GameData.AddHeart();
				}
				HeadInMap.Instance.checkTime();
				break;
				case SG_Task_ReqwardType.Reward_Tool_Hammer:
				M_GameData.AddTool(M_Tool_Type.Hammer,List_Rewards[i].Count,FENNERA.ResourceItemType.Task);
				break;
				case SG_Task_ReqwardType.Reward_Tool_FlyBroom:
				M_GameData.AddTool(M_Tool_Type.FlyBroom,List_Rewards[i].Count,FENNERA.ResourceItemType.Task);
				break;
				case SG_Task_ReqwardType.Reward_Tool_ExchangeItems:
				M_GameData.AddTool(M_Tool_Type.ExchangeItems,List_Rewards[i].Count,FENNERA.ResourceItemType.Task);
				break;
				case SG_Task_ReqwardType.Reward_Tool_ResetAllItems:
				M_GameData.AddTool(M_Tool_Type.ResetAllItems,List_Rewards[i].Count,FENNERA.ResourceItemType.Task);
				break;
				case SG_Task_ReqwardType.Reward_Tool_MagicCap:
				M_GameData.AddTool(M_Tool_Type.MagicCap,List_Rewards[i].Count,FENNERA.ResourceItemType.Task);
				break;
				case SG_Task_ReqwardType.Reward_FreeHeart:
				M_GameData.SetUnlimitedLivesTimeStamp(List_Rewards[i].Count * 60);
				HeadInMap.Instance.checkTime();
				break;
				case SG_Task_ReqwardType.Reward_FreeTool_Hammer:
				M_GameData.SetToolFreeTimeStamp(M_Tool_Type.Hammer,List_Rewards[i].Count * 60);
				break;
				case SG_Task_ReqwardType.Reward_FreeTool_FlyBroom:
				M_GameData.SetToolFreeTimeStamp(M_Tool_Type.FlyBroom,List_Rewards[i].Count * 60);
				break;
				case SG_Task_ReqwardType.Reward_FreeTool_ExchangeItems:
				M_GameData.SetToolFreeTimeStamp(M_Tool_Type.ExchangeItems,List_Rewards[i].Count * 60);
				break;
				case SG_Task_ReqwardType.Reward_FreeTool_ResetAllItems:
				M_GameData.SetToolFreeTimeStamp(M_Tool_Type.ResetAllItems,List_Rewards[i].Count * 60);
				break;
				case SG_Task_ReqwardType.Reward_FreeTool_MagicCap:
				M_GameData.SetToolFreeTimeStamp(M_Tool_Type.MagicCap,List_Rewards[i].Count * 60);
				break;
				default:
				Debug.LogError("没找到奖励内容：" + List_Rewards[i].Type);
				break;
			}
		}

		HeadInMap.Instance.refreshGold(0f);
		m_taskManager.RefreshCountTag(-1);

		SG_TaskManager.GetInstance().SetTaskComplete(m_task.ID,isDaily);
		m_task = m_task.GetNextTask();

		if(m_task == null)
		{
			m_taskManager.UpdatwNewTaskPos(this, taskHeight,true);
			transform.DOScale(0f, 0.6f).SetEase(RemoveCurve).
			OnComplete(delegate() {
				Destroy(gameObject);
			});
		}else{
			Vector2 size = Trans_Task.sizeDelta;
			size.y = 0;
			Trans_Task.DOScaleY(0f, 0.3f).SetEase(Ease.InSine);
			Trans_Task.DOSizeDelta(size, 0.4f).SetEase(Ease.InSine).
			OnComplete(delegate(){
				InitTask(m_task, m_taskManager);
				if (m_task.State == SG_Task_State.ClaimReady)
				{
					m_taskManager.RefreshCountTag(1);
				}
			
				Trans_Task.sizeDelta = size;
				size.y = -taskHeight;

				Trans_Task.DOSizeDelta(size, 0.4f).SetEase(Ease.OutSine);
				Trans_Task.DOScaleY(1f, 0.4f).SetEase(Ease.OutSine);
				isRemoved = false;
				m_taskManager.UpdatwNewTaskPos(this, lastHeight - taskHeight, false);
			});
		}
		
	}
	#endregion

	private void OnDisable()
	{
		// Stops PrizeEffect by name when the card is disabled, so it cannot grant rewards or
		// advance the task while the card is inactive.
		StopCoroutine("PrizeEffect");
	}
}
