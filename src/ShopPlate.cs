/*
 * A GUI shop button that slides sideways on and off screen, grows a little under the mouse, and
 * draws one corner badge taken from the same texture atlas. Init must run first. It sizes the
 * plate from screen-relative ratios, places it on or off screen according to the appear flag, and
 * builds the pressed and view rectangles and the badge UV rects. Update runs an Out/In/MoveAnim
 * state machine driven by m_InFlag and keeps the hit rectangle m_Rect in line with the drawn
 * m_RectView. OnGUI draws the plate and its badge in either the pressed rectangle or the view
 * rectangle.
 */
using UnityEngine;

public class ShopPlate : MonoBehaviour {
	public float sizeRatioX  = 0.5f;
	public float aspectRatio = 0.25f;
	public Texture texture;  // テクスチャ
	public Rect    uvInfo;   // 使用するテクスチャのUV情報
	public AudioSource		audioSource;
	public float posRatioX;
	public float posRatioY;
	public float moveSec = 0.25f;	// 動きにかかる時間.
	private enum eState {
		Out,
		In,
		MoveAnim
	}

	public ShopDefine.eProductID btnIdx = ShopDefine.eProductID.End;
	private eState		m_State;		// 状態.
	private eState		m_StatePrev;	// 一つ前の状態.
	private Rect		m_Rect;			// Rect.
	private Rect		m_RectPush;
	private Rect		m_RectView;
	private Rect		m_UVLock;
	private Rect		m_UVRemoveAds;
	private Rect		m_UVSoldOut;
	private Rect		m_UVTrialUnlocked;
	private Vector2		m_PosSet;		// 位置セット.
	private Vector2 	m_PosStart;		// 動きのスタート位置.
	private Vector2 	m_PosTgt;		// 動きの目標位置.
	private float		m_Cnt;			// 動き用カウンタ.
	private float		m_CntPush;		// プッシュ動き用カウンタ.
	private bool		m_Push;			// プッシュ.
	private bool		m_InFlag;		// IN状態にするフラグ.
	private bool		m_AdRemoveMarkFlag=true;
	private bool		m_SoldOut;
	private bool		m_TrialUnlockFlag;	// トライアル解除購入.
	private float		m_AdCorrectY;		// 広告補正.

	// プッシュ.
	public void SetPush(){
		if(audioSource){
			audioSource.Play();
		}
		m_Push = true;
		// The pressed look lasts about 0.3 seconds. OnGUI counts this down only in repaint events
		// and clears m_Push once the count drops below zero.
		m_CntPush = 0.3f;
	}
	// 移動セット.
	public void SetAppearFlag( bool flag ){
		m_InFlag = flag;
	}

	public void SetAdRemoveMarkFlag( bool flag ) {
		m_AdRemoveMarkFlag = flag;
		// Whatever flag is passed, m_AdRemoveMarkFlag ends up false, so OnGUI then chooses between
		// the trial-unlocked badge and the lock badge.
		m_AdRemoveMarkFlag = false;		// お試し削除.
	}

	// 広告補正セット.
	public void SetAdCorrect(){
		// The offset is only applied inside Init, so this must be called before Init to move the
		// plate.
		m_AdCorrectY = AdUtil.GetAdHeight();
	}

	// 売り切れセット.
	public void SetSoldOut(){
		m_SoldOut = true;
	}

	// 移動中か？.
	public bool IsMove(){
		return m_State == eState.MoveAnim;
	}

	// 矩形内に座標が含まれているか？.
	public bool CheckRectIn( Vector2 pos ){
		// m_Rect is in GUI coordinates with the origin at the top left, so callers must flip the
		// mouse Y first, as GetMousePos does.
		return m_Rect.Contains(pos);
	}

	// 売り切れか？.
	public bool IsSoldOut(){
		return m_SoldOut;
	}

	public void SetTrialUnlock( bool flag ) {
		m_TrialUnlockFlag = flag;
	}

