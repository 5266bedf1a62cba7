/*
 * Holds the game's tunable settings on a prefab loaded from Resources. It also defines
 * serializable helper types for numeric ranges, per-color sprite sets, ad gift packs, sound
 * references and skill skeleton data. Other scripts read values through Vals.Inst, which loads the
 * prefab on first access and returns its component without instantiating it, so the values come
 * straight from the asset. Map scripts derive scale factors from ranges here, such as
 * _mapImgScaleRange and _mapCloudBackRange.
 */
using UnityEngine;
using System.Collections.Generic;
using CommonCode;

	[System.Serializable]
	public class ValMinMax
	{
		public	float	_min;
		public	float	_max=1;
		
		public ValMinMax(float min,float max)
		{
			_min=min;
			_max=max;
		}
		
		public float	RandVal{get{return Random.Range(_min,_max);}}
		/// <summary>
		/// Integer Random.Range excludes its upper bound, so the +1 makes the truncated max
		/// reachable. For example, min 1.7 and max 3.2 become Range(1,4), which yields 1, 2 or 3.
		/// </summary>
		public int		RandValI{get{return Random.Range((int)_min,(int)_max+1);}}
		public float	Dis{get{return _max-_min;}}
	}

	[System.Serializable]
	public class BatSprCfg
	{
		public M_ItemColor	_color;
		
		public Sprite	_sprBase;
		public Sprite[]	_sprList;
	}
	
	[System.Serializable]
	public class AdsGiftPack
	{
		public int		_level;
		
		public bool		_hammer;
		public bool		_hand;
		public bool		_rocket;
		public bool		_mirror;
		public bool		_hat;
		public bool		_gold;
		public bool		_unlimitedlife;
		
		/// <summary>
		/// Maps the set flags to reward ids 0 to 6 in field order. A pack with two or three flags
		/// is returned as is. Any other count, including none or all seven, is replaced by three
		/// random ids from 0 to 6. Random entries are removed until three remain, so the survivors
		/// stay in ascending order. Example: only _hammer set gives a count of 1, so the result
		/// could be {1,4,6}.
		/// </summary>
		public List<int> getGiftList()
		{
			List<int>		list=new List<int>();
			if (_hammer){
				list.Add(0);
			}
			if (_hand){
				list.Add(1);
			}
			if (_rocket){
				list.Add(2);
			}
			if (_mirror){
				list.Add(3);
			}
			if (_hat){
				list.Add(4);
			}
			if (_gold){
				list.Add(5);
			}
			if (_unlimitedlife){
				list.Add(6);
			}
			if (list.Count<2||list.Count>3){
				list=new List<int>(new int[]{0,1,2,3,4,5,6});
				int		maxCount=3;
				while(list.Count>maxCount){
					int		randIdx=Random.Range(0,list.Count);
					list.RemoveAt(randIdx);
				}
			}
			
			return list;
		}
	}
	
	[System.Serializable]
	public class SndCfg
	{
		public RefAudioClip	_btnClick;
		public RefAudioClip	_levelEnd;
		public RefAudioClip	_sndHammer;
		public RefAudioClip	_sndMagicRod;
		public RefAudioClip	_sndAlien;
		public RefAudioClip	_sndThrowGold;
		public RefAudioClip	_sndFlyGold;
		public	RefAudioClip	_sndStarGet;
		public	RefAudioClip	_Voice_Haha;
        public	RefAudioClip	_Voice_CollectJungle;
        public	RefAudioClip	_Voice_OpenGift;
        public	RefAudioClip	_GetItemReward;
        
        public	RefAudioClip	_candyShow;
		public	RefAudioClip	_candySwitch;
		
		public	RefAudioClip	_uiLevelEnd;
		public	RefAudioClip	_uiPopupEnd;
		public	RefAudioClip	_uiPopupShow;
	}
	
	public class Vals : MonoBehaviour
	{
		private static Vals _inst;
		/// <summary>
		/// First access loads LevelRes/Vals and caches its component; a missing prefab throws
		/// UnityException.
		/// </summary>
		public static Vals Inst
		{
			get{
				if (_inst==null){
					GameObject rObj=Resources.Load<GameObject>("LevelRes/Vals");
					if (rObj==null){throw new UnityException("no Vals pfb");}
					
					_inst=rObj.GetComponent<Vals>();
				}
				return _inst;
			}
		}

		// 截图起始关，默认1
		public	int				ScreenShotStartLevel = 1;
		
		public	bool			_clearSave;
		public	bool			_isDebug=false;
		public	int				_totalLevelCount;
		
		//----------------MAP-----------
		public	AnimationCurve	_mapImgCurve=new AnimationCurve(
			new Keyframe(0,0),
			new Keyframe(1,1)
			);
		public	ValMinMax		_mapImgScale=new ValMinMax(2,0);
		/// <summary>
		/// Its Dis of 2800 is turned into a reciprocal factor by Map_GiftJoker and Map_LockCloud.
		/// </summary>
		public	ValMinMax		_mapImgScaleRange=new ValMinMax(0,2800);
		
		public	float			_mapCloudDis=400;
		public	float			_mapCloudRandX=1024;
		public	float			_mapCloudPosCurve=6;
		/// <summary>
		/// Read by Map_LockCloud. Above _max the cloud keeps its curved x, between _min and _max it
		/// slides to x=0, and below _min it crosses past 0.
		/// </summary>
		public	ValMinMax		_mapCloudBackRange=new ValMinMax(512,1024);
		public	AnimationCurve	_mapCloudFadeCurve=new AnimationCurve(
			new Keyframe(0,0),
			new Keyframe(1,1)
			);
		public	float			_mapCloudRandImgRate=0.5f;
		public	float			_initStepOffect=1024;
		
		public	float			_mapScrollSpeed;
		
		public	CommonCode.RefGameObject	_lockClouds;
		
		[SerializeField] BatSprCfg[]	_batSprCfg;
		
		public	float			_maxEndLightlingTime=1;
		public	float			_adsVideoAwardDelay;
		public	int				_adVideoMax=5;
		
		public	float			_changeSceneAniScale;

		/// <summary>
		/// Static, so these counters are not stored on the prefab and live only for the running
		/// session.
		/// </summary>
		static	public	int	_playTimes;
		static	public	int	_menuClickTimes;
		
		public	int		_giftAdsLevel;
		public	int		_giftStartLevel;
		public	int		_giftGoldLevel;

		public int _taskStartLevel;

		public int _goldenPigLevel;
		public int _VIPStartLevel;
		public int _dailyBonusStartLevel;
		public int _GoldChestStartLevel;

		public int[]	_toolUnlockLevels;
		public	Sprite[]	_bookSpr;
		
		public	AdsGiftPack[]	_adsGiftPacks;
		
		public	Color[]	_floatScoreColors;
		
		public	SkillManDatas	_skillManData;

		public int goldenPigTotalAmount = 0;
		public int goldenPigBuyAmount = 0;
		public int coinNumPerStar = 0;
		
		public	SndCfg	_sndList;
		
		public PassDoorInfo passDoorInfo;
		public PassLineInfo passLineInfo;
		
		public	Rect		_adIconRect;
		public	bool		haveActivity = true;
		public	bool 		haveActivityEnergy = true;
		public	float		StoneMakeSpeed = 0.2f;

		/// <summary>
		/// Linear search that returns the first config whose _color matches. Later duplicates are
		/// ignored, and no match throws UnityException naming the color.
		/// </summary>
		public BatSprCfg getBatSprCfg(M_ItemColor color)
		{
			BatSprCfg[]		src=_batSprCfg;
			BatSprCfg		rVal=null;
			for(int cLoop=0;cLoop<src.Length;++cLoop){
				if (color==src[cLoop]._color){
					rVal=src[cLoop];
					break;
				}
			}
			
			if (rVal==null){
				throw new UnityException("no spr cfg : "+color);
			}
			
			return rVal;
		}
	}

	[System.Serializable]
	public class SkillManDatas
	{
		public	Spine.Unity.SkeletonDataAsset Data_G;
		public	Spine.Unity.SkeletonDataAsset Data_R;
		public	Spine.Unity.SkeletonDataAsset Data_Y;
	}
