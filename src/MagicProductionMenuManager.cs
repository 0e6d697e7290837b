/*
 * Runs a lab facility's magic production menu. The player taps or holds magic icons to queue
 * production paid in mana, into at most six slots whose delete buttons refund half the mana, and a
 * crystal button completes the queue. Awake caches UI nodes and builds the slots. Initialize must
 * then be called with the facility's MagicProductionData to build icons and compute capacity and
 * crystal cost. Update serves open dialogs first, then the back key, slot resync, capacity, touch
 * and remaining-time refresh. SetMagicProductTime chains queue entries back to back,
 * EmployTimeUpdate totals them, and _CompTime settles finished units from the head.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/* ----------------------------------------------------------------------------- */
public class MagicProductionMenuManager : MonoBehaviour
{
	/* ------------------------------------------------------------------- */
	enum DialogMode
	{
		/// <summary>
		/// None lets Update run normal input; Confirmation waits on the crystal purchase dialog;
		/// Error waits on the go-to-shop dialog that replaces it when crystals are short.
		/// </summary>
		None,
		Confirmation,
		Error,
	}

	/* ------------------------------------------------------------------- */
	//　選択状態
	private enum SelectType
	{
		NONE,		//	何もしていない
		/// <summary>
		/// Set on touch begin over a pushable magic icon; Update then treats the touch as a tap or
		/// a hold that employs repeatedly.
		/// </summary>
		EMPLOY,		//	魔法の雇用中
		PRODUCTION,	//	雇用魔法の入れ替え
	};

    /* ------------------------------------------------------------------- */
	private DialogMode m_eDialogMode;

	private MagicManager		m_pMagicManager;				//	魔法管理クラス
    private InputManager        m_pInputMng;                    // 入力管理

	private Camera				m_pNguiCamera;					// ドラッグ処理のカメラ
    private PlateMenuBase       m_pManaNumUI;                   // マナ値ＵＩ

	private UILabel				m_pAllEmployTime;				// 合計雇用時間
	private int					m_iMagicIconMax;				// 魔法アイコンの最大数

    /// <summary>
    /// One delete-button object per production slot, in slot order, filled in Awake;
    /// InuOnButtonClick matches clicked objects against it by index.
    /// </summary>
    private List<GameObject>    m_pMagicDelBtnList = new List<GameObject>();
    /// <summary>
    /// Number of production slots; Awake looks up children item/0 through item/5 for the value 6,
    /// and every slot loop in this class uses this bound.
    /// </summary>
    private int                 m_iMagicRegistNumMax = 6;
	private Vector3				m_vInitPos;
	private GameObject			m_pMagicBtnWindow;				//	魔法一覧
    /// <summary>
    /// Template icon under the grid; Initialize reuses it as entry 0 and clones it for the rest,
    /// which is why only indices from 1 upward are ever destroyed.
    /// </summary>
    private GameObject          m_pMagicIconBtnObj;             //  魔法アイコンの実体
	/// <summary>
	/// Parallel by index to m_pMagicIconBtnObjList; touch handling in Update and info-button
	/// handling both rely on that pairing.
	/// </summary>
	private MagicIconItem[]		m_pItemList;					//	スクロールビュー内の魔方陣リスト
	private List<GameObject>	m_pMagicIconBtnObjList;			//	スクロールビュー以外の魔方陣リスト

    private List<MagicProductionItem> m_pMagicRegistList;       //  雇用魔法情報
	private MagicProductionData m_pMagicProductionData;			//	生産魔法情報

	private GameObject			m_pCloseBtnObj;					//	閉じるボタン
	private bool				m_bClose;

	private GameObject			m_pCrystalBtnObj;				//	魔法生産ボタン
	private UILabel				m_pCrystalLabel;				//	水晶数の表示
	private bool				m_bCrystal;						//	魔法生産ボタンを押したかどうか

	/// <summary>
	/// Icon count in m_pItemList; Initialize sets it to the fixed sort-order length, and it bounds
	/// the per-icon refresh loops.
	/// </summary>
	private int					m_iMagicNum;					//	アイテム数

	/// <summary>
	/// Queue length last seen by Update; a mismatch with the production data triggers a full refill
	/// of the slots.
	/// </summary>
	private int					m_iMagicRegistNum;				//	雇用予約数

	/// <summary>
	/// Countdown for hold-to-employ: set to 5 on selection and after each employ, decremented on
	/// each qualifying move frame.
	/// </summary>
	private int					m_iSelectTime;					//	初期タッチからの動き感覚調整(モードを初期化してから)

	private Vector3				m_vTouchPos;					//	初期タッチ位置
	private SelectType			m_eSelectType;					//	選択種類
	private GameObject			m_pSelectedObject;				//	選択オブジェクト
	private MagicIconItem		m_pSelectedMagicBtn;			//	選択魔法ボタン
	private MagicProductionItem	m_pSelectedProductionItem;		//	選択魔法(生産)

	/// <summary>
	/// Crystal cost to finish the whole queue now; recalculated by EmployTimeUpdate and shown in
	/// the confirmation dialog.
	/// </summary>
	private int					m_iCrystalNum;					//　購入水晶数

	private bool				m_bGotoShop;					//	ショップへ移行

	private bool				m_bSelectInfo;					//	情報画面を表示
	private MagicType			m_eSelectMagicType;				//	選択魔法種類

	/// <summary>
	/// Capacity in use: capacity times cost summed over queued entries plus owned magic; Update
	/// recomputes it each frame and redraws only when it changes.
	/// </summary>
	private int					m_iCapacity;					//	現在の容量
	private int					m_iCapacityMax;					//	最大容量

	private FacilityBaseClass	m_pFacilityBaseClass;			//	施設情報
	private CrystalManager		m_pCrystalManager;				//	水晶管理

	private List<MagicIconItem>	m_pProductMagicList;			//	生産魔法リスト
	private List<GameObject>	m_pProductMagicListObj;			//	生産魔法リストオブジェクト
	/// <summary>
	/// Template for the produced-magic display; index 0 reuses it and _SetNowMagicList hides it
	/// instead of destroying it.
	/// </summary>
	private GameObject			m_pProductMagicItemBase;		//	魔法アイコンの実体
	private Vector3				m_vProductMagicPos;				//	生産魔法
	/// <summary>
	/// Icon count in the produced-magic display; it bounds the teardown at the start of
	/// _SetNowMagicList.
	/// </summary>
	private int					m_iProductMagicNum;				//	生産魔法数

