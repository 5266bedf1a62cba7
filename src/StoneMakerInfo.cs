/*
 * Describes one stone maker: its start cell, firing direction, stone state and manager, plus its
 * lane depth, which is -1 until set.
 */
using UnityEngine;
//巧克力生成机数据结构
public class StoneMakerInfo
{
	private Vector2 _vec_Forward=Vector2.zero;

	public Vector2 StartPos;//起始点
	public Forward forward; //发射方向

	public GameObject Go;
	public M_SquareState StoneType = M_SquareState.Block1;
	public StoneMakerManager Manager;
	public int MakeDeepth = -1;//发出数量

	public Vector2 Vec_Forward
	{
		get
		{
			// Maps forward to a unit vector on first read and caches it. An unknown direction logs
			// an error and leaves the vector at zero.
			if(_vec_Forward==Vector2.zero)
			{
				switch (forward) 
				{
				case Forward.Down:_vec_Forward = Vector2.down;break;
				case Forward.Up:_vec_Forward = Vector2.up;break;
				case Forward.Left:_vec_Forward = Vector2.left;break;
				case Forward.Right:_vec_Forward = Vector2.right;break;
				default:
					Debug.LogError("未知的巧克力机方向！");
					break;
				}
			}
			return _vec_Forward;
		}
	}
}
