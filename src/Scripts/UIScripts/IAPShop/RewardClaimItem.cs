/*
 * Holds inspector-assigned image, text, canvas group and particle references for a reward.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardClaimItem : MonoBehaviour
{
    public Image _rewardImage;
    public Text _rewardText;
    public CanvasGroup _canvasGroup;
    public ParticleSystem _particleSystem;
}
