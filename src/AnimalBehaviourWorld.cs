/*
 * Runs one animal's behaviour in the world scene as a small state machine. ChangeMode only records
 * a request. Update applies any pending request at the end of the frame through ChangeModeCore,
 * which picks the motion, plays its sound and resets the effect state. Special and Wonder fall
 * back to Wait by themselves once their motion stops playing. For whales, Update also spawns
 * splash and blow effects at fixed motion times and switches a child idle particle emitter on and
 * off.
 */
using System;
using UnityEngine;

public class AnimalBehaviourWorld : MonoBehaviour
{
	private AnimalDefine.eActMode	mActMode		= AnimalDefine.eActMode.eAct_Wait;
	private AnimalDefine.eActMode	mReqActMode		= AnimalDefine.eActMode.eAct_Wait;

	private AnimalMotion			mMotion			= null;
	private AnimalSound				mSound			= null;
	private bool					mWhale			= false;
	private bool					mEffect			= false;
	private int						mEffectCnt		= 0;

	public	GameObject				effectBlow		= null;
	public	GameObject				effectIdle		= null;
	public	GameObject				effectSplash	= null;
	public	GameObject				effectSplashS	= null;

	/// <summary>
	/// Highest SP motion present on the model, from 1 to 5, found in Awake; ChangeModeCore uses it
	/// to size the random special choice.
	/// </summary>
	private int						mSpMotionNum	= 1;
	private Transform				mIdleEffect		= null;

	//-----------------------------------------------
	public void	ChangeMode( AnimalDefine.eActMode mode )
	{
		// 全モード共通条件
		mReqActMode = mode;
		// A Wonder request becomes Special when scene info exists and its FantasyMtnFlag is off;
		// with no scene info the Wonder request is kept.
		if( mode == AnimalDefine.eActMode.eAct_Wonder ){
			SceanInfo sceanInfo = AnimalUtil.GetSceanInfo();
			if( sceanInfo != null && sceanInfo.FantasyMtnFlag == false ){
				mReqActMode = AnimalDefine.eActMode.eAct_Special;
			}
		}
	}
	//-----------------------------------------------
	public AnimalDefine.eActMode	GetMode()
	{
		return( mActMode );
	}
	//-----------------------------------------------
	public AnimalDefine.eMtnIdx	GetCurrentMotionIdx()
	{
		return( mMotion.GetCurrentMotionIdx() );
	}
	//-----------------------------------------------
	// MonoBehaviour組み込み関数

	//-----------------------------------------------
	void	Awake()
	{
		mMotion	= (AnimalUtil.SearchComponent( gameObject, "AnimalMotion")) as AnimalMotion;
		mSound	= (AnimalUtil.SearchComponent( gameObject, "AnimalSound" )) as AnimalSound;

		// 特殊モーションチェック
		if( mMotion.IsExistMotion( AnimalDefine.eMtnIdx.SP5 )){
			mSpMotionNum = 5;
		}
		else if( mMotion.IsExistMotion( AnimalDefine.eMtnIdx.SP4 )){
			mSpMotionNum = 4;
		}
		else if( mMotion.IsExistMotion( AnimalDefine.eMtnIdx.SP3 )){
			mSpMotionNum = 3;
		}
		else if( mMotion.IsExistMotion( AnimalDefine.eMtnIdx.SP2 )){
			mSpMotionNum = 2;
		}
		// クジラ付加情報チェック
		SpellInfo spellInfo = (GetComponent( "SpellInfo" )) as SpellInfo;
		// Only whales use the whale_idle child, and every later mIdleEffect access sits behind the
		// mWhale flag.
		if(spellInfo.type == AnimalDefine.eSpellType.eWhale ){
			mWhale = true;
			mIdleEffect = transform.Find( "whale_idle" );
		}
	}

