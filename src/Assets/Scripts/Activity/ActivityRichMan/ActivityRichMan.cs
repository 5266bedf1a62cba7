/*
 * A board-game style activity popup in which the player rolls a die and a token walks along the
 * children of levelPoints. The token stops at any unopened prize point along the way to open a
 * gift pack, then carries on through CallBack. Landing on a point that is not a prize launches
 * that point's level. Progress is kept in PlayerPrefs (last point, opened prizes, the completion
 * flag and the current prize point), so Start can restore the token and any prizes that are still
 * pending. doingSomthing blocks new rolls and closing while a sequence runs, and isEnd makes
 * closing or launching a level happen at most once.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System;

public class ActivityRichMan : MonoBehaviour
{
    [SerializeField] private GameObject m_Scaler;
    [SerializeField] private GameObject levelPoints;
    [SerializeField] private GameObject smallPerson;
    [SerializeField] private Text countDown;
    [SerializeField] private Button diceButton;
    [SerializeField] private GameObject PlayButton;
    [SerializeField] private Sprite[] diceAnimationFrame;
    [SerializeField] private Sprite[] diceResult1Frame;
    [SerializeField] private Sprite[] diceResult2Frame;
    [SerializeField] private Sprite[] diceResult3Frame;
    [SerializeField] private Sprite[] diceResult4Frame;
    [SerializeField] private Sprite[] diceResult5Frame;
    [SerializeField] private Sprite[] diceResult6Frame;
    [SerializeField] private Image profileOutsideImage;
    [SerializeField] private Image profileInsideImage;
    [SerializeField] private Image profileImage;
    [SerializeField] private Sprite[] profileFrameSprite;

    /// <summary>
    /// Set while the dice animation, a move or a prize sequence is running; ClickDice and
    /// ClosePopup do nothing while it is true.
    /// </summary>
    private bool doingSomthing;
    /// <summary>
    /// Set when a move stops early at a closed prize point; ContintueMove clears it before spending
    /// the remaining steps.
    /// </summary>
    private bool isContinueMove;
    /// <summary>
    /// Steps still owed after stopping at a prize point, spent by ContintueMove once the prize is
    /// collected.
    /// </summary>
    private int remindStepNum;
    /// <summary>
    /// One-way latch set by PlayStart or ClosePopup, so the popup closes or launches a level only
    /// once.
    /// </summary>
    private bool isEnd;

    /// <summary>
    /// Child index in levelPoints where the token currently stands.
    /// </summary>
    private int lastLevel;
    private const string moveForwardModel = "FORWARD";
    private const string moveBackModel = "BACK";

    /// <summary>
    /// Child indices that are gift boxes rather than levels; TransferLevelPointToMapIndex skips
    /// over them.
    /// </summary>
    private int[] PrizeLevelPoint = new int[] {7, 15, 22, 26};
    /// <summary>
    /// Prize points that were closed when InitializePrize ran; smallPersonMove looks only at these
    /// for early stops.
    /// </summary>
    List<int> existPrizePoint = new List<int>();

    void Start()
    {
        UIMovement.GetInstance().UI_MoveIn(m_Scaler);
        StartCoroutine(countDownDisplay());
        SetProfileImage();
        SetProfileFrameImage();

        // After a failed activity level, the token is walked back to the start instead of
        // restoring its saved position.
        if (ActivityManage.Instance.activityIsFail)
        {
            RestartGame();
        }
        else
        {
            lastLevel = PlayerPrefs.GetInt(M_Functions.LastPoint_RichMan);
            smallPerson.transform.position = levelPoints.transform.GetChild(lastLevel).transform.position;
            InitializePrize();
            // Any prize the token has passed but not opened is offered again on entry.
            if (NeedOpenPrize())
            {
                ActivityManage.Instance.OpenActivityGiftPack();
            }
            // If the saved level was not finished and the token is not on a prize point, only the
            // Play button is shown, so the player retries that level instead of rolling.
            if (!GetIsCompleteLastLevel())
            {
                Debug.Log("The last level is " + lastLevel);
                if (!Common_Expand.contains(PrizeLevelPoint, lastLevel))
                {
                    PlayButton.SetActive(true);
                    diceButton.gameObject.SetActive(false);
                }
            }
        }
        M_GameData.SetActivityWin(false);
    }

    public void PlayStart()
    {
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
        // Guards against a second tap launching the level twice.
        if (isEnd)
            return;
        isEnd = true;
        M_GameData.SetActivityLevel(TransferLevelPointToMapIndex(lastLevel));
        ActivityManage.Instance.GoActivityCheckpoint();
    }

    /// <summary>
    /// Runs for the popup's lifetime; while doingSomthing is set the close is skipped, and the next
    /// one-second tick retries.
    /// </summary>
    IEnumerator countDownDisplay()
    {
        while (true)
        {
            countDown.text = M_GameData.GetActivityCountdown();
            if (M_Functions.GetTimeStampToInt64() > M_GameData.GetActivityEndTimeStamp() &&
                !doingSomthing)
            {
                ActivityManage.Instance.isRefresh = true;
                ClosePopup();
            }
            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// On resume, an activity marked ended closes everything, while a passed end time with no prize
    /// taken only refreshes and closes the popup.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
           
        }
        else
        {
            countDown.text = M_GameData.GetActivityCountdown();
            M_Functions.CheatingInTesting();
            if (M_GameData.GetActivityIsEnd())
            {
                ClosePopup();
                ActivityManage.Instance.CloseActivity();
            }
            else if (M_Functions.GetTimeStampToInt64() > M_GameData.GetActivityEndTimeStamp() &&
                     !M_GameData.GetActivityTakePrize())
            {
                ActivityManage.Instance.isRefresh = true;
                ClosePopup();
            }
        }
    }

    void SetProfileImage()
    {
        var _playerPic = Glb<Aux_UnityAndroid>.Inst.GetPlayerFacebookPic();

        if (_playerPic != null)
        {
            Debug.Log("<<<<<<<<< 有facebook图片资源：" + _playerPic);
            profileImage.sprite = _playerPic;
        }
        else
        {
            // Retries once a second, with no limit, until the picture becomes available.
            Common_Expand.delayCall(this, () => { SetProfileImage();},1f); 
        }
    }
    
    void SetProfileFrameImage()
    {
        // profileFrameSprite needs at least four entries: 0 and 1 for non-subscribers, 2 and 3
        // otherwise.
        if (M_GameData.GetVIPState() == VIPState.Not_Subscribed)
        {
            profileOutsideImage.sprite = profileFrameSprite[0];
            profileInsideImage.sprite = profileFrameSprite[1];
        }
        else
        {
            profileOutsideImage.sprite = profileFrameSprite[2];
            profileInsideImage.sprite = profileFrameSprite[3];
        }
        profileOutsideImage.SetNativeSize();
        profileInsideImage.SetNativeSize();
    }
    
    public void ClickDice()
    {
        if(doingSomthing)
            return;
        UnityEngine.Random.InitState(System.DateTime.Now.Second);
        // Integer Range excludes the upper bound, so the result is 0 to 5 and the step count
        // passed on is 1 to 6.
        int randomResult = UnityEngine.Random.Range(0,6);
        List<Sprite> frameList = MakeFrameList(randomResult);
        StartCoroutine(PlayFrameAnimation(frameList, diceButton.GetComponent<Image>(),randomResult+1));
    }
    
    /// <summary>
    /// Builds nine spin frames (the first three of diceAnimationFrame, three times over), then
    /// appends the frames of the face chosen by resultIndex 0 to 5.
    /// </summary>
    List<Sprite> MakeFrameList(int resultIndex)
    {
        List<Sprite> result = new List<Sprite>();
        for (int i=0;i<3;i++)
        {
            for (int j=0;j<3;j++)
            {
                result.Add(diceAnimationFrame[j]);
            }
        }

        Sprite[] resultTarget;
        switch (resultIndex)
        {
            case 0:
                resultTarget = diceResult1Frame;
                break;
            case 1:
                resultTarget = diceResult2Frame;
                break;
            case 2:
                resultTarget = diceResult3Frame;
                break;
            case 3:
                resultTarget = diceResult4Frame;
                break;
            case 4:
                resultTarget = diceResult5Frame;
                break;
            case 5:
                resultTarget = diceResult6Frame;
                break;
            default:
                resultTarget = null;
                break;
        }

        foreach (var t in resultTarget)
        {
            result.Add(t);
        }

        return result;
    }

    IEnumerator PlayFrameAnimation(List<Sprite> frameList, Image diceImage,int stepNum)
    {
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Rolling_dice);
        doingSomthing = true;
        // Shows each frame for 0.05 s, consuming the list from the front.
        while (frameList.Count!=0)
        {
            diceImage.sprite = frameList[0];
            diceImage.SetNativeSize();
            frameList.RemoveAt(0);
            yield return new WaitForSeconds(0.05f);
        }
        // The target is saved before the walk starts and is clamped to the last point; for
        // example, with 27 points, lastLevel 24 and a roll of 5 store min(29, 26) = 26.
        PlayerPrefs.SetInt(M_Functions.LastPoint_RichMan,Mathf.Min(lastLevel+stepNum, levelPoints.transform.childCount - 1));
        // Marks the target level as unfinished until it is played or found to be a prize point.
        SetIsCompleteLastLevel(false);
        smallPersonMove(stepNum);
    }
    
    void smallPersonMove(int stepNum)
    {
        int maxChildNum = levelPoints.transform.childCount;
        
        // Same clamp as the saved target, so the token never walks past the last point.
        if (stepNum + lastLevel >= levelPoints.transform.childCount)
        {
            stepNum = maxChildNum - 1 - lastLevel;
        }
        
        int prizePoint = 0;
        // Takes the first closed prize in reach; for example, lastLevel 5 and a roll of 4 cover
        // points 6 to 9, so the token stops at 7 with moveNum 2 and 2 steps remaining.
        foreach (var t in existPrizePoint)
        {
            if (t > lastLevel && t <= lastLevel + stepNum)
            {
                isContinueMove = true;
                prizePoint = t;
                break;
            }
        }
        
        if (isContinueMove)
        {
            int moveNum = prizePoint - lastLevel;
            // doingSomthing stays set here; the gift pack's CallBack later resumes the walk with
            // remindStepNum.
            Move(lastLevel,lastLevel+moveNum,moveForwardModel,()=>
            {
                SetPrizeLevel(prizePoint);
                ChangePrizeImageState(levelPoints.transform.GetChild(prizePoint).gameObject,State.open);
                ActivityManage.Instance.OpenActivityGiftPack();
                remindStepNum = stepNum - moveNum;
                lastLevel = prizePoint;
            });
        }
        else
        {
            Move(lastLevel, lastLevel + stepNum, moveForwardModel, () =>
            {
                if (M_Functions.GetTimeStampToInt64() > M_GameData.GetActivityEndTimeStamp())
                {
                    ActivityManage.Instance.isRefresh = true;
                    ClosePopup();
                    return;
                }
                lastLevel = lastLevel + stepNum;
                //如果终点不是奖励点则直接动画移动到终点打开下一个关卡
                if (Common_Expand.contains(PrizeLevelPoint, lastLevel))
                {
                    SetIsCompleteLastLevel(true);
                    doingSomthing = false;
                }
                else
                {
                    M_GameData.SetActivityLevel(TransferLevelPointToMapIndex(lastLevel));
                    ActivityManage.Instance.GoActivityCheckpoint();
                }
            });
        }
    }

    //领取完奖励之后继续走
    public void CallBack()
    {
        // The prize point recorded by SetPrizeLevel is marked as collected.
        SetIsOpenPrize(GetPrizeLevel(),true);
        // Another passed prize that is still unopened is offered before the walk resumes.
        if (NeedOpenPrize())
        {
            ActivityManage.Instance.OpenActivityGiftPack();
            return;
        }

        //最后一个关卡没有弹框 防止在动画里点关闭跳出动画导致window不关闭
        if (lastLevel == 26)
        {
            // Cleared first because ClosePopup returns early while a sequence is running.
            doingSomthing = false;
            ClosePopup();
            return;
        }
        
        ContintueMove();
    }

    /// <summary>
    /// Spends the steps left over after a prize stop, or, if none are left, unlocks input and
    /// closes the popup when the activity has expired.
    /// </summary>
    void ContintueMove()
    {
        isContinueMove = false;
        if (remindStepNum > 0)
        {
            smallPersonMove(remindStepNum);
        }
        else
        {
            doingSomthing = false;
            if (M_Functions.GetTimeStampToInt64() > M_GameData.GetActivityEndTimeStamp())
            {
                ActivityManage.Instance.isRefresh = true;
                ClosePopup();
            }
        }
    }
    
    /// <summary>
    /// Builds one waypoint per point from start to end inclusive, in travel order; for example,
    /// start 3 and end 6 give waypoints 3, 4, 5 and 6 with a duration of 0.9 s.
    /// </summary>
    void Move(int start,int end,string model,Action endFunc)
    {
        int arrayIndex = 0;
        int moveRange = Math.Abs(end - start);
        Vector3[] moveVector = new Vector3[moveRange+1];
        
        if (end > start)
        {
            for(int i=start;i<=end;i++)
            {
                moveVector[arrayIndex] = levelPoints.transform.GetChild(i).position;
                arrayIndex++;
            }
        }
        else
        {
            for(int i=start;i>=end;i--)
            {
                moveVector[arrayIndex] = levelPoints.transform.GetChild(i).position;
                arrayIndex++;
            }
        }

        float moveDurion = 0.3f * moveRange;
        var moveTween = smallPerson.transform.DOPath(moveVector,moveDurion);
        
        if (model.Equals(moveForwardModel))
        {
            // Forward moves pause 0.2 s at each point after the first, so the token hops point by
            // point; backward moves glide without pausing.
            moveTween.OnWaypointChange((int val) =>
            {
                Debug.Log("waypoint is " + val);
                if (val == 0)
                    return;
                moveTween.Pause();
                Common_Expand.delayCall(this,()=>moveTween.Play(),0.2f);
            });
        }

        moveTween.OnComplete(() =>
        {
            endFunc();
        });
    }

    /// <summary>
    /// Input stays locked for 1.5 s before the walk back, and the completion flag is set so rolling
    /// is offered after returning to point 0.
    /// </summary>
    void RestartGame()
    {
        InitializePrize();
        SetIsCompleteLastLevel(true);
        doingSomthing = true;
        lastLevel = MapsManager._inst.lastActivityLevel;
        smallPerson.transform.position = levelPoints.transform.GetChild(lastLevel).transform.position;
        Common_Expand.delayCall(this,() =>
        {
            Move(lastLevel, 0, moveBackModel, () =>
            {
                lastLevel = 0;
                doingSomthing = false;
            });
        }, 1.5f);
    }
    
    /// <summary>
    /// Prizes at or behind the token, or already flagged as opened, show as open; the rest show as
    /// closed and are tracked for early stops.
    /// </summary>
    void InitializePrize()
    {
        foreach (var t in PrizeLevelPoint)
        {
            if (t <= lastLevel || GetIsOpenPrize(t))
            {
                ChangePrizeImageState(levelPoints.transform.GetChild(t).gameObject, State.open);
            }
            else
            {
                existPrizePoint.Add(t);
                ChangePrizeImageState(levelPoints.transform.GetChild(t).gameObject, State.close);
            }
        }
    }

    /// <summary>
    /// Scans prizes in ascending order and stores the first one that was passed but not opened as
    /// the current prize, for CallBack to mark.
    /// </summary>
    bool NeedOpenPrize()
    {
        foreach (var t in PrizeLevelPoint)
        {
            if (t <= lastLevel && !GetIsOpenPrize(t))
            {
                SetPrizeLevel(t);
                return true;
            }
        }
        return false;
    }
    
    /// <summary>
    /// Child 0 of a gift box is its closed look and child 1 its open look; exactly one is active.
    /// </summary>
    void ChangePrizeImageState(GameObject giftBox, State state)
    {
        switch (state)
        {
            case State.open:
                giftBox.transform.GetChild(0).gameObject.SetActive(false);
                giftBox.transform.GetChild(1).gameObject.SetActive(true);
                break;
            case State.close:
                giftBox.transform.GetChild(0).gameObject.SetActive(true);
                giftBox.transform.GetChild(1).gameObject.SetActive(false);
                break;
        }
    }

    public void CloseButtonClick()
    {
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
        ClosePopup();
    }
    
    /// <summary>
    /// Ignored while a sequence runs or after the popup has already ended; otherwise it animates
    /// out, refreshes the activity if flagged, and notifies the map manager.
    /// </summary>
    public void ClosePopup()
    {
        if(doingSomthing)
            return;
        if (isEnd)
            return;
        isEnd = true;
        UIMovement.GetInstance().UI_MoveOut(m_Scaler);

        if (ActivityManage.Instance.isRefresh)
        {
            ActivityManage.Instance.RefreshActivity(true);
            ActivityManage.Instance.isRefresh = false;
        }

        MapsManager._inst.ActivityPopupShowEnd();
    }
    
    /// <summary>
    /// The key is the prefix followed by the point number, for example the prefix plus "15"; a
    /// value of 1 means opened.
    /// </summary>
    void SetIsOpenPrize(int prizeLevelPoint, bool b)
    {
        var key = M_Functions.PrizeLevelPoint_RichMan + prizeLevelPoint.ToString();
        PlayerPrefs.SetInt(key, b ? 1 : 0);
    }
    bool GetIsOpenPrize(int prizeLevelPoint)
    {
        var key = M_Functions.PrizeLevelPoint_RichMan + prizeLevelPoint.ToString();
        return PlayerPrefs.GetInt(key, 0) == 0 ? false : true;
    }

    void SetIsCompleteLastLevel(bool b)
    {
        PlayerPrefs.SetInt(M_Functions.CompleteLastLevel_RichMan, b ? 1 : 0);
    }
    
    /// <summary>
    /// Defaults to 1, so a player with nothing saved counts as complete and is offered the dice.
    /// </summary>
    bool GetIsCompleteLastLevel()
    {
        return PlayerPrefs.GetInt(M_Functions.CompleteLastLevel_RichMan, 1) == 1 ? true : false;
    }

    /// <summary>
    /// Removes the prize points lying before a point: 8 to 14 subtract 1, 16 to 21 subtract 2, and
    /// 23 to 25 subtract 3, so 10 becomes 9 and 24 becomes 21. Any other value is returned
    /// unchanged.
    /// </summary>
    int TransferLevelPointToMapIndex(int levelPoint)
    {
        if (levelPoint > 7 && levelPoint < 15)
        {
            return levelPoint - 1;
        }else if (levelPoint > 15 && levelPoint < 22)
        {
            return levelPoint - 2;
        }else if (levelPoint > 22 && levelPoint < 26)
        {
            return levelPoint - 3;
        }
        return levelPoint;
    }

    /// <summary>
    /// Remembers which prize point the open gift pack belongs to, so CallBack can mark it as
    /// collected.
    /// </summary>
    void SetPrizeLevel(int num)
    {
        PlayerPrefs.SetInt("RichManCurrentPrizeLevel",num);
    }

    int GetPrizeLevel()
    {
        return PlayerPrefs.GetInt("RichManCurrentPrizeLevel", 0);
    }
}
