/*
 * Flies the camera in to a chosen animal, follows it while its motion plays, and flies back to the
 * pose held at Awake. The public setters only change fields. LateUpdate runs the ECamState machine
 * every frame: Wait, then ZoomIn, then a one-frame ZoomInit, then Zoom, and then ZoomOut back to
 * Wait once mObjTgt is cleared. Each flight or blend interpolates from mPosBase/mRotBase toward
 * mPosTgt/mRotTgt over a countdown. CalcZoomCamPos places the camera from heights and distances
 * read from the animal's ZoomInfo. A spell is created through spellManage when the camera arrives,
 * and it is destroyed when a zoom starts or ends.
 */
using UnityEngine;

public class MainCamera_FreeMove : MonoBehaviour
{
	/// <summary>
	/// ZoomInit starts the animal's mode and the spell in one frame. Zoom follows the animal until
	/// mObjTgt becomes null. ZoomIn and ZoomOut are the timed flights.
	/// </summary>
	private enum ECamState
	{
		Wait = 0,
		ZoomInit = 1,
		Zoom = 2,
		ZoomIn = 3,
		ZoomOut = 4,
	}
	
	/// <summary>
	/// Chooses the placement rule in CalcZoomCamPos and whether the camera turns to face the
	/// target. eTop and eBottom never turn toward it.
	/// </summary>
	public enum eCamType_FreeMove
	{
		eMain = 0,			// ゲーム中のカメラ
		eTop = 1,			// 上から
		eSide = 2,			// 横から
		eBottom = 3,		// 下から
		eRetinaZebra,		// シマウマアップ
	}
	
	public AudioSource 			seZoomIn = null;
	public AudioSource 			seZoomOut = null;
	public SpellManage 			spellManage = null;
	public eCamType_FreeMove	camType = eCamType_FreeMove.eMain;	// カメラの種類
		
	private GameObject			mObjTgt;		// アニメーション中のオブジェクト
	private ZoomInfo			mZoomInfoTgt;	// 上記オブジェクトのズームに関する情報
	private Transform			mTrans;			// カメラの情報
	private Transform			mTransTgt;		// アニメーション中のオブジェクトの情報
	/// <summary>
	/// Start and end points of the current interpolation. InitZoomIn, InitZoomOut and Exec_Zoom
	/// overwrite them whenever a new flight or blend begins.
	/// </summary>
	private Vector3				mPosBase;
	private Vector3				mPosTgt;
	/// <summary>
	/// Pose captured in Awake; every zoom-out and SetZoomOutForce returns the camera here.
	/// </summary>
	private Vector3				mPosSet;
	private Quaternion			mRotBase;
	private Quaternion			mRotTgt;
	private Quaternion			mRotSet;
	/// <summary>
	/// Flight duration in seconds, taken from SetZoomIn or SetZoomOut.
	/// </summary>
	private float				mZoomSec;
	/// <summary>
	/// Seconds left in the current flight, counted down by Time.deltaTime. The elapsed time used
	/// for interpolation is mZoomSec - mCnt.
	/// </summary>
	private float				mCnt;
	private float				mTgtHeight;		// アニメーション中のオブジェクトの大きさ
	private float				mCamHeight;		// ズーム中のカメラの高さ
	private float				mCamLen;		// ズーム中のカメラとアニメーション中のオブジェクトの距離
	private ECamState			mState = ECamState.Wait;

	/// <summary>
	/// Degrees turned per frame. It applies only on frames where SetRotVal was called, because
	/// LateUpdate clears mRotOn at the end of each frame.
	/// </summary>
	private float				mRotVal     = 0;
	private bool				mWonder		= false;//=動物の「キョロキョロ固定化」回避フラグ
	private bool				mRotOn		= false;
	/// <summary>
	/// Holds the value from the last target that had a SpellInfo; a target without one reuses it.
	/// </summary>
	private AnimalDefine.eSpellType	mSpellType;
	/// <summary>
	/// None means no motion has been seen yet, so the first Exec_Zoom frame always counts as a
	/// motion change.
	/// </summary>
	private AnimalDefine.eMtnIdx	mMtnIdx_PreFrame;	// 前フレームの動き
	/// <summary>
	/// Horizontal distance from the world origin beyond which Exec_Zoom drops the target.
	/// </summary>
	private	float				mCamMoveLen_Max = 50.0f;
	
