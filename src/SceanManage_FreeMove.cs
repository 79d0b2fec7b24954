/*
 * Runs the free-move scene's buttons and exit. Start lays out the back, camera-change, shop, view
 * and animal-change buttons. ExecBtn shows them on a tap and hides them after five idle seconds.
 * Button callbacks only set mPushSceneChangeBtn and mNextScean. The mStateFade steps in Update
 * fade in once, wait for that flag or a finished trial unlock, wait for the fade-out, and then
 * load mNextScean. The back and camera-change buttons first cancel any zoom on the active camera
 * in cameraArray, and they act only when no zoom is running.
 */
using UnityEngine;

public class SceanManage_FreeMove : MonoBehaviour
{
	private enum eBtnState
	{
		Out = 0,
		In = 1,
	}
	
	/// <summary>
	/// Index meanings for cameraArray; only eBottom is read, for the grass toggle.
	/// </summary>
	private enum eCamChangeType
	{
		eMain = 0,
		eTop = 1,
		eSide = 2,
		eBottom = 3,
	}
		
	/// <summary>
	/// 0 fades in, 1 waits for an exit, 2 waits for the fade-out and 3 loads the scene. Step 4
	/// matches no case, so the load is requested only once.
	/// </summary>
	private int						mStateFade = 0;
	private eBtnState				mStateBtn = eBtnState.Out;
	private bool					mFirst;
	
	public	float					btnSize			= 50;	// ボタンの大きさ
		
		
	private	string					mStartScean;
	/// <summary>
	/// Every exit path overwrites this before the load.
	/// </summary>
	private	string					mNextScean		= "Shop";
		
	public	GameObject				grass		= null;	// グラスの管理
		
	public	Ctrl_Tap				main		= null;				// タッチの管理
		
	public	ButtonGUI				btnBack		= null;				// 戻るボタン
	private	ButtonGUI				mBtnShop	= null;				//　ショップボタン
	public	ButtonGUI				btnCamChange= null;				// カメラチェンジボタン
	public	GameObject				btnShopObj	= null;				// ショップボタン(オブジェクト)
	
	private	ButtonGUI				mBtnView	= null;				// 視点回転ボタン
	public	GameObject				btnView		= null;				// 視点回転ボタン(オブジェクト)
	
	private	AnimalChangeButton		mBtnAC		= null;				// 動物切り替え
	public	GameObject				animalChange= null;				// 動物切り替え(オブジェクト)
	
	public	GameObject[]			cameraArray = null;				// カメラ群(カメラチェンジボタン用)
	
	public	LoadingMark 			loadMark	= null;
	public	Fader					fader		= null;
	
	/// <summary>
	/// Request to show the buttons, raised by a tap or by SetStart.
	/// </summary>
	private	bool					m_BtnOn		= false;
	/// <summary>
	/// Taps show the buttons only after SetStart has been called.
	/// </summary>
	private	bool					m_Start		= false;
	/// <summary>
	/// Seconds left before the shown buttons hide.
	/// </summary>
	private float					m_BtnCnt	= 0;
	
	/// <summary>
	/// Index of the active camera in cameraArray; element 0 is treated as active at start.
	/// </summary>
	private	int						mCamIdx		= 0;
	
	/// <summary>
	/// Set by any exit path. It blocks further presses and drives the fade-out.
	/// </summary>
	private	bool					mPushSceneChangeBtn = false;
	
	
	
	//====================================================================================================
	/*
	 *	タッチがボタン内か判定
	 */
	//====================================================================================================
	public bool CheckBtnRectIn(Vector2 pos)
	{
		// ショップボタン
		if (mBtnShop && (mBtnShop.CheckRectIn(pos) == true))
		{
			return true;
		}
		
		// 戻るボタン
		if (btnBack && (btnBack.CheckRectIn(pos) == true))
		{
			return true;
		}
		// カメラチェンジボタン
		if (btnCamChange && (btnCamChange.CheckRectIn(pos) == true))
		{
			return true;
		}
		
		// 視点回転ボタン
		if (mBtnView && mBtnView.CheckIn() &&
		    mBtnView.CheckRectIn(pos))
		{
			return true;
		}
		
		
		// 動物切り替えボタン
		if (mBtnAC)
		{
			if (mBtnAC.CheckRectIn(pos))
			{
				return true;
			}
			
			// While the animal list is open, every position counts as on a button.
			if (mBtnAC.CheckAnimalBtnOpen())
			{
				return true;
			}
		}
		
		
		return false;
	}
	
	
	//====================================================================================================
	/*
	 *	タッチがボタン内か判定
	 */
	//====================================================================================================
	public bool CheckAnimalBtnOpen()
	{
		// 動物切り替えボタン
		if (mBtnAC)
		{
			return mBtnAC.CheckAnimalBtnOpen();
		}
		
		return false;
	}
	

