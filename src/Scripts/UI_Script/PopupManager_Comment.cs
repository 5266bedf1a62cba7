/*
 * Shows a comment popup that sends the typed text and a star count to the server helper, then
 * reports back through the caller's callbacks. InitComment stores the callbacks and count,
 * animates the "Scaler" child in, and reveals the close button after 0.2 seconds. Each button
 * first asks Common_Expand.isTimeLock under its own key and ignores the click when that returns
 * true. Sending runs the comment callback, then the close path, which animates out and runs the
 * close callback.
 */
using DG.Tweening;
using Spine;
using UnityEngine;
using UnityEngine.UI;

public class PopupManager_Comment : MonoBehaviour
{
    [SerializeField]
    private InputField _TextInput;

    [SerializeField]
    GameObject Button_Close;

    System.Action _closeCallBack;
    System.Action _commentCallBack;

    int _starCount;

    public void InitComment(System.Action commentCallBack, System.Action closeCallBack,int StarCount)
    {
        _commentCallBack = commentCallBack;
        _closeCallBack = closeCallBack;
        _starCount = StarCount;

        UIMovement.GetInstance().UI_MoveIn_Popup(transform.Find("Scaler").gameObject);

        Common_Expand.delayCall(this, delegate
         {
             Button_Close.SetActive(true);

         }, 0.2f);
    }
    
    public void OnCloseButtonClick()
    {
        if(Common_Expand.isTimeLock("CommentCloseButtonClick",1))
        {
            return;
        }
        UIMovement.GetInstance().UI_MoveOut_Popup(transform.Find("Scaler").gameObject);
        if (_closeCallBack != null)
            _closeCallBack();
    }

    public void OnCommentButtonClick()
    {
        if (Common_Expand.isTimeLock("CommentButtonClick", 1))
        {
            return;
        }
        // The star count sent here is the one passed to InitComment.
        FENNERA.FENNERAServerHelper.Instance.SendComment(_TextInput.text, _starCount);
        if (_commentCallBack != null)
            _commentCallBack();
        // Closing after sending means the close callback also fires, after the comment callback.
        OnCloseButtonClick();
    }
}
