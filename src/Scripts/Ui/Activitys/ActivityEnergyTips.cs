/*
 * Confirmation tip whose buttons each play a click and replay the exit tweens once, guarded by
 * isEnd; only Yes also runs the callback given to Init.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ActivityEnergyTips : MonoBehaviour
{
    private bool isEnd;
    private System.Action callBack;
    [SerializeField] private CommonCode.Tween[] _out;

    public void Init(System.Action action)
    {
        callBack = action;
    }
    public void ui_btnNo()
    {
        if (isEnd) return;
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
        isEnd = true;
        foreach (var item in _out)
        {
            item.replay();
        }
    }
    public void ui_btnYes()
    {
        if (isEnd) return;
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
        // This sets isEnd, so later presses are ignored; Init must have run first, because
        // callBack is invoked without a null check.
        ui_btnNo();
        callBack();
    }
    public void ui_destroy()
    {
        Object.Destroy(gameObject);
    }
}
