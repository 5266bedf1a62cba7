// Stand-in for Unity's AudioClip and AudioSource: nothing is heard; a source plays its clip for the
// clip's length in unscaled time (for ever when it loops), so isPlaying and time read as in Unity.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        private float _length;

        // A silent clip of no length: what stands for a sound that is not here.
        public AudioClip()
        {
        }

        public float length
        {
            get { return _length; }
        }
    }

    public class AudioSource : Behaviour
    {
        private float _volume = 1f;
        private float _pitch = 1f;
        private bool _playing;
        private bool _paused;
        private float _startedAt;

        public AudioClip clip;
        public bool loop;

        // Stand-in only: how many one-shot sounds this source has started.
        public int oneShotsPlayed;

        public float volume
        {
            get { return _volume; }
            set { _volume = Mathf.Clamp01(value); }
        }

        public bool isPlaying
        {
            get { return _playing && !_paused && !RanOut(); }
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