	//-----------------------------------------------
	void	Start()
	{
		mActMode	= AnimalDefine.eActMode.eAct_Wait;
		mReqActMode	= mActMode;
		ChangeModeCore();

	}
	//-----------------------------------------------
	void	Update()
	{
		switch( mActMode ){
			case	AnimalDefine.eActMode.eAct_Wait:
				// クジラのみアイドル時のエフェクトあり(溢れる息)
				if( mWhale == true && mEffect == false ){
					mIdleEffect.GetComponent<ParticleEmitter>().emit = true;
					mEffect = true;
				}
				break;
			case	AnimalDefine.eActMode.eAct_Walk:
			case	AnimalDefine.eActMode.eAct_Run:
				break;
			case	AnimalDefine.eActMode.eAct_Special:
			case	AnimalDefine.eActMode.eAct_Wonder:
				if( mWhale == true ){
					Vector3						cratePos;
					AnimalDefine.eMtnIdx	mtnIdx = mMotion.GetCurrentMotionIdx();
					if( mtnIdx == AnimalDefine.eMtnIdx.SP1 ){
						// mEffectCnt walks the splash stages in order, each firing once when the
						// motion time passes its threshold (SP1: 1.2, 2.2 and 3.8 s); positions
						// are local because CreateEffect parents the effect.
						if( mEffectCnt == 0 ){
							if( mMotion.GetMotionTime() >= 1.2f ){
								cratePos = new Vector3( -1.0f, -2.5f, 10.0f );
								CreateEffect( effectSplashS, cratePos, 0.0f );
								mEffectCnt++;
							}
						}
						else if( mEffectCnt == 1 ){
							if( mMotion.GetMotionTime() >= 2.2f ){
								cratePos = new Vector3( -2.0f, -1.0f, 0.0f );
								CreateEffect( effectSplash, cratePos, 0.0f );
								mEffectCnt++;
							}
						}
						else if( mEffectCnt == 2 ){
							if( mMotion.GetMotionTime() >= 3.8f ){
								cratePos = new Vector3( -2.0f, -4.0f, 8.0f );
								CreateEffect( effectSplash, cratePos, 0.0f );
								mEffectCnt++;
							}
						}
					}
					else if( mtnIdx == AnimalDefine.eMtnIdx.SP2 ){
						// SP2 uses mEffectCnt only to turn the idle emitter on once, and mEffect
						// to spawn the blow effect once at 0.5 seconds.
						if( mEffectCnt == 0 ){
							mIdleEffect.GetComponent<ParticleEmitter>().emit = true;
							mEffectCnt++;
						}
						if( mEffect == false ){
							if( mMotion.GetMotionTime() >= 0.5f ){
								cratePos = new Vector3( 0.0f, 0.5f, 4.0f );
								CreateEffect( effectBlow, cratePos, 0.0f );
								mEffect = true;
							}
						}
					}
					else if( mtnIdx == AnimalDefine.eMtnIdx.SP3 ){
						if( mEffect == false ){
							// ジャンプ前から登場
							mIdleEffect.GetComponent<ParticleEmitter>().emit = true;
							mEffect = true;
						}
						if( mEffectCnt == 0 ){
							if( mMotion.GetMotionTime() >= 1.0f ){
								cratePos = new Vector3( 0.0f, -2.5f, 10.0f );
								CreateEffect( effectSplashS, cratePos, 0.0f );
								mEffectCnt++;
							}
						}
						else if( mEffectCnt == 1 ){
							if( mMotion.GetMotionTime() >= 2.5f ){
								cratePos = new Vector3( 0.0f, -1.0f, 1.0f );
								CreateEffect( effectSplash, cratePos, 0.0f );
								mEffectCnt++;
							}
						}
						else if( mEffectCnt == 2 ){
							if( mMotion.GetMotionTime() >= 3.8f ){
								cratePos = new Vector3( 0.0f, -1.0f, 1.0f );
								CreateEffect( effectSplash, cratePos, 0.0f );
								mEffectCnt++;
							}
						}
					}
					else if( mtnIdx == AnimalDefine.eMtnIdx.SP4 ){
						if( mEffectCnt == 0 ){
							if( mMotion.GetMotionTime() >= 3.0f ){
								cratePos = new Vector3( 0.0f, -1.0f, -7.0f );
								CreateEffect( effectSplash, cratePos, 0.0f );
								mEffectCnt++;
							}
						}
						else if( mEffectCnt == 1 ){
							if( mMotion.GetMotionTime() >= 5.2f ){
								cratePos = new Vector3( 0.0f, -1.0f, -7.0f );
								CreateEffect( effectSplash, cratePos, 0.0f );
								mEffectCnt++;
							}
						}
						else if( mEffectCnt == 2 ){
							if( mMotion.GetMotionTime() >= 7.3f ){
								cratePos = new Vector3( 0.0f, -1.0f, -7.0f );
								CreateEffect( effectSplash, cratePos, 0.0f );
								mEffectCnt++;
							}
						}
					}
					else if( mtnIdx == AnimalDefine.eMtnIdx.SP5 ){
						if( mEffect == false ){
							mIdleEffect.GetComponent<ParticleEmitter>().emit = true;
							mEffect = true;
						}
					}
				}
				// When a Special or Wonder motion ends, Wait is requested and the check below
				// applies it in this same frame.
				if( mMotion.IsPlaying() == false ){
					mReqActMode	= AnimalDefine.eActMode.eAct_Wait;
				}
				break;
		}

		// Any request from ChangeMode since the last frame, or the Wait fallback above, is applied
		// here; a request for the current mode still restarts its motion.
		if( mReqActMode != AnimalDefine.eActMode.eAct_None ){
			ChangeModeCore();
		}
	}