	//====================================================================================================
	/*
	 *	作成する動物を返してくる
	 */
	//====================================================================================================
	public AnimalDefine.eKind GetCreateAnimalType()
	{
		// 動物切り替えボタン
		if (mBtnAC)
		{
			return mBtnAC.GetAnimalType();
		}
		// eAnimal_Max is returned when there is no animal-change button.
		return AnimalDefine.eKind.eAnimal_Max;
	}
	
	
	//====================================================================================================
	/*
	 *	カメラの番号を返す
	 */
	//====================================================================================================
	public int GetCamIdx()
	{
		return mCamIdx;
	}
	
	
	//====================================================================================================
	/*
	 *	設定開始イベント
	 */
	//====================================================================================================
	public void SetStart()
	{
		// Also raises m_BtnOn, so the buttons appear on the next ExecBtn without a tap.
		m_Start = true;
		m_BtnOn = true;
	}
	

	//====================================================================================================
	/*
	 *	ボタンが押されたと判定
	 */
	//====================================================================================================
	public void SetTapUI()
	{
		// Restarts the five-second hide timer.
		m_BtnCnt = 5.0f;
	}
	
	
	//====================================================================================================
	/*
	 *	カメラ切り替えボタンの出現命令
	 */
	//====================================================================================================
	public void SetAppearFlag_CamRollBtn(bool flag)
	{
		if (mBtnView)
		{
			mBtnView.SetAppearFlag(flag);
		}
	}
	

	//====================================================================================================
	//====================================================================================================
	//====================================================================================================
	/*
     *	初期化
	 */
	//====================================================================================================
	private void Awake()
	{
		// Cleared before Update polls IsUnlockEnd, so only an unlock reported after this point
		// ends the scene.
		TrialUnlockMgr.ClearUnlockEnd();
	}
	
	private void Start()
	{
		bool buy_all	= false;
		bool buy_animal = false;
		bool buy_safari = true;
		
		SceanInfo sceanInfo = AnimalUtil.GetSceanInfo();
		if (sceanInfo)
		{
			sceanInfo.SetType_Now(SceanInfo.eSceanType.FreeMove);
			mStartScean = sceanInfo.GetName_Start();
			// A full version hides the shop without any purchase checks.
			buy_all		= sceanInfo.CheckFullVer();
		}
		
		if (buy_all == false)
		{
			buy_animal	= ShopUtil.CheckBought_AnimalAll();
			buy_safari	= ShopUtil.CheckBought_SafariViewer();
			// Otherwise the shop is hidden only when both the animal set and the safari viewer are
			// bought.
			buy_all		= (buy_animal && buy_safari);
		}
		
		mStateFade	= 0;
		mStateBtn	= eBtnState.Out;
		m_BtnOn		= false;
		mFirst		= true;
		
		// Button size scales with screen height against a 320-pixel reference. btnSize 50 on a
		// 640-pixel-high screen gives 100, which puts the first button's centre at (50, 50).
		float btnSize_Calc = btnSize * (Screen.height / 320.0f);
		Vector2 pos = new Vector2(btnSize_Calc * 0.5f, btnSize_Calc * 0.5f);
		if (AdUtil.CheckExistAd())
		{
			// When an ad is shown, the row shifts by the ad height.
			pos.y	+= AdUtil.GetAdHeight();
		}
		
		// 戻るボタン初期化
		if (btnBack)
		{
			btnBack.Init(pos, btnSize_Calc, PushBtn_Back);
		}
		
		// カメラチェンジボタン初期化
		if (btnCamChange)
		{
			// The camera-change button sits half a button in from the right edge, and each later
			// button steps left by one button width.
			pos.x = Screen.width - btnSize_Calc * 0.5f;
			btnCamChange.Init(pos, btnSize_Calc, PushBtn_CamChange);
		}
		
		// ショップボタン初期化
		pos.x -= btnSize_Calc;
		if (btnShopObj)
		{
			if (buy_all)
			{
				// With everything bought, the shop button is destroyed and pos.x is not advanced,
				// so the animal-change button takes its slot.
				btnShopObj.SetActive(false);
				GameObject.Destroy(btnShopObj);
				btnShopObj	= null;
				mBtnShop	= null;
			}
			else
			{
				btnShopObj.SetActive(true);
				mBtnShop = btnShopObj.GetComponent("ButtonGUI") as ButtonGUI;
				if (mBtnShop)
				{
					mBtnShop.Init(pos, btnSize_Calc, PushBtn_Shop);
					if (TrialUnlockMgr.IsNotification())
					{
						mBtnShop.SetNotification(true, 6);
					}
				}
				
				pos.x -= btnSize_Calc;
			}
		}
		
		// 視点回転ボタン
		if (btnView)
		{
			btnView.SetActive(true);
			mBtnView = btnView.GetComponent("ButtonGUI") as ButtonGUI;
			if (mBtnView)
			{
				// The view button goes half a button in from the left edge and from the far end of
				// the screen height.
				Vector2 pos2 = new Vector2(0 + btnSize_Calc * 0.5f, Screen.height - btnSize_Calc * 0.5f);
				mBtnView.Init(pos2, btnSize_Calc, PushBtn_View);
			}
		}
		
		// 動物切り替えボタン
		if (animalChange)
		{
			animalChange.SetActive(true);
			mBtnAC = animalChange.GetComponent("AnimalChangeButton") as AnimalChangeButton;
			if (mBtnAC != null)
			{
				mBtnAC.Init(pos, btnSize_Calc);
			}
		}
	}
	

