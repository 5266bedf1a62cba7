// The shop, the VIP offer (special offer), the "video not ready" notice, the ads and billing
// singletons and the ads test screen, blank (no art), as their prefabs hold them: the scripts, the
// objects their serialized fields and Finds name, and the buy buttons' persistent calls.
using System;
using CommonCode;
using SDKAds;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // The shop's products, one buy button each, in the order of the shop's list.
    public static readonly string[] ShopProducts =
    {
        "com.mellevo.crazy.candy.bomb.coin100",
        "com.candy.bomb.crush.free.coins320",
        "com.mellevo.crazy.candy.bomb.coin550",
        "com.mellevo.crazy.candy.bomb.coin1200",
        "com.candy.bomb.crush.free.beginnerspack",
        "com.candy.bomb.crush.free.sweetpack",
        "com.candy.bomb.crush.free.giantpack",
        "com.candy.bomb.crush.free.package4",
        "com.candy.bomb.crush.free.package5",
        "com.candy.bomb.crush.free.package6",
    };

    static partial void ShopPrefabs()
    {
        AuxAndroidPrefab();
        AdsSdkPrefab();
    }

    // A prefab that a serialized field names (not loaded by path): out of the scene, under "Prefabs/<name>".
    static GameObject ShopAsset(string name)
    {
        return Prefab("Prefabs/" + name);
    }

    // Glb<Aux_UnityAndroid> loads "LevelRes/Aux_UnityAndroid". Its Is4Ios is ticked: the build whose
    // purchases go to the maker's billing (FENNERA_IAPManager), the only billing that answers here;
    // unticked, a purchase goes to the Android plugin, which this machine does not have.
    static void AuxAndroidPrefab()
    {
        GameObject go = new GameObject("Aux_UnityAndroid");
        Engine.RegisterResource("LevelRes/Aux_UnityAndroid", go);
        Aux_UnityAndroid aux = go.AddComponent<Aux_UnityAndroid>();
        aux.Is4Ios = true;
    }

    // SG_AdsSDK.Instance loads "LevelRes/SG_AdsSDK": the ads manager with its MoPub listener and the
    // ad unit ids of each group (Unity's serializer creates the serializable AdsUnits with their defaults).
    static void AdsSdkPrefab()
    {
        GameObject go = new GameObject(SG_AdsSDK.GONAME);
        Engine.RegisterResource("LevelRes/" + SG_AdsSDK.GONAME, go);
        SG_AdsSDK sdk = go.AddComponent<SG_AdsSDK>();
        sdk.adsUnits_Android = new SG_AdsSDK.AdsUnits();
        sdk.adsUnits_IOS = new SG_AdsSDK.AdsUnits();
        sdk.adsUnits_Test = new SG_AdsSDK.AdsUnits();
        go.AddComponent(Type.GetType("SDKAds.SG_AdsListener, Assembly-CSharp", true));
    }

    // HeadInMap.Shop, GetMoreManager.Shop, BuyMovesManager.Shop, GetMoreTool.Shop: ShopManager with its
    // top bar (gold), the buy buttons, the close button, the curtain and the gold coin that flies.
    public static GameObject ShopPopup()
    {
        GameObject go = ShopAsset("Shop");
        go.AddComponent<Canvas>();
        Image curtain = Add<Image>("Curtain", go.transform);
        Transform scaler = Object("Scaler", go.transform).transform;
        Object("Background_Level", scaler);
        ShopPanel(Object("Panel_Gold", scaler));
        RectTransform top = Object("Top", scaler).GetComponent<RectTransform>();
        Text title = Add<Text>("Title", top);
        Text gold = Add<Text>("Text_Gold", top);
        RectTransform goldImg = Object("GoldImg", top, typeof(Image)).GetComponent<RectTransform>();
        GameObject close = Object("Button_Close", top, typeof(Image), typeof(Button));
        GameObject snowfield = Object("Snowfield", scaler, typeof(Image));
        snowfield.SetActive(false);
        Transform list = Object("Buttons", scaler).transform;
        ShopManager shop = go.AddComponent<ShopManager>();
        GameObject[] buttons = new GameObject[ShopProducts.Length];
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i] = Object("Button_" + ShopProducts[i].Substring(ShopProducts[i].LastIndexOf('.') + 1), list, typeof(Image), typeof(Button));
            Object("Text_Price", buttons[i].transform, typeof(Text));
            OnClick(buttons[i], shop, "ui_btnBuy", ShopProducts[i]);
        }
        OnClick(close, shop, "ui_btnCancel");
        GameObject flyGold = Object("FlyGold", go.transform, typeof(SpriteRenderer));
        shop.BuyButtons = buttons;
        Set(shop, "ButtonClose", close);
        Set(shop, "Title", title);
        Set(shop, "_gold", gold);
        Set(shop, "_goldImgTrans_shop", goldImg);
        Set(shop, "_top", top);
        Set(shop, "_btnClose", close.GetComponent<RectTransform>());
        Set(shop, "_FlyGold", flyGold);
        Set(shop, "_FlyGoldCurve", Ramp());
        Set(shop, "Image_Curtain", curtain);
        Set(shop, "snowfield", snowfield);
        Set(shop, "christmasImage", new GameObject[0]);
        Set(shop, "needHideImage", new GameObject[0]);
        Set(shop, "fadeImage", new Image[0]);
        Set(shop, "changeColorText", new Text[0]);
        Set(shop, "buttonSprite", new[] { new Sprite { name = "btn_close" }, new Sprite { name = "btn_close_christmas" } });
        Set(shop, "changeTextColor", new[] { new Color32(255, 255, 255, 255), new Color32(255, 240, 200, 255) });
        return go;
    }

    // The shop's panel, of the shop's Aux_BtnAni group ("shop"): it shrinks as the shop goes out, and the
    // group's end is when ShopManager.ui_btnCancel destroys the shop.
    static void ShopPanel(GameObject panel)
    {
        TweenScale shrink = panel.AddComponent<TweenScale>();
        Set(shrink, "_duration", 0.5f);
        Set(shrink, "_to", Vector3.zero);
        shrink._onEnd = new UnityEngine.Events.UnityEvent();
        Aux_BtnAni ani = panel.AddComponent<Aux_BtnAni>();
        Set(ani, "_tag", "shop");
        Set(ani, "_in", new Tween[0]);
        Set(ani, "_out", new Tween[] { shrink });
        Set(ani, "_default", new Tween[0]);
        Set(ani, "_click", new Tween[0]);
    }

    // MapsManager.SpecialOffer: the weekly VIP offer (SpecialOfferManager) with its buy and close buttons,
    // the "already VIP" text, the turning light, the price-cut notice and the VIP gift popup it opens.
    public static GameObject SpecialOfferPopup()
    {
        GameObject go = ShopAsset("SpecialOffer");
        go.AddComponent<Canvas>();
        Transform inner = Object("Scaler", Object("Scaler", go.transform).transform).transform;
        Object("Button_Close", inner, typeof(Image));
        GameObject buy = Object("BUY", inner, typeof(Image));
        Object("Text1", buy.transform, typeof(Text));
        Object("Text2", buy.transform, typeof(Text));
        GameObject already = Object("AlreadyVIP", inner, typeof(Text));
        already.SetActive(false);
        Transform light = Object("TitleBgLight", inner, typeof(Image)).transform;
        GameObject notice = Object("Notice", inner, typeof(Image));
        notice.SetActive(false);
        SkeletonAnimation anim = Add<SkeletonAnimation>("LightAnim", inner);
        SpecialOfferManager offer = go.AddComponent<SpecialOfferManager>();
        Set(offer, "alreadyVIPText", already);
        Set(offer, "TitleBgLight", light);
        Set(offer, "Notice", notice);
        Set(offer, "popupBonus", VipBonusPopup());
        Set(offer, "_LightAnim", anim);
        return go;
    }

    // SpecialOfferManager.popupBonus: PopupBonus showing the VIP's first-time gifts (ShowVIPPure).
    static GameObject VipBonusPopup()
    {
        GameObject go = ShopAsset("PopupBonus_VIP");
        go.AddComponent<Canvas>();
        GameObject scaler = Object("Scaler", go.transform);
        GameObject ordinary = Object("Ordinary", scaler.transform);
        GameObject vip = Object("VIP", scaler.transform);
        GameObject vipPure = Object("VIPPure", scaler.transform);
        vipPure.SetActive(false);
        GameObject[] gifts = new GameObject[3];
        for (int i = 0; i < gifts.Length; i++)
        {
            gifts[i] = Object("Gift" + i, vipPure.transform, typeof(Image));
        }
        PopupBonus bonus = go.AddComponent<PopupBonus>();
        Set(bonus, "m_Scaler", scaler);
        Set(bonus, "Ordinary", ordinary);
        Set(bonus, "VIP", vip);
        Set(bonus, "VIPPure", vipPure);
        Set(bonus, "VIPPureGifts", gifts);
        return go;
    }

    // GetMoreManager.VideoNotReady, BuyMovesManager.VideoNotReady: the notice with its exit button.
    public static GameObject VideoNotReadyPopup()
    {
        GameObject go = ShopAsset("VideoNotReady");
        go.AddComponent<Canvas>();
        Transform inner = Object("Scaler", Object("Scaler", go.transform).transform).transform;
        Transform level = Object("Background_Level", inner).transform;
        Add<Text>("Text", level).text = "The video is not ready. Try again later.";
        Object("Exit", level, typeof(Image));
        go.AddComponent<VideoNotReady>();
        return go;
    }

    // The ads test screen (a scene of its own): TestAds starts the ads SDK and shows which ads are ready.
    public static TestAds AdsTestScreen()
    {
        GameObject go = Object("TestAds", null);
        go.SetActive(false);
        GameObject interReady = Object("InterReady", go.transform, typeof(Image));
        GameObject videoReady = Object("VideoReady", go.transform, typeof(Image));
        TestAds test = go.AddComponent<TestAds>();
        Set(test, "_InterReady", interReady);
        Set(test, "_VideoReady", videoReady);
        go.SetActive(true);
        return test;
    }
}
