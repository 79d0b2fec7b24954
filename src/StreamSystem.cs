using UnityEngine;
using System.IO;

/// <summary>
/// セーブデータを読み書きする
/// </summary>
public class StreamSystem : MonoBehaviour
{
    #region メンバ変数
    private BinaryReader binRead;
    private BinaryWriter binWrite;
    #endregion

	// Use this for initialization
	void Start ()
    {

	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

#region セーブ・ロード関数
    /// <summary>
    /// ファイルロード開始
    /// 「AnimalFileLoadStart」でコール
    /// </summary>
    private bool AnimalFileLoadStart()
    {

        // An open reader is reused; it is not reopened.
        if (binRead != null)
            return true;

        // Both load and save use this same fixed file name under persistentDataPath.
        string path = CreateFilePath("en49t5hi97ho");
        return FileLoadStart(path);

    }
    /// <summary>
    /// ファイルセーブ開始
    /// 「AnimalFileSaveStart」でコール
    /// </summary>
    private bool AnimalFileSaveStart()
    {

        // An open writer is reused; the file is not recreated.
        if (binWrite != null)
            return true;

        string path = CreateFilePath("en49t5hi97ho");
        return FileSaveStart(path);

    }
    /// <summary>
    /// ファイルロード開始
    /// 対象ファイルのオープン
    /// </summary>
    /// <param name="filename">絶対パスファイル名</param>
    private bool FileLoadStart(string filename)
    {
        binRead = FileLoad(filename);
        if (binRead == null)
            return false;

        return true;
    }
    /// <summary>
    /// ファイルセーブ開始
    /// 対象ファイルのオープン
    /// </summary>
    /// <param name="filename">絶対パスファイル名</param>
    private bool FileSaveStart(string filename)
    {
        binWrite = FileSave(filename);
        if (binWrite == null)
            return false;

        return true;
    }

    /// <summary>
    /// ファイルロード終了
    /// ファイルクローズ
    /// </summary>
    private void FileLoadEnd()
    {
        // Throws if no reader is open; Load and GetSaveVerNo_Local always send this after a start.
        binRead.Close();
        binRead = null;
    }
    /// <summary>
    /// ファイルセーブ終了
    /// ファイルクローズ
    /// </summary>
    private void FileSaveEnd()
    {
        binWrite.Close();
        binWrite = null;
    }

    /// <summary>
    /// バイトデータのセーブ
    /// </summary>
    private bool FileSaveByte(byte data)
    {
        binWrite.Write(data);
        return true;
    }
    /// <summary>
    /// int32のセーブ
    /// </summary>
    private bool FileSaveInt(int data)
    {
        binWrite.Write(data);
        return true;
    }

    private bool FileSaveFloat(float data)
    {
        binWrite.Write(data);
        return true;
    }

    private bool FileSaveDouble(double data)
    {
        binWrite.Write(data);
        return true;
    }


    /// <summary>
    /// バイトデータのロード
    /// </summary>
    private void FileLoadByte()
    {
        // At end of stream no reply is sent, so the caller keeps its reset 0.
        if (binRead.BaseStream.Position < binRead.BaseStream.Length)
        {
            byte val = binRead.ReadByte();
            gameObject.SendMessage("FileManByte", val);
        }
    }
    /// <summary>
    /// int32のロード
    /// </summary>
    private void FileLoadInt()
    {
        if (binRead.BaseStream.Position < binRead.BaseStream.Length)
        {
            int val = binRead.ReadInt32();
            gameObject.SendMessage("FileManInt", val);
        }
    }
    /// <summary>
    /// floatのロード
    /// </summary>
    private void FileLoadFloat()
    {
        if (binRead.BaseStream.Position < binRead.BaseStream.Length)
        {
            float val = binRead.ReadSingle();
            gameObject.SendMessage("FileManFloat", val);
        }
    }
    /// <summary>
    /// doubleのロード
    /// </summary>
    private void FileLoadDouble()
    {
        if (binRead.BaseStream.Position < binRead.BaseStream.Length)
        {
            double val = binRead.ReadDouble();
            gameObject.SendMessage("FileManDouble", val);
        }
    }

    /// <summary>
    /// ファイルのオープン
    /// </summary>
    /// <param name="filename">ファイル名</param>
    /// <returns>ファイルのオープン戻り値</returns>
    private BinaryReader FileLoad(string filename)
    {
        // FileMode.Open throws when the file is absent, rather than returning null.
        return new BinaryReader(File.Open(filename, FileMode.Open));
    }

    /// <summary>
    /// ファイルのセーブ
    /// </summary>
    /// <param name="filename">ファイル名</param>
    /// <returns>書き込み用ライター</returns>
    private BinaryWriter FileSave(string filename)
    {
        // FileMode.Create truncates, so each save fully replaces the previous file.
        return new BinaryWriter(File.Open(filename, FileMode.Create));
    }
    /// <summary>
    /// ファイルパスのパスを決める（サンドボックスの位置）
    /// </summary>
    /// <param name="fileName">ファイル名</param>
    /// <returns>ファイルパス</returns>
    private string CreateFilePath(string fileName)
    {
        return Application.persistentDataPath + "/" + fileName;
    }
    #endregion

}
