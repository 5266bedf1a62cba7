/*
 * Holds the state of one board square in three layers: a bottom layer (SquareState_Down), the main
 * layer (SquareState) and a top cover (SquareState_Top). It turns each state into the flags
 * isEmpty, isBlocked, CanMove, isLock and isFrozen, and into which lower sprites are visible.
 * setState applies the layers in the order main, bottom, top, because the bottom and top setters
 * read SquareState and the top setter re-applies the main layer when it holds no lock. cleanBlock
 * and cleanLock step a layer down one level per call, the boss methods put a BossBlock state on
 * and later clear it, and the rest run DOTween color, scale and fade effects.
 */
using UnityEngine;
using DG.Tweening;

public class SquareManager : MonoBehaviour
{
    /// <summary>
    /// Start replaces this with the SpriteRenderer on the child named Lower; it shows the frozen,
    /// cookie and grass sprites of the bottom layer.
    /// </summary>
    public SpriteRenderer m_lowerSpriteRender;
    /// <summary>
    /// Start does not look this renderer up, so it must be assigned in the Inspector; only
    /// ScorchedPlace turns it on, and every other bottom case handled by the switch turns it off.
    /// </summary>
    public SpriteRenderer m_lowerSpriteRender2;
    public M_SquareState SquareState_Top = M_SquareState.Normal;
    public M_SquareState SquareState = M_SquareState.Normal;
    public M_SquareState SquareState_Down = M_SquareState.Normal;
    /// <summary>
    /// Every blocking main state clears this and Normal, Boss and the fallback case set it; a Lock
    /// top cover and a ScorchedPlace bottom also write it.
    /// </summary>
    public bool CanMove = true;

    public GameObject[] m_Blocks;
    /// <summary>
    /// setState_Bottom reads index 0 to 3 for Frozen1 to Frozen4, 5 for MagicGrass, and 6 and 7 for
    /// the two cookie states, so the array needs at least eight entries.
    /// </summary>
    public Sprite[] m_lowerSprites;

    Transform m_transform;

    public bool isDoorIn = false;//入口格子
    public bool isDoorOut = false;//出口格子
    public int ID_DoorOut = -1;
    public int ID_DoorIn = -1;
    public bool isEmpty = false;
    public bool isLock = false;
    public bool isBlocked = false;
	/// <summary>
	/// Every setState_Upper call resets this to false, and only SetSquareCanPass sets it to true,
	/// so SetSquareCanPass has to run after any state change that the flag should survive.
	/// </summary>
	public bool CanPass = false;
	public bool isFrozen = false;
	public bool isBossHurtPosition = false;
	public bool isBossPosition = false;

    public bool isModGrow = false; //突变格子Clone而来

    /// <summary>
    /// Index 0 is the resting floor color that every shine effect returns to; FloorShine reads
    /// indices up to 8 and MultyCreateShine uses index 3.
    /// </summary>
    [SerializeField]
    Color[] FloorColors;
    [SerializeField]
    Material m_origMaterial;
    [SerializeField]
    SpriteRenderer m_floorSprite;

    // Use this for initialization
    void Start()
    {
        m_transform = transform;
        // Resets any scale that was set on the square before play starts.
        m_transform.localScale = Vector3.one;
        m_lowerSpriteRender = m_transform.Find("Lower").GetComponent<SpriteRenderer>();
    }
	
	
    //设置格子状态
    public void setState( M_SquareState newState, M_SquareState newState_Bottom, M_SquareState newState_Top = M_SquareState.Normal)
    {
        // The main layer goes first because setState_Bottom and setState_Top both test
        // SquareState, and setState_Top can re-apply it; calling them earlier would test the
        // previous main state.
        setState_Upper(newState);
        setState_Bottom(newState_Bottom);
        // The top layer goes last, so a Lock1 to Lock3 cover overwrites the movement flags set by
        // the main and bottom layers. Any other top value re-runs setState_Upper, which puts the
        // main layer's flags back over those a ScorchedPlace bottom wrote.
        setState_Top(newState_Top);
    }

