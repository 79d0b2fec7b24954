/*
 * Spins the planet from an accumulated drag vector and keeps the animals' motion in step with the
 * spin speed. SetMove, SetBrake and SetStop change mMoveVec. Update turns mMoveVec into a rotation
 * each frame and decays it. About once a second it also updates the shared Wait, Walk or Run state
 * and sends the matching mode to the animals. The two public arrays are parallel, so
 * animalTypeArray[i] describes animalArray[i].
 */
using UnityEngine;

public class EarthBehaviour : MonoBehaviour
{
	private enum EAnimalStayMode
	{
		Wait = 0,
		Walk,
		Run
	}

	public GameObject[]						animalArray			= null;
	public AnimalDefine.eKind[]				animalTypeArray		= null;

	private EAnimalStayMode					mAnimalStayMode		= EAnimalStayMode.Wait;
	public float							animalRunSpd		= 0.5f;
	public	float							animalWalkSpd		= 0.2f;

	private Vector2							mMoveVec			= Vector2.zero;

	private	float							m_MoveMagnitudeMax	= 8.0f;		//!< 移動ベクトル上限.
	private	float							m_MoveBrakeRate		= 0.8f;		//!< 移動ベクトルの減衰割合.

	private float							mCntChk				= 0;

	//-----------------------------------------------
	// 移動ベクトルを設定
	public void	SetMove(Vector2 moveVec)
	{
		mMoveVec += moveVec;
		// Caps the length at 8 while keeping the direction; for example (6, 6), length about 8.49,
		// becomes about (5.66, 5.66).
		if (mMoveVec.magnitude > m_MoveMagnitudeMax) {
			mMoveVec = mMoveVec.normalized * m_MoveMagnitudeMax;
		}
	}
	//-----------------------------------------------
	// 回転のブレーキ.
	public void	SetBrake()
	{
		mMoveVec *= m_MoveBrakeRate;
	}
	//-----------------------------------------------
	// 回転の完全停止.
	public void	SetStop()
	{
		mMoveVec = Vector3.zero;
	}
	//-----------------------------------------------
	public void	SetActiveFlagAll( bool flag )
	{
		int		i;
		for( i=0; i<animalArray.Length; i++ ){
			if( animalArray[i] != null ){
				animalArray[i].SetActive( flag );
				if( flag == true ){
					// 見つける対象があるかもしれないので、カメラ無効にしておく
					Transform		tgtCamTrans = animalArray[i].transform.Find( "Camera" );
					// An animal without a "Camera" child has nothing to turn off.
					if( tgtCamTrans != null ){
						tgtCamTrans.gameObject.SetActive( false );
					}
				}
			}
		}
	}
	//-----------------------------------------------
	public void	SetActiveFlagAll_ExcludingOne( AnimalDefine.eSpellType animalSpelType, bool flag )
	{
		int j;
		for( j=0; j<animalArray.Length; j++ ){
			if( animalArray[j] != null ){
				SpellInfo spellInfo = (animalArray[j].GetComponent( "SpellInfo" )) as SpellInfo;
				// Animals without a SpellInfo are left alone, and the one whose spell type matches
				// is skipped, so it keeps its current state.
				if( spellInfo != null &&
					animalSpelType != spellInfo.type ){
					animalArray[j].SetActive( flag );
					if( flag == true ){
						// 見つける対象があるかもしれないので、カメラ無効にしておく
						Transform	tgtCamTrans = animalArray[j].transform.Find( "Camera" );
						tgtCamTrans.gameObject.SetActive( false );
					}
				}
			}
		}
	}
	//-----------------------------------------------
	// MonoBehaviour組み込み関数