	// Use this for initialization.
	public void Init () {
		// 大きさと位置セット.
		m_Rect.width  = Screen.width  * sizeRatioX;
		// Height follows width, so the plate keeps its shape on any screen. With the defaults on a
		// 1080-wide screen the plate is 540 by 135.
		m_Rect.height = m_Rect.width * aspectRatio;
		m_PosSet.x    = Screen.width  * posRatioX;
		m_PosSet.y    = Screen.height * posRatioY + m_AdCorrectY;
		if( m_InFlag ){
			m_Rect.x = m_PosSet.x;
			m_State  = eState.In;
		}
		else{
			// In the Out state the plate is parked exactly one screen width to the right of its
			// set position.
			m_Rect.x = m_PosSet.x + Screen.width;
			m_State  = eState.Out;
		}
		m_Rect.y = m_PosSet.y;

		// プッシュ用Rect.
		float pushCenterX = Screen.width  * posRatioX + m_Rect.width  * 0.5f;
		float pushCenterY = Screen.height * posRatioY + m_Rect.height * 0.5f;
		m_RectPush.width  = m_Rect.width  * 0.9f;
		m_RectPush.height = m_Rect.height * 0.9f;
		// The pressed rectangle is 90% of the plate size and centred on the plate's home position,
		// not its current x. A 540x135 plate gives 486x121.5, inset by 27 and 6.75.
		m_RectPush.x      = pushCenterX - m_RectPush.width  * 0.5f;
		m_RectPush.y      = pushCenterY - m_RectPush.height * 0.5f + m_AdCorrectY;

		// 表示用Rect.
		m_RectView.width  = m_Rect.width;
		m_RectView.height = m_Rect.height;
		m_RectView.x      = m_Rect.x;
		m_RectView.y      = m_Rect.y;


		// 右下のロックUV.
		m_UVRemoveAds.x      = 0.75f;
		m_UVRemoveAds.y      = 0.5f;
		m_UVRemoveAds.width  = 0.25f;
		m_UVRemoveAds.height = 0.125f;
		m_UVLock = m_UVRemoveAds;
		m_UVLock.y -= 0.125f;
		m_UVTrialUnlocked = m_UVLock;
		m_UVTrialUnlocked.y -= 0.125f;

		m_UVSoldOut.x      = 0.500f;
		m_UVSoldOut.y      = 0.565f;
		m_UVSoldOut.width  = 0.125f;
		m_UVSoldOut.height = 0.03125f;

		m_Push = false;
	}
	
	// Update is called once per frame.
	void Update () {
		switch( m_State ){
		case eState.Out:
			if( m_InFlag ){
				// スタート位置.
				m_PosStart.x = m_RectView.x;
				// 目標位置.
				m_PosTgt.x = m_PosSet.x;
				// 状態遷移.
				m_Cnt = 0.0f;
				m_StatePrev = m_State;
				m_State = eState.MoveAnim;
				// フラグオフ.
				m_Push = false;
			}
			break;
		case eState.In:
			if( !m_InFlag ){
				// スタート位置.
				m_PosStart.x = m_RectView.x;
				// 目標位置.
				m_PosTgt.x = Screen.width + m_PosSet.x;
				// 状態遷移.
				m_Cnt        = 0.0f;
				m_StatePrev  = m_State;
				m_State      = eState.MoveAnim;
				// フラグオフ.
				m_Push = false;
			}
			// マウス位置取得.
			Vector2 pos = GetMousePos();
			// スムーズ具合.
			float smoothRate = 0.8f;
			// 表示Rect.
			if( CheckRectIn(pos) ){
				// The hover target is 5% wider, for example 540 becomes 567.
				m_RectView.width = Mathf.Lerp( m_RectView.width, m_Rect.width*1.05f, smoothRate );
				}
			else{
				m_RectView.width = Mathf.Lerp( m_RectView.width, m_Rect.width, smoothRate );
			}
			m_RectView.height = m_RectView.width * aspectRatio;
			m_RectView.x = m_Rect.x + (m_Rect.width  / 2.0f) - (m_RectView.width  / 2.0f );
			// The view rect is re-centred on the unscaled hit rect, so growth spreads evenly on
			// all sides while clicks still test the original size.
			m_RectView.y = m_Rect.y + (m_Rect.height / 2.0f) - (m_RectView.height / 2.0f );
			break;
		case eState.MoveAnim:
			// 進行状況を見て表示位置計算.
			if( m_Cnt > moveSec ){
				m_RectView.x = m_PosTgt.x;
				// 一つ前の状態が「アウト」の場合、次は「イン」に行く.
				if( m_StatePrev == eState.Out ){
					m_StatePrev = m_State;
					m_State     = eState.In;
				} else {
					m_StatePrev = m_State;
					m_State     = eState.Out;				
				}
			}
			else{
				// This is a linear slide over moveSec. With moveSec 0.25 and m_Cnt 0.1, the plate
				// is 40% of the way there.
				m_RectView.x = Mathf.Lerp( m_PosStart.x, m_PosTgt.x, m_Cnt / moveSec );
				m_Cnt += Time.deltaTime;
			}
			// ヒットチェック用Rect.
			m_Rect.x = m_RectView.x;
			break;
		}
	}

