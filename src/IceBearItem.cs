/*
 * Holds an ice bear's object, grid coordinates, occupied cells and manager; its type defaults to
 * Big_Col_IceBear.
 */
using UnityEngine;
using System.Collections.Generic;

public class IceBearItem
{
	public GameObject IceBear_Go;
	public int IceBear_PosX;
	public int IceBear_PosY;
	public List<Vector2> OccupyPos = new List<Vector2>();
	public IceBearManager m_Manager;

	public M_ItemType IceBearType = M_ItemType.Big_Col_IceBear;
}
