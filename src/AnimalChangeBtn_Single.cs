/*
 * Draws one square animal button with immediate-mode GUI that pops in and out around a fixed
 * center. Init must run first, and until then Update, OnGUI and the hit test do nothing.
 * SetAppearFlag drives the states in Update: Out waits, OutToIn grows the drawn rect from zero to
 * full size over appearSec, In follows mouse hover, and InToOut shrinks the rect back. OnGUI only
 * draws the rect that Update produced.
 */
using UnityEngine;

public class AnimalChangeBtn_Single : MonoBehaviour {
	
	/// <summary>
	/// mRect is the animated rect that gets drawn, while mRectBase is the fixed full-size rect used
	/// for hit tests.
	/// </summary>
	private Rect	mRect;
	private Rect	mRectBase;
	private Vector2	mPosCenter;
	private float	mSize;
	private float	mSizeBase;
	
	public	float	appearSec		= 0.125f;
	
	//状態管理
	private	enum	eBtnState {
		Out,
		OutToIn,
		In,
		InToOut,
	}
	eBtnState	mState;
	
	bool		mInit;
	
	//表示テクスチャ
	Texture m_Tex;
	Rect	m_UVRect;
	
	//動物の種類
	AnimalDefine.eKind m_AnimalType;
	
	//各種状態カウンタ
	private float	m_Cnt;
	private bool	m_Appear;
	
	public	void	SetAppearFlag( bool flag ) {
		m_Appear	=	flag;
	}
	
	/// <summary>
	/// The hit test uses the full-size rect, so a point can count as inside while the button is
	/// still growing or shrinking.
	/// </summary>
	public	bool	CheckRectIn( Vector2 pos ) {
		if( mInit ) {
			if( mRectBase.Contains( pos ) )
				return true;
		}
		return false;
	}
	
	public	bool	CheckIn() {
		return mState == eBtnState.In;
	}
	public	bool	CheckOut() {
		if( mState == eBtnState.Out )
			return true;
		return false;
	}
	
	public	AnimalDefine.eKind	GetAnimalType() { return m_AnimalType; }
	public	void	SetAnimalType( AnimalDefine.eKind type ) { m_AnimalType = type; }
	
	//テクスチャのUVを後から修正する
	public	void	SetTexUV( Rect uvRect ) {
		m_UVRect	=	uvRect;
	}
	
	public	void	Init( Vector2 pos, float btnSize, AnimalDefine.eKind type, Texture tex, Rect uvRect ) {
		mPosCenter	=	pos;
		mSizeBase	=	btnSize;
		mRectBase.width	=	mSizeBase;
		mRectBase.height=	mSizeBase;
		mRectBase.x		=	mPosCenter.x - mSizeBase*0.5f;
		mRectBase.y		=	mPosCenter.y - mSizeBase*0.5f;
		mSize			=	0;
		mRect.x			=	mPosCenter.x;
		mRect.y			=	mPosCenter.y;
		mRect.width		=	0;
		mRect.height	=	0;
		
		
		m_Tex			=	tex;
		m_UVRect		=	uvRect;
		m_AnimalType	=	type;

		mState			=	eBtnState.Out;
		m_Appear		=	false;//完全に出ているかどうか
		
		mInit			=	true;
	}
	
	// Update is called once per frame
	void Update () {
		if(!mInit) {
			return;
		}
		switch( mState ) {
			case	eBtnState.Out:
				//開始
				if( m_Appear )
				{
					m_Cnt	=	appearSec;
					mState	=	eBtnState.OutToIn;
				}
				break;
			case	eBtnState.OutToIn:
				//リサイズ
				if( m_Cnt <= 0 )
				{
					// mSize keeps its last interpolated value, and the In state rebuilds the rect
					// from it, easing it back to full size.
					mRect	=	mRectBase;
					mState	=	eBtnState.In;
				}else {
					// Size is computed before the countdown, so with appearSec 0.125 and 0.0625
					// left the button is half size.
					mSize		=	mSizeBase*(1-m_Cnt/appearSec);
					mRect.x		=	mPosCenter.x - mSize*0.5f;
					mRect.y		=	mPosCenter.y - mSize*0.5f;
					mRect.width	=	mSize;
					mRect.height=	mSize;
					m_Cnt		-=	Time.deltaTime;
				}
				break;
			case	eBtnState.In:
				//終了
				if( !m_Appear )
				{
					m_Cnt	=	appearSec;
					mState	=	eBtnState.InToOut;
				}else {//拡大
					// Each frame closes half the gap to the target, so a 100-pixel button under
					// the mouse goes 100, 105, 107.5 toward 110.
					float	changeRatio = 0.5f;
					if( CheckRectIn( GetMousePos() ) ) {
						//拡大
						mSize	=	Mathf.Lerp( mSize, 1.1f*mSizeBase, changeRatio );
					}else {
						//元に戻る
						mSize	=	Mathf.Lerp( mSize, 1.0f*mSizeBase, changeRatio );
					}
					//毎回更新
					mRect.x		=	mPosCenter.x - mSize*0.5f;
					mRect.y		=	mPosCenter.y - mSize*0.5f;
					mRect.width	=	mSize;
					mRect.height=	mSize;
				}
				break;
			case	eBtnState.InToOut:
				//リサイズ
				if( m_Cnt <= 0 )
				{
					mState	=	eBtnState.Out;
				}else {
					m_Cnt		-=	Time.deltaTime;
					mSize		=	mSizeBase*(m_Cnt/appearSec);
					mRect.x		=	mPosCenter.x - mSize*0.5f;
					mRect.y		=	mPosCenter.y - mSize*0.5f;
					mRect.width	=	mSize;
					mRect.height=	mSize;
				}
				break;
		}
	}

	void	OnGUI() {
		EventType	type	=	Event.current.type;
		if( type != EventType.Repaint ) {
			return;
		}
		if( !mInit ) {
			return;
		}
		if( mState != eBtnState.Out ) {
			Graphics.DrawTexture(
				mRect,
				m_Tex,
				m_UVRect,
				0,0,0,0
			);
		}
	}
	
	Vector2	GetMousePos() {
		Vector2	pos	=	Input.mousePosition;
		// Input.mousePosition starts at the bottom left, and flipping y puts it in the same
		// top-left space as the rects.
		pos.y		=	Screen.height-pos.y;//左上が０になる
		return	pos;
	}
}
