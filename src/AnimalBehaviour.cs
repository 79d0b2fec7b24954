/*
 * Drives one animal as a per-frame state machine over wait, walk, run, special, wonder and follow
 * modes. Callers and the internal logic only post a request into mReqActMode. Update runs the
 * current mode, then ChangeModeCore applies any pending request: it switches the motion, plays
 * sounds and keeps the static per-kind running lists in step. Walking and running move the animal
 * along its heading and steer around animals found by a line cast. They also periodically decide
 * on destruction from screen position, the factory's population counts and distance from the
 * origin. Static fields are shared by every instance, so the control flag and the running lists
 * are global.
 */
using UnityEngine;
using System.Collections;

public class AnimalBehaviour : MonoBehaviour
{
    public enum eFollowMode
    {
        eFollow_Wait,
        eFollow_Walk,
        eFollow_Run,
    }

    // ---[プライベート変数]---
    private Transform		mTrans;					// トランスフォーム
	/// <summary>
	/// Counts down to the next destroy check; it starts at firstCheckSec and is reset to checkSec
	/// after each full check.
	/// </summary>
	private float			mCntChk;				// カウンター
	/// <summary>
	/// Seconds spent in the current mode; ChangeModeCore resets it, and the wait logic compares it
	/// against 1.5, 2 and 15 seconds.
	/// </summary>
	private float			mActTimer;				// 行動時間(待機時間)
	private AnimalDefine.eActMode
							mActMode;				// 行動モード
    /// <summary>
    /// Pending mode change; eAct_None means nothing is pending, and Update applies it at the end of
    /// the frame.
    /// </summary>
    private AnimalDefine.eActMode
							mReqActMode;			// 行動モード変更リクエスト
    /// <summary>
    /// Replaced by the capsule collider radius in Awake, so look-ahead and clearance are measured
    /// from the animal's surface rather than its centre.
    /// </summary>
    private float mCapRadius = 1.0f;
	/// <summary>
	/// Number of special motions present, from 1 to 5, set in Awake.
	/// </summary>
	private int mSpMotionNum = 1;

	/// <summary>
	/// 0 means no steering, 1 turns toward positive yaw and 2 toward negative yaw.
	/// </summary>
	private int				mTurnMode;				// 回転モード
	/// <summary>
	/// Current yaw speed in degrees per second, eased toward the target chosen by mTurnMode.
	/// </summary>
	private float		    m_RotVel;				// 回転先
	private Vector3			mTargetPos = new Vector3( 0.0f, 0.0f, 0.0f );
	private eFollowMode		mFollowMode;
	/// <summary>
	/// Set only in the screen saver scene; it enables random special actions.
	/// </summary>
	private bool			mFlagAutoSP;
	/// <summary>
	/// Seconds until the next random special roll.
	/// </summary>
	private float			mCntSP = 5.0f;

	/// <summary>
	/// Rows are walk types and columns are bands of the stopped-animal count; each entry is the
	/// chance per roll to start walking.
	/// </summary>
	private float[,]		mWalkRatioTbl = new float[(int)AnimalDefine.eWalkType.eType_Num, 7];
	private AnimalDefine.eWalkType
							mRatioIdx;				// 散歩個体の増減形態

	/// <summary>
	/// Squared rangeMax, so the range check needs no square root.
	/// </summary>
	private float			mRangeMaxSq;
	/// <summary>
	/// Speed factor actually applied, eased toward mRunRatio each frame; it starts at zero, so
	/// movement ramps up.
	/// </summary>
	private float			mNowRunRatio;

	/// <summary>
	/// Viewport bounds for off-screen: with 1.2, x below -0.2 or above 1.2 counts as outside.
	/// </summary>
	private float			mCamOutViewPosX = 1.2f;
	private float			mCamOutViewPosY = 1.2f;

	// ---[スタティック変数]---
	public static bool		sIsControl = false;
	/// <summary>
	/// All enabled instances, added in OnEnable and removed in OnDisable.
	/// </summary>
	public static ArrayList	sList = new ArrayList();
	/// <summary>
	/// One list per kind of the instances currently running, created by the first Start and indexed
	/// by (int)kind.
	/// </summary>
	public static ArrayList	sListRun = null;

	// ---[公開変数]---
	public float			createRadius = 1.0f;	// 生成半径
	public float			firstCheckSec = 10.0f;	// 初回チェック時間
	public float			checkSec = 1.0f;		// チェック時間(秒)
	public float			rangeMax = 70.0f;		// 範囲最大値
    public bool				walkStart;				// スタート時歩き状態
    public bool				runStart;				// スタート時走り状態
    public float			walkSpd;				// 歩きスピード
    public float			runSpd;					// 走りスピード
	private float			mRunRatio = 1.0f;		// 走りスピード倍率
	public bool				mAvoidWait;				// 回避待機中
	public bool				cameraOutTurn = true;	// カメラ外で回転していいかどうか？
	public float			mVoidVel;				// 回転速度
	public float			mRunToWalkTimer;		// 走り歩きへのタイマー

