/*
 * Shows one task request row with a background, an icon, a description and a progress bar.
 * InitRequest stores the request and fills in the background sprite, the description and the icon
 * looked up by the request's data type name. CheckProcessFull then reads the current progress from
 * SG_TaskManager, sets the bar width between 105 and 700, and swaps the count text for the
 * completion label once the target is met. InitRequest must run first, because CheckProcessFull
 * reads m_request and the bar height that InitRequest records.
 */
using UnityEngine;
using UnityEngine.UI;

public class SingleRequestManager : MonoBehaviour
{
    [SerializeField]
    Image bg_Icon;

    [SerializeField]
    Image request_Icon;

    [SerializeField]
    RectTransform Rect_Bar;

    [SerializeField]
    Sprite[] bg_Icon_Sprites;

    [SerializeField]
    Text Text_Describe;

    [SerializeField]
    Text Text_Count;

    [SerializeField]
    Text txt_complete;

    [SerializeField]
    SG_TaskIcons m_taskIcons;
    public SG_Task_Request m_request;//数据结构
    private float Bar_OrigY = 99;

    private float Bar_Start = 105;
    private float Bar_End = 700;

    public void InitRequest(SG_Task_Request request, bool isDaily)
    {
        m_request = request;
        m_request.isDaily = isDaily;
        bg_Icon.sprite = bg_Icon_Sprites[M_Functions.BoolToInt(isDaily)];
        // The bar's height is kept here so that later width changes leave it unchanged.
        Bar_OrigY = Rect_Bar.sizeDelta.y;
        Text_Describe.text = request.Describe;
        m_request.Icon = m_taskIcons.getFieldValue(request.DataType.ToString()) as Sprite;
        request_Icon.sprite = m_request.Icon;
        request_Icon.SetNativeSize();
    }

    public bool CheckProcessFull(bool isDaily)
    {
        int countNeed = m_request.Count; //需要达到的进度
        int currentCount = SG_TaskManager.GetInstance().GetTaskData(m_request.DataType, isDaily);//获取当前任务的进度
        // With a target of 10 and a current count of 5, the width is 105 + 595 × 0.5 = 402.5.
        float processLength = Bar_Start + (Bar_End - Bar_Start) * ((float)currentCount / (float)countNeed);
        // Progress past the target is clamped to the full width of 700.
        if (processLength >= Bar_End)
        {
            processLength = Bar_End;
            Text_Count.gameObject.SetActive(false);
            txt_complete.gameObject.SetActive(true);
        }
        else
        {
            Text_Count.gameObject.SetActive(true);
            txt_complete.gameObject.SetActive(false);
            Text_Count.text = M_Functions.IntToShortString(currentCount) + "/" + M_Functions.IntToShortString(countNeed);
        }
        Rect_Bar.sizeDelta = new Vector2(processLength, Bar_OrigY);
        // Completion is judged from the raw counts, not from the bar width.
        return currentCount >= countNeed;
    }
}
