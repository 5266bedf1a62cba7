/*
 * Measures grid distances through a singleton: Manhattan distance, Chebyshev distance, and a
 * variant that adds one on exact diagonals. UnitScale is copied in Start, so pixel distances
 * depend on Start having run.
 */
using UnityEngine;

public class MapManager:MonoBehaviour
{
	public static MapManager Instance = null;
	private M_GamePlay m_gamePlay;
	private float UnitScale;

	private void Awake()
	{
		Instance = this;
		m_gamePlay = M_GamePlay.Instance;
	}

	void Start ()
	{
		UnitScale = M_GamePlay.Instance.UnitScale;
	}


	// 象棋算法
	public int checkDistanceByPixel(Vector2 pos1,Vector2 pos2)
	{
		return checkDistanceByIndex (pos1 / UnitScale, pos2 / UnitScale);
	}
	
	public int checkDistanceByIndex(Vector2 pos1,Vector2 pos2)
	{
		// Manhattan distance with each axis gap rounded; for example, (0,0) to (2.4,3) gives
		// 2+3=5.
		return Mathf.RoundToInt (Mathf.Abs (pos2.x - pos1.x)) + Mathf.RoundToInt (Mathf.Abs (pos2.y - pos1.y));
	}
	
	// 国际象棋算法
	public int checkLongDistanceByIndex (Vector2 pos1,Vector2 pos2)
	{
		// 横坐标纵坐标插值最大值即距离
		int distance_1 = (int)( pos2.x-pos1.x );
		// The int casts truncate fractional gaps, unlike the rounding in the other methods.
		int distance_2 = (int)( pos2.y-pos1.y );
		if (distance_1 < 0) distance_1 = distance_1*(-1);
		if (distance_2 < 0) distance_2 = distance_2*(-1);
		
		int distance = 0;
		if (distance_1 > distance) distance = distance_1;
		if (distance_2 > distance) distance = distance_2;

		// Equal gaps add one. So (0,0) to (2,2) gives 3, identical points give 1, and (0,0) to
		// (3,1) gives 3.
		if (distance_1 == distance_2) distance ++;
		return distance;
	}

	public int checkNearbyDistanceByIndex (Vector2 pos1,Vector2 pos2)
	{
		// 横坐标纵坐标插值最大值即距离
		int distance_1 = Mathf.RoundToInt( Mathf.Abs (pos2.x-pos1.x));
		// Plain Chebyshev distance with rounded gaps, so diagonal neighbours count as 1.
		int distance_2 = Mathf.RoundToInt( Mathf.Abs (pos2.y-pos1.y));
		
		int distance = 0;
		if (distance_1 > distance) distance = distance_1;
		if (distance_2 > distance) distance = distance_2;
		
		return distance;
	}
}