    public AnimalDefine.eKind kind;					// 動物種別
	
//===========================================================================
/// 散歩個体行動増減形態設定
//===========================================================================
	public void SetMoveRateIdx( AnimalDefine.eWalkType type )
	{
		// Selects the mWalkRatioTbl row; it must be a real walk type, not eType_Num, or the lookup
		// in Update goes out of range.
		mRatioIdx = type;
	}

//===========================================================================
/// ランダムモーション設定
//===========================================================================
    public void SetRandomMotionFrame(AnimalDefine.eMtnIdx motion_index)
    {
        mMotion.SetRandomMotionFrame(motion_index);
    }

//===========================================================================
/// 走りスピード割合設定
//===========================================================================
	public void SetRunRatio( float ratio )
	{
		mRunRatio = ratio;
	}

//===========================================================================
/// 走りスピード割合取得
//===========================================================================
	public float GetRunRatio()
	{
		return mRunRatio;
	}

//===========================================================================
/// 操作設定
//===========================================================================
	public void SetControl( bool flag )
	{
		// Sets both the static flag, which stops avoidance for every animal, and this instance's
		// flag read by IsControl.
		sIsControl = flag;
		mIsControl = flag;
	}

//===========================================================================
/// 操作中判定
//===========================================================================
	public bool IsControl()
	{
		return mIsControl;
	}

//===========================================================================
/// 行動モード変更
//===========================================================================
    public void ChangeMode(AnimalDefine.eActMode mode)
    {
        // Only records the request; the mode changes at the end of the next Update. A wonder
        // request becomes a special one when scene info exists and its FantasyMtnFlag is false.
        mReqActMode = mode;

		if( mode == AnimalDefine.eActMode.eAct_Wonder )
		{
			SceanInfo info = AnimalUtil.GetSceanInfo();
			if( info )
			{
				if( info.FantasyMtnFlag == false )
				{
					mReqActMode = AnimalDefine.eActMode.eAct_Special;
				}
			}
		}
    }

//===========================================================================
/// モード取得
//===========================================================================
    public AnimalDefine.eActMode GetMode()
    {
        return mActMode;
    }
    public AnimalDefine.eMtnIdx GetCurrentMotionIdx()
    {
        return mMotion.GetCurrentMotionIdx();
    }

//===========================================================================
/// 回転設定
//===========================================================================
	public void SetRot( float rotY )
	{
		Vector3 euler;

		euler = mTrans.localEulerAngles;
		euler.y = rotY;
	    mTrans.localEulerAngles = euler;
		// Clears any steering turn so the new heading holds.
		mTurnMode = 0;
	}

//===========================================================================
/// 初期化
//===========================================================================
    // --ゲームスタート時--
	void Awake()
	{
		// The first destroy check waits firstCheckSec; later ones wait checkSec.
		mCntChk = firstCheckSec;

		mTrans = base.transform;
		mMotion = AnimalUtil.SearchComponent( gameObject, "AnimalMotion" ) as AnimalMotion;
		mSound = AnimalUtil.SearchComponent( gameObject, "AnimalSound" ) as AnimalSound;
		mFactory = FindObjectOfType( typeof( AnimalFactory ) ) as AnimalFactory;
        CapsuleCollider collider = gameObject.GetComponent( "CapsuleCollider" ) as CapsuleCollider;
        if( collider ){
            mCapRadius = collider.radius;
        }

		// 存在SPモーション確認
		if( mMotion.IsExistMotion( AnimalDefine.eMtnIdx.SP5 ) )
		{
			// Takes the highest SP motion that exists, checking SP5 down to SP2; if none exists
			// the default of 1 stays.
			mSpMotionNum = 5;
		}
		else if( mMotion.IsExistMotion( AnimalDefine.eMtnIdx.SP4 ) )
		{
			mSpMotionNum = 4;
		}
		else if( mMotion.IsExistMotion( AnimalDefine.eMtnIdx.SP3 ) )
		{
			mSpMotionNum = 3;
		}
		else if( mMotion.IsExistMotion( AnimalDefine.eMtnIdx.SP2 ) )
		{
			mSpMotionNum = 2;
		}

		// 散歩個体増減率
		mWalkRatioTbl[(int)(AnimalDefine.eWalkType.eType_Animal),0] = 0.05f;
		// Chances rise with the stopped-animal count; the eType_Allways row is 1.0 throughout, so
		// such animals start walking at every wait roll.
		mWalkRatioTbl[(int)(AnimalDefine.eWalkType.eType_Animal),1] = 0.1f;
		mWalkRatioTbl[(int)(AnimalDefine.eWalkType.eType_Animal),2] = 0.15f;
		mWalkRatioTbl[(int)(AnimalDefine.eWalkType.eType_Animal),3] = 0.2f;
		mWalkRatioTbl[(int)(AnimalDefine.eWalkType.eType_Animal),4] = 0.3f;
		mWalkRatioTbl[(int)(AnimalDefine.eWalkType.eType_Animal),5] = 0.4f;
		mWalkRatioTbl[(int)(AnimalDefine.eWalkType.eType_Animal),6] = 0.5f;

		mWalkRatioTbl[(int)(AnimalDefine.eWalkType.eType_Bird),0] = 0.5f;
		mWalkRatioTbl[(int)(AnimalDefine.eWalkType.eType_Bird),1] = 0.6f;
		mWalkRatioTbl[(int)(AnimalDefine.eWalkType.eType_Bird),2] = 0.7f;
		mWalkRatioTbl[(int)(AnimalDefine.eWalkType.eType_Bird),3] = 0.8f;
		mWalkRatioTbl[(int)(AnimalDefine.eWalkType.eType_Bird),4] = 0.9f;
		mWalkRatioTbl[(int)(AnimalDefine.eWalkType.eType_Bird),5] = 1.0f;
		mWalkRatioTbl[(int)(AnimalDefine.eWalkType.eType_Bird),6] = 1.0f;

		mWalkRatioTbl[(int)(AnimalDefine.eWalkType.eType_Allways),0] = 1.0f;
		mWalkRatioTbl[(int)(AnimalDefine.eWalkType.eType_Allways),1] = 1.0f;
		mWalkRatioTbl[(int)(AnimalDefine.eWalkType.eType_Allways),2] = 1.0f;
		mWalkRatioTbl[(int)(AnimalDefine.eWalkType.eType_Allways),3] = 1.0f;
		mWalkRatioTbl[(int)(AnimalDefine.eWalkType.eType_Allways),4] = 1.0f;
		mWalkRatioTbl[(int)(AnimalDefine.eWalkType.eType_Allways),5] = 1.0f;
		mWalkRatioTbl[(int)(AnimalDefine.eWalkType.eType_Allways),6] = 1.0f;
	}

