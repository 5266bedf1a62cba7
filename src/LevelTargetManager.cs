/*
 * Fills a level-goals panel. On wake it applies the font, sets the localized title and hides the
 * hero. On start it copies the goal text and shows one target image per needed item. A coroutine
 * then waits one frame, shows the hero and swaps its Spine skeleton data according to the index
 * stored by SetHeroSkin. That call must happen before the coroutine runs for the choice to take
 * effect.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using Spine.Unity;
public class LevelTargetManager : MonoBehaviour
{
    [SerializeField]
    Text Title;
    [SerializeField]
    Text m_TextGoals;
    [SerializeField]
    CanvasGroup _chaseAlpha;
    [SerializeField]
    Image[] _collectTarget;
    [SerializeField]
    MeshRenderer _heroRender;
    [SerializeField]
    SkeletonAnimation _HeroAnim;
    /// <summary>
    /// Keeps the enum's default value until SetHeroSkin runs. Indices not listed in the switch keep
    /// whatever skeleton data the scene assigned.
    /// </summary>
    M_CollegeSkillIndex index;

    void Awake()
    {
        Common_Expand.SetFont(this);
        Title.text = LanguageManager.GetInstance().GetGameText(LanguageText.Goals_Title);
        _heroRender.gameObject.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {
        m_TextGoals.text = LevelManager.Instance.m_levelGoals;
        // The keys are copied into a list so the dictionary can be walked by position. The i-th
        // key picks both the sprite from collectItems and the count shown.
        List<int> itemIndexList = new List<int>();

        foreach (int item in LevelManager.Instance.needCounts.Keys)
        {
            itemIndexList.Add(item);
        }

        // Expects _collectTarget to hold at least as many images as there are needed items, and
        // each image to have a child Text for its count.
        for (int i = 0; i < LevelManager.Instance.needCounts.Count; i++)
        {
            _collectTarget[i].gameObject.SetActive(true);
            _collectTarget[i].sprite = LevelManager.Instance.collectItems[itemIndexList[i]];
            _collectTarget[i].SetNativeSize();
            _collectTarget[i].GetComponentInChildren<Text>().text = LevelManager.Instance.needCounts[itemIndexList[i]].ToString();
        } 
        StartCoroutine(coHeroColor(_chaseAlpha));
    }

    IEnumerator coHeroColor(CanvasGroup graph)
    {
        yield return null;
        _heroRender.gameObject.SetActive(true);
        switch (index)
        {
            case M_CollegeSkillIndex.Skill_0_BlessItem:
                _HeroAnim.skeletonDataAsset= Vals.Inst._skillManData.Data_G;
                break;
            case M_CollegeSkillIndex.Skill_1_PositiveCreate:
                _HeroAnim.skeletonDataAsset = Vals.Inst._skillManData.Data_G;
                break;
            case M_CollegeSkillIndex.Skill_3_CreateFourMarch_C:
                _HeroAnim.skeletonDataAsset = Vals.Inst._skillManData.Data_Y;
                break;
            case M_CollegeSkillIndex.Skill_12_CreateCrossMarch:
                _HeroAnim.skeletonDataAsset = Vals.Inst._skillManData.Data_R;
                break;
        }
        // Clearing the state and reinitializing with overwrite rebuilds the skeleton from the
        // newly assigned data asset; otherwise the previous skeleton keeps showing.
        _HeroAnim.ClearState();
        _HeroAnim.Initialize(true);
    }

    public void ui_destroy()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Only stores the index. coHeroColor reads it once, so a call made after the coroutine has run
    /// does not change the shown hero.
    /// </summary>
    public void SetHeroSkin(M_CollegeSkillIndex index)
    {
        this.index = index;
    }
}
