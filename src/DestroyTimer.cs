/*
 * Destroys its object about lifeSec seconds after Awake, counting down with frame time.
 */
using UnityEngine;

public class DestroyTimer : MonoBehaviour {

  public float lifeSec = 2.0f;

  float m_Cnt;

  void Awake()
  {
    m_Cnt = lifeSec;
  }

  void Update()
  {
    if (m_Cnt <= 0) {
      Destroy(gameObject);

    }
    m_Cnt -= Time.deltaTime;
  }
}
