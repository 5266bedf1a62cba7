// Stand-in for DOTween's DG.Tweening.Tween and Tweener: a timeline with delay, loops (Restart, Yoyo, Incremental),
// ease and callbacks, advanced by DOTween's loop (see DOTween.cs) in the Unity stand-in's player loop.
using System;
using DG.Tweening.Core.Easing;
using UnityEngine;

namespace DG.Tweening
{
    // How a move along a timeline fires callbacks (as DOTween's internal UpdateMode).
    internal enum UpdateMode
    {
        Update,
        Goto,
        Quiet
    }

    public abstract class Tween
    {
        public float timeScale = 1f;
        public bool isBackwards;
        public object id;
        public string stringId;
        public int intId = -999;
        public object target;
        public TweenCallback onPlay;
        public TweenCallback onPause;
        public TweenCallback onRewind;
        public TweenCallback onUpdate;
        public TweenCallback onStepComplete;
        public TweenCallback onComplete;
        public TweenCallback onKill;
        public TweenCallback<int> onWaypointChange;
        internal TweenCallback onStart;

        internal float delay;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType = DOTween.defaultLoopType;
        internal Ease easeType;
        internal EaseFunction customEase;
        internal float easeOvershootOrAmplitude = DOTween.defaultEaseOvershootOrAmplitude;
        internal float easePeriod = DOTween.defaultEasePeriod;
        internal bool isRelative;
        internal bool isFrom;
        internal bool isSpeedBased;
        internal bool autoKill = DOTween.defaultAutoKill;
        internal bool isIndependentUpdate = DOTween.defaultTimeScaleIndependent;
        internal Sequence sequenceParent;

        internal bool active = true;
        internal bool isPlaying = true;
        internal bool isComplete;
        internal bool startupDone;
        internal bool playedOnce;
        internal double elapsedDelay;
        internal double elapsed;      // time past the delay, over all loops (double: frame times add up exactly)
        internal float position;      // time inside the current loop
        internal int completedLoops;

        internal bool IsNested
        {
            get { return sequenceParent != null; }
        }

        internal bool TargetMissing
        {
            get
            {
                UnityEngine.Object o = target as UnityEngine.Object;
                return !ReferenceEquals(o, null) && o == null;
            }
        }

        internal float FullDuration
        {
            get { return loops < 0 ? float.PositiveInfinity : duration * loops; }
        }

        // Captures what the tween starts from (the first time its timeline is reached).
        internal virtual void Startup()
        {
            startupDone = true;
        }

        // Sets the state at `pos` inside the current loop (completedLoops tells which loop).
        internal abstract void ApplyLoopPosition(float pos, UpdateMode mode);

        // Called when a new loop begins.
        internal virtual void BeginLoop()
        {
        }

        // Back to the start of the timeline without callbacks.
        internal virtual void RewindQuietly()
        {
            completedLoops = 0;
            elapsed = 0f;
            position = 0f;
            isComplete = false;
            if (startupDone)
            {
                ApplyLoopPosition(0f, UpdateMode.Quiet);
            }
        }

        internal bool IsYoyoBackwardLoop
        {
            get { return loopType == LoopType.Yoyo && (completedLoops & 1) == 1; }
        }

        internal float EaseAt(float pos)
        {
            return EaseManager.Evaluate(easeType, customEase, pos, duration, easeOvershootOrAmplitude, easePeriod);
        }

