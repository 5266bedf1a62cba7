// Stand-in for DOTween's DG.Tweening.Core.Easing (EaseManager, EaseCurve): Robert Penner's easing equations.
using System;
using UnityEngine;

namespace DG.Tweening.Core.Easing
{
    public static class EaseManager
    {
        const float PiOver2 = (float)(Math.PI * 0.5);

        // The eased fraction (0 at the start, 1 at the end; may leave [0, 1] for Back and Elastic) at `time` of `duration`.
        public static float Evaluate(Ease easeType, EaseFunction customEase, float time, float duration, float overshootOrAmplitude, float period)
        {
            if (duration <= 0f)
            {
                return 1f;
            }
            float t;
            float s;
            switch (easeType)
            {
                case Ease.Linear:
                    return time / duration;
                case Ease.InSine:
                    return -(float)Math.Cos(time / duration * PiOver2) + 1f;
                case Ease.OutSine:
                    return (float)Math.Sin(time / duration * PiOver2);
                case Ease.InQuad:
                    t = time / duration;
                    return t * t;
                case Ease.Unset:
                case Ease.OutQuad:
                    t = time / duration;
                    return -t * (t - 2f);
                case Ease.InCubic:
                    t = time / duration;
                    return t * t * t;
                case Ease.OutCubic:
                    t = time / duration - 1f;
                    return t * t * t + 1f;
                case Ease.OutQuart:
                    t = time / duration - 1f;
                    return -(t * t * t * t - 1f);
                case Ease.OutQuint:
                    t = time / duration - 1f;
                    return t * t * t * t * t + 1f;
                case Ease.InOutQuint:
                    t = time / (duration * 0.5f);
                    if (t < 1f)
                    {
                        return 0.5f * t * t * t * t * t;
                    }
                    t -= 2f;
                    return 0.5f * (t * t * t * t * t + 2f);
                case Ease.InExpo:
                    return time == 0f ? 0f : (float)Math.Pow(2, 10 * (time / duration - 1f));
                case Ease.OutExpo:
                    return time == duration ? 1f : -(float)Math.Pow(2, -10 * time / duration) + 1f;
                case Ease.InCirc:
                    t = time / duration;
                    return -((float)Math.Sqrt(1f - t * t) - 1f);
                case Ease.OutCirc:
                    t = time / duration - 1f;
                    return (float)Math.Sqrt(1f - t * t);
                case Ease.InBack:
                    t = time / duration;
                    s = overshootOrAmplitude;
                    return t * t * ((s + 1f) * t - s);
                case Ease.OutBack:
                    t = time / duration - 1f;
                    s = overshootOrAmplitude;
                    return t * t * ((s + 1f) * t + s) + 1f;
                case Ease.InOutBack:
                    t = time / (duration * 0.5f);
                    s = overshootOrAmplitude * 1.525f;
                    if (t < 1f)
                    {
                        return 0.5f * (t * t * ((s + 1f) * t - s));
                    }
                    t -= 2f;
                    return 0.5f * (t * t * ((s + 1f) * t + s) + 2f);
                case Ease.INTERNAL_Custom:
                    return customEase != null ? customEase(time, duration, overshootOrAmplitude, period) : time / duration;
                default:
                    t = time / duration;
                    return -t * (t - 2f);
            }
        }
    }

    // An AnimationCurve used as an ease: the curve is stretched over the tween's duration (up to its last key's time).
    public class EaseCurve
    {
        readonly AnimationCurve _animCurve;

        public EaseCurve(AnimationCurve animCurve)
        {
            _animCurve = animCurve;
        }

        public float Evaluate(float time, float duration, float unusedOvershoot, float unusedPeriod)
        {
            // In this stub a null or keyless curve gives a linear ease, and a zero duration gives
            // 1. DOTween's EaseCurve reads the last key and divides by the duration with no such
            // checks.
            if (_animCurve == null || _animCurve.length == 0)
            {
                return duration > 0f ? time / duration : 1f;
            }
            float curveLen = _animCurve[_animCurve.length - 1].time;
            float perc = duration > 0f ? time / duration : 1f;
            return _animCurve.Evaluate(perc * curveLen);
        }
    }
}
