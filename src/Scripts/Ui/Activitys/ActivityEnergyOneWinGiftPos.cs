/*
 * Positions this object at one of two local positions set in the inspector: InitStartPos and
 * InitFlyPos jump there at once, and ToFlyPos tweens there with DOTween.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ActivityEnergyOneWinGiftPos : MonoBehaviour
{
    [SerializeField] private Vector3 startVc3;
    [SerializeField] private Vector3 FlyVc3;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    public void InitStartPos()
    {
        transform.localPosition = startVc3;
    }
    /// <summary>
    /// The tween starts from the current position, so call InitStartPos first to get a full
    /// start-to-fly move.
    /// </summary>
    public void ToFlyPos(float time=0.5f)
    {
        transform.DOLocalMove(FlyVc3, time);
    }
    public void InitFlyPos()
    {
        transform.localPosition = FlyVc3;
    }
}
