/*
 * A yes/no prompt: the first button press plays the click sound and replays the exit tweens, and
 * yes also runs the action given to Init.
 */
using UnityEngine;

public class ActivityTips : MonoBehaviour
{
    private bool isEnd = false;
    [SerializeField] private CommonCode.Tween[] _out;
    private System.Action callBack;

    public void Init(System.Action action)
    {
        callBack = action;
    }
    
    public void ui_btnNo()
    {
        if (isEnd)
            return;
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
        // Set before the tweens start, so any later press on either button is ignored.
        isEnd = true;
        for (int i = 0; i < _out.Length; i++)
        {
            _out[i].replay();
        }
    }

    public void ui_btnYes()
    {
        if (isEnd)
            return;
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
        // Reuses the no path for the exit animation and the lock before running the callback.
        ui_btnNo();
        callBack();
    }

    public void ui_destroy()
    {
        Destroy(this.gameObject);
    }
}
