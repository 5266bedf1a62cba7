using System;
using System.Collections.Generic;
using UnityEngine;

// A task as SG_TaskManager reads it from "LevelRes/TaskInfos/quest": its requests and rewards are
// written "ID,Count" and separated by ';' (Str_Requests, Str_Rewards). InitTask builds the lists,
// has SG_TaskManager describe each one, and works out the state and how far the task has come.
// Tasks with ID / 1000 < 20 are daily tasks: their requests count today's data.
public class SG_Task : ScriptableObject
{
    public int ID;
    public int Valid_Level;
    public int Next_Task;
    public string Str_Requests;
    public string Str_Rewards;
    public string Name;
    public SG_Task_State State;
    public float ExecutionRate;
    public List<SG_Task_Request> RequestList = new List<SG_Task_Request>();
    public List<SG_Task_Reward> RewardList = new List<SG_Task_Reward>();

    public void InitTask()
    {
        bool isDaily = ID / 1000 < 20;
        RequestList = new List<SG_Task_Request>();
        foreach (int[] pair in ParsePairs(Str_Requests))
        {
            SG_Task_Request request = new SG_Task_Request() { ID = pair[0], Count = pair[1], isDaily = isDaily };
            SG_TaskManager.GetInstance().PhaseRequestItems(request);
            RequestList.Add(request);
        }
        RewardList = new List<SG_Task_Reward>();
        foreach (int[] pair in ParsePairs(Str_Rewards))
        {
            SG_Task_Reward reward = new SG_Task_Reward() { ID = pair[0], Count = pair[1] };
            SG_TaskManager.GetInstance().PhaseRewardItems(reward);
            RewardList.Add(reward);
        }

        float rate = 0;
        foreach (SG_Task_Request request in RequestList)
        {
            int data = SG_TaskManager.GetInstance().GetTaskData(request.DataType, request.isDaily);
            rate += Mathf.Min(1f, (float)data / request.Count);
        }
        ExecutionRate = rate / RequestList.Count;

        if (SG_TaskManager.GetInstance().GetIsTaskComplete(ID))
        {
            State = SG_Task_State.Complete;
        }
        else
        {
            State = ExecutionRate >= 1f ? SG_Task_State.ClaimReady : SG_Task_State.Normal;
        }
    }

    // The task that follows this one once it is claimed: the next one of its chain that is not yet
    // complete and whose level is reached, or null.
    public SG_Task GetNextTask()
    {
        SG_Task task = Next_Task != 0 ? SG_TaskManager.GetInstance().GetTask(Next_Task) : null;
        while (task != null && task.State == SG_Task_State.Complete && task.Next_Task != 0)
        {
            task = SG_TaskManager.GetInstance().GetTask(task.Next_Task);
        }
        if (task == null || task.State == SG_Task_State.Complete || task.Valid_Level > M_GameData.getLastLevel())
        {
            return null;
        }
        return task;
    }

    private static List<int[]> ParsePairs(string text)
    {
        List<int[]> pairs = new List<int[]>();
        if (string.IsNullOrEmpty(text))
        {
            return pairs;
        }
        foreach (string item in text.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
        {
            string[] parts = item.Split(',');
            pairs.Add(new int[] { int.Parse(parts[0].Trim()), int.Parse(parts[1].Trim()) });
        }
        return pairs;
    }
}

// A request of a task: which data it counts (DataType, set by SG_TaskManager.PhaseRequestItems from
// the ID), how much it needs, its text and icon.
[Serializable]
public class SG_Task_Request
{
    public int ID;
    public string Describe;
    public int Count;
    public SG_TaskDataType DataType;
    public bool isDaily;
    public Sprite Icon;
}

// A reward of a task: its type (set by SG_TaskManager.PhaseRewardItems from the ID), amount and text.
[Serializable]
public class SG_Task_Reward
{
    public int ID;
    public string Describe;
    public int Count;
    public SG_Task_ReqwardType Type;
}

// The icons of the task screens, one Sprite for each request data type and reward type, found by
// the name of that type (the sprite's name).
public class SG_TaskIcons : ScriptableObject
{
    public Sprite[] icons = new Sprite[0];

    public object getFieldValue(string fieldName)
    {
        foreach (Sprite icon in icons)
        {
            if (icon != null && icon.name == fieldName)
            {
                return icon;
            }
        }
        return null;
    }
}
