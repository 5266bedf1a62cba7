/*
 * Shows a newly unlocked item icon on the map. SetIcon resets the item's sizes and draws it four
 * sorting orders above the canvas three parents up. UnlockNewItem plays a jump-out clip with a
 * sound after 0.2 s and waits out the clip. On the task or golden-pig start level it then hands
 * the icon to MapsManager. Finally it destroys this object. NewItemMoveIn scales the item to 1
 * along a curve.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class NewItemInMap : MonoBehaviour
{
    [SerializeField]
    private Image _Icon;

    [SerializeField]
    private Animation _anim;

    [SerializeField]
    private GameObject _animBreak;

    [SerializeField]
    private AnimationCurve _moveInCurve;
    
    public void SetIcon(Sprite icon, bool isTool = false)
    {
        _Icon.sprite = icon;
        _Icon.SetNativeSize();
        _Icon.transform.localScale = Vector2.one;
        transform.localPosition = new Vector2(0f, 0f);
        transform.localScale = Vector2.one;

        GetComponent<Canvas>().overrideSorting = true;
        // This needs a Canvas on this object and one on its great-grandparent.
        GetComponent<Canvas>().sortingOrder = transform.parent.parent.parent.GetComponent<Canvas>().sortingOrder + 4;
    }
    
    public IEnumerator UnlockNewItem()
    {
        _animBreak.SetActive(true);

        string AnimName = "NewItemInMap_JumpOut";
        Action endFun = null;
        // If both special levels were equal, the task branch would win because it is checked
        // first.
        if (M_GameData.getLastLevel() == Vals.Inst._taskStartLevel)
        {
            AnimName = "NewItemInMap_JumpOut_UI";
            endFun = delegate {
                // The icon is moved up to the parent before Destroy(gameObject), so it survives
                // and MapsManager can place it.
                _Icon.transform.SetParent(transform.parent);
                MapsManager._inst.SetTaskIcon(_Icon.gameObject);
            };
        }
        else if (M_GameData.getLastLevel() == Vals.Inst._goldenPigLevel)
        {
            AnimName = "NewItemInMap_JumpOut_UI";
            endFun = delegate {
                _Icon.transform.SetParent(transform.parent);
                MapsManager._inst.SetGoldenPigIcon(_Icon.gameObject);
            };
        }

        _anim.CrossFade(AnimName, 0.1f);
        _anim.wrapMode = WrapMode.Once;
        Common_Expand.delayCall(this, delegate {
            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Cover_in);
        }, 0.2f);
        
        // The wait lasts exactly the length of the chosen clip. The clip name must exist on _anim,
        // or GetClip returns null.
        yield return new WaitForSeconds(_anim.GetClip(AnimName).length);
        if (endFun != null)
        {
            endFun();
        }
        Destroy(gameObject);
    }

    public void NewItemMoveIn()
    {
        transform.DOScale(1f, 0.6f).SetEase(_moveInCurve);
    }
}
