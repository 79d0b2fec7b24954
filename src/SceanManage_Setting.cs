/*
 * Runs the settings screen. Awake calls SaveUtil.Load, marks the current scene type, remembers the
 * scene to return to and places the back button; Start then spreads the setting plates vertically.
 * Each Update runs three small state machines in a fixed order: the back button shows or hides
 * from mBtnOn, the fade advances, and the plates slide in one at a time after the fade-in. A push
 * of the back button sets mPushSceneChangeBtn, which slides the plates out in reverse and fades
 * out, then saves and loads the remembered scene.
 */
using UnityEngine;

public class SceanManage_Setting : MonoBehaviour {

	public SettingPlate[] plateBtnArray;
	public ButtonGUI      btnBack;
	public LoadingMark    loadMark;
	public Fader          fader;

	private enum eBtnState {
		Out = 0,	// 非表示
		In,			// 表示
	};

	private enum eFadeState {
		Out = 0,	// 暗→明（インアニメ）
		In,			// 明の状態（処理中）
		Fade,		// 明→暗（アウトアニメ）
		End,		// 暗の状態
	};

	private eBtnState  mStateBtn;


	/// <summary>
	/// Name of the scene to return to, read from SceanInfo; it stays null when no SceanInfo is
	/// found.
	/// </summary>
	private string mPrevScean;
	private bool   mFirst;
	
	private bool   mBtnOn;	
	private bool   mPushSceneChangeBtn;

	private eFadeState mStateFade; 


	// plate制御関連
	private enum ePlateState {
		InWait = 0,
		In,
		Wait,
		Out,
		End,
	}

	private ePlateState m_StatePlate;
	private int         m_CntInt;
	private float       m_CntFlt;
	private float       m_PlateInSec = 0.0625f;
	public  float       btnSize = 50;
	

	void Awake(){

		SaveUtil.Load();

		SceanInfo si = AnimalUtil.GetSceanInfo();

		if( si ){

			si.SetType_Now( SceanInfo.eSceanType.Setting );

			mPrevScean = si.GetName_Prev();
		}

		mStateFade = eFadeState.Out;

		mStateBtn = eBtnState.Out;

		mBtnOn = false;

		mFirst = true;

		Vector2 pos;

		// Button size scales with screen height against a 320-pixel base: btnSize 50 on a 640-high
		// screen gives 100, so pos starts at (50, 50).
		float _size = btnSize * ( Screen.height / 320.0f );

		if( btnBack ){

			pos.x = 0.0f + _size * 0.5f;
			pos.y = 0.0f + _size * 0.5f;

			if( AdUtil.CheckExistAd() ){

				// The ad height is added only when an ad is present.
				pos.y += AdUtil.GetAdHeight();
			}

			btnBack.Init( pos, _size, PushBtn_Back );
		}
	}
	
	// Use this for initialization
	void Start () {
	
		for( int i = 0; i < plateBtnArray.Length; i++ ){
			
			float pos_y = 0.0f;

			// Even count: the screen is cut into 2n bands and plates sit on the odd ones, e.g. 4
			// plates on 640 pixels give size 80 and offsets -240, -80, 80, 240 from centre. Odd
			// count: n+1 bands, e.g. 3 plates give size 160 and offsets -160, 0, 160.
			if( ( plateBtnArray.Length % 2 ) == 0 ){
				
				int div = plateBtnArray.Length * 2;

				float size = Screen.height / div;

				pos_y = - Screen.height * 0.5f + size * ( i * 2 + 1 );
			}
			else{
				
				int div = plateBtnArray.Length + 1;
				
				float size = Screen.height / div;
				
				pos_y = - Screen.height * 0.5f + size * ( i + 1 );
			}

			if( AdUtil.CheckExistAd() ){

				float ad_height = AdUtil.GetAdHeight();

				// With an ad, each plate shifts by the ad height less 30% of it per index, so a
				// 50-pixel ad moves plate 0 by 50, plate 1 by 35 and plate 2 by 20.
				pos_y += ad_height - ( ad_height * 0.3f * i );
			}
			
			plateBtnArray[ i ].SetPosY( pos_y );
		}
		
		// Lets ExecMiniBtn show the back button on the next Update.
		mBtnOn = true;
	}
	
	// Update is called once per frame
	void Update () {
	
		ExecMiniBtn();

		// Fade runs before the plates, so ExecPlate sees the fade reach In within the same frame.
		ExecFade( mPushSceneChangeBtn );
		ExecPlate( mPushSceneChangeBtn );
	}

	private void ExecMiniBtn(){

		// SetAppearFlag is called only when mBtnOn changes, not every frame.
		switch( mStateBtn ){	
		case eBtnState.Out:
			if( mBtnOn ){
				
				SetAppearFlag( true );
				mStateBtn = eBtnState.In;
			}
			break;
		case eBtnState.In:
			if( !mBtnOn ){
				
				SetAppearFlag( false );
				mStateBtn = eBtnState.Out;
			}
			break;
		}
	}

