/*
 * Springs this object's local Y back into the range 0 to 1120 at up to 100 units per frame, but
 * only while setTouch has not marked it as held and its Y has risen less than 10 units since the
 * previous frame.
 */
using UnityEngine;

public class FriendsPosition : MonoBehaviour {

	Transform m_transform;
	float maxPos = 1120f;
	float minPos;
	Vector3 m_pos;
	float lastPos;
	bool isInTouch;
	float nowPosY;
	// Use this for initialization
	void Start () {
		m_transform = transform;
		// Starting 0.1 below the current Y makes the first frame's difference 0.1, which is under
		// 10, so the snap-back can run from the first Update.
		lastPos = m_transform.localPosition.y - 0.1f;
	}
	
	// Update is called once per frame
	void Update () {
		if(isInTouch) return;
		nowPosY = m_transform.localPosition.y;
		// The difference is signed, so any downward motion passes this check and only a rise of 10
		// or more per frame skips the snap-back.
		if(nowPosY - lastPos < 10){
			if(nowPosY < minPos || nowPosY > maxPos){
				if(nowPosY < minPos){
					m_pos = m_transform.localPosition;
					m_pos.y += 100;
					if(m_pos.y > minPos) m_pos.y = minPos;
					m_transform.localPosition = m_pos;
				}
				else if(nowPosY > maxPos){
					m_pos = m_transform.localPosition;
					m_pos.y -= 100;
					if(m_pos.y < maxPos) m_pos.y = maxPos;
					m_transform.localPosition = m_pos;
				}
			}
		}
		lastPos = nowPosY;
	}
	public void setTouch(bool TorF)
	{
		isInTouch = TorF;
	}
}
