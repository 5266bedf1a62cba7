/*
 * Holds the button handlers for an end-of-level panel: show a message, restart the current level,
 * or start the level after the saved MapLevel.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelEnd : MonoBehaviour {

    public Text m_endText;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void setText(string m_text)
    {
        m_endText.text = m_text;
    }

    public void restartLevel()
    {
        LevelManager.Instance.restartLevel();
    }

    public void startNextLevel()
    {
        // MapLevel defaults to 8 when unset, and the next level starts only while the value is
        // below 10, so the highest level started is 10.
        int mapLevel = PlayerPrefs.GetInt("MapLevel", 8);

        if (mapLevel < 10)
        {
            LevelManager.Instance.startLevel(mapLevel + 1);
        }

    }

}