    // --ゲーム開始時--
    void Start()
    {
		SceanInfo info = AnimalUtil.GetSceanInfo();
		if( info )
		{
			// Random special actions are enabled only when the current scene is the screen saver.
			if( info.GetType_Now() == SceanInfo.eSceanType.ScreenSaver )
			{
				mFlagAutoSP = true;
			}
		}

		int num = (int)AnimalDefine.eKind.eAnimal_Max;

		// The run lists are static, so only the first instance to start creates them, one empty
		// list per kind.
		if( sListRun == null )
		{
			sListRun = new ArrayList( num );
			for( int i=0; i<num; i++ ){
				sListRun.Add( new ArrayList() );
			}
		}

		// walkStart is cleared here and set only when the wait logic starts a walk, so it marks
		// whether this animal has begun walking.
		walkStart = false;
		mRangeMaxSq = rangeMax * rangeMax;
        mActMode = AnimalDefine.eActMode.eAct_Wait;
        mReqActMode = mActMode;
		if( runStart ){
			mReqActMode = AnimalDefine.eActMode.eAct_Run;
		}
        // Called directly so the starting motion is set before the first Update; with runStart the
        // animal also joins its kind's run list.
        ChangeModeCore();
		// 初期ランダムフレーム決定
		SetRandomMotionFrame( AnimalDefine.eMtnIdx.Wait );
    }

    // --アクティブな状態になったとき --
    void OnEnable()
    {
        sList.Add( this );
    }

