/*
 * Tints every Graphic on this object and its children from _from to _to along the tween curve;
 * with none found the component disables itself.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CommonCode
{
	public class TweenColor_uGui : Tween
	{
		Color _dis;

		[SerializeField]
		Color _from = new Color(1f, 1f, 1f, 1f);
		[SerializeField]
		Color _to = new Color(1f, 1f, 1f, 1f);
		Graphic[] _compList;

		protected override void onAwake()
		{
			_compList = GetComponentsInChildren<Graphic>();
			if (_compList.Length == 0)
				enabled = false;
		}

		void Start()
		{
			// The difference is taken once in Start, so rwFrom or rwTo set later leave _dis as it
			// was.
			_dis = _to - _from;
			if (_preUpdate)
				onUpdate();
		}

		protected override void onUpdate()
		{
			Color val = _from + _dis * curvePercent;
			for (int i = 0; i < _compList.Length; ++i)
			{
				_compList[i].color = val;
			}
		}

		public Color rwFrom
		{ get{ return _from; }set{ _from = value; } }
		public Color rwTo
		{ get{ return _to; }set{ _to = value; } }
	}
}
