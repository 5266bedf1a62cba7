/*
 * Drives a popup that shows the player's progress along a row of level nodes for a timed activity
 * and animates changes to it. Start slides m_Scaler in and lets InitPopup lay out the nodes and
 * the step marker, then runs one of three sequences: prize already taken (marker on the last node,
 * gift-pack clip, then the gift pack opens), a fresh win (WinAnim moves the marker from the
 * previous node to the current one), or a failure above level 1 (ResetLevel rolls every node back
 * and returns the marker to the first). canPlay keeps the play button inert while these run, and
 * isEnd lets only one of playing or closing go ahead. CountDown and OnApplicationPause refresh the
 * timer text and close the popup once the activity expires without its prize taken.
 */
using System.Collections;
using System.Collections.Generic;
using CommonCode;
using DG.Tweening;
using DG.Tweening.Core.Easing;
using UnityEngine;
using UnityEngine.UI;

using Spine;
using AnimationState = Spine.AnimationState;

public class ActivityIce : MonoBehaviour
{

    [SerializeField]
    private GameObject m_Scaler;
    [SerializeField]
    private Sprite[] levelSprite;
    [SerializeField]
    private Image[] level;
    [SerializeField]
    private GameObject snowAnimGo;
    [SerializeField]
    private Spine.Unity.SkeletonAnimation giftPackAnim;
    [SerializeField]
    private Text countDown;
    [SerializeField]
    private AnimationCurve snowAnimCurve;

    /// <summary>
    /// Spine instance spawned on a node by WinAnim or ResetLevel; kept so updateAnimAlpha can fade
    /// it with the popup.
    /// </summary>
    private Spine.Unity.SkeletonAnimation snowSugarAnim;

    private bool moveEnd;

    /// <summary>
    /// Set by the first accepted play click or by ClosePopup; after that both return early, so the
    /// activity start or the close runs only once.
    /// </summary>
    private bool isEnd;

    [SerializeField]
    private Image m_HeadImg;

    /// <summary>
    /// False while the win, reset or prize sequences play; play clicks are ignored until it is true
    /// again.
    /// </summary>
    private bool canPlay = true;
    [SerializeField]
    private Image headFrameBig;
    [SerializeField]
    private Image headFrameSmall;
    [SerializeField]
    private Sprite[] headFrameSprite;
    [SerializeField]
    private GameObject step;

    [SerializeField]
    private GameObject curtain1;
    [SerializeField]
    private GameObject playButton;

    /// <summary>
    /// 1-based index of the current node, so level[activityLevel - 1] is its Image; it may exceed
    /// the configured level count, which InitPopup treats as every level cleared.
    /// </summary>
    private int activityLevel;

    // Use this for initialization
    void Start()
    {
        UIMovement.GetInstance().UI_MoveIn(m_Scaler);
        InitPopup();
        // Prize already taken: the marker sits on the last node, the play button is hidden and the
        // gift pack is frozen for 0.5 s before its clip plays and the gift pack popup opens.
        if (M_GameData.GetActivityTakePrize())
        {
            step.transform.SetParent(level[level.Length - 1].transform);
            step.transform.localPosition = Vector3.zero;
            step.transform.localScale = Vector3.one;
            canPlay = false;
            playButton.SetActive(false);
            giftPackAnim.timeScale = 0;
            StartCoroutine(IEDelayCall(() => {
                giftPackAnim.timeScale = 1;
                giftPackAnim.state.SetAnimation(0, "TC", false).Complete += (TrackEntry s) =>
                {
                    ActivityManage.Instance.OpenActivityGiftPack();
                };
            }, 0.5f));
        }
        else if (M_GameData.GetActivityWin())
        {
            WinAnim();
        }
        else if (ActivityManage.Instance.activityIsFail && activityLevel != 1)
        {
            StartCoroutine(ResetLevel());
        }
        // Cleared only after InitPopup and WinAnim have read it, so the win sequence plays once
        // per win.
        M_GameData.SetActivityWin(false);
        StartCoroutine(updateAnimAlpha());
        UpdateHeadFrameImage();
        InitHeadImg();
        StartCoroutine(CountDown());
    }