	private void ExecFade( bool fadeout ){

		if( fader == null ){

			return;
		}

		switch( mStateFade ){
		// フェードイン中
		case eFadeState.Out:
			// FadeIn is requested only once, and the state moves to In at once without waiting for
			// the fade-in to end.
			if( mFirst ){
				fader.FadeIn();
				mFirst = false;
			}
			mStateFade = eFadeState.In;
		break;
		// フェードイン演出が終わった
		case eFadeState.In:
			// ボタン処理終了
			if( fadeout ){

				fader.FadeOut();

				mStateFade = eFadeState.Fade;
			}
			break;
		// フェードアウト中 
		case eFadeState.Fade:
			if( fader.CheckFadeEnd() ){	
				
				// The loading mark appears only after the fade-out has finished.
				if( loadMark ){
					
					loadMark.SetOnFlag( true );
				}
				
				mStateFade = eFadeState.End;
			}
			break;
		// フェードアウト演出が終わった
		case eFadeState.End:

			// Saves, then loads the scene remembered in Awake.
			SaveUtil.Save();

			Application.LoadLevel( mPrevScean );
			break;
			
		};
	}

	private void ExecPlate( bool fadeout ){

		switch( m_StatePlate ){
			
		case ePlateState.InWait:
			
			if( mStateFade == eFadeState.In ){
				
				m_StatePlate = ePlateState.In;
			}
			break;
			
		case ePlateState.In:
			
			// m_CntFlt starts at 0, so the first plate is released one frame after entering In and
			// then one every m_PlateInSec (0.0625 s); after the last index the state moves to
			// Wait.
			if( m_CntFlt < 0.0f ){
				
				if( m_CntInt >= plateBtnArray.Length ){
					
					m_StatePlate = ePlateState.Wait;
				}
				else{
					
					plateBtnArray[ m_CntInt ].SetFlag_In( true );
					m_CntInt++;
					m_CntFlt = m_PlateInSec;
				}
			}
			m_CntFlt -= Time.deltaTime;
			break;
			
		case ePlateState.Wait:
			
			if( fadeout ){
				
				// Plates leave in reverse, from the last index down to 0, at the same interval;
				// setting m_CntFlt to 0 releases the last plate on the next frame.
				m_CntInt = plateBtnArray.Length - 1;
				m_CntFlt = 0.0f;
				
				m_StatePlate = ePlateState.Out;
			}
			break;
			
		case ePlateState.Out:
			
			if( m_CntFlt <= 0.0f ){
				
				m_CntFlt = m_PlateInSec;
				
				// Once index 0 has been sent out, m_CntInt is -1 and the plates rest in End, which
				// nothing leaves.
				if( m_CntInt < 0 ){
					
					m_StatePlate = ePlateState.End;
				}
				else{
					
					plateBtnArray[ m_CntInt ].SetFlag_In( false );
					m_CntInt--;
					m_CntFlt = m_PlateInSec;
				}
			}
			m_CntFlt -= Time.deltaTime;
			break;
			
		case ePlateState.End:
			break;
		}
	}

	private void SetAppearFlag( bool flag ){
		
		if( btnBack ){
			
			btnBack.SetAppearFlag( flag );
		}
	}
	
	public void PushBtn_Back(){
		
		// Ignored after the first push and while the back button is hidden.
		if( mPushSceneChangeBtn ){
			
			return;
		}

		if( mStateBtn != eBtnState.In ){
			
			return;
		}

		// Hides the back button and, from the next Update, starts the fade-out and the plates'
		// exit.
		mBtnOn = false;

		mPushSceneChangeBtn = true;
	}

	#region OnGUI
	void OnGUI(){
		
		// The version label shows only while every plate is in place.
		if( m_StatePlate != ePlateState.Wait ){
			
			return;
		}
		
		// Sizes scale with screen width against a 540-pixel base: 1080 wide gives ratio 2, font
		// 24, and a label starting 100 pixels from the right edge and 60 from the bottom. The font
		// never drops below 6.
		float ratio = (float)Screen.width / 540.0f;
		
		// バージョン表示
		int font_size = (int)( 12.0f * ratio );

		if( font_size < 6 ){

            font_size = 6;
        }
		
		GUIStyle style = GUI.skin.label;
		style.fontSize = font_size;
		GUI.skin.label = style;
		
		float label_size_y = ratio * 30.0f;
		
		float pos_x = Screen.width - ( ratio * 50.0f );
		float pos_y = Screen.height - label_size_y;
		
		Rect rect_version = new Rect( pos_x, pos_y, Screen.width, Screen.height );

		GUI.Label( rect_version, Application.version );
	}
	#endregion
}