        internal static void Fire(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            // Exceptions thrown by callbacks are always caught and logged here. DOTween does this
            // only while its safe mode is on; with safe mode off, the exception propagates to the
            // caller.
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal static void Fire<T>(TweenCallback<T> callback, T value)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback(value);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        // Moves the timeline to `to` (time past the delay, over all loops), firing the callbacks passed on the way
        // (Update: all; Goto: OnUpdate/OnStepComplete/OnComplete but no OnStart nor Sequence callbacks; Quiet: none).
        internal void GotoElapsed(double to, UpdateMode mode)
        {
            if (!active)
            {
                return;
            }
            if (!startupDone)
            {
                Startup();
                if (!active)
                {
                    return;
                }
            }
            if (to < 0)
            {
                to = 0;
            }
            if (to > FullDuration)
            {
                to = FullDuration;
            }
            if (to < elapsed)
            {
                RewindQuietly();
                GotoElapsed(to, UpdateMode.Quiet);
                return;
            }
            if (!playedOnce && mode == UpdateMode.Update)
            {
                playedOnce = true;
                Fire(onStart);
                Fire(onPlay);
                if (!active)
                {
                    return;
                }
            }
            while (loops < 0 || completedLoops < loops)
            {
                double local = to - (double)completedLoops * duration;
                if (duration > 0f && local < duration)
                {
                    position = (float)local;
                    ApplyLoopPosition(position, mode);
                    break;
                }
                position = duration;
                ApplyLoopPosition(duration, mode);
                if (!active)
                {
                    return;
                }
                completedLoops++;
                if (loops >= 0 && completedLoops >= loops)
                {
                    elapsed = to;
                    isComplete = true;
                    if (mode != UpdateMode.Quiet)
                    {
                        Fire(onUpdate);
                        if (active)
                        {
                            Fire(onStepComplete);
                        }
                        if (active)
                        {
                            Fire(onComplete);
                        }
                    }
                    return;
                }
                if (mode != UpdateMode.Quiet)
                {
                    Fire(onStepComplete);
                    if (!active)
                    {
                        return;
                    }
                }
                position = 0f;
                BeginLoop();
                if (duration <= 0f)
                {
                    break;
                }
            }
            elapsed = to;
            if (mode != UpdateMode.Quiet && active)
            {
                Fire(onUpdate);
            }
        }

        // A nested tween driven by its sequence: `local` is the time since its place in the sequence (delay included).
        internal void DriveTo(float local, UpdateMode mode)
        {
            double to = (double)local - delay;
            if (to < 0)
            {
                if (startupDone && (elapsed > 0f || completedLoops > 0))
                {
                    RewindQuietly();
                }
                return;
            }
            GotoElapsed(to, mode);
        }

        // One frame of a tween that runs on its own.
        internal void Tick(float dt)
        {
            if (!active || !isPlaying || IsNested)
            {
                return;
            }
            if (TargetMissing)
            {
                DoKill(true);
                return;
            }
            dt *= timeScale;
            if (isBackwards)
            {
                double back = elapsed - dt;
                if (back <= 0)
                {
                    RewindQuietly();
                    isPlaying = false;
                    Fire(onRewind);
                    return;
                }
                GotoElapsed(back, UpdateMode.Quiet);
                if (active)
                {
                    Fire(onUpdate);
                }
                return;
            }
            if (elapsedDelay < delay)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay)
                {
                    return;
                }
                double rest = elapsedDelay - delay;
                elapsedDelay = delay;
                GotoElapsed(elapsed + rest, UpdateMode.Update);
                AfterGoto();
                return;
            }
            GotoElapsed(elapsed + dt, UpdateMode.Update);
            AfterGoto();
        }

        internal void AfterGoto()
        {
            if (active && isComplete)
            {
                if (autoKill)
                {
                    DoKill(true);
                }
                else
                {
                    isPlaying = false;
                }
            }
        }

        internal void DoKill(bool fireOnKill)
        {
            if (!active)
            {
                return;
            }
            active = false;
            isPlaying = false;
            TweenManager.Remove(this);
            KillNested();
            if (fireOnKill)
            {
                Fire(onKill);
            }
        }

        internal virtual void KillNested()
        {
        }

        internal void DoComplete(bool withCallbacks)
        {
            if (!active || IsNested || loops < 0)
            {
                return;
            }
            elapsedDelay = delay;
            if (!isComplete)
            {
                GotoElapsed(FullDuration, withCallbacks ? UpdateMode.Update : UpdateMode.Goto);
            }
            AfterGoto();
        }

        internal void DoPause()
        {
            if (!active || IsNested || !isPlaying)
            {
                return;
            }
            isPlaying = false;
            Fire(onPause);
        }