    // --アクティブでない状態になったとき--
    void OnDisable()
    {
		// Removes this instance from the shared list and from every per-kind run list, so a
		// disabled animal is no longer counted as running.
		for( int i=0; i<sList.Count; i++ )
		{
			if( sList[ i ] == this ){
				sList.RemoveAt( i );
			}
		}

		if( sListRun != null )
		{
			for( int i=0; i<sListRun.Count; i++ )
			{
				ArrayList list = (ArrayList)sListRun[ i ];
				for( int j=0; j<list.Count; j++ )
				{
					if( list[ j ] == this ){
						list.RemoveAt( j );
						sListRun[ i ] = list;
					}
				}
			}
		}
    }

//===========================================================================
/// 更新
//===========================================================================
    void Update()
    {
		// Both timers advance every frame in any mode; mColCheckTimer paces the front checks.
		mActTimer += Time.deltaTime;
		mColCheckTimer += Time.deltaTime;

		// 走り歩きへの変更
		if( 0.0f < mRunToWalkTimer )
		{
			// Once set above zero, the timer counts down; on expiry a walk is requested only if
			// the animal is still running.
			mRunToWalkTimer -= Time.deltaTime;
			if( mRunToWalkTimer <= 0.0f && mActMode == AnimalDefine.eActMode.eAct_Run )
			{
				ChangeMode( AnimalDefine.eActMode.eAct_Walk );
			}
		}

		switch( mActMode )
        {
            case AnimalDefine.eActMode.eAct_Wait:
				// 衝突回避待機？
				if( mAvoidWait ){
					// After 15 seconds of avoidance waiting the animal walks on regardless. From 2
					// seconds on it re-checks ahead every half second, and once the path is clear
					// it falls back to normal waiting and reports a stop.
					if( mActTimer >= 15.0f ){
						mReqActMode = AnimalDefine.eActMode.eAct_Walk;
						mAvoidWait = false;
						mColCheckTimer = 0.0f;
					}else if( mActTimer >= 2.0f && mColCheckTimer > 0.5f ){
						if( CheckFront() == false ){
							mAvoidWait = false;
							walkStart = false;
							SendStop();
						}
						mColCheckTimer = 0.0f;
					}
				}else{
					// 通常待機
					if( mActTimer > 1.5f )
					{
						// 停止個体数に応じて待機->歩き遷移
						int num = GetStopAnimalNum();
						bool flag = false;
						float ratio = 0.0f;
						// The stopped count picks a column: for example, 12 stopped animals fall
						// in the under-14 band, column 2, so an eType_Animal animal starts walking
						// with chance 0.15 and a bird with 0.7.
						if( num < 5 ){
							ratio = mWalkRatioTbl[ (int)mRatioIdx, 0 ];
						}else if( num < 10 ){
							ratio = mWalkRatioTbl[ (int)mRatioIdx, 1 ];
						}else if( num < 14 ){
							ratio = mWalkRatioTbl[ (int)mRatioIdx, 2 ];
						}else if( num < 17 ){
							ratio = mWalkRatioTbl[ (int)mRatioIdx, 3 ];
						}else if( num < 20 ){
							ratio = mWalkRatioTbl[ (int)mRatioIdx, 4 ];
						}else if( num < 25 ){
							ratio = mWalkRatioTbl[ (int)mRatioIdx, 5 ];
						}else{
							ratio = mWalkRatioTbl[ (int)mRatioIdx, 6 ];
						}

						if( Random.value < ratio ){
							flag = true;
						}
	
						if( flag )
						{
							mReqActMode = AnimalDefine.eActMode.eAct_Walk;
							walkStart = true;
							SendWalk();
						}
						// Resetting the timer repeats the roll every 1.5 seconds while waiting.
						mActTimer = 0.0f;
					}
				}
                break;

            case AnimalDefine.eActMode.eAct_Walk:
            case AnimalDefine.eActMode.eAct_Run:
                Move();
				// On destruction the method returns before avoidance and before any pending
				// request is applied.
				if( CheckDestroy() )
				{
					SetDestroy();
					return;
				}
                AvoidAnimal();
                break;

            case AnimalDefine.eActMode.eAct_Special:
            case AnimalDefine.eActMode.eAct_Wonder:
                // Special and wonder last while the motion plays, then return to walking if this
                // animal had started walking, otherwise to waiting.
                if (mMotion.IsPlaying() == false)
                {
                    if (walkStart)
                        mReqActMode = AnimalDefine.eActMode.eAct_Walk;
                    else
                        mReqActMode = AnimalDefine.eActMode.eAct_Wait;
                }
                break;

			case AnimalDefine.eActMode.eAct_Follow:
				ExecFollow();
				break;
        }

		// 特殊挙動
		if( mActMode == AnimalDefine.eActMode.eAct_Wait || mActMode == AnimalDefine.eActMode.eAct_Walk ){
			SpecialAction();
		}

        // 状態遷移リクエストがあるなら処理
        if (mReqActMode != AnimalDefine.eActMode.eAct_None)
        {
            // Only the last request written during this frame takes effect, after the mode's own
            // work.
            ChangeModeCore();
        }
    }

    // --消滅判定--
	private bool CheckDestroy()
	{
		// The full check runs only when mCntChk has counted down; otherwise it just counts down,
		// so the work happens about once per checkSec.
		if( mCntChk <= 0 )
		{
			bool flag = true;

            float checkInterval = checkSec;

		    // Uses the first camera in Camera.allCameras; a viewport z below zero means the point
		    // is behind it.
		    Vector3 tScreenPos = Camera.allCameras[0].WorldToViewportPoint( mTrans.position );

			// 画面外に塊がいるか
			if( tScreenPos.x < 1.0f - mCamOutViewPosX || tScreenPos.x > mCamOutViewPosX || tScreenPos.y < 1.0f - mCamOutViewPosY || tScreenPos.y > mCamOutViewPosY || tScreenPos.z < 0.0f )
			{
                int createNum = GetAnimalNum();
				float ratio = 0.0f;
				if( flag )
				{
					// Off screen, the removal chance grows with the factory's created count in
					// bands of semiPcNum, 5 or 10 on PC. With 5, 27 animals give 0.1 and 45 or
					// more remove at once; on PC the chance is then halved.
					int semiPcNum = 5;
					if( AnimalUtil.IsPC() == true ){
						semiPcNum = 10;
					}
                    if (createNum < 5*semiPcNum)	    ratio = 0.0f;
                    else if (createNum < 6*semiPcNum)	ratio = 0.1f;
                    else if (createNum < 7*semiPcNum)	ratio = 0.2f;
                    else if (createNum < 8*semiPcNum)	ratio = 0.3f;
                    else if (createNum < 9*semiPcNum)	ratio = 0.4f;
                    else return true;

					if( AnimalUtil.IsPC() == true ){
						ratio *= 0.5f;
					}

					if( Random.value < ratio ){
						return true;
					}
				}
				// Off-screen time grows by checkInterval per check rather than by elapsed time;
				// past 180 it forces removal, and coming back on screen resets it.
				m_OutTimer += checkInterval;
				const float limitSec = 60.0f * 3;
				if( m_OutTimer > limitSec )
				{
					return true;
				}
			}else{
				m_OutTimer = 0.0f;
			}

			// Removes animals farther than rangeMax from the world origin, whether on or off
			// screen.
			if( base.transform.position.sqrMagnitude > mRangeMaxSq ){
				return true;
			}

			mCntChk = checkInterval;
			
		}else{
			mCntChk -= Time.deltaTime;
		}

		return false;
	}

