// Stand-in for Unity's ParticleSystem (no particles drawn: a system plays for its duration, for ever when it loops),
// WWW (no network here: a request is done at once with an error) and UnityEngine.Video.VideoPlayer (a plain holder).
using System.Collections;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public float constant;
            public float constantMin;
            public float constantMax;

            public MinMaxCurve(float constant)
            {
                this.constant = constant;
                constantMin = constant;
                constantMax = constant;
            }

            public MinMaxCurve(float min, float max)
            {
                constant = max;
                constantMin = min;
                constantMax = max;
            }

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve(constant);
            }
        }

        public struct MinMaxGradient
        {
            public Color color;

            public MinMaxGradient(Color color)
            {
                this.color = color;
            }

            public static implicit operator MinMaxGradient(Color color)
            {
                return new MinMaxGradient(color);
            }
        }

        // A view on the system's settings, as in Unity: setting through a copy changes the system.
        public struct MainModule
        {
            private readonly ParticleSystem _ps;

            internal MainModule(ParticleSystem ps)
            {
                _ps = ps;
            }

            public float duration
            {
                get { return _ps._duration; }
                set { _ps._duration = value; }
            }

            public bool loop
            {
                get { return _ps._loop; }
                set { _ps._loop = value; }
            }

            public MinMaxCurve startLifetime
            {
                get { return _ps._startLifetime; }
                set { _ps._startLifetime = value; }
            }

            public MinMaxCurve startSpeed
            {
                get { return _ps._startSpeed; }
                set { _ps._startSpeed = value; }
            }

            public MinMaxCurve startSize
            {
                get { return _ps._startSize; }
                set { _ps._startSize = value; }
            }

            public MinMaxGradient startColor
            {
                get { return _ps._startColor; }
                set { _ps._startColor = value; }
            }

            public float simulationSpeed
            {
                get { return _ps._simulationSpeed; }
                set { _ps._simulationSpeed = value; }
            }
        }

        private float _duration = 5f;
        private bool _loop = true;
        private MinMaxCurve _startLifetime = new MinMaxCurve(5f);
        private MinMaxCurve _startSpeed = new MinMaxCurve(5f);
        private MinMaxCurve _startSize = new MinMaxCurve(1f);
        private MinMaxGradient _startColor = new MinMaxGradient(Color.white);
        private float _simulationSpeed = 1f;
        private bool _playing;
        private float _startedAt;

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        // Emitting until the duration is over (never over when looping); the last particles' lifetime is not counted.
        public bool isPlaying
        {
            get
            {
                if (_playing && !_loop && (Time.time - _startedAt) * _simulationSpeed >= _duration)
                {
                    _playing = false;
                }
                return _playing;
            }
        }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            if (!isPlaying)
            {
                _playing = true;
                _startedAt = Time.time;
            }
            if (withChildren)
            {
                foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
                {
                    if (ps != this)
                    {
                        ps.Play(false);
                    }
                }
            }
        }

        public void Stop()
        {
            Stop(true);
        }

        public void Stop(bool withChildren)
        {
            _playing = false;
            if (withChildren)
            {
                foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
                {
                    if (ps != this)
                    {
                        ps.Stop(false);
                    }
                }
            }
        }

        public void Clear()
        {
        }

        public void Clear(bool withChildren)
        {
        }
    }

    // No network here: the request is done at once and carries an error; text and bytes are empty, texture is null.
    public class WWW : CustomYieldInstruction, System.IDisposable
    {
        private readonly string _url;

        public WWW(string url)
        {
            _url = url;
        }

        public string url
        {
            get { return _url; }
        }

        public bool isDone
        {
            get { return true; }
        }

        public float progress
        {
            get { return 1f; }
        }

        public string error
        {
            get { return "Cannot resolve destination host"; }
        }

        public string text
        {
            get { return ""; }
        }

        public byte[] bytes
        {
            get { return new byte[0]; }
        }

        public Texture2D texture
        {
            get { return null; }
        }

        public override bool keepWaiting
        {
            get { return false; }
        }

        public void Dispose()
        {
        }
    }
}

namespace UnityEngine.Video
{
    // Plays nothing; holds what is set on it.
    public class VideoPlayer : Behaviour
    {
        private bool _playing;

        public string url;
        public bool isLooping;
        public bool playOnAwake = true;

        public bool isPlaying
        {
            get { return _playing; }
        }

        public void Play()
        {
            _playing = true;
        }

        public void Pause()
        {
            _playing = false;
        }

        public void Stop()
        {
            _playing = false;
        }
    }
}