    public void setState_Bottom(M_SquareState newState)
    {
        SquareState_Down = newState;
        // When the main state's integer value is 100 or more and
        // LevelManager.Instance.isMod_Extend is set, the bottom layer is forced to Normal with
        // both renderers hidden, whatever value was passed in.
        if((int)SquareState >= 100 && LevelManager.Instance.isMod_Extend)
        {
            SquareState_Down = M_SquareState.Normal;
            m_lowerSpriteRender.enabled = false;
            m_lowerSpriteRender2.enabled = false;
            isFrozen = false;
            return;
        }
        // A bottom value of 100 or more is stored as given but leaves the renderers and flags
        // unchanged.
        if ((int)SquareState_Down >= 100)
        {
            return;
        }
        switch (SquareState_Down)
        {
            case M_SquareState.Frozen1:
                m_lowerSpriteRender.enabled = true;
                m_lowerSpriteRender.sprite = m_lowerSprites[0];
                m_lowerSpriteRender2.enabled = false;
                isFrozen = true;
            break;
            case M_SquareState.Frozen2:
                m_lowerSpriteRender.enabled = true;
                m_lowerSpriteRender.sprite = m_lowerSprites[1];
                m_lowerSpriteRender2.enabled = false;
                isFrozen = true;
            break;
            case M_SquareState.Frozen3:
                m_lowerSpriteRender.enabled = true;
                m_lowerSpriteRender.sprite = m_lowerSprites[2];
                m_lowerSpriteRender2.enabled = false;
                isFrozen = true;
            break;
            case M_SquareState.Frozen4:
                m_lowerSpriteRender.enabled = true;
                m_lowerSpriteRender.sprite = m_lowerSprites[3];
                m_lowerSpriteRender2.enabled = false;
                isFrozen = true;
            break;
            case M_SquareState.Cookie1:
                m_lowerSpriteRender.enabled = true;
                m_lowerSpriteRender.sprite = m_lowerSprites[6];
                // Cookie states reset the renderer's scale because CreateCookie animates that
                // scale up from zero.
                m_lowerSpriteRender.transform.localScale = Vector3.one;
                m_lowerSpriteRender2.enabled = false;
                isFrozen = true;
            break;
            case M_SquareState.Cookie2:
                m_lowerSpriteRender.enabled = true;
                m_lowerSpriteRender.sprite = m_lowerSprites[7];
                m_lowerSpriteRender.transform.localScale = Vector3.one;
                m_lowerSpriteRender2.enabled = false;
                isFrozen = true;
            break;
            case M_SquareState.MagicGrass:
                m_lowerSpriteRender.enabled = true;
                m_lowerSpriteRender.sprite = m_lowerSprites[5];
                m_lowerSpriteRender2.enabled = false;
                isFrozen = false;
            break;
            // Shows the second renderer and clears every blocking flag; isFrozen keeps its
            // previous value.
            case M_SquareState.ScorchedPlace:
                m_lowerSpriteRender.enabled = false;
                m_lowerSpriteRender2.enabled = true;
                isEmpty = false;
                isBlocked = false;
                CanMove = true;
                isLock = false;
                break;

            // Any bottom value not listed, Normal included, is stored as Normal and hides both
            // renderers.
            default:
                SquareState_Down = M_SquareState.Normal;
                m_lowerSpriteRender.enabled = false;
                m_lowerSpriteRender2.enabled = false;
                isFrozen = false;
            break;
        }
    }

