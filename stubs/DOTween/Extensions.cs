// Stand-in for DOTween's TweenSettingsExtensions (SetEase, SetLoops, OnComplete, Sequence.Append...) and
// TweenExtensions (Kill, Pause, Play, Restart, Complete, Duration, IsPlaying...).
using DG.Tweening.Core.Easing;
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetAutoKill<T>(this T t) where T : Tween
        {
            return SetAutoKill(t, true);
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            if (t != null && t.active)
            {
                t.autoKill = autoKillOnCompletion;
            }
            return t;
        }

        public static T SetId<T>(this T t, object objectId) where T : Tween
        {
            if (t != null && t.active)
            {
                t.id = objectId;
            }
            return t;
        }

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

        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween
        {
            if (t != null && t.active)
            {
                SetEase(t, ease);
                t.easeOvershootOrAmplitude = overshoot;
            }
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween
        {
            if (t != null && t.active)
            {
                SetEase(t, ease);
                t.easeOvershootOrAmplitude = amplitude;
                t.easePeriod = period;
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

        public static T SetEase<T>(this T t, EaseFunction customEase) where T : Tween
        {
            if (t != null && t.active)
            {
                t.easeType = Ease.INTERNAL_Custom;
                t.customEase = customEase;
            }
            return t;
        }

        public static T SetRecyclable<T>(this T t) where T : Tween
        {
            return SetRecyclable(t, true);
        }

        public static T SetRecyclable<T>(this T t, bool recyclable) where T : Tween
        {
            if (t != null && t.active)
            {
                t.isRecyclable = recyclable;
            }
            return t;
        }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            return SetUpdate(t, DOTween.defaultUpdateType, isIndependentUpdate);
        }

        public static T SetUpdate<T>(this T t, UpdateType updateType) where T : Tween
        {
            return SetUpdate(t, updateType, DOTween.defaultTimeScaleIndependent);
        }

        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate) where T : Tween
        {
            if (t != null && t.active)
            {
                t.updateType = updateType;
                t.isIndependentUpdate = isIndependentUpdate;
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

        public static T SetRelative<T>(this T t) where T : Tween
        {
            return SetRelative(t, true);
        }

        public static T SetRelative<T>(this T t, bool isRelative) where T : Tween
        {
            if (t != null && t.active && !t.isFrom && !t.startupDone)
            {
                t.isRelative = isRelative;
            }
            return t;
        }

        public static T SetSpeedBased<T>(this T t) where T : Tween
        {
            return SetSpeedBased(t, true);
        }

        public static T SetSpeedBased<T>(this T t, bool isSpeedBased) where T : Tween
        {
            if (t != null && t.active && !t.startupDone)
            {
                t.isSpeedBased = isSpeedBased;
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

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active)
            {
                t.onStart = action;
            }
            return t;
        }

        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active)
            {
                t.onPlay = action;
            }
            return t;
        }

        public static T OnPause<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active)
            {
                t.onPause = action;
            }
            return t;
        }

        public static T OnRewind<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active)
            {
                t.onRewind = action;
            }
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active)
            {
                t.onUpdate = action;
            }
            return t;
        }

        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active)
            {
                t.onStepComplete = action;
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

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active)
            {
                t.onKill = action;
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

        public static Sequence Prepend(this Sequence s, Tween t)
        {
            if (s != null && s.active)
            {
                s.PrependTween(t);
            }
            return s;
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            if (s != null && s.active)
            {
                s.JoinTween(t);
            }
            return s;
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            if (s != null && s.active)
            {
                s.InsertTween(atPosition, t);
            }
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            if (s != null && s.active)
            {
                s.AddInterval(interval);
            }
            return s;
        }

        public static Sequence PrependInterval(this Sequence s, float interval)
        {
            if (s != null && s.active)
            {
                s.Shift(interval);
            }
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            if (s != null && s.active)
            {
                s.InsertCallbackAt(s.duration, callback);
            }
            return s;
        }

        public static Sequence PrependCallback(this Sequence s, TweenCallback callback)
        {
            if (s != null && s.active)
            {
                s.InsertCallbackAt(0f, callback);
            }
            return s;
        }

        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback)
        {
            if (s != null && s.active)
            {
                s.InsertCallbackAt(atPosition, callback);
            }
            return s;
        }
    }

    public static class TweenExtensions
    {
        public static void Complete(this Tween t)
        {
            Complete(t, false);
        }

        public static void Complete(this Tween t, bool withCallbacks)
        {
            if (t != null)
            {
                t.DoComplete(withCallbacks);
            }
        }

        public static void Goto(this Tween t, float to, bool andPlay = false)
        {
            if (t != null)
            {
                t.DoGoto(to, andPlay);
            }
        }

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

        public static void PlayBackwards(this Tween t)
        {
            if (t != null && t.active && !t.IsNested)
            {
                t.isBackwards = true;
                t.isComplete = false;
                t.DoPlay();
            }
        }

        public static void PlayForward(this Tween t)
        {
            if (t != null && t.active && !t.IsNested)
            {
                t.isBackwards = false;
                t.DoPlay();
            }
        }

        public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1f)
        {
            if (t != null)
            {
                t.DoRestart(includeDelay, changeDelayTo);
            }
        }

        public static void Rewind(this Tween t, bool includeDelay = true)
        {
            if (t != null)
            {
                t.DoRewind(includeDelay);
            }
        }

        public static void TogglePause(this Tween t)
        {
            if (t == null)
            {
                return;
            }
            if (t.isPlaying)
            {
                t.DoPause();
            }
            else
            {
                t.DoPlay();
            }
        }

        public static int CompletedLoops(this Tween t)
        {
            return t != null && t.active ? t.completedLoops : 0;
        }

        public static float Delay(this Tween t)
        {
            return t != null && t.active ? t.delay : 0f;
        }

        public static float Duration(this Tween t, bool includeLoops = true)
        {
            if (t == null || !t.active)
            {
                return -1f;
            }
            if (!includeLoops)
            {
                return t.duration;
            }
            return t.loops < 0 ? float.PositiveInfinity : t.duration * t.loops;
        }

        public static float Elapsed(this Tween t, bool includeLoops = true)
        {
            if (t == null || !t.active)
            {
                return -1f;
            }
            return includeLoops ? (float)t.elapsed : t.position;
        }

        public static float ElapsedPercentage(this Tween t, bool includeLoops = true)
        {
            if (t == null || !t.active)
            {
                return -1f;
            }
            if (includeLoops)
            {
                float full = t.loops < 0 ? t.duration : t.duration * t.loops;
                return full > 0f ? (float)((t.loops < 0 ? t.position : t.elapsed) / full) : 1f;
            }
            return t.duration > 0f ? t.position / t.duration : 1f;
        }

        public static int Loops(this Tween t)
        {
            return t != null && t.active ? t.loops : 0;
        }

        public static bool IsActive(this Tween t)
        {
            return t != null && t.active;
        }

        public static bool IsBackwards(this Tween t)
        {
            return t != null && t.active && t.isBackwards;
        }

        public static bool IsComplete(this Tween t)
        {
            return t != null && t.active && t.isComplete;
        }

        public static bool IsInitialized(this Tween t)
        {
            return t != null && t.active && t.startupDone;
        }

        public static bool IsPlaying(this Tween t)
        {
            return t != null && t.active && t.isPlaying;
        }

        // A coroutine may yield this: it waits until the tween is complete or killed.
        public static CustomYieldInstruction WaitForCompletion(this Tween t)
        {
            return new WaitWhile(() => t != null && t.active && !t.isComplete);
        }

        public static CustomYieldInstruction WaitForKill(this Tween t)
        {
            return new WaitWhile(() => t != null && t.active);
        }
    }
}
