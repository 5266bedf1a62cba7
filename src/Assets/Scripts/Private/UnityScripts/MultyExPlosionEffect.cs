/*
 * Plays a Spine animation on a pooled or one-off effect object and turns its animation events into
 * game actions. A setAnimation overload stores a board index, target position or skill, then
 * starts an animation; the handlers hooked up in Start later read those stored values. The
 * "launch" event resets explosion items once per use, "tihuan" runs the stored skill at the
 * target, and completion either loops, returns the object to the pool or destroys it. Clicks on
 * the effect are passed on to its parent object.
 */
using UnityEngine;
using System;
using DG.Tweening;


public class MultyExPlosionEffect : MonoBehaviour 
{
	private Spine.Unity.SkeletonAnimation m_animation;
	private Vector2 m_LightingTargetPos;
	/// <summary>
	/// Board index passed to resetFiveMarchExplosionItems when "launch" fires; set only by the int
	/// overloads.
	/// </summary>
	int index;
    M_CollegeSkillIndex m_skillIndex;
    /// <summary>
    /// Keeps "launch" from resetting items more than once; stays true until ResetPoolItem clears
    /// it, so a pooled object must be reset before reuse.
    /// </summary>
    private bool isReset = false;

	void Start()
	{
		m_animation = GetComponent<Spine.Unity.SkeletonAnimation>();
		// Start runs once per object, so a pooled object keeps these handlers across reuse and
		// they are not added twice.
		m_animation.state.Complete += state_End;
	    m_animation.state.Event += state_Event;
	}