    public void setState_Upper(M_SquareState newState )
    {
        // Cleared on every call, including the recursive calls below.
        CanPass = false;
        if(newState == M_SquareState.ItemNull)
            SquareState = M_SquareState.Normal;
        else
            SquareState = newState;

        // A state whose integer value is 100 or more always leaves the square empty, blocked and
        // unable to move. With LevelManager.Instance.isMod_Extend set, the object stays active and
        // isLock is cleared; otherwise the object is hidden and isLock keeps its value.
        if ((int)SquareState >= 100)
        {
            if (LevelManager.Instance.isMod_Extend)
            {
                gameObject.SetActive(true);
                isEmpty = true;
                isBlocked = true;
                CanMove = false;
                isLock = false;
            }
            else
            {
                isEmpty = true;
                isBlocked = true;
                CanMove = false;
                gameObject.SetActive(false);
            }
            return;
        }
        else
        {
            // Reactivates a square that an Empty state or a state of 100 or more had hidden.
            gameObject.SetActive(true);
        }
        switch (SquareState)
        {
            case M_SquareState.Normal:
                isEmpty = false; 
                isBlocked = false;
                CanMove = true;
                isLock = false;
                break;
            // Lock1 and the three Book states call back with Normal, so SquareState is stored as
            // Normal and the square is left free; a Lock1 cover only takes effect through
            // setState_Top.
            case M_SquareState.Lock1:
                setState_Upper(M_SquareState.Normal);
            break;
            case M_SquareState.Lock2:
                isEmpty = false;
                isBlocked = true;
                CanMove = false;
                isLock = true;
                break;
            case M_SquareState.Lock3:
                isEmpty = false;
                isBlocked = true;
                CanMove = false;
                isLock = true;
                break;
            // Empty hides the GameObject; any later main state below 100 reactivates it first.
            case M_SquareState.Empty:
                gameObject.SetActive(false);
                isEmpty = true;
                isBlocked = true;
                CanMove = false;
                isLock = false;
                break;
            case M_SquareState.Block1:
                isEmpty = false;
                isBlocked = true;
                CanMove = false;
                isLock = false;
                break;
            case M_SquareState.Block2:
                isEmpty = false;
                isBlocked = true;
                CanMove = false;
                isLock = false;
                break;
            case M_SquareState.Block3:
                isEmpty = false;
                isBlocked = true;
                CanMove = false;
                isLock = false;
                break;
            case M_SquareState.Stone_G:
                isEmpty = false;
                isBlocked = true;
                CanMove = false;
                isLock = false;
                break;
            case M_SquareState.Stone_B:
                isEmpty = false;
                isBlocked = true;
                CanMove = false;
                isLock = false;
                break;
            case M_SquareState.Stone_Y:
                isEmpty = false;
                isBlocked = true;
                CanMove = false;
                isLock = false;
                break;
            case M_SquareState.Stone_R:
                isEmpty = false;
                isBlocked = true;
                CanMove = false;
                isLock = false;
                break;
            case M_SquareState.Stone_O:
                isEmpty = false;
                isBlocked = true;
                CanMove = false;
                isLock = false;
                break;
            case M_SquareState.Stone_V:
                isEmpty = false;
                isBlocked = true;
                CanMove = false;
                isLock = false;
                break;
            // Boss leaves the square open and able to move, unlike BossBlock, which
            // setBossPosition uses.
            case M_SquareState.Boss:
                isEmpty = false;
                isBlocked = false;
                CanMove = true;
                isLock = false;
                break;
            case M_SquareState.BossBlock:
                isEmpty = false;
                isBlocked = true;
                CanMove = false;
                isLock = false;
                break;
            case M_SquareState.Book1:
                setState_Upper(M_SquareState.Normal);
                break;
            case M_SquareState.Book2:
                setState_Upper(M_SquareState.Normal);
                break;
            case M_SquareState.Book3:            
                setState_Upper(M_SquareState.Normal);
                break;
            case M_SquareState.SantaGift:
                isEmpty = false;
                isBlocked = true;
                CanMove = false;
                isLock = false;
                break;
            case M_SquareState.ColorBomb:
                isEmpty = false;
                isBlocked = true;
                CanMove = false;
                isLock = false;
                break;
            case M_SquareState.CookieDog:
                isEmpty = false;
                isBlocked = true;
                CanMove = false;
                isLock = false;
                break;
            case M_SquareState.Macaroon:
                isEmpty = false;
                isBlocked = true;
                CanMove = false;
                isLock = false;
                break;
            case M_SquareState.PearlShell:
                isEmpty = false;
                isBlocked = true;
                CanMove = false;
                isLock = false;
                break;
            case M_SquareState.Item_Hen:
                isEmpty = false;
                isBlocked = true;
                CanMove = false;
                isLock = false;
                break;
            case M_SquareState.IceCream:
                isEmpty = false;
                isBlocked = true;
                CanMove = false;
                isLock = false;
                break;                
            case M_SquareState.Jelly:
                isEmpty = false;
                isBlocked = true;
                CanMove = false;
                isLock = false;
                break;
            case M_SquareState.Big_Col_IceBear:
                isEmpty = false;
                isBlocked = true;
                CanMove = false;
                isLock = false;
                break;
            case M_SquareState.Small_Col_IceBear:
                isEmpty = false;
                isBlocked = true;
                CanMove = false;
                isLock = false;
                break;
            case M_SquareState.Small_Row_IceBear:
                isEmpty = false;
                isBlocked = true;
                CanMove = false;
                isLock = false;
                break;
            // Main states not listed here, GemBoxClose and GemBoxOpen among them, are stored as
            // Normal.
            default:
                SquareState = M_SquareState.Normal;
                isEmpty = false;
                isBlocked = false;
                CanMove = true;
                isLock = false;
                break;
        }
    }

