/*
 * Plain data holder for one player's rank row: a level and a count, plus references to that row's
 * level text, head image, head background, VIP badge and word object.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>   <para> 单个玩家；</para>
/// </summary>
public class ChallengeRank{
    public ERankPerson eRankPerson;
    public int Level;
    public Text LvText;
    public Image HeadImage;
    public GameObject WordObj;
    public Text WordText;
    public Image HeadBgImage;
    public Image VipImage;
    public int num;

}
