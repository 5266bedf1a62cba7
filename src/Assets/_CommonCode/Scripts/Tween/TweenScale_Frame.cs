/*
 * Scales the object's local x and y through keyframes where x and y are scale factors and z is a
 * time. Start converts each time into a fraction of the last frame's time. onUpdate then blends
 * between the two frames around the current progress.
 */
using UnityEngine;

public class TweenScale_Frame : CommonCode.Tween
{
	[SerializeField]
	Vector3[] _frames;

	Transform _trans;
	Vector3 resScale = new Vector3(1f, 1f, 1f);
	Vector3 _oriScale;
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

		_oriScale = _trans.localScale;
		_maxFrame = _frames.Length - 1;
		_framePercent = new float[_frames.Length];
		
		// Dividing by the last frame's time maps that frame to 1, so progress is read on a 0..1
		// scale.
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
			// Relative mode multiplies the original scale, so a frame value of 1 leaves that axis
			// unchanged and 2 doubles it.
			resScale.x = _oriScale.x * Mathf.Lerp(pre.x, next.x, lerpVal);
			resScale.y = _oriScale.y * Mathf.Lerp(pre.y, next.y, lerpVal);
		}
		else
		{
			resScale.x = Mathf.Lerp(pre.x, next.x, lerpVal);
			resScale.y = Mathf.Lerp(pre.y, next.y, lerpVal);
		}
		_trans.localScale = resScale;
	}


	public override void copyTo(CommonCode.Tween rawTarget)
	{
		var target_TweenScale_Frame = rawTarget as TweenScale_Frame;
		if (target_TweenScale_Frame == null)
		{
			return;
		}
		base.copyTo(rawTarget);
		target_TweenScale_Frame._isRelative = _isRelative;
		// Both instances then refer to the same frame array.
		target_TweenScale_Frame._frames = _frames;
	}
}
