/*
 * Shows the result dialog for a granted trial, picturing the unlocked pack, and notifies a
 * callback when dismissed. Awake builds the dialog from the TrialUnlockUIMgr prefab and sets its
 * language text; Init, run after Awake by Create, stores the callback and pack image. Update waits
 * for the fade-in, closes on any mouse release, and after a short delay calls the callback and
 * destroys everything.
 */
using UnityEngine;

using UnityEngine.Events;
using UnityEngine.UI;

public class TrialUnlockUIResult : MonoBehaviour
{
  GameObject	m_UI;
  Animator m_Anim;

  System.Action m_Callback;

  enum eMode
  {
    In = 0,
    Wait,
    Out,
    End,
  }
  eMode m_Mode = eMode.In;

  float m_FltCnt = 0.0f;

  public static void Create(System.Action p_callback, int pack_idx)
  {
    GameObject obj = new GameObject("TrialUnlockUIResult");

    TrialUnlockUIResult script = obj.AddComponent< TrialUnlockUIResult >();

    script.Init(p_callback, pack_idx);
  }

  void Awake()
  {
    m_UI = Object.Instantiate(TrialUnlockUIMgr.GetInstance().m_UIResultPref) as GameObject;

    var canv = TrialUnlockUIMgr.GetCanvas();

    m_UI.transform.SetParent(canv.transform, false);

    m_Anim = m_UI.GetComponentInChildren<Animator>();

    m_Mode = eMode.In;

    // テクスチャ切り替え.
    UnityEngine.Sprite[] spriteArray;
    if (TrialUnlockUtil.IsLanguageJapanese()) {
      spriteArray = TrialUnlockUIMgr.GetInstance().m_SpriteResultJPBuf;

    } else {
      spriteArray = TrialUnlockUIMgr.GetInstance().m_SpriteResultENBuf;

    }
    // Uses sprite 0 for the window text and sprite 1 for the second line.
    TrialUnlockUtil.ChangeImageSprite(m_UI, "window", "msg", spriteArray[0]);
    TrialUnlockUtil.ChangeImageSprite(m_UI, "window", "msg2", spriteArray[1]);

  }

  void Init(System.Action p_callback, int pack_idx)
  {
    m_Callback = p_callback;

    UnityEngine.UI.Image img = TrialUnlockUtil.SearchChild<UnityEngine.UI.Image>(m_UI, "pack");
    if(img != null){
      UnityEngine.Sprite[] spriteArray = TrialUnlockUIMgr.GetInstance().m_SpritePackBuf;
      if(spriteArray != null){
        // An out-of-range index, such as -1 when no pack could be picked, shows the first pack
        // sprite instead.
        if(pack_idx < 0 || pack_idx >= spriteArray.Length) {
          pack_idx = 0;

        }
        img.sprite = spriteArray[pack_idx];

      }
    
    }


  }


  void Update()
  {
    switch (m_Mode) {
      case eMode.In: // フェードインアニメ中.
        {
          if (TrialUnlockUtil.IsAnimEnd(m_Anim) == true) {
            m_Mode = eMode.Wait;
          }
        }
        break;

      case eMode.Wait: // 入力待ち.

        if (Input.GetMouseButtonUp(0) == true) {
          m_Mode = eMode.Out;
          m_FltCnt = 0.3f;
        }

        break;

      case eMode.Out: // 出て行くアニメ中または終了.

        // Unscaled time lets the 0.3-second delay finish even while the time scale is zero.
        m_FltCnt -= Time.unscaledDeltaTime;
        if (m_FltCnt <= 0.0f) {
          if (m_Callback != null) {
            m_Callback();
          }
          m_Mode = eMode.End;

          Destroy(m_UI);

          Destroy(gameObject);

        }

        break;
    }
  }

}
