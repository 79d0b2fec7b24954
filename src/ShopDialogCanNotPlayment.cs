using UnityEngine;

// ショップダイアログ(課金できない).
public class ShopDialogCanNotPlayment : MonoBehaviour
{
	/// <summary>
	/// The values are matched against texType to select which texture pair to draw, so the order of
	/// the values plays no role.
	/// </summary>
	public enum eType
	{
		PurchaseSuccess,	// 購入成功.
		ErrorOccurred,		// エラー発生.
		CanNotPayment,		// 課金できない
	}

	//инспектор
	public Texture			baseTex;
	/// <summary>
	/// Indexed by the same position as texType, so the three arrays must line up entry by entry.
	/// </summary>
	public Texture[]		textTex_JP;
	public Texture[]		textTex_EN;
	public eType[]			texType;

	private Vector2			m_SizeBase;
	private Vector2			m_SizeText;

	//--------------------------------

	private float			m_CntFlt;
	private float			m_MoveSecBase = 0.125f;

	private float			m_Scale;
	private int				m_Idx;

	private bool			m_InFlag;
	private eState			m_State;

	//--------------------------------

	private enum eState
	{
		Out = 0,	//скрыто
		In,			//показано
		Anim,		//анимировать
	}

	//--------------------------------

	//анимируется ли.
	public bool IsAnim()
	{
		return m_State == eState.Anim;
	}
	//показано ли.
	public bool IsIn()
	{
		return m_State == eState.In;
	}
	//скрыто ли.
	public bool IsOut()
	{
		return m_State == eState.Out;
	}
	//завершено ли.
	public bool IsEnd()
	{
		if( m_State != eState.Out )		return false;
		// The pop-up counts as finished only after it has been shown and dismissed; in the hidden
		// state before it appears, m_InFlag is still true.
		if( m_InFlag )	return false;
		return true;
	}

	//--------------------------------

	//задание типа анимации.
	public void Init( eType type )
	{
		// If no type matches, m_Idx stays -1, nothing is drawn, and the pop-up still cycles
		// through its states.
		m_Idx = -1;
		for( 	int i = 0;
				i < texType.Length;
				i++ )
		{
			if( texType[i] == type )
			{
				m_Idx = i;
				break;
			}
		}
	}

	//первоначальная конфигурация.
	void Start()
	{
		//размер анимации.
		m_SizeBase.y = Screen.height * 0.5f;
		// Height is half the screen; width keeps the background's aspect, so a 400x200 texture on
		// a 1000-pixel screen draws at 1000x500.
		m_SizeBase.x = m_SizeBase.y * ( (float)baseTex.width / (float)baseTex.height );

		//Установите в качестве состояния анимацию. (Потом начинается анимация).
		m_State		= eState.Out;
		m_CntFlt	= m_MoveSecBase;
		// Setting the flag here makes the first Update start the scale-in, so the pop-up appears
		// without any call.
		m_InFlag	= true;

		//текст размера.

		if( m_Idx < 0 )			return;
		Texture texText;
		texText = textTex_EN[m_Idx];
		if( Application.systemLanguage == SystemLanguage.Japanese )
		{
			texText = textTex_JP[m_Idx];
		}

		// Text is scaled by the same factor as the background, so the two textures keep their
		// relative size.
		m_SizeText.y = m_SizeBase.y * ( (float)texText.height / (float)baseTex.height );
		m_SizeText.x = m_SizeText.y * ( (float)texText.width / (float)texText.height );

	}

	//кадр.
	void Update()
	{
		switch( m_State )
		{
		//когда не анимируется.
		case eState.Out:
			//при запросе появления.
			if( m_InFlag )
			{
				//установите в качестве состояния анимацию в очереди.
				m_State		= eState.Anim;
				m_CntFlt	= m_MoveSecBase;
				m_InFlag	= true;
			}
			break;
		//когда показано.
		case eState.In:
			//при нажатии на странице.
			if( Input.GetMouseButtonDown(0) )
			{
				//когда она исчезает, переходит в состояние анимации.
				m_State		= eState.Anim;
				m_CntFlt	= m_MoveSecBase;
				m_InFlag	= false;
			}
			break;
		//В процессе анимации.
		case eState.Anim:
			//когда время прошло .
			if( m_CntFlt <= 0.0f )
			{
				//устанавливается состояние.
				if( m_InFlag )
				{
					m_State	= eState.In;
				}
				else
				{
					m_State	= eState.Out;
				}
			}
			else
			{
				//уменьшить время .
				m_CntFlt -= Time.smoothDeltaTime;
			}
			break;
		}
	}

	//отрисовка анимации.
	void OnGUI()
	{
		//в скрытом состоянии не рисовать.
		if( m_State == eState.Out )		return;

		if( m_Idx < 0 )		return;

		//получить время.
		float scale = Mathf.Clamp( m_CntFlt/m_MoveSecBase, 0.0f, 1.0f );
		//при появлении масштаб обращается.
		if( m_InFlag )
		{
			scale = 1.0f - scale;
		}

		Vector2 sizeObj;
		Rect cutRect;

		//фон
		sizeObj = m_SizeBase*scale;
		cutRect = CalcRect( Vector2.zero, sizeObj );
		GUI.depth = 0;
		GUI.DrawTexture( cutRect, baseTex );
		//текст
		sizeObj = m_SizeText*scale;
		cutRect = CalcRect( Vector2.zero, sizeObj );

		if( Application.systemLanguage == SystemLanguage.Japanese )
		{
			GUI.DrawTexture( cutRect, textTex_JP[m_Idx] );
		}
		else
		{
			GUI.DrawTexture( cutRect, textTex_EN[m_Idx] );
		}
	}

	//--------------------------------

	//расчет о положении и размере.
	private Rect CalcRect( Vector2 posCenter, Vector2 size )
	{
		Rect rtRet = new Rect();
		// posCenter is an offset from the screen centre, and the rectangle is centred on that
		// point.
		rtRet.x		= Screen.width * 0.5f + posCenter.x - size.x*0.5f;
		rtRet.y		= Screen.height * 0.5f + posCenter.y - size.y*0.5f;
		rtRet.width	= size.x;
		rtRet.height= size.y;
		return rtRet;
	}
}
