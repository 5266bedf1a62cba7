/*
 * Static DOTween helpers that fade or recolour a GameObject. FadeTo and FadeFrom tween the alpha
 * of a CanvasGroup, adding one when the target has none. The sprite and DoColor variants tween
 * each SpriteRenderer or Image returned by GetComponentsInChildren on the target. A null target
 * makes every helper return without tweening.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;
using System;

public class MyDotweenAdd : MonoBehaviour
{

    /// <summary>
    /// UI or Spirte
    /// </summary>
    /// <param name="target">object</param>
    /// <param name="EndValue">uint from 0~1</param>
    /// <param name="duration">second</param>
    public static void FadeTo(GameObject target, float EndValue, float duration, Ease easeType = Ease.Linear, Action onCompleteCallBack = null)
    {
        if (target == null) return;

        CanvasGroup _canvasGroup;

        if (target.GetComponent<CanvasGroup>() == null)
        {
             _canvasGroup = target.AddComponent<CanvasGroup>();
        }
        else {
            _canvasGroup = target.GetComponent<CanvasGroup>();
        }

        // DOKill stops earlier tweens on this CanvasGroup, so a new fade does not compete with an
        // older one that is still running.
        _canvasGroup.DOKill();
        // The callback runs only when the fade completes; a tween stopped by DOKill does not reach
        // OnComplete.
        _canvasGroup.DOFade(EndValue,duration).SetEase(easeType).OnComplete(() => {

            if(onCompleteCallBack != null)
            {
                onCompleteCallBack();
            }

            return;
        });
    }

    public static void FadeFrom(GameObject target, float StartValue, float duration, Ease easeType = Ease.Linear)
    {
        if (target == null) return;

        CanvasGroup _canvasGroup;

        if (target.GetComponent<CanvasGroup>() == null)
        {
            _canvasGroup = target.AddComponent<CanvasGroup>();
        }
        else
        {
            _canvasGroup = target.GetComponent<CanvasGroup>();
        }
        
        // From() snaps the alpha to StartValue and tweens it back to the alpha the group had when
        // the call was made.
        _canvasGroup.DOFade(StartValue, duration).SetEase(easeType).From();
    }


    // 可传一串All object

    public static void FadeSpriteTo(GameObject target, float EndValue, float duration, Ease easeType = Ease.Linear)
    {
        if (target == null) return;
        SpriteRenderer[] _spriteRenderer = target.GetComponentsInChildren<SpriteRenderer>();

        // imax caches the array length; a target with no sprites gives an empty array, and nothing
        // is tweened.
        for (int i = 0, imax = _spriteRenderer.Length; i < imax; i++)
        {
            _spriteRenderer[i].DOFade(EndValue, duration).SetEase(easeType);
        }
        
    }



    /// <summary>
    /// 面板特效
    /// </summary>
    public static void FadeSpriteTo(GameObject target, float EndValue, float duration, AnimationCurve _curve)
    {
        if (target == null) return;
        SpriteRenderer[] _spriteRenderer = target.GetComponentsInChildren<SpriteRenderer>();

        for (int i = 0, imax = _spriteRenderer.Length; i < imax; i++)
        {
            // The AnimationCurve takes the place of a named ease, so the curve's shape over the
            // duration drives each fade.
            _spriteRenderer[i].DOFade(EndValue, duration).SetEase(_curve);
        }

    }

    public static void FadeSpriteFrom(GameObject target, float EndValue, float duration, Ease easeType = Ease.Linear)
    {
        if (target == null) return;
        SpriteRenderer[] _spriteRenderer = target.GetComponentsInChildren<SpriteRenderer>();

        for (int i = 0, imax = _spriteRenderer.Length; i < imax; i++)
        {
            // Here EndValue acts as the start alpha: From() snaps each sprite to it and tweens
            // back to the sprite's current alpha.
            _spriteRenderer[i].DOFade(EndValue, duration).SetEase(easeType).From();
        }

    }

    //子物体Image color变化
    public static void DoColor(GameObject target, Color EndValue, float duration,bool isFrom = false, Ease easeType = Ease.Linear)
    {
        if (target == null) return;
        Image[] _image= target.GetComponentsInChildren<Image>();

        for (int i = 0, imax = _image.Length; i < imax; i++)
        {
            // When isFrom is true, each Image snaps to EndValue and tweens back to its current
            // colour; when false, it tweens from its current colour to EndValue.
            if (isFrom)
            {
                _image[i].DOColor(EndValue, duration).SetEase(easeType).From();
            }
            else
            {
                _image[i].DOColor(EndValue, duration).SetEase(easeType);
            }
            
        }

    }

}
