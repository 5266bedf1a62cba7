/*
 * Plain data holder with three public fields and no behavior.
 */
using UnityEngine;

public class SubInfo {

	public string id;
	public long time;
	public bool autoRenewing;


}
