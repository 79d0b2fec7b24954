/*
 * Answers ownership questions by index 0 to 6: 0 to 4 are the animal packs, 5 is the all-animals
 * bundle and 6 is the safari viewer. Ownership is worked out locally, from whether the pack's
 * animals are enabled in the prefab manager and, for index 6, from a scene-info flag. An index out
 * of range, or a missing prefab manager, gives false.
 */
using UnityEngine;

public class ShopUtil {
	// 購入済みか(オート終了判定).
	public static bool CheckBought_Done(){
		// Returns true as soon as any of indices 0 to 6 counts as owned.
		for( int i = 0; i < 7; i ++ ){
			if( CheckExist_Transaction( i ) ){
				return true;
			}
		}
		
		return false;
	}

	// 動物全般の取引存在チェック.
	public static bool CheckBought_AnimalAll(){
		// 動物全パック.
		if( CheckExist_Transaction( 5 ) ){
			return true;
		}
		
		// 各パックが購入されているか.
		for( int i = 0; i < 5; i ++ ){
			if( !CheckBought_AnimalPack( i ) ){
				return false;
			}
		}
		return true;
	}

	// (各)動物パックの取引済みチェック.
	public static bool CheckBought_AnimalPack( int idx ){
		return CheckExist_Transaction( idx );
	}

	// サファリビューワー購入済みか.
	public static bool CheckBought_SafariViewer(){
		return CheckExist_Transaction( 6 );
	}


	// 取引存在チェック.
	public static bool CheckExist_Transaction( int idx ){
		// Indices outside 0 to 6 count as not owned rather than throwing.
		if( idx < 0 || idx >= 7 ){
			return false;
		}
		
		// ローカルの取引情報チェック.
		return CheckBought_Local( idx );
	}

	// ローカルの取引情報チェック.
	private static bool CheckBought_Local( int idx ){
		bool retFlag = false;
		
		// 実際の動物データから判定している.
		AnimalPrefabManager animalPrefabManage = AnimalUtil.GetPrefabManager();
		// Without a prefab manager every index returns false, including the safari viewer.
		if( animalPrefabManage ){
			switch( idx ){
			case 0:		// 北の動物パック.
				// A pack counts as owned only when all three of its animals are enabled.
				if( animalPrefabManage.IsEnable( AnimalDefine.eKind.eAnimal_Giraffe ) &&
				    animalPrefabManage.IsEnable( AnimalDefine.eKind.eAnimal_PolarBear ) &&
				    animalPrefabManage.IsEnable( AnimalDefine.eKind.eAnimal_Owl ) ){
					retFlag = true;
				}
				break;
			case 1:		// 南の動物パック.
				if( animalPrefabManage.IsEnable( AnimalDefine.eKind.eAnimal_Lion ) &&
				    animalPrefabManage.IsEnable( AnimalDefine.eKind.eAnimal_Gorilla ) &&
				    animalPrefabManage.IsEnable( AnimalDefine.eKind.eAnimal_Tortoise ) ){
					retFlag = true;
				}
				break;
			case 2:		// 北西の動物パック.
				if( animalPrefabManage.IsEnable( AnimalDefine.eKind.eAnimal_WTiger ) &&
				    animalPrefabManage.IsEnable( AnimalDefine.eKind.eAnimal_Penguin ) &&
				    animalPrefabManage.IsEnable( AnimalDefine.eKind.eAnimal_Rhino ) ){
					retFlag = true;
				}
				break;
			case 3:		// 南東の動物パック.
				if( animalPrefabManage.IsEnable( AnimalDefine.eKind.eAnimal_Panda ) &&
				    animalPrefabManage.IsEnable( AnimalDefine.eKind.eAnimal_Wolf ) &&
				    animalPrefabManage.IsEnable( AnimalDefine.eKind.eAnimal_Kangaroo ) ){
					retFlag = true;
				}
				break;
			case 4:		// 南西の動物パック.
				if( animalPrefabManage.IsEnable( AnimalDefine.eKind.eAnimal_Hippo ) &&
				    animalPrefabManage.IsEnable( AnimalDefine.eKind.eAnimal_Eagle ) &&
				    animalPrefabManage.IsEnable( AnimalDefine.eKind.eAnimal_Camel ) ){
					retFlag = true;
				}
				break;
			case 5:		// 動物全部.
				// The bundle is derived: it counts as owned exactly when all five packs do.
				if( CheckBought_Local(0) &&		// 北
				    CheckBought_Local(1) &&		// 南
				    CheckBought_Local(2) &&		// 北西
				    CheckBought_Local(3) &&		// 南東
				    CheckBought_Local(4) ){		// 南西
					retFlag = true;
				}
				break;
			case 6:		// サファリビューアー.
			{
				SceanInfo sceanInfo = AnimalUtil.GetSceanInfo();
				// Safari viewer ownership comes from the scene flag, and missing scene info gives
				// false.
				if( sceanInfo != null ){
					retFlag = sceanInfo.SafariViewerFlag;
				}
			}
				break;
			}
		}
		return retFlag;
	}
}