    // --移動処理--
	private void Move()
	{
		float spd = walkSpd;
		if( mActMode == AnimalDefine.eActMode.eAct_Run ){
			spd = runSpd;
		}

		// Closes 20% of the gap each frame: from 0 toward 1 the factor goes 0.2, 0.36, 0.49.
		mNowRunRatio = Mathf.Lerp( mNowRunRatio, mRunRatio, 0.2f );

		spd *= mNowRunRatio;
		// Scales speed by the x scale, so larger animals cover proportionally more ground.
		spd *= base.transform.localScale.x;
		mTrans.position += CreateMoveVec( spd, mTrans.localEulerAngles.y );
	}

	// フォロー移動セット
	public void SetFollowMode( Vector3 pos )
	{
		mTargetPos = pos;
		// Follow lasts 0.5 seconds unless renewed by another call; ExecFollow counts this down.
		mFollowModeTime = 0.5f;

		// A running animal keeps running and only bends its heading toward the target.
		if( mActMode == AnimalDefine.eActMode.eAct_Run )
		{
			float wait_dist = 1000.0f;

			Vector3 target_vec = pos;
			Vector3 my_vec = this.transform.position;
			Vector3 diff_vec = target_vec - my_vec;
			float diff_dist = diff_vec.magnitude;
			// The turn fraction grows with distance: at 1000 units the animal turns half the
			// angle, at 10 units about 1%.
			float diff_rate = diff_dist / (diff_dist + wait_dist );
			diff_vec.y = this.transform.forward.y;

			float my_rot_y = this.transform.localEulerAngles.y;
			float diff_ang = Vector3.Angle( this.transform.forward, diff_vec );
			// Vector3.Angle is unsigned, so the side comes from the right vector: a target to the
			// left gives a negative angle.
			if( 0.0f > Vector3.Dot( this.transform.right, diff_vec ) ){
				diff_ang = -diff_ang;
			}

			if( 180.0f < diff_ang ){
				diff_ang -= 360.0f;
			}
			if( -180.0f > diff_ang ){
				diff_ang += 360.0f;
			}

			float rot_y = my_rot_y + diff_ang * diff_rate;

			// Wraps the heading into 0..360 before SetRot, which also clears steering.
			if( 360.0f < rot_y ){
				rot_y -= 360.0f;
			}
			if( 0.0f > rot_y ){
				rot_y += 360.0f;
			}

			SetRot( rot_y );
		}else{
			// Other modes switch straight to follow, bypassing ChangeModeCore, in the idle
			// sub-state with the wait motion.
			if( mActMode != AnimalDefine.eActMode.eAct_Follow ){
				mActMode = AnimalDefine.eActMode.eAct_Follow;
				mFollowMode = eFollowMode.eFollow_Wait;
				mMotion.ChangeMotion( AnimalDefine.eMtnIdx.Wait, 0.3f );
			}
		}
	}

	// 対象追従移動
	void MoveTarget()
	{
		float spd = walkSpd;
		if( mFollowMode == eFollowMode.eFollow_Run ){
			spd = runSpd;
		}

		spd *= base.transform.localScale.x;
		// Turn step in degrees per frame, scaled by speed.
		float rot_spd = 30.0f * Time.deltaTime * spd;

		Vector3 target_vec = mTargetPos - mTrans.position;
		target_vec.y = 0.0f;
		// Atan2(x, z) gives yaw from +z toward +x, the same convention CreateMoveVec uses.
		float target_rot = Mathf.Atan2( target_vec.x, target_vec.z ) * Mathf.Rad2Deg;

		float sa = target_rot - mTrans.localEulerAngles.y;

		// Wraps the difference into -180..180 so the turn goes the short way; a target of -90 with
		// a heading of 270 gives -360, wrapped to 0.
		if( Mathf.Abs( sa ) > 180.0f )
		{
   			if( sa > 0.0f ){
        		sa -= 360.0f;
       		}else{
        		sa += 360.0f;
			}
		}
		// Snaps to the target angle when it is within one step, so the turn does not overshoot.
		if( Mathf.Abs( sa ) < rot_spd ){
			Vector3 euler = base.transform.localEulerAngles;
			euler.y = target_rot;
			base.transform.localEulerAngles = euler;
		}else{
			Vector3 euler = base.transform.localEulerAngles;
			if( sa <= 0.0f ){
				euler.y -= rot_spd;
			}else{
				euler.y += rot_spd;
			}
			base.transform.localEulerAngles = euler;
		}

		mTrans.position += CreateMoveVec( spd, mTrans.localEulerAngles.y );
	}

