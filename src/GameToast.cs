using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

// Token: 0x02000005 RID: 5
public class GameToast : MonoBehaviour
{
    [SerializeField]
    private Text Title; //标题

    // Token: 0x04000024 RID: 36
    [SerializeField]
    private CanvasGroup _chaseAlpha; //背景

    // Token: 0x04000025 RID: 37
    [SerializeField]
    private RectTransform _PosRect; //位置

    // Token: 0x04000023 RID: 35
    [SerializeField]
    private Text m_text; //文本

    // Token: 0x0400002D RID: 45
    private int PosYOut = 2000;

    // Token: 0x0400002C RID: 44
    private int PosYStand = 400;

    // Token: 0x04000026 RID: 38
    [SerializeField]
    private AnimationCurve Curve_MoveIn;

    // Token: 0x0400002E RID: 46
    [SerializeField]
    private Image _curtain;    

    // Token: 0x06000016 RID: 22 RVA: 0x00002C34 File Offset: 0x00000E34
    private void Start()
    {
        this._chaseAlpha.alpha = 0f;
        // The toast starts invisible and off screen at y 2000.
        this._PosRect.anchoredPosition = Vector3.up * (float)this.PosYOut;
        // From makes the curtain fade in from 0 to its current alpha.
        this._curtain.DOFade(0f, 0.5f).From<Tweener>();
    }

    // Token: 0x06000018 RID: 24 RVA: 0x00002D04 File Offset: 0x00000F04
    public void SetText(string text, float timeStay)
    {
        this.SetFont();
        Title.text = LanguageManager.GetInstance().GetGameText(LanguageText.Notice);
        this.m_text.text = text;
        // Each DOKill stops the earlier tweens, including a pending hold or move out, so a
        // repeated call restarts the toast instead of stacking on it.
        this._curtain.DOKill(false);
        this._curtain.DOFade(0.3f, 0.5f);
        this._chaseAlpha.DOKill(false);
        this._chaseAlpha.DOFade(1f, 0.5f);
        this._PosRect.DOKill(false);
        this._PosRect.DOAnchorPosY((float)this.PosYStand, 0.5f, false).SetEase(this.Curve_MoveIn).OnComplete(delegate
        {
            // A tween to the same Y works as a timer: the toast holds for timeStay seconds, then
            // leaves.
            this._PosRect.DOAnchorPosY((float)this.PosYStand, timeStay, false).OnComplete(delegate
            {
                this.MoveOut();
            });
        });
        this.m_text.transform.DOPunchScale(Vector3.one * 0.1f, 0.4f, 10, 1f);
    }

    // Token: 0x0600001A RID: 26 RVA: 0x00002E1C File Offset: 0x0000101C
    public void ui_destroy()
    {
        Destroy(base.gameObject);
    }

    // Token: 0x0600001B RID: 27 RVA: 0x00002E30 File Offset: 0x00001030
    private void MoveOut()
    {
        this._PosRect.DOAnchorPosY((float)this.PosYOut, 0.5f, false).SetEase(Ease.InOutBack);
        this._curtain.DOFade(0f, 0.5f);
        // Once faded out the toast destroys itself, so it is shown only once.
        this._chaseAlpha.DOFade(0f, 0.5f).OnComplete(delegate
        {
            Destroy(base.gameObject);
        });
    }
}