	private	float				mCntZoom;			// ズーム進行の残り秒数
	
	
	//====================================================================================================
	/*
	 *	ズームON(Event
	 */
	//====================================================================================================
	public void SetZoomIn(GameObject tgtGameObj, float zoomSec, bool doubleFlag)
	{
		// Stored even when the call is ignored below, so a later ZoomInit still sees it.
		mWonder = doubleFlag;

		// A flight already under way is not interrupted.
		if (mState == ECamState.ZoomIn ||
		    mState == ECamState.ZoomOut)
		{
			return;
		}

		// Passing the current target again skips the flight. ZoomInit restarts the animal's mode
		// and the spell on the next frame.
		if (mObjTgt == tgtGameObj)
		{
			mState = ECamState.ZoomInit;
		}
		else if (InitZoomIn(tgtGameObj, zoomSec))
		{
			// Reached only when InitZoomIn accepts the target. A rejected target leaves mState as
			// it was. If ZoomInfo was missing, InitZoomIn has still cleared mObjTgt, so an active
			// Zoom turns into a zoom-out on the next frame.
			mState = ECamState.ZoomIn;
			PlaySE(seZoomIn);
		}
	}
	
	
	//====================================================================================================
	/*
	 *	ズームOFF(Event
	 */
	//====================================================================================================
	public void SetZoomOut(float zoomSec)
	{
		// Only a settled Zoom can be ended here. Clearing mObjTgt is what makes the Zoom case in
		// LateUpdate start the flight back, which uses this zoomSec.
		if (mState != ECamState.Zoom)
		{
			return;
		}
		
		SpellDestroy();
		mObjTgt			= null;
		mZoomInfoTgt	= null;
		mZoomSec		= zoomSec;
	}

	/// <summary>
	/// Skips the flight back: snaps to the Awake pose and returns to Wait from any state.
	/// </summary>
	public void SetZoomOutForce()
	{
		SpellDestroy();
		mObjTgt			= null;
		mZoomInfoTgt	= null;
		
		mZoomSec		= 0.0f;
		mTrans.position = mPosSet;
		mTrans.rotation = mRotSet;
		
		mState			= ECamState.Wait;
	}
	

	//====================================================================================================
	/*
	 *	回転ON(Event
	 */
	//====================================================================================================
	public void SetRotVal(float rot_val)
	{
		// Must be called on every frame the turning should continue, because LateUpdate resets
		// mRotOn after each frame.
		mRotOn	= true;
		mRotVal	= rot_val;
	}
	

	//====================================================================================================
	/*
	 *	ズーム中か
	 */
	//====================================================================================================
	public bool	IsZoom()
	{
		// Every state except Wait counts as zoomed, including both flights.
		if (mState == ECamState.Wait)	{ return false; }
		
		return true;
	}
	

	//====================================================================================================
	/*
	 *	ズーム対象のオブジェクトを取得
	 */
	//====================================================================================================
	public GameObject GetZoomTgt()
	{
		return mObjTgt;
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
		mObjTgt			= null;
		mZoomInfoTgt	= null;
		// The starting pose saved here becomes the target of every later zoom-out.
		mTrans			= transform;
		mPosSet			= mTrans.position;
		mRotSet			= mTrans.rotation;
	}
	

