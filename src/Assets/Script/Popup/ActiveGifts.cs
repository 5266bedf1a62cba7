/*
 * Plays a gift-board Spine sequence and hands one Gift_A per activity reward to the board.
 * InitGifts starts "RC" and queues "TC", then lays out the gifts. The "jieshu" event on "RC" sends
 * the gifts flying, and the end of "TC" hides the board.
 */
using Spine;
using Spine.Unity;
using UnityEngine;

public class ActiveGifts : MonoBehaviour
{
    [SerializeField] SkeletonAnimation _Anim_giftBord = default;
    [SerializeField] Transform _boneFollower = default;
    [SerializeField] Gift_A[] _gifts = default;
    Gift_A[] _currentGifts = default;
    [SerializeField] int GiftCount = 1;
    void State_End(TrackEntry trackEntry)
    {
        // Matched against "TC", the animation queued in InitGifts, so the board hides only after
        // that final animation ends.
        string aniName = trackEntry.ToString();
        switch (aniName)
        {
            case "TC":
                gameObject.SetActive(false);
                break;
            default:
                break;
        }
    }

    void State_Event(TrackEntry trackEntry, Spine.Event e)
    {
        string id = e.ToString();

        switch (id)
        {
            case "kaishi":
                break;
            case "jieshu":
                for (int i = 0,length= _currentGifts.Length; i < length; i++)
                {
                    // Reparenting first keeps the gifts visible after this object is deactivated
                    // when "TC" ends.
                    _currentGifts[i].transform.SetParent(transform.parent);
                    _currentGifts[i].FlyToTarget();
                }
                M_GameData.SetActivityEnergyOneWinGetReward(-1);
                break;
            default:
                break;
        }
    }


    public void InitGifts()
    {
        gameObject.SetActive(true);
        _Anim_giftBord.state.SetAnimation(0, "RC", false).Event += State_Event;
        _Anim_giftBord.state.AddAnimation(0, "TC", false, 0).End += State_End;

        ActivityEnergyItem[] _leftRewards = M_GameData.GetMapsActivtyEnergyReward();
        _currentGifts = new Gift_A[_leftRewards.Length];
        // Runs before the gifts are initialised, because each non-ItemMove gift looks up a free
        // board item through MarchManager.
        MarchManager.Instance.refreshNormalItemList(M_ItemColor.Color_Null);
        for (int i = 0,length= _leftRewards.Length,length1= _gifts.Length; i < length1; i++)
        {

            if (i < length)
            {
                _currentGifts[i] = _gifts[i];
                // Each gift gets the reward count rather than its own index, and Gift_A uses that
                // count to pick its layout slot.
                _currentGifts[i].InitGift(length);
            }
        }
    }
}
