/*
 * Runs the start menu. Start lays out the menu buttons. Update first waits for AlmlManage, then
 * for the scene info and save data, and then steps a state machine from fade-in, to an idle menu,
 * to a fade-out that loads the chosen scene. Button callbacks only record the target scene and
 * change the state. Update loads the scene a frame after the fader reports that the fade has
 * ended. mServiceOn picks which of the two More buttons is shown, and mBtnActive tracks whether
 * the GUI is hidden while an interstitial is open.
 */
using UnityEngine;

public class StartMenu_Manage : MonoBehaviour {
	/// <summary>
	/// Mirrors whether the menu objects are active, so SetActiveGUIObject can skip repeat calls;
	/// eMenu asks for true on every frame once the interstitial is closed.
	/// </summary>
	private	bool	mBtnActive	= true;

	/// <summary>
	/// Set by PushBtn_SceneChange and passed to LoadLevel in the eMenuFadeOut_E state.
	/// </summary>
	private	string				mNextScean;
	/// <summary>
	/// True on the first entry into a scene; the fader is then cleared and no fade-in runs.
	/// </summary>
	private bool				mFirst;
	/// <summary>
	/// True selects btnMore and false selects btnMoreFirst in SetButtonAppearFlag; both buttons
	/// share one slot.
	/// </summary>
	private	bool				mServiceOn		= false;
	/// <summary>
	/// Latched by the first scene press and never cleared, so every later scene press and More
	/// press is ignored.
	/// </summary>
	private	bool				mPushSceneChangeBtn = false;

    void Start() {
        // Big buttons scale with screen height: on a 1136x640 screen, height=64 and bheight=211.2,
        // and Zoo gets the larger bwidth=274.56.
        float height = Screen.height * 0.1f;
        Vector2 v = Vector2.zero;
		float bheight = Screen.height * 0.33f;
		float inter = 20;
		float bwidth = bheight * 1.3f;

		{
			Vector2 BtnZ_v = v;
			BtnZ_v.y = Screen.height - (height + bwidth * 0.5f);
			// v.y = 640-(64+105.6) = 470.4. Zoo's y drops by half the size difference,
			// (274.56-211.2)/2 = 31.68, to 438.72, so all three buttons share the edge at
			// Screen.height - height.
			v.y = Screen.height - (height + bheight * 0.5f);
			Vector2 BtnW_v = v;
			Vector2 BtnE_v = v;

			if (btnZoo)
			{
				BtnZ_v = v;
				// Zoo and Extra sit inter+bheight either side of the centre: 568 minus or plus
				// 231.2 gives 336.8 and 799.2.
				BtnZ_v.x = Screen.width * 0.5f - (inter + bheight);	// +-
				BtnZ_v.y -= (bwidth - bheight) * 0.5f;
				btnZoo.Init(BtnZ_v, bwidth, new System.Action(PushBtn_Zoo));
			}
			if (btnExtra)
			{
				BtnE_v.x = Screen.width * 0.5f + (inter + bheight);
				btnExtra.Init(BtnE_v, bheight, new System.Action(PushBtn_Extra));
			}
			if (btnWorld)
			{
				// Averages the x of the other two (plus half the Zoo size), then shifts by a
				// quarter bheight: (799.2+336.8+137.28)/2-52.8 = 583.84. If Zoo or Extra is
				// unassigned, its x stays 0 and pulls World's x down.
				BtnW_v.x = (BtnE_v.x + BtnZ_v.x + bwidth * 0.5f) * 0.5f - bheight * 0.25f;
				btnWorld.Init(BtnW_v, bheight, new System.Action(PushBtn_World));
			}
		}
		{
			// Small buttons use a size of 50 scaled against a 320-high reference (100 on a
			// 640-high screen) and run leftward from the right edge: More at 1086, Setting at 986,
			// Safari at 886.
			bheight = 50 * (Screen.height / 320f);
			v.y = 0 + (bheight * 0.5f);
			v.x = Screen.width - (bheight * 0.5f);

			if (btnMore)
			{
				btnMore.Init(v, bheight, new System.Action(PushBtn_More));
			}
			if (btnMoreFirst)
			{
				btnMoreFirst.Init(v, bheight, new System.Action(PushBtn_MoreFirst));
			}
			// The More pair takes one slot; if both are missing, Setting takes the corner slot.
			if (btnMore || btnMoreFirst)
			{
				v.x -= (bheight);
			}
			if (btnSetting)
			{
				btnSetting.Init(v, bheight, new System.Action(PushBtn_Setting));
			}
			if (btnSafari)
			{
				v.x -= (bheight);
				btnSafari.Init(v, bheight, new System.Action(PushBtn_Safari));
			}
		}
	}

