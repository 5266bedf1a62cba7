/*
 * Drives the task panel. InitCallBacks stores the hide and show callbacks, animates the panel in,
 * and waits for the list container to become active before RefreshProcess builds it.
 * RefreshProcess merges the daily normal, daily hard and growth tasks into one list. It creates
 * one SingleTaskManager row per task, stacking the rows by the height each one returns. Rows call
 * back through UpdatwNewTaskPos and RefreshCountTag when they change. TaskProcessShow plays
 * progress cards for changed requests, and it shares processLock with CloseBtnClick so the panel
 * can't close during them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;


public class TaskManager : MonoBehaviour
{
    [SerializeField]
    private GameObject m_Scaler;
    [SerializeField]
    private RectTransform Trans_ButtonTask;
    [SerializeField]
    private RectTransform Trans_CountTag;
    [SerializeField]
    private RectTransform Trans_UITask;
    [SerializeField]
    private RectTransform Trans_Details;
    [SerializeField]
    private RectTransform Trans_Tasks;
    [SerializeField]
    private Transform Task_Prefab;
    [SerializeField]
    private UnityEngine.UI.Text Text_Next;
    
    List<SG_Task> ListAllTask = new List<SG_Task>();
    /// <summary>
    /// Running vertical offset for stacking rows; it starts at -80 on each refresh and grows by
    /// every InitTask return.
    /// </summary>
    float Panel_Height = 0;
    List<SG_Task> list_Task_Daily_Normal = new List<SG_Task>();
    List<SG_Task> list_Task_Daily_Hard = new List<SG_Task>();
    List<SG_Task> list_Task_Growth = new List<SG_Task>();
    List<SingleTaskManager> list_SingleTaskManagers = new List<SingleTaskManager>();
    TaskState m_state;

    public bool isCanClick = true;
    /// <summary>
    /// Count of tasks in the ClaimReady state, rebuilt on refresh and adjusted by callers through
    /// RefreshCountTag.
    /// </summary>
    int CountReadyClaimTask = 0;

    Action _ShowCallBack;
    Action _HideCallBack;
    [SerializeField]
    private GameObject _guideCanvas;

    #region TaskShow
    [SerializeField]
    GameObject TaskProcess;
    int changeIndex = 0;
    [SerializeField]
    AnimationCurve _MoveCurve;
    [SerializeField]
    AnimationCurve _ScaleCurve;
    #endregion

    private void Awake()
    {
    }

    /// <summary>
    /// 初始化各种数值
    /// </summary>
    /// <param name="hideCallBack"></param>
    /// <param name="showCallBack"></param>
    public void InitCallBacks(Action hideCallBack = null, Action showCallBack = null)
    {
        _HideCallBack = hideCallBack;
        _ShowCallBack = showCallBack;
        if (m_Scaler != null)
        {
            UIMovement.GetInstance().UI_MoveIn(m_Scaler);
        }
        StartCoroutine(_coActivie());
    }

    /// <summary>
    /// Polls once per frame. If the container never becomes active, the list is never built.
    /// </summary>
    System.Collections.IEnumerator _coActivie()
    {
        while (!Trans_Tasks.gameObject.activeInHierarchy)
        {
            yield return null;
        }
        RefreshProcess();
    }

    public void RefreshCountTag(int countChange = 0)
    {
        // Hides the tag once the count is zero or below; a positive count leaves the tag as it is.
        CountReadyClaimTask += countChange;
        if (CountReadyClaimTask > 0)
        {
        }
        else
        {
            Trans_CountTag.gameObject.SetActive(false);
        }
    }

    void initTasks(List<SG_Task> list)
    {
        // With no tasks, the Text_Next message fades in from transparent over 1.5 s instead of
        // rows.
        if (list.Count < 1)
        {
            Text_Next.gameObject.SetActive(true);
            Color col = new Color32(197,7,79,255);
            col.a = 0;
            Text_Next.color = col;
            Text_Next.DOFade(1, 1.5f);
        }
        else
        {
            Text_Next.gameObject.SetActive(false);
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].State == SG_Task_State.ClaimReady)
                {
                    CountReadyClaimTask++;
                }
                Transform trans = Instantiate(Task_Prefab, Trans_Tasks.transform);
                SingleTaskManager manager = trans.GetComponent<SingleTaskManager>();
                list_SingleTaskManagers.Add(manager);
                // Each row is laid out at the current offset and returns how much the offset
                // grows.
                Panel_Height += manager.InitTask(list[i], this, Panel_Height);
            }
        }
    }

    private void RefreshProcess()
    {
        // Destroys the rows of the previous build so repeated refreshes don't stack rows.
        while (list_SingleTaskManagers.Count > 0)
        {
            Destroy(list_SingleTaskManagers[0].gameObject);
            list_SingleTaskManagers.RemoveAt(0);
        }
        Panel_Height = -80;
        CountReadyClaimTask = 0;
        list_Task_Daily_Normal = SG_TaskManager.GetInstance().GetTasks(SG_TaskType.Daily_Normal);
        list_Task_Daily_Hard = SG_TaskManager.GetInstance().GetTasks(SG_TaskType.Daily_Hard);
        list_Task_Growth = SG_TaskManager.GetInstance().GetTasks(SG_TaskType.Growth);
        ListAllTask.Clear();

        // Daily normal tasks are merged first, then daily hard, then growth.
        AddTaskInOrder(list_Task_Daily_Normal);
        AddTaskInOrder(list_Task_Daily_Hard);
        AddTaskInOrder(list_Task_Growth);
        initTasks(ListAllTask);

        // Content height is at least 2040: a total of -1500 becomes -2000, giving 2040, while
        // -2600 gives 2640.
        if (Panel_Height > -2000)
        {
            Panel_Height = -2000;
        }
        Trans_Tasks.sizeDelta = new Vector2(1050, -Panel_Height + 40);
        for (int i = 0; i < list_SingleTaskManagers.Count; i++)
        {
            list_SingleTaskManagers[i].RefreshProcesses();
        }

        // A zero delta only hides the tag if no task is ready to claim.
        RefreshCountTag();
    }

    /// <summary>
    /// 将任务按执行率从大到小排序
    /// </summary>
    /// <param name="subList"></param>
    void AddTaskInOrder(List<SG_Task> subList)
    {
        for (int i = 0, listCount = subList.Count; i < listCount; i++)
        {            
            // A task already merged from an earlier list is skipped, so it gets one row.
            if (ListAllTask.Contains(subList[i])) continue;

            ListAllTask.Add(subList[i]);            
            SG_Task curTask = subList[i];
            for (int j = ListAllTask.Count - 2; j >= 0; j--)
            {
                // 从大排到小
                if (curTask.ExecutionRate >= ListAllTask[j].ExecutionRate)
                {
                    ListAllTask[j + 1] = ListAllTask[j];
                    ListAllTask[j] = curTask;
                }
            }
        }        
    }

    /// <summary>
    /// 刷新任务的位置
    /// </summary>
    /// <param name="manager">本次刷新位置的任务源头</param>
    /// <param name="height">任务偏移的距离</param>
    /// <param name="isRemove">是否需要移除本次的任务</param>
    public void UpdatwNewTaskPos(SingleTaskManager manager, float height, bool isRemove = true)
    {
        // Walks from the last row back to the given one, moving each later row up by height;
        // earlier rows stay put. If the manager isn't listed, every row moves.
        for (int i = list_SingleTaskManagers.Count-1; i >= 0 ; i--)
        {
            if (list_SingleTaskManagers[i].Equals(manager))
            {
                if( isRemove)
                    list_SingleTaskManagers.RemoveAt(i);
                break;
            }
            list_SingleTaskManagers[i].MoveUp(height);
        }
        // The content grows by height over 0.6 s, but only while more than one row remains.
        if(list_SingleTaskManagers.Count > 1)
            Trans_Tasks.DOSizeDelta(Trans_Tasks.sizeDelta + Vector2.up * height, 0.6f);

        //如果没有任务了
        if (list_SingleTaskManagers.Count < 1)
        {
            // With the last row gone, the empty message fades in after 0.5 s.
            this.delayCall(() => {
                Text_Next.gameObject.SetActive(true);

                Color col = new Color32(197, 7, 79, 255);
                col.a = 0;
                Text_Next.color = col;
                Text_Next.DOFade(1, 1.5f);
            },0.5f);
        }
    }

    /// <summary>
    /// 任务图标飞入主按钮
    /// </summary>
    /// <param name="taskIcon"></param>
    public void UnlockTask(Transform taskIcon)
    {
        float time = 0.75f;
        // The main button stays hidden until the icon arrives.
        Trans_ButtonTask.gameObject.SetActive(false);
        this.delayCall(() => {            
            taskIcon.SetParent(Trans_ButtonTask.parent);
            taskIcon.GetComponent<RectTransform>().DOPivotY(0.5f, time);
            taskIcon.DOScale(Vector2.one * 1.5f, time).SetEase(_ScaleCurve);
            // Catmull-Rom path from the icon through a point 160 units below it to the main
            // button, so the icon dips before rising.
            Vector3[] tweens = new Vector3[3]{
                taskIcon.position,
                taskIcon.position + Vector3.down * 160,
                Trans_ButtonTask.position
            };            
            taskIcon.DOPath(tweens, time, PathType.CatmullRom).SetEase(_MoveCurve).OnComplete(() => {
                // After arrival the icon shrinks away and the button pops back from scale 0 with
                // an overshoot.
                taskIcon.DOScale(0, 0.3f).SetEase(Ease.InBack).OnComplete(() => {
                    Trans_ButtonTask.gameObject.SetActive(true);
                    Trans_ButtonTask.localScale = Vector3.zero;
                    Trans_ButtonTask.DOScale(Vector2.one, 0.3f).SetEase(Ease.OutBack).OnComplete(() => {
                    });
                });                
            });
        }, 0.001f);
    }

    /// <summary>
    /// 今天是否展示过，而且不是与活动合并的这种情况
    /// </summary>
    public void FirstShowToday()
    {
        M_GameData.IfHasShowTaskToday = true;
    }

    bool processLock = false;
    public void TaskProcessShow()
    {
        bool HasTaskConmplete = false;
        processLock = true;
        var list_Request = SG_TaskManager.GetInstance().ListRequestChange;
        for (int i = 0; i < list_Request.Count; i++)
        {
            var go = Instantiate(TaskProcess, Trans_ButtonTask);
            // The list index picks each card's slot and group delay; any card that reaches its
            // goal sets the completion flag.
            if(go.GetComponent<SingleTaskProcess>().initTaskProcess(list_Request[i], i))
            {
                HasTaskConmplete = true;
            }
        }

        // Waits for the last group: 4 requests give 4 / 3 * 3 + 2 = 5 s with integer division, the
        // 3 s group spacing plus the 2 s a card stays. It then clears the change data, reports to
        // MapsManager after 0.5 s and releases the lock after 0.7 s.
        this.delayCall(()=> {
            SG_TaskManager.GetInstance().TaskData_DataChange = new int[] { };
            SG_TaskManager.GetInstance().ListRequestChange = new List<SG_Task_Request>();
            this.delayCall(() => { MapsManager._inst.TaskShowEnd(HasTaskConmplete); },0.5f);

            this.delayCall(() => {
                processLock = false;
            }, 0.7f);
        }, list_Request.Count / 3 * 3 + 2);
    }

    public void CloseBtnClick()
    {
        // The lock is never released here because the panel is destroyed 0.9 s later.
        if (processLock) return;
        processLock = true;
        for (int i = 0; i < list_SingleTaskManagers.Count; i++)
        {
            // Stops every row from claiming during the move-out.
            if(list_SingleTaskManagers != null)list_SingleTaskManagers[i].isCanClaim = false;
        }
        UIMovement.GetInstance().UI_MoveOut(m_Scaler);
        this.delayCall(() => {
            if(_HideCallBack != null)_HideCallBack();
            Destroy(this.gameObject);
        },0.9f);
        
    }
}
