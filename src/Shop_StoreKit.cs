using UnityEngine;

#if UNITY_ANDROID && !USE_DUMMY
public class Shop_StoreKit {
	private enum eExecType {
		DownloadProductData,
		Purchase,
		RestoreTransaction,
		None
	}

	public enum eResult {
		Success,
		Failed,
		Cancelled,
		None
	}

	private eResult m_Result = eResult.None;
	private eExecType m_ExecType = eExecType.None;
	private static bool is_purchase_ok = false;
	// 初期化.
	public void Initialize(){
		Prime31.GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
		Prime31.GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
		Prime31.GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		Prime31.GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		Prime31.GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
		Prime31.GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		Prime31.GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
		Prime31.GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		Prime31.GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
	}

	// 解放.
	public void Release(){
		Prime31.GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
		Prime31.GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		Prime31.GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		Prime31.GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
		Prime31.GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
		Prime31.GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		Prime31.GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
		Prime31.GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
		Prime31.GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
	}

	// 結果を受け取る取引結果.
	public eResult GetResult(){
		return m_Result;
	}

	// プロダクトデータのダウンロード開始.
	public bool Start_DownloadProductData( ShopDefine.eProductID productId ){
		// 前回の実行が終わっているか.
		if( !Start_Exec( eExecType.DownloadProductData ) ){
			return false;
		}
		
		m_Result = eResult.Success;
		
		return true;
	}

	// 購入リクエストの送信.
	public bool Start_Purchase( ShopDefine.eProductID productId ){
		// 前回の実行が終わっているか.
		if( !Start_Exec( eExecType.Purchase ) ){
			return false;
		}
        if (is_purchase_ok) {
		    // Androidの場合.
		    // 文字型に変換.
		    string strProductID = GetStringProductID( productId );
		    // Android向け購入処理.
		    Prime31.GoogleIAB.purchaseProduct( strProductID );
		    
		    m_Result = eResult.None;
		} else {
    		m_Result = eResult.Failed;
        }
		return true;
	}

	// 処理が終わっていないトランザクションを復元する処理のリクエスト送信.
	// Androidの場合は、「ログイン時にゲームの起動と同時に、購入済みの商品はこの処理で購入している形にされる」ので、
	// この関数を呼び出せば購入済みアイテムの状態にすることが可能。
	// ＝復元処理が重要.
	public bool Start_RestoreTransaction(){
		// 前回の実行が終わっているか.
		if( !Start_Exec( eExecType.RestoreTransaction ) ){
			return false;
		}

		// Android向け購入処理.
        if (is_purchase_ok) {
    		Prime31.GoogleIAB.queryInventory(ShopDefine.ProductIDList);
    		m_Result = eResult.None;
        } else {
    		m_Result = eResult.Failed;
        }
		return true;
	}


	// AndroidではGoogleIAB.mayIHaveBilling()の代替品.
	// @return デバイスで課金が可能かどうか.
	public bool Check_CanMakePayment(){
		return true;
	}

	// 実行.
	public bool Exec(){
		// 何かの処理を進める.
		bool bProcessed = false;

		// 何かの処理をする.
		switch( m_ExecType ){
		case eExecType.DownloadProductData:
			m_Result = eResult.Success;
			break;
		}

		// 実行の処理.
		bProcessed = Exec_Core();

		return bProcessed;
	}


	// 実行開始.
	private bool Start_Exec( eExecType execType ){
		if( m_ExecType != eExecType.None ){
			// 実行不可.
			return false;
		}
		m_ExecType = execType;
		m_Result = eResult.None;
		return true;
	}

	// 処理.
	private bool Exec_Core(){
		// まだ結果が出ていないなら false.
		if( m_Result == eResult.None ){
			return false;
		}

		// 結果を返した.
		m_ExecType = eExecType.None;
		return true;
	}
	
	// 文字列のプロダクトIDを得る.
	private string GetStringProductID( ShopDefine.eProductID idx ){
		int nIdx = (int)idx;
		if( nIdx < 0 || nIdx >= ShopDefine.ProductIDList.Length ){
			Debug.Log("product id is invalid.");
			return System.String.Empty;
		}
		return ShopDefine.ProductIDList[nIdx];
	}


    public static void billingSupportedEvent() {
        is_purchase_ok = true;
    }

    public static void billingNotSupportedEvent(string error) {
        is_purchase_ok = false;
    }

    private void queryInventorySucceededEvent(System.Collections.Generic.List<Prime31.GooglePurchase> purchases, System.Collections.Generic.List<Prime31.GoogleSkuInfo> skus ){
		// プロダクトIDリストを取得.
		string[] strProductIDArray = ShopDefine.ProductIDList;

		// 課金を確認するアイテムを参照.
		foreach( Prime31.GooglePurchase purchase in purchases ){
			// PurchasedItem で有ることを確認
			if(purchase.purchaseState != Prime31.GooglePurchase.GooglePurchaseState.Purchased){
				continue;
			}

			// プロダクトID取り出し.
			string productID = purchase.productId;

			// 課金対象の商品を順に確認.
			for( int i = 0; i < strProductIDArray.Length; i ++ ){
				// プロダクトIDが同じであるか.
				if( strProductIDArray[i] != productID ){
					continue;
				}

				// プロダクトIDからセーブデータセットを得る.
				AnimalUtil.Unlock_AnimalPack( (ShopDefine.eProductID)i );
				break;
			}
		}

		// セーブ.
		SaveUtil.Save();
		
		m_Result = eResult.Success;
    }

    private void queryInventoryFailedEvent(string error){
		m_Result = eResult.Failed;
    }

    private void purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature){
    }

    private void purchaseSucceededEvent(Prime31.GooglePurchase purchase){
		m_Result = eResult.Success;
    }

    private void purchaseFailedEvent(string error, int response){
		m_Result = eResult.Failed;
    }

    private void consumePurchaseSucceededEvent(Prime31.GooglePurchase purchase){
    }

    private void consumePurchaseFailedEvent(string error){
    }
}
#endif // UNITY_ANDROID
