/*
 * Runs the in-game shop menu as a state machine that advances once per frame. Reset builds a
 * scrolling list of item buttons for one menu kind. InuOnButtonClick records which button was
 * pressed and may open a confirmation or shortage dialog, and Update moves the state on until it
 * reaches End. Facility purchases are not applied here: the chosen item ID and the planned costs
 * in the cost list wait until IsEnd reports true, alongside the back, close, restart and shop
 * flags, while treasure, worker and shield-type purchases are spent and synced inside Update.
 * Crystal packs go through the platform store (purchase, consume, then a signature check whose
 * reply sets the crystal counts), and in the tutorial buttons are greyed out while arrows mark the
 * one button the current step expects.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

public class FacilityMenuManager : MonoBehaviour
{

	//=========================================================================
	//	定数・構造体
	//=========================================================================
	public class _payment_verify_app_store_send_info
	{
		public string	receipt			;
	}
	/// <summary>
	/// JsonMapper serializes this in _SendReceipt, and the field names signed_data and signature
	/// become the keys of the verification request body, so renaming either field changes what the
	/// server receives.
	/// </summary>
	public class _payment_verify_play_signature_send_info
	{
		public string	signed_data		;
		public string	signature		;
	}
	public class _payment_verify_psn_signature_send_info
	{
		public string	ticket_data		;
	}
	//--------------------------------------------------
	public class ResultPaymentCheck : ResultBase
	{
		/// <summary>
		/// Filled from the payment_monthly_check reply. _SendPaymentCheckProc copies it into
		/// m_iTotalPayment, which _InitCrystalButton adds to each pack's price and compares against
		/// the age-bracket limits.
		/// </summary>
		public int				total;
		public ResultPaymentCheck()	{}
	}
	//--------------------------------------------------
	private class ResultSendReceipt : ResultBase
	{
		public int				crystal;
		public int				freecrystal;
		public int				paycrystal;
		public ResultSendReceipt()
		{}
		/// <summary>
		/// Deserializes the inherited data text into a temporary instance, then copies result, code
		/// and the three crystal counts onto this object. _SendReceiptProc reads code to decide
		/// success and uses the free and paid counts.
		/// </summary>
		protected override void _LoadFromJsonString()
		{
			ResultSendReceipt data = JsonMapper.ToObject<ResultSendReceipt>( this.data );
			this.result = data.result;
			this.code = data.code;
			this.crystal = data.crystal;
			this.freecrystal = data.freecrystal;
			this.paycrystal = data.paycrystal;
		}
	}
	/// <summary>
	/// Update switches on this value each frame. Only Wait and CrystalList accept button presses,
	/// and End is the value IsEnd reports to whoever polls this menu.
	/// </summary>
	private enum State
	{
		None,							// なし
		Wait,							// 終了したかどうかの判定
		MinorDlgInit,					// 購入・取得ダイアログ初期化
		MinorDlg,						// 購入・取得ダイアログ
		PaymentCheck,					// 課金額推移確認
		CrystalDownload,				// クリスタルアイテムのダウンロード
		CrystalList,					// クリスタル購入メニュー
		NotBuy,							// 買えない
		BuyDialog,						// 購入確認（足りない時）
		PurchaseProc,					// 実際に購入するリクエスト送る（クリスタル）
		ConsumeProc,					// 認証リクエスト
		SendReceipt,					// 購入に関するリクエスト
		DialogBox,						// ダイアログボックス
		MaidError,						// メイド不足エラー
		WorkerDlg,						// ワーカー購入
		TresureItemDlg,					// 宝箱購入確認
		TresureItemWarnDlg,				// こやしボックスフル時の注意
		SpecialItemDlg,					// 特殊アイテム購入確認
		Error,							// アクセスエラー
		PurchaseError,					// 購入時のエラー
		End,							// 終了
	};
	//=========================================================================
	//	public変数
	//=========================================================================
	//=========================================================================
	//	private変数・オブジェクト
	//=========================================================================
	private MapEditorProc			m_pMapEditor;
	//--------------------------------------------------
	private GlobalVariable			m_pGlobalMng;
	private FacilityItemManager		m_pFacilityItemMng;
	private QrpgStoreKitManager		m_pStoreKitMng;
	private CrystalManager			m_pCrystalMng;
	private TutorialManager			m_pTutorial;
	//--------------------------------------------------
	private State					m_eState = State.None;				// 状態
	private FacilityAssetMenuKind	m_eMenuType;					// 施設メニュータイプ
	private GameObject				m_pBackButton;					// バックボタン
	private GameObject				m_pCloseButton;					// 閉じるボタン
	/// <summary>
	/// Holds the chosen item's ID string. Purchases finished inside this class set it back to empty
	/// before End. Otherwise it keeps the ID (or "Worker") for the caller.
	/// </summary>
	private string					m_eSelectItem = string.Empty;	// 選択施設
	/// <summary>
	/// The number of m_pButtonList entries that InuOnButtonClick scans when matching a pressed
	/// button. Each builder sets it, and ReleaseButton sets it to 0, so a press before the next
	/// build matches nothing.
	/// </summary>
	private int						m_iButtonNum = 0;				// ボタン数
	/// <summary>
	/// Set when a press needs handling. Update's Wait/CrystalList branch reads it together with
	/// m_bBack, m_bClose and m_pSelectItem to decide between going back, closing, or processing the
	/// selected item.
	/// </summary>
	private bool					m_bSelected = false;			// 選択したかどうか
	private bool					m_bClose = false;				// 閉じるボタンか？
	private bool					m_bBack	= false;				// バックボタンか？
	private bool					m_bRestart = false;				// メニューやり直しか？
	private FacilityMenuBtn			m_pSelectItem;					// 選択したアイテムボタン
	private string					m_strProductID;					// プロダクトID
	/// <summary>
	/// Stays -1 until a monthly payment check succeeds. Only the Japanese-language crystal flow
	/// runs that check.
	/// </summary>
	private int						m_iTotalPayment = -1;			// 課金総額
	//--------------------------------------------------
	private Vector3					m_vButtonPos;					// ボタン場所
	private Vector3					m_vTempTouchPos;				// 一時保存場所
	private Vector3					m_vTempWindowPos;				// 一時保存場所
	//--------------------------------------------------
	private UIScrollView			m_pScrollViewBase;				// そのままのスクロールビュー
	private UIGrid					m_pScrollGridBase;				// そのままのスクロールビューのグリッド
	private UICenterOnChild			m_pScrollCenterOnChild;			// 中央
	private GameObject				m_pButtonBaseObj;				// ボタンのベースオブジェ
	/// <summary>
	/// ReleaseButton treats index 0 as the template object: it releases that entry but does not
	/// destroy it. The facility, treasure and shield builders always put the template first.
	/// </summary>
	private List<FacilityMenuBtn>	m_pButtonList;					// ボタンリスト
	/// <summary>
	/// Arrows are cloned from the tutorial prefab and parented under buttons. They are destroyed in
	/// ReleaseButton and when the worker tutorial step advances.
	/// </summary>
	private List<GameObject>		m_pTutorialArrowList;			//チュートリアル用、PlateMenuは複数持ってもokかつSetPushで元に戻してしまうのでカスタム
	//--------------------------------------------------
	private PlateMenuBase			m_pGoldNumUI;					// ゴールド数
	private PlateMenuBase			m_pManaNumUI;					// マナ数
	private PlateMenuBase			m_pResourceNumUI;				// 素材数
	private PlateMenuBase			m_pCrystalUI;					// クリスタル数
	//--------------------------------------------------
	private ConnectionInfo			m_pConnectInfo;					// 接続情報
	private DialogBoxManager		m_pDialog;						// 共通ダイアログボックス
	//--------------------------------------------------
	private GameObject				m_pDlgObj;						// ダイアログボックスオブジェクト
	private MinorDialogBoxManager	m_pDlgMng;						// 少額ダイアログボックス
	/// <summary>
	/// The age bracket chosen in the minor dialog. _InitCrystalButton compares it with Years16 and
	/// Years19 to pick the payment limit.
	/// </summary>
	private MinorDialogBtnType		m_eSelectBtnType;				// 選択した少額ダイアログボックス年数
	//--------------------------------------------------
	private int						m_iBuyCostValue = 0;			// 購入に必要なコスト（使うリソース）

	private bool					m_bShop					= false;// ショップへ飛ばすか
	//--------------------------------------------------
	private GameObject				m_pLoadingObject;				// ロード画面のオブジェ
	/// <summary>
	/// SetPauseState sets m_bPauseState from outside. In PurchaseProc, m_iPauseStateIndex moves
	/// from 0 to 1 once the flag is seen, and m_iPauseStateCount then counts Update calls toward a
	/// limit of 450.
	/// </summary>
	private bool					m_bPauseState = false;			// ゲームが一時停止したか
	private int						m_iPauseStateCount = 0;			// ゲームが一時停止した時間をカウント
	private int						m_iPauseStateIndex = 0;			// ゲームが一時停止したか
	/// <summary>
	/// Entries are added when a facility is selected and when crystals cover a shortfall in
	/// BuyDialog. Reset does not clear the list, so entries remain across sessions until
	/// ClearCostList runs.
	/// </summary>
	private List<UseAssetCostItem>	m_pAssetCostList;               // アイテムを買うときに使用する予定のコストリスト
	/// <summary>
	/// Counts failed receipt verifications. ConsumeProc resets it to 0 before the first send, and
	/// _SendReceiptProc raises it on each parse or server failure.
	/// </summary>
	private int						m_iErrorCount;
	//=========================================================================
	//	コールバック
	//=========================================================================
	//-----------------------------------
	// 初期化
	//-----------------------------------
	void Awake()
	{
		m_pGlobalMng			= GlobalVariable.Instance;
		m_pFacilityItemMng		= FacilityItemManager.Instance;
		m_pStoreKitMng			= QrpgStoreKitManager.Instance;
		m_pTutorial				= TutorialManager.Instance;
		// Each menu owns its own CrystalManager. It converts a resource shortfall into crystals
		// and remembers the last kind and crystal amount for the BuyDialog state.
		m_pCrystalMng			= new CrystalManager();
		// These child lookups need the prefab to contain Button/Grid/item and the Window children
		// named here. If one is missing, the chained GetComponent call fails during Awake.
		m_pScrollViewBase		= transform.FindChild("Button").GetComponent<UIScrollView>();
		m_pScrollGridBase		= m_pScrollViewBase.transform.FindChild("Grid").GetComponent<UIGrid>();
		m_pScrollCenterOnChild	= m_pScrollViewBase.transform.FindChild("Grid").GetComponent<UICenterOnChild>();
		m_pButtonBaseObj		= m_pScrollGridBase.transform.FindChild("item").gameObject;
		m_pButtonList			= new List<FacilityMenuBtn>();
		m_pBackButton			= transform.FindChild("Window/BackBtn").gameObject;
		m_pCloseButton			= transform.FindChild("Window/CloseBtn").gameObject;
		// The grid's starting world position. Reset restores it, so each list opens without the
		// scroll offset of the previous one.
		m_vButtonPos			= m_pScrollGridBase.transform.position;
		m_pGoldNumUI			= transform.FindChild("Window/GoldNumUI").GetComponent<PlateMenuBase>();
		m_pManaNumUI			= transform.FindChild("Window/ManaNumUI").GetComponent<PlateMenuBase>();
		m_pResourceNumUI		= transform.FindChild("Window/ResourceNumUI").GetComponent<PlateMenuBase>();
		m_pCrystalUI			= transform.FindChild("Window/CrystalUI").GetComponent<PlateMenuBase>();
		m_pTutorialArrowList	= new List<GameObject>();
		// Automatic centering stays off. In this class only the tutorial branches of _InitButton
		// call CenterOn.
		m_pScrollViewBase.transform.FindChild("Grid").GetComponent<UICenterOnChild>().enabled = false;
		m_pAssetCostList		= new List<UseAssetCostItem>();

	}
	//-----------------------------------
	// 終了しているかどうか
	//-----------------------------------
	public bool IsEnd()
	{
		return (m_eState == State.End);
	}
	//-----------------------------------
	// 閉じるボタンか
	//-----------------------------------
	public bool IsClose()
	{
		return m_bClose;
	}
	//-----------------------------------
	// バックボタンか
	//-----------------------------------
	public bool IsBack()
	{
		return m_bBack;
	}
	//-----------------------------------
	// ショップへ飛ばすか
	//-----------------------------------
	public bool IsShop()
	{
		return m_bShop;
	}
	//-----------------------------------
	// メニューやり直しか
	//-----------------------------------
	public bool IsRestart()
	{
		return m_bRestart;
	}
	//-----------------------------------
	// 選択したアイテムIDを返す
	//-----------------------------------
	public string GetSelectItem()
	{
		return m_eSelectItem;
	}
	//-----------------------------------
	// 選択したアイテムを返す
	//-----------------------------------
	public FacilityMenuBtn GetSelectItemData()
	{
		return m_pSelectItem;
	}
	//-----------------------------------
	// 選択したアイテムのモニュメントタイプを返す
	//-----------------------------------
	public MonumentType GetMonumentType()
	{
		// Dereferences m_pSelectItem, so this only works while a selection is held. Reset and most
		// finished dialogs set the selection to null. IsVitaMonument below has the same
		// requirement.
		return m_pSelectItem.GetMonumentType();
	}
	//-----------------------------------
	// 選択したアイテムがVitaのオブジェを置くやつか
	//-----------------------------------
	public bool IsVitaMonument()
	{
		return m_pSelectItem.IsVitaMonument();
	}
	//-----------------------------------
	// アセットを買う必要コストのリストを取ってくる
	//-----------------------------------
	public List<UseAssetCostItem> GetCostList()
	{
		// The list is created on demand, so callers never get null, even though Awake already
		// creates it.
		if (m_pAssetCostList == null)
		{
			m_pAssetCostList = new List<UseAssetCostItem>();
		}
		return m_pAssetCostList;
	}
	//-----------------------------------
	// アセットを買う必要コストのリストをクリアする
	//-----------------------------------
	public void ClearCostList()
	{
		if (m_pAssetCostList != null)
		{
			m_pAssetCostList.Clear();
		}
	}
	//-----------------------------------
	// ボタン初期化
	//-----------------------------------
	private void	_InitButton()
	{
		//--------------------------------------------------
		// ボタンを作る
		//--------------------------------------------------
		int			iCount;				// カウンタ
		int			iHave			= 0;// 施設数
		GameObject	pItemObj;
		FacilityMenuBtn	pItemBtn;
		int			iGroup			= 0;
		// Counts items dropped by the filter below. It keeps button names consecutive, and at the
		// end it is subtracted from m_iButtonNum.
		int			iShoukaNum		= 0;// 除外したアイテム数
		//--------------------------------------------------
		ReleaseButton();
		m_iButtonNum		= m_pFacilityItemMng.GetItemNum( m_eMenuType );
		if( m_iButtonNum > 0 )
		{
			//--------------------------------------------------
			// 親をそのままに子をクローンして作る
			//--------------------------------------------------
			if( m_eMenuType == FacilityAssetMenuKind.Shield )
			{
				// Shield buttons are numbered from item001, leaving item000 as the name the worker
				// button takes later.
				iGroup = 1;
			}
			for( iCount = 0; iCount < m_iButtonNum; ++iCount )
			{
				//---------------
				// アイテム
				//---------------
				FacilityType iKoufa = m_pFacilityItemMng.GetItem( m_eMenuType, iCount ).GetFacilityType();
				// Staircase pieces, monuments and special decorations never get a button from the
				// item table. Monuments and special decorations are added from save data in the
				// Decoration section below instead.
				if( iKoufa == FacilityType.BlockStaircaseL || iKoufa == FacilityType.BlockStaircaseR || MapManager.Instance.IsMonument( iKoufa ) || MapManager.Instance.IsSpDeco( iKoufa )){
					iShoukaNum ++;
					continue;
				}
				
				// The template is used for the first button added to the list, even when item 0
				// is filtered out by the check above. Later buttons are fresh clones.
				if( 0 == m_pButtonList.Count )
				{
					pItemObj	= m_pButtonBaseObj;
				}
				else
				{
					pItemObj	= (GameObject)Instantiate( m_pButtonBaseObj );
				}
				pItemObj.SetActive( true );
				// Names count only kept items. Example: iCount 5, two earlier items skipped and
				// iGroup 1 gives 5 + 1 - 2 = 4, so the name is "item004".
				pItemObj.name					= "item" + (iCount + iGroup - iShoukaNum).ToString("d3");
				pItemObj.transform.parent		= m_pScrollGridBase.transform;
				pItemObj.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
				pItemObj.transform.localScale	= new Vector3( 1.0f, 1.0f, 1.0f );
				
				pItemObj.GetComponent<UIDragScrollView>().scrollView = m_pScrollViewBase;
				pItemBtn						= pItemObj.GetComponent<FacilityMenuBtn>();
				pItemBtn.Initialize(  m_pFacilityItemMng.GetItem( m_eMenuType, iCount ) );
				m_pButtonList.Add( pItemBtn );
				// Full-capacity items and the Worker, AddFriend and AddRecovery entries stay in
				// the list but skip the level check, so their push state is whatever Initialize
				// left.
				if( pItemBtn.IsCapacityMax() )
				{
					continue;
				}
				if( pItemBtn.GetItemID() == "Worker" ||
					pItemBtn.GetItemID() == "AddFriend" ||
					pItemBtn.GetItemID() == "AddRecovery" )
				{
					continue;
				}
				int fLevel;
				//--------------------------------------------------
				// 購入制限（施設レベル）
				//--------------------------------------------------
				FacilityBaseClass koufa;

				// iHave is how many of this type the player already owns. On the map that means
				// the per-type trap count, all blocks, all wall types together, or the per-type
				// facility count. The storage items added below count as well.
				if( MapManager.Instance.IsFacilityTrapType( iKoufa ) )
				{
					iHave = MapManager.Instance.GetTrapDataCount( iKoufa );
				}
				else if( MapManager.Instance.IsBlockType( iKoufa ) )
				{
					iHave = MapManager.Instance.GetBlockNum();
				}
				else if( MapManager.Instance.IsFacilityWallType( iKoufa ) )
				{
					iHave = MapManager.Instance.GetFacilityWallCount();
				}
				else
				{
					iHave = MapManager.Instance.GetFacilityCount( iKoufa );
				}
				int iStorageItemNum = GlobalVariable.Instance.GetStorageItemNum(); 
				for( int iItemCounter = 0; iItemCounter < iStorageItemNum; iItemCounter ++ )
				{
					var storageItem = GlobalVariable.Instance.GetStorageItem( iItemCounter );
					if( storageItem == null )
					{
						continue;
					}
					// A wall matches any wall-type storage item, just as the map count above lumps
					// all wall types together. Every other type must match exactly.
					if( MapManager.Instance.IsFacilityWallType( iKoufa ))
					{
						if( !MapManager.Instance.IsFacilityWallType( storageItem.GetFacilityType() ))
						{
							continue;
						}
					}
					else if( storageItem.GetFacilityType() != iKoufa )
					{
						continue;
					}
					iHave += storageItem.GetNum();
				}
				// Limits depend on the Fortress level. IsFacilityCreate checks that level, the
				// owned count and the type, and returns fLevel through the out parameter; when
				// creation is refused, fLevel is shown on the grey-out label.
				koufa = MapManager.Instance.GetFacilityData( FacilityType.Fortress );
				if( FacilityItemManager.Instance.IsFacilityCreate( koufa.GetLevel(), iHave, iKoufa, out fLevel ) )
				{
					pItemBtn.SetPush( true );
				}else{
					pItemBtn.SetGrayOut();
					pItemBtn.SetPush( false );
					pItemBtn.SetGrayOutLabel( fLevel );
				}
			}
		}

		if(m_eMenuType == FacilityAssetMenuKind.Decoration)
		{
			// Saved monuments are listed only while IsActiveMonument is true. Entries whose
			// monument type is 0 get no button.
			int addNum = m_pGlobalMng.GetMonumentSaveInfoCount();
			if(!m_pGlobalMng.IsActiveMonument()){
				addNum = 0;
			}
			for(int i = 0; i < addNum; i++){
				MonumentSaveInfo item = m_pGlobalMng.GetMonumentSaveInfo(i);
				int iMonumentNum = item.GetNum();
				MonumentType iMonumentType = item.GetMonumentType();

				if( iMonumentType == 0)
				{
					continue;
				}
				if(m_pButtonList.Count == 0){
					pItemObj	= m_pButtonBaseObj;
				}else{
					pItemObj	= (GameObject)Instantiate( m_pButtonBaseObj );
				}
				pItemObj.SetActive( true );
				// These names continue from the current list count, after the facility buttons.
				pItemObj.name					= "item" + m_pButtonList.Count.ToString("d3");
				pItemObj.transform.parent		= m_pScrollGridBase.transform;
				pItemObj.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
				pItemObj.transform.localScale	= new Vector3( 1.0f, 1.0f, 1.0f );
				
				pItemObj.GetComponent<UIDragScrollView>().scrollView = m_pScrollViewBase;
				pItemBtn						= pItemObj.GetComponent<FacilityMenuBtn>();
				pItemBtn.Initialize( iMonumentType, iMonumentNum);

				m_pButtonList.Add( pItemBtn );
				// Each extra button raises m_iButtonNum, so after the final subtraction the count
				// still equals m_pButtonList.Count.
				m_iButtonNum++;
			}

	
			//--------------------------------------------------
			// 期間限定の装飾品を設置済みじゃなかったら追加
			//--------------------------------------------------
			for(int i = 0; i < SpecialDecoManager.Instance.GetSpDecoInfoNum(); i++){
				SpecialDecoInfo bufInfo = SpecialDecoManager.Instance.GetSpDecoInfo(i);
				if( bufInfo == null )
				{
					continue;
				}
				// An event decoration is offered only during its event time, and only when the
				// saved info for its facility type exists, has a count above zero and a facility
				// type other than None.
				if(!bufInfo.IsEventTime()){
					continue;
				}
				SpDecoSaveInfo item = m_pGlobalMng.GetSpDecoSaveInfo(SpecialDecoManager.Instance.GetFacilityType(bufInfo.GetSpDecoType()));
				if(item == null){
					continue;
				}
				if(item.GetNum() <= 0){
					continue;
				}
				if(item.GetFacilityType() == FacilityType.None){
					continue;
				}
				if(m_pButtonList.Count == 0){
					pItemObj	= m_pButtonBaseObj;
				}else{
					pItemObj	= (GameObject)Instantiate( m_pButtonBaseObj );
				}
				pItemObj.SetActive( true );
				pItemObj.name					= "addSpItem" + m_pButtonList.Count.ToString("d3");
				pItemObj.transform.parent		= m_pScrollGridBase.transform;
				pItemObj.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
				pItemObj.transform.localScale	= new Vector3( 1.0f, 1.0f, 1.0f );
				
				pItemObj.GetComponent<UIDragScrollView>().scrollView = m_pScrollViewBase;
				pItemBtn						= pItemObj.GetComponent<FacilityMenuBtn>();
				pItemBtn.Initialize(bufInfo.GetSpDecoType(), item.GetNum() );
				m_pButtonList.Add( pItemBtn );
				m_iButtonNum++;
			}
		}

		//--------------------------------------------------
		// ガードアイテムは専用処理
		//--------------------------------------------------
		if( m_eMenuType == FacilityAssetMenuKind.Shield )
		{
			int iWorkerNum = m_pGlobalMng.GetWorkerNum();
			FacilityWorkerItem item	= m_pFacilityItemMng.GetWorkerItem( iWorkerNum );
			// The worker button appears only while fewer than 5 workers exist and the item manager
			// has an entry for the current worker count. It is made pushable without any level
			// check.
			if( iWorkerNum < 5 && item != null  )
			{
				if( 0 == m_pButtonList.Count )
				{
					pItemObj		= m_pButtonBaseObj;
				}
				else
				{
					pItemObj		= (GameObject)Instantiate( m_pButtonBaseObj );
				}
				pItemObj.SetActive( true );
				pItemObj.name					= "item" + "000";
				pItemObj.transform.parent		= m_pScrollGridBase.transform;
				pItemObj.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
				pItemObj.transform.localScale	= new Vector3( 1.0f, 1.0f, 1.0f );
				
				pItemObj.GetComponent<UIDragScrollView>().scrollView = m_pScrollViewBase;
				pItemBtn						= pItemObj.GetComponent<FacilityMenuBtn>();
				pItemBtn.Initialize( item, iWorkerNum );
				pItemBtn.SetPush( true );
				m_pButtonList.Add( pItemBtn );
				m_iButtonNum ++;
			}
		}
		// Skipped items were part of the initial count but got no button, so subtracting them
		// makes the count match the list. Example: 10 items, 2 skipped, plus a worker button gives
		// 10 + 1 - 2 = 9.
		m_iButtonNum -= iShoukaNum;
		// Asks the NGUI grid to lay out the new children on its next update.
		m_pScrollGridBase.repositionNow = true;

		//--------------------------------------------------
		// チュートリアル矢印
		//--------------------------------------------------
		if( m_pTutorial.IsProcess() )
		{
			// During the tutorial, every treasure button is disabled and greyed out with an empty
			// label.
			if( m_eMenuType == FacilityAssetMenuKind.Treasure )
			{
				for( iCount = 0; iCount < m_pButtonList.Count; ++iCount )
				{
					m_pButtonList[iCount].SetPush( false );
					m_pButtonList[iCount].SetGrayOut();
					m_pButtonList[iCount].SetGrayOutLabel( "" );
				}
			}
			//--------------------------------------------------
			if	(m_pTutorial.GetNowParam() == TutorialParam.SHOP_ITEM_BLOCK_BTN)
			{
				// Each arrow is a clone of the tutorial prefab, parented to the target button,
				// raised 200 units above it and drawn at depth 50. It is kept in
				// m_pTutorialArrowList for ReleaseButton. _GetItem's result is used without a null
				// check, so the target button must be in the list.
				pItemObj = (GameObject)Instantiate( m_pTutorial.GetArrowObject() );
				pItemObj.name						= "Arrow"; pItemObj.SetActive( true );
				pItemObj.transform.parent			= _GetItem(FacilityType.Block).transform;
				pItemObj.transform.localScale		  = new Vector3( 1.0f, 1.0f, 1.0f );
				pItemObj.transform.localPosition	  = new Vector3( 0.0f, 200.0f, 0.0f );
				UIWidget	UIPanel = pItemObj.transform.FindChild("Sprite").GetComponent<UIWidget>();
				UIPanel.depth						= 50;
				m_pTutorialArrowList.Add( pItemObj );
				//--------------------------------------------------
				// 選択したやつをセンターにする
				//--------------------------------------------------
				m_pScrollCenterOnChild.CenterOn(_GetItem(FacilityType.Block).transform);
				// Every other button is disabled, so only the highlighted facility can be chosen.
				// InuOnButtonClick applies the same type check to presses.
				for (iCount = 0; iCount < m_pButtonList.Count; ++iCount)
				{
					if( m_pButtonList[iCount].GetFacilityType() == FacilityType.Block )
					{
						continue;
					}
					m_pButtonList[iCount].SetPush( false );
					m_pButtonList[iCount].SetGrayOut();
					m_pButtonList[iCount].SetGrayOutLabel( "" );
				}
			}
			//--------------------------------------------------
			else if	(m_pTutorial.GetNowParam() == TutorialParam.SHOP_ITEM_GOLDPOMP_BTN)
			{
				pItemObj = (GameObject)Instantiate( m_pTutorial.GetArrowObject() );
				pItemObj.name						= "Arrow"; pItemObj.SetActive( true );
				pItemObj.transform.parent			= _GetItem(FacilityType.GoldPomp).transform;
				pItemObj.transform.localScale		 = new Vector3( 1.0f, 1.0f, 1.0f );
				pItemObj.transform.localPosition	  = new Vector3( 0.0f, 200.0f, 0.0f );
				UIWidget UIPanel = pItemObj.transform.FindChild("Sprite").GetComponent<UIWidget>();
				UIPanel.depth						= 50;
				m_pTutorialArrowList.Add( pItemObj );
				//--------------------------------------------------
				// 選択したやつをセンターにする
				//--------------------------------------------------
				m_pScrollCenterOnChild.CenterOn(_GetItem(FacilityType.GoldPomp).transform);
				for (iCount = 0; iCount < m_pButtonList.Count; ++iCount)
				{
					if( m_pButtonList[iCount].GetFacilityType() == FacilityType.GoldPomp )
					{
						continue;
					}
					m_pButtonList[iCount].SetPush( false );
					m_pButtonList[iCount].SetGrayOut();
					m_pButtonList[iCount].SetGrayOutLabel( "" );
				}
			}
			//--------------------------------------------------
			else if	(m_pTutorial.GetNowParam() == TutorialParam.SHOP_ITEM_MANAPOMP_BTN)
			{
				pItemObj = (GameObject)Instantiate( m_pTutorial.GetArrowObject() );
				pItemObj.name						= "Arrow"; pItemObj.SetActive( true );
				pItemObj.transform.parent			= _GetItem(FacilityType.ManaPomp).transform;
				pItemObj.transform.localScale		  = new Vector3( 1.0f, 1.0f, 1.0f );
				pItemObj.transform.localPosition	  = new Vector3( 0.0f, 200.0f, 0.0f );
				UIWidget UIPanel = pItemObj.transform.FindChild("Sprite").GetComponent<UIWidget>();
				UIPanel.depth						= 50;
				m_pTutorialArrowList.Add( pItemObj );
				//--------------------------------------------------
				// 選択したやつをセンターにする
				//--------------------------------------------------
				m_pScrollCenterOnChild.CenterOn(_GetItem(FacilityType.ManaPomp).transform);
				for (iCount = 0; iCount < m_pButtonList.Count; ++iCount)
				{
					if( m_pButtonList[iCount].GetFacilityType() == FacilityType.ManaPomp )
					{
						continue;
					}
					m_pButtonList[iCount].SetPush( false );
					m_pButtonList[iCount].SetGrayOut();
					m_pButtonList[iCount].SetGrayOutLabel( "" );
				}
			}
			//--------------------------------------------------
			else if (m_pTutorial.GetNowParam() == TutorialParam.SAKABA_ETC_PLACE)
			{
				// This step leaves Block, Inn and GuardCamp active in every menu. The
				// menu-specific branches below then narrow it to a single type.
				for (iCount = 0; iCount < m_pButtonList.Count; ++iCount)
				{
					if (m_pButtonList[iCount].GetFacilityType() == FacilityType.Block)
					{
						continue;
					}
					if (m_pButtonList[iCount].GetFacilityType() == FacilityType.Inn)
					{
						continue;
					}
					if (m_pButtonList[iCount].GetFacilityType() == FacilityType.GuardCamp)
					{
						continue;
					}
					m_pButtonList[iCount].SetPush( false );
					m_pButtonList[iCount].SetGrayOut();
					m_pButtonList[iCount].SetGrayOutLabel( "" );
				}
				if (m_eMenuType == FacilityAssetMenuKind.Decoration)
				{
					// The block arrow appears only while fewer than 25 blocks are on the map.
					// Either way, every non-block button in this menu is disabled.
					if (25 > MapManager.Instance.GetBlockNum())
					{
						pItemObj = (GameObject)Instantiate( m_pTutorial.GetArrowObject() );
						pItemObj.name						= "Arrow"; pItemObj.SetActive( true );
						pItemObj.transform.parent			= _GetItem(FacilityType.Block).transform;
						pItemObj.transform.localScale		  = new Vector3( 1.0f, 1.0f, 1.0f );
						pItemObj.transform.localPosition	  = new Vector3( 0.0f, 200.0f, 0.0f );
						UIWidget UIPanel = pItemObj.transform.FindChild("Sprite").GetComponent<UIWidget>();
						UIPanel.depth						= 50;
						m_pTutorialArrowList.Add( pItemObj );
						//--------------------------------------------------
						// 選択したやつをセンターにする
						//--------------------------------------------------
						m_pScrollCenterOnChild.CenterOn(_GetItem(FacilityType.Block).transform);
					}

					for (iCount = 0; iCount < m_pButtonList.Count; ++iCount)
					{
						if( m_pButtonList[iCount].GetFacilityType() == FacilityType.Block)
						{
							continue;
						}
						m_pButtonList[iCount].SetPush( false );
						m_pButtonList[iCount].SetGrayOut();
						m_pButtonList[iCount].SetGrayOutLabel( "" );
					}
				}
				else if (m_eMenuType == FacilityAssetMenuKind.Offense)
				{
					// The Inn arrow appears only when GetFacilityDataNum returns 0 for Inn. The
					// GuardCamp branch below works the same way.
					if (MapManager.Instance.GetFacilityDataNum(FacilityType.Inn, true) == 0)
					{
						pItemObj = (GameObject)Instantiate( m_pTutorial.GetArrowObject() );
						pItemObj.name						= "Arrow"; pItemObj.SetActive( true );
						pItemObj.transform.parent			= _GetItem(FacilityType.Inn).transform;
						pItemObj.transform.localScale		  = new Vector3( 1.0f, 1.0f, 1.0f );
						pItemObj.transform.localPosition	  = new Vector3( 0.0f, 200.0f, 0.0f );
						UIWidget UIPanel = pItemObj.transform.FindChild("Sprite").GetComponent<UIWidget>();
						UIPanel.depth						= 50;
						m_pTutorialArrowList.Add( pItemObj );
						//--------------------------------------------------
						// 選択したやつをセンターにする
						//--------------------------------------------------
						m_pScrollCenterOnChild.CenterOn(_GetItem(FacilityType.Inn).transform);
					}

					for (iCount = 0; iCount < m_pButtonList.Count; ++iCount)
					{
						if( m_pButtonList[iCount].GetFacilityType() == FacilityType.Inn)
						{
							continue;
						}
						m_pButtonList[iCount].SetPush( false );
						m_pButtonList[iCount].SetGrayOut();
						m_pButtonList[iCount].SetGrayOutLabel( "" );
					}
				}
				else if (m_eMenuType == FacilityAssetMenuKind.Defense)
				{
					if (MapManager.Instance.GetFacilityDataNum(FacilityType.GuardCamp, true) == 0)
					{
						pItemObj = (GameObject)Instantiate( m_pTutorial.GetArrowObject() );
						pItemObj.name						= "Arrow"; pItemObj.SetActive( true );
						pItemObj.transform.parent			= _GetItem(FacilityType.GuardCamp).transform;
						pItemObj.transform.localScale		  = new Vector3( 1.0f, 1.0f, 1.0f );
						pItemObj.transform.localPosition	  = new Vector3( 0.0f, 200.0f, 0.0f );
						UIWidget UIPanel = pItemObj.transform.FindChild("Sprite").GetComponent<UIWidget>();
						UIPanel.depth						= 50;
						m_pTutorialArrowList.Add( pItemObj );
						//--------------------------------------------------
						// 選択したやつをセンターにする
						//--------------------------------------------------
						m_pScrollCenterOnChild.CenterOn(_GetItem(FacilityType.GuardCamp).transform);
					}

					for (iCount = 0; iCount < m_pButtonList.Count; ++iCount)
					{
						if( m_pButtonList[iCount].GetFacilityType() == FacilityType.GuardCamp)
						{
							continue;
						}
						m_pButtonList[iCount].SetPush( false );
						m_pButtonList[iCount].SetGrayOut();
						m_pButtonList[iCount].SetGrayOutLabel( "" );
					}
				}
			}
			//--------------------------------------------------
			else if	(m_pTutorial.GetNowParam() == TutorialParam.SHOP_ITEM_HEROBASE_BTN)
			{
				pItemObj = (GameObject)Instantiate( m_pTutorial.GetArrowObject() );
				pItemObj.name						= "Arrow"; pItemObj.SetActive( true );
				pItemObj.transform.parent			= _GetItem(FacilityType.HeroBase).transform;
				pItemObj.transform.localScale		  = new Vector3( 1.0f, 1.0f, 1.0f );
				pItemObj.transform.localPosition	  = new Vector3( 0.0f, 200.0f, 0.0f );
				UIWidget UIPanel = pItemObj.transform.FindChild("Sprite").GetComponent<UIWidget>();
				UIPanel.depth						= 50;
				m_pTutorialArrowList.Add( pItemObj );
				//--------------------------------------------------
				// 選択したやつをセンターにする
				//--------------------------------------------------
				m_pScrollCenterOnChild.CenterOn(_GetItem(FacilityType.HeroBase).transform);
				for (iCount = 0; iCount < m_pButtonList.Count; ++iCount)
				{
					if( m_pButtonList[iCount].GetFacilityType() == FacilityType.HeroBase )
					{
						continue;
					}
					m_pButtonList[iCount].SetPush( false );
					m_pButtonList[iCount].SetGrayOut();
					m_pButtonList[iCount].SetGrayOutLabel( "" );
				}
			}
			//--------------------------------------------------
			else if	(m_pTutorial.GetNowParam() == TutorialParam.SHOP_ITEM_ARCHER_TOWER_BTN)
			{
				pItemObj = (GameObject)Instantiate( m_pTutorial.GetArrowObject() );//ここでアロータワーのボタンが出来ているので、作成完了前に次のステップへ動かしてはいけない
				pItemObj.name						= "Arrow"; pItemObj.SetActive( true );
				pItemObj.transform.parent			= _GetItem(FacilityType.ArrowTower).transform;
				pItemObj.transform.localScale		  = new Vector3( 1.0f, 1.0f, 1.0f );
				pItemObj.transform.localPosition	  = new Vector3( 0.0f, 200.0f, 0.0f );
				UIWidget UIPanel = pItemObj.transform.FindChild("Sprite").GetComponent<UIWidget>();
				UIPanel.depth						= 50;
				m_pTutorialArrowList.Add( pItemObj );
				//--------------------------------------------------
				// 選択したやつをセンターにする
				//--------------------------------------------------
				m_pScrollCenterOnChild.CenterOn(_GetItem(FacilityType.ArrowTower).transform);
				// If gold is below 200 it is raised to exactly 200 and the save data is queued for
				// sync. Example: with 120 gold, 80 is added.
				if (m_pGlobalMng.GetGoldValue().GetValue() < 200)
				{
					m_pGlobalMng.AddAssetCost(AssetCostKind.Gold, 200 - m_pGlobalMng.GetGoldValue().GetValue());
					FacilityAutoUpload.Instance.AddSyncPlayerSaveData();
				}
				for (iCount = 0; iCount < m_pButtonList.Count; ++iCount)
				{
					if( m_pButtonList[iCount].GetFacilityType() == FacilityType.ArrowTower )
					{
						continue;
					}
					m_pButtonList[iCount].SetPush( false );
					m_pButtonList[iCount].SetGrayOut();
					m_pButtonList[iCount].SetGrayOutLabel( "" );
				}
			}
			//--------------------------------------------------
			else if	(m_pTutorial.GetNowParam() == TutorialParam.SHOP_ITEM_WORKER_BTN)
			{
				pItemObj = (GameObject)Instantiate( m_pTutorial.GetArrowObject() );
				pItemObj.name						= "Arrow"; pItemObj.SetActive( true );
				// Relies on the worker button being the last entry, as the Shield section above
				// appends it. The arrow goes on that entry and every earlier entry is disabled.
				pItemObj.transform.parent			= m_pButtonList[m_pButtonList.Count-1].transform;
				pItemObj.transform.localScale		  = new Vector3( 1.0f, 1.0f, 1.0f );
				pItemObj.transform.localPosition	  = new Vector3( 0.0f, 200.0f, 0.0f );
				UIWidget UIPanel = pItemObj.transform.FindChild("Sprite").GetComponent<UIWidget>();
				UIPanel.depth						= 50;
				m_pTutorialArrowList.Add( pItemObj );
				for (iCount = 0; iCount < m_pButtonList.Count; ++iCount)
				{
					if (iCount == m_pButtonList.Count - 1)
					{
						continue;
					}
					m_pButtonList[iCount].SetPush( false );
					m_pButtonList[iCount].SetGrayOut();
					m_pButtonList[iCount].SetGrayOutLabel( "" );
				}
			}
		}
		else if( m_eMenuType == FacilityAssetMenuKind.Factory )
		{
			// Outside the tutorial, the Factory menu puts an arrow on the gold and mana workshop
			// buttons while none of that type is on the map. No buttons are disabled.
			FacilityType[]	splFacility = new FacilityType[]{
																FacilityType.GoldPomp,		// ゴールド工房
																FacilityType.ManaPomp,		// マナ工房
															};
			for( iCount = 0; iCount < 2; ++iCount )
			{
				if( MapManager.Instance.GetFacilityCount( splFacility[iCount] ) == 0 )
				{
					pItemObj = (GameObject)Instantiate( m_pTutorial.GetArrowObject() );
					pItemObj.name						= "Arrow"; pItemObj.SetActive( true );
					pItemObj.transform.parent			= _GetItem( splFacility[iCount] ).transform;
					pItemObj.transform.localScale		  = new Vector3( 1.0f, 1.0f, 1.0f );
					pItemObj.transform.localPosition	  = new Vector3( 0.0f, 200.0f, 0.0f );
					UIWidget UIPanel = pItemObj.transform.FindChild("Sprite").GetComponent<UIWidget>();
					UIPanel.depth						= 50;
					m_pTutorialArrowList.Add( pItemObj );
				}
			}
		}
	}
	/// <summary>
	/// A linear search that returns the first button with the given facility type, or null when no
	/// button matches.
	/// </summary>
	private FacilityMenuBtn _GetItem(FacilityType eFacilityType)
	{
		for (int i = 0; i < m_pButtonList.Count; ++i)
		{
			if( m_pButtonList[i].GetFacilityType() == eFacilityType )
			{
				return  m_pButtonList[i];
			}
		}
		return null;
	}
	//-----------------------------------
	// ボタン初期化（宝箱専用）
	//-----------------------------------
	private void	_InitTreasureButton()
	{
		//--------------------------------------------------
		// ボタンを作る
		//--------------------------------------------------
		int			iCount;				// カウンタ
		GameObject	pItemObj;
		FacilityMenuBtn	pItemBtn;
		//--------------------------------------------------
		int			iItemNum;			// アイテム数
		string		strItemID;
		
		// The template always becomes the crystal purchase button. After it come an optional offer
		// button and one clone per treasure item.
		ReleaseButton();
		//--------------------------------------------------
		// くりすたるボタンを作成
		//--------------------------------------------------
		m_iButtonNum = 0;

		pItemObj = m_pButtonBaseObj;
		pItemObj.SetActive( true );
		pItemObj.name					= "item" + m_iButtonNum.ToString("d3");
		pItemObj.transform.parent		= m_pScrollGridBase.transform;
		pItemObj.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
		pItemObj.transform.localScale	= new Vector3( 1.0f, 1.0f, 1.0f );
		
		pItemObj.GetComponent<UIDragScrollView>().scrollView = m_pScrollViewBase;
		pItemBtn						= pItemObj.GetComponent<FacilityMenuBtn>();
		pItemBtn.InitBuyCrystal();
		m_pButtonList.Add( pItemBtn );
		
		m_iButtonNum ++;

		//--------------------------------------------------
		// オファーボタン
		//--------------------------------------------------
		if (NoahManager.Instance.ExistsOffer())
		{
			pItemObj = (GameObject)Instantiate( m_pButtonBaseObj );
			pItemObj.SetActive( true );
			pItemObj.name					= "item" + m_iButtonNum.ToString("d3");
			pItemObj.transform.parent		= m_pScrollGridBase.transform;
			pItemObj.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
			pItemObj.transform.localScale	= new Vector3( 1.0f, 1.0f, 1.0f );
			
			pItemObj.GetComponent<UIDragScrollView>().scrollView = m_pScrollViewBase;
			pItemBtn						= pItemObj.GetComponent<FacilityMenuBtn>();
			pItemBtn.InitGetCrystal();
			pItemBtn.SetPush( true );
			m_pButtonList.Add( pItemBtn );
			
			m_iButtonNum ++;
		}
		//--------------------------------------------------
		// 宝箱の作成
		//--------------------------------------------------
		iItemNum = m_pFacilityItemMng.GetItemNum( m_eMenuType );
		for( iCount = 0; iCount < iItemNum; ++iCount )
		{
			// アイテム
			strItemID	= m_pFacilityItemMng.GetItem( m_eMenuType, iCount ).GetItemID();

			// クリスタルは作らない
			if( strItemID == "Crystal001" ||
				strItemID == "Crystal002" ||
				strItemID == "Crystal003" ||
				strItemID == "Crystal004" ||
				strItemID == "Crystal005" )
			{
				continue;
			}

			pItemObj = (GameObject)Instantiate( m_pButtonBaseObj );
			pItemObj.SetActive( true );
			pItemObj.name					= "item" + (m_iButtonNum + iCount).ToString("d3");
			pItemObj.transform.parent		= m_pScrollGridBase.transform;
			pItemObj.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
			pItemObj.transform.localScale	= new Vector3( 1.0f, 1.0f, 1.0f );
			
			pItemObj.GetComponent<UIDragScrollView>().scrollView = m_pScrollViewBase;
			pItemBtn						= pItemObj.GetComponent<FacilityMenuBtn>();
			pItemBtn.Initialize( m_pFacilityItemMng.GetItem( m_eMenuType, iCount ) );
			m_pButtonList.Add( pItemBtn );
			m_iButtonNum++;
		}

		//--------------------------------------------------
		// チュートリアル中の制限
		//--------------------------------------------------
		if( m_pTutorial.GetNowParam() == TutorialParam.SAKABA_ETC_PLACE )
		{
			for( iCount = 0; iCount < m_pButtonList.Count; ++iCount )
			{
				if( m_pButtonList[iCount].GetFacilityType() == FacilityType.Block)
				{
					continue;
				}
				if( m_pButtonList[iCount].GetFacilityType() == FacilityType.Inn)
				{
					continue;
				}
				if( m_pButtonList[iCount].GetFacilityType() == FacilityType.GuardCamp)
				{
					continue;
				}
				m_pButtonList[iCount].SetPush( false );
				m_pButtonList[iCount].SetGrayOut();
				m_pButtonList[iCount].SetGrayOutLabel( "" );
			}
		}
		m_pScrollGridBase.repositionNow = true;
	}
	//-----------------------------------
	// ボタン初期化（課金専用）
	//-----------------------------------
	private void	_InitCrystalButton()
	{
		//--------------------------------------------------
		// ボタンを作る
		//--------------------------------------------------
		int			iCount;				// カウンタ
		GameObject	pItemObj;
		FacilityMenuBtn	pItemBtn;
		FacilityItem	pItem;
		// Needs the store's product list to be downloaded. Update calls this only after the
		// CrystalDownload state sees the download finish.
		List<QrpgStoreItem>		pStoreList	 = m_pStoreKitMng.GetStoreItemList();
		
		ReleaseButton();

		m_iButtonNum		= m_pFacilityItemMng.GetItemNum( FacilityAssetMenuKind.Crystal );
		if( m_iButtonNum > 0 )
		{
			for( iCount = 0; iCount < m_iButtonNum; ++iCount )
			{
				//---------------
				// アイテム
				//---------------
				if( 0 == iCount )
				{
					pItemObj	= m_pButtonBaseObj;
				}
				else
				{
					pItemObj	= (GameObject)Instantiate( m_pButtonBaseObj );
				}

				pItemObj.SetActive( true );
				pItemObj.name					= "item" + iCount.ToString("d3");
				pItemObj.transform.parent		= m_pScrollGridBase.transform;
				pItemObj.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
				pItemObj.transform.localScale	= new Vector3( 1.0f, 1.0f, 1.0f );
				
				pItemObj.GetComponent<UIDragScrollView>().scrollView = m_pScrollViewBase;
				pItem							= m_pFacilityItemMng.GetItem( FacilityAssetMenuKind.Crystal, iCount );
				//----------------
				// サンプルデータと合わせて初期化
				//----------------
				// サンプルデータのポインタを取得
				QrpgStoreItem	item_sample		= _GetShopDataItem( pItem.GetMobileID() );
				// 無い！
				if( null == item_sample )
				{
					// 外部ファイル用のポインタを返すので、
					// 0番目以外は戻っちゃう
					if( 0 != iCount )
					{
						Destroy( pItemObj );
					}
				}
				else
				{
					pItemBtn					= pItemObj.GetComponent<FacilityMenuBtn>();
					pItemBtn.Initialize( pItem, item_sample );
					// A pack is disabled when the total so far plus its price reaches 2000 for
					// Years16 or 5000 for Years19. Example: a total of 1500 and a 600 pack give
					// 2100 ≥ 2000, so the pack is greyed out under Years16.
					if(m_eSelectBtnType == MinorDialogBtnType.Years16 &&
					   m_iTotalPayment + pItemBtn.GetPaymentMoneyNum() >= 2000.0f)
					{
						pItemBtn.SetPush( false );
						pItemBtn.SetGrayOut();
						pItemBtn.SetGrayOutLabel( "" );
					}
					else if(m_eSelectBtnType == MinorDialogBtnType.Years19 &&
						    m_iTotalPayment + pItemBtn.GetPaymentMoneyNum() >= 5000.0f)
					{
						pItemBtn.SetPush( false );
						pItemBtn.SetGrayOut();
						pItemBtn.SetGrayOutLabel( "" );
					}
					m_pButtonList.Add( pItemBtn );
				}
			}
			
			m_iButtonNum		= pStoreList.Count;
		}
		m_pScrollGridBase.repositionNow = true;
	}
	//-----------------------------------
	// ボタン初期化（盾専用）
	//-----------------------------------
	private void	_InitShieldButton()
	{
		//--------------------------------------------------
		// ボタンを作る
		//--------------------------------------------------
		int			iCount;				// カウンタ
		GameObject	pItemObj;
		FacilityMenuBtn	pItemBtn;
		FacilityItem	pItem;
		List<QrpgStoreItem>		pStoreList	 = m_pStoreKitMng.GetStoreItemList();
		
		ReleaseButton();

		// Makes one button per downloaded store product, each paired with the facility item whose
		// mobile product ID matches that product.
		m_iButtonNum		= pStoreList.Count;
		if( m_iButtonNum > 0 )
		{
			for( iCount = 0; iCount < m_iButtonNum; ++iCount )
			{
				//---------------
				// アイテム
				//---------------

				if( 0 == iCount )
				{
					pItemObj	= m_pButtonBaseObj;
				}
				else
				{
					pItemObj	= (GameObject)Instantiate( m_pButtonBaseObj );
				}
				pItemObj.SetActive( true );
				pItemObj.name					= "item" + iCount.ToString("d3");
				pItemObj.transform.parent		= m_pScrollGridBase.transform;
				pItemObj.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
				pItemObj.transform.localScale	= new Vector3( 1.0f, 1.0f, 1.0f );
				
				pItemObj.GetComponent<UIDragScrollView>().scrollView = m_pScrollViewBase;
				pItem							= m_pFacilityItemMng.GetItemFromMobileProductID( pStoreList[iCount].GetProductID() );
				//----------------
				// サンプルデータと合わせて初期化
				//----------------
				pItemBtn						= pItemObj.GetComponent<FacilityMenuBtn>();
				pItemBtn.Initialize( pItem, pStoreList[iCount] );
				m_pButtonList.Add( pItemBtn );
			}
			
			m_iButtonNum		= pStoreList.Count;
		}

		//--------------------------------------------------
		// チュートリアル中の制限
		//--------------------------------------------------
		if( m_pTutorial.GetNowParam() == TutorialParam.SAKABA_ETC_PLACE )
		{
			for( iCount = 0; iCount < m_pButtonList.Count; ++iCount )
			{
				if( m_pButtonList[iCount].GetFacilityType() == FacilityType.Block)
				{
					continue;
				}
				if( m_pButtonList[iCount].GetFacilityType() == FacilityType.Inn)
				{
					continue;
				}
				if( m_pButtonList[iCount].GetFacilityType() == FacilityType.GuardCamp)
				{
					continue;
				}
				m_pButtonList[iCount].SetPush( false );
				m_pButtonList[iCount].SetGrayOut();
				m_pButtonList[iCount].SetGrayOutLabel( "" );
			}
		}
		m_pScrollGridBase.repositionNow = true;
	}
	//-----------------------------------
	// データから商品サンプルポインタを取得
	//-----------------------------------
	private QrpgStoreItem	_GetShopDataItem( string productID )
	{
		int					iCount;				// カウンタ
		List<QrpgStoreItem>		pStoreList	 = m_pStoreKitMng.GetStoreItemList();
		
		// A linear search of the store list that returns null when no product has this ID.
		for( iCount = 0; iCount < pStoreList.Count; ++iCount )
		{
			if( pStoreList[iCount].GetProductID() == productID )
			{
				return	pStoreList[iCount];
			}
		}
		return	null;
	}
	//-----------------------------------
	// 初期化
	//-----------------------------------
	public void	Reset( FacilityAssetMenuKind eMenuType )
	{
		// Restoring the saved grid position removes any scrolling left from the previous list.
		m_pScrollGridBase.transform.position = m_vButtonPos;
		// Crystal shares the treasure title, and any kind not listed below keeps this default.
		Msg		eTitleText = Msg.IFO_SHOP_TRASURE_BTN;
		//--------------------------------------------------
		// タイトル設定
		//--------------------------------------------------
		if( eMenuType == FacilityAssetMenuKind.Treasure )
		{
			eTitleText		= Msg.IFO_SHOP_TRASURE_BTN;
		}
		else if( eMenuType == FacilityAssetMenuKind.Factory )
		{
			eTitleText		= Msg.IFO_SHOP_FACTORY_BTN;
		}
		else if( eMenuType == FacilityAssetMenuKind.Decoration )
		{
			eTitleText		= Msg.IFO_SHOP_DECO_BTN;
		}
		else if( eMenuType == FacilityAssetMenuKind.Offense )
		{
			eTitleText		= Msg.IFO_SHOP_OFFENSE_BTN;
		}
		else if( eMenuType == FacilityAssetMenuKind.Defense )
		{
			eTitleText		= Msg.IFO_SHOP_DEFENSE_BTN;
		}
		else if( eMenuType == FacilityAssetMenuKind.Shield )
		{
			eTitleText		= Msg.IFO_SHOP_SHIELD_BTN;
		}
		else if( eMenuType == FacilityAssetMenuKind.Crystal )
		{
			eTitleText		= Msg.IFO_SHOP_TRASURE_BTN;
		}
		transform.FindChild("Window/Title").GetComponent<UILabel>().text = MessageManager.Instance.GetText( eTitleText );
		//--------------------------------------------------
		m_bSelected = false;
		m_bClose = false;
		m_bBack = false;
		m_bRestart = false;
		m_bShop = false;
		m_pSelectItem = null;
		m_eSelectItem = string.Empty;
		ReleaseButton();
		
		// Looked up by object name on each Reset. Its free-worker count decides whether items with
		// a build time can be chosen.
		m_pMapEditor = GameObject.Find("MapEditorProcObj").GetComponent<MapEditorProc>();
		//--------------------------------------------------
		// 種類によって挙動を変える
		//--------------------------------------------------
		m_eMenuType	= eMenuType;
		if( m_eMenuType == FacilityAssetMenuKind.Treasure )
		{
			_InitTreasureButton();
			m_eState	= State.Wait;
		}
		else if( m_eMenuType == FacilityAssetMenuKind.Crystal )
		{
			int				i;
			// The crystal list cannot be built yet. The mobile IDs of all crystal items go to the
			// store kit, a loading overlay is shown, and the CrystalDownload state builds the
			// buttons when the download finishes.
			int				iCount		 = m_pFacilityItemMng.GetItemNum( FacilityAssetMenuKind.Crystal );
			FacilityItem	pItem;
			//------------------
			string[]		productIDAr	 = new string[iCount];
			//------------------
			for( i = 0; i < iCount; ++i )
			{
				pItem						 = m_pFacilityItemMng.GetItem( FacilityAssetMenuKind.Crystal, i );
				productIDAr[i]				 = pItem.GetMobileID();
			}
			m_pLoadingObject				= (GameObject)Instantiate( Resources.Load( "Prefab/UI/Loading" ) );
			m_pLoadingObject.transform.parent		  = this.transform;
			m_pLoadingObject.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
			m_pLoadingObject.transform.localScale	= new Vector3( 1.0f, 1.0f, 1.0f );
			m_pStoreKitMng.ListupProductData( productIDAr );
			m_eState		= State.CrystalDownload;
		}
		else
		{
			_InitButton();
			m_eState	= State.Wait;
		}

		// Refreshes the number plates when the menu opens. Update then keeps them current each
		// frame.
		m_pGoldNumUI.InitNumber( m_pGlobalMng.GetGoldValue().GetValue(), m_pGlobalMng.GetGoldValue().GetMaxValue(), true );
		m_pManaNumUI.InitNumber( m_pGlobalMng.GetManaValue().GetValue(), m_pGlobalMng.GetManaValue().GetMaxValue(), true );
		m_pResourceNumUI.InitNumber( m_pGlobalMng.GetResourceInfoValue().GetValue(), m_pGlobalMng.GetResourceInfoValue().GetMaxValue(), true );
		m_pCrystalUI.InitNumber( m_pGlobalMng.GetCrystalValue(), m_pGlobalMng.GetCrystalValue(), true );
	}
	//-----------------------------------
	// 終了時の初期化
	//-----------------------------------
	public void	ReleaseButton()
	{
		int		iCount;
		// Tutorial arrows are destroyed and the list is emptied, so no references to them survive
		// when their parent buttons are destroyed below.
		for (iCount = 0; iCount < m_pTutorialArrowList.Count; ++iCount)
		{
			Destroy( m_pTutorialArrowList[iCount] );
		}
		m_pTutorialArrowList.Clear();
		//--------------------------------------------------
		// 最初の0番目はベースオブジェなので消さない
		//--------------------------------------------------
		for( iCount = 1; iCount < m_pButtonList.Count; ++iCount )
		{
			if( null != m_pButtonList[iCount] )
			{
				m_pButtonList[iCount].Release();
				Destroy( m_pButtonList[iCount].gameObject );
			}
			m_pButtonList[iCount] = null;
		}
		if( m_pButtonList.Count > 0 )
		{
			// The template is released but kept. SetActive(false) below hides it until a builder
			// reuses it.
			m_pButtonList[0].Release();
		}
		m_pButtonList.Clear();
		
		m_iButtonNum = 0;
		m_pButtonBaseObj.SetActive( false );
	}
	//-----------------------------------
	// 更新
	//-----------------------------------
	void Update()
	{
		// Runs once per frame. Each case either waits on a dialog, a store operation or a server
		// connection, or acts on the selection that InuOnButtonClick recorded. Cases that do not
		// return refresh the asset plates at the end.
		switch( m_eState )
		{
		case State.None:
			{
				m_eState = State.Wait;
				break;
			}
		case State.MinorDlgInit:
			{
				// The age-bracket dialog is created as a child of this menu and answered in the
				// MinorDlg state.
				m_pDlgObj				 = (GameObject)Instantiate( Resources.Load( "Prefab/UI/MinorDialogBox" ) );
				m_pDlgObj.transform.parent		  = this.transform;
				m_pDlgObj.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
				m_pDlgObj.transform.localScale	= new Vector3( 1.0f, 1.0f, 1.0f );
				m_pDlgMng				 = m_pDlgObj.GetComponent<MinorDialogBoxManager>();
				m_pDlgMng.Initialize();
				m_eState = State.MinorDlg;
				break;
			}
		case State.MinorDlg:
			{
				if(m_pDlgMng.IsClose())
				{
					// Any answer other than cancel stores the bracket and starts the monthly
					// payment check, which switches to PaymentCheck itself. Cancel returns to the
					// list.
					if(m_pDlgMng.GetSelectBtn() != MinorDialogBtnType.CanselBtn)
					{
						m_eSelectBtnType = m_pDlgMng.GetSelectBtn();
						_SendPaymentCheck();
						Destroy( m_pDlgObj );
						m_pDlgObj = null;
						m_pDlgMng = null;
					}
					else
					{
						m_eState = State.Wait;
						Destroy( m_pDlgObj );
						m_pDlgObj = null;
						m_pDlgMng = null;
					}
					// The BuyCrystal selection is dropped in both cases, because the crystal list
					// is opened fresh by Reset.
					m_eSelectItem = string.Empty;
					m_pSelectItem = null;
					m_bSelected = false;
				}
				break;
			}
		case State.PaymentCheck:
			{
				// On success the crystal list is opened. On failure, _SendPaymentCheckProc has
				// already moved to Error and shown a dialog.
				if(_SendPaymentCheckProc())
				{
					Reset( FacilityAssetMenuKind.Crystal );
				}
				break;
			}
		case State.CrystalDownload:
			{
				// Waits while the store kit is still fetching products, then removes the loading
				// overlay and builds the buttons.
				if( m_pStoreKitMng.IsProcessDownloadingStoreItemList() )
				{
					break;
				}
				Destroy( m_pLoadingObject );
				m_pLoadingObject	= null;
				_InitCrystalButton();
				m_eState			= State.CrystalList;
				break;
			}
		case State.Wait:
		case State.CrystalList:
			{
				// The device back key acts like the back button. The return skips the plate
				// refresh for this frame.
				if	(m_pGlobalMng.IsPressBackKey())
				{
					InuOnButtonClick( m_pBackButton );
					return;
				}
				//--------------------------------------------------
				// 選択したかどうか
				//--------------------------------------------------
				if( m_bSelected )
				{
					//--------------------------------------------------
					// バックボタンかどうか
					//--------------------------------------------------
					if( m_bBack )
					{
						// Back from the crystal list reopens the treasure list instead of ending
						// the menu.
						if( m_eState == State.CrystalList )
						{
							Reset( FacilityAssetMenuKind.Treasure );
							break;
						}
						else
						{
							m_eState = State.End;
						}
					}
					//--------------------------------------------------
					// if無ければ閉じるかどうか
					//--------------------------------------------------
					else if( m_bClose )
					{
						m_eState = State.End;
						break;
					}
					//--------------------------------------------------
					// if無ければ選択したアイテムがあるかどうか
					//--------------------------------------------------
					else if( m_pSelectItem )
					{
						//--------------------------------------------------
						// 選択アイテム取得
						//--------------------------------------------------
						m_eSelectItem = m_pSelectItem.GetItemID();
						//--------------------------------------------------
						// 選択したアイテムがストアアイテムだったら実際に購入を開始する
						//--------------------------------------------------
						if( m_eMenuType == FacilityAssetMenuKind.Crystal )
						{
							// A store item starts a platform purchase. The pause fields are reset
							// so PurchaseProc starts its pause detection from scratch.
							FacilityItem pItem = m_pFacilityItemMng.GetItem( FacilityAssetMenuKind.Crystal, m_eSelectItem );
							if( pItem.IsStoreItem() )
							{
								m_strProductID = pItem.GetMobileID();
								m_pStoreKitMng.PurchaseProduct( m_strProductID );
								//------------------
								m_pSelectItem	= null;
								m_bSelected		= false;
								m_eState		= State.PurchaseProc;
								//------------------
								m_bPauseState = false;
								m_iPauseStateIndex = 0;
								m_iPauseStateCount = 0;

								break;
							}
						}
						else
						{
							if(m_eMenuType == FacilityAssetMenuKind.Treasure)
							{
								if(m_eSelectItem == "BuyCrystal")
								{
									// Japanese-language players go through the age-bracket dialog
									// and the payment check before the crystal list. Everyone else
									// goes straight to the list.
									if(GlobalVariable.Instance.GetSystemData().GetLanguage() == LanguageType.Japan)
									{
										m_eState = State.MinorDlgInit;
									}
									else
									{
										Reset(FacilityAssetMenuKind.Crystal);
										return;
									}
								}
								else if(m_eSelectItem == "GetCrystal")
								{
									NoahManager.Instance.Offer();
									m_eSelectItem = string.Empty;
									m_eState	= State.End;
								}
								else
								{
									// Builds a confirmation naming the currency received, such as
									// cost 50 for "Gold 10000". Nothing is spent until the player
									// confirms in the TresureItemDlg state.
									FacilityItem pItem = m_pFacilityItemMng.GetItem( FacilityAssetMenuKind.Treasure, m_eSelectItem );
									
									MessageManager thisMsgMng = MessageManager.Instance;
									AssetCostKind costType = pItem.GetRealizationCostKind();
									int getMoneyNumber = m_pSelectItem.GetMoneyNum();
									int getCostNum = m_pSelectItem.GetCostNum();
									
									// Mana is used as the name whenever the kind matches none of
									// the four below.
									Msg eCostNameMsg = Msg.IFO_MANA_NAME;
									if(costType == AssetCostKind.Mana){
										eCostNameMsg = Msg.IFO_MANA_NAME;
									}else if(costType == AssetCostKind.Gold){
										eCostNameMsg = Msg.IFO_GOLD_NAME;
									}else if(costType == AssetCostKind.Resource){
										eCostNameMsg = Msg.IFO_RESOURCE_NAME;
									}else if(costType == AssetCostKind.Crystal){
										eCostNameMsg = Msg.IFO_CRYSTAL_NAME;
									}
									
									string costTypeName = thisMsgMng.GetText(eCostNameMsg);
									
									string dlgTitleText = thisMsgMng.GetText(Msg.DLG_SHOP_CONSUME_TITLE,costTypeName);
									string moneyText = costTypeName+" "+getMoneyNumber.ToString();
									
									string dlgDescriptText = thisMsgMng.GetText(Msg.DLG_SHOP_CONSUME_MSG, getCostNum.ToString(), moneyText.ToString());
									m_pGlobalMng.ShowDialog( BtnType.PurchaseBtn, dlgTitleText, dlgDescriptText ,false,string.Empty);
									
									
									
									m_pDialog = m_pGlobalMng.GetDialogBoxManager();
									m_pDialog.SetActivePointer(true);
									m_bSelected = false;
									m_eState  = State.TresureItemDlg;
								}
								
								break;
							}
							else if(m_eMenuType == FacilityAssetMenuKind.Shield)
							{
								// Shield, AddFriend and AddRecovery get their own title and
								// message, and are paid for in SpecialItemDlg. The worker button
								// never reaches this branch, because InuOnButtonClick opens
								// WorkerDlg and clears m_bSelected.
								FacilityItem pItem = m_pFacilityItemMng.GetItem( FacilityAssetMenuKind.Shield, m_eSelectItem );
								
								MessageManager thisMsgMng = MessageManager.Instance;
								int getCostNum = m_pSelectItem.GetCostNum();
								
								Msg titleMsg = Msg.DLG_ADD_SHIELD_TITLE;
								Msg descriptMsg = Msg.DLG_ADD_SHIELD_MSG;
								
								if(m_eSelectItem == "AddFriend"){
									titleMsg = Msg.DLG_ADD_FRIEND_TITLE;
									descriptMsg = Msg.DLG_ADD_FRIEND_MSG;
								}else if(m_eSelectItem == "AddRecovery"){
									titleMsg = Msg.DLG_ADD_RECOVERYCOST_TITLE;
									descriptMsg = Msg.DLG_ADD_RECOVERYCOST_MSG;
								}
								
								string dlgTitleText = thisMsgMng.GetText(titleMsg);
								string dlgDescriptText = thisMsgMng.GetText(descriptMsg, getCostNum.ToString());
								
								m_pGlobalMng.ShowDialog( BtnType.PurchaseBtn, dlgTitleText, dlgDescriptText ,false,string.Empty);
								
								
								m_pDialog = m_pGlobalMng.GetDialogBoxManager();
								m_pDialog.SetActivePointer(true);
								m_bSelected = false;
								m_eState  = State.SpecialItemDlg;
								
								break;
								
							}else if((TutorialManager.Instance.GetNowParam() == TutorialParam.SHOP_ITEM_BLOCK_BTN ||
							          TutorialManager.Instance.GetNowParam() == TutorialParam.SHOP_ITEM_GOLDPOMP_BTN ||
							          TutorialManager.Instance.GetNowParam() == TutorialParam.SHOP_ITEM_MANAPOMP_BTN ||
							          TutorialManager.Instance.GetNowParam() == TutorialParam.SHOP_ITEM_HEROBASE_BTN ||
							          TutorialManager.Instance.GetNowParam() == TutorialParam.SHOP_ITEM_ARCHER_TOWER_BTN||
							          TutorialManager.Instance.GetNowParam() == TutorialParam.SHOP_ITEM_WORKER_BTN)){
								// For facility menus the selection is final here. The tutorial's
								// shop-button steps advance as soon as the highlighted item is
								// chosen, and the item ID and cost list are left for whoever polls
								// IsEnd.
								TutorialManager.Instance.NextStep();
							}
						}
						//--------------------------------------------------
						// 選択終了
						//--------------------------------------------------
						m_eState		= State.End;
					}
				}
				break;
			}
		case State.NotBuy:
			{
				//--------------------------------------------------
				// 買えない情報のダイアログの処理
				//--------------------------------------------------
				if( m_pDialog.IsOk() || m_pDialog.IsClose() )
				{
					//--------------------------------------------------
					// ダイアログ削除
					//--------------------------------------------------
					m_pGlobalMng.CloseDialog();
					// Returns to Wait with m_bSelected true but no item, back or close flag, so
					// the Wait branch does nothing until the next press.
					m_pDialog				 = null;
					//--------------------------------------------------
					// 初期化
					//--------------------------------------------------
					m_pSelectItem			 = null;
					m_bSelected				 = true;
					//--------------------------------------------------
					// 遷移
					//--------------------------------------------------
					m_eState				 = State.Wait;
				}
				break;
			}
		case State.BuyDialog:
			{
				//--------------------------------------------------
				// 買えない情報のダイアログの処理
				//--------------------------------------------------
				if( m_pDialog.IsClose() )
				{
					bool		bChangeState	 = true;
					// Crystals are spent only when enough are held. The cost list then gets the
					// crystal amount and the full amount of the lacking resource. Example: need
					// 1000 gold, hold 700, so the 300 shortfall is converted; the list gets that
					// crystal count and Gold 1000.
					if( m_pDialog.IsCrystal() )
					{
						//--------------------------------------------------
						// クリスタルをもっていたら
						//--------------------------------------------------
						if( m_pGlobalMng.IsSufficientAssetCost( AssetCostKind.Crystal, m_pCrystalMng.GetLastCrystal() ) )
						{
							//--------------------------------------------------
							// 消費を申請するタスクを完了させる
							//--------------------------------------------------
							m_pAssetCostList.Add( new UseAssetCostItem( AssetCostKind.Crystal, m_pCrystalMng.GetLastCrystal() ) );
							m_pAssetCostList.Add( new UseAssetCostItem( m_pCrystalMng.GetLastCost(), m_iBuyCostValue ) );
							m_eSelectItem = m_pSelectItem.GetItemID();
							m_eState = State.End;
							m_pGlobalMng.CloseDialog( );
							m_pDialog = null;
							break;
						}
						else
						{
							//--------------------------------------------------
							// クリスタルが足りない場合
							// ショップへ飛ばすダイアログを出す
							//--------------------------------------------------
							string		strTitle		 = MessageManager.Instance.GetText( Msg.DLG_GOTO_SHOP_TITLE_01 );
							// Without enough crystals, the same dialog is reused as a go-to-shop
							// prompt and the state stays BuyDialog. A shop press then sets
							// m_bShop.
							string		strText			 = MessageManager.Instance.GetText( Msg.DLG_GOTO_SHOP_MSG_01, MessageManager.Instance.GetText( Msg.IFO_RESOURCE_NAME ) );
							m_pDialog.Initialize( BtnType.ShopBtn, strTitle, strText, false, 0 , BtnItemType.Crystal,string.Empty);
							m_pSelectItem = null;
							bChangeState = false;
						}
					}
					if( bChangeState )
					{
						m_pGlobalMng.CloseDialog();
						m_pDialog				= null;
						m_eState				= State.Wait;
					}
				}
				else if( m_pDialog.IsShop() )
				{
					m_bShop = true;
					m_pGlobalMng.CloseDialog();
					m_pDialog				 = null;
				}
				break;
			}
		// Both OK and close on the missing-worker dialog just return to the list.
		case State.MaidError:
			{
				//--------------------------------------------------
				// 買えない情報のダイアログの処理
				//--------------------------------------------------
				if( null != m_pDialog )
				{
					if( m_pDialog.IsOk() )
					{
						m_pGlobalMng.CloseDialog();
						m_pDialog				 = null;
						m_eState				 = State.Wait;
					}
					else if( m_pDialog.IsClose() )
					{
						m_pGlobalMng.CloseDialog();
						m_pDialog				 = null;
						m_eState				 = State.Wait;
					}
				}
				break;
			}
		case State.WorkerDlg:
			{
				//--------------------------------------------------
				// ワーカー購入ダイアログの処理
				//--------------------------------------------------
				if( null != m_pDialog )
				{
					if( m_pDialog.IsOk() )
					{
						// Spends the worker cost, adds the worker and sends the save data. Crystal
						// spending is reported separately. The menu then ends with "Worker" as the
						// selected ID.
						m_pGlobalMng.UseAssetCost( m_pSelectItem.GetCostType(), m_pSelectItem.GetCostNum(), false );
						m_pGlobalMng.AddWorker();
						FacilityAutoUpload.Instance.AddSyncPlayerSaveData();
						if( m_pSelectItem.GetCostType() == AssetCostKind.Crystal )
						{
							FacilityAutoUpload.Instance.AddSyncUseCrystal( m_pSelectItem.GetCostNum() );
						}
						FacilityAutoUpload.Instance.SendAllData();
						m_eSelectItem			 = "Worker";
						m_bSelected				 = true;
						m_eState				 = State.End;
						m_pGlobalMng.CloseDialog();
						m_pDialog				 = null;
					}
					else if( m_pDialog.IsClose() )
					{
						//--------------------------------------------------
						// チュートリアル中は閉じない
						//--------------------------------------------------
						if (TutorialManager.Instance.GetNowParam() == TutorialParam.BUY_WORKER_BTN)
						{
							break;
						}
						m_pSelectItem			 = null;
						m_bSelected				 = false;
						m_eState				 = State.Wait;
						m_pGlobalMng.CloseDialog();
						m_pDialog				 = null;
					}
				}
				break;
			}
		case State.TresureItemDlg:
		case State.TresureItemWarnDlg:
		case State.SpecialItemDlg:
			{
				if( null != m_pDialog )
				{
					if( m_pDialog.IsOk() )
					{
						m_pGlobalMng.CloseDialog();
						m_pDialog = null;
						// Treasure confirmations spend the cost and add the received amount. The
						// shield-type items are handled in the else branch below.
						if(m_eState == State.TresureItemDlg || m_eState == State.TresureItemWarnDlg)
						{

							int moneyValue = m_pSelectItem.GetMoneyNum();
							int costValue = m_pSelectItem.GetCostNum();
							FacilityItem pItem = m_pFacilityItemMng.GetItem( FacilityAssetMenuKind.Treasure, m_eSelectItem );
							if( m_pGlobalMng.IsSufficientAssetCost(pItem.GetCostKind(), costValue) )
							{
								// Only the first confirmation runs FullCheckAssetCost. When it
								// reports true, a warning dialog replaces the first one and the
								// return keeps the state on TresureItemWarnDlg. Confirming the
								// warning skips this check and completes the exchange.
								if(m_eState == State.TresureItemDlg &&
								    m_pGlobalMng.FullCheckAssetCost(pItem.GetRealizationCostKind(),moneyValue))
								{
									SoundManager.Instance.StopSE( SE_LIST.SYS_PURCHASE );
									SoundManager.Instance.PlaySE( SE_LIST.SYS_CANCEL, false );
									Msg eCostNameMsg = Msg.IFO_MANA_NAME;
									if(pItem.GetRealizationCostKind() == AssetCostKind.Mana){
										eCostNameMsg = Msg.IFO_MANA_NAME;
									}else if(pItem.GetRealizationCostKind() == AssetCostKind.Gold){
										eCostNameMsg = Msg.IFO_GOLD_NAME;
									}else if(pItem.GetRealizationCostKind() == AssetCostKind.Resource){
										eCostNameMsg = Msg.IFO_RESOURCE_NAME;
									}else if(pItem.GetRealizationCostKind() == AssetCostKind.Crystal){
										eCostNameMsg = Msg.IFO_CRYSTAL_NAME;
									}
									string costTypeName = MessageManager.Instance.GetText(eCostNameMsg);
									string dlgTitleText = MessageManager.Instance.GetText(Msg.DLG_FULL_WARN_TITLE);
									string dlgDescriptText = MessageManager.Instance.GetText(Msg.DLG_FULL_WARN_MSG,costTypeName,costTypeName);
									
									m_pGlobalMng.ShowDialog( BtnType.PurchaseBtn, dlgTitleText, dlgDescriptText ,false,string.Empty);
									
									m_pDialog = m_pGlobalMng.GetDialogBoxManager();
									m_pDialog.SetActivePointer(true);
									
									m_eState = State.TresureItemWarnDlg;
									return;
								}
								// Spends the cost kind and adds the received kind, then reports
								// the cost through AddSyncUseCrystal and sends all data. If the
								// cost is not affordable, nothing changes, but the menu still ends
								// below.
								m_pGlobalMng.UseAssetCost( pItem.GetCostKind(), costValue, false );
								m_pGlobalMng.AddAssetCost( pItem.GetRealizationCostKind(), moneyValue );
							
								FacilityAutoUpload.Instance.AddSyncUseCrystal( costValue );
								FacilityAutoUpload.Instance.AddSyncPlayerSaveData();
								FacilityAutoUpload.Instance.SendAllData();
							}
						}
						else
						{
							//--------------------------------------------------
							// コストが足りるかどうか
							//--------------------------------------------------
							FacilityItem pItem = m_pFacilityItemMng.GetItem( FacilityAssetMenuKind.Shield, m_eSelectItem );

							// For these items the amount paid is GetMoney, checked against the
							// item's cost kind.
							if( m_pGlobalMng.IsSufficientAssetCost(pItem.GetCostKind(), pItem.GetMoney()))
							{
								if(m_eSelectItem == "AddFriend"){
									// For AddFriend and AddRecovery, the item's cost number is the
									// amount added to the friend or storage maximum, while
									// GetMoney is what is spent.
									m_pGlobalMng.GetPlayerInfo().iFriendMax += pItem.GetCostNum();
									m_pGlobalMng.UseAssetCost( pItem.GetCostKind(), pItem.GetMoney(), false );
									FacilityAutoUpload.Instance.AddSyncUseCrystal( pItem.GetMoney() );
									FacilityAutoUpload.Instance.AddSyncFriendMax();
									FacilityAutoUpload.Instance.SendAllData();
								}else if(m_eSelectItem == "AddRecovery"){
									m_pGlobalMng.GetPlayerInfo().iStorageMax += pItem.GetCostNum();
									m_pGlobalMng.UseAssetCost( pItem.GetCostKind(), pItem.GetMoney(), false );
									FacilityAutoUpload.Instance.AddSyncUseCrystal( pItem.GetMoney() );
									FacilityAutoUpload.Instance.AddSyncStorageMax();
									FacilityAutoUpload.Instance.SendAllData();
								}else{
									DateTime iEndTime;
									//--------------------------------------------------
									// 持続時間と直近現在時間を参考にして、終了日時を決定する
									//--------------------------------------------------
									if( m_pGlobalMng.IsShieldTime() )
									{
										iEndTime	= m_pGlobalMng.GetShieldEndTime();
										iEndTime	+= pItem.GetParam4();
									}
									else
									{
										iEndTime	 = m_pGlobalMng.GetNowTime();
										iEndTime	+= pItem.GetParam4();
									}
									//--------------------------------------------------
									// 時間以外を消費（クリスタルは普通に追加しない為ここ）
									//--------------------------------------------------
									m_pGlobalMng.UseAssetCost( pItem.GetCostKind(), pItem.GetMoney(), false );
									//--------------------------------------------------
									// 保存処理
									//--------------------------------------------------
									FacilityAutoUpload.Instance.AddSyncUseCrystal( pItem.GetMoney() );
									FacilityAutoUpload.Instance.AddSyncShieldTime( iEndTime );
									FacilityAutoUpload.Instance.SendAllData();
									// The end time is stored as the DateTime's binary form,
									// written as a decimal string.
									m_pGlobalMng.SetShieldEndTime( iEndTime.ToBinary().ToString() );
								}
							}
						}
						// After OK the menu ends with no item selected, since the purchase is
						// already applied.
						m_eSelectItem			 = string.Empty;
						m_pSelectItem			 = null;
						m_bSelected				 = true;
						m_eState				 = State.End;
					}
					else if( m_pDialog.IsClose() )
					{
						m_eSelectItem			 = string.Empty;
						m_pSelectItem			 = null;
						m_bSelected				 = false;
						m_eState				 = State.Wait;
						m_pGlobalMng.CloseDialog();
						m_pDialog				 = null;
					}
				}
				break;
			}
		case State.PurchaseProc:
			{
				//--------------------------------------------------
				// 購入中のエラー判定
				//--------------------------------------------------
				if( m_pStoreKitMng.GetError() )
				{
					// An error text containing "response: -1005" returns to the list without a
					// dialog.
					if( m_pStoreKitMng.GetErrorString().Contains("response: -1005") )
					{
						m_pSelectItem			 = null;
						m_bSelected				 = false;
						m_eState				 = State.Wait;
						break;
					}
					else if( !m_pStoreKitMng.GetErrorString().Contains("response: 7") )
					{
						m_pSelectItem			 = null;
						m_bSelected				 = false;

						m_pGlobalMng.ShowDialog( BtnType.ErrorBtn,
							MessageManager.Instance.GetText( Msg.DLG_SHOP_MENU_TITLE ),
							m_pStoreKitMng.GetErrorString(),
							true,
							string.Empty );
						m_eState		= State.PurchaseError;
						m_pStoreKitMng.Initialize();
						break;
					}
				}
				//--------------------------------------------------
				// 終了したかどうか
				//--------------------------------------------------
				else if( m_pStoreKitMng.IsProcessPurchaseProduct() )
				{
					// Pause detection starts only after SetPauseState has been called during this
					// purchase. From then on, each Update while the purchase is still running adds
					// one, and at 450 the store kit is reset and error dialog 0531 is shown.
					if( m_iPauseStateIndex == 0 )
					{
						if( m_bPauseState == true )
						{
							m_iPauseStateIndex = 1;
						}
					}
					else if( m_iPauseStateIndex == 1 )
					{
						if( ( ++m_iPauseStateCount ) >= 450 )
						{
							m_pStoreKitMng.Initialize();
							m_pGlobalMng.ShowErrorDialog("0531",string.Empty);
							m_eState = State.Error;
						}
					}
					// ResetTime is called on each frame while the platform purchase is still in
					// progress.
					m_pGlobalMng.ResetTime();
					break;
				}
				//--------------------------------------------------
				// 成功（または購入済み）なら消費依頼
				//--------------------------------------------------
				m_pGlobalMng.ShowDialog( BtnType.Connecting,
					MessageManager.Instance.GetText( Msg.DLG_SHOP_MENU_TITLE ),
					MessageManager.Instance.GetText( Msg.DLG_CONNECTING ),
					false,string.Empty );
				//--------------------------------------------------
				m_pStoreKitMng.ConsumeProduct( m_strProductID );
				m_eState		= State.ConsumeProc;
				break;
			}
		case State.ConsumeProc:
			{
				//--------------------------------------------------
				// 消費依頼のErr判定
				//--------------------------------------------------
				if( m_pStoreKitMng.IsConsumePurchaseProduct() )
				{
					// Waits while the consume request is still in progress.
					break;
				}
				if( m_pStoreKitMng.GetError() )
				{
					m_pSelectItem			 = null;
					m_bSelected				 = false;
					
					m_pGlobalMng.ShowDialog( BtnType.ErrorBtn,
						MessageManager.Instance.GetText( Msg.DLG_SHOP_MENU_TITLE ),
						m_pStoreKitMng.GetErrorString(),
						false,string.Empty );
					m_eState		= State.PurchaseError;
				}
				//--------------------------------------------------
				// 成功ならレシート送信
				//--------------------------------------------------
				else
				{
					// The retry counter starts at 0 for each new receipt, before the first send.
					m_iErrorCount = 0;
					_SendReceipt();
					m_eState		= State.SendReceipt;
				}

				break;
			}
		case State.SendReceipt:
			{
				//--------------------------------------------------
				// 終了したかどうか
				if( _SendReceiptProc() )
				{
					m_pGlobalMng.ShowDialog( BtnType.OkBtn,
						MessageManager.Instance.GetText( Msg.DLG_SHOP_MENU_TITLE ),
						MessageManager.Instance.GetText( Msg.DLG_SHOP_MENU_PURCHASE_MSG ) ,false,string.Empty);
					m_eState		= State.DialogBox;
				}
				break;
			}
		case State.DialogBox:
			{
				DialogBoxManager	pDialog	 = m_pGlobalMng.GetDialogBoxManager();
				if( pDialog.IsOk() || pDialog.IsClose() )
				{
					//--------------------------------------------------
					// ダイアログボックス線を閉じる
					//--------------------------------------------------
					m_pGlobalMng.CloseDialog();
					// The success dialog ends the menu as a close, not as a back.
					m_bBack				 = false;
					m_bClose			= true;
					m_bSelected			 = false;
					m_eState				 = State.End;
					break;
				}
				break;
			}
		case State.Error:
		case State.PurchaseError:
			{
				// Only OK is checked here. It ends the menu as if back had been pressed, with
				// restart cleared.
				DialogBoxManager	pDialog	 = m_pGlobalMng.GetDialogBoxManager();
				//--------------------------------------------------
				// 決定する時はに戻る処理
				//--------------------------------------------------
				if( pDialog.IsOk() )
				{
					//--------------------------------------------------
					// ダイアログボックス線を閉じる
					//--------------------------------------------------
					m_pGlobalMng.CloseDialog();
					//--------------------------------------------------
					m_bBack				 = true;
					m_bClose			= false;
					m_bSelected			 = true;
					m_bRestart			 = false;
					m_eState				 = State.End;
				}
				break;
			}
		}

		//--------------------------------------------------
		// アセット数は常に更新
		//--------------------------------------------------
		m_pGoldNumUI.UpdateSlider( m_pGlobalMng.GetGoldValue().GetValue() );
		m_pManaNumUI.UpdateSlider( m_pGlobalMng.GetManaValue().GetValue() );
		m_pResourceNumUI.UpdateSlider( m_pGlobalMng.GetResourceInfoValue().GetValue() );
		m_pCrystalUI.InitNumber( m_pGlobalMng.GetCrystalValue(), m_pGlobalMng.GetCrystalValue(), true );
	}
	//-----------------------------------
	// レシートを送信
	//-----------------------------------
	private void	_SendReceipt()
	{
		NetworkManager		networkMng			= NetworkManager.Instance;
		//------------------------
		string		strRequestData		= string.Empty;
		string		strResult			= string.Empty;
		//--------------------------------------------------
		m_pGlobalMng.GetSystemData().SignedData = m_pStoreKitMng.GetTransactionData().GetPurchaseData();
		m_pGlobalMng.GetSystemData().Signature = m_pStoreKitMng.GetTransactionData().GetSignature();
		FacilityDataManager.Instance.SaveSystemData();

		strRequestData		= "payment_verify_play_signature";
		strResult			= JsonMapper.ToJson( new _payment_verify_play_signature_send_info(){
			signed_data = m_pStoreKitMng.GetTransactionData().GetPurchaseData(), signature = m_pStoreKitMng.GetTransactionData().GetSignature() } );
		// Sets SendReceipt here, so a resend from _SendReceiptProc leaves the state unchanged.
		m_eState			= State.SendReceipt;
		//--------------------------------------------------
		// リクエスト
		//--------------------------------------------------
		m_pConnectInfo = networkMng.Connect( strRequestData,
			m_pGlobalMng.GetPlayerUID(), m_pGlobalMng.GetServerSID(),
			strResult ,false);
	}
	//-----------------------------------
	// レシート送信の処理
	//-----------------------------------
	private bool	_SendReceiptProc()
	{
		// Polled from the SendReceipt state. Returns true only once the server has accepted the
		// receipt.
		if( !m_pConnectInfo.IsEnd() )
		{
			return	false;
		}
		ResultSendReceipt			pData					= new ResultSendReceipt();
		try
		{
			pData.LoadFromJsonString( m_pConnectInfo.GetDownloadText() );
		}
		catch
		{
			// Parse and server failures share m_iErrorCount. Failures 1 to 3 resend, and the
			// fourth shows an error and moves to Error, so at most four requests are made.
			if (++m_iErrorCount > 3) {
				m_pGlobalMng.ShowErrorDialog("0511",string.Empty);
				m_eState = State.Error;
				return false;
			}
			_SendReceipt();
			return false;
		}
		
		// Success needs a connection without error and a code of "0000". The error dialog shows
		// the server's code.
		if( m_pConnectInfo.IsError() || pData.code != "0000" )
		{
			if (++m_iErrorCount > 3) {
				m_pGlobalMng.ShowErrorDialog( pData.code, string.Empty );
				m_eState		= State.Error;
				return	false;
			} 
			_SendReceipt();
			return false;
		}
		// The server's free and paid crystal counts replace the local values; they are not added
		// to them.
		m_pGlobalMng.GetPlayerInfo().SetCrystalValue( pData.freecrystal, pData.paycrystal );
		m_pCrystalUI.InitNumber( m_pGlobalMng.GetCrystalValue(), m_pGlobalMng.GetCrystalValue(), true );
		//--------------------------------------------------
		// レシートをリセット
		//--------------------------------------------------
		m_pGlobalMng.GetSystemData().SignedData		= string.Empty;
		m_pGlobalMng.GetSystemData().Signature		= string.Empty;
		FacilityDataManager.Instance.SaveSystemData();
		//--------------------------------------------------
		return	true;
	}
	//-----------------------------------
	// 課金の推移確認
	//-----------------------------------
	private void	_SendPaymentCheck()
	{
		NetworkManager		networkMng			= NetworkManager.Instance;
		//------------------------
		m_pConnectInfo = networkMng.Connect( "payment_monthly_check",
			m_pGlobalMng.GetPlayerUID(), m_pGlobalMng.GetServerSID() ,null,false);
		// Starts the monthly check and switches to PaymentCheck, where _SendPaymentCheckProc polls
		// it.
		m_eState		= State.PaymentCheck;
	}
	//-----------------------------------
	// 課金の推移確認の処理
	//-----------------------------------
	private bool	_SendPaymentCheckProc()
	{
		// Unlike the receipt, there is no retry: a parse failure, a connection error, or a code
		// other than "0000" or "OK" goes straight to Error.
		if( !m_pConnectInfo.IsEnd() )
		{
			return	false;
		}
		ResultPaymentCheck			pData					= new ResultPaymentCheck();
		try
		{
			pData.LoadFromJsonString( m_pConnectInfo.GetDownloadText() );
		}
		catch
		{
			m_pGlobalMng.ShowErrorDialog( "0527", string.Empty );
			m_eState		= State.Error;
			return	false;
		}
		
		if( m_pConnectInfo.IsError() ||( pData.code != "0000" && pData.code != "OK" ) )
		{
			m_pGlobalMng.ShowErrorDialog( pData.code, string.Empty );
			m_eState		= State.Error;
			return	false;
		}
		// The total is kept for _InitCrystalButton, which Reset(Crystal) runs after the download
		// that follows this success.
		m_iTotalPayment = pData.total;
		DebugLog.Log("m_iTotalPayment ["+m_iTotalPayment.ToString()+"]");
		return	true;
	}
	//-----------------------------------
	// ボタンイベント
	//-----------------------------------
	public void	InuOnButtonClick(GameObject obj)
	{
		//--------------------------------------------------
		// 処理中じゃなかったら無視
		//--------------------------------------------------
		if( ( m_eState != State.Wait ) && ( m_eState != State.CrystalList ) )
		{
			// Presses count only in Wait or CrystalList, so presses while a dialog or store
			// request is pending are dropped.
			return;
		}
		if( m_eState == State.PurchaseProc ||
			m_eState == State.ConsumeProc ||
			m_eState == State.SendReceipt )
		{
			return;
		}
		//--------------------------------------------------
		// バックボタンだったらすぐ終了
		//--------------------------------------------------
		if( obj == m_pBackButton )
		{
			// During the tutorial's shop-button steps, back and close are ignored. The close
			// button below has the same check.
			if (m_pTutorial.GetNowParam() == TutorialParam.SHOP_ITEM_BLOCK_BTN ||
			    m_pTutorial.GetNowParam() == TutorialParam.SHOP_ITEM_GOLDPOMP_BTN ||
			    m_pTutorial.GetNowParam() == TutorialParam.SHOP_ITEM_MANAPOMP_BTN ||
			    m_pTutorial.GetNowParam() == TutorialParam.SHOP_ITEM_HEROBASE_BTN ||
			    m_pTutorial.GetNowParam() == TutorialParam.SHOP_ITEM_ARCHER_TOWER_BTN||
			    m_pTutorial.GetNowParam() == TutorialParam.SHOP_ITEM_WORKER_BTN)
			{
				return;
			}
			SoundManager.Instance.PlaySE(SE_LIST.SYS_CANCEL, false);
			m_bBack = true;
			m_bClose = false;
			m_bSelected = true;
		}
		else if( obj == m_pCloseButton )
		{
			if (m_pTutorial.GetNowParam() == TutorialParam.SHOP_ITEM_BLOCK_BTN ||
			    m_pTutorial.GetNowParam() == TutorialParam.SHOP_ITEM_GOLDPOMP_BTN ||
			    m_pTutorial.GetNowParam() == TutorialParam.SHOP_ITEM_MANAPOMP_BTN ||
			    m_pTutorial.GetNowParam() == TutorialParam.SHOP_ITEM_HEROBASE_BTN ||
			    m_pTutorial.GetNowParam() == TutorialParam.SHOP_ITEM_ARCHER_TOWER_BTN||
			    m_pTutorial.GetNowParam() == TutorialParam.SHOP_ITEM_WORKER_BTN)
			{
				return;
			}
			SoundManager.Instance.PlaySE(SE_LIST.SYS_CANCEL, false);
			m_bBack = false;
			m_bClose = true;
			m_bSelected = true;
		}
		else
		{
			//--------------------------------------------------
			// 選択ボタンが押されているかどうか
			//--------------------------------------------------
			int iCount;
			// Looks for the pressed object among the first m_iButtonNum list entries. A press on
			// anything else changes nothing.
			for( iCount = 0; iCount < m_iButtonNum; ++iCount )
			{
				FacilityMenuBtn	pItemBtn		= obj.GetComponent<FacilityMenuBtn>();

				if( m_pButtonList[iCount] == pItemBtn )
				{
					//--------------------------------------------------
					// 商品ボタンのプレート押されたかどうか
					//--------------------------------------------------
					if( DispType.Surface == pItemBtn.GetDispType() )
					{
						// Disabled (greyed) buttons are ignored.
						if( pItemBtn.IsPush() )
						{
							// Mobile purchase items are selected straight away, and Update starts
							// the store purchase.
							if( pItemBtn.IsMobilePurchaseItem() == true )
							{
								m_pSelectItem		 = pItemBtn;
								m_bSelected = true;
								SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);
								break;
							}
							else
							{

								// These tutorial checks repeat the greying done in _InitButton, so
								// a press on a button other than the highlighted one returns
								// without effect.
								if (TutorialManager.Instance.GetNowParam() == TutorialParam.SHOP_ITEM_WORKER_BTN && pItemBtn.GetItemID() != "Worker")
								{
									return;
								}
								if (m_pTutorial.GetNowParam() == TutorialParam.SHOP_ITEM_BLOCK_BTN)
								{
									if (pItemBtn.GetFacilityType() != FacilityType.Block)
									{
										return;
									}
								}
								else if (m_pTutorial.GetNowParam() == TutorialParam.SHOP_ITEM_GOLDPOMP_BTN)
								{
									if (pItemBtn.GetFacilityType() != FacilityType.GoldPomp)
									{
										return;
									}
								}
								else if (m_pTutorial.GetNowParam() == TutorialParam.SHOP_ITEM_MANAPOMP_BTN)
								{
									if (pItemBtn.GetFacilityType() != FacilityType.ManaPomp)
									{
										return;
									}
								}
								else if (m_pTutorial.GetNowParam() == TutorialParam.SHOP_ITEM_HEROBASE_BTN)
								{
									if (pItemBtn.GetFacilityType() != FacilityType.HeroBase)
									{
										return;
									}
								}
								else if (m_pTutorial.GetNowParam() == TutorialParam.SAKABA_ETC_PLACE)
								{
									if (pItemBtn.GetFacilityType() != FacilityType.Block && pItemBtn.GetFacilityType() != FacilityType.Inn && pItemBtn.GetFacilityType() != FacilityType.GuardCamp)
									{
										return;
									}
								}
								else if (m_pTutorial.GetNowParam() == TutorialParam.SHOP_ITEM_ARCHER_TOWER_BTN)
								{
									if (pItemBtn.GetFacilityType() != FacilityType.ArrowTower)
									{
										return;
									}
								}
								else if (m_pTutorial.GetNowParam() == TutorialParam.SHOP_ITEM_WORKER_BTN && pItemBtn.GetItemID() != "Worker")
								{
									return;
								}
								//--------------------------------------------------
								// メインメニュー共通処理
								//--------------------------------------------------
								bool fFirstCreateTime = false;
								// An item needs a worker when CreateTimeSpan(0) is above zero.
								// With no free worker, the missing-worker dialog opens instead of
								// a selection.
								if( pItemBtn.GetFacilityType() != FacilityType.None )
								{
									FacilityItem pItem = m_pFacilityItemMng.GetItem( pItemBtn.GetFacilityType() );
									TimeSpan pTime = pItem.CreateTimeSpan(0);
									if( pTime.TotalSeconds > 0.0f )
									{
										fFirstCreateTime = true;
									}
								}
								if (fFirstCreateTime && m_pMapEditor.GetFreeWorkerNum(false) <= 0)
								{
									MessageManager thisMsgMng = MessageManager.Instance;
									m_pSelectItem		 = null;
									m_bSelected = false;
									SoundManager.Instance.PlaySE(SE_LIST.SYS_CANCEL, false);
									
									m_pGlobalMng.ShowDialog( BtnType.OkBtn,
										thisMsgMng.GetText( Msg.DLG_MAID_ERROR_TITLE ),
										thisMsgMng.GetText( Msg.DLG_MAID_ERROR_MSG ),
										false,string.Empty );
									m_pDialog = m_pGlobalMng.GetDialogBoxManager();
									m_pDialog.SetActivePointer(true);
									m_eState  = State.MaidError;
								}
								else if(_IsCostCheck(pItemBtn))
								{
									//--------------------------------------------------
									// 選択した情報の登録
									//--------------------------------------------------
									m_pSelectItem		 = pItemBtn;
									m_bSelected = true;
									SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);

									// Workers are confirmed in WorkerDlg. m_bSelected is cleared
									// so the Wait branch does not end the menu meanwhile. The
									// message shows the worker count after purchase, current
									// workers plus one.
									if (pItemBtn.GetItemID() == "Worker")
									{
										MessageManager thisMsgMng = MessageManager.Instance;
										int workerNum = m_pGlobalMng.GetWorkerNum()+1;
									
										string dlgDescriptText = thisMsgMng.GetText(Msg.DLG_WORKER_PLUS_MSG, workerNum.ToString());
										m_pGlobalMng.ShowDialog( BtnType.SelectBtn, thisMsgMng.GetText( Msg.DLG_WORKER_PLUS_TITLE ),dlgDescriptText,false,string.Empty);

										
										
										
										m_pDialog = m_pGlobalMng.GetDialogBoxManager();
										m_pDialog.SetActivePointer(true);
										m_bSelected = false;
										// In the worker tutorial step, choosing the worker
										// advances the tutorial and removes the arrows at once.
										if( TutorialManager.Instance.GetNowParam() == TutorialParam.SHOP_ITEM_WORKER_BTN )
										{
											TutorialManager.Instance.NextStep();
											for( int iCount2=0; iCount2 < m_pTutorialArrowList.Count; ++iCount2 )
											{
												Destroy( m_pTutorialArrowList[iCount2] );
											}
											m_pTutorialArrowList.Clear();
										}
										m_eState  = State.WorkerDlg;
									}
									else if (pItemBtn.IsTreasureItem())
									{
										m_pSelectItem		 = pItemBtn;
										m_bSelected = true;
									}
									else if (pItemBtn.GetItemID() != "AddFriend" && pItemBtn.GetItemID() != "AddRecovery" && pItemBtn.GetItemID()!= "Shield001" && pItemBtn.GetItemID()!= "Shield002" && pItemBtn.GetItemID()!= "Shield003")
									{
										m_pAssetCostList.Add( new UseAssetCostItem( pItemBtn.GetCostType(), pItemBtn.GetCostNum() ) );
										if( pItemBtn.GetSecondCostType() != AssetCostKind.None)
										{
											m_pAssetCostList.Add( new UseAssetCostItem( pItemBtn.GetSecondCostType(), pItemBtn.GetSecondCostNum() ) );
										}
									}
								}
								else
								{
									// Not affordable: the loop checks both cost slots and names
									// each lacking kind in arrText. fAdd becomes false when either
									// slot is sufficient or unused, so it stays true only when
									// both slots lack. A lacking non-crystal kind enables the
									// crystal offer; if both slots lack one, the second slot's
									// kind is offered.
									bool fAdd = true;

									string[] arrText = new string[2];

									int cost;
									AssetCostKind costKind;

									int buyCost = 0;
									bool buyFlag = false;
									string buyAssetName = string.Empty;
									AssetCostKind outCostKind = AssetCostKind.None;

									for( int i = 0; i < 2; i ++ )
									{
										arrText[i] = string.Empty;
										cost = pItemBtn.GetCostNum();
										costKind = pItemBtn.GetCostType();
										if(i == 1){
											cost = pItemBtn.GetSecondCostNum();
											costKind = pItemBtn.GetSecondCostType();
										}

										if( !GlobalVariable.Instance.IsSufficientAssetCost( costKind, cost ) &&
										    costKind != AssetCostKind.None )
										{
											if( costKind == AssetCostKind.Mana )
											{
												arrText[i] = MessageManager.Instance.GetText(Msg.IFO_MANA_NAME);
											}
											else if( costKind == AssetCostKind.Gold )
											{
												arrText[i] = MessageManager.Instance.GetText(Msg.IFO_GOLD_NAME);
											}
											else if( costKind == AssetCostKind.Resource )
											{
												arrText[i] = MessageManager.Instance.GetText(Msg.IFO_RESOURCE_NAME);
											}
											else if( costKind == AssetCostKind.Crystal )
											{
												arrText[i] = MessageManager.Instance.GetText(Msg.IFO_CRYSTAL_NAME);
											}
											if(costKind!=AssetCostKind.Crystal){
												buyCost = cost;
												buyFlag = true;
												buyAssetName = arrText[i];
												outCostKind = costKind;
											}
										}
										else
										{
											fAdd = false;
										}
									}
									// Shortfall example: a 1000 gold cost with 700 held gives
									// buyCost 300, which CrystalManager converts into itemValue
									// crystals. The manager keeps the kind and crystal amount for
									// BuyDialog, and m_iBuyCostValue keeps the full 1000.
									if(buyFlag){
										int tempCost = 0; // 足りないアイテム計算用枠・・・　足りないアイテム*所持金
										int itemValue = 0;// 足りないアイテム個数
										if(outCostKind == AssetCostKind.Mana){
											tempCost = GlobalVariable.Instance.GetManaValue().GetValue();
										}else if(outCostKind == AssetCostKind.Gold){
											tempCost = GlobalVariable.Instance.GetGoldValue().GetValue();
										}else if(outCostKind == AssetCostKind.Resource){
											tempCost = GlobalVariable.Instance.GetResourceInfoValue().GetValue();
										}
										
										//購入に必要な数量
										m_iBuyCostValue = buyCost;
										//足りない数量計算
										buyCost -= tempCost;
										itemValue = m_pCrystalMng.GetCrystal( buyCost ,outCostKind);

										m_pCrystalMng.SetLastCost( outCostKind );
										m_pCrystalMng.SetLastCrystal( itemValue );
										//--------------------------------------------------
										// 足りない時の処理
										//--------------------------------------------------
										string		strTitle		= MessageManager.Instance.GetText( Msg.DLG_GOTO_SHOP_TITLE_01 );
										string		strText			= MessageManager.Instance.GetText( Msg.DLG_RESOURCE_BUY_MSG, buyAssetName, m_pGlobalMng.NumberSpacing( buyCost, true ), m_pGlobalMng.NumberSpacing( itemValue, true ) );
										m_pGlobalMng.ShowDialog( BtnType.CrystalBtn, strTitle, strText, itemValue ,BtnItemType.Crystal);
									
										m_pSelectItem		 = pItemBtn;
										m_eState		 = State.BuyDialog;
									}
									else
									{
										//--------------------------------------------------
										// 買えない処理
										//--------------------------------------------------
										if( pItemBtn.GetItemID() == "Worker" )
										{
										m_pGlobalMng.ShowDialog( BtnType.OkBtn,
											MessageManager.Instance.GetText( Msg.DLG_SHOP_NOTBUY_TITLE, arrText[0] + arrText[1] ),
											MessageManager.Instance.GetText( Msg.DLG_SHOP_NOTBUY_MAID_MSG, arrText[0] + arrText[1] ),
											false,string.Empty );
										}
										else
										{
											if( !fAdd )
											{
													
												m_pGlobalMng.ShowDialog( BtnType.OkBtn,
													MessageManager.Instance.GetText( Msg.DLG_SHOP_NOTBUY_TITLE, arrText[0] + arrText[1] ),
													MessageManager.Instance.GetText( Msg.DLG_SHOP_NOTBUY_MSG, arrText[0] + arrText[1] ) ,false,string.Empty);
											}
											else
											{
												m_pGlobalMng.ShowDialog( BtnType.OkBtn,
													MessageManager.Instance.GetText( Msg.DLG_SHOP_NOTBUY_TITLE_01, arrText[0], arrText[1] ),
													MessageManager.Instance.GetText( Msg.DLG_SHOP_NOTBUY_MSG_01, arrText[0], arrText[1] ),false,string.Empty );
											}
										}
										//--------------------------------------------------
										// 状態の変更
										//--------------------------------------------------
										m_eState = State.NotBuy;
									}
									//--------------------------------------------------
									// ダイアログの取得
									//--------------------------------------------------
									m_pDialog				 = m_pGlobalMng.GetDialogBoxManager();
									m_pDialog.SetActivePointer( true );
									SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);
								}
							}
						}
					}
					//--------------------------------------------------
					// 戻るボタンのプレート押されたかどうか
					//--------------------------------------------------
					else if( DispType.Back == pItemBtn.GetDispType() )
					{
						// A press on the back side of a plate calls ReturnBtnClick and selects
						// nothing.
						pItemBtn.ReturnBtnClick();
						SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);
					}
				}
			}
		}
	}
	//-----------------------------------
	// コスト確認判定処理
	//-----------------------------------
	private bool	_IsCostCheck( FacilityMenuBtn pItem )
	{
		//--------------------------------------------------
		// 変数
		//--------------------------------------------------
		bool		bAdd			 = false;
		// With IsCosts, both slots must be affordable; otherwise any one used slot being
		// affordable is enough. Example: 500 gold and 50 crystals with 600 gold and 0 crystals
		// passes in the second mode and fails in the first.
		if( pItem.IsCosts() )
		{
			bAdd = GlobalVariable.Instance.IsSufficientAssetCost( pItem.GetCostType(), pItem.GetCostNum() ) &&
									GlobalVariable.Instance.IsSufficientAssetCost( pItem.GetSecondCostType(), pItem.GetSecondCostNum() );
			if(bAdd)return true;
		}
		else
		{
			AssetCostKind	eKind			 = pItem.GetCostType();
			if( AssetCostKind.None != eKind )
			{
				bAdd = GlobalVariable.Instance.IsSufficientAssetCost( eKind, pItem.GetCostNum() );
				if(bAdd)return true;
			}
			eKind = pItem.GetSecondCostType();
			if( AssetCostKind.None != eKind )
			{
				bAdd = GlobalVariable.Instance.IsSufficientAssetCost( eKind, pItem.GetSecondCostNum() );
				if(bAdd)return true;
			}
		}
		return false;
	}
	//-----------------------------------
	// バックボタンイベント
	//-----------------------------------
	public void	OnBackButtonClick()
	{
		InuOnButtonClick( m_pBackButton );
	}
	//-----------------------------------
	// 閉じるボタンイベント
	//-----------------------------------
	public void	OnCloseButtonClick()
	{
		InuOnButtonClick( m_pCloseButton );
	}


	//-----------------------------------
	// 購入通信関係
	//-----------------------------------
	public bool	IsPurchaseProc()
	{
		// True during the store purchase, the consume step, and after a purchase error. The
		// receipt-sending state is not included.
		if( m_eState == State.PurchaseProc ||
			m_eState == State.ConsumeProc ||
			m_eState == State.PurchaseError )
		{
			return true;
		}
		return false;
	}
	//-----------------------------------
	// 一時停止したことを通知
	//-----------------------------------
	public void SetPauseState()
	{
		// Only PurchaseProc reacts to this flag. Starting a purchase clears it, so a pause before
		// the purchase does not count.
		m_bPauseState = true;
	}

}
