/*
 * Runs the end-of-level victory popup. On Start it records the win: best stars, unlocked level,
 * activity progress, analytics and task counters. It then builds the star display and lights the
 * earned stars one by one. Next is revealed in one of two ways: after a short delay, or, when the
 * golden-pig feature applies, only after newly earned stars have been banked into the pig and
 * shown flying into it. The button handlers share _isLocked so only one navigation starts; each
 * spawns a loading canvas that is handed this popup, and LoadLevelScene performs the asynchronous
 * scene load.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using FENNERA;
using CommonCode;

public class PopupManager_Victory : MonoBehaviour {
	/// <summary>
	/// Assigned in Awake, so it refers to the most recently awakened popup.
	/// </summary>
	public static PopupManager_Victory _inst;
	private GameObject Star1;
	private GameObject Star2;
	private GameObject Star3;
	private Transform Part_Level;
	private Transform m_transform;
	private int m_level;
	private AsyncOperation async;
    /// <summary>
    /// Set by Close, Replay and (when hearts remain) Next, and never cleared here, so after one
    /// navigation starts every handler returns immediately.
    /// </summary>
    private bool _isLocked;

    [SerializeField] private Vector3 _starOffset;
    [SerializeField] private Vector3 _starScale;
    [SerializeField] private AudioClip _sndVictory;
    [SerializeField] private GameObject _btnNext;
    [SerializeField] private Text Text_Level;
    [SerializeField] private Text Text_Next;
    [SerializeField] private Image _curtain;

    [SerializeField] private GameObject goldenPig;
    [SerializeField] private GameObject progress;
    [SerializeField] private GameObject fallPoints;
    [SerializeField] private GameObject flyPoint;
    [SerializeField] private Spine.Unity.SkeletonAnimation goldenPigAnimation;
    [SerializeField] private GameObject starPrefab;
    [SerializeField] private AnimationCurve goldenPigMoveCurve;
    [SerializeField] private AnimationCurve goldenPigScaleCurve;
    [SerializeField] private AnimationCurve progressCurve;

    private AdsGiftPack resGift;
    private float oriA;

    /// <summary>
    /// Next stays hidden until ProcessGoldenPig or the golden-pig fly-in reveals it and attaches
    /// ui_btnNext.
    /// </summary>
    private void Awake() {
        _inst = this;
        this.SetFont();
        this.Text_Next.text = LanguageManager.GetInstance().GetGameText(LanguageText.Level_Next);
        this._btnNext.gameObject.SetActive(false);
    }

    private void Start () {
		this.m_level = M_GameData.getMapLevel();
		if (!M_GameData.GetIsInActivity())
		{
			bool flag = Common_Expand.isHardLevel(this.m_level);
			int isHardLevel = M_Functions.BoolToInt(flag);
		}
		else if (M_GameData.GetActivityIndex() == 3)
		{
			bool flag2 = Common_Expand.isHardLevel(this.m_level);
			int isHardLevel2 = M_Functions.BoolToInt(flag2);
		}
		// The stored best is only ever raised: stored 2 and earned 3 saves 3, while earned 1
		// leaves 2.
		int star = (int)LevelManager.Instance.m_UIHeadManager.lightStar;
		if (star > M_GameData.getLevelStar(M_GameData.getMapLevel()))
		{
			M_GameData.setLevelStar(M_GameData.getMapLevel(), star);
		}
		// num is the level after the one just won; it becomes the new last level only when this
		// map level is at or past the current last level, so replaying an older level never moves
		// progress back.
		int num = this.m_level + 1;
		M_GameData.SetWinLevel(this.m_level);
		if (M_GameData.GetIsInActivity() && M_GameData.GetActivityIndex() != 3)
		{
			// Activity levels are reported modulo 100000 under the activity's name; activity index
			// 3 takes the else branch and is reported like a normal level.
			Glb<Aux_UnityAndroid>.Inst.umengLevel(this.m_level % 100000, Aux_UnityAndroid.eUmengLevelState.Win, ((ActivityName)M_GameData.GetActivityIndex()).ToString(), 0);
		}
		else
		{
			Glb<Aux_UnityAndroid>.Inst.umengLevel(this.m_level, Aux_UnityAndroid.eUmengLevelState.Win, "Normal", 0);
		}
		if (!M_GameData.GetIsInActivity())
		{
			M_GameData.FailTimes = 0;
			if (M_GameData.getMapLevel() >= M_GameData.getLastLevel())
			{
				M_GameData.setLastLevel(num);
			}
		}
		else
		{
			switch ((ActivityName)M_GameData.GetActivityIndex())
			{
			case ActivityName.Ice:
			case ActivityName.Pearl:
			{
				// The prize flag is checked against the activity level before it is incremented
				// below, so it fires on winning the exact level named by the next reward entry.
				if (M_GameData.GetActivityLevel() == Activity_Configuration.Inst.activity[M_GameData.GetActivityIndex()].activityReward[M_GameData.GetActivityNextRewardIndex()].level)
				{
					M_GameData.SetActivityTakePrize(true);
				}
				int activityLevel = M_GameData.GetActivityLevel();
				M_GameData.SetActivityLevel(activityLevel + 1);
				M_GameData.SetActivityWin(true);
				break;
			}
			case ActivityName.RichMan:
				M_GameData.SetActivityWin(true);
				PlayerPrefs.SetInt(M_Functions.CompleteLastLevel_RichMan, 1);
				break;
			case ActivityName.Challenge:
				M_GameData.FailTimes = 0;
				M_GameData.setLastLevel(num);
				break;
			}
		}
		// initCanvas must run before coEndProcess and ProcessGoldenPig, since both read Star1 to
		// Star3 and Part_Level, which it looks up.
		this.initCanvas();
		UIMovement.GetInstance().UI_MoveIn_Popup(base.transform.Find("Scaler").gameObject);
		Glb<SndMgr>.Inst.stopBgm(true);
		Glb<SndMgr>.Inst.playSnd(Vals.Inst._sndList._uiLevelEnd.loaded, -1f, 1f);
		base.StartCoroutine(this.coEndProcess(false));
		M_GameData.SetLevelEnd(this.m_level, false);
		// Task counters are fed from the last level, which was possibly just advanced above; the
		// level-pass count is last level minus one.
		SG_TaskManager.GetInstance().SetData(SG_TaskDataType.CollectStar, M_GameData.getTotalStar(M_GameData.getLastLevel()), true);
		SG_TaskManager.GetInstance().SetData(SG_TaskDataType.LevelPass, M_GameData.getLastLevel() - 1, true);
		SG_TaskManager.GetInstance().AddData(SG_TaskDataType.PlayTimes, 1, true);
		SG_TaskManager.GetInstance().PushData(false);

        // Runs after the star count is saved, so the golden-pig check sees this level's result.
        ProcessGoldenPig();
    }

	/// <summary>
	/// With skipStar false this simply waits for lightingAStar to finish.
	/// </summary>
	private IEnumerator coEndProcess(bool skipStar = false)
	{
		if (!skipStar)
		{
			int count = (int)LevelManager.Instance.m_UIHeadManager.lightStar;
			yield return this.lightingAStar(count);
		}
		yield break;
	}

	private void initCanvas()
	{
		this.m_transform = base.transform.Find("Scaler").Find("Scaler");
		this.Part_Level = this.m_transform.Find("Background_Level");
		this.Star1 = this.Part_Level.Find("Stars_lighting").Find("Star1").gameObject;
		this.Star2 = this.Part_Level.Find("Stars_lighting").Find("Star2").gameObject;
		this.Star3 = this.Part_Level.Find("Stars_lighting").Find("Star3").gameObject;
		this.Star1.GetComponent<Image>().enabled = false;
		this.Star2.GetComponent<Image>().enabled = false;
		this.Star3.GetComponent<Image>().enabled = false;
		this.InitLevelInfo();
	}

	/// <summary>
	/// Stars light in order Star1, Star2, Star3, each 0.2 seconds apart after an initial 0.2 second
	/// pause; an n above 3 keeps reusing Star3 as the parent.
	/// </summary>
	private IEnumerator lightingAStar(int n)
	{
		yield return new WaitForSeconds(0.2f);
		LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.EndPop);
		GameObject target = this.Star1;
		int i = 0;
		while (i < n)
		{
			if (i == 1)
			{
				target = this.Star2;
			}
			else if (i == 2)
			{
				target = this.Star3;
			}
			// Each effect is reparented under its star, then given the serialized offset and scale
			// in that star's local space.
			GameObject starE = ScoreManager.Instance.LightingAVictoryStar(Vector2.zero, target.transform.localRotation);
			starE.GetComponent<EvaluateAnim>().setVictoryStar();
			starE.transform.parent = target.transform;
			starE.transform.localPosition = this._starOffset;
			starE.transform.localScale = this._starScale;
			yield return new WaitForSeconds(0.2f);
			i++;
		}
		yield break;
	}

	private void InitLevelInfo()
	{
		string level = string.Empty;
		// Levels above 10000 show only the remainder, so 10025 displays as 25, while exactly 10000
		// shows 10000.
		if (this.m_level > 10000)
		{
			level = (this.m_level % 10000).ToString();
		}
		else
		{
			level = this.m_level.ToString();
		}
		this.Text_Level.text = LanguageManager.GetInstance().GetGameText(LanguageText.Goals_Level) + " " + level;
		int num = LevelManager.Instance.m_scoreInLevel;
        string text = M_Functions.commafy(num);
	}

	public void ui_btnClose(GameObject sender, PointerEventData e)
    {
        // Close navigates to the map through loadLevel without any heart check.
        if (_isLocked) return;
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
        this._isLocked = true;

        loadLevel();           
    }

	public void ui_btnNext(GameObject sender, PointerEventData e)
    {
        if (_isLocked) return;
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);

        // VictoryOut is called before the heart check, so it runs even when the player lacks
        // hearts and the popup stays open.
        M_GamePlay.Instance.VictoryOut();

        M_GameData.UpdateHeart();
        if (M_GameData.getHeart() > 0)
        {
		if (!M_GameData.GetIsInActivity() || M_GameData.GetActivityIndex() == 3)
		{
			Debug.Log(M_GameData.getLastLevel() + " : " + M_GameData.getMapLevel());
			// Only when this win just unlocked the next level (last level equals map level plus
			// one) is the map told to advance to the next level.
			if (M_GameData.getLastLevel() == M_GameData.getMapLevel() + 1)
			{
				M_GameData.setMapLevel_Next(this.m_level);
				M_GameData.setTurnNextLevel(true);
			}
		}
		if (M_GameData.getMapLevel() >= M_GameData.getLastLevel() || M_Functions.IsTestMod)
		{
			if (!M_GameData.GetIsInActivity() || M_GameData.GetActivityIndex() == 3)
			{
				M_GameData.setIsOpenNewLevel(true);
			}
		}
		this._isLocked = true;
		loadLevel();
	}
        else
        {
            Debug.Log("体力不足");
        }
    }

    public void ui_btnReplay(GameObject sender, PointerEventData e)
    {
        if (_isLocked) return;
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);

        this._isLocked = true;
        replay();
        this._isLocked = true;
    }

    /// <summary>
    /// Same as loadLevel but in the replay loading mode with the extra true argument; the loading
    /// canvas gets a reference to this popup.
    /// </summary>
    private void replay()
    {
        GameObject load_obj = Instantiate(M_GamePlay.Instance.LoadingCanvas, Vector2.zero, Quaternion.identity);
		load_obj.GetComponent<LoadingManager>().startLoading(M_LoadingSence.LoadingFromVictory_Replay, true, M_Functions.RandomLoading);
		load_obj.GetComponent<LoadingManager>().m_popupManager_Victory = this;
		
    }

    private void loadLevel()
    {
		GameObject load_obj = Instantiate(M_GamePlay.Instance.LoadingCanvas, Vector2.zero, Quaternion.identity);
        load_obj.GetComponent<LoadingManager>().startLoading(M_LoadingSence.LoadingFromVictory, M_Functions.RandomLoading);
        load_obj.GetComponent<LoadingManager>().m_popupManager_Victory = this;
    }

	/// <summary>
	/// Public entry point that starts the scene load; isReplay picks the level scene, otherwise the
	/// map scene.
	/// </summary>
	public void LoadLevelScene(bool isReplay = false)
	{
		base.StartCoroutine(this.loadSence(isReplay));
	}

    private IEnumerator loadSence(bool isReplay)
    {
		string Name = "MapSence";
		if (isReplay)
		{
			Name = "LevelScene";
		}
        async = Application.LoadLevelAsync(Name);
        // Player data is pushed to the server after the load has started but before it is awaited.
        FENNERA.FENNERAServerHelper.Instance.SetPlayerDataToServer();
        yield return async;
    }

	/// <summary>
	/// The banner is hidden on every destroy; the play counter only advances once the last level is
	/// above 10.
	/// </summary>
	private void OnDestroy()
    {
        Glb<Aux_UnityAndroid>.Inst.showAdBanner(false, true);

        if (M_GameData.getLastLevel() <= 10) return;

        Vals._playTimes ++;
        Debug.Log("次数：" + Vals._playTimes);
        // With last level 20 an interstitial is attempted every second victory, while above 30 it
        // is attempted on every victory. The counter resets whenever the threshold is reached,
        // even if ads are disabled.
        if (Vals._playTimes >=2 || (Vals._playTimes >=1 && M_GameData.getLastLevel() > 30))
        {
            Glb<Aux_UnityAndroid>.Inst.isAdInterPlaying = false;
            if (M_GameData.GetIsPlayAds())
                Glb<Aux_UnityAndroid>.Inst.showAdInter(M_Functions.Event_Count_AdsShow_Inter_LevelPass, "main", null);
            Vals._playTimes = 0;           
        }
    }

    /// <summary>
    /// Waits 2 seconds, then for the delay returned by the gameplay canvas's VictoryOut. Any
    /// failure finding it is swallowed and leaves the delay at 0. The pig then slides in, and the
    /// Next button appears only when that slide completes.
    /// </summary>
    IEnumerator FlyStart(int initialGoldenCoinNum, int previousStarNum, int currentStarNum, int transferedStarNum) 
    {
        yield return new WaitForSeconds(2f);
        float delay = 0f;
        try
        {
            delay = GameObject.Find("GamePlayCanvas").GetComponent<UIHandler_Level>().VictoryOut();
        }
        catch { }
        yield return new WaitForSeconds(delay);
        goldenPig.SetActive(true);
        goldenPigAnimation.state.ClearTrack(0);
        goldenPigAnimation.state.SetAnimation(0, "kongzhu_daiji", true);
        goldenPig.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, -600), 0.4f).
            OnComplete(() => 
            {
                progress.SetActive(true);
                _btnNext.SetActive(true);
                Common_Expand.onGui(_btnNext).click += ui_btnNext;
            });
        
        Text number = progress.GetComponentInChildren<Text>();
        
        goldenPig.transform.localPosition = new Vector3(0, (float)Screen.height, 0);
        // Shows the coin total before this level's stars, for example 20/100.
        number.text = initialGoldenCoinNum.ToString() + "/" + Vals.Inst.goldenPigTotalAmount;
        yield return new WaitForSeconds(1);

        GameObject[] starList = { Star1, Star2, Star3 };
        Vector3 flyPosition = flyPoint.transform.position + Vector3.down * 50;

        float time_gap = 0.6f;
        float time_duration = 0.5f;
        float miniScale = 0.6f;
        int totalGoldenCoin = initialGoldenCoinNum;
        // Indices start at previousStarNum, so with 1 previous star and 2 transferred, Star2 and
        // Star3 fly into the pig. Each arrival adds coinNumPerStar to the counter text.
        for (int  i = previousStarNum; i < previousStarNum + transferedStarNum; i++)
        {
            GameObject copyStar = Instantiate(starPrefab, Part_Level.Find("Stars_lighting").transform);
            copyStar.GetComponent<Canvas>().overrideSorting = true;
            // starList holds three stars, so indices rely on star counts staying within 0 to 3.
            Vector3 originalPosition = starList[i].transform.position;
            copyStar.transform.position = originalPosition;
            Vector3 origialScale = starList[i].transform.localScale;
            copyStar.transform.localScale = origialScale;
            copyStar.transform.rotation = starList[i].transform.rotation;
            Vector3 minimumScaleStar = miniScale * origialScale;
            copyStar.transform.DOMove(flyPosition, time_duration).SetEase(goldenPigMoveCurve);
            copyStar.transform.DOScale(minimumScaleStar, time_duration).SetEase(goldenPigScaleCurve)
                .OnComplete(()=> 
                {
                    copyStar.transform.localScale = Vector3.zero;

                #region Count
                    totalGoldenCoin += Vals.Inst.coinNumPerStar;
                    number.text = totalGoldenCoin.ToString();
                    number.text += "/" + Vals.Inst.goldenPigTotalAmount;
                #endregion

                    progress.transform.DOPunchRotation(new Vector3(0, 0, 5), 0.5f, 10, 1);
                    goldenPigAnimation.state.SetAnimation(0, "kongzhu_shengli", false);
                    Glb<SndMgr>.Inst.playSnd(Vals.Inst._sndList._sndFlyGold.loaded, -1f, 1f);
                });
            yield return new WaitForSeconds(time_gap);
        }

        // The stored coin count was already updated by CalculateTransferCoinNumAndGoldenNum, so
        // this detects a pig filled by this level and switches to the full idle animation.
        if (M_GameData.GetGoldenPigCoinNum() == Vals.Inst.goldenPigTotalAmount) 
        {
            goldenPigAnimation.state.ClearTrack(0);
            goldenPigAnimation.state.SetAnimation(0, "manzhu_daiji2", true);

            // Stars that did not fit still fly to the pig, then jump to one of the first four
            // fallPoints children and are hidden.
            int leftStarNum = currentStarNum - (previousStarNum + transferedStarNum);
            if (leftStarNum > 0) 
            {
                for (int i = previousStarNum + transferedStarNum; i < currentStarNum; i++)
                {
                    GameObject copyStar = Instantiate(starPrefab, Part_Level.Find("Stars_lighting").transform);
                    copyStar.GetComponent<Canvas>().overrideSorting = true;
                    Vector3 different = flyPosition - starList[i].transform.position;

                    Vector3 originalPosition = starList[i].transform.position;
                    copyStar.transform.position = originalPosition;
                    Vector3 origialScale = starList[i].transform.localScale;
                    copyStar.transform.localScale = origialScale;
                    copyStar.transform.rotation = starList[i].transform.rotation;
                    Vector3 minimumScaleStar = miniScale * origialScale;
                    copyStar.transform.DOMove(flyPosition, time_duration).SetEase(goldenPigMoveCurve);
                    copyStar.transform.DOScale(minimumScaleStar, time_duration).SetEase(goldenPigScaleCurve)
                        .OnComplete(() => 
                        {
                            Transform weitingPoint = fallPoints.transform.GetChild(UnityEngine.Random.Range(0, 4));
                            copyStar.transform.DOJump(weitingPoint.position, 500, 1, 0.5f).OnComplete(() =>
                            {
                                copyStar.transform.localScale = Vector3.zero;
                            });
                        });
                    yield return new WaitForSeconds(time_gap);
                }
                
                
            }
        }
        else 
        {
            // A pig that is not full returns to its empty idle animation after the current one
            // ends.
            goldenPigAnimation.state.AddAnimation(0, "kongzhu_daiji2", true, 0);
        }
    }

    /// <summary>
    /// Saves the cumulative coin total star by star while it stays within goldenPigTotalAmount, and
    /// stops at the first star that would overflow. Example: stored 80, 10 per star, limit 100,
    /// starNum 3 saves 90, then 100, then breaks at 110 and returns 2. The save happens before any
    /// animation plays.
    /// </summary>
    private int CalculateTransferCoinNumAndGoldenNum(int starNum) 
    {
        int initialGoldenCoinNum = M_GameData.GetGoldenPigCoinNum();
        int transferedStarNum = 0;
        for (int i = 0; i < starNum; i++)
        {
            int value = (i + 1) * Vals.Inst.coinNumPerStar;
            if ((initialGoldenCoinNum + value) <= Vals.Inst.goldenPigTotalAmount) 
            {
                M_GameData.SetGoldenPigCoinNum(initialGoldenCoinNum + value);
            }
            else 
            {
                break;
            }
            transferedStarNum++;
        }
        return transferedStarNum;
    }

    /// <summary>
    /// previousStarNum comes from saved data for this level, so only stars above that earlier count
    /// are banked.
    /// </summary>
    private void ProcessGoldenPig() 
    {
        goldenPig.SetActive(false);
        int initialGoldenCoinNum = M_GameData.GetGoldenPigCoinNum();
        int currentStarNum = LevelManager.Instance.m_UIHeadManager.lightStar;
        int previousStarNum = M_GameData.GetStarNumPreviousOnLevel();
        // The pig is skipped when it is already full, the feature is not started, no new stars
        // were earned, or its button was destroyed; Next then appears after 0.6 seconds.
        if (initialGoldenCoinNum == Vals.Inst.goldenPigTotalAmount 
            || !M_GameData.GetIsStartGoldenPig() 
            || (currentStarNum - previousStarNum == 0)
            || M_GameData.GetIsDestroyGoldenPigBtn())
        {
            Common_Expand.delayCall(this, () => {
                this._btnNext.SetActive(true);
                Common_Expand.onGui(_btnNext).click += ui_btnNext;
            }, 0.6f);
        }
        else 
        {
            int transferedStarNum = CalculateTransferCoinNumAndGoldenNum(currentStarNum - previousStarNum);
            StartCoroutine(FlyStart(initialGoldenCoinNum, previousStarNum, currentStarNum, transferedStarNum));
        }
    }
}
