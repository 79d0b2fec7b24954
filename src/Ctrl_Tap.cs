/*
 * Runs the tap, drag and swipe controls of a free-roaming animal scene, and is driven by an
 * outside caller through Init and then Exec once per frame. Exec first steps a state machine that
 * shows a sequence of how-to plates. It then hands each frame to Exec_Main, which reads the
 * MouseInput result. A press either grabs the animal under the pointer or spawns a new one where
 * the pointer ray meets the ground or a height plane. Drags steer the grabbed animal or keep
 * spawning, swipes send nearby animals of the same type running, and CheckCameraRotMode runs a
 * separate three-state camera-roll mode. CheckRayHit stores the pointer ray in mRay, which
 * CreateAnimal and the drag-target maths then reuse, so it must run before them.
 */
using UnityEngine;

public class Ctrl_Tap : MonoBehaviour {
	////////////////////////////////////////////////////////////////////
	// 列挙型.
	private enum eState
	{
		/// <summary>
		/// DelayInit moves to HowToIn when the tutorial should show, otherwise to ExecInit; the
		/// HowTo states loop once per plate.
		/// </summary>
		DelayInit = 0,	// 来訪遅延初期化.
		HowToIn,		// 遊び方表示開始.
		HowToWait,		// 遊び方表示待機.
		HowToOut,		// 遊び方表示終了.
		ExecInit,		// 実行開始初期化.
		Exec,			// 実行.
	}


	////////////////////////////////////////////////////////////////////
	// インスペクタ設定値.
	public SceanManage_FreeMove		sceanManage = null;

	public MouseInput	mouseInput = null;
	public AnimalFactory	animalFactory = null;

	public CameraRollGUI	camRollGUI = null;

	public SEPlayer			sePlayer = null;

	/// <summary>
	/// Japanese-system plates; Init picks this array or the English one below into mHowToPlate.
	/// </summary>
	public PlateGUI[] howToPlate;
	public PlateGUI[] howToPlateEn;

	////////////////////////////////////////////////////////////////////
	// メンバ変数.
	private float mAreaLen_Max = 50.0f;

	/// <summary>
	/// Seconds between spawns while dragging on empty space; mContCreateTimer counts down from it.
	/// </summary>
	private float	CONT_CREATE_INTERVAL = 0.25f;
		
	eState	mState;


	// レイキャストジオメトリ取得で使用.
	private GameObject mMatchObject;
	/// <summary>
	/// Both are written by CheckRayHit; mRay keeps the last ray even when the cast misses.
	/// </summary>
	private RaycastHit mHit;
	private Ray mRay;

	/// <summary>
	/// Starts true and is cleared by the first Exec call that passes the mInit check, so that one
	/// call does nothing; Init does not set it back.
	/// </summary>
	private bool		mWaitFlag = true;


	// カメラ回転モード用.
	private Vector2		mMousePosPrev;

	private bool		mInit = false;

	/// <summary>
	/// 0 means normal, 1 means the camera-roll control is being operated, and 2 is a lingering
	/// phase that times out back to 0.
	/// </summary>
	private int	mCamRot_State = 0;
	/// <summary>
	/// Set to 1 while operating and 2 on release; only the lingering phase counts it down, in
	/// seconds.
	/// </summary>
	private float mCamRot_Cnt = 0.0f;

	private int		mHowToIdx = 0;

	/// <summary>
	/// Set by a drag move and cleared on release or swipe; a release without any drag also resets
	/// the camera zoom.
	/// </summary>
	private	bool	mDragMove = false;

	private float	mContCreateTimer = 0.0f;

	/// <summary>
	/// Points at one of the inspector arrays, so nulling entries in ExecInit also nulls them in
	/// that array.
	/// </summary>
	private PlateGUI[]	mHowToPlate;

	/// <summary>
	/// One-shot request that is consumed only in camera-roll state 0, and only when sceanManage is
	/// set.
	/// </summary>
	private bool	mSetCamRollOn = false;
	////////////////////////////////////////////////////////////////////
	// 関数.

	public void Init()
	{
		// 初期化.
		mMatchObject = null;
		
		mInit = true;

		// Subcomponents are reset only when they are assigned in the inspector.
		if( mouseInput ){ mouseInput.Init(); }

		if( camRollGUI ){ camRollGUI.Init(); }

		mState = eState.DelayInit;

		if( Application.systemLanguage == SystemLanguage.Japanese ){
			mHowToPlate = howToPlate;
		} else {
			mHowToPlate = howToPlateEn;
		}
	}

