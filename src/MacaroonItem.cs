/*
 * Holds a macaroon bomb's object, grid cell, cells to destroy and manager; its remaining count
 * starts at M_Functions.MacaroonCount_Default.
 */
using UnityEngine;
using System.Collections.Generic;

//炸弹通心粉数据结构
public class MacaroonItem 
{
	public GameObject Macaroon_Go;
	public int Macaroon_PosX;
	public int Macaroon_PosY;
	public List<Vector2> Destroy_PosList = new List<Vector2>();
	public int LeftCount = M_Functions.MacaroonCount_Default;

	public MacaroonManager m_Manager;
}