	/* ------------------------------------------------------------------- */
	//フレーム初期化処理
	void Awake()
	{
        UILabel                 pText;
        MessageManager          pMessageMng;

		//	マネージャー更新
		m_pMagicManager		= MagicManager.Instance;

		pMessageMng			= MessageManager.Instance;

		// This menu owns its own crystal manager; Initialize sets its parameters before any cost
		// lookup.
		m_pCrystalManager	= new CrystalManager();		//	水晶管理クラス生成
		m_pCrystalManager.Initalize();

        //obj取得
        m_pInputMng = InputManager.Instance;
		m_pNguiCamera = (Camera)GameObject.Find("UI/Camera").GetComponent("Camera");
        m_pManaNumUI             = transform.FindChild( "Window/ManaNumUI" ).GetComponent<PlateMenuBase>();
		m_pAllEmployTime		 = transform.FindChild( "MagicListWindow/DescWindow/EmployTime/Time").GetComponent<UILabel>();

        //魔法表示画面取得
		m_pMagicBtnWindow = transform.FindChild( "MagicListWindow/MagicList/Grid" ).gameObject;
		m_vInitPos = m_pMagicBtnWindow.transform.position;
		m_pMagicIconBtnObjList = new List<GameObject>();

        //魔法アイコン取得
        m_pMagicIconBtnObj       = transform.FindChild( "MagicListWindow/MagicList/Grid/item" ).gameObject;
        // The template stays hidden until Initialize activates it as the first icon, so with no
        // magic data nothing is shown.
        m_pMagicIconBtnObj.SetActive(false);

		//	生産魔法登録リスト取得
		m_pMagicRegistList = new List<MagicProductionItem>();
		for( int i = 0; i < m_iMagicRegistNumMax; i ++ )
		{
			// Slot children are found by index, so the hierarchy must contain item/0 through
			// item/(m_iMagicRegistNumMax-1); a missing one makes this line throw.
			MagicProductionItem pProduct = transform.FindChild( "ProductionWindow/MagicList/item/" + i.ToString() ).GetComponent<MagicProductionItem>();
			pProduct.Initialize( i );
			m_pMagicRegistList.Add( pProduct );
            m_pMagicDelBtnList.Add( pProduct.GetDelBtnObj() );
		}

		//	閉じるボタン取得
		m_pCloseBtnObj = transform.FindChild( "Window/CloseBtn" ).gameObject;

		//水晶ボタン取得
		m_pCrystalBtnObj = transform.FindChild( "ProductionWindow/MagicList/CrystalBtn" ).gameObject;
		m_pCrystalLabel = m_pCrystalBtnObj.transform.FindChild( "Num" ).GetComponent<UILabel>();
		m_pCrystalLabel.text = "0";

        //UI要素の表示
		pText			 = transform.FindChild( "Window/Title" ).GetComponent<UILabel>();
		pText.text		 = pMessageMng.GetText( Msg.LAB_MAGIC_TITLE );
		
		pText			 = transform.FindChild( "Window/Label" ).GetComponent<UILabel>();
		pText.text		 = pMessageMng.GetText( Msg.LAB_MAGIC_COMMENT );

		pText			 = transform.FindChild( "MagicListWindow/DescWindow/CapacityValue/Title" ).GetComponent<UILabel>();
		pText.text		 = pMessageMng.GetText( Msg.LAB_CAPACITY );

		pText			 = transform.FindChild( "MagicListWindow/DescWindow/EmployTime/Title" ).GetComponent<UILabel>();
		pText.text		 = pMessageMng.GetText( Msg.LAB_MAGIC_TOTAL_TIME );

		pText			 = transform.FindChild( "MagicListWindow/DescWindow/CampWindow/Title" ).GetComponent<UILabel>();
		pText.text		 = pMessageMng.GetText( Msg.IFO_PRODUCT_MAGIC_INFO );

        //	タイトルの位置を中心にする
		float width = transform.FindChild("Window/Label").GetComponent<UILabel>().width/2f;
        Vector3 pos = transform.FindChild( "Window/Icon" ).gameObject.transform.localPosition;
		// Places the icon left of the centred label: a label 200 wide gives width 100 and an icon
		// x of -130.
		pos.x = -(30 + width);
        transform.FindChild("Window/Icon").gameObject.transform.localPosition = pos;

		//	作成済魔法リスト更新
		m_pProductMagicList		= new List<MagicIconItem>();
		m_pProductMagicListObj	= new List<GameObject>();
		m_pProductMagicItemBase = transform.FindChild("MagicListWindow/DescWindow/CampWindow/MagicList/Grid/item").gameObject;
		// Hidden until _SetNowMagicList activates it as the first produced-magic icon.
		m_pProductMagicItemBase.SetActive( false );
	}

	//	初期化処理
	public void Initialize( MagicProductionData pData, FacilityBaseClass pFacilityBaseClass )
	{
		m_pFacilityBaseClass		= pFacilityBaseClass;


	    GlobalVariable          pGlobal			 = GlobalVariable.Instance;
        FacilityItemManager     pFacilityItemMng = FacilityItemManager.Instance;

		// The facility level row read here supplies GetPramA, which becomes the capacity limit
		// further down.
		FacilityItem            pFacilityItem    = pFacilityItemMng.GetItem( m_pFacilityBaseClass.GetFacilityType() );
		FacilityLevelInfo       pLevelTable      = pFacilityItemMng.GetLevelInfo( pFacilityItem.GetItemID() );
		FacilityLevelItem       pLevelItem       = pLevelTable.GetItem( m_pFacilityBaseClass.GetLevel() );

		GameObject				pObj;

		//	データ取得
		m_pMagicProductionData   = pData;
       
		// 一覧表示のスクロールビューを取得
        pObj = transform.FindChild("MagicListWindow/MagicList").gameObject;

        //  マナＵＩの表示
        m_pManaNumUI.InitNumber( GlobalVariable.Instance.GetManaValue().GetValue(), GlobalVariable.Instance.GetManaValue().GetMaxValue(), true );

		//	前の親リスト
		for( int i = 1; i < m_iMagicNum; i ++ )
		{
			// Starts at 1 because entry 0 is the template object itself and must survive for
			// reuse; on the first call m_iMagicNum is 0, so nothing runs.
			GameObject.Destroy( m_pMagicIconBtnObjList[i] );
	        m_pItemList[i] = null;
		}
		m_pMagicIconBtnObjList.Clear();
        m_pItemList				= null;

        // Used only to decide whether any icons are built; _SortMagicList then overwrites it with
        // the fixed order length.
        m_iMagicNum             = pGlobal.GetMagicDataNum();

		//　生成ボタンの作成
		if( 0 < m_iMagicNum) 
		{
			UIGrid                  pGrid;
			UIScrollView            pScrollView;
			int						iMagicLevel;
			int						iButtonNum;
			bool					bFlag;
			MagicInfo[]				pInfo;
			MagicInfo				pMagicInfo;
			GameObject				pObject;

			//	魔法ボタンを並び替え
			pInfo = _SortMagicList( out m_iMagicNum );
			// iButtonNum stays 0, so the subtraction after the loop leaves m_iMagicNum unchanged.
			iButtonNum = 0;

			m_pItemList = new MagicIconItem[ m_iMagicNum ];
			for( int i = 0; i < m_iMagicNum; i ++ )
			{
				pMagicInfo = pInfo[i];
				if( i == 0 )
				{
					pObject = m_pMagicIconBtnObj;
				}
				else
				{
					pObject = (GameObject)Instantiate( m_pMagicIconBtnObj );
				}
	            pObject.SetActive(true);
	            
				// Names are zero-padded to three digits, so index 7 gives item007.
				pObject.name = "item" + i.ToString( "d3" );
				pObject.transform.parent = m_pMagicBtnWindow.transform;
				pObject.transform.localPosition = new Vector3(0, 0, 0);
	            pObject.transform.localScale    = new Vector3( 1, 1, 1 ); 

				//　リストにプレハブを設定（リストのレベルに応じて表示の切り替え）
				m_pMagicIconBtnObjList.Add( pObject );
				
				//	解除済みか？
				if( FacilityItemManager.Instance.IsUnlock( pFacilityBaseClass.GetLevel(), pMagicInfo.GetMagicType() ) )
				{
					// bFlag is true when the facility's level has not unlocked this type; it goes
					// to the icon's Initialize as its last argument.
					bFlag = false;
				}
				else
				{
					bFlag = true;
				}

				//	魔法アイコン設定
				iMagicLevel = m_pMagicManager.GetMagicLevel( pMagicInfo.GetMagicType () );
	            m_pItemList[i] = (MagicIconItem)pObject.GetComponent("MagicIconItem");
                m_pItemList[i].Initialize( i, iMagicLevel, pMagicInfo.GetMagicType(), bFlag );
			}
			m_iMagicNum = m_iMagicNum - iButtonNum;

			// スクロールビューを取得
            pScrollView = pObj.GetComponent<UIScrollView>();

            // Scrolling is enabled only with more than eight icons, e.g. six icons leave it off.
            if ( m_iMagicNum <= 8 )
            {
              pScrollView.enabled =  false;
            }
            else
            {
              pScrollView.enabled =  true;
            }

            // Gridを更新
	        pGrid = (UIGrid)m_pMagicBtnWindow.GetComponent("UIGrid");
	        // Asks UIGrid to lay out the newly parented icons.
	        pGrid.repositionNow = true;
		}

        //  総容量を計算
       	int iCapacity = 0;

		//	生産魔法登録リストを初期化
        for( int i = 0; i < m_iMagicRegistNumMax; i ++ )
        {
        	// All slots are cleared before refilling from the queue, so entries left from an
        	// earlier call do not remain.
        	MagicProductionItem pProduct = m_pMagicRegistList[i];
			pProduct.DataInit();
        }

        for( int i = 0; i < m_pMagicProductionData.GetMagicProductionCount(); i ++ )
        {
			MagicProductionInfo pMgProductionInfo = m_pMagicProductionData.GetProductionMagic(i);
	    	MagicProductionItem pProduct  = m_pMagicRegistList[i];

			// Queue entry i is bound to slot i and told its index, so slot order mirrors queue
			// order; the queue must hold at most m_iMagicRegistNumMax entries.
			pMgProductionInfo.SetIndex( i );
        	pProduct.SetMagic( pMgProductionInfo );

			MagicTypeInfo pMagicTypeInfo = MagicManager.Instance.GetMagicTypeInfo( pMgProductionInfo.GetMagicType() );

            // Example: a queued entry with capacity 3 and cost 2 adds 6, and an owned magic with
            // capacity 4 and cost 1 adds 4, for a total of 10.
            iCapacity += pMgProductionInfo.GetCapacityNum() * pMagicTypeInfo.GetCost();
        }

        //  登録容量の計算
        for( int i = 0; i < pGlobal.GetMagicDataNum(); i ++ )
        {
			MagicInfo pMgInfo = pGlobal.GetMagicData(i);
			MagicTypeInfo pMagicTypeInfo = MagicManager.Instance.GetMagicTypeInfo( pMgInfo.GetMagicType() );
			
			iCapacity += pMgInfo.GetCapacityNum() * pMagicTypeInfo.GetCost();
		}
        m_iCapacity    = iCapacity;
        // The capacity limit comes from the facility level row fetched at the top.
        m_iCapacityMax = pLevelItem.GetPramA();
        
        //テキスト入力
        UILabel pText;
        pText             = transform.FindChild( "MagicListWindow/DescWindow/CapacityValue/Min" ).GetComponent<UILabel>();
        pText.text        = m_iCapacity.ToString();

        pText             = transform.FindChild( "MagicListWindow/DescWindow/CapacityValue/Max" ).GetComponent<UILabel>();
        pText.text        = m_iCapacityMax.ToString();

        //　閉じるフラグを初期化
        m_bClose = false;

		//	情報表記フラグ初期化
		m_bSelectInfo	= false;

		//	ショップへ移行
		m_bGotoShop		= false;

		int iCrystal			= 0;
		// SetParam must run before the crystal lookups below and in EmployTimeUpdate.
		m_pCrystalManager.SetParam( 5, 1 );

		iCapacity = m_pMagicProductionData.GetMagicProductionCount();
		if( 1 <= iCapacity )
		{
			MagicProductionInfo pProductInfo;
			// The initial crystal figure comes from the last queue entry's complete time;
			// EmployTimeUpdate replaces it, when it next runs, with a cost from the total
			// remaining span.
			pProductInfo = m_pMagicProductionData.GetProductionMagic( iCapacity-1 );
			iCrystal = m_pCrystalManager.GetCrystalToCompTime( pProductInfo.GetCompleteTime() );
		}
        m_pCrystalLabel.text = iCrystal.ToString();

        //  魔法一覧の更新
        for( int i = 0; i < m_iMagicNum; i ++ )
        {
			// Each icon gets the free capacity, e.g. a limit of 20 with 12 in use passes 8.
			m_pItemList[i]._Update( m_iCapacityMax - m_iCapacity );
        }

		//	生産中魔法リスト更新
		_SetNowMagicList();
	}

