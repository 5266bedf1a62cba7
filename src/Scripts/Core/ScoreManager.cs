/*
 * Keeps per-level scores in PlayerPrefs under keys made of "Score" plus the level number, and
 * tracks a combo count that is reported to the task manager on each increment. When asked, it
 * turns that count into a rating effect and a voice line. It also spawns star effects from the
 * same prefab array. Awake publishes Instance so other scripts can reach it.
 */
using UnityEngine;


public class ScoreManager : MonoBehaviour 
{
	public GameObject[] m_evaluates;

	private int[] scores;

	private int Combos = 0;

	public static ScoreManager Instance=null;
	
	string scoreHead = "Score";

	int LevelCount = 200;

	void Awake()
	{
		Instance = this;
	}
	void Start()
	{
		scores = new int[LevelCount];
		InitScores ();
	}

    private void InitScores()
    {
         //从本地取回数据
         for (int i = 0; i < LevelCount; i++)
         {
             // Level 7 reads key "Score7"; a level never saved yields 0.
             scores[i] = PlayerPrefs.GetInt((scoreHead + i).ToString(), 0);
         }
    }

    public void SetScore(int Level, int Score)
    {
        // Uses the same key scheme as the loading loop, so GetScore returns this value.
        PlayerPrefs.SetInt((scoreHead + Level).ToString(), Score);

      }

      public int GetScore(int Level) {

          return PlayerPrefs.GetInt((scoreHead + Level).ToString(), 0);
      }

	public void resetCombos()
	{
		Combos = 0;
	}

	public void addCombos()
	{
		Combos ++;

        SG_TaskManager.GetInstance().SetData(SG_TaskDataType.Collect_Oneshot_Item_All, Combos, false);
    }

	public void evaluateCombos()
	{
		// Below 15 nothing spawns; 15–19 gives n=1 and prefab m_evaluates[0], 20 or more gives n=2
		// and m_evaluates[1], and the voice clip name ends with that n.
		if (Combos >= 15) {
			int n = 0;
			
			if(Combos >= 20)
			{
				n = 2;
			}else if(Combos >= 15)
			{
				n = 1;
			}
			
			GameObject m_effect = (GameObject)Instantiate (m_evaluates [n-1], M_Functions.GamePosOffset + Vector2.up * 300, Quaternion.identity);

            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Voice_Judge + n);
            
    	}
	}

    //生成一个星
    public GameObject LightingAUIStar(Vector2 m_pos, Quaternion m_rot)
    {
        // With index 3 here and index 4 below, m_evaluates needs at least five prefabs.
        GameObject m_flyStar = (GameObject)Instantiate(m_evaluates[3], m_pos, m_rot);

        return m_flyStar;
    }

    public GameObject LightingAVictoryStar(Vector2 m_pos, Quaternion m_rot)
    {
        GameObject m_flyStar = (GameObject)Instantiate(m_evaluates[4], m_pos, m_rot);

        return m_flyStar;
    }
    
}
