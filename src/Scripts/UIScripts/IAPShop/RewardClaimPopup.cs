using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

// The popup that shows what the player gets (Resources "LevelRes/RewardClaimPopup/RewardClaimPopup").
// Init lays out one RewardClaimItem for each reward (a clone of _itemPrefab, fading in after
// `delay`); claiming (the claim button, or Claim()) hands the rewards to the callback, which
// grants them, and closes the popup. With isAutoClaim the popup claims by itself once shown.
public class RewardClaimPopup : MonoBehaviour
{
    private const float AutoClaimTime = 1.5f;

    public RewardClaimItem _itemPrefab;
    public Button _claimButton;
    public Sprite[] _rewardSprites = new Sprite[0]; // by RewardClaimItemType

    private RewardClaimItemData[] _rewards;
    private Action<RewardClaimItemData[]> _onClaim;
    private bool _isClaimed;

    public void Init(RewardClaimItemData[] rewards, Action<RewardClaimItemData[]> onClaim, float delay = 0.5f, bool isAutoClaim = false)
    {
        _rewards = rewards;
        _onClaim = onClaim;
        _isClaimed = false;

        _itemPrefab.gameObject.SetActive(false);
        int shown = 0;
        for (int i = 0; i < _rewards.Length; i++)
        {
            if (_rewards[i] != null) // PopupBonus leaves the entry of a bonus type it has no reward for empty
            {
                ShowItem(_rewards[i], delay + 0.1f * shown++);
            }
        }
        _claimButton.onClick.AddListener(Claim);
        if (isAutoClaim)
        {
            this.delayCall(Claim, delay + AutoClaimTime);
        }
    }

    public void Claim()
    {
        if (_isClaimed)
        {
            return;
        }
        _isClaimed = true;
        if (_onClaim != null)
        {
            _onClaim(_rewards);
        }
        Destroy(gameObject);
    }

    private void ShowItem(RewardClaimItemData data, float delay)
    {
        RewardClaimItem item = Instantiate(_itemPrefab, _itemPrefab.transform.parent);
        item.gameObject.SetActive(true);
        if ((int)data.type < _rewardSprites.Length)
        {
            item._rewardImage.sprite = _rewardSprites[(int)data.type];
        }
        item._rewardText.text = ItemText(data);
        item._canvasGroup.alpha = 0f;
        item._canvasGroup.DOFade(1f, 0.3f).SetDelay(delay);
    }

    // counts read "x3"; the free (timed) rewards count minutes
    private static string ItemText(RewardClaimItemData data)
    {
        switch (data.type)
        {
            case RewardClaimItemType.FreeHeart:
            case RewardClaimItemType.FreeLollipop:
            case RewardClaimItemType.FreeRocket:
            case RewardClaimItemType.FreeFlyingSaucer:
                return data.number + "m";
            default:
                return "x" + data.number;
        }
    }
}
