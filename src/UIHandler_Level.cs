/*
 * Moves the level scene's HUD in and out with DOTween. UIMoveIn first drops each bottom element
 * 600 units off-screen. Each element tweens back in at a rising, randomly spaced delay, starting
 * 2.5 s in. The buttons turn on shortly after the last one. UIMoveOut raises the tops by 500 and
 * lowers the bottoms by 600 in reverse order. It plays the hero's win or lose animation, and on a
 * win spawns the victory animation that VictoryShow and VictoryOut forward to.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class UIHandler_Level : MonoBehaviour {
    [SerializeField]
    private Transform[] _ui_Bottoms;
    [SerializeField]
    private Transform[] _ui_Tops;
    [SerializeField]
    private SkillManManager _ui_Hero;
    [SerializeField]
    private GameObject _anim_Victory;
    [SerializeField]
    private GameObject[] _Buttons;
    private Anim_Victory _anim_victory;

    /// <summary>
    /// Buttons stay hidden until the bottom bar has arrived, so they cannot be pressed
    /// mid-animation.
    /// </summary>
    public void UIMoveIn()
    {
        for (int i = 0, iMax = _Buttons.Length; i < iMax; i++)
        {
            _Buttons[i].SetActive(false);
        }
        _UIMoveIn_Bottom();
    }

    private void _UIMoveIn_Bottom()
    {
        //====== bottom moves in ======
        float timeInterval = 1f / _ui_Bottoms.Length;
        if (timeInterval > 0.2f) timeInterval = 0.2f;

        //caculate the entry anim time
        float baseTime = 2.5f;
        for (int i = 0, iMax = _ui_Bottoms.Length; i < iMax; i++)
        {
            //close first
            Vector2 origPos = _ui_Bottoms[i].localPosition;
            _ui_Bottoms[i].localPosition = origPos + Vector2.down * 600;

            // baseTime only grows, so items arrive in array order. For example, 2.5 plus steps of
            // 0.1 and 0.15 gives 2.6 and 2.75.
            baseTime += UnityEngine.Random.Range(0f, timeInterval);

            // Copies per iteration let each delayed tween keep its own time, target and original
            // height.
            float tempTime = baseTime;
            Transform m_item = _ui_Bottoms[i];
            Common_Expand.delayCall(this, ()=>
            {
                m_item.DOLocalMoveY(origPos.y, 0.6f).SetEase(Ease.InOutBack);
            }, tempTime);
        }


        //====== buttons move in ======
        for (int i = 0, iMax = _Buttons.Length; i < iMax; i++)
        {
            GameObject button = _Buttons[i];
            // Every button turns on 0.4 to 0.6 s after the last bottom item's start time.
            Common_Expand.delayCall(this, () => { button.SetActive(true); }, baseTime + UnityEngine.Random.Range(0.4f, 0.6f));
        }
    }

    public void UIMoveOut(bool isWin)
    {
        // Shifts the shared game offset 500 up from the level offset, likewise the Vector3 copy.
        M_Functions.GamePosOffset = M_Functions.GamePosOffset_Level + Vector2.up * 500;
        M_Functions.GamePosOffsetV3 = M_Functions.GamePosOffset;
        //try to make them look the same
        StartCoroutine(_UIMoveOut_Top());
        StartCoroutine(_UIMoveOut_Bottom(isWin));
        //play Victory
        if (isWin)
        {
            Common_Expand.delayCall(this, () => {
                _anim_victory = Instantiate(_anim_Victory, Vector2.zero, Quaternion.identity).GetComponent<Anim_Victory>();
            }, 0.5f);
        }
    }
    private IEnumerator _UIMoveOut_Top()
    {
        float maxTime = 1f / _ui_Tops.Length;
        if (maxTime > 0.2f) maxTime = 0.2f;
        for (int i = 0, iMax = _ui_Tops.Length; i < iMax; i++)
        {
            _ui_Tops[i].DOLocalMoveY(_ui_Tops[i].localPosition.y + 500, 0.6f).SetEase(Ease.InOutBack);
            yield return new WaitForSeconds(UnityEngine.Random.Range(0f, maxTime));
        }
    }
    private IEnumerator _UIMoveOut_Bottom(bool isWin)
    {
        if (_ui_Hero != null)
        {
            if (isWin)
            {
                _ui_Hero.ManWinRC();
            }
            else
            {
                _ui_Hero.ManLoseRC();
            }
        }
        //bottom  reverse
        float maxTime = 1f / _ui_Bottoms.Length;
        if (maxTime > 0.2f) maxTime = 0.2f;
        for (int i = _ui_Bottoms.Length - 1; i >= 0; i--)
        {
            _ui_Bottoms[i].DOLocalMoveY(_ui_Bottoms[i].localPosition.y - 600, 0.6f).SetEase(Ease.InOutBack);
            yield return new WaitForSeconds(UnityEngine.Random.Range(0f, maxTime));
        }
    }

    public void VictoryShow()
    {
        if (_anim_victory != null)
            _anim_victory.VictoryShow();
    }
    /// <summary>
    /// Returns what the victory animation reports, or 0 when none was spawned, for example after a
    /// loss.
    /// </summary>
    public float VictoryOut()
    {
        if (_anim_victory != null)
            return _anim_victory.VictoryOut();
        return 0;
    }
}