    /// <summary>
    /// Event names are compared as strings; any name not listed, such as "JX" and "KX", does
    /// nothing.
    /// </summary>
    void state_Event(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        switch (e.ToString())
        {
            case "launch":
                if (isReset)
                    return;
                isReset = true;
                // The track's animation name picks the overload that passes true.
                if (trackEntry.ToString() == "jiesuan_shandian")
                    M_GamePlay.Instance.resetFiveMarchExplosionItems(index, m_LightingTargetPos, true);
                else
                    M_GamePlay.Instance.resetFiveMarchExplosionItems(index, m_LightingTargetPos);
                LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Explosion_Five_ER);
                break;
            case "tihuan":
                // The skill comes from the string/Vector2/skill overload; without that call it
                // keeps its default value, and Skill_2 has no action.
                switch (m_skillIndex)
                {
                    case M_CollegeSkillIndex.Skill_2_CreateSquareMarch:
                        break;
                    case M_CollegeSkillIndex.Skill_3_CreateFourMarch_C:
                            LevelManager.Instance.CollegeSkill_Create4March(m_LightingTargetPos);
                        break;
                    case M_CollegeSkillIndex.Skill_5_CleanIce:
                            LevelManager.Instance.CollegeSkill_CleanIce(m_LightingTargetPos);
                        break;
                    case M_CollegeSkillIndex.Skill_6_CleanBlock:
                            LevelManager.Instance.CollegeSkill_CleanBlock(m_LightingTargetPos);
                        break;
                    case M_CollegeSkillIndex.Skill_7_CleanBook:
                            LevelManager.Instance.CollegeSkill_CleanBook(m_LightingTargetPos);
                        break;
                    case M_CollegeSkillIndex.Skill_8_CleanSantaGift:
                            LevelManager.Instance.CollegeSkill_CleanSantaGift(m_LightingTargetPos);
                        break;
                    case M_CollegeSkillIndex.Skill_9_CleanLock:
                            LevelManager.Instance.CollegeSkill_CleanLock(m_LightingTargetPos);
                        break;
                    case M_CollegeSkillIndex.Skill_10_CleanScorchedPlace:
                            LevelManager.Instance.CollegeSkill_CleanScorchedPlace(m_LightingTargetPos);
                        break;
                    case M_CollegeSkillIndex.Skill_11_BreakDragonEgg:
                            LevelManager.Instance.CollegeSkill_HatchDragonEgg(m_LightingTargetPos);
                        break;
                    case M_CollegeSkillIndex.Skill_12_CreateCrossMarch:
                            LevelManager.Instance.CollegeSkill_CreateCrossMarch(m_LightingTargetPos);
                        break;
                }
                break;
            case "JX":
                break;
            case "KX":
                break;
            case "zhen":
                M_Functions.ShakeCamera(0);
                break;
            case "zhen_big":
                M_Functions.ShakeCamera(1);
                break;
        }
    }

    /// <summary>
    /// Each overload fetches the component itself, so it works even when called before Start has
    /// run.
    /// </summary>
    public void setAnimation(string m_action, bool isLoop= false)
	{
		m_animation = GetComponent<Spine.Unity.SkeletonAnimation>();
       
        m_animation.state.SetAnimation(0, m_action, isLoop);
	    if (m_action == M_Functions.AniamtionAction.lighting_5)
	    {
            // Random speed between 0.45 and 0.55, i.e. 0.9 to 1.1 halved.
            m_animation.timeScale = UnityEngine.Random.Range(0.9f, 1.1f) * 0.5f;
        }
    
	}
    public void setAnimation(string m_action,Vector2 m_targetPos, M_CollegeSkillIndex m_skill)
    {
        m_skillIndex = m_skill;
        m_LightingTargetPos = m_targetPos;


        m_animation = GetComponent<Spine.Unity.SkeletonAnimation>();
        m_animation.state.SetAnimation(0, m_action, false);
        if (m_action == M_Functions.AniamtionAction.lighting_5)
        {
            m_animation.timeScale = UnityEngine.Random.Range(0.9f, 1.1f) * 0.5f;
        }
    }
	public void setAnimation(int  n ,Vector2 m_targetPos)
	{
        setAnimation(n, m_targetPos, false);
	}
    /// <summary>
    /// With isHarvest, items are reset right away instead of waiting for the "launch" event, and
    /// isReset is left untouched.
    /// </summary>
    public void setAnimation(int n, Vector2 m_targetPos,bool isHarvest)
    {
        index = n;
        m_LightingTargetPos = m_targetPos;
        m_animation = GetComponent<Spine.Unity.SkeletonAnimation>();

        string action;
        if (isHarvest)
        {
            action = M_Functions.AniamtionAction.Boss_AddBlood;
            M_GamePlay.Instance.resetFiveMarchExplosionItems(index, m_LightingTargetPos, true);
        }
        else
        {
            action = M_Functions.AniamtionAction.lighting_5;
        }
       
        m_animation.state.SetAnimation(0, action, false);

        // Unlike the string overloads, the speed here is not halved: 0.9 to 1.1 for either
        // animation.
        m_animation.timeScale = UnityEngine.Random.Range(0.9f, 1.1f);
    }
	/// <summary>
	/// Runs whenever an animation on the track finishes a play-through; the animation name decides
	/// what happens next.
	/// </summary>
	void state_End (Spine.TrackEntry trackEntry)
	{
		if (trackEntry.ToString() == "L_ruchang")
		{
			// Switches to a looping animation instead of ending the effect.
			m_animation.state.SetAnimation(0,"L_xunhuan", true);
		}
		else if (trackEntry.ToString() == "lie_ruchang")
		{
			m_animation.state.SetAnimation(0,"lie_xunhuan", true);
		}
        else if (gameObject.name.StartsWith("MultyExplosionEffect"))
        {
            PoolMaster.GetInstance().DespawnItem(transform);
        }
        else
		    Destroy(gameObject);
	}
	private void OnMouseDown()
	{
		// Forwards the press to the parent so clicking the effect acts like clicking the item
		// under it; needs a parent transform.
		M_GamePlay.Instance.ClickItem(transform.parent.gameObject,transform.parent.localPosition);
	}
	private void OnMouseUp()
	{
		M_GamePlay.Instance.ClickUp(transform.parent.gameObject);
	}

    /// <summary>
    /// Must be called before a pooled object is reused, or its "launch" event will be ignored.
    /// </summary>
    public void ResetPoolItem()
    {
        isReset = false;
    }

}
