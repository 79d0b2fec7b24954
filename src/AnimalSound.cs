/*
 * Plays a clip by index on this object's AudioSource after stopping it, and skips too-large
 * indices or null clips.
 */
using UnityEngine;

public class AnimalSound : MonoBehaviour {
	
	public AudioClip[]	mAudioClipArray	=	null;
	
	public	void	Play( int idx ) {
		if( idx < mAudioClipArray.Length ) {
			Stop ();
			if( mAudioClipArray[idx] != null ) {
				GetComponent<AudioSource>().PlayOneShot( mAudioClipArray[idx] );
			}
		}
	}
	
	public	void	Stop() {
		GetComponent<AudioSource>().Stop();
	}
}
