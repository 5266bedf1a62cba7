/*
 * Binds this object's canvas to the main camera in screen-space-camera mode, then sizes an
 * optional child named Scaler by the screen's aspect ratio.
 */
using UnityEngine;
using UnityEngine.UI;
public class CanvasAdjust2 : MonoBehaviour
{
    Canvas m_camvas;
    Transform m_Scaler;
    // Start is called before the first frame update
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
        { }
        if (m_Scaler != null)
        {
            RectTransform m_ScalerRectTransform = m_Scaler.GetComponent<RectTransform>();
            // Width stays 1536; a 1080x1920 screen gives a height of 2730.
            m_ScalerRectTransform.sizeDelta = new Vector2(1536,1f * Screen.height / Screen.width / 1920 * 1080 * 2730);
        }

    }


}