	//	魔法ボタンを並び替え
	MagicInfo[] _SortMagicList( out int iButtonNum )
	{
		MagicInfo				pInfo;
		MagicInfo[]				pArray;
		MagicType[]				pSort;

		// Fixed display order: the result has one position per type in this list, and each found
		// type lands at its own position.
		pSort = new MagicType[]
		{ 
			MagicType.Explosion,
			MagicType.Rolling,
			MagicType.Typhoon,
			MagicType.ClockUp,
			MagicType.Fever,
			MagicType.FreshFlash
		};

		//	配列数確保
		pArray = new MagicInfo[pSort.Length];

		//	初期化処理
		for( int i = 0; i < pArray.Length; ++i )
		{
			// A placeholder stays at any position whose type is not found among the first
			// pSort.Length global magic entries.
			pArray[i] = new MagicInfo();
		}

		//	検索処理	
		for( int i = 0; i < pArray.Length; ++i )
		{
			//	データ取得
			pInfo = GlobalVariable.Instance.GetMagicData( i );

			for( int j = 0; j < pSort.Length; ++j )
			{
				if( pSort[j] == pInfo.GetMagicType() )
				{
					// Found entries are placed by their type's sort position, not by their global
					// index.
					pArray[j] = pInfo;
					break;
				}
			}
		}

		// The out count is the sort list length, 6, not the number of matches.
		iButtonNum = pSort.Length;
		return	pArray;
	}