	//-----------------------------------------------
	private void	ChangeModeCore()
	{
		float	blendTime	= 0.3f;
		AnimalDefine.eMtnIdx		mtnIdx		= AnimalDefine.eMtnIdx.Wait;

		switch( mReqActMode ){
			case	AnimalDefine.eActMode.eAct_Wait:
				break;
			case	AnimalDefine.eActMode.eAct_Walk:
				mtnIdx = AnimalDefine.eMtnIdx.Walk;
				break;
			case	AnimalDefine.eActMode.eAct_Run:
				mtnIdx = AnimalDefine.eMtnIdx.Run;
				break;
			case	AnimalDefine.eActMode.eAct_Special:
				int		wkSpMotionNum = mSpMotionNum;
				// SP3 is kept for Wonder, so when it can exist one choice is dropped: 5 gives 4
				// choices (SP1, SP2, SP4, SP5), 4 gives SP1, SP2 or SP4, and 3 or 2 give SP1 or
				// SP2.
				if( mSpMotionNum >= 3 ){
					wkSpMotionNum--;
				}
				int		idxTmp = (int)( UnityEngine.Random.value * wkSpMotionNum );
				if( idxTmp >= wkSpMotionNum ){	// 1.0fの場合
					idxTmp = wkSpMotionNum - 1;
				}
				// Sound slot is the SP number minus one: SP1 plays 0, SP2 plays 1, SP4 plays 3,
				// SP5 plays 4, and Wonder's SP3 plays 2.
				if( idxTmp == 0 ){
					mtnIdx = AnimalDefine.eMtnIdx.SP1;
					mSound.Play( 0 );
				}
				else if( idxTmp == 1 ){
					mtnIdx = AnimalDefine.eMtnIdx.SP2;
					mSound.Play( 1 );
				}
				else if( idxTmp == 2 ){
					mtnIdx = AnimalDefine.eMtnIdx.SP4;
					mSound.Play( 3 );
				}
				else{
					// SP5の場合もある
					mtnIdx = AnimalDefine.eMtnIdx.SP5;
					mSound.Play( 4 );
				}
				// Moving from one special motion to another cuts with no blend; coming from Wait,
				// Walk or Run keeps the 0.3 s blend.
				if( mActMode == AnimalDefine.eActMode.eAct_Special ||
					mActMode == AnimalDefine.eActMode.eAct_Wonder ){
					blendTime = 0.0f;
				}
				break;
			case	AnimalDefine.eActMode.eAct_Wonder:
				if( mSpMotionNum >= 3 ){
					mtnIdx = AnimalDefine.eMtnIdx.SP3;
					mSound.Play( 2 );
				}
				if( mActMode == AnimalDefine.eActMode.eAct_Special ||
					mActMode == AnimalDefine.eActMode.eAct_Wonder ){
					blendTime = 0.0f;
				}
				break;
		}

		if( mMotion != null ){
			mMotion.ChangeMotion( mtnIdx, blendTime );
		}

		mActMode		= mReqActMode;
		mReqActMode		= AnimalDefine.eActMode.eAct_None;

		// Every mode change stops the whale idle emission and clears the counters, so the new
		// mode's Update branch re-triggers its own effects.
		if( mWhale == true ){
			mIdleEffect.GetComponent<ParticleEmitter>().emit = false;
		}
		mEffectCnt	= 0;
		mEffect		= false;
	}
	//-----------------------------------------------
	private void	CreateEffect( GameObject effect, Vector3 pos, float rotY )
	{
		// Spawns at the animal's position and rotation and parents the effect to it, then
		// overrides only the local yaw and the local position, so pos is an offset in the animal's
		// space.
		GameObject effectObj = (GameObject)Instantiate( effect, transform.position, transform.rotation );
		effectObj.transform.parent = transform;
		Vector3		euler = effectObj.transform.localEulerAngles;
		euler.y = rotY;
		effectObj.transform.localEulerAngles = euler;
		effectObj.transform.localPosition	= pos;
	}
}
