// Stand-in for DOTween's static DG.Tweening.DOTween and DOVirtual: tweens advance in the Unity stand-in's player loop
// (Engine.Ticking) and are cleared by Engine.Resetting.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    // The running (not nested) tweens.
    internal static class TweenManager
    {
        static readonly List<Tween> s_Tweens = new List<Tween>();
        static bool s_Hooked;

        internal static List<Tween> Tweens
        {
            get { return s_Tweens; }
        }

        internal static T Add<T>(T t) where T : Tween
        {
            if (!s_Hooked)
            {
                s_Hooked = true;
                Engine.Ticking += Update;
                Engine.Resetting += Clear;
            }
            s_Tweens.Add(t);
            return t;
        }

        internal static void Remove(Tween t)
        {
            s_Tweens.Remove(t);
        }

        static void Update(float deltaTime, float unscaledDeltaTime)
        {
            if (s_Tweens.Count == 0)
            {
                return;
            }
            Tween[] snapshot = s_Tweens.ToArray();
            foreach (Tween t in snapshot)
            {
                if (t.active && !t.IsNested)
                {
                    t.Tick((t.isIndependentUpdate ? unscaledDeltaTime * DOTween.unscaledTimeScale : deltaTime) * DOTween.timeScale);
                }
            }
        }

        static void Clear()
        {
            foreach (Tween t in s_Tweens)
            {
                t.active = false;
                t.isPlaying = false;
                t.KillNested();
            }
            s_Tweens.Clear();
            DOTween.ResetDefaults();
        }

        // The running tweens whose target or id is `targetOrId` (all of them when it is null and `all`).
        internal static List<Tween> Find(object targetOrId, bool all)
        {
            List<Tween> found = new List<Tween>();
            foreach (Tween t in s_Tweens)
            {
                if (!t.active)
                {
                    continue;
                }
                if (all || Matches(t, targetOrId))
                {
                    found.Add(t);
                }
            }
            return found;
        }

        static bool Matches(Tween t, object targetOrId)
        {
            if (targetOrId == null)
            {
                return false;
            }
            if (ReferenceEquals(t.target, targetOrId) || Equals(t.id, targetOrId))
            {
                return true;
            }
            string s = targetOrId as string;
            if (s != null && t.stringId == s)
            {
                return true;
            }
            return targetOrId is int i && t.intId == i;
        }
    }

    public static class DOTween
    {
        public static string Version = "1.2.000-stand-in";
        public static float timeScale = 1f;
        public static float unscaledTimeScale = 1f;
        public static bool useSafeMode = true;
        public static Ease defaultEaseType = Ease.OutQuad;
        public static float defaultEaseOvershootOrAmplitude = 1.70158f;
        public static float defaultEasePeriod;
        public static bool defaultAutoKill = true;
        public static LoopType defaultLoopType = LoopType.Restart;
        public static bool defaultRecyclable;
        public static UpdateType defaultUpdateType = UpdateType.Normal;
        public static bool defaultTimeScaleIndependent;

        internal static void ResetDefaults()
        {
            timeScale = 1f;
            unscaledTimeScale = 1f;
            defaultEaseType = Ease.OutQuad;
            defaultEaseOvershootOrAmplitude = 1.70158f;
            defaultEasePeriod = 0f;
            defaultAutoKill = true;
            defaultLoopType = LoopType.Restart;
            defaultRecyclable = false;
            defaultUpdateType = UpdateType.Normal;
            defaultTimeScaleIndependent = false;
        }

        internal static Tweener Make<T>(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, ValueOps<T> ops)
        {
            ValueTweener<T> t = new ValueTweener<T>(getter, setter, endValue, duration, ops);
            t.easeType = defaultEaseType;
            return TweenManager.Add(t);
        }

        internal static Tweener MakeFunc(float duration, Action startup, Action<float> apply)
        {
            FuncTweener t = new FuncTweener(duration, startup, apply);
            t.easeType = defaultEaseType;
            return TweenManager.Add(t);
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Make(getter, setter, endValue, duration, ValueOps.FloatOps);
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Make(getter, setter, endValue, duration, ValueOps.IntOps);
        }

        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return Make(getter, setter, endValue, duration, ValueOps.Vector2Ops);
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Make(getter, setter, endValue, duration, ValueOps.Vector3Ops);
        }

        public static Tweener To(DOGetter<Vector4> getter, DOSetter<Vector4> setter, Vector4 endValue, float duration)
        {
            return Make(getter, setter, endValue, duration, ValueOps.Vector4Ops);
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return Make(getter, setter, endValue, duration, ValueOps.ColorOps);
        }

        // A virtual tween: only the setter is called, from startValue to endValue.
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            float v = startValue;
            return Make(() => v, x =>
            {
                v = x;
                setter(x);
            }, endValue, duration, ValueOps.FloatOps);
        }

        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return Make(() => getter().a, a =>
            {
                Color c = getter();
                c.a = a;
                setter(c);
            }, endValue, duration, ValueOps.FloatOps);
        }

        public static Sequence Sequence()
        {
            return TweenManager.Add(new Sequence());
        }

        public static int Kill(object targetOrId, bool complete = false)
        {
            List<Tween> found = TweenManager.Find(targetOrId, false);
            foreach (Tween t in found)
            {
                TweenExtensions.Kill(t, complete);
            }
            return found.Count;
        }

        public static int KillAll(bool complete = false)
        {
            List<Tween> found = TweenManager.Find(null, true);
            foreach (Tween t in found)
            {
                TweenExtensions.Kill(t, complete);
            }
            return found.Count;
        }

        public static int KillAll(bool complete, params object[] idsOrTargetsToExclude)
        {
            int n = 0;
            foreach (Tween t in TweenManager.Find(null, true))
            {
                bool keep = false;
                foreach (object o in idsOrTargetsToExclude)
                {
                    if (ReferenceEquals(t.target, o) || Equals(t.id, o))
                    {
                        keep = true;
                    }
                }
                if (!keep)
                {
                    TweenExtensions.Kill(t, complete);
                    n++;
                }
            }
            return n;
        }

        public static int Complete(object targetOrId, bool withCallbacks = false)
        {
            List<Tween> found = TweenManager.Find(targetOrId, false);
            foreach (Tween t in found)
            {
                t.DoComplete(withCallbacks);
            }
            return found.Count;
        }

        public static int CompleteAll(bool withCallbacks = false)
        {
            List<Tween> found = TweenManager.Find(null, true);
            foreach (Tween t in found)
            {
                t.DoComplete(withCallbacks);
            }
            return found.Count;
        }

        public static int Pause(object targetOrId)
        {
            List<Tween> found = TweenManager.Find(targetOrId, false);
            foreach (Tween t in found)
            {
                t.DoPause();
            }
            return found.Count;
        }

        public static int PauseAll()
        {
            List<Tween> found = TweenManager.Find(null, true);
            foreach (Tween t in found)
            {
                t.DoPause();
            }
            return found.Count;
        }

        public static int Play(object targetOrId)
        {
            List<Tween> found = TweenManager.Find(targetOrId, false);
            foreach (Tween t in found)
            {
                t.DoPlay();
            }
            return found.Count;
        }

        public static int PlayAll()
        {
            List<Tween> found = TweenManager.Find(null, true);
            foreach (Tween t in found)
            {
                t.DoPlay();
            }
            return found.Count;
        }

        public static int Restart(object targetOrId, bool includeDelay = true, float changeDelayTo = -1f)
        {
            List<Tween> found = TweenManager.Find(targetOrId, false);
            foreach (Tween t in found)
            {
                t.DoRestart(includeDelay, changeDelayTo);
            }
            return found.Count;
        }

        public static int Rewind(object targetOrId, bool includeDelay = true)
        {
            List<Tween> found = TweenManager.Find(targetOrId, false);
            foreach (Tween t in found)
            {
                t.DoRewind(includeDelay);
            }
            return found.Count;
        }

        public static bool IsTweening(object targetOrId, bool alsoCheckIfIsPlaying = false)
        {
            foreach (Tween t in TweenManager.Find(targetOrId, false))
            {
                if (!alsoCheckIfIsPlaying || t.isPlaying)
                {
                    return true;
                }
            }
            return false;
        }

        public static int TotalPlayingTweens()
        {
            int n = 0;
            foreach (Tween t in TweenManager.Tweens)
            {
                if (t.active && t.isPlaying)
                {
                    n++;
                }
            }
            return n;
        }

        public static List<Tween> PlayingTweens()
        {
            List<Tween> list = new List<Tween>();
            foreach (Tween t in TweenManager.Tweens)
            {
                if (t.active && t.isPlaying)
                {
                    list.Add(t);
                }
            }
            return list.Count > 0 ? list : null;
        }

        public static List<Tween> TweensByTarget(object target, bool playingOnly = false)
        {
            List<Tween> list = new List<Tween>();
            foreach (Tween t in TweenManager.Tweens)
            {
                if (t.active && ReferenceEquals(t.target, target) && (!playingOnly || t.isPlaying))
                {
                    list.Add(t);
                }
            }
            return list.Count > 0 ? list : null;
        }

        public static void Clear(bool destroy = false)
        {
            foreach (Tween t in TweenManager.Find(null, true))
            {
                t.DoKill(false);
            }
        }
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            return DOTween.Sequence().AppendInterval(delay).OnStepComplete(callback).SetUpdate(UpdateType.Normal, ignoreTimeScale).SetAutoKill(true);
        }

        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            float val = from;
            return DOTween.To(() => val, x => val = x, to, duration).OnUpdate(() => onVirtualUpdate(val));
        }

        public static Tweener Int(int from, int to, float duration, TweenCallback<int> onVirtualUpdate)
        {
            int val = from;
            return DOTween.To(() => val, x => val = x, to, duration).OnUpdate(() => onVirtualUpdate(val));
        }

        public static float EasedValue(float from, float to, float lifetimePercentage, Ease easeType)
        {
            return from + (to - from) * Core.Easing.EaseManager.Evaluate(easeType, null, lifetimePercentage, 1f, DOTween.defaultEaseOvershootOrAmplitude, DOTween.defaultEasePeriod);
        }
    }
}
