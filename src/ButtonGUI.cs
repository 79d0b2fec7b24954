/*
 * Animated image button drawn with the immediate-mode GUI. Init fixes a full-size rect around a
 * center point. SetAppearFlag then drives Update's four-state cycle: the drawn rect grows from
 * zero over appearSec, eases toward a hover scale while shown, and shrinks back to zero. OnGUI
 * draws the button in every state but Out, accepts clicks only while fully shown, and may add a
 * notification badge. A click plays sounds and is handed to the next Update, which runs the
 * callback given to Init.
 */
using UnityEngine;

public class ButtonGUI : MonoBehaviour {
	public float appearSec = 0.25f; //表示速度

	/// <summary>
	/// Init and every resize compute height as size times this value, so it must be set before
	/// Init.
	/// </summary>
	public float aspect = 1.0f; //表示比率

	public GUISkin btnSkin; //ボタンのスキン

	public Texture holdTexJP; //ボタンを押しているときに押されたように見せるための画像

	public Texture holdTexEN; //ボタンを押しているときに押されたように見せるための画像
	
	public int btnSkinStyleIdx; //ボタンのスキン

	public int depth = 1; //ボタンの深さ

	/// <summary>
	/// Multiplier on the base size that the In state eases toward while the mouse is over
	/// mRectBase; at 1.1 a 200 px button grows toward 220.
	/// </summary>
	public float focus_scale = 1.1f; //ボタンを選択した時のスケールの変化

	public AudioSource audioSource;
	public SEPlayer sePlayer;

	public int seIdx = 0;

	private Rect mRect; //ボタンを表示するための四角形の領域

	/// <summary>
	/// Fixed at Init and used for hit testing, so hover uses the full-size area even while the
	/// drawn rect is animating or enlarged.
	/// </summary>
	private Rect mRectBase; //最大のサイズになった時の四角形の領域

	private Vector2 mPosCenter; //ボタンを表示する中心座標

	private float mSizeBase; //最大サイズ

	private float mSize; //ボタンのサイズ

	private float mCnt; //基本カウンタ

	private float mHoldCnt; //ボタンを押しているときのカウンタ

	private eBtnState mState; //ボタンの状態

	private bool mAppear; //表示中か

	private bool mInit; //初期化しているか

	private bool mIsBtnHold; //ボタンを押しているか

	/// <summary>
	/// Set by CheckBtn during OnGUI and cleared by the next Update, which runs m_Func there, once
	/// per frame at most.
	/// </summary>
	private bool m_IsExecFunc;
	private System.Action m_Func; //ボタンで実行する処理

	private bool m_NotificationFlag;
	private Texture2D m_NotificationTexture;

	private enum eBtnState //ボタンの状態
	{
		Out,
		OutToIn,
		In,
		InToOut
	}
	
	public void SetAppearFlag(bool flag)
	{
		mAppear = flag;
	}

	/// <summary>
	/// Returns false until Init has run; the test uses GUI coordinates, with y growing downward.
	/// </summary>
	public bool CheckRectIn(Vector2 pos)
	{
		if(mInit)
		{
			return mRectBase.Contains(pos);
		}
		return false;
	}
	
	public bool CheckIn()
	{
		return (mState == eBtnState.In);
	}

	public bool CheckIntoOut()
	{
		return (mState == eBtnState.InToOut);
	}

	public bool CheckOut()
	{
		return (mState == eBtnState.Out);
	}

	/// <summary>
	/// Example: center (400,300), size 200 and aspect 0.5 give a base rect at x 300, y 250,
	/// 200x100. The drawn rect starts collapsed at the center in state Out, so the button stays
	/// hidden until SetAppearFlag(true).
	/// </summary>
	public void Init(Vector2 btnPos, float btnSize, System.Action func)
	{
		mPosCenter = btnPos;
		mSizeBase = btnSize;
		mRectBase.width = mSizeBase;
		mRectBase.height = mSizeBase * aspect;
		mRectBase.x = mPosCenter.x - mSizeBase * 0.5f;
		mRectBase.y = mPosCenter.y - mSizeBase * aspect * 0.5f;
		mSize = 0f;
		mRect.x = mPosCenter.x;
		mRect.y = mPosCenter.y;
		mRect.width = 0f;
		mRect.height = 0f;
		mState = eBtnState.Out;
		mAppear = false;
		mInit = true;
		m_Func = func;
	}

	/// <summary>
	/// The badge image is the normal background of the given custom style; a true request only
	/// takes effect when the skin exists and the index is in range, otherwise the previous flag
	/// stays.
	/// </summary>
	public void SetNotification(bool flag, int style_idx = 6)
	{
		if(flag)
		{
			if(btnSkin != null && 0 <= style_idx && style_idx < btnSkin.customStyles.Length)
			{
				var style = btnSkin.customStyles[style_idx];
				m_NotificationTexture = style.normal.background;
				m_NotificationFlag = true;
			}
		}
		else
		{
			m_NotificationFlag = false;
		}
	}

