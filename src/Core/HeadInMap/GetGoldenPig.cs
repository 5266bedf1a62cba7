/*
 * Runs the golden pig panel. Start shows the saved coin count against the total and splits into
 * three coin tiers, which set the pig animation, the button that stays visible and the intro text,
 * then slides the panel in. ClickBuyBtn starts an in-app purchase. On success it opens a reward
 * claim popup for the stored coins, and when that claim completes it flags the pig button as
 * destroyed, removes it if the map scene is active, closes this panel and flies the gold.
 * ClickCloseBtn fades the pig out and slides the inner scaler away.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Spine.Unity;
using UnityEngine.SceneManagement;
using Fenrirel.Language;

public class GetGoldenPig : MonoBehaviour {

	[SerializeField] private Transform m_transform;
	[SerializeField] private SkeletonAnimation pig;
	[SerializeField] private Text coinNum;
	[SerializeField] private Text introduction;
	[SerializeField] private GameObject buyBtn;
	[SerializeField] private GameObject cannotBuyBtn;
	[SerializeField] private Transform disappearPoint;
	[SerializeField] private AnimationCurve popScale;
	[SerializeField] private AnimationCurve popMove;
	[SerializeField] private Button closeBtn;

	void Start () {
		closeBtn.onClick.AddListener(ClickCloseBtn);
		coinNum.text = M_GameData.GetGoldenPigCoinNum().ToString() + "/" + Vals.Inst.goldenPigTotalAmount.ToString();
		// For example, if the buy amount were 100 and the total 300, then 50 coins shows the goal
		// text with 100 filled in, 150 shows the open tip, and 300 or more shows the full pig.
		if(M_GameData.GetGoldenPigCoinNum() < Vals.Inst.goldenPigBuyAmount){
			pig.state.SetAnimation(0,"kongzhu_daiji",true);
			buyBtn.SetActive(false);
			string intro = LanguageUtil.instance.GetUI("goldPig.goal");
			intro = LanguageUtil.ReplaceParam(intro,"value",Vals.Inst.goldenPigBuyAmount.ToString());
			introduction.text = intro;
		}
		else if(M_GameData.GetGoldenPigCoinNum() < Vals.Inst.goldenPigTotalAmount){
			pig.state.SetAnimation(0,"kongzhu_daiji",true);
			cannotBuyBtn.SetActive(false);
			string intro = LanguageUtil.instance.GetUI("goldPig.openTip");
			introduction.text = intro;
		}
		else{
			pig.state.SetAnimation(0,"manzhu_daiji",true);
			cannotBuyBtn.SetActive(false);
			string intro = LanguageUtil.instance.GetUI("goldPig.openTip.full");
			introduction.text = intro;
		}
		
		UIMovement.GetInstance().UI_MoveIn(m_transform.gameObject);
	}
	//关闭按钮
	public void ClickCloseBtn()
	{
		// Repeated close clicks inside the one-second lock are ignored, so the fade and the
		// move-out start only once.
		if(Common_Expand.isTimeLock("pigClickClose",1))
			return;
		// Tweens the skeleton's alpha to 0 over 0.9 seconds while the panel slides out.
		DOTween.To(()=> pig.skeleton.a, x=> pig.skeleton.a = x, 0, 0.9f);
		UIMovement.GetInstance().UI_MoveOut(transform.Find("Scaler").Find("Scaler").gameObject);
	}
	//购买
	public void ClickBuyBtn()
	{
		if(Common_Expand.isTimeLock("goldenpiggybuyclicked", 0.5f)) return;
		// This callback runs only after the purchase reports success. The coin count is read when
		// it runs, not when the button is clicked.
		System.Action successCB = () => {
			System.Action<RewardClaimItemData[]> onComplete = (RewardClaimItemData[] itemData) =>
			{
				// The flag is saved before the scene check, so the pig button stays removed after
				// the player returns to the map later.
				M_GameData.SetIsDestroyGoldenPigBtn(true);
				if(SceneManager.GetActiveScene() == SceneManager.GetSceneByName("MapSence")){
					HeadInMap.Instance.DestroyGoldenPigBtn();
				}
				ClickCloseBtn();
				// The gold amount and the id 9 match the single reward item below.
				HeadInMap.Instance.AddGoldFly(M_GameData.GetGoldenPigCoinNum(), 9);
			};
			var rewardClaimPopup = Resources.Load<GameObject>("LevelRes/RewardClaimPopup/RewardClaimPopup");
			GameObject RewardClaimPopupInstance = Instantiate(rewardClaimPopup, Vector3.zero, Quaternion.identity) as GameObject;
			RewardClaimItemData[] itemData = new RewardClaimItemData[1];
			itemData[0] = new RewardClaimItemData()
			{
				type = RewardClaimItemType.Gold,
				number = M_GameData.GetGoldenPigCoinNum(),
				id = 9
			};
			RewardClaimPopupInstance.GetComponent<RewardClaimPopup>().Init(itemData, onComplete);
		};
		Glb<Aux_UnityAndroid>.Inst.iapBuy("com.candy.bomb.crush.free.goldenpiggy", successCB);
		Glb<Aux_UnityAndroid>.Inst.umengEvent_Count(M_Functions.Event_Count_Click_Buy_piggy);
	}
}
