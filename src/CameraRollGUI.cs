/*
 * Draws a full-width strip that slides up from below the bottom screen edge, with a square pointer
 * on it that follows a horizontal position and grows slightly under the mouse. Init sizes
 * everything from the screen and must run before SetAppearFlag, which derives the slide speed from
 * the strip height. Update moves the strip through its Out, OutToIn, In and InToOut states. OnGUI
 * keeps the pointer on the strip's y and clamps it between two end margins before drawing.
 */
using UnityEngine;

public class CameraRollGUI : MonoBehaviour {
	
	public Texture texture;
	Rect mRect;
	Rect mRectBase;
	Rect mUV;
	Rect mRectPointer;
	Rect mRectPointerView;
	Rect mUVPointer;
	float mAppearSec;
	float mMoveSpd;
	bool mAppear;
	bool mInit;
	eBtnState mState;
	
	float mEndLeft      = 0.0f;
	float mEndRight     = 0.0f;
	/// <summary>
	/// Fraction of the strip width kept free at each end for the pointer centre; Init lowers it on
	/// screens 768 or more pixels tall.
	/// </summary>
	float mEndRatio     = 0.06875f;
	
	enum eBtnState
	{
		Out  = 0,
		OutToIn,
		In,
		InToOut,
	}
	
	public void SetAppearFlag( bool flag, float appearSec )
	{
		mAppear    = flag;
		mAppearSec = appearSec;
		// The speed makes a full slide take appearSec seconds; before Init the height is 0, so the
		// strip would not move.
		mMoveSpd   = mRect.height / mAppearSec;
	}
	
	public bool CheckIn()
	{
		return mState == eBtnState.In;
	}
	
	public bool CheckRectIn( Vector2 tapPos )
	{
		return mRectBase.Contains( tapPos );
	}
	
	public void SetMousePos( Vector2 pos )
	{
		// Only centres the pointer on x; the clamp to the end margins is applied later in OnGUI.
		mRectPointer.x = pos.x - mRectPointer.width * 0.5f;
	}
	
	public void Init()
	{
		float ratio = 0.20f;
		// Tall screens use a thinner strip; for example 1024x768 gives a 76.8-pixel strip with
		// pointer centre limits at x 46.4 and 977.6.
		if( Screen.height >= 768 ){
			ratio     = 0.10f;
			mEndRatio = 0.0453125f;
		}
		
		mState         = eBtnState.Out;
		mRect.width    = Screen.width;
		mRect.height   = Screen.height * ratio;
		mRect.x        = 0;
		mRect.y        = Screen.height;
		// mRect starts just below the screen, while mRectBase is its resting place and stays the
		// hit area for CheckRectIn even while hidden.
		mRectBase      = mRect;
		mRectBase.y    = Screen.height - mRect.height;
		
		mUV.x          = 0.0f;
		mUV.y          = 0.000f + (384.0f/1024.0f);
		mUV.width      = 640.0f/1024.0f;
		mUV.height     = 60.0f/1024.0f;
		
		// pos
		mRectPointer.width  = mRect.height;
		mRectPointer.height = mRect.height;
		mRectPointer.x      = (Screen.width - mRectPointer.width) * 0.5f;
		mRectPointer.y      = mRect.y;
		
		mRectPointerView.width  = mRectPointer.width;
		mRectPointerView.height = mRectPointer.height;
		mRectPointerView.x      = mRectPointer.x;
		mRectPointerView.y      = mRectPointer.y;
		// uv
		mUVPointer.x        = 512.0f/1024.0f;
		mUVPointer.y        = 512.0f/1024.0f;
		mUVPointer.width    = 128.0f/1024.0f;
		mUVPointer.height   = 128.0f/1024.0f;
		
		mEndLeft  = mRect.x + mRect.width * mEndRatio;
		mEndRight = mRect.x + mRect.width - (mRect.width * mEndRatio);

		mAppear = false;
		mInit = true;
	}
	
	// Update is called once per frame
	void Update () {
		
		if( mInit == false ){ 
			return;
		}
		
		switch (mState)
		{
		case eBtnState.OutToIn:
			float toPosY = Screen.height - mRect.height;
			if (mRect.y <= toPosY){
				mRect.y = toPosY;
				mState = eBtnState.In;
			}
			else
			{
				mRect.y -= mMoveSpd * Time.deltaTime;
				// Clearing the flag mid-slide reverses the direction on the next frame.
				if( mAppear == false ){
					mState = eBtnState.InToOut;
				}else{
					if( mRectPointer.Contains( GetMousePos() ) ){
						// Moving halfway each frame eases the drawn pointer toward 105% size on
						// hover and back otherwise; height follows width to keep it square.
						mRectPointerView.width  = Mathf.Lerp( mRectPointerView.width, mRectPointer.width * 1.05f, 0.5f );
					}else{
						mRectPointerView.width  = Mathf.Lerp( mRectPointerView.width, mRectPointer.width, 0.5f );
					}
					mRectPointerView.height = mRectPointerView.width;
				}
			}
			break;
		case eBtnState.In:
			if( mAppear == false ){
				mState = eBtnState.InToOut;
			}else{
				if( mRectPointer.Contains( GetMousePos() ) ){
					mRectPointerView.width  = Mathf.Lerp( mRectPointerView.width, mRectPointer.width * 1.05f, 0.5f );
				}else{
					mRectPointerView.width  = Mathf.Lerp( mRectPointerView.width, mRectPointer.width, 0.5f );
				}
				mRectPointerView.height = mRectPointerView.width;
			}
			break;
		case eBtnState.InToOut:
			if( mRect.y >= Screen.height )
			{
				mRect.y = Screen.height;
				mState  = eBtnState.Out;
			}
			else{
				mRect.y += mMoveSpd * Time.deltaTime;
				
				if (mAppear == true){
					mState = eBtnState.OutToIn;
				}
			}
			break;
		case eBtnState.Out:
			if( mAppear == true ){
				mState = eBtnState.OutToIn;
			}
			break;
		}
	}
	
	void OnGUI(){
		if( mInit == false ){ 
			return;
		}	
		
		// OnGUI runs for several events per frame, so drawing only on Repaint draws once.
		if (Event.current.type == EventType.Repaint){
			if( mState != eBtnState.Out ){
				
				Graphics.DrawTexture( mRect, texture, mUV, 0, 0, 0, 0 );
				
				if( mRectPointer.y != mRect.y ){
					mRectPointer.y = mRect.y;
				}
				float centerX = mRectPointer.x + (mRectPointer.width * 0.5f);
				if( centerX < mEndLeft) {
					mRectPointer.x = mEndLeft - ( mRectPointer.width * 0.5f );
				}
				if( centerX > mEndRight ) {
					mRectPointer.x = mEndRight - ( mRectPointer.width * 0.5f );
				}
				// The view rect is centred on the pointer so the hover growth expands around its
				// middle.
				mRectPointerView.x = mRectPointer.x + mRectPointer.width/2 - mRectPointerView.width/2;
				mRectPointerView.y = mRectPointer.y + mRectPointer.height/2 - mRectPointerView.height/2;
						
				Graphics.DrawTexture( mRectPointerView, texture, mUVPointer, 0, 0, 0, 0 );
			}
		}
	}
	
	Vector2 GetMousePos(){
		Vector2 mousePos = Input.mousePosition;
		mousePos.y = Screen.height - mousePos.y;
		
		return mousePos;
	}
	
}
