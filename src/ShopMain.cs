/*
 * Runs the shop scene as a per-frame state machine: Update dispatches on mState, and each Exec_
 * method steps through its own numbered stages in mSubMode, so one step runs per frame. Awake lays
 * out the GUI buttons and plate sold-out marks. Start creates the store wrapper that the Init,
 * Confirm and Restore states poll. State changes set mSubMode back to 0 (or leave it at its
 * initial 0), so each state begins at its first stage. The public button callbacks and the shop's
 * own tap handling act only while mSubMode is 1 and the back button has not been pressed. That is
 * the stage in which the shop waits for input.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class ShopMain : MonoBehaviour {
    /// <summary>
    /// Top-level states; the stage inside each is held separately in mSubMode and mPurchaseMode.
    /// </summary>
    private enum EShopState {
        Attention,
        Init,
        Shop,
        Confirm,
        Restore,
        SoldOut,
        FadeOut,
        Advertise
    }

    public LoadingMark loadMark;

    public ShopPlate[] plateExecArray;
    /// <summary>
    /// Appear delays in seconds, read by index for every plate, so this must be at least as long as
    /// plateExecArray. A plate starts moving once mCnt reaches its entry.
    /// </summary>
    public float[] plateInSec;

    public ShopButton btnYes;
    public ShopButton btnNo;
    public ShopButton btnSoldOut;

    public ShopCamera camMain;


    /// <summary>
    /// Button size for a 320-pixel-tall screen; Awake scales it by Screen.height / 320, so a
    /// 640-pixel-tall screen gets 100-pixel buttons.
    /// </summary>
    public float btnSize = 50.0f;
    public float camMoveSec = 0.25f;
    /// <summary>
    /// How long, in seconds, the Safari Viewer preview stays on the confirm or sold-out step before
    /// returning to the plates on its own.
    /// </summary>
    public float svPreViewSec = 30.0f;

    public LoadingMark loadingMark;

    public ButtonGUI btnBack;
    public ButtonGUI btnRestore;
    public ButtonGUI btnAdvertise;
    public Fader fader;

    public GameObject[] animalCreaterArray;

    public ShopDialogCanNotPlayment dialogPrefab;

    
    public GameObject animalPackRoot;
    public Camera safariCamera;


    /// <summary>
    /// Scene loaded on exit; replaced in Awake by the previous scene from SceanInfo when one
    /// exists.
    /// </summary>
    private string mPrevScean = "StartMenu_FreeMobile";
    private EShopState mState;

    /// <summary>
    /// mSubMode is the stage inside the current state. mSubModePrev records which shop stage
    /// started the plate animation: 0 means plates are appearing, 1 means they are leaving for a
    /// selection.
    /// </summary>
    private int mSubMode;
    private int mSubModePrev;
    /// <summary>
    /// Stage inside the SubExec helpers; callers reset it to 0 before each helper run and after it
    /// reports a result.
    /// </summary>
    private int mPurchaseMode;

    /// <summary>
    /// Product and array index of the tapped plate, or none and -1 when nothing is selected.
    /// </summary>
    private ShopDefine.eProductID mSelectBtn;
    private int mPlateIdx;

    /// <summary>
    /// mInFlag is set by SetExec_Shop so shop stage 0 replays the plate entry at once. mSceanIn
    /// marks the first entry, which waits for the mCnt delay instead.
    /// </summary>
    private bool mInFlag;
    private bool mSceanIn;
    /// <summary>
    /// Shared timer: counted down as the entry delay in shop stage 0, and counted up from 0 to
    /// stagger plate animation in stages 2 and 3.
    /// </summary>
    private float mCnt;
    private float mCntSafariViewer;

    private Shop_StoreKit m_StoreKit;
    private ShopDialogCanNotPlayment m_Dialog;

    /// <summary>
    /// Set once the back button starts the exit; from then on taps and the back, restore and
    /// advertise callbacks are ignored.
    /// </summary>
    private bool mPushSceneChangeBtn;

    /// <summary>
    /// Written by AdvertiseCallback and polled by Exec_Advertise stage 2.
    /// </summary>
    private bool m_AdvertiseEnd;
    private bool m_AdvertiseSuccess;

    /// <summary>
    /// Positions accumulate in btnPos, so each button is placed from the one before it. With
    /// 100-pixel buttons and no ad, back sits at (50, 50), restore at (Screen.width - 50, 50), and
    /// advertise at (Screen.width - 150, 60).
    /// </summary>
    void Awake() {
        SceanInfo sceanInfo  = (SceanInfo)FindObjectOfType(typeof(SceanInfo));
        if( sceanInfo ){
            sceanInfo.SetType_Now( SceanInfo.eSceanType.Shop );
            mPrevScean = sceanInfo.GetName_Prev();
            mPushSceneChangeBtn = false;
        }

        mState     = EShopState.Init;
        mSceanIn   = true;
        Vector2 btnPos = Vector2.zero;
        float   scaledBtnSize = btnSize * ((float)Screen.height / 320.0f );
        // When an ad is shown, the buttons are pushed down by its height and every plate adjusts
        // its own layout.
        if( AdUtil.CheckExistAd() ){
            btnPos.y += AdUtil.GetAdHeight();
            for( int i=0; i<plateExecArray.Length; i++ ){
                plateExecArray[i].SetAdCorrect();
            }
        }
        if( btnBack ){
            btnPos.x += scaledBtnSize * 0.5f;
            btnPos.y += scaledBtnSize * 0.5f;
            btnBack.Init( btnPos, scaledBtnSize, PushBtn_Back );
        }
        if( btnRestore ){
            btnPos.x  = Screen.width - scaledBtnSize * 0.5f;
            btnRestore.Init( btnPos, scaledBtnSize, PushBtn_Restore );
        }
        if( btnAdvertise ){
            btnPos.x -= scaledBtnSize;
            btnPos.y += scaledBtnSize * 0.1f;
            btnAdvertise.Init( btnPos, scaledBtnSize, PushBtn_Advertise );
        }
        // Marks sold-out plates before they are first shown.
        PlateInfoUpdate();

        btnYes   .Init();
        btnNo    .Init();
        btnSoldOut.Init();

        if( fader ){
            fader.FadeIn();
        }
        // Entry delay consumed by shop stage 0; plates start to appear once it counts below zero,
        // about 0.2 seconds after the scene starts.
        mCnt = 0.2f;
        mSelectBtn = ShopDefine.eProductID.none;
        mPlateIdx  = -1;
    }

    void Start () {
        m_StoreKit = new Shop_StoreKit();

        if( m_StoreKit != null ){
            m_StoreKit.Initialize();
        }else{
            mState = EShopState.FadeOut;
        }
        // Hides the pack preview until a plate other than the Safari Viewer is tapped.
        SetActive_AnimalPack( false );

        // Runs once at start, so the creator positions match the screen aspect at that moment.
        AnimalCreaterPosCorrect();
        ShopDialog.Initialize();
    }
	
    /// <summary>
    /// Releases the store wrapper and ShopDialog that Start initialised.
    /// </summary>
    void OnDestroy() {
        if( m_StoreKit != null ){
           m_StoreKit.Release();
        }
        ShopDialog.Release();
    }

	void Update () 
    {
        // Only the current state's handler runs, once per frame.
        switch( mState ){
        case EShopState.Attention:
            Exec_Attention();
            break;
        case EShopState.Init:
            Exec_Init();
            break;
        case EShopState.Shop:
            Exec_Shop();
            break;
        case EShopState.Confirm:
            Exec_Confirm();
            break;

        case EShopState.Restore:
            Exec_Restore();
            break;

        case EShopState.SoldOut:
            Exec_SoldOut();
            break;
        case EShopState.FadeOut:
            Exec_FadeOut();
            break;
        case EShopState.Advertise:
            Exec_Advertise();
            break;
        default:
            break;
        }
	}

    //--------------------------

    private void Exec_Attention() {
        // Shows the notes dialog, waits for it to close, then records that the shop has been
        // visited, saves, and moves on to Init.
        switch( mSubMode ){
        case 0:
            ShopDialog.Show( ShopDialog.eType.Notes );
            mSubMode ++;
            break;

        case 1:
            if( ShopDialog.CkeckClose() == false ){
                 break;
            }
            mSubMode ++;
            break;

        case 2:
            SceanInfo si  = (SceanInfo)FindObjectOfType(typeof(SceanInfo));
            if( si ){
                si.AlreadyIntoShopFlag = true;
                SaveUtil.Save();
            }
            mSubMode = 0;
            mState = EShopState.Init;
            break;
        }
    }

    // StoreKit 初期化
	private void Exec_Init() {
		// Goes straight to the shop when the store can take payments. Otherwise the restore button
		// is removed first.
		switch( mSubMode ){
        case 0:
            if( m_StoreKit.Check_CanMakePayment() ){
                SetExec_Shop();
            }else{
                mSubMode++;
                break;
            }
            break;
		case 1:		
            // パッケージが買えない場合
			Destroy( btnRestore.gameObject );
			// Nulled so SetAppearBtn and the restore guards skip the destroyed button.
			btnRestore = null;
            SetExec_Shop();
			break;
		}
	}

    // ショップ選択
    private void Exec_Shop() {
        // Every frame, before the stage switch, updates the advertise button's look and badge and
        // each plate's trial-unlock mark. Stage 0 waits to start the entry, stage 1 handles taps,
        // stage 2 animates plates in or out, and stage 3 animates them out for leaving the scene.
        Vector2 pos;
        bool flag = true;

        // Switches the advertise button's skin and focus scale by whether an ad is ready to show.
        if( btnAdvertise ){
            if( Advertisement.IsReady() ){
                btnAdvertise.btnSkinStyleIdx = 5;
                btnAdvertise.focus_scale = 1.1f;
            }else{
                btnAdvertise.btnSkinStyleIdx = 7;
                btnAdvertise.focus_scale = 1.0f;
            }
            btnAdvertise.SetNotification( TrialUnlockMgr.IsNotification(), 6 );
        }

        for( int i = 0; i < plateExecArray.Length; i++ ){
            if( plateExecArray[i] != null ){
				int packIdx = (int)plateExecArray[i].btnIdx;
				plateExecArray[i].SetTrialUnlock( packIdx == TrialUnlockMgr.GetUnlockPackIdx() );
            }
        }

        switch( mSubMode ){
        case 0:
            bool animFlag = false;
            // On first entry this waits for mCnt to drop below zero. On a return through
            // SetExec_Shop, mInFlag starts the entry on the same frame.
            if( mSceanIn ) {                    // Sceanが入場なら
                if( mCnt < 0.0f ){
                    animFlag = true;
                    mSceanIn = false;
                }else{
                    mCnt -= Time.deltaTime;
                }
            }else if( mInFlag ){               // 値が戻ってきた場合
                animFlag = true;
            }

            if( animFlag ){
                // The advertise button is removed for good once trial unlocks are disabled.
                if( btnAdvertise != null && TrialUnlockMgr.IsEnable() == false ){
                    Destroy( btnAdvertise.gameObject );
                    btnAdvertise = null;
                }

                SetAppearBtn( true );
                mCnt = 0.0f;
                mSubModePrev = mSubMode;
                mSubMode     = 2;
            }
            break;
         case 1:
            if( mPushSceneChangeBtn ){   // シーン移動ボタンが押されていたら。
                return;
            }
            if( Input.GetMouseButtonDown(0) == true ){
                mSelectBtn = ShopDefine.eProductID.none;
                mPlateIdx = -1;
                for( int i = 0; i < plateExecArray.Length; i++ ){
                    // Input.mousePosition has its origin at the bottom-left, so y is flipped to
                    // the top-left origin that CheckRectIn is given.
                    pos = Input.mousePosition;
                    pos.y = Screen.height - pos.y;
                    // The first plate containing the tap wins; later plates are not checked.
                    if( plateExecArray[i].CheckRectIn(pos) ) {
                        mPlateIdx = i;
                        plateExecArray[mPlateIdx].SetPush();
                        mSelectBtn = plateExecArray[mPlateIdx].btnIdx;
                        camMain.SetZoomIn( (int)mSelectBtn, camMoveSec );
                        // The Safari Viewer preview shows every animal creator and starts its
                        // countdown; other products show the pack preview instead.
                        if( mSelectBtn == ShopDefine.eProductID.Safari_Viewer ){
                            mCntSafariViewer = svPreViewSec;
                            SetActive_AnimalCreateAll( true );
                        }else{
                            SetActive_AnimalPack( true );
                        }
                        break;
                    }
                }
                // A hit hides the corner buttons and sends the plates out through stage 2 with
                // mSubModePrev 1.
                if( mPlateIdx >= 0 ){
                    mInFlag = false;
                    mCnt = 0.0f;
                    SetAppearBtn( false );
                    mSubModePrev = mSubMode;
                    mSubMode     = 2;
                }
            }
            break;
         case 2:
             // Plate i is triggered once mCnt reaches plateInSec[i]. On entry plates go in array
             // order; on leaving the index is reversed, so the last plate leaves first. With
             // delays {0, 0.1, 0.2} at mCnt 0.15, plates 0 and 1 are appearing, or plates 2 and 1
             // are leaving.
             for( int i = 0; i < plateExecArray.Length; i++ ){
                 if( mCnt >= plateInSec[i] ) {
                     if( mSubModePrev == 0 ){
                         plateExecArray[i].SetAppearFlag( true );
                     }else{
                         plateExecArray[plateExecArray.Length-1-i].SetAppearFlag( false );
                     }
                 }
             }
             // The finish check skips the frame where mCnt is still 0, so plates triggered this
             // frame have had a frame to start moving before IsMove is read.
             if( mCnt > 0.0f ) {
                 flag = true;
                 for( int i = 0; i < plateExecArray.Length; i++ ){
                     if( plateExecArray[i].IsMove() == true ){
                         flag = false;
                     }
                 }
                 if( flag ){
                     // After an entry the shop waits for taps. After a selection, the tapped plate
                     // decides between the sold-out notice and the purchase confirm.
                     if( mSubModePrev == 0 ){
                         mSubMode = 1;
                     }else if( mPlateIdx >= 0 ){
                         if( plateExecArray[mPlateIdx].IsSoldOut() ){
                             mSubMode = 0;
                             mState = EShopState.SoldOut;
                         }else{
                             mSubMode = 0;
                             mState = EShopState.Confirm;
                         }
                     }
                 }
             }
             mCnt += Time.deltaTime;
             break;

        // フェードアウト
        case 3:
            // allCnt counts plates already triggered. The fader is told to fade out while exactly
            // half (integer division) have gone, for example 3 of 7.
            int allCnt = 0;
            for( int i = 0; i < plateExecArray.Length; i++ ){
                if( mCnt >= plateInSec[i] ) {
                    plateExecArray[plateExecArray.Length-1-i].SetAppearFlag( false );
                    allCnt ++;
                }
            }
            if( allCnt == plateExecArray.Length / 2 ){
                fader.FadeOut();
            }
            if( mCnt > 0.0f ) {
                flag = true;
                for( int i = 0; i < plateExecArray.Length; i++ ){
                    if( plateExecArray[i].IsMove() == true ){
                        flag = false;
                    }
                }
                if( flag ){
                    mSubMode = 0;
                    mState = EShopState.FadeOut;
                }
            }
            mCnt += Time.deltaTime;
            break;
        default:
            break;
        }
    }

    private void Exec_Confirm() {
        // Every stage that fails or declines jumps to stage 5, which zooms out and hides the
        // buttons before returning to the shop.
        const int NO_SELECT = 5; // はいかいいえが選ばれなかった場合のSubMode
        Vector2 pos;

        switch( mSubMode ){
        case 0:
            btnYes   .SetAppearFlag( true );
            btnNo    .SetAppearFlag( true );
            btnSoldOut.SetAppearFlag( false );
            mSubMode ++;
            break;
        case 1:
            // SubExec_DispProductInfo returns 1, so this stage always advances to stage 2.
            switch( SubExec_DispProductInfo( mSelectBtn ) ){
            case 0:  //  失敗したので戻す。
                mPurchaseMode = 0;
                mSubMode = NO_SELECT;
                break;
            case 1:
                mPurchaseMode = 0;
                mSubMode ++;
                break;
            default:
                break;
            }
            break;
        case 2:
            bool returnPlateSelect = false;
            if( Input.GetMouseButtonDown(0) == true ){
                pos = Input.mousePosition;
                pos.y = Screen.height - pos.y;
                if( btnYes.CheckRectIn(pos) ){
                    // The break leaves the switch here, so a Yes tap skips the Safari Viewer
                    // countdown this frame.
                    btnYes.SetPush();
                    mPurchaseMode = 0;
                    mSubMode ++;
                    break;
                }else 
                if( btnNo.CheckRectIn(pos) ){
                    returnPlateSelect = true;
                }
            }
            // Running out of preview time is handled like a No tap, including the No button's
            // press.
            if( mSelectBtn == ShopDefine.eProductID.Safari_Viewer ){
                if( mCntSafariViewer <= 0.0f ){
                    returnPlateSelect = true;
                }
                mCntSafariViewer -= Time.deltaTime;
            }
            if( returnPlateSelect ){
                btnNo.SetPush();
                SetActive_AnimalCreateAll( false );
                mSubMode = NO_SELECT;
            }
            break;

        case 3: // チャージ可能のチェック
            // The helper returns -1 while its dialog is open, 0 on failure, and 1 when payment is
            // possible; -1 keeps this stage.
            switch( SubExec_CanMakePayment() ) {
            case 0:  //  失敗したので戻す
                mPurchaseMode = 0;
                mSubMode      = NO_SELECT;
                break;
            case 1:
                mPurchaseMode = 0;
                mSubMode++;
                break;
            }
            break;

        case 4: // 購入画面
            // Polled every frame until the purchase and any result dialog have finished.
            if( SubExec_Perchase( mSelectBtn ) ){
                mPurchaseMode =  0;
                mSubMode ++;
            }
            break;
        case 5:
            camMain.SetZoomOut( camMoveSec );
            // Refreshes the sold-out marks, so a product just bought shows as sold out.
            PlateInfoUpdate();

            btnYes.SetAppearFlag( false );
            btnNo.SetAppearFlag( false );
            btnSoldOut.SetAppearFlag( false );
            mSubMode++;
            break;

        case 6:
            bool flag = true;
            // Waits for the Yes and No buttons to finish moving out before the plates come back.
            if( btnYes.CheckMove() == true ) flag = false;
            if( btnNo.CheckMove() ==  true ) flag = false;
            if( flag ) {
                SetExec_Shop();
            }
            break;
        default:
            break;
        }
    }

    private void Exec_Restore() {
        switch( mSubMode ){
        case 0:
            // 復元処理開始
            m_StoreKit.Start_RestoreTransaction();
            if( loadingMark != null ){
                loadingMark.SetOnFlag( true );
            }
            SetAppearBtn( false  );
            mSubMode ++;
            break;
        case 1:
            if( m_StoreKit.Exec() == false ){
                break;
            }                
            if( loadingMark != null ){
                loadingMark.SetOnFlag( false );
            }
            // Success and Cancelled advance here and again after the switch, going to stage 3 and
            // skipping the dialog wait. Failed advances once, to stage 2, which waits for the
            // error dialog. Any other result also lands on stage 2, where Exec_Dialog returns true
            // at once because no dialog is open.
            switch( m_StoreKit.GetResult() ){
            case Shop_StoreKit.eResult.Success:
                // Unlocks every pack with a restored transaction, then refreshes the plates.
                UpdateAnimalPrefabManager();
                PlateInfoUpdate();
                mSubMode++;
                break;
            case Shop_StoreKit.eResult.Cancelled:
                mSubMode++;
                break;
            case Shop_StoreKit.eResult.Failed:
                Create_Dialog( ShopDialogCanNotPlayment.eType.ErrorOccurred );
                break;
            default:
                break;
            }
            mSubMode++;
            break;

        case 2:
            if( Exec_Dialog() == false ){
                break;
            }
            mSubMode++;
            break;

        case 3:
            SetAppearBtn( true );
            SetExec_Shop();
            break;
        }
    }

    private void Exec_SoldOut() {
        Vector2 pos;
        // Shows only the sold-out button, waits for a tap on it or for the Safari Viewer preview
        // to run out, zooms out, then returns to the shop once the button stops moving.
        switch( mSubMode ){
        case 0:
            btnYes.SetAppearFlag   ( false );
            btnNo     .SetAppearFlag( false );
            btnSoldOut.SetAppearFlag( true  );
            mSubMode ++;
            break;

        case 1:
            bool backFlag = false;
            if( Input.GetMouseButtonDown(0) == true ){
                pos = Input.mousePosition;
                pos.y = Screen.height - pos.y;
                if( btnSoldOut.CheckRectIn(pos) ){
                    backFlag = true;
                }
            }
            // A timeout also hides the animal creators; after a tap they are hidden later by
            // SetExec_Shop.
            if( mSelectBtn == ShopDefine.eProductID.Safari_Viewer ){
                if( mCntSafariViewer <= 0.0f ){
                    SetActive_AnimalCreateAll( false );
                    backFlag = true;
                }
                mCntSafariViewer -= Time.deltaTime;
            }
            if( backFlag == true ){
                btnSoldOut.SetPush();
                mSubMode ++;
            }
            break;
        case 2:
            camMain.SetZoomOut( camMoveSec );
            btnYes   .SetAppearFlag( false );
            btnNo    .SetAppearFlag( false );
            btnSoldOut.SetAppearFlag( false );
            mSubMode ++;
            break;

        case 3:
            bool flag = true;
            if( btnSoldOut.CheckMove() == true ) flag = false;
            if( flag ) {
                SetExec_Shop();
            }
            break;
        }
    }

    private void Exec_FadeOut() {
        switch(     mSubMode ){
        // Without a fader there is nothing to wait for, so the stage advances at once.
        case 0:
            if( fader ){
                if( fader.CheckFadeEnd() ){
                    mSubMode ++;
                }
            }else{
                mSubMode ++;
            }
            break;

        case 1:
            // Advances only once loadMark is assigned; after that the previous scene is loaded.
            if( loadMark ){
                loadMark.SetOnFlag( true );
                mSubMode ++;
            }
            break;

        case 2:
            Application.LoadLevel( mPrevScean );
            break;
        }
    }

    // チャージ可能かのチェック
    private int SubExec_CanMakePayment() {
        // Returns -1 while the cannot-pay dialog is still open, 0 once it closes, and 1 when
        // payments are allowed. If the dialog cannot be created, Exec_Dialog reports it as closed
        // on the next frame.
        int ret = -1;
        switch( mPurchaseMode ){
        case 0:
            if( m_StoreKit.Check_CanMakePayment() ){
                ret = 1;
            }else{
                Create_Dialog( ShopDialogCanNotPlayment.eType.CanNotPayment );
                mPurchaseMode ++;
            }
            break;
        case 1:
            if( Exec_Dialog() ){
                ret = 0;
            }
            break;
        default:
            break;
        }
        return ret;
    }

    
    private int SubExec_DispProductInfo( ShopDefine.eProductID idx ){
        // Returns 1 regardless of idx.
        return 1;
    }
    
    // パッケージの購入
    private bool SubExec_Perchase( ShopDefine.eProductID idx ){
        // Stage 0 starts the purchase. Stage 1 polls the store until it reports finished. Stage 2
        // waits for the result dialog. Returns true only when the whole purchase is over.
        bool ret = false;
        switch( mPurchaseMode ){
        case 0:
            if( loadingMark != null ){
                loadingMark.SetOnFlag( true );
            }
            m_StoreKit.Start_Purchase( idx );
            mPurchaseMode ++;
            break;

        case 1:
            // While Exec returns false the purchase is still running, and the same stage is polled
            // again next frame.
            if( m_StoreKit.Exec() == false ){
                break;
            }
            if( loadingMark != null ){
                loadingMark.SetOnFlag( false );
            }
            switch( m_StoreKit.GetResult() ){
            case Shop_StoreKit.eResult.Success:
                // Success unlocks and saves before the success dialog is shown.
                SetFlag_Enable( idx );
                Create_Dialog( ShopDialogCanNotPlayment.eType.PurchaseSuccess );
                mPurchaseMode ++;
                break;
            case Shop_StoreKit.eResult.Cancelled:
                ShopDialog.Show( ShopDialog.eType.Cancelled );
                mPurchaseMode ++;
                // Cancelled shows the shared dialog and finishes at once, without waiting on a
                // prefab dialog.
                ret = true;  
                break;
            case Shop_StoreKit.eResult.Failed:
                ShopDialog.Show( ShopDialog.eType.Error );
                Create_Dialog( ShopDialogCanNotPlayment.eType.ErrorOccurred );
                mPurchaseMode ++;
                break;
            // Any other result keeps mPurchaseMode at 1, so the store is polled again next frame.
            default:
                break;
            }
            break;
        case 2:
            if( Exec_Dialog() == false ){
                break;
            }
            ret = true;
            break;
        default:
            break;
        }
        return ret;
    }

    /// <summary>
    /// Unlocks the pack, also unlocks the service animal once every pack is bought, then saves. It
    /// is also called with eProductID.none after a restore, to rerun the all-bought check and save.
    /// </summary>
    private bool SetFlag_Enable( ShopDefine.eProductID packIdx ){
        AnimalUtil.Unlock_AnimalPack( packIdx );             // パッケージを有効にする
		bool boughtAll = ShopUtil.CheckBought_AnimalAll();
        if( boughtAll ){
            AnimalUtil.UnLock_ServiceAnimal_AllUnlock();
        }
        // セーブ
        SaveUtil.Save();

        return true;
    }

    // パッケージ情報を更新する
    private void PlateInfoUpdate() {
        // Re-initialises each plate, then marks sold-out items. Each animal pack is checked on its
        // own, and every pack counts as sold out once all are bought. The non-ads plate shows sold
        // out only when every pack is bought. The Safari Viewer has its own purchase check.
        bool removeAd = AdUtil.CheckExistAd();
        bool allSoldOut = ShopUtil.CheckBought_AnimalAll();

        for( int i = 0; i < plateExecArray.Length; i++ ){
            if( plateExecArray[i] ){
                plateExecArray[i].Init();
                // The ad mark follows whether an ad is currently present.
                plateExecArray[i].SetAdRemoveMarkFlag( removeAd );
                switch( plateExecArray[i].btnIdx ){
                case ShopDefine.eProductID.Carnivore:               // 肉食パック
                case ShopDefine.eProductID.Rare:                    // 希少種パック
                case ShopDefine.eProductID.Import:                  // 輸入パック 
                case ShopDefine.eProductID.Elephant:                // 象グッズパック
                case ShopDefine.eProductID.Decoration:              // 装飾品パック
                    if( ShopUtil.CheckBought_AnimalPack( (int)plateExecArray[i].btnIdx ) || allSoldOut ){
                        plateExecArray[i].SetSoldOut();
                    }else{
                        allSoldOut = false;
                    }
                    break;
                case ShopDefine.eProductID.v_non_ads:               // ノンアドパック
                    if( allSoldOut ){
                        plateExecArray[i].SetSoldOut();
                    }
                    break;

				case ShopDefine.eProductID.Safari_Viewer:           // サファリビューワー
                    if( ShopUtil.CheckBought_SafariViewer() ){
                        plateExecArray[i].SetSoldOut();
                    }
                    break;
                }
            }
        }
    }

    private void SetActive_AnimalCreateAll( bool flag ){
        // Null entries are skipped.
        for( int i = 0; i < animalCreaterArray.Length; i++ ){
            if( animalCreaterArray[i] ){
                animalCreaterArray[i].SetActive( flag );
            }
        }
    }

    private void SetActive_AnimalPack( bool flag ){
        // Does nothing when no pack root is assigned.
        if( animalPackRoot == null ){
            return;
        }
        animalPackRoot.SetActive( flag );
    }

    private void SetAppearBtn( bool flag ){
        // Buttons destroyed by Init or Shop stage 0 are null here and are skipped.
        if( btnBack ){
            btnBack.SetAppearFlag( flag );
        }
        if( btnRestore ){
            btnRestore.SetAppearFlag( flag );
        }
        if( btnAdvertise ){
            btnAdvertise.SetAppearFlag( flag );
        }
    }

    // Shopへ戻るためのInitial化
    private void SetExec_Shop() {
        // Returns to shop stage 0 with mInFlag set, so the plates come back on the next frame and
        // both previews are hidden.
        mSubMode = 0;
        mInFlag = true;
        mState = EShopState.Shop;

        SetActive_AnimalPack( false  );
        SetActive_AnimalCreateAll( false );
    }

    private bool UpdateAnimalPrefabManager() {
        // Returns false and unlocks nothing if no AnimalPrefabManager exists in the scene.
        AnimalPrefabManager animalManager = (AnimalPrefabManager)FindObjectOfType( typeof( AnimalPrefabManager ) );

        if( null == animalManager ){
            return false;
        }


        // Checks transactions for indices 0 to 6 and unlocks the matching pack for each one found.
        for( int i = 0; i < 7; i++ ){
			if( ShopUtil.CheckExist_Transaction( i ) ){     // もし購入履歴が存在した場合
                AnimalUtil.Unlock_AnimalPack( (ShopDefine.eProductID)i );
            }
        }

        SetFlag_Enable( ShopDefine.eProductID.none );

		return true;
    }

    private void Create_Dialog( ShopDialogCanNotPlayment.eType type ){
        // The dialog is parented under the shop object and kept in m_Dialog, where Exec_Dialog
        // polls it.
        m_Dialog = Instantiate<ShopDialogCanNotPlayment>( dialogPrefab );
        if( m_Dialog == null ){
            return;
        }
        m_Dialog.transform.parent = transform;
        m_Dialog.Init( type );
    }

    private bool Exec_Dialog() {
        // Returns true when no dialog is open or the open one has ended, destroying the ended one.
        // Returns false while it is still showing.
        if( m_Dialog == null ){
            return true;
        }
        if( m_Dialog.IsEnd() == false ){
            return false;
        }
        Destroy( m_Dialog.gameObject );
        m_Dialog = null;
        return true;
    }

    private void AnimalCreaterPosCorrect(){
        // Moves each creator along z by its x distance from the safari camera times tan(half
        // vertical FOV) times the screen aspect times 0.5, toward negative z when it sits at
        // positive z. With a 60-degree FOV, an x distance of 10 and a 16:9 screen, the shift is
        // about 10 × 0.577 × 1.778 × 0.5 ≈ 5.13, so a creator at z = 8 moves to about 2.87.
        Vector3 camPos  = safariCamera.transform.position;
        float   camFov  = safariCamera.fieldOfView * Mathf.Deg2Rad * 0.5f;
        float   entireX = Screen.width;
        float   entireY = Screen.height;
        float   entireRate = entireX / entireY;
        for(int i = 0; i < animalCreaterArray.Length; i++ ){
            Vector3 createrPos = animalCreaterArray[i].transform.position;
            float   x = createrPos.x - camPos.x;
            float   y = x * Mathf.Tan( camFov );
            float   z = y * entireRate * 0.5f;
            if( animalCreaterArray[i].transform.position.z > 0.0f ){
                z *= -1.0f;
            }
            Vector3 newPos = animalCreaterArray[i].transform.position;
            newPos.z = createrPos.z + z;
            animalCreaterArray[i].transform.position = newPos;
        }
    }


    // --------------------------------
    // --------------------------------
    /// <summary>
    /// 戻るボタンが押されたら保存してシーンを戻す
    /// </summary>
    public void PushBtn_Back() {
        // Starts the stage-3 exit animation. mPushSceneChangeBtn keeps later taps and buttons from
        // interrupting it.
        if( mPushSceneChangeBtn ){   // シーン移動ボタンが押されていたら。
            return;
        }
        if( mSubMode != 1 ){    // ボタンが出ていない時は処理しない。
            return;
        }
        mInFlag = false;
        mCnt = 0.0f;
        mSubModePrev = mSubMode;
        mSubMode = 3;
        mPushSceneChangeBtn = true;
        SetAppearBtn( false  );
    }

    public void PushBtn_Restore() {
        if( mPushSceneChangeBtn ){   // シーン移動ボタンが押されていたら。
            return;
        }
        if( mSubMode != 1 ){    // ボタンが出ていない時は処理しない。
            return;
        }
        // Switches to the restore flow at its first stage.
        mSubMode = 0;
        mState = EShopState.Restore;
    }

    private void PushBtn_Advertise() {
        if( mPushSceneChangeBtn || mSubMode != 1 ){
            return;
        }
        mSubMode = 0;
        mState = EShopState.Advertise;
    }

    #region Trial unlock
    /// <summary>
    /// Stage 0 asks for confirmation, or returns to the shop if no ad is ready. Stages 1 and 3 idle
    /// while callbacks from the confirm and result screens move the stage on. Stage 2 waits for the
    /// ad result. Stage 4 restores the GUI and returns to the shop.
    /// </summary>
    private void Exec_Advertise() {		
        switch( mSubMode ){
        case 0:
            if( Advertisement.IsReady() == false ){
                SetExec_Shop();
                break;
            }
            mSubMode = 1;
            SetGUIButtonEnable( false );
			TrialUnlockUIConfirm.Create( i_confirm_ok => {
				if( i_confirm_ok ){
					mSubMode = 2;
                    // Both flags are cleared before Show, so stage 2 never reads a result from an
                    // earlier ad.
                    m_AdvertiseEnd = false;
                    m_AdvertiseSuccess = false;
                    ShowOptions options = new ShowOptions();
                    options.resultCallback = AdvertiseCallback;
					Advertisement.Show( null, options );
				}else{
					mSubMode = 4;
				}
			});
            break;
        case 1:
            break;

        case 2:
            if( m_AdvertiseEnd == false ){
                break;
            }
            // Only a finished ad grants the trial; any other result goes straight to stage 4.
            if( m_AdvertiseSuccess == false ){
                mSubMode = 4;
                break;
            }
			mSubMode = 3;
            // A pack is unlocked at random, and closing the result screen clears the advertise
            // button's badge.
            int trialIdx = TrialUnlockMgr.RandomUnlockPack();
			TrialUnlockUIResult.Create( () => {
				mSubMode = 4;
                if( btnAdvertise != null ){
                    btnAdvertise.SetNotification( false, 6 );
                }
			}, trialIdx );         
            break;

        case 3: 
            break;

        case 4:
            SetGUIButtonEnable( true );
            SetExec_Shop();
            break;
        }
    }

    private void SetGUIButtonEnable( bool i_flag ){
        // Shows or hides every direct child of the shop object, used to take the GUI out of the
        // way while the ad screens are up.
        for( int i = 0; i < this.transform.childCount; i++ ){
            transform.GetChild( i ).gameObject.SetActive( i_flag );
        }
    }


    private void AdvertiseCallback( ShowResult result ) {
		// Only ShowResult.Finished counts as success; every result marks the ad as ended.
		if( result == ShowResult.Finished ){
            m_AdvertiseSuccess = true;
		}
		m_AdvertiseEnd = true;
    }
    #endregion
}
