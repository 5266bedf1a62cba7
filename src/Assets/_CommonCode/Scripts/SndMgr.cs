/*
 * Plays three audio channels from one component: background music picked from keyed groups, a
 * looping ambient track, and one-shot sounds. Awake groups the serialized clip list by key.
 * changeBgm and stopBgm set the group and the loop and stop flags. playBgm and playAmbSnd record
 * the next clip and start a fade coroutine unless one is already running. That coroutine fades
 * out, swaps the clip, may fade in, and restarts itself if another clip was asked for meanwhile.
 * Update plays sounds queued by playSnd, and when music is idle it waits out a gap before
 * repeating or randomly choosing a track.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CommonCode
{
	public class SndMgr : MonoBehaviour
	{
		[SerializeField]
		AudioSource _bgm;
		[SerializeField]
		AudioSource _amb;
		[SerializeField]
		AudioSource _snd;
		[SerializeField]
		KeyRefAudio[] _bgmList;

		[SerializeField]
		string _curBgmGrpKey = string.Empty;
		bool _loop;
		bool _endStop;

		float _settingBgmVol;
		float _settingAmbVol;
		float _settingSndVol;
		[SerializeField]
		float _bgmBlankTime = 10f;
		float _blankTimeLeft;
		[SerializeField]
		float _bgmFadeTime = 3f;
		[SerializeField]
		float _ambFadeTime = 3f;
		/// <summary>
		/// Sentinel stored as the next clip to mean a stop request, kept apart from null, which
		/// means nothing is pending.
		/// </summary>
		static readonly object _muteClip = new object();
		/// <summary>
		/// Running music fade; while it is non-null, playBgm only updates _nextBgmClip and BgmVol
		/// leaves the source volume alone.
		/// </summary>
		IEnumerator _coBgmfade;
		object _nextBgmClip;
		IEnumerator _coAmbfade;
		object _nextAmbClip;

		/// <summary>
		/// Sounds queued for the next Update, one entry per clip, so a clip queued twice in a frame
		/// plays once with the last volume given.
		/// </summary>
		Dictionary<AudioClip, float> _sndPlayBuf = new Dictionary<AudioClip, float>(32);
		Dictionary<string, List<RefAudioClip>> _bgmDict = new Dictionary<string, List<RefAudioClip>>(32);

		void Awake()
		{
			// The inspector volumes of the sources become the setting values that fades restore
			// to.
			_settingBgmVol = _bgm.volume;
			_settingAmbVol = _amb.volume;
			_settingSndVol = _snd.volume;
			_amb.loop = true;

			// Entries sharing a key are gathered into one list, so randBgm can choose among
			// several clips for a group.
			for (int i = 0; i < _bgmList.Length; ++i)
			{
				KeyRefAudio keyAndRefRes = _bgmList[i];
				List<RefAudioClip> clipList = _bgmDict.getVal(keyAndRefRes._key);
				if (clipList == null)
				{
					clipList = new List<RefAudioClip>(8);
					_bgmDict[keyAndRefRes._key] = clipList;
				}
				clipList.Add(keyAndRefRes._val);
			}
		}

		public float BgmVol
		{
			get{ return _settingBgmVol; }
			set
			{
				_settingBgmVol = value;
				// During a fade only the setting is stored; the coroutine applies it when it
				// restores or fades in.
				if (_coBgmfade == null)
					_bgm.volume = value;
			}
		}
		public float AmbVol
		{
			get{ return _settingAmbVol; }
			set
			{
				_settingAmbVol = value;
				if (_coAmbfade == null)
					_amb.volume = value;
			}
		}
		public float SndVol
		{
			get{ return _settingSndVol; }
			set
			{
				_settingSndVol = value;
				_snd.volume = value;
			}
		}

		void Update()
		{
			if (_sndPlayBuf.Count > 0)
			{
				using (var it = _sndPlayBuf.GetEnumerator())
				{
					while (it.MoveNext())
					{
						var pair = it.Current;
						AudioClip clip = pair.Key;
						float vol = pair.Value;
						_snd.PlayOneShot(clip, vol);
					}
				}
				_sndPlayBuf.Clear();
			}
			// Runs while the music source is idle. With _bgmBlankTime 10, a track ends, about 10
			// seconds of silence pass, then the same clip restarts if _loop is set or a random
			// clip of the group starts, and the gap is re-armed. On the first idle frame the gap
			// is 0, so music starts at once.
			if (_bgm.isPlaying == false)
			{
				if (_blankTimeLeft > 0f)
				{
					_blankTimeLeft -= Time.smoothDeltaTime;
					return;
				}
				if (_endStop)
					return;
				if (_coBgmfade != null)
					return;

				if (_loop)
					playBgm(_bgm.clip);
				else
					randBgm();
				_blankTimeLeft = _bgmBlankTime;
			}
		}

		/// <summary>
		/// Switches the group by key; unless changeNow is set, the new group is used only when
		/// Update next finds the music idle. When the lookup gives null nothing changes.
		/// </summary>
		public void changeBgm(string targetBgmGrpKey, bool changeNow = false, bool sLoop = false, bool endStop = false)
		{
			// by bgm key
			List<RefAudioClip> clipList = _bgmDict.getVal(targetBgmGrpKey);
			if (clipList == null)
				return;
			_curBgmGrpKey = targetBgmGrpKey;
			_loop = sLoop;
			_endStop = endStop;

			if (changeNow)
				randBgm();
		}

		/// <summary>
		/// Plays the clip directly and takes its group key from the first list entry whose loaded
		/// clip matches; with no match the previous key stays, so later random picks use the old
		/// group.
		/// </summary>
		public void changeBgm(AudioClip clip, bool sLoop = false, bool endStop = false)
		{
			// by bgm audiclip
			for (int i = 0; i < _bgmList.Length; ++i)
			{
				KeyRefAudio keyAndRefRes = _bgmList[i];
				if (keyAndRefRes._val.loaded == clip)
				{
					_curBgmGrpKey = keyAndRefRes._key;
					break;
				}
			}
			_loop = sLoop;
			_endStop = endStop;
			playBgm(clip);
		}

		public void stopBgm(bool stopNow = false)
		{
			// Immediate stop: cancels any fade, drops the pending clip and restores the set
			// volume; _endStop keeps Update from restarting music.
			if (stopNow)
			{
				_nextBgmClip = null;
				if (_coBgmfade != null)
				{
					StopCoroutine(_coBgmfade);
					_coBgmfade = null;
				}
				_loop = false;
				_endStop = true;
				_bgm.Stop();
				_bgm.volume = _settingBgmVol;
				_blankTimeLeft = 0f;
			}
			else
			{
				// The mute sentinel makes the new fade end in silence, and _endStop keeps Update
				// from restarting music.
				_nextBgmClip = _muteClip;
				if (_coBgmfade != null)
					StopCoroutine(_coBgmfade);
				_loop = false;
				_endStop = true;
				StartCoroutine(_coBgmfade = coBgmFade(false));
			}
		}

		void randBgm()
		{
			List<RefAudioClip> clipList = _bgmDict.getVal(_curBgmGrpKey);
			if (clipList == null)
				return;
			RefAudioClip refClip = clipList.randGet();
			playBgm(refClip.loaded);
		}

		void playBgm(AudioClip bgmClip)
		{
			// A request for the clip already playing is ignored; a null clip becomes a stop
			// request.
			if (_bgm.isPlaying && _bgm.clip == bgmClip)
				return;

			if (bgmClip == null)
				_nextBgmClip = _muteClip;
			else
				_nextBgmClip = bgmClip;
			// A running fade reads _nextBgmClip when it finishes, so later requests replace
			// earlier ones.
			if (_coBgmfade != null)
				return;
			// Fade-in is used only when something is already playing; from silence the clip starts
			// at the full set volume.
			StartCoroutine(_coBgmfade = coBgmFade(_bgm.isPlaying));
		}

		IEnumerator coBgmFade(bool fadeIn)
		{
			if (_bgmFadeTime > 0 && _bgm.isPlaying)
			{
				// Linear fade: the current volume divided by the fade time is the drop per second,
				// e.g. volume 0.6 over 3 s loses 0.2 per second.
				float fadeFactor = _bgm.volume / _bgmFadeTime;
				while (_bgm.volume > 0)
				{
					if (_bgm.isPlaying == false)
						break;
					_bgm.volume -= fadeFactor * Time.smoothDeltaTime;
					yield return null;
				}
			}

			_bgm.Stop();
			_bgm.volume = _settingBgmVol;
			if (_nextBgmClip != null && _nextBgmClip != _muteClip)
			{
				// The source itself loops only when looping is wanted and no end stop is set.
				if (_loop && !_endStop)
					_bgm.loop = true;
				else
					_bgm.loop = false;
				_bgm.clip = _nextBgmClip as AudioClip;
				_bgm.Play();
				_nextBgmClip = null;
				if (fadeIn && _bgmFadeTime > 0f)
				{
					float fadeFactor = _settingBgmVol / _bgmFadeTime;
					_bgm.volume = 0;
					while (_bgm.volume < _settingBgmVol)
					{
						if (_bgm.isPlaying == false)
							break;
						_bgm.volume += fadeFactor * Time.smoothDeltaTime;
						yield return null;
					}
					_bgm.volume = _settingBgmVol;
				}
				// Another clip was requested during the fade-in, so a fresh fade runs for it while
				// _coBgmfade stays non-null.
				if (_nextBgmClip != null)
				{
					StartCoroutine(_coBgmfade = coBgmFade(_bgm.isPlaying));
					yield break;
				}
			}
			else
				_nextBgmClip = null;
			_coBgmfade = null;
		}

		public void playAmbSnd(AudioClip sndClip)
		{
			if (_amb.isPlaying && _amb.clip == sndClip)
				return;

			if (sndClip == null)
				_nextAmbClip = _muteClip;
			else
				_nextAmbClip = sndClip;
			if (_coAmbfade != null)
				return;
			StartCoroutine(_coAmbfade = coAmbFade());
		}
		IEnumerator coAmbFade()
		{
			// Same fade-and-swap sequence as the music, except a new ambient clip always fades in
			// when _ambFadeTime is positive.
			if (_ambFadeTime > 0f && _amb.isPlaying)
			{
				float fadeFactor = _amb.volume / _ambFadeTime;
				while (_amb.volume > 0)
				{
					if (_amb.isPlaying == false)
						break;
					_amb.volume -= fadeFactor * Time.smoothDeltaTime;
					yield return null;
				}
			}
			_amb.Stop();
			_amb.volume = _settingAmbVol;
			if (_nextAmbClip != null && _nextAmbClip != _muteClip)
			{
				_amb.clip = _nextAmbClip as AudioClip;
				_amb.Play();
				_nextAmbClip = null;
				if (_ambFadeTime > 0f)
				{
					float fadeFactor = _settingAmbVol / _ambFadeTime;
					_amb.volume = 0;
					while (_amb.volume < _settingAmbVol)
					{
						if (_amb.isPlaying == false)
							break;
						_amb.volume += fadeFactor * Time.smoothDeltaTime;
						yield return null;
					}
					_amb.volume = _settingAmbVol;
				}
				if (_nextAmbClip != null)
				{
					StartCoroutine(_coAmbfade = coAmbFade());
					yield break;
				}
			}
			else
				_nextAmbClip = null;
			_coAmbfade = null;
		}

		public void playSnd(AudioClip sndClip, float delay = -1, float vol = 1)
		{
			// When the game data reports audio off, the sound is dropped, not queued.
			if (M_GameData.getIsAudioOpen() == false)
			{
				return;
			}

			if (sndClip == null)
				return;
			// Delayed sounds wait in a coroutine; others are queued and played by the next Update.
			if (delay > 0f)
				StartCoroutine(delaySnd(sndClip, delay, vol));
			else
				_sndPlayBuf[sndClip] = vol;
		}
		IEnumerator delaySnd(AudioClip sndClip, float delay, float vol = 1)
		{
			// Counts down with smoothed frame time, then queues the sound like an undelayed call.
			while (delay > 0f)
			{
				delay -= Time.smoothDeltaTime;
				yield return null;
			}
			_sndPlayBuf[sndClip] = vol;
		}
	}
}
