/*
 * Fades a background and a curtain graphic in or out as the map scrolls through the range from
 * _from up to (but not including) _to. The first half of MapsManager.rChangeDis fades both in, and
 * the last half fades only the curtain out. rBorder exposes where that fade-out begins.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class MapStyle_Fade
{
    private Graphic _bg, _curtain;
    private float _from, _to;

    private Color _rColor = new Color(1, 1, 1, 1);
    private Color _rColor1 = new Color(1, 1, 1, 1);

    private float _fadeInEnd;
    private float _fadeOutStart;

    public MapStyle_Fade(Graphic bg, Graphic curtain, float from, float to)
    {
        _bg = bg;
        _curtain = curtain;

        _from = from;
        _to = to;

        _fadeInEnd = _from + MapsManager.rChangeDis * 0.5f;
        _fadeOutStart = _to - MapsManager.rChangeDis * 0.5f;
    }

    public float rBorder
    {
        get
        {
            return _fadeOutStart;
        }
    }

    public bool isActive(float scrollY)
    {
        if (scrollY < _from || scrollY >= _to)
        {
            return false;
        }
        return true;
    }

    public Graphic rBg
    {
        get
        {
            return _bg;
        }
    }

    public Graphic rCurtain
    {
        get
        {
            return _curtain;
        }
    }

    /// <summary>
    /// Example: from 0, to 1000 and rChangeDis 200 give _fadeInEnd 100 and _fadeOutStart 900. At
    /// scroll 50 both alphas are 0.5 and both graphics are moved to the top of their parent's draw
    /// order. At 950 the bg stays at 1 while the curtain is at 0.5.
    /// </summary>
    public void update(float scrollY)
    {
        if (!isActive(scrollY))
            return;
        float tD = 0;
        if (scrollY < _fadeInEnd)
        {
            tD = (scrollY - _from) / (MapsManager.rChangeDis * 0.5f);
            _bg.transform.SetAsLastSibling();
            _curtain.transform.SetAsLastSibling();

            _rColor.a = tD;
            _rColor1.a = tD;
            _bg.color = _rColor;
            _curtain.color = _rColor1;
        }
        else if (scrollY > _fadeOutStart)
        {
            _rColor.a = 1f;
            _rColor1.a = 1f - (scrollY - _fadeOutStart) / (MapsManager.rChangeDis * 0.5f);
            _bg.color = _rColor;
            _curtain.color = _rColor1;
        }
        else
        {
            _rColor.a = 1f;
            _rColor1.a = 1f;
            _bg.color = _rColor;
            _curtain.color = _rColor1;
        }
    }
}
