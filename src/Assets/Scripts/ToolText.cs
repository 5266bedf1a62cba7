using UnityEngine;

public class ToolText : MonoBehaviour
{
    bool isActive;

    Vector2 ActivePos;

    Transform m_transform;
    // Use this for initialization
    void Start()
    {
        m_transform = transform;
        ActivePos = m_transform.localPosition;

        gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 道具池出已经初始化的道具，再显示出来
    /// </summary>
    public void MoveIn()
    {
        if (isActive)
        {

        }
    }
}