	public void SetCamRollOn()
	{
		mSetCamRollOn = true;
	}

	public void Exec()
	{
		if( mInit == false )
		{
			return;
		}

		// Skips exactly one frame after initialisation before any state is handled.
		if( mWaitFlag )
		{
			mWaitFlag = false;
			return;
		}

		switch( mState )
		{
			// 正規初期化設定遅延.
			case eState.DelayInit:
				{
					// Retried every frame until scene info is available.
					SceanInfo	sceanInfo_get = AnimalUtil.GetSceanInfo();
					if( sceanInfo_get ){
						mState = eState.ExecInit;
						// The plates show only on the first entry into the scene with the tutorial
						// flag set.
						if( sceanInfo_get.CheckFirstSceanIn() == true && sceanInfo_get.TutorialFlag == true )
						{
							mState = eState.HowToIn;
							mHowToIdx = 0;
						}
					}
				}
				break;

			// 遊び方表示開始.
			case eState.HowToIn:
				// A null plate ends the tutorial by going straight to Exec.
				if( mHowToPlate[ mHowToIdx ] ){
					if( AdUtil.CheckExistAd() == true ){
						mHowToPlate[ mHowToIdx ].SetAdCorrect();
					}

					mHowToPlate[ mHowToIdx ].SetAppearFlag( true );
					mState = eState.HowToWait;
				} else {
					mState = eState.Exec;
					break;
				}

				break;

			// 遊び方表示待機.
			case eState.HowToWait:
				if( mHowToPlate[ mHowToIdx ] )
				{
					// Input is accepted only after the plate has stopped animating in; a click
					// then starts it moving out.
					if( mHowToPlate[ mHowToIdx ].CheckMove() == false ){
						if( Input.GetMouseButtonDown(0) == true ){
							mHowToPlate[ mHowToIdx ].SetAppearFlag( false );
							mState = eState.HowToOut;
						}
					}
				} else {
					mState = eState.Exec;
					break;
				}

				break;

			// 遊び方表示終了.
			case eState.HowToOut:
				if( mHowToPlate[ mHowToIdx ] )
				{
					if( mHowToPlate[ mHowToIdx ].CheckMove() == false ){
						// The next plate is shown only once the current one has finished moving
						// out.
						++mHowToIdx;
						if( mHowToIdx >= mHowToPlate.Length ){
							mState = eState.ExecInit;
						} else {
							mState = eState.HowToIn;
						}
					}
				} else {
					mState = eState.Exec;
					break;
				}

				break;

			// 正規初期化設定開始.
			case eState.ExecInit:
				{
					// Tutorial plates are destroyed once the tutorial is over, and their entries
					// are cleared so that later null checks see them as gone.
					for( int ii = 0; ii < mHowToPlate.Length; ++ii )
					{
						if( mHowToPlate[ ii ] != null ){
							Destroy( mHowToPlate[ ii ].gameObject );
							mHowToPlate[ ii ] = null;
						}
					}

					// The scene is started before the first main update, which runs in this same
					// frame.
					sceanManage.SetStart();
					mState = eState.Exec;

					Exec_Main();
				}
				break;

			// 正規実行.
			case eState.Exec:
				Exec_Main();
				break;
		}
	}