	//====================================================================================================
	/*
	 *	更新処理
	 */
	//====================================================================================================
	private void LateUpdate()
	{
		// Running in LateUpdate means the camera reads the animal's position after this frame's
		// Update calls and animation have moved it.
		switch (mState)
		{
		// 待機
		case ECamState.Wait:
			if (mRotOn == true)
			{
				// Spins the camera in place about the world up axis.
				mTrans.RotateAround(mTrans.position, Vector3.up, mRotVal);
			}
			// Reset so the next Zoom treats its first motion as new.
			mMtnIdx_PreFrame = AnimalDefine.eMtnIdx.None;
			break;
		
		// 初期化
		case ECamState.ZoomInit:
			if (mObjTgt)
			{
				// mWonder picks which mode AnimalUtil puts the animal in, and it is used only
				// once.
				if (mWonder)
				{
					mWonder = false;
					AnimalUtil.SetMode(mObjTgt, AnimalDefine.eActMode.eAct_Wonder);
				}
				else
				{
					AnimalUtil.SetMode(mObjTgt, AnimalDefine.eActMode.eAct_Special);
				}

				// mCnt is not counted down during Zoom, so it still holds 0.5 when the Zoom case
				// later turns it into the zoom-out time.
				mCnt	= 0.5f;
				mState	= ECamState.Zoom;
				SpellCreate(mObjTgt);
			}
			else
			{
				mState = ECamState.Wait;
			}
			break;
			
		// ズーム動作中
		case ECamState.Zoom:
			if (mObjTgt == null)
			{
				// mCnt still holds the 0.5 from ZoomInit, so the flight back lasts mZoomSec - 0.5
				// and starts part-way. With mZoomSec 1.0, mCnt becomes 0.5 and the first frame
				// lerps at fraction (1.0 - 0.5) / 1.0 = 0.5 from the current pose toward mPosSet.
				float val = mCnt;
				InitZoomOut();
				mCnt	= mZoomSec - val;
				mState	= ECamState.ZoomOut;
				PlaySE(seZoomOut);
			}
			else
			{
				Exec_Zoom();
			}
			break;
			
		// ズームイン
		case ECamState.ZoomIn:
			// If the target is lost during the flight in, the camera heads back from wherever it
			// is.
			if (mObjTgt == null)
			{
				InitZoomOut();
				mState = ECamState.ZoomOut;
				PlaySE(seZoomOut);
			}
			else
			{
				if (mCnt > 0.0f)
				{
					// The end point is recomputed every frame because the animal may move during
					// the flight. For example, mZoomSec 2 and mCnt 1.5 give elapsed 0.5 and
					// fraction 0.25.
					mPosTgt			= CalcZoomCamPos(mCamHeight, mTgtHeight, mCamLen);
					mTrans.position = CameraMove_Lerp(mPosBase, mPosTgt, mZoomSec - mCnt, mZoomSec);
					if (camType == eCamType_FreeMove.eMain ||
					    camType == eCamType_FreeMove.eSide ||
					    camType == eCamType_FreeMove.eRetinaZebra)
					{
						// Aims at the point tgtHeight above the animal's origin, measured from the
						// end point rather than from the current position.
						Vector3 pos		= mTransTgt.position;
						pos.y		+= mTgtHeight;
						pos			-= mPosTgt;
						mRotTgt			= Quaternion.LookRotation(pos);
					}
					else
					{
						// Top and bottom views keep the rotation they already have.
						mRotTgt = mTrans.rotation;
					}
					mTrans.rotation = CameraRotate_Lerp(mRotBase, mRotTgt, mZoomSec - mCnt, mZoomSec);
				}
				else
				{
					// Snaps onto the end point, then hands over to ZoomInit on the next frame.
					mTrans.position = CalcZoomCamPos(mCamHeight, mTgtHeight, mCamLen);
					mState			= ECamState.ZoomInit;
				}
				// Decremented after use, so the frame that first sees mCnt <= 0 comes after the
				// last lerp.
				mCnt -= Time.deltaTime;
			}
			break;
			
		// ズームアウト
		case ECamState.ZoomOut:
			// Flies from the pose held when the zoom ended back to mPosSet and mRotSet.
			if (mCnt > 0.0f)
			{
				mTrans.position = CameraMove_Lerp(mPosBase, mPosTgt, mZoomSec - mCnt, mZoomSec);
				mTrans.rotation = CameraRotate_Lerp(mRotBase, mRotTgt, mZoomSec - mCnt, mZoomSec);
			}
			else
			{
				// Position and rotation are snapped on arrival.
				mTrans.position = mPosTgt;
				mTrans.rotation = mRotTgt;
				mState			= ECamState.Wait;
			}
			mCnt -= Time.deltaTime;
			break;
			
		}
		
		// A rotation request lasts only one frame.
		mRotOn = false;
	}
	

	//====================================================================================================
	//====================================================================================================
	//====================================================================================================
	/*
	 *	カメラの補完処理
	 */
	//====================================================================================================
	private Vector3 CameraMove_Lerp(Vector3 startPos, Vector3 tgtPos, float nowSec, float allSec)
	{
		// Once nowSec passes allSec the target is returned directly. Before that, nowSec / allSec
		// is passed to Lerp, which clamps it to 0..1.
		if (nowSec > allSec)
		{
			return tgtPos;
		}
		return Vector3.Lerp(startPos, tgtPos, nowSec / allSec);
	}
	
	/// <summary>
	/// Uses the same timing rule as CameraMove_Lerp; Quaternion.Lerp returns a normalized rotation.
	/// </summary>
	private Quaternion CameraRotate_Lerp(Quaternion startRot, Quaternion tgtRot, float nowSec, float allSec)
	{
        if (nowSec > allSec)
		{
			return tgtRot;
		}
		return Quaternion.Lerp(startRot, tgtRot, nowSec / allSec);
	}