        internal void DoPlay()
        {
            if (!active || IsNested || isPlaying || (isComplete && !isBackwards))
            {
                return;
            }
            isPlaying = true;
            if (playedOnce && elapsedDelay >= delay)
            {
                Fire(onPlay);
            }
        }
    }

    public abstract class Tweener : Tween
    {
        internal bool setterFailed;

        public virtual Tweener ChangeStartValue(object newStartValue, float newDuration = -1f)
        {
            return this;
        }

        // From(): the tween goes from the given value to the current one (the target jumps there at once).
        internal virtual void SetFrom(bool relative)
        {
            isFrom = true;
        }

        // Sets the value for the eased fraction (0 = start, 1 = end).
        internal abstract void Apply(float eased);

        internal override void ApplyLoopPosition(float pos, UpdateMode mode)
        {
            if (setterFailed || TargetMissing)
            {
                return;
            }
            float p = IsYoyoBackwardLoop ? duration - pos : pos;
            float eased = duration > 0f ? EaseAt(p) : (IsYoyoBackwardLoop ? 0f : 1f);
            try
            {
                Apply(eased);
            }
            catch (Exception e)
            {
                // DOTween's safe mode: a tween whose target or setter fails is killed instead of breaking the loop.
                setterFailed = true;
                Debug.LogWarning("DOTween: a tween's target or setter failed and the tween was killed (" + e.GetType().Name + ": " + e.Message + ")");
                if (!IsNested)
                {
                    DoKill(true);
                }
            }
        }
    }

    // Interpolation of one value type.
    internal sealed class ValueOps<T>
    {
        internal Func<T, T, float, T> Lerp;
        internal Func<T, T, T> Add;
        internal Func<T, T, float> Distance;
        internal Func<object, T> Convert;
    }

    internal static class ValueOps
    {
        internal static readonly ValueOps<float> FloatOps = new ValueOps<float>
        {
            Lerp = (a, b, t) => a + (b - a) * t,
            Add = (a, b) => a + b,
            Distance = (a, b) => Math.Abs(b - a),
            Convert = o => System.Convert.ToSingle(o, System.Globalization.CultureInfo.InvariantCulture)
        };

        internal static readonly ValueOps<int> IntOps = new ValueOps<int>
        {
            Lerp = (a, b, t) => (int)Math.Round(a + (b - a) * (double)t),
            Add = (a, b) => a + b,
            Distance = (a, b) => Math.Abs(b - a),
            Convert = o => System.Convert.ToInt32(o, System.Globalization.CultureInfo.InvariantCulture)
        };

        internal static readonly ValueOps<Vector2> Vector2Ops = new ValueOps<Vector2>
        {
            Lerp = UnityEngine.Vector2.LerpUnclamped,
            Add = (a, b) => a + b,
            Distance = (a, b) => (b - a).magnitude,
            Convert = o => o is Vector3 v3 ? (UnityEngine.Vector2)v3 : (UnityEngine.Vector2)o
        };

        internal static readonly ValueOps<Vector3> Vector3Ops = new ValueOps<Vector3>
        {
            Lerp = UnityEngine.Vector3.LerpUnclamped,
            Add = (a, b) => a + b,
            Distance = (a, b) => (b - a).magnitude,
            Convert = o => o is Vector2 v2 ? (UnityEngine.Vector3)v2 : (o is float f ? new UnityEngine.Vector3(f, f, f) : (UnityEngine.Vector3)o)
        };

        internal static readonly ValueOps<Color> ColorOps = new ValueOps<Color>
        {
            Lerp = (a, b, t) => new UnityEngine.Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t),
            Add = (a, b) => a + b,
            Distance = (a, b) => Math.Abs(b.a - a.a) + Math.Abs(b.r - a.r) + Math.Abs(b.g - a.g) + Math.Abs(b.b - a.b),
            Convert = o => (UnityEngine.Color)o
        };

        internal static readonly ValueOps<Quaternion> QuaternionOps = new ValueOps<Quaternion>
        {
            Lerp = UnityEngine.Quaternion.SlerpUnclamped,
            Add = (a, b) => b * a,
            Distance = (a, b) => UnityEngine.Quaternion.Angle(a, b),
            Convert = o => o is Vector3 e ? UnityEngine.Quaternion.Euler(e) : (UnityEngine.Quaternion)o
        };
    }

    // A tween of one value read by a getter and written by a setter (what DOTween.To and most shortcuts make).
    internal sealed class ValueTweener<T> : Tweener
    {
        readonly Core.DOGetter<T> _getter;
        readonly Core.DOSetter<T> _setter;
        readonly ValueOps<T> _ops;
        internal T startValue;
        internal T endValue;
        // Runs after the start value is known (e.g. a rotation picks its shortest way there).
        internal Action<ValueTweener<T>> onStartup;

        internal ValueTweener(Core.DOGetter<T> getter, Core.DOSetter<T> setter, T endValue, float duration, ValueOps<T> ops)
        {
            _getter = getter;
            _setter = setter;
            _ops = ops;
            this.endValue = endValue;
            this.duration = duration;
        }

        internal override void Startup()
        {
            if (startupDone)
            {
                return;
            }
            startupDone = true;
            try
            {
                startValue = _getter();
            }
            catch (Exception e)
            {
                setterFailed = true;
                Debug.LogWarning("DOTween: a tween's target or getter failed and the tween was killed (" + e.GetType().Name + ": " + e.Message + ")");
                if (!IsNested)
                {
                    DoKill(true);
                }
                return;
            }
            if (isRelative)
            {
                endValue = _ops.Add(startValue, endValue);
            }
            if (onStartup != null)
            {
                onStartup(this);
            }
            if (isSpeedBased && duration > 0f)
            {
                duration = _ops.Distance(startValue, endValue) / duration;
            }
        }

        internal override void SetFrom(bool relative)
        {
            if (isFrom || startupDone && (elapsed > 0f || completedLoops > 0))
            {
                return;
            }
            isFrom = true;
            T current;
            try
            {
                current = _getter();
            }
            catch (Exception)
            {
                return;
            }
            T from = relative || isRelative ? _ops.Add(current, endValue) : endValue;
            startValue = from;
            endValue = current;
            isRelative = false;
            startupDone = true;
            if (onStartup != null)
            {
                onStartup(this);
            }
            if (isSpeedBased && duration > 0f)
            {
                duration = _ops.Distance(startValue, endValue) / duration;
            }
            if (!TargetMissing)
            {
                try
                {
                    _setter(startValue);
                }
                catch (Exception)
                {
                }
            }
        }

        internal override void Apply(float eased)
        {
            if (loopType == LoopType.Incremental && completedLoops > 0)
            {
                _setter(_ops.Lerp(startValue, endValue, completedLoops + eased));
            }
            else if (eased == 1f)
            {
                _setter(endValue);
            }
            else if (eased == 0f)
            {
                _setter(startValue);
            }
            else
            {
                _setter(_ops.Lerp(startValue, endValue, eased));
            }
        }

        T ConvertValue(object value, string what)
        {
            try
            {
                return _ops.Convert(value);
            }
            catch (Exception)
            {
                Debug.LogWarning("DOTween: " + what + ": incorrect value type (" + (value == null ? "null" : value.GetType().Name) + ", expected " + typeof(T).Name + ")");
                throw;
            }
        }

        public override Tweener ChangeStartValue(object newStartValue, float newDuration = -1f)
        {
            T v;
            try
            {
                v = ConvertValue(newStartValue, "ChangeStartValue");
            }
            catch (Exception)
            {
                return this;
            }
            if (!startupDone)
            {
                Startup();
            }
            startValue = v;
            if (newDuration > 0f)
            {
                duration = newDuration;
            }
            RewindQuietly();
            return this;
        }
    }

    // A tween whose state is computed from the eased fraction by a function (punch, shake, jump).
    internal sealed class FuncTweener : Tweener
    {
        readonly Action _startup;
        readonly Action<float> _apply;

        internal FuncTweener(float duration, Action startup, Action<float> apply)
        {
            this.duration = duration;
            _startup = startup;
            _apply = apply;
        }

        internal override void Startup()
        {
            if (startupDone)
            {
                return;
            }
            startupDone = true;
            try
            {
                if (_startup != null)
                {
                    _startup();
                }
            }
            catch (Exception e)
            {
                setterFailed = true;
                Debug.LogWarning("DOTween: a tween's target failed and the tween was killed (" + e.GetType().Name + ": " + e.Message + ")");
                if (!IsNested)
                {
                    DoKill(true);
                }
            }
        }

        internal override void Apply(float eased)
        {
            _apply(eased);
        }
    }
}