	//====================================================================================================
	//====================================================================================================
	//====================================================================================================
	/*
     *	更新処理
	 */
	//====================================================================================================
	private void Update()
	{
		// Runs before the fade step, so a press handled this frame is seen by case 1 in the same
		// Update.
		ExecBtn();
		
		switch (mStateFade)
		{
		case 0:
			if (mFirst == true)
			{
				if (fader)
				{
					fader.FadeIn();
				}
				mFirst = false;
			}
			++mStateFade;
			break;

		// シーン推移キーを入力待機
		case 1:
			// A finished trial unlock exits the same way as Back, to the start scene.
			if (TrialUnlockMgr.IsUnlockEnd() && !mPushSceneChangeBtn)
			{
				mPushSceneChangeBtn = true;
				mNextScean = mStartScean;
			}
			if (mPushSceneChangeBtn)
			{
				if (fader)
				{
					fader.FadeOut();
				}
				++mStateFade;
			}
			break;
			
		// フェードアウト終了待ち
		case 2:
			// Advances only when a fader exists and reports that its fade is done.
			if (fader && fader.CheckFadeEnd())
			{
				if (loadMark)
				{
					loadMark.SetOnFlag(true);
				}
				++mStateFade;
			}
			break;
			
		// シーン推移
		case 3:
			Application.LoadLevel(mNextScean);
			++mStateFade;
			break;
		}
	}
	
	
	//====================================================================================================
	/*
	 *	ボタン処理の初期化
	 */
	//====================================================================================================
	private void ExecBtn()
	{
		switch (mStateBtn)
		{
		case eBtnState.Out:
			// Taps are ignored until SetStart. After that, any press in the Out state shows the
			// buttons and starts the five-second timer.
			if (Input.GetMouseButtonDown(0) == true && m_Start)
			{
				m_BtnOn = true;
			}
			
			if (m_BtnOn)
			{
				SetAppearFlag(true);
				mStateBtn	= eBtnState.In;
				m_BtnCnt	= 5.0f;
			}
			break;
			
		case eBtnState.In:
			// Any press, an open animal list, or the pointer over a button keeps the buttons
			// shown.
			if (Input.GetMouseButtonDown(0) == true ||
			    CheckAnimalBtnOpen() ||
			    CheckBtnRectIn(GetMousePos()))
			{
				m_BtnCnt = 5.0f;
			}
			
			// An exit hides the buttons at once.
			if (mPushSceneChangeBtn)
			{
				m_BtnOn		= false;
				mStateBtn	= eBtnState.Out;
				SetAppearFlag(false);
			}
			else
			{
				// ボタンを表示していないといけないか判定
				if (m_BtnCnt <= 0.0f)
				{
					SetAppearFlag(false);
					m_BtnOn		= false;
					mStateBtn	= eBtnState.Out;
				}
				// Decremented after the check, so the buttons hide on the first frame that sees
				// the count at or below zero, about five seconds after the last reset.
				m_BtnCnt -= Time.deltaTime;
			}
			break;
		}
	}
	
	
	//====================================================================================================
	/*
	 *	マウス位置を取得(指定座標基準
	 */
	//====================================================================================================
	private Vector2 GetMousePos()
	{
		Vector2	pos = Input.mousePosition;
		// Flips y so the origin is at the top of the screen, the coordinate space passed to
		// CheckBtnRectIn.
		pos.y		= Screen.height - pos.y;
		return pos;
	}
	
	
	//====================================================================================================
	/*
	 *	ボタンフラグの判定
	 */
	//====================================================================================================
	private void SetAppearFlag(bool flag)
	{
		if (btnBack)
		{
			btnBack.SetAppearFlag(flag);
		}
		
		if (btnCamChange)
		{
			btnCamChange.SetAppearFlag(flag);
		}
		
		if (mBtnShop)
		{
			mBtnShop.SetAppearFlag(flag);
		}
		
		// 動物切り替えボタン
		if (mBtnAC)
		{
			mBtnAC.SetAppearFlag(flag);
		}
		
		// 視点変更ボタン
		if (mBtnView)
		{
			mBtnView.SetAppearFlag(flag);
		}
	}
	

