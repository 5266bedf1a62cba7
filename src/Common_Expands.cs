/*
 * Extension helpers for a Unity game cover several areas: vector rotation, typed reads from
 * XMLNode, arrays, dictionaries and object arrays, Spine animation lengths, random picks, and UI,
 * enum, font and JSON conveniences. Several helpers keep process-wide static dictionaries: per-key
 * timestamps for the time lock and the stopwatch, data attached to GameObjects, cached enum
 * layouts, and cached hard-level flags read from level map resources. Delayed calls run either
 * through a DOTween timer or a per-frame coroutine, chosen by whether the delay argument is a
 * float or an int. GuiEvt turns EventSystem callbacks into C# events, and onGui attaches it to a
 * GameObject on first use.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using System;
using Spine;
using Fenrirel.Language;
using LitJson;

public static class Common_Expand
{
    /// <summary>
    /// Rotates counter-clockwise by a degrees using the standard 2D rotation matrix in double
    /// precision. Example: (1, 0) by 90 gives about (0, 1); cos 90° is not exactly zero in floating
    /// point, so tiny residues can remain.
    /// </summary>
    public static Vector2 rotate(this Vector2 v, float a)
    {
        a *= Mathf.Deg2Rad;
        double xCos = System.Math.Cos(a);
        double xSin = System.Math.Sin(a);
        double r;

        r = v.x * xCos - v.y * xSin;
        double newY = v.x * xSin + v.y * xCos;

        return new Vector2((float)r, (float)newY);
    }

    /// <summary>
    /// Same rotation as rotate, applied to x and y only; z passes through unchanged, so this is a
    /// rotation about the Z axis.
    /// </summary>
    public static Vector3 rotateZ(this Vector3 v, float a)
    {
        a *= Mathf.Deg2Rad;
        double xCos = System.Math.Cos(a);
        double xSin = System.Math.Sin(a);
        double r;

        r = v.x * xCos - v.y * xSin;
        double newY = v.x * xSin + v.y * xCos;

        return new Vector3((float)r, (float)newY, v.z);
    }

    /// <summary>
    /// Parses the node's value for key as a float using the current culture; a null string or text
    /// that TryParse rejects yields defVal.
    /// </summary>
    public static float getVal(this XMLNode node, string key, float defVal)
    {
        string str = node.GetValue(key);
        float val;

        if (float.TryParse(str, out val))
            return val;
        return defVal;
    }

    /// <summary>
    /// Integer counterpart: "12" gives 12, while "12.5" or a null string gives defVal.
    /// </summary>
    public static int getVal(this XMLNode node, string key, int defVal)
    {
        string str = node.GetValue(key);
        int val;

        if (int.TryParse(str, out val))
            return val;
        return defVal;
    }

    public static string getVal(this XMLNode node, string key)
    {
        return node.GetValue(key);
    }

    /// <summary>
    /// Looks the name up in the skeleton data behind this state and returns the animation's
    /// duration; an unknown name throws ArgumentException rather than returning zero.
    /// </summary>
    public static float getDuration(this Spine.AnimationState state, string aniName)
    {
        Spine.Animation animation = state.Data.skeletonData.FindAnimation(aniName);

        if (animation == null)
        {
            throw new System.ArgumentException("Animation not found: " + aniName);
        }

        return animation.duration;
    }

    // 数组随机取一个
    public static T randGet<T>(this T[] list)
    {
        int len = list.Length;
        // An empty array yields default(T), which is null or zero, instead of throwing.
        if (len == 0) return default(T);

        // Range with int arguments excludes the upper bound, so the index stays within 0..len-1.
        int rand = UnityEngine.Random.Range(0, len);
        return list[rand];
    }

    /// <summary>
    /// List version with the same empty-list and index rules as the array overload.
    /// </summary>
    public static T randGet<T>(this List<T> list)
    {
        int len = list.Count;
        if (len == 0) return default(T);

        int rand = UnityEngine.Random.Range(0, len);
        return list[rand];
    }

    /// <summary>
    /// Returns defVal, which is default(T) unless given, when the key is absent.
    /// </summary>
    public static T getVal<T>(this IDictionary<string, T> dict, string key, T defVal = default(T))
    {
        T val;
        if (dict.TryGetValue(key, out val)) return val;

        return defVal;
    }

    public static T getVal<T>(this object[] list, int index, T defVal)
    {
        // Out-of-range indices, including negatives, return defVal.
        if (index < 0 || index > list.Length - 1) return defVal;

        object v = list[index];
        try
        {
            // Primitive and string values are converted to the runtime type of defVal, so an
            // element "5" read with defVal 0 becomes 5; null and non-primitive objects are cast
            // directly. A failed cast or conversion falls back to defVal. This includes a null
            // element read as a value type and a null defVal, whose GetType throws inside the try.
            switch (Convert.GetTypeCode(v))
            {
                case TypeCode.Empty:
                case TypeCode.Object:
                    return (T)v;
                default:
                    return (T)Convert.ChangeType(v, defVal.GetType());
            }
        }
        catch
        {
            return defVal;
        }
    }

    public static bool contains<T>(this T[] list, T val)
    {
        int len = list.Length;

        for (int i = 0; i < len; i++)
        {
            // Comparison calls val.Equals, so val must not be null; array elements may be null.
            if (val.Equals(list[i]))
            {
                return true;
            }
        }

        return false;
    }

    // 时间锁
    private static Dictionary<string, float> _timeLockList = new Dictionary<string, float>(32);
    /// <summary>
    /// Returns true while key is still locked, meaning less than lockTime seconds of real time have
    /// passed since it last unlocked. Otherwise it records the current time and returns false.
    /// Calls during the lock do not extend it. Example with lockTime 1: calls at 10.0, 10.5 and
    /// 11.2 return false, true, false.
    /// </summary>
    public static bool isTimeLock(this string key, float lockTime = 1.0f)
    {
        float lastTime;

        if (!_timeLockList.TryGetValue(key, out lastTime))
        {
            // A key seen for the first time counts as unlocked an hour before startup, so it
            // passes unless lockTime exceeds that hour plus the time since startup.
            lastTime = -3600f;
        }

        float curTime = Time.realtimeSinceStartup;
        float r = curTime - lastTime;

        if (r < lockTime) return true;
        _timeLockList[key] = Time.realtimeSinceStartup;
        return false;
    }

    /// <summary>
    /// Restarts the lock window from now, but only for keys already recorded; unknown keys stay
    /// unlocked.
    /// </summary>
    public static void ResetTimeLock(this string key)
    {
        if (_timeLockList.ContainsKey(key))
        {
            _timeLockList[key] = Time.realtimeSinceStartup;
        }
    }

    public static void logConsole(this object obj, Color color = default(Color), bool cls = false)
    {
        DebugConsole.log(obj, color, cls);
    }

    /// <summary>
    /// Runs func after delayTime seconds, using a DOTween tween of a dummy counter from 0 to 1 as
    /// the timer. The tween is not bound to obj, so on completion it checks whether obj has been
    /// destroyed, through Unity's overloaded null, before calling func.
    /// </summary>
    public static void delayCall(this MonoBehaviour obj, Action func, float delayTime)
    {
        if (func == null || obj == null) return;

        if (delayTime == 0)
        {
            //延时为0时，直接执行，不经过协程，防止2个update的时间差
            func();
            return;
        }

        int timer = 0;

        DOTween.To(() => timer, (int x) =>
        {
            timer = x;
        }, 1, delayTime).OnComplete(() =>
        {
            if (obj == null)
            {
                if (M_Functions.IsTestMod)
                    Debug.Log("dotween 延时对象不在了！");
                return;
            }

            func();
        });
    }

    private static IEnumerator coDelayCall(Action func, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        func();
    }

    /// <summary>
    /// Frame-based overload: an int argument such as the literal 0 resolves here, not to the float
    /// version, and still waits at least one frame. The coroutine runs on obj, so it stops if obj
    /// is disabled or destroyed.
    /// </summary>
    public static void delayCall(this MonoBehaviour obj, Action func, int frameNum)
    {
        if (func == null) return;
        obj.StartCoroutine(coDelayCallFrame(func, frameNum));
    }

    private static IEnumerator coDelayCallFrame(Action func, int frameNum)
    {
        // Values below 1 are raised to 1, so func never runs in the same frame as the call.
        if (frameNum < 1)
            frameNum = 1;
        for (int i = 0; i < frameNum; i++)
            yield return null;

        func();
    }

    /// <summary>
    /// Data attached to GameObjects by setUserdata; entries remain after their object is destroyed
    /// until gc() removes them.
    /// </summary>
    private static readonly Dictionary<GameObject, object> _userDataDict =
        new Dictionary<GameObject, object>(128);
    public static void gc()
    {
        // Iterates over a copy because removing from a dictionary while enumerating it throws;
        // kv.Key == null uses Unity's overloaded equality, which is true for destroyed objects.
        Dictionary<GameObject, object> neoDictionary = new Dictionary<GameObject, object>(_userDataDict);
        foreach (var kv in neoDictionary)
        {
            if (kv.Key == null)
                _userDataDict.Remove(kv.Key);
        }
    }

    /// <summary>
    /// Same conversion rules as the object-array getVal: primitives and strings are converted to
    /// defVal's runtime type and other values are cast. A missing entry or any failure returns
    /// defVal.
    /// </summary>
    public static T getUserdata<T>(this GameObject obj, T defVal)
    {
        object val;

        if (!_userDataDict.TryGetValue(obj, out val))
            return defVal;

        try
        {
            switch (Convert.GetTypeCode(val))
            {
                case TypeCode.Empty:
                case TypeCode.Object:
                    return (T)val;
                default:
                    return (T)Convert.ChangeType(val, defVal.GetType());
            }
        }
        catch
        {
            return defVal;
        }
    }

    /// <summary>
    /// Untyped read: returns the stored object as is, or defVal when obj has no entry.
    /// </summary>
    public static object getUserdata(this GameObject obj, object defVal)
    {
        object val;

        if (!_userDataDict.TryGetValue(obj, out val))
            return defVal;

        return val;
    }

    public static void setUserdata(this GameObject obj, object val)
    {
        // Overwrites any earlier value for obj; the dictionary keeps both referenced until gc()
        // drops a destroyed key.
        _userDataDict[obj] = val;
    }

    public static void setAlpha(this Graphic graphic, float a)
    {
        // Graphic.color returns a struct copy, so it is changed and assigned back.
        var c = graphic.color;
        c.a = a;
        graphic.color = c;
    }

    public static void init<T>(this T[] list, T val)
    {
        int len = list.Length;

        int i;
        for (i = 0; i < len; i++)
        {
            list[i] = val;
        }
    }

    public static void destroy(this GameObject obj)
    {
        UnityEngine.Object.Destroy(obj);
    }

    public static void setLabel(this GameObject obj, string key, string val)
    {
        // key is a child path for Transform.Find; a missing child or a child without Text is
        // silently ignored.
        var trans = obj.transform.Find(key);
        if (trans == null) return;

        Text lbl = trans.GetComponent<Text>();
        if (lbl == null) return;

        lbl.text = val;
    }

    public static void parseWithoutA(this Color newColor, ref Color targetColor)
    {
        // A near-black newColor, with all channels below 0.005, leaves targetColor unchanged;
        // otherwise only RGB is copied and targetColor keeps its alpha.
        if (newColor.r < 0.005f && newColor.g < 0.005f && newColor.b < 0.005f) return;
        
        targetColor.r = newColor.r;
        targetColor.g = newColor.g;
        targetColor.b = newColor.b;
    }

    public static Color getScoreColor(this GameObject itemObj)
    {
        ItemManager itemMgr = itemObj.GetComponent<ItemManager>();
        // Objects without ItemManager use the first colour.
        if (itemMgr == null) return Vals.Inst._floatScoreColors[0];

        M_ItemColor cType = itemMgr.m_Color;
        int cInt = (int)cType;
        // The colour enum value is remapped before indexing: 7 becomes 4, any other value above 6
        // becomes 0, and an index past the end of the table also falls back to entry 0. Example: 7
        // gives entry 4, 9 gives entry 0, and 3 gives entry 3 if the table has at least four
        // entries.
        if (cInt == 7) cInt = 4;
        if (cInt > 6) cInt = 0;
        if (cInt > Vals.Inst._floatScoreColors.Length - 1) return Vals.Inst._floatScoreColors[0];
        return Vals.Inst._floatScoreColors[cInt];
    }

    // 枚举信息
    static Dictionary<Type, Dictionary<int, int>> _enumInfoBuf =
        new Dictionary<Type, Dictionary<int, int>>(32);
    /// <summary>
    /// Builds once per enum type, then reuses, a map from each underlying value to its position in
    /// the order Enum.GetValues returns. Example: {A = 0, B = 5, C = 10} maps 0 to 0, 5 to 1 and 10
    /// to 2. The unboxing cast to int requires an int-based enum.
    /// </summary>
    private static Dictionary<int, int> getEnumInfo(Type eType)
    {
        Dictionary<int, int> info;

        if (!_enumInfoBuf.TryGetValue(eType, out info))
        {
            var values = Enum.GetValues(eType);
            info = new Dictionary<int, int>(values.Length);

            for (int i = 0; i < values.Length; ++i)
            {
                // Members sharing a value collapse into one entry that keeps the later position,
                // so the map counts distinct values.
                info[(int)values.GetValue(i)] = i;
            }

            _enumInfoBuf[eType] = info;
        }

        return info;
    }

    /// <summary>
    /// Counts distinct underlying values of e's enum type, not declared names.
    /// </summary>
    public static int enumCount(this Enum e)
    {
        Type eType = e.GetType();
        var info = getEnumInfo(eType);
        return info.Count;
    }

    public static int enumIndex(this Enum e)
    {
        Type eType = e.GetType();
        var info = getEnumInfo(eType);
        // An enum with no members returns -1.
        if (info.Count < 1) return -1;
        // A value that is not a declared member, such as a cast from an arbitrary int, is absent
        // from the map and the indexer throws KeyNotFoundException.
        return info[Convert.ToInt32(e)];
    }

    // 延时执行时间
    static Dictionary<string, float> _dTimeList = new Dictionary<string, float>(16);
    /// <summary>
    /// Starts a named stopwatch on real time since startup; calling again with the same key
    /// restarts it.
    /// </summary>
    public static void timeStart(this string key)
    {
        _dTimeList[key] = Time.realtimeSinceStartup;
    }

    public static float timeEnd(this string key)
    {
        float val;

        // A key never started leaves val at 0, so the result is the full time since startup.
        _dTimeList.TryGetValue(key, out val);
        float diff = Time.realtimeSinceStartup - val;
        // The elapsed seconds are also printed to the debug console.
        diff.logConsole();

        return diff;
    }

    /// <summary>
    /// Only direct children are touched, and SetActive is skipped where the state already matches.
    /// </summary>
    public static void setChildrenActive(this GameObject obj, bool b)
    {
        Transform trans = obj.transform;
        for (int i = 0, len = trans.childCount; i < len; i++)
        {
            Transform child = trans.GetChild(i);
            if (child.gameObject.activeSelf != b)
                child.gameObject.SetActive(b);
        }
    }

    // 获取游戏语言字体
    public static void SetFont(this Text text)
    {
        // Texts carrying IgnoreLanguageFont keep their font. For language type 0 the text is also
        // raised by a tenth of its font size, and this offset is added again on every call.
        IgnoreLanguageFont ignorFont = text.GetComponent<IgnoreLanguageFont>();

        if (ignorFont == null)
        {
            text.font = LanguageManager.GetInstance().GetGameFont();
            if ((int)LanguageUtil.instance.languageType == 0)
                text.rectTransform.anchoredPosition += Vector2.up * text.fontSize * 0.1f;
        }
    }

    public static void SetFont(this MonoBehaviour obj)
    {
        // The parameterless GetComponentsInChildren returns only Text on active objects, so
        // inactive texts keep their font.
        Text[] textList = obj.GetComponentsInChildren<Text>();

        for (int i = 0, len = textList.Length; i < len; i++)
        {
            SetFont(textList[i]);
        }
    }

    /// <summary>
    /// 是否为难关
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public static bool isHardLevel(this int level)
    {
        // Answers from HardTags when cached. Otherwise it reads resource LevelRes/Maps/<level> and
        // finds the first line starting with HARD; a remaining number of 1 means hard and any
        // other number means not hard, so "HARD 1" caches true. A non-numeric value makes
        // int.Parse throw. Only files with a HARD line are cached; a missing file or no HARD line
        // returns false and is read again next time.
        if (HardTags.ContainsKey(level)) return HardTags[level];
        string prefix = string.Empty;
        TextAsset levelData = Resources.Load("LevelRes/Maps/" + prefix + level) as TextAsset;
        if (levelData == null) return false;
        string content = levelData.text;
        // Splitting on \n alone can leave a trailing \r on each line, which Trim removes from the
        // value.
        string[] lines = content.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0, len = lines.Length; i < len; i++)
        {
            if (lines[i].StartsWith("HARD"))
            {
                string t_val = lines[i].Replace("HARD", string.Empty).Trim();
                if (int.Parse(t_val) == 1)
                {
                    HardTags.Add(level, true);
                }
                else
                {
                    HardTags.Add(level, false);
                }
                return HardTags[level];
            }
        }
        return false;
    }

    /// <summary>
    /// Cache that isHardLevel fills, keyed by level number.
    /// </summary>
    public static Dictionary<int, bool> HardTags = new Dictionary<int, bool>();

    /// <summary>
    /// 为json添加属性（添加属性名:字段）
    /// </summary>
    /// <param name="writer">writer Class</param>
    /// <param name="PropertyName">属性名</param>
    /// <param name="Data">属性字段</param>
    public static void TryWriteProperty(this JsonWriter writer, string PropertyName, object Data)
    {
        // Writes the property name, then Data through ToString as a string value; any exception,
        // such as from a null Data, is logged with the pair instead of thrown.
        try
        {
            writer.WritePropertyName(PropertyName);
            writer.Write(Data.ToString());
        }
        catch
        {
            Debug.LogError("同步数据出错:" + PropertyName + "=>" + Data);  
        }
    }

    /// <summary>
    /// 判断JsonData是否有指定的key
    /// </summary>
    /// <param name="data"></param>
    /// <param name="keyName"></param>
    /// <returns></returns>
    public static object GetJsonData(this JsonData data, string keyName)
    {
        // Returns the stored JsonData for the key, or null when the key is absent.
        if (data.Keys.Contains(keyName))
        {
            return data[keyName];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// 给GUI添加事件监听
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public static GuiEvt onGui(this GameObject obj)
    {
        // Get-or-add keeps one GuiEvt per object, so handlers added through repeated onGui calls
        // accumulate on the same component.
        GuiEvt comp = obj.GetComponent<GuiEvt>();
        if (comp == null)
            comp = obj.AddComponent<GuiEvt>();

        return comp;
    }
}

/// <summary>
/// Overrides EventTrigger's handlers to raise C# events instead; each one passes this GameObject
/// and the event data, and does nothing when no handler is attached.
/// </summary>
public class GuiEvt : EventTrigger
{
    public event Action<GameObject, PointerEventData> dragStart;
    public event Action<GameObject, PointerEventData> drag;
    public event Action<GameObject, PointerEventData> drop;
    public event Action<GameObject, PointerEventData> dragEnd;
    public event Action<GameObject, PointerEventData> click;
    public event Action<GameObject, PointerEventData> clickDown;
    public event Action<GameObject, PointerEventData> enter;
    public event Action<GameObject, PointerEventData> exit;
    public event Action<GameObject, PointerEventData> clickUp;
    public event Action<GameObject, PointerEventData> scroll;
    public event Action<GameObject, BaseEventData> select;
    public event Action<GameObject, BaseEventData> updateSelected;

    public override void OnBeginDrag(PointerEventData eventData)
    {
        if (dragStart != null) dragStart(gameObject, eventData);
    }

    public override void OnDrag(PointerEventData eventData)
    {
        if (drag != null) drag(gameObject, eventData);
    }

    public override void OnDrop(PointerEventData eventData)
    {
        if (drop != null) drop(gameObject, eventData);
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        if (dragEnd != null) dragEnd(gameObject, eventData);
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        if (click != null) click(gameObject, eventData);
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        if (clickDown != null) clickDown(gameObject, eventData);
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        if (enter != null) enter(gameObject, eventData);
    }

    public override void OnPointerExit(PointerEventData eventData)
    {
        if (exit != null) exit(gameObject, eventData);
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        if (clickUp != null) clickUp(gameObject, eventData);
    }

    public override void OnScroll(PointerEventData eventData)
    {
        if (scroll != null) scroll(gameObject, eventData);
    }

    public override void OnSelect(BaseEventData eventData)
    {
        if (select != null) select(gameObject, eventData);
    }

    public override void OnUpdateSelected(BaseEventData eventData)
    {
        if (updateSelected != null) updateSelected(gameObject, eventData);
    }
}