	void ExecFollow()
	{
		Vector3 target_vec = mTargetPos - mTrans.position;
		// Distance is measured on the horizontal plane only.
		float target_dist = Mathf.Sqrt( target_vec.x * target_vec.x + target_vec.z * target_vec.z );

		float wait_dist = 6.0f;

		mFollowModeTime -= Time.deltaTime;
		// If not renewed within 0.5 seconds, follow ends in the normal mode matching the
		// sub-state.
		if( mFollowModeTime < 0.0f ){

			if( mFollowMode == eFollowMode.eFollow_Walk ){
				mReqActMode = AnimalDefine.eActMode.eAct_Walk;
			}else if( mFollowMode == eFollowMode.eFollow_Run ){
				mReqActMode = AnimalDefine.eActMode.eAct_Run;
			}else{
				mReqActMode = AnimalDefine.eActMode.eAct_Wait;
			}

			return;
		}

		switch( mFollowMode )
		{
			case eFollowMode.eFollow_Wait:
				// Starts walking only when the target is more than walkSpd * 0.5 and more than one
				// unit away.
				if( target_dist > walkSpd * 0.5f && target_dist > 1.0f ){
					mFollowMode = eFollowMode.eFollow_Walk;
					mMotion.ChangeMotion( AnimalDefine.eMtnIdx.Walk, 0.3f );
				}
				break;

			case eFollowMode.eFollow_Walk:
				MoveTarget();

				if( target_dist <= walkSpd * 0.5f ){
					mFollowMode = eFollowMode.eFollow_Wait;
					mMotion.ChangeMotion( AnimalDefine.eMtnIdx.Wait, 0.3f );
				}
				break;

			case eFollowMode.eFollow_Run:
				MoveTarget();

				// While running, the animal stops within walkSpd and slows to a walk within
				// walkSpd * 3.
				if( target_dist <= walkSpd * 1.0f ){
					mFollowMode = eFollowMode.eFollow_Wait;
					mMotion.ChangeMotion( AnimalDefine.eMtnIdx.Wait, 0.3f );
				}else if( target_dist < walkSpd * ( wait_dist - 3.0f ) ){
					mFollowMode = eFollowMode.eFollow_Walk;
					mMotion.ChangeMotion( AnimalDefine.eMtnIdx.Walk, 0.3f );
				}
				break;
		}
	}

	// 衝突判定
	private bool CheckFront()
	{
		float tmp_y = mTrans.position.y;
		Vector3 start_pos = mTrans.position;
		// Looks 5 units beyond the collider radius along the heading.
		Vector3 end_pos = CreateDirVec( mTrans.localEulerAngles.y ) * (5.0f + mCapRadius);
		end_pos += mTrans.position;

		Vector3 pos = mTrans.position;
		// The animal is moved far below during the cast so its own collider is not hit; start_pos
		// was captured first, so the line still starts from the real position.
		pos.y = -100.0f;
		mTrans.position = pos;

		// Layer mask 4 selects only layer index 2; the hit is kept in mHitInfo for AvoidAnimal.
		bool hit = Physics.Linecast( start_pos, end_pos, out mHitInfo, 4 );

		// Restores only the height, the one coordinate that was changed.
		pos = mTrans.position;
		pos.y = tmp_y;
		mTrans.position = pos;

		return hit;
	}
	
