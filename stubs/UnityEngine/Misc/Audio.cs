// Stand-in for Unity's AudioClip, AudioSource and AudioListener: nothing is heard; a source plays its clip for the
// clip's length in unscaled time (for ever when it loops), so isPlaying and time read as in Unity.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        private float _length;
        private int _samples;
        private int _channels = 1;
        private int _frequency = 44100;

        // A silent clip of no length: what stands for a sound that is not here.
        public AudioClip()
        {
        }

        public float length
        {
            get { return _length; }
        }

        public int samples
        {
            get { return _samples; }
        }

        public int channels
        {
            get { return _channels; }
        }

        public int frequency
        {
            get { return _frequency; }
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip._samples = lengthSamples;
            clip._channels = channels;
            clip._frequency = frequency;
            clip._length = frequency > 0 ? (float)lengthSamples / frequency : 0f;
            return clip;
        }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
        public static bool pause;

        static AudioListener()
        {
            Engine.Resetting += () =>
            {
                volume = 1f;
                pause = false;
            };
        }
    }

    public class AudioSource : Behaviour
    {
        private float _volume = 1f;
        private float _pitch = 1f;
        private bool _playing;
        private bool _paused;
        private float _startedAt;
        private float _pausedTime;

        public AudioClip clip;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;

        // Stand-in only: how many one-shot sounds this source has started.
        public int oneShotsPlayed;

        public float volume
        {
            get { return _volume; }
            set { _volume = Mathf.Clamp01(value); }
        }

        public float pitch
        {
            get { return _pitch; }
            set { _pitch = value; }
        }

        public bool isPlaying
        {
            get { return _playing && !_paused && !RanOut(); }
        }

        // Seconds into the clip.
        public float time
        {
            get
            {
                if (!_playing || clip == null)
                {
                    return 0f;
                }
                float t = _paused ? _pausedTime : (Time.unscaledTime - _startedAt) * Mathf.Abs(_pitch);
                if (clip.length <= 0f)
                {
                    return 0f;
                }
                return loop ? Mathf.Repeat(t, clip.length) : Mathf.Min(t, clip.length);
            }
            set
            {
                _startedAt = Time.unscaledTime - value / Mathf.Max(Mathf.Abs(_pitch), 0.0001f);
                _pausedTime = value;
            }
        }

        public void Play()
        {
            if (clip == null)
            {
                return;
            }
            _playing = true;
            _paused = false;
            _startedAt = Time.unscaledTime;
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip != null)
            {
                oneShotsPlayed++;
            }
        }

        public void Stop()
        {
            _playing = false;
            _paused = false;
        }

        public void Pause()
        {
            if (_playing && !_paused)
            {
                _pausedTime = (Time.unscaledTime - _startedAt) * Mathf.Abs(_pitch);
                _paused = true;
            }
        }

        public void UnPause()
        {
            if (_paused)
            {
                _paused = false;
                _startedAt = Time.unscaledTime - _pausedTime / Mathf.Max(Mathf.Abs(_pitch), 0.0001f);
            }
        }

        private bool RanOut()
        {
            if (loop || clip == null)
            {
                return clip == null;
            }
            if ((Time.unscaledTime - _startedAt) * Mathf.Abs(_pitch) >= clip.length)
            {
                _playing = false;
                return true;
            }
            return false;
        }
    }
}
