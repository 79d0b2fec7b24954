/*
 * Turns left mouse button input into one gesture result per call to Exec, which the caller makes
 * each frame after Init. A press starts a touch. A short, nearly still press becomes SingleTap
 * once the wait ends, or DoubleTap if a second press comes within 0.2 s. Other releases give
 * Release or Swipe, and while the button is held Exec reports DragStop or DragMove.
 */
using UnityEngine;

public class MouseInput : MonoBehaviour {

	public enum ETapState
	{
		Wait,
		Touch,
		WaitSecond,
	}
	
	private ETapState mState;
	private Vector2 mMousePos;
	private Vector2 mMousePosPrev;
	private Vector2 mMouseDeltaPos;
	
	private Vector2 mMouseTouchStartPos;
	
	public bool singleTapWait = true;
	private float mDoubleWaitSec = 0.2f;
	
	private Vector2 mPosLastDown;
	
	private float mCntInput;
	
	private float mSwipeSpd;
	
	private float mMouseMoveLen;
	
	private float m_MouseStopRad;

	private Vector2 m_MouseDeltaPosSwipe;
	private float m_SwipeCnt;

	private bool mInit;

	public void ResetState()
	{
		mState = ETapState.Wait;
	}
	
	/// <summary>
	/// Enters Touch with no tap window, so the current press ends as Release or Swipe and drags are
	/// reported at once.
	/// </summary>
	public void SetDoubleNonCheck()
	{
		mCntInput = 0f;
		mState = ETapState.Touch;
	}

	public Vector2 GetDeltaPos()
	{
		return mMouseDeltaPos;
	}
	
	public Vector2 GetDeltaPosSwipe()
	{
		return m_MouseDeltaPosSwipe;
	}

	public Vector2 GetMouseDownPos()
	{
		return mPosLastDown;
	}
	
	public Vector2 GetMouseDownScreenPos()
	{
		Vector2 ret = mPosLastDown;
		ret.y = Screen.height - ret.y;
		
		return ret;
	}

	public void Init()
	{
		// The swipe threshold is the screen diagonal per second: 1920x1080 gives about 2203 px/s,
		// about 37 px in one frame at 60 fps. The stop radius uses integer division, so 1080 gives
		// 108.
		mSwipeSpd = Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height) * 1.0f;
		mState = ETapState.Wait;
		mInit = true;

		m_MouseStopRad = Screen.height / 10;
	}
	
	public enum eResult
	{
		Start,
		SingleTap,
		DoubleTap,
		DragMove,
		DragStop,
		Release,
		Swipe,
		None
	}

	public eResult Exec()
	{
		eResult result = eResult.None;
		
		mMouseDeltaPos = Vector3.zero;

		if(mInit)
		{
			switch(mState)
			{
				case ETapState.Wait:
					if(Input.GetMouseButtonDown(0))
					{
						mCntInput = mDoubleWaitSec;
						
						mState = ETapState.Touch;
						
						result = eResult.Start;
						
						mMousePos = Input.mousePosition;
						mMousePosPrev = mMousePos;
						mMouseTouchStartPos = mMousePos;
						
						mMouseMoveLen = 0f;

						m_SwipeCnt = 0f;
					}
					break;
					
				case ETapState.Touch:

					var vel = 0f;

					mMousePosPrev = mMousePos;
					mMousePos = Input.mousePosition;

					mMouseDeltaPos = mMousePos - mMousePosPrev;

					mMouseMoveLen += mMouseDeltaPos.magnitude;

					if(!Input.GetMouseButton(0) || Input.GetMouseButtonUp(0))
					{
						// A tap needs release within the 0.2 s window and a total path under 5% of
						// screen width, 64 px on a 1280-wide screen.
						if(mCntInput > 0.0f && 
						   mMouseMoveLen < Screen.width * 0.05f)
						{
							mCntInput = mDoubleWaitSec;
							mState = ETapState.WaitSecond;
							break;
						}else
						{
							result = eResult.Release;

							vel = mMouseDeltaPos.magnitude / Time.deltaTime;
							// Swipe if the final frame was fast or a fast move happened in the
							// last 0.15 s.
							if(vel > mSwipeSpd || m_SwipeCnt > 0f)
							{
								result = eResult.Swipe;
							}
							mState = ETapState.Wait;
						}
					}else
					{
						vel = mMouseDeltaPos.magnitude / Time.deltaTime;
						if(vel > mSwipeSpd)
						{
							m_MouseDeltaPosSwipe = mMouseDeltaPos;
							m_SwipeCnt = 0.15f;
						}else if(m_SwipeCnt > 0f)
						{
							m_SwipeCnt -= Time.deltaTime;
						}
						
						var check = true;
						// With singleTapWait, drag results are held back during the tap window so
						// a quick tap is not reported as a drag.
						if(singleTapWait && mCntInput > 0f)
						{
							check = false;
						}
						
						if(check)
						{
							Vector2 delta = mMousePos - mMouseTouchStartPos;
							if(delta.magnitude < m_MouseStopRad)
							{
								result = eResult.DragStop;
							}else
							{
								// Past the stop radius, a still frame re-anchors the start point,
								// so the radius check applies again from there.
								if(mMouseDeltaPos.magnitude <= 0.0001f)
								{
									mMouseTouchStartPos = mMousePos;
									
									result = eResult.DragStop;
								}else
								{
									result = eResult.DragMove;
								}
							}
						}
					}
					if(mCntInput > 0.0f)
					{
						mCntInput -= Time.deltaTime;
					}
					break;
					
				case ETapState.WaitSecond:
					if(mCntInput > 0.0f)
					{
						// The second press is consumed here and does not start a new touch, since
						// GetMouseButtonDown is true only on the press frame.
						if(Input.GetMouseButtonDown(0))
						{
							result = eResult.DoubleTap;
							mState = ETapState.Wait;
						}
						else
						{
							mCntInput -= Time.deltaTime;
						}
					}else
					{
						result = eResult.SingleTap;
						mState = ETapState.Wait;
					}
					break;
			}
		}
		
		if(Input.GetMouseButtonDown(0) || Input.GetMouseButton(0))
		{
			mPosLastDown.x = Input.mousePosition.x;
			mPosLastDown.y = Input.mousePosition.y;
		}
		
		return result;
	}
}
