/*
 * Shows a privacy popup that fades and scales in on Start while its scrollbar value tweens to 1.
 * PrivacyClick passes the choice to the agent and sets the game data flag. It fades out the
 * visible texts and the popup, and after the 0.4 s shrink it runs the callback given to
 * SetCloseCallBack and destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class Popup_Privacy : MonoBehaviour
{
    [SerializeField]
    private Image _curtain;
    [SerializeField]
    private Transform _popup;

    [SerializeField]
    private Scrollbar _scrollbar;

    [SerializeField]
    private Text[] _txts;

    Action _callBack;

    public void SetCloseCallBack(Action callBack)
    {
        _callBack = callBack;
    }

    private void Start()
    {
        gameObject.GetComponent<Canvas>().worldCamera = Camera.main;
        MyDotweenAdd.FadeFrom(gameObject, 0, 0.5f, Ease.OutCirc);
        _popup.DOScale(0, 0.5f).From().SetEase(Ease.OutBack); 
        DOTween.To(() => _scrollbar.value, x => _scrollbar.value = x, 1, 0.5f);
    }

    public void PrivacyClick(bool isAccept)
    {
        FENNERA.FENNERAAgent.Instance.SetPrivacy(isAccept);
        M_GameData.IsPrivacyProvided = true;
        for (int i = 0; i < _txts.Length; i++)
        {
            if(_txts[i].gameObject.activeSelf)
            {
                _txts[i].DOFade(0, 0.25f);
            }
        }
        MyDotweenAdd.FadeTo(this.gameObject, 0, 0.4f, Ease.Linear, null);
        _popup.DOScale(0, 0.4f).SetEase(Ease.InBack).OnComplete(()=> 
        {
            // The callback is optional. If SetCloseCallBack was never called, this step is skipped
            // and the popup is still destroyed.
            if (_callBack != null)
                _callBack();
            Destroy(gameObject);
        });
    }

}
