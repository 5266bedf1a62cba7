/*
 * Renders the canvas through the main camera. On screens wider than 9:16, the Scaler child
 * shrinks: 1536x2048 gives 1.333 / 1920 * 1080 = 0.75.
 */
using UnityEngine;

public class CanvasAdjust : MonoBehaviour
{

    Canvas m_camvas;
    Transform m_Scaler2;
    Transform m_Scaler;

    void Start()
    {
        m_camvas = GetComponent<Canvas>();
        m_camvas.renderMode = RenderMode.ScreenSpaceCamera;
        m_camvas.worldCamera = Camera.main.GetComponent<Camera>();
        try
        {
            m_Scaler = transform.Find("Scaler");
        }
        catch
        {

        }

        if (m_Scaler != null && (float)Screen.height / (float)Screen.width < 16f / 9f)
        {
            m_Scaler.localScale = Vector3.one * ((float)Screen.height / (float)Screen.width / 1920f * 1080f);
        }
    }
}
