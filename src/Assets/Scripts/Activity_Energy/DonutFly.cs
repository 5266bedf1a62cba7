/*
 * Sets the flying donut's sprite by colour: Color_Donut takes slot 0, and other colours index by
 * enum value.
 */
using UnityEngine;

public class DonutFly : MonoBehaviour
{
	[SerializeField]
	SpriteRenderer SprDonut;

	[SerializeField]
	Sprite[] _sprites;

	public void SetDonutColor(M_ItemColor _color)
	{
		if(_color == M_ItemColor.Color_Donut)
		{
			SprDonut.sprite = _sprites[0];
		}
		else
		{
			SprDonut.sprite = _sprites[(int)_color - 61 + 1];
		}

	}

}