	// 動物同士の衝突回避
	private void AvoidAnimal()
	{
		if( sIsControl ){
			return;
		}

		float rot_ang = 25.0f;
		float check_sec = 1.0f;

		if( mActMode == AnimalDefine.eActMode.eAct_Run ){
			rot_ang *= 2.0f;
			// When running the check happens every frame, since the timer only has to exceed zero,
			// and the turn rate doubles.
			check_sec *= 0.0f;
		}

		if( mColCheckTimer > check_sec ){
			// Steering is cleared before each check, so a turn lasts only until the next check
			// unless the obstacle is still ahead.
			mTurnMode = 0;

			// 衝突判定
			if( CheckFront() )
			{
				GameObject hit_obj = mHitInfo.collider.gameObject;
				AnimalBehaviour another_script = hit_obj.GetComponent( "AnimalBehaviour" ) as AnimalBehaviour;

				Vector3 hit_vec = CreateDirVec( hit_obj.transform.localEulerAngles.y );
				Vector3 my_vec = CreateDirVec( base.transform.localEulerAngles.y );

				// A dot near -1 means the two face each other; cross.y tells which side the other
				// heading lies on.
				float dot = Vector3.Dot( hit_vec, my_vec );
				Vector3 cross = Vector3.Cross( hit_vec, my_vec );

				if( mActMode != AnimalDefine.eActMode.eAct_Run )
				{
					// Within 2 units of clearance, this animal waits if the other is not waiting.
					// If the other is waiting, it also waits unless the pair is nearly head-on
					// (dot -0.9 or less), in which case it turns.
					if( (mHitInfo.distance - mCapRadius) < 2.0f )
					{
						if( another_script.mAvoidWait == false ){
							mReqActMode = AnimalDefine.eActMode.eAct_Wait;
							mAvoidWait = true;
						}else{
							if( dot > -0.9f ){
								mReqActMode = AnimalDefine.eActMode.eAct_Wait;
								mAvoidWait = true;
							}else{
								if( dot < 0.0f ){
									if( cross.y <= 0 ){
										mTurnMode = 2;
									}else{
										mTurnMode = 1;
									}
								}else{
									if( cross.y <= 0 ){
										mTurnMode = 1;
									}else{
										mTurnMode = 2;
									}
								}
							}
						}
					}else{
						if( dot < 0.0f )
						{
							if( cross.y <= 0 ){
								mTurnMode = 2;
							}else{
								mTurnMode = 1;
							}
						}else{
							if( cross.y <= 0 ){
								mTurnMode = 1;
							}else{
								mTurnMode = 2;
							}
						}
					}
				}else{
					// When running, the side comes from the perpendicular of the other's heading,
					// and the turn weakens as |cross_dot| grows: 0 gives 1.5 × 50 = 75 degrees per
					// second, 0.5 gives 0.75 × 50 = 37.5.
					float cross_dot = Vector3.Dot( Vector3.Cross( hit_vec, Vector3.up ), my_vec );
					if( 0.0f < cross_dot ){
						mTurnMode = 1;
					}else{
						mTurnMode = 2;
					}
					float cross_dot_abs = Mathf.Abs( cross_dot );
					rot_ang *= Mathf.Lerp( 1.5f, 0, cross_dot_abs/(cross_dot_abs+0.5f));
				}
			}
			mColCheckTimer = 0.0f;
		}

		// Each frame moves the yaw speed halfway to the target: 0, 12.5, 18.75 toward 25.
		float rot_rate = 0.5f;

		switch( mTurnMode )
		{
			case 0:
				m_RotVel = Mathf.Lerp( m_RotVel, 0.0f, rot_rate );
				break;
			case 1:
				m_RotVel = Mathf.Lerp( m_RotVel, rot_ang, rot_rate );
				break;
			case 2:
				m_RotVel = Mathf.Lerp( m_RotVel, -rot_ang, rot_rate );
				break;
		}

		Vector3 euler;
		euler = base.transform.localEulerAngles;
		euler.y += m_RotVel * Time.deltaTime;
		base.transform.localEulerAngles = euler;
	}

	// 特殊挙動
	void SpecialAction()
	{
		if( mFlagAutoSP ){
			if( mCntSP <= 0.0f ){
				float ratio = 0.15f;
				float rnd = Random.value;
				// The band is 0.15 wide, so each roll succeeds with probability 0.15; rolls repeat
				// every 5 to 7.5 seconds.
				if( rnd >= 0.5f - ratio * 0.5f && rnd < 0.5f + ratio * 0.5f ){
					mReqActMode = AnimalDefine.eActMode.eAct_Special;
				}
				mCntSP = 5.0f + Random.value * 2.5f;
			}else{
				mCntSP -= Time.deltaTime;
			}
		}
	}