	//====================================================================================================
	//====================================================================================================
	//====================================================================================================
	/*
	 * カメラの位置計算
	 */
	//====================================================================================================
	private Vector3 CalcZoomCamPos(float camHeight, float tgtHeight, float camTgtLen)
	{
		// For eMain and eSide the camera keeps its current horizontal bearing from the target, and
		// only its distance and height are replaced. That is why an orbit made by RotateAround
		// carries over from frame to frame.
		Vector3	posTgt = mTransTgt.position;
		Vector3	posCam = mTrans.position;
		
		switch (camType)
		{
		case eCamType_FreeMove.eMain:
		case eCamType_FreeMove.eSide:
			// For these bird spells the heights are relative to the animal. A target at y 4 with
			// tgtHeight 1 and camHeight 2 puts the aim point at y 5 and the camera at y 7.
			if (mSpellType == AnimalDefine.eSpellType.eEagle ||
			    mSpellType == AnimalDefine.eSpellType.eOwl ||
			    mSpellType == AnimalDefine.eSpellType.eParrot)
			{
				posTgt.y			+= tgtHeight;
				Vector3 tgtToCamVec	= posCam - posTgt;
				tgtToCamVec.y		= 0.0f;
				// Vector3.Normalize returns zero for a zero-length vector, so a camera exactly
				// above the aim point gets no horizontal offset.
				tgtToCamVec			= Vector3.Normalize(tgtToCamVec);

				tgtToCamVec *= camTgtLen;
				tgtToCamVec.y += camHeight;
				posCam = posTgt + tgtToCamVec;
			}
			else
			{
				// For other spells the heights are absolute world y values. Target (0,0,0), camera
				// (10,5,0), tgtHeight 1, camTgtLen 3 and camHeight 2 give direction (1,0,0) and
				// camera (3,2,0).
				posTgt.y			= tgtHeight;
				Vector3 tgtToCamVec	= posCam - posTgt;
				tgtToCamVec.y		= 0.0f;
				tgtToCamVec			= Vector3.Normalize(tgtToCamVec);

				tgtToCamVec *= camTgtLen;
				posCam = posTgt;
				posCam.y = 0.0f;
				posCam += tgtToCamVec;
				posCam.y = camHeight;
			}
			break;
			
		// Top, bottom and close-up views use fixed offsets and ignore the ZoomInfo values.
		case eCamType_FreeMove.eTop:
			posCam		= posTgt;
			posCam.y	= 7.0f;
			break;
		
		case eCamType_FreeMove.eBottom:
			posCam		= posTgt;
			posCam.y	= -3.0f;
			break;
		
		case eCamType_FreeMove.eRetinaZebra:
			posCam		= posTgt;
			posCam.y	= 7.0f;
			posCam.x	+= 5.0f;
			break;
		}
		
		return posCam;
	}
	

