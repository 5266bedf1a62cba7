/*
 * A level button on the map: setting rwIndex turns a slot on the current map page into a level
 * index. It then styles the button as passed, current or locked from saved progress and decides
 * whether to show a new-item tag. Locked buttons hide the number and frame behind a lock image,
 * and when a new block of 30 opens they replay their intro tweens with staggered delays.
 * CheckNewItemChange is a coroutine that restyles the button and plays the unlock animation and
 * sound; clicks go to MapsManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The sprite arrays are indexed by the level's hard flag converted with M_Functions.BoolToInt.
/// </summary>
[Serializable]
public class Map_BtnLevelCfg
{
    public Color _colorPassed;			// level 文字 passed 颜色
	public Color _colorCur;				// level 文字 cur 颜色				# 置灰, 飘移
	public Sprite _starSprGet;			// 星星图片: 得分
	public Sprite[] _frameSprPassed;	// 框的图片: passed
	public Sprite[] _frameSprCur;		// cur
	public Sprite[] _frameSprHardLevel_Lock;
}

public class Map_BtnLevel : MonoBehaviour
{
    [SerializeField] Image _frame;			// 框
	[SerializeField] Text _mapId;			// level

	[SerializeField] Image _lock;
    [SerializeField] Image[] _stars;		// 星星
    [SerializeField] Map_BtnLevelCfg _cfg;

    
	Map_BgCloud _onCloud;

    [SerializeField] CommonCode.Tween[] _in;
    [SerializeField] Animation _anim;

    int _index = -1;

    bool isMoveText;

    int lastLevel;

    // New item
    [SerializeField] GameObject _Prefab_NewItemTag;
    NewItemInMap NewItemTag;

    public int rwIndex {
		get { return _index; }
		set {
            if (!isMoveText)
            {
                isMoveText = true;
            }
			// Each map page holds 30 levels: slot value on page GameMapID becomes value + 30 ×
			// GameMapID, and while that passes the total level count it steps back by 30. Example:
			// slot 5 on page 2 gives 65; with 70 levels it stays 65 and shows 66, with 60 levels
			// it becomes 35.
			_index = value + M_GameData.GameMapID * 30;
            while (_index + 1 > Vals.Inst._totalLevelCount)
            {
                _index -= 30;
            }
			_mapId.text = (_index+1).ToString();
            // Font size alternates 134, 130, 128 by index modulo 3.
            if (_index % 3 == 0)
            {
                _mapId.fontSize = 134;
            }
            else if (_index % 3 == 1)
            {
                _mapId.fontSize = 130;
            }
            else
            {
                _mapId.fontSize = 128;
            }
            _mapId.transform.localScale = Vector3.one;

            // 当前等级
            lastLevel = M_GameData.getLastLevel() - 1;
            // lastLevel is zero-based like _index, while isHardLevel takes the one-based level
            // number.
            bool isHard = (_index + 1).isHardLevel();
            int idx = M_Functions.BoolToInt(isHard);
			// Passed when below the current level, or when the current level is the final one and
			// already has stars, so a cleared last level also shows as passed.
			if (_index < lastLevel || (lastLevel + 1 == Vals.Inst._totalLevelCount && M_GameData.getLevelStar(Vals.Inst._totalLevelCount) > 0))
			{
				_mapId.color = _cfg._colorPassed;
				_frame.sprite = _cfg._frameSprPassed[idx];
                _frame.SetNativeSize();

                int star = M_GameData.getLevelStar(_index+1);
				// Stars are capped at 3 before the earned-star sprite is applied.
				star = Mathf.Min(3, star);

				for (int i=0; i<star; i++)
					_stars[i].sprite = _cfg._starSprGet;
			}
			else
            {
				// Current style applies only while no new level is being opened; otherwise the
				// current level takes the locked look.
				if (_index == lastLevel && !M_GameData.getIsOpenNewLevel())
				{
					_mapId.color = _cfg._colorCur;
					_frame.sprite = _cfg._frameSprCur[idx];
					_frame.SetNativeSize();

					int star = M_GameData.getLevelStar(_index+1);
					star = Mathf.Min(3, star);

					for (int i=0; i<star; i++)
						_stars[i].sprite = _cfg._starSprGet;

                    if (M_GameData.getIsOpenNewLevel())
                    {
                        for (int i = 0, len = _in.Length; i < len; i++)
                        {
                            CommonCode.Tween tween = gameObject.AddComponent(_in[i].GetType()) as CommonCode.Tween;
                            _in[i].copyTo(tween);
                            this.delayCall(delegate () {
                                tween.replay();
                            }, 0);
                        }
                    }
				}
                else
                {
                    // Locked look: the number and frame are hidden, and the lock image uses the
                    // sprite for the hard or normal case.
                    _lock.gameObject.SetActive(true);
                    _lock.sprite = _cfg._frameSprHardLevel_Lock[M_Functions.BoolToInt(isHard)];
                    _lock.SetNativeSize();

                    _mapId.color = _cfg._colorCur;
                    _mapId.gameObject.SetActive(false);
                    _frame.sprite = _cfg._frameSprCur[idx];
                    _frame.SetNativeSize();
                    _frame.gameObject.SetActive(false);
                    if (M_GameData.getIsOpenNewLevel())
                    {
                        // Runs only when lastLevel starts a block of 30 and this button lies below
                        // the end of that block. Each _in tween is cloned onto this object with a
                        // delay of 0.3 s plus 0.03 s per step into the block. Example: lastLevel
                        // 30 and _index 35 give 0.45 s.
                        if (lastLevel % 30 == 0 && _index < (lastLevel / 30 * 30) + 30)
                        {
                            for (int i = 0, len = _in.Length; i < len; i++)
                            {
                                CommonCode.Tween tween = gameObject.AddComponent(_in[i].GetType()) as CommonCode.Tween;
                                _in[i].copyTo(tween);
                                tween.setDelay(0.3f + ((_index - (lastLevel / 30 * 30)) * 0.03f));
                                // The literal 0 selects the frame-based delayCall, so replay
                                // starts one frame later.
                                this.delayCall(delegate () {
                                    tween.replay();
                                }, 0);
                            }
                        }
                    }
				}

				// Current and locked buttons hide all star images.
				for (int i=0; i<_stars.Length; i++)
					_stars[i].gameObject.SetActive(false);
			}

            if (_index < lastLevel)
            {
                // 已经通关，不显示
            }
            else if (_index == lastLevel)
            {
                // The current level shows its new-item tag only while a new level opening or an
                // item unlock is pending.
                if (M_GameData.getIsOpenNewLevel() || M_GameData.IsNewItemUnlock)
                {
                    Debug.Log("关卡：" + _index + ":" + M_GameData.getIsOpenNewLevel() + "/" + M_GameData.IsNewItemUnlock);
                    CheckNewItemTag();
                }
            }
            else if (_index > lastLevel)
            {
                // Later levels get tags once progress reaches the gift start level; before that
                // they get tags only if they lie below the gift start level and the current level
                // is past the first.
                if (lastLevel + 1 >= Vals.Inst._giftStartLevel || (_index < Vals.Inst._giftStartLevel && lastLevel > 0))
                {
                    CheckNewItemTag();
                }
            }

        }
    }

    void CheckNewItemTag()
    {
        // Nothing is created when Map_Sources has no icon for this level; the bool passed to
        // SetIcon is whether the level is in the tool-unlock list.
        if (Map_Sources._Inst.GetLevelIcon(_index + 1) != null)
        {
            NewItemTag = Instantiate(_Prefab_NewItemTag, transform).GetComponent<NewItemInMap>();

            if (Vals.Inst._toolUnlockLevels.contains(_index + 1))
            {
                NewItemTag.SetIcon(Map_Sources._Inst.GetLevelIcon(_index + 1), true);
            }
            else
            {
                NewItemTag.SetIcon(Map_Sources._Inst.GetLevelIcon(_index + 1), false);
            }

            if (M_GameData.getIsOpenNewLevel())
            {
                // While a new level opens and the last level is 2 or the gift start level, the tag
                // starts at zero scale.
                if (M_GameData.getLastLevel() == 2 || M_GameData.getLastLevel() == Vals.Inst._giftStartLevel)
                {
                    NewItemTag.transform.localScale = Vector2.one * 0f;
                }
            }
        }
    }

    /// <summary>
    /// Does nothing when no tag was created.
    /// </summary>
    public void ShowNewItemFirstTime()
    {
        if (NewItemTag != null)
        {
            NewItemTag.NewItemMoveIn();
        }
    }
    
    // 新道具解锁动画
    public IEnumerator CheckNewItemChange()
    {
        // With a tag, the button switches to the current frame, colour and stars, and
        // IsNewItemUnlock is cleared before waiting for the tag's unlock coroutine to finish.
        if(NewItemTag!=null){
            _mapId.color = _cfg._colorCur;
            _frame.sprite = _cfg._frameSprCur[M_Functions.BoolToInt(((_index + 1).isHardLevel()))];
            _frame.SetNativeSize();
            int star = M_GameData.getLevelStar(_index + 1);
            star = Mathf.Min(3, star);

            for (int i = 0; i < star; i++)
                _stars[i].sprite = _cfg._starSprGet;
            M_GameData.IsNewItemUnlock = false;
            yield return StartCoroutine(NewItemTag.UnlockNewItem());
        }

        // Plays whether or not a tag exists.
        _anim.Play("LevelButton_Change");
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Item_Machine_Create);

        // Callers yielding on this wait an extra 0.5 s, except when the last level is the task
        // start or golden pig level.
        if (M_GameData.getLastLevel() != Vals.Inst._taskStartLevel && M_GameData.getLastLevel() != Vals.Inst._goldenPigLevel)
        {
            yield return new WaitForSeconds(0.5f);
        }
    }

	public Map_BgCloud rwOnCloud {
		get { return _onCloud; }
		set { _onCloud = value; }
	}

	public void ButtonClick()
	{
		// Passes this button to MapsManager, which handles the click.
		MapsManager._inst.OnBtnLevelClick(this);
	}
}
