/*
 * Returns one persistent instance of component T. It uses an existing scene object if one is
 * found, otherwise an instance of a LevelRes prefab named after the type, otherwise a new empty
 * GameObject with T added.
 */
using UnityEngine;
using UnityEngine.Video;
/// <summary>
/// 全局加载器
/// 脚本被创建时，会自动检测该脚本依赖资源是否已存在
/// 如不存在，则加载同名资源，有则直接使用。
/// 提供一个静态属性Inst
/// 每次访问Inst属性，先检测是否已加载，
/// 已加载直接返回，
/// 未加载则加载
/// </summary>
/// <typeparam name="T"></typeparam>
public static class Glb<T> where T : MonoBehaviour
{
    private static T _glbInst = null;
    public static T Inst
    {
        get
        {
            // Unity's null check also treats a destroyed instance as null, so a destroyed one is
            // looked up again.
            if (_glbInst == null)
            {
                //检测--
                _glbInst = UnityEngine.GameObject.FindObjectOfType<T>();
                if (_glbInst == null)
                {
                    string resName = typeof(T).ToString();
                    int cutIndex = resName.LastIndexOf('.');
                    cutIndex++;
                    // Strips the namespace: Demo.Vals becomes Vals and loads LevelRes/Vals. With
                    // no dot, LastIndexOf gives -1, so the cut starts at 0.
                    resName = resName.Substring(cutIndex, resName.Length - cutIndex);
                    resName = "LevelRes/" + resName;
                    //--加载----
                    var resGO = Resources.Load<T>(resName);
                    if (resGO != null)
                    {
                        _glbInst = GameObject.Instantiate(resGO);
                    }
                }
                //----------
                if (_glbInst == null)
                {
                    //没有，则创建该组件
                    string goName = typeof(T).ToString();
                    GameObject go = new GameObject(goName);
                    _glbInst = go.AddComponent<T>();
                }
                GameObject.DontDestroyOnLoad(_glbInst.gameObject);
            }

            return _glbInst;
        }
    }
}
