/*
 * Test helper that moves the saved map level one up or down, recomputes the map index as
 * (level-1)/30 (level 31 gives map 1), records the result as the last level and loads scene index
 * 2.
 */
using UnityEngine;

public class TestLvChange : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    private void GoToNextLv()
    {
        M_GameData.setMapLevel(M_GameData.getMapLevel(false) + 1);

        M_GameData.GameMapID = (M_GameData.getMapLevel(false) - 1) / 30;

        M_GameData.setLastLevel(M_GameData.getMapLevel(false));

        StartLevel();
    }

    private void GoToLastLv()
    {
        M_GameData.setMapLevel(M_GameData.getMapLevel(false) - 1);

        M_GameData.GameMapID = (M_GameData.getMapLevel(false) - 1) / 30;

        M_GameData.setLastLevel(M_GameData.getMapLevel(false));

        StartLevel();
    }

    private void StartLevel()
    {
        Application.LoadLevel(2);
    }
}
