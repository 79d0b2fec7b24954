/*
 * Slides a texture in from off screen at the left and back out. SetAppearFlag sets the wanted
 * side. Update starts a move of moveSec from the current x and, when it ends, settles in In or Out
 * depending on the state it left. OnGUI draws whenever the state is not Out.
 */
using UnityEngine;

public class PlateGUI : MonoBehaviour {
	
	public Texture texture;
	
	public int seIdx;

	public float moveSec = 0.25f;
	public float scale = 1.0f;
	public int depth = 1;

	private enum eState
	{
		Out,
		In,
		Move
	}

	private eState m_State;
	
	private eState m_StatePrev;

	private Rect m_Rect;
	
	private Vector2 m_PosStart;
	private Vector2 m_PosTgt;

	private float m_PosBaseX;
	private float m_Cnt;

	private bool m_AppearFlag;

	public void SetAppearFlag(bool flag)
	{
		m_AppearFlag = flag;
	}

	public bool CheckMove()
	{
		return m_State == eState.Move;
	}
	
	//広告の高さを考慮する
	public void SetAdCorrect()
	{
		// Each call shifts the rect down again by the ad height.
		m_Rect.y += AdUtil.GetAdHeight();
	}
	
	public Rect GetRect()
	{
		return m_Rect;
	}
	
	void Awake()
	{

		m_Rect.width = Screen.width * scale;
		m_Rect.height = Screen.height * scale;
		m_PosBaseX = (Screen.width - m_Rect.width) * 0.5f;
		m_Rect.y = (Screen.height - m_Rect.height) * 0.5f;
		// The centered rect is moved one screen width left: on a 1000 px screen with scale 0.8,
		// width 800 gives base x 100 and start x -900.
		m_Rect.x = m_PosBaseX - Screen.width;

		m_State = eState.Out;
	}
	
	void Update()
	{
		switch(m_State)
		{
			case eState.Out:
				if(m_AppearFlag)
				{
					m_PosStart.x = m_Rect.x;
					m_PosTgt.x = m_PosBaseX;
					m_Cnt = 0f;
					m_StatePrev = m_State;
					m_State = eState.Move;
				}
				break;

			case eState.In:
				if( m_AppearFlag == false )
				{
					m_PosStart.x = m_Rect.x;
					m_PosTgt.x = m_PosBaseX - Screen.width;//新しいポイントの場所
					m_Cnt = 0f;
					m_StatePrev = m_State;
					m_State = eState.Move;
				}
				break;

			case eState.Move:
				// Flag changes during a move are seen only after it ends, when In or Out reacts on
				// the next frame.
				if(m_Cnt > moveSec)
				{
					m_Rect.x = m_PosTgt.x;
					if(m_StatePrev == eState.Out)
					{
						m_StatePrev = m_State;
						m_State = eState.In;
					}else
					{
						m_StatePrev = m_State;
						m_State = eState.Out;
					}

				}else
				{
					m_Rect.x = Mathf.Lerp(m_PosStart.x, m_PosTgt.x, m_Cnt / moveSec);
					m_Cnt += Time.deltaTime;
				}
				break;
		}
	}

	void OnGUI()
	{
		GUI.depth = depth;
		
		if(m_State != eState.Out)
		{
			GUI.DrawTexture(m_Rect, texture, ScaleMode.ScaleToFit);
		}
	}
	

}
