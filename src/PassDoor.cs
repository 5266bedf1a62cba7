/*
 * Shows one end of a portal pair and plays feedback when something passes through. SetPassDoor
 * turns on the In or Out visual, with OutDrop also using Out, and places the door. DoActiveIn and
 * DoActiveOut stop running tweens, reset scale, and punch-scale the visual together with its
 * particle object. PassDoorPair and PassDoorInfo hold pair data and tuning values.
 */
using UnityEngine;
using DG.Tweening;

public class PassDoor : MonoBehaviour
{
	[SerializeField]
	private GameObject _goIn;
	[SerializeField]
	private GameObject _particalIn;
	[SerializeField]
	private GameObject _particalOut;
	[SerializeField]
	private GameObject _goOut;

	private PassDoorID _wayID;

	private GameObject _goActive;

	public void SetPassDoor(PassDoorID id, Vector2 localPos)
	{
		_wayID = id;
		switch (_wayID)
		{
			case PassDoorID.In:
				_goIn.SetActive(true);
				break;
			case PassDoorID.Out:
				_goOut.SetActive(true);
				break;
			case PassDoorID.OutDrop:
				_goOut.SetActive(true);
				break;
		}
		transform.localPosition = localPos;
	}

	public void DoActiveIn()
	{
		// Killing tweens and resetting scale first keeps repeated punches from drifting the
		// resting scale.
		_goIn.transform.DOKill(false);
		_goIn.transform.localScale = Vector3.one;
		// Punches by 0.25 over 0.25 s with vibrato 10 and elasticity 1.
		_goIn.transform.DOPunchScale(Vector3.one * 0.25f, 0.25f, 10, 1);
		_particalIn.transform.DOKill(false);
		_particalIn.transform.localScale = Vector3.one;
		_particalIn.transform.DOPunchScale(Vector3.one * 0.25f, 0.25f, 10, 1);
	}

	public void DoActiveOut()
	{
		_goOut.transform.DOKill(false);
		_goOut.transform.localScale = Vector3.one;
		_goOut.transform.DOPunchScale(Vector3.one * 0.25f, 0.25f, 10, 1);
		_particalOut.transform.DOKill(false);
		_particalOut.transform.localScale = Vector3.one;
		_particalOut.transform.DOPunchScale(Vector3.one * 0.25f, 0.25f, 10, 1);
	}
}

public class PassDoorPair
{
	public int DoorID;
	public Vector2 Pos_DoorIn;
	public Vector2 Pos_DoorOut;
	public PassDoor Src_DoorIn;
	public PassDoor Src_DoorOut;
}

[System.Serializable]
public class PassDoorInfo
{
	public Vector3 InPosOffset = new Vector3(0, -60, 0);
	public Vector3 OutPosOffset = new Vector3(0, 70, 0);

	public AnimationCurve Out_Curve_Scale;
	public AnimationCurve Out_Curve_Alpha;
}
