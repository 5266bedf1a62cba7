/*
 * Makes the canvas world-space and uses the main camera as its event camera.
 */
using UnityEngine;

public class CanvasAdjust3 : MonoBehaviour
{

    Canvas m_camvas;

    void Start()
    {
        m_camvas = GetComponent<Canvas>();
        m_camvas.renderMode = RenderMode.WorldSpace;
        m_camvas.worldCamera = Camera.main.GetComponent<Camera>();
    }

    void Update()
    {

    }
}
