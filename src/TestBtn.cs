/*
 * Debug button handlers that drive the Android bridge and log outcomes to the debug console. test
 * cycles through purchase ids on each press and starts a purchase. adVideo and adInter request
 * ads, and xx sends a message and expects a bool back.
 */
using System;
using UnityEngine;
using System.Collections;

public class TestBtn : MonoBehaviour 
{
	/// <summary>
	/// Starts at -1 so the first press selects id 0; being static, the position is shared by every
	/// instance.
	/// </summary>
	private static int _id = -1;
	
	public void test()
	{
		if (Common_Expand.isTimeLock("iap")) {
			return;
		}
		
		Action iapOk = ()=>
		{
			DebugConsole.log("iap ok");
		};
		Action iapCancel = ()=>
		{
			DebugConsole.log("iap cancel");
		};

		// Wraps 6 back to 0, so presses cycle 0 through 6; ids 3 and 4 match no case and leave the
		// id empty.
		_id++;
		if (_id > 6) {
			_id = 0;
		}

		string strBuyId = string.Empty;
		switch (_id) {
		case 0:
			strBuyId = "com.mellevo.crazy.candy.bomb.coin100";
			break;
			
		case 1:
			strBuyId = "com.mellevo.crazy.candy.bomb.coin550";
			break;
			
		case 2:
			strBuyId = "com.mellevo.crazy.candy.bomb.coin1200";
			break;
		case 5:
			strBuyId = "com.mellevo.crazy.candy.bomb.package1";
			break;
		case 6:
			strBuyId = "com.mellevo.crazy.candy.bomb.noads";
			break;
		}

		Common_Expand.logConsole("buy " + strBuyId);

		Glb<Aux_UnityAndroid>.Inst.iapBuy (strBuyId, iapOk, iapCancel);

		StartCoroutine (coTest ());
	}

	/// <summary>
	/// Logs the real seconds that pass during a 3.6-second wait, which runs on scaled time.
	/// </summary>
	private IEnumerator coTest()
	{
		long oldTime = System.DateTime.Now.Ticks;

		yield return new WaitForSeconds(3.6f);

		long nowTime = System.DateTime.Now.Ticks;
		long pastTime = (nowTime - oldTime);
		System.TimeSpan dt = System.TimeSpan.FromTicks(pastTime);
		Debug.Log(dt.TotalSeconds);
	}

	public void adVideo()
	{
		if (Common_Expand.isTimeLock("adVideo")) {
			return;
		}

		if (!Glb<Aux_UnityAndroid>.Inst.hasAdVideo ()) {
			return;
		}

		Action adStart = ()=>
		{
			DebugConsole.log("ad shown");
		};
		Action adEnd = ()=>
		{
			DebugConsole.log("ad end");
		};
		Action adCancel = ()=>
		{
			DebugConsole.log("ad cancel");
		};
		
		Glb<Aux_UnityAndroid>.Inst.showAdVideo ("Ads:Video:Test:Show", adStart, adEnd, adCancel);
		
	}

	public void adInter()
	{
		if(!Glb<Aux_UnityAndroid>.Inst.showAdInter ("main")) {
			DebugConsole.log("no inter ad");
		}
	}

	public void xx()
	{
		if (Glb<Aux_UnityAndroid>.Inst.call<bool> ("onUnityMsg", new object[]{ "unity test msg" })) {
			DebugConsole.log ("Unity send msg ok");
		} else {
			DebugConsole.log ("Unity send msg failed");
		}
	}
}
