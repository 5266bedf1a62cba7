/*
 * Spins the object clockwise at 270 degrees per second, computing the angle from total elapsed
 * game time.
 */
using UnityEngine;

public class LoadingImg : MonoBehaviour {

	void Update ()
	{
        transform.localRotation = Quaternion.Euler(0, 0, -(270f * Time.time));
	}
}
