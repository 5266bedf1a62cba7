/*
 * Holds one color bomb's object, grid position, cells to destroy and up to six remaining colors.
 */
using UnityEngine;
using System.Collections.Generic;

//特效炸弹数据结构
public class ColorBombItem 
{
	public GameObject Bomb_Go;
	public Vector2 Bomb_Pos = Vector2.zero;
	public List<Vector2> Destroy_PosList = new List<Vector2>();
	public M_ItemColor[] ColorLefts=new M_ItemColor[6];
	public int ColorCount = 6;
}
