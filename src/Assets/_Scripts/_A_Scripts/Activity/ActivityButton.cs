/*
 * Drives one activity entry button. Init sets three sprites at native size and stores the activity
 * type, which picks a countdown coroutine that writes the remaining time into the shared time
 * label once per second. Type 1 follows the general activity end timestamp. Type 2 follows the
 * energy activity, and first shows one of two progress widgets (a pip row or a bar). Each timer
 * keeps its own coroutine field, so calling Init again with the same type restarts that timer
 * instead of stacking a second one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ActivityButton : MonoBehaviour
{
    [SerializeField]
    private Button _activityBtn;

    [SerializeField]
    private Image _bgImg;
    [SerializeField]
    private Image _activityImg;
    [SerializeField]
    private Text _timeText;
    [SerializeField]
    private Image _timeBgImg;
    [SerializeField]
    private GameObject[] _valueGos;
    /// <summary>
    /// 1 starts the activity timer and 2 the energy timer; any other value sets the sprites but
    /// starts no timer.
    /// </summary>
    private int _activityType;
    /// <summary>
    /// Handles to the running coroutines, kept so that a repeated start can stop the earlier loop
    /// first and two loops never write the same label.
    /// </summary>
    private IEnumerator _coActivityTime;
    private IEnumerator _coActivityEnergyTime;

    public void Init(Sprite bgSpr, Sprite activitySpr, Sprite timeBgSpr, int activityType)
    {
        _bgImg.sprite = bgSpr;
        _bgImg.SetNativeSize();
        _activityImg.sprite = activitySpr;
        _activityImg.SetNativeSize();
        _timeBgImg.sprite = timeBgSpr;
        _timeBgImg.SetNativeSize();
        _activityType = activityType;
        switch (_activityType)
        {
            case 1:
                SetActivityTime(_timeText);
                break;
            case 2:
                SetActivityEnergyTime(_timeText);
                break;
        }
    }

    private void SetActivityTime(Text timeText)
    {
        if (_coActivityTime != null)
        {
            StopCoroutine(_coActivityTime);
        }
        _coActivityTime = CountDownActivity(timeText);
        StartCoroutine(_coActivityTime);
    }

    private IEnumerator CountDownActivity(Text timeText)
    {
        // The label is shown when counting starts and hidden once the end timestamp has passed.
        timeText.gameObject.SetActive(true);
        var isEnd = false;
        while (!isEnd)
        {
            timeText.text = M_GameData.GetActivityCountdown();
            // Strict greater-than: at the exact end second the text is still refreshed and the
            // loop runs one more tick. After the end is detected the loop still waits one second
            // before it exits.
            if (M_Functions.GetTimeStampToInt64() > M_GameData.GetActivityEndTimeStamp())
            {
                isEnd = true;
                timeText.gameObject.SetActive(false);
            }
            yield return new WaitForSeconds(1);
        }
    }

    private void SetActivityEnergyTime(Text timeText)
    {
        if (_coActivityEnergyTime != null)
        {
            StopCoroutine(_coActivityEnergyTime);
        }
        // Every progress widget is hidden first; CountDownActivityEnergy then re-enables only the
        // one that matches the current energy index.
        for (var i = 0; i < _valueGos.Length; i++)
        {
            _valueGos[i].SetActive(false);
        }
        _coActivityEnergyTime = CountDownActivityEnergy(timeText);
        StartCoroutine(_coActivityEnergyTime);
    }

    private IEnumerator CountDownActivityEnergy(Text timeText)
    {
        timeText.gameObject.SetActive(true);
        // The energy entry's totalLevel gates the widget setup: at zero or below no widget is
        // shown, but the countdown below still runs.
        var totalVal = Activity_Configuration.Inst._activityEnergy[M_GameData.GetActivityEnergyIndex()].totalLevel;
        if (totalVal > 0)
        {
            var curVal = -1;
            switch ((ActivityEnergyName) M_GameData.GetActivityEnergyIndex())
            {
                case ActivityEnergyName.None:
                    break;
                case ActivityEnergyName.OneWin:
                    curVal = M_GameData.GetActivityEnergyOneWinCurLv();
                    _valueGos[0].SetActive(true);
                    // Lights the first curVal of four pips under the widget's second child. For
                    // example, curVal 3 lights pips 0–2 and hides pip 3.
                    for (var j = 0; j < 4; j++)
                    {
                        if (j < curVal)
                        {
                            _valueGos[0].transform.GetChild(1).GetChild(j).gameObject.SetActive(true);
                        }
                        else
                        {
                            _valueGos[0].transform.GetChild(1).GetChild(j).gameObject.SetActive(false);
                        }
                    }
                    break;
                case ActivityEnergyName.TotalWin:
                    curVal = M_GameData.GetActivityEnergyTotalWinCurLv();
                    float curProgress = 0;
                    // Piecewise fill: levels 0–2 fill the first 20%, levels 2–8 the next 30% and
                    // levels 8–20 the last 50%. For example, curVal 5 gives 0.2 + 0.3*3/6 = 0.35,
                    // and curVal 20 gives 1.0.
                    if (curVal < 2)
                    {
                        curProgress = 0.2f * curVal / 2;
                    }
                    else if (curVal >= 2 && curVal < 8)
                    {
                        curProgress = 0.2f + 0.3f * (curVal - 2) / 6;
                    }
                    else
                    {
                        curProgress = 0.5f + 0.5f * (curVal - 8) / 12;
                    }
                    _valueGos[1].SetActive(true);
                    // Only the width changes and the height stays 36, so 206 is the full-bar
                    // width; progress 0.35 gives about 72 units.
                    _valueGos[1].transform.GetChild(1).GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(206 * curProgress, 36);
                    break;
            }
        }

        var isEnd = false;
        while (!isEnd)
        {
            // Same once-per-second loop as CountDownActivity, but it reads the energy activity's
            // countdown text and end timestamp.
            timeText.text = M_GameData.GetActivityEnergyCountdown();
            if (M_Functions.GetTimeStampToInt64() >
                M_GameData.GetActivityEnergyEndTimeStamp())
            {
                isEnd = true;
                timeText.gameObject.SetActive(false);
            }
            yield return new WaitForSeconds(1);
        }
    }
}
