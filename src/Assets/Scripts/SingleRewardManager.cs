/*
 * Displays one task reward by fetching an icon sprite from m_taskIcons, keyed by the reward type's
 * name, and showing the reward's description text.
 */
using UnityEngine;
using UnityEngine.UI;

public class SingleRewardManager : MonoBehaviour {

	[SerializeField]
	private Image Image_Icon;

	[SerializeField]
	private Text Text_Count;

	[SerializeField]
	private SG_TaskIcons m_taskIcons;

	private SG_Task_Reward m_reward;
	
	public void InitReward(SG_Task_Reward reward){
		m_reward = reward;

		Image_Icon.sprite = m_taskIcons.getFieldValue(m_reward.Type.ToString()) as Sprite;
		Image_Icon.SetNativeSize();

		Text_Count.text = m_reward.Describe;
	}

	/// <summary>
	/// Returns null until InitReward has assigned a sprite.
	/// </summary>
	public Sprite GetIconSprite (){
		return Image_Icon.sprite;
	}
}
