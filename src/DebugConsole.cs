/*
 * Shows the most recent log lines, colored with rich-text tags, in a UI Text on a console spawned
 * from a Resources prefab on first use. The static log and clear calls reach that instance through
 * the lazy Con property. If the prefab's _isOn flag is off, no instance is made and both calls
 * return without effect.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using UnityEngine.UI;

//调试控制台
public class DebugConsole : MonoBehaviour {

    //------------------------------------------ public 
    [SerializeField]
    bool _isOn;
    [SerializeField]
    UnityEngine.UI.Text _log;

    //------------------------------------------ private 
    //static 
    static DebugConsole _con;
    static bool _isInit;
    //nonstatic 
    [SerializeField]
    int _maxLine = 20;

    //============================================ property
    static DebugConsole Con
    {
        // The load runs once. With _isOn off, _con stays null while _isInit becomes true, so it is
        // never retried. A missing prefab throws and leaves _isInit false, so every later call
        // throws again.
        get
        {
            if (!_isInit)
            {
                //消除两次访问问题 
                GameObject go = Resources.Load<GameObject>("LevelRes/DebugConsole");
                if (go == null)
                {
                    throw new UnityEngine.UnityException("no pfb DebugConsole");
                }
                //--
                DebugConsole con = go.GetComponent<DebugConsole>();
                if (con._isOn)
                {
                    GameObject clone_go = GameObject.Instantiate(go) as GameObject;
                    clone_go.name = go.name;
                    _con = clone_go.GetComponent<DebugConsole>();
                }
                //--
                _isInit = true;
            }
            return _con;
        }
    }

    //============================================ system

    void Awake()
    {
        GameObject.DontDestroyOnLoad(gameObject);
    }

    //============================================ static 

    static Queue<string> _logList = new Queue<string>();
    public static void log(object msg, Color color = default(Color), bool cls = false)
    {
        if (Con == null)
        {
            return;
        }
        //--
        if (color.a < 1)
        {
            // default(Color) has alpha 0, so calling without a color, or with any translucent one,
            // gives white.
            color = Color.white;
        }
        int r = (int)(color.r * 255);
        int g = (int)(color.g * 255);
        int b = (int)(color.b * 255);
        int a = (int)(color.a * 255);
        if (cls)
        {
            clear();
        }
        // For example, Color.red (1,0,0,1) becomes ff0000ff.
        string colorStr = string.Format("{0}{1}{2}{3}", r.ToString("x2"), g.ToString("x2"), b.ToString("x2"), a.ToString("x2"));
        string format = string.Format("<color=#{0}>{1}</color>", colorStr, msg.ToString());
        //--
        _logList.Enqueue(format);
        // Keeps at most _maxLine entries. One dequeue is enough because each call adds exactly one
        // entry.
        if (_logList.Count > _con._maxLine)
        {
            _logList.Dequeue();
        }
        StringBuilder builder = new StringBuilder();
        foreach (var item in _logList)
        {
            builder.Append(item).Append('\n');
        }
        // Drops the trailing newline. This needs at least one entry left in the queue, which holds
        // while _maxLine is 1 or more.
        builder.Remove(builder.Length - 1, 1);
        _con._log.text = builder.ToString();
    }

    public static void clear()
    {
        if (Con == null)
        {
            return;
        }
        //--
        _logList.Clear();
        _con._log.text = string.Empty;
    }
}
