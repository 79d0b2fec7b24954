/*
 * Static defaults for a banner view: a network index, screen position, height adjustment, parental
 * gate setting, a publisher ID per platform and a size type per network.
 */
using UnityEngine;

public class MelletiaBannerViewIni
{
	public static int m_IniMelletiaAppliID = 5; //0:iAd 5:AdMob 9:GoogleADX 11:MelletiaAd

	public static MelletiaBannerView.ePosType m_IniPosType = MelletiaBannerView.ePosType.TopCenter; //表示位置

	public static bool m_IniBannerHeightiAdAdjust = true; //iAdのバナーをはみ出さないよう調整する
	public static int m_IniBannerHeightSize = 0; //ネイティブ広告を使用する場合の広告の高さを取得 広告の数値とターゲットの解像度での数値となるので iOSとAndroidは異なるので注意
	public static bool m_IniMelletiaAdParentGate = false; //ペアレンタルゲートを使用するかどうか

	//パブリッシャーID--------
	public static string m_IniAdMobPublisherID_IOS = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
	public static string m_IniAdMobPublisherID_ANDROID = "ca-app-pub-XXXXXXXXXXXXXXXX/YYYYYYYYYY";

	//サイズタイプ--------
	public static MelletiaBannerView.eSizeType m_IniSizeType_iAd = MelletiaBannerView.eSizeType.iAd_Landscape; //iAdのタイプ
	/// <summary>
	/// All fields are mutable statics, so a value changed at run time is seen by every reader from
	/// then on.
	/// </summary>
	public static MelletiaBannerView.eSizeType m_IniSizeType_AdMob = MelletiaBannerView.eSizeType.AdMob_320x50; //AdMobのタイプ
	public static MelletiaBannerView.eSizeType m_IniSizeType_MelletiaAd = MelletiaBannerView.eSizeType.MelletiaAd_320x50; //Propeadのタイプ
}
