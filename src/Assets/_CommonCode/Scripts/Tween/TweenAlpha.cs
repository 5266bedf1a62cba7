/*
 * Fades a required CanvasGroup's alpha from _from to _to along the base tween's curve percent,
 * applying the start value in Start when _preUpdate is set.
 */
using UnityEngine;

namespace CommonCode
{
	[RequireComponent(typeof(CanvasGroup))]
	public class TweenAlpha_uGui : Tween
	{
		float _dis;

		[SerializeField]
		float _from = 1f;
		[SerializeField]
		float _to = 1f;
		CanvasGroup _canvas;
		
		protected override void onAwake()
		{
			_canvas = GetComponent<CanvasGroup>();
		}

		void Start()
		{
			_dis = _to - _from;
			if (_preUpdate)
				onUpdate();
		}

		protected override void onUpdate()
		{
			float val = _from + _dis * curvePercent;
			_canvas.alpha = val;
		}
	}
}