	/// <summary>
	/// r = 0.5/(height/width). Above 1 it is clamped, and the excess shrinks the x offset instead:
	/// at 1200x480, r=1.25, extraWidth=0.8 and x = 1200*0.15*0.8 = 144. At 1136x640, r≈0.8875 and
	/// the size is 640*0.39*0.8875 ≈ 221.5.
	/// </summary>
	private void _SetupPolicyButton() {
		if( btnPolicy == null ) {
			return;
		}
		float wBase = 0.5f;
		float ratio = Screen.height;
		ratio /= Screen.width;
		float r = wBase / ratio;
		float extraWidth = 1f;
		if( r > 1f ) {
			extraWidth = 1f / r;
			r = 1f;
		}
		Vector2 pos;
		float onePer = 1f;
		onePer = Screen.height * 0.65f * 0.6f;
		onePer *= r;
		pos.x = Screen.width * 0.15f * extraWidth;	//横
		pos.y = Screen.height - 32;	//縦
		btnPolicy.aspect = 0.18604651f;
		btnPolicy.Init(pos, onePer, new System.Action(PushBtn_Policy));
	}

    void Update() {
		// The first frame only asks AlmlManage to start; no state runs until it reports that it is
		// initialized.
		if (!mIsAlmlStart)
		{
			AlmlManage.RequestStart();
			mIsAlmlStart = true;
			return;
		}
		if (!AlmlManage.IsInitialized())
		{
			return;
		}

		switch (mStateFade)
		{
		case eFadeState.eMenuFadeIn:

			// Each check retries on the next frame until its objects exist, so the setup below
			// runs once, after both checks succeed.
			if (!SetSceanInfo()) { return; }
			if (!CheckSaveData_MorePush()) { return; }
			if (!mFirst) {
				SetFadeIn();
			}
			SetButtonAppearFlag(true);
			// Sends the install action to the reward-ad SDK once per menu entry.
			GreeAdsReward.setAppInfo("YOUR_GREE_APP_ID","YOUR_GREE_SITE_KEY",false);
			GreeAdsReward.sendAction("YOUR_GREE_CAMPAIGN_ID","install","realanimalshd://greereward");

			MelletiaInterstitialAduGUIMgr.AuSmartPathOn();
			_SetupPolicyButton();

			mStateFade = eFadeState.eMenu;
			break;

		case eFadeState.eMenu:
			// Re-shows the GUI that PushBtn_Safari hid, once the interstitial reports that it is
			// closed.
			if (MelletiaInterstitialAduGUIMgr.IsClosed()) {
				SetActiveGUIObject(true);
			}
			break;

		case eFadeState.eMenuFadeOut_S:
			// This state advances only when a fader is assigned, because CheckFadeEnd returns
			// false without one.
			if (CheckFadeEnd())
			{
				if (loadMark)
				{
					loadMark.SetOnFlag(true);
				}

				mStateFade = eFadeState.eMenuFadeOut_E;
			}
			break;

		case eFadeState.eMenuFadeOut_E:

			Application.LoadLevel(this.mNextScean);
			// eEnd idles, so LoadLevel is requested only once.
			mStateFade = eFadeState.eEnd;
			break;

		case eFadeState.eEnd:
			break;
		}
    }

	/// <summary>
	/// Only the More button that matches mServiceOn is changed; the other button of the pair keeps
	/// its current flag.
	/// </summary>
	void SetButtonAppearFlag(bool flag)
	{
		if (btnZoo)		{btnZoo.SetAppearFlag(flag);}
		if (btnWorld)	{btnWorld.SetAppearFlag(flag);}
		if (btnExtra)	{btnExtra.SetAppearFlag(flag);}
		if (title)		{title.SetAppearFlag(flag);}

		if (mServiceOn)
		{
			if (btnMore)	{btnMore.SetAppearFlag(flag);}
		}
		else
		{
			if (btnMoreFirst)	{btnMoreFirst.SetAppearFlag(flag);}
		}

		if (btnSetting)	{btnSetting.SetAppearFlag(flag);}
		if (btnSafari)	{btnSafari.SetAppearFlag(flag);}
 		if (btnPolicy)	{btnPolicy.SetAppearFlag(flag);}
	}

	// ========================
	private bool SetFadeOut()
	{
		if (fader)
		{
			fader.FadeOut();
			return true;
		}
		return false;
	}
	private bool SetFadeIn()
	{
		if (fader)
		{
			fader.FadeIn();
			return true;
		}
		return false;
	}
	private bool CheckFadeEnd()
	{
		if (fader)
		{
			return fader.CheckFadeEnd();
		}
		return false;
	}
	// ========================
	private bool CheckSaveData_MorePush()
	{
		SaveManager			save	= FindObjectOfType(typeof(SaveManager)) as SaveManager;
		AnimalPrefabManager	ap_m	= FindObjectOfType(typeof(AnimalPrefabManager)) as AnimalPrefabManager;
		
		if(null == save || null == ap_m)
		{
			return false;
		}

		mServiceOn = AnimalUtil.CheckUnLock_ServiceAnimal_MoreGame();
		return true;
	}
	// ========================
	private bool SetSceanInfo()
	{
		SceanInfo sceanInfo	= AnimalUtil.GetSceanInfo();
		if(sceanInfo == null){ return false; }
		sceanInfo.SetType_Now(SceanInfo.eSceanType.StartMenu_au);
		sceanInfo.SetType_Start(SceanInfo.eSceanType.StartMenu_au);
		mStateFade = eFadeState.eMenuFadeIn;
		mFirst = sceanInfo.CheckFirstSceanIn();
		if (mFirst && fader)
		{
			fader.FadeClear();
		}
		return true;
	}