	//====================================================================================================
	//====================================================================================================
	//====================================================================================================
	/*
	 *	ズームIN開始時の初期化処理
	 */
	//====================================================================================================
	private bool InitZoomIn(GameObject tgtObj, float zoomSec)
	{
		// A null target is rejected before any field changes.
		if (tgtObj == null)		{ return false; }
		
		// 対象のパラメータをセット
		mObjTgt			= tgtObj;
		// Whether this lookup finds a ZoomInfo decides below whether the target is accepted.
		mZoomInfoTgt	= AnimalUtil.SearchComponent(mObjTgt, "ZoomInfo") as ZoomInfo;
		mZoomSec		= zoomSec;
		
		// Tracking follows the transform of the AnimalMotion component when one is found, and
		// otherwise the root object.
		Component comp = AnimalUtil.SearchComponent(tgtObj, "AnimalMotion");
		if (comp != null)
		{
			mTransTgt = comp.transform;
		}
		else
		{
			mTransTgt = mObjTgt.transform;
		}
		
		if (mZoomInfoTgt)
		{
			// The side camera reads the _Side set of values.
			if (camType == eCamType_FreeMove.eSide)
			{
				mCamHeight	= mZoomInfoTgt.cameraHeight_Side;
				mCamLen		= mZoomInfoTgt.cameraToTargetLen_Side;
				mTgtHeight	= mZoomInfoTgt.targetHeight_Side;
			}
			else
			{
				mCamHeight	= mZoomInfoTgt.cameraHeight;
				mCamLen		= mZoomInfoTgt.cameraToTargetLen;
				mTgtHeight	= mZoomInfoTgt.targetHeight;
			}
		}
		else
		{
			// Without ZoomInfo the target is dropped and false returned, so the caller does not
			// start a flight.
			mObjTgt			= null;
			mZoomInfoTgt	= null;
			return false;
		}
		
		// The flight starts from the current pose with the full duration left.
		mCnt		= mZoomSec;
		mPosBase	= mTrans.position;
		// This end point is provisional; ZoomIn replaces it with CalcZoomCamPos on every frame.
		mPosTgt		= mTransTgt.position;
		mRotBase	= mTrans.rotation;
		
		Vector3 vec = mPosTgt - mPosBase;
		switch (camType)
		{
		case eCamType_FreeMove.eMain:
			// The first aim is at the animal's origin as seen from the camera. ZoomIn recomputes
			// it every frame for these three types.
			mRotTgt = Quaternion.LookRotation(vec);
			break;
		case eCamType_FreeMove.eSide:
			mRotTgt = Quaternion.LookRotation(vec);
			break;
		case eCamType_FreeMove.eRetinaZebra:
			mRotTgt = Quaternion.LookRotation(vec);
			break;
		case eCamType_FreeMove.eTop:
		case eCamType_FreeMove.eBottom:
			mRotTgt = mTrans.rotation;
			break;
		}
		
		// スペルの情報を取得
		SpellInfo spellInfo	= AnimalUtil.SearchComponent(mObjTgt, "SpellInfo") as SpellInfo;
		if (spellInfo)
		{
			mSpellType = spellInfo.type;
		}
		
		// Removes any spell still shown from an earlier zoom before the new one starts.
		SpellDestroy();
		
		return true;
	}
	

	//====================================================================================================
	//====================================================================================================
	//====================================================================================================
	/*
	 *	ズームOUT開始時の初期化処理
	 */
	//====================================================================================================
	private void InitZoomOut()
	{
		// The current pose becomes the start point, so the flight back continues smoothly from
		// wherever the camera is.
		mPosBase = mTrans.position;
		mPosTgt	 = mPosSet;
		mRotBase = mTrans.rotation;
		mRotTgt	 = mRotSet;
		mCnt	 = mZoomSec;
		
		SpellDestroy();
	}
	
	
	//====================================================================================================
	//====================================================================================================
	//====================================================================================================
	/*
	 *	魔法使用か開始時の初期化処理
	 */
	//====================================================================================================
	private void SpellCreate(GameObject gameObj)
	{
		// The spell comes from mSpellType, which InitZoomIn set.
		if (spellManage)
		{
			spellManage.CreateSpell(mSpellType);
		}
	}
	
	
	//====================================================================================================
	//====================================================================================================
	//====================================================================================================
	/*
	 *	魔法使用か開始時の初期化処理
	 */
	//====================================================================================================
	private void SpellDestroy()
	{
		if (spellManage)
		{
			spellManage.DestroySpell();
		}
	}
	
	
	//====================================================================================================
	//====================================================================================================
	//====================================================================================================
	/*
	 *	SE再生
	 */
	//====================================================================================================
	private void PlaySE(AudioSource audio_source)
	{
		if (audio_source)
		{
			audio_source.Play();
		}
	}

