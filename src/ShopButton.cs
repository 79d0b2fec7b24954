/*
 * Draws one shop button and its text label from sub-rectangles of a single texture, slides it in
 * and out from the right, and reports hits. Init works out size and resting position from the
 * screen size and starts In or Out according to any earlier SetAppearFlag call. After that,
 * SetAppearFlag drives a slide over moveSec, hovering swells the drawn rectangle, and SetPush
 * plays a sound and shows the pressed image for 0.3 s. m_Rect is the hit area and follows the
 * button during slides, while m_RectView is what gets drawn.
 */
using UnityEngine;

public class ShopButton : MonoBehaviour {
	
	public enum eType {
		
		Buy = 0,
		Cancel,
		SoldOut,
		None,
	}
	
	// const
	public Texture    texture;
	public AudioSource audioSource;

	public float posRatioX;	// 初期表示位置

	public float sizeRatioX = 0.5f;
	public float aspectRatio = 0.25f;

	public float moveSec = 0.25f;	// 移動させる時間

	/// <summary>
	/// Texture sub-rectangle for the normal look; uvInfoPush is used while the pressed look lasts.
	/// </summary>
	public Rect uvInfo;		// 基本状態
	public Rect uvInfoPush;	// 押したとき
	
	// btntype
	public eType btnType = eType.None;
	
	// 状態管理
	private enum eState {
		
		Out = 0,
		In,
		
		MoveAnim,
	}
	
	private eState m_State;
	private eState m_StatePrev;	// anim前に行っていた状態を保存する


	private Rect  m_Rect;
	private Rect  m_RectText;

	/// <summary>
	/// Drawn rectangles; they differ from m_Rect and m_RectText while hovered.
	/// </summary>
	private Rect  m_RectView;
	private Rect  m_RectTextView;

	private Rect  m_UVText;

	// 画面のどこから
	private Vector2 m_PosSet;

	// 開始地点
	private Vector2 m_PosStart;
	// 最終目標
	private Vector2 m_PosTgt;

	private float m_Cnt;

	// push制御
	private float m_CntPush;

	/// <summary>
	/// True while the pressed image shows; m_CntPush counts its remaining time down during
	/// repaints.
	/// </summary>
	private bool m_Push;
	
	
	private bool m_InFlag;
	
	/// <summary>
	/// In/Out指定
	/// </summary>
	/// <param name="flag">If set to <c>true</c> flag.</param>
	public void SetAppearFlag( bool flag ){

		m_InFlag = flag;
	}

	/// <summary>
	/// 押した
	/// </summary>
	public void SetPush(){
		
		if( audioSource ){
			
			audioSource.Play();
		}
		
		m_Push = true;
		// Pressed image lasts 0.3 s, counted down in OnGUI.
		m_CntPush = 0.3f;
	}

	/// <summary>
	/// Btnが動いてるかどうか
	/// </summary>
	/// <returns><c>true</c>, if move was checked, <c>false</c> otherwise.</returns>
	public bool CheckMove(){

		return m_State == eState.MoveAnim;
	}
	
	/// <summary>
	/// 押された位置が当たり判定の領域か
	/// </summary>
	/// <returns><c>true</c>, if push was checked, <c>false</c> otherwise.</returns>
	public bool CheckRectIn( Vector2 pos ){
		
		// Uses m_Rect, which keeps the base size, so hovering never changes the hit area.
		return m_Rect.Contains( pos );
	}
	
	#region UnityFunc
	/// <summary>
	/// 初期化
	/// </summary>
	public void Init(){

		// 位置、サイズ情報の設定
		m_Rect.width  = Screen.width * sizeRatioX;
		// Width is a share of screen width and height follows aspectRatio: at 640 wide with 0.5
		// and 0.25, the button is 320 by 80.
		m_Rect.height = m_Rect.width * aspectRatio;

		m_PosSet.x = Screen.width * posRatioX;
		
		int bottom_margin = 50;

		// Margin is 50 by default, 90 from 1024x768 and 100 from 960x640; the larger size is
		// tested first, so it wins.
		if( Screen.width >= 1024 && Screen.height >= 768){

			bottom_margin = 90;
		}
		else if( Screen.width >= 960 && Screen.height >= 640 ){

			bottom_margin = 100;
		}

		// Worked: 960x640 with sizeRatioX 0.5 gives 480 by 120 and margin 100, so y = 640 - 220 =
		// 420, then minus 2 * 2 gives 416.
		m_PosSet.y = Screen.height - ( bottom_margin + m_Rect.height );

		// 微調整
		m_PosSet.y -= 2.0f * ( Screen.height / 320.0f );


		// 適用
		if( m_InFlag ){
			
			m_Rect.x = m_PosSet.x;
			
			m_State = eState.In;
		}
		else{
			
			// Out starts one screen width right of the resting x.
			m_Rect.x = m_PosSet.x + Screen.width;
			
			m_State = eState.Out;
		}
		
		m_Rect.y = m_PosSet.y;


		// 押した際の表示情報
		m_Push = false;



		// テキスト表示情報の設定（ボタン内に表示する）
		m_RectText.width  = Screen.width * 0.125f;
		m_RectText.height = m_RectText.width * aspectRatio;

		// ボタン内に表示するため、ボタン情報から参照する
		m_RectText.x = m_Rect.x + (m_Rect.width - m_RectText.width) * 0.5f;
		m_RectText.y = m_Rect.y + (m_Rect.height - m_RectText.height) * 0.5f;

		m_RectView.width  = m_Rect.width;
		m_RectView.height = m_Rect.height;

		m_RectView.x = m_Rect.x;
		m_RectView.y = m_Rect.y;


		m_RectTextView.width  = m_RectText.width;
		m_RectTextView.height = m_RectText.height;

		m_RectTextView.x = m_RectText.x;
		m_RectTextView.y = m_RectText.y;


		// Each type picks its label's sub-rectangle of the texture; None leaves it empty, and
		// OnGUI skips the label.
		switch( btnType ){
			
		case eType.Buy:
			
			m_UVText.x = 0.5f;
			m_UVText.y = 0.53125f;
			
			m_UVText.width  = 0.125f;
			m_UVText.height = 0.03125f;
			
			break;
			
		case eType.Cancel:
			
			m_UVText.x = 0.5f;
			m_UVText.y = 0.5f;
			
			m_UVText.width  = 0.125f;
			m_UVText.height = 0.03125f;
			
			break;
			
		case eType.SoldOut:
			
			m_UVText.x = 0.5f;
			m_UVText.y = 0.565f;
		
			m_UVText.width  = 0.125f;
			m_UVText.height = 0.03125f;
			
			break;
		}
	}


