/*
 * Plain data for one guide step: window position and size, guide text, finger start and stop
 * points, and mode integers.
 */
using UnityEngine;

public class M_GuideInfo
{
	public int HeroPos;
	public UnityEngine.Vector2 WindowPos = new Vector2 (7.5f, 11.5f);
	public UnityEngine.Vector2 WindowScale = new Vector2 (3f, 3.6f);
	public string GuideText = string.Empty;
	public UnityEngine.Vector2 FingerStartPos = new Vector2 (7.5f, 11f);
	public UnityEngine.Vector2 FingerStopPos = new Vector2 (7.5f, 11f);
	public int FingerMod;
	public int EndMod;
}
