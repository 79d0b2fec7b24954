/*
 * Builds and drives an animal selector made of one main button, a grid of per-animal buttons and a
 * final catch-all button, all created as child objects. Init must succeed before anything else
 * runs. It returns false and can be called again while the prefab manager is not yet available.
 * Once SetAppearFlag(true) shows the main button, Update routes mouse clicks through Exec_BtnIn.
 * That method opens the grid, records the picked kind, then collapses back to the main button,
 * which then shows the pick's texture.
 */
using UnityEngine;

public class AnimalChangeButton : MonoBehaviour {

	public Texture texture;
	public AudioSource audioSource;
	public Rect[] uvRectArray;
	public Rect uvRectRandom;
	public AnimalDefine.eKind[] uvAlignment;
	public AnimalDefine.eKind[] animalAlignment;
	
	Rect          mRect;
	Rect          mRectBase;
	Rect          mUV;
	Vector2       mPosCenter;
	float         mSize;
	float         mSizeBase;
	eBtnState     mState;
	bool          mAppear;
	bool          mInit;
	
	AnimalPrefabManager                 mAnmlPrfMan;
	AnimalChangeBtn_Single              m_Btn;
	AnimalChangeBtn_Single[]            m_BtnArray;
	/// <summary>
	/// Selected kind; starts at eAnimal_Max and keeps its last value when a click in the open grid
	/// hits no button.
	/// </summary>
	AnimalDefine.eKind                  m_AnimalType = AnimalDefine.eKind.eAnimal_Max;
	eAnimalChangerState                 m_BtnState;
	/// <summary>
	/// Count of enabled animals, trial unlocks included; the grid array holds this many animal
	/// buttons plus one catch-all slot at the end.
	/// </summary>
	int                                 m_ValidAnimaNum;

	public float appearSec = 0.25f;
	
	public void SetAppearFlag( bool flag )
	{
		mAppear = flag;
	}
	
	public bool CheckRectIn( Vector2 pos )
	{
		if( mInit == false ){ 
			return false;
		}
		// mRectBase is the btnSize square centred on the Init position, so hits are tested against
		// the main button's resting area.
		return mRectBase.Contains( pos );
	}
	
	public bool CheckOut()
	{
		if( mState == eBtnState.Out ){
			return true;
		}
		return false;
	}
	
	public bool CheckAnimalBtnOpen()
	{
		bool ret = true;
		if( m_BtnState == eAnimalChangerState.BaseOnly ){
			ret = false;
		}
		return ret;
	}
	
	public AnimalDefine.eKind GetAnimalType()
	{
		return m_AnimalType;
	}
	
	// Update is called once per frame
	void Update () {
		if( mInit == false ){ 
			return;
		}
		
		switch (mState)// 状態による処理分け
		{
			case eBtnState.Out:
				if (mAppear)
				{// ボタン出現
					m_Btn.SetAppearFlag( true );
					mState = eBtnState.In;
				}
				break;
				
			case eBtnState.In:
				// 状態による追加処理
				if( mAppear == false ){// ボタン格納
					m_Btn.SetAppearFlag( false );
					mState = eBtnState.Out;
				}else{
					Exec_BtnIn();	// ボタン押下時の処理
				}
				break;	
		}		
	}
	
