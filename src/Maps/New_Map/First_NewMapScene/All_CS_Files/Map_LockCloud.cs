using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Map_LockCloud : MonoBehaviour
{
	static	double	_calFactor=-1d;
	static	double	_posCalFactor=-1d;
	static	double	_posXCalFactor=-1d;
	static	double	_posXEndFactor=-1d;
	
	Transform		_trans;
	Vector3			_startPos;
	Vector3			_rPos;
	Vector3			_rScale=new Vector3(1f,1f,1f);
	
	MeshRenderer[]	_renderList;
	
	void Awake()
	{
		_trans=transform;
		
		// These static factors are shared by every instance and computed once, with a negative
		// value marking them unset; computing them needs Vals.Inst to load.
		if (_calFactor<0){
			_calFactor=1f/Vals.Inst._mapImgScaleRange.Dis;
		}
		
		if (_posCalFactor<0){
			_posCalFactor=1d/2800d;
		}
		
		if (_posXCalFactor<0){
			_posXCalFactor=1f/Vals.Inst._mapCloudBackRange.Dis;
		}
		
		if (_posXEndFactor<0){
			_posXEndFactor=1f/Vals.Inst._mapCloudBackRange._min;
		}
		
		_renderList=GetComponentsInChildren<MeshRenderer>();
		
		Common_Expand.SetFont(Text_Describe);
		Text_Describe.text=LanguageManager.GetInstance().GetGameText(LanguageText.NewChapter);
	}
	
	void Start()
	{
		_startPos=_trans.localPosition;
		m_canvas.overrideSorting=true;
	}
	
	void Update()
	{
		if (MapsManager._inst==null){
			return;
		}
		
		double		scrollY=MapsManager._inst.getScrollY();
		double		cloudLeaveY=scrollY+2800d;
		double		startToLeaveDis=_startPos.y-cloudLeaveY;
		
		if (startToLeaveDis>-1000d){
			setChildrenActive(false);
			return;
		}
		
		// Trace with scrollY 0 and start y 1000: the leave line is 2800 and the distance 1800.
		// That gives fadeVal 0.643 and, with exponent 6, a curve value of about 0.071, so y is
		// about 2800-128-198 = 2474.
		if (startToLeaveDis>-3000d){
			setChildrenActive(true);
			
			startToLeaveDis=-startToLeaveDis;
			double		fadeVal=startToLeaveDis*_posCalFactor;
			double		imgCurveVal=Mathf.Pow((float)fadeVal,Vals.Inst._mapCloudPosCurve);
			
			_rPos.y=(float)cloudLeaveY-128f;
			_rPos.y=_rPos.y-(float)(2800*imgCurveVal);
			
			double	dyPos=_rPos.y-scrollY;
			if (dyPos>Vals.Inst._mapCloudBackRange._max){
				_rPos.x=(float)(_startPos.x*imgCurveVal);
			}
			else
			if (dyPos>Vals.Inst._mapCloudBackRange._min){
				double		org=_startPos.x*imgCurveVal;
				// Goes from 0 at _max to 1 at _min, so x slides from the curved value down to 0.
				double		line2BoardVal=1-(dyPos-Vals.Inst._mapCloudBackRange._min)*_posXCalFactor;
				double		line2BoardCurveVal=Mathf.Pow((float)line2BoardVal,1.2f);
				_rPos.x=(float)(org-org*line2BoardCurveVal);
			}
			else{
				double		org=_startPos.x*imgCurveVal;
				// Below _min the cloud overshoots to the opposite side, reaching -20% of the
				// curved x when dyPos is 0.
				org*=0.2;
				
				double		line2BoardVal=(dyPos)*_posXEndFactor;
				double		line2BoardCurveVal=Mathf.Pow((float)line2BoardVal,2);
				
				_rPos.x=(float)(-org+org*line2BoardCurveVal);
			}
			
			_rPos.z=_rPos.y*0.001f;
			
			_trans.localPosition=_rPos;
		}
		
		else{
			setChildrenActive(false);
			return;
		}
	}
	
	////////////////////////////////////////////////////////////
	public	void	setChildrenActive(bool b)
	{
		int		childCount=_trans.childCount;
		for(int i=0;i<childCount;++i){
			Transform	childTrans=_trans.GetChild(i);
			// Only differing children are changed, so the per-frame calls skip redundant
			// SetActive.
			if (childTrans.gameObject.activeSelf!=b){
				childTrans.gameObject.SetActive(b);
			}
		}
	}
	////////////////////////////////////////////////////////////
	#region inEditor
	[SerializeField] UnityEngine.UI.Text Text_Describe;
    [SerializeField] Canvas m_canvas;
    #endregion
    
    #region 解锁新关卡出现云雾，标志解锁title 2020.3.29
    public void CloudOut()
    {
    	Text_Describe.DOFade(0, 2.4f).SetEase(Ease.InQuad).OnComplete(() => {
    		Destroy(this.gameObject);
    	});
    }
    #endregion
}
