/*
 * Sets a random uniform x/y scale from _randScale in Awake and, when _randFlip is on, mirrors x
 * with even odds.
 */
using UnityEngine;

public class Aux_ImgRand : MonoBehaviour {
	[SerializeField]
	private ValMinMax _randScale;

	[SerializeField]
	private bool _randFlip = false;

	// Use this for initialization
	void Awake () {
		var trans = transform;
        float randScale = _randScale.RandVal;
        var scale = new Vector3(randScale, randScale, 1);
        if (_randFlip && UnityEngine.Random.Range(0, 2) == 1) {
            scale.x = -scale.x;
        }
		trans.localScale = scale;
	}
	
}