	public bool Init( Vector2 pos, float btnSize )
	{
		if( mAnmlPrfMan == null ){
			mAnmlPrfMan = AnimalUtil.GetPrefabManager ();
			if( mAnmlPrfMan == null ){// 初期化で失敗ならアプリ起動直後でまだロード終わってない可能性もあるのでリトライ
				return false; 
			}
		}
		m_ValidAnimaNum = CountValidAnimalNum();
		
		if( m_Btn == null ){
			m_Btn	= CreateBtn( pos, btnSize, AnimalDefine.eKind.eAnimal_Max );
			if( m_Btn == null ){
				return false;
			}
		}
		
		if( m_BtnArray == null )
		{
			// The layout loop below must see the same enabled animals as CountValidAnimalNum,
			// because shiftRow indexes this array and the last slot is reserved for the catch-all
			// button.
			m_BtnArray = new AnimalChangeBtn_Single[m_ValidAnimaNum+1];
			
			// 最終サイズでの座標決定
			Vector2 basePos = pos;
			Vector2 cPos = basePos;
			// アニマルボタンの列数を決定
			if( m_ValidAnimaNum > 5 ){// 6以上ならアニマル用は2行
				basePos.x = Screen.width * 0.5f - (btnSize * 3.0f);
			}else{// 5以下
				// 1行しかないので列数からの計算
				float columnNum = (float)m_ValidAnimaNum / 2.0f;
				// Each button is placed at basePos.x + btnSize*(1+column), so this centres the
				// single line: with 3 animals columnNum is 1.5, basePos.x is W/2 - 2.5*btnSize,
				// and the four buttons land at W/2 -1.5, -0.5, +0.5 and +1.5 button widths.
				basePos.x = Screen.width * 0.5f - (btnSize * (columnNum+1));// ラスト1つ用に余裕
			}
			
			// 行と座標決定
			int row = 0;
			int shiftRow = 0;
			for( int i = 0; i < animalAlignment.Length; ++i ){
				if( mAnmlPrfMan.IsEnableWithTrialUnlock( animalAlignment[i] ) ){
					
					// row increments before the first button and before every fifth one after it,
					// so rows start at 1 and each is btnSize further along y from pos.
					if( (shiftRow % 5) == 0 ){
						row++;	
					}
					
					cPos = basePos;
					cPos.x += btnSize + btnSize * (shiftRow % 5);
					cPos.y += btnSize * row ;
					m_BtnArray[shiftRow] = CreateBtn( cPos, btnSize, animalAlignment[i] );
					// Grid buttons start inactive and are only activated when the main button is
					// clicked.
					m_BtnArray[shiftRow].gameObject.SetActive (false);
					shiftRow++;
				}
			}
			
			// If the animals exactly filled their last row, or there are none, the catch-all
			// button starts a new row at column 0; for example 5 animals put it at row 2.
			if( (shiftRow % 5) == 0 ){
				row++;	// rowが結構上の方で処理されてるのでここでも足しておく
			}
			
			// ラストはすべて用デフォルトボタン
			cPos = basePos;
			cPos.x += btnSize + btnSize * (shiftRow % 5);
			cPos.y += btnSize * row ;
			m_BtnArray[m_ValidAnimaNum] = CreateBtn( cPos, btnSize, AnimalDefine.eKind.eAnimal_Max );
			m_BtnArray[m_ValidAnimaNum].gameObject.SetActive (false);
		}
		
		mRectBase.width = btnSize;
		mRectBase.height = btnSize;
		mRectBase.x = pos.x - (btnSize * 0.5f);
		mRectBase.y = pos.y - (btnSize * 0.5f);
		
		mAppear	= false;
		mInit	= true;	
		
		return true;
	}
	
	// ボタン押下
	void Exec_BtnIn()
	{
		// Only the frame the left button goes down counts as a press.
		if( Input.GetMouseButtonDown( 0 ) == false ){
			return;
		}
		
		Vector2 mousePos = GetMousePos();
		
		switch( m_BtnState )// Stateで実行する処理の入口を決定
		{
		case eAnimalChangerState.BaseOnly:	// 通常時、メインボタン
			if( m_Btn.CheckRectIn( mousePos ) ){
				// Activation stops at the first grid button still mid-transition, leaving it and
				// any later ones as they are.
				for( int i = 0; i < (m_ValidAnimaNum+1); ++i ){
					if( m_BtnArray[i].CheckOut() == false ){	// 遷移完了してないので処理しない
						break;
					}else{							// 遷移完了してる
						m_BtnArray[i].gameObject.SetActive(true);
					}
				}
				// 楕円
				SetAppear_AnmlBtn( true );
				// 円
				m_Btn.SetAppearFlag( false );
				
				m_BtnState = eAnimalChangerState.AllOpen;	// 次はAll状態で
			}
			
			break;
			
		case eAnimalChangerState.AllOpen:
			for( int i = 0; i < (m_ValidAnimaNum+1); ++i ){
				if( m_BtnArray[i].CheckRectIn( mousePos ) ){
					m_AnimalType = m_BtnArray[i].GetAnimalType();
					break;
				}
			}
			
			// The main button takes the picked kind and its UV, falling back to uvRectRandom for
			// kinds missing from uvAlignment.
			m_Btn.SetAnimalType( m_AnimalType );
			m_Btn.SetTexUV( GetTexUV( m_AnimalType ) );
			
			m_Btn.SetAppearFlag( true );
			SetAppear_AnmlBtn( false );
			m_BtnState = eAnimalChangerState.OpenToClose;
			
			for( int i = 0; i < (m_ValidAnimaNum+1); ++i ){
				if( m_BtnArray[i].CheckOut() == false ){	// 遷移完了してないので処理しない
					break;
				}else{							// 遷移完了してる
					m_BtnArray[i].gameObject.SetActive(false);
				}
			}
			m_BtnState = eAnimalChangerState.BaseOnly;
			
			break;
			
		case eAnimalChangerState.OpenToClose:
			for( int i = 0; i < (m_ValidAnimaNum+1); ++i ){
				if( m_BtnArray[i].CheckOut() == false ){	// 遷移完了してないので処理しない
					break;
				}else{							// 遷移完了してる
					m_BtnArray[i].gameObject.SetActive(false);
				}
			}
			m_BtnState = eAnimalChangerState.BaseOnly;
			break;
		}
	}
	
