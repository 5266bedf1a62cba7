/*
 * Draws one tile of a bomb's extension strip as four corner quadrants plus frame pieces, choosing
 * sprites by which of the eight surrounding cells also belong to the strip. ChangeSprite turns
 * posList into neighbor flags and picks horned or hornless quadrants and connected or separate
 * frame pieces. It then tints them from the color's palette entry. DestroySelf shrinks and spins
 * the tile away, and the tile flagged last also reopens the extension area and moves the game
 * state on.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class ExtendBlock : MonoBehaviour
{
    /// <summary>
    /// imageColor and frameColor are indexed by (int)M_ItemColor - 1, so color value 1 maps to
    /// entry 0.
    /// </summary>
    [SerializeField]
    private Color[] imageColor;
    [SerializeField]
    private Color[] frameColor;
    [SerializeField]
    private Sprite[] abroadFrame;//第一列图片与第二列图片相连
    [SerializeField]
    private Sprite[] insideFrame;//第一列图片与第二列图片分开
    [SerializeField]
    private Sprite[] notHorn;//没有角
    [SerializeField]
    private Sprite[] haveHorn;//有角
    /// <summary>
    /// ChangeSprite treats these as corners: up touches 0 and 1, left 0 and 2, right 1 and 3, down
    /// 2 and 3, so 0 is top-left and 3 is bottom-right.
    /// </summary>
    [SerializeField]
    private SpriteRenderer[] spriteRenderer;
    [SerializeField]
    private SpriteRenderer[] frameRenderer;

    [SerializeField]
    private GameObject upAndLeftConnect;//上左显示图片
    [SerializeField]
    private GameObject upAndRightConnect;//上右显示图片
    // Start is called before the first frame update
    void Start()
    {
    }
    private void Update()
    {
    }
    /// <summary>
    /// 上一个方块被消除时更改上一个方块的图片
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    public void ChangeSprite(int x, int y,List<Vector2> posList, M_ItemColor needColor)
    {
        Vector2 up = new Vector2(x, y + 1);
        Vector2 left = new Vector2(x - 1, y);
        Vector2 right = new Vector2(x + 1, y);
        Vector2 down = new Vector2(x, y - 1);
        Vector2 upRight = new Vector2(x + 1, y + 1);
        Vector2 upLeft = new Vector2(x - 1, y + 1);
        Vector2 downLeft = new Vector2(x - 1, y - 1);
        Vector2 downRight = new Vector2(x + 1, y - 1);
         // A flag is 1 when posList holds that neighbor; for example, with x=2 and y=3 an entry
         // (2,4) sets orientations[1].
         int[] orientations = new int[8];//共八个数字，从左上到右下逐行0-7
        for (int i = 0; i < posList.Count; i++)
        {
            if (posList[i] == upLeft)
            {
                orientations[0] = 1;
            }
            else if (posList[i] == up)
            {
                orientations[1] = 1;
            }
            else if (posList[i] == upRight)
            {
                orientations[2] = 1;
            }
            else if (posList[i] == left)
            {
                orientations[3] = 1;
            }
            else if (posList[i] == right)
            {
                orientations[4] = 1;
            }
            else if (posList[i] == downLeft)
            {
                orientations[5] = 1;
            }
            else if (posList[i] == down)
            {
                orientations[6] = 1;
            }
            else if (posList[i] == downRight)
            {
                orientations[7] = 1;
            }

        }
        // Every quadrant starts horned, and each present edge neighbor swaps the two quadrants
        // facing it to hornless; a tile with only an upper neighbor gets hornless 0 and 1 and
        // horned 2 and 3.
        for (int i = 0; i < spriteRenderer.Length; i++)
        {
            spriteRenderer[i].sprite = haveHorn[i];
            spriteRenderer[i].color = imageColor[(int)needColor - 1];
        }
        if (orientations[1] == 1)
        {
            spriteRenderer[0].sprite = notHorn[0];
            spriteRenderer[1].sprite = notHorn[1];
        }
        if (orientations[3] == 1)
        {
            spriteRenderer[0].sprite = notHorn[0];
            spriteRenderer[2].sprite = notHorn[2];
        }
        if (orientations[4] ==1)
        {
            spriteRenderer[1].sprite = notHorn[1];
            spriteRenderer[3].sprite = notHorn[3];
        }
        if(orientations[6] == 1)
        {
            spriteRenderer[2].sprite = notHorn[2];
            spriteRenderer[3].sprite = notHorn[3];
        }
        // Top-left frame: with up and left both present, an inner corner shows only when the
        // up-left diagonal is missing, otherwise the piece is left untouched. With only up or only
        // left present, a straight piece is used (abroadFrame 3 or 1). With neither present, the
        // outer corner abroadFrame 0 is used.
        if (orientations[1] == 1)
        {
            if (orientations[3] == 1)
            {
                if (orientations[0] == 0)
                {
                    frameRenderer[0].gameObject.SetActive(true);
                    frameRenderer[0].sprite = insideFrame[0];
                }
            }
            else
            {
                frameRenderer[0].gameObject.SetActive(true);
                frameRenderer[0].sprite = abroadFrame[3];
            }
        }
        else
        {
            if (orientations[3] == 1)
            {
                frameRenderer[0].gameObject.SetActive(true);
                frameRenderer[0].sprite = abroadFrame[1];
            }
            else
            {
                frameRenderer[0].gameObject.SetActive(true);
                frameRenderer[0].sprite = abroadFrame[0];
            }
        }
        // Top-right repeats the rule with right and up-right, using its own sprite indices, such
        // as abroadFrame 2 for the outer corner.
        if (orientations[1] == 1)
        {
            if(orientations[4] == 1)
            {
                if(orientations[2] == 0)
                {
                    frameRenderer[1].gameObject.SetActive(true);
                    frameRenderer[1].sprite = insideFrame[1];
                }
            }
            else
            {
                frameRenderer[1].gameObject.SetActive(true);
                frameRenderer[1].sprite = abroadFrame[4];
            }
        }
        else
        {
            if (orientations[4] == 1)
            {
                frameRenderer[1].gameObject.SetActive(true);
                frameRenderer[1].sprite = abroadFrame[1];
            }
            else
            {
                frameRenderer[1].gameObject.SetActive(true);
                frameRenderer[1].sprite = abroadFrame[2];
            }
        }
        // The two bottom frames repeat the rule with down, using insideFrame 2 and 3 when the
        // diagonal below is empty.
        if (orientations[6] == 1)
        {
            if (orientations[3] == 1)
            {
                if (orientations[5] == 0)
                {
                    frameRenderer[2].gameObject.SetActive(true);
                    frameRenderer[2].sprite = insideFrame[2];
                }
            }
            else
            {
                frameRenderer[2].gameObject.SetActive(true);
                frameRenderer[2].sprite = abroadFrame[3];
            }
        }
        else
        {
            if (orientations[3] == 1)
            {
                frameRenderer[2].gameObject.SetActive(true);
                frameRenderer[2].sprite = abroadFrame[6];
            }
            else
            {
                frameRenderer[2].gameObject.SetActive(true);
                frameRenderer[2].sprite = abroadFrame[5];
            }
        }
        if (orientations[6] == 1)
        {
            if (orientations[4] == 1)
            {
                if (orientations[7] == 0)
                {
                    frameRenderer[3].gameObject.SetActive(true);
                    frameRenderer[3].sprite = insideFrame[3];
                }
            }
            else
            {
                frameRenderer[3].gameObject.SetActive(true);
                frameRenderer[3].sprite = abroadFrame[4];
            }
        }
        else
        {
            if (orientations[4] == 1)
            {
                frameRenderer[3].gameObject.SetActive(true);
                frameRenderer[3].sprite = abroadFrame[6];
            }
            else
            {
                frameRenderer[3].gameObject.SetActive(true);
                frameRenderer[3].sprite = abroadFrame[7];
            }
        }
        // When only the up-left diagonal is in the strip, without up or left, a bridge sprite
        // joins the two tiles across the corner; the up-right case mirrors this.
        if(orientations[0] == 1 && orientations[1] == 0 && orientations[3] == 0)
        {
            upAndLeftConnect.SetActive(true);
            upAndLeftConnect.GetComponent<SpriteRenderer>().color = frameColor[(int)needColor - 1];
        }
        if (orientations[2] == 1 && orientations[1] == 0 && orientations[4] == 0)
        {
            upAndRightConnect.SetActive(true);
            upAndRightConnect.GetComponent<SpriteRenderer>().color = frameColor[(int)needColor - 1];
        }
        // Only active frame pieces get the tint, so a hidden piece keeps its earlier color.
        for (int i = 0; i < frameRenderer.Length; i++)
        {
            if (frameRenderer[i].gameObject.activeSelf)
            {
                frameRenderer[i].color = frameColor[(int)needColor - 1];
            }
        }
        
    }
    /// <summary>
    /// 消除自己
    /// </summary>
    /// <param name="isLast"></param>
    public void DestroySelf(bool isLast = false)
    {
        // Both branches run a 0.1 second scale-to-zero alongside a 100 degree spin. Only with
        // isLast does the scale tween's completion also call OpenExtendBlock and set
        // waitToCreateNew before destroying the tile.
        if (isLast)
        {
            transform.DOScale(0, 0.1f).OnComplete(() => {
                LevelManager.Instance.OpenExtendBlock();
                M_GamePlay.Instance.m_gameState = M_GameState.waitToCreateNew;
                Destroy(gameObject);
            });
            transform.DOLocalRotate(new Vector3(0, 0, 100), 0.1f);
        }
        else
        {
            transform.DOScale(0, 0.1f).OnComplete(() => {
                Destroy(gameObject);
            });
            transform.DOLocalRotate(new Vector3(0, 0, 100), 0.1f);
        }
    }
}
