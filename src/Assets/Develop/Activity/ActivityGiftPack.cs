/*
 * Plays a reward popup: Init fades this object's CanvasGroup in, then queues three Spine clips on
 * track 0, with a sound when the first ends, the FlyReward coroutine when the second ends, and the
 * third looping afterwards. FlyReward spawns one prefab per reward, 0.3 s apart, flying from
 * startPoint into slots chosen by whether the reward count is odd or even, then stops the slots'
 * particles and shows receiveGo. ReceiveClick hands the rewards to the Init callback and runs
 * FlyRewardEnd, which stops the particles, fades the group out and destroys the object. Update
 * keeps the skeleton's alpha equal to the group's.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Spine;
using AnimationState = Spine.AnimationState;
using UnityEngine.UI;

public class ActivityGiftPack : MonoBehaviour
{
    /// <summary>
    /// Instantiated once per reward; its root needs an Image and its first child a Text, both set
    /// in FlyReward.
    /// </summary>
    [SerializeField]
    private GameObject rewardPrefab;
    /// <summary>
    /// Slot parents used when the reward count is odd (oddNumberPoint) or even (complexPoint); the
    /// chosen array needs at least as many entries as there are rewards, and each slot used needs a
    /// ParticleSystem among its children.
    /// </summary>
    [SerializeField]
    private GameObject[] oddNumberPoint;
    [SerializeField]
    private GameObject[] complexPoint;
    [SerializeField]
    private Transform startPoint;
    /// <summary>
    /// Indexed by reward type in FlyReward: 0 Gold, 1 Lollipop, 2 Rocket, 3 FlyingSaucer, 4 Heart.
    /// </summary>
    [SerializeField]
    private Sprite[] rewardSprite;
    [SerializeField]
    private Spine.Unity.SkeletonAnimation giftPack;
    [SerializeField]
    private GameObject receiveGo;

    /// <summary>
    /// FlyReward sizes this to the reward count, and FlyRewardEnd uses its length to know how many
    /// slots to stop particles on.
    /// </summary>
    [SerializeField]
    private GameObject[] _rewardGos;

    private ActivityReward[] activityReward;
    System.Action<ActivityReward[]> receiveRewardCallBack;

    void Start()
    {
        // Hidden until FlyReward finishes, so the rewards can't be received while they are still
        // flying.
        receiveGo.SetActive(false);
        this.GetComponent<Canvas>().worldCamera = Camera.main;
    }

    /// <summary>
    /// 透明度
    /// </summary>
    void Update()
    {
        if (giftPack != null && giftPack.gameObject.activeSelf)
        {
            // SkeletonAnimation draws as a mesh rather than a UI graphic, so the CanvasGroup fade
            // does not reach it; copying the alpha each frame makes the skeleton fade along with
            // the canvas.
            giftPack.skeleton.a = this.GetComponent<CanvasGroup>().alpha;
        }
    }

    public void Init(ActivityReward[] reward, System.Action<ActivityReward[]> callBack)
    {
        activityReward = reward;
        receiveRewardCallBack = callBack;

        // Starts fully transparent so the 0.5 s fade to 1 is visible; the gift pack is only
        // activated once that fade completes.
        this.GetComponent<CanvasGroup>().alpha = 0;

        this.GetComponent<CanvasGroup>().DOFade(1, 0.5f).OnComplete(() =>
        {
            giftPack.gameObject.SetActive(true);
            // SetAnimation replaces whatever is on track 0; the AddAnimation calls below queue
            // after it with no delay, so the clips run in order and each Complete handler fires
            // when its own clip ends.
            giftPack.state.SetAnimation(0, "RC2", false).Complete += (TrackEntry s) =>
            {
                Glb<CommonCode.SndMgr>.Inst.playSnd(Vals.Inst._sndList._sndThrowGold.loaded, -1f, 1f);
            };

            giftPack.state.AddAnimation(0, "dakailibaoxiaoguo", false, 0f).Complete += (TrackEntry s)=> {
                StartCoroutine(FlyReward());
            };

            // Looping clip left playing while the rewards fly out and until the object is
            // destroyed.
            giftPack.state.AddAnimation(0, "dakaijibaodaiji", true, 0f);
        });
    }

    public void ReceiveClick()
    {
        receiveGo.SetActive(false);
        // The callback receives the same array given to Init and runs before the exit fade starts.
        receiveRewardCallBack(activityReward);
        StartCoroutine(FlyRewardEnd());


    }

    IEnumerator FlyReward()
    {
        int number = activityReward.Length;
        GameObject[] point;
        // Even counts use complexPoint, odd counts oddNumberPoint; for example 3 rewards fill
        // oddNumberPoint[0..2] and 4 rewards fill complexPoint[0..3].
        if (number % 2 == 0)
        {
            point = complexPoint;
        }
        else
        {
            point = oddNumberPoint;
        }


        int index = 0;
        _rewardGos = new GameObject[number];
        foreach (ActivityReward reward in activityReward)
        {
            GameObject go = null;
            switch (reward.type)
            {
                case ActivityRewardType.Gold:
                    // Parented to the slot but placed at startPoint's world position, so tweening
                    // local position to zero flies it into the slot centre while it grows from
                    // scale 0 to 1 over one second.
                    go = Instantiate(rewardPrefab, point[index].transform);
                    go.transform.position = startPoint.position;
                    go.transform.localScale = Vector3.zero;
                    go.transform.DOLocalMove(Vector3.zero, 1f);
                    go.transform.DOScale(Vector3.one, 1f);

                    go.GetComponent<Image>().sprite = rewardSprite[0];
                    go.GetComponent<Image>().SetNativeSize();
                    var text = go.transform.GetChild(0).GetComponent<Text>();
                    text.text = "x" + reward.number;
                    break;
                case ActivityRewardType.Lollipop:
                    go = Instantiate(rewardPrefab, point[index].transform);
                    go.transform.position = startPoint.position;
                    go.transform.localScale = Vector3.zero;
                    go.transform.DOLocalMove(Vector3.zero, 1f);
                    go.transform.DOScale(Vector3.one, 1f);
                    go.GetComponent<Image>().sprite = rewardSprite[1];
                    go.GetComponent<Image>().SetNativeSize();
                    var text1 = go.transform.GetChild(0).GetComponent<Text>();
                    text1.text = "x" + reward.number;
                    break;
                case ActivityRewardType.Rocket:
                    go = Instantiate(rewardPrefab, point[index].transform);
                    go.transform.position = startPoint.position;
                    go.transform.localScale = Vector3.zero;
                    go.transform.DOLocalMove(Vector3.zero, 1f);
                    go.transform.DOScale(Vector3.one, 1f);
                    go.GetComponent<Image>().sprite = rewardSprite[2];
                    go.GetComponent<Image>().SetNativeSize();
                    var text2 = go.transform.GetChild(0).GetComponent<Text>();
                    text2.text = "x" + reward.number;
                    break;
                case ActivityRewardType.FlyingSaucer:
                    go = Instantiate(rewardPrefab, point[index].transform);
                    go.transform.position = startPoint.position;
                    go.transform.localScale = Vector3.zero;
                    go.transform.DOLocalMove(Vector3.zero, 1f);
                    go.transform.DOScale(Vector3.one, 1f);
                    go.GetComponent<Image>().sprite = rewardSprite[3];
                    go.GetComponent<Image>().SetNativeSize();
                    var text3 = go.transform.GetChild(0).GetComponent<Text>();
                    text3.text = "x" + reward.number;
                    break;
                case ActivityRewardType.Heart:
                    go = Instantiate(rewardPrefab, point[index].transform);
                    go.transform.position = startPoint.position;
                    go.transform.localScale = Vector3.zero;
                    go.transform.DOLocalMove(Vector3.zero, 1f);
                    go.transform.DOScale(Vector3.one, 1f);
                    go.GetComponent<Image>().sprite = rewardSprite[4];
                    go.GetComponent<Image>().SetNativeSize();
                    var text4 = go.transform.GetChild(0).GetComponent<Text>();
                    // Heart rewards show a duration instead of a count, e.g. number 30 displays
                    // "30min".
                    text4.text = reward.number + "min";
                    break;
            }
            // A type with no case leaves go null; its entry stays null but index still advances,
            // so later rewards keep their own slots.
            if (go!=null)
            {
                _rewardGos[index] = go;
            }

            index++;
            yield return new WaitForSeconds(0.3f);
        }
        // Waits out the last one-second fly tween before stopping particles and showing the
        // receive button.
        yield return new WaitForSeconds(1f);
        // index now equals the reward count, so only the slots that were used are stopped.
        for (int i = 0; i < index; i++)
        {
            point[i].transform.GetComponentInChildren<ParticleSystem>().Stop();
        }
        receiveGo.SetActive(true);
    }

    IEnumerator FlyRewardEnd()
    {
        int number = activityReward.Length;
        GameObject[] point;
        if (number % 2 == 0)
        {
            point = complexPoint;
        }
        else
        {
            point = oddNumberPoint;
        }
        // _rewardGos was sized to the reward count in FlyReward, so this stops the same slots
        // FlyReward used.
        for (int i = 0; i < _rewardGos.Length; i++)
        {
            point[i].transform.GetComponentInChildren<ParticleSystem>().Stop();

        }

        GetComponent<CanvasGroup>().DOFade(0, 0.5f).OnComplete(() =>
        {

        });
        // 0.6 s outlasts the 0.5 s fade, so the object is destroyed only after it is fully
        // transparent.
        yield return new WaitForSeconds(0.6f);
        Destroy(this.gameObject);

    }

}