	//-------------------------------------------------------------------------------
	// 正規処理関数.
	private void	Exec_Main()
	{
		// 動物生成操作風に変更（2015/07/17）.
		bool	operateFlag = true;

		// The timer keeps falling while idle, so the first drag spawn after a long pause happens
		// at once.
		mContCreateTimer -= Time.deltaTime;

		if( mouseInput ){
			MouseInput.eResult result = mouseInput.Exec();

			////////////////////////////////////////////////////////////////////////////
			// ボタン上の処理を除外する.
			if( result != MouseInput.eResult.None )
			{
				// A press that began on a scene button cancels the input and returns, which also
				// skips the camera-roll check for this frame.
				Vector2	posTmp = mouseInput.GetMouseDownScreenPos();
				if( sceanManage != null ){
					if( sceanManage.CheckBtnRectIn( posTmp ) == true ){
						mouseInput.ResetState();
						return;
					}
				}

				// A press inside the visible camera-roll control blocks animal handling, but
				// CheckCameraRotMode still runs below.
				if( camRollGUI.CheckIn() == true && camRollGUI.CheckRectIn( posTmp ) == true )
				{
					operateFlag = false;
				}
			}
			
			////////////////////////////////////////////////////////////////////////////
			// 処理.
			if( operateFlag == true ){
				switch( result )
				{
					// 動作開始.
					case MouseInput.eResult.Start:
						{
							// レイキャストジオメトリ取得.
							mMatchObject = CheckRayHit( mouseInput );

							// A hit on any collider counts as grabbing it; pressing on nothing
							// spawns an animal at the pointer instead.
							if( mMatchObject ){
								AnimalUtil.SetControl( mMatchObject, true );
								PlaySE( 1 );
							} else {
								// 新規に生成.
								CreateAnimal();
								// Stops this press from being read as part of a double tap after a
								// spawn.
								mouseInput.SetDoubleNonCheck();
							}

							mContCreateTimer = CONT_CREATE_INTERVAL;
						}
						break;
					
					// 1タップ.
					case MouseInput.eResult.SingleTap:
						{
							// Cancels any zoom on the animal and releases it.
							if( mMatchObject )
							{
								// 拡大解除.
								MainCamera_FreeMove cam_gm = Camera.allCameras[ 0 ].GetComponent( "MainCamera_FreeMove" ) as MainCamera_FreeMove;

								if( cam_gm ){
									cam_gm.SetZoomIn( mMatchObject, 1.0f, false );
								}

								// 直前に触っていたレイキャストジオメトリ情報の破棄.
								AnimalUtil.SetControl( mMatchObject, false );
								mMatchObject = null;
							}
						}
						break;

					// 2タップ.
					case MouseInput.eResult.DoubleTap:
						{
							// Same release, but the camera centres on the animal and zooms in.
							if( mMatchObject )
							{
								// 中央に移動して拡大.
								MainCamera_FreeMove cam_gm = Camera.allCameras[ 0 ].GetComponent( "MainCamera_FreeMove" ) as MainCamera_FreeMove;
								
								if( cam_gm ){
									cam_gm.SetZoomIn( mMatchObject, 1.0f, true );
								}

								// 直前に触っていたレイキャストジオメトリ情報の破棄.
								AnimalUtil.SetControl( mMatchObject, false );
								mMatchObject = null;
							}
						}
						break;

					// ドラッグ移動.
					case MouseInput.eResult.DragMove:
					case MouseInput.eResult.DragStop:
						{
							if( result == MouseInput.eResult.DragMove ){
								mDragMove = true;
							}

							// 追従モードに変更して移動先の位置を教える.
							if( CheckAnimalCtrl() == true )
							{
								GameObject	objTmp = CheckRayHit( mouseInput );
								// The ray no longer hits the grabbed animal (or hits nothing), so
								// a follow target is computed along it.
								if( objTmp != mMatchObject )
								{
									// 移動位置算出.
									Vector3	vec = new Vector3();

									// Ray distance to the ground plane y=0. For example,
									// origin.y=10 and direction.y=-0.5 give 20, a point ahead on
									// the ground.
									float	dist_tmp = -( mRay.origin.y / mRay.direction.y );
									if( dist_tmp > 0.0f ){
										// 原点方向でレイの終端位置が地面内に入っていた場合.
										vec = mRay.origin + mRay.direction * dist_tmp;
										vec.y = 0.0f;
									} else {
										// 原点方向でレイの終端位置が地面内に入っていた場合 かつ.
										// 大木のレイ先位置がレイ原点位置よりも高位置の場合.
										if( mMatchObject.transform.position.y >= 2.0f ){
											float	distWk = mMatchObject.transform.position.y - mRay.origin.y;
											dist_tmp = distWk / mRay.direction.y;
											
											vec = mRay.origin + mRay.direction * dist_tmp;
										}
										else
										{
											// それ以外.
											vec = mRay.origin + mRay.direction * 75.0f;
											vec.y = 0.0f;
										}
									}
									AnimalUtil.SetFollowMode( mMatchObject, vec );
									AnimalUtil.SetControl( mMatchObject, true );
								} else if( AnimalUtil.GetMode( mMatchObject ) != AnimalDefine.eActMode.eAct_Run ){
									AnimalUtil.SetMode( mMatchObject, AnimalDefine.eActMode.eAct_Wait );
									AnimalUtil.SetControl( mMatchObject, false );
								}
							} else {
								// 新規に生成.
								if( result == MouseInput.eResult.DragMove && mContCreateTimer <= 0.0f && mCamRot_State != 1 )
								{
									mContCreateTimer = CONT_CREATE_INTERVAL;
									// Called only to refresh mRay for CreateAnimal; its hit result
									// is ignored.
									CheckRayHit( mouseInput );
									CreateAnimal();
								}
							}
						}
						break;

					// ドラッグ終了.
					case MouseInput.eResult.Release:
						{
							if( mMatchObject ){
								if( mDragMove == false ){
									// 拡大解除.
									MainCamera_FreeMove cam_gm = Camera.allCameras[ 0 ].GetComponent( "MainCamera_FreeMove" ) as MainCamera_FreeMove;
									
									if( cam_gm ){
										cam_gm.SetZoomIn( mMatchObject, 1.0f, false );
									}
								}

								// 直前に触っていたレイキャストジオメトリ情報の破棄.
								AnimalUtil.SetControl( mMatchObject, false );
								mMatchObject = null;
								mDragMove = false;
							}
						}
						break;

					// スワイプ操作.
					case MouseInput.eResult.Swipe:
						{
							if( CheckAnimalCtrl() == true )
							{
								PlaySE( 2 );

								Vector2	vec2 = mouseInput.GetDeltaPosSwipe();
								// どういうわけか角度から変換が必要.
								float	angle = Mathf.Atan2( vec2.x, vec2.y ) * Mathf.Rad2Deg;
								angle += Camera.allCameras[ 0 ].transform.localEulerAngles.y;

								SpellInfo	spellTmp = AnimalUtil.SearchComponent( mMatchObject, "SpellInfo" ) as SpellInfo;

								int	typeHeld = (int)spellTmp.type;

								float	range = 5.0f;
								// Every collider within 5 units of the held animal is checked, and
								// only animals of the held animal's spell type are turned and set
								// running.
								Collider[]	cols = Physics.OverlapSphere( mMatchObject.transform.position, range );
								for( int ii = 0 ; ii < cols.Length; ++ii )
								{
									GameObject	gmTmp = cols[ii].gameObject;

									AnimalBehaviour	behaviourTmp = AnimalUtil.SearchComponent( gmTmp, "AnimalBehaviour" ) as AnimalBehaviour;
									if( behaviourTmp == null ){
										continue;
									}

									SpellInfo	spellTmp2 = AnimalUtil.SearchComponent( gmTmp, "SpellInfo" ) as SpellInfo;
									int	typeOther = (int)spellTmp2.type;

									if( typeHeld != typeOther ){
										continue;
									}

									AnimalUtil.SetRotY( gmTmp, angle );
									AnimalUtil.SetMode( gmTmp, AnimalDefine.eActMode.eAct_Run );
									behaviourTmp.SetRandomMotionFrame( AnimalDefine.eMtnIdx.Run );
								}

								// 直前に触っていたレイキャストジオメトリ情報の破棄.
								AnimalUtil.SetControl( mMatchObject, false );

								mMatchObject = null;
								mDragMove = false;
							}
						}
						break;

					default:
						break;
				}
			}
		
			// 同様のカメラ操作に変更（2015/07/28）.
			CheckCameraRotMode( result, mouseInput );
		}

		Debug.DrawLine( mRay.origin, mRay.origin + mRay.direction * 1000.0f );
	}

