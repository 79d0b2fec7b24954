/*
 * Runs the free start menu. Start shows a loading mark, attaches the Google Play billing events
 * and starts billing. Update then waits for the scene info, save data and stored purchases before
 * it creates or removes the banner ad and lays out the buttons around it. After that, a state
 * machine moves from fade-in, to an idle menu, to a fade-out that loads the chosen scene, and
 * button callbacks only record the target scene. mServiceOn picks which More button is shown,
 * mBtnActive tracks whether the GUI and banner are hidden during an interstitial, and the LINE
 * buttons open sharing and rules pages.
 */
using Prime31;
using System;
using UnityEngine;

public class StartMenu_Manage_Free : MonoBehaviour
{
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
	}
	
	/// <summary>
	/// Mirrors whether the menu objects and banner are active, so SetActiveGUIObject can skip
	/// repeat calls.
	/// </summary>
	private	bool	mBtnActive	= true;
	private	eFadeState		mStateFade;
	/// <summary>
	/// Set by PushBtn_SceneChange and passed to LoadLevel in the eMenuFadeOut_E state.
	/// </summary>
	private string mNextScean;
	private	bool				mFirst;
	/// <summary>
	/// True selects btnMore and false selects btnMoreFirst; both buttons share one slot.
	/// </summary>
	private	bool                mServiceOn                  = false;
	/// <summary>
	/// Latched by the first scene press and never cleared, so every later scene press and More
	/// press is ignored.
	/// </summary>
	private	bool                mPushSceneChangeBtn         = false;
	/// <summary>
	/// Added to the y of the small-button row; it is set to the ad height when an ad exists and is
	/// otherwise left at 0.
	/// </summary>
	private float               m_BtnYCorrect_Ad;
	
	/// <summary>
	/// Prefab that CreateAd instantiates only when no banner exists in the scene yet.
	/// </summary>
	public	MelletiaBannerView		mMelletiaBannerView			= null;
	
	// LINE
	private	bool				mLINE_FirstFlag	= false;
	private	string				LINE_KEY		= "LINE_FirstKey";
	/// <summary>
	/// PushBtn_LINEFriend joins the four message parts in this order and sends them as one
	/// URL-escaped text.
	/// </summary>
	private	string				LINE_FriendMsgText	= "掌の上に再現されたこのサファリパークで、貴方もリアルな動物たちに触れて下さい。\n";
	private	string				LINE_FriendMsgText1	= "「リアルアニマルHD」を使っています。今すぐダウンロードしましょう！\n\n";
	private	string				LINE_FriendMsgText2	= "▼ダウンロード\n↓Android\nhttps://play.google.com/store/apps/details?id=jp.naver.KDRAHD\n\n";
	private	string				LINE_FriendMsgText3	= "↓iPhone\nhttps://itunes.apple.com/jp/app/id615963723\n";
	
	public	LINE_FirstMsg		mLINEFirstMsg;
	
	public	ButtonGUI			mLINEFriendBtn;
	public	ButtonGUI			mLINEPolicyBtn;
	public	ButtonGUI			mLINERulesBtn;

	public	StartMenu_Title		title;

	public	ButtonGUI			btnZoo;
	public	ButtonGUI			btnWorld;
	public	ButtonGUI			btnShop;
	public	ButtonGUI			btnSV;
	public	ButtonGUI			btnMore;
	public	ButtonGUI			btnMoreFirst;
	public	ButtonGUI			btnSetting;
	public	ButtonGUI			btnSafari;

	/// <summary>
	/// Shown from Start until the menu is ready; loadMark is shown instead after the fade-out and
	/// before the next scene loads.
	/// </summary>
	public	LoadingMark			mLoadingMark = null;
	public	LoadingMark			loadMark = null;

	public	Fader				fader;

	void Start() {
		if (mLoadingMark)
		{
			mLoadingMark.SetOnFlag(true);
		}

		// The shop handlers are attached before init is called, so they are in place when billing
		// reports support.
		GoogleIABManager.billingSupportedEvent += Shop_StoreKit.billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += Shop_StoreKit.billingNotSupportedEvent;

		GoogleIAB.init("YOUR_GOOGLE_PLAY_LICENSE_KEY");
		GoogleIAB.enableLogging(false);

		// A stored purchase of the whole animal set unlocks every service animal at startup.
		bool allPurchaseFlag = ShopUtil.CheckBought_AnimalAll();
		if (allPurchaseFlag) {
			AnimalUtil.UnLock_ServiceAnimal_AllUnlock();
		}
	}
	
	void OnDestroy() {
	}

	void Update()
	{
		switch (mStateFade)
		{
			case eFadeState.eMenuFadeIn:

				if (!SetSceanInfo()) { return; }
				if (!CheckSaveData_MorePush()) { return; }
                // Each check retries on the next frame until its objects exist, so the ad and
                // buttons are set up once.
                if (!CheckTransaction())
                {
                	return;
                }
				
				// With an ad, the title and the small buttons shift by the ad height; without one,
				// the ad is removed and the offset stays 0.
				if (AdUtil.CheckExistAd())
                {
					CreateAd();
					m_BtnYCorrect_Ad = AdUtil.GetAdHeight();
                    
                    if(this.title != null)
                    {
                        title.SetAdCorrect();
                    }
				}
                else
                {
					AdUtil.DeleteAd();
				}

				if (mLoadingMark)
				{
					mLoadingMark.SetOnFlag(false);
				}

				// On first entry, SetSceanInfo already cleared the fader, so no fade-in runs.
				if (!mFirst) {
					SetFadeIn();
				}
				
                // The layout runs here rather than in Start, so the ad height is already known.
                InitButton(m_BtnYCorrect_Ad);
				SetButtonAppearFlag(true);
                
				mStateFade = eFadeState.eMenu;
				break;

			case eFadeState.eMenu:
				// Re-shows the GUI and banner that PushBtn_Safari hid, once the interstitial is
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
					if (this.loadMark)
					{
						this.loadMark.SetOnFlag(true);
					}
					
					mStateFade = eFadeState.eMenuFadeOut_E;
				}
				break;

			case eFadeState.eMenuFadeOut_E:

				Application.LoadLevel(this.mNextScean);
				mStateFade = eFadeState.eEnd;
				break;

			case eFadeState.eEnd:
				break;
		}
		
    }
    
    /// <summary>
    /// Big buttons scale with screen height: on 1136x640, bheight=211.2 and Zoo gets 274.56. Zoo
    /// sits at x 336.8, Shop at 799.2, and World at (799.2+336.8+137.28)/2-52.8 = 583.84. If Zoo or
    /// Shop is unassigned, its x stays 0 in World's average.
    /// </summary>
    private void InitButton(float upperCorrect)
    {
		float height = Screen.height * 0.1f;
		Vector2 v = Vector2.zero;
		float bheight = Screen.height * 0.33f;
		float inter = 20;
		float bwidth = bheight * 1.3f;

		{
			Vector2 BtnZ_v = v;
			BtnZ_v.y = Screen.height - (height + bwidth * 0.5f);
			v.y = Screen.height - (height + bheight * 0.5f);
			Vector2 BtnW_v = v;
			Vector2 BtnS_v = v;

			if (btnZoo)
			{
				BtnZ_v = v;
				BtnZ_v.x = Screen.width * 0.5f - (inter + bheight);	// +-
				// Lowers Zoo by half its extra size, 31.68 here, so all three buttons share the
				// edge at Screen.height - height.
				BtnZ_v.y -= (bwidth - bheight) * 0.5f;
				btnZoo.Init(BtnZ_v, bwidth, new System.Action(PushBtn_Zoo));
			}
			if (btnShop)
			{
				BtnS_v.x = Screen.width * 0.5f + (inter + bheight);
				btnShop.Init(BtnS_v, bheight, new System.Action(PushBtn_Shop));
			}
			if (btnWorld)
			{
				BtnW_v.x = (BtnS_v.x + BtnZ_v.x + bwidth * 0.5f) * 0.5f - bheight * 0.25f;
				btnWorld.Init(BtnW_v, bheight, new System.Action(PushBtn_World));
			}
		}
		{
			bheight = 50 * (Screen.height / 320f);
			// The small-button row starts at the right edge, moved by upperCorrect to clear the
			// banner.
			v.y = 0 + (bheight * 0.5f) + upperCorrect;

			float fw = (float)Screen.width;
			float fh = (float)Screen.height;
			float ratio = fh / fw;
			// Each small button that is placed advances the slot: upward when height/width is
			// above 0.66 (1024x768 gives 0.75), leftward otherwise (1136x640 gives about 0.56).
			float ratioThreshold = 0.66f;

			v.x = Screen.width - (bheight * 0.5f);
			// The More pair is laid out only when both buttons are assigned, and they share one
			// slot.
			if (btnMore && btnMoreFirst)
			{
				btnMore.Init(v, bheight, new System.Action(PushBtn_More));
				btnMoreFirst.Init(v, bheight, new System.Action(PushBtn_MoreFirst));
				if (ratio > ratioThreshold)
				{
					v.y += (bheight);
				}
				else
				{
					v.x -= (bheight);
				}
			}
			// SV gets a slot only after the safari-viewer purchase is found.
			if (ShopUtil.CheckBought_SafariViewer() && btnSV)
			{
				btnSV.Init(v, bheight, new System.Action(PushBtn_Extra));

				if (ratio > ratioThreshold)
				{
					v.y += (bheight);
				}
				else
				{
					v.x -= (bheight);
				}
			}
			// Setting takes the current slot without advancing, and Safari advances first, so it
			// lands one slot past Setting. At 1136x640 with no ad and SV bought, the x values are
			// More 1086, SV 986, Setting 886 and Safari 786.
			if (btnSetting)
			{
				btnSetting.Init(v, bheight, new System.Action(PushBtn_Setting));
			}
			if (btnSafari)
			{
				if (ratio > ratioThreshold)
				{
					v.y += (bheight);
				}
				else
				{
					v.x -= (bheight);
				}
				btnSafari.Init(v, bheight, new System.Action(PushBtn_Safari));
			}
		}
	}

	/// <summary>
	/// Only the More button that matches mServiceOn is changed; the other button of the pair keeps
	/// its current flag.
	/// </summary>
	private void SetButtonAppearFlag(bool flag)
	{
		if (btnZoo)		{btnZoo.SetAppearFlag(flag);}
		if (btnWorld)	{btnWorld.SetAppearFlag(flag);}
		if (btnShop)	{btnShop.SetAppearFlag(flag);}
		if (btnSV)		{btnSV.SetAppearFlag(flag);}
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
	
	
	/// <summary>
	/// Succeeds only when both a SaveManager and an AnimalPrefabManager exist, then reads whether
	/// the More unlock is saved.
	/// </summary>
	private bool CheckSaveData_MorePush()
	{
		SaveManager save = FindObjectOfType(typeof(SaveManager)) as SaveManager;
		AnimalPrefabManager ap_m = FindObjectOfType(typeof(AnimalPrefabManager)) as AnimalPrefabManager;

		if(null == save || null == ap_m)
		{
			return false;
		}
		else
		{
			mServiceOn = AnimalUtil.CheckUnLock_ServiceAnimal_MoreGame();
		}

		return true;
	}
	/// <summary>
	/// Records the free start menu as both the current and the start scene type. It returns false
	/// while no SceanInfo exists, which keeps Update in fade-in.
	/// </summary>
	private bool SetSceanInfo()
	{
		SceanInfo sceanInfo	= AnimalUtil.GetSceanInfo();
		if(sceanInfo == null){ return false; }
		else
		{
			sceanInfo.SetType_Now(SceanInfo.eSceanType.StartMenuFree);
			sceanInfo.SetType_Start(SceanInfo.eSceanType.StartMenuFree);
			mStateFade = eFadeState.eMenuFadeIn;
			mFirst = sceanInfo.CheckFirstSceanIn();
			if (mFirst)
			{
				if (fader)
				{
					fader.FadeClear();
				}
			}
		}

		return true;
	}

	// Transaction(課金)チェック
	private bool CheckTransaction()
	{
		// Returns false until an AnimalPrefabManager exists. After that it returns true whatever
		// the transactions hold, once each index from 0 to 6 with a stored transaction has
		// unlocked the pack cast from that index.
		AnimalPrefabManager ap_m = FindObjectOfType(typeof(AnimalPrefabManager)) as AnimalPrefabManager;
		if(null == ap_m)
		{
			return false;
		}

		// Transaction(課金)チェック
		for( int i = 0; i < 7; ++i )
		{
			if(ShopUtil.CheckExist_Transaction(i) == true)
			{
				AnimalUtil.Unlock_AnimalPack((ShopDefine.eProductID)i);
			}
		}

		return true;
	}
	
	
	// ========================
	public void PushBtn_Zoo()	{ PushBtn_SceneChange(SceanInfo.eSceanType.FreeMove); }
	public void PushBtn_World()	{ PushBtn_SceneChange(SceanInfo.eSceanType.World); }
	public void PushBtn_Extra()	{ PushBtn_SceneChange(SceanInfo.eSceanType.ScreenSaver); }
	public void PushBtn_Shop()	{ PushBtn_SceneChange(SceanInfo.eSceanType.Shop); }

	// ========================
	public void PushBtn_Setting()	{ PushBtn_SceneChange(SceanInfo.eSceanType.Setting);	}
	/// <summary>
	/// Hides the GUI and banner and shows the interstitial without checking the state; eMenu
	/// restores them.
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
	public void PushBtn_LINEFriend()
	{
		// If LINE is installed, the joined message is escaped and opened as a LINE message URL;
		// otherwise the LINE app page opens.
		bool isLINE = CheckAppInstall.CheckLine();
		if (isLINE)
		{
			// 本文
			string text = string.Empty;
			
			text += LINE_FriendMsgText;
			text += LINE_FriendMsgText1;
			text += LINE_FriendMsgText2;
			text += LINE_FriendMsgText3;
			Application.OpenURL("http://line.naver.jp/R/msg/text/?" + WWW.EscapeURL(text));
		}
		else
		{
			Application.OpenURL("http://line.naver.jp/app/ja/");
		}
	}
	
	public void PushBtn_LINEPolicy()
	{
		Application.OpenURL("http://line.naver.jp/app/line_rules/ja/");
	}
	
	public void PushBtn_LINERules()
	{
		Application.OpenURL("https://kids.line.naver.jp/terms/ja/");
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


	private void OpenMoreURL()
	{
		MelletiaAd.MoreClickURL();
	}

	// ========================
	private void CreateAd()
	{
		if(mMelletiaBannerView == null)
		{
			return;
		}
		
		// Skips creation when a banner already exists in the scene, so only one banner instance is
		// made.
		if (FindObjectOfType(typeof(MelletiaBannerView)) != null)
		{
			return;
		}
		Instantiate(mMelletiaBannerView);
	}

	// ========================
	private void SetActiveGUIObject(bool active)
	{
		if(mBtnActive == active)	{ return; }
		mBtnActive = active;
		
		// Banner visibility is set through the static call, so it follows the menu even though no
		// banner reference is held here.
		MelletiaBannerView.SetVisible(active);
		if(title)			{ title.gameObject.SetActive(active); }
		if(btnZoo)			{ btnZoo.gameObject.SetActive(active); }
		if(btnWorld)		{ btnWorld.gameObject.SetActive(active); }
		if(btnShop)			{ btnShop.gameObject.SetActive(active); }
		if(btnSV)			{ btnSV.gameObject.SetActive(active); }
		if(btnMore)			{ btnMore.gameObject.SetActive(active); }
		if(btnMoreFirst)	{ btnMoreFirst.gameObject.SetActive(active); }
		if(btnSetting)		{ btnSetting.gameObject.SetActive(active); }
		if(btnSafari)		{ btnSafari.gameObject.SetActive(active); }
	}
}
