/*
 * Builds a plate of cakes and removes them one per hit. InitMacaroon creates LeftCount cakes at
 * fixed offsets and splits them between two colors. CleanMacaroon takes the last cake and lowers
 * the count. After a delay from MoveEffectManager, it cleans that cake and makes the rest jump, or
 * plays the plate's "3_pia" exit when none remain. The exit's completion destroys the plate.
 */
using System.Collections.Generic;
using UnityEngine;

public class MacaroonManager : MonoBehaviour
{
	[SerializeField]
	private Spine.Unity.SkeletonAnimation m_MacaroonPlateAnim;
	[SerializeField]
	private GameObject macaroonCake;
	[SerializeField]
	private Transform cakesTrans;

	private MacaroonItem m_Macaroon;
	private List<MacaroonCake> m_Cakes = new List<MacaroonCake>();
	/// <summary>
	/// Local offsets for up to nine cakes; cake i sits at PosList[i].
	/// </summary>
	private Vector3[] PosList = new Vector3[9] {
		new Vector3(-69f,83f,0f),
		new Vector3(26f,98f,0f),
		new Vector3(-27f,46f,0f),
		new Vector3(-105f,-1f,0f),
		new Vector3(71f,61f,0f),
		new Vector3(8f,3f,0f),
		new Vector3(-65f,-51f,0f), 
		new Vector3(91f,-9f,0f),
		new Vector3(20f,-72f,0f),
	};
	private int[] CountList = new int[2];

	public void InitMacaroon(MacaroonItem newItem)
	{
		m_Macaroon = newItem;
		int total = m_Macaroon.LeftCount;
		int half = total / 2;
		CountList = new int[2];
		for (int i = 0; i < total; i++)
		{
			// A pick lands on the other color once its color reaches half, e.g. a total of 5 with
			// half 2 always ends as 2 and 3.
			int index = M_Functions.RandomInt(2);
			if (CountList[index] == half)
			{
				index = (index + 1) % 2;
			}
			CountList[index]++;
			MacaroonCake newCake = Instantiate(macaroonCake, transform).GetComponent<MacaroonCake>();
			// Each later cake sits 0.001 further along negative z, e.g. cake 2 at -1.0031.
			newCake.transform.localPosition = PosList[i] + new Vector3(0f, 0f, -1.0001f - i * 0.001f);
			newCake.InitCake(index);
			m_Cakes.Add(newCake);
		}
        m_MacaroonPlateAnim.state.Complete += new Spine.AnimationState.TrackEntryDelegate(State_Complete);
	}

    private void State_Complete(Spine.TrackEntry trackEntry)
    {
		switch (trackEntry.ToString())
		{
			case "3_pia":
				Destroy(gameObject);
				break;
			case "2_jump":
				m_MacaroonPlateAnim.state.SetAnimation(0, "1_wait", true);
				break;
		}
    }

    public void CleanMacaroon(Vector2 centerPos)
	{
		if (m_Macaroon.LeftCount < 1)
		{
			return;
		}
		// Cakes come off the end of the list, so indices 0 to LeftCount-1 stay valid for the jump
		// loop.
		MacaroonCake cake = m_Cakes[m_Macaroon.LeftCount - 1];
		m_Cakes.RemoveAt(m_Macaroon.LeftCount - 1);
		m_Macaroon.LeftCount--;
		float flyTime = MoveEffectManager.Instance.GetDelayTime(GetComponent<RectTransform>().anchoredPosition / M_GamePlay.Instance.UnitScale + Vector2.one * 4, centerPos) - 0.2f;
		if (flyTime < 0)
		{
			flyTime = 0;
		}
		// The delay is MoveEffectManager's time from the plate's grid position (anchoredPosition
		// divided by UnitScale, plus 3.5 on each axis) to centerPos.
		Common_Expand.delayCall(this, () =>
		{
			cake.CleanCake();
			if (m_Macaroon.LeftCount < 1)
			{
				MacaroonCleaned();
			}
			else
			{
				for (int i = 0; i < m_Macaroon.LeftCount; i++)
				{
					m_Cakes[i].CakeJump();
				}
			}
		}, MoveEffectManager.Instance.GetDelayTime(GetComponent<RectTransform>().anchoredPosition / M_GamePlay.Instance.UnitScale + Vector2.one*3.5f, centerPos));
    }

	/// <summary>
	/// 马卡龙消除动画
	/// </summary>
	private void MacaroonCleaned()
	{
		// Shifts the plate 9 units along negative z before "3_pia" plays.
		transform.position += new Vector3(0f, 0f, -9f);
		m_MacaroonPlateAnim.state.SetAnimation(0, "3_pia", false);
	}
}
