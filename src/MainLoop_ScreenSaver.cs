/*
 * Runs the screen saver scene. Update advances a fade state machine: fade in, idle with timed
 * camera cycling, then buttons shown after a tap, then fade out and level load. Alongside that it
 * routes mouse results to the animal under the pointer. Button handlers and the trial unlock check
 * both set mNextScean and mPushSceneChangeBtn, which state 2 reads to start the fade out. Start
 * moves the creator objects to fit the first camera's view and can disable screen sleep, and
 * OnDestroy restores the saved sleep timeout.
 */
using UnityEngine;

public class MainLoop_ScreenSaver : MonoBehaviour {
	public MouseInput				mouseInput;
	public SEPlayer					sePlayer;
	public Camera[]					cameraArray;
	public float[]					turnSec;
	public GameObject[]				AnimalCraeters;
	public GameObject				grass;
	public ButtonGUI				btnBack;
	public ButtonGUI				btnShop;
	public ButtonGUI				btnCamChange;
	public LoadingMark				loadMark;
	public Fader					fader;
	public float					btnSize = 50.0f;
	public float					checkSec = 10.0f;

	/// <summary>
	/// This is what state 4 loads; the back button and trial unlock replace it with the start
	/// scene, and the shop button with the shop scene.
	/// </summary>
	private string 					mNextScean	= "StartMenu";
	private string					mStartScean;

	/// <summary>
	/// 0 fade in, 1 idle with camera cycling, 2 buttons shown, 3 waiting for fade end, 4 load, 5
	/// and above do nothing.
	/// </summary>
	private int						mStateFade;
	private eState					mStateCtrl;
	private float					mCntCam;
	private int						mCamIdx;
	/// <summary>
	/// Seconds before the shown buttons hide; a tap in state 2 or a camera button press resets it
	/// to 5.
	/// </summary>
	private float					mCntBtn;

	private GameObject				mMatchObj;
	private float					mCntCheckSetting;
	private Ray						mRay;
	/// <summary>
	/// Starts at 0, which is not below 0, so the first collection waits about one second.
	/// </summary>
	private float					mCntGC;
    private int                     m_ScreenSleepTime;

    private bool mPushSceneChangeBtn;

	void Awake () {
        //トライアルアイテム起動フラグ初期化
        TrialUnlockMgr.ClearUnlockEnd();
		bool flag = false;
		SceanInfo scean_info = AnimalUtil.GetSceanInfo();
		// Without scene info mStartScean stays null and the shop button is kept.
		if(scean_info){
			scean_info.SetType_Now(SceanInfo.eSceanType.ScreenSaver);
			mStartScean = scean_info.GetName_Start();
            flag = scean_info.CheckFullVer();
		}
		if(mouseInput){
			mouseInput.Init();
		}
		// Setting the field to null makes every later null-checked use skip the shop button.
		if(flag && btnShop){
			btnShop.gameObject.SetActive(false);
			btnShop = null;
		}
        InitBtn();
		mStateFade = 0;
		mStateCtrl = eState.Out;
		// turnSec is indexed by camera index, so it needs at least as many entries as cameraArray.
		mCntCam = turnSec[0];
		mCamIdx = 0;
        mPushSceneChangeBtn = false;
	}

	// Use this for initialization
    void Start()
    {
        // Saved before any change so OnDestroy can put it back.
        m_ScreenSleepTime = Screen.sleepTimeout;

        AnimalCreaterPosCorrect();
        
		//スリープ状態にしない
        {
            SceanInfo scean_info = AnimalUtil.GetSceanInfo();
            if(scean_info){
                // When the sleep flag is set the current timeout is left as it was.
                if( !scean_info.ScreenSaverSleepFlag ){
                    Screen.sleepTimeout = SleepTimeout.NeverSleep;   
                }
            }
        }
    }
    
    void OnDestroy()
    {
        Screen.sleepTimeout = m_ScreenSleepTime;
    }
    
