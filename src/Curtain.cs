/*
 * Rescales this object once at start so it tracks the screen's aspect ratio against a 1080 by 1920
 * portrait layout, where 0.5625 equals 1080/1920.
 */
using UnityEngine;

public class Curtain : MonoBehaviour {
	// Use this for initialization
	void Start () {
        Vector2 scale = transform.localScale;
        float scaleHeight = ((float)Screen.width / Screen.height);
        scale.x *= scaleHeight / 0.5625f;
        // Caps the widening at ratio 0.62. For example, a ratio of 0.75 first multiplies x by
        // 1.333 and then divides it by 1.21, so x grows by 0.62/0.5625, about 1.10.
        if (scaleHeight > 0.62f) scale.x /= scaleHeight / 0.62f;
        scale.y /= ((float)Screen.height / 1920) / ((float)Screen.width / 1080);
        transform.localScale = scale;
    }
}
