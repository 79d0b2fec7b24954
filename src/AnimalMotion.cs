/*
 * Plays named legacy Animation clips on the model's Animation component, keyed by a motion index
 * whose clip names are set per instance; a null or empty name marks that motion as absent.
 * ChangeMotion switches clips and records the current index and name, which IsPlaying,
 * GetMotionTime and GetCurrentMotionIdx then read, while StopMotion clears the index and the
 * playing flag. mAnim is fetched in Awake only when model is set, and the playback methods require
 * it, so model must be assigned.
 */
using UnityEngine;

public class AnimalMotion : MonoBehaviour {
	public GameObject model;
    public string animName_Wait = "an000_xx";
	public string animName_Walk = "an001_xx";
	public string animName_Run = "an002_xx";
	public string animName_SP = "an010_xx";
    public string animName_SP2 = "an011_xx";
    public string animName_SP3 = "an012_xx";
	public string animName_SitWait;
	public string animName_SP4;
	public string animName_SP5;

	/// <summary>
	/// When false, the next ChangeMotion snaps to its clip instead of fading.
	/// </summary>
	private bool mPlaying;
	private string mPlayingAnimName;
	private AnimalDefine.eMtnIdx mPlayingAnimIdx = AnimalDefine.eMtnIdx.None;
	private Animation mAnim;

	public void SetRandomMotionFrame(AnimalDefine.eMtnIdx motion_index)
	{
		string mName = string.Empty;
		switch (motion_index)
		{
			case AnimalDefine.eMtnIdx.Wait:
				mName = animName_Wait;
				break;
			case AnimalDefine.eMtnIdx.Walk:
				mName = animName_Walk;
				break;
			case AnimalDefine.eMtnIdx.Run:
				mName = animName_Run;
				break;
			case AnimalDefine.eMtnIdx.SP1:
				mName = animName_SP;
				break;
			case AnimalDefine.eMtnIdx.SP2:
				mName = animName_SP2;
				break;
			case AnimalDefine.eMtnIdx.SP3:
				mName = animName_SP3;
				break;
			case AnimalDefine.eMtnIdx.SP4:
				mName = animName_SP4;
				break;
			case AnimalDefine.eMtnIdx.SP5:
				mName = animName_SP5;
				break;
		}
		
		if(string.IsNullOrEmpty(mName))
		{
			return;
		}

		// Jumps the named state to a random time scaled by the length of the component's default
		// clip, not the named state's length; nothing happens if either is missing.
		if(mAnim != null && mAnim[ mName ] != null && mAnim.clip != null )
		{
			mAnim[ mName ].time = mAnim.clip.length * Random.value;
		}
	}
	
	public void ChangeMotion(AnimalDefine.eMtnIdx mtn_Idx,float fade_sec)
	{
        string mName = string.Empty;
		switch (mtn_Idx)
		{
			case AnimalDefine.eMtnIdx.Wait:
				mName = animName_Wait;
				break;
			case AnimalDefine.eMtnIdx.Walk:
				mName = animName_Walk;
				break;
			case AnimalDefine.eMtnIdx.Run:
				mName = animName_Run;
				break;
			case AnimalDefine.eMtnIdx.SP1:
				mName = animName_SP;
				break;
			case AnimalDefine.eMtnIdx.SP2:
				mName = animName_SP2;
				break;
			case AnimalDefine.eMtnIdx.SP3:
				mName = animName_SP3;
				break;
			case AnimalDefine.eMtnIdx.SP4:
				mName = animName_SP4;
				break;
			case AnimalDefine.eMtnIdx.SP5:
				mName = animName_SP5;
				break;
		}
		
		if(string.IsNullOrEmpty(mName))
		{
			return;
		}

		// With nothing playing there is no pose to blend from, so the first change is a hard
		// switch.
		if(mPlaying == false)
		{
			fade_sec = 0.0f;
		}
		
		// 変えるモーションを再生(モーションのブレンディング）
		// fade_secで切り替えするモーションの中割りのフレーム数を指定
		if(fade_sec > 0.0f)
		{
			mAnim.CrossFade(mName,fade_sec);
		}
		else
		{
			mAnim.Stop();
			mAnim.Play(mName);
			if(mPlaying == false)
			{
				// Sample applies the new clip's pose at once on that first start.
				mAnim.Sample();
			}
		}
		// Each play gets a speed in [0.9,1.1] to vary animals; a clip the model lacks is skipped.
		if(mAnim[mName] != null)
		{
			mAnim[mName].speed = Random.Range(0.9f,1.1f);
		}

		// 一回再生・デフォルトのモーションは最終フレームで止める設定にする
		AnimationState anim_state = mAnim[mName];
		if(anim_state)
		{
			if(anim_state.wrapMode == WrapMode.Once || anim_state.wrapMode == WrapMode.Default)
			{
				anim_state.wrapMode = WrapMode.ClampForever;
			}
		}

		mPlayingAnimIdx = mtn_Idx;
        mPlayingAnimName = mName;
        mPlaying = true;
	}
	
	public void StopMotion()
	{
		// mPlayingAnimName stays set, so IsPlaying and GetMotionTime still read the last state.
		mAnim.Stop();
		mPlayingAnimIdx = AnimalDefine.eMtnIdx.None;
		mPlaying = false;
	}
	
	public bool IsPlaying()
	{
		AnimationState anim_state = mAnim[mPlayingAnimName];
		if(anim_state)
		{
			// A ClampForever state keeps playing on its last frame, so completion is judged by
			// time reaching length instead.
			if(anim_state.wrapMode == WrapMode.ClampForever)
			{
				if(anim_state.length > anim_state.time)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
		}

		return mAnim.IsPlaying(mPlayingAnimName);
	}

	public AnimalDefine.eMtnIdx GetCurrentMotionIdx()
	{
		return mPlayingAnimIdx;
	}

	public float GetMotionTime()
	{
		AnimationState anim_state = mAnim[mPlayingAnimName];
		if(anim_state)
		{
			return anim_state.time;
		}
		else
		{
			return 0;
		}
	}

	/// <summary>
	/// Only checks that a clip name is configured, not that the Animation holds such a clip.
	/// </summary>
	public bool IsExistMotion(AnimalDefine.eMtnIdx mtn_Idx)
	{
		string mName = string.Empty;
		switch (mtn_Idx)
		{
		case AnimalDefine.eMtnIdx.Wait:
			mName = animName_Wait;
			break;
		case AnimalDefine.eMtnIdx.Walk:
			mName = animName_Walk;
			break;
		case AnimalDefine.eMtnIdx.Run:
			mName = animName_Run;
			break;
		case AnimalDefine.eMtnIdx.SP1:
			mName = animName_SP;
			break;
		case AnimalDefine.eMtnIdx.SP2:
			mName = animName_SP2;
			break;
		case AnimalDefine.eMtnIdx.SP3:
			mName = animName_SP3;
			break;
		case AnimalDefine.eMtnIdx.SP4:
			mName = animName_SP4;
			break;
		case AnimalDefine.eMtnIdx.SP5:
			mName = animName_SP5;
			break;
		}

		if(string.IsNullOrEmpty(mName) == false)
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	
	void Awake()
	{
		if(model)
		{
			mAnim = model.GetComponent<Animation>();
			// AlwaysAnimate keeps the model animating even when it is not rendered.
			mAnim.cullingType = AnimationCullingType.AlwaysAnimate;
		}
	}
	// Use this for initialization
	void Start () 
	{
	
	}
}
