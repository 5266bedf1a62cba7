/*
 * Plays the Spine victory scene: a hero skeleton chosen by the first college skill, plus an
 * item-pool skeleton whose Complete events drive their own animation chain. Start picks the hero
 * data, rebuilds the skeleton, hooks both Complete handlers and scales the root to the screen
 * aspect. VictoryShow then plays the hero's win pose and stops the falling particles. VictoryOut
 * plays both exit animations and returns how long the caller should wait. The isComplete flag, set
 * by VictoryShow, stops the pool's random variant from being picked.
 */
using UnityEngine;
using Spine.Unity;
using Spine;
using System.Linq;
using UnityEngine.Events;
using System;
using UnityEngine.UI;
using CommonCode;
using DG.Tweening;
using UnityEngine.EventSystems;

public class Anim_Victory : MonoBehaviour
{
    [SerializeField]
    private Transform m_scaler;

    [SerializeField]
    private SkeletonAnimation _anim_hero;
    [SerializeField]
    private SkeletonAnimation _anim_itemPool;
    [SerializeField]
    private GameObject partical_dropItems;//雪花从天上掉落的特效
    [SerializeField]
    private GameObject _partical; //胜利时的牙牙特效

    private bool isComplete = false;
    private GameObject m_dropItems;
    private float moveOutDelay;

    private const string _hero_anim_win_RC = "win_RC2";
    private const string _hero_anim_win_XH = "win_XH";
    private const string _hero_anim_win_XH2 = "win_XH2";
    private const string _hero_anim_win_TZ = "win_TZ";
    private const string _hero_anim_win_TC = "win_TC";

    private const string _itemPool_anim_RC = "RC";
    private const string _itemPool_anim_XH = "XH";
    private const string _itemPool_anim_XH2 = "XH2";
    private const string _itemPool_anim_TC = "TC";
    
    private void Start()
    {        
        // Skill 12 is the only case that sets moveOutDelay (0.75); every other case leaves it at
        // 0. An unknown skill logs an error and keeps the asset that was already assigned.
        switch (LevelManager.Instance.m_CollegeSkills[0].Index)
        {
            case M_CollegeSkillIndex.Skill_0_BlessItem:
                _anim_hero.skeletonDataAsset = Vals.Inst._skillManData.Data_G;
                break;
            case M_CollegeSkillIndex.Skill_1_PositiveCreate:
                _anim_hero.skeletonDataAsset = Vals.Inst._skillManData.Data_G;
                break;
            case M_CollegeSkillIndex.Skill_3_CreateFourMarch_C:
                _anim_hero.skeletonDataAsset = Vals.Inst._skillManData.Data_Y;
                break;
            case M_CollegeSkillIndex.Skill_12_CreateCrossMarch:
                _anim_hero.skeletonDataAsset = Vals.Inst._skillManData.Data_R;
                moveOutDelay = 0.75f;
                break;
            default:
                Debug.LogError("无效学院技能，请检查配置！");
                break;
        }

        // Initialize(true) rebuilds the skeleton and its AnimationState from the newly assigned
        // data asset, so the Complete handlers are attached afterwards to the fresh state.
        _anim_hero.ClearState();
        _anim_hero.Initialize(true);
        _anim_hero.state.Complete += State_Complete;
        _anim_itemPool.state.Complete += State_Complete1;
        
        // Width/height is clamped to at least 0.56 and scaled against a 1080x1920 base: 1080x1920
        // gives 0.5625 and scale 1; a 1536x2048 screen gives 0.75 and scale 0.75; a taller
        // 1080x2400 gives 0.45, clamped to 0.56, and scale about 1.004.
        float pixelRatio = 1f * Screen.width / Screen.height;
        if(pixelRatio < 0.56)
        {
            pixelRatio = 0.56f;
        }
        m_scaler.localScale = (Vector3.one / pixelRatio) * 1080f/1920f;

    }

    private void State_Complete1(TrackEntry trackEntry)
    {
        // TrackEntry.ToString yields the animation name, so each case matches a completed
        // item-pool clip.
        switch (trackEntry.ToString())
        {
            case _itemPool_anim_RC:
                _anim_itemPool.state.SetAnimation(0, _itemPool_anim_XH2, false);
                // The falling particles are created only once, when the RC entry clip ends, and
                // are parented under the scaler 3200 units up.
                m_dropItems = Instantiate(partical_dropItems, m_scaler);
                m_dropItems.transform.localPosition = Vector2.up * 3200;
                break;
            case _itemPool_anim_XH2:
                // While VictoryShow has not run, a RandomInt(100) result below 10 plays the XH
                // variant once; otherwise XH2 repeats, so the pool keeps looping through
                // non-looping clips.
                if (!isComplete && M_Functions.RandomInt(100) < 10)
                {
                    _anim_itemPool.state.SetAnimation(0, _itemPool_anim_XH, false);
                }
                else
                {
                    _anim_itemPool.state.SetAnimation(0, _itemPool_anim_XH2, false);
                }
                break;
            case _itemPool_anim_XH:
                _anim_itemPool.state.SetAnimation(0, _itemPool_anim_XH2, false);
                break;
            case _itemPool_anim_TC:
                _anim_itemPool.gameObject.SetActive(false);
                break;
        }
    }

    private void State_Complete(TrackEntry trackEntry)
    {
        switch (trackEntry.ToString())
        {
            // After the hero's entry clip ends, the XH idle is set to loop on track 0.
            case _hero_anim_win_RC:
                _anim_hero.state.SetAnimation(0, _hero_anim_win_XH, true);
                break;
        }
    }

    public void VictoryShow()
    {
        // The event handler is attached only to this TZ entry, and XH2 is queued to loop once TZ
        // finishes.
        _anim_hero.state.SetAnimation(0, _hero_anim_win_TZ, false).Event += Anim_Victory_Event;
        _anim_hero.state.AddAnimation(0, _hero_anim_win_XH2, true,0);
        isComplete = true;
        // Stops emission on the particles created when RC completed.
        m_dropItems.GetComponent<ParticleSystem>().Stop();
    }

    private void Anim_Victory_Complete(TrackEntry trackEntry)
    {
        _anim_itemPool.gameObject.SetActive(false);
    }

    private void Anim_Victory_Event(TrackEntry trackEntry, Spine.Event e)
    {
        // A "fang" event from the TZ clip shows the victory particles for two seconds.
        if (e.ToString() == "fang")
        {
            _partical.SetActive(true);

            this.delayCall(() =>
            {
                _partical.SetActive(false);
            }, 2f);
        }
    }

    public float VictoryOut()
    {
        // The pool exit starts immediately and the hero exit 0.2 s later; the returned delay is
        // 0.75 for skill 12 and 0 otherwise.
        _anim_itemPool.state.SetAnimation(0, _itemPool_anim_TC, false);
        this.delayCall(() =>
        {
            _anim_hero.state.SetAnimation(0, _hero_anim_win_TC, false);
        }, 0.2f);
        return moveOutDelay;
    }
}
