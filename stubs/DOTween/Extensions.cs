// Stand-in for DOTween's TweenSettingsExtensions (SetEase, SetLoops, OnComplete, Sequence.Append...) and
// TweenExtensions (Kill, Pause, Play).
using DG.Tweening.Core.Easing;
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            if (t != null && t.active)
            {
                t.target = target;
            }
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t != null && t.active && !t.IsNested)
            {
                t.loops = loops < -1 ? -1 : (loops == 0 ? 1 : loops);
            }
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t != null && t.active && !t.IsNested)
            {
                t.loops = loops < -1 ? -1 : (loops == 0 ? 1 : loops);
                t.loopType = loopType;
            }
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null && t.active)
            {
                t.easeType = ease == Ease.Unset ? DOTween.defaultEaseType : ease;
                t.customEase = null;
            }
            return t;
        }

        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            if (t != null && t.active)
            {
                t.easeType = Ease.INTERNAL_Custom;
                t.customEase = new EaseCurve(animCurve).Evaluate;
            }
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null && t.active && !t.IsNested && !t.playedOnce)
            {
                t.delay = delay < 0f ? 0f : delay;
            }
            return t;
        }

        // The tween goes from the given value to the target's current one; the target jumps to the given value now.
        public static T From<T>(this T t) where T : Tweener
        {
            return From(t, false);
        }

        public static T From<T>(this T t, bool isRelative) where T : Tweener
        {
            if (t != null && t.active)
            {
                t.SetFrom(isRelative);
            }
            return t;
        }

        // Path tweens: the target looks `lookAhead` (0-1 of the path) ahead, turning its forwardDirection axis there.
        public static T SetLookAt<T>(this T t, float lookAhead, Vector3? forwardDirection = null, Vector3? up = null) where T : Tween
        {
            // On a tween that is not a path tween this stub does nothing. DOTween's SetLookAt only
            // accepts path tweens.
            PathTweener p = t as PathTweener;
            if (p != null && p.active)
            {
                p.lookAhead = lookAhead < 0.0001f ? 0.0001f : lookAhead;
                p.hasLookAt = true;
                p.forwardDirection = forwardDirection ?? Vector3.forward;
                p.up = up ?? Vector3.up;
            }
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active)
            {
                t.onComplete = action;
            }
            return t;
        }

        public static T OnWaypointChange<T>(this T t, TweenCallback<int> action) where T : Tween
        {
            if (t != null && t.active)
            {
                t.onWaypointChange = action;
            }
            return t;
        }

        // Sequence building.
        public static Sequence Append(this Sequence s, Tween t)
        {
            if (s != null && s.active)
            {
                s.InsertTween(s.duration, t);
            }
            return s;
        }
    }

    public static class TweenExtensions
    {

        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active || t.IsNested)
            {
                return;
            }
            if (complete)
            {
                t.DoComplete(true);
                if (!t.active)
                {
                    return;
                }
            }
            t.DoKill(true);
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null)
            {
                t.DoPause();
            }
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null)
            {
                t.DoPlay();
            }
            return t;
        }
    }
}