	//	現在雇用してる魔法を設定
	void _SetNowMagicList()
	{
		int						iMagicNum;
		int						iLevel;
		int						iCapacity;
		int						iSearchNum;
		GameObject				pObj;
		MagicInfo				pMagicInfo;
		MagicType				eMagicType;
		MagicProductionInfo		pMagicEmployInfo;
		MagicIconItem			pIconItem;
		MagicIconItem			pEmployItem;

		//	初期化処理
		MagicProductionData		pEmployData = null;
		// Capacity is reused for each source entry's unit count.
		iCapacity = 0;

		//	前の親リスト
		for( int i = 0; i < m_iProductMagicNum; i ++ )
		{
			if( i == 0 )
			{
				// Index 0 is the template object, so it is hidden rather than destroyed.
				pObj = m_pProductMagicListObj[i];
				pObj.SetActive( false );
				m_pProductMagicList[i] = null;
			}
			else
			{
				m_pProductMagicList[i] = null;
				Destroy(m_pProductMagicListObj[i]);
			}
		}
		m_iProductMagicNum = 0;
		// Both lists and the count are reset so the rebuild below starts from empty.
		m_pProductMagicList.Clear();
		m_pProductMagicListObj.Clear();

		// Resume point in the map's facility list, carried across passes 2 and up.
		iSearchNum = 0;

		//	自分が雇用している魔法
		//	まだレジストしてる魔法
		//	他の研究施設が雇用している魔法
		for( int i = 0; ; ++i )
		{
			// bFlag stays true on a pass from 2 upward only when no further lab was found, which
			// ends the outer loop after that pass.
			bool bFlag = true;
			//	魔法数を取得
			if( i == 0 )
			{
				// Pass 0 reads the magic already owned globally.
				iMagicNum = GlobalVariable.Instance.GetMagicDataNum();
			}
			else if( i == 1 )
			{
				// Pass 1 reads this facility's own queue.
				iMagicNum = m_pMagicProductionData.GetMagicProductionCount();
			}
			else
			{
				//	マップ情報始めに戻る
				pEmployData = null;

				//	新しい物探す
				iMagicNum = MapManager.Instance.GetFacilityDataCount();
				// From pass 2 on, each pass looks for the next other lab in map order and reads
				// its employ data.
				for( int j = iSearchNum; j < iMagicNum; ++j )
				{
					FacilityBaseClass pFacility = MapManager.Instance.GetFacilityData( j );
					
					//	入ってるかどうか
					if( pFacility == null )
					{
						continue;
					}

					//	自分は除く
					if( pFacility == m_pFacilityBaseClass )
					{
						continue;
					}

					//	研究所のみ
					if( pFacility.GetFacilityType() != FacilityType.MagicLabo )
					{
						continue;
					}

					//	雇用施設更新
					MagicLaboClass pLabo = (MagicLaboClass)(FacilityBaseClass)pFacility;
					pEmployData = pLabo.GetMagicEmployData();

					iMagicNum = pEmployData.GetMagicProductionCount();
					bFlag = false;
					
					//	検索ナンバー更新
					iSearchNum = j + 1;
					break;
				}
			}

			//	魔法数取得
			for( int j = 0; j < iMagicNum; j ++ )
			{
				//	魔法情報更新
				if( i == 0 )
				{
					//	魔法情報取得
					pMagicInfo = GlobalVariable.Instance.GetMagicData( j );
					eMagicType = pMagicInfo.GetMagicType();

					//	レベル更新
					iLevel = MagicManager.Instance.GetMagicLevel( eMagicType );

					//	容量取得
					iCapacity = pMagicInfo.GetCapacityNum();
					// Owned entries with no capacity left are not shown.
					if( iCapacity <= 0 )
					{
						continue;
					}
				}
				else if( i == 1 )
				{
					//	魔法情報取得
					pMagicEmployInfo = m_pMagicProductionData.GetProductionMagic(j);
					eMagicType = pMagicEmployInfo.GetMagicType();
					
					//	レベル更新
					iLevel = MagicManager.Instance.GetMagicLevel( eMagicType );
					iCapacity = pMagicEmployInfo.GetCapacityNum();
				}
				else
				{
					if( pEmployData == null )
					{
						// With no lab found, iMagicNum is the facility count, so every j is
						// skipped here.
						continue;
					}

					//	魔法情報取得
					eMagicType = pEmployData.GetProductionMagic(j).GetMagicType();
					
					//	レベル更新
					iLevel = MagicManager.Instance.GetMagicLevel( eMagicType );
					iCapacity = pEmployData.GetProductionMagic(j).GetCapacityNum();
				}

				//	すでに表示されているか確認
				pEmployItem = null;
				// Icons are merged by type: the same type from several sources shows as one icon,
				// and each further source is added to its label via AddLabel.
				for( int k = 0; k < m_pProductMagicList.Count; ++k )
				{
					//	存在してる場合はアイコンを指定
					if( m_pProductMagicList[k].GetMagicType() == eMagicType )
					{
						pEmployItem = m_pProductMagicList[k];
						break;
					}
				}
				
				//	ボタン更新
				if( pEmployItem == null )
				{
					//	続くボタンを生成
					if( j == 0 && m_iProductMagicNum == 0 )
					{
						// The template becomes the first icon only when j is 0 and nothing is
						// shown yet; every other icon is a clone.
						pObj = m_pProductMagicItemBase;
					}
					else
					{
						pObj = (GameObject)Instantiate( m_pProductMagicItemBase );
					}
		            pObj.SetActive(true);
		            
					pObj.name = "item" + m_iProductMagicNum.ToString( "d3" );
					pObj.transform.parent = transform.FindChild( "MagicListWindow/DescWindow/CampWindow/MagicList/Grid" ).gameObject.transform;
					pObj.transform.localPosition = new Vector3(0, 0, 0);
		            pObj.transform.localScale    = new Vector3( 1, 1, 1 ); 

					pIconItem = (MagicIconItem)pObj.GetComponent("MagicIconItem");
		            // The unit count is passed as both the first and third argument.
		            pIconItem.Initialize( iCapacity, iLevel, iCapacity, eMagicType );
					m_pProductMagicList.Add( pIconItem );
					m_pProductMagicListObj.Add( pObj );
					
					//	更新
					m_iProductMagicNum++;
				}
				//	存在してるなら容量の追加
				else
				{
					pEmployItem.AddLabel( iCapacity );
				}
			}

			// Passes 0 and 1 always run; later passes continue only while another lab was found.
			if( 1 < i && bFlag == true )
			{
				break;
			}
		}

        //	ビューを更新
        UIScrollView pScrollView = transform.FindChild("MagicListWindow/DescWindow/CampWindow/MagicList").GetComponent<UIScrollView>();
        // Scrolling starts at five icons.
        if ( m_iProductMagicNum < 5 )
        {
          pScrollView.enabled =  false;
		}
        else
        {
          pScrollView.enabled =  true;
		}

        // Gridを更新
        UIGrid pGrid = (UIGrid)transform.FindChild("MagicListWindow/DescWindow/CampWindow/MagicList/Grid").GetComponent("UIGrid");
        pGrid.repositionNow = true;
	}

