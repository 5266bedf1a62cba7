/*
 * Rotates the local Euler angles from _from to _to along the tween curve, either added to the
 * angles captured in Start or as absolute values.
 */
using UnityEngine;

namespace CommonCode
{
	public class TweenRot : Tween
	{
		[SerializeField]
		Vector3 _from;
		[SerializeField]
		Vector3 _to;
		Vector3 _dis;

		Transform _trans;
		Vector3 _oriRot;
		[SerializeField]
		bool _isRelative = true;

		protected override void onAwake()
		{
			_trans = transform;
		}

		void Start()
		{
			_dis = _to - _from;
			_oriRot = _trans.localEulerAngles;
			if (_preUpdate)
				onUpdate();
		}

		protected override void onUpdate()
		{
			if (_isRelative)
			{
				// Angles are interpolated per component as plain numbers, e.g. _from 0 and _to 360
				// on Z turn a full circle.
				Vector3 rot = _oriRot + _from + _dis * curvePercent;
				_trans.localEulerAngles = rot;
			}
			else
			{
				Vector3 rot = _from + _dis * curvePercent;
				_trans.localEulerAngles = rot;
			}
		}

		/// <summary>
		/// Copies only onto another TweenRot; any other target is left untouched, base settings
		/// included.
		/// </summary>
		public override void copyTo(Tween rawTarget)
		{
			var target_TweenRot = rawTarget as TweenRot;
			if (target_TweenRot == null)
			{
				return;
			}
			base.copyTo(rawTarget);
			target_TweenRot._from = _from;
			target_TweenRot._to = _to;
			target_TweenRot._isRelative = _isRelative;
		}
	}
}
