/*
 * Runs a board machine that counts down steps and periodically produces an item, showing both the
 * remaining count and the item it will produce. InitMachine takes the ItemMachineInfo, sets the
 * counter and the displayed sprite, and slides the item in after a short random delay. Each
 * PassStep lowers the counter; when it reaches zero it plays the drop animation and sound, resets
 * to the maximum, swaps the displayed item out and back in, and returns true so the caller creates
 * the item. After StopCreate, PassStep returns false.
 */
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// 收集品机器类
/// </summary>
public class ItemMachineManager : MonoBehaviour
{
    [SerializeField] private SkeletonAnimation m_animation;

    [SerializeField] private Animation m_ItemAnimation;
    /// <summary>
    /// Names of clips on the legacy Animation component that moves the displayed item in and out of
    /// the machine.
    /// </summary>
    private string ANIM_IDLE = "ItemMachineItemIdle";
    private string ANIM_MOVEOUT = "ItemMachineItemMoveOut";
    private string ANIM_MOVEIN = "ItemMachineItemMoveIn";

    [SerializeField] private TextMesh Text_Step;//机器步数
    [SerializeField] private TextMesh Text_ItemFlag;//内容标记
    //展示物
    [SerializeField] private SpriteRenderer Image_Item;//物品
    /// <summary>
    /// Sprite sets looked up by SetItemMachineItemSprite: the colored sets by color index, and the
    /// special set by fixed slots.
    /// </summary>
    [SerializeField] private Sprite[] Sprite_CrossMarchItems;
    [SerializeField] private Sprite[] Sprite_FourMarch_ColumnItems;
    [SerializeField] private Sprite[] Sprite_FourMarch_RowItems;
    [SerializeField] private Sprite[] Sprite_SpecialItems;
    [SerializeField] private Sprite[] Sprite_ColorBooks;
    [SerializeField] private Sprite[] Sprite_NormalItems;

    private ItemMachineInfo m_MachineInfo = new ItemMachineInfo();

    private bool isStop = false;//是否停止工作
    /// <summary>
    /// Both defaults are overwritten from info.Steps in InitMachine, and step returns to maxStep
    /// after every creation.
    /// </summary>
    int step = 8; //开始步数（默认为8）
    int maxStep = 8; //开始步数（最大为8）

    /// <summary>
    /// 初始化收集品机器
    /// </summary>
    /// <param name="info"></param>
    public void InitMachine(ItemMachineInfo info)
    {
        m_MachineInfo = info;
        maxStep = info.Steps;
        step = info.Steps;
        Text_Step.text = step.ToString();
        SetItemMachineItemSprite(info.ItemIndex);
        // The step text draws one order above the skeleton so it stays visible, and the flag text
        // draws at the skeleton's own order.
        Text_Step.GetComponent<MeshRenderer>().sortingOrder = m_animation.GetComponent<MeshRenderer>().sortingOrder + 1;
        Text_ItemFlag.GetComponent<MeshRenderer>().sortingOrder = m_animation.GetComponent<MeshRenderer>().sortingOrder;

        // The random 0.2–0.5 s delay means machines initialised together do not slide their items
        // in at the same moment.
        Common_Expand.delayCall(this, () =>
        {
            m_ItemAnimation.Play(ANIM_MOVEIN);
        }, Random.Range(0.2f, 0.5f));
    }

    /// <summary>
    /// 机器停止创建收集品（在未完成被消除时，机器会变空白）
    /// </summary>
    public void StopCreate()
    {
        isStop = true;
        // The counter shows x in place of a number once the machine has stopped.
        Text_Step.text = "x";
    }