	void OnGUI(){
		GUI.depth = 10;
		// Nothing is drawn in Out. The plate is visible during MoveAnim and In.
		if( m_State != eState.Out ){
			if( m_Push ){
				GUI.DrawTextureWithTexCoords( m_RectPush, texture, uvInfo );
				// Badge priority is sold-out first, then ad-removal, then trial-unlocked, then
				// lock.
				if( m_SoldOut ) {
					GUI.DrawTextureWithTexCoords( CalcRectSoldOut(m_RectPush), texture, m_UVSoldOut );
				} else {
					if( m_AdRemoveMarkFlag ){
						// 広告消し購入.
						GUI.DrawTextureWithTexCoords( CalcRectLock(m_RectPush), texture, m_UVRemoveAds );
					}
					else{
						if( m_TrialUnlockFlag ){
							// トライアル解除購入.
							GUI.DrawTextureWithTexCoords( CalcRectLock(m_RectPush), texture, m_UVTrialUnlocked );
						}
						else{
							// 通常購入.
							GUI.DrawTextureWithTexCoords( CalcRectLock(m_RectPush), texture, m_UVLock );
						}
					}
				}
				if( m_CntPush < 0.0f ){
					m_Push = false;
				}
				// Counted down once a frame, in the repaint pass.
				if( Event.current.type == EventType.Repaint ){
					m_CntPush -= Time.deltaTime;
				}
			}
			else{
				GUI.DrawTextureWithTexCoords( m_RectView, texture, uvInfo );
				if( m_SoldOut ) {
					GUI.DrawTextureWithTexCoords( CalcRectSoldOut(m_RectView), texture, m_UVSoldOut );
				} else {
					if( m_AdRemoveMarkFlag ){
						GUI.DrawTextureWithTexCoords( CalcRectLock(m_RectView), texture, m_UVRemoveAds );
					}
					else{
						if( m_TrialUnlockFlag ){
							// トライアル解除購入.
							GUI.DrawTextureWithTexCoords( CalcRectLock(m_RectView), texture, m_UVTrialUnlocked );
						}
						else{
							// 通常購入.
							GUI.DrawTextureWithTexCoords( CalcRectLock(m_RectView), texture, m_UVLock );
						}
					}
				}
			}
		}
	}

	// マウス座標取得
	Vector2 GetMousePos(){
		Vector2 mousePos = Input.mousePosition;
		// Input.mousePosition has its origin at the bottom left, while GUI rects use the top left,
		// so Y is flipped.
		mousePos.y = Screen.height - mousePos.y;
		return mousePos;
	}

	// 売り切れRect計算.
	Rect CalcRectSoldOut( Rect plateRect ){
		Rect r = new Rect();
		// The sold-out badge sits at fixed fractions of the plate and is a quarter of its width. A
		// 540x135 plate at (0,0) gives a badge at (358.6, 58.0) sized 135 by 33.75.
		r.x      = plateRect.x + (plateRect.width  * 0.6640625f);
		r.y      = plateRect.y + (plateRect.height * 0.4296875f);
		r.width  = plateRect.width * 0.25f;
		r.height = r.width * aspectRatio;
		return r;
	}

	// ロックRect計算.
	Rect CalcRectLock( Rect plateRect ){
		Rect r     = plateRect;
		// The lock badge covers the right half of the plate at full height.
		r.x       += r.width * 0.5f;
		r.width   *= 0.5f;
		return r;
	}
}
