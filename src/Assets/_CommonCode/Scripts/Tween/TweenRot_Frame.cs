/*
 * Rotates the object about its local z axis through keyframes where x is an angle and y is a time.
 * Start precomputes each time as a fraction of the last frame's time. onUpdate picks the segment
 * around the current progress and blends its angles. In relative mode, the blended angle is added
 * to the starting z angle.
 */
using UnityEngine;

public class TweenRot_Frame : CommonCode.Tween
{
	[SerializeField]
	Vector2[] _frames;

	Transform _trans;
	Vector3 resAngle = new Vector3(0f, 0f, 0f);
	Vector3 _oriAngle;
	int _maxFrame;
	float[] _framePercent;
	[SerializeField]
	bool _isRelative = true;


	protected override void onAwake()
	{
		_trans = transform;
	}

	void Start()
	{
		if (_frames.Length < 2)
			throw new UnityException("need at least 2 frame");

		_oriAngle = _trans.localEulerAngles;
		// Starting from the original angles keeps x and y as they were, because onUpdate only
		// overwrites z.
		resAngle  = _oriAngle;

		_maxFrame = _frames.Length - 1;
		_framePercent = new float[_frames.Length];
		float totalTime = _frames[_maxFrame].y;
		for (int i = 0; i < _framePercent.Length; ++i)
		{
			_framePercent[i] = _frames[i].y / totalTime;
		}

		if (_preUpdate)
			onUpdate();
	}

	protected override void onUpdate()
	{
		int curFrame = _maxFrame - 1;

		// Progress is compared with the 0..1 fractions from Start, so the last frame's time maps
		// to 1.
		float value = Mathf.Abs(_timeStamp) * _mulFactor;

		for (int i = 1; i < _frames.Length; ++i)
		{
			if (value < _framePercent[i])
			{
				curFrame = i - 1;
				break;
			} 
		}

		Vector3 pre = _frames[curFrame];
		Vector3 next = _frames[curFrame + 1];

		float lerpVal = value - _framePercent[curFrame];
		lerpVal /= _framePercent[curFrame + 1] - _framePercent[curFrame];

		if (_isRelative)
		{
			resAngle.z = _oriAngle.z + Mathf.Lerp(pre.x, next.x, lerpVal);
		}
		else
		{
			resAngle.z = Mathf.Lerp(pre.x, next.x, lerpVal);
		}
		_trans.localEulerAngles = resAngle;
	}


	public override void copyTo(CommonCode.Tween rawTarget)
	{
		var target_TweenRot_Frame = rawTarget as TweenRot_Frame;
		if (target_TweenRot_Frame == null)
		{
			return;
		}
		base.copyTo(rawTarget);
		// The target gets a reference to the same frame array, not a copy.
		target_TweenRot_Frame._frames = _frames;
	}
}