	//	フレーム更新処理
	void Update()
	{
		// While a dialog is open only the dialog is served; touch, employ-time and mana refresh
		// are skipped for the frame.
		if (m_eDialogMode != DialogMode.None)
		{
			GlobalVariable         pGlobal   = GlobalVariable.Instance;
			DialogBoxManager       pDialog   = pGlobal.GetDialogBoxManager();

			switch (m_eDialogMode)
			{
			case DialogMode.Confirmation:	//	購入確認
				if (pDialog.IsOk())
				{
					// The crystal cost shown in the dialog is checked again at confirmation time.
					if (pGlobal.IsSufficientAssetCost(AssetCostKind.Crystal, m_iCrystalNum))
					{
						MagicLaboClass pLabo			= (MagicLaboClass)m_pFacilityBaseClass;
						int iUseCrystal = m_iCrystalNum;
						// The amount is copied so the sync call below reports it after
						// m_iCrystalNum is reset.
						pGlobal.UseAssetCost(AssetCostKind.Crystal, iUseCrystal, false);

						//	購入処理
						m_pFacilityBaseClass.SetCompleteDate( GlobalVariable.Instance.GetNowTime() );
						SetMagicProductTime();
						EmployTimeUpdate();
						pLabo.SetEmployMagic();
							
						// 同期処理
						FacilityAutoUpload.Instance.AddSyncUseCrystal( iUseCrystal );
						FacilityAutoUpload.Instance.AddSyncMagicSaveData();
						FacilityAutoUpload.Instance.AddSyncData( SYNC_DATA_TYPE.UPDATE, m_pFacilityBaseClass.GetBlockPos(), m_pFacilityBaseClass );
						// The three queued syncs are sent right away.
						FacilityAutoUpload.Instance.SendAllData();
						
						//	確認作業終了
						m_pMagicProductionData.ClearProductionMagicList();
						m_eDialogMode = DialogMode.None;
						pGlobal.CloseDialog();
		
						//	値を初期化
					   	m_iCrystalNum = 0;
						// The label is reset at once; EmployTimeUpdate keeps it at 0 while the
						// queue is empty.
						m_pCrystalLabel.text = "0";
					}
					else
					{
						//	確認作業終了
						pDialog.Initialize(BtnType.ShopBtn, MessageManager.Instance.GetText(Msg.DLG_GOTO_SHOP_TITLE), MessageManager.Instance.GetText(Msg.DLG_GOTO_SHOP_MSG), false, 0, BtnItemType.Crystal, string.Empty);
						m_eDialogMode = DialogMode.Error;
					}
				}
				else if (pDialog.IsClose())
				{
					GlobalVariable.Instance.CloseDialog();
					m_eDialogMode = DialogMode.None;
				}
				break;
			case DialogMode.Error:			//	足りない場合はショップへ
				if (pDialog.IsShop())
				{
					//	ショップへ飛ぶ
					m_bGotoShop			= true;
					m_bClose			= true;

					GlobalVariable.Instance.CloseDialog();
					m_eDialogMode = DialogMode.None;
				}
				else if (pDialog.IsClose())
				{
					//	確認作業終了
					GlobalVariable.Instance.CloseDialog();
					m_eDialogMode = DialogMode.None;
				}
				break;
			}
			return;
		}

		//バックキー押下処理
		else if( GlobalVariable.Instance.IsPressBackKey() )
		{
			//閉じるボタンを押したのと同じ動作を行う
			InuOnButtonClick( m_pCloseBtnObj );
			return;
		}

        //  雇用リストの表示更新
		if( m_pMagicProductionData != null )
		{
			int iMagicNum = 0;

			// A change in queue length refills every slot from the data and rechains the
			// completion times.
			if( m_iMagicRegistNum != m_pMagicProductionData.GetMagicProductionCount() )
			{
				//	クリアして最新データをセットする
				m_iMagicRegistNum			= m_pMagicProductionData.GetMagicProductionCount();

				//	生産魔法リスト更新
				for( int i = 0; i < m_iMagicRegistNumMax; i ++ )
				{
					MagicProductionItem pProduct = m_pMagicRegistList[i];
					pProduct.DataInit();
				}

				for( int i = 0; i < m_pMagicProductionData.GetMagicProductionCount(); i ++ )
				{
					MagicProductionInfo pMgProductionInfo = m_pMagicProductionData.GetProductionMagic(i);
					MagicProductionItem pProduct  = m_pMagicRegistList[i];

					pMgProductionInfo.SetIndex( i );
					pProduct.SetMagic( pMgProductionInfo );
					
					MagicTypeInfo pMagicTypeInfo = MagicManager.Instance.GetMagicTypeInfo( pMgProductionInfo.GetMagicType() );

					iMagicNum += pMgProductionInfo.GetCapacityNum() * pMagicTypeInfo.GetCost();
				}

				// Rechains the times because the entry set changed.
				SetMagicProductTime();
			}

            //  総容量を計算
			iMagicNum = 0;
	        for( int i = 0; i < m_pMagicProductionData.GetMagicProductionCount(); i ++ )
	        {
				MagicProductionInfo pMgProductionInfo = m_pMagicProductionData.GetProductionMagic(i);

				MagicTypeInfo pMagicTypeInfo = MagicManager.Instance.GetMagicTypeInfo( pMgProductionInfo.GetMagicType() );

	            iMagicNum += pMgProductionInfo.GetCapacityNum() * pMagicTypeInfo.GetCost();
	        }

	        //  登録容量の計算
	        for( int i = 0; i < GlobalVariable.Instance.GetMagicDataNum(); i ++ )
	        {
				MagicInfo pMgInfo = GlobalVariable.Instance.GetMagicData(i);
				MagicTypeInfo pMagicTypeInfo = m_pMagicManager.GetMagicTypeInfo( pMgInfo.GetMagicType() );
				
				iMagicNum += pMgInfo.GetCapacityNum() * pMagicTypeInfo.GetCost();
			}

	        //	変更している
	        if( iMagicNum != m_iCapacity )
	        {
		        //  魔法一覧の更新
		        for( int i = 0; i < m_iMagicNum; i ++ )
		        {
					m_pItemList[i]._Update( m_iCapacityMax - iMagicNum );
		        }
        
		        //テキスト入力
		        UILabel pText;
		        pText             = transform.FindChild( "MagicListWindow/DescWindow/CapacityValue/Min" ).GetComponent<UILabel>();
		        pText.text        = iMagicNum.ToString();
		        
		        m_iCapacity       = iMagicNum;
			}
		}

		//	タッチでの操作
   		if( m_pInputMng.IsTouch() && m_bSelectInfo == false )
		{
			//	スクロールビューを動かすため直前に取得した座標取得
			switch( m_pInputMng.GetState() )
			{
			//	タッチ開始
			case InputManager.State.Begin :
	    		// Each new touch clears the previous selection before hit-testing.
	    		m_pSelectedObject				= null;
				m_pSelectedMagicBtn				= null;
				m_pSelectedProductionItem		= null;
				m_eSelectType					= SelectType.NONE;
				m_vTouchPos						= new Vector3( 0, 0 );
           		// The ray is cast from the UI camera for up to 100 units; only icons whose IsPush
           		// is true can be selected.
           		Ray pRay						= m_pNguiCamera.ScreenPointToRay( m_pInputMng.GetTouchPos() );
		        RaycastHit pRaycastHit;
		        if (Physics.Raycast (pRay, out pRaycastHit, 100)) 
		        {
		        	//	対応するオブジェクトがなければ処理なし
		        	//	発生中は何もできない&&雇用待機のみ
		        	for( int i = 0; i < m_pMagicIconBtnObjList.Count; ++i )
		        	{

						GameObject pObj			= m_pMagicIconBtnObjList[i];

						//	入ってないなら次へ
						if( pObj != pRaycastHit.collider.gameObject || m_pItemList[i].IsPush() == false )
						{
							continue;
	            		}

						//	所持魔法取得
						m_pSelectedObject		= pObj;
						m_pSelectedMagicBtn		= m_pSelectedObject.GetComponent<MagicIconItem>();

	                	m_eSelectType			= SelectType.EMPLOY;
	               		m_iSelectTime			= 5;
	              		m_vTouchPos				= m_pInputMng.GetTouchPos();
						// Returning here also skips the employ-time and mana refresh for this
						// frame.
						return;
					}
				}
		    	break;

			//	動いてる
			case InputManager.State.Moved :
				if( m_eSelectType == SelectType.PRODUCTION )
				{
					// The dragged production item follows the finger.
					m_pSelectedProductionItem.SetPosition( m_pInputMng.GetTouchPos() );
				}
				else if( m_eSelectType == SelectType.EMPLOY )
				{
					//	施設の上で操作してる場合は反応なし
           			pRay						= m_pNguiCamera.ScreenPointToRay( m_pInputMng.GetTouchPos() );
			        if (Physics.Raycast (pRay, out pRaycastHit, 100)) 
			        {
			        	//	あまりに早い動作の場合は誤動作のため、直前と同じオブジェクト上であること
	            		if( GlobalVariable.Instance.CheckVector3( m_vTouchPos, m_pInputMng.GetTouchPos(), 10.0f ) )
	            		{
			        		//	開き始めてから5フレーム=0.1秒間はドラッグによる生産個数の切り替えは行われない
			        		//	選択してたオブジェクトがずれている
			        		if( m_pSelectedObject == pRaycastHit.collider.gameObject )
			        		{
				            	//	水晶のボタンを押下しているかチェック
				            	if( m_iSelectTime-- <= 0 && m_pSelectedMagicBtn.IsPush() )
			            		{
									// The countdown restarts after each employ.
									SetMagicEmploy();
				            		m_iSelectTime	= 5;
				            	}
				            }
            			}
					}
				}
				break;

			//	タッチ終了
			case InputManager.State.Ended :
				// A touch released near where it began counts as a tap and employs one unit.
				if( m_eSelectType == SelectType.EMPLOY )
				{
					//	施設の上で操作してる場合は反応なし
            		if( GlobalVariable.Instance.CheckVector3( m_vTouchPos, m_pInputMng.GetTouchPos(), 10.0f ) )
            		{
			            //	水晶のボタンを押下しているかチェック
			            if( m_pSelectedMagicBtn.IsPush() )
		            	{
							SetMagicEmploy();
		            	}
		            }
				}
				else if( m_eSelectType == SelectType.PRODUCTION )
				{
			        //	水晶のボタンを押下しているかチェック
			        if( m_pSelectedMagicBtn.IsPush() )
		        	{
						// The dragged item returns to its slot before the drop target is tested.
						m_pSelectedProductionItem.ResetPos();

						//	異動先のチェック
	           			pRay						= m_pNguiCamera.ScreenPointToRay( m_pInputMng.GetTouchPos() );
				        if (Physics.Raycast (pRay, out pRaycastHit, 100)) 
				        {
							//	異動先の場所検索
							for( int i = 0; i < m_pMagicIconBtnObjList.Count; ++i )
							{
								MagicProductionItem pItem = m_pMagicRegistList[i];
								if( pItem.gameObject == pRaycastHit.collider.gameObject )
								{
									if( m_pSelectedProductionItem == pItem )
									{
										continue;
									}
									
									if( pItem.GetMagicType() == MagicType.None )
									{
										continue;
									}

									//	変更場所と切り替え先を入れ替え
									MagicProductionItem pSwapItem = transform.FindChild( "SpecialInfomation/MagicList/item/6" ).GetComponent<MagicProductionItem>();
									pSwapItem.Initialize( 6 );
									
									//	入れ替え
									pSwapItem.SwapItem( pItem );
									pItem.SwapItem( m_pSelectedProductionItem );
									m_pSelectedProductionItem.SwapItem( pSwapItem );

			        				//	情報追加
            						m_pMagicProductionData.SortProductionMagicList();
									break;
								}
							}
						}
					}
	            }
				break;
			}
		}

		
		//	リアルタイム更新
		EmployTimeUpdate();

        //	マナ値の更新
	    m_pManaNumUI.UpdateSlider(GlobalVariable.Instance.GetManaValue().GetValue());
	}

