/*
 * Holds a prefab and an enabled flag for each animal kind, all as public fields, and answers
 * lookups by kind through parallel switch statements. SetEnable writes a flag and IsEnable reads
 * it, while IsEnableWithTrialUnlock lets TrialUnlockMgr report a kind as available regardless of
 * its flag. The object survives scene loads, and its Start calls SaveUtil.Load. A kind with no
 * matching case reads as disabled and gets a null prefab, and writes to it are ignored.
 */
using UnityEngine;

public class AnimalPrefabManager : MonoBehaviour {
	/// <summary>
	/// One prefab per kind; GetPrefab returns the field for the requested kind, so an unassigned
	/// field yields null.
	/// </summary>
	public GameObject mCamelPrefab;
	public GameObject mEaglePrefab;
	public GameObject mElephantPrefab;
	public GameObject mGiraffePrefab;
	public GameObject mGorillaPrefab;
	public GameObject mHippoPrefab;
	public GameObject mKangarooPrefab;
	public GameObject mLionPrefab;
	public GameObject mOwlPrefab;
	public GameObject mPandaPrefab;
	public GameObject mParrotPrefab;
	public GameObject mPenguinPrefab;
	public GameObject mPolarBearPrefab;
	public GameObject mRhinoPrefab;
	public GameObject mTigerPrefab;
	public GameObject mTortoisePrefab;
	public GameObject mWhalePrefab;
	public GameObject mWolfPrefab;
	public GameObject mWTigerPrefab;
	public GameObject mZebraPrefab;

	/// <summary>
	/// Enabled flags default to false unless set in the inspector or through SetEnable; IsEnable
	/// and the factory's list building read them.
	/// </summary>
	public bool mCamelFlag;
	public bool mEagleFlag;
	public bool mElephantFlag;
	public bool mGiraffeFlag;
	public bool mGorillaFlag;
	public bool mHippoFlag;
	public bool mKangarooFlag;
	public bool mLionFlag;
	public bool mOwlFlag;
	public bool mPandaFlag;
	public bool mParrotFlag;
	public bool mPenguinFlag;
	public bool mPolarBearFlag;
	public bool mRhinoFlag;
	public bool mTigerFlag;
	public bool mTortoiseFlag;
	public bool mWhaleFlag;
	public bool mWolfFlag;
	public bool mWTigerFlag;
	public bool mZebraFlag;
	
	void Awake()
	{
		// Passing this component keeps its GameObject alive across scene loads, so these flags and
		// prefabs persist between scenes.
		DontDestroyOnLoad(this);
	}
	
	// Use this for initialization
	void Start ()
	{
		// Start runs once for this object, and because the object persists, later scene loads do
		// not call it again.
		SaveUtil.Load();
	}
	
	// 動物の可不可を設定
	public void SetEnable(AnimalDefine.eKind kind,bool flag)
	{
		// A kind with no case here, such as eAnimal_Max, is ignored and no flag changes.
		switch(kind)
		{
		case AnimalDefine.eKind.eAnimal_Camel: 			mCamelFlag = flag;		break;
		case AnimalDefine.eKind.eAnimal_Eagle: 			mEagleFlag = flag;		break;
		case AnimalDefine.eKind.eAnimal_Elephant: 		mElephantFlag = flag;	break;
		case AnimalDefine.eKind.eAnimal_Giraffe: 		mGiraffeFlag = flag;	break;
		case AnimalDefine.eKind.eAnimal_Gorilla: 		mGorillaFlag = flag;	break;
		case AnimalDefine.eKind.eAnimal_Hippo: 			mHippoFlag = flag;		break;
		case AnimalDefine.eKind.eAnimal_Kangaroo: 		mKangarooFlag = flag;	break;
		case AnimalDefine.eKind.eAnimal_Lion: 			mLionFlag = flag;		break;
		case AnimalDefine.eKind.eAnimal_Owl: 			mOwlFlag = flag;		break;
		case AnimalDefine.eKind.eAnimal_Panda: 			mPandaFlag = flag;		break;
		case AnimalDefine.eKind.eAnimal_Parrot: 		mParrotFlag = flag;		break;
		case AnimalDefine.eKind.eAnimal_Penguin:		mPenguinFlag = flag;	break;
		case AnimalDefine.eKind.eAnimal_PolarBear: 		mPolarBearFlag = flag;	break;
		case AnimalDefine.eKind.eAnimal_Rhino:			mRhinoFlag = flag;		break;
		case AnimalDefine.eKind.eAnimal_Tiger:	 		mTigerFlag = flag;		break;
		case AnimalDefine.eKind.eAnimal_Tortoise: 		mTortoiseFlag = flag;	break;
		case AnimalDefine.eKind.eAnimal_Whale: 			mWhaleFlag = flag;		break;
		case AnimalDefine.eKind.eAnimal_Wolf: 			mWolfFlag = flag;		break;
		case AnimalDefine.eKind.eAnimal_WTiger: 		mWTigerFlag = flag;		break;
		case AnimalDefine.eKind.eAnimal_Zebra: 			mZebraFlag = flag;		break;
		}
	}
	
