/*
 * Plays in, out, default and click tween sets on a UI element. Instances also register in a static
 * registry keyed by tag, so whole groups can be animated together. Awake moves the referenced
 * tweens onto this GameObject, hooks the click tweens to clicks and registers the instance.
 * OnDestroy unregisters it. Start plays the in set after a delayed reset. When the in or click
 * sets finish, the default set is replayed.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using CommonCode;
using UnityEngine.Events;
using System;
using UnityEngine.EventSystems;

public class Aux_BtnAni : MonoBehaviour {

    /// <summary>
    /// Maps each tag to its live instances. An empty _tag is stored under "base", so grpIn() with
    /// no argument reaches those instances.
    /// </summary>
    private static Dictionary<string, HashSet<Aux_BtnAni>> _glbList = new Dictionary<string, HashSet<Aux_BtnAni>>(32);
    private static void reg(Aux_BtnAni btnAni) {
        string tag = btnAni._tag.Length > 0 ? btnAni._tag : "base";
        HashSet<Aux_BtnAni> grp;
        _glbList.TryGetValue(tag, out grp);
        if (grp == null) {
            grp = new HashSet<Aux_BtnAni>();
            _glbList[tag] = grp;
        }
        grp.Add(btnAni);
    }
    private static void remove(Aux_BtnAni btnAni)
    {
        string tag = btnAni._tag.Length > 0 ? btnAni._tag : "base";
        HashSet<Aux_BtnAni> grp;
        _glbList.TryGetValue(tag, out grp);
        if (grp == null)
        {
            return;
        }
        grp.Remove(btnAni);
    }

    // public 
    public static void grpIn(string tag = "base", Action endCall = null) {
        HashSet<Aux_BtnAni> grp;
        _glbList.TryGetValue(tag, out grp);
        if (grp == null) {
            return;
        }
        int endCount = 0;

        // The counter is shared by every member's callback. endCall fires once, when the count
        // equals grp.Count at that moment. For example, with three members it fires on the third
        // completion.
        Action cb = () =>
        {
            endCount++;
            if (endCount == grp.Count && endCall != null)
            { // 动画全部播放结束
                endCall();
                
            }
        };
        foreach (var elem in grp)
        {
            // ui_in calls back at once for a member with no in tweens, so those members count
            // immediately.
            elem.ui_in(cb);
        }
    }
    public static void grpOut(string tag = "base", Action endCall = null) {
        HashSet<Aux_BtnAni> grp;
		Common_Expand.logConsole(tag + " out", default(Color), false);
        _glbList.TryGetValue(tag, out grp);
        if (grp == null)
        {
            return;
        }
        int endCount = 0;

        Action cb = () =>
        {
            endCount++;
            if (endCount == grp.Count)
            { // 动画全部播放结束
				Common_Expand.logConsole(tag + " out end", default(Color), false);
                if (endCall != null)
                {
                    endCall();
                }

            }
        };
        foreach (var elem in grp)
        {
            elem.ui_out(cb);
        }
    }
    public static void grpClick(string tag = "base") {
        HashSet<Aux_BtnAni> grp;
        _glbList.TryGetValue(tag, out grp);
        if (grp == null)
        {
            return;
        }
        foreach (var elem in grp)
        {
            // Members with no click tweens ignore this call.
            elem.ui_onClick(null, null);
        }
    }

	// private
	// 需要的动画
	[SerializeField]
	private Tween[] _in;

	[SerializeField]
	private Tween[] _out;

	[SerializeField]
	private Tween[] _default;

	[SerializeField]
	private Tween[] _click;

	[SerializeField]
	private string _tag = string.Empty;
    [SerializeField]
    private bool _autoStart = true;

	void Awake(){
		initTween(_default);
        initTween(_click);
        initTween(_out);
        initTween(_in);
		GuiEvt gc = Common_Expand.onGui(gameObject);
        gc.click += ui_onClick;
        reg(this);
	}
	void OnDestroy() {
        remove(this);
    }
	// Use this for initialization
	void Start () {
		var trans = transform;
		var oriPos = trans.localPosition;
		var oriRot = trans.localRotation;
		var oriScale = trans.localScale;
        // The pose is captured before the delayed call and written back after disableAll. This
        // undoes any change left on the transform by replaying enabled tweens, before the in set
        // starts.
        this.delayCall(()=> { 
            disableAll();
		    trans.localPosition = oriPos;
		    trans.localRotation = oriRot;
		    trans.localScale = oriScale;

            if (_autoStart) {
                ui_in();
            }
        }, 0);
    }

	/// <summary>
	/// A tween that lives on another GameObject is replaced by a copy of the same type on this one,
	/// and the array slot is updated. After this, every call drives only local copies.
	/// </summary>
	void initTween(Tween[] tweenList){
		for(int i = 0; i < tweenList.Length; ++i){
			if(tweenList[i].gameObject != gameObject){
				var tmpTween = gameObject.AddComponent(tweenList[i].GetType()) as Tween;
				tweenList[i].copyTo(tmpTween);
				tweenList[i] = tmpTween;
			}
		}
	}
	List<Tween> _allTween = null;
	/// <summary>
	/// The combined list is built once, on first use, from the arrays as initTween left them. Only
	/// enabled tweens are touched. With reset they are replayed before being disabled.
	/// </summary>
	void disableAll(bool reset = true){
		if(_allTween == null){
			_allTween = new List<Tween>(_in.Length + _out.Length + _default.Length + _click.Length);
			if(_in.Length > 0) _allTween.AddRange(_in);
			if(_out.Length > 0) _allTween.AddRange(_out);
			if(_default.Length > 0) _allTween.AddRange(_default);
			if(_click.Length > 0) _allTween.AddRange(_click);
		}
		foreach(var tween in _allTween){
			if(tween.enabled){
				if(reset) tween.replay();
				tween.enabled = false;
			}
		}
	}

	/// <summary>
	/// True while an in or out set is running. It stays false when ui_in has no in tweens.
	/// </summary>
	bool _inTween = false;
	public bool rInTween{
		get{
			return _inTween;
		}
	}

	public void ui_in(Action endCall = null){
		if(_in.Length > 0){
			_inTween = true;
			int endCount = 0;
			// Counts completions of this call's tweens. After all _in.Length have finished, the
			// default set replays, endCall runs and the flag clears.
			UnityAction cb = ()=>{
				endCount ++;
				if(endCount == _in.Length){ // 动画播放结束
					foreach(var elem in _default){
						elem.replay();
					}
					if(endCall != null) endCall();
					_inTween = false;
				}
			};
			foreach(var elem in _in){
				elem._onEnd.RemoveListener(cb);
				elem._onEnd.AddListener(cb);
				elem.replay();
			}
		} else {
			foreach(var elem in _default){
				elem.replay();
			}
			if(endCall != null)endCall();
		}
	}

	public void ui_out(Action endCall = null){
		// Stops every tween without resetting it, so the out set starts from the current pose.
		disableAll(false);
		if(_out.Length > 0){
			_inTween = true;
			int endCount = 0;
			UnityAction cb = ()=>{
				endCount ++;
				if(endCount == _out.Length){ // 动画播放结束
					if(endCall != null) endCall();
					_inTween = false;
				}
			};
			foreach(var elem in _out){
				elem._onEnd.RemoveListener(cb);
				elem._onEnd.AddListener(cb);
				elem.replay();
			}
		} else if(endCall != null) endCall();
	}

	/// <summary>
	/// The parameters match the click event added in Awake; grpClick passes nulls.
	/// </summary>
	public void ui_onClick(GameObject sender = null, PointerEventData e = null){
		if(_click.Length > 0){
			disableAll(false);
			int endCount = 0;
			// After every click tween finishes, the default set replays. The flag is not set
			// during a click.
			UnityAction cb = ()=>{
				endCount ++;
				if(endCount == _click.Length){ // 动画播放结束
					foreach(var elem in _default){
						elem.replay();
					}
				}
			};
			foreach(var elem in _click){
				elem._onEnd.AddListener(cb);
				elem.replay();
			}
		}
	}
}
