/*
 * Drives the visuals of a six-slice color bomb. InitBomb tints each slice from the bomb item's
 * remaining colors, and CleanColor retints one slice and swaps the Spine loop. BombStart plays the
 * blast clip and hooks state events, so a mid-clip event sets off the board explosion and the
 * clip's end destroys the object. InitBomb must run first, because the other methods read the
 * stored item.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

public class ColorBombManager : MonoBehaviour
{
    [SerializeField] private Color[] m_SliceColors = new Color[7];
    [SerializeField] private SpriteRenderer[] m_SliceImages = new SpriteRenderer[6];

    [SerializeField] private SkeletonAnimation m_BombAnim;
    [SerializeField] private GameObject m_Slices;

    private ColorBombItem m_Bomb;

    /// <summary>
    /// 显示炸弹颜色图标
    /// </summary>
    /// <param name="newBomb"></param>
    public void InitBomb(ColorBombItem newBomb)
    {
        m_Bomb = newBomb;
        for (int i = 0; i < 6; i++)
        {
            // Each remaining color is cast to an int and used as an index into m_SliceColors.
            m_SliceImages[i].color = m_SliceColors[(int)m_Bomb.ColorLefts[i]];
        }
    }
    /// <summary>
    /// 消除碎片
    /// </summary>
    /// <param name="index"></param>
    public void CleanColor(int index,bool isClean = false)
    {
       
        m_SliceImages[index].color = m_SliceColors[(int)m_Bomb.ColorLefts[index]];
        // The one-shot CF clip plays first, and the loop queued with delay 0 starts when it ends:
        // XH2 when the bomb is marked clean, XH otherwise.
        m_BombAnim.state.SetAnimation(0, "CF", false);
        
        if (isClean)
        {
            if(M_GamePlay.Instance.isHarvest == false)
                LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Big_bomb_count, "ColorBomb");

            m_BombAnim.state.AddAnimation(0, "XH2", true, 0);
        }
        else
        {
            m_BombAnim.state.AddAnimation(0, "XH", true, 0);
        }
    }
    /// <summary>
    /// 炸弹爆炸
    /// </summary>
    public void BombStart()
    {
        m_BombAnim.GetComponent<MeshRenderer>().sortingOrder = 400;
        m_BombAnim.state.SetAnimation(0, "TC", false);
        // Handlers are attached only here, so events from earlier clips never reach them; End and
        // Complete share one handler.
        m_BombAnim.state.Event += State_Event;
        m_BombAnim.state.End += State_End;
        m_BombAnim.state.Complete += State_End;
        m_Slices.SetActive(false);
    }

    private void State_End(TrackEntry trackEntry)
    {
        // Spine prints a TrackEntry as its animation name, so only the end of the TC blast clip
        // destroys the object.
        if(trackEntry.ToString() == "TC")
        {
            Destroy(this.gameObject);
        }
    }

    private void State_Event(TrackEntry trackEntry, Spine.Event e)
    {
        if (e.ToString() == "YJ_tiao")
        {
            M_GamePlay.Instance.ColorBombStart(m_Bomb.Bomb_Pos);
            MoveEffectManager.Instance.ColorBombCollect(this.transform.position);
            LevelSounds.Instance.StopTagAudio("ColorBomb");

            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Big_Bomb);
        }
    }
}