	//-------------------------------------------------------------------------------
	// 動物生成関数.
	private bool	CreateAnimal()
	{
		bool	flag = false;

		// The ray must not be horizontal, because every plane intersection below divides by
		// direction.y.
		if( mRay.direction.y != 0.0f && animalFactory )
		{
			// 向きはランダムにする.
			Vector3	pos = new Vector3();
			Quaternion	rot = Quaternion.identity;
			// The spawn yaw is random in the range 0 to 180 degrees.
			rot.eulerAngles = new Vector3( 0.0f, Random.value * 180.0f, 0.0f );

			// 鳥より先にヒットチェックする.
			float	dist_tmp = -( mRay.origin.y / mRay.direction.y );

			// eAnimal_Max is used here to mean a random pick, which also applies when there is no
			// scene manager.
			AnimalDefine.eKind	type = AnimalDefine.eKind.eAnimal_Max;
			if( sceanManage != null ){
				type = sceanManage.GetCreateAnimalType();
			}

			switch( type )
			{
				case AnimalDefine.eKind.eAnimal_Max:
				if( dist_tmp > 0.0f )
				{
					// 原点方向でレイの終端位置が地面内に入っていた場合.
					pos = mRay.origin + mRay.direction * dist_tmp;

					// Ground animals spawn only within mAreaLen_Max (50) of the world origin.
					if( pos.magnitude <= mAreaLen_Max ){
						PlaySE( 0 );
						flag = animalFactory.CreateAnimal_Random( pos, rot );
					}
				} else {
					// それ以外は鳥を出現させる.
					pos = mRay.origin + mRay.direction * (5.0f + Random.value * 30.0f);

					// レイ原点が地面方向で地面内にある場合.
					if( pos.y < (2.0f) )
					{
						dist_tmp = 2.0f - mRay.origin.y;
						dist_tmp /= mRay.direction.y;
						pos = mRay.origin + mRay.direction * dist_tmp;

						// ここと前のダブルプレイ防止（2015/07/22）.
						if( dist_tmp > 0.0f ){
							PlaySE( 0 );
						}
					} else {
						PlaySE( 0 );
					}
					
					flag = animalFactory.CreateBird_Random( pos, rot );
				}
				break;

				case AnimalDefine.eKind.eAnimal_Owl:
				case AnimalDefine.eKind.eAnimal_Parrot:
				case AnimalDefine.eKind.eAnimal_Eagle:
				if( sceanManage != null )
				{
					int	camIdx_tmp = sceanManage.GetCamIdx();
					switch( camIdx_tmp )
					{
						// Camera views 1 and 3 place birds on a random plane between heights 2 and
						// 4.
						case 1:
						case 3:
						// 木を基準にする.
						{
							float	adjHei = 2.0f + Random.value * 2.0f;
							dist_tmp = adjHei - mRay.origin.y;
							dist_tmp /= mRay.direction.y;
							pos = mRay.origin + mRay.direction * dist_tmp;

							PlaySE( 0 );
						}
						break;

						default:
						// 地面基準にする.
						{
							pos = mRay.origin + mRay.direction * (5.0f + Random.value * 30.0f);

							// レイ原点が地面方向で地面内にある場合.
							if( pos.y < (2.0f) )
							{
								dist_tmp = 2.0f - mRay.origin.y;
								dist_tmp /= mRay.direction.y;
								pos = mRay.origin + mRay.direction * dist_tmp;

								// ここと前のダブルプレイ防止（2015/07/22）.
								if( dist_tmp > 0.0f ){
									PlaySE( 0 );
								}
							} else {
								PlaySE( 0 );
							}
						}
						break;
					}

					flag = animalFactory.CreateBird_Adjust( (int)type, pos, rot );
				}
				break;
			
				default:
				// Specific ground animals are created only when the ray reaches the ground ahead;
				// otherwise nothing spawns.
				if( dist_tmp > 0.0f )
				{
					// 原点方向でレイの終端位置が地面内に入っていた場合.
					pos = mRay.origin + mRay.direction * dist_tmp;

					if( pos.magnitude <= mAreaLen_Max ){
						PlaySE( 0 );
						flag = animalFactory.CreateAnimal_Adjust( (int)type, pos, rot );
					}
				}
				break;
			}
		}

		return flag;
	}

