/*
 * Stops the legacy particle emitter after emitTime seconds, then destroys the object once time
 * seconds have passed.
 */
using UnityEngine;

public class DestroyParticle : MonoBehaviour {
	// 生きてる時間
	public	float		time = 3;
	public	float		emitTime = 2;

	void Update(){
		time -= Time.deltaTime;
		emitTime -= Time.deltaTime;
		
		if ( emitTime <= 0 ) {
			GetComponent<ParticleEmitter>().emit = false;
		}
		
		if ( time <= 0 ) {
			Destroy( gameObject );
		}
	}	
}
