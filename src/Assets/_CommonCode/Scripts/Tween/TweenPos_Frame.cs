/*
 * Moves the object's local x and y position through keyframes. In each keyframe, x and y are the
 * position and z is the time. Start converts those times into fractions of the last frame's time.
 * onUpdate finds the segment that holds the current progress and blends linearly between its two
 * ends. copyTo hands the frames and the relative flag to another instance of the same type.
 */
using UnityEngine;

public class TweenPos_Frame : CommonCode.Tween
{
	[SerializeField]
	Vector3[] _frames;

	Transform _trans;
	Vector3 resPos = new Vector3(0f, 0f, 0f);
	Vector3 _oriPos;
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
		
		_oriPos = _trans.localPosition;
		// The original z is kept, since onUpdate only writes x and y.
		resPos.z = _oriPos.z;
		_maxFrame = _frames.Length - 1;
		_framePercent = new float[_frames.Length];
		float totalTime = _frames[_maxFrame].z;
		for (int i = 0; i < _framePercent.Length; ++i)
		{
			_framePercent[i] = _frames[i].z / totalTime;
		}

		if (_preUpdate)
			onUpdate();
	}

	protected override void onUpdate()
	{
		int curFrame = _maxFrame - 1;

		float value = Mathf.Abs(_timeStamp) * _mulFactor;

		for (int i = 1; i < _frames.Length; ++i)
		{
			// With times 0, 0.5 and 2, the fractions are 0, 0.25 and 1. A value of 0.5 first
			// matches at i=2, so curFrame is 1 and lerpVal is (0.5-0.25)/0.75, about 0.33. If
			// nothing matches, the last segment is used and Mathf.Lerp clamps to its end.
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
			resPos.x = _oriPos.x + Mathf.Lerp(pre.x, next.x, lerpVal);
			resPos.y = _oriPos.y + Mathf.Lerp(pre.y, next.y, lerpVal);
		}
		else
		{
			resPos.x = Mathf.Lerp(pre.x, next.x, lerpVal);
			resPos.y = Mathf.Lerp(pre.y, next.y, lerpVal);
		}
		_trans.localPosition = resPos;
	}


	public override void copyTo(CommonCode.Tween rawTarget)
	{
		var target_TweenPos_Frame = rawTarget as TweenPos_Frame;
		if (target_TweenPos_Frame == null)
		{
			return;
		}
		base.copyTo(rawTarget);
		target_TweenPos_Frame._isRelative = _isRelative;
		// This assigns the array reference, so both instances share one frame array.
		target_TweenPos_Frame._frames = _frames;
	}
}
