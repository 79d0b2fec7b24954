using UnityEngine;

public class StartMenu_Title : MonoBehaviour {

  //---------------------------------------------------
  //	public メンバ変数.
  //---------------------------------------------------
  public Texture texture;
  public Texture textureJP;
  public Texture copyrightTex; // 版権テクスチャ.

  public SEPlayer sePlayer;
  public int seIdx;

  public float	moveSec = 0.25f;	// 移動時間.

  //---------------------------------------------------
  //	private メンバ変数.
  //---------------------------------------------------

  enum eStartMenuBG_State {
    Out,
    In,
    Move,
  }
  eStartMenuBG_State mState = eStartMenuBG_State.Out;
  /// <summary>
  /// State before the current Move, used to pick which resting state Move ends in.
  /// </summary>
  eStartMenuBG_State mStatePrev = eStartMenuBG_State.Out;

  Rect	m_Rect;

  Rect m_RectCopyright;


  Vector2 mPosStart;
  Vector2 mPosTgt;
  float mPosBaseX;

  float	mCnt;		// 時間管理カウント.

  bool mAppearFlag = false; // 現れるフラグ.



  //---------------------------------------------------
  //	public メンバ関数.
  //---------------------------------------------------

  //! 現れる設定.
  public void SetAppearFlag(bool flag)
  {
    mAppearFlag = flag;
  }

  public void SetAdCorrect() {
    // Adds to the current offset, so each call shifts the image down by one more ad height.
    m_Rect.y += AdUtil.GetAdHeight();
  }

  // 動いているかどうか.
  public bool CheckMove()
  {
    return (mState == eStartMenuBG_State.Move);
  }





  //---------------------------------------------------
  //	private メンバ関数.
  //---------------------------------------------------
  void Awake()
  {
    m_Rect.width = Screen.width;
    m_Rect.height = Screen.height;

    // Example with a 1000-pixel-wide screen: the shown x is -100 and the hidden x is -1100, a full
    // screen width further left, so the image starts off-screen.
    mPosBaseX = -(Screen.width * 0.1f);
    m_Rect.y = -(Screen.height * 0.3f);

    m_Rect.x = mPosBaseX - Screen.width;


    float ofs = 10.0f;
    m_RectCopyright.width = Screen.width * 0.15f;
    m_RectCopyright.height = m_RectCopyright.width * 0.25f;

    m_RectCopyright.x = Screen.width - m_RectCopyright.width - ofs;
    m_RectCopyright.y = Screen.height - m_RectCopyright.height - ofs;

    if (textureJP == null) {
      textureJP = texture;
    }

    mState = eStartMenuBG_State.Out;
  }

  void Update()
  {
    switch (mState) {
      case eStartMenuBG_State.Out:

        if (mAppearFlag == true) {
          mPosStart.x = m_Rect.x;
          mPosTgt.x = mPosBaseX;
          mCnt = 0.0f;

          mStatePrev = mState;
          mState = eStartMenuBG_State.Move;

          if (sePlayer) {
            if (Random.value > 0.5f) {
              seIdx = 0;
            }
            else {
              seIdx = 1;
            }
            sePlayer.Play(seIdx);
          }
        }
        break;

      case eStartMenuBG_State.In:

        if (mAppearFlag == false) {
          mPosStart.x = m_Rect.x;
          mPosTgt.x = mPosBaseX - Screen.width;
          mCnt = 0.0f;

          mStatePrev = mState;
          mState = eStartMenuBG_State.Move;

        }
        break;

      case eStartMenuBG_State.Move:

        // Flag changes are not checked during Move; they take effect once the slide reaches its
        // resting state.
        if (mCnt > moveSec) {
          m_Rect.x = mPosTgt.x;

          if (mStatePrev == eStartMenuBG_State.In) {
            mStatePrev = mState;
            mState = eStartMenuBG_State.Out;
          }else{
            mStatePrev = mState;
            mState = eStartMenuBG_State.In;
          }
        } else {
          // 位置の計算.
          m_Rect.x = Mathf.Lerp(mPosStart.x, mPosTgt.x, mCnt / moveSec);

          mCnt += Time.deltaTime;
        }
        break;
    }
  }

  void OnGUI()
  {
    GUI.depth = 100;

    if (mState != eStartMenuBG_State.Out) {
      if (Application.systemLanguage == SystemLanguage.Japanese) {
        GUI.DrawTexture(m_Rect, textureJP, ScaleMode.ScaleToFit);

      } else {
        GUI.DrawTexture(m_Rect, texture, ScaleMode.ScaleToFit);

      }


    }

    // 版権用.
    if (copyrightTex) {
      GUI.DrawTexture(m_RectCopyright, copyrightTex, ScaleMode.ScaleToFit);
    }

  }
}