	//====================================================================================================
	//====================================================================================================
	//====================================================================================================
	/*
	 *	ズーム実行中
	 */
	//====================================================================================================
	private void Exec_Zoom()
	{
		// Camera parameters are swapped only when the animal's motion changes between frames, and
		// each swap is blended in over 0.5 seconds.
		if (mZoomInfoTgt != null)
		{
			AnimalDefine.eMtnIdx kind = AnimalUtil.GetCurrentMotion(mObjTgt);
			if (mMtnIdx_PreFrame != kind)
			{
				// SP1..SP5 map to indexes 1..5 in the ZoomInfo SP arrays, so each array needs at
				// least six entries. Index 0 is never read here.
				int SpCnt_New = -1;
				switch (kind)
				{
					case AnimalDefine.eMtnIdx.SP5:	SpCnt_New = 5;	break;
					case AnimalDefine.eMtnIdx.SP4:	SpCnt_New = 4;	break;
					case AnimalDefine.eMtnIdx.SP3:	SpCnt_New = 3;	break;
					case AnimalDefine.eMtnIdx.SP2:	SpCnt_New = 2;	break;
					case AnimalDefine.eMtnIdx.SP1:	SpCnt_New = 1;	break;
				}
				if (SpCnt_New >= 0)
				{
					if (camType == eCamType_FreeMove.eSide)
					{
						mCamHeight	= mZoomInfoTgt.camHeight_SP_Side[SpCnt_New];
						mTgtHeight	= mZoomInfoTgt.tgtHeight_SP_Side[SpCnt_New];
						mCamLen		= mZoomInfoTgt.camToTgtLen_SP_Side[SpCnt_New];
					}
					else
					{
						mCamHeight	= mZoomInfoTgt.camHeight_SP[SpCnt_New];
						mTgtHeight	= mZoomInfoTgt.tgtHeight_SP[SpCnt_New];
						mCamLen		= mZoomInfoTgt.camToTgtLen_SP[SpCnt_New];
					}
					mCntZoom = 0.5f;
				}
				else if (mMtnIdx_PreFrame != AnimalDefine.eMtnIdx.None &&
				         mMtnIdx_PreFrame != AnimalDefine.eMtnIdx.Walk)
				{
					// Changing from a motion other than None or Walk to a non-special one restores
					// the default values. A change from None or Walk keeps the current values, but
					// the blend start is still reset below.
					if (camType == eCamType_FreeMove.eSide)
					{
						mCamHeight	= mZoomInfoTgt.cameraHeight_Side;
						mCamLen		= mZoomInfoTgt.cameraToTargetLen_Side;
						mTgtHeight	= mZoomInfoTgt.targetHeight_Side;
					}
					else
					{
						mCamHeight	= mZoomInfoTgt.cameraHeight;
						mCamLen		= mZoomInfoTgt.cameraToTargetLen;
						mTgtHeight	= mZoomInfoTgt.targetHeight;
					}
					mCntZoom = 0.5f;
				}
				
				// The blend starts from the camera's pose at the moment of the change, even when
				// no values were swapped.
				mPosBase	= mTrans.position;
				mRotBase	= mTrans.rotation;
				
				mMtnIdx_PreFrame = kind;
			}
			
			if (mCntZoom > 0.0f)
			{
				// Decremented before use, so the first blend frame lerps at deltaTime / 0.5, about
				// 0.033 at 60 frames per second.
				mCntZoom -= Time.deltaTime;
				
				mPosTgt = CalcZoomCamPos(mCamHeight, mTgtHeight, mCamLen);
				// On the last blend frame the bases are moved onto the targets without moving the
				// camera; the follow branch takes over on the next frame.
				if (mCntZoom <= 0.0f)	{ mPosBase = mPosTgt;	}
				else					{ mTrans.position = CameraMove_Lerp(mPosBase, mPosTgt, 0.5f - mCntZoom, 0.5f); }
				
				if (camType == eCamType_FreeMove.eMain ||
				    camType == eCamType_FreeMove.eSide)
				{
					Vector3 vec = mTransTgt.position;
					vec.y	+= mTgtHeight;
					vec		-= mPosTgt;
					mRotTgt	 = Quaternion.LookRotation(vec);
					
					if (mCntZoom <= 0.0f)	{ mRotBase = mRotTgt;	}
					else					{ mTrans.rotation = CameraRotate_Lerp(mRotBase, mRotTgt, 0.5f - mCntZoom, 0.5f); }
				}
			}
			else
			{
				// Steady follow: the camera is placed every frame. Only eMain and eSide re-aim at
				// the raised point; the other types keep their rotation.
				mTrans.position = CalcZoomCamPos(mCamHeight, mTgtHeight, mCamLen);
				if (camType == eCamType_FreeMove.eMain ||
				    camType == eCamType_FreeMove.eSide)
				{
					Vector3 vec = mTransTgt.position;
					vec.y	+= mTgtHeight;
					vec		-= mTrans.position;
					mTrans.rotation	 = Quaternion.LookRotation(vec);
				}
				
				if (mRotOn == true)
				{
					// Orbits around the animal's origin, and CalcZoomCamPos keeps the new bearing
					// on the next frame.
					mTrans.RotateAround(mTransTgt.position, Vector3.up, mRotVal);
				}
			}
		}
		
		// カメラが動物から離れ過ぎたらズームを切る
		Vector3 moveLen = mTrans.position;
		// The distance is measured from the world origin with height ignored. Past mCamMoveLen_Max
		// the target is cleared, and the Zoom case starts the flight back on the next frame.
		moveLen.y = 0.0f;
		if (moveLen.magnitude > mCamMoveLen_Max)
		{
			mObjTgt			= null;
			mZoomInfoTgt	= null;
		}
    }
}
