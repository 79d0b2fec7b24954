using UnityEngine;

/// <summary>
/// セーブ・ロード機能
/// </summary>
public class SaveManager : MonoBehaviour
{
#region メンバ変数
/// <summary>
/// FileManByteで使用
/// </summary>
    public byte getbyte = 0;

/// <summary>
/// FileManIntで使用
/// </summary>
    public int getint = 0;

/// <summary>
/// FileManFloatで使用
/// </summary>
    public float getfloat = 0.0f;

/// <summary>
/// FileManDoubleで使用
/// </summary>
    public double getdouble = 0.0;

/// <summary>
/// LoadCoreで使用
/// エラーが出た場合このメンバ変数に値が入る
/// </summary>
    private int save_err = 0;

    /// <summary>
    /// セーブファイルバージョン。　
    /// </summary>
    private int verno = 1270;
#endregion
    /// <summary>
    /// Kept across scene loads, so SendMessage replies from the stream component on this same
    /// GameObject keep landing on these fields.
    /// </summary>
    void Awake()
    {
        DontDestroyOnLoad(this);
    }


#region 公開メンバ関数
    /// <summary>
    /// 起動時にセーブファイルを読み込んでセーブファイルのバージョンNoを得る
    /// </summary>
    /// <returns>成功(1以上)失敗(マイナス)</returns>
    public int GetSaveVerNo_Local()
    {
        //このデバイスにセーブ情報を得る
        gameObject.SendMessage("AnimalFileLoadStart");
        // The header is two ints in this order, update flag then version; Save writes them in the
        // same order.
        int update  = LoadInt();        //更新フラグ
        int ver     = LoadInt();        //セーブファイルバージョンNo
        gameObject.SendMessage("FileLoadEnd");

        // A missing or empty file leaves getint at 0, so update stays 0 and this reports -1.
        if (update <= 0)
        {
            Debug.Log("savefile not found");
            return -1;
        }
        else
        {
            return ver;
        }
    }
    /// <summary>
    /// アプリケーションに格納されたセーブファイルのバージョンNo
    /// </summary>
    /// <returns>バージョンNo</returns>
    public int GetSaveVerNo_Appli()
    {
        // This is the version written by Save, not the one read from the file.
        Debug.Log(verno);
        return verno;
    }
    /// <summary>
    /// データのロード（アプリ開始時）
    /// </summary>
    public void Load()
    {
        // Cleared first so CheckLoadErr reports only this load's outcome.
        save_err = 0;

        //データがない場合　初回
        gameObject.SendMessage("AnimalFileLoadStart");
        int update  = LoadInt();   //更新フラグ
        int ver     = LoadInt();           //保存するファイルバージョンNo      
        // No data yet: the flags keep their defaults, and the file is closed before returning.
        if (update <= 0)
        {
            gameObject.SendMessage("FileLoadEnd");
            return;
        }

        //最新バージョンより新しいバージョンかチェック
        //新しいバージョンの場合は処理しない
        if (ver > verno)
        {
            save_err = 1;
            gameObject.SendMessage("FileLoadEnd");
            return;
        }
        
        if (update > 0)
        {
            LoadCore_Ver125();
        }

        gameObject.SendMessage("FileLoadEnd");
    }
    /// <summary>
    /// セーブファイルの保存
    /// </summary>
    public void Save()
    {
        // Without the managers there is nothing to save, and the file on disk is kept.
        if (AnimalUtil.GetPrefabManager() == null || AnimalUtil.GetSceanInfo() == null) { save_err = 1; return; }
        gameObject.SendMessage("AnimalFileSaveStart");
        // The 1 here is what makes the update flag positive on the next Load.
        gameObject.SendMessage("FileSaveInt", 1);                   //更新したかを取得するため仮に1を入れてみる
        gameObject.SendMessage("FileSaveInt", verno);               //保存用ファイルバージョンNo
        save_err = SaveCore_Ver125();
        gameObject.SendMessage("FileSaveEnd");
    }

#region ファイルからデータをロード
    /// <summary>
    /// ファイルからデータを１byteロード
    /// ロードしたデータはgetbyteに格納される
    /// </summary>
    /// <returns>ロードしたデータ</returns>
    private byte LoadByte()
    {
        // Reset first because FileLoadByte sends nothing at end of file, so a short file reads as
        // 0.
        getbyte = 0;
        gameObject.SendMessage("FileLoadByte");
        return getbyte;
    }
    /// <summary>
    /// ファイルからデータを4byteロード
    /// ロードしたデータはgetintに格納される
    /// </summary>
    /// <returns>ロードしたデータ</returns>
    private int LoadInt()
    {
        // Reset first: at end of file no FileManInt arrives and 0 is returned.
        getint = 0;
        gameObject.SendMessage("FileLoadInt");
        return getint;
    }
    /// <summary>
    /// ファイルからデータを4byteロード
    /// loadしたデータはgetfloatに格納される
    /// </summary>
    /// <returns>ロードしたデータ</returns>
    private float LoadFloat()
    {
        getfloat = 0;
        gameObject.SendMessage("FileLoadFloat");
        return getfloat;
    }

