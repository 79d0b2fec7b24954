/*
 * Holds the scene types for the start, current and previous scene, plus per-type first-visit flags
 * and option flags. It maps scene types to scene names and is kept across level loads. SetType_Now
 * moves the current type to previous and clears the previous type's first flag. As a result,
 * CheckFirstSceanIn stays true for a scene until it has been left once.
 */
using UnityEngine;

/// <summary>
/// スタートシーンの情報を扱います
/// </summary>
public class SceanInfo : MonoBehaviour {

    /// <summary>
    /// シーン種設定
    /// </summary>
    public enum eSceanType {
        /// <summary>
        /// None must stay last: its value, 8, sizes the first-visit array and is used as "unset".
        /// </summary>
        StartMenu,
        StartMenuFree,
        StartMenu_au,
        FreeMove,
        World,
        ScreenSaver,
        Setting,
        Shop,
        None,
    }

    /// <summary>
    /// シーン種からシーン名を取得
    /// </summary>
    /// <param name="sceanType">シーン種</param>
    /// <returns>シーン名</returns>
    public static string GetName(eSceanType sceanType){
        // StartMenu, None and any value not listed all give "StartMenu"; Shop gives "ShopMobile".
        string str = "StartMenu";

        switch(sceanType){
            case eSceanType.StartMenu_au:
                //2016/12/12 だめもと ios10対応
                str = "StartMenu_au";
                break;
            case eSceanType.StartMenuFree:
                str = "StartMenu_FreeMobile";
                break;

            case eSceanType.FreeMove:
                str = "FreeMoveModeMobile";
                break;

            case eSceanType.World:
                str = "WorldModeMobile";
                break;

            case eSceanType.Setting:
                str = "SettingModeMobile";
                break;

            case eSceanType.Shop:
                str = "ShopMobile";
                break;

            case eSceanType.ScreenSaver:
                str = "ScreenSaverMobile";
                break;
        }

        return str;
    }

    /// <summary>
    /// Always false.
    /// </summary>
    public static bool isLINE { get { return false;} }

    /// <summary>
    /// 初回シーン状態保存用
    /// </summary>
    private bool[] mFirstFlag;

    /// <summary>
    /// 開始シーン状態
    /// </summary>
    private eSceanType mSceanStart = eSceanType.None;

    /// <summary>
    /// 現在シーン状態
    /// </summary>
    private eSceanType mSceanNow = eSceanType.None;

    /// <summary>
    /// 前のシーン状態
    /// </summary>
    private eSceanType mSceanPrev = eSceanType.None;

    /// <summary>
    /// 幻想的な山MAP取得フラグ
    /// </summary>
    private bool m_FantasyMtnFlag = false;

    /// <summary>
    /// 呪文表示フラグ
    /// </summary>
    private bool m_DisplaySpellFlag = true;

    /// <summary>
    /// チュートリアルフラグ
    /// </summary>
    private bool m_TutorialOnFlag = true;

    /// <summary>
    /// When false, the screen saver scene disables screen sleep.
    /// </summary>
    private bool m_ScreenSaverSleepFlag = false;

    /// <summary>
    /// サファリビューアーを見たかどうか
    /// </summary>
    private bool m_SafariViewerOn = false;

    /// <summary>
    /// フルバージョン迎えるかフラグ
    /// </summary>
    public bool CheckFullVer() {

        // False until SetType_Start gives a StartMenu or StartMenu_au type, since the start type
        // begins as None.
        if ((mSceanStart == eSceanType.StartMenu) || (mSceanStart == eSceanType.StartMenu_au)) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 幻想的な山取得状態を記録・取得
    /// </summary>
    public bool FantasyMtnFlag
    {
        get { return m_FantasyMtnFlag; }
        set { m_FantasyMtnFlag = value; }
    }

    /// <summary>
    /// 呪文表示
    /// </summary>
    public bool DispSpellFlag{
        get{ return m_DisplaySpellFlag;}
        set{ m_DisplaySpellFlag = value;}
    }
    
    /// <summary>
    /// チュートリアル
    /// </summary>
    public bool TutorialFlag{
        get{ return m_TutorialOnFlag;}
        set{ m_TutorialOnFlag = value;}
    }
     /// <summary>
    /// スクリーンセーバー起動後、終了サインが出ている状態でのスリープ機能
    /// </summary>
    public bool ScreenSaverSleepFlag
    {
        get { return m_ScreenSaverSleepFlag; }
        set { m_ScreenSaverSleepFlag = value; }
    }

    /// <summary>
    /// サファリビューアーを見たかどうか
    /// </summary>
    public bool SafariViewerFlag {
        get { return m_SafariViewerOn; }
        set { m_SafariViewerOn = value; }
    }

    private bool m_AlreadyIntoShop;
    
    /// <summary>
    /// ショップに入ったかどうか
    /// </summary>
    public bool AlreadyIntoShopFlag {
        get { return m_AlreadyIntoShop;}
        // Latches: once true, later sets are ignored, so it can't return to false.
        set {   if (!m_AlreadyIntoShop) { m_AlreadyIntoShop = value;}
        }
    }

    /// <summary>
    /// シーン遷移が初回かチェック真偽を返す.
    /// </summary>
    public bool CheckFirstSceanIn(){
        // Returns false while no current type is set; otherwise it reads the array built in Awake.
        if (mSceanNow != eSceanType.None)
        {
            return mFirstFlag[(int)mSceanNow];
        }
        return false;
    }

    /// <summary>
    /// 開始シーン状態を設定
    /// </summary>
    public void SetType_Start(eSceanType type){
        if (mSceanStart != type)
        {
            mSceanStart = type;
        }
    }

    /// <summary>
    /// シーン状態を変更
    /// </summary>
    public void SetType_Now(eSceanType type){
        // Setting the same type again changes nothing, so the previous type is kept. For example,
        // None to ScreenSaver clears no flag. ScreenSaver to Shop then clears ScreenSaver's flag,
        // so a later return finds it false.
        if (mSceanNow != type)
        {
            mSceanPrev = mSceanNow;
            mSceanNow = type;
            //前のシーンを遷移済みにする
            if (mSceanPrev != eSceanType.None)
            {
                mFirstFlag[(int)mSceanPrev] = false;
            }
        }
    }

    /// <summary>
    /// 現在のシーン状態を取得
    /// </summary>
    public eSceanType GetType_Now(){
        return mSceanNow;
    }
    /// <summary>
    /// 前のシーン状態を取得
    /// </summary>
    public eSceanType GetType_Prev(){
        return mSceanPrev;
    }

    /// <summary>
    /// 最初のシーン状態を取得
    /// </summary>
    public eSceanType GetType_Start(){
        return mSceanStart;
    }

    /// <summary>
    /// 前のシーン状態のシーン名を取得
    /// </summary>
    public string GetName_Prev(){
        // With no previous type this gives "StartMenu".
        return GetName(mSceanPrev);
    }

    /// <summary>
    /// 最初のシーン状態のシーン名を取得
    /// </summary>
    public string GetName_Start(){
        return GetName(mSceanStart);
    }

	/// <summary>
	/// Every type starts as not yet visited; the object survives level loads.
	/// </summary>
	void Awake () {
        //シーン遷移の際には残しておく
        DontDestroyOnLoad(this);
        mFirstFlag = new bool[(int)eSceanType.None];//初回シーン遷移状態を全て未遷移にセットする
        for (int i = 0; i < (int)eSceanType.None; i++)
        {
            mFirstFlag[i] = true;
        }
	}

	// Use this for initialization
	void Start () {
	}
	
}
