/*
 * Controls a group of shop plates. Update runs a four-state machine: the two move states release
 * the plates one by one on a per-plate time schedule, and the In state forwards clicks to each
 * plate under the pointer. SetSoldOut marks plates sold out by product; selling a single donation
 * amount when every other plate is already sold out cascades to the whole donation group.
 */
using UnityEngine;

public class ShopBtnManage : MonoBehaviour {
	
	public ShopPlate[] plateExecArray;
	/// <summary>
	/// Start time in seconds for each plate, indexed like plateExecArray; it needs at least as many
	/// entries.
	/// </summary>
	public float[]     plateInSec;

	private enum eState {
		
		Out = 0,
		OutToIn,
		In,
		InToOut,
	}
	
	private eState m_State;

	private float m_CntFlt;
	/// <summary>
	/// Number of plates released so far in the current move; set back to 0 when the move ends.
	/// </summary>
	private int   m_MoveStartNum;
	
	
	/// <summary>
	/// 売り切れセット（free, 500引, 300引, 100引, 50引）
	/// </summary>
	public void SetSoldOut( ShopDefine.eProductID productID ){

		if( plateExecArray == null ){
			
			return;
		}

		// Product IDs not listed below are ignored.
		switch( productID ){

			case ShopDefine.eProductID.Free:
			case ShopDefine.eProductID.Donation50:
			case ShopDefine.eProductID.Donation100:
			case ShopDefine.eProductID.Donation300:
			case ShopDefine.eProductID.Donation500:
				
				// Stays true only if every other plate, pack plates included, is already sold out;
				// then the recursive call marks the whole donation group. E.g. with Free and
				// Donation50 sold, selling Donation100 as the last one cascades.
				bool all_flag = true;
				
				for( int i = 0; i < plateExecArray.Length; i++ ){
					
					if( plateExecArray[ i ].btnIdx == productID ){
						
						plateExecArray[ i ].SetSoldOut();
					}
                    else{
						
						if( plateExecArray[ i ].IsSoldOut() == false ){
							
							all_flag = false;
						}
                    }
				}
				
				if( all_flag ){
					
					SetSoldOut( ShopDefine.eProductID.Donation );
				}
				
				break;
				
			// 寄付全般
			case ShopDefine.eProductID.Donation:

				for( int i = 0; i < plateExecArray.Length; i++ ){
					
					if( plateExecArray[ i ].btnIdx == ShopDefine.eProductID.Free      ||
					    plateExecArray[ i ].btnIdx == ShopDefine.eProductID.Donation50 ||
					    plateExecArray[ i ].btnIdx == ShopDefine.eProductID.Donation100 ||
					    plateExecArray[ i ].btnIdx == ShopDefine.eProductID.Donation300 ||
					    plateExecArray[ i ].btnIdx == ShopDefine.eProductID.Donation500 ||
					    plateExecArray[ i ].btnIdx == ShopDefine.eProductID.Donation ){
						
						plateExecArray[ i ].SetSoldOut();
					}
				}
				
				break;
				
			// パック全般
			case ShopDefine.eProductID.Pack:
				
				for( int i = 0; i < plateExecArray.Length; i++ ){
					if( plateExecArray[ i ].btnIdx == ShopDefine.eProductID.Pack ){
						
						plateExecArray[ i ].SetSoldOut();
					}
				}
				
				break;
		}
	}
	
	public int GetMoveStartPlateNum(){
		
		return m_MoveStartNum;
	}
	
	#region UnityFunc
	void Update () {
		
		switch( m_State ){
		case eState.Out:
			Exec_Out();
			break;
		case eState.OutToIn:
			Exec_Move( true );
			break;
		case eState.In:
			Exec_In();
			break;
		case eState.InToOut:
			Exec_Move( false );
			break;
		}
	}
	#endregion

	#region ExecFunc
	private void Exec_Out(){
		
	}
	
	private void Exec_Move( bool inFlag ){
		
		// Each plate starts once the elapsed time reaches its plateInSec entry; e.g. with {0, 0.1,
		// 0.2} at 0.15 s plates 0 and 1 have started and m_MoveStartNum is 2. Going out, the same
		// schedule releases plates from the last index backward.
		m_MoveStartNum = 0;
		for( int i = 0; i < plateExecArray.Length; i++ ){

			if( m_CntFlt < plateInSec[ i ] ){
				continue;
			}

			if( inFlag ){
				plateExecArray[ i ].SetAppearFlag( true );
			}
			else{
				plateExecArray[ plateExecArray.Length - 1 - i ].SetAppearFlag( false );
			}

			// Counted afresh each frame, so this is the number of plates started so far.
			m_MoveStartNum++;
		}
		
		bool flag = true;
		
		for( int i = 0; i < plateExecArray.Length; i++ ){

			// A plate whose start time is still ahead keeps the move going too.
			if( plateExecArray[ i ].IsMove() || m_CntFlt < plateInSec[ i ] ){

				flag = false;
            }
		}
		
		m_CntFlt += Time.deltaTime;

		if( flag == false ){
			return;
		}

		// Move finished: every start time has passed and no plate is moving.
		m_MoveStartNum = 0;

		if( inFlag ){

			m_State = eState.In;
		}
		else{

			m_State = eState.Out;
		}
	}
	
	private void Exec_In(){

		// Acts only on the frame the primary button goes down; y is flipped to GUI coordinates,
		// and every plate containing the point is pushed.
		if( Input.GetMouseButtonDown( 0 ) == false ){
			
			return;
		}

		Vector2 pos = Input.mousePosition;
		pos.y = Screen.height - pos.y;
		
		for( int i = 0; i < plateExecArray.Length; i++ ){
			
			if( plateExecArray[ i ].CheckRectIn( pos ) ){

				plateExecArray[ i ].SetPush();
			}
		}
	}
	#endregion
}
