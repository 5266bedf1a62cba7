/*
 * Drives one level marker on the map: a Spine stone animation, a level-number text and up to three
 * Spine stars with static fallback images. setLevel has to run first. It picks the stone's intro
 * animation and stores its exit animation name from the level state, and it shows or hides the
 * stars. The state_End handler it subscribes reacts when stone animations finish: normal intros
 * give way to a static image, boss intros start a loop, and any exit animation destroys the
 * marker. closeLevel plays the stored exit, while OpenLevel and UnLockLevel later reveal stars or
 * turn a locked level into a passed one.
 */
using System.Collections;
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;

public class LevelInMap : MonoBehaviour
{
    [SerializeField] public GameObject m_Level;
    [SerializeField] public GameObject Star1;
    [SerializeField] public GameObject Star2;
    [SerializeField] public GameObject Star3;
    [SerializeField] public TextMesh m_Text_Level;

    /// <summary>
    /// setLevel assigns this skeleton data to m_AStone when the chosen state is a boss state.
    /// </summary>
    [SerializeField] public SkeletonDataAsset m_BossLevelAssetes;
    [SerializeField] public SkeletonAnimation m_AStone;
    [SerializeField] public SkeletonAnimation m_AStar1;
    [SerializeField] public SkeletonAnimation m_AStar2;
    [SerializeField] public SkeletonAnimation m_AStar3;
    Transform m_BoneFollower;

    /// <summary>
    /// Exit animation name chosen by setLevel; close plays it and compares it to decide whether the
    /// stone renderer must be re-enabled.
    /// </summary>
    string StopName_Stone;
    /// <summary>
    /// LevelImg child found in setLevel; state_End shows it after a normal intro or unlock, and
    /// close hides it again.
    /// </summary>
    GameObject m_LevelImg = null;
    float waitTime = 0.4f;

    /// <summary>
    /// The N colors are clear, so a locked level shows no number; in test mode Start copies the
    /// passed colors over them.
    /// </summary>
    Color Color_Normal_P = new Color(255f / 255f, 234f / 255f, 0f / 255f, 255f / 255f);
    Color Color_Normal_N = Color.clear;
    Color Color_Boss_P = new Color(255f / 255f, 234f / 255f, 0f / 255f, 255f / 255f);
    Color Color_Boss_N = Color.clear;
    void Start()
    {
        m_BoneFollower = transform.Find("BoneFollower");
        m_Text_Level.GetComponent<MeshRenderer>().sortingOrder = 50;
        // Each star gets a slightly different speed between 0.95 and 1.05, so the stars of
        // neighbouring markers drift out of step.
        m_AStar1.timeScale = Random.Range(0.95f, 1.05f);
        m_AStar2.timeScale = Random.Range(0.95f, 1.05f);
        m_AStar3.timeScale = Random.Range(0.95f, 1.05f);
        if (M_Functions.IsTestMod)
        {
            Color_Boss_N = Color_Boss_P;
            Color_Normal_N = Color_Normal_P;
        }
    }