	//-----------------------------------------------
	void Awake()
	{
		// プレハブマネージャがあって、購入データがなければ
		AnimalPrefabManager	prefabMgr = AnimalUtil.GetPrefabManager();
		if( prefabMgr != null ){
			int i;
			for( i=0; i<animalTypeArray.Length; i++ ){
				if( prefabMgr.IsEnableWithTrialUnlock( animalTypeArray[i] ) == false ){
					// Destroyed entries then compare equal to null, and the other loops skip null
					// entries.
					Destroy( animalArray[i] );
				}
			}
		}
		mAnimalStayMode		= EAnimalStayMode.Wait;
		mMoveVec			= Vector2.zero;
		mCntChk				= 1.0f;
	}
	//-----------------------------------------------
	void Update()
	{
		// 自動式移動（惑星が回る）を使うとき.
		if (mMoveVec.magnitude != 0) {
			// 回転軸 回転角.
			Vector3	axis = Vector3.zero;
			float	angle = 0;

			// 原点から出発し
			Vector3	vecAfter = Vector3.zero;
			// 常にZ軸がデフォルト位置
			Vector3	vecBefore = Vector3.zero;
			// The vector to (0, 0, 6) is tilted by mMoveVec, and the rotation between the tilted
			// and base vectors is this frame's spin; for example mMoveVec (6, 0) gives (6, 0, 6)
			// and a 45 degree turn.
			vecBefore.z = 6.0f;
			// X,Y軸方向に移動するベクトルを足して進んだベクトルとベース位置のベクトルを作る
			vecAfter		= vecBefore;
			vecAfter.x		+= mMoveVec.x;
			vecAfter.y		+= mMoveVec.y;

			// 回転軸と回転量（ベクトルの差分）を作る
			//  Quaternionに保存
			Quaternion.FromToRotation( vecAfter, vecBefore ).ToAngleAxis( out angle, out axis );

		    // 回転軸・量を使って影響対象を回転させます。
		    transform.RotateAround(transform.position, axis, angle);

		    // 変更を加えるx0.995
		    mMoveVec *= 0.995f;

		    // 小さくなったら0に.
		    if (mMoveVec.magnitude < 0.0001f) {
				// Snaps tiny vectors to zero so the rotation block stops running; the 0.995 decay
				// is applied per frame, so the slow-down depends on frame rate.
				mMoveVec = Vector3.zero;
			}
		}

		if( mCntChk < 0.0f ){
			// Wait goes to Run above animalRunSpd or to Walk above animalWalkSpd; Walk and Run
			// step down below those values, and a speed exactly on a threshold keeps the state.
			// With the defaults, 0.3 from Wait gives Walk.
			switch( mAnimalStayMode ){
				case	EAnimalStayMode.Wait:
					if( mMoveVec.magnitude > animalRunSpd ){
						mAnimalStayMode = EAnimalStayMode.Run;
						SetModeAll( AnimalDefine.eActMode.eAct_Run );
					}
					else if( mMoveVec.magnitude > animalWalkSpd ){
						mAnimalStayMode = EAnimalStayMode.Walk;
						SetModeAll( AnimalDefine.eActMode.eAct_Walk );
					}
					break;
				case	EAnimalStayMode.Walk:
					if( mMoveVec.magnitude > animalRunSpd ){
						mAnimalStayMode = EAnimalStayMode.Run;
						SetModeAll( AnimalDefine.eActMode.eAct_Run );
					}
					else if( mMoveVec.magnitude < animalWalkSpd ){
						mAnimalStayMode = EAnimalStayMode.Wait;
						SetModeAll( AnimalDefine.eActMode.eAct_Wait );
					}
					break;
				case	EAnimalStayMode.Run:
					if( mMoveVec.magnitude < animalWalkSpd ){
						mAnimalStayMode = EAnimalStayMode.Wait;
						SetModeAll( AnimalDefine.eActMode.eAct_Wait );
					}
					else if( mMoveVec.magnitude < animalRunSpd ){
						mAnimalStayMode = EAnimalStayMode.Walk;
						SetModeAll( AnimalDefine.eActMode.eAct_Walk );
					}
					break;
			}
			mCntChk = 1;
		}
		else{
			mCntChk -= Time.deltaTime;
		}
	}
	//-----------------------------------------------
	private void	SetModeAll( AnimalDefine.eActMode mode )
	{
		int		i;
		for( i=0; i<animalArray.Length; i++ ){
			if( animalArray[i] != null ){
				// Only entries that still exist and carry an AnimalBehaviourWorld receive the
				// mode, and each applies it on its own next Update.
				AnimalBehaviourWorld		aniBhv	= (AnimalUtil.SearchComponent( animalArray[i], "AnimalBehaviourWorld" )) as AnimalBehaviourWorld;
				if( aniBhv != null ){
					aniBhv.ChangeMode( mode );
				}
			}
		}
	}
}