    private void InitPopup()
    {
        if (ActivityManage.Instance.activityIsFail)
        {
            // After a failure the node shown comes from MapsManager's lastActivityLevel rather
            // than the saved level, so ResetLevel starts from it.
            activityLevel = MapsManager._inst.lastActivityLevel;
        }
        else
        {
            activityLevel = M_GameData.GetActivityLevel();
        }

        // Nodes before the current one get the cleared sprite; e.g. activityLevel 3 marks level[0]
        // and level[1].
        for (int i = 1; i < activityLevel; i++)
        {
            level[i - 1].sprite = levelSprite[2];
            level[i - 1].SetNativeSize();
            level[i - 1].transform.DOScale(1.03f, 2).SetEase(snowAnimCurve).SetLoops(-1);
        }
        // Past the configured count, the final node's image and child are hidden and the gift pack
        // shown in their place.
        if (activityLevel > Activity_Configuration.Inst.activity[M_GameData.GetActivityIndex()].activityLevelNum)
        {
            giftPackAnim.gameObject.SetActive(true);
            level[level.Length - 1].transform.GetChild(0).gameObject.SetActive(false);
            level[level.Length - 1].enabled = false;
        }
        else if (activityLevel == Activity_Configuration.Inst.activity[M_GameData.GetActivityIndex()].activityLevelNum)
        {
            giftPackAnim.gameObject.SetActive(true);
            level[level.Length - 1].enabled = false;
            if (!M_GameData.GetActivityWin())
            {
                StartCoroutine(IEDelayCall(() =>
                {
                    level[level.Length - 1].transform.GetChild(0).gameObject.SetActive(false);
                    giftPackAnim.state.SetAnimation(0, "XH", true);
                },0.1f));
                

            }
        }
        else if(M_GameData.GetActivityWin())
        {
            // A won, non-final node is hidden because WinAnim spawns a snow animation on it.
            level[activityLevel - 1].enabled = false;
        }
        else
        {
            level[activityLevel - 1].sprite = levelSprite[1];
            level[activityLevel - 1].transform.DOScale(1.03f, 2).SetEase(snowAnimCurve).SetLoops(-1);
        }

        for (int i = 0; i < level.Length; i++)
        {
            if (i != activityLevel - 1)
            {
                level[i].transform.DOScale(1.03f, 2).SetEase(snowAnimCurve).SetLoops(-1);
            }

        }
        // On a win the marker is placed by WinAnim, which starts it on the previous node.
        if (!M_GameData.GetActivityWin())
        {
            // Clamps the marker to the last node when activityLevel is past the level count.
            if (activityLevel > Activity_Configuration.Inst.activity[M_GameData.GetActivityIndex()].activityLevelNum)
            {
                step.transform.SetParent(level[level.Length - 1].transform);
            }
            else
            {
                step.transform.SetParent(level[activityLevel - 1].transform);
            }

            step.transform.localPosition = Vector3.zero;
            step.transform.localScale = Vector3.one;
        }
    }

