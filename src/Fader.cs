/*
 * Draws a full-screen texture with animated alpha to cover or uncover the scene. FadeIn, FadeOut,
 * FadeSet and FadeClear set alpha, direction and state; Update moves alpha at fadeSpeed per second
 * until it reaches 0 or 1 and then stops, which callers poll with CheckFadeEnd.
 */
using UnityEngine;

public class Fader : MonoBehaviour {
	public float fadeSpeed = 0.3f;
	public int drawDepth = -1000;
	
	private float m_Alpha = 1.0f;
	private float m_FadeDir = -1.0f;
	
	public Texture2D fadeOutTexture;
	private Rect m_DrawRec;

	private enum EStateFade
	{
		Stop,
		Doing
	}

	private EStateFade m_State;
	public bool startFadeOut;

	public void FadeIn()
	{
		m_Alpha = 1.0f;
		m_FadeDir = -1.0f;
		m_State = EStateFade.Doing;
	}

	public void FadeOut()
	{
		m_Alpha = 0.0f;
		m_FadeDir = 1.0f;
		m_State = EStateFade.Doing;
	}

	public void FadeSet()
	{
		m_Alpha = 1.0f;
		m_FadeDir = 0.0f;
		m_State = EStateFade.Stop;
	}

	public void FadeClear()
	{
		m_Alpha = 0.0f;
		m_FadeDir = 0.0f;
		m_State = EStateFade.Stop;
	}

	public bool CheckFadeEnd()
	{
		return m_State == EStateFade.Stop;
	}

	void Awake()
	{
		if(startFadeOut)
		{
			FadeSet();
		}else
		{
			FadeClear();
		}

		m_DrawRec.x = 0f;
		m_DrawRec.y = 0f;
		// Screen size is read once here; the rect keeps that size afterwards.
		m_DrawRec.width = Screen.width;
		m_DrawRec.height = Screen.height;

	}

	void Update()
	{
		switch( m_State )
		{
		    case EStateFade.Stop:
				break;

			case EStateFade.Doing:
				// At fadeSpeed 0.3 a full fade takes about 3.3 seconds.
				m_Alpha += m_FadeDir * fadeSpeed * Time.deltaTime;
				m_Alpha = Mathf.Clamp01(m_Alpha);
				
				if(m_FadeDir < 0.0f)
				{
					if(m_Alpha <= 0.0f)
					{
						m_State = EStateFade.Stop;
					}
				}
				else
				{
					if(m_Alpha >= 1.0f)
					{
						m_State = EStateFade.Stop;
					}
				}
			
				break;
		}
	}

	void OnGUI()
	{
		Color color = GUI.color;

		switch( m_State )
		{
		    case EStateFade.Stop:
				// When stopped, only full opacity is drawn, so the screen stays covered after a
				// fade-out or FadeSet and clear after a fade-in or FadeClear.
				if(m_Alpha >= 1.0f)
				{
					color.a = m_Alpha;
					GUI.color = color;
					GUI.depth = drawDepth;
					GUI.DrawTexture(m_DrawRec, fadeOutTexture);
				}
				break;

			case EStateFade.Doing:
				color.a = m_Alpha;
				GUI.color = color;
				GUI.depth = drawDepth;
				GUI.DrawTexture(m_DrawRec, fadeOutTexture);
				break;
		}
	}
}
