/*
 * Queues coroutines under a name and runs them in sequence. FlowTaskManager keeps one FlowTasks
 * per name and is found once through M_GameData and cached. DoTasks yields each queued IEnumerator
 * in turn, so a caller running it as a coroutine steps through them in order.
 */
using UnityEngine;
using System.Collections;
using FlowTask;
using System.Collections.Generic;

public class FlowTaskManager : MonoBehaviour
{
    public static FlowTaskManager Instance {
		get{
            if (_instance == null) {
                _instance = (FlowTaskManager)M_GameData.getInstance("FlowTaskManager");
			}
			return _instance;

		}
	}
    Dictionary<string, FlowTasks> Dic_Flows = new Dictionary<string, FlowTasks>();

    static FlowTaskManager _instance = null;

    public void AddTask(string Name, IEnumerator Task) {
        if (!Dic_Flows.ContainsKey(Name))
        {
            Dic_Flows.Add(Name, new FlowTasks());
        }
        Dic_Flows[Name].AddTask(Task);
	}

    /// <summary>
    /// An unknown name yields nothing and ends at once.
    /// </summary>
    public IEnumerator DoTasks(string Name) {
        if (Dic_Flows.ContainsKey(Name))
        {
			yield return Dic_Flows[Name].DoTasks();
		}
	}

}

namespace FlowTask
{
	public class FlowTasks : MonoBehaviour
	{
		List<IEnumerator> List_Tasks = new List<IEnumerator>();

		public string FlowName = "DefaultFlow";


		public void AddTask(IEnumerator Task)
		{
			List_Tasks.Add(Task);
		}

		public void CleanTasks()
		{
			List_Tasks.Clear();
		}

		public IEnumerator DoTasks()
		{
			// The count is read once, so tasks added during a run wait for the next run.
			for (int j = 0, n = List_Tasks.Count; j < n; j++)
			{
				yield return List_Tasks[j];
			}
		}
	}
}
