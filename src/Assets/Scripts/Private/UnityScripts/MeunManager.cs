/*
 * Controls the in-game menu. Start finds the child buttons, routes their clicks to OnButtonClick
 * and, only in "LevelScene", registers with LevelManager and sets up the tool buttons. It then
 * syncs the music and sound icons with the saved settings, and shows the test and ad buttons as
 * needed. Update handles the Escape key: on the map scene it hides the ads and loads scene 0, and
 * elsewhere it opens or closes the exit popup. Escape presses and menu-open clicks share the
 * counter Vals._menuClickTimes, which can trigger an interstitial ad on every second count. Start
 * must run first, because every other method uses the fields it fills.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using CommonCode;
using Spine.Unity;

public class MeunManager : MonoBehaviour {

	private Transform m_buttons;
	private Transform m_transform;
	GameObject Tool1;
	GameObject Tool2;
	GameObject Tool3;
	GameObject Tool4;
	GameObject Tool5;
	GameObject MusicButton;
	GameObject AudioButton;
	GameObject QuitButton;
	[SerializeField]
	private GameObject mainMenu;
	Image MusicOn;
	Image MusicOff;
	Image AudioOn;
	Image AudioOff;
	Image Quit;
	bool isStart = true;
    /// <summary>
    /// When true, CheckButtonsHide rotates the Buttons panel to 0 degrees. When false, it rotates
    /// it to -179. Each accepted main-menu click flips it.
    /// </summary>
    bool isHide = true;
    bool isInLevel = false;
	int[] m_toolList = new int[5];
	public GameObject ExitLevelCanvas;
	[SerializeField]
	private GameObject _btnAdMore;
	[SerializeField]
	private GameObject _btnTestWin;

	[SerializeField]
	private ActiveGifts _activeGifts;
    
    //是否开出要点击退出的弹框
    public bool isExitPopOpened = false;

    // Use this for initialization
    void Start () {
	    m_transform = transform;


        // These Find calls need children named exactly "Buttons", "Music", "Audio" and "Quit". A
        // missing child makes the .gameObject access throw.
        m_buttons = m_transform.Find("Buttons");
        MusicButton = m_buttons.Find("Music").gameObject;
        AudioButton = m_buttons.Find("Audio").gameObject;
        QuitButton = m_buttons.Find("Quit").gameObject;

		// Every listener points to the same OnButtonClick, which tells the buttons apart by
		// comparing the sender object.
		addListener(mainMenu);
		addListener(MusicButton);
		addListener(AudioButton);
        addListener(QuitButton);
        
		// The "On" icon is the button's own Image and the "Off" icon is its child "Image".
		// CheckButtonState shows one by setting its color to white and hides the other by setting
		// it to clear.
		MusicOn = MusicButton.GetComponent<Image>();
        MusicOff = MusicButton.transform.Find("Image").GetComponent<Image>();
		AudioOn = AudioButton.GetComponent<Image>();
		AudioOff = AudioButton.transform.Find("Image").GetComponent<Image>();


        // The Tool1–Tool5 fields are set only here, through CheckTools. Later calls such as
        // CheckButtonsHide(true) and toolUseGuide rely on that in the level scene.
        if (Application.loadedLevelName == "LevelScene")
        {
            isInLevel = true;
            LevelManager.Instance.m_MeunManager = this;
            CheckTools();
        }
        // With the default arguments this only turns the panel to match isHide. CheckButtonState
        // then applies the saved audio settings.
        CheckButtonsHide();
        CheckButtonState();
        if (M_Functions.IsTestMod)
        {
            m_transform.Find("FPS").gameObject.SetActive(true);
        }

        if (_btnTestWin != null)
        {
            if (M_Functions.IsTestMod)
            {
                _btnTestWin.SetActive(true);
            }
            else
            {
                _btnTestWin.SetActive(false);
            }
        }

		if(_btnAdMore != null)
		{
			// The ad-more button is shown only when the Android helper reports that it has more
			// ads.
			if (Glb<Aux_UnityAndroid>.Inst.hasAdMore())
			{
				_btnAdMore.SetActive (true);
			}
			else
			{
				_btnAdMore.SetActive(false);
			}
		}

    }

	/// <summary>
	/// The exit popup opened by Escape, or null when none is open. Only Update assigns it; the Quit
	/// button creates its popup without storing it here.
	/// </summary>
	private ExitLevelManager m_exitPop = null;
	// Update is called once per frame
	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.Escape))
		{
			if (Application.loadedLevelName == "MapSence")
			{
				Glb<Aux_UnityAndroid>.Inst.showAdBanner (false, true);
				Glb<Aux_UnityAndroid>.Inst.showAdIcon (false, 0, 0, -1, -1);
				Application.LoadLevel(0);
			}
			else
			{
				// Unity's == treats a destroyed object as null, so once the popup is gone the next
				// Escape creates a fresh one.
				if (m_exitPop == null) 
				{
					// Example: the counter goes from 0 to 1 and no ad is shown. On the next press
					// it reaches 2, an interstitial is tried if GetIsPlayAds allows it, and the
					// counter goes back to 0.
					Vals._menuClickTimes ++;

					//在手机的back按钮显示时也弹出广告
					if(Vals._menuClickTimes >= 2)
					{
						Glb<Aux_UnityAndroid>.Inst.isAdInterPlaying = false;
                        //判断是否到达抽取几率
                        if (M_GameData.GetIsPlayAds())
                        {
                            Glb<Aux_UnityAndroid>.Inst.showAdInter(M_Functions.Event_Count_AdsShow_Inter_LevelESC, "main", null);
                        }
						Vals._menuClickTimes = 0;
					}
					m_exitPop = Instantiate (ExitLevelCanvas, Vector2.zero, Quaternion.identity).GetComponent<ExitLevelManager> ();   
				} 
				else 
				{
					// A second Escape while the popup is open closes it instead of stacking a new
					// one.
					m_exitPop.ui_btnClose ();
				}
			}

		}
	}

    /// <summary>
    /// Looks up the five tool slots, records a guide point 40 units above Tool3, and fills the
    /// slots from the right according to the unlock count. Test mode forces the count to 5.
    /// Example: a count of 2 leaves only Tool3 visible as Hammer. A count of 5 shows Hammer,
    /// FlyBroom and MagicCap in Tool1 to Tool3. Any count outside 0–5 falls through to default,
    /// which leaves all five slots active and uninitialised.
    /// </summary>
    private void CheckTools() 
    {
        Transform tools = m_transform.Find("Tools");
        Tool1 = tools.Find("Tool1").gameObject;
        Tool2 = tools.Find("Tool2").gameObject;
        Tool3 = tools.Find("Tool3").gameObject;
        Tool4 = tools.Find("Tool4").gameObject;
        Tool5 = tools.Find("Tool5").gameObject;
        LevelManager.Instance.m_toolGuidePos = Tool3.transform.position + Vector3.up * 40f;

        int m_num = M_GameData.getToolUnlockNum();
        if (M_Functions.IsTestMod)
            m_num = 5;
        switch (m_num)
        {
            case 5:
                Tool1.GetComponent<ToolManager>().InitButtonTool(M_Tool_Type.Hammer);
                Tool2.GetComponent<ToolManager>().InitButtonTool(M_Tool_Type.FlyBroom);
                Tool3.GetComponent<ToolManager>().InitButtonTool(M_Tool_Type.MagicCap);
                Tool4.SetActive(false);
                Tool5.SetActive(false);
                break;
            case 4:
                Tool2.GetComponent<ToolManager>().InitButtonTool(M_Tool_Type.Hammer);
                Tool3.GetComponent<ToolManager>().InitButtonTool(M_Tool_Type.FlyBroom);
                Tool4.SetActive(false);
                Tool1.SetActive(false);
                Tool5.SetActive(false);
                break;
            case 3:
                Tool2.GetComponent<ToolManager>().InitButtonTool(M_Tool_Type.Hammer);
                Tool3.GetComponent<ToolManager>().InitButtonTool(M_Tool_Type.FlyBroom);
                Tool4.SetActive(false);
                Tool1.SetActive(false);
                Tool5.SetActive(false);
                break;
            case 2:
                Tool3.GetComponent<ToolManager>().InitButtonTool(M_Tool_Type.Hammer);
                Tool2.SetActive(false);
                Tool1.SetActive(false);
                Tool4.SetActive(false);
                Tool5.SetActive(false);
                break;
            case 1:
                Tool3.GetComponent<ToolManager>().InitButtonTool(M_Tool_Type.Hammer);
                Tool1.SetActive(false);
                Tool2.SetActive(false);
                Tool5.SetActive(false);
                Tool4.SetActive(false);
                break;
            case 0:
                Tool1.SetActive(false);
                Tool2.SetActive(false);
                Tool3.SetActive(false);
                Tool4.SetActive(false);
                Tool5.SetActive(false);
                break;
            default:
                break;
        }
    }
	/// <summary>
	/// isReset forces the collapsed state before the tween. The 0.8 s rotation restarts on every
	/// call. The tool buttons are shown or hidden only when the call comes from a click in
	/// LevelScene.
	/// </summary>
	public void CheckButtonsHide(bool isClick=false,bool isReset=false)
	{
		if(isReset)
		{
			isHide=true;
		}
		if(isHide)
		{
			m_buttons.DORotate(new Vector3(0,0,0),0.8f);
		}
		else
		{
            m_buttons.DORotate(new Vector3(0, 0, -179), 0.8f);
		}
		if(isClick&&Application.loadedLevelName=="LevelScene")
		{
			Tool1.GetComponent<ToolManager>().HideOrShow(!isHide);
			Tool2.GetComponent<ToolManager>().HideOrShow(!isHide);
			Tool3.GetComponent<ToolManager>().HideOrShow(!isHide);
		}
	}

    /// <summary>
    /// Restores the stored audio states first, then sets the icons and playback from them. Music
    /// plays "map" on the map scene and "game" elsewhere unless a harvest is running; when music is
    /// off, the background music stops in either scene. Sound effects are switched by setting
    /// SndVol to 1 or 0.
    /// </summary>
    private void CheckButtonState()
    {
        M_GameData.resumeAudiostates();

        //恢复音乐状态
        if (M_GameData.getIsMusicOpen())
        {
            MusicOff.color = Color.clear;
            MusicOn.color = Color.white;

            if(Application.loadedLevelName == "MapSence")
            {
                Glb<SndMgr>.Inst.changeBgm("map", true, true, false);
            }
            else
            {
                // Outside the map scene this needs M_GamePlay.Instance to exist.
                if(!M_GamePlay.Instance.isHarvest)
                    Glb<SndMgr>.Inst.changeBgm("game", true, true, false);
            }
        }
        else
        {
            MusicOff.color = Color.white;
            MusicOn.color = Color.clear;

            if (Application.loadedLevelName == "MapSence")
            {
                Glb<SndMgr>.Inst.stopBgm(true);

            }
            else
            {
                Glb<SndMgr>.Inst.stopBgm(true);
            }
        }

        //恢复音效状态
        if (M_GameData.getIsAudioOpen())
        {
            AudioOff.color = Color.clear;
            AudioOn.color = Color.white;

            Glb<SndMgr>.Inst.SndVol = 1;
        }
        else
        {
            AudioOff.color = Color.white;
            AudioOn.color = Color.clear;

            Glb<SndMgr>.Inst.SndVol = 0;
        }
    }

	private void addListener(GameObject m_obj)
	{
		EventTriggerListener.Get(m_obj).onClick = OnButtonClick;
	}
	void OnButtonClick(GameObject go)
	{
        // The click sound plays for every button before the handler checks which one was clicked.
        Glb<SndMgr>.Inst.playSnd(Vals.Inst._sndList._btnClick.loaded, -1f, 1f);

        if (go == mainMenu)
		{
			// A click is dropped while isTimeLock reports the "isMainMenu" key within its 0.25 s
			// window, so isHide does not flip twice.
			if(Common_Expand.isTimeLock("isMainMenu", 0.25f))
				return;

            isHide = !isHide;
            CheckButtonsHide(true);
            // The ad counter advances only when the menu is opened (isHide becomes false) outside
            // the map scene. Closing the menu does not count.
            if (Application.loadedLevelName != "MapSence" && !isHide)
            {
                Vals._menuClickTimes++;
                if (Vals._menuClickTimes >= 2)
                {
					Glb<Aux_UnityAndroid>.Inst.isAdInterPlaying = false;
                    //判断是否到达抽取几率
                    if (M_GameData.GetIsPlayAds())
                    {
                        Glb<Aux_UnityAndroid>.Inst.showAdInter(M_Functions.Event_Count_AdsShow_Inter_MeunClick, "main", null);
                    }
                    Vals._menuClickTimes = 0;
                }

            }

        }
        else if (go == AudioButton)
		{
            // The saved flag is inverted and persisted, then CheckButtonState reapplies icons and
            // volume from it.
            M_GameData.setIsAudioOpen(!M_GameData.isAudioOpen, true);

            CheckButtonState();
        }
		else if (go ==MusicButton)
		{
            M_GameData.setIsMusicOpen(!M_GameData.isMusicOpen, true);

            CheckButtonState();
		}
		else if (go == QuitButton)
		{
			// On the map scene Quit hides the ads and returns to scene 0. In a level it spawns an
			// exit popup.
			if(Application.loadedLevelName == "MapSence")
			{
				Glb<Aux_UnityAndroid>.Inst.showAdBanner(false, true);
				Glb<Aux_UnityAndroid>.Inst.showAdIcon(false, 0, 0, -1, -1);

				Application.LoadLevel(0);
			}
			else
			{
                Instantiate (ExitLevelCanvas, Vector2.zero, Quaternion.identity);
			}
		}
	}

	public void ui_btnAdMore()
	{
		Glb<Aux_UnityAndroid>.Inst.showAdMore ();
	}

	public void ui_btnTestWin()
	{
		// Forces a winning end of the level. The button that calls this is active only in test
		// mode.
		LevelManager.Instance.EndLevel ("Win", true);
	}

	//工具提示动画
	public void toolUseGuide()
	{
		// kinds is (unlock count + 1) / 2. Example: 0 gives 0 and the method returns; 1 or 2 give
		// 1 (Hammer); 3 or 4 give 2 (Hammer and FlyBroom); 5 gives 3.
		int sum = 0;
		int kinds = (M_GameData.getToolUnlockNum()+1) / 2;
		if (kinds < 1) return;

		
		// Three slots are enough, since kinds is at most 3 for the unlock counts CheckTools
		// handles.
		int[] counts = new int[3];

		for(int i=0; i < kinds; i++)
		{
			switch (i)
			{
			case 0:
				counts[i] = M_GameData.getToolCount( M_Tool_Type.Hammer);
					break;
			case 1:
				counts[i] = M_GameData.getToolCount( M_Tool_Type.FlyBroom);
					break;
			case 2:
				counts[i] = M_GameData.getToolCount( M_Tool_Type.MagicCap);
					break;
			}

			sum += counts[i];
		}

		//没有拥有道具就退出方法
		if (sum < 1) return;

		// A random kind is tried first. If the player owns none of it, the loop takes the last
		// kind with a count above 0.
		int index = M_Functions.RandomInt(120);

		//先选择自己有的道具
		if(counts[index%kinds] > 0) index %= kinds;
		else
		{
			//循环所有道具，只要找到有的就行
			for(int i=0; i<kinds; ++i)
			{
				if (counts[i] > 0)
				{
					index = i;
				}
			}
		}


		GameObject tmpGo = null;
		// CheckTools fills the tool buttons from the right, so index + 3 - kinds maps a kind to
		// its button. Example: with kinds 2, Hammer (index 0) maps to 1, which is Tool2; with
		// kinds 1, Hammer maps to 2, which is Tool3.
		switch (index + 3 - kinds)
		{
		case 0:
			tmpGo = Tool1;
			break;
		case 1:
			tmpGo = Tool2;
			break;
		case 2:
			tmpGo = Tool3;
			break;
		}

		if(tmpGo != null)
		{
			tmpGo.GetComponent<ToolManager>().GuideThisTool();
		}
	}

	public void OfferActiveGifts()
	{
		_activeGifts.InitGifts();
	}
}
