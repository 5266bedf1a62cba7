/*
 * Runs a star-rating popup that either opens the app's store page or falls back to a comment
 * popup. Start resolves the buttons under "Scaler/Scaler/Background", wires both to OnButtonClick,
 * animates in and logs a show event. SetStars picks the rating and enables the Fabulous button, so
 * it relies on Start having run first. The isEnd flag blocks further clicks once a choice is under
 * way, and the comment popup's callbacks clear it again.
 */
using UnityEngine;
using CommonCode;
using DG.Tweening;
using System;
using Spine;
using Spine.Unity;
using UnityEngine.UI;

public class PopupManager_Fabulous : MonoBehaviour
{
    #region Init
    GameObject Button_Close;
    GameObject Button_Fabulous;
    Transform m_Background;
    Transform m_transform;

    #endregion

    /// <summary>
    /// Set on the first accepted click; cleared only by the comment popup's callbacks.
    /// </summary>
    private bool isEnd = false;



    [SerializeField]
    GameObject popup_comment;

    [SerializeField]
    Image[] Stars;
    [SerializeField]
    Sprite[] Spr_Star;

    private int StarCount;

    void Start()
    {
        initCanvas();
        UIMovement.GetInstance().UI_MoveIn_Popup(transform.Find("Scaler").gameObject);
        Glb<Aux_UnityAndroid>.Inst.umengEvent_Count(M_Functions.Event_Count_Fabulous_Show);
        Common_Expand.delayCall(this, delegate
        {
            Button_Close.SetActive(true);

        }, 0.2f);
    }


    void initCanvas()
    {
        m_transform = transform.Find("Scaler").Find("Scaler");
        m_Background = m_transform.Find("Background");

        Button_Close = m_Background.Find("Button_Close").gameObject;
        Button_Fabulous = m_Background.Find("Fabulous").gameObject;

        addListener(Button_Close);
        addListener(Button_Fabulous);
    }

    private void addListener(GameObject m_obj)
    {
        EventTriggerListener.Get(m_obj).onClick = OnButtonClick;
    }

    private void OnButtonClick(GameObject go)
    {
        if (isEnd)
            return;
        Glb<SndMgr>.Inst.playSnd(Vals.Inst._sndList._btnClick.loaded);

        if (go == Button_Close)
        {
            isEnd = true;
            UIMovement.GetInstance().UI_MoveOut_Popup(transform.Find("Scaler").gameObject);
            exitGift();
        }
        else if (go == Button_Fabulous)
        {
            isEnd = true;
            // Only a rating of five or more goes to the store page; for example 5 opens the URL,
            // while 4 opens the comment popup.
            if (StarCount > 4)
            {
                Application.OpenURL(M_Functions.APPURL);
                Glb<Aux_UnityAndroid>.Inst.umengEvent_Count(M_Functions.Event_Count_Fabulous_Click);
                UIMovement.GetInstance().UI_MoveOut_Popup(transform.Find("Scaler").gameObject);
                exitGift();
                M_GameData.IsPlayerClickFiveStar = true;
            }
            else
            {
                // Passed as the close callback, so dismissing the comment popup makes this popup
                // clickable again.
                System.Action Callback1 = delegate ()
                {
                    isEnd = false;
                };
                // Passed as the comment callback: after sending, this popup closes itself half a
                // second later through the close-button path.
                System.Action Callback2 = delegate ()
                {
                    isEnd = false;
                    Common_Expand.delayCall(this, delegate
                    {
                        OnButtonClick(Button_Close);
                    }, 0.5f);
                };
                Instantiate(popup_comment).GetComponent<PopupManager_Comment>().InitComment(Callback2, Callback1, StarCount);
                
            }
        }
    }


    /// <summary>
    /// For example n = 3 gives indices 0–2 the filled sprite Spr_Star[1] and 3–4 the empty
    /// Spr_Star[0]; Stars needs at least five entries.
    /// </summary>
    public void SetStars(int n)
    {
        StarCount = n;
        for (int i = 0; i < 5; i++)
        {
            if (i < StarCount)
            {
                Stars[i].sprite = Spr_Star[1];
            }
            else
            {
                Stars[i].sprite = Spr_Star[0];
            }
            Stars[i].SetNativeSize();
        }

        if (!Button_Fabulous.activeInHierarchy)
        {
            Button_Fabulous.SetActive(true);
        }
    }

    private void exitGift()
    {
        MapsManager._inst.FabulousClose();        
    }

}
