/*
 * Animation-event receiver. CompleteCallBack runs the callback stored by InitCallBack, which must
 * be set first, then only deactivates the object.
 */
using UnityEngine;
using DG.Tweening;
using CommonCode;

public class AnimEventDestroy : MonoBehaviour
{
    System.Action callBackAction;

    public void DestroyGameobject()
    {
        gameObject.SetActive(false);
    }

    public void InitCallBack(System.Action callBack)
    {
        callBackAction = callBack;
    }

    public void CompleteCallBack()
    {
        callBackAction();
        DestroyGameobject();
    }

    public void ShowEffect()
    {
        LevelManager.Instance.m_UIHeadManager.ShowEffect();
    }
}
