/*
 * Runs the world scene's back and shop buttons and the fade sequence that leaves the scene. Awake
 * places the buttons, raised by the banner ad height when one exists, and removes the shop button
 * once everything is owned. Each frame, Update first lets ExecBtn show or hide the buttons when
 * mBtnOn, set through SetAppearFlag_Btn, changes. It then steps mStateFade: fade in, wait for a
 * button press, wait for the fade-out to end, then load mNextScean.
 */
using UnityEngine;

public class SceanManage_World : MonoBehaviour {
	public MainLoop_World main;
	public ButtonGUI btnShop;
	public ButtonGUI btnSceanChange; 
	public float btnSize = 50.0f;			//	ボタンサイズ
	public MainCamera_World mainCamera;
	public LoadingMark loadMark;
	public Fader fader;

	enum eBtnState
	{
		Out,
		In
	};

	private int mStateFade = 0;
	private eBtnState mStateBtn = eBtnState.Out;

	string mNextScean;
	string mStartScean;
	bool mFirst;
	bool mBtnOn = false;						//	ボタン出現フラグ	
	bool mPushSceneChangeBtn = false;	//	シーン切り替えボタン押下判定

	//  ボタン出現フラグ設定
	public void SetAppearFlag_Btn( bool flag )
	{
		mBtnOn = flag;
	}

	//-----------------------------------------------
	//	ゲーム起動最初の1フレーム目
	private void Awake()
	{
		//	フルバージョンか判定
		bool full_version_flag = false ;
		//	遷移クラス解析
		SceanInfo scean_info = AnimalUtil.GetSceanInfo();
		if( scean_info ){
			scean_info.SetType_Now( SceanInfo.eSceanType.World );
			mStartScean = scean_info.GetName_Start();
			full_version_flag = scean_info.CheckFullVer();
		}

		mStateFade = 0;
		mStateBtn = eBtnState.Out;
		mBtnOn = false;
		mFirst = true;

		//	ボタン初期化	戻るボタン
		Vector2 under_pos = Vector2.zero;					//	下地座標
		// Scales to screen height against a 320 reference, e.g. btnSize 50 on a 640-pixel-high
		// screen gives 100.
		float btn_size = btnSize * (Screen.height/320.0f);		//	ボタンサイズ
		if( AdUtil.CheckExistAd() ){		//	バナー広告があった場合のみ行う
		//	下地分下げる
			under_pos.y += AdUtil.GetAdHeight();
		}
		if( btnSceanChange ){
			// Moves half a button in from the edge, so with size 100 and no banner the position is
			// (50, 50).
			under_pos.x += btn_size * 0.5f;			//	ボタン位置
			under_pos.y += btn_size * 0.5f;
			btnSceanChange.Init( under_pos, btn_size, PushBtn_Back );
		}

		//	フルバージョン
		if( full_version_flag ||												//	フルバージョン
		    ( ShopUtil.CheckBought_AnimalAll() && ShopUtil.CheckBought_SafariViewer() ) ){		//	全ての動物＆サファリビューワー購入済み
			//	ショップボタン削除
			btnShop.gameObject.SetActive( false );
			GameObject.Destroy( btnShop.gameObject );
			// Cleared so the null checks in SetAppearFalg skip the destroyed button.
			btnShop = null ;

		}else if( btnShop ){
			//	ショップボタン表示
			btnShop.gameObject.SetActive( true );

			//	ボタン初期化 ショップ
			under_pos.x = Screen.width - btn_size * 0.5f;
			// Keeps the back button's y and mirrors its x against the right edge.
			btnShop.Init( under_pos, btn_size, PushBtn_Shop );
			if(TrialUnlockMgr.IsNotification()){
				btnShop.SetNotification( true, 6 );			//	上部ボタン　通知
			}
		}
	}

	//  フレーム更新
	private void Update()
	{
		//  ボタン状態に合わせて処理
		ExecBtn();
		
		// Advances 0 to 4 one step at a time; past 3 no case matches, so only ExecBtn keeps
		// running.
		switch( mStateFade ){
			//  フェードイン開始
		case 0:
			// mFirst limits the fade-in to once per Awake.
			if(mFirst){
				if( fader ){
					fader.FadeIn();
				}

				mFirst = false ;
			}
			mStateFade++;
			break ;
		
			//	前のシーンに戻る
		case 1:
			// Set by either push handler together with mNextScean.
			if( mPushSceneChangeBtn ){
				if( fader ){
					fader.FadeOut();
				}
				mStateFade++;
			}
			break;
		
			//	終了待ち
		case 2:
			if( fader ){
				if( fader.CheckFadeEnd() ){
					if( loadMark ){
						loadMark.SetOnFlag( true );
					}
					mStateFade++;
				}
			}
			break;
			
			//	遷移 Awake呼び出し
		case 3:
			//	シーン遷移
			Application.LoadLevel( mNextScean );
			// Stepping past 3 keeps LoadLevel from being called again on later frames.
			mStateFade++;
			break;
		}		
	}

	//  ボタン状態に合わせて処理
	private void ExecBtn()
	{
		// SetAppearFalg runs only when mBtnOn differs from the current state, not every frame.
		switch( mStateBtn ){
			//	遷移中
		case eBtnState.Out:
			//  ボタン出現
			if( mBtnOn ){
				SetAppearFalg( true );
				mStateBtn = eBtnState.In;
			}
			break;
			
			//	終了中
		case eBtnState.In:
			//  ボタン出現終了判定
			if( !mBtnOn ){
				SetAppearFalg( false );
				mStateBtn = eBtnState.Out;
			}
			break;
		}
	}

	//  ボタンの出現フラグを全て設定
	private void SetAppearFalg( bool flag )
	{
		if( btnSceanChange ){
			btnSceanChange.SetAppearFlag( flag );
		}
		if( btnShop ){
			btnShop.SetAppearFlag( flag );
		}
	}

	//  カメラがズーム中か判定
	private bool CheckCamZoom()
	{
		//  ズーム中
		if( mainCamera == null ){
			return false ;
		}
		return mainCamera.IsZoom() ;	
	}

	//  カメラをズームアウトする
	private void SetCamZoomOut()
	{
		if( mainCamera != null ){
			mainCamera.SetZoomOut();
		}
	}

	//--------------------------------------------------
	//  ボタン　シーン切り替え　押下処理
	public void PushBtn_Back()
	{
		//  Out状態では動かない
		if( mStateBtn != eBtnState.In ){
			return ;
		}
		
		//  ズーム中
		if( CheckCamZoom() ){
			// While zoomed, a press only zooms out; another press leaves the scene.
			SetCamZoomOut();
			
		}else{
			// Clearing mBtnOn hides the buttons on the next ExecBtn, which then blocks further
			// presses.
			mBtnOn = false;
			mPushSceneChangeBtn = true ;
			mNextScean = mStartScean ;

		}
	}

	//  ボタン　ショップ　押下処理
	public void PushBtn_Shop()
	{
		//  Out状態では動かない
		if( mStateBtn != eBtnState.In ){
			return ;
		}
			
		mBtnOn = false;
		mPushSceneChangeBtn = true ;
		// Goes to the shop scene rather than back to the start scene.
		mNextScean = "ShopMobile" ;
	}
}
