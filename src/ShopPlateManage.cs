/*
 * Coordinates a row of ShopPlate buttons. It releases their slide-in or slide-out one by one after
 * per-plate delays, passes clicks on to plates while shown, and spreads sold-out status between
 * the single animal packs and the all-animals bundle. Update dispatches on a four-state machine.
 * plateInSec must have at least as many entries as plateExecArray, because Exec_Move indexes both
 * arrays with the same i.
 */
using UnityEngine;

public class ShopPlateManage : MonoBehaviour {
	private enum eState {
		Out,
		OutToIn,
		In,
		InToOut
	};
	private eState m_State;
	public ShopPlate[] plateExecArray;
	public float[] plateInSec;
	/// <summary>
	/// Seconds elapsed during the movement, compared against each plateInSec delay.
	/// </summary>
	private float m_CntFlt;
	private int m_MoveStartNum;


	// 売り切れセット.
	public void SetSoldOut(ShopDefine.eProductID productID){
		if( plateExecArray == null ){
			return;
		}
	
		switch( productID ){
		case ShopDefine.eProductID.PolarBear:		// 北の動物パック.
		case ShopDefine.eProductID.Lion:			// 南の動物パック.
		case ShopDefine.eProductID.WTiger:			// 北西の動物パック.
		case ShopDefine.eProductID.Panda:			// 南東の動物パック.
		case ShopDefine.eProductID.Hippo:			// 南西の動物パック.
		{
			// 個別パッケージが一つ一つ売り切れたか.
			bool isAll = true;
			for( int i = 0; i < plateExecArray.Length; i ++ ){
				if( plateExecArray[i].btnIdx == productID ){
					plateExecArray[i].SetSoldOut();
				}
				else{
					if( !plateExecArray[i].IsSoldOut() ){
						isAll = false;
					}
				}
			}
			// 完全解禁しているか.
			if( isAll ){
				// The AnimalAll case does not call back into this method, so the recursion stops
				// after one level.
				SetSoldOut( ShopDefine.eProductID.AnimalAll );
			}
		}
			break;
		case ShopDefine.eProductID.AnimalAll:	// 動物全パック.
			// 全部.
			for( int i = 0; i < plateExecArray.Length; i ++ ){
				if( plateExecArray[i].btnIdx == ShopDefine.eProductID.PolarBear ||
				    plateExecArray[i].btnIdx == ShopDefine.eProductID.Lion ||
				    plateExecArray[i].btnIdx == ShopDefine.eProductID.WTiger ||
				    plateExecArray[i].btnIdx == ShopDefine.eProductID.Panda ||
				    plateExecArray[i].btnIdx == ShopDefine.eProductID.Hippo ||
				    plateExecArray[i].btnIdx == ShopDefine.eProductID.AnimalAll ){
				    plateExecArray[i].SetSoldOut();
				}
			}
			break;
		case ShopDefine.eProductID.SafariViewer:		// サファリビューアー.
			// 全部.
			for( int i = 0; i < plateExecArray.Length; i ++ ){
				if( plateExecArray[i].btnIdx == ShopDefine.eProductID.SafariViewer ){
					plateExecArray[i].SetSoldOut();
				}
			}
			break;
		}
	}

	public int GetMoveStartPlateNum(){
		return m_MoveStartNum;
	}

	// Update is called once per frame.
	void Update () {
		switch( m_State ){
		case eState.Out:
			// アウト状態実行.
			Exec_Out();
			break;
		case eState.OutToIn:		// イン.
			Exec_Move(true);
			break;
		case eState.In:
			// イン状態実行.
			Exec_In();
			break;
		case eState.InToOut:		// アウト.
			Exec_Move(false);
			break;
		}
	}

	// 状態「アウト」実行.
	void Exec_Out(){
	}


	// 状態「移動」実行.
	void Exec_Move( bool inFlag ){
		// 移動開始.
		m_MoveStartNum = 0;
		for( int i = 0; i < plateExecArray.Length; i ++ ){
			// Plate i is released once the elapsed time reaches plateInSec[i]. When sliding out,
			// the delay at i releases plate Length-1-i, so plates leave in reverse order. With
			// delays 0, 0.1 and 0.2, at 0.1 s plates 2 and 1 are leaving.
			if( m_CntFlt >= plateInSec[i] ){
				if( inFlag ) {
					plateExecArray[i].SetAppearFlag(true);
				} else {
					plateExecArray[plateExecArray.Length-1-i].SetAppearFlag(false);
				}
				// The count is rebuilt on every call, so it holds the number of plates released so
				// far.
				m_MoveStartNum ++;
			}
		}

		// 全プレートが移動を終えたら状態移行.
		bool isIn = true;
		for( int i = 0; i < plateExecArray.Length; i ++ ){
			// The move ends only when every delay has passed and no plate is still in MoveAnim.
			if( plateExecArray[i].IsMove() || m_CntFlt < plateInSec[i] ){
				isIn = false;
			}
		}
		m_CntFlt += Time.deltaTime;
		if( !isIn ){
			return;
		}
		m_MoveStartNum = 0;
		if( inFlag ) {
			m_State = eState.In;
		} else {
			m_State = eState.Out;
		}
	}

	// 状態「イン」実行.
	void Exec_In(){
		// タッチ判定.
		if( Input.GetMouseButtonDown(0) ){
			Vector2 pos = Input.mousePosition;
			// Y is flipped to GUI coordinates. Every plate that contains the point is pushed, so
			// overlapping plates would all react.
			pos.y = Screen.height - pos.y;
			for( int i = 0; i < plateExecArray.Length; i ++ ){
				if(plateExecArray[i].CheckRectIn(pos)){
					plateExecArray[i].SetPush();
				}
			}
		}
	}

}