    private void WinAnim()
    {
        canPlay = false;
        playButton.SetActive(false);
        // The marker starts on the previous node (activityLevel - 2), so activityLevel must be at
        // least 2 here.
        step.transform.SetParent(level[activityLevel - 2].transform);
        step.transform.localPosition = Vector3.zero;
        step.transform.localScale = Vector3.one;
        if (activityLevel == Activity_Configuration.Inst.activity[M_GameData.GetActivityIndex()].activityLevelNum)
        {
            // Freezes the gift pack for 0.5 s, then shrinks the final node's child before the pack
            // plays "baokai" and loops "XH".
            giftPackAnim.timeScale = 0;
            StartCoroutine(IEDelayCall(() => {
                level[activityLevel - 1].transform.GetChild(0).transform.DOScale(0, 0.5f).OnComplete(() =>
                {
                    giftPackAnim.timeScale = 1;
                    giftPackAnim.state.Event += OnSpineEvent;
                    giftPackAnim.state.SetAnimation(0, "baokai", false).Complete += (TrackEntry s) =>
                    {
                        // SetParent keeps the world position, so the marker visibly travels from
                        // the previous node as its local position tweens to zero.
                        step.transform.SetParent(level[activityLevel - 1].transform);
                        step.transform.DOScale(Vector3.one, 0.5f).OnComplete(() =>
                        {
                            playButton.SetActive(true);
                        });
                        step.transform.DOLocalMove(Vector3.zero, 0.5f);
                        canPlay = true;
                    };
                    giftPackAnim.state.AddAnimation(0, "XH", true, 0f);
                });
            }, 0.5f));
            
        }
        else
        {
            GameObject temporarySnowSugar = Instantiate(snowAnimGo, level[activityLevel - 1].transform);
            temporarySnowSugar.transform.localPosition = Vector3.zero;
            temporarySnowSugar.transform.localScale = Vector3.one;
            snowSugarAnim = temporarySnowSugar.GetComponent<Spine.Unity.SkeletonAnimation>();
            // With timeScale 0 the clip set after 0.01 s shows without advancing; at 0.5 s time
            // resumes and the clip is set again from its start.
            snowSugarAnim.timeScale = 0;
            StartCoroutine(IEDelayCall(() => {
                snowSugarAnim.state.SetAnimation(0, "tang", false);
            }, 0.01f));

            StartCoroutine(IEDelayCall(() => {
                snowSugarAnim.timeScale = 1;
                snowSugarAnim.state.SetAnimation(0, "tang", false).Complete += (TrackEntry s) =>
                {
                    canPlay = true;
                    step.transform.SetParent(level[activityLevel - 1].transform);
                    step.transform.DOScale(Vector3.one, 0.5f).OnComplete(() =>
                    {
                        playButton.SetActive(true);
                    });
                    step.transform.DOLocalMove(Vector3.zero, 0.5f);
                };
                snowSugarAnim.state.Event += OnSpineEvent;
                snowSugarAnim.state.AddAnimation(0, "tangdaiji", true, 0f);
            }, 0.5f));

        }
        

    }

