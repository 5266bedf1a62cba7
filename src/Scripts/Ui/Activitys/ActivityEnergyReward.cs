/*
 * Animates one reward icon from its spawn point to the gold counter and then removes it.
 * InitFlyReward chains timed DOTween steps. First come a pooled burst and an attached trail. Next
 * come a sideways slide, a fade-in and a scale pop. After a pause come a fade-out, a shrink and a
 * curved flight to the gold icon, ending with a sound, the caller's callback, a second burst and
 * self-destruction.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using CommonCode;

public class ActivityEnergyReward : MonoBehaviour
{
    [SerializeField] private GameObject explodeEffect;
    [SerializeField] private GameObject trailingEffect;
    [SerializeField] private Image itemImg;
    [SerializeField] AnimationCurve changeScaleCurve;
    public void InitFlyReward(int distance, System.Action flyEndAct = null)
    {
        PoolMaster.GetInstance().SpawnItem(PoolType.Task_Explode, transform.position, Quaternion.identity);
        GameObject trailingEffectGo = Instantiate(trailingEffect, transform) as GameObject;
        trailingEffectGo.transform.localPosition = Vector3.zero;
        trailingEffectGo.transform.localRotation = Quaternion.identity;
        // After 0.3 s, slide by distance along x; the trail sits at this object's origin, so a
        // positive distance moves right.
        Common_Expand.delayCall(this, () =>
        {
            transform.DOMoveX(trailingEffectGo.transform.position.x + distance, 0.5f);
            itemImg.DOFade(1, 0.1f).OnComplete(() =>
            {
                Common_Expand.delayCall(this, () =>
                {
                    itemImg.DOFade(0, 1).SetEase(Ease.InCirc);
                    transform.DOScale(0.5f, 1f);
                    Vector3[] vts = new Vector3[3];
                    vts[0] = transform.position;
                    vts[2] = HeadInMap.Instance._goldImgTrans.position;
                    // The middle control point weights the start 0.6 and the target 0.4, then
                    // shifts by (-200,-200) to bow the curve; for example, start (0,0) and target
                    // (1000,500) give (200,0).
                    vts[1] = vts[0] * 0.6f + vts[2] * 0.4f + new Vector3(-200, -200);
                    transform.DOPath(vts, 1f, PathType.CatmullRom, PathMode.Full3D)
                    .SetEase(Ease.InSine).OnComplete(() =>
                    {
                        Glb<SndMgr>.Inst.playSnd(Vals.Inst._sndList._sndFlyGold.loaded, -1f, 1.0f);
                        if (flyEndAct != null)
                        {
                            flyEndAct();
                        }
                        PoolMaster.GetInstance().SpawnItem(PoolType.Task_Explode, transform.position, Quaternion.identity);
                        // The trail was parented to this object, so it is destroyed with it.
                        Destroy(gameObject);
                    });
                }, 0.7f);
            });
            itemImg.transform.DOScale(1.4f, 0.5f).SetEase(changeScaleCurve);
        }, 0.3f);


    }

}