    /// <summary>
    /// Returns true only the first time an unlock end is seen while no scene change is pending, and
    /// points the next scene at the start scene.
    /// </summary>
    bool CheckTrialUnlockEnd(){
        if(TrialUnlockMgr.IsUnlockEnd()){
            if(mPushSceneChangeBtn == false){
                mPushSceneChangeBtn = true;
                mNextScean = mStartScean;
                return true;
            }
        }
        return false;
    }
    
	// Update is called once per frame
	void Update () {

		// フェード関係
		switch(mStateFade){
		case 0:
			if(fader){	fader.FadeIn();	}
			mStateFade ++;
			break;
		case 1:
			// A tap resets the button state to Out, so state 2's first Exec_Ctrl call shows the
			// buttons.
			if(Input.GetMouseButtonDown(0)){
				mStateCtrl = eState.Out;
				mCntBtn = 5;
				mStateFade ++;
            }else{
                // A trial unlock also moves to state 2, where the pending scene change starts the
                // fade out.
                if(CheckTrialUnlockEnd()){
                    mStateFade ++;
                }
			}
			// Cameras cycle automatically only while the buttons are hidden.
			Exec_CamChange();
			break;
		case 2:
			if(Input.GetMouseButtonDown(0)){
				mCntBtn = 5;
			}
            CheckTrialUnlockEnd();
			if(mPushSceneChangeBtn && fader){
				fader.FadeOut();
				SetBtnAppear(false);
				mStateFade ++;
			}
			// Exec_Ctrl returns 0 once the buttons have hidden after their countdown, which drops
			// back to idle.
			if(Exec_Ctrl() == 0){	mStateFade --;	}
			break;
		case 3:
			if(fader && fader.CheckFadeEnd()){
				if(loadMark){	loadMark.SetOnFlag( true );	}
				mStateFade ++;
			}
			break;
		case 4:	// ロード処理
			Application.LoadLevel(mNextScean);
			mStateFade ++;
			break;
		}

		if(mouseInput){
			MouseInput.eResult result = mouseInput.Exec();
			switch(result){
			case MouseInput.eResult.Start:
				// The press picks the object under the pointer; the chosen object then receives
				// the single tap, double tap, drag or swipe that follows.
				mMatchObj = CheckRayHit(mouseInput);
				if(mMatchObj){
					PlaySE( 1 );
				}else{
					mouseInput.SetDoubleNonCheck();
				}
				break;
			case MouseInput.eResult.SingleTap:
				if(mMatchObj){
					AnimalUtil.SetMode(mMatchObj, AnimalDefine.eActMode.eAct_Special);
					mMatchObj = null;
				}
				break;
			case MouseInput.eResult.DoubleTap:
				if(mMatchObj){
					AnimalUtil.SetMode(mMatchObj, AnimalDefine.eActMode.eAct_Wonder);
					mMatchObj = null;
				}
				break;
			case MouseInput.eResult.DragMove:
			case MouseInput.eResult.DragStop:
				if(mMatchObj == null){	break;	}
				if(mMatchObj != CheckRayHit(mouseInput)){
					Vector3 pos;
					// Distance along the ray to the ground plane y 0. For example, origin y 10 and
					// direction y -0.5 give 20. If the value is not positive, a low object (y
					// below 2) aims 75 units along the ray flattened to the ground, and a higher
					// object aims where the ray reaches its own height.
					float	length = -(mRay.origin.y/ mRay.direction.y);
					if(length > 0){
						pos = mRay.origin + (mRay.direction * length);
						pos.y = 0;
					}else{
						if(mMatchObj.transform.position.y < 2){
							pos = mRay.origin + (mRay.direction * 75);
							pos.y = 0;
						}else{	
							float height = mMatchObj.transform.position.y - mRay.origin.y;
							length = height / mRay.direction.y;
							pos = mRay.origin + (mRay.direction * length);
						}
					}
					AnimalUtil.SetFollowMode(mMatchObj, pos );
				}else{
					// A drag still over the same object makes it wait instead of follow.
					AnimalUtil.SetMode(mMatchObj, AnimalDefine.eActMode.eAct_Wait);
				}
				break;
			
			case MouseInput.eResult.Release:
				if(mMatchObj){
					mMatchObj = null;
				}
    			break;
			case MouseInput.eResult.Swipe:
				PlaySE( 2 );
				Vector2 swipe_pos = mouseInput.GetDeltaPosSwipe();
				// Atan2(x, y) measures from screen up, so a swipe of (1,0) gives 90 degrees. The
				// camera's yaw is then added to turn this into a world heading.
				float angle = Mathf.Atan2( swipe_pos.x, swipe_pos.y ) * 180 / Mathf.PI;
				angle += Camera.allCameras[0].transform.localEulerAngles.y;
				AnimalUtil.SetRotY(mMatchObj, angle );
				AnimalUtil.SetMode(mMatchObj, AnimalDefine.eActMode.eAct_Run);
				mMatchObj = null;
				break;
			default:
				break;
			}
		}
		// Forces a collection about once per second.
		if(mCntGC < 0){
			System.GC.Collect();
			mCntGC = 1.0f;
		}
		mCntGC -= Time.deltaTime;
	}
	/// <summary>
	/// The counter runs below zero before switching, and the new camera's own entry in turnSec sets
	/// the next duration.
	/// </summary>
	private void Exec_CamChange(){
		if(mCntCam < 0){
			AddCamIdx();
			mCntCam = turnSec[mCamIdx];
		}else{
			mCntCam -= Time.deltaTime;
		}
	}
	