    bool isHide = true;
    /// <summary>
    /// Set by setLevel; OpenLevel and UnLockLevel use it as the key into saved level data.
    /// </summary>
    int m_levelCount = 1;
    public void setLevel(M_LevelState LevelState, int LevelCount, int StarCount, bool isNew)
    {
        m_LevelImg = transform.Find("LevelImg").gameObject;
        m_LevelImg.SetActive(false);
        m_levelCount = LevelCount;
        // Locked states show as passed in test mode or for any level below the last one. The
        // promotion is written to saved data only below the last level, so test mode alone changes
        // the display only. Example: if the last level is 12, level 5 stored as NORMAL_N is saved
        // as NORMAL_P.
        if (M_Functions.IsTestMod || m_levelCount < M_GameData.getLastLevel())
        {
            switch (LevelState)
            {
                case M_LevelState.BOSS_N:
                    LevelState = M_LevelState.BOSS_P;
                    if (m_levelCount < M_GameData.getLastLevel())
                        M_GameData.setLevelState(LevelCount, LevelState);
                    break;
                case M_LevelState.NORMAL_N:
                    LevelState = M_LevelState.NORMAL_P;
                    if (m_levelCount < M_GameData.getLastLevel())
                        M_GameData.setLevelState(LevelCount, LevelState);
                    break;
                default:
                    break;
            }
        }

        // Stays null for a locked normal level, so no intro animation is played for it.
        string LevelStateStr_in = null;
        bool isBoss = false;
        switch (LevelState)
        {
            case M_LevelState.BOSS_P:
                LevelStateStr_in = M_Functions.Level_BOSS_P_in;
                StopName_Stone = M_Functions.Level_BOSS_P_out;
                m_Text_Level.color = Color_Boss_P;
                isBoss = true;
                break;
            case M_LevelState.BOSS_N:
                LevelStateStr_in = M_Functions.Level_BOSS_N_in;
                StopName_Stone = M_Functions.Level_BOSS_N_out;
                m_Text_Level.color = Color_Boss_N;
                isBoss = true;
                break;
            case M_LevelState.NORMAL_P:
                LevelStateStr_in = M_Functions.Level_Normal_P_in;
                StopName_Stone = M_Functions.Level_Normal_P_out;
                m_Text_Level.color = Color_Normal_P;
                break;
            case M_LevelState.NORMAL_N:
                LevelStateStr_in = null;
                StopName_Stone = M_Functions.Level_Normal_N_out;
                m_Text_Level.color = Color_Normal_N;
                // A locked normal marker at the last level starts hidden; UnLockLevel activates it
                // again.
                if (m_levelCount == M_GameData.getLastLevel())
                {
                    gameObject.SetActive(false);
                }
                break;
            default:
                break;
        }

        if (isBoss)
        {
            m_AStone.skeletonDataAsset = m_BossLevelAssetes;
        }

        // From here on, state_End receives the end of every stone track, including this intro and
        // the later exit.
        m_AStone.state.End += state_End;
        if (LevelStateStr_in != null)
        {
            m_AStone.state.SetAnimation(1, LevelStateStr_in, false);
        }

        m_Text_Level.text = LevelCount.ToString();
        // Wider numbers sit higher and smaller: 1–9 at scale 0.68, 10–99 at 0.54, 100 and up at
        // 0.42. Example: level 42 moves to (5, 20) at scale 0.54.
        if (LevelCount > 99)
        {
            m_Text_Level.transform.localPosition = new Vector2(5f, 30f);
            m_Text_Level.transform.localScale = new Vector2(0.42f, 0.42f);
        }
        else if (LevelCount > 9)
        {
            m_Text_Level.transform.localPosition = new Vector2(5f, 20);
            m_Text_Level.transform.localScale = new Vector2(0.54f, 0.54f);
        }
        else
        {
            m_Text_Level.transform.localPosition = new Vector2(0f, 12f);
            m_Text_Level.transform.localScale = new Vector2(0.68f, 0.68f);
        }
        MyDotweenAdd.FadeFrom(m_Text_Level.gameObject, 0f, 0.2f, Ease.Linear);

        // This check reads saved state, not the local promoted value. Because && binds tighter
        // than ||, stars are also hidden when a new level was just opened, this is the level
        // before the last, and (LevelCount + 10) % 20 is not 0. Example: last level 8, LevelCount
        // 7, so 17 % 20 ≠ 0 and the stars stay hidden for OpenLevel to reveal; LevelCount 10 gives
        // 20 % 20 = 0, so the stars show.
        if (M_GameData.getLevelState(LevelCount) == M_LevelState.BOSS_N ||
            M_GameData.getLevelState(LevelCount) == M_LevelState.NORMAL_N ||
            M_GameData.getIsOpenNewLevel() && m_levelCount == M_GameData.getLastLevel() - 1 && (LevelCount + 10) % 20 != 0)
        {
            Star1.SetActive(false);
            Star2.SetActive(false);
            Star3.SetActive(false);
            return;
        }
        // All static star images start off; tryShiningStar turns one back on for each star that is
        // not animated.
        Star1.transform.Find("StarImg").gameObject.SetActive(false);
        Star2.transform.Find("StarImg").gameObject.SetActive(false);
        Star3.transform.Find("StarImg").gameObject.SetActive(false);
        // The thresholds are cumulative. Two stars show Star1 and Star2 and hide Star3; zero or
        // fewer hide all three.
        if (StarCount > 0)
        {
            tryShiningStar(Star1, m_AStar1, isNew);
        }
        else
        {
            Star1.SetActive(false);
        }
        if (StarCount > 1)
        {
            tryShiningStar(Star2, m_AStar2, isNew);
        }
        else
        {
            Star2.SetActive(false);
        }
        if (StarCount > 2)
        {
            tryShiningStar(Star3, m_AStar3, isNew);
        }
        else
        {
            Star3.SetActive(false);
        }
    }
    /// <summary>
    /// New stars are drawn at sorting order 120, play the shining intro and queue the looping
    /// animation, then drop to order 10 after 1.6 s. Old stars switch off the Spine renderer and
    /// show the static image instead.
    /// </summary>
    void tryShiningStar(GameObject StarOBJ, SkeletonAnimation Star, bool isNew)
    {
        StarOBJ.SetActive(true);
        if (isNew)
        {
            StarOBJ.GetComponent<MeshRenderer>().sortingOrder = 120;
            Star.state.SetAnimation(1, M_Functions.Star_Shining_in_map, false);
            Star.state.AddAnimation(1, M_Functions.Star_Shining_loop_map, true, 0);
            StartCoroutine(changeStarLayer(StarOBJ));
        }
        else
        {
            Star.GetComponent<MeshRenderer>().enabled = false;
            Star.transform.Find("StarImg").gameObject.SetActive(true);
        }
    }
    IEnumerator changeStarLayer(GameObject Star)
    {
        yield return new WaitForSeconds(1.6f);
        Star.GetComponent<MeshRenderer>().sortingOrder = 10;
    }
    public void closeLevel()
    {
        StartCoroutine(close());
    }

