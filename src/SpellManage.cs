/*
 * Keeps at most one spell object alive at a time. CreateSpell spawns a prefab chosen by type;
 * asking again for the same type instead resets its lifetime and restarts its call animation,
 * while a different type replaces it. Update removes the spell once lifeSec runs out, and
 * DestroySpell removes it at once. m_clear is true while no spell is active.
 */
using UnityEngine;

public class SpellManage : MonoBehaviour {
	// プレハブ動物配列.
	public GameObject[]		prefabArray;

	public float			lifeSec = 0.0f;
	public float zoomFovY = 55.5f;
	public AudioSource		appearSE=null;
	public int audioIdx = 1;		// 何番のオーディオクリップが再生されるか.

	// @param  型.
	public void CreateSpell( AnimalDefine.eSpellType type ){
		SceanInfo sceanInfo = AnimalUtil.GetSceanInfo();
		// Only an existing scene info with display turned off blocks creation. Missing scene info
		// does not.
		if (sceanInfo && !sceanInfo.DispSpellFlag)
			return;
		if( m_clear ){
			if( m_spell ){
				Destroy( m_spell );
				m_spell = null;
			}
			
			// とりあえず正面に出すか.
			Transform cam = Camera.allCameras[0].transform;
			Vector3 pos = cam.position + cam.forward * 0.5f + cam.up * 0.15f;
			Quaternion rot = cam.rotation;
			
			// prefabArray is indexed by the enum value, so its order must match eSpellType.
			m_spell = Instantiate( prefabArray[(int)type], pos, rot ) as GameObject;
			
			if( m_spell ){
				SpellMotion spMotion = m_spell.GetComponent("SpellMotion") as SpellMotion;
				if( spMotion ){
					spMotion.audioIdx = audioIdx;
				}
				m_SpellType = type;
				m_cnt       = lifeSec;
				m_clear     = false;
			}
            if( appearSE ){
                appearSE.Play();
            }
		}
		else{
			// For the same type, only the lifetime is reset and the appear motion replayed,
			// without spawning again.
			if( m_SpellType == type ){
				// コール起動.
				m_cnt = lifeSec;
				if( m_spell ){
					SpellMotion sp = m_spell.GetComponent("SpellMotion") as SpellMotion;
					if( sp ){
                        if( appearSE ){
                            appearSE.Play();
                        }
						sp.SetCall();
					}
				}
			}
			else{
				// 生成.
				if( m_spell ){
					Destroy( m_spell );
				}
				// This spawns at the origin and leaves audioIdx unset. SpellMotion's Awake then
				// moves it in front of the camera.
				m_spell = Instantiate( prefabArray[(int)type], Vector3.zero, Quaternion.identity ) as GameObject;
				m_SpellType = type;
				m_cnt       = lifeSec;
			}
		}
	}

	// 消滅.
	public void DestroySpell(){
		Destroy( m_spell );
		m_spell = null;
		m_clear = true;
	}

	// Update is called once per frame
	void Update () {
		// 一定時間実行後に削除.
		if( m_spell ){
			// The check runs before the decrement, so a spell lives slightly past lifeSec. With
			// lifeSec 0 it is removed on the following frame.
			if( m_cnt < 0.0f ){
				Destroy( m_spell );
				m_spell = null;
				m_clear = true;
			}
			m_cnt -= Time.deltaTime;
		}
	}

	private GameObject 		m_spell = null;
	private bool			m_clear = true;
	private AnimalDefine.eSpellType m_SpellType;
	private float			m_FovYTgt;
	private float			m_FovYBase;
	private float			m_cnt;
}
