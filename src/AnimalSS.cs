using UnityEngine;

/// <summary>
/// アニマルスクリーンセーバ用動作設定
/// </summary>
public class AnimalSS : MonoBehaviour {
    public AnimalDefine.eMtnIdx PlayMotion = AnimalDefine.eMtnIdx.Run;
	
	// Use this for initialization
	public void Start () {
		// アニメーション設定
		AnimalMotion motion = GetComponent( "AnimalMotion" ) as AnimalMotion;
        // GetComponent returns null if there is no AnimalMotion component, so one is required on
        // this object.
        motion.ChangeMotion( PlayMotion  , 0.3f );
	}
	
}
