/*
 * Shows a collectible gold pack on the map with a countdown label. While isTimeOut is false,
 * Update reads the remaining seconds from M_GameData every frame and writes them as mm:ss. When
 * the count reaches zero it plays "TC2", reports GoldPackOut(true), fades the label out and
 * deactivates the object. GoldPackGet is the collect path: it stops the polling, plays "TC",
 * reports GoldPackOut(false) and deactivates once "TC" ends. Setting TimeLeft turns the polling
 * back on.
 */
using System.Collections;
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;

public class GoldPack : MonoBehaviour
{

    [SerializeField]
    private SkeletonAnimation _ani;

    private Transform _trans;
    private MeshRenderer _render;

    [HideInInspector]
    public bool isTimeOut = false;

    public Transform rTrans
    {
        get
        {
            return _trans;
        }
    }

    public Spine.AnimationState rState
    {
        get
        {
            return _ani.state;
        }
    }

    private Map_BgCloud _lastStand;

    public Map_BgCloud wLastStand
    {
        set
        {
            _lastStand = value;
        }
    }

    [SerializeField] TextMesh m_Timer;
    int Minutes;
    int Seconds;
    int timeLeft = 3599;
    /// <summary>
    /// Turns Update's countdown back on and puts the label on the pack's sorting order. It needs
    /// Awake to have set _render first. Each set moves the label another -0.5 on local z.
    /// </summary>
    public int TimeLeft
    {
        set
        {
            isTimeOut = false;
            timeLeft = value;
            m_Timer.GetComponent<MeshRenderer>().sortingOrder = _render.sortingOrder;
            m_Timer.transform.localPosition += new Vector3(0, 0, -0.5f);
        }
    }

    string timerStr = string.Empty;
    /// <summary>
    /// Self-timed countdown: it shows the time, waits one second per step, then runs the same
    /// timeout sequence as Update. For example, 3599 shows "59:59".
    /// </summary>
    IEnumerator TimerStart()
    {
        while (timeLeft > 0)
        {
            timerStr = string.Empty;
            Minutes = timeLeft / 60;
            Seconds = timeLeft % 60;
            if (Minutes < 10)
            {
                timerStr = "0";
            }
            timerStr = (Minutes < 10 ? "0" : string.Empty) + Minutes.ToString() + ":" + (Seconds < 10 ? "0" : string.Empty) + Seconds.ToString();
            m_Timer.text = timerStr;
            yield return new WaitForSeconds(1);
            timeLeft--;
        }
        m_Timer.text = "00:00";
        rState.SetAnimation(0, "TC2", false);
        M_GameData.GoldPackOut(true);
        DOTween.To(() => m_Timer.color, x => m_Timer.color = x, new Color(253f / 255f, 131f / 255f, 71f / 255f, 0f), 0.34f).OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
    }
    void Update()
    {
        if (MapsManager._inst == null)
            return;
        if (!isTimeOut)
        {
            // After a timeout or collect fade the label sits at alpha 0, so once polling resumes
            // it is faded back in over 0.5 s.
            if ((m_Timer.color).a == 0)
            {
                DOTween.To(() => m_Timer.color, x => m_Timer.color = x, new Color(253f / 255f, 131f / 255f, 71f / 255f, 1f), 0.5f);
            }
            timeLeft = M_GameData.GetGoldPackLeftTime();
            timerStr = string.Empty;
            // Example: 125 seconds gives Minutes 2 and Seconds 5, shown as "02:05". Minutes are
            // not capped, so 6000 shows "100:00".
            Minutes = timeLeft / 60;
            Seconds = timeLeft % 60;
            if (Minutes < 10)
            {
                timerStr = "0";
            }
            timerStr = (Minutes < 10 ? "0" : string.Empty) + Minutes.ToString() + ":" + (Seconds < 10 ? "0" : string.Empty) + Seconds.ToString();
            m_Timer.text = timerStr;
            if (timeLeft == 0)
            {
                // Set first so the timeout sequence runs once; later frames skip this block until
                // TimeLeft is set again.
                isTimeOut = true;
                m_Timer.text = "00:00";
                rState.SetAnimation(0, "TC2", false);
                M_GameData.GoldPackOut(true);
                DOTween.To(() => m_Timer.color, x => m_Timer.color = x, new Color(253f / 255f, 131f / 255f, 71f / 255f, 0f), 0.34f).OnComplete(() =>
                {
                    gameObject.SetActive(false);
                });
            }
        }
    }

    private void Awake()
    {
        if (_ani == null)
        {
            _ani = GetComponent<SkeletonAnimation>();
        }
        _trans = transform;
        _render = gameObject.GetComponent<MeshRenderer>();

        // _calFactor is static, so the first instance to wake computes 1 / Dis for all of them;
        // later instances see a non-negative value and skip this.
        if (_calFactor < 0)
        {
            _calFactor = 1f / Vals.Inst._mapImgScaleRange.Dis;
        }

    }

    //计算缩放系数
    //*calculate the zoom factor
    private static double _calFactor = -1;

    public void GoldPackGet()
    {
        // Stops Update's polling so the countdown cannot trigger the timeout sequence during the
        // collect animation.
        isTimeOut = true;
        rState.SetAnimation(0, "TC", false);
        // Both End and Complete route to rState_End, which acts only on the "TC" entry.
        rState.End += rState_End;
        rState.Complete += rState_End;
        M_GameData.GoldPackOut(false);
        DOTween.To(() => m_Timer.color, x => m_Timer.color = x, new Color(253f / 255f, 131f / 255f, 71f / 255f, 0f), 0.34f);
    }
    private void rState_End(TrackEntry trackEntry)
    {
        if (trackEntry.ToString() == "TC")
        {
            gameObject.SetActive(false);
        }
    }
    public void ShowGoldPackAgain()
    {
        // Queues "RC" on track 0 after whatever is playing, with no delay.
        rState.AddAnimation(0, "RC", false, 0);
    }
}
