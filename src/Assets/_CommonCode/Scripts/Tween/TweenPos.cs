/*
 * Moves the local position from _from to _to along the tween curve, either offset from the
 * position captured in Start or as absolute values.
 */
using UnityEngine;

namespace CommonCode
{
	public class TweenPos : Tween
	{
		[SerializeField]
		Vector3 _from;
		[SerializeField]
		Vector3 _to;
		Vector3 _dis;

		Transform _trans;
		Vector3 _oriPos;
		[SerializeField]
		bool _isRelative = true;

		protected override void onAwake()
		{
			_trans = transform;
		}

		void Start()
		{
			_dis = _to - _from;
			_oriPos = _trans.localPosition;
			if (_preUpdate)
				onUpdate();
		}

		protected override void onUpdate()
		{
			if (_isRelative)
			{
				// E.g. original (0,1,0), _from zero, _to (2,0,0) and percent 0.5 give (1,1,0).
				Vector3 pos = _oriPos + _from + _dis * curvePercent;
				_trans.localPosition = pos;
			}
			else
			{
				Vector3 pos = _from + _dis * curvePercent;
				_trans.localPosition = pos;
			}
		}

		/// <summary>
		/// Copies only onto another TweenPos; any other target is left untouched, base settings
		/// included.
		/// </summary>
		public override void copyTo(Tween rawTarget)
		{
			var target_TweenPos = rawTarget as TweenPos;
			if (target_TweenPos == null)
			{
				return;
			}
			base.copyTo(rawTarget);
			target_TweenPos._from = _from;
			target_TweenPos._to = _to;
			target_TweenPos._isRelative = _isRelative;
		}
	}
}
