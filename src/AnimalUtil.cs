/*
 * Static helpers shared by the animal scripts. Most find the AnimalBehaviour or
 * AnimalBehaviourWorld on an object or its nearest ancestor by type name and pass on a mode,
 * motion, follow, rotation or control call. When the object or component is missing, they do
 * nothing or return a None value. The rest search the scene for AnimalPrefabManager or SceanInfo,
 * turn shop products into enabled animal kinds, and check for a desktop platform.
 */
using UnityEngine;

public class AnimalUtil  {
	
	/// <summary>
	/// Checks obj itself first, then walks up the parents and returns the nearest match. It returns
	/// null when no ancestor has a component of that type name.
	/// </summary>
	public	static	Component	SearchComponent( GameObject obj, string type ) {
		//まずは自分
		Component search = obj.GetComponent( type );
		if( search == null ) {
			Transform parent;
			for( parent	=	obj.transform.parent;
				 parent;
				 parent	=	parent.transform.parent )
			{
				search	=	parent.GetComponent( type );
				if( search ) {
					break;
				}
			}
		}
		return	search;
	}
	
	//状態の変更
	public	static	void	SetMode( GameObject obj, AnimalDefine.eActMode	mode ) {
		if( obj ) {
			AnimalBehaviour	ab	=	SearchComponent( obj, "AnimalBehaviour" ) as AnimalBehaviour;
			if( ab ) {
				ab.ChangeMode( mode );
			}
		}
	}
	
	public	static	void	SetModeWorld( GameObject obj, AnimalDefine.eActMode	mode ) {
		if( obj ) {
			AnimalBehaviourWorld	ab	=	SearchComponent( obj, "AnimalBehaviourWorld" ) as AnimalBehaviourWorld;
			if( ab ) {
				ab.ChangeMode( mode );
			}
		}
	}
	
	//状態の取得
	public	static	AnimalDefine.eActMode	GetMode( GameObject obj ) {
		if( obj ) {
			AnimalBehaviour	ab	=	SearchComponent( obj, "AnimalBehaviour" ) as AnimalBehaviour;
			if( ab ) {
				return	ab.GetMode();
			}
		}
		// eAct_None is also the result when obj or its component is missing, so callers cannot
		// tell the two cases apart.
		return	AnimalDefine.eActMode.eAct_None;
	}
	
	public	static	AnimalDefine.eActMode	GetModeWorld( GameObject obj ) {
		if( obj ) {
			AnimalBehaviourWorld	ab	=	SearchComponent( obj, "AnimalBehaviourWorld" ) as AnimalBehaviourWorld;
			if( ab ) {
				return	ab.GetMode();
			}
		}
		return	AnimalDefine.eActMode.eAct_None;
	}
	
	//モーション番号の取得
	public	static	AnimalDefine.eMtnIdx	GetCurrentMotion( GameObject obj ) {
		if( obj ) {
			AnimalBehaviour	ab	=	SearchComponent( obj, "AnimalBehaviour" ) as AnimalBehaviour;
			if( ab ) {
				return	ab.GetCurrentMotionIdx();
			}
		}
		//エラー
		return	AnimalDefine.eMtnIdx.None;
	}
	
	public	static	AnimalDefine.eMtnIdx	GetCurrentMotionWorld( GameObject obj ) {
		if( obj ) {
			AnimalBehaviourWorld	ab	=	SearchComponent( obj, "AnimalBehaviourWorld" ) as AnimalBehaviourWorld;
			if( ab ) {
				return	ab.GetCurrentMotionIdx();
			}
		}
		//エラー
		return	AnimalDefine.eMtnIdx.None;
	}

	//追従モードの設定
	public	static	void	SetFollowMode( GameObject obj, Vector3 pos ) {
		if( obj ) {
			AnimalBehaviour	ab	=	SearchComponent( obj, "AnimalBehaviour" ) as AnimalBehaviour;
			if( ab ) {
				ab.SetFollowMode( pos );
			}
		}
	}
	
	//回転の設定
	public	static	void	SetRotY( GameObject obj, float rotY ) {
		if( obj ) {
			AnimalBehaviour	ab	=	SearchComponent( obj, "AnimalBehaviour" ) as AnimalBehaviour;
			if( ab ) {
				ab.SetRot( rotY );
			}
		}
	}
	
	//コントロールの設定
	public	static	void	SetControl( GameObject obj, bool flag ) {
		if( obj ) {
			AnimalBehaviour	ab	=	SearchComponent( obj, "AnimalBehaviour" ) as AnimalBehaviour;
			if( ab ) {
				ab.SetControl( flag );
			}
		}
	}
	
	//プレハブマネージャの取得
	public	static	AnimalPrefabManager	GetPrefabManager() {
		// FindObjectOfType searches every loaded object on each call and gives null when no active
		// manager exists, so callers must check the result.
		AnimalPrefabManager	manager	=	GameObject.FindObjectOfType( typeof(AnimalPrefabManager) ) as AnimalPrefabManager;
		return	manager;
	}
	
	public	static	SceanInfo	GetSceanInfo() {
		SceanInfo info	=	GameObject.FindObjectOfType( typeof(SceanInfo) ) as SceanInfo;
		return	info;
	}
	
