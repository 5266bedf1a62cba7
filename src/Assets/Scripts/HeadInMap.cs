/*
 * Runs the map screen's top bar: the gold count, the heart count with its refill or unlimited-life
 * countdown, buttons that spawn the shop, more-lives and special-offer prefabs, the golden-pig
 * button and a flying-coin effect. Start looks up the child objects, wires click handlers and
 * calls checkTime, which chooses between the unlimited-life timer and the heart display. Update
 * then counts m_time down and calls checkTime again once it passes zero, and a resume from pause
 * re-syncs the same way. coGoldFly writes the new gold to saved data at once, while the label
 * counts up as each coin lands.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HeadInMap : MonoBehaviour
{
    //----------移动到 头部晶体相关----------
    public static HeadInMap Instance = null;
    public static Vector2 _goldSize = new Vector2(400f,200f);
    /// <summary>
    /// Rough screen-ratio estimate used until the first Update replaces it; on a 1080x1920 portrait
    /// screen the factor is 1, giving (318-768, -333+1024) = (-450, 691).
    /// </summary>
    public static Vector2 _goldPos = new Vector2(318, -333) + new Vector2(-768, 1024 * (1f * Screen.height / Screen.width / 1920 * 1080));
    public static Vector2 _goldUpPos = new Vector2(318, -109) + new Vector2(-768, 1024 * (1f * Screen.height / Screen.width / 1920 * 1080));

    //-------------------------------------
    public GameObject GetMore;

    public GameObject m_SpecialOffer;

    public GameObject Shop;

    public GameObject GetGoldenPigCanvas;

    private Transform m_head;

    /// <summary>
    /// Countdown in seconds, 1800 at start; checkTime and ShowHeart overwrite it from saved data.
    /// </summary>
    private float m_time = 30 * 60;

    [SerializeField] private Text m_Gold;

    [SerializeField] private Text m_heart;

    [SerializeField] private Text m_Timer;

    [SerializeField] private Text _timerFullTxt;

    private Transform m_transform;
    
    private float m_timeStamp;

    /// <summary>
    /// 0 means under an hour of unlimited life is left, 1 under a day, 2 a day or more; only 0 lets
    /// Update rewrite the timer text each frame.
    /// </summary>
    private int TimeUnit;

    /// <summary>
    /// When false, Update neither counts down nor rewrites the timer; ShowHeart sets it false when
    /// hearts are full.
    /// </summary>
    private Boolean isTimerStart = true;

    private GameObject LifeUnlimitedImage;

    private GameObject AddHeart_Image;

    private GameObject AddGold;

    private GameObject AddHeart;

    private Image m_Message_Img;
    private Image m_Message_Img_Button;
    private Transform m_MessageItems;
    private Transform m_HideButton;
    private Transform m_ShowButton;
    private Transform m_lockedInfo;
    private Transform m_Panel_Message;
    private Transform m_Panel_College;
    private GameObject m_Msg_Count;
    private GameObject m_LockedButton;
    private GameObject m_MessageButton;
    private GameObject m_NoMsgText;
    private GameObject m_Curtain;
    private GameObject m_Shadow;
    private GameObject m_Panels;
    private Vector2 m_origMsgButtonPos;
    private Vector2 m_origClgButtonPos;

    private Color m_Message_Background = new Color(174f / 255f, 135f / 255f, 219f / 255f);
    private Color m_Message_N_Mix = new Color(137f / 255f, 126f / 255f, 145f / 255f);

    private Color m_Color_Msg_Count_P = new Color(208f / 255f, 248f / 255f, 253f / 255f);
    private Color m_Color_Msg_Count_N = new Color(147f / 255f, 140f / 255f, 164f / 255f);
    private Color m_Color_Msg_Table_P = new Color(1, 38f / 255f, 153f / 255f);
    private Color m_Color_Msg_Table_N = new Color(123f / 255f, 43f / 255f, 120f / 255f);
    private Color m_Color_Button_P = new Color(92f / 255f, 54f / 255f, 180f / 255f);
    private Color m_Color_Button_N = new Color(52f / 255f, 47f / 255f, 105f / 255f);
    private bool isMessegeButtonActive = true;

    private Text m_Text_Locked;
    private Text m_Text_LockedDiscribe;
    private Text m_Text_Msg_Count;
    private Text m_TitleName;

    private int LockState = 0;

    private ArrayList m_MessagesManagers = new ArrayList();

    private float Scale;

    private int Index_Anim = 0;

    public GameObject SpecialOfferButton;

    //------------------------
    public RectTransform _heartTrans;
    public RectTransform _goldTrans;
    public RectTransform _goldImgTrans;

    public GameObject _goldPig;
    /// <summary>
    /// Static, so the real gold and heart positions are captured only by the first Update of the
    /// whole run, even across scene loads and new instances.
    /// </summary>
    private static bool _init = false;
    [SerializeField] private AnimationCurve goldenPigButtonCurve;
    [SerializeField] private AnimationCurve goldenPigButtonScaleAppear;
    [SerializeField] private AnimationCurve goldenPigButtonRotApear;

    [SerializeField] private GameObject _FlyGold;

    [SerializeField] private AnimationCurve _FlyGoldCurve;

    public GameObject _taskImgGo;

    private bool _isPanelIn = false;

    [SerializeField]
    private AnimationCurve _MoveCurve;
    [SerializeField]
    private AnimationCurve _ColorCurve;
    [SerializeField]
    private AnimationCurve _ScaleCurve;
    /// <summary>
    /// Holds the running coGoldFly so that a new AddGoldFly can stop the previous one.
    /// </summary>
    private IEnumerator _coGoldFly;
    //------------------------
    void Awake()
    {
        Instance = this;
    }
    // Use this for initialization
    void Start()
    {
        m_transform = transform.Find("Scaler");
        // For a 1080x2160 screen this gives 2160/1080*1080/1920 = 1.125.
        Scale = 1f * Screen.height / Screen.width / 1920 * 1080;
        m_head = m_transform.Find("Head");
        m_Gold.text = M_GameData.GetPlayerGold().ToString();
        // Each Find must succeed; a missing child along Heart/Heart_Image/Image returns null and
        // the next call throws.
        LifeUnlimitedImage = m_head.Find("Heart").Find("Heart_Image").Find("Image").gameObject;
        m_timeStamp = PlayerPrefs.GetFloat("TimeStamp", 0);
        refreshSpecialOffer();
        AddHeart_Image = m_head.Find("Heart").Find("Add_button").gameObject;
        AddGold = m_head.Find("Golds").gameObject;
        AddHeart = m_head.Find("Heart").gameObject;
        addListener(AddGold);
        addListener(AddHeart);
        // This repeats the registration refreshSpecialOffer may already have made; onClick is
        // assigned rather than added to, so the handler is not doubled.
        addListener(SpecialOfferButton);
        // Must run after the heart objects above are found, since both of its branches toggle
        // LifeUnlimitedImage and AddHeart_Image.
        checkTime();

        if (M_GameData.GetIsStartGoldenPig())
        {
            InitializeGoldenPig();
        }
        else
        {
            _goldPig.SetActive(false);
        }
    }

    /// <summary>
    /// Hides the offer button, then shows it only while M_GameData.rwHasCheapOffer is true.
    /// </summary>
    void refreshSpecialOffer() {
        SpecialOfferButton.SetActive(false);
        if (M_GameData.rwHasCheapOffer) {
            SpecialOfferButton.SetActive(true);
            addListener(SpecialOfferButton);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Replaces the static estimates above with the actual world positions of the gold and
        // heart widgets.
        if (!_init) {
            _goldSize = _goldTrans.sizeDelta;
            _goldPos = _goldTrans.position;
            _goldUpPos = _heartTrans.position;
            _init = true;
        }
        if (isTimerStart)
        {
            m_time -= Time.deltaTime;
            // On expiry the counter resets to 1800, and checkTime re-reads the life state from
            // saved data.
            if (m_time < 0)
            {
                m_time = 30 * 60;
                checkTime();
            }

            // Minutes and seconds without zero padding: m_time 605.3 becomes 605 and shows as
            // "10:5". For TimeUnit 1 and 2, the text checkTime set stays until the next checkTime.
            if (TimeUnit == 0 && isTimerStart)//分
            {
                m_Timer.text = ((int)m_time / 60) + ":" + ((int)m_time % 60);
            }
        }
    }

    void OnApplicationPause(bool PauseState)
    {
        if (PauseState == false)
        {
            // On resume the timers are re-read from saved data; any exception from that refresh is
            // swallowed.
            try
            {
                checkTime();
            }
            catch { }
        }
    }

    public void checkTime()
    {
        if (M_GameData.IsLifeUnlimited())
        {
            m_heart.gameObject.SetActive(false);
            LifeUnlimitedImage.SetActive(true);
            AddHeart_Image.SetActive(false);
            var timeLeft = M_GameData.GetLifeUnlimitedTime();
            _timerFullTxt.gameObject.SetActive(false);
            m_Timer.gameObject.SetActive(true);
            m_Timer.text = timeLeft;
            isTimerStart = true;
            int totalSeconds = M_GameData.GetLifeUnlimitedTimeLeft();
            // Sets how long until the next refresh: under an hour the full remainder counts down;
            // under a day m_time is the seconds to the next minute boundary; beyond that, to the
            // next hour boundary. With 7265 seconds left, 7265 % 60 = 5, so checkTime runs again
            // after about 5 seconds and rewrites the text from GetLifeUnlimitedTime.
            if (totalSeconds < 3600)
            {
                m_time = totalSeconds;
                TimeUnit = 0;
            }
            else if (totalSeconds < 3600 * 24)
            {
                m_time = totalSeconds % 60;
                TimeUnit = 1;
            }
            else
            {
                m_time = totalSeconds % 3600;
                TimeUnit = 2;
            }
        }
        else
        {
            ShowHeart();
        }
    }

    private void ShowHeart()
    {
        m_heart.gameObject.SetActive(true);
        LifeUnlimitedImage.SetActive(false);
        // UpdateHeart is called first so getHeart reads the count after that update.
        M_GameData.UpdateHeart();
        int curHeart = M_GameData.getHeart();

        // Only exactly 5 counts as full: the countdown stops and the localized Full text replaces
        // the timer. Any other count, including more than 5, shows the getTimer countdown and the
        // add button.
        if (curHeart == 5)
        {
            m_Timer.gameObject.SetActive(false);
            _timerFullTxt.gameObject.SetActive(true);
            _timerFullTxt.text = LanguageManager.GetInstance().GetGameText(LanguageText.Full);
            isTimerStart = false;
            AddHeart_Image.SetActive(false);
        }
        else
        {
            m_Timer.gameObject.SetActive(true);
            _timerFullTxt.gameObject.SetActive(false);
            isTimerStart = true;

            m_time = M_GameData.getTimer();

            m_Timer.text = ((int)m_time / 60) + ":" + ((int)m_time % 60);
            AddHeart_Image.SetActive(true);
        }

        m_heart.text = curHeart.ToString();
    }

    /// <summary>
    /// A positive delay reads the gold total when the delayed call fires, not when this is called;
    /// a zero or negative delay updates the label now.
    /// </summary>
    public void refreshGold(float timeDelay =0f) {
        if (timeDelay > 0)
        {
            Common_Expand.delayCall(this, () => {
                m_Gold.text = M_GameData.GetPlayerGold().ToString();
            }, timeDelay);
        }
        else {
            m_Gold.text = M_GameData.GetPlayerGold().ToString();
        }
    }

    private void addListener(GameObject m_obj)
    {
        EventTriggerListener.Get(m_obj).onClick = OnButtonClick;
    }

    private void OnButtonClick(GameObject go)
    {

        // The click sound plays for every click, including the ones ignored below.
        Glb<CommonCode.SndMgr>.Inst.playSnd(Vals.Inst._sndList._btnClick.loaded);
        if (go == m_Curtain)
        {
            PanelMoveOut();
        }
        else
        {
            // While getIsOpenNewLevel is true, all buttons other than the curtain are ignored.
            if(M_GameData.getIsOpenNewLevel())
                return;
            if (go == AddGold)
            {
                Instantiate(Shop, Vector2.zero, Quaternion.identity);
            }
            else if (go == AddHeart)
            {
                // During unlimited life the heart button does nothing.
                if (M_GameData.IsLifeUnlimited())
                {
                    return;
                }
                else
                {
                    Instantiate(GetMore, Vector2.zero, Quaternion.identity);
                }
            }
            else if (go == m_LockedButton)
            {
                switch (LockState)
                {
                    case 0:
                        break;
                    case 1:
                        break;
                    case 2:
                        break;
                    default:
                        break;
                }
            }
            else if (go == SpecialOfferButton)
            {
                Instantiate(m_SpecialOffer, Vector2.zero, Quaternion.identity);
            }
        }
    }

    public void onBtnMsg()
    {
        if (_isPanelIn)
        {
            PanelMoveOut();
            return;
        }
    }

    private void FbLoginCallBack(String result)
    {

        if (result == M_Functions.Success)
        {
        }
    }

    private void PanelMoveIn()
    {

    }

    private void PanelMoveOut()
    {

    }

    private IEnumerator hidePanel(float time)
    {
        yield return new WaitForSeconds(time * 0.8f);
        m_Curtain.SetActive(false);
        m_Shadow.SetActive(false);
        m_Panels.SetActive(false);
        setMessegeButtonActive(true);
        _isPanelIn = false;
    }

    private void setMessegeButtonActive(bool TorF)
    {
        // The early return keeps the 50-unit shift from being applied twice: each change of state
        // moves the button once, left when active and right when inactive.
        if (isMessegeButtonActive == TorF)
            return;
        isMessegeButtonActive = TorF;
        if (TorF)
        {
            m_Message_Img.color = Color.white;
            m_Message_Img_Button.color = m_Color_Button_P;
            m_MessageButton.transform.localPosition += Vector3.left * 50;
        }
        else
        {
            m_Message_Img.color = m_Message_N_Mix;
            m_Message_Img_Button.color = m_Color_Button_N;
            m_MessageButton.transform.localPosition += Vector3.right * 50;
        }
    }

    public void ClearData()
    {
        // Wipes every saved PlayerPrefs key, then after 0.1 s starts loading scene index 1.
        PlayerPrefs.DeleteAll();
        Common_Expand.delayCall(this, () =>
        {
            Application.LoadLevelAsync(1);
        }
        , 0.1f);
    }

    public Vector2 GetHeartPos() {
        // World position of the heart text, with z dropped by the Vector2 conversion.
        return m_heart.transform.position;
    }

    //-----------------------------移到 头部晶体相关-----------------------------

    private void InitializeGoldenPig() {
        // Unless saved data marks the button destroyed, refreshes its label and bar, then picks an
        // idle animation. An exact match with the total starts the looping jump; any other count,
        // including one above the total, starts the bobbing coroutine.
        if (!M_GameData.GetIsDestroyGoldenPigBtn())
        {
            SetInformation();
            if (M_GameData.GetGoldenPigCoinNum() == Vals.Inst.goldenPigTotalAmount)
            {
                GoldenPigJump();
            }
            else
            {
                StartCoroutine(GoldenPigMove());
            }


        }
        else {
            Destroy(_goldPig);
        }
    }

    private void SetInformation() {
        if (M_GameData.GetGoldenPigCoinNum() >= Vals.Inst.goldenPigTotalAmount)
        {
            _goldPig.GetComponentInChildren<Text>().text = "FULL";
            RectTransform fill = _goldPig.transform.GetChild(0).Find("fill").GetComponent<RectTransform>();
            fill.sizeDelta = new Vector2(240,fill.sizeDelta.y);
        }
        else {
            _goldPig.GetComponentInChildren<Text>().text = M_GameData.GetGoldenPigCoinNum().ToString() + "/" + Vals.Inst.goldenPigTotalAmount.ToString();
            float temp = (1f * M_GameData.GetGoldenPigCoinNum()) / Vals.Inst.goldenPigTotalAmount;
            float a = 40f;
            // Bar width is 240 at full. Otherwise it is a 40-unit minimum, present once any coins
            // exist, plus 200 scaled by the ratio: 30 of 100 gives 40 + 200 * 0.3 = 100, and 0
            // coins gives 0.
            float width =  (temp > 0 ? a : 0) + (240 - a) * temp; 
            RectTransform fill = _goldPig.transform.GetChild(0).Find("fill").GetComponent<RectTransform>();
            fill.sizeDelta = new Vector2(width, fill.sizeDelta.y);
        }
    }

    private IEnumerator GoldenPigMove() {
        Debug.Log("move");
        // The start position is captured once, so each cycle offsets from the same base and the
        // bob does not drift.
        Vector3 originalPosition = _goldPig.transform.localPosition;
        float offsetPosition = 10;
        float offsetScale = 0.03f;
        // Endless two-second cycle: a one-second tween raises val from 0 to 1, growing the pig by
        // 3% and lifting it 10 units, and a second tween brings it back. It ends only when the
        // coroutine or the object stops.
        while (true) {
            DOTween.To(() => 0, (float val) =>
            {
                _goldPig.transform.localScale = new Vector3(1f + offsetScale * val, 1f + offsetScale * val, 0);
                _goldPig.transform.localPosition = originalPosition + new Vector3(0, offsetPosition * val, 0);
            }, 1, 1);
            yield return new WaitForSeconds(1);
            DOTween.To(() => 1, (float val) =>
            {
                _goldPig.transform.localScale = new Vector3(1f + offsetScale * val, 1f + offsetScale * val, 0);
                _goldPig.transform.localPosition = originalPosition + new Vector3(0, offsetPosition * val, 0);
            }, 0, 1);
            yield return new WaitForSeconds(1);
        }

    }

    private void GoldenPigJump() {
        // Scales toward 1.1 over 3 s, shaped by goldenPigButtonCurve, and restarts forever.
        _goldPig.transform.DOScale(1.1f, 3).SetEase(goldenPigButtonCurve).SetLoops(-1);
    }

    public void ClickGoldenPigBtn() {
        Instantiate(GetGoldenPigCanvas, Vector2.zero, Quaternion.identity);
    }

    public void DestroyGoldenPigBtn(float delayTime = 0f) {
        Common_Expand.delayCall(this, () =>
        {
            // Kills tweens on the transform, such as the jump loop, before the shrink so they do
            // not fight over scale.
            _goldPig.transform.DOKill();
            // Shrink, fade and rotation run together over 0.5 s; the pig is destroyed when the
            // shrink finishes.
            _goldPig.transform.DOScale(0, 0.5f).OnComplete(()=> {
                Destroy(_goldPig);
            });
            MyDotweenAdd.FadeTo(_goldPig, 0.0f, 0.5f, Ease.InCirc);
            _goldPig.transform.DORotate(Vector2.left, 0.5f);
        }, delayTime);
    }

    public void UnlockGoldPig(Transform _pigIcon)
    {
        float duration = 0.8f;
        // Reparented under the pig's parent so it flies alongside the pig.
        _pigIcon.SetParent(_goldPig.transform.parent);
        _pigIcon.GetComponent<RectTransform>().DOPivotY(0.5f, duration);//移动中心点
        _pigIcon.DOScale(Vector2.one * 2, duration).SetEase(_ScaleCurve);
        _pigIcon.GetComponent<Image>().DOFade(0, duration).SetEase(_ColorCurve);
        // Curved path through three points: the icon's start, a point 80 units below it, and the
        // pig. On arrival the pig appears.
        Vector3[] path = new Vector3[3];
        path[0] = _pigIcon.position;
        path[2] = _goldPig.transform.position;
        path[1] = path[0] + Vector3.down * 80;
        _pigIcon.DOPath(path, duration, PathType.CatmullRom, PathMode.Full3D).SetEase(_MoveCurve).OnComplete(()=>GoldenPigFirstAppear());
    }

    public void GoldenPigFirstAppear() {
        Debug.Log("first appear");
        float duration = 0.5f;
        _goldPig.SetActive(true);
        SetInformation();
        _goldPig.transform.localScale = Vector3.zero;
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.GetItemReward);
        // After the pop-in, InitializeGoldenPig starts the idle animation and ClickGoldenPigBtn
        // opens the golden-pig canvas.
        _goldPig.transform.DOScale(new Vector3(1, 1, 0), duration).SetEase(goldenPigButtonScaleAppear).OnComplete(()=> {
            InitializeGoldenPig();
            ClickGoldenPigBtn();
        });
    }

    public void AddGoldFly(int tatalGold,int type=0,Action callBackFun = null)
    {
        // Stopping the previous run halts only its remaining launches and its final refreshGold;
        // coins already flying still land and raise the label.
        if (_coGoldFly != null) {
            StopCoroutine(_coGoldFly);
        }
        _coGoldFly = coGoldFly(tatalGold,type,callBackFun);
        StartCoroutine(_coGoldFly);
    }

    public IEnumerator coGoldFly(int totalGold, int type,Action callBackFun = null)
    {
        Vector3 startPos = _goldImgTrans.position;
        Vector3 oriScale = _FlyGold.transform.localScale;

        int count = 20;
        int goldAdd = 5;
        int OffsetGold = 0;
        bool isOffset = false;
        bool isStandPos = false;
        // Read before the gold is added, so the label counts up from the old total.
        int startGold = M_GameData.GetPlayerGold();
        // 123 gold gives 10 coins of 12, with 3 extra on the first to land (12*10+3 = 123); 23
        // gives 5 coins of 4 plus 3. Under 5 gold, goldAdd is 0 and the whole amount arrives with
        // the first coin.
        if (totalGold > 50)
        {
            count = 10;
            goldAdd = totalGold / 10;
            OffsetGold = (totalGold % 10);
        }
        else
        {
            count = 5;
            goldAdd = totalGold / 5;
            OffsetGold = (totalGold % 5);
        }
        // isOffset makes the first coin to land add the remainder.
        isOffset = true;
        isStandPos = true;

        int eventType = type;
        Glb<Aux_UnityAndroid>.Inst.umengBonus_Gold(eventType, totalGold, "default");

        //瞬间飞金币，仅为UI效果
        Vector3 finalPos = _goldImgTrans.position;

        // Saved gold rises by the full amount before any coin moves.
        M_GameData.AddPlayerGold(totalGold);

        for (int i = 0; i < count; i++)
        {
            // 0.6 to 1.2 s, then scaled by 0.8 to give 0.48 to 0.96 s.
            float time = 0.8f + UnityEngine.Random.Range(-0.2f, 0.4f);
            if (isStandPos) time *= 0.8f;
            GameObject flyGold = Instantiate(_FlyGold, startPos, Quaternion.identity);
            flyGold.GetComponent<SpriteRenderer>().sortingOrder = 201;

            // Four-point path: the start, a random point 100 to 600 units away, the halfway point
            // toward the target passed through rotateZ with a random value from -15 to 15, and the
            // target.
            Vector3[] flyPath = new Vector3[4];
            flyPath[0] = flyGold.transform.position;
            flyPath[3] = finalPos;
            Vector3 randDir = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f));
            randDir.Normalize();
            if (isStandPos)
            {
                flyPath[1] = flyPath[0] + randDir * UnityEngine.Random.Range(100f, 600f);
            }
            else
            {
                flyPath[1] = flyPath[0] + randDir * UnityEngine.Random.Range(64f, 384f);
            }
            flyPath[2] = flyPath[1] + ((flyPath[3] - flyPath[1]) * 0.5f).rotateZ(UnityEngine.Random.Range(-15f, 15f));
            var tween = flyGold.transform.DOPath(flyPath, time, PathType.CatmullRom, PathMode.Full3D).SetEase(_FlyGoldCurve);
            // Grows to 1.6 times a random 0.8 to 1.5 over two-thirds of the flight, then returns
            // to the prefab scale over the last third.
            flyGold.transform.DOScale(1.6f * UnityEngine.Random.Range(0.8f, 1.5f), time * 0.6666f).SetEase(Ease.OutCirc);
            flyGold.transform.DOScale(oriScale, time * 0.3333f).SetEase(Ease.InCirc).SetDelay(time * 0.6666f);
            if (isStandPos)
            {
                // From() makes the coin fade in from transparent rather than fade out.
                flyGold.GetComponent<SpriteRenderer>().DOFade(0f, time * 0.8f).SetEase(Ease.InExpo).From();
            }
            flyGold.transform.localEulerAngles = new Vector3(0, 0, UnityEngine.Random.Range(-45f, 45f));

            // Random sign, so each coin spins up to 90 degrees in either direction.
            float lr = (UnityEngine.Random.Range(0, 2) == 1 ? 1 : -1);
            Vector3 randRot = Vector3.zero;
            randRot.z = UnityEngine.Random.Range(0f, 90f) * lr;
            flyGold.transform.DORotate(randRot, time, RotateMode.LocalAxisAdd);

            // Each landing destroys its coin, raises the shown total by its share, calls
            // callBackFun and plays a sound, so the callback runs once per coin.
            tween.OnComplete(() => {
                Destroy(flyGold.gameObject);
                if (isOffset)
                {
                    startGold = startGold + goldAdd + OffsetGold;
                    isOffset = false;
                }
                else
                {
                    startGold = startGold + goldAdd;
                }
                m_Gold.text = startGold.ToString();
                if(callBackFun != null)
                    callBackFun();
                Glb<CommonCode.SndMgr>.Inst.playSnd(Vals.Inst._sndList._sndFlyGold.loaded, -1, 1);
            });

            // A 0 to 5 ms wait still yields at least one frame, so the launches spread over
            // several frames.
            yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 0.005f));
        }

        // After 1.2 s the label is set from saved gold, overwriting the counted-up value.
        yield return new WaitForSeconds(1.2f);
        refreshGold();
    }

    public void SetTaskImgGoState(bool isShow)
    {
        _taskImgGo.SetActive(isShow);
        if (isShow)
        {
            // Pulses to 1.03 over 2 s forever, shaped by ActivityManage's curve, then refreshes
            // the red dot.
            _taskImgGo.transform.DOScale(1.03f, 2).SetEase(ActivityManage.Instance.activityIconCurve).SetLoops(-1);
            UpdateTaskRedPoint();
        }
    }

    public void UpdateTaskRedPoint()
    {
        // The red point shows if any daily, daily-hard or growth task has all its requests met,
        // meaning GetTaskData is at least the request's Count. A task with no requests counts as
        // met, and checking stops at the first met task.
        bool isShow = false;
        List<SG_Task> dailyTasks = new List<SG_Task>();
        List<SG_Task> dailyHardTasks = new List<SG_Task>();
        List<SG_Task> growthTasks = new List<SG_Task>();
        dailyTasks = SG_TaskManager.GetInstance().GetTasks(SG_TaskType.Daily_Normal);
        dailyHardTasks = SG_TaskManager.GetInstance().GetTasks(SG_TaskType.Daily_Hard);
        growthTasks = SG_TaskManager.GetInstance().GetTasks(SG_TaskType.Growth);

        for (int i = 0; i < dailyTasks.Count; ++i)
        {
            bool _isComplete = true;
            for (int j = 0; j < dailyTasks[i].RequestList.Count; ++j)
            {
                SG_Task_Request request = dailyTasks[i].RequestList[j];
                int myData = SG_TaskManager.GetInstance().GetTaskData(request.DataType, request.isDaily);
                if (myData < request.Count)
                {
                    _isComplete = false;
                    break;
                }
            }

            if (_isComplete)
            {
                isShow = true;
                break;
            }
        }
        if (!isShow)
        {
            for (int i = 0; i < dailyHardTasks.Count; ++i)
            {
                bool _isComplete = true;
                for (int j = 0; j < dailyHardTasks[i].RequestList.Count; ++j)
                {
                    SG_Task_Request request = dailyHardTasks[i].RequestList[j];
                    int myData = SG_TaskManager.GetInstance().GetTaskData(request.DataType, request.isDaily);
                    if (myData < request.Count)
                    {
                        _isComplete = false;
                        break;
                    }
                }

                if (_isComplete)
                {
                    isShow = true;
                    break;
                }
            }
        }
        if (!isShow)
        {
            for (int i = 0; i < growthTasks.Count; ++i)
            {
                bool _isComplete = true;
                for (int j = 0; j < growthTasks[i].RequestList.Count; ++j)
                {
                    SG_Task_Request request = growthTasks[i].RequestList[j];
                    int myData = SG_TaskManager.GetInstance().GetTaskData(request.DataType, request.isDaily);
                    if (myData < request.Count)
                    {
                        _isComplete = false;
                        break;
                    }
                }

                if (_isComplete)
                {
                    isShow = true;
                    break;
                }
            }
        }


        _taskImgGo.transform.GetChild(0).Find("redPoint").gameObject.SetActive(isShow);
    }

    public void TaskClick()
    {
        MapsManager._inst.ShowTaskManager();
    }
}