    //设置格子状态
    public void setState_Top(M_SquareState newState)
    {
        // The value is stored before the early returns, so a Lock value stays available to
        // cleanLock even when the extend case skips applying it.
        SquareState_Top = newState;
        if ((int)SquareState >= 100 && LevelManager.Instance.isMod_Extend)
        {
            return;
        }
        if ((int)SquareState_Top >= 100)
        {
            return;
        }
        switch (SquareState_Top)
        {
            case M_SquareState.Lock1:
                isEmpty = false;
                isBlocked = true;
                CanMove = false;
                isLock = true;
                // Each time the top becomes Lock1, a new lock object is created from
                // M_GamePlay.Instance.m_Blocks[1], parented to this square and given its state
                // through LockManager.SetLock; Lock2 and Lock3 only set flags.
                GameObject temp = (GameObject)Instantiate(M_GamePlay.Instance.m_Blocks[1], transform.position, Quaternion.identity);
                temp.GetComponent<LockManager>().SetLock(SquareState_Top, true);
                temp.transform.parent = transform;
                temp.transform.localScale = Vector3.one;
                break;
            case M_SquareState.Lock2:
                isEmpty = false;
                isBlocked = true;
                CanMove = false;
                isLock = true;
                break;
            case M_SquareState.Lock3:
                isEmpty = false;
                isBlocked = true;
                CanMove = false;
                isLock = true;
                break;
            // For a top that is not a lock, the flags are opened and then setState_Upper
            // re-applies the main layer, so its blocking flags win. For example, a Block2 main
            // layer stays blocked after the top is cleared.
            default:
                SquareState_Top = M_SquareState.Normal;
                isLock = false;
                isBlocked = false;
                CanMove = true;
                setState_Upper(SquareState);
                break;
        }
    }

    public void SetSquareCanPass()
    {
        CanPass = true;
    }

    public void setBossPosition()
    {
        isBossPosition = true;
		// Removes the child lock object that setState_Top creates for Lock1; the empty catch
		// absorbs the exception thrown when no such child exists. SquareState_Top keeps its value.
		switch (SquareState_Top) {
		case M_SquareState.Lock1:
			try{
			Destroy(transform.Find ("Lock(Clone)").gameObject);
			}catch{
			}
			break;
		}

		setState_Upper (M_SquareState.BossBlock);

    }
    public void resetBossPosition()
    {
        // Acts only on squares marked by setBossPosition. The main layer returns to Normal, not to
        // the state it had before, and a removed lock object is not recreated.
        if (isBossPosition)
        {
            Debug.Log("reset a boss pos:" + transform.localPosition);
            isBossPosition = false;
            setState_Upper(M_SquareState.Normal);
        }
    }
	public void setBossHurtPosition(){
		isBossHurtPosition = true;
	}

