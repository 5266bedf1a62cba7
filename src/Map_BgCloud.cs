/*
 * A map cloud piece caches the original colours of all its UI graphics and can blend them toward
 * the map style's cloud fade colour by a distance factor. Awake fills static scale and position
 * factors once for every instance to share. Start swaps each child Image's sprite for a group
 * variant from Map_Sources. RandSpr holds a sprite with rotation and size ranges plus an offset.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using CommonCode;
using System;

[Serializable]
public class RandSpr
{
    public Sprite _spr;
    public ValMinMax _rot = new ValMinMax(0, 0);
    public ValMinMax _size = new ValMinMax(1, 1);
    public Vector2 _offset;
}

public class Map_BgCloud : MonoBehaviour
{
    [SerializeField]
    Transform[] _attachPt;

    [SerializeField] float _cloudHeight;

    [SerializeField]
    Transform[] _randImgPt;
    [SerializeField]
    RandSpr[] _randSpr;
    [SerializeField] float _baseScale = -1;

    public Transform[] _btnLevel;
    Transform _trans;
    Vector3 _startPos;
    Vector3 _rScale = new Vector3(1, 1, 1);
    MapStyle _mapStyle;
    GameObject _gameObject;
    MeshRenderer[] _renderList;

    /// <summary>
    /// These static factors start at -1 as an unset marker; the first Awake in the run computes
    /// them from Vals and later instances reuse them.
    /// </summary>
    static double _calFactor = -1;  // 缩放系数
    static double _posCalFactor = -1;   // Y位置修正系数
    static double _posXCalFactor = -1;   // X坐标修正系数
    static double _posXEndFactor = -1;     // 结束X坐标修正系数

    [SerializeField] Image _bg;

    Sprite _newSprite;
    Vector3 _rPos;
    Graphic[] _guiComps;
    Color[] _guiCompOriColors;

    void Awake()
    {
        _gameObject = this.gameObject;
        _trans = transform;
        if (_calFactor < 0)
            _calFactor = 1.0f / Vals.Inst._mapImgScaleRange.Dis;
        if (_posCalFactor < 0)
            _posCalFactor = 1.0 / 2800.0;
        if (_posXCalFactor < 0)
            _posXCalFactor = 1.0f / Vals.Inst._mapCloudBackRange.Dis;
        if (_posXEndFactor < 0)
            _posXEndFactor = 1.0f / Vals.Inst._mapCloudBackRange._min;

        // Original colours are captured before any fading so each blend starts from the authored
        // values.
        _guiComps = GetComponentsInChildren<Graphic>();
        _guiCompOriColors = new Color[_guiComps.Length];
        for (int i = 0; i < _guiCompOriColors.Length; i++)
        {
            _guiCompOriColors[i] = _guiComps[i].color;
        }
        // Clicks on background pixels with alpha below 0.1 are ignored; Unity needs the sprite
        // texture to be readable for this.
        _bg.alphaHitTestMinimumThreshold = 0.1f;
    }

    private void Start()
    {
        Image[] images = GetComponentsInChildren<Image>();
        for (int i = 0, len = images.Length; i < len; i++)
        {
            // Images that get null keep their sprite; replaced ones are resized to the new
            // sprite's native size.
            _newSprite = Map_Sources._Inst.GetGroupSprite(images[i].sprite);
            if (_newSprite != null)
            {
                images[i].sprite = _newSprite;
                images[i].SetNativeSize();
            }
        }
    }

    private void fadeColorByDis(float disFactor)
    {
        // Captures the colours lazily if this runs before Awake has.
        if (_guiComps == null)
        {
            _guiComps = GetComponentsInChildren<Graphic>();
            _guiCompOriColors = new Color[_guiComps.Length];
            for (int i = 0; i < _guiCompOriColors.Length; i++)
            {
                _guiCompOriColors[i] = _guiComps[i].color;
            }
        }

        disFactor = Mathf.Clamp(disFactor, 0, 1);

        if (_guiComps.Length < 0 ||
            _guiComps[0].color.a == disFactor)
            return;

        for (int i = 0; i < _guiComps.Length; i++)
        {
            Graphic g = _guiComps[i];
            if (g.tag.Equals("NoFade")) continue;
            // Linear blend from the original colour, alpha included: disFactor 0.25 keeps 75% of
            // the original and adds 25% of the fade colour. Graphics tagged NoFade keep their
            // colour.
            Color c = _guiCompOriColors[i] * (1 - disFactor) + _mapStyle._cloudFadeColor * disFactor;
            g.color = c;
        }

        if (_renderList != null && _renderList.Length > 0)
        {
            for (int i = 0; i < _renderList.Length; i++)
            {
                MeshRenderer g = _renderList[i];
                Color c = Color.white * (1 - disFactor) + _mapStyle._cloudFadeColor * disFactor;
                // Accessing material gives each renderer its own material instance, whose _cColor
                // property receives the blend from white.
                g.material.SetColor("_cColor", c);
            }
        }
    }

    public Color rCurColor
    {
        get
        {
            // Reads the first cached graphic's colour, the same graphic whose alpha fadeColorByDis
            // compares before blending.
            return _guiComps[0].color;
        }
    }
}