	//====================================================================================================
	//====================================================================================================
	//====================================================================================================
	/*
	 *	「戻る」押した時の処理
	 */
	//====================================================================================================
	public void PushBtn_Back()
	{
		// シーン推移中は入力不可
		if (mPushSceneChangeBtn == true)		{ return; }
		
		//オープンになっていないと
		if (mStateBtn != eBtnState.In)			{ return; }
		
		// ズーム中だったらキャンセる
		if (ZoonCancell())		{ return; }
		
		// オプションシーンに推移
		mPushSceneChangeBtn = true;
		// Reached only when the buttons are shown, no exit is pending and the active camera is in
		// Wait. A press during a zoom is spent cancelling the zoom instead.
		mNextScean = mStartScean;
	}
	
	
	//====================================================================================================
	//====================================================================================================
	//====================================================================================================
	/*
	 *	「購入」押した時の処理
	 */
	//====================================================================================================
	public void PushBtn_Shop()
	{
		// シーン推移中は入力不可
		if (mPushSceneChangeBtn == true)		{ return; }
		
		//オープンになっていないと
		if (mStateBtn != eBtnState.In)			{ return; }
		
		// ショップシーンに推移
		mPushSceneChangeBtn = true;
		// Unlike Back, this exits even while a zoom is running.
		mNextScean = SceanInfo.GetName(SceanInfo.eSceanType.Shop);	// ショップシーン
	}
	
	//====================================================================================================
	//====================================================================================================
	//====================================================================================================
	/*
	 *	「カメラ変更」押した時の処理
	 */
	//====================================================================================================
	public void PushBtn_CamChange()
	{
		// シーン推移中は入力不可
		if (mPushSceneChangeBtn == true)		{ return; }
		
		//オープンになっていないと
		if (mStateBtn != eBtnState.In)			{ return; }
		
		// ズーム中だったらキャンセる
		if (ZoonCancell())		{ return; }
		
		
		// カメラを切り替え
		int nowIdx = mCamIdx;
		// Steps to the next index and wraps to 0 past the last element.
		++mCamIdx;
		if (mCamIdx >= cameraArray.Length)
		{
			mCamIdx = 0;
		}
		
		// A null slot leaves the old camera and its index as they were.
		if (cameraArray[mCamIdx] == null)		{ mCamIdx = nowIdx; return; }
		// Only the old and new entries are toggled; other cameras keep their state.
		cameraArray[nowIdx].SetActive(false);
		cameraArray[mCamIdx].SetActive(true);
		
		
		// グラスの管理
		bool grassFlag = ! (mCamIdx == (int)eCamChangeType.eBottom);
		// Grass is hidden only when the index equals eCamChangeType.eBottom (3), so this toggle
		// depends on cameraArray following that enum's order.
		if (grass)
		{
			grass.SetActive(grassFlag);
		}
	}
	
	
	//====================================================================================================
	//====================================================================================================
	//====================================================================================================
	/*
	 *	カメラの回転ボタン
	 */
	//====================================================================================================
	public void PushBtn_View()
	{
		// Keeps the buttons shown; no exit or zoom check is made here.
		m_BtnCnt = 5.0f;
		
		// カメラの回転処理を切り替えと、ボタンの見た目を切り替え
		main.SetCamRollOn();
	}
	
	
	//====================================================================================================
	/*
	 *	ズームをキャンセル
	 *		ズーム中ならTrue
	 */
	//====================================================================================================
	private bool ZoonCancell()
	{
		bool flag = false;
		// Only the camera at mCamIdx is checked.
		MainCamera_FreeMove mainCam = cameraArray[mCamIdx].GetComponent("MainCamera_FreeMove") as MainCamera_FreeMove;
		if (mainCam)
		{
			// IsZoom is true in every state except Wait, but SetZoomOut acts only in Zoom. A press
			// during a flight is therefore consumed without changing that flight.
			flag = mainCam.IsZoom();
		}
		
		if (flag == false)
		{
			return false;
		}
		
		// ズームのキャンセル
		if (mainCam)
		{
			// In Zoom this starts the flight back, whose length the camera derives from this 1.0
			// and the value left in its countdown.
			mainCam.SetZoomOut(1.0f);
		}
		
		return true;
	}
}
