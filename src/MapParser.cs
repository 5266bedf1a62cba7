/*
 * Exposes one static dictionary from int keys to bool flags.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapParser : MonoBehaviour
{
	public static Dictionary<int,bool> HardTags= new Dictionary<int, bool>();	
}
