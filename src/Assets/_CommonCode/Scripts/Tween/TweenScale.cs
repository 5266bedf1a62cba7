/*
 * Scales the local transform from _from to _to along the tween curve, either as factors of the
 * scale captured in Start or as absolute scale.
 */
using UnityEngine;

namespace CommonCode
{
	public class TweenScale : Tween
	{
		[SerializeField]
		Vector3 _from = new Vector3(1f, 1f, 1f);
		[SerializeField]
		Vector3 _to = new Vector3(1f, 1f, 1f);
		Vector3 _dis;

		[SerializeField]
		bool _isRelative = true;
		Transform _trans;
		Vector3 _oriScale;

		protected override void onAwake()
		{
			_trans = transform;
		}

		void Start()
		{
			_dis = _to - _from;
			_oriScale = _trans.localScale;
			if (_preUpdate)
				onUpdate();
		}

		protected override void onUpdate()
		{
			if (_isRelative)
			{
				// Each axis is multiplied by its own interpolated factor, e.g. original x 2, _from
				// 1, _to 0.5 and percent 1 give x 1.
				Vector3 scale = _oriScale;
				scale.x *= _from.x + _dis.x * curvePercent;
				scale.y *= _from.y + _dis.y * curvePercent;
				scale.z *= _from.z + _dis.z * curvePercent;
				_trans.localScale = scale;
			}
			else
			{
				Vector3 scale = _from + _dis * curvePercent;
				_trans.localScale = scale;
			}
		}

		public override void copyTo(Tween rawTarget)
		{
			// Copies only onto another TweenScale; other targets are left untouched, base settings
			// included.
			var target_TweenScale = rawTarget as TweenScale;
			if (target_TweenScale == null)
			{
				return;
			}
			base.copyTo(rawTarget);
			target_TweenScale._from = _from;
			target_TweenScale._to = _to;
			target_TweenScale._isRelative = _isRelative;
		}
	}
}