    /// <summary>
    /// A random delay of 0–0.5 s staggers the closing of markers. The exit plays on track 3 while
    /// the text fades out over 0.15 s, and state_End destroys the marker when the exit ends. A
    /// passed normal stone was hidden behind LevelImg after its intro, so it is made visible again
    /// for the exit to be seen.
    /// </summary>
    IEnumerator close()
    {
        yield return new WaitForSeconds(Random.Range(0f, 0.5f));
        m_AStone.state.SetAnimation(3, StopName_Stone, false);
        MyDotweenAdd.FadeTo(m_Text_Level.gameObject, 0f, 0.15f, Ease.Linear, null);
        if (StopName_Stone == M_Functions.Level_Normal_P_out)
        {
            m_AStone.GetComponent<MeshRenderer>().enabled = true;
            m_LevelImg.SetActive(false);
        }
    }
    /// <summary>
    /// The ended entry's text is matched against animation names. An unlock is handled like the
    /// matching intro, and any of the four exits removes the marker.
    /// </summary>
    void state_End(TrackEntry trackEntry)
    {
        if (trackEntry.ToString() == M_Functions.Level_Normal_P_in ||
            trackEntry.ToString() == M_Functions.Level_Normal_unlock)
        {
            m_AStone.GetComponent<MeshRenderer>().enabled = false;
            m_LevelImg.SetActive(true);
        }
        else if (trackEntry.ToString() == M_Functions.Level_BOSS_P_in ||
            trackEntry.ToString() == M_Functions.Level_BOSS_unlock)
        {
            m_AStone.state.SetAnimation(2, M_Functions.Level_BOSS_P_loop, true);
        }
        else if (trackEntry.ToString() == M_Functions.Level_BOSS_N_in)
        {
            m_AStone.state.SetAnimation(2, M_Functions.Level_BOSS_N_loop, true);
        }
        else if (trackEntry.ToString() == M_Functions.Level_Normal_N_out ||
            trackEntry.ToString() == M_Functions.Level_Normal_P_out ||
            trackEntry.ToString() == M_Functions.Level_BOSS_P_out ||
            trackEntry.ToString() == M_Functions.Level_BOSS_N_out)
        {
            Destroy(gameObject);
        }

    }
    /// <summary>
    /// Coroutine that does nothing when the next level is already passed. Otherwise it reveals this
    /// level's saved stars one by one as new, 0.2–0.4 s apart. These are the stars setLevel hid
    /// under the new-level condition.
    /// </summary>
    public IEnumerator OpenLevel()
    {
        if (M_GameData.getLevelState(m_levelCount + 1) == M_LevelState.BOSS_P || M_GameData.getLevelState(m_levelCount + 1) == M_LevelState.NORMAL_P)
        {
            yield return 0;
        }
        else
        {
            int StarCount = M_GameData.getLevelStar(m_levelCount);
            if (StarCount > 0)
            {
                Star1.SetActive(true);
                tryShiningStar(Star1, m_AStar1, true);
                yield return new WaitForSeconds(Random.Range(0.2f, 0.4f));
            }
            if (StarCount > 1)
            {
                Star2.SetActive(true);
                tryShiningStar(Star2, m_AStar2, true);
                yield return new WaitForSeconds(Random.Range(0.2f, 0.4f));
            }
            if (StarCount > 2)
            {
                Star3.SetActive(true);
                tryShiningStar(Star3, m_AStar3, true);
                yield return new WaitForSeconds(Random.Range(0.2f, 0.4f));
            }
        }
    }
    /// <summary>
    /// Only locked states change. They are saved as passed, the unlock animation plays on track 4,
    /// and state_End then treats it like the intro. Any other state leaves the marker unchanged.
    /// </summary>
    public void UnLockLevel()
    {
        switch (M_GameData.getLevelState(m_levelCount))
        {
            case M_LevelState.BOSS_N:
                M_GameData.setLevelState(m_levelCount, M_LevelState.BOSS_P);
                m_AStone.state.SetAnimation(4, M_Functions.Level_BOSS_unlock, false);
                m_Text_Level.color = Color_Boss_P;
                break;
            case M_LevelState.NORMAL_N:
                gameObject.SetActive(true);
                M_GameData.setLevelState(m_levelCount, M_LevelState.NORMAL_P);
                m_AStone.state.SetAnimation(4, M_Functions.Level_Normal_unlock, false);
                m_Text_Level.color = Color_Normal_P;
                break;
            default:
                break;
        }
    }
}
