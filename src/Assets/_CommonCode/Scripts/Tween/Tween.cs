/*
 * Drives time-based animations: the abstract Tween advances a delay and then an elapsed time each
 * frame, scaled or unscaled, and maps it through a curve to a percent that derived classes apply
 * in onUpdate. Awake precomputes the time factor and optional random start offsets, then calls
 * onAwake. Tween_Rotate instead hands an endless Z spin to DOTween.
 */
using System;

using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

namespace CommonCode
{
	public abstract class Tween : MonoBehaviour
	{

		[SerializeField]
		protected float _delay = 0f;
		[SerializeField]
		protected float _duration = 1;
		[SerializeField]
		protected AnimationCurve _curve = new AnimationCurve(new Keyframe(0,0),new Keyframe(1,1));
		[SerializeField]
		protected Tween.eTweenType _tweenType = Tween.eTweenType.Once;

		[SerializeField]
		protected bool _useTimeScale = false;
		[SerializeField]
		protected bool _preUpdate = true;
		[SerializeField]
		protected bool _randStartDelay = false;
		[SerializeField]
		protected bool _randStartTime = false;
		public UnityEvent _onEnd;

		protected float _delayStamp = 0;
		protected float _timeStamp = 0;
		protected float _mulFactor;

		void Awake()
		{
			// Scales elapsed time to curve input, e.g. _duration 2 gives 0.5, so a time of 1
			// evaluates the curve at 0.5.
			_mulFactor = 1f / _duration;
			// A random head start on the delay shortens the wait, staggering otherwise identical
			// tweens.
			if (_delay > 0.001f && _randStartDelay)
				_delayStamp = UnityEngine.Random.Range(0, _delay);
			if (_randStartTime)
				_timeStamp = UnityEngine.Random.Range(0, _duration);

			onAwake();
		}

		protected abstract void onAwake();
		protected abstract void onUpdate();
		void Update()
		{
			// While delaying, onUpdate is not called, so the target keeps what Start or replay
			// last applied.
			if (_delayStamp < _delay)
			{
				if (_useTimeScale)
					_delayStamp += UnityEngine.Time.deltaTime;
				else
					_delayStamp += UnityEngine.Time.unscaledDeltaTime;
				return;
			}

			switch (_tweenType)
			{
			case eTweenType.Once:
				// The end test comes before the step, so one more onUpdate runs with time past
				// _duration before _onEnd fires and the component disables itself.
				if (_timeStamp > _duration)
				{
					_onEnd.Invoke();
					enabled = false;
					return;
				}
				if (_useTimeScale)
					_timeStamp += UnityEngine.Time.deltaTime;
				else
					_timeStamp += UnityEngine.Time.unscaledDeltaTime;
				break;

			case eTweenType.Loop:
				if (_useTimeScale)
					_timeStamp += UnityEngine.Time.deltaTime;
				else
					_timeStamp += UnityEngine.Time.unscaledDeltaTime;
				if (_timeStamp > _duration)
				{
					// Keeps the overshoot, e.g. duration 1 and time 1.05 restart at 0.05.
					_timeStamp -= _duration;
					_onEnd.Invoke();
				}
				break;

			case eTweenType.PingPong:
				if (_useTimeScale)
					_timeStamp += UnityEngine.Time.deltaTime;
				else
					_timeStamp += UnityEngine.Time.unscaledDeltaTime;
				if (_timeStamp > _duration)
				{
					// Duration 1 and time 1.02 become -0.98, which curvePercent turns into 0.98
					// via Abs, so the curve is walked back to 0 before rising again; _onEnd fires
					// only at the far end.
					_timeStamp -= _duration * 2f;
					_onEnd.Invoke();
				}
				break;

			}


			onUpdate();
		}

		protected float curvePercent
		{
			get
			{
				switch (_tweenType)
				{
				case eTweenType.Once:
					return _curve.Evaluate(_timeStamp * _mulFactor);
				case eTweenType.Loop:
					return _curve.Evaluate(_timeStamp * _mulFactor);
				case eTweenType.PingPong:
					return _curve.Evaluate(Mathf.Abs(_timeStamp * _mulFactor));
				}
				return 0f;
			}
		}

		public void setDelay(float delay)
		{
			_delay = delay;
		}

		public void replay()
		{
			enabled = true;
			_delayStamp = 0;
			_timeStamp = 0;
			// Applies the start value at once instead of waiting for the delay.
			if (_preUpdate)
				onUpdate();
		}

		/// <summary>
		/// FOR OOP, SAME AS DESIGN PATTERN PROTOTYPE
		/// </summary>
		/// <param name="rawTarget"> Tween need from in same derived </param>
		public virtual void copyTo(Tween rawTarget)
		{
			// The target gets a fresh empty _onEnd, and its Awake reruns so its time factor,
			// random offsets and onAwake match the copied values.
			rawTarget._delay = _delay;
			rawTarget._duration = _duration;
			rawTarget._tweenType = _tweenType;
			rawTarget._curve = _curve;
			rawTarget._useTimeScale = _useTimeScale;
			rawTarget._randStartDelay = _randStartDelay;
			rawTarget._randStartTime = _randStartTime;
			rawTarget._onEnd = new UnityEngine.Events.UnityEvent();
			rawTarget.Awake();
		}
		public enum eTweenType
		{
			Once,
			Loop,
			PingPong,
		}
	}
}



public class Tween_Rotate : MonoBehaviour
{
	[SerializeField]
	private float timeOfCircle;
	[SerializeField]
	private int LoopTimes;
	[SerializeField]
	private bool isClockwise;
	// Use this for initialization
	void Start()
	{
		// Spins a full turn per timeOfCircle seconds forever with linear ease; negative Z is
		// clockwise.
		transform.DOKill(false);
		transform.DOBlendableLocalRotateBy(new Vector3(0, 0, isClockwise ? -360 : 360), timeOfCircle, RotateMode.LocalAxisAdd).SetLoops(-1).SetEase(Ease.Linear);
	}
	public void SetSpeed(float time)
	{
		// Read only in Start, so a later call leaves the running spin's period unchanged.
		timeOfCircle = time;
	}
}
