using UnityEngine;
#if UNITY_IPHONE || UNITY_ANDROID
#else
using UnityEngine.SceneManagement;
#endif

public class Logo : MonoBehaviour {
	
	public Texture logoTex;
	
	public Texture logobackTex;

	public float logoSec = 2.5f; //最初は何も受け付けない時間
	public Fader fader; //フェード処理を担当

	public LoadingMark loadMark;
	  
	private Rect m_TexRect;
	
	private float m_Cnt;

	private int m_Step; //基本処理の進行状態
	
	void Awake()
	{
		m_Cnt = logoSec;

		m_Step = 0;

		if(logoTex != null)
		{
			m_TexRect.height = 1.5f * Screen.height;
			float aspect = (float)logoTex.width / (float)logoTex.height;
			m_TexRect.width = m_TexRect.height * aspect;
			m_TexRect.x = (Screen.width - m_TexRect.width) * 0.5f;
			m_TexRect.y = (Screen.height - m_TexRect.height) * 0.5f;
		}

		SetFadeClear();
	}
	
	void Update()
	{
	
		switch(m_Step)
		{
			case 0:
			m_Cnt -= Time.deltaTime;
			if(m_Cnt < 0 && Input.GetMouseButtonDown(0))
			{
				SetFadeOut();
				++m_Step;
			}
			break;

			case 1:
			if(CheckFadeEnd())
			{
					if(loadMark)
					{
						loadMark.SetOnFlag(true);
					}
					++m_Step;
			}
			break;
			
			case 2:
#if UNITY_IPHONE || UNITY_ANDROID
			Application.LoadLevel(1);
#else
			SceneManager.LoadScene(1);
#endif
			++m_Step;
			break;
		}

	}

	void OnGUI()
	{
		if(logobackTex != null)
		{
			var rc = new Rect(0f, 0f, Screen.width, Screen.height);
			GUI.DrawTexture(rc, logobackTex);
		}
		if(logoTex != null)
		{
			GUI.DrawTexture(m_TexRect, logoTex);
		}
	}

	private bool SetFadeOut()
	{
		if(fader)
		{
			fader.FadeOut();
			return true;
		}
		
		return false;
	}
	
	private bool SetFadeIn()
	{
		if(fader)
		{
			fader.FadeIn();
			return true;
		}
		
		return false;
	}

	private bool SetFadeClear()
	{
		if(fader)
		{
			fader.FadeClear();
			return true;
		}
		
		return false;
	}

	private bool CheckFadeEnd()
	{
		if(fader)
		{
			return fader.CheckFadeEnd();
		}
		return false;
	}
}