	//	魔法雇用
	public void _CompTime()
	{
		// With no data or an empty queue there is nothing to settle.
		if( m_pMagicProductionData == null )
		{
			return;
		}

		if( m_pMagicProductionData.GetProductionMagic(0) == null )
		{
			return;
		}

		// 情報取得
		MagicProductionInfo	 pProductInfo			= m_pMagicProductionData.GetProductionMagic(0);
		MagicProductionItem	 pItem					= GetProductionItem( pProductInfo.GetMagicType() );
		MagicTypeInfo		 pTypeInfo				= m_pMagicManager.GetMagicTypeInfo( pProductInfo.GetMagicType() );
		int					 iLevel					= m_pMagicManager.GetMagicLevel( pProductInfo.GetMagicType() );
		// The unit time comes from the type's current level.
		MagicTypeLevelInfo	 pLevelInfo				= pTypeInfo.GetMagicTypeLevelInfo( iLevel );

		//	現在時間
		DateTime			pNowTime				 = GlobalVariable.Instance.GetNowTime();
		TimeSpan			pProductionTime			 = pLevelInfo.GetTime();
		DateTime			pLastUpdateTime			 = pProductInfo.GetLastUpdateTime();

		//	どのくらいの時間経過したか
		TimeSpan			pTimeSpan				= pNowTime.Subtract( pLastUpdateTime );

		double				fDiffNow				= pTimeSpan.TotalSeconds;
		double				fCompTime				= pProductionTime.TotalSeconds;
		// Finished units = elapsed seconds divided by the unit time, truncated; e.g. 250 s at 60 s
		// per unit gives 4.
		int					iMagicNum				= (int)( fDiffNow /  fCompTime );

		//	生産完了経過時間から生成する魔法数を計算	即時終了はくり越しはなし
		if( 0 < iMagicNum )
		{
			//	魔法数取得
			int				iMagicSum	= iMagicNum;

			//	絶対に生産数より多く生産しない
			if( iMagicSum > pProductInfo.GetCapacityNum() )
			{
				// Clamped to what is left, so with 3 remaining the 4 from above becomes 3.
				iMagicSum = pProductInfo.GetCapacityNum();
			}

			//	グローバルの魔法数を加える
        	GlobalVariable.Instance.AddMagicNum( pProductInfo.GetMagicType(), iMagicSum );
        	// Owned magic and the entry's remaining count change by the same amount, and the clock
        	// restarts from now.
        	pProductInfo.SubCapacityNum( iMagicSum );
        	pProductInfo.SetLastUpdateTime( pNowTime );

			//	生産終了してる魔法雇用情報を終了
			if( pProductInfo.GetCapacityNum() <= 0 )
			{
				// A fully produced entry is removed from the queue; Update's length check then
				// refills the slots.
				m_pMagicProductionData.EraseProductionUnit( pProductInfo );	
			}
			else
			{
				//	次の完了時間を計算
				pProductionTime		= new TimeSpan( 0 );
				// The next completion is one unit time from now; the long and int casts drop
				// fractions, so 90.5 s becomes 90 s.
				long l_diff			= (long)pLevelInfo.GetTime().TotalSeconds;
				pProductionTime		= pProductionTime.Add( new TimeSpan(0, 0, (int)l_diff ) );

				//	次魔法完成時間セット
				pProductInfo.SetCompleteTime( pNowTime.Add( pProductionTime ) );
			}
		}
	}

	//	雇用する魔法生成に時間をセット
	public void SetMagicProductTime()
	{
		TimeSpan				pLevelTime;
		DateTime				pMagicComp;
		DateTime				pBefore			= GlobalVariable.Instance.GetNowTime();
		DateTime				pNow			= GlobalVariable.Instance.GetNowTime();

		// Only the head of the queue can be settled here; entries behind it wait for
		// SetMagicProductTime to chain them.
		int						iMagicNum		= m_pMagicProductionData.GetMagicProductionCount();
		for( int i = 0; i < iMagicNum; ++i )
		{
			MagicProductionInfo	 pProductInfo	= m_pMagicProductionData.GetProductionMagic(i);
			MagicTypeInfo		 pTypeInfo			= m_pMagicManager.GetMagicTypeInfo( pProductInfo.GetMagicType() );
			int					 iLevel				= m_pMagicManager.GetMagicLevel( pProductInfo.GetMagicType() );
			MagicTypeLevelInfo	 pLevelInfo			= pTypeInfo.GetMagicTypeLevelInfo( iLevel );

			//	1個以上生成予定あるなら前の完成時間から開始
			if( 1 <= i )
			{
				// Each entry after the first starts when the previous one finishes; entry 0 keeps
				// its own last update time.
				pProductInfo.SetLastUpdateTime( pNow );
			}
			
			//	雇う魔法の完成日時を計算
			pLevelTime				= new TimeSpan( 0 );
			pMagicComp	= pProductInfo.GetLastUpdateTime();
			// Sums one unit time per remaining unit; an entry with capacity 0 gets no new complete
			// time.
			for( int j = 0; j < pProductInfo.GetCapacityNum(); ++j )
			{
				pLevelTime = pLevelTime.Add( pLevelInfo.GetTime() );
				if( j == 0 )
				{
					pNow		= pMagicComp.Add( pLevelTime );
					// The complete time is only the first unit's finish, not the whole entry's.
					pProductInfo.SetCompleteTime( pNow );
				}
			}
			// Example: entry 0 updated at 10:00 with 3 units of 60 s completes at 10:01 and frees
			// pNow at 10:03, so entry 1 starts at 10:03 and, with 30 s units, completes at
			// 10:03:30.
			pNow		= pMagicComp.Add( pLevelTime );
	    }
	}

