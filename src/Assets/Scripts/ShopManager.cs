/*
 * Runs the gold shop panel. On Start it slides the header, the product buttons and an optional
 * holiday overlay into view, hides the map header's gold and heart counters, and registers itself
 * with the platform helper. A buy button passes its product name to the platform purchase call.
 * The delegate handed to that call builds a reward list for a popup and gives the popup a callback
 * that grants the gold and tools. Gold arrives in one of three ways: through coGiftGoldFly, which
 * credits it coin by coin as animated coins land; through the map's own coin flight; or as a
 * single direct add. The static shop-open flag and whether the map scene is loaded decide which.
 * Closing plays the slide-out tweens and destroys the panel once the button group's exit
 * completes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using CommonCode;
using FENNERA;

/// <summary>
/// Inspector wiring has one ordering rule: changeTextColor and buttonSprite are read at index 0 for
/// the normal look and index 1 for the award look, so each needs at least two entries.
/// </summary>
public class ShopManager : MonoBehaviour
{
    /// <summary>
    /// Product buttons, in stagger order. Start slides them in with a 0.1 s step per index, and the
    /// last one starts the holiday fade. ui_btnCancel slides them out with a 0.05 s step.
    /// </summary>
    public GameObject[] BuyButtons;

    [SerializeField]
    GameObject ButtonClose;
    [SerializeField]
    Text Title;

    [SerializeField]
    Text _gold;
    [SerializeField]
    RectTransform _goldImgTrans_shop;
    [SerializeField]
    RectTransform _top;
    [SerializeField]
    RectTransform _btnClose;

    /// <summary>
    /// Coin prefab, cloned once per coin in coGiftGoldFly. Its local scale is the size each coin
    /// shrinks back to. It needs a SpriteRenderer for the fade used by the flight types that set
    /// isStandPos.
    /// </summary>
    [SerializeField]
    GameObject _FlyGold;
    /// <summary>
    /// Ease applied to each coin's path tween, so it shapes the speed along the curve rather than
    /// the curve itself.
    /// </summary>
    [SerializeField]
    AnimationCurve _FlyGoldCurve;

    /// <summary>
    /// Start fades this in from transparent; ui_btnCancel fades it back to transparent over 0.6 s.
    /// </summary>
    [SerializeField]
    Image Image_Curtain;

    GameObject m_Panel_Gold;
    GameObject m_Scaler;

    bool hasAwarded = false;
    /// <summary>
    /// Set on the first accepted close. Later taps of the close button then return early while the
    /// exit animation plays.
    /// </summary>
    bool isEnd = false;

    [SerializeField]
    GameObject snowfield;
    [SerializeField]
    GameObject[] christmasImage;
    [SerializeField]
    GameObject[] needHideImage;
    [SerializeField]
    Image[] fadeImage;
    [SerializeField]
    Text[] changeColorText;

    [SerializeField]
    Sprite[] buttonSprite;
    [SerializeField]
    Color32[] changeTextColor;

    int CDTimeInSeconds;

    /// <summary>
    /// Stays 1 in the scene named MapSence. In any other scene Start sets it to the panel's own
    /// horizontal scale.
    /// </summary>
    float UIScale = 1f;
    /// <summary>
    /// Map header cached in Start. It is null when no HeadInMap instance exists, so every use is
    /// guarded.
    /// </summary>
    HeadInMap head;

    private void Start()
    {
        // Scaler must be a direct child. If it is not, Find returns null and the .gameObject
        // access throws, stopping Start before any animation begins.
        m_Scaler = transform.Find("Scaler").gameObject;

        if (Application.loadedLevelName != "MapSence")
        {
            UIScale = GetComponent<RectTransform>().localScale.x;
        }

        Transform BgLevel = m_Scaler.transform.Find("Background_Level");

        m_Panel_Gold = m_Scaler.transform.Find("Panel_Gold").gameObject;
        // Resets the content to the panel's anchor so the slide-in tweens start from a known
        // layout.
        m_Scaler.transform.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;


        float curScaleRate_Panel = m_Scaler.transform.parent.localScale.x;

        // From() turns this into a slide from Y 500 down to the header's authored position.
        // ui_btnCancel plays the same move forward to slide the header away.
        _top.DOAnchorPosY(500f, 0.5f).From();

        // The snow overlay appears only while the shop award is active, rising from 1000 units
        // below its place.
        if (M_GameData.SantaClausAward == SantaClausAwardType.ShopPreferences)
        {
            snowfield.SetActive(true);
            ((RectTransform)snowfield.transform).DOAnchorPosY(-1000, 0.5f).From();
        }


        _gold.text = M_GameData.GetPlayerGold().ToString();

        // Static flag that the purchase callback reads to decide whether coins fly inside the
        // shop. ui_btnCancel and OnDisable clear it again.
        M_Functions.isShopOpen = true;
        Glb<Aux_UnityAndroid>.Inst.showAdIcon(false);

        head = HeadInMap.Instance;
        // Hides the header's gold and heart counters while the shop shows its own balance.
        // OnDestroy and ui_btnCancel turn them back on.
        if (head != null)
        {
            head._goldTrans.gameObject.SetActive(false);
            head._heartTrans.gameObject.SetActive(false);
        }

        Title.text = LanguageManager.GetInstance().GetGameText(LanguageText.Title_Gold);


        Glb<Aux_UnityAndroid>.Inst.m_shop = this;
        int length = BuyButtons.Length;
        for (int i = 0; i < length; i++)
        {
            //获取iap按钮RectTransform
            RectTransform rect = BuyButtons[i].GetComponent<RectTransform>();
            //初始化按钮位置
            rect.anchoredPosition = new Vector2(2048f, rect.anchoredPosition.y);
            // Only the last button gets an OnComplete, so the holiday images fade in after the
            // final slide. With four buttons the delays are 0, 0.1, 0.2 and 0.3 s, and the fade
            // starts about 0.8 s after Start.
            if (i == length - 1)
            {
                // rect is declared inside the loop, so each delayed lambda captures its own button
                // rather than the last one.
                this.delayCall(() =>
                {
                    rect.DOAnchorPosX(0f, 0.5f).SetEase(Ease.InOutBack).OnComplete(() =>
                    {
                        if (M_GameData.SantaClausAward == SantaClausAwardType.ShopPreferences)
                        {
                            for (int x = 0; x < fadeImage.Length; x++)
                            {
                                fadeImage[x].DOFade(1f, 0.5f);
                            }
                            
                        }
                    });
                }, i * 0.1f);
            }
            else
            { 
                this.delayCall(() =>
                {
                    rect.DOAnchorPosX(0f, 0.5f).SetEase(Ease.InOutBack);
                }, i * 0.1f);
 
            }
        }


        // Fades the curtain in from fully transparent to the alpha set in the scene.
        Image_Curtain.DOFade(0f, 0.5f).From();
        Glb<Aux_UnityAndroid>.Inst.umengEvent_Count(M_Functions.Event_Count_OpenShop);

        // Applies the holiday or normal look once when the shop opens. ui_btnBuy calls it again
        // when a purchase uses up the award.
        UpdateChristmasImage();
    }
    

    /// <summary>
    /// Only the gold counter is restored here; the heart counter comes back in ui_btnCancel. The ad
    /// icon is shown again, at the rectangle kept in Vals, only when the scene named MapSence is
    /// active.
    /// </summary>
    private void OnDestroy()
    {
        if (head != null)
        {
            head._goldTrans.gameObject.SetActive(true);
        }

        if (Application.loadedLevelName != "MapSence")
        {
            return;
        }
        var adIconRect = Vals.Inst._adIconRect;
        Glb<Aux_UnityAndroid>.Inst.showAdIcon(true, (int)adIconRect.width, (int)adIconRect.height, (int)adIconRect.x, (int)adIconRect.y);

        "shop destroy".logConsole();
    }

     /// <summary>
     /// Switches between two looks depending on whether the shop award is active. The fadeImage
     /// objects are only switched on here. Their alpha is raised by the tween on the last button in
     /// Start, so calling this alone shows them at whatever alpha they already have.
     /// </summary>
     public void UpdateChristmasImage()
     {
         if (M_GameData.SantaClausAward == SantaClausAwardType.ShopPreferences)
         {
             for (int i = 0; i < christmasImage.Length; i++)
             {
                 christmasImage[i].SetActive(true);
             }
             for (int i = 0; i < needHideImage.Length; i++)
             {
                 needHideImage[i].SetActive(false);
             }
             for (int i = 0; i < changeColorText.Length; i++)
             {
              changeColorText[i].color = changeTextColor[1];
            }
            for (int i = 0; i < fadeImage.Length; i++)
            {
                fadeImage[i].gameObject.SetActive(true);
            }
            ButtonClose.GetComponentInChildren<Image>().sprite = buttonSprite[1];
         }
         else
         {
             for (int i = 0; i < christmasImage.Length; i++)
             {
                 christmasImage[i].SetActive(false);
             }
             for (int i = 0; i < needHideImage.Length; i++)
             {
                 needHideImage[i].SetActive(true);
             }
             for (int i = 0; i < changeColorText.Length; i++)
             {
               changeColorText[i].color = changeTextColor[0];
             }
            for (int i = 0; i < fadeImage.Length; i++)
            {
              fadeImage[i].gameObject.SetActive(false);
            }
            ButtonClose.GetComponentInChildren<Image>().sprite = buttonSprite[0];
         } 
     }

    #region  ========== iap接口 ==========
    /// <summary>
    /// Entry point for every product button, with the store product name as its argument. The click
    /// sound plays before the lock check, so a tap rejected by the btn time lock still makes a
    /// sound but starts no purchase.
    /// </summary>
    public void ui_btnBuy(string productName)
    {
        Glb<SndMgr>.Inst.playSnd(Vals.Inst._sndList._btnClick.loaded);

        if (Common_Expand.isTimeLock("btn"))
        {
            return;
        }

        // The delegate handed to iapBuy does all the granting. Nothing is added before iapBuy
        // invokes it.
        Glb<Aux_UnityAndroid>.Inst.iapBuy(productName, delegate
        {
            #region gold
            int magnification = 1;
            bool isDouble = false;
            // The first purchase whose delegate runs consumes the award. It doubles that purchase
            // and resets the award to Empty, so the next purchase pays out at normal rates.
            if (M_GameData.SantaClausAward == SantaClausAwardType.ShopPreferences)
            {
                isDouble = true;
                magnification = 2;
                M_GameData.SantaClausAward = SantaClausAwardType.Empty;
                // The purchase delegate can run after the shop is destroyed. Unity's null
                // comparison is true for a destroyed component, which skips refreshing a panel
                // that no longer exists.
                if (this != null)
                {
                    UpdateChristmasImage();
                }
            }
            // This list only feeds the popup. The gold and tool amounts that callBack grants are
            // written out separately below and in coGiftGoldFly's per-type counts, so changing a
            // bundle means editing all three places. An unknown product name leaves the list empty
            // and matches no case in callBack either.
            List<RewardClaimItemData> data = new List<RewardClaimItemData>();


            switch (productName)
            {
                case "com.mellevo.crazy.candy.bomb.coin100":
                    data.Add(new RewardClaimItemData
                    {
                        type = RewardClaimItemType.Gold,
                        number = isDouble ? 200 : 100
                    });
                    break;
                case "com.candy.bomb.crush.free.coins320":
                    data.Add(new RewardClaimItemData
                    {
                        type = RewardClaimItemType.Gold,
                        number = isDouble ? 640 : 320
                    });
                    break;
                case "com.mellevo.crazy.candy.bomb.coin550":
                    data.Add(new RewardClaimItemData
                    {
                        type = RewardClaimItemType.Gold,
                        number = isDouble ? 1100 : 550
                    });
                    break;
                case "com.mellevo.crazy.candy.bomb.coin1200":
                    data.Add(new RewardClaimItemData
                    {
                        type = RewardClaimItemType.Gold,
                        number = isDouble ? 2400 : 1200
                    });
                    break;
                case "com.candy.bomb.crush.free.beginnerspack":
                    data.Add(new RewardClaimItemData
                    {
                        type = RewardClaimItemType.Gold,
                        number = isDouble ? 200 : 100
                    });
                    break;
                case "com.candy.bomb.crush.free.sweetpack":
                    data.Add(new RewardClaimItemData
                    {
                        type = RewardClaimItemType.Gold,
                        number = isDouble ? 400 : 200
                    });
                    // Item counts scale through magnification. A doubled sweet pack lists 2 * 2 =
                    // 4 lollipops.
                    data.Add(new RewardClaimItemData
                    {
                        type = RewardClaimItemType.Lollipop,
                        number = 2 * magnification
                    });
                    data.Add(new RewardClaimItemData
                    {
                        type = RewardClaimItemType.Rocket,
                        number = 2 * magnification
                    });
                    break;
                case "com.candy.bomb.crush.free.giantpack":
                    data.Add(new RewardClaimItemData
                    {
                        type = RewardClaimItemType.Gold,
                        number = isDouble ? 580 : 290
                    });
                    data.Add(new RewardClaimItemData
                    {
                        type = RewardClaimItemType.Lollipop,
                        number = 4 * magnification
                    });
                    data.Add(new RewardClaimItemData
                    {
                        type = RewardClaimItemType.Rocket,
                        number = 2 * magnification
                    });
                    data.Add(new RewardClaimItemData
                    {
                        type = RewardClaimItemType.FlyingSaucer,
                        number = 2 * magnification
                    });
                    break;
                case "com.candy.bomb.crush.free.package4":
                    data.Add(new RewardClaimItemData
                    {
                        type = RewardClaimItemType.Gold,
                        number = isDouble ? 2400 : 1200
                    });
                    data.Add(new RewardClaimItemData
                    {
                        type = RewardClaimItemType.Lollipop,
                        number = 6 * magnification
                    });
                    data.Add(new RewardClaimItemData
                    {
                        type = RewardClaimItemType.Rocket,
                        number = 3 * magnification
                    });
                    data.Add(new RewardClaimItemData
                    {
                        type = RewardClaimItemType.FlyingSaucer,
                        number = 3 * magnification
                    });
                    break;
                case "com.candy.bomb.crush.free.package5":
                    data.Add(new RewardClaimItemData
                    {
                        type = RewardClaimItemType.Gold,
                        number = isDouble ? 8000 : 4000
                    });
                    data.Add(new RewardClaimItemData
                    {
                        type = RewardClaimItemType.Lollipop,
                        number = 15 * magnification
                    });
                    data.Add(new RewardClaimItemData
                    {
                        type = RewardClaimItemType.Rocket,
                        number = 7 * magnification
                    });
                    data.Add(new RewardClaimItemData
                    {
                        type = RewardClaimItemType.FlyingSaucer,
                        number = 6 * magnification
                    });
                    break;
                case "com.candy.bomb.crush.free.package6":
                    data.Add(new RewardClaimItemData
                    {
                        type =  RewardClaimItemType.Gold,
                        number = isDouble ? 17600 : 8800
                    });
                    data.Add(new RewardClaimItemData
                    {
                        type = RewardClaimItemType.Lollipop,
                        number = 30 * magnification
                    });
                    data.Add(new RewardClaimItemData
                    {
                        type = RewardClaimItemType.Rocket,
                        number = 20 * magnification
                    });
                    data.Add(new RewardClaimItemData
                    {
                        type = RewardClaimItemType.FlyingSaucer,
                        number = 15 * magnification
                    });
                    break;
            }
            // Passed to the popup's Init, which decides when it runs. It grants by one of three
            // routes, tried in order: coin flight in the shop when the shop-open flag is set, the
            // map's coin flight when the MapSence scene is loaded, and otherwise a direct add of
            // the full amount.
            Action<RewardClaimItemData[]> callBack = ((RewardClaimItemData[] a) =>
            {
                #region 奖励
                switch (productName)
                {
                    case "com.mellevo.crazy.candy.bomb.coin100":
                        if (M_Functions.isShopOpen)
                        {
                            // The coin flight credits the gold itself as coins land, so this
                            // branch makes no AddPlayerGold call; refreshGold is passed as the
                            // per-coin callback. The isTimeLock call that follows uses the same
                            // key that ui_btnCancel checks before closing.
                            StartCoroutine(coGiftGoldFly(_goldImgTrans_shop.position, GoldFlyType.Buy_Gold100, refreshGold, isDouble));
                            Common_Expand.isTimeLock("lockCloseButton");
                        }
                        else if (SceneManager.GetSceneByName("MapSence").isLoaded)
                        {
                            // The map route flies coins to the header's gold icon. It receives the
                            // same flight type and doubling flag, so the map side decides the
                            // amounts.
                            MapsManager._inst.AddFlyGold((Vector2)HeadInMap.Instance._goldImgTrans.position, GoldFlyType.Buy_Gold100, refreshGold, isDouble);
                        }
                        else
                        {
                            // The direct add gives the same total the flight would, for example
                            // 100 * 2 = 200 when doubled.
                            M_GameData.AddPlayerGold(100 * magnification);
                        }

                        break;
                    case "com.candy.bomb.crush.free.coins320":
                        if (M_Functions.isShopOpen)
                        {
                            StartCoroutine(coGiftGoldFly(_goldImgTrans_shop.position, GoldFlyType.Buy_Gold320, refreshGold, isDouble));
                            Common_Expand.isTimeLock("lockCloseButton");
                        }
                        else if (SceneManager.GetSceneByName("MapSence").isLoaded)
                        {
                            MapsManager._inst.AddFlyGold((Vector2)HeadInMap.Instance._goldImgTrans.position, GoldFlyType.Buy_Gold320, refreshGold, isDouble);
                        }
                        else
                        {
                            M_GameData.AddPlayerGold(320 * magnification);
                        }
                        // Every product except the 100-coin one also calls SetIsPlayAds(false) and
                        // cancels the home interstitial.
                        M_GameData.SetIsPlayAds(false);
                        Glb<Aux_UnityAndroid>.Inst.cancelAdInterHome();
                        break;
                    case "com.mellevo.crazy.candy.bomb.coin550":
                        if (M_Functions.isShopOpen)
                        {
                            StartCoroutine(coGiftGoldFly(_goldImgTrans_shop.position, GoldFlyType.Buy_Gold550, refreshGold, isDouble));
                            Common_Expand.isTimeLock("lockCloseButton");
                        }
                        else if (SceneManager.GetSceneByName("MapSence").isLoaded)
                        {
                            MapsManager._inst.AddFlyGold((Vector2)(HeadInMap.Instance._goldImgTrans).position, GoldFlyType.Buy_Gold550, refreshGold, isDouble);
                        }
                        else
                        {
                            M_GameData.AddPlayerGold(550 * magnification);
                        }
                        M_GameData.SetIsPlayAds(false);
                        Glb<Aux_UnityAndroid>.Inst.cancelAdInterHome();
                        break;
                    case "com.mellevo.crazy.candy.bomb.coin1200":
                        if (M_Functions.isShopOpen)
                        {
                            StartCoroutine(coGiftGoldFly(_goldImgTrans_shop.position, GoldFlyType.Buy_Gold1200, refreshGold, isDouble));
                            Common_Expand.isTimeLock("lockCloseButton");
                        }
                        else if (SceneManager.GetSceneByName("MapSence").isLoaded)
                        {
                            MapsManager._inst.AddFlyGold((Vector2)(HeadInMap.Instance._goldImgTrans).position, GoldFlyType.Buy_Gold1200, refreshGold, isDouble);
                        }
                        else
                        {
                            M_GameData.AddPlayerGold(1200 * magnification);
                        }
                        M_GameData.SetIsPlayAds(false);
                        Glb<Aux_UnityAndroid>.Inst.cancelAdInterHome();
                        break;
                    case "com.candy.bomb.crush.free.beginnerspack":
                        if (M_Functions.isShopOpen)
                        {
                            StartCoroutine(coGiftGoldFly(_goldImgTrans_shop.position, GoldFlyType.Buy_Pack100, refreshGold, isDouble));
                            Common_Expand.isTimeLock("lockCloseButton");
                        }
                        else if (SceneManager.GetSceneByName("MapSence").isLoaded)
                        {
                            MapsManager._inst.AddFlyGold((Vector2)(HeadInMap.Instance._goldImgTrans).position, GoldFlyType.Buy_Pack100, refreshGold, isDouble);
                        }
                        else
                        {
                            M_GameData.AddPlayerGold(100 * magnification);
                        }
                        // Tools are added directly on all three routes; only the gold goes through
                        // a flight. The beginner pack gives 4 hammers, or 8 when doubled.
                        M_GameData.AddTool(M_Tool_Type.Hammer, 4 * magnification, ResourceItemType.IAP);
                        M_GameData.SetIsPlayAds(false);
                        Glb<Aux_UnityAndroid>.Inst.cancelAdInterHome();
                        break;
                    case "com.candy.bomb.crush.free.sweetpack":
                        if (M_Functions.isShopOpen)
                        {
                            StartCoroutine(coGiftGoldFly(_goldImgTrans_shop.position, GoldFlyType.Buy_Pack150, refreshGold, isDouble));
                            Common_Expand.isTimeLock("lockCloseButton");
                        }
                        else if (SceneManager.GetSceneByName("MapSence").isLoaded)
                        {
                            MapsManager._inst.AddFlyGold((Vector2)(HeadInMap.Instance._goldImgTrans).position, GoldFlyType.Buy_Pack150, refreshGold, isDouble);
                        }
                        else
                        {
                            M_GameData.AddPlayerGold(200 * magnification);
                        }
                        M_GameData.AddTool(M_Tool_Type.Hammer, 2 * magnification, ResourceItemType.IAP);
                        M_GameData.AddTool(M_Tool_Type.FlyBroom, 2 * magnification, ResourceItemType.IAP);
                        M_GameData.SetIsPlayAds(false);
                        Glb<Aux_UnityAndroid>.Inst.cancelAdInterHome();
                        break;
                    case "com.candy.bomb.crush.free.giantpack":
                        if (M_Functions.isShopOpen)
                        {
                            StartCoroutine(coGiftGoldFly(_goldImgTrans_shop.position,GoldFlyType.Buy_Pack400, refreshGold, isDouble));
                            Common_Expand.isTimeLock("lockCloseButton");
                        }
                        else if (SceneManager.GetSceneByName("MapSence").isLoaded)
                        {
                            MapsManager._inst.AddFlyGold((Vector2)(HeadInMap.Instance._goldImgTrans).position, GoldFlyType.Buy_Pack400, refreshGold, isDouble);
                        }
                        else
                        {
                            // The direct add of 290 matches the flight total for Buy_Pack400: 20
                            // coins of 15, less the one-time offset of 10.
                            M_GameData.AddPlayerGold(290 * magnification);
                        }
                        M_GameData.AddTool(M_Tool_Type.Hammer, 4 * magnification, ResourceItemType.IAP);
                        M_GameData.AddTool(M_Tool_Type.FlyBroom, 2 * magnification, ResourceItemType.IAP);
                        M_GameData.AddTool(M_Tool_Type.MagicCap, 2 * magnification, ResourceItemType.IAP);
                        M_GameData.SetIsPlayAds(false);
                        Glb<Aux_UnityAndroid>.Inst.cancelAdInterHome();
                        break;
                    case "com.candy.bomb.crush.free.package4":
                        if (M_Functions.isShopOpen)
                        {
                            StartCoroutine(coGiftGoldFly(_goldImgTrans_shop.position, GoldFlyType.Buy_Pack4, refreshGold, isDouble));
                            Common_Expand.isTimeLock("lockCloseButton");
                        }
                        else if (SceneManager.GetSceneByName("MapSence").isLoaded)
                        {
                            MapsManager._inst.AddFlyGold((Vector2)(HeadInMap.Instance._goldImgTrans).position, GoldFlyType.Buy_Pack4, refreshGold, isDouble);
                        }
                        else
                        {
                            M_GameData.AddPlayerGold(1200 * magnification);
                        }
                        M_GameData.AddTool(M_Tool_Type.Hammer, 6 * magnification, ResourceItemType.IAP);
                        M_GameData.AddTool(M_Tool_Type.FlyBroom, 3 * magnification, ResourceItemType.IAP);
                        M_GameData.AddTool(M_Tool_Type.MagicCap, 3 * magnification, ResourceItemType.IAP);
                        M_GameData.SetIsPlayAds(false);
                        Glb<Aux_UnityAndroid>.Inst.cancelAdInterHome();
                        break;
                    case "com.candy.bomb.crush.free.package5":
                        if (M_Functions.isShopOpen)
                        {
                            StartCoroutine(coGiftGoldFly(_goldImgTrans_shop.position, GoldFlyType.Buy_Pack5, refreshGold, isDouble));
                            Common_Expand.isTimeLock("lockCloseButton");
                        }
                        else if (SceneManager.GetSceneByName("MapSence").isLoaded)
                        {
                            MapsManager._inst.AddFlyGold((Vector2)(HeadInMap.Instance._goldImgTrans).position, GoldFlyType.Buy_Pack5, refreshGold, isDouble);
                        }
                        else
                        {
                            M_GameData.AddPlayerGold(4000 * magnification);
                        }
                        M_GameData.AddTool(M_Tool_Type.Hammer, 15 * magnification, ResourceItemType.IAP);
                        M_GameData.AddTool(M_Tool_Type.FlyBroom, 7 * magnification, ResourceItemType.IAP);
                        M_GameData.AddTool(M_Tool_Type.MagicCap, 6 * magnification, ResourceItemType.IAP);
                        M_GameData.SetIsPlayAds(false);
                        Glb<Aux_UnityAndroid>.Inst.cancelAdInterHome();
                        break;
                    case "com.candy.bomb.crush.free.package6":
                        if (M_Functions.isShopOpen)
                        {
                            StartCoroutine(coGiftGoldFly(_goldImgTrans_shop.position, GoldFlyType.Buy_Pack6, refreshGold, isDouble));
                            Common_Expand.isTimeLock("lockCloseButton");
                        }
                        else if (SceneManager.GetSceneByName("MapSence").isLoaded)
                        {
                            MapsManager._inst.AddFlyGold((Vector2)(HeadInMap.Instance._goldImgTrans).position, GoldFlyType.Buy_Pack6, refreshGold, isDouble);
                        }
                        else
                        {
                            M_GameData.AddPlayerGold(8800 * magnification);
                        }
                        M_GameData.AddTool(M_Tool_Type.Hammer, 30 * magnification, ResourceItemType.IAP);
                        M_GameData.AddTool(M_Tool_Type.FlyBroom, 20 * magnification, ResourceItemType.IAP);
                        M_GameData.AddTool(M_Tool_Type.MagicCap, 15 * magnification, ResourceItemType.IAP);
                        M_GameData.SetIsPlayAds(false);
                        Glb<Aux_UnityAndroid>.Inst.cancelAdInterHome();
                        break;
                }
                #endregion

                #region 刷新
                // This runs right after the grant starts. On the coin-flight route it shows the
                // balance before most coins have landed, and each landing coin refreshes it again.
                _gold.text = M_GameData.GetPlayerGold().ToString();

                if (head != null)
                {
                    head.refreshGold();
                }
                #endregion

                #region 统计代码
                // Maps each product to its count event. The empty default means an unknown product
                // sends no event.
                string u_Event_Count = string.Empty;
                switch (productName)
                {
                    case "com.mellevo.crazy.candy.bomb.coin100":
                        u_Event_Count = M_Functions.Event_Count_Click_Buy_Coin100;
                        break;
                    case "com.mellevo.crazy.candy.bomb.coin550":
                        u_Event_Count = M_Functions.Event_Count_Click_Buy_Coin550;
                        break;
                    case "com.mellevo.crazy.candy.bomb.coin1200":
                        u_Event_Count = M_Functions.Event_Count_Click_Buy_Coin1200;
                        break;
                    case "com.candy.bomb.crush.free.beginnerspack":
                        u_Event_Count = M_Functions.Event_Count_Click_Buy_beginner;
                        break;
                    case "com.candy.bomb.crush.free.sweetpack":
                        u_Event_Count = M_Functions.Event_Count_Click_Buy_sweet;
                        break;
                    case "com.candy.bomb.crush.free.giantpack":
                        u_Event_Count = M_Functions.Event_Count_Click_Buy_giant;
                        break;
                    case "com.candy.bomb.crush.free.coins320":
                        u_Event_Count = M_Functions.Event_Count_Click_Buy_Coin320;
                        break;
                    case "com.candy.bomb.crush.free.package4":
                        u_Event_Count = M_Functions.Event_Count_Click_Buy_pack4;
                        break;
                    case "com.candy.bomb.crush.free.package5":
                        u_Event_Count = M_Functions.Event_Count_Click_Buy_pack5;
                        break;
                    case "com.candy.bomb.crush.free.package6":
                        u_Event_Count = M_Functions.Event_Count_Click_Buy_pack6;
                        break;
                }
                if (u_Event_Count != string.Empty)
                {
                    Glb<Aux_UnityAndroid>.Inst.umengEvent_Count(u_Event_Count);
                }
                #endregion
            });
            // Loaded from Resources and spawned at the origin. Init gets the reward list and
            // callBack; the meaning of its last two arguments lives in RewardClaimPopup.
            var gift = Resources.Load<GameObject>("LevelRes/RewardClaimPopup/RewardClaimPopup");
            var g = Instantiate(gift, Vector3.zero, Quaternion.identity);
            g.GetComponent<RewardClaimPopup>().Init(data.ToArray(), callBack, 0.5f, false);
            #endregion
        });
    }

    
    /// <summary>
    /// Spawns count coins that fly along random curves from startPos to the shop gold icon. Each
    /// coin adds goldAdd gold as it lands, so the credited total is count * goldAdd + OffsetGold,
    /// doubled when isDouble is set. For example, Buy_Gold550 gives 22 * 25 = 550, or 1100 when
    /// doubled, and Buy_Pack6 gives 20 * 440 = 8800. Types the switch does not list use 20 coins
    /// worth 5 each.
    /// </summary>
    public IEnumerator coGiftGoldFly(Vector3 startPos,GoldFlyType m_type, Action callBackFun = null,bool isDouble=false)
    {
        Vector3 oriScale = _FlyGold.transform.localScale;
        int count = 20;//飞的个数
        int goldAdd = 5;//一个值多少
        int OffsetGold = 0;//偏移值
        bool isOffset = false;//加偏移值
        bool isStandPos = false;//是否为第二种飞的方案
        int eventType = 0;
        #region 不同物品数值和不同飞行方案值设置
        switch (m_type)
        {
            case GoldFlyType.GoldPack:
                // GoldPack flies 15 plus RandomInt(10) coins, each worth 2.
                count = M_Functions.RandomInt(10) + 15;
                goldAdd = 2;


                eventType = 3;
                break;
            case GoldFlyType.Ads_Gold:
                count = 25;//飞的个数
                goldAdd = 2;//一个值多少
                isStandPos = true;


                eventType = 5;
                break;
            case GoldFlyType.Redeem_Gold88:
                count = 22;//飞的个数
                goldAdd = 4;//一个值多少
                isStandPos = true;
                break;
            case GoldFlyType.Buy_Gold100:
                count = 20;//飞的个数
                goldAdd = 5;//一个值多少
                isStandPos = true;

                eventType = 9;
                break;
            case GoldFlyType.Buy_Gold320:
                count = 20;//飞的个数
                goldAdd = 16;//一个值多少
                isStandPos = true;

                eventType = 9;
                break;
            case GoldFlyType.Buy_Gold550:
                count = 22;//飞的个数
                goldAdd = 25;//一个值多少
                isStandPos = true;

                eventType = 9;
                break;
            case GoldFlyType.Buy_Gold1200:
                count = 24;//飞的个数
                goldAdd = 50;//一个值多少
                isStandPos = true;

                eventType = 9;
                break;
            case GoldFlyType.Buy_Pack100:
                count = 20;//飞的个数
                goldAdd = 5;//一个值多少
                isStandPos = true;

                eventType = 9;
                break;
            case GoldFlyType.Buy_Pack150:
                count = 20;//飞的个数
                goldAdd = 10;//一个值多少
                isStandPos = true;

                eventType = 9;
                break;
            case GoldFlyType.Buy_Pack400:
                count = 20;//飞的个数
                goldAdd = 15;//一个值多少
                // Buy_Pack400 totals 20 * 15 - 10 = 290, the giant pack's gold. Buy_SpecialOffer
                // below totals 20 * 30 - 1 = 599.
                isOffset = true; OffsetGold = -10; isStandPos = true;

                eventType = 9;
                break;
            case GoldFlyType.Buy_Pack4:
                count = 20;//飞的个数
                goldAdd = 60;//一个值多少
                isStandPos = true;

                eventType = 9;
                break;
            case GoldFlyType.Buy_Pack5:
                count = 20;//飞的个数
                goldAdd = 200;//一个值多少
                isStandPos = true;

                eventType = 9;
                break;
            case GoldFlyType.Buy_Pack6:
                count = 20;//飞的个数
                goldAdd = 440;//一个值多少
                isStandPos = true;

                eventType = 9;
                break;
            case GoldFlyType.Buy_SpecialOffer:
                count = 20;//飞的个数
                goldAdd = 30;//一个值多少
                isOffset = true; OffsetGold = -1; isStandPos = true;

                eventType = 9;
                break;
        }
        #endregion
        // Purchase flights use eventType 9 and are counted by product in the purchase callback.
        // Every other type reports its total before doubling here; Redeem_Gold88, for example,
        // reports 22 * 4 = 88 with eventType 0.
        if (eventType != 9)
        {
            Glb<Aux_UnityAndroid>.Inst.umengBonus_Gold(eventType, count * goldAdd + OffsetGold);
        }
        // The target is always the shop gold icon, whatever startPos is.
        Vector3 finalPos = _goldImgTrans_shop.position;
        for (int i = 0; i < count; i++)
        {
            // Flight time ranges from 0.6 to 1.2 s. Flights that set isStandPos multiply it by
            // 0.8, giving 0.48 to 0.96 s.
            float time = 0.8f + UnityEngine.Random.Range(-0.2f, 0.4f);//飞行总时间
            if (isStandPos)
            {
                time *= 0.8f;
            }

            GameObject flyGold = Instantiate(_FlyGold, startPos, Quaternion.identity);//创建金币

            // Four Catmull-Rom control points. They are the start, a random point 100 to 600 units
            // out in a random direction (64 to 384 when isStandPos is false), a point halfway from
            // there toward the target turned by up to 15 degrees, and the target itself.
            Vector3[] flyPath = new Vector3[4];//取出路径
            flyPath[0] = flyGold.transform.position;
            flyPath[3] = finalPos;
            Vector3 randDir = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f));
            randDir.Normalize();//随机方向，用以设置两个关键点
            if (isStandPos)
            {
                flyPath[1] = flyPath[0] + randDir * (UnityEngine.Random.Range(100f, 600f));
            }
            else
            {
                flyPath[1] = flyPath[0] + randDir*(UnityEngine.Random.Range(64f, 384f));
            }
            flyPath[2] = flyPath[1] + Common_Expand.rotateZ((flyPath[3] - flyPath[1])*0.5f,UnityEngine.Random.Range(-15f, 15f));
            //运动路径设置完毕

            //动画
            Tweener tween = flyGold.transform.DOPath(flyPath, time, PathType.CatmullRom , PathMode.Full3D).SetEase(_FlyGoldCurve);

            // The grow takes two thirds of the flight, and the shrink is delayed by the same two
            // thirds, so both finish when the path tween ends.
            flyGold.transform.DOScale(1.6f * UnityEngine.Random.Range(0.8f, 1.5f), time * 0.6666f).SetEase(Ease.OutCirc);//先变大
            flyGold.transform.DOScale(oriScale, time * 0.3333f).SetEase(Ease.InCirc).SetDelay(time * 0.6666f);//然后缩小，并且延迟时间使得两次动画刚好全部结束

            if (isStandPos)
            {
                // From() makes the coin fade in from transparent over most of the flight, not fade
                // out.
                flyGold.GetComponent<SpriteRenderer>().DOFade(0, time * 0.8f).SetEase(Ease.InExpo).From();
            }

            flyGold.transform.localEulerAngles = new Vector3(0f, 0f, UnityEngine.Random.Range(-45f, 45f));
            // Picks the spin direction with even odds. The coin then turns a further 0 to 90
            // degrees over the flight, on top of its random starting tilt of up to 45 degrees.
            var lr = (UnityEngine.Random.Range(0, 2) == 1 ? 1f : -1f);
            Vector3 randRot = Vector3.zero;
            randRot.z = UnityEngine.Random.Range(0f, 90f) * lr;
            flyGold.transform.DORotate(
                randRot,time,RotateMode.LocalAxisAdd);


            // Gold is credited only here, once per landed coin, so the balance rises coin by coin
            // rather than in one step.
            tween.OnComplete(delegate
            {
                Destroy(flyGold.gameObject);
                
                // isOffset is a local captured by every coin's closure, so clearing it means only
                // the first coin to land adds goldAdd + OffsetGold. For Buy_Pack400 that is 5,
                // then 19 coins of 15, making 290. Doubled, it is 10 plus 19 coins of 30, making
                // 580.
                if (isOffset)//使用偏移，主要用于方便显示增加了多少，均匀的偏移会产生错位
                {
                    if (isDouble)
                    {
                        M_GameData.AddPlayerGold((goldAdd + OffsetGold) * 2);
                    }
                    else
                    {
                        M_GameData.AddPlayerGold(goldAdd + OffsetGold);
                    }

                    isOffset = false;
                }
                else if(isDouble)
                {
                    M_GameData.AddPlayerGold(goldAdd* 2);
                }
                else
                {
                    M_GameData.AddPlayerGold(goldAdd);
                }

                refreshGold();
                if (callBackFun != null)
                {
                    callBackFun();
                }
                Glb<SndMgr>.Inst.playSnd(Vals.Inst._sndList._sndFlyGold.loaded);
            });


            // The wait is 0 to 5 ms, so coins are released about one per frame rather than all at
            // once.
            yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 0.005f));
        }
        // This runs once the last coin is spawned, before most coins have landed.
        refreshGold();
    }

    /// <summary>
    /// The shop text is updated only while the Text is active and enabled. The map header is
    /// refreshed whenever Start found one.
    /// </summary>
    public void refreshGold()
    {
        if (_gold.isActiveAndEnabled)
        {
            _gold.text = M_GameData.GetPlayerGold().ToString();
        }
        if (head != null)
        {
            head.refreshGold();
        }
    }
    #endregion

    /// <summary>
    /// The close-button lock, touched by each in-shop purchase flight, is checked first. Then isEnd
    /// stops a second accepted tap from running the exit again.
    /// </summary>
    public void ui_btnCancel()
    {
        Common_Expand.logConsole("btnCancel click");

        if (Common_Expand.isTimeLock("lockCloseButton"))
        {
            return;
        }

        if (isEnd)
        {
            return;
        }

        isEnd = true;
        Glb<SndMgr>.Inst.playSnd(Vals.Inst._sndList._btnClick.loaded);
        // Reads the header fresh rather than using the cached head, and restores both counters
        // hidden in Start.
        HeadInMap headInMap = HeadInMap.Instance;
        if (headInMap != null)
        {
            headInMap._heartTrans.gameObject.SetActive(true);
            headInMap._goldTrans.gameObject.SetActive(true);
        }
        // Cleared before the exit animation, so a purchase delegate that runs during the slide-out
        // takes the map or direct route instead of flying coins in a closing panel.
        M_Functions.isShopOpen = false;

        // The panel is destroyed only in the completion callback of the shop button group's exit,
        // after the tweens below have been started.
        Aux_BtnAni.grpOut("shop", delegate
        {
            "shop close".logConsole();

            if (gameObject != null)
            {
                Destroy(gameObject);
            }
        });

        _top.DOAnchorPosY(500f, 0.5f);
        // The snowfield is only moved when the award is still active, mirroring the condition
        // under which Start showed it.
        if (M_GameData.SantaClausAward == SantaClausAwardType.ShopPreferences)
        {
            ((RectTransform)snowfield.transform).DOAnchorPosY(-1000, 0.5f);
        }
            

        // Buttons leave to the left at x -2048, staggered 0.05 s per index, half the entry step.
        int length = BuyButtons.Length;
        for (int i = 0; i < length; i++)
        {
            RectTransform rect = BuyButtons[i].GetComponent<RectTransform>();
            this.delayCall(() =>
            {
                rect.DOAnchorPosX(-2048f, 0.5f).SetEase(Ease.InOutBack);
            }, i * 0.05f);
        }
        // Fades the curtain to transparent over 0.6 s, a little longer than the 0.5 s slides.
        Image_Curtain.DOFade(0f, 0.6f);
    }

    /// <summary>
    /// Also clears the shop-open flag when the panel is disabled or destroyed without going through
    /// ui_btnCancel. Otherwise the purchase callback would keep choosing the in-shop coin flight.
    /// </summary>
    void OnDisable()
    {
        M_Functions.isShopOpen = false;
    }
}
