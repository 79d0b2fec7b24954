// Stand-in for the Melletia ad SDK: a banner MonoBehaviour that draws a blank placeholder at the
// top while visible, an interstitial that the next tap closes, and the more-apps page request,
// which is only printed.
using UnityEngine;

public class MelletiaBannerView : MonoBehaviour
{
	public enum ePosType { TopCenter, BottomCenter }
	public enum eSizeType { iAd_Landscape, AdMob_320x50, MelletiaAd_320x50 }

	internal static bool visible = true;
	static readonly Texture2D placeholder = new Texture2D("MelletiaBanner", 320, 50);

	public static void SetVisible(bool flag)
	{
		visible = flag;
		Engine.Print("banner: " + (flag ? "shown" : "hidden"));
	}

	// The banner lives on over scene loads, as the plugin's native view does.
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		Engine.Print("banner: created");
	}

	void OnDestroy() { Engine.Print("banner: removed"); }

	void OnGUI()
	{
		if (visible) { GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height * 0.14583333f), placeholder); }
	}
}

public class MelletiaInterstitialAduGUIMgr
{
	static GameObject s_Open;

	public static void Show()
	{
		if (s_Open) { return; }
		s_Open = new GameObject("MelletiaInterstitial");
		s_Open.AddComponent<Interstitial>();
		Engine.Print("interstitial: opened");
	}

	public static bool IsClosed() { return !s_Open; }

	public static void AuSmartPathOn() { Engine.Print("interstitial: au smart pass on"); }

	internal class Interstitial : MonoBehaviour
	{
		static readonly Texture2D placeholder = new Texture2D("MelletiaInterstitial", 480, 320);

		void Awake() { DontDestroyOnLoad(gameObject); }

		void Update()
		{
			if (Input.GetMouseButtonDown(0))
			{
				Destroy(gameObject);
				Engine.Print("interstitial: closed");
			}
		}

		void OnGUI() { GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), placeholder); }
	}
}

public class MelletiaAd
{
	public static void MoreClickURL() { Engine.Print("more apps: page requested"); }
}
