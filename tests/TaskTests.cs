using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Tasks (SG_TaskManager over LevelRes/TaskInfos): play counts toward today's tasks; on the map the
// task button opens the board (TaskManager), where a done task's claim gives its rewards and the task
// leaves the board; the next day the daily tasks and their counts start again.
public class TaskTests : MapTest
{
    static SG_TaskManager Tasks
    {
        get { return SG_TaskManager.GetInstance(); }
    }

    // In a level (M_GamePlay is there), the play adds to a task's count as a win does.
    static void PlayInALevel(SG_Task_Request request)
    {
        SceneManager.LoadScene("LevelScene");
        Engine.Frame();
        // The request's own count is added, exactly enough to finish the task.
        Tasks.AddData(request.DataType, request.Count, true);
        Tasks.PushData(false);
    }

    static SingleTaskManager[] Rows()
    {
        return Popup<TaskManager>().GetComponentsInChildren<SingleTaskManager>();
    }

    static bool Done(SingleTaskManager row)
    {
        // A row is done when its claim button shows the "claimButton1" sprite.
        return row.transform.Find("Task/Button_Claim").GetComponent<Image>().sprite.name == "claimButton1";
    }

    static void ClaimRow(SingleTaskManager row)
    {
        Click(row.transform.Find("Task/Button_Claim").gameObject);
    }

    [Fact]
    public void PlayCountsTowardATaskClaimingGivesItsRewardsAndANewDayBringsItBack()
    {
        // One level past the task start level, tasks are open; Single() also requires exactly one
        // daily task with one gold reward.
        M_GameData.setLastLevel(Vals.Inst._taskStartLevel + 1);
        SG_Task task = Tasks.GetTasks(SG_TaskType.Daily_Normal).Single();
        Assert.Equal(SG_Task_ReqwardType.Reward_Gold, task.RewardList.Single().Type);
        PlayInALevel(task.RequestList.Single());

        OpenMap(1f);
        int gold = M_GameData.GetPlayerGold();
        Click(Hud("Scaler/Task").gameObject);
        Engine.Run(1f);
        // Two rows: the task just played is done, the other is not.
        Assert.Equal(2, Rows().Length);
        SingleTaskManager done = Rows().Single(Done);
        SingleTaskManager notDone = Rows().Single(r => !Done(r));

        ClaimRow(notDone);   // not done yet: nothing to claim
        Assert.Null(Popup<RewardClaimPopup>());

        ClaimRow(done);
        ClaimRewards();
        Engine.Run(2f);
        Assert.Equal(gold + task.RewardList[0].Count, M_GameData.GetPlayerGold());
        Assert.True(Tasks.GetIsTaskComplete(task.ID));
        // The claimed task leaves both the board and the daily list.
        Assert.Single(Rows());
        Assert.Empty(Tasks.GetTasks(SG_TaskType.Daily_Normal));

        // a new day brings the daily task and its count back
        SG_Task_Request request = task.RequestList.Single();
        // Taken before the day changes, to compare with the all-time count after the reset.
        int total = Tasks.GetTaskData(request.DataType, false);
        Assert.True(total >= request.Count);
        PlayerPrefs.SetInt("todaysDate", PlayerPrefs.GetInt("todaysDate") - 1);   // the refresh hour has passed
        SG_Task today = Tasks.GetTasks(SG_TaskType.Daily_Normal).Single();
        Assert.Equal(SG_Task_State.Normal, today.State);
        Assert.False(Tasks.GetIsTaskComplete(task.ID));
        Assert.Equal(0, Tasks.GetTaskData(request.DataType, true));
        Assert.Equal(total, Tasks.GetTaskData(request.DataType, false));   // the all-time count is kept
    }

    [Fact]
    public void AtTheTaskLevelItsNewItemFliesToTheHudsTaskButtonAndTheBoardOpens()
    {
        M_GameData.setLastLevel(Vals.Inst._taskStartLevel);   // a win has opened the task level
        M_GameData.setTurnNextLevel(true);
        M_GameData.setIsOpenNewLevel(true);
        BackFromALevelWithTodaysBonusTaken();
        OpenMap(2f);
        // The task button stays hidden until the activity popups close and the new item's flight
        // has ended.
        Assert.False(Hud("Scaler/Task").gameObject.activeSelf);

        CloseTheActivityPopups();
        Engine.Run(6f);
        Assert.True(Hud("Scaler/Task").gameObject.activeSelf);
        Assert.NotNull(Popup<TaskManager>());
        Assert.True(M_GameData.IsTaskOpen);
        bool closed = false;
        Popup<TaskManager>().InitCallBacks(() => closed = true);   // as the map's chain hands on its next step
        Click(Popup<TaskManager>().transform.Find("Scaler/Button_Close").gameObject);
        Engine.Run(2f);
        Assert.True(closed);
        Assert.Null(Popup<TaskManager>());

        // Not returning from a won level, the map shows the button but does not open the board
        // itself.
        M_GameData.setTurnNextLevel(false);   // back on the map: the board waits for the task button
        OpenMap(2f);
        Assert.True(Hud("Scaler/Task").gameObject.activeSelf);
        Assert.Null(Popup<TaskManager>());
        Assert.Empty(errors);
    }
}
