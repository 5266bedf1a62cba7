/*
 * Asks the player whether to take their saved server progress. Start slides the popup in and swaps
 * in the conflict message when the stored account id differs from the current login. NO either
 * resets local data for the new account or marks the record as already read. YES requests a sync
 * with a 3 s timeout. The isEnd flag, set by MoveOut, makes only the first outcome count.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PopupCanvas_Sync : MonoBehaviour {
    [SerializeField]
    private Text Text_Content;

    const string str_notice = "We’ve found you have a higher progress before. Press NO to keep present progress or YES to use former progress.";
    const string str_notice_conflict = "We’ve found you have a former progress before. Press NO to start a new progress or YES to use former one.";
    const string str_ok = "Success! Enjoy yourself!";
    const string str_fail = "Fail to synchronize!";
    const string str_wait = "Please wait a moment...";
    bool isEnd;
    // Use this for initialization
    void Start()
    {
        UIMovement.GetInstance().UI_MoveIn_Popup(transform.Find("Scaler").gameObject);

        
        // 假如上次遊玩的玩家跟這次不一樣 ==> 帳號混淆
        if(M_GameData.PlayerFBID != string.Empty && M_GameData.PlayerFBID != M_GameData.GetFBID())
            Text_Content.text = str_notice_conflict;

    }
	
    // 無論衝突或者沒有衝突都可以使用的方式
    public void ClickButtonNO()
    {
        if (M_GameData.PlayerFBID != string.Empty && M_GameData.PlayerFBID != M_GameData.GetFBID())
        {
            string fbid = M_GameData.GetFBID();
            VIPState state = M_GameData.GetVIPState();
            // DeleteAll wipes every local pref, so the id and VIP state read above are written
            // back afterwards.
            PlayerPrefs.DeleteAll();
            M_GameData.SetFBID(fbid);
            M_GameData.PlayerFBID = fbid;
            M_GameData.SetVIPState(state);
            // Active or cancelled subscribers keep ads switched off after the reset.
            if (state == VIPState.Subscribe || state == VIPState.Cancelled_Subscription) { M_GameData.SetIsPlayAds(false); }
            // 重置情況下，隱私權已經確認
            M_GameData.IsPrivacyProvided = true;

        }
        else
            // 積分表示已經讀取  <== 玩家先登入此帳號
            M_GameData.IsNewRecord = false;
        MoveOut();
    }

    public void ClickButtonYES()
    {
        if(isEnd) { return; }
        if (Common_Expand.isTimeLock("isClickButtonYES", 3)) return;

        Action<bool> callBack = (bool ok)=>
        {
            if (isEnd) { return; }
            if(ok)
            {
                Text_Content.text = str_ok;
                MoveOut(0.5f);
                // After a successful sync, the scene at index 0 is reloaded when it is not loaded,
                // on the same 0.5 s delay as the popup's exit.
                if (!UnityEngine.SceneManagement.SceneManager.GetSceneAt(0).isLoaded)
                {
                    Common_Expand.delayCall(this, () => { UnityEngine.SceneManagement.SceneManager.LoadScene(0); }, 0.5f);
                }
            }
            else { SyncFail(); }
        };
        Text_Content.text = str_wait;
        FENNERA.FENNERAServerHelper.Instance.SyncPlayerData(callBack);
        // Timeout: if the server has not answered within 3 s, this reports failure. A later server
        // answer is then ignored through isEnd, and if the answer came first, this call is the one
        // ignored.
        Common_Expand.delayCall(this, ()=> { SyncFail(); }, 3);
    }

    private void SyncFail()
    {
        if (isEnd) { return; }
        Text_Content.text = str_fail;
        MoveOut(0.5f);
    }
    private void MoveOut(float delayTime = 0)
    {
        if (isEnd) { return; }
        // Set immediately, before the delayed slide-out, so callbacks and clicks arriving during
        // the delay are already blocked.
        isEnd = true;
        Common_Expand.delayCall(this, ()=> {
            UIMovement.GetInstance().UI_MoveOut_Popup(transform.Find("Scaler").gameObject);

        }, delayTime);
    }


}