	// ========================
	public void PushBtn_Zoo()	{ PushBtn_SceneChange(SceanInfo.eSceanType.FreeMove); }
	public void PushBtn_World()	{ PushBtn_SceneChange(SceanInfo.eSceanType.World); }
	public void PushBtn_Extra()	{ PushBtn_SceneChange(SceanInfo.eSceanType.ScreenSaver); }

	// ========================
	public void PushBtn_Setting()	{ PushBtn_SceneChange(SceanInfo.eSceanType.Setting);	}
	/// <summary>
	/// Hides the GUI and shows the interstitial without checking the state; eMenu restores the GUI.
	/// </summary>
	public void PushBtn_Safari()	{
		SetActiveGUIObject(false);
    	MelletiaInterstitialAduGUIMgr.Show();
	}

	// ========================
	public void PushBtn_More()
	{
		if (mStateFade != eFadeState.eMenu)			{ return; }
		if (mPushSceneChangeBtn)					{ return; }
		OpenMoreURL();
	}
	/// <summary>
	/// Swaps MoreFirst for More, saves the unlock, and sets mServiceOn so later appear-flag calls
	/// use btnMore.
	/// </summary>
	public void PushBtn_MoreFirst()
	{
		if (mStateFade != eFadeState.eMenu)			{ return; }
		if (mPushSceneChangeBtn)					{ return; }

		btnMoreFirst.SetAppearFlag(false);
		if (btnMore)						{btnMore.SetAppearFlag(true);}
		AnimalUtil.UnLock_ServiceAnimal_MoreGame();
		SaveUtil.Save();
		mServiceOn = true;
		OpenMoreURL();
	}

	// ========================
	public void PushBtn_Policy()	{
		Application.OpenURL("http://img.au-market.com/mapi/policy/6206500000001");
	}
	// ========================
	private void PushBtn_SceneChange(SceanInfo.eSceanType type)
	{
		if (mStateFade != eFadeState.eMenu)			{ return; }
		if (mPushSceneChangeBtn)					{ return; }

		mNextScean = SceanInfo.GetName(type);
		mPushSceneChangeBtn = true;
		SetFadeOut();
		SetButtonAppearFlag(false);
		mStateFade = eFadeState.eMenuFadeOut_S;
	}
	// ========================
	private void OpenMoreURL()
	{
		MelletiaAd.MoreClickURL();
	}

	// ========================
	private void SetActiveGUIObject(bool active)
	{
		if(mBtnActive == active)	{ return; }
		mBtnActive = active;
		
		if(title)			{ title.gameObject.SetActive(active); }
		if(btnZoo)			{ btnZoo.gameObject.SetActive(active); }
		if(btnWorld)		{ btnWorld.gameObject.SetActive(active); }
		if(btnExtra)		{ btnExtra.gameObject.SetActive(active); }
		if(btnMore)			{ btnMore.gameObject.SetActive(active); }
		if(btnMoreFirst)	{ btnMoreFirst.gameObject.SetActive(active); }
		if(btnSetting)		{ btnSetting.gameObject.SetActive(active); }
		if(btnSafari)		{ btnSafari.gameObject.SetActive(active); }
		if(btnPolicy) 		{ btnPolicy.gameObject.SetActive(active); }
	}
	
	public	StartMenu_Title			title;

	public	ButtonGUI				btnZoo;
	public	ButtonGUI				btnWorld;
	public	ButtonGUI				btnExtra;
	public	ButtonGUI				btnMore;
	public	ButtonGUI				btnMoreFirst;
	public	ButtonGUI				btnSetting;
	public	ButtonGUI				btnSafari;
	public	ButtonGUI				btnPolicy;

	public	SceanInfo.eSceanType	freeMoveSceanType	= SceanInfo.eSceanType.FreeMove;
	public	SceanInfo.eSceanType	worldSceanType		= SceanInfo.eSceanType.World;
	public	SceanInfo.eSceanType	screenSaverSceanType= SceanInfo.eSceanType.ScreenSaver;
	public	SceanInfo.eSceanType	settingSceanType	= SceanInfo.eSceanType.Setting;

	public	LoadingMark				loadMark			= null;

	public	Fader					fader;
	public	SceanInfo.eSceanType	sceanType;

	////////////
	// State
	////////////
	private enum eFadeState
	{
		eMenuFadeIn,	// フェードイン中
		eMenu,			// メニュー
		eMenuFadeOut_S,	// フェードアウト中
		eMenuFadeOut_E,	// フェードアウト中
		eEnd,
	};
	private bool mIsAlmlStart = false;
	private eFadeState		mStateFade;
}