	Vector2 GetMousePos(){
		Vector2 mousePos = Input.mousePosition;
		// Input.mousePosition counts y from the bottom; flipping it matches the top-left origin
		// used by the GUI rects.
		mousePos.y = Screen.height - mousePos.y;
		
		return mousePos;
	}
	
	AnimalChangeBtn_Single CreateBtn( Vector2 pos, float btnSize, AnimalDefine.eKind kind )
	{
		string nameKey = "AnimalBtn_";
		GameObject classObj = new GameObject( nameKey );
		if( classObj == null ){
			return null;
		}
		classObj.transform.parent = this.transform;
		AnimalChangeBtn_Single btn = classObj.AddComponent<AnimalChangeBtn_Single>();
		if( btn != null ){
			// Kinds at or past eAnimal_Random use the shared random UV. Other kinds take the
			// uvRectArray entry at the index of their first match in uvAlignment, and if none
			// matches, Init is never called on the button.
			if( kind >= AnimalDefine.eKind.eAnimal_Random ){
				btn.Init( pos
					, btnSize
					, kind
					, texture
					, uvRectRandom );
			}else{
				// テクスチャの決定
				for( int i = 0; i < uvAlignment.Length; ++i ){
					if( uvAlignment[i] == kind ){
						btn.Init( pos
							, btnSize
							, kind
							, texture
							, uvRectArray[i] );
						break;
					}
				}
			}
		}
		return btn;
	}
	
	// 何匹解放されているか
	int CountValidAnimalNum()
	{
		if( mAnmlPrfMan == null ){
			return 0;
		}
		int num = 0;
		for( int i = 0; i < animalAlignment.Length; ++i ){
			if( mAnmlPrfMan.IsEnableWithTrialUnlock( animalAlignment[i] ) ){
				// お試しも含めて
				num++;
			}
		}
		return num;
	}
	
	void SetAppear_AnmlBtn( bool flag )
	{
		for( int i = 0; i < (m_ValidAnimaNum+1); ++i ){
			if( m_BtnArray[i] == null ){
				continue;
			}
			
			m_BtnArray[i].SetAppearFlag( flag );
		}	
	}
	
	// typeからUVを参照
	Rect GetTexUV( AnimalDefine.eKind type )
	{
		for( int i = 0; i < uvAlignment.Length; ++i ){
			if( type == uvAlignment[i] ){
				return uvRectArray[i];
			}
		}
		return uvRectRandom;
	}
	
	enum eBtnState
	{
		Out  = 0,	// 表示しない
		OutToIn,	// 遷移イン
		In,			// 表示状態(固定位置まで移動を含む)
		InToOut,	// 遷移アウト
	}
		
	enum eAnimalChangerState
	{
		BaseOnly = 0,	// 通常時、メインボタンのみ
		AllOpen,		// 全体オープン時
		OpenToClose,	// 全体オープンから戻る途中
	}
}
