/*
 * Plays sound effects by index through the attached AudioSource, cutting off any sound already
 * playing.
 */
using UnityEngine;

public class SEPlayer : MonoBehaviour {

  public AudioClip[] audioClipArray;

  public void Play(int idx)
  {
    if (idx < audioClipArray.Length) {
      Stop();

      if (audioClipArray[idx] != null) {
        GetComponent<AudioSource>().PlayOneShot(audioClipArray[idx]);
      }
    }
  }

  public void Stop()
  {
    GetComponent<AudioSource>().Stop();
  }
}
