/*
 * Groups string constants naming gold-spending sources and resource types, plus two serializable
 * helpers that switch an Image's sprite or several Texts' color by index.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class gameGoldCostSource
{
	public const string Heart = "BuyHeart";
	public const string Revive = "Revive";
	public const string BuyTool = "BuyTool";

	public const string Tool_ExchangeItems = "ExchangeItems";
	public const string Tool_FlyBroom = "FlyBroom";
	public const string Tool_Hammer = "Hammer";
	public const string Tool_MagicCap = "MagicCap";
	public const string Tool_ResetAllItems = "ResetAllItems";
}

public class gameSourceType
{
	public const string Gold = "Gold";
	public const string Heart = "Heart";
	public const string Steps = "Steps";
    public const string Hammer = "Hammer";
    public const string FlyBroom = "FlyBroom";
    public const string MagicCap = "MagicCap";
}

/// <summary>
/// 使用Image能顯示多張圖片＆依Index改變圖片
/// </summary>
[Serializable]
public class UIImg_Spr_Pairs
{
    public Image _image;
    public Sprite[] _sprites;

    public void RefreshSpr(int index, bool isReset = false)
    {
        // The sprite changes only when an image is set and the index is below the array length;
        // with three sprites, index 3 or more is ignored.
        if (_image != null && _sprites.Length > index)
        {
            _image.sprite = _sprites[index];
            if (isReset)
            {
                // The optional resize makes the Image match the new sprite's pixel size.
                _image.SetNativeSize();
            }
        }
    }
}

/// <summary>
/// 使用Text能顯示多種顏色＆依Index改變顏色
/// </summary>
[Serializable]
public class UIText_Color_Pairs
{
    public Text[] _texts;
    public Color32[] _colors;

    public void RefreshColor(int index)
    {
        // One color index applies to every Text, and an out-of-range index leaves all colors
        // unchanged.
        if (_colors.Length > index)
        {
            for (int i = 0, max = _texts.Length; i < max; i++)
            {
                // Null slots in the array are skipped, so unassigned entries don't throw.
                if (_texts[i] != null)
                {
                    _texts[i].color = _colors[index];
                }
            }
        }
    }
}
