/*
 * Plays a spell model's appear animation, then a random voice line, and keeps the object pinned in
 * front of the first camera on every frame. LateUpdate steps Init, then Appearing, then Appear.
 * SetCall restarts from Init, and SetDestroy lets the Appear state destroy the object. Position
 * and scale are chosen by camera FOV band and shifted down when an ad is present.
 */
using UnityEngine;

public class SpellMotion : MonoBehaviour {
	public GameObject model;
	public string animName_Appear = "an000_xx";	// 出現.
	public string animName_Wait   = "an001_xx";	// 待機.
	public float  callSec = 0.5f;	// コールに係る時間.

	public int audioIdx = 1;		// 声（型によって固定で良いと思われる）
	public SEPlayer	spellAudio;		// 声の再生に使用.
	private bool VoFlag = true;

	private enum eSpellStateIdx {
		Init,
		Appearing,
		Appear
	}

	// 消滅設定.
	public void SetDestroy(){
		m_bDestroyFlag = true;
	}

	// コール.
	public void SetCall(){
		// Returning to Init makes the next LateUpdate replay the appear animation and voice.
		m_state  = eSpellStateIdx.Init;
	}

	// Use this for initialization.
	void Awake () {
		// model must be assigned before Awake, since its Animation component is read here.
		m_Motion = model.GetComponent<Animation>();
		m_state  = eSpellStateIdx.Init;
		CalcSpellPos();
		m_bDestroyFlag = false;
	}
	
	// Update is called once per frame.
	void LateUpdate () {
		if( model ){
			switch( m_state ){
			case eSpellStateIdx.Init:
			{
				if( m_Motion ){
					m_Motion.Stop();
					m_Motion.Play(animName_Appear);
					// Sample applies the first animation frame at once, so the old pose does not
					// flash for a frame.
					m_Motion.Sample();
				}
				m_state = eSpellStateIdx.Appearing;
			}
			break;
			case eSpellStateIdx.Appearing:		// 出現中.
				// 登場モーションが設定されていれば登場アニメーション再生中かどうかで監視、
				// なければ待機モーションが無限ループで再生されるので即Appear状態に遷移する.
				if( !string.IsNullOrEmpty(animName_Appear) ){
					// 出現が終わったら待機アニメに移行.
					if( m_Motion && !m_Motion.IsPlaying(animName_Appear) ){
						m_state = eSpellStateIdx.Appear;

						// 型の声を再生.
						if (VoFlag && spellAudio) {
							// Four equal ranges pick the voice, for example 0.6 selects index 2.
							// This overwrites any audioIdx set by SpellManage.
							float rand = Random.value;
							if (rand < 0.25f) {
								audioIdx = 0;
							} else if (rand < 0.5f) {
								audioIdx = 1;
							} else if (rand < 0.75f){
								audioIdx = 2;
							} else {
								audioIdx = 3;
							}
							spellAudio.Play (audioIdx);
						}
					}
				}
				else{
					m_state = eSpellStateIdx.Appear;
				}
				break;
			case eSpellStateIdx.Appear:
				// アニメ再生コンポーネントが無ければ誰かが消さないと貼りついたままになる.
				if( m_bDestroyFlag ){
					Destroy( gameObject );
				}
				break;
			}
		}
		
		// 画面サポートからズレないように記述.
		CalcSpellPos ();
	}
	
	void CalcSpellPos(){
		Transform camTrans = Camera.allCameras[0].transform;
		float fFovY = Camera.allCameras[0].fieldOfView;

		// 広告エリア分のワールド座標系上のY値の差分.
		float ajustAd = 0.0f;
        if (AdUtil.CheckExistAd()) {
            ajustAd = -0.025f;   // -(30dpi換算で)60pix/2400pix => -0.025f.
        }
		// FOVによって調整位置を分ける.
		if( fFovY <= 40.0f ){
			this.transform.position = camTrans.position + camTrans.forward*0.5f + camTrans.up*(0.03f + ajustAd);		// FOV40.
			this.transform.localScale = new Vector3( 0.02f, 0.02f, 0.02f );		// FOV40.
		}
		else if( fFovY > 40.0f && fFovY <= 50.0f ){
			this.transform.position = camTrans.position + camTrans.forward*0.5f + camTrans.up*(0.13f + ajustAd);		// FOV52.5
			this.transform.localScale = new Vector3( 0.1f, 0.1f, 0.1f );		// FOV52.5.
		}
		else if( fFovY > 50.0f && fFovY <= 60.0f ){
			this.transform.position = camTrans.position + camTrans.forward*0.5f + camTrans.up*(0.17f + ajustAd);		// FOV57.2.
			this.transform.localScale = new Vector3( 0.12f, 0.12f, 0.12f );		// FOV57.2.
		}
		else if( fFovY > 60.0f ){
			this.transform.position = camTrans.position + camTrans.forward*0.5f + camTrans.up*(0.23f + ajustAd);		// FOV65.5.
			this.transform.localScale = new Vector3( 0.17f, 0.17f, 0.17f );	// FOV65.5.
		}
		// Copying the camera rotation keeps the model facing the same way as the camera.
		this.transform.rotation = camTrans.rotation;
	}
	
	private Animation m_Motion = null;
	private eSpellStateIdx m_state;

	private bool m_bDestroyFlag = false;
	private bool ModelFlag;
}
