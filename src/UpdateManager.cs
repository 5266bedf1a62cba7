/*
 * Shows an update prompt: Start slides the nested Scaler panel in and wires the close and update
 * buttons. Close slides the panel out and sets isEnd so later clicks are ignored. Update opens the
 * store page through Application.OpenURL and also slides the panel out, but leaves isEnd unset, so
 * repeated clicks repeat both actions.
 */
using UnityEngine;

public class UpdateManager : MonoBehaviour {

	GameObject Button_Close;
	GameObject Button_Update;
	Transform m_transform;
	bool isEnd;

	// Use this for initialization
	void Start () {
		m_transform = transform.Find("Scaler").Find("Scaler");
		UIMovement.GetInstance().UI_MoveIn(m_transform.gameObject);
		Button_Close = m_transform.Find("Button_Close").gameObject;
		Button_Update = m_transform.Find("Background_Level").Find("Update").gameObject;
		addListener(Button_Close);
		addListener(Button_Update);
	}

	void addListener(GameObject m_obj){
		EventTriggerListener.Get(m_obj).onClick = OnButtonClick;
	}

	void OnButtonClick(GameObject go){
		if (isEnd) {
			return;
		}
		if (go == Button_Close) {
			isEnd = true;
			UIMovement.GetInstance().UI_MoveOut(m_transform.gameObject);
		}
		else if (go == Button_Update) {
			Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.puzzlegame");
			UIMovement.GetInstance().UI_MoveOut(m_transform.gameObject);
		}
	}
	
}
