/*
 * Animates one activity reward gift. InitGift fans it into a layout slot and resolves its target:
 * the step counter for ItemMove, otherwise a free board item whose colour picks the sprite.
 * FlyToTarget arcs the gift to that target, passes the reward to M_GamePlay and destroys the gift.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Gift_A : MonoBehaviour
{
    [SerializeField] ActivityEnergyItemType _type = default;
    [SerializeField] Vector2[] poses = default;
    [SerializeField] int[] rotations = default;
    [SerializeField] RectTransform rectTrans = default;
    [SerializeField] Image Img_Gift = default;
    System.Action _callBack;
    [SerializeField] AnimationCurve Curve_Scale = default;
    Vector2 _finalPos = default;
    Vector2 itemPos = default;


    [SerializeField] Sprite[] ColorSprites = default;
    int _colorID;
    int isRow;

    public void InitGift(int index)
    {
        float aniTime = 0.5f;
        gameObject.SetActive(true);
        Img_Gift.DOFade(0, aniTime).From();
        rectTrans.DOScale(1.28f, aniTime);
        // index is the number of gifts shown, so poses and rotations need at least index entries;
        // index 3 uses element 2.
        rectTrans.DOAnchorPos(poses[index-1], aniTime);
        rectTrans.DORotate(new Vector3(0, 0, rotations[index-1]), aniTime, RotateMode.Fast);

        if (_type == ActivityEnergyItemType.ItemMove)
        {
            _finalPos = LevelManager.Instance.m_UIHeadManager.m_StepPos;
        }
        else
        {
            itemPos = MarchManager.Instance.FindANormalItem(true);
            if (itemPos == M_Functions.Pos_Unavailable)
            {
                Debug.LogError("没有合适位置发放奖励元件！");
                Destroy(gameObject);
                return;
            }
            else
            {
                var itemGo = M_GamePlay.Instance.ItemPool[(int)itemPos.x, (int)itemPos.y];
                // The item's colour minus one becomes the zero-based sprite row and is passed with
                // the reward when the gift lands.
                _colorID = (int)itemGo.GetComponent<ItemManager>().m_Color - 1;
                _finalPos = itemGo.transform.position;
            }
        }

        switch (_type)
        {
            case ActivityEnergyItemType.ItemCol:
                isRow = M_Functions.RandomInt(2);
                // Two sprites per colour: colour 2 with isRow 1 picks sprite 5.
                Img_Gift.sprite = ColorSprites[_colorID * 2 + isRow];
                break;
            case ActivityEnergyItemType.ItemCross:
                Img_Gift.sprite = ColorSprites[_colorID];
                break;
            case ActivityEnergyItemType.ItemFive:
                break;
            default:
                break;
        }
    }

    public void FlyToTarget()
    {
        float flyTime = 0.6f;
        Vector3[] path = new Vector3[3];
        path[0] = transform.position;
        path[2] = _finalPos;
        // The middle point lies 30% of the way to the target and 160 units higher, bending the
        // path into an arc: start (0,0,0) and target (100,0,0) give (30,160,0).
        path[1] = path[0] * 0.7f + path[2] * 0.3f + Vector3.up * 160; ;

        transform.DOPath(path, flyTime, PathType.CatmullRom, PathMode.Full3D).OnComplete(() => {
            // For ItemMove, itemPos was never set and stays at its default.
            M_GamePlay.Instance.SetActivityPreItem(_type, itemPos, _colorID, isRow);

            Destroy(this.gameObject); });
        transform.DOScale(0.5f, flyTime).SetEase(Curve_Scale);
        transform.DORotate(Vector3.zero, flyTime, RotateMode.Fast);
        // The fade starts at 80% of the flight (0.48 s) and lasts 0.12 s, so it ends with the
        // path.
        Common_Expand.delayCall(this, () => { Img_Gift.DOFade(0, flyTime * 0.2f); }, flyTime * 0.8f);
    }



}
