// Stand-in for Unity's legacy Animation, AnimationState, AnimationClip and WrapMode: with no art, every named clip
// exists and lasts AnimationClip.DefaultLength seconds of game time; states advance with Time.time and end,
// loop or clamp by their wrap mode. Nothing is moved on screen.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8
    }

    public enum PlayMode
    {
        StopSameLayer = 0,
        StopAll = 4
    }

    public class AnimationClip : Object
    {
        // The length a clip without art is given.
        public static float DefaultLength = 0.5f;

        private float _length = DefaultLength;

        public WrapMode wrapMode = WrapMode.Default;

        public float length
        {
            get { return _length; }
        }
    }

    public class AnimationState
    {
        private float _time;
        private float _clock;
        private bool _enabled;
        private float _speed = 1f;
        private WrapMode _wrapMode;
        private bool _ended;

        public AnimationClip clip;
        public int layer;
        public float weight;
        public bool enabled
        {
            get
            {
                Advance();
                return _enabled;
            }
            set
            {
                Advance();
                _enabled = value;
                _clock = Time.time;
            }
        }

        private AnimationState()
        {
        }

        internal AnimationState(AnimationClip clip, WrapMode wrapMode)
        {
            this.clip = clip;
            _wrapMode = clip.wrapMode != WrapMode.Default ? clip.wrapMode : wrapMode;
        }

        public float length
        {
            get { return clip.length; }
        }

        public WrapMode wrapMode
        {
            get { return _wrapMode; }
            set
            {
                Advance();
                _wrapMode = value;
            }
        }

        public float speed
        {
            get { return _speed; }
            set
            {
                Advance();
                _speed = value;
            }
        }

        // Clip lengths per second.
        public float normalizedSpeed
        {
            get { return length > 0f ? speed / length : 0f; }
            set { speed = value * length; }
        }

        public float time
        {
            get
            {
                Advance();
                return Wrapped(_time);
            }
            set
            {
                _time = value;
                _clock = Time.time;
                _ended = false;
            }
        }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 1f; }
            set { time = value * length; }
        }

        internal void Start(bool rewind)
        {
            Advance();
            if (rewind || _ended || (_wrapMode != WrapMode.Loop && _wrapMode != WrapMode.PingPong && _time >= length))
            {
                _time = 0f;
            }
            _ended = false;
            _enabled = true;
            weight = 1f;
            _clock = Time.time;
        }

        internal void Stop()
        {
            _enabled = false;
            _ended = false;
            _time = 0f;
            weight = 0f;
            _clock = Time.time;
        }

        // Game time at which this state, if playing now, runs out; null if it never does.
        internal float? EndsAt()
        {
            Advance();
            if (!_enabled || _wrapMode == WrapMode.Loop || _wrapMode == WrapMode.PingPong || _wrapMode == WrapMode.ClampForever || _speed <= 0f)
            {
                return null;
            }
            return _clock + (length - _time) / _speed;
        }

        // Brings the state up to the present; a Once/Default state stops at its end with its time kept there.
        private void Advance()
        {
            float now = Time.time;
            if (_enabled)
            {
                _time += (now - _clock) * _speed;
                bool stopsAtEnd = _wrapMode == WrapMode.Once || _wrapMode == WrapMode.Default;
                if (stopsAtEnd && _speed > 0f && _time >= length)
                {
                    _time = length;
                    _enabled = false;
                    _ended = true;
                }
            }
            _clock = now;
        }

        private float Wrapped(float t)
        {
            float len = length;
            if (len <= 0f)
            {
                return t;
            }
            switch (_wrapMode)
            {
                case WrapMode.Loop:
                    return Mathf.Repeat(t, len);
                case WrapMode.PingPong:
                    return Mathf.PingPong(t, len);
                case WrapMode.ClampForever:
                    return Mathf.Min(t, len);
                default:
                    return t;
            }
        }
    }

    public class Animation : Behaviour, IEnumerable
    {
        private readonly Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();
        private readonly List<KeyValuePair<string, float>> _queue = new List<KeyValuePair<string, float>>();
        private WrapMode _wrapMode = WrapMode.Default;

        public AnimationClip clip;

        public WrapMode wrapMode
        {
            get { return _wrapMode; }
            set
            {
                _wrapMode = value;
                foreach (AnimationState s in _states.Values)
                {
                    s.wrapMode = value;
                }
            }
        }

        public AnimationState this[string name]
        {
            // A name with no state gets a new one here, backed by a new clip of that name; Unity's
            // indexer gives null for an unknown name.
            get { return State(name); }
        }

        public bool isPlaying
        {
            get
            {
                RunQueue();
                foreach (AnimationState s in _states.Values)
                {
                    if (s.enabled)
                    {
                        return true;
                    }
                }
                return _queue.Count > 0;
            }
        }

        public bool IsPlaying(string name)
        {
            RunQueue();
            AnimationState s;
            return _states.TryGetValue(name, out s) && s.enabled;
        }

        public AnimationClip GetClip(string name)
        {
            // An unknown name makes a state and a clip in this stub, where Unity's GetClip gives
            // null.
            return State(name).clip;
        }

        public bool Play()
        {
            return clip != null && Play(clip.name);
        }

        public bool Play(string animation)
        {
            return Play(animation, PlayMode.StopSameLayer);
        }

        /// <summary>
        /// This stub returns true for every name, since a missing state is created on the spot;
        /// Unity's Play returns false when it finds no clip to play.
        /// </summary>
        public bool Play(string animation, PlayMode mode)
        {
            _queue.Clear();
            AnimationState target = State(animation);
            foreach (AnimationState s in _states.Values)
            {
                if (s != target && (mode == PlayMode.StopAll || s.layer == target.layer))
                {
                    s.Stop();
                }
            }
            target.Start(false);
            return true;
        }

        public void CrossFade(string animation, float fadeLength)
        {
            // fadeLength is ignored here and the switch is immediate; Unity blends the weights of
            // the old and new states over fadeLength seconds.
            Play(animation);
        }

        /// <summary>
        /// fadeLength is ignored here, and the state returned is the named clip's own state; Unity
        /// queues a new copy of that state and returns the copy.
        /// </summary>
        public AnimationState CrossFadeQueued(string animation, float fadeLength)
        {
            RunQueue();
            float start = Time.time;
            bool endless = false;
            foreach (AnimationState s in _states.Values)
            {
                if (!s.enabled)
                {
                    continue;
                }
                float? end = s.EndsAt();
                if (end == null)
                {
                    endless = true;
                }
                else if (end.Value > start)
                {
                    start = end.Value;
                }
            }
            if (_queue.Count > 0)
            {
                start = Mathf.Max(start, _queue[_queue.Count - 1].Value + State(_queue[_queue.Count - 1].Key).length);
            }
            if (endless)
            {
                return State(animation);
            }
            _queue.Add(new KeyValuePair<string, float>(animation, start));
            RunQueue();
            return State(animation);
        }

        public void Stop()
        {
            _queue.Clear();
            foreach (AnimationState s in _states.Values)
            {
                s.Stop();
            }
        }

        public IEnumerator GetEnumerator()
        {
            return new List<AnimationState>(_states.Values).GetEnumerator();
        }

        private AnimationState State(string name)
        {
            AnimationState s;
            if (!_states.TryGetValue(name, out s))
            {
                AnimationClip c = clip != null && clip.name == name ? clip : new AnimationClip();
                c.name = name;
                s = new AnimationState(c, _wrapMode);
                _states[name] = s;
            }
            return s;
        }

        // Queued clips whose start time has come are started, the time already gone counted in.
        private void RunQueue()
        {
            while (_queue.Count > 0 && _queue[0].Value <= Time.time)
            {
                KeyValuePair<string, float> q = _queue[0];
                _queue.RemoveAt(0);
                AnimationState target = State(q.Key);
                foreach (AnimationState s in _states.Values)
                {
                    if (s != target && s.layer == target.layer)
                    {
                        s.Stop();
                    }
                }
                target.Start(true);
                target.time = (Time.time - q.Value) * target.speed;
            }
        }
    }
}
