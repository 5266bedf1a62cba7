/*
 * Shows a bomb's target color and remaining count above a strip of ExtendBlock tiles. When told to
 * blast, it waits for in-flight items, plays its blast animation, spawns a pooled effect and
 * removes every tile and then itself. Init sets the tiles, sprite, tints and count. CollectItem
 * lowers the count, and RefreshText separately writes it to the label.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ExtendBombManager : MonoBehaviour
{
    [SerializeField]
    private Color[] textColor;
    [SerializeField]
    private Color[] frameColor;
    [SerializeField]
    private Sprite[] targetSprite;//目标图片颜色
    [SerializeField]
    private Image targetItem;//爆炸物显示目标颜色图片
    [SerializeField]
    private Image frame;//爆炸物显示目标颜色外框
    [SerializeField]
    private Text needNumText;//爆炸物显示需要收集的物品数量
    [SerializeField]
    private GameObject endImage;//扩展条完成触发图片
    [SerializeField]
    private Animation blastAnim;
    private List<ExtendBlock> extendBlock = new List<ExtendBlock>();//爆炸物扩展板块列表
    private int needCollectNum;//爆炸物需要收集的物品数量
    // Start is called before the first frame update
    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    /// <summary>
    /// 初始化设置的数据
    /// </summary>
    /// <param name="block"></param>
    /// <param name="targetColor"></param>
    /// <param name="needNum"></param>
    public void Init(List<ExtendBlock> block,M_ItemColor targetColor,int needNum)
    {
        extendBlock = block;
        // Sprites and palettes are indexed by (int)targetColor - 1, so color value 1 reads entry
        // 0.
        targetItem.sprite = targetSprite[(int)targetColor - 1];
        frame.color = frameColor[(int)targetColor - 1];
        needNumText.color = textColor[(int)targetColor - 1];
        needNumText.text = needNum.ToString();
        needCollectNum = needNum;
    }
    /// <summary>
    /// 满足爆炸条件，爆炸物执行爆炸流程
    /// </summary>
    public void Blast()
    {
        StartCoroutine(WaitFlyToBlast());
    }
    /// <summary>
    /// 等待收集物品飞行完成后执行爆炸动画
    /// </summary>
    /// <returns></returns>
    private IEnumerator WaitFlyToBlast()
    {
        // Polls once per frame until LevelManager's list of items flying to the strip is empty, so
        // none arrive after the bomb is gone.
        while (LevelManager.Instance.flyItemToExtend.Count > 0)
        {
            yield return null;
        }
        this.GetComponent<Canvas>().sortingOrder = 130;
        endImage.SetActive(true);
        targetItem.gameObject.SetActive(false);
        needNumText.gameObject.SetActive(false);
        blastAnim.Play("ExtendBlast");
        
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Item_UnlockNewArea);
        // Another per-frame poll, holding tile removal until the ExtendBlast clip stops.
        while (blastAnim.IsPlaying("ExtendBlast"))
        {
            
            yield return null;
        }
        PoolMaster.GetInstance().SpawnItem(PoolType.ExtendBlast, this.transform.position, Quaternion.identity);
        // Only the last tile gets isLast true, so the area reopens once, after that tile's tween;
        // an empty list reopens nothing.
        for (int i = 0; i < extendBlock.Count; i++)
        {
            if(i == extendBlock.Count-1)
            {
                extendBlock[i].DestroySelf(true);
            }
            else
            {
                extendBlock[i].DestroySelf();
            }
        }
        Destroy(this.gameObject);
    }
    /// <summary>
    /// 爆炸物收集到颜色等于自己颜色的物品，收到需要收集的数量-1
    /// </summary>
    /// <param name="num"></param>
    public void CollectItem(int num = 1)
    {
        // Only the stored count changes; the label shows the old number until RefreshText runs.
        needCollectNum -= num;
    }
    /// <summary>
    /// 刷新爆炸物需要收集的数量
    /// </summary>
    public void RefreshText()
    {
        needNumText.text = needCollectNum.ToString();
    }
    /// <summary>
    /// 获取爆炸物的位置
    /// </summary>
    /// <returns></returns>
    public Vector3 GetTargetPos()
    {
        return targetItem.transform.position;
    }
}
