/*
 * Supplies map art through a Resources-loaded singleton. GetGroupSprite matches a placeholder
 * sprite by name against the constants, which equal the MapSprites field names. It returns that
 * field from the set chosen by M_GameData.GameMapID modulo the set count. GetLevelIcon looks up an
 * exact level in ItemPair.
 */
using UnityEngine;

public class Map_Sources : MonoBehaviour
{
	private static	Map_Sources	_inst;
	/// <summary>
	/// Loads LevelRes/Map_Sources on first access and caches its component; a missing prefab throws
	/// UnityException.
	/// </summary>
	public static Map_Sources _Inst
	{
		get{
			if (_inst==null){
				GameObject		rObj=Resources.Load<GameObject>("LevelRes/Map_Sources");
				if (rObj==null){throw new UnityException("no Map_Sources pfb");}
				
				_inst=rObj.GetComponent<Map_Sources>();
			}
			return _inst;
		}
	}

	//-------- Group ---------
	public MapSprites[] _mapSprites;
	private int mapCount;

	//-------- Group ---------
	const string Bg_Far = "Bg_Far";

	const string Obj_B_1 = "Obj_B_1";
	const string Obj_B_2 = "Obj_B_2";
	const string Obj_B_3 = "Obj_B_3";
	const string Obj_B_4 = "Obj_B_4";
	
	const string Obj_Far_Left = "Obj_Far_Left";
	const string Obj_Far_Mid = "Obj_Far_Mid";
	const string Obj_Far_Right = "Obj_Far_Right";

	const string Obj_S_1 = "Obj_S_1";
	const string Obj_S_2 = "Obj_S_2";
	const string Obj_S_3 = "Obj_S_3";
	const string Obj_S_4 = "Obj_S_4";

	const string Road1 = "Road1";
	const string Road2 = "Road2";

	const string Bg_Clip3 = "Bg_Clip3";
	const string Bg_Clip2 = "Bg_Clip2";
	const string Bg_Clip1 = "Bg_Clip1";


	/// <summary>
	/// Null input or an unlisted name returns null. _mapSprites must be non-empty because mapCount
	/// is the modulo divisor. Example: five sets and GameMapID 7 select set 2, and a sprite named
	/// Road1 returns that set's Road1.
	/// </summary>
	public Sprite GetGroupSprite(Sprite _origSprite)
	{
		if (_origSprite == null) {
			return null;
		}

		if (mapCount != _mapSprites.Length) {
			mapCount = _mapSprites.Length;
		}

		switch (_origSprite.name) {
			case Bg_Far:
				return _mapSprites [M_GameData.GameMapID % mapCount].Bg_Far;

			case Obj_B_1:
				return _mapSprites [M_GameData.GameMapID % mapCount].Obj_B_1;
			case Obj_B_2:
				return _mapSprites [M_GameData.GameMapID % mapCount].Obj_B_2;
			case Obj_B_3:
				return _mapSprites [M_GameData.GameMapID % mapCount].Obj_B_3;
			case Obj_B_4:
				return _mapSprites [M_GameData.GameMapID % mapCount].Obj_B_4;

			case Obj_Far_Left:
				return _mapSprites [M_GameData.GameMapID % mapCount].Obj_Far_Left;
			case Obj_Far_Mid:
				return _mapSprites [M_GameData.GameMapID % mapCount].Obj_Far_Mid;
			case Obj_Far_Right:
				return _mapSprites [M_GameData.GameMapID % mapCount].Obj_Far_Right;

			case Obj_S_1:
				return _mapSprites [M_GameData.GameMapID % mapCount].Obj_S_1;
			case Obj_S_2:
				return _mapSprites [M_GameData.GameMapID % mapCount].Obj_S_2;
			case Obj_S_3:
				return _mapSprites [M_GameData.GameMapID % mapCount].Obj_S_3;
			case Obj_S_4:
				return _mapSprites [M_GameData.GameMapID % mapCount].Obj_S_4;

			case Road1:
				return _mapSprites [M_GameData.GameMapID % mapCount].Road1;
			case Road2:
				return _mapSprites [M_GameData.GameMapID % mapCount].Road2;

			case Bg_Clip1:
				return _mapSprites [M_GameData.GameMapID % mapCount].Bg_Clip1;
			case Bg_Clip2:
				return _mapSprites [M_GameData.GameMapID % mapCount].Bg_Clip2;
			case Bg_Clip3:
				return _mapSprites [M_GameData.GameMapID % mapCount].Bg_Clip3;

			default:
				break;
        }
        return null;
	}

	[SerializeField]
	NewItemPair[]	ItemPair;

	/// <summary>
	/// Scans from the end and stops at the first entry whose Level is below level, so ItemPair must
	/// be sorted ascending by Level. Example with levels 5, 10 and 20: level 10 matches index 1,
	/// while level 12 reaches 10 first and returns null.
	/// </summary>
	public Sprite GetLevelIcon(int level)
	{
		Sprite result = null;

		for (int i = ItemPair.Length - 1; i >= 0; i--) {
			if (level > ItemPair [i].Level) {
				break;
			}
			else if (level == ItemPair [i].Level) {
				result = ItemPair [i].Icon;
				break;
			}
		}

		return result;
	}
}

[System.Serializable]
public class MapSprites
{
	public Sprite	Bg_Far;

	public Sprite	Obj_B_1;
	public Sprite	Obj_B_2;
	public Sprite	Obj_B_3;
	public Sprite	Obj_B_4;

	public Sprite 	Obj_Far_Left;
	public Sprite 	Obj_Far_Mid;
	public Sprite	Obj_Far_Right;

	public Sprite	Obj_S_1;
	public Sprite	Obj_S_2;
	public Sprite	Obj_S_3;
	public Sprite	Obj_S_4;

	public Sprite	Road1;
	public Sprite	Road2;

	public Sprite 	Bg_Clip3;
	public Sprite 	Bg_Clip2;
	public Sprite 	Bg_Clip1;
}

[System.Serializable]
public class NewItemPair
{
	public int		Level;
	public Sprite	Icon;
}
