/*
 * Draws one settings row with OnGUI: a plate, a label picked by system language, and an on/off
 * button that mirrors one SceanInfo flag chosen by btnType. The manager drives it through SetPosY
 * and SetFlag_In; Update slides the row in from the right edge when the flag is set and back out
 * when it is cleared, over m_MoveSec. A press that starts inside the button while the row is fully
 * in toggles the flag on release, and the value is written back to SceanInfo. Label and button
 * rectangles are kept relative to the plate and offset by its position when drawn.
 */
using UnityEngine;

public class SettingPlate : MonoBehaviour {
	
	// const
	public Texture texturePlate;
	
	public Texture textureTextJP;
	public Texture textureTextEN;
	
	public Texture textureBtnOff;
	public Texture textureBtnOn;
	
	/// <summary>
	/// Height-to-width ratio shared by the plate and its label; 0.25 makes them four times as wide
	/// as tall.
	/// </summary>
	public float aspectRatio = 0.25f;
	
	public float m_MoveSec = 0.125f;
	
	private Texture m_TextureText;
	private Texture m_TextureBtn;
	
	// 画面サイズの何倍か( ratio )
	private float m_BaseHeightRatio = 0.2f;
	
	
	// 状態制御
	private enum eGUIState {
		
		Out = 0,
		In,
		
		MoveAnim,
	}
	
	private eGUIState m_State;
	/// <summary>
	/// State held before MoveAnim began, so the slide knows which state to end in.
	/// </summary>
	private eGUIState m_StatePrev;
	
	// 各パーツの位置管理
	private Rect m_RectPlate;
	private Rect m_RectText;
	private Rect m_RectBtn;
	/// <summary>
	/// Hit area rebuilt on each CheckPush call from the unscaled button size and the plate's
	/// resting x, not its animated x.
	/// </summary>
	private Rect m_RectBtn_CheckPush;
	/// <summary>
	/// Button rectangle as drawn, grown slightly while hovered; m_RectBtn keeps the base size.
	/// </summary>
	private Rect m_RectBtn_View;
	
	// 動きの源
	private float m_PosX;
	
	// 最終的な表示のずれ幅
	private float m_PosXSet;
	
	// 動くアニメ間の始点・終点
	private float m_PosXStart;
	private float m_PosXTgt;
	
	// Y座標は固定
	private float m_PosY;
	
	// 動きのための時間計算
	private float m_Cnt;
	
	
	// ボタン制御
	public enum eBtnType {
		
		AnimalName = 0,
		HappyAction,
		ScreenSaver,
		TutorialOn,
	}
	
	public eBtnType btnType;
	
	/// <summary>
	/// Current on/off value of the setting this row controls.
	/// </summary>
	private bool m_BtnOn;
	
	private enum eSetting_BtnState {
		
		Wait = 0,
		Pushed,
	}
	
	private eSetting_BtnState m_StateBtn;
	
	
	public AudioSource audioSource;
	
	
	private bool m_FlagIn;
	
	
	/// <summary>
	/// Set by the manager; Update reads it to start the slide in or out.
	/// </summary>
	public void SetFlag_In( bool flag ){
		
		m_FlagIn = flag;
	}
	
	/// <summary>
	/// Vertical offset from the screen centre, added to the centred plate y in OnGUI and CheckPush.
	/// </summary>
	public void SetPosY( float pos_y ){
		
		m_PosY = pos_y;
	}
	
