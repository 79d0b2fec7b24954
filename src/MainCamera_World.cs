/*
 * Switches the view between the main camera and a tapped animal's own camera. SetZoomIn on a new
 * target turns off the main camera and its audio listener and enables the animal's Camera object.
 * It also turns BG to camera_rot, starts the special motion and spell, and hides the other
 * animals. Update waits at least 3 seconds and for the animal to leave Special and Wonder, then
 * clears the target; on the next frame SetZoomOut undoes all of it.
 */
using UnityEngine;

public class MainCamera_World : MonoBehaviour
{
	private enum	eCamState_World
	{
		eState_Wait,
		eState_Zoom
	};

	//----- public変数(Inspectori表示) -----
	public	SpellManage								spellManage		= null;

	public	EarthBehaviour							earthBhv		= null;

	public	GameObject								BG				= null;

	//----- private変数 -----
	private	GameObject								mObjTgt			= null;
	private	GameObject								mCamTgt			= null;
	private	AudioListener							mAudioListener	= null;
	private	Quaternion								mBaseRotBG;
	private	float									mCnt			= 0.0f;

	private	eCamState_World							mState;

	//-------------------------------------------------------------------------------------------------------
	public void	SetZoomIn( GameObject tgtGameObj, bool doubleFlag )
	{
		// While zoomed, only a repeat tap on the same animal acts, replaying a special motion and
		// the spell; taps on other animals are ignored.
		if( mObjTgt != null ){
			if( mObjTgt == tgtGameObj ){
				if( doubleFlag == true ){
					AnimalUtil.SetModeWorld( mObjTgt, AnimalDefine.eActMode.eAct_Wonder );
				}
				else{
					AnimalUtil.SetModeWorld( mObjTgt, AnimalDefine.eActMode.eAct_Special );
				}
				SpellCreate( mObjTgt );
			}
		}
		else{
			mObjTgt = tgtGameObj;
			mCamTgt = SearchFind( mObjTgt, "Camera" );
			// Without a Camera object under the animal or its ancestors, the view stays on the
			// main camera, but the mode, spell and hiding still happen.
			if( mCamTgt != null )
			{
				GetComponent<Camera>().enabled = false;
				mAudioListener.enabled = false;
				mCamTgt.SetActive( true );
				GameObject		cameraRotObj = SearchFind( mObjTgt, "camera_rot" );
				// The BG rotation is saved on every camera zoom, so zoom-out writes back this one.
				mBaseRotBG			= BG.transform.rotation;
				if( cameraRotObj != null ){
					BG.transform.rotation	= cameraRotObj.transform.rotation;
				}
			}
			// A double tap asks for Wonder and a single tap for Special; the animal turns Wonder
			// into Special when its scene disallows it.
			if( doubleFlag == true ){
				AnimalUtil.SetModeWorld( mObjTgt, AnimalDefine.eActMode.eAct_Wonder );
			}
			else{
				AnimalUtil.SetModeWorld( mObjTgt, AnimalDefine.eActMode.eAct_Special );
			}
			SpellCreate( tgtGameObj );
			if( earthBhv != null ){
				SpellInfo	work = (AnimalUtil.SearchComponent( mObjTgt, "SpellInfo" )) as SpellInfo;
				if(work != null)
				{
					earthBhv.SetActiveFlagAll_ExcludingOne( work.type, false );
				}
			}
			// Minimum zoom time in seconds before Update starts checking whether the animal's
			// motion has ended.
			mCnt	= 3.0f;
			mState = eCamState_World.eState_Zoom;
		}
	}

	//-------------------------------------------------------------------------------------------------------
	public void	SetZoomOut()
	{
		// Without an animal camera only the camera swap is skipped; the zoom still ends.
		SpellDestroy();
		mObjTgt	= null;
		if( mCamTgt != null ){
			GetComponent<Camera>().enabled = true;
			mAudioListener.enabled = true;
			mCamTgt.SetActive( false );
			mCamTgt	= null;
			BG.transform.rotation = mBaseRotBG;
		}
		
		if( earthBhv != null ){
			earthBhv.SetActiveFlagAll( true );
		}
		
		mState = eCamState_World.eState_Wait;
	}
	//-------------------------------------------------------------------------------------------------------
	public bool	IsZoom()
	{
		bool		result	= true;
		if( mState == eCamState_World.eState_Wait ){
			result	= false;
		}
		return( result );
	}

	//-------------------------------------------------------------------------------------------------------
	void Awake()
	{
		mObjTgt	= null;
		mState = eCamState_World.eState_Wait;

		mAudioListener = (GetComponent(typeof(AudioListener)) as AudioListener);
	}

	// Update is called once per frame
	void Update()
	{
		switch( mState ){

			case	eCamState_World.eState_Wait:
				// do nothing.
				break;

			case	eCamState_World.eState_Zoom:
				if( mObjTgt != null ){
					// After the countdown, the target is released once its mode is no longer
					// Special or Wonder, which happens when its motion stops; the null target then
					// leads to SetZoomOut on the next frame.
					if( mCnt <= 0 ){
						if( AnimalUtil.GetModeWorld( mObjTgt ) != AnimalDefine.eActMode.eAct_Special &&
							AnimalUtil.GetModeWorld( mObjTgt ) != AnimalDefine.eActMode.eAct_Wonder ){
							// 終了モーションが終わっていたら
							mObjTgt = null;
						}
					}
					else{
						mCnt -= Time.deltaTime;
					}
				}
				else{
					SetZoomOut();
				}
				break;
		}
	}

	//-------------------------------------------------------------------------------------------------------
	private void	SpellCreate( GameObject gameObj )
	{
		if( spellManage != null && gameObj != null ){
			SpellInfo	work = (AnimalUtil.SearchComponent( gameObj, "SpellInfo" )) as SpellInfo;
			if( work != null ){
				spellManage.CreateSpell( work.type );
			}
		}
	}
	//-------------------------------------------------------------------------------------------------------
	private void	SpellDestroy()
	{
		if( spellManage != null ){
			spellManage.DestroySpell();
		}
	}

	// obj : 起点になるオブジェクト.
	// name : 探したい名前.
	// 見つからなかったら nullが返る.
	private static GameObject SearchFind(GameObject obj, string name)
	{
		// 子供の検索.
		Transform o = obj.transform.Find(name);

		// Transform.Find looks only among a transform's children, so each ancestor is tried in
		// turn; this can also return siblings of obj or of its ancestors.
		if (o == null) {
			// 見つからないのならさかのぼってルートに向かう.
			Transform tmp = obj.transform.parent;
			while (true) {
				// nullなら終わり.
				if (tmp == null) { break; }
				// 見つかったら終了.
				o = tmp.transform.Find(name);
				if (o != null) { break; }

				tmp = tmp.transform.parent;
			}
		}

		if (o == null) { return null; }
		return o.gameObject;
	}
}
