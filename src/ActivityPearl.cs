using System.Collections;
using UnityEngine;
using UnityEngine.UI;

// The popup of the pearl activity (ActivityName.Pearl), built like ActivityIce's: it moves in,
// shows the activity level and lets the player play it (its play and close buttons); when a won
// level has earned a prize it opens the gift pack first; after a reward that is not the last,
// ActivityManage starts its next round (NewPopupProcess(false)); after a lost level it shows the
// activity going back to its level 1, as ActivityIce does; ClosePopup moves it out,
// refreshes the activity if asked to and tells the map that the popup is over.
public class ActivityPearl : MonoBehaviour
{
    [SerializeField]
    private GameObject m_Scaler;
    [SerializeField]
    private GameObject playButton;
    [SerializeField]
    private Text levelText;

    private bool isEnd;

    private bool canPlay;

    private void Start()
    {
        NewPopupProcess(true);
        // Checked after NewPopupProcess(true), which shows the play button again, so a pending
        // prize has to hide it here.
        if (M_GameData.GetActivityTakePrize())
        {
            canPlay = false;
            playButton.SetActive(false);
            ActivityManage.Instance.OpenActivityGiftPack();
        }
        else if (ActivityManage.Instance.activityIsFail)
        {
            StartCoroutine(ResetLevel());
        }
        // The win flag is cleared on every open of the popup, whatever branch ran above.
        M_GameData.SetActivityWin(false);
    }

    // A lost level sends the activity back to its level 1 (MapsManager has set it): the popup shows the lost
    // level going back, then lets the player play again.
    IEnumerator ResetLevel()
    {
        // canPlay stays false for the one second below, so a click in that time does nothing.
        canPlay = false;
        playButton.SetActive(false);
        levelText.text = MapsManager._inst.lastActivityLevel.ToString();
        yield return new WaitForSeconds(1f);
        levelText.text = M_GameData.GetActivityLevel().ToString();
        playButton.SetActive(true);
        canPlay = true;
        // Cleared last, so the reset runs once for each lost level.
        ActivityManage.Instance.activityIsFail = false;
    }

    public void NewPopupProcess(bool isOpen)
    {
        if (isOpen)
        {
            UIMovement.GetInstance().UI_MoveIn(m_Scaler);
        }
        isEnd = false;
        canPlay = true;
        playButton.SetActive(true);
        levelText.text = M_GameData.GetActivityLevel().ToString();
    }

    public void playButtonClick()
    {
        // isEnd stops a second click; canPlay holds play off while the prize pack or the reset is
        // showing.
        if (isEnd || !canPlay)
        {
            return;
        }
        isEnd = true;
        ActivityManage.Instance.GoActivityCheckpoint();
    }

    public void CloseButtonClick()
    {
        ClosePopup();
    }

    public void ClosePopup()
    {
        // isEnd makes closing run once. playButtonClick also sets it, so the popup does not close
        // itself once play has started.
        if (isEnd)
        {
            return;
        }
        canPlay = true;
        isEnd = true;
        UIMovement.GetInstance().UI_MoveOut(m_Scaler);
        if (ActivityManage.Instance.isRefresh)
        {
            ActivityManage.Instance.RefreshActivity(true);
            // Cleared after the refresh, so one request gives one refresh.
            ActivityManage.Instance.isRefresh = false;
        }

        MapsManager._inst.ActivityPopupShowEnd();
    }
}
