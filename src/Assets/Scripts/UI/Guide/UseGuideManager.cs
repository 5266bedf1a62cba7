/*
 * Runs a timed on-screen hint that points an arrow at an icon. Start calls initGuide(true), which
 * finds the "Text" and "Arrow" children, sets the arrow pose and optional text, and fades the
 * object in over one second. Update counts down two seconds and then calls GuideOver, whose
 * coroutine fades out and destroys the object.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

/// <summary>
/// 整個介紹的進行
/// </summary>
public class UseGuideManager : MonoBehaviour
{
    /// <summary>
    /// 要指向的圖示
    /// </summary>
    private Transform m_arrow;

    
    /// <summary>
    /// Local position and rotation pairs for the arrow. initGuide applies the left pair when
    /// isArrowLeft is true; otherwise the arrow keeps its prefab pose.
    /// </summary>
    private Vector2 arrowPosLeft = new Vector2(-116, -124);
    private Vector2 arrowPosRight = new Vector2(96, -127);
    private Quaternion arrowRotLeft = Quaternion.Euler(0, 0, 18f);
    private Quaternion arrowRotRight = Quaternion.Euler(0, 180, 20f);

    #region 一些初始化: 需要指哪個圖示
    private Transform m_transform;
    /// <summary>
    /// 字串本身的物件
    /// </summary>
    private GameObject m_text;
    private float waitTime = 2;

    private void Start()
    {
        initGuide(true);
    }
    #endregion

    private void Update()
    {
        if (waitTime > 0)
        {
            waitTime -= Time.deltaTime;
            // This fires only once, because waitTime stays at or below zero afterwards.
            if (waitTime <= 0) GuideOver();
        }
    }

    /// <summary>
    /// 變數初始化
    /// </summary>
    public void initGuide(bool isArrowLeft, string Text = null)
    {
        m_transform = transform;
        m_text = m_transform.Find("Text").gameObject;
        m_arrow = m_transform.Find("Arrow");
        if (isArrowLeft)
        {
            m_arrow.localPosition = arrowPosLeft;
            m_arrow.localRotation = arrowRotLeft;
        }

        // 假如有指定其他字串
        m_text.GetComponent<MeshRenderer>().sortingOrder = 501;
        if (Text != null) m_text.GetComponent<TextMesh>().text = Text;

        // 開始指引
        MyDotweenAdd.FadeFrom(gameObject, 0f, 1f, Ease.Linear);
    }

    /// <summary>
    /// 結束引導
    /// </summary>
    public void GuideOver(){
        StartCoroutine(_GuideOver());
    }

    private IEnumerator _GuideOver()
    {
        MyDotweenAdd.FadeTo(gameObject, 0f, 1f, Ease.Linear, null);
        // Destroy runs at 0.6 s, before the one-second fade has finished.
        yield return new WaitForSeconds(0.6f);
        Destroy(gameObject);
    }
}
