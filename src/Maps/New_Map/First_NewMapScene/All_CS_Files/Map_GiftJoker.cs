/*
 * Animates a Spine character jumping onto a target transform. DOTween moves and scales it while a
 * coroutine fades the skeleton alpha by hand.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using Spine.Unity;

public class Map_GiftJoker : MonoBehaviour 
{
	public	Transform				rTrans{get{return _trans;}}
	public	Spine.AnimationState	rState{get{return _ani.state;}}
	
	static	double					_calFactor=-1d;
	
	[SerializeField]
	SkeletonAnimation				_ani;			// assign in prefab
	Transform						_trans;
	MeshRenderer					_render;
	
	Map_BgCloud						_lastStand;
	
	void Awake()
	{
		if (_ani==null){
			_ani=GetComponent<SkeletonAnimation>();
		}
		
		_trans=transform;
		_render=GetComponent<MeshRenderer>();
		
		if (_calFactor<0){
			_calFactor=1f/Vals.Inst._mapImgScaleRange.Dis;
		}
	}
	
	/// <summary>
	/// Reparents under target, then over duration-0.233s moves to local (0,-10), scales to 1 and
	/// fades alpha linearly to fadeColor.a before a 0.2333s wait. Example: duration 1 gives
	/// jumpTime 0.767, fading 1 to 0 at about -1.3 per second. With duration 0.233 or less the loop
	/// never runs and alpha is set at once.
	/// </summary>
	public	IEnumerator	coJumpToPos(Transform target,float duration,float scaleVal,Color fadeColor)
	{
		transform.SetParent(target);
		Vector3		targetPos=target.position;
		
		float		jumpTime=duration-0.233f;
		transform.DOLocalMove(Vector2.down*10f,jumpTime);
		
		scaleVal/=Vals.Inst._mapImgScale._min;
		Vector3		scale=new Vector3(scaleVal,scaleVal,1f);
		transform.DOScale(1f,jumpTime).SetEase(Ease.Linear);
		
		float		curColor=_ani.skeleton.a;
		float		colorDis=(fadeColor.a-curColor)/jumpTime;
		
		while(jumpTime>0){
			curColor+=colorDis*Time.deltaTime;
			wColor=curColor;
			
			jumpTime-=Time.deltaTime;
			
			yield return null;
		}
		
		wColor=fadeColor.a;
	
		yield return new WaitForSeconds(0.2333f);
	}
	
	public	Map_BgCloud	wLastStand{set{_lastStand=value;}}
	
	public	float			wColor
	{
		set
		{
			_ani.skeleton.a=value;
		}
	}
}
