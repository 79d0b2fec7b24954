using UnityEngine;

public class ShopDialog
{
	/// <summary>
	/// Values are used directly as indexes into the title and text arrays, so entries must stay in
	/// enum order.
	/// </summary>
	public enum eType
	{
		CanNotPayment = 0,	// 課金できない
		Cancelled,			// 購入キャンセル
		Error,				// エラー発生
		Notes,				// 注意

		ProductStart,
		/// <summary>
		/// Pack_01 shares its value with ProductStart, so ProductStart does not take up a slot in
		/// the arrays.
		/// </summary>
		Pack_01 = ProductStart,		// パック01
		Pack_02,					// パック02
		Pack_03,					// パック03
		Pack_04,					// パック04
		Pack_05,					// パック05
		Pack_01_05,					// パック全部
		SafariViewer,				// ビューワー

		VerupRestore,				// 旧制度からアップデートした時のリストア
	}

	// ダイアログアイテムのタイトル.
	static private string[]	g_Title_JP = {
											"購入",						// CanNotPayment = 0,	// //課金できない
											"キャンセル",				// Cancelled,		// //購入キャンセル
											"エラー",					// Error,			// //エラー発生
											"注意事項",					// Notes,			// //注意
											"パック 1",					// Pack_01,			// //パック01
											"パック 2",					// Pack_02,			// //パック02
											"パック 3",					// Pack_03,			// //パック03
											"パック 4",					// Pack_04,			// //パック04
											"パック 5",					// Pack_05,			// //パック05
											"パック 1-5",				// Pack_01_05,		// //パック全部
											"サファリビューワー",		// SafariViewer,	// //ビューワー
											"テスト　購入情報復元",		// VerupRestore     // 復元情報のテスト
										};
	/// <summary>
	/// Must have one entry per eType value, in the same order as the Japanese table.
	/// </summary>
	static private string[]	g_Title_EN = {
											"Purchase",					// CanNotPayment = 0,	// //課金できない
											"Cancelled",				// Cancelled,		// //購入キャンセル
											"Error",					// Error,			// //エラー発生
											"Notes",					// Notes,			// //注意
											"Pack 1",					// Pack_01,			// //パック01
											"Pack 2",					// Pack_02,			// //パック02
											"Pack 3",					// Pack_03,			// //パック03
											"Pack 4",					// Pack_04,			// //パック04
											"Pack 5",					// Pack_05,			// //パック05
											"Pack 1-5",					// Pack_01_05,		// //パック全部
											"Safari Viewer",			// SafariViewer,	// //ビューワー
											"Test Restore",				// VerupRestore     // 復元情報のテスト
										};

	// ダイアログアイテムのテキスト. 
	static private string[]	g_Text_JP = {
										"App内での購入は許可されていません。",					// CanNotPayment = 0,	// //課金できない
										"購入はキャンセルされました。",							// Cancelled,		// //購入キャンセル
										"iTunes Storeに接続できませんでした。", 					// Error,			// //エラー発生
										"アプリを削除すると、アイテム購入情報も削除されます。\n" +	// Notes,			// //注意	
										"アプリを再インストールした場合、購入済みアイテムは、" +
										"右上のrestoreボタンを押して頂く事で、無料で復元出来ます。",
										"購入すると、新たな動物が\n３体追加されます。\n" +			// Pack_01			// //パック01
										"｢キリン、フクロウ、シロクマ｣\n" +
										"のパックです。",
										"購入すると、新たな動物が\n３体追加されます。\n" +			// Pack_02			// //パック02
										"｢ライオン、ゴリラ、リクガメ｣\n" +
										"のパックです。",
										"購入すると、新たな動物が\n３体追加されます。\n" +			// Pack_03			// //パック03
										"｢ホワイトタイガー、ペンギン、\n" +
										"サイ｣のパックです。",
										"購入すると、新たな動物が\n３体追加されます。\n" +			// Pack_04			// //パック04
										"｢パンダ、オオカミ、カンガルー｣\n" +
										"のパックです。",
										"購入すると、新たな動物が\n３体追加されます。\n" +			// Pack_05			// //パック05
										"｢カバ、ワシ、ラクダ｣\n" +
										"のパックです。",
										"購入すると、パック1～5の動物が\n" +						// Pack_01_05		// //パック全部
										"すべて追加されるお得なパック。",
										"購入すると、｢観賞用モード｣\n" +							// SafariViewer		// //ビューワー
										"が追加されます。",

										"ほげほげ",
									};
	/// <summary>
	/// The final entry sits at the VerupRestore index, matching the twelfth title.
	/// </summary>
	static private string[]	g_Text_EN = {
										"In-app purchases are not allowed.",							// CanNotPayment = 0,	// //課金できない
										"The purchase was cancelled.",									// Cancelled,		// //購入キャンセル
										"Cannot connect to iTunes Store.", 								// Error,			// //エラー発生
										"When the App is deleted, information about your purchases is also deleted.\n" +	// Notes,			// //注意	
										"Bought Item can restore by pushing the restore button.",
										"Purchase includes 3 new animals. This pack includes Giraffe, Owl and Polar Bear.",	// Pack_01			// //パック01
										"Purchase includes 3 new animals. This pack includes Lion, Gorilla and Tortoise.",		// Pack_02			// //パック02
										"Purchase includes 3 new animals. This pack includes White Tiger, Penguin and Rhinoceros.",	// Pack_03			// //パック03
										"Purchase includes 3 new animals. This pack includes Panda, Wolf and Kangaroo.",			// Pack_04			// //パック04
										"Purchase includes 3 new animals. This pack includes Hippopotamus, Eagle and Camel.",		// Pack_05			// //パック05
										"This pack includes all the animals in packs 1-5, at one special price.",					// Pack_01_05		// //パック全部
										"Purchase includes \"Observation Mode.\".",													// SafariViewer		// //ビューワー

										"hogehoge",
									};

	/// <summary>
	/// Show, Initialize and Release do nothing here: Show always reports false and CkeckClose
	/// always reports closed.
	/// </summary>
	static public void Initialize()
	{
	}

	static public void Release()
	{
	}

	static public bool Show( eType type )
	{
		return false;
	}

	static public bool Show( string title, string mes )
	{
		return false;
	}

	static public bool CkeckClose()
	{
		return true;
	}

	// ダイアログアイテムのタイトルを取得.
	static private string GetTitle( eType type )
	{
		// No range check; a value outside the enum throws IndexOutOfRangeException.
		int idx = System.Convert.ToInt32( type );
		// Any system language other than Japanese falls back to English.
		if( Application.systemLanguage == SystemLanguage.Japanese )
		{
			return g_Title_JP[idx];
		}
		return g_Title_EN[idx];
	}

	// ダイアログアイテムのテキストを取得.
	static private string GetText( eType type )
	{
		int idx = System.Convert.ToInt32( type );
		if( Application.systemLanguage == SystemLanguage.Japanese )
		{
			return g_Text_JP[idx];
		}
		return g_Text_EN[idx];
	}
}
