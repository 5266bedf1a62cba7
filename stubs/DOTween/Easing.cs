// Stand-in for DOTween's DG.Tweening.Core.Easing (EaseManager, EaseCurve): Robert Penner's easing equations.
using System;
using UnityEngine;

namespace DG.Tweening.Core.Easing
{
    public static class EaseManager
    {
        const float PiOver2 = (float)(Math.PI * 0.5);
        const float TwoPi = (float)(Math.PI * 2);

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
                case Ease.InOutSine:
                    return -0.5f * ((float)Math.Cos(Math.PI * time / duration) - 1f);
                case Ease.InQuad:
                    t = time / duration;
                    return t * t;
                case Ease.Unset:
                case Ease.OutQuad:
                    t = time / duration;
                    return -t * (t - 2f);
                case Ease.InOutQuad:
                    t = time / (duration * 0.5f);
                    if (t < 1f)
                    {
                        return 0.5f * t * t;
                    }
                    t -= 1f;
                    return -0.5f * (t * (t - 2f) - 1f);
                case Ease.InCubic:
                    t = time / duration;
                    return t * t * t;
                case Ease.OutCubic:
                    t = time / duration - 1f;
                    return t * t * t + 1f;
                case Ease.InOutCubic:
                    t = time / (duration * 0.5f);
                    if (t < 1f)
                    {
                        return 0.5f * t * t * t;
                    }
                    t -= 2f;
                    return 0.5f * (t * t * t + 2f);
                case Ease.InQuart:
                    t = time / duration;
                    return t * t * t * t;
                case Ease.OutQuart:
                    t = time / duration - 1f;
                    return -(t * t * t * t - 1f);
                case Ease.InOutQuart:
                    t = time / (duration * 0.5f);
                    if (t < 1f)
                    {
                        return 0.5f * t * t * t * t;
                    }
                    t -= 2f;
                    return -0.5f * (t * t * t * t - 2f);
                case Ease.InQuint:
                    t = time / duration;
                    return t * t * t * t * t;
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
                case Ease.InOutExpo:
                    if (time == 0f)
                    {
                        return 0f;
                    }
                    if (time == duration)
                    {
                        return 1f;
                    }
                    t = time / (duration * 0.5f);
                    if (t < 1f)
                    {
                        return 0.5f * (float)Math.Pow(2, 10 * (t - 1f));
                    }
                    return 0.5f * (-(float)Math.Pow(2, -10 * (t - 1f)) + 2f);
                case Ease.InCirc:
                    t = time / duration;
                    return -((float)Math.Sqrt(1f - t * t) - 1f);
                case Ease.OutCirc:
                    t = time / duration - 1f;
                    return (float)Math.Sqrt(1f - t * t);
                case Ease.InOutCirc:
                    t = time / (duration * 0.5f);
                    if (t < 1f)
                    {
                        return -0.5f * ((float)Math.Sqrt(1f - t * t) - 1f);
                    }
                    t -= 2f;
                    return 0.5f * ((float)Math.Sqrt(1f - t * t) + 1f);
                case Ease.InElastic:
                    return InElastic(time, duration, overshootOrAmplitude, period);
                case Ease.OutElastic:
                    return OutElastic(time, duration, overshootOrAmplitude, period);
                case Ease.InOutElastic:
                    return InOutElastic(time, duration, overshootOrAmplitude, period);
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
                case Ease.InBounce:
                    return 1f - OutBounce(duration - time, duration);
                case Ease.OutBounce:
                    return OutBounce(time, duration);
                case Ease.InOutBounce:
                    if (time < duration * 0.5f)
                    {
                        return (1f - OutBounce(duration - time * 2f, duration)) * 0.5f;
                    }
                    return OutBounce(time * 2f - duration, duration) * 0.5f + 0.5f;
                case Ease.INTERNAL_Zero:
                    return 1f;
                case Ease.INTERNAL_Custom:
                    return customEase != null ? customEase(time, duration, overshootOrAmplitude, period) : time / duration;
                default:
                    t = time / duration;
                    return -t * (t - 2f);
            }
        }

        static float OutBounce(float time, float duration)
        {
            float t = time / duration;
            if (t < 1f / 2.75f)
            {
                return 7.5625f * t * t;
            }
            if (t < 2f / 2.75f)
            {
                t -= 1.5f / 2.75f;
                return 7.5625f * t * t + 0.75f;
            }
            if (t < 2.5f / 2.75f)
            {
                t -= 2.25f / 2.75f;
                return 7.5625f * t * t + 0.9375f;
            }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }

        static float ElasticShift(ref float amplitude, float period)
        {
            if (amplitude < 1f)
            {
                amplitude = 1f;
                return period / 4f;
            }
            return period / TwoPi * (float)Math.Asin(1f / amplitude);
        }

        static float InElastic(float time, float duration, float amplitude, float period)
        {
            if (time == 0f)
            {
                return 0f;
            }
            float t = time / duration;
            if (t == 1f)
            {
                return 1f;
            }
            if (period == 0f)
            {
                period = duration * 0.3f;
            }
            float s = ElasticShift(ref amplitude, period);
            t -= 1f;
            return -(amplitude * (float)Math.Pow(2, 10 * t) * (float)Math.Sin((t * duration - s) * TwoPi / period));
        }

        static float OutElastic(float time, float duration, float amplitude, float period)
        {
            if (time == 0f)
            {
                return 0f;
            }
            float t = time / duration;
            if (t == 1f)
            {
                return 1f;
            }
            if (period == 0f)
            {
                period = duration * 0.3f;
            }
            float s = ElasticShift(ref amplitude, period);
            return amplitude * (float)Math.Pow(2, -10 * t) * (float)Math.Sin((t * duration - s) * TwoPi / period) + 1f;
        }

        static float InOutElastic(float time, float duration, float amplitude, float period)
        {
            if (time == 0f)
            {
                return 0f;
            }
            float t = time / (duration * 0.5f);
            if (t == 2f)
            {
                return 1f;
            }
            if (period == 0f)
            {
                period = duration * (0.3f * 1.5f);
            }
            float s = ElasticShift(ref amplitude, period);
            t -= 1f;
            if (t < 0f)
            {
                return -0.5f * (amplitude * (float)Math.Pow(2, 10 * t) * (float)Math.Sin((t * duration - s) * TwoPi / period));
            }
            return amplitude * (float)Math.Pow(2, -10 * t) * (float)Math.Sin((t * duration - s) * TwoPi / period) * 0.5f + 1f;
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