	//	雇用完了時間の計算更新
	public void EmployTimeUpdate()
	{
		TimeSpan				pLevelTime;
		DateTime				pNowTime;
		DateTime				pComp;
		int						iLevel;
        int                     iMagicNum;
		// Shown when the queue is empty or the total has already passed.
		string					strText = "00:00";

		//	刷新時間
		pNowTime				= GlobalVariable.Instance.GetNowTime();
		pComp					= GlobalVariable.Instance.GetNowTime();

		if( m_pMagicProductionData != null )
		{
	        iMagicNum               = m_pMagicProductionData.GetMagicProductionCount();
			if( 0 < iMagicNum )
			{
				MagicProductionInfo	 pProductInfo;
				pProductInfo			= m_pMagicProductionData.GetProductionMagic(0);

				// The total is measured from the head's last update time.
				pNowTime				= pProductInfo.GetLastUpdateTime();
				pComp					= pProductInfo.GetCompleteTime();
				
				//	最初の時間でセットする
				pLevelTime				= new TimeSpan( 0 );
				MagicTypeLevelInfo	 pLevelInfo;
		        for( int i = 0; i < iMagicNum; i ++ )
				{
					pProductInfo	= m_pMagicProductionData.GetProductionMagic(i);
					iLevel			= MagicManager.Instance.GetMagicLevel( pProductInfo.GetMagicType() );

					MagicTypeInfo		 pTypeInfo			= m_pMagicManager.GetMagicTypeInfo( pProductInfo.GetMagicType() );
					pLevelInfo			= pTypeInfo.GetMagicTypeLevelInfo( iLevel );
					
					// Adds one unit time per remaining unit of every entry.
					for( int j = 0; j < pProductInfo.GetCapacityNum(); j++ )
					{
						pLevelTime		= pLevelTime.Add( pLevelInfo.GetTime() );
					}
		        }

				// Example: last update 10:00 with 3 units of 60 s and 2 units of 30 s gives an end
				// of 10:04.
				pComp					= pNowTime.Add( pLevelTime );
				TimeSpan pTime			= pComp.Subtract( GlobalVariable.Instance.GetNowTime() );
				if( 0 < pTime.Ticks )
				{
					DateTime				pTimeDate;
					String					strTimeText;
					
					// The remaining ticks are turned into a DateTime only for formatting; e.g.
					// 3725 s shows 01:02:05 and 125 s shows 02:05.
					pTimeDate				= new DateTime( pTime.Ticks );
					strTimeText				= "HH:mm:ss";
					if( pTimeDate.Hour == 0 )
					{
						strTimeText			= "mm:ss";
					}
					strText					= pTimeDate.ToString( strTimeText );
				}

				//	必要水晶数計算
				m_iCrystalNum = m_pCrystalManager.GetCrystal( pTime );
			}

			//	存在してなければ、クリスタル数を減らして終わり
			if( m_pMagicProductionData.GetMagicProductionCount() <= 0 )
			{
				// An empty queue costs nothing to finish.
				m_iCrystalNum = 0;
			}
			
		}

		//　雇用完了時刻をセット
		if( m_pAllEmployTime != null )
		{
			// The label is optional; the crystal label below is not.
			m_pAllEmployTime.text = strText;
		}
			
		//	水晶の計算をセットする
		m_pCrystalLabel.text = m_iCrystalNum.ToString();
	}

	//	魔法を雇用する
	public void SetMagicEmploy()
	{
		int							iLevel;
		GlobalVariable				pGlobal;
		MagicInfo					pMagicInfo;
		MagicTypeInfo				pMagicTypeInfo;
		MagicTypeLevelInfo			pMagicLevelInfo;
		MagicProductionItem			pRegistItem;

		//	所持魔法取得
		pGlobal			= GlobalVariable.Instance;

		//	雇用持ちがらの場合は入れない
		if( m_pSelectedMagicBtn.IsPush() == false )
		{
			// Called from Update's touch handling, which sets m_pSelectedMagicBtn first.
			return;
		}

		pMagicInfo			= pGlobal.GetMagicData( m_pSelectedMagicBtn.GetMagicType() );
		iLevel				= m_pMagicManager.GetMagicLevel( pMagicInfo.GetMagicType() );
		pMagicTypeInfo		= m_pMagicManager.GetMagicTypeInfo( pMagicInfo.GetMagicType() );
		pMagicLevelInfo		= pMagicTypeInfo.GetMagicTypeLevelInfo( iLevel );

		// The mana cost of one unit at the type's current level.
		int iMana			= pMagicLevelInfo.GetMana();

		AssetCostKind eType = AssetCostKind.Mana;
		
		//	足りてるかチェック
		if( pGlobal.IsSufficientAssetCost(eType, iMana) == false )
		{
			// With too little mana nothing changes and no dialog is shown.
			return;
		}

		if( pMagicInfo != null )
		{
			//	すでに開かれてる魔法と重複確認
			pRegistItem			= null;
			// A type already in a slot gets another unit there; otherwise the first free slot is
			// used, and with every slot full the call does nothing.
			pRegistItem			= GetProductionItem( m_pSelectedMagicBtn.GetMagicType() );
			if( pRegistItem == null )
			{
				//	空いてる枠があるかどうか
				pRegistItem			= GetFreeProductionItem();
				if( pRegistItem == null )
				{
					return;
				}
				
				//	生産枠に入れる
				pRegistItem.SetMagic( m_pSelectedMagicBtn.GetMagicType() );

				//	生産情報更新
				MagicProductionInfo MgEmployInfo = m_pMagicProductionData.AddEmployMagic( pRegistItem.GetProductionInfo() );

				// The new entry takes its slot position as index and now as its start;
				// SetMagicProductTime below chains it after the earlier entries.
				MgEmployInfo.SetIndex( GetProductionNum( pRegistItem ) );
				MgEmployInfo.SetLastUpdateTime( GlobalVariable.Instance.GetNowTime() );
			}

			// Mana is spent only after a slot has been secured.
			pRegistItem.AddMagicNum();
			pGlobal.UseAssetCost(eType, iMana, false);

			//	雇用予定時間を表示する
			SetMagicProductTime();

			//	データアップロード
			SaveDataUpload();

			//	既存のアイコン確認
			bool bFlag = true;
			// An icon of the same type just has its count raised by one; a new type needs a full
			// rebuild of the produced-magic list.
			for( int i = 0; i < m_pProductMagicList.Count; ++i )
			{
				if( m_pProductMagicList[i].GetMagicType() == pMagicInfo.GetMagicType() )
				{
					m_pProductMagicList[i].AddLabel(1);
					bFlag = false;
				}
			}

			//	雇用中アイコンの追加
			if( bFlag )
			{
				_SetNowMagicList();
			}
		}
	}

	//	生成魔法枠の位置を取得
	public int GetProductionNum( MagicProductionItem pMagicProductionItem )
	{
		for( int i = 0; i < m_iMagicRegistNumMax; i ++ )
        {
        	MagicProductionItem pProduct = m_pMagicRegistList[i];
			if( pProduct == pMagicProductionItem )
			{
				return i;
			}
		}
		// Also returns 0 when the item is not a slot, the same as for slot 0.
		return 0;
	}

	//	生成魔法枠の取得
	public MagicProductionItem GetProductionItem( MagicType eType )
	{
		// Returns the first slot holding the type; passing MagicType.None yields the first empty
		// slot, as GetFreeProductionItem does.
		for( int i = 0; i < m_iMagicRegistNumMax; i ++ )
        {
        	MagicProductionItem pProduct = m_pMagicRegistList[i];
			if( pProduct.GetMagicType() == eType )
			{
				return pProduct;
			}
		}
		return null;
	}

	//	生成魔法枠の取得
	public MagicProductionItem GetProductionItem( GameObject obj )
	{
		// Matches on the slot's delete button, not on the slot object.
		for( int i = 0; i < m_iMagicRegistNumMax; i ++ )
        {
        	MagicProductionItem pProduct = m_pMagicRegistList[i];
			if( pProduct.GetDelBtnObj() == obj )
			{
				return pProduct;
			}
		}
		return null;
	}

	//	空いてる雇用枠の取得
	public MagicProductionItem GetFreeProductionItem()
	{
		// Slots are scanned in order, so the lowest empty slot is returned, or null when all are
		// in use.
		for( int i = 0; i < m_iMagicRegistNumMax; i ++ )
        {
        	MagicProductionItem pProduct = m_pMagicRegistList[i];
			if( pProduct.GetMagicType() == MagicType.None )
			{
				return pProduct;
			}
		}
		return null;
	}

	//	魔法情報の表示終わり
	public void SelectReset()
	{
		// Clearing the flag lets Update process touch again.
		m_bSelectInfo = false;
		m_eSelectMagicType = MagicType.None;
	}

