/*
 * Runs the world scene's top-level flow: an optional tutorial that shows plates one after another,
 * then the main loop that turns MouseInput results into planet drags, taps and zooms. Awake picks
 * the start state and the plate set by language. Update steps the state machine each frame,
 * skipping the first frame. Exec_Main routes input to EarthBehaviour and MainCamera_World,
 * remembering the pressed animal in mMatchObject until a tap, release, swipe or double tap zooms
 * to it.
 */
using UnityEngine;

public class MainLoop_World : MonoBehaviour
{
	public GameObject					earth			= null;

	public SceanManage_World			sceanManage		= null;
	public MainCamera_World				mainCamera		= null;

	public AudioSource					seTap			= null;
	
	public AudioSource					seTapAnimal		= null;

	public AudioSource					seFlic			= null;

	public PlateGUI[]					howToPlate		= null;
	public PlateGUI[]					howToPlateEn	= null;

	public float						dragStopStartSec	= 0.2f; // 従来から積み残し.「ドラッグ終了停止エアテムの速度を減らす」機能の定義.

	private	string						mBehaName		= "AnimalBehaviourWorld";
	private GameObject					mMatchObject	= null;

	private EarthBehaviour				mEarthBehaviour	= null;

	private	RaycastHit					mHit;
	private	Ray							mRay;

	private enum	eState
	{
		eState_HowToIn,
		eState_HowToWait,
		eState_HowToOut,

		eState_ExecInit,
		eState_Exec
	}
	private eState						mState			= eState.eState_HowToIn;
	private	float						mCnt			= 0;
	private	int							mHowToIdx			= 0;
	private	bool						mWaitFlag		= true;

	private PlateGUI[]					mHowToPlate		= null;

	//-------------------------------------------------------------------------------------------------------
	void	Awake()
	{
		bool		buyAnimalAll	= ShopUtil.CheckBought_AnimalAll();
		if( buyAnimalAll == true ){
			// 全動物解禁
			AnimalUtil.UnLock_ServiceAnimal_AllUnlock();
		}
		mMatchObject	= null;
		mCnt			= 0;

		MouseInput		mouse = ((GetComponent("MouseInput")) as MouseInput);
		if( mouse != null ){
			mouse.Init();
		}

		mEarthBehaviour = ((earth.GetComponent( "EarthBehaviour" )) as EarthBehaviour);

		{
			SceanInfo	scInfo = AnimalUtil.GetSceanInfo();
			// Without scene info mState keeps its initial tutorial state; with it, the tutorial
			// runs only on a first visit with the tutorial flag on, and otherwise play starts at
			// ExecInit.
			if( scInfo != null ){
				mState = eState.eState_ExecInit;
				if( scInfo.CheckFirstSceanIn() == true &&
					scInfo.TutorialFlag == true ){
					mState	= eState.eState_HowToIn;
					mHowToIdx	= 0;
				}
			}
		}

		// Japanese system language uses howToPlate; every other language uses howToPlateEn.
		if(Application.systemLanguage == SystemLanguage.Japanese){
			mHowToPlate = howToPlate;
		}else{
			mHowToPlate = howToPlateEn;
		}

	}
	