	/// <summary>
	/// Returns -1 normally and 0 on the frame the buttons are hidden. It goes from Out (show) to
	/// OutToIn, which waits until every present button reports CheckIn, and then to In (count
	/// down).
	/// </summary>
	private int Exec_Ctrl(){
		int result = -1;
		switch(mStateCtrl){
		case eState.Out:
			SetBtnAppear( true  );
			mStateCtrl = eState.OutToIn;
			break;
		case eState.OutToIn:
			bool flag = true;
			if(btnCamChange && !btnCamChange.CheckIn() ){	flag = false;	}
			if(btnShop && !btnShop.CheckIn() ){	flag = false;	}
			if(btnBack && !btnBack.CheckIn() ){ flag = false;	}
			if(flag){
				mStateCtrl = eState.In;
			}
			break;
		case eState.In:
			if(mCntBtn <= 0){
				SetBtnAppear( false  );
				result = 0;
			}
			mCntBtn -= Time.deltaTime;
			break;
		default:
			break;
		}
		return result;
	}

	/// <summary>
	/// Wraps to 0 past the last camera. If the next slot is null, the index still moves but no
	/// camera is switched. The grass is hidden only for index 3, eBottom.
	/// </summary>
	private void AddCamIdx(){
		int old = mCamIdx;
		mCamIdx ++;
		if(mCamIdx >= cameraArray.Length){
			mCamIdx = 0;
		}
		if(cameraArray[mCamIdx] == null){	return;	}
		SetCamActiveFlag( cameraArray[old], false );
		SetCamActiveFlag( cameraArray[mCamIdx], true );
		if(grass){
			grass.SetActive( (mCamIdx!=(int)eCamChangeType.eBottom) ? true : false  );
		}
	}
    private void SetCamActiveFlag( Camera camInst, bool flag ){
		if(camInst){
			// The listener is toggled with its camera, so only the active camera's listener is
			// enabled when switching.
			AudioListener listener = camInst.GetComponent("AudioListener") as AudioListener;
            if(listener){
                listener.enabled = flag;
            }
            camInst.GetComponent<Camera>().enabled = flag;
        }
    }
	