    /// <summary>
    /// ファイルからデータを8byteロード
    /// ロードしたデータはgetdoubleに格納される
    /// </summary>
    /// <returns>ロードしたデータ</returns>
    private double LoadDouble()
    {
        getdouble = 0.0;
        gameObject.SendMessage("FileLoadDouble");
        return getdouble;
    }
#endregion

#region ファイルからロードしたデータ取得

    /// <summary>
    /// 1byteデータを取得して保存領域にセットする
    /// </summary>
    /// <param name="data">取得したデータ</param>
    private void FileManByte(byte data)
    {
        // Reached only through SendMessage from the stream component, which is why it can stay
        // private.
        getbyte = data;
    }
    /// <summary>
    /// 4byteデータを取得して保存領域にセットする
    /// </summary>
    /// <param name="data">取得したデータ</param>
    private void FileManInt(int data)
    {
        getint = data;
    }
    /// <summary>
    /// 4byteデータを取得して保存領域にセットする
    /// </summary>
    /// <param name="data">取得したデータ</param>
    private void FileManFloat(float data)
    {
        getfloat = data;
    }

    /// <summary>
    /// 8byteデータを取得して保存領域にセットする
    /// </summary>
    /// <param name="data">取得したデータ</param>
    private void FileManDouble(double data)
    {
        getdouble = data;
    }
#endregion

/// <summary>
/// セーブ・ロード中にエラーがないかチェック
/// </summary>
/// <returns>エラーコード</returns>
    public int CheckLoadErr()
    {
        return save_err;
    }

    #region バージョンを指定したセーブ・ロード処理
    /// <summary>
    /// バージョン125用のセーブ処理
    /// </summary>
    /// <returns>成功でコード0　失敗で1</returns>
    private int SaveCore_Ver125()
    {
        AnimalPrefabManager prefab_manager = AnimalUtil.GetPrefabManager();
        if (prefab_manager == null) { return 1; }

        SceanInfo scean_info = AnimalUtil.GetSceanInfo();
        if (scean_info == null) { return 1; }

        byte data = 0;

        // Twenty bytes, one per kind index 0..19, written 1 or 0; LoadCore reads exactly the same
        // count.
        for (int i=0; i<(int)AnimalDefine.eKind.eAnimal_Max; i++){
            if (prefab_manager.IsEnable((AnimalDefine.eKind)i)){
                data = 1;
            } else {
                data = 0;
            }
            gameObject.SendMessage("FileSaveByte", data);
        }

        //幻想的な山 開放フラグ
        if (scean_info.FantasyMtnFlag){
            data = 1;
        } else {
            data = 0;
        }
        gameObject.SendMessage("FileSaveByte", data);

        //呪文表示フラグ
        if (scean_info.DispSpellFlag) {
            data = 1;
        } else {
            data = 0;
        }
        gameObject.SendMessage("FileSaveByte", data);

        //スクリーンセーバー時 最終画面で止める設定フラグ
        if (scean_info.ScreenSaverSleepFlag) {
            data = 1;
        } else {
            data = 0;
        }
        gameObject.SendMessage("FileSaveByte", data);

        //チュートリアル
        if (scean_info.TutorialFlag) {
            data = 1;
        } else {
            data = 0;
        }
        gameObject.SendMessage("FileSaveByte", data);


        //サファリビューア
        if (scean_info.SafariViewerFlag) {
            data = 1;
        } else {
            data = 0;
        }
        gameObject.SendMessage("FileSaveByte", data);


        return 0;
    }
    /// <summary>
    /// バージョン125用のロード処理 
    /// </summary>
    private void LoadCore_Ver125()
    {
        byte data = 0;
        AnimalPrefabManager prefab_manager = AnimalUtil.GetPrefabManager();
        //これ以降のセーブ・ロード順序を間違えないこと 

        // The 20 kind bytes are read even without a prefab manager, so the flags stay in step.
        for (int i = 0; i< (int)AnimalDefine.eKind.eAnimal_Max; ++i)
        {
            data = LoadByte();
            // A 0 byte never disables a kind, it only skips it.
            if (data == 1 && prefab_manager) {
                prefab_manager.SetEnable((AnimalDefine.eKind)i, true);
            }
        }


        SceanInfo scean_info = AnimalUtil.GetSceanInfo();
        if (scean_info != null)
        {
            data = LoadByte();
            // Only an exact 1 counts as true; any other value, including a missing byte read as 0,
            // gives false.
            scean_info.FantasyMtnFlag = (data == 1);

            data = LoadByte();
            scean_info.DispSpellFlag = (data == 1);

            data = LoadByte();
            scean_info.ScreenSaverSleepFlag = (data == 1);

            data = LoadByte();
            scean_info.TutorialFlag = (data == 1);

            data = LoadByte();
            scean_info.SafariViewerFlag = (data==1);
        }
    }
    #endregion
#endregion

}
