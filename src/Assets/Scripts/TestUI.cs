/*
 * Test panel that hides itself unless M_Functions.IsTestMod is set. ChangeTestLevel applies the
 * typed level to map level, map index and last level, logging any failure, and StartLevel loads
 * scene 2.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 测试面板
/// </summary>
public class TestUI : MonoBehaviour
{
    [SerializeField] private InputField TestLevel;//测试关卡

    void Start ()
	{
		if (!M_Functions.IsTestMod)
		{
			this.gameObject.SetActive(false);
		}
	}
	public void ChangeTestLevel ()
	{
		try
		{
			//修改当前选关
			M_GameData.setMapLevel (int.Parse(TestLevel.text));
			//根据选关修改所在地图序号
			M_GameData.GameMapID = (M_GameData.getMapLevel(false) - 1) / 30;

			//记录当前关卡至引导
			M_GameData.setLastLevel(M_GameData.getMapLevel(false));
        }
        catch
        {
			Debug.LogError ("输入格式不对：[" + TestLevel.text + "]");
		}
	}
	public void StartLevel()
	{
		Application.LoadLevel(2);
	}
}
