// The stand-in's state is global, as Unity's is: the tests run one at a time, each from a clean
// state, with the host's scene builders and prefabs installed.
using System.Collections;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : System.IDisposable
{
    // The exceptions that the game logged while the test ran (Unity's player loop logs and goes on).
    readonly System.Collections.Generic.List<string> exceptions = new System.Collections.Generic.List<string>();

    protected GameTest()
    {
        // The engine is reset first so that the scene builders install into the fresh state and
        // the statics are cleared after it.
        Engine.Reset();
        Scenes.Install();
        ClearGameStatics();
        // The handler is added after setup, so only exceptions logged while the test runs count.
        Application.logMessageReceived += OnLog;
    }

    void OnLog(string condition, string stackTrace, LogType type)
    {
        // Only LogType.Exception is collected; errors and warnings the game logs do not fail a
        // test here.
        if (type == LogType.Exception)
            exceptions.Add(condition + "\n" + stackTrace);
    }

    // A test fails when the game logged an exception while it ran.
    public void Dispose()
    {
        // The event is static, so without removing the handler it would keep collecting into this
        // test's list during later tests.
        Application.logMessageReceived -= OnLog;
        Assert.True(exceptions.Count == 0, string.Join("\n", exceptions));
    }

    // A touch on a button: the event system hands the click to what the game registered on it.
    protected static void Press(GameObject go)
    {
        // The click goes straight to the object's handlers with no raycast, so a button hidden
        // behind a popup still receives it.
        ExecuteEvents.Execute(go, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
    }

    // A touch, then the frame in which the game answers it.
    protected static void Click(GameObject go)
    {
        Press(go);
        Engine.Frame();
    }

    // The object at a path under a popup or screen.
    protected static GameObject Part(Component c, string path)
    {
        return c.transform.Find(path).gameObject;
    }

    protected static T Popup<T>() where T : Object
    {
        return Object.FindObjectOfType<T>();
    }

    // The game's statics that outlive a scene (as they outlive it in Unity) and that Engine.Reset does not know:
    // Common_Expand's button locks, the pre-level items chosen for the next level (the level-start popup
    // clears them as it opens; a level opened without it reads them), and the daily bonus that a level
    // allows on the map (M_GamePlay.Awake sets it), the energy activity's popup that a level's Play asks the map
    // for (PopupManager sets it), and M_GameData's singletons (SG_TaskManager's unsaved
    // task counts among them), whose holder Engine.Reset destroys.
    static void ClearGameStatics()
    {
        ((IDictionary)typeof(Common_Expand).GetField("_timeLockList", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        ((IDictionary)typeof(M_GameData).GetField("m_SingletonMap", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        // A new array of four, one flag per pre-level item, all false.
        M_GameData.m_PreItemUse = new bool[4];
        M_GameData.CanDailyBonusShow = false;
        M_GameData.SetIsOpenActvivtyEnergyPopup(false);
    }
}
