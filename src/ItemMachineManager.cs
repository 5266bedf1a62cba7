/*
 * Holds one item machine's index, grid cell, step count, object, sprite and manager.
 */
using UnityEngine;

public class ItemMachineInfo
{
	public int ItemIndex;
	public int PosX;
	public int PosY;
	public int Steps;
	public GameObject Go;
	public Sprite Sprite_Item;
	public ItemMachineManager Manager;
}