    /// <summary>
    /// 步数减1
    /// </summary>
    /// <returns>是否机器里出现了收集品</returns>
    public bool PassStep()
    {
        if (isStop)
            return false;
        // With Steps 3, successive calls show 2 and 1; the third call reaches 0, triggers creation
        // and shows 3 again.
        step -= 1;
        bool m_IsCreate = false;
        if (step < 1)
        {
            m_animation.state.SetAnimation(0, "diaoluo", false);
            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Item_Machine_Create);
            step = maxStep;
            // The displayed sprite is not changed here, so the same item slides out and comes back
            // in 0.2 s later.
            m_ItemAnimation.CrossFade(ANIM_MOVEOUT, 0.05f);
            Common_Expand.delayCall(this, () =>
            {
                m_ItemAnimation.CrossFade(ANIM_MOVEIN, 0.1f);
            }, 0.2f);
            //动画

            m_IsCreate = true;
        }
        else
        {
            // Steps that do not create an item only play the shuzitiao animation.
            m_animation.state.SetAnimation(0, "shuzitiao", false);
        }
        Text_Step.text = step.ToString();
        return m_IsCreate;
    }

    #region 机器物品展示

    /// <summary>
    /// 设置机器中物品图标
    /// </summary>
    /// <param name="newItemID"></param>
    private void SetItemMachineItemSprite(int newItemID)
    {
        // Ids below 1000 are M_SquareState values for special pieces; a state not listed leaves
        // the sprite unchanged. BombBox also shows the level's bomb step count in the flag text.
        if (newItemID < 1000)//特殊物品
        {
            switch ((M_SquareState)newItemID)
            {
                case M_SquareState.SpecialItem_P:
                    Image_Item.sprite = Sprite_SpecialItems[1];
                    break;
                case M_SquareState.Book1:
                    Image_Item.sprite = Sprite_ColorBooks[0];
                    break;
                case M_SquareState.Book_G:
                    Image_Item.sprite = Sprite_ColorBooks[1];
                    break;
                case M_SquareState.Book_Y:
                    Image_Item.sprite = Sprite_ColorBooks[2];
                    break;
                case M_SquareState.Book_B:
                    Image_Item.sprite = Sprite_ColorBooks[3];
                    break;
                case M_SquareState.Book_R:
                    Image_Item.sprite = Sprite_ColorBooks[4];
                    break;
                case M_SquareState.Book_V:
                    Image_Item.sprite = Sprite_ColorBooks[5];
                    break;
                case M_SquareState.Book_O:
                    Image_Item.sprite = Sprite_ColorBooks[6];
                    break;
                case M_SquareState.BombBox:
                    Image_Item.sprite = Sprite_SpecialItems[2];
                    Text_ItemFlag.gameObject.SetActive(true);
                    Text_ItemFlag.text = LevelManager.Instance.BombStepInLevel.ToString();
                    break;
                case M_SquareState.DeriveBox:
                    Image_Item.sprite = Sprite_SpecialItems[3];
                    break;
                case M_SquareState.CookieClown:
                    Image_Item.sprite = Sprite_SpecialItems[4];
                    break;
                case M_SquareState.BirdEgg:
                    Image_Item.sprite = Sprite_SpecialItems[7];
                    break;
                case M_SquareState.Doughnut:
                    Image_Item.sprite = Sprite_SpecialItems[8];
                    break;
                case M_SquareState.CookieMaker:
                    Image_Item.sprite = Sprite_SpecialItems[9];
                    break;
                case M_SquareState.GemBoxClose:
                    Image_Item.sprite = Sprite_SpecialItems[10];
                    break;
                case M_SquareState.GemBoxOpen:
                    Image_Item.sprite = Sprite_SpecialItems[10];
                    break;
            }
        }
        else
        {
            // Ids from 1000 up encode type and color: after taking the remainder by 1000, the tens
            // give the M_ItemType and the units minus 1 give the color index. For example, 1013
            // becomes 13, type value 1 and color 2; a units digit of 0 gives −1, meaning no fixed
            // color.
            newItemID %= 1000;
            M_ItemType m_itemType = (M_ItemType)(newItemID / 10);//技能颜色三级分组
            int m_itemColor = newItemID % 10 - 1;//1234
            // A color index of 7 or more (units digit 8 or 9) turns on LevelManager's dragon mode
            // for the level.
            if (m_itemColor >= 7 && !LevelManager.Instance.isMod_Dragon)//有了特殊物品龙，标记参与
            {
                LevelManager.Instance.isMod_Dragon = true;
            }
            // Without a fixed color, Normal draws a random color from LevelManager, and the other
            // types use fixed entries of Sprite_SpecialItems.
            if (m_itemColor < 0)
            {
                switch (m_itemType)
                {
                    case M_ItemType.Normal:
                        m_itemColor = LevelManager.Instance.RandomItemColor();
                        Image_Item.sprite = Sprite_NormalItems[m_itemColor];
                        break;
                    case M_ItemType.FiveMarch:
                        Image_Item.sprite = Sprite_SpecialItems[0];
                        break;
                    case M_ItemType.CrossMarch:
                        Image_Item.sprite = Sprite_SpecialItems[6];
                        break;
                    case M_ItemType.FourMarch_Column:
                        Image_Item.sprite = Sprite_SpecialItems[5];
                        break;
                    case M_ItemType.FourMarch_Row:
                        Image_Item.sprite = Sprite_SpecialItems[5];
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // With a color, the colored sets are indexed by it, while FiveMarch ignores the
                // color and always uses the same special sprite.
                switch (m_itemType)
                {
                    case M_ItemType.Normal:
                        Image_Item.sprite = Sprite_NormalItems[m_itemColor];
                        break;
                    case M_ItemType.FiveMarch:
                        Image_Item.sprite = Sprite_SpecialItems[0];
                        break;
                    case M_ItemType.CrossMarch:
                        Image_Item.sprite = Sprite_CrossMarchItems[m_itemColor];
                        break;
                    case M_ItemType.FourMarch_Column:
                        Image_Item.sprite = Sprite_FourMarch_ColumnItems[m_itemColor];
                        break;
                    case M_ItemType.FourMarch_Row:
                        Image_Item.sprite = Sprite_FourMarch_RowItems[m_itemColor];
                        break;
                    default:
                        break;
                }
            }
        }
    }

    #endregion
}