	// 動物の可不可を取得
	public bool IsEnable(AnimalDefine.eKind kind)
	{
		// Defaults to false, so an unmatched kind reads as disabled.
		bool flag = false;
		switch(kind)
		{
		case AnimalDefine.eKind.eAnimal_Camel: 			flag = mCamelFlag;		break;
		case AnimalDefine.eKind.eAnimal_Eagle: 			flag = mEagleFlag;		break;
		case AnimalDefine.eKind.eAnimal_Elephant: 		flag = mElephantFlag;	break;
		case AnimalDefine.eKind.eAnimal_Giraffe: 		flag = mGiraffeFlag;	break;
		case AnimalDefine.eKind.eAnimal_Gorilla: 		flag = mGorillaFlag;	break;
		case AnimalDefine.eKind.eAnimal_Hippo: 			flag = mHippoFlag;		break;
		case AnimalDefine.eKind.eAnimal_Kangaroo: 		flag = mKangarooFlag;	break;
		case AnimalDefine.eKind.eAnimal_Lion: 			flag = mLionFlag;		break;
		case AnimalDefine.eKind.eAnimal_Owl: 			flag = mOwlFlag;		break;
		case AnimalDefine.eKind.eAnimal_Panda: 			flag = mPandaFlag;		break;
		case AnimalDefine.eKind.eAnimal_Parrot: 		flag = mParrotFlag;		break;
		case AnimalDefine.eKind.eAnimal_Penguin:		flag = mPenguinFlag;	break;
		case AnimalDefine.eKind.eAnimal_PolarBear: 		flag = mPolarBearFlag;	break;
		case AnimalDefine.eKind.eAnimal_Rhino:			flag = mRhinoFlag;		break;
		case AnimalDefine.eKind.eAnimal_Tiger:	 		flag = mTigerFlag;		break;
		case AnimalDefine.eKind.eAnimal_Tortoise: 		flag = mTortoiseFlag;	break;
		case AnimalDefine.eKind.eAnimal_Whale: 			flag = mWhaleFlag;		break;
		case AnimalDefine.eKind.eAnimal_Wolf: 			flag = mWolfFlag;		break;
		case AnimalDefine.eKind.eAnimal_WTiger: 		flag = mWTigerFlag;		break;
		case AnimalDefine.eKind.eAnimal_Zebra: 			flag = mZebraFlag;		break;
		}
		return flag;
	}
	
	public bool IsEnableWithTrialUnlock(AnimalDefine.eKind kind)
	{
		// The unlock check comes first, so an unlocked kind reads as enabled even when its flag is
		// false; only otherwise does the stored flag decide.
		if(TrialUnlockMgr.IsUnlockAnimal(kind)){ return true; } 
		return IsEnable(kind);
	}

	// スポーンするプレハブを取得
	public GameObject GetPrefab(AnimalDefine.eKind kind)
	{
		// Stays null for an unmatched kind, and callers receive that null unchanged.
		GameObject tmp = null;
		switch(kind)
		{
		case AnimalDefine.eKind.eAnimal_Camel: 			tmp = mCamelPrefab;			break;
		case AnimalDefine.eKind.eAnimal_Eagle: 			tmp = mEaglePrefab;			break;
		case AnimalDefine.eKind.eAnimal_Elephant: 		tmp = mElephantPrefab;		break;
		case AnimalDefine.eKind.eAnimal_Giraffe: 		tmp = mGiraffePrefab;		break;
		case AnimalDefine.eKind.eAnimal_Gorilla: 		tmp = mGorillaPrefab;		break;
		case AnimalDefine.eKind.eAnimal_Hippo: 			tmp = mHippoPrefab;			break;
		case AnimalDefine.eKind.eAnimal_Kangaroo: 		tmp = mKangarooPrefab;		break;
		case AnimalDefine.eKind.eAnimal_Lion: 			tmp = mLionPrefab;			break;
		case AnimalDefine.eKind.eAnimal_Owl: 			tmp = mOwlPrefab;			break;
		case AnimalDefine.eKind.eAnimal_Panda: 			tmp = mPandaPrefab;			break;
		case AnimalDefine.eKind.eAnimal_Parrot: 		tmp = mParrotPrefab;		break;
		case AnimalDefine.eKind.eAnimal_Penguin:		tmp = mPenguinPrefab;		break;
		case AnimalDefine.eKind.eAnimal_PolarBear: 		tmp = mPolarBearPrefab;		break;
		case AnimalDefine.eKind.eAnimal_Rhino:			tmp = mRhinoPrefab;		    break;
		case AnimalDefine.eKind.eAnimal_Tiger:	 		tmp = mTigerPrefab;			break;
		case AnimalDefine.eKind.eAnimal_Tortoise: 		tmp = mTortoisePrefab;		break;
		case AnimalDefine.eKind.eAnimal_Whale: 			tmp = mWhalePrefab;			break;
		case AnimalDefine.eKind.eAnimal_Wolf: 			tmp = mWolfPrefab;			break;
		case AnimalDefine.eKind.eAnimal_WTiger: 		tmp = mWTigerPrefab;		break;
		case AnimalDefine.eKind.eAnimal_Zebra: 			tmp = mZebraPrefab;			break;
		}
		return tmp;
	}
}