	//-------------------------------------------------------------------------------
	// レイキャストジオメトリ取得関数.
	private GameObject	CheckRayHit( MouseInput input_exec )
	{
		if( input_exec )
		{
			Vector3	pos = input_exec.GetMouseDownPos();
			mRay = Camera.allCameras[ 0 ].ScreenPointToRay( pos );
			// The cast reaches at most 100 units; mRay is kept even on a miss.
			if( Physics.Raycast( mRay, out mHit, 100.0f ) == true )
			{
				return mHit.collider.gameObject;
			}
		}

		return null;
	}

	//-------------------------------------------------------------------------------
	// 動物操作チェック関数.
	private bool CheckAnimalCtrl()
	{
		if( mMatchObject ){
			return true;
		}

		return	false;
	}

	//-------------------------------------------------------------------------------
	// 効果音再生関数.
	private void	PlaySE( int idx )
	{
		if( sePlayer ){
			sePlayer.Play( idx );
		}
	}

	//-------------------------------------------------------------------------------
	// カメラ回転モードチェック.
	private void	CheckCameraRotMode( MouseInput.eResult inputResult, MouseInput input_exec )
	{
		if( input_exec == null ){
			return;
		}

		Vector2	mousePos = input_exec.GetMouseDownScreenPos();

		switch( mCamRot_State )
		{
			// 通常状態.
			case 0:
			// 該当ボタン押下で画面上に.
			if( sceanManage != null && mSetCamRollOn == true )
			{
				mSetCamRollOn = false;
				if( camRollGUI ){
					camRollGUI.SetAppearFlag( true, 0.15f );
					// SceanManage_FreeMove側へ移行（2015/09/07）.
					sceanManage.SetAppearFlag_CamRollBtn( false );
					mMousePosPrev = mousePos;
					mCamRot_Cnt = 1.0f;
					++mCamRot_State;
				}
			}
			break;

			// 表示中.
			case 1:
			// 操作受付.
			if( Input.GetMouseButton(0) || Input.GetMouseButtonDown(0) )
			{
				if( camRollGUI.CheckIn() ){
					MainCamera_FreeMove cam_gm = Camera.allCameras[ 0 ].GetComponent( "MainCamera_FreeMove" ) as MainCamera_FreeMove;
					
					if( cam_gm ){
						// A drag across the full screen width turns the camera 180 degrees. For
						// example, at a width of 1080 a 60-pixel drag turns it 10 degrees.
						float	degPerPixel = 180.0f / Screen.width;
						float	deltaX = mousePos.x - mMousePosPrev.x;
							
						mMousePosPrev = mousePos;
						cam_gm.SetRotVal( deltaX * degPerPixel );
					}
				}

				camRollGUI.SetMousePos( mousePos );
				mCamRot_Cnt = 1.0f;
			} else {
				// Releasing the control starts a 2-second linger.
				mCamRot_Cnt = 2.0f;
				++mCamRot_State;
			}
			

			if( sceanManage != null ){
				sceanManage.SetTapUI();
			}

			break;
				
			// 余韻.
			case 2:
			// 一定時間又は該当ボタン押下で通常状態に.
			bool	outRect = false;

			if( Input.GetMouseButton(0) || Input.GetMouseButtonDown(0) ){
				// Pressing inside the control again during the linger resumes operating it from
				// the new pointer position.
				if( camRollGUI.CheckRectIn( mousePos ) == true ){
					mMousePosPrev = mousePos;
					mCamRot_State = 1;
					break;
				} else {
					outRect = true;
				}
			}

			// The linger runs down only while the pointer is outside the control; the hit test
			// uses the top-left-origin pointer position.
			if( camRollGUI.CheckRectIn( GetMousePos() ) == false ){
				mCamRot_Cnt -= Time.deltaTime;
			}
				
			if( mCamRot_Cnt < 0.0f ){
				outRect = true;
			}

			// Leaving the control, whether by pressing outside it or by timing out, hides it and
			// shows the scene button again.
			if( outRect == true ){
				mCamRot_State = 0;
				mCamRot_Cnt = 0.0f;

				// カメラ回転モード用ボタン消失アニメ.
				camRollGUI.SetAppearFlag( false, 0.15f );
					
				if( sceanManage != null ){
					// SceanManage_FreeMove側へ移行（2015/09/07）.
					sceanManage.SetAppearFlag_CamRollBtn( true );
				}
			}


			if( sceanManage != null ){
				sceanManage.SetTapUI();
			}

			break;
		}
	}

	/// <summary>
	/// Flips the y axis so that the origin is at the top left. For example, a height of 720 and a
	/// mouse y of 700 give 20.
	/// </summary>
	private Vector2 GetMousePos()
	{
	    Vector2 pos = Input.mousePosition;
	    pos.y = Screen.height - pos.y;
	    return pos;
	}
}
