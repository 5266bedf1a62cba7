/*
 * Controls one board piece's look and life cycle through its Spine animation and sprites. SetStone
 * runs first: it fetches the animation from the Item child, subscribes the completion and event
 * callbacks, and sets up book power, layer index, gem box state or idle loops from the square
 * state. Each ClearBlock call then branches on the item type to downgrade, animate, spawn pooled
 * break effects, report task data or destroy the piece. The callbacks chain follow-up loops, fire
 * effects at named events and destroy the piece when its exit animations finish, while flags stop
 * repeated hits from acting twice.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using Spine;
using Spine.Unity;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.SceneManagement;

public class StoneManager : MonoBehaviour
{
    /// <summary>
    /// Null until SetStone finds it on the Item child; every animated branch below needs it.
    /// </summary>
    private SkeletonAnimation m_animation;

    public ItemManager m_itemManager; // 存储方块信息

    public Sprite[] m_sprites; // 存储要设置的图片
    /// <summary>
    /// Set by each hit on the shell and cleared by the next ClosePearlShell call, which then leaves
    /// the shell as it is.
    /// </summary>
    bool isShellOpenStep = false;  //贝壳是否可以 开
    bool isShellOpen = false; //贝壳是否是开着的
    bool isBook = false;
    bool isBookColor = false;
    bool isDerived = false;
    /// <summary>
    /// Cleared every frame in Update, so for the gift and derive box only the first ClearBlock in a
    /// frame acts.
    /// </summary>
    bool isBlockChange = false;
    bool isOpenGift = false;
    LevelManager m_levelManager;
    GameObject m_item; //存储Item
    GameObject m_image;//存储image

    private GameObject JellyDestroyObject;//Jelly要摧毁的物体
    

    //存储Image表格image
    private SpriteRenderer m_ImageSprite;

    int SantaGiftCollect = 1;
    /// <summary>
    /// Index into m_sprites for layered blocks. A piece at 2 shows sprites 1 and 0 after two hits
    /// and is destroyed on the third, when the index drops to -1.
    /// </summary>
    int SpriteIndex = 2;  //初始化设置为最外一层格子
    Transform m_ItemTransform;  // 存储Item 子物体的Transform 组件
    /// <summary>
    /// Remaining book layers, 0 to 2 from SetStone, lowered once per hit. After the last layer it
    /// goes negative, and later hits match no case.
    /// </summary>
    public int BookPower = 0;
    public bool isPearlCollected = false;
    bool isGemBoxCollected = false;
    /// <summary>
    /// Makes each piece report its task data at most once, however often it is hit.
    /// </summary>
    bool isAddData = false;

    private static Dictionary<string, int> sp;//把朝向 上 下 左 右 转为数字存储


    /// <summary>
    /// True while the gem box is closed; ChangeGemBoxState flips it and GetGemBoxState reads it
    /// inverted.
    /// </summary>
    bool gemBoxIsClose = true;

    // 获取原始的transFor
    Transform m_Trans;
    // Start is called before the first frame update


    private void Start()
    {
        m_levelManager = LevelManager.Instance;
        transform.localScale = Vector3.one;
    }


    /// <summary>
    /// Subscribed in SetStone. It reacts to named Spine events, matched by the name ToString
    /// returns, by asking other managers for effects at this piece's position.
    /// </summary>
    private void state_Event(TrackEntry trackEntry, Spine.Event e)
    {
        switch (e.ToString())
        {
            case "CX_yuanjian":{
                    m_levelManager.PositiveCreate_SantaGift();
                    break;
                }

            case "titu":
                {
                    MoveEffectManager.Instance.PearlCollect(transform.position);
                    break;
                }

            case "tuxue":
                {
                    M_GamePlay.Instance.IceCreamBlast(transform);
                    LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Item_Icecream_Blast);
                    break;
                }

            case "YJxiaoshi":
                {
                    MoveEffectManager.Instance.HenLandDestroy(this);
                    this.delayCall(() =>
                    {
                        GetComponentInChildren<MeshRenderer>().sortingOrder = 100;
                    }, 0.3f);
                    break;
                }

            case "shijian01":
                {
                    MoveEffectManager.Instance.PearlCollect(transform.position, true);
                    break;
                }
        }
    }

    /// <summary>
    /// Although named for an end, it is attached to the Complete event, so it also runs each time a
    /// looping animation finishes a cycle; only the listed one-shot names act. The box chain goes
    /// from hezi_1_TC to hezi_3_XH and from hezi_2_TC to hezi_1_XH.
    /// </summary>
    private void state_End(TrackEntry trackEntry)
    {
        switch (trackEntry.ToString())
        {
            case "shu_3_TC": //返回到二级状态
                {
                    m_animation.state.SetAnimation(0, "shu_2_XH", true);
                    break;
                }
            case "shu_2_TC":     //树返回到一级状态
                {
                    m_animation.state.SetAnimation(0, "shu_1_XH", true);
                    break;
                }
            // Nothing to do here, because ClearBlock already queued hezi_3_XH behind this
            // animation.
            case "hezi_3_TC":
                {
                    break;
                }
            case "hezi_2_TC": //盒子返回到二级状态
                {
                    m_animation.state.SetAnimation(0, "hezi_1_XH", true);
                    break;
                }
            case "hezi_1_TC": //盒子返回到一级状态
                {
                    m_animation.state.SetAnimation(0, "hezi_3_XH", true);
                    break;
                }

            // End of the derive box's burst, started in ClearBlock.
            case "baozha":
                    {
                        Destroy(this.gameObject);
                        break;
                    }
            // Removes the piece from the shared fly list, where ClearBlock added it, before
            // destroying it.
            case "exit":
                    {
                        if(M_GamePlay.Instance.flyItems.Contains(this.gameObject))
                        {
                            M_GamePlay.Instance.flyItems.Remove(this.gameObject);
                        }
                        Destroy(this.gameObject);
                        break;
                    }
            case "jumpbox":
                {
                    if(M_GamePlay.Instance.flyItems.Contains(this.gameObject))
                    {
                        M_GamePlay.Instance.flyItems.Remove(this.gameObject);
                    }
                    Destroy(this.gameObject);
                    break;
                }
        }
        
    }
    // Update is called once per frame
    void Update()
    {
        // Clears the per-frame guard that the gift and derive box branches of ClearBlock set.
        isBlockChange = false;
    }

    /// <summary>
    /// 方块划分为几部分，对几个部分进行降级处理
    /// 
    /// </summary>
    /// <param name="n"></param> 方块类型
    public void ClearBlock(int n)
    {
        // Books ignore n and use BookPower instead. For a Book3 piece (power 2), the first hit
        // shows sprite 1, the second shows sprite 0, and the third reports the collect task and
        // may destroy the piece.
        if (isBook || m_itemManager.ItemType == M_ItemType.Book)
        {
            n = BookPower;

            SpriteRenderer sprender = transform.Find("Item").GetComponent<SpriteRenderer>();
            GameObject tab;
            switch (n)
            {
                case 2:
                    {
                        sprender.sprite = Vals.Inst._bookSpr[1];
                        tab = PoolMaster.GetInstance().SpawnItem(PoolType.BookBreak_Normal, transform.position).gameObject;
                        tab.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "mianhuatang3_tuichang", false);
                        break;
                    }
                case 1:
                    {
                        sprender.sprite = Vals.Inst._bookSpr[0];
                        tab = PoolMaster.GetInstance().SpawnItem(PoolType.BookBreak_Normal, transform.position).gameObject;
                        tab.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "mianhuatang2_tuichang", false);
                        break;
                    }
                case 0:
                    {
                        if (!isAddData)
                        {
                            isAddData = true;
                            SG_TaskManager.GetInstance().AddData(SG_TaskDataType.Collect_Item_Book, 1);
                        }

                        LevelManager tempLM = LevelManager.Instance;
                        // Destroys the book unless the level still collects this kind: plain books
                        // while rNeedColletBook is set, colored ones while rNeedColletBookColor is
                        // set. A missing LevelManager also leads to destruction.
                        if (tempLM == null || (!tempLM.rNeedColletBook && !isBookColor) || (!tempLM.rNeedColletBookColor && isBookColor))
                        {
                            this.delayCall(() =>
                            {
                                Destroy(this.gameObject);
                            },0.01f);
                        }
                        break;
                    }
            }
            // Runs for every book hit, including case 0, so the power drops below zero.
            BookPower--;
        }
        else if (m_itemManager.ItemType == M_ItemType.SantaGift)
        {
            if(isBlockChange)
            {
                return;
            }
            isBlockChange = true;
            Debug.Log("圣诞礼物状态： 吐一个@" + Time.time);
            m_animation.state.SetAnimation(0, "hezi_3_TC", false);
            m_animation.state.AddAnimation(0, "hezi_3_XH", true, 0);
        }else if (m_itemManager.ItemType == M_ItemType.Doughnut)
        {
            // The break effect follows the color set by SetDoughnutColor, and Color_V uses the P
            // pool. An uncolored doughnut spawns nothing but is still destroyed.
            switch (doughnutColor)
            {
                case M_ItemColor.Color_G:
                    PoolMaster.GetInstance().SpawnItem(PoolType.DoughnutBreakG, transform.position);
                    break;
                case M_ItemColor.Color_Y:
                    PoolMaster.GetInstance().SpawnItem(PoolType.DoughnutBreakY, transform.position);
                    break;
                case M_ItemColor.Color_B:
                    PoolMaster.GetInstance().SpawnItem(PoolType.DoughnutBreakB, transform.position);
                    break;
                case M_ItemColor.Color_R:
                    PoolMaster.GetInstance().SpawnItem(PoolType.DoughnutBreakR, transform.position);
                    break;
                case M_ItemColor.Color_V:
                    PoolMaster.GetInstance().SpawnItem(PoolType.DoughnutBreakP, transform.position);
                    break;
                case M_ItemColor.Color_O:
                    PoolMaster.GetInstance().SpawnItem(PoolType.DoughnutBreakO, transform.position);
                    break;
                default:
                    break;
            }

            Destroy(this.gameObject);
        }
        else if (m_itemManager.ItemType == M_ItemType.CookieMaker)
        {
            PoolMaster.GetInstance().SpawnItem(PoolType.CookieMakerBreak, transform.position);
            Destroy(this.gameObject);
        }
        else if (m_itemManager.ItemType == M_ItemType.DeriveBox)
        {
            if (isBlockChange)
            {
                return;
            }
            if (!isAddData)
            {
                isAddData = true;
                SG_TaskManager.GetInstance().AddData(SG_TaskDataType.Collect_DeriveBox, 1);
            }
            isBlockChange = true;
            // Stops the idle loop started by DeriveLoop. The burst's completion in state_End
            // destroys the piece, and sorting order 120 draws it above lower orders.
            isDerived = true;
            m_animation.state.SetAnimation(0, "baozha", false);
            m_animation.GetComponent<MeshRenderer>().sortingOrder = 120;

        }
        else if (m_itemManager.ItemType == M_ItemType.PearlShell)
        {
            // A shell takes two hits: the first opens it, and a hit while it is open collects the
            // pearl. Once collected, further hits do nothing.
            if (isPearlCollected)
            {
                return;
            }

            // Tells the next ClosePearlShell call to skip closing, so a shell just hit is not
            // closed by that call.
            isShellOpenStep = true;
            if (isShellOpen)
            {
                isPearlCollected = true;
                // On collection, exit plays 50 sorting orders higher and the piece joins the fly
                // list once. Its completion in state_End removes and destroys it.
                m_animation.state.SetAnimation(0, "exit", false);
                MeshRenderer mr = m_animation.transform.GetComponent<MeshRenderer>();
                mr.sortingOrder += 50;
                LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.SpecialItemDrop_Start_Pearl);
                if(!M_GamePlay.Instance.flyItems.Contains(this.gameObject))
                {
                    M_GamePlay.Instance.flyItems.Add(this.gameObject);
                }
            }
            else
            {
                isShellOpen = true;
                m_animation.state.SetAnimation(0, "open", false);
            }
        }
        else if (m_itemManager.ItemType == M_ItemType.GemBoxClose || m_itemManager.ItemType == M_ItemType.GemBoxOpen)
        {
            // A box in either state is collected on the first hit; later hits return at once.
            if (isGemBoxCollected)
            {
                return;
            }
            isGemBoxCollected = true;
            // jumpbox plays raised by 50 sorting orders, and its completion in state_End removes
            // the piece from the fly list and destroys it.
            m_animation.state.SetAnimation(0, "jumpbox", false);
            MeshRenderer mr = m_animation.transform.GetComponent<MeshRenderer>();
            mr.sortingOrder += 50;

            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.SpecialItemDrop_Start_GemBox);
            if(!M_GamePlay.Instance.flyItems.Contains(this.gameObject))
            {
                M_GamePlay.Instance.flyItems.Add(this.gameObject);
            }
        }
        else if(m_itemManager.ItemType == M_ItemType.Item_Hen)
        {
            // A hit hen plays its trigger once, then loops 0_dengqifei; this branch does not
            // destroy it.
            m_animation.state.SetAnimation(0, "0_dengqifei_chufa", false);
            m_animation.state.AddAnimation(0, "0_dengqifei", true, 0);
        }
        else if(m_itemManager.ItemType == M_ItemType.IceCream)
        {
            // Resets the random speed set by SetStone before looping deng.
            m_animation.timeScale = 1;
            m_animation.state.SetAnimation(0, "deng", true);
        }else if(m_itemManager.ItemType == M_ItemType.Jelly)
        {
            

            PoolMaster.GetInstance().SpawnItem(PoolType.JellyBreak, transform.position);
            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.CleanStone);
            // Also removes the object passed to SetJellyAnim if it still exists; Unity's null
            // check treats a destroyed one as null.
            if (JellyDestroyObject != null)
            {
                Destroy(JellyDestroyObject);
            }
            Destroy(this.gameObject);
        }else if(m_itemManager.ItemType == M_ItemType.Stone_G)
        {
            //销毁
            Transform capable = PoolMaster.GetInstance().SpawnItem(PoolType.StoneBreak, transform.position);
            capable.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "qiaokeli_tuichang", false);
            Destroy(this.gameObject);
        }else if(m_itemManager.ItemType == M_ItemType.Stone_Y)
        {
            //销毁
            Transform capable = PoolMaster.GetInstance().SpawnItem(PoolType.StoneBreak, transform.position);
            capable.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "qiaokeli_tuichang", false);
            Destroy(this.gameObject);
        }else if(m_itemManager.ItemType == M_ItemType.Stone_B)
        {
            //销毁
            Transform capable = PoolMaster.GetInstance().SpawnItem(PoolType.StoneBreak, transform.position);
            capable.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "qiaokeli_tuichang", false);
            Destroy(this.gameObject);
        }else if(m_itemManager.ItemType == M_ItemType.Stone_R)
        {
            //销毁
            Transform capable = PoolMaster.GetInstance().SpawnItem(PoolType.StoneBreak, transform.position);
            capable.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "qiaokeli_tuichang", false);
            Destroy(this.gameObject);
        }else if(m_itemManager.ItemType == M_ItemType.Stone_V)
        {
            //销毁
            Transform capable = PoolMaster.GetInstance().SpawnItem(PoolType.StoneBreak, transform.position);
            capable.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "qiaokeli_tuichang", false);
            Destroy(this.gameObject);
        }
        else if(m_itemManager.ItemType == M_ItemType.Stone_O)
        {
            //销毁
            Transform capable = PoolMaster.GetInstance().SpawnItem(PoolType.StoneBreak, transform.position);
            capable.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "qiaokeli_tuichang", false);
            Destroy(this.gameObject);
        }
        else
        {
            //石头
            Transform capable =  PoolMaster.GetInstance().SpawnItem(PoolType.StoneBreak, transform.position);
            capable.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "qiaokeli_tuichang", false);
            SpriteIndex--;
            if (SpriteIndex < 0)
            {
                Destroy(this.gameObject);
            }
            else
            {
                // m_ImageSprite is only set by SetStone's block branch, so this path needs a state
                // of 20 or below.
                m_ImageSprite.sprite = m_sprites[SpriteIndex];
            }
        }
    }



    /// <summary>
    /// 补播动画事件
    /// </summary>
    /// <param name="trackEntry"></param>
    private void State_Complete(TrackEntry trackEntry) {
        // Attached only for shells, hens and gem boxes, alongside state_End. It turns finished
        // one-shots into their loops unless the piece has been collected.
        switch (trackEntry.ToString())
        {
            case "open":
                {
                    if(isPearlCollected)
                    {
                        return;
                    }
                    m_animation.state.SetAnimation(0, "open_wait", true);
                    break;
                }
            case "close":
                {
                    if (isPearlCollected)
                    {
                        return;
                    }
                    m_animation.state.SetAnimation(0, "close_wait", true);
                    break;
                }
            // After take-off, loops the flying animation and starts the fly effect toward
            // EggBearPos, which stays zero unless SetEggBearPos ran first.
            case "1_qifei":
                {
                    m_animation.state.SetAnimation(0, "2_feifeifei", true);
                    MoveEffectManager.Instance.HenFlyEffect(this, EggBearPos);
                    break;
                }
            case "openbox":
                {
                    if (isGemBoxCollected)
                    {
                        return;
                    }
                    m_animation.state.SetAnimation(0, "openloopbox", true);
                    break;
                }
            case "closebox":
                {
                    if (isGemBoxCollected)
                    {
                        return;
                    }
                    m_animation.state.SetAnimation(0, "closeloopbox", true);
                    break;
                }
        }
        
    }

    /// <summary>
    /// Plays hezi_1_TC, whose completion in state_End moves the box into the hezi_3_XH loop.
    /// </summary>
    public void SantaGiftPCing()
    {
        SantaGiftCollect = 1;
        isOpenGift = false;
        m_animation.state.SetAnimation(0, "hezi_1_TC", false);
    }


    /// <summary>
    /// 根据盘面颜色设置方块显示
    /// </summary>
    /// 
    /// <param name="state"></param>
    /// <param name="isStart">是否是盘面渲染</param>
    public void SetStone(M_SquareState state, bool isStart = false)
    {
        // Each call subscribes the handlers again, so a second call makes each callback fire
        // twice. The Item child must exist; if it has no animation, the subscriptions are skipped.
        m_animation = this.transform.Find("Item").GetComponent<SkeletonAnimation>();
        if (m_animation != null)
        {
            m_animation.state.Complete += new Spine.AnimationState.TrackEntryDelegate(state_End);
            m_animation.state.Event += new Spine.AnimationState.TrackEntryEventDelegate(state_Event);
        }




        // Enum values above 20 take the item branch; the rest take the layered-block branch.
        if ((int)state > 20)
        {
            SpriteRenderer m_Sprite = this.transform.Find("Item").GetComponent<SpriteRenderer>();
            switch (state)
            {
                // BookPower matches the sprite shown: Book1 gives 0 (one hit), Book3 gives 2
                // (three hits).
                case M_SquareState.Book1:
                    {
                        BookPower = 0;
                        isBook = true;
                        m_Sprite.sprite = Vals.Inst._bookSpr[0];

                        break;
                    }
                case M_SquareState.Book2:
                    {
                        BookPower = 1;
                        isBook = true;
                        m_Sprite.sprite = Vals.Inst._bookSpr[1];
                        break;
                    }
                case M_SquareState.Book3:
                    {
                        BookPower = 2;
                        isBook = true;
                        m_Sprite.sprite = Vals.Inst._bookSpr[2];
                        break;
                    }
                // Starts the idle loop that ClearBlock stops by setting isDerived.
                case M_SquareState.DeriveBox:
                    {
                        DeriveLoop();
                        break;
                    }
                case M_SquareState.PearlShell:
                    {
                        m_animation.state.Complete += new Spine.AnimationState.TrackEntryDelegate(State_Complete);
                        break;
                    }
                case M_SquareState.Item_Hen:
                    {
                        m_animation.state.Complete += new Spine.AnimationState.TrackEntryDelegate(State_Complete);
                        break;
                    }
                case M_SquareState.IceCream:
                    {
                        // Each ice cream gets its own playback speed between 0.9 and 1.2;
                        // ClearBlock sets it back to 1.
                        m_animation.timeScale = UnityEngine.Random.Range(0.9f, 1.2f);
                        break;
                    }
                // Colored books keep their sprite and start at power 0, so the first hit reaches
                // the collect case.
                case M_SquareState.Book_B:
                    {
                        BookPower = 0;
                        isBook = true;
                        isBookColor = true;
                        break;
                    }
                case M_SquareState.Book_R:
                    {
                        BookPower = 0;
                        isBook = true;
                        isBookColor = true;
                        break;
                    }
                case M_SquareState.Book_G:
                    {
                        BookPower = 0;
                        isBook = true;
                        isBookColor = true;
                        break;
                    }
                case M_SquareState.Book_O:
                    {
                        BookPower = 0;
                        isBook = true;
                        isBookColor = true;
                        break;
                    }
                case M_SquareState.Book_V:
                    {
                        BookPower = 0;
                        isBook = true;
                        isBookColor = true;
                        break;
                    }
                case M_SquareState.Book_Y:
                    {
                        BookPower = 0;
                        isBook = true;
                        isBookColor = true;
                        break;
                    }
                case M_SquareState.BirdEgg:
                    {
                        break;
                    }
                case M_SquareState.Doughnut:
                    {
                        //默认状态
                        break;
                    }
                case M_SquareState.CookieMaker:
                    {
                        //默认状态
                        break;
                    }

                // Both box states add the completion handler and start the loop that matches
                // gemBoxIsClose.
                case M_SquareState.GemBoxClose:
                    {
                        m_animation.state.Complete += new Spine.AnimationState.TrackEntryDelegate(State_Complete);
                        gemBoxIsClose = true;
                        m_animation.state.SetAnimation(0, "closeloopbox", true);
                        break;
                    }
                case M_SquareState.GemBoxOpen:
                    {
                        m_animation.state.Complete += new Spine.AnimationState.TrackEntryDelegate(State_Complete);
                        gemBoxIsClose = false;
                        m_animation.state.SetAnimation(0, "openloopbox", true);
                        break;
                    }
            }
        }

        else
        {
            // 保存孙物体信息
            m_item = this.transform.Find("Item").gameObject;
            m_image = this.transform.Find("Image").gameObject;
            m_ImageSprite = m_image.GetComponent<SpriteRenderer>();


            // Block1 gives index 0 (one hit) and Block2 gives 1 (two hits). Other states keep the
            // current value, which is 2 on a fresh piece (three hits).
            switch (state)
            {
                case M_SquareState.Block1:
                    {
                        SpriteIndex = 0;
                        break;
                    }
                case M_SquareState.Block2:
                    {
                        SpriteIndex = 1;
                        break;
                    }
                default:
                    {
                       break;
                    }
            }
            m_image.SetActive(true);
            m_ImageSprite.sprite = m_sprites[SpriteIndex];

        }
    }

    /// <summary>
    /// Every 3 to 5 seconds, plays huxi once and schedules itself again. The isDerived check is
    /// made when the delay ends, so one pending call still runs and then returns.
    /// </summary>
    private void DeriveLoop()
    {
        this.delayCall(() =>
        {
            if(isDerived)
            {
                return;
            }
            m_animation.state.SetAnimation(0, "huxi", false);
            DeriveLoop();
        },UnityEngine.Random.Range(3f,5f));
    }

    /// <summary>
    /// 收集贝壳
    /// </summary>
    public void ClosePearlShell()
    {
        // Works with ClearBlock's flags. A hit opens the shell and sets isShellOpenStep; the next
        // call only clears that flag; the call after that closes the shell, whose completion loops
        // close_wait.
        if (isPearlCollected)
        {
            return;
        }
        if (isShellOpenStep)
        {
            isShellOpenStep = false;
        }
        else if (isShellOpen)
        {
            m_animation.state.SetAnimation(0, "close", false);
            isShellOpen = false;
        }

    }

    /// <summary>
    /// After waitTime, plays take-off, reports to the effect manager and lifts the mesh to sorting
    /// order 150. Take-off's completion starts flight in State_Complete.
    /// </summary>
    public void BearEggs(float waitTime)
    {
        this.delayCall(() => {
            m_animation.state.SetAnimation(0, "1_qifei", false);
            MoveEffectManager.Instance.HensBearEgg(this);
            GetComponentInChildren<MeshRenderer>().sortingOrder = 150;

        }, waitTime);
    }

    /// <summary>
    /// Target handed to the fly effect when take-off ends; zero until set.
    /// </summary>
    private Vector2 EggBearPos = Vector2.zero;
    public void SetEggBearPos(Vector2 Pos)
    {
        this.EggBearPos = Pos;
    }

    public void Land()
    {
        m_animation.state.SetAnimation(0, "3_jiangluo", false);
        m_animation.state.AddAnimation(0, "wait", true, 0 );
    }

    public void IceCreamBlast()
    {
        //爆了
        m_animation.state.SetAnimation(0, "chufa", false);
        m_animation.state.AddAnimation(0, "huxi", true, 0);
    }

    /// <summary>
    /// Stays Color_Doughnut until SetDoughnutColor runs; ClearBlock reads it to pick the break
    /// effect.
    /// </summary>
    [HideInInspector]
    public M_ItemColor doughnutColor = M_ItemColor.Color_Doughnut;
    /// <summary>
    /// Skins use one letter per color, with Color_V mapped to P. Other colors keep the current skin
    /// but still play Create and then the ColorLoool loop.
    /// </summary>
    public void SetDoughnutColor(M_ItemColor m_ItemColor)
    {
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Item_Donut_Creamed);
        doughnutColor = m_ItemColor;
        switch(doughnutColor)
        {
            case M_ItemColor.Color_G:
                {
                    m_animation.skeleton.SetSkin("G");
                    break;
                }
            case M_ItemColor.Color_Y:
                {
                    m_animation.skeleton.SetSkin("Y");
                    break;
                }
            case M_ItemColor.Color_B:
                {
                    m_animation.skeleton.SetSkin("B");
                    break;
                }
            case M_ItemColor.Color_R:
                {
                    m_animation.skeleton.SetSkin("R");
                    break;
                }
            case M_ItemColor.Color_V:
                {
                    m_animation.skeleton.SetSkin("P");
                    break;
                }
            case M_ItemColor.Color_O:
                {
                    m_animation.skeleton.SetSkin("O");
                    break;
                }
            default:
                break;
        }
        m_animation.state.SetAnimation(0, "Create", false);
        m_animation.state.AddAnimation(0, "ColorLoool", true, 0);
    }


    /// <summary>
    /// Toggles open and closed with a one-shot animation, and State_Complete then starts the
    /// matching loop. Does nothing once the box is collected.
    /// </summary>
    public void ChangeGemBoxState()
    {
        if(isGemBoxCollected)
        {
            return;
        }
        if (gemBoxIsClose)
        {
            gemBoxIsClose = false;
            //开盒子
            m_animation.state.SetAnimation(0, "openbox", false);
        }
        else
        {
            gemBoxIsClose = true;
            //关盒子
            m_animation.state.SetAnimation(0, "closebox", false);
        }
    }

    /// <summary>
    /// True means the box is open.
    /// </summary>
    public bool GetGemBoxState()
    {
        return !gemBoxIsClose;
    }

    /// <summary>
    /// Hides the Item sprite and plays a one-shot on the second child's animation: 0 up, 1 down, 2
    /// left, 3 right; other values play nothing. Each call adds another completion handler.
    /// </summary>
    public void SetJellyAnim(int directionIndex, GameObject destroyObject)
    {
        transform.Find("Item").GetComponent<SpriteRenderer>().enabled = false;
        JellyDestroyObject = destroyObject;
        // Needs a second child that holds a SkeletonAnimation.
        SkeletonAnimation animation = transform.GetChild(1).GetComponent<SkeletonAnimation>();
        animation.gameObject.SetActive(true);
        animation.state.Complete += new Spine.AnimationState.TrackEntryDelegate(JellyState_Complete);
        switch (directionIndex)
        {
            case 0:
                {
                    animation.state.SetAnimation(0, "up", false);
                    break;
                }
            case 1:
                {
                    animation.state.SetAnimation(0, "down", false);
                    break;
                }
            case 2:
                {
                    animation.state.SetAnimation(0, "left", false);
                    break;
                }
            case 3:
                {
                    animation.state.SetAnimation(0, "right", false);
                    break;
                }
        }

    }

    /// <summary>
    /// Undoes SetJellyAnim: shows the sprite again, destroys the stored object and hides the
    /// animation. GetComponentInChildren only finds active objects, so it picks the first active
    /// animation on this piece or its children.
    /// </summary>
    private void JellyState_Complete(TrackEntry trackEntry)
    {
        Transform m_item = transform.Find("Item");
        if (m_item != null)
        {
            m_item.GetComponent<SpriteRenderer>().enabled = true;
        }
        if (JellyDestroyObject != null)
        {
            Destroy(JellyDestroyObject);
        }
        SkeletonAnimation animation = GetComponentInChildren<SkeletonAnimation>();
        if (animation != null)
        {
            animation.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Unity calls this when a mouse press on this piece's collider is released; clicks are
    /// forwarded only while a tool is in use.
    /// </summary>
    void OnMouseUp()
    {
        if (M_GamePlay.Instance.m_gameState == M_GameState.useTools)
        {
            M_GamePlay.Instance.ClickUp(transform.gameObject);
        }
    }
}
