/*
 * Keeps this object at a fixed offset from a target each frame, optionally copying the target's
 * local rotation, once SetTarget has captured that offset.
 */
using UnityEngine;

public class FollowTarget : MonoBehaviour {

    private Transform m_transform;
    private Transform target = null;
    private bool isRotate = false;

    private Vector3 offsetPos = Vector3.zero;

    void Awake()
    {
        m_transform = transform;
    }
    
	void Update () {
        if (target != null)
        {
            m_transform.position = target.position + offsetPos;
            if (isRotate)
            {
                m_transform.localRotation = target.localRotation;
            }
        }

    }

    public void SetTarget(Transform target, bool isFollewRotate)
    {
        if (target == null) return;
        
        this.isRotate = isFollewRotate;
        this.target = target;

        // The offset is the current gap plus a z step of -0.2; e.g. self at (1,0,0) and target at
        // (0,0,0) give (1,0,-0.2).
        offsetPos = this.m_transform.position  - target.position + new Vector3(0, 0, -0.2f);
    }
}