	//アンロック
	public	static	void	Unlock_AnimalPack( ShopDefine.eProductID packIdx ) {

		// For the five pack products the enum value itself becomes the core index, and the core
		// acts only on 0 to 4, so any other value enables nothing.
		switch( packIdx ) {
			case ShopDefine.eProductID.eProductID_AnimalPack_1:
			case ShopDefine.eProductID.eProductID_AnimalPack_2:
			case ShopDefine.eProductID.eProductID_AnimalPack_3:
			case ShopDefine.eProductID.eProductID_AnimalPack_4:
			case ShopDefine.eProductID.eProductID_AnimalPack_5:
				Unlock_AnimalPackCore( (int)packIdx );
				break;
			case ShopDefine.eProductID.eProductID_AnimalAll:
				//動物解放
				for( int i=0; i<5;i++ ) {
					Unlock_AnimalPackCore( i );
				}
				break;
			case ShopDefine.eProductID.eProductID_MichibikiSystem:
				//道標システムはサファリビューアを解放
				SceanInfo info	=	GameObject.FindObjectOfType( typeof(SceanInfo) ) as SceanInfo;
				if( info != null ) {
					info.SafariViewerFlag = true;
				}
				break;

		}
	}	
	
	/// <summary>
	/// Each index enables a fixed group of three kinds, and every call passes true, so nothing here
	/// disables a kind.
	/// </summary>
	public	static	void	Unlock_AnimalPackCore( int idx ) {
		AnimalPrefabManager manager	=	GameObject.FindObjectOfType( typeof(AnimalPrefabManager) ) as AnimalPrefabManager;
		if( manager ) {
			switch( idx ) {
				case 0:
					//キリン、シロクマ、フクロウ
					manager.SetEnable( AnimalDefine.eKind.eAnimal_Giraffe, true );
					manager.SetEnable( AnimalDefine.eKind.eAnimal_PolarBear, true );
					manager.SetEnable( AnimalDefine.eKind.eAnimal_Owl, true );
					break;
				case 1:
					manager.SetEnable( AnimalDefine.eKind.eAnimal_Lion, true );
					manager.SetEnable( AnimalDefine.eKind.eAnimal_Gorilla, true );
					manager.SetEnable( AnimalDefine.eKind.eAnimal_Tortoise, true );
					break;
				case 2:
					manager.SetEnable( AnimalDefine.eKind.eAnimal_WTiger, true );
					manager.SetEnable( AnimalDefine.eKind.eAnimal_Penguin, true );
					manager.SetEnable( AnimalDefine.eKind.eAnimal_Rhino, true );
					break;
				case 3:
					manager.SetEnable( AnimalDefine.eKind.eAnimal_Panda, true );
					manager.SetEnable( AnimalDefine.eKind.eAnimal_Wolf, true );
					manager.SetEnable( AnimalDefine.eKind.eAnimal_Kangaroo, true );
					break;
				case 4:
					manager.SetEnable( AnimalDefine.eKind.eAnimal_Hippo, true );
					manager.SetEnable( AnimalDefine.eKind.eAnimal_Eagle, true );
					manager.SetEnable( AnimalDefine.eKind.eAnimal_Camel, true );
					break;
			}
		}
	}

	/// <summary>
	/// Enables one extra kind outside the packs, and does nothing when no manager is loaded.
	/// </summary>
	public	static	void	UnLock_ServiceAnimal_MoreGame() {
		AnimalPrefabManager manager	=	GameObject.FindObjectOfType( typeof(AnimalPrefabManager) ) as AnimalPrefabManager;
		if( manager ) {
			//MoreGameは虎
			manager.SetEnable( AnimalDefine.eKind.eAnimal_Tiger, true );
		}
	}
	
	public	static	void	UnLock_ServiceAnimal_AllUnlock() {
		AnimalPrefabManager manager	=	GameObject.FindObjectOfType( typeof(AnimalPrefabManager) ) as AnimalPrefabManager;
		if( manager ) {
			//クジラ
			manager.SetEnable( AnimalDefine.eKind.eAnimal_Whale, true );
		}
	}	
	
	/// <summary>
	/// Reports whether that same kind is enabled, and reports false when no manager is loaded.
	/// </summary>
	public	static	bool	CheckUnLock_ServiceAnimal_MoreGame() {
		AnimalPrefabManager manager	=	GameObject.FindObjectOfType( typeof(AnimalPrefabManager) ) as AnimalPrefabManager;
		if( manager ) {
			//MoreGameは虎
			return	manager.IsEnable( AnimalDefine.eKind.eAnimal_Tiger );
		}
		return	false;
	}
	
	
	/// <summary>
	/// True only for the listed Windows and macOS players and editors; every other platform gives
	/// false.
	/// </summary>
	static	public	bool	IsPC()
	{
		switch ( UnityEngine.Application.platform )
		{
			case RuntimePlatform.WindowsPlayer:
			case RuntimePlatform.WindowsEditor:
	        case RuntimePlatform.OSXPlayer:
	        case RuntimePlatform.OSXEditor:
	        case RuntimePlatform.OSXDashboardPlayer:
			{
				return	true;
			}
		}
		return	false;
	}
}