	//	閉じるボタンを押下しているかをチェックする
	//	閉じるボタンを押下していたらtrue
	public bool IsClose()
	{
		// Initialize resets this flag, and the close button or the shop choice sets it.
		return m_bClose;
	}

	//	情報ボタンを押下しているかをチェックする
	public bool IsInfo()
	{
		return m_bSelectInfo;
	}

	//	ショップへ飛ぶかどうか
	public bool IsShop()
	{
		// Set together with m_bClose when the player picks the shop in the Error dialog.
		return m_bGotoShop;
	}

	//	情報US表示の魔法種類を返す
	public MagicType GetSelectMagicType()
	{
		return m_eSelectMagicType;
	}

	//	クリックの際に呼び出し
	public void InuOnButtonClick( GameObject obj )
	{
		// Clicks are ignored while a dialog is open, and this includes the back key, which Update
		// routes here as the close button.
		if (m_eDialogMode != DialogMode.None)
		{
			return;
		}

		//閉じるボタンが押された場合
		if( m_pCloseBtnObj == obj )
		{
			m_bClose = true;
			SoundManager.Instance.PlaySE( SE_LIST.SYS_CANCEL, false );
		}
		//	水晶ボタンが押されてた場合
		else if( obj == m_pCrystalBtnObj )
		{
			//	生産魔法がなければ終わり
			if( m_pMagicProductionData.GetMagicProductionCount() <= 0 )
			{
				// With an empty queue the crystal button opens no dialog.
				return;
			}
			
			//　水晶使用OKか確認
			m_eDialogMode = DialogMode.Confirmation;
			
			//　確認ダイアログ表示
			String strTitle = String.Empty;
			String strMsg = String.Empty;

			strTitle      = MessageManager.Instance.GetText(Msg.DLG_FACILITY_SHOTEN_TITLE);
			// The cost shown is m_iCrystalNum from the latest EmployTimeUpdate; the purchase
			// happens in Update once the dialog returns OK.
			strMsg        = MessageManager.Instance.GetText(Msg.DLG_FACILITY_SHOTEN_MSG, m_iCrystalNum.ToString());
			GlobalVariable.Instance.ShowDialog(BtnType.PurchaseBtn, strTitle, strMsg, false, string.Empty);
			
			SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );
		}
		else
		{
			//	魔法一覧の選択チェック
			for( int i = 0; i < m_pMagicIconBtnObjList.Count; ++i )
			{
				GameObject pObj = m_pMagicIconBtnObjList[i];
				if( pObj == obj )
				{
					// A click on an icon body does nothing here; employing is handled by touch in
					// Update.
					return;
				}
				// Every icon must have an InfoBtn child.
				pObj = pObj.transform.FindChild("InfoBtn").gameObject;

				if( pObj == obj )
				{
					//	情報画面を更新
					m_bSelectInfo					= true;
					m_eSelectMagicType				= m_pItemList[i].GetMagicType();

					SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );
					return;
				}
			}

			//	雇用魔法アイコンで削除ボタンを押下していたら
			for( int i = 0; i < m_iMagicRegistNumMax; i ++ )
	        {
				// The delete button's list index equals its slot index.
				if( m_pMagicDelBtnList[i] == obj )
				{
					MagicProductionInfo	 pProductInfo;

					//	選択魔法ボタンのオブジェクト
					MagicProductionItem pSelectProduct = GetProductionItem(obj);
					
					//	生成数を下げる
					pSelectProduct.SubMagicNum();

					//	マナの回収
					int					iLevel				= MagicManager.Instance.GetMagicLevel( pSelectProduct.GetMagicType() );
					MagicTypeInfo		 pTypeInfo			= MagicManager.Instance.GetMagicTypeInfo( pSelectProduct.GetMagicType() );
					MagicTypeLevelInfo	 pLevelInfo			= pTypeInfo.GetMagicTypeLevelInfo( iLevel );

					// The refund is half the unit's mana cost with integer division, e.g. 15
					// refunds 7.
					GlobalVariable.Instance.AddAssetCost( AssetCostKind.Mana, pLevelInfo.GetMana() / 2 ); 

					//	データアップロード
					SaveDataUpload();

					//	アイコンが空になったら削除
					if( pSelectProduct.GetMagicNum() <= 0 )
					{
						// Removing a slot's last unit re-bases every queue entry: each new
						// complete time is now plus its old offset from the removed entry's
						// complete time.
						pProductInfo				= m_pMagicProductionData.GetProductionUnit( pSelectProduct.GetMagicType() );
  
						//	削除したアイコンと後ろのアイコンの完了時間更新
						TimeSpan	 pTimeSpan;
						DateTime	 pNowTime;
						DateTime	 pBaseTime		= pProductInfo.GetCompleteTime();
						for( int j = 0; j < m_pMagicProductionData.GetMagicProductionCount(); ++j )
						{
							pProductInfo    = m_pMagicProductionData.GetProductionMagic( j );
							pNowTime        = pProductInfo.GetCompleteTime();

							// Example: with the removed entry due at 10:05 and another at 10:09,
							// the other becomes due at now plus 4 minutes.
							pTimeSpan       = pNowTime.Subtract( pBaseTime );
							pProductInfo.SetCompleteTime( GlobalVariable.Instance.GetNowTime().Add(pTimeSpan) );
							pProductInfo.SetLastUpdateTime( GlobalVariable.Instance.GetNowTime() );
						}

						//	生産魔法リスト更新
						for( int j = 0; j < m_pMagicRegistList.Count - 1; ++j )
						{
							//	前の位置検索
							pSelectProduct = m_pMagicRegistList[i];

							//	空いてるのがあった場合	6番目は初期化の状態しか入らない
							if( pSelectProduct.GetMagicType() == MagicType.None )
							{
								// When the slot read above is empty, every slot from j on is
								// shifted down one by swapping neighbours, and the last slot is
								// reset.
								for( int k = j; k < m_pMagicRegistList.Count - 1; k ++ )
								{
									MagicProductionItem pProduct = m_pMagicRegistList[k];
									MagicProductionItem pSwapItem = m_pMagicRegistList[k+1];

									pProduct.SwapItem( pSwapItem );
								}

								pSelectProduct = m_pMagicRegistList[m_pMagicRegistList.Count-1];
								pSelectProduct.DataInit();
							}
						}

						//	生産魔法リストに情報があるかどうか
						pProductInfo = m_pMagicProductionData.GetProductionUnit( pSelectProduct.GetMagicType() );
						// Erases the queue entry of the type the last-read slot now holds, if one
						// exists.
						if( pProductInfo != null )
						{
							//	情報消去
							m_pMagicProductionData.EraseProductionUnit( pProductInfo );
						}

						//	表示中の魔方陣にないかチェック
						_SetNowMagicList();
					}

					//	雇用時間更新
					SetMagicProductTime();

					//	情報追加
                	int iCapacity			= 0;
 		           	for( int j = 0; j < m_pMagicProductionData.GetMagicProductionCount(); j ++ )
		        	{
						pProductInfo			= m_pMagicProductionData.GetProductionMagic(j);
			            iCapacity				+= pProductInfo.GetCapacityNum(); 
			        }

					// Plays for every delete, whether or not the slot became empty.
					SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );
				}
			}
		}
	}

	//	×ボタンを押した処理
	public void OnCloseButtonClick()
	{
		// Same path as the close button, so it is ignored while a dialog is open.
		InuOnButtonClick( m_pCloseBtnObj );
	}

	//	魔法データアップロード
	public void SaveDataUpload()
	{
		// Only queues magic save data; unlike the crystal purchase path, it does not call
		// SendAllData.
		FacilityAutoUpload.Instance.AddSyncMagicSaveData();
	}

	//	必要水晶数の計算
	private void _CulcUseCrystalNum()
	{
		
	}
}