	// Update is called once per frame
	void Update ()
	{
		//フレームの初期では除外しないとSESourceのStaticクラスでエラーがでる
		if( mWaitFlag == true )
		{
			mWaitFlag = false;
			return;
		}

		switch( mState ){

			case	eState.eState_HowToIn:
				// A null plate ends the tutorial through ExecInit, which clears the plates and
				// requests the buttons.
				if( mHowToPlate[mHowToIdx] != null ){
					// 広告があったら
					if( AdUtil.CheckExistAd() == true ){
						mHowToPlate[mHowToIdx].SetAdCorrect();
					}
					// 出現開始
					mHowToPlate[mHowToIdx].SetAppearFlag(true);
					mState = eState.eState_HowToWait;
				}
				else{
					mState = eState.eState_ExecInit;
				}
				break;
			case	eState.eState_HowToWait:
				if( mHowToPlate[mHowToIdx] != null ){
					// 出現中は動いていない
					if( mHowToPlate[mHowToIdx].CheckMove() == false ){
						// 出現終了
						if( Input.GetMouseButtonDown(0) == true ){
							mHowToPlate[mHowToIdx].SetAppearFlag(false);
							mState = eState.eState_HowToOut;
						}
					}
				}
				else{
					mState = eState.eState_ExecInit;
				}
				break;
			case	eState.eState_HowToOut:
				if( mHowToPlate[mHowToIdx] != null ){
					// 終了中は動いていい
					if( mHowToPlate[mHowToIdx].CheckMove() == false ){
						// After the exit animation stops, the next plate is shown, or play starts
						// once the last one is done.
						mHowToIdx++;
						if( mHowToIdx >= mHowToPlate.Length ){
							mState = eState.eState_ExecInit;
						}
						else{
							mState = eState.eState_HowToIn;
						}
					}
				}
				else{
					mState = eState.eState_ExecInit;
				}
				break;

			case	eState.eState_ExecInit:
				int		i;
				// Destroys each remaining plate and nulls its slot, shows the buttons, and runs
				// the first Exec_Main in the same frame.
				for( i=0; i<mHowToPlate.Length; i++ ){
					if( mHowToPlate[i] != null ){
						Destroy( mHowToPlate[i].gameObject );
						mHowToPlate[i] = null;
					}
				}
				// 各種ボタン出現要求
				sceanManage.SetAppearFlag_Btn(true);
				mState = eState.eState_Exec;
				Exec_Main();
				break;
			case	eState.eState_Exec:
				Exec_Main();
				break;
		}
	}
	//-------------------------------------------------------------------------------------------------------
	private void	Exec_Main()
	{
		MouseInput		mouse			= ((GetComponent("MouseInput")) as MouseInput);
		MouseInput.eResult	result	= MouseInput.eResult.None;

		if( mouse != null ){
			result	= mouse.Exec();
			switch( result ){
				case	MouseInput.eResult.Start:
					// A press keeps any target still held from an earlier press; a hit without
					// AnimalBehaviourWorld is dropped and plays the plain tap sound.
					if( mMatchObject == null ){
						mMatchObject = CheckRayHit();
					}
					if( mMatchObject != null ){
						if( AnimalUtil.SearchComponent( mMatchObject, mBehaName ) == null ){
							mMatchObject = null;
							PlaySE( seTap );
						}
						else{
							PlaySE( seTapAnimal );
						}
					}else{
						PlaySE( seTap );
					}
					break;

				case	MouseInput.eResult.SingleTap:
				case	MouseInput.eResult.Release:
					// Tap, release and swipe zoom with a Special request, and a double tap with
					// Wonder; the target is cleared either way, so the next press raycasts again.
					if( mMatchObject != null ){
						SetZoomIn( mMatchObject, false );
					}
					mMatchObject = null;
					break;
					
				case	MouseInput.eResult.DoubleTap:
					if( mMatchObject != null ){
						SetZoomIn( mMatchObject, true );
					}
					mMatchObject = null;
					break;

				case	MouseInput.eResult.DragStop:
					if( mainCamera.IsZoom() == false ){
						// A drag stop brakes (speed times 0.8) while mCnt is below
						// dragStopStartSec and halts the planet otherwise; both are ignored while
						// zoomed.
						if( mCnt < dragStopStartSec ){
							mEarthBehaviour.SetBrake();
						}
						else{
							mEarthBehaviour.SetStop();
						}
					}
					break;
					
				case	MouseInput.eResult.DragMove:
					if( mainCamera.IsZoom() == false ){
						Vector2		deltaPos = mouse.GetDeltaPos();
						// 長すぎて、実質止められないのでちょっと短く設定.
						deltaPos *= 0.015f * Time.deltaTime;
						// 画面が大きいときは速度アップ.
						deltaPos *= 480f / Screen.width;
						// Example: a 100 pixel delta at 60 fps on a 960 pixel wide screen gives
						// 100 x 0.015 / 60 x 0.5 = 0.0125 added to the move vector; any drag also
						// drops the pending tap target.
						mEarthBehaviour.SetMove( deltaPos );
						mMatchObject = null;
					}
					break;

				case	MouseInput.eResult.Swipe:
					if( mMatchObject != null ){
						SetZoomIn( mMatchObject, false );
					}
					mMatchObject = null;
					break;
			}
		}
	}

	// ターゲットを見つける
	private GameObject CheckRayHit()
	{
		GameObject result	= null;
		MouseInput	mouse	= ((GetComponent("MouseInput")) as MouseInput);
		if(mouse != null)
		{
			// Casts from the first enabled camera in Camera.allCameras through the press position,
			// up to 100 units, and returns the first collider hit or null.
			mRay = Camera.allCameras[0].ScreenPointToRay( mouse.GetMouseDownPos() );
			if (Physics.Raycast(mRay, out mHit, 100.0f)){
				result = mHit.collider.gameObject;
			}
		}
		return( result );
	}
	//-------------------------------------------------------------------------------------------------------
	private void	PlaySE( AudioSource audio_source )
	{
		if( audio_source != null ){
			audio_source.Play();
		}
	}
	//-------------------------------------------------------------------------------------------------------
	private void	SetZoomIn( GameObject matchObj, bool doubleTap )
	{
		// エアテムを減速させないとクローズアップしているときは不要なのでやめる.
		if( matchObj != null ){
			if( mEarthBehaviour != null ){
				mEarthBehaviour.SetStop();
			}
			mainCamera.SetZoomIn( matchObj, doubleTap );
		}
	}
}
