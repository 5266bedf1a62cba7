/*
 * Shows a notice panel with a single exit button: Start wires the button and slides the panel in
 * with the paper-style movement, and the first exit click sets isEnd and slides the panel out the
 * same way.
 */
using UnityEngine;

public class VideoNotReady : MonoBehaviour {

	GameObject Button_Exit;
	Transform m_transform;
	bool isEnd;

	// Use this for initialization
	void Start () {
		m_transform = transform.Find("Scaler").Find("Scaler");
		Button_Exit = m_transform.Find("Background_Level").Find("Exit").gameObject;
		addListener(Button_Exit);

		UIMovement.GetInstance().UI_MoveIn_Paper(m_transform.gameObject);
	}

	void addListener(GameObject m_obj){
		EventTriggerListener.Get(m_obj).onClick = OnButtonClick;
	}
	
	void OnButtonClick(GameObject go)
	{
		// The click sound plays before the isEnd check, so it still plays after the panel has
		// begun closing.
		Glb<CommonCode.SndMgr>.Inst.playSnd(Vals.Inst._sndList._btnClick.loaded, -1f, 1f);

		if (isEnd) {
			return;
		}
		if (go == Button_Exit) {
			isEnd = true;
			UIMovement.GetInstance().UI_MoveOut_Paper(m_transform.gameObject);
		}
	}
	
}