	public void resetBossHurtPosition(){
		if (isBossHurtPosition) {
			isBossHurtPosition = false;
		}
	}
    /// <summary>
    /// Lowers the main layer one step per call: Block3 becomes Block2, then Block1, then Normal,
    /// while stones, PearlShell, Jelly, the ice bears and the gem boxes clear at once. Book3 is
    /// passed on as Book2, which setState_Upper itself stores as Normal, so one call clears it.
    /// Other states are left as they are.
    /// </summary>
    public void cleanBlock()
    {
        switch (SquareState)
        {
            case M_SquareState.Block3:
                setState_Upper(M_SquareState.Block2);
                break;
            case M_SquareState.Block2:
                setState_Upper(M_SquareState.Block1);
                break;
            case M_SquareState.Block1:
                setState_Upper(M_SquareState.Normal);
                break;
            case M_SquareState.Stone_G:
                setState_Upper(M_SquareState.Normal);
                break;
            case M_SquareState.Stone_Y:
                setState_Upper(M_SquareState.Normal);
                break;
            case M_SquareState.Stone_B:
                setState_Upper(M_SquareState.Normal);
                break;
            case M_SquareState.Stone_R:
                setState_Upper(M_SquareState.Normal);
                break;
            case M_SquareState.Stone_V:
                setState_Upper(M_SquareState.Normal);
                break;
            case M_SquareState.Stone_O:
                setState_Upper(M_SquareState.Normal);
                break;
            case M_SquareState.Book3:
                setState_Upper(M_SquareState.Book2);
                break;
            case M_SquareState.Book2:
                setState_Upper(M_SquareState.Normal);
                break;
            case M_SquareState.Book1:
                setState_Upper(M_SquareState.Normal);
                break;
            case M_SquareState.PearlShell:
                setState_Upper(M_SquareState.Normal);
                break;
            case M_SquareState.Jelly:
                setState_Upper(M_SquareState.Normal);
                break;
            case M_SquareState.Big_Col_IceBear:
                setState_Upper(M_SquareState.Normal);
                break;
            case M_SquareState.Small_Row_IceBear:
                setState_Upper(M_SquareState.Normal);
                break;
            case M_SquareState.Small_Col_IceBear:
                setState_Upper(M_SquareState.Normal);
                break;
            case M_SquareState.GemBoxClose:
                setState_Upper(M_SquareState.Normal);
                break;
            case M_SquareState.GemBoxOpen:
                setState_Upper(M_SquareState.Normal);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 清除遮挡
    /// </summary>
    public void cleanLock()
    {
        // Steps the top cover from Lock3 to Lock2 to Lock1 to Normal. Reaching Lock1 creates a
        // lock object through setState_Top, and reaching Normal re-applies the main layer's flags.
        switch (SquareState_Top)
        {
            case M_SquareState.Lock3:
                setState_Top(M_SquareState.Lock2);
                break;
            case M_SquareState.Lock2:
                setState_Top(M_SquareState.Lock1);
                break;
			case M_SquareState.Lock1:
				setState_Top (M_SquareState.Normal);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Sets isModGrow and shows the lower renderer with whatever sprite it already holds, without
    /// changing any state or flag.
    /// </summary>
    public void setModGrow()
    {
        isModGrow = true;
        m_lowerSpriteRender.enabled = true;
    }

    /// <summary>
    /// Flashes the floor sprite to the FloorColors entry at the color's integer value over 0.1 s,
    /// then back to FloorColors[0] over 0.1 s. The value 12 is remapped to 8, so a color with value
    /// 3 flashes FloorColors[3] and one with value 12 flashes FloorColors[8]. Values above 8 log an
    /// error before the lookup.
    /// </summary>
    public void FloorShine(M_ItemColor index)
    {
        int i = (int)index;
        if(i == 12)
        {
            i = 8;
        }
        if (i > 8)
        {
            Debug.LogError("没找到颜色！");
        }
        m_floorSprite.DOColor(FloorColors[i], 0.1f).SetEase(Ease.OutCubic).OnComplete(()=> { 
            m_floorSprite.DOColor(FloorColors[0], 0.1f).SetEase(Ease.InCubic);
            });
    }

    /// <summary>
    /// Flashes the floor to FloorColors[3] with its alpha scaled by a random factor from 0.3 to 1.2
    /// over 0.05 to 0.15 s, then fades back to FloorColors[0] over 0.8 s. For example, alpha 0.5
    /// with factor 0.8 gives 0.4.
    /// </summary>
    public void MultyCreateShine()
    {
        Color toColor = FloorColors[3];
        toColor.a *= UnityEngine.Random.Range(0.3f, 1.2f);
        m_floorSprite.DOColor(toColor, 0.1f * UnityEngine.Random.Range(0.5f,1.5f) ).SetEase(Ease.InCubic).OnComplete(() => {
            m_floorSprite.DOColor(FloorColors[0], 0.8f).SetEase(Ease.OutCubic);
        });
    }

    /// <summary>
    /// Turns the bottom layer into Cookie1 with a grow-and-fade-in effect; a square already at
    /// Cookie1 is left alone, so the animation does not restart.
    /// </summary>
    public void CreateCookie()
    {
        if(SquareState_Down == M_SquareState.Cookie1)
        {
            return;
        }
        setState_Bottom(M_SquareState.Cookie1);
        // Stops earlier tweens targeting the renderer, such as a previous fade. Scale is then set
        // to one because DOScale(0).From() animates from 0 up to the current scale.
        m_lowerSpriteRender.DOKill();
        m_lowerSpriteRender.transform.localScale = Vector3.one;
        m_lowerSpriteRender.transform.DOScale(0,0.2f).From();

        // Alpha is forced to 1 so that DOFade(0).From() fades in from transparent to fully opaque.
        Color color = m_lowerSpriteRender.color;
        color.a = 1;
        m_lowerSpriteRender.color = color;
        m_lowerSpriteRender.DOFade(0,0.2f).From();
        


    }



}
