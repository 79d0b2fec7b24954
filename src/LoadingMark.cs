/*
 * Shows a loading overlay: a half-transparent full-screen background, a loading image at the
 * right, and an icon that steps through the anim frames about every half second. SetOnFlag drives
 * it; Update switches between on and off, and OnGUI draws only while on.
 */
using UnityEngine;

public class LoadingMark : MonoBehaviour {
	
	public Texture2D[] anim;
	public Texture2D loadingTex;
	
	public Texture2D bgTex;
	
	private Rect m_RectBG;
	private Rect m_RectAnim;
	private Rect m_RectLoading;

	private enum eLoadingAnim
	{
		eOff,
		eOn
	};

	private eLoadingAnim m_State;

	private float m_Cnt;
	
	private float m_Alpha = 0.5f;
	
	private int m_AnimCnt;
	
	private const int Depth_BG = -900;
	private const int Depth_Mark = -1000;
	
	private bool on;
	
	public void SetOnFlag(bool flag)
	{
		on = flag;
	}

	void Awake()
	{
		m_AnimCnt = 0;

		// Starts on, but the first Update turns it off unless SetOnFlag(true) was called earlier.
		m_State = eLoadingAnim.eOn;
		
		m_RectBG.x = 0f;
		m_RectBG.y = 0f;
		m_RectBG.width = Screen.width;
		m_RectBG.height = Screen.height;
		
		m_RectLoading.height = Screen.height * 0.10f;
		m_RectLoading.width = m_RectLoading.height * 4f;
		m_RectLoading.x = Screen.width - m_RectLoading.width;
		// The loading image is 10% of screen height tall and four times as wide, right-aligned;
		// below 768 px its bottom sits at 80% of the height, otherwise 100 px above the screen
		// bottom.
		if(Screen.height < 768)
		{
			m_RectLoading.y = Screen.height * 0.8f - m_RectLoading.height;
		}
		else
		{
			m_RectLoading.y = Screen.height - 100f - m_RectLoading.height;
		}

		m_RectAnim.x = m_RectLoading.x;
		m_RectAnim.y = m_RectLoading.y;
		m_RectAnim.width = Screen.height * 0.10f;
		m_RectAnim.height = Screen.height * 0.10f;
		
		m_Cnt = 0f;

	}

	void Update()
	{

		switch( m_State )
		{
		    case eLoadingAnim.eOff:
				if(on)
				{
					m_Cnt = 0f;
					m_AnimCnt = 0;
					m_State = eLoadingAnim.eOn;
				}
				break;

        case eLoadingAnim.eOn:
			if(on == false)
			{
				m_State = eLoadingAnim.eOff;
			}else
            {
				if(m_Cnt > 0.5f)
				{
					m_Cnt = 0f;
					// After the last frame the index wraps back to 0.
					if(m_AnimCnt < (anim.Length - 1))
					{
						m_AnimCnt++;
					}else
					{
						m_AnimCnt = 0;
					}
				}else
					m_Cnt += Time.deltaTime;
            
            }
			break;
		}
	}

	void OnGUI()
	{

		switch( m_State )
		{
			case eLoadingAnim.eOff:
				break;
			
		case eLoadingAnim.eOn:
			Color color = GUI.color;
			if(bgTex)
			{
				color.a = m_Alpha;
				GUI.color = color;
				GUI.depth = Depth_BG;
				GUI.DrawTexture(m_RectBG, bgTex);
			}
			
			color.a = 1.0f;
			GUI.color = color;
			// Lower GUI depth draws on top, so the mark at -1000 sits above the background at
			// -900.
			GUI.depth = Depth_Mark;
			GUI.DrawTexture(m_RectLoading, loadingTex);	
			
			if(anim == null)
			{
			}else
			{
				if(m_AnimCnt < anim.Length && anim[m_AnimCnt])
				{
					GUI.DrawTexture(m_RectAnim, anim[m_AnimCnt]);
				}
			}
			break;

		}

	}

}
