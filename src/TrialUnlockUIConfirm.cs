/*
 * Shows a yes/no confirmation dialog built from the prefab held by TrialUnlockUIMgr and reports
 * the choice through a callback. Create adds the component, whose Awake builds and skins the
 * dialog before Init stores the callback. Update moves through fade-in, input wait and a short
 * exit delay, then calls the callback once and destroys the dialog and itself.
 */
using UnityEngine;

using UnityEngine.UI;

using UnityEngine.Events;

/// <summary>
/// 確認 UI
/// </summary>
public class TrialUnlockUIConfirm : MonoBehaviour
{
  GameObject	m_UI;
  Animator m_Anim;

  System.Action<bool> m_Callback;

  enum eMode
  {
    In = 0,
    Wait,
    Out,
    End,
  }
  eMode m_Mode = eMode.In;

  bool m_CloseReq = false;
  bool m_ResultOK = false;

  float m_FltCnt = 0.0f;

  int m_ClickCnt = 0;

  public static void Create(System.Action <bool> p_callback)
  {
    GameObject obj = new GameObject("TrialUnlockUIConfirm");
    // AddComponent runs Awake at once, so the dialog exists before Init sets the callback.
    TrialUnlockUIConfirm script = obj.AddComponent< TrialUnlockUIConfirm >();
    
    script.Init(p_callback);
  }

  void Awake()
  {
    m_UI = Object.Instantiate(TrialUnlockUIMgr.GetInstance().m_UIConfirmPref) as GameObject;

    var canv = TrialUnlockUIMgr.GetCanvas();

    m_UI.transform.SetParent(canv.transform, false);

    m_Anim = m_UI.GetComponentInChildren<Animator>();

    m_Mode = eMode.In;

    // ダイアログのボタンのアニメーションで反応しないシーンがあったため.
    canv.gameObject.SetActive(false);
    canv.gameObject.SetActive(true);

    // テクスチャ切り替え.
    UnityEngine.Sprite[] spriteArray;
    if (TrialUnlockUtil.IsLanguageJapanese() == true) {
      spriteArray = TrialUnlockUIMgr.GetInstance().m_SpriteConfirmJPBuf;

    } else {
      spriteArray = TrialUnlockUIMgr.GetInstance().m_SpriteConfirmENBuf;

    }
    // The language's sprite array needs at least three entries: window text, then the cancel
    // button, then the OK button.
    ChangeTexture("window", "msg", spriteArray[0]);
    GameObject btn = ChangeTexture("button1", "msg", spriteArray[1]);
    TrialUnlockUtil.SetButtonOnClick(btn, OnCancel);
    btn = ChangeTexture("button2", "msg", spriteArray[2]);
    TrialUnlockUtil.SetButtonOnClick(btn, OnOK);
  }

  GameObject ChangeTexture(string sub_root_name, string tgt_name, UnityEngine.Sprite p_sprite)
  {
    return TrialUnlockUtil.ChangeImageSprite(m_UI, sub_root_name, tgt_name, p_sprite);
  }


  void Init(System.Action <bool> p_callback)
  {
    m_Callback = p_callback;
  }

  void OnCancel()
  {
    m_CloseReq = true;
    m_ResultOK = false;
  }
  void OnOK()
  {
    m_CloseReq = true;
    m_ResultOK = true;
  }

  void Update()
  {
    switch (m_Mode) {
      case eMode.In: // フェードインアニメ中.
        if (TrialUnlockUtil.IsAnimEnd(m_Anim) == true) {

          // Clearing here discards any button press made during the fade-in.
          m_CloseReq = false;
          m_ResultOK = false;

          m_Mode = eMode.Wait;

          m_ClickCnt = 0;
        }
        break;

      case eMode.Wait: // 入力待ち.

        if (Input.GetMouseButtonUp(0) == true) {
          m_ClickCnt ++;
          // Two releases anywhere close the dialog; without an OK press the result stays false.
          if (m_ClickCnt >= 2) {
            m_CloseReq = true;
          }
        }

        if (m_CloseReq == true) {
          m_Mode = eMode.Out;
          m_FltCnt = 0.3f;
        }
        break;

      

      case eMode.Out: // 出て行くアニメ中または終了.

        // Unscaled time keeps the 0.3-second delay running even when the game's time scale is
        // zero.
        m_FltCnt -= Time.unscaledDeltaTime;
        if (m_FltCnt <= 0.0f) {

          if (m_Callback != null) {
            m_Callback(m_ResultOK);
          }

          m_Mode = eMode.End;

          Destroy(m_UI);

          Destroy(gameObject);

        }

        break;
    }
  }

}