	// Use this for initialization
	void Start () {
		
		// Plate is 20% of screen height and 1/aspectRatio times as wide, centred: on a 640-high
		// screen with 0.25 it is 128 by 512.
		m_RectPlate.height = Screen.height * m_BaseHeightRatio;
		m_RectPlate.width = m_RectPlate.height / aspectRatio;
		
		m_RectPlate.x = ( Screen.width - m_RectPlate.width ) * 0.5f;
		m_RectPlate.y = ( Screen.height - m_RectPlate.height ) * 0.5f;
		
		m_RectText.height = m_RectPlate.height * 0.5f;
		m_RectText.width = m_RectText.height / aspectRatio;
		
		// Label and button are relative to the plate's top-left, both half the plate height and
		// vertically centred; the label sits 10% in from the left and the button is flush with the
		// right edge.
		m_RectText.x = m_RectPlate.width * 0.1f;
		m_RectText.y = m_RectText.height * 0.5f;
		
		m_RectBtn.height = m_RectPlate.height * 0.5f;
		m_RectBtn.width = m_RectText.width;
		
		m_RectBtn.x = m_RectPlate.width - m_RectBtn.width;
		m_RectBtn.y = m_RectBtn.height * 0.5f;
		
		m_RectBtn_View.height = m_RectBtn.height;
		m_RectBtn_View.width = m_RectBtn.width;
		
		m_RectBtn_View.x = m_RectBtn.x;
		m_RectBtn_View.y = m_RectBtn.y;
		
		m_PosXSet = 0;
		// Starting one screen width to the right keeps the plate off-screen until it slides in.
		m_PosXStart = m_PosXSet + Screen.width;
		m_PosX = m_PosXStart;
		
		if( Application.systemLanguage == SystemLanguage.Japanese ){

			m_TextureText = textureTextJP;
		}
		else{

			m_TextureText = textureTextEN;
		}

		// ボタン状態情報の読み込み
		SceanInfo si = AnimalUtil.GetSceanInfo();

		// Without SceanInfo the button starts off.
		if( si != null ){

			switch( btnType ){

			case eBtnType.AnimalName:

				m_BtnOn = si.DispSpellFlag;

				break;
				
			case eBtnType.HappyAction:
				
				m_BtnOn = si.FantasyMtnFlag;
				
				break;

			case eBtnType.ScreenSaver:
				
				m_BtnOn = si.ScreenSaverSleepFlag;
				
				break;
				
			case eBtnType.TutorialOn:
				
				m_BtnOn = si.TutorialFlag;
				
				break;
			}
		}

		if( m_BtnOn ){
			
			m_TextureBtn = textureBtnOn;
		}
		else{
			
			m_TextureBtn = textureBtnOff;
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		switch( m_State ){
			
		case eGUIState.Out:
			
			if( m_FlagIn ){
				
				// Slides from one screen width right of the resting place to the resting place.
				m_PosXStart = m_PosXSet + Screen.width;
				m_PosX = m_PosXStart;
				m_PosXTgt = m_PosXSet;
				
				m_Cnt = 0;
				
				m_StatePrev = m_State;
				
				m_State = eGUIState.MoveAnim;
			}
			
			break;
			
		case eGUIState.In:
			
			if( !m_FlagIn ){
				
				m_PosXStart = m_PosXSet;
				m_PosX = m_PosXStart;
				m_PosXTgt = Screen.width + m_PosXSet;
				
				m_Cnt = 0;
				
				m_StatePrev = m_State;
				
				m_State = eGUIState.MoveAnim;
			}
			
			float interp_ratio = 0.8f;
			
			// Hover eases the drawn width 80% of the way toward 105% (or back to 100%) each frame;
			// height follows the same scale and the rectangle is recentred on the base button.
			if( CheckPush( GetMousePos() ) ){
				
				m_RectBtn_View.width = Mathf.Lerp( m_RectBtn_View.width, m_RectBtn.width * 1.05f, interp_ratio );
			}
			else{
				
				m_RectBtn_View.width = Mathf.Lerp( m_RectBtn_View.width, m_RectBtn.width, interp_ratio );
			}
			
			
			m_RectBtn_View.height = m_RectBtn.height * m_RectBtn_View.width / m_RectBtn.width;
			
			m_RectBtn_View.x = m_RectBtn.x + ( m_RectBtn.width / 2.0f ) - ( m_RectBtn_View.width / 2.0f );
			m_RectBtn_View.y = m_RectBtn.y + ( m_RectBtn.height / 2.0f ) - ( m_RectBtn_View.height / 2.0f );
			
			break;
			
		case eGUIState.MoveAnim:
			
			// After m_MoveSec the position snaps to the target and the state becomes the opposite
			// of where the slide began: from Out it ends In, from In it ends Out.
			if( m_Cnt > m_MoveSec ){
				
				// 終わり
				m_PosX = m_PosXTgt;
				
				// 逆方向に
				if( m_StatePrev == eGUIState.Out ){
					
					m_StatePrev = m_State;
					m_State = eGUIState.In;
				}
				else{
					
					m_StatePrev = m_State;
					m_State = eGUIState.Out;
				}
			}
			else{
				
				m_PosX = Mathf.Lerp( m_PosXStart, m_PosXTgt, m_Cnt/m_MoveSec );
				
				m_Cnt += Time.deltaTime;
			}
			
			break;
		}
		
		// Runs in every state; CheckPush is false unless the row is In, so presses during a slide
		// never toggle.
		ExecBtn();
	}
	
	void OnGUI(){
		
		Rect rect = m_RectPlate;
		
		Rect rect_text = m_RectText;
		
		rect = m_RectPlate;
		rect.x += m_PosX;
		rect.y += m_PosY;
		
		GUI.DrawTexture( rect, texturePlate );
		
		rect_text = m_RectText;
		// Label and button rectangles are plate-relative, so the plate's drawn position is added
		// to each.
		rect_text.x += rect.x;
		rect_text.y += rect.y;
		
		GUI.DrawTexture( rect_text, m_TextureText );
		
		
		Rect rect_btn = m_RectBtn_View;
		
		// While held, the button is drawn at 90% size.
		if( m_StateBtn == eSetting_BtnState.Pushed ){
			
			rect_btn.width *= 0.9f;
			rect_btn.height *= 0.9f;
			
			rect_btn.x = m_RectBtn.x + ( ( m_RectBtn_View.width - rect_btn.width ) * 0.5f );
			rect_btn.y = m_RectBtn.y + ( ( m_RectBtn_View.height - rect_btn.height ) * 0.5f );
		}
		
		rect_btn.x += rect.x;
		rect_btn.y += rect.y;
		
		GUI.DrawTexture( rect_btn, m_TextureBtn );
	}
	
	private void ExecBtn(){
		
		switch( m_StateBtn ){
			
		case eSetting_BtnState.Wait:
			
			if( Input.GetMouseButtonDown( 0 ) ){
				
				if( CheckPush( GetMousePos() ) ){
					
					if( audioSource != null ){
						
						audioSource.Play();
					}
					
					m_StateBtn = eSetting_BtnState.Pushed;
				}
			}
			
			break;
			
		case eSetting_BtnState.Pushed:
			
			// The press ends once the mouse button is no longer held, even if the release frame
			// itself was not seen here.
			if( Input.GetMouseButtonUp( 0 ) || !Input.GetMouseButton( 0 ) ){
				
				// Only a release still inside the button toggles; releasing outside keeps the
				// value, though it is still written to SceanInfo below.
				if( CheckPush( GetMousePos() ) ){
					
					m_BtnOn = !m_BtnOn;
					
					if( m_BtnOn ){
						
						m_TextureBtn = textureBtnOn;
					}
					else{
						
						m_TextureBtn = textureBtnOff;
					}
				}

				SetSceanInfo();
				
				m_StateBtn = eSetting_BtnState.Wait;
			}
			
			break;
		}
	}
	
	/// <summary>
	/// Hit test at the resting position in GUI coordinates, false whenever the row is not fully In.
	/// </summary>
	private bool CheckPush( Vector2 mouse_pos ){
		
		if( m_State != eGUIState.In ){
			
			return false;
		}
		
		m_RectBtn_CheckPush.height = m_RectBtn.height;
		m_RectBtn_CheckPush.width = m_RectBtn.width;
		
		m_RectBtn_CheckPush.x = m_RectBtn.x + m_RectPlate.x + m_PosXSet;
		m_RectBtn_CheckPush.y = m_RectBtn.y + m_RectPlate.y + m_PosY;
		
		return m_RectBtn_CheckPush.Contains( mouse_pos );
	}
	
	private Vector2 GetMousePos(){
		
		Vector2 pos = (Vector2)Input.mousePosition;
		// Input.mousePosition has its origin at the bottom-left while GUI rectangles use the
		// top-left, so y is flipped.
		pos.y = Screen.height - pos.y;
		
		return pos;
	}

	/// <summary>
	/// Writes m_BtnOn to the SceanInfo flag matching btnType, mirroring the read in Start; does
	/// nothing without SceanInfo.
	/// </summary>
	private void SetSceanInfo(){

		SceanInfo si = AnimalUtil.GetSceanInfo();

		if( si != null ){

			switch( btnType ){
				
			case eBtnType.AnimalName:
				
				si.DispSpellFlag = m_BtnOn;
				
				break;
				
			case eBtnType.HappyAction:
				
				si.FantasyMtnFlag = m_BtnOn;
				
				break;
				
			case eBtnType.ScreenSaver:
				
				si.ScreenSaverSleepFlag = m_BtnOn;
				
				break;
				
			case eBtnType.TutorialOn:
				
				si.TutorialFlag = m_BtnOn;
				
				break;
			}
		}
	}
}
