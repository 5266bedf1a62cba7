/*
 * Runs the quit-level dialog. Awake localizes its texts. ui_btnClose replays the out tweens.
 * ui_btnExit either asks for confirmation in activity cases or opens the loading screen right
 * away, handing this manager to the LoadingManager so that LoadLevelScene can load the map
 * asynchronously. Every exit path stores PlayAds in endFun, and OnDestroy runs it, so an
 * interstitial can show only when the dialog is destroyed after an exit was chosen.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using CommonCode;
using UnityEngine.UI;
using System;

public class ExitLevelManager : MonoBehaviour
{
    private AsyncOperation async;
    /// <summary>
    /// Set by the first close or exit so that later clicks on either button do nothing.
    /// </summary>
    private bool isEnd;

    [SerializeField]
    private GameObject activityTips;
    [SerializeField]
    private GameObject activityEnergyTips;
    [SerializeField]
    private CommonCode.Tween[] _out;
    /// <summary>
    /// 文本块
    /// </summary>
    [SerializeField]
    private Text Text_Title;
    [SerializeField]
    private Text Text_Describe;
    [SerializeField]
    private Text Text_OK;
    /// <summary>
    /// Stays null when the dialog is only closed, so destroying it then shows no ad.
    /// </summary>
    Action endFun;
    private void Awake()
    {
        Common_Expand.SetFont(this);
        //翻译文本
        Text_Title.text = LanguageManager.GetInstance().GetGameText(LanguageText.Quit);
        Text_Describe.text = LanguageManager.GetInstance().GetGameText(LanguageText.Quit_Text);
        Text_OK.text = LanguageManager.GetInstance().GetGameText(LanguageText.Quit_OK);
    }
    /// <summary>
    /// 关闭
    /// </summary>
    public void ui_btnClose()
    {
        if (isEnd)
        {
            return;
        }
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
        isEnd = true;
        foreach (CommonCode.Tween t in _out)
        {
            t.replay();
        }
    }
    /// <summary>
    /// 退出
    /// </summary>
    public void ui_btnExit()
    {
        if (Common_Expand.isTimeLock("ExitLevelClick"))
        {
            return;
        }
        if (isEnd)
        {
            return;
        }
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
        // Shows the activity confirmation only in an activity whose index is not 3, above level 1,
        // where the heart-use flag is set. ExitActivityLevel runs only if the player confirms.
        if (M_GameData.GetIsInActivity() && M_GameData.GetActivityIndex() != 3 && M_GameData.getHeartUse()
            && M_GameData.GetActivityLevel() > 1)
        {
            //弹出确认弹窗
            GameObject go = Instantiate(activityTips, Vector2.zero, Quaternion.identity);
            go.GetComponent<ActivityTips>().Init(ExitActivityLevel);
        }
        else
        {
            //打开加载界面
            if (M_GameData.GetIsInActivityEnergy())
            {
				// In activity-energy index 1, with a positive earlier win level and a new level,
				// the exit waits for the energy tips callback. All other cases exit at once.
				if(M_GameData.GetActivityEnergyIndex() == 1 && M_GameData.GetActivityEnergyOneWinBefLv() > 0 && M_GameData.IsNewLevel())
				{
                    GameObject go = Instantiate(activityEnergyTips, Vector2.zero, Quaternion.identity);
                    go.GetComponent<ActivityEnergyTips>().Init(
                    () =>
                    {
                        isEnd = true;
                        loadLevel();
                        endFun = PlayAds;
                    });
				}
				else
				{
                    isEnd = true;
                    loadLevel();
                    endFun = PlayAds;
                }
            }
            else
            {
                isEnd = true;
                loadLevel();
                endFun = PlayAds;
            }
        }
    }
    private void ExitActivityLevel()
    {
        loadLevel();
        endFun = PlayAds;
    }
    void loadLevel()
    {
        GameObject go = Instantiate(M_GamePlay.Instance.LoadingCanvas, Vector2.zero, Quaternion.identity);
        go.GetComponent<LoadingManager>().startLoading(M_LoadingSence.LoadingExitLevel, M_Functions.RandomLoading);
        // The loading screen keeps this reference to reach this manager.
        go.GetComponent<LoadingManager>().m_exitLevelManager = this;
    }
    public void LoadLevelScene()
    {
        //异步加载回主界面
        StartCoroutine(loadSence());
    }
    IEnumerator loadSence()
    {
        //清空DOTween对象池
        DOTween.KillAll(false);

        async = Application.LoadLevelAsync("MapSence");
        // The coroutine finishes only once the map scene has loaded.
        yield return async;
    }
    private void OnDestroy()
    {
        if (endFun != null)
        {
            // Runs the deferred action from an exit path, after the dialog is gone.
            endFun();
        }
    }
    private void PlayAds()
    {
        // The interstitial needs at least one menu click, a last level above 10 and the play-ads
        // flag. The ad's playing flag is reset before the show call.
        if (Vals._menuClickTimes > 0 && M_GameData.getLastLevel() > 10)
        {
            if (M_GameData.GetIsPlayAds() == false)
            {
                return;
            }
            Glb<Aux_UnityAndroid>.Inst.isAdInterPlaying = false;
            Glb<Aux_UnityAndroid>.Inst.showAdInter(M_Functions.Event_Count_AdsShow_Inter_LevelExit, "main");
        }
    }
    public void ui_destroy()
    {
        Destroy(gameObject);
    }
}