	void InitBtn(){
		// Size scales with screen height against 320; btnSize 50 at height 640 gives 100. Back
		// sits at (50,50), camera change at the right edge, and shop one button to its left.
		float btnsize = btnSize * (Screen.height/320.0f);
		Vector2 pos = new Vector2(btnsize*0.5f, btnsize*0.5f);
		if( btnBack ){
			btnBack.Init(pos, btnsize, PushBtn_Back);
		}
		if(btnCamChange){
			pos.x = Screen.width - btnsize*0.5f;
			btnCamChange.Init( pos, btnsize, PushBtn_CamChange );
		}
		if(btnShop){
            //アイテム取得済みなら閉じる
            if (ShopUtil.CheckBought_AnimalAll() && (ShopUtil.CheckBought_SafariViewer() == true)) {
                btnShop.gameObject.SetActive(false);
                btnShop = null;
			}else{
                btnShop.gameObject.SetActive(true);
				pos.x -= btnsize;
				btnShop.Init( pos, btnsize, PushBtn_Shop );
        		if(TrialUnlockMgr.IsNotification()){
        			//ショップボタンにお知らせマークを出す
        			btnShop.SetNotification( true, 6 );
        		}
			}
		}
	}
	private void SetBtnAppear(bool flag){
		if(btnBack){	btnBack.SetAppearFlag( flag );	}
		if(btnCamChange){	btnCamChange.SetAppearFlag(flag);	}
		if(btnShop){	btnShop.SetAppearFlag(flag);	}
	}
	
	private GameObject CheckRayHit( MouseInput input_exec ){
		GameObject object_result = null;
		if(input_exec){
			// The stored ray is reused by the drag code; hits are limited to 100 units.
			mRay = Camera.allCameras[0].ScreenPointToRay( input_exec.GetMouseDownPos() );
			RaycastHit info;
			if(Physics.Raycast( mRay, out info, 100)){
				object_result = info.collider.gameObject;
			}
		}
		return object_result;
	}
	private void PlaySE( int idx ){
		if(sePlayer){
			sePlayer.Play( idx );
		}
	}
	
	private enum eCamChangeType{
		eMain,
		eTop,
		eSide,
		eBottom,
	};
	private enum eState{
		Out,
		OutToIn,
		In,
		InToOut,
	};

	private void AnimalCreaterPosCorrect(){
		// The offset is x distance times tan of half the first camera's field of view times aspect
		// times 0.5. For example, 60 degrees, x distance 50 and aspect 1.78 give about 25.7.
		// Creators at z above 0 move by minus that, the others by plus it.
		Vector3 camera_pos = cameraArray[0].transform.position;
		float half_fov = cameraArray[0].fieldOfView * Mathf.Deg2Rad * 0.5f;
		float width = Screen.width;
		float height = Screen.height;
		float rate = width / height;

		for(int i = 0; i < AnimalCraeters.Length; i ++){
			Vector3 obj_pos = AnimalCraeters[i].transform.position;
			float xdiff = obj_pos.x - camera_pos.x;
			float height2 = xdiff * Mathf.Tan(half_fov);
			float length2 = height2 * rate * 0.5f;

			if(AnimalCraeters[i].transform.position.z > 0.0f){
				length2 *= -1.0f;
			}
			Vector3 pos = AnimalCraeters[i].transform.position;
			pos.z = obj_pos.z + length2;
			AnimalCraeters[i].transform.position = pos;
		}
	}
	
	public void PushBtn_Back(){
		// Buttons act only once fully shown, state In.
		if(mStateCtrl != eState.In){	return;	}

        mNextScean = mStartScean;
		mPushSceneChangeBtn = true;
	}
	public void PushBtn_Shop(){
		if(mStateCtrl != eState.In){	return;	}
		mNextScean = SceanInfo.GetName(SceanInfo.eSceanType.Shop);
		mPushSceneChangeBtn = true;
	}
	public void PushBtn_CamChange(){
		if(mStateCtrl != eState.In){	return;	}
		AddCamIdx();
		mCntBtn = 5;
	}
}
