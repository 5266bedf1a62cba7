// Stand-in for DOTween's static DG.Tweening.DOTween: tweens advance in the Unity stand-in's player loop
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

        internal static T Add<T>(T t) where T : Tween
        {
            if (!s_Hooked)
            {
                s_Hooked = true;
                // Tweens advance only when Engine.Ticking fires, not from a DOTween component in
                // Unity's loop. Engine.Resetting drops every tween without callbacks and puts
                // timeScale and the defaults back. Both hooks are attached once, when the first
                // tween is added.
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
        public static float timeScale = 1f;
        public static float unscaledTimeScale = 1f;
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

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return Make(getter, setter, endValue, duration, ValueOps.ColorOps);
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
    }
}
