/*
 * Keeps a persistent singleton that grants a timed trial of one unbought animal pack.
 * _randomUnlockPack picks the pack and stamps the start time in seconds since 1970, Save stores
 * both in PlayerPrefs, and Start reloads them so a trial survives restarts. Each frame
 * UpdateUnlock recomputes the flag from the clock, and Update reacts to its changes, removing
 * banner ads when a trial begins. Static accessors read the single instance and return false or -1
 * when it is absent.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.Advertisements;

using System;

public class TrialUnlockMgr : MonoBehaviour
{

  private static TrialUnlockMgr s_Inst = null;

  public const int UNLOCK_PACK_MAX = 5;

  public const int UNLOCK_TIME_SEC = 60 * 30; // 30分で開放しちゃう.

  class UnlockSaveInfo
  {
    public int packIdx;
    public long startTime;
  }

  private static string SAVE_KEY = "TrialUnlockInfo";

  private bool m_UnlockFlag = false;

  private int m_UnlockPackIdx = 0;
  private long m_UnlockTime = 0;

  private DateTime m_BaseDateTime;

  /// <summary>
  /// Flag from the previous Update, compared against the current one to detect the start and end of
  /// a trial.
  /// </summary>
  private bool m_PrevUnlockFlag = false; // 前回のフラグ.

  private bool m_UnlockEndFlag = false; // 現時点のデータでの開封は終わっている.


  public static bool IsEnable()
  {
    return IsLockedPackExist();
  }

  public static bool IsNotification()
  {
    return IsEnable() && IsUnlock() == false && Advertisement.IsReady();
  }


  public static bool IsUnlock()
  {
    if (s_Inst != null) {
      return s_Inst.m_UnlockFlag;
    }
    return false;
  }

  public static int GetUnlockPackIdx()
  {
    if (s_Inst != null && s_Inst.m_UnlockFlag == true) {

      return s_Inst.m_UnlockPackIdx;
    }
    return -1;
  }

  public static bool IsUnlockAnimal(AnimalDefine.eKind kind)
  {
    if (s_Inst != null) {
      return s_Inst._isUnlockAnimal(kind);
    }
    return false;
  }

  public static int RandomUnlockPack()
  {
    if (s_Inst != null) {
      return s_Inst._randomUnlockPack();
    }
    return -1;
  }


  public static void ClearUnlockEnd()
  {
    if (s_Inst != null) {
      s_Inst.m_UnlockEndFlag = false;
    }
  }

  public static bool IsUnlockEnd()
  {
    return false;
  }



  void Awake()
  {
    if (s_Inst == null) {
      s_Inst = this;

      DontDestroyOnLoad(gameObject);

    }
    else {
      Destroy(gameObject);
    }

    m_BaseDateTime = new DateTime(1970, 1, 1, 0, 0, 0);

    m_UnlockFlag = false;
    m_UnlockPackIdx = -1;
    m_UnlockTime = 0;

    m_PrevUnlockFlag = false;
    m_UnlockEndFlag = false;
  }

  void OnDestroy()
  {
    if (s_Inst == this) {
      s_Inst = null;
    }
  }

  /// <summary>
  /// Load must run first so a saved start time counts from the first frame.
  /// </summary>
  void Start()
  {
    Load();
    UpdateUnlock();
  }

  void Update()
  {
    UpdateUnlock();

    // A pick made by _randomUnlockPack sets the flag directly, so the next Update still sees the
    // rising edge and removes the ad.
    if (m_PrevUnlockFlag != m_UnlockFlag) {
      if (m_UnlockFlag == true) {
        AdUtil.DeleteAd(); // 広告を削除.

        Debug.Log("TrialUnlockMgr: Start Unlock");

      }
      else {
        m_UnlockEndFlag = true;

        Debug.Log("TrialUnlockMgr: Finish Unlock");
      }
    }

    m_PrevUnlockFlag = m_UnlockFlag;


  }

  void UpdateUnlock()
  {
    if (m_UnlockTime <= 0) {
      m_UnlockFlag = false;
    }
    // Example: started at 1000 and now 2500 gives 1500, within the 1800-second window, so
    // unlocked; at 2900 the difference 1900 ends it, and a clock set before the start gives a
    // negative difference, also locked.
    long nowTime = (long)DateTime.Now.Subtract(m_BaseDateTime).TotalSeconds;
    long deltaTime = nowTime - m_UnlockTime;
    if ( (deltaTime >= 0) && (deltaTime <= UNLOCK_TIME_SEC)) {
      m_UnlockFlag = true;

    }
    else {
      m_UnlockFlag = false;
    }
  }

  void Load()
  {
    if (PlayerPrefs.HasKey(SAVE_KEY) == true) {
      try {
        string json = PlayerPrefs.GetString(SAVE_KEY);

        UnlockSaveInfo info = JsonUtility.FromJson<UnlockSaveInfo>(json);

        // Out-of-range indices and non-positive times fall back to no pack and no start; any parse
        // error leaves the Awake defaults.
        if (info.packIdx >= 0 && info.packIdx < UNLOCK_PACK_MAX) {
          m_UnlockPackIdx = info.packIdx;
        }
        else {
          m_UnlockPackIdx = -1;
        }

        if (info.startTime > 0) {
          m_UnlockTime = info.startTime;

        }
        else {
          m_UnlockTime = 0;
        }

      }
      catch (Exception) {

      }
    }

  }

  void Save()
  {
    UnlockSaveInfo info = new UnlockSaveInfo();

    info.packIdx = m_UnlockPackIdx;
    info.startTime = m_UnlockTime;

    string json = JsonUtility.ToJson(info);

    PlayerPrefs.SetString(SAVE_KEY, json);

  }


  static bool IsLockedPackExist()
  {
    if (ShopUtil.CheckExist_Transaction(5) == true) {
      // FullVerが購入済みだったら出現は無し.
      return false;
    }
    

    // Returns true on the first pack among 0 to UNLOCK_PACK_MAX minus 1 without a transaction; the
    // list version below uses the same test.
    for (var i = 0; i < UNLOCK_PACK_MAX; i++) {
      if (ShopUtil.CheckExist_Transaction(i) == false) {
        // 未購入.
        return true;
      }
    }

    return false;
  }

  /// <summary>
  /// アンロック可能 Pack index のリスト取得
  /// </summary>
  static List<int> GetUnlockPackIdxList()
  {
    // Stays empty when transaction 5 exists or every pack already has one.
    List<int> list = new List<int>();
  
    if (ShopUtil.CheckExist_Transaction(5) == false) {
      // FullVerが購入済みでなければ.
      for (var i = 0; i < UNLOCK_PACK_MAX; i++) {
        if (ShopUtil.CheckExist_Transaction(i) == false) {
          // 未購入.
          list.Add(i);
        }
      }

    }

    return list;
  }

  // アンロックする pack index をランダムで決める.
  int _randomUnlockPack()
  {
    List<int> list = GetUnlockPackIdxList();

    // With nothing left to unlock, the current trial, if any, is left untouched.
    if (list.Count <= 0) {
      return -1;
    }

    // Range with ints excludes the upper bound, so with list [1, 3] r is 0 or 1 and the pack is 1
    // or 3, each equally likely.
    int r = UnityEngine.Random.Range(0, list.Count);

    m_UnlockPackIdx = list[r];
    m_UnlockTime = (long)DateTime.Now.Subtract(m_BaseDateTime).TotalSeconds;

    m_UnlockFlag = true;

    Debug.Log("TrialUnlockMgr: Unlock " + m_UnlockPackIdx.ToString());

    Save();

    return m_UnlockPackIdx;
  }

  bool _isUnlockAnimal(AnimalDefine.eKind kind)
  {
    if (m_UnlockFlag == true) {
      // Starts at -2 so kinds outside every pack never match, even when no pack is selected and
      // m_UnlockPackIdx is -1.
      int packIdx = -2;

      switch (kind) {
        case AnimalDefine.eKind.eAnimal_Giraffe:
        case AnimalDefine.eKind.eAnimal_Owl:
        case AnimalDefine.eKind.eAnimal_PolarBear:
          packIdx = 0;
          break;

        case AnimalDefine.eKind.eAnimal_Gorilla:
        case AnimalDefine.eKind.eAnimal_Lion:
        case AnimalDefine.eKind.eAnimal_Tortoise:
          packIdx = 1;
          break;

        case AnimalDefine.eKind.eAnimal_Penguin:
        case AnimalDefine.eKind.eAnimal_Rhino:
        case AnimalDefine.eKind.eAnimal_WTiger:
          packIdx = 2;
          break;

        case AnimalDefine.eKind.eAnimal_Kangaroo:
        case AnimalDefine.eKind.eAnimal_Panda:
        case AnimalDefine.eKind.eAnimal_Wolf:
          packIdx = 3;
          break;

        case AnimalDefine.eKind.eAnimal_Camel:
        case AnimalDefine.eKind.eAnimal_Eagle:
        case AnimalDefine.eKind.eAnimal_Hippo:
          packIdx = 4;
          break;

      }

      if (packIdx == m_UnlockPackIdx) {
        return true;
      }
    }

    // アンロック中ではなかった.
    return false;
  }



}