    void OnSpineEvent(TrackEntry trackEntry, Spine.Event e)
    {
        // Every event from a subscribed skeleton plays the same sound; the event's name is not
        // checked.
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Item_Icecream_Blast);
    }

    IEnumerator CountDown()
    {
        // Runs once per second for the popup's life; after expiry ClosePopup keeps being called,
        // but isEnd makes the later calls return at once.
        while (true)
        {
            countDown.text = M_GameData.GetActivityCountdown();

            if (M_Functions.GetTimeStampToInt64() > M_GameData.GetActivityEndTimeStamp() && !M_GameData.GetActivityTakePrize())
            {
                // Read by ClosePopup, which refreshes the activity and then clears it.
                ActivityManage.Instance.isRefresh = true;
                ClosePopup();
            }
            yield return new WaitForSeconds(1f);

        }

    }

    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
        }
        else
        {
            // Refreshed immediately on resume instead of waiting for the next CountDown tick.
            countDown.text = M_GameData.GetActivityCountdown();

            M_Functions.CheatingInTesting();
            // An ended activity closes both the popup and the activity; an expired one with no
            // prize taken only closes the popup with a refresh, as CountDown does.
            if (M_GameData.GetActivityIsEnd())
            {
                ClosePopup();
                ActivityManage.Instance.CloseActivity();
            }
            else if (M_Functions.GetTimeStampToInt64() > M_GameData.GetActivityEndTimeStamp() && !M_GameData.GetActivityTakePrize())
            {
                ActivityManage.Instance.isRefresh = true;
                ClosePopup();
            }
        }
    }

    IEnumerator ResetLevel()
    {
        // Rolls the nodes back: kills their breathing tweens, shrinks the marker, restores the
        // current or final node, then works from node activityLevel - 2 down to node 0, 0.3 s
        // apart.
        canPlay = false;
        playButton.SetActive(false);
        
        for (int i = 0; i < level.Length; i++)
        {
            level[i].transform.DOKill();
        }
        yield return new WaitForSeconds(0.5f);

        step.transform.DOScale(0, 0.5f);

        yield return new WaitForSeconds(1f);

        // An active gift pack means the current node is the final one or beyond, so the pack plays
        // its clips and the final node's image and child come back with the first sprite, the
        // child growing to 1.8.
        if (giftPackAnim.gameObject.activeSelf)
        {
            level[level.Length - 1].enabled = false;
            giftPackAnim.state.SetAnimation(0, "TC", false);
            giftPackAnim.state.AddAnimation(0, "xueqiumaochu", false, 0f).Complete += (TrackEntry s) =>
            {
                level[level.Length - 1].transform.GetChild(0).gameObject.SetActive(true);
                level[level.Length - 1].transform.GetChild(0).localScale = Vector3.zero;
                level[level.Length - 1].transform.GetChild(0).DOScale(1.8f, 0.5f);
                level[level.Length - 1].enabled = true;
                level[level.Length - 1].sprite = levelSprite[0];
                level[level.Length - 1].SetNativeSize();
                level[level.Length - 1].transform.DOScale(1.03f, 2).SetEase(snowAnimCurve).SetLoops(-1);
                giftPackAnim.gameObject.SetActive(false);
                
            };
            yield return new WaitForSeconds(0.3f);
        }
        else
        {
            // Otherwise a snow animation covers the current node and is destroyed once its clips
            // end and the node's image is back on the first sprite.
            GameObject temporarySnowSugar = Instantiate(snowAnimGo, level[activityLevel - 1].transform);
            level[activityLevel - 1].enabled = false;
            temporarySnowSugar.transform.localPosition = Vector3.zero;
            temporarySnowSugar.transform.localScale = Vector3.one;
            temporarySnowSugar.GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "tangxuetuichang", false);
            temporarySnowSugar.GetComponent<Spine.Unity.SkeletonAnimation>().state.AddAnimation(0, "xueqiuchuchang", false, 0.5f).Complete += (TrackEntry s) =>
            {
                temporarySnowSugar.transform.parent.GetComponent<Image>().enabled = true;
                temporarySnowSugar.transform.parent.GetComponent<Image>().sprite = levelSprite[0];
                temporarySnowSugar.transform.parent.GetComponent<Image>().SetNativeSize();
                temporarySnowSugar.transform.parent.DOScale(1.03f, 2).SetEase(snowAnimCurve).SetLoops(-1);
                Destroy(temporarySnowSugar);
            };
            yield return new WaitForSeconds(0.3f);
            
        }

        // Example: activityLevel 4 spawns animations on nodes 2, 1 and 0 in that order; nodes 2
        // and 1 are restored and their instances destroyed, while node 0 keeps its instance
        // looping "tangdaiji".
        for (int i = activityLevel-2; i >= 0; i--)
        {
            GameObject temporaryNewSnowSugar = Instantiate(snowAnimGo, level[i].transform);
            temporaryNewSnowSugar.GetComponent<Spine.Unity.SkeletonAnimation>().state.Event += OnSpineEvent;
            level[i].enabled = false;
            temporaryNewSnowSugar.transform.localPosition = Vector3.zero;
            temporaryNewSnowSugar.transform.localScale = Vector3.one;
            temporaryNewSnowSugar.GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "tangtuichang", false);
            if (i == 0)
            {
                temporaryNewSnowSugar.GetComponent<Spine.Unity.SkeletonAnimation>().state.AddAnimation(0, "xueqiuchuchang", false, 0.5f);
                temporaryNewSnowSugar.GetComponent<Spine.Unity.SkeletonAnimation>().state.AddAnimation(0, "tang", false, 0f).Complete += (TrackEntry s) =>
                {
                    // The marker reappears on node 0, growing from zero, and the play button shows
                    // once it reaches full size.
                    step.transform.SetParent(level[0].transform);
                    step.transform.localScale = Vector3.zero;
                    step.transform.localPosition = Vector3.zero;
                    step.transform.DOScale(1f, 0.5f).OnComplete(() =>
                    {
                        playButton.SetActive(true);
                    });
                    level[level.Length - 1].transform.GetChild(0).transform.DOScale(1.8f, 0.5f);
                };
                temporaryNewSnowSugar.GetComponent<Spine.Unity.SkeletonAnimation>().state.AddAnimation(0, "tangdaiji", true, 0f);
                snowSugarAnim = temporaryNewSnowSugar.GetComponent<Spine.Unity.SkeletonAnimation>();
                // canPlay and the failure flag are cleared as soon as node 0's clips are queued,
                // not when they finish.
                canPlay = true;
                ActivityManage.Instance.activityIsFail = false;
            }
            else
            {
                temporaryNewSnowSugar.GetComponent<Spine.Unity.SkeletonAnimation>().state.AddAnimation(0, "xueqiuchuchang", false, 0.5f).Complete += (TrackEntry s) =>
                {
                    temporaryNewSnowSugar.transform.parent.GetComponent<Image>().enabled = true;
                    temporaryNewSnowSugar.transform.parent.GetComponent<Image>().sprite = levelSprite[0];
                    temporaryNewSnowSugar.transform.parent.GetComponent<Image>().SetNativeSize();
                    temporaryNewSnowSugar.transform.parent.DOScale(1.03f, 2).SetEase(snowAnimCurve).SetLoops(-1);
                    Destroy(temporaryNewSnowSugar);
                };
            }

            yield return new WaitForSeconds(0.3f);

        }

        
    }

    private void InitHeadImg()
    {
        var fbSpriteData = Glb<Aux_UnityAndroid>.Inst.GetPlayerFacebookPic();
        // Polls until GetPlayerFacebookPic returns a sprite, scheduling itself again through
        // delayCall each time it returns null.
        if (fbSpriteData != null)
        {
            Debug.Log("<<<<<<<<< 有facebook图片资源：" + fbSpriteData);
            m_HeadImg.sprite = fbSpriteData;
        }
        else
        {
            Common_Expand.delayCall(this, () => {
                InitHeadImg();
            }, 1);
        }
    }

    public void UpdateHeadFrameImage()
    {
        // headFrameSprite needs four entries: 0 and 1 for players not subscribed, 2 and 3 for any
        // other VIP state.
        if (M_GameData.GetVIPState() == VIPState.Not_Subscribed)
        {
            headFrameBig.sprite = headFrameSprite[0];
            headFrameSmall.sprite = headFrameSprite[1];
        }
        else
        {
            headFrameBig.sprite = headFrameSprite[2];
            headFrameSmall.sprite = headFrameSprite[3];
        }
        headFrameBig.SetNativeSize();
        headFrameSmall.SetNativeSize();
    }

    public void playButtonClick()
    {
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
        // The click sound plays even when the press is ignored; once isEnd is set, further presses
        // and ClosePopup do nothing.
        if (isEnd)
        {
            return;
        }
        if (canPlay)
        {
            isEnd = true;
            ActivityManage.Instance.GoActivityCheckpoint();
        }
        

    }

    IEnumerator updateAnimAlpha()
    {
        while (true)
        {
            // Yields before checking so the loop runs once per frame; without a CanvasGroup on
            // m_Scaler that frame is skipped.
            yield return null;
            if (m_Scaler.GetComponent<CanvasGroup>() == null)
            {
                continue;
            }
            if (snowSugarAnim != null)
            {
                // Spine skeletons are meshes, not UI graphics, so the scaler's CanvasGroup alpha
                // is copied onto them each frame to fade them with the popup.
                snowSugarAnim.skeleton.a = m_Scaler.GetComponent<CanvasGroup>().alpha;
            }
            if (giftPackAnim != null && giftPackAnim.gameObject.activeSelf)
            {
                giftPackAnim.skeleton.a = m_Scaler.GetComponent<CanvasGroup>().alpha;
            }
        }
    }

    public void CloseButtonClick()
    {
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
        ClosePopup();
        
    }

    public void ClosePopup()
    {
        if (isEnd)
        {
            return;
        }
        canPlay = true;
        isEnd = true;
        // Only the first call gets here; it slides the scaler out, refreshes the activity if
        // isRefresh asked for it, then tells MapsManager the popup has ended.
        UIMovement.GetInstance().UI_MoveOut(m_Scaler);
        if (ActivityManage.Instance.isRefresh)
        {
            ActivityManage.Instance.RefreshActivity(true);
            ActivityManage.Instance.isRefresh = false;
        }

        MapsManager._inst.ActivityPopupShowEnd();
    }

    private IEnumerator IEDelayCall(System.Action action, float time)
    {
        // WaitForSeconds uses scaled time, so the delay stretches if Time.timeScale is lowered.
        yield return new WaitForSeconds(time);
        action();
    }
}
