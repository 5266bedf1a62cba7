using UnityEngine;
using DG.Tweening;

// Token: 0x0200000B RID: 11
public class Decorate : MonoBehaviour
{
    // Token: 0x0400004A RID: 74
    [SerializeField]
    private GameObject OkImage;

    // Token: 0x0400004B RID: 75
    [SerializeField]
    private GameObject alreadyOpen;

    // Token: 0x0400004C RID: 76
    [SerializeField]
    private GameObject notOpen;

    // Token: 0x0400004D RID: 77
    [SerializeField]
    private GameObject frame;

    // Token: 0x0400004E RID: 78
    [SerializeField]
    private Animation bowImageAnim;

    // Token: 0x0400004F RID: 79
    [SerializeField]
    private GameObject unlockEffect;

    // Token: 0x04000050 RID: 80
    [SerializeField]
    private GameObject blastEffect;

    // Token: 0x04000051 RID: 81
    [SerializeField]
    private AnimationCurve enlargeCurve;

    // Token: 0x04000052 RID: 82
    [SerializeField]
    private AnimationCurve smallerCurve;

    // Token: 0x04000053 RID: 83
    private Vector3 initialPos;

    // Token: 0x04000054 RID: 84
    private bool canClick;

    // Token: 0x06000036 RID: 54 RVA: 0x00003AE1 File Offset: 0x00001CE1
    private void Awake()
    {
        // Captured once, before any tween moves the object, so every offset below is measured from
        // the same rest point and repeated calls never add up.
        this.initialPos = base.transform.localPosition;
    }

    // Token: 0x06000037 RID: 55 RVA: 0x0000175A File Offset: 0x0000055A
    private void Start()
    {
    }

    // Token: 0x06000038 RID: 56 RVA: 0x0000175A File Offset: 0x0000055A
    private void Update()
    {
    }

    // Token: 0x0600003A RID: 58 RVA: 0x00003B04 File Offset: 0x00001D04
    public void UpdateState(DecorateState state, DecorateAlignment alignment)
    {
        switch (state)
        {
            case DecorateState.NotOpen:
                alreadyOpen.SetActive(false);
                notOpen.SetActive(true);
                break;
            case DecorateState.Current:
                alreadyOpen.SetActive(true);
                notOpen.SetActive(false);
                OkImage.SetActive(false);
                frame.SetActive(true);
                break;
            case DecorateState.AlreadyComplete:
                alreadyOpen.SetActive(true);
                notOpen.SetActive(false);
                OkImage.SetActive(true);
                frame.SetActive(false);
                break;
        }

        switch (alignment)
        {
            case DecorateAlignment.LeftAlignment:
                this.LeftAlignment();
                break;
            case DecorateAlignment.RightAlignment:
                this.RightAlignment();
                break;
            case DecorateAlignment.Smaller:
                this.Smaller();
                break;
            case DecorateAlignment.Enlarge:
                this.Enlarge();
                break;
            case DecorateAlignment.Normal:
                this.Normal();
                break;
            // Any other alignment value leaves position and scale as they are.
            default:
                break;
        }
    }

    // Token: 0x0600003B RID: 59 RVA: 0x00003B72 File Offset: 0x00001D72
    public void ShowEffect()
    {
        unlockEffect.SetActive(true);
    }

    // Token: 0x0600003C RID: 60 RVA: 0x00003B81 File Offset: 0x00001D81
    public void ShowBlastEffect()
    {
        blastEffect.SetActive(true);
        // Hides the blast again after one second. The null check matters because a destroyed Unity
        // object compares equal to null, so it covers the object being destroyed before the delay
        // ends.
        this.delayCall(delegate
        {
            if (blastEffect != null)
            {
                blastEffect.SetActive(false);
            }
        }, 1f);
    }

    // Token: 0x0600003D RID: 61 RVA: 0x00003BB7 File Offset: 0x00001DB7
    private void RightAlignment()
    {
        // Running tweens are killed first so that a new alignment takes over, rather than fighting
        // one still in progress.
        base.transform.DOKill(false);
        // For example, with initialPos.x at 0 the target is 50, reached over 0.5 s. The scale
        // snaps back to 1 straight away.
        base.transform.DOLocalMoveX(initialPos.x + 50f, 0.5f, false).SetEase(this.enlargeCurve);
        base.transform.localScale = Vector3.one;
    }

    // Token: 0x0600003E RID: 62 RVA: 0x00003BF6 File Offset: 0x00001DF6
    private void LeftAlignment()
    {
        base.transform.DOKill(false);
        base.transform.DOLocalMoveX(initialPos.x - 50f, 0.5f, false).SetEase(this.enlargeCurve);
        base.transform.localScale = Vector3.one;
    }

    // Token: 0x0600003F RID: 63 RVA: 0x00003C35 File Offset: 0x00001E35
    private void Enlarge()
    {
        base.transform.DOKill(false);
        base.transform.DOScale(1.4f, 0.5f).SetEase(this.enlargeCurve);
        // Snaps back to the rest point, dropping any left or right offset, before rising 100 on Y
        // while scaling to 1.4.
        base.transform.localPosition = this.initialPos;
        base.transform.DOLocalMoveY(initialPos.y + 100f, 0.3f, false).SetEase(this.enlargeCurve);
    }

    // Token: 0x06000041 RID: 65 RVA: 0x00003C92 File Offset: 0x00001E92
    private void Smaller()
    {
        // Only scale and Y are restored here. An X offset is kept.
        base.transform.DOKill(false);
        base.transform.DOScale(1f, 0.5f).SetEase(this.smallerCurve);
        base.transform.DOLocalMoveY(initialPos.y, 0.3f, false).SetEase(this.smallerCurve);
    }

    // Token: 0x06000042 RID: 66 RVA: 0x00003CD0 File Offset: 0x00001ED0
    private void Normal()
    {
        base.transform.DOKill(false);

        // Only X is tweened back here.
        if (base.transform.localPosition != initialPos)
        {
            base.transform.DOLocalMoveX(initialPos.x, 0.5f, false).SetEase(this.smallerCurve);
        }
        else
        {
            base.transform.localPosition = initialPos;
        }

        base.transform.localScale = Vector3.one;
    }

    // Token: 0x06000044 RID: 68 RVA: 0x00003D51 File Offset: 0x00001F51
    public void PlayLoopAnim()
    {
        this.bowImageAnim.Play();
    }

    // Token: 0x06000045 RID: 69 RVA: 0x00003D5E File Offset: 0x00001F5E
    public void StopLoopAnim()
    {
        this.bowImageAnim.Stop();
    }
}
