/*
 * Runs the VIP offer popup. Start slides the nested Scaler panel in, wires the close and buy
 * buttons, adapts the buy button to the player's VIP state, spins the title light and shows the
 * price notice once. A click either closes the panel or starts an in-app purchase whose success
 * callback records the subscription, grants a one-time reward and slides the panel out. isEnd
 * blocks further clicks once closing starts, and OnDisable runs the callback stored by AutoStart.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System;
using Spine.Unity;
using Spine;

public class SpecialOfferManager : MonoBehaviour
{
    
    GameObject BuyButton;
    GameObject ButtonClose;
    GameObject m_Scaler;
    bool isEnd;
    [SerializeField]
    GameObject alreadyVIPText;

    [SerializeField]
    Transform TitleBgLight;
    [SerializeField]
    GameObject Notice;

    [SerializeField]
    GameObject popupBonus;

    [SerializeField]
    SkeletonAnimation _LightAnim;



    // Use this for initialization
    void Start()
    {
        m_Scaler = transform.Find("Scaler").Find("Scaler").gameObject;
        UIMovement.GetInstance().UI_MoveIn(m_Scaler);
        ButtonClose = m_Scaler.transform.Find("Button_Close").gameObject;
        addListener(ButtonClose);
        BuyButton = m_Scaler.transform.Find("BUY").gameObject;
        addListener(BuyButton);

        // A cancelled subscription relabels the buy button with localized renew text; an active
        // subscription hides the button and shows the VIP label instead.
        if (M_GameData.GetVIPState() == VIPState.Cancelled_Subscription)
        {
            var title = Fenrirel.Language.LanguageUtil.instance.GetUI("vipPanel.renew");
            var description = Fenrirel.Language.LanguageUtil.instance.GetUI("vipPanel.renew.describe");
            BuyButton.transform.Find("Text1").GetComponent<Text>().text = title;
            BuyButton.transform.Find("Text2").GetComponent<Text>().text = description;
        }
        else if (M_GameData.GetVIPState() == VIPState.Subscribe)
        {
            BuyButton.SetActive(false);
            alreadyVIPText.SetActive(true);
        }

        // Rotates the light by 360 degrees every 3 s, linearly and without end.
        TitleBgLight.DOBlendableRotateBy(Vector3.forward * 360, 3.0f, RotateMode.FastBeyond360)
            .SetLoops(-1)
            .SetEase(Ease.Linear);

        //（非VIP玩家）&& 降价提示没有播放过
        if (M_GameData.GetVIPState() != VIPState.Subscribe && !M_GameData.IsVIP199UpdateShowed)
        {
            // Shows the notice only to non-subscribers who have not seen it, and sets
            // IsVIP199UpdateShowed at once so later openings skip it.
            Notice.SetActive(true);
            MyDotweenAdd.FadeFrom(Notice, 0, 0.6f);
            M_GameData.IsVIP199UpdateShowed = true;
        }
    }

    void addListener(GameObject m_obj)
    {
        EventTriggerListener.Get(m_obj).onClick = OnButtonClick;
    }

    void OnButtonClick(GameObject go)
    {
        // Once closing has begun, clicks are ignored and no sound plays.
        if (isEnd)
        {
            return;
        }
        Glb<CommonCode.SndMgr>.Inst.playSnd(Vals.Inst._sndList._btnClick.loaded, -1f, 1f);

        if (go == ButtonClose)
        {
            isEnd = true;
            MoveOut();
        }
        else if (go == BuyButton)
        {
            // Runs only when iapBuy reports success, so isEnd stays false and both buttons stay
            // live while a purchase is pending.
            Action success = () =>
            {
                M_GameData.SetVIPState(VIPState.Subscribe);
                M_GameData.IsVIP199UpdateShowed = true;
                M_GameData.SetIsPlayAds(false);

                // The reward is granted only while GetIsReceivedVIPRewarding returns 0; setting it
                // to 1 afterwards stops a later purchase from granting it again.
                if (M_GameData.GetIsReceivedVIPRewarding() == 0)
                {
                    M_GameData.SetUnlimitedLivesTimeStamp(1800);
                    M_GameData.SetIsReceivedVIPRewarding(1);

                    // HeadInMap and MapsManager are used only when the loaded scene is MapSence.
                    if (Application.loadedLevelName == "MapSence")
                    {
                        HeadInMap.Instance.checkTime();
                    }
                    PopupBonus bo = ((GameObject)Instantiate(popupBonus, Vector3.zero, Quaternion.identity)).GetComponent<PopupBonus>();
                    bo.ShowVIPPure();
                }
                if (Application.loadedLevelName == "MapSence")
                {
                    MapsManager._inst.UpdateHeadFrameImage();
                }


                if (this.gameObject != null)
                {
                    BuyButton.SetActive(false);
                    alreadyVIPText.SetActive(true);
                    MoveOut();
                    isEnd = true;
                }
            };

            Glb<Aux_UnityAndroid>.Inst.iapBuy("com.candy.bomb.crush.free.vip.week499", success);
            Glb<Aux_UnityAndroid>.Inst.umengEvent_Count(M_Functions.Event_Count_Click_Buy_vip499);
        }       
    }

    void MoveOut()
    {
        UIMovement.GetInstance().UI_MoveOut(m_Scaler);

        // Fades the light animation's skeleton alpha to 0 over 0.5 s while the panel moves out.
        DOTween.To(() => { return _LightAnim.skeleton.a; }, x => { _LightAnim.skeleton.a = x; }, 0, 0.5f);

        if (Notice.activeInHierarchy)
        {
            MyDotweenAdd.FadeTo(Notice, 0, 0.5f);
        }
    }

    /// <summary>
    /// Fires whenever this component is disabled, including when its object is deactivated or
    /// destroyed, and only if AutoStart stored a callback.
    /// </summary>
    void OnDisable()
    {
        if (_closeCallBack != null)
        {
            Debug.Log("VIP关闭回调！");
            _closeCallBack();
        }
    }

    Action _closeCallBack;

    public void AutoStart(Action callBack)
    {
        _closeCallBack = callBack;
    }

}
