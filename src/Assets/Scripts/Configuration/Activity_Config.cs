/*
 * Serializable data rows for timed activities and energy activities, kept in arrays on
 * Activity_Configuration, which is loaded lazily from a prefab under Resources. Each Activity row
 * holds an unlock level, a duration in hours, a level count, a map folder and reward steps tied to
 * levels. Each ActivityEnergy row holds per-level lists of typed item rewards.
 */
using UnityEngine;

[System.Serializable]
public class ActivityEnergy
{
	[Header("活动名字")]
	public string name;

	[Header("解锁活动的关卡")]
    public int unlockLevel;

	[Header("总关卡")]
	public int totalLevel;

	[Header("持续时间(小时)")]
    public float duration;

    [Header("这个是活动奖励")]
    public ActivityEmergyRewards[] activityEnergyReward;


}

[System.Serializable]
public class ActivityEmergyRewards
{
	[Header("关卡预制道具")]
    public ActivityEnergyItem[] activityEnergyItems;
}

[System.Serializable]
public class ActivityEnergyItem
{
	public ActivityEnergyItemType type;

	public int number;
}

[System.Serializable]
public class Activity
{
	public int unlockLevel;

	[Header("持续时间(小时)")]
    public float duration;

    [Header("这个数量是关卡数")]
    public int activityLevelNum;

    [Header("关卡地图存放文件夹名字")]
    public string floderName;

    [Header("有多少套地图")]
    public int mapGroupNum;

    [Header("这个数量是活动奖励的次数")]
    public ActivityRewards[] activityReward;

}

[System.Serializable]
public class ActivityRewards
{
	[Header("一次奖励的内容")]
    public ActivityReward[] activityReward;

	[Header("在第几关领奖")]
	public int level;
}

[System.Serializable]
public class ActivityReward
{
	public ActivityRewardType type;

	public int number;
}




public class Activity_Configuration : MonoBehaviour
{

    private static Activity_Configuration _inst;

    /// <summary>
    /// On first access this loads LevelRes/Activity_Configuration and reads the component from that
    /// prefab without creating an instance. If the prefab is missing it throws UnityException, and
    /// later calls return the cached reference.
    /// </summary>
    public static Activity_Configuration Inst
    {
        get
        {
            if (_inst == null)
            {
                GameObject obj = Resources.Load<GameObject>("LevelRes/Activity_Configuration");
                if (obj == null)
                {
                    throw new UnityException("no Activity_Configuration pfb");
                }
                _inst = obj.GetComponent<Activity_Configuration>();
            }
            return _inst;
        }
    }

	[Header("这个数量是活动数量")]
    public Activity[] activity;

	[Header("这个数量是活力活动数量")]
    public ActivityEnergy[] _activityEnergy;


}