	/// <summary>
	/// 内部情報の更新
	/// </summary>
	void Update () {
		
		switch( m_State ){
		
		case eState.Out:

			// 外から入る
			if( m_InFlag ){

				// The slide starts from the drawn x.
				m_PosStart.x = m_RectView.x;
				m_PosTgt.x = m_PosSet.x;

				m_Cnt = 0;
				
				m_StatePrev = m_State;
				
				m_State = eState.MoveAnim;

				// Any pressed look left over is cleared when sliding in.
				m_Push = false;
				m_CntPush = 0.0f;
			}

			break;
			
		case eState.In:
			
			// 画面の中から出る
			if( !m_InFlag ){

				m_PosStart.x = m_RectView.x;
				m_PosTgt.x = Screen.width + m_PosSet.x;
				
				m_Cnt = 0;
				
				m_StatePrev = m_State;
				
				m_State = eState.MoveAnim;
			}

			// ボタンが入っている状態の場合
			float interp_ratio = 0.5f;
			
			// Hover eases halfway toward 105% each frame and back to 100% when the pointer leaves;
			// the drawn rectangle is recentred on m_Rect, whose position stays fixed while In.
			if( CheckRectIn( GetMousePos() ) ){

				m_RectView.width = Mathf.Lerp( m_RectView.width, m_Rect.width * 1.05f, interp_ratio );
				m_RectTextView.width = Mathf.Lerp( m_RectTextView.width, m_RectText.width * 1.05f, interp_ratio );
			}
			else{
				
				m_RectView.width = Mathf.Lerp( m_RectView.width, m_Rect.width, interp_ratio );
				m_RectTextView.width = Mathf.Lerp( m_RectTextView.width, m_RectText.width, interp_ratio );
			}

			m_RectView.height = m_RectView.width * aspectRatio;
			
			m_RectView.x = m_Rect.x + ( m_Rect.width / 2.0f ) - ( m_RectView.width / 2.0f );
			m_RectView.y = m_Rect.y + ( m_Rect.height / 2.0f ) - ( m_RectView.height / 2.0f );

			m_RectTextView.height = m_RectTextView.width * aspectRatio;
			
			break;
			
		case eState.MoveAnim:
			
			// Once moveSec has passed, x snaps to the target and the state becomes the opposite of
			// where the slide began.
			if( m_Cnt > moveSec ){
				
				// 終わり
				m_RectView.x = m_PosTgt.x;
				
				// 逆方向に
				if( m_StatePrev == eState.Out ){
					
					m_StatePrev = m_State;
					m_State = eState.In;
				}
				else{
					
					m_StatePrev = m_State;
					m_State = eState.Out;
				}
			}
			else{
				
				m_RectView.x = Mathf.Lerp( m_PosStart.x, m_PosTgt.x, m_Cnt/moveSec );
				
				m_Cnt += Time.smoothDeltaTime;
			}
			
			// Keeps the hit area moving with the button, so CheckRectIn tracks it during the
			// slide.
			m_Rect.x = m_RectView.x;
			
			break;
		}
	}
	
	/// <summary>
	/// 表示領域
	/// </summary>
	void OnGUI(){
		
		// OnGUI runs for several events per frame; drawing and the press countdown happen only on
		// Repaint.
		if( Event.current.type != EventType.Repaint ){

			return;
		}

		// Hidden while fully out, drawn during slides.
		if( m_State == eState.Out ){
			
			return;
		}

		// Btn状態
		if( m_Push ){
			
			Graphics.DrawTexture( m_RectView, texture, uvInfoPush, 0, 0, 0, 0 );
			
			if( m_CntPush <= 0.0f ){
				
				m_Push = false;
			}
			else{
				
				m_CntPush -= Time.smoothDeltaTime;
			}
		}
		else{
			
			Graphics.DrawTexture( m_RectView, texture, uvInfo, 0, 0, 0, 0 );
		}
		
		
		// テキスト
		m_RectTextView.x = m_Rect.x + (m_Rect.width - m_RectTextView.width) * 0.5f;

		if( btnType != eType.None ){

			Graphics.DrawTexture( m_RectTextView, texture, m_UVText, 0, 0, 0, 0 );
        }
	}
	#endregion
	
	#region ExecFunc
	private Vector2 GetMousePos(){
		
		Vector2 pos = (Vector2)Input.mousePosition;
		// Flips y from the bottom-left origin of Input.mousePosition to the top-left origin GUI
		// uses.
		pos.y = Screen.height - pos.y;
		
		return pos;
	}
	#endregion
}