	// 状態遷移
    private void ChangeModeCore()
    {
        // 現在と遷移先のモードに応じてキャラクターアニメーションを切り替える
        float fadeTime = 0.3f;
        AnimalDefine.eMtnIdx no = AnimalDefine.eMtnIdx.Wait;

		// Any mode change clears steering.
		mTurnMode = 0;

		// Avoidance waiting ends on any mode other than waiting.
		if( mReqActMode != AnimalDefine.eActMode.eAct_Wait ){
			mAvoidWait = false;
		}

		// 走りリスト管理
		if( sListRun != null )
		{
			// Adds to the kind's run list on entering run and removes on leaving it, so each list
			// holds the animals of that kind that are running.
			ArrayList list = (ArrayList)sListRun[ (int)kind ];
			if( mReqActMode == AnimalDefine.eActMode.eAct_Run && mActMode != AnimalDefine.eActMode.eAct_Run)
			{
				list.Add( this );
				sListRun[ (int)kind ] = list;
			}
			if( mReqActMode != AnimalDefine.eActMode.eAct_Run && mActMode == AnimalDefine.eActMode.eAct_Run)
			{
				for( int i=0; i<list.Count; i++ )
				{
					if( list[ i ] == this ){
						list.RemoveAt( i );
						sListRun[ (int)kind ] = list;
					}
				}
			}
		}

		bool initFlag = false;

        switch (mReqActMode)
        {
            case AnimalDefine.eActMode.eAct_Wait:
                break;
            case AnimalDefine.eActMode.eAct_Walk:
                no = AnimalDefine.eMtnIdx.Walk;
				// Entering walk from anything but follow starts the walk motion at a random frame.
				initFlag = (mActMode != AnimalDefine.eActMode.eAct_Follow);
                break;
            case AnimalDefine.eActMode.eAct_Run:
                no = AnimalDefine.eMtnIdx.Run;
                break;
            case AnimalDefine.eActMode.eAct_Special:
                {
                    // SPシフト除外
                    int cnt = mSpMotionNum;
					// SP3 is excluded because wonder uses it: with 5 motions cnt is 4 and idx 0..3
					// maps to SP1, SP2, SP4, SP5; with 3 motions the pick is SP1 or SP2.
					if( mSpMotionNum >= 3 ){
						cnt--;
					}

					int idx = (int)(Random.value * (float)cnt);
					// Random.value can be 1.0, which would give idx == cnt; it is kept to the last one.
					if( idx >= cnt ){
						idx = cnt - 1;
					}

                    if (idx == 0){
                        no = AnimalDefine.eMtnIdx.SP1;
						// Each sound index is the SP number minus one.
						mSound.Play( 0 );
                    }else if( idx == 1 ){
                        no = AnimalDefine.eMtnIdx.SP2;
						mSound.Play( 1 );
                    }else if( idx == 2 ){
                        no = AnimalDefine.eMtnIdx.SP4;
						mSound.Play( 3 );
                    }else{
                        no = AnimalDefine.eMtnIdx.SP5;
						mSound.Play( 4 );
                    }

					// Chaining from special or wonder switches without a fade.
					if( mActMode == AnimalDefine.eActMode.eAct_Special || mActMode == AnimalDefine.eActMode.eAct_Wonder ){
						fadeTime = 0.0f;
					}
                    break;
                }
            case AnimalDefine.eActMode.eAct_Wonder:
				// With fewer than three SP motions, wonder plays the wait motion and no sound.
				if( mSpMotionNum >= 3 )
				{
	                no = AnimalDefine.eMtnIdx.SP3;
	                mSound.Play( 2 );
				}
				if( mActMode == AnimalDefine.eActMode.eAct_Special || mActMode == AnimalDefine.eActMode.eAct_Wonder ){
					fadeTime = 0.0f;
				}
                break;
        }

        mMotion.ChangeMotion( no, fadeTime );

		if( initFlag == true ){
			mMotion.SetRandomMotionFrame( no );
		}

        // Commits the mode, clears the request and restarts the mode timer.
        mActMode = mReqActMode;
        mReqActMode = AnimalDefine.eActMode.eAct_None;
        mActTimer = 0.0f;
    }

//===========================================================================
/// ベクトル生成
//===========================================================================
	// --移動ベクトル生成--
	private Vector3 CreateMoveVec( float spd, float rotY )
	{
		// Rotates forward (0,0,1) about y by rotY, giving (sin, 0, cos); 90 degrees gives (1,0,0).
		// Scaling by speed times frame time means speed 2 at 0.02 s moves 0.04.
		Vector3 vec = new Vector3( 0.0f, 0.0f, 1.0f );

		float x = vec.x;
		float z = vec.z;
		float rad = rotY * Mathf.Deg2Rad;

		float sin = Mathf.Sin( rad );
		float cos = Mathf.Cos( rad );

		vec.z = cos * z - sin * x;
		vec.x = sin * z + cos * x;

		vec *= spd * Time.deltaTime;

		return vec;
	}
	/// <summary>
	/// Same rotation without scaling, giving a unit direction.
	/// </summary>
	private Vector3 CreateDirVec( float rotY )
	{
		Vector3 vec = new Vector3( 0.0f, 0.0f, 1.0f );

		float x = vec.x;
		float z = vec.z;
		float rad = rotY * Mathf.Deg2Rad;

		float sin = Mathf.Sin( rad );
		float cos = Mathf.Cos( rad );

		vec.z = cos * z - sin * x;
		vec.x = sin * z + cos * x;

		return vec;
	}

	private void SetDestroy()
	{
		SendDestroy();
		Destroy( this.gameObject );
	}

    void SendDestroy()
    {
        // An animal that never started walking sends a walk notice before the destroy notice.
        if (mFactory)
        {
            // 動物シーンキュー送信：歩く(歩く状態にいない場合)
            if (walkStart == false)
                mFactory.SendWalk();

            // 消滅シーンキュー送信
            mFactory.SendDestroy();
        }
    }
    void SendWalk()
    {
        if (mFactory)
            mFactory.SendWalk();
    }
    void SendStop()
    {
        if (mFactory)
            mFactory.SendStop();
    }
    /// <summary>
    /// Without a factory both counts are 0, so population never removes an animal and the wait roll
    /// uses column 0.
    /// </summary>
    int GetAnimalNum()
    {
        if (mFactory)
            return mFactory.GetCreateNum();
        return 0;
    }
	int GetStopAnimalNum()
	{
		if (mFactory)
			return mFactory.GetStopNum();
		return 0;
	}

	// ---[プライベート変数]---
	private bool				mIsControl;				// タッチなどで操作されているかどうか
	/// <summary>
	/// Remaining seconds of follow, renewed to 0.5 by SetFollowMode.
	/// </summary>
	private float				mFollowModeTime;
	private RaycastHit			mHitInfo;
	/// <summary>
	/// Accumulated off-screen time used by CheckDestroy.
	/// </summary>
	private float				m_OutTimer;
	AnimalMotion				mMotion;
	AnimalSound					mSound;
	AnimalFactory               mFactory;
	private float				mColCheckTimer;

}
