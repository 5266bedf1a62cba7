/*
 * Plays an idle clip on an item and enables a higher-layer drop clip every two seconds, while
 * logging new height records.
 */
using UnityEngine;

public class Items : MonoBehaviour
{
	private Animation animation;
	private float maxY;

	private AnimationState Drop1;
	float time = 2;

    // Use this for initialization
    void Start()
	{
		animation = GetComponent<Animation>();
		Drop1 = animation["ItemDrop 1"];
		// Layer 10 places the drop clip above the idle clip. ClampForever holds its last frame
		// once it finishes.
		Drop1.layer = 10;
		Drop1.wrapMode = WrapMode.ClampForever;
		Drop1.enabled = false;
		Drop1.weight = 1;

		animation.Play("ItemIdle");
		Drop1.normalizedTime = -1;
	}

    // Update is called once per frame
    void Update()
    {
		// maxY starts at zero, so only positive heights are logged.
		if (transform.localPosition.y > maxY)
		{
			maxY = transform.localPosition.y;
			Debug.Log(maxY);
		}

		time -= Time.deltaTime;
		if (time < 0)
		{
			Drop1.enabled = true;
			// The timer resets, but Drop1 stays enabled after the first trigger.
			time = 2;
		}
    }
}