	void Update()
	{
		if(m_IsExecFunc)
		{
			m_IsExecFunc = false;
			if(m_Func != null)
			{
				m_Func();
			}
			mIsBtnHold = false;
		}

		if(mInit)
		{
			if(mIsBtnHold)
			{
				mHoldCnt += Time.deltaTime;
			}else
			{
				mHoldCnt = 0f;
			}

			switch(mState)
			{
				case eBtnState.Out:
					if(mAppear)
					{
						mCnt = 0f;
						mState = eBtnState.OutToIn;
					}
					break;
				
				case eBtnState.OutToIn:
					// Grows linearly from zero: with appearSec 0.25, mCnt 0.125 gives half of
					// mSizeBase. The switch to In happens on the frame after mCnt passes
					// appearSec, and In eases the last size up to full.
					if(mCnt > appearSec)
					{
						mState = eBtnState.In;
					}else
					{
						mSize = mSizeBase * (mCnt / appearSec);
						mRect.x = mPosCenter.x - mSize * 0.5f;
						mRect.y = mPosCenter.y - mSize * aspect * 0.5f;
						mRect.width = mSize;
						mRect.height = mSize * aspect;
						mCnt += Time.deltaTime;
					}
					break;
				
				case eBtnState.In:
					if(!mAppear)
					{
						mCnt = 0f;
						mState = eBtnState.InToOut;
					}else
					{
						// Eases halfway toward the target each frame, so growing from 200 to 220
						// goes 210, 215, 217.5; the speed depends on frame rate.
						var move = 0.5f;
						if(CheckRectIn(GetMousePos()))
						{
							mSize = Mathf.Lerp(mSize, focus_scale * mSizeBase, move);
						}else
						{
							mSize = Mathf.Lerp(mSize, 1f * mSizeBase, move);
						}
						mRect.x = mPosCenter.x - mSize * 0.5f;
						mRect.y = mPosCenter.y - mSize * aspect * 0.5f;
						mRect.width = mSize;
						mRect.height = mSize * aspect;
					}
					break;
				
				case eBtnState.InToOut:
					if(mCnt > appearSec)
					{
						mState = eBtnState.Out;
					}else
					{
						mSize = mSizeBase * (1f - (mCnt / appearSec));
						mRect.x = mPosCenter.x - mSize * 0.5f;
						mRect.y = mPosCenter.y - mSize * aspect * 0.5f;
						mRect.width = mSize;
						mRect.height = mSize * aspect;
						mCnt += Time.deltaTime;
					}
					break;
			}
		}
	}

	void OnGUI()
	{
		if(!gameObject.activeInHierarchy)
		{
			return;
		}
		
		if(mInit)
		{
			switch(mState)
			{
				case eBtnState.Out:
					break;
				
				// During both transitions the button is drawn only for looks and its click result
				// is ignored, so presses register only in the In state.
				case eBtnState.OutToIn:
					if(btnSkin != null)
					{
						GUI.Button(mRect, string.Empty, 
							btnSkin.customStyles[btnSkinStyleIdx]);
					}
					break;
					
			    case eBtnState.In:
					CheckBtn();
					if(m_NotificationFlag)
					{
						// The badge is half the button height, pushed past the top-right corner:
						// for a 100 px tall rect it is 50x50, starting 45 px left of the right
						// edge and 5 px above the top.
						var notify_sz = mRect.height * 0.5f;
						var notify_h = mRect.height * 0.5f;
						var notify_x = mRect.x + mRect.width - notify_sz * 0.9f;
						var notify_y = mRect.y - notify_h * 0.1f;
						var notify_draw_rect = new Rect(notify_x, notify_y, notify_sz, notify_h);
						GUI.DrawTexture(notify_draw_rect, m_NotificationTexture);
					}
					break;
			
                case eBtnState.InToOut:
					if(btnSkin != null)
					{
						GUI.Button(mRect, string.Empty, 
							btnSkin.customStyles[btnSkinStyleIdx]);
					}
				    break;
					
			}			
		}
	}

	private Vector2 GetMousePos()
	{
		// Input.mousePosition has its origin at the bottom left; flipping y matches the top-left
		// origin of the GUI rects.
		Vector2 pos = Input.mousePosition;
		pos.y = Screen.height - pos.y;
		
		return pos;
	}

	private void CheckBtn()
	{
		if(btnSkin == null)
		{
			return;
		}

		GUI.depth = depth;
		
		if(holdTexJP != null)
        {
			// GUI.Button returns true only on the event where a click completes inside mRect; on
			// every other event the method returns here.
			if( GUI.Button(mRect, string.Empty, btnSkin.customStyles[btnSkinStyleIdx]) )
			{
			}else
			{
				return;
			}
		}else
		{
			if( GUI.Button(mRect, string.Empty, btnSkin.customStyles[btnSkinStyleIdx]) )
			{
			}else
			{
				return;
			}
		}

		if(audioSource)
		{
			audioSource.Play();
		}
		if(sePlayer)
		{
			// Picks sound effect 0 or 1 at random on each click, replacing any seIdx set in the
			// Inspector.
			if(UnityEngine.Random.value > 0.5f)
			{
				seIdx = 0;
			}
			else
			{
				seIdx = 1;
			}
			sePlayer.Play(seIdx);
		}

		m_IsExecFunc = true;
	}
}
