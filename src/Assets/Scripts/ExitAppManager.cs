/*
 * Quit-confirmation popup. Awake localises its labels and binds the canvas to the main camera.
 * Escape or the close button fades the popup out over 0.5 s, clears the title's isOpenPop flag and
 * destroys it. The exit button quits the application.
 */
using CommonCode;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ExitAppManager : MonoBehaviour
{
    AsyncOperation async;
    /// <summary>
    /// True while the close fade is running, so repeated Escape presses or clicks during the fade
    /// do nothing.
    /// </summary>
    bool isEnd;

    [SerializeField] CommonCode.Tween[] _out;
    [SerializeField] Text Text_Resume;
    [SerializeField] Text Text_Describe;
    [SerializeField] Text Text_Quit;

    public TilteManager m_title;

    private void Awake()
    {
        Common_Expand.SetFont(this);
        Text_Resume.text = LanguageManager.GetInstance().GetGameText(LanguageText.Resume);
        Text_Describe.text = LanguageManager.GetInstance().GetGameText(LanguageText.QuitGameDetail);
        Text_Quit.text = LanguageManager.GetInstance().GetGameText(LanguageText.Quit);
        gameObject.GetComponent<Canvas>().worldCamera = Camera.main;
    }

    public void ui_btnClose()
    {
        if (isEnd)
        {
            return;
        }

        Glb<SndMgr>.Inst.playSnd(Vals.Inst._sndList._btnClick.loaded);
        isEnd = true;
        MyDotweenAdd.FadeTo(gameObject, 0,0.5f);
        Common_Expand.delayCall(this, () =>
        {
            // m_title is optional, and the flag is cleared only when a title screen is linked.
            if (m_title != null)
            {
                m_title.isOpenPop = false;
            }
            Destroy(gameObject);
            isEnd = false;
        }, 0.5f);
    }

    public void ui_btnExit()
    {
        Application.Quit();
    }

    public void ui_destroy()
    {
        Destroy(gameObject);
        isEnd = false;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ui_btnClose();
        }
    }
}
