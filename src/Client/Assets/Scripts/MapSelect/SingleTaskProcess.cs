/*
 * Animates one progress card for a changed task request. initTaskProcess places the card in one of
 * three row slots and schedules MoveIn, which scales it in and counts the number and bar from the
 * old value up to the new one. When the goal is reached, MoveIn swaps in a localized complete
 * text. Two seconds after the entry starts, MoveOut shrinks and destroys the card. Cards appear in
 * groups of three, spaced three seconds apart.
 */
using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Fenrirel.Language;

public class SingleTaskProcess : MonoBehaviour
{
    [SerializeField]
    AnimationCurve _curve_MoveIn;
    [SerializeField]
    AnimationCurve _curve_MoveOut;
    [SerializeField]
    AnimationCurve _curve_MoveIn_Icon;
    [SerializeField]
    Transform _target_icon;
    [SerializeField]
    RectTransform _bar;
    [SerializeField]
    Image _icon;
    [SerializeField]
    Text _text_count;
    [SerializeField]
    UIImg_Spr_Pairs _icon_bg_pair;

    SG_Task_Request _request;
    Font _defaultFont;
    int PosXLength = 410;    
    /// <summary>
    /// 30/440 偏移基础
    /// </summary>
    int minPosX = 30;
    int maxPosX = 30 + 410;
    int id = -1;

    private void Awake()
    {
        // Awake runs on Instantiate, so this is captured before initTaskProcess and lets the count
        // switch back from the language font.
        _defaultFont = _text_count.font;
    }

    public bool initTaskProcess(SG_Task_Request request, int index)
    {
        id = index % 3;
        _request = request;
        _icon.sprite = _request.Icon;
        _icon.SetNativeSize();
        GetComponent<RectTransform>().anchoredPosition = new Vector2(-50, 100 - 300 * id);

        // The group index times 3 s, plus 0.2 s per slot, plus 0.5 s: index 4 is slot 1 of group
        // 1, placed at y = 100 - 300 = -200 and entering after 3 + 0.2 + 0.5 = 3.7 s.
        float delayTime = (index / 3) * 3 + id * 0.2f + 0.5f;
        if (id == 0)
            this.delayCall(() => { LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Task_Progress_Show); }, 0.5f);

        return MoveIn(delayTime);
    }

    bool MoveIn(float delayTime)
    {
        bool isComplete = false;

        transform.localScale = Vector2.zero;
        int ScoreEnd = SG_TaskManager.GetInstance().GetTaskData(_request.DataType, _request.isDaily);
        int changeScore = SG_TaskManager.GetInstance().GetTaskDataChange(_request.DataType, _request.isDaily);

        // Progress is clamped to the goal, and the returned flag reports whether the goal is
        // reached.
        if (ScoreEnd >= _request.Count)
        {
            ScoreEnd = _request.Count;
            isComplete = true; 
        }
        // Keeps the starting Score from dropping below zero: ScoreEnd 8 with change 10 starts the
        // count at 0.
        if (changeScore > ScoreEnd) changeScore = ScoreEnd;
        int Score = ScoreEnd - changeScore;
                
        _text_count.font = _defaultFont;
        _text_count.text = Score + "/" + _request.Count;
        // Bar width goes from 30 at zero to 440 at the goal; 5 of 10 gives 30 + 205 = 235.
        _bar.sizeDelta = new Vector2(30f + 410f * Score / _request.Count, 107f);

        this.delayCall(() => { 
            float animTime = 0.5f;
            transform.DOScale(1, animTime).SetEase(_curve_MoveIn).OnComplete(() => {
                DOTween.To(() => Score, x => { Score = x;
                    _text_count.font = _defaultFont;
                    _text_count.text = Score + "/" + _request.Count;
                    _bar.sizeDelta = new Vector2(30f + 410f * Score / _request.Count, 107f);
                }, ScoreEnd, 1).OnComplete(() => {
                    if (ScoreEnd == _request.Count)
                    {
                        string text = LanguageUtil.instance.GetUI("taskCanvas.complete");
                        _text_count.font = Fenrirel.Language.LanguageConfig.instance.GetFont(LanguageUtil.instance.languageType);
                        _text_count.text = text;
                    }
                });
            });
            _target_icon.DORotate(new Vector3(0, 0, -15), animTime * 1.8f).SetEase(_curve_MoveIn_Icon);
        }, delayTime);
        // The 0.5 s scale-in and 1 s count fit inside these 2 s.
        this.delayCall(() => { MoveOut(); }, delayTime + 2f);

        return isComplete;
    }

    void MoveOut()
    {
        GetComponent<RectTransform>().DOAnchorPosY(100, 0.5f); 
        // Only the slot-0 card of a group plays the exit sound.
        if(id == 0)
            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Task_Progress_Out);
        transform.DOScale(0, 0.5f).SetEase(_curve_MoveOut).OnComplete(()=> { Destroy(gameObject); });
        _target_icon.DORotate(new Vector3(0, 0, 25), 0.2f).SetEase(_curve_MoveOut);
    }
}
