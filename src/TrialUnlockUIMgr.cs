/*
 * Holds the dialog prefabs and language sprite arrays for the trial-unlock UI and exposes the
 * first instance and a lazily found Canvas statically; destroying that instance clears both so the
 * next scene looks them up again.
 */
using UnityEngine;

public class TrialUnlockUIMgr : MonoBehaviour
{
  public GameObject m_UIConfirmPref;
  public GameObject m_UIResultPref;

  public Sprite[] m_SpriteConfirmJPBuf;
  public Sprite[] m_SpriteConfirmENBuf;

  public Sprite[] m_SpriteResultJPBuf;
  public Sprite[] m_SpriteResultENBuf;

  public Sprite[] m_SpritePackBuf;

  private static TrialUnlockUIMgr s_Inst;

  public static TrialUnlockUIMgr GetInstance() { return s_Inst; }

  private static Canvas s_Canvas = null;

  public static Canvas GetCanvas()
  {
    if (s_Canvas == null) {
      s_Canvas = FindObjectOfType<Canvas>();
    }
    return s_Canvas;
  }

  void Awake()
  {
    if (s_Inst == null) {
      s_Inst = this;
    }
  }

  void OnDestroy()
  {
    if (s_Inst == this) {
      s_Inst = null;
      s_Canvas = null;
    }
  }

}
