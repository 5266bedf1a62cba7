// Stand-in for Unity's ParticleSystem (no particles drawn: a system plays for its duration, for ever when it loops),
// WWW (no network here: a request is done at once with an error) and UnityEngine.Video.VideoPlayer (the type only).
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

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve(constant);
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

            public MinMaxCurve startLifetime
            {
                get { return _ps._startLifetime; }
                set { _ps._startLifetime = value; }
            }
        }

        private float _duration = 5f;
        private bool _loop = true;
        private MinMaxCurve _startLifetime = new MinMaxCurve(5f);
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
    }

    // No network here: the request is done at once and carries an error; text and bytes are empty, texture is null.
    public class WWW : CustomYieldInstruction, System.IDisposable
    {
        private readonly string _url;

        public WWW(string url)
        {
            _url = url;
        }

        public Texture2D texture
        {
            // Always null in this stub; Unity gives the downloaded image as a texture.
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
    public class VideoPlayer : Behaviour
    {
    }
}
