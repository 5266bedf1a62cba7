/*
 * Flies a reward icon into the gold counter. InitFlyReward spawns a burst and a trailing effect,
 * then hides the source canvas group after 0.3 s. The icon slides sideways while fading in and
 * popping to 1.4 scale, then waits 0.7 s. It then fades and shrinks along a curved path for 1 s.
 * On arrival it plays a sound, refreshes gold, marks the row's animation as ended, spawns another
 * burst and destroys itself.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using CommonCode;

public class TaskReward : MonoBehaviour
{
    [SerializeField]
    GameObject explodeEffect;
    [SerializeField]
    GameObject trailingEffect;
    [SerializeField]
    SpriteRenderer itemSprite;
    [SerializeField]
    AnimationCurve changeScaleCurve;

    public void InitFlyReward(Sprite sprite,CanvasGroup canvasGroup,int distance, SingleTaskManager taskManager = null)
    {
        //方位不用管了，直接生成，然后做动画
        itemSprite.sprite = sprite;
        PoolMaster.GetInstance().SpawnItem(PoolType.Task_Explode, transform.position, Quaternion.identity);
        GameObject trailingEffectGo = Instantiate(trailingEffect, transform);
        trailingEffectGo.transform.localPosition = Vector3.zero;
        trailingEffectGo.transform.localRotation = Quaternion.identity;

        this.delayCall(()=> {
            canvasGroup.alpha = 0;
            // The trail sits at local zero, so this slides the reward distance units along X from
            // its own position.
            transform.DOMoveX(trailingEffectGo.transform.position.x + distance, 0.5f);
            itemSprite.DOFade(1, 0.5f).OnComplete(()=> {
                this.delayCall(()=> {
                    itemSprite.DOFade(0, 1).SetEase(Ease.InCirc);
                    transform.DOScale(0.5f, 1);
                    // The middle point is 60% of the way from start to the gold image, shifted by
                    // (-200, -200), which bends the path.
                    Vector3[] pathLeft = new Vector3[] {
                    transform.position,
                    transform.position * 0.6f + HeadInMap.Instance._goldImgTrans.position * 0.4f + new Vector3(-200, -200),
                    HeadInMap.Instance._goldImgTrans.position
                };
                    transform.DOPath(pathLeft, 1, PathType.CatmullRom).SetEase(Ease.InSine).OnComplete(() =>
                    {
                        Glb<SndMgr>.Inst.playSnd(Vals.Inst._sndList._sndFlyGold.loaded, -1f, 1f);
                        HeadInMap.Instance.refreshGold();
                        if (taskManager != null) { taskManager.animIsEnd = true; }
                        PoolMaster.GetInstance().SpawnItem(PoolType.Task_Explode, transform.position, Quaternion.identity);
                        Destroy(gameObject);
                    });
                },0.7f);
            });
            //使用被丢出的图标做反应，而不是直接抛出图标
            itemSprite.transform.DOScale(1.4f, 0.5f).SetEase(changeScaleCurve);
        },0.3f);
    }
}
