/*
 * Runs the unit-recruiting menu for an inn facility. Awake caches scene objects and sets up six
 * fixed queue slots. Initialize rebuilds the recruitable unit icons, the queue slots and the
 * capacity totals for the given facility. Update runs every frame to handle dialogs, touch input
 * and the time and crystal displays. Touching an unlocked icon calls _EmploymentProcess, which
 * charges the unit's cost, adds it to the facility's UnitProduceData queue and its slot, and
 * recomputes completion times. Erase buttons refund units and the crystal button spends crystals
 * to finish the queue, while tutorial states gate most actions.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/***********************************************************
 * ユニット誘致メニューマネージャークラス
 ***********************************************************/
public class UnitProductionMenuManager : MonoBehaviour
{
	/***********************************************************
	 * 定義
	 ***********************************************************/
	/** ダイアログ種別 */
	private enum DialogMode
	{
		/// <summary>
		/// None means no dialog is open; Update only handles touch input and InuOnButtonClick only
		/// accepts clicks while the mode is None.
		/// </summary>
		None = 0,
		/// <summary>
		/// Set when the crystal button opens the purchase dialog; Update then waits for OK or
		/// close.
		/// </summary>
		Confirmation,				// 確認中
		/// <summary>
		/// Set after an OK with too few crystals, when the go-to-shop dialog is shown instead.
		/// </summary>
		Error,						// エラー
	}

	/** 選択種別 */
	private enum SelectType
	{
		/// <summary>
		/// None means no touch selection is active, so touch moves and releases do nothing.
		/// </summary>
		None = 0,
		/// <summary>
		/// Set on touch begin over a pushable icon; it enables hold-to-repeat recruiting and
		/// recruiting on release.
		/// </summary>
		EmployChara,				// 誘致キャラ選択
		/// <summary>
		/// While this type is active, touch moves drag the selected slot, and a release over
		/// another filled slot swaps the two slots.
		/// </summary>
		PushListChara,				// キャラ枠に設置済みのキャラ選択
	}

	/***********************************************************
	 * メンバ変数の宣言
	 ***********************************************************/
	private DialogMode						m_eDialogMode;

	/** ボタン数 */
	private int								m_iButtonNum;
    /** グローバルデータへのポインタ */
    GlobalVariable							m_pGlobalMng;
	/** 入力管理クラスへのポインタ */
	private InputManager					m_pInputMng = null;
	/** 生産ユニット情報データ */
	private UnitProduceData					m_pUnitData;
	/** チュートリアルマネージャークラスへのポインタ */
	private TutorialManager					m_pTutorial;

	/** NGUIカメラ */
	private Camera							m_pNguiCamera;

	/** 情報タブへ移ったかどうか */
	private bool							m_bInfo;
	/** メニューを閉じるかどうか */
	private bool							m_bClose;
	/** 閉じるボタンオブジェクト */
	private GameObject						m_pCloseBtn;

	/** 誘致数 */
	private NumberInfo						m_iEmployNum;

	/** GOLD所持数UIクラスへのポインタ */
	private PlateMenuBase					m_pGoldNumUI;
	/** 総施設時間ラベル */
	private UILabel							m_pAllEmployTime;

	/** ボタン初期位置 */
	private Vector3							m_vInitPos;
	/** ボタンウィンドウオブジェクト */
	private GameObject						m_pButtonWindowObj;
	/** ボタンベースオブジェクト */
	private GameObject						m_pButtonBaseObject;
	/** ボタンリスト */
	private IList<UP_IconItem>				m_pItemList;
	/** ボタンリストのオブジェクトリスト */
	private List<GameObject>				m_pIconObjectList = new List<GameObject>();
	/** タッチ位置取得用 */
	private Vector3							m_vTouchPos;
	/** タッチ選択したオブジェクト */
	private GameObject						m_pSelectedObject;
	/** タッチ選択したアイコンボタンオブジェクト */
	private UP_IconItem						m_pSelectedCharaBtn;
	/** 誘致リストアイテム */
	private UnitProductionItem				m_pSelectedProductionItem;
	/** 誘致リストに積んであるキャラ数（毎フレームチェック用） */
	private int								m_iUnitPushListNum;
	/** 選択したキャラの種類 */
	private CharacterType					m_eSelectCharaType;
	/** 選択種別 */
	private SelectType						m_eSelectType;
	/** 連続誘致用タイマー */
	private int								m_iTouchTimer;
	/** 連続誘致しきい値 */
	private int								m_iTouchOverTime = 10;
	/** チュートリアル用タップアイコン */
	private TapIcon2D_Manager				m_pTutorialTapIcon;
	/** チュートリアル用タップアイコンの上にあるラベル */
	private UILabel							m_pTutorialTapLabel;

	/** 誘致リストのアイテムリスト */
	private List<UnitProductionItem>		m_pUnitPushList = new List<UnitProductionItem>();
	/** 誘致リストのつかみボタンリスト */
	private List<GameObject>				m_pUnitPushDelBtnList = new List<GameObject>();
	/** 施設情報アイテムクラスへのポインタ */
	private FacilityItem					m_pFacilityItem;
	/** 施設レベルアイテムクラスへのポインタ */
	private FacilityLevelItem				m_pFacilityLevelItem;
	/** 施設レベル情報クラスへのポインタ（全レベル情報を管理）*/
	private FacilityLevelInfo				m_pFacilityLevelInfo;
	/** クリスタルボタンオブジェクト */
	private GameObject						m_pCrystalBtnObj;
	/** クリスタル数UI */
	private UILabel							m_pCrystalNum;
	/** 消費クリスタル数 */
	private int								m_iCrystalNum;
	/** ショップへ移動するかどうか */
	private bool							m_bGotoShop;
	/** 施設情報の基底クラスへのポインタ */
	private FacilityBaseClass				m_pFacilityBaseClass;
	/** ロックダイアログがOKかどうか */
	private bool							m_bUnlockDialog;
	/** クリスタルマネージャークラス */
	private CrystalManager					m_pCrystalManager;

	/** キャパシティ数（最大値） */
	private int								m_iCapacity;
	/** ユニット収容可能数 */
	private int								m_iCapacityMax;
	/** ユニット数 */
	private int								m_iAttackerNum;
	/** ユニット数（前回値） */
	private int								m_iAttackerPrevNum;
	/** ユニット数（最大値) */
	private int								m_iAttackerMaxNum;

	/** 雇用ユニットリスト数 */
	private int								m_iCampUnitNum;
	/** 雇用ユニットリスト */
	private List<UP_IconItem>				m_pCampUnitList;
	/** 雇用ユニットのアイテムベースオブジェクト */
	private GameObject						m_pCampUnitItemBase;
	/** 雇用ユニットリストの座標 */
	private Vector3							m_vCampUnitListPos;
	/** 雇用ユニットオブジェクトリスト */
	private List<GameObject>				m_pCampUnitListObj = new List<GameObject>();


	/***********************************************************
	 * パブリックメソッド
	 ***********************************************************/
	void Awake()
	{
		// These singletons are cached for Update and the click handler; Awake runs before
		// Initialize, which relies on every reference set here.
		m_pGlobalMng = GlobalVariable.Instance;

		m_pInputMng = InputManager.Instance;
		// メッセージ管理クラスのインスタンスを取得
        MessageManager pMsg = MessageManager.Instance;
		// チュートリアルマネージャクラスのインスタンス取得
		m_pTutorial = TutorialManager.Instance;
		// クリスタルマネージャークラスを作成
		m_pCrystalManager = new CrystalManager();
		// The crystal manager belongs to this menu; Initialize later calls SetParam on it, and the
		// time display turns the remaining time into a crystal count with it.
		m_pCrystalManager.Initalize();

		// The NGUI camera is used for ScreenPointToRay in Update, so touch raycasts hit the UI
		// colliders of icons and slots.
		m_pNguiCamera = (Camera)GameObject.Find("UI/Camera").GetComponent("Camera");

		// 登録オブジェクト検索
		m_pCloseBtn = transform.FindChild("Window/CloseBtn").gameObject;
		m_pGoldNumUI = transform.FindChild("Window/GoldNumUI").GetComponent<PlateMenuBase>();
		m_pAllEmployTime = transform.FindChild("UnitListWindow/DescWindow/EmployTime/Time").GetComponent<UILabel>();
		m_pButtonWindowObj = transform.FindChild("UnitListWindow/UnitList/Grid").gameObject;
		// The grid's world position is read once here, before any icons are added under it.
		m_vInitPos = m_pButtonWindowObj.transform.position;
		m_pButtonBaseObject = transform.FindChild("UnitListWindow/UnitList/Grid/item").gameObject;
		// The template icon is hidden here; Initialize reuses it as the first visible icon and
		// clones it for the rest.
		m_pButtonBaseObject.SetActive(false);
		m_pCampUnitItemBase = transform.FindChild("UnitListWindow/DescWindow/CampWindow/UnitList/Grid/item").gameObject;
		// The camp list template is hidden the same way; _SetCampUnitList reuses it as its first
		// entry and clones it for the others.
		m_pCampUnitItemBase.SetActive(false);
		m_pCrystalBtnObj = transform.FindChild("ProductionWindow/UnitList/CrystalBtn").gameObject;
		m_pCrystalNum = m_pCrystalBtnObj.transform.FindChild("Num").GetComponent<UILabel>();
		// The crystal label shows zero until Initialize computes the cost of the current queue.
		m_pCrystalNum.text = "0";

		// 初期化
		m_pItemList = new List<UP_IconItem>();
		m_pCampUnitList = new List<UP_IconItem>();
		// The camp grid's world position is stored for the camp list.
		m_vCampUnitListPos = transform.FindChild("UnitListWindow/DescWindow/CampWindow/UnitList/Grid").transform.position;

		// 誘致リスト初期化
		m_pUnitPushList.Clear();
		// Exactly six slots exist as children named 0 to 5. Each is initialised with its index,
		// and its erase button is appended at the same position, so m_pUnitPushList[i] and
		// m_pUnitPushDelBtnList[i] refer to the same slot.
		for( int i = 0; i < 6; i++ )
		{
			UnitProductionItem pChild = transform.FindChild("ProductionWindow/UnitList/item/" + i.ToString() ).GetComponent<UnitProductionItem>();
			pChild.Initialize(i);
			m_pUnitPushList.Add(pChild);
			m_pUnitPushDelBtnList.Add(pChild.GetEraseBtn());
		}

		// 文字設定（辞書からとってくる）
		UILabel pLabel;
		// タイトル
		pLabel = transform.FindChild("Window/Title").GetComponent<UILabel>();
		// Every fixed label text comes from the message dictionary rather than the scene.
		pLabel.text = pMsg.GetText(Msg.LAB_UNIT_TITLE);
		// コメント
		pLabel = transform.FindChild("Window/Label").GetComponent<UILabel>();
		pLabel.text = pMsg.GetText(Msg.LAB_COMMENT);
		// 施設キャパシティ
		pLabel = transform.FindChild("UnitListWindow/DescWindow/CapacityValue/Title").GetComponent<UILabel>();
		pLabel.text = pMsg.GetText(Msg.LAB_INN_CAPACITY);
		// 連続施設時間
		pLabel = transform.FindChild("UnitListWindow/DescWindow/EmployTime/Title").GetComponent<UILabel>();
		pLabel.text = pMsg.GetText(Msg.LAB_TOTAL_TIME);
		// 軍駐屯
		pLabel = transform.FindChild("UnitListWindow/DescWindow/CampWindow/Title").GetComponent<UILabel>();
		pLabel.text = pMsg.GetText(Msg.LAB_ATTACKER_ALL_LABEL);
		// メニューアイコンの横座標調整
		float fTmpX = transform.FindChild("Window/Label").GetComponent<UILabel>().width / 2f;
		Vector3 pos = transform.FindChild("Window/Icon").gameObject.transform.localPosition;
		pos.x = -(30 + fTmpX);
		transform.FindChild("Window/Icon").gameObject.transform.localPosition = pos;
	}

	/** 初期化処理（メニュー生成時に呼び出す）*/
	public void Initialize(int iLevel, UnitProduceData pUnitData, NumberInfo iEmployNum, FacilityBaseClass pFacilityBaseClass)
	{
		// Called each time the menu opens for a facility. It rebuilds everything that depends on
		// iLevel, the facility's queue and the global unit counts. It must follow Awake because it
		// uses the references cached there.
		int i;
		int j;
		int iInnLevel;
		int iLock;
		bool bLock;
		UILabel pLabel;
		GameObject pObj;
		GameObject pClone;
		UnitInfo pUInfo;
		UP_IconItem pButtonItem;
		ProductionUnitInfo pUnit;

		// インスタンス取得
		GlobalVariable pGlobal = GlobalVariable.Instance;

		// 施設情報の基底クラスを保存
		m_pFacilityBaseClass = pFacilityBaseClass;

		// フラグ初期化
		m_bInfo = false;
		// All three result flags are cleared, so a reopened menu does not report close or shop
		// right away.
		m_bClose = false;
		m_bGotoShop = false;

		// 所持金UI更新
		m_pGoldNumUI.InitNumber(GlobalVariable.Instance.GetGoldValue().GetValue(), GlobalVariable.Instance.GetGoldValue().GetMaxValue(), true);

		// インスタンス取得
		iInnLevel = m_pFacilityBaseClass.GetLevel();
		// Capacity data comes from the inn item's level table, indexed by iLevel; its PramA later
		// becomes m_iCapacityMax. Unlocks are checked against iInnLevel instead.
		m_pFacilityItem = FacilityItemManager.Instance.GetItem(FacilityType.Inn);
		m_pFacilityLevelInfo = FacilityItemManager.Instance.GetLevelInfo(m_pFacilityItem.GetItemID());
		m_pFacilityLevelItem = m_pFacilityLevelInfo.GetItem(iLevel);

		// ユニットリスト生成
		pObj = transform.FindChild("UnitListWindow/UnitList").gameObject;

		// The shared employ counter is kept; _EmploymentProcess adds 1 to it for each recruit.
		m_iEmployNum = iEmployNum;

		// 生産ユニット情報クラスへのポインタ保存
		m_pUnitData = pUnitData;

		// 施設切り替わったときのために生成済みのオブジェクト削除
		for( i = 1; i < m_iButtonNum; i++ )
		{
			// Entries from index 1 on are clones made by an earlier call. Index 0 is the reused
			// template, so it is not destroyed.
			Destroy(m_pItemList[i]);
			Destroy(m_pIconObjectList[i]);
		}
		// A tap icon left from an earlier tutorial opening is removed, so at most one exists.
		if (m_pTutorialTapIcon != null) { Destroy(m_pTutorialTapIcon.gameObject); }
		m_pTutorialTapIcon = null;

		m_pItemList.Clear();
		m_pIconObjectList.Clear();

		// 生産ユニットリストの設定 
		m_iButtonNum = pGlobal.GetUnitDataNum();

		// GetUnitDataNum only decides whether icons are built at all; the count actually looped
		// over comes from _SortUnitList.
		if( 0 < m_iButtonNum )
		{
			// ユニットリストを並び替える
			UnitInfo[] uinfo = _SortUnitList(out m_iButtonNum);

			// オブジェクト生成
			iLock = 0;
			// iLock counts skipped hero types so that UI indices stay contiguous. If sorted entry
			// 2 is a hero, entry 3 gets UI index 2.
			for( i = 0; i < m_iButtonNum; i++ )
			{
				// 表示上のインデックス
				int iUIIndex;
				// ユニットレベル
				int iUnitlevel;

				// ユニット情報取得
				pUInfo = uinfo[i];
				iUnitlevel = CharacterManager.Instance.GetUnitLevel(pUInfo.GetCharacterType());
				// Hero types get no icon in this menu.
				if( CharacterManager.Instance.IsHeroType(pUInfo.GetCharacterType()) )
				{
					iLock++;
					continue;
				}

				iUIIndex = i - iLock;

				// オブジェクト生成
				if( iUIIndex == 0 )
				{
					// The first visible icon reuses the template instead of cloning it.
					pClone = m_pButtonBaseObject;
				}
				else
				{
					pClone = (GameObject)Instantiate (m_pButtonBaseObject);
				}
				pClone.SetActive(true);
				// Names are zero-padded to three digits; for example, UI index 5 becomes item005.
				pClone.name = "item" + iUIIndex.ToString("d3");
				pClone.transform.parent = m_pButtonWindowObj.transform;
				pClone.transform.localPosition = new Vector3(0f, 0f, 0f);
				pClone.transform.localScale = new Vector3(1f, 1f, 1f);
				// ロックフラグ設定
				if(FacilityItemManager.Instance.IsUnlock(iInnLevel, m_pFacilityBaseClass.GetFacilityType(), iUnitlevel, pUInfo.GetCharacterType()))
				{
					// Whether a unit is locked depends on the inn level, the facility type, the
					// unit's level and its character type.
					bLock = false;
				}
				else
				{
					bLock = true;
				}


				// コンポーネント取得
				pButtonItem = (UP_IconItem)pClone.GetComponent("UP_IconItem");

				// リストアイコンを初期化
				pButtonItem.Initialize( iUIIndex, pUInfo.GetCharacterType(), iUnitlevel, bLock );

				// リストに追加
				m_pItemList.Add(pButtonItem);
				m_pIconObjectList.Add(pClone);
			}
			// After the loop, m_iButtonNum counts only non-hero icons and matches
			// m_pItemList.Count. Eight sorted entries with one hero give 7.
			m_iButtonNum = m_iButtonNum - iLock;

			// ユニットリスト横座標の調整
			UIScrollView pScroll = pObj.GetComponent<UIScrollView>();

			// Scrolling is turned on only when there are more than eight icons.
			if( m_iButtonNum <= 8 )
			{
				pScroll.enabled = false;
			}
			else
			{
				pScroll.enabled = true;
			}

			// 生成したオブジェクトを見やすいように並び替える
			UIGrid pGrid = (UIGrid)m_pButtonWindowObj.GetComponent("UIGrid");
			// repositionNow makes NGUI's UIGrid lay out the new children on its next update.
			pGrid.repositionNow = true;
		}


		// 誘致アイテムリストを更新
		for (i = 0; i < m_pUnitPushList.Count; i++)
		{
			UnitProductionItem pItem = m_pUnitPushList[i];
			// All six slots are emptied before they are filled again from the queue.
			pItem.DeleteChara();
		}
		
		// Queue entry i goes to slot i, so this needs no more entries than the six slots.
		j = pUnitData.GetProductionUnitNum();
		for (i = 0; i < j; i++)
		{
			pUnit = m_pUnitData.GetProductionUnit(i);
			// SetIndex keeps each queue entry's index equal to its slot position.
			pUnit.SetIndex(i);
			UnitProductionItem pItem = m_pUnitPushList[i];
			pItem.SetCharacter(pUnit, CharacterManager.Instance.GetUnitLevel(pUnit.GetCharacterType()));
		}

		// キャパシティ計算
		int iCount;
		int iSendUnitCount;
		CharaInfo pChara;
		InnClass pInnClass;
		FacilityItem pFacilityItem;
		FacilityLevelInfo pFacilityLevelInfo;
		FacilityLevelItem pFacilityLevelItem;
		FacilityBaseClass pFacility;
		MapManager pMapManager = MapManager.Instance;

		// The totals start from zero on every Initialize, so counts from an earlier facility do
		// not carry over.
		m_iCapacity = 0;
		m_iAttackerNum = 0;
		m_iAttackerPrevNum = 0;
		m_iAttackerMaxNum = 0;

		pFacilityItem = FacilityItemManager.Instance.GetItem(FacilityType.GuardCamp);
		pFacilityLevelInfo = FacilityItemManager.Instance.GetLevelInfo(pFacilityItem.GetItemID());
		pFacilityLevelItem = pFacilityLevelInfo.GetItem(m_pFacilityBaseClass.GetLevel());
		// The attacker maximum starts with the guard-camp table's PramB at this inn's level. The
		// loop over inns below then adds more.
		m_iAttackerMaxNum = pFacilityLevelItem.GetPramB();

		// Globally employed units count as capacity number times recast size; heroes are skipped.
		iSendUnitCount = pGlobal.GetEmployUnitDataNum();
		for( i = 0; i < iSendUnitCount; i++ )
		{
			pUInfo = pGlobal.GetEmployUnitData(i);
			if( CharacterManager.Instance.IsHeroType(pUInfo.GetCharacterType()) )
			{
				continue;
			}

			pChara = CharacterManager.Instance.GetCharaInfo(pUInfo.GetCharacterType());
			// For example, 3 units with recast size 2 add 6.
			m_iAttackerNum += pUInfo.GetCapacityNum() * pChara.GetRecastSize();
		}

		iCount = pUnitData.GetProductionUnitNum();
		// This inn's own queue counts toward both the attacker total and this inn's used capacity.
		for( i = 0; i < iCount; i++ )
		{
			pUnit = pUnitData.GetProductionUnit(i);
			if( pUnit == null ) { continue; }

			pChara = CharacterManager.Instance.GetCharaInfo(pUnit.GetCharacterType());
			m_iAttackerNum += pUnit.GetCapacityNum() * pChara.GetRecastSize();
			m_iCapacity += pUnit.GetCapacityNum() * pChara.GetRecastSize();
		}

		// Every inn on the map adds to the maximum; inns with making flag 2 are left out of both
		// the maximum and the count.
		iCount = pMapManager.GetFacilityDataCount();
		for( i = 0; i < iCount; i++ )
		{
			// 施設情報取得
			pFacility = pMapManager.GetFacilityData(i);
			if( pFacility == null ) { continue; }
			if( pFacility.GetFacilityType() != FacilityType.Inn) { continue; }
			if( pFacility.GetMakingFlag() == 2 ) { continue; }

			pInnClass = (InnClass)pFacility;
			// The guard-camp level table is reused here, indexed by each inn's level.
			pFacilityLevelItem = pFacilityLevelInfo.GetItem(pFacility.GetLevel());
			m_iAttackerMaxNum += pFacilityLevelItem.GetPramB();
			// This inn's queue was already counted above, so only its maximum is added here.
			if( pFacility == m_pFacilityBaseClass ) { continue; }

			iSendUnitCount = pInnClass.GetUnitData().GetProductionUnitNum();
			for( j = 0; j < iSendUnitCount; j++ )
			{
				pUnit = pInnClass.GetUnitData().GetProductionUnit(j);
				pChara = CharacterManager.Instance.GetCharaInfo(pUnit.GetCharacterType());
				m_iAttackerNum += pUnit.GetCapacityNum() * pChara.GetRecastSize();
			}
		}

		// The previous value is synced so that Update can spot later changes to m_iAttackerNum.
		m_iAttackerPrevNum = m_iAttackerNum;

		// 軍駐屯UI
		_DispCampCapacityNum();

		// The inn's capacity limit is PramA of the level item chosen by iLevel.
		m_iCapacityMax = m_pFacilityLevelItem.GetPramA();

		// 最大UI
		pLabel = transform.FindChild("UnitListWindow/DescWindow/CapacityValue/Max").GetComponent<UILabel>();
		pLabel.text = m_iCapacityMax.ToString();

		pLabel = transform.FindChild("UnitListWindow/DescWindow/CapacityValue/Min").GetComponent<UILabel>();
		// The Min label shows the capacity already used by this inn's queue.
		pLabel.text = m_iCapacity.ToString();

		// クリスタル消費数計算
		int iCrystalNum = 0;
		// タイトル準拠
		m_pCrystalManager.SetParam( 5, 1 );

		// 作成中のユニット生成が終わるまでの時間を取得
		int i_ProductionNum = m_pUnitData.GetProductionUnitNum();
		// The starting crystal cost depends on the complete time of the last queued entry; with an
		// empty queue it stays 0.
		if( 0 < i_ProductionNum )
		{
			ProductionUnitInfo unit_info = m_pUnitData.GetProductionUnit(i_ProductionNum - 1);
			iCrystalNum = m_pCrystalManager.GetCrystalToCompTime(unit_info.GetCompleteTime());
		}

		m_pCrystalNum.text = iCrystalNum.ToString();

		for (i = 0; i < m_pItemList.Count; i++)
		{
			// Each icon gets the remaining inn capacity and the remaining camp room. For example,
			// a maximum of 20 with 12 used passes 8.
			m_pItemList[i]._Update(m_iCapacityMax - m_iCapacity, m_iAttackerMaxNum - m_iAttackerNum);
		}

		// The camp list is built after the totals and the queue are set.
		_SetCampUnitList();

		// チュートリアルタグ表示
		m_pTutorialTapLabel = transform.FindChild("TutorialTapLabel").GetComponent<UILabel>();
		// The tutorial label stays blank unless one of the two recruit steps below is active.
		m_pTutorialTapLabel.text = string.Empty;
		// ナイトの誘致
		if (m_pTutorial.GetNowParam() == TutorialParam.KOYOU_KNIGHT_BTN)
		{
			// The tap icon goes on the first icon, which is the knight in _SortUnitList's order.
			// The label shows 3 as the number of taps left.
			GameObject pAllocObj = (GameObject)Instantiate(Resources.Load("Prefab/UI/TapIcon2D"));
			pAllocObj.name = "TapIcon";
			pAllocObj.transform.parent = m_pItemList[0].transform;
			pAllocObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			pAllocObj.transform.localPosition = new Vector3(48f, -48f, 0f);
			m_pTutorialTapIcon = pAllocObj.GetComponent<TapIcon2D_Manager>();
			m_pTutorialTapLabel.transform.localPosition = new Vector3(-404, 44f, 0f);
			m_pTutorialTapLabel.text = MessageManager.Instance.GetText(Msg.IFO_TUTORIAL_TAP_LABEL, "3");
		}
		// 弓兵の誘致
		else if (m_pTutorial.GetNowParam() == TutorialParam.KOYOU_ARCHER_BTN)
		{
			GameObject pAllocObj = (GameObject)Instantiate(Resources.Load("Prefab/UI/TapIcon2D"));
			pAllocObj.name = "TapIcon";
			// The archer step uses the second icon, next in the sorted order.
			pAllocObj.transform.parent = m_pItemList[1].transform;
			pAllocObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			pAllocObj.transform.localPosition = new Vector3(48f, -48f, 0f);
			m_pTutorialTapIcon = pAllocObj.GetComponent<TapIcon2D_Manager>();
			m_pTutorialTapLabel.transform.localPosition = new Vector3(-293, 44f, 0f);
			m_pTutorialTapLabel.text = MessageManager.Instance.GetText(Msg.IFO_TUTORIAL_TAP_LABEL, "3");
		}
	}

	/** ユニットリストを並び替える */
	private UnitInfo[] _SortUnitList(out int iButtonNum)
	{
		// Builds one array slot per type in the fixed order below. A slot that no global unit
		// matches keeps an empty new UnitInfo. Global entries are read by index 0 to 7, so at
		// least that many global unit entries must exist.
		UnitInfo pUInfo;
		UnitInfo[] pInfo;
		CharacterType[] arrayCTypes ={ 
				CharacterType.PC_KNIGHT,			// ナイト
				CharacterType.PC_ARCHER,			// アーチャー
				CharacterType.PC_GOLEM,				// ゴーレム
				CharacterType.PC_DRAGONAR,			// 盾ドラゴン
				CharacterType.PC_WIZARD,			// 魔法使い
				CharacterType.PC_SUCCUBUS,			// サキュバス
				CharacterType.PC_CARBUNCLE,			// カーバンクル
				CharacterType.PC_FAIRY,				// 妖精
				};
		pInfo = new UnitInfo[arrayCTypes.Length];
		// 初期化
		for (int k = 0; k < pInfo.Length; k++)
		{
			pInfo[k] = new UnitInfo();
		}
		// テーブルを並び替える
		for (int iData = 0; iData < pInfo.Length; iData++)
		{
			// Each global entry is placed at the position of its type in arrayCTypes, whatever
			// order the global data uses.
			pUInfo = GlobalVariable.Instance.GetUnitData(iData);
			for (int j = 0; j < arrayCTypes.Length; j++)
			{
				if (arrayCTypes[j] == pUInfo.GetCharacterType())
				{
					pInfo[j] = pUInfo;
					break;
				}
			}
		}
		// The count returned is always the length of the type table, eight, even if some slots
		// stayed empty.
		iButtonNum = arrayCTypes.Length;
		return pInfo;
	}

	/** 確保ユニットリスト表示（リストを合成して表示する=名前がかぶっている場合はバッファと雇用数を足す） */
	private void _SetCampUnitList()
	{
		// Rebuilds the camp list from scratch, with one icon per character type. Counts are summed
		// from globally employed units, this inn's queue and every other inn's queue.
		GameObject pClone;
		// GameObjectとしてDestroyしないといけない
		for (int i = 0; i < m_iCampUnitNum; i++)
		{
			// Index 0 is the template, so it is only hidden; later entries are clones and are
			// destroyed.
			if (i == 0)
			{
				pClone = m_pCampUnitListObj[i];
				pClone.SetActive(false);
				m_pCampUnitList[i] = null;
			}
			else
			{
				m_pCampUnitList[i] = null;
				Destroy(m_pCampUnitListObj[i]);
			}
		}
		// The counter and both lists are reset together, which keeps their indices aligned while
		// the list is rebuilt.
		m_iCampUnitNum = 0;
		m_pCampUnitList.Clear();
		m_pCampUnitListObj.Clear();

		// Pass 0 reads employed units, pass 1 reads this inn's queue, and each later pass reads
		// the queue of one other inn.
		bool bLoop = true;
		int iListCnt = 0;
		int iKeyCnt = 0;
		int eLevel = 0;
		int iAdd;
		UP_IconItem pFoundItem;
		EmploymentUnitInfo pEmployInfo;
		ProductionUnitInfo pProductionInfo;
		UnitProduceData pInnProductionData = null;
		CharacterType eType;
		UIScrollView pScrollView;
		UIGrid pGrid;
		// まずは雇用ユニットリストを確保済みリストに合成していく
		int innCount = 0;
		while (bLoop)
		{
			bool bBreak = true;
			int iKeyNum;
			if (iListCnt == 0)
			{
				// Each employed unit counts as one.
				iKeyNum = m_pGlobalMng.GetEmploymentUnitCount();
			}
			else if (iListCnt == 1)
			{
				iKeyNum = m_pUnitData.GetProductionUnitNum();
			}
			else
			{
				// Each later pass searches onward from innCount for the next inn other than this
				// one. If none is found, pInnProductionData stays null, every inner iteration is
				// skipped, and bBreak ends the loop.
				pInnProductionData = null;
				iKeyNum = MapManager.Instance.GetFacilityDataCount();
				for (int i = innCount; i < iKeyNum; i++)
				{
					FacilityBaseClass pFacilityBase = MapManager.Instance.GetFacilityData(i);
					if (pFacilityBase == null) { continue; }
					if (pFacilityBase == m_pFacilityBaseClass) { continue; }
					if (pFacilityBase.GetFacilityType() != FacilityType.Inn) { continue; }
					InnClass pInn = (InnClass)pFacilityBase;
					pInnProductionData = pInn.GetUnitData();
					iKeyNum = pInnProductionData.GetProductionUnitNum();
					bBreak = false;
					// The search resumes after this inn on the next pass.
					innCount = i + 1;
					break;
				}
			}
			for (int i = 0; i < iKeyNum; i++)
			{
				if (iListCnt == 0)
				{
					pEmployInfo = m_pGlobalMng.GetEmploymentUnit(i);
					eType = pEmployInfo.GetCharacterType();
					eLevel = CharacterManager.Instance.GetUnitLevel(eType);
					iAdd = 1;
				}
				else if (iListCnt == 1)
				{
					pProductionInfo = m_pUnitData.GetProductionUnit(i);
					eType = pProductionInfo.GetCharacterType();
					eLevel = CharacterManager.Instance.GetUnitLevel(eType);
					// Queue entries add their capacity number instead of one.
					iAdd = pProductionInfo.GetCapacityNum();
				}
				else
				{
					if (pInnProductionData == null) { continue; }
					eType = pInnProductionData.GetProductionUnit(i).GetCharacterType();
					eLevel = CharacterManager.Instance.GetUnitLevel(eType);
					iAdd = pInnProductionData.GetProductionUnit(i).GetCapacityNum();
				}
				// キャラタイプが一緒のものを検索する
				pFoundItem = null;
				// Types are merged, so each character type appears once and its counts are added
				// together.
				for (int j = 0; j < m_pCampUnitList.Count; j++)
				{
					if (m_pCampUnitList[j].GetCharacterType() == eType)
					{
						pFoundItem = m_pCampUnitList[j];
						break;
					}
				}
				if (pFoundItem == null)
				{
					// The template is reused only when nothing has been created yet and this is
					// the first item of the current pass.
					if (i == 0 && m_iCampUnitNum == 0)
					{
						pClone = m_pCampUnitItemBase;
					}
					else
					{
						pClone = (GameObject)Instantiate(m_pCampUnitItemBase);
					}
					pClone.SetActive(true);
					// Clone names use the running count, for example item002 for the third type.
					pClone.name = "item" + m_iCampUnitNum.ToString("d3");
					pClone.transform.parent = transform.FindChild("UnitListWindow/DescWindow/CampWindow/UnitList/Grid").gameObject.transform;
					pClone.transform.localPosition = new Vector3(0f, 0f, 0f);
					pClone.transform.localScale = new Vector3(1f, 1f, 1f);
					UP_IconItem pButtonItem = (UP_IconItem)pClone.GetComponent("UP_IconItem");
					// The icon starts with the count of this first source; later sources of the
					// same type add through AddLabel.
					pButtonItem.Initialize(iAdd, eLevel, eType);
					m_pCampUnitList.Add(pButtonItem);
					m_pCampUnitListObj.Add(pClone);
					m_iCampUnitNum++;
				}
				else
				{
					// 見つかった場合は足し算してラベル更新
					pFoundItem.AddLabel(iAdd);
				}
				iKeyCnt++;
			}
			// The loop ends only at pass 2 or later, when no further inn is found. With two other
			// inns, passes 0 to 4 run and pass 4 finds none.
			if (1 < iListCnt && bBreak)
			{
				bLoop = false;
			}
			iListCnt++;
		}
		pScrollView = transform.FindChild("UnitListWindow/DescWindow/CampWindow/UnitList").GetComponent<UIScrollView>();
		// Scrolling is turned on once there are five or more camp icons.
		if (m_iCampUnitNum < 5)
		{
			// スクロール禁止
			pScrollView.enabled = false;
		}
		else
		{
			// スクロール許可
			pScrollView.enabled = true;
		}
		// リストのオブジェクト群を並び替える
		pGrid = (UIGrid)transform.FindChild("UnitListWindow/DescWindow/CampWindow/UnitList/Grid").GetComponent("UIGrid");
		// The camp grid lays out its rebuilt children on its next update.
		pGrid.repositionNow = true;
	}

	/** 更新処理 */
	void Update()
	{
		// 施設チュートリアル中なら
		if (m_pTutorial.GetNowParam() == TutorialParam.KOYOU_KNIGHT_BTN ||
			m_pTutorial.GetNowParam() == TutorialParam.KOYOU_KNIGHT_CRYSTAL_BTN ||
			m_pTutorial.GetNowParam() == TutorialParam.KOYOU_KNIGHT_DIALOG_YES_BTN ||
			m_pTutorial.GetNowParam() == TutorialParam.KOYOU_ARCHER_BTN ||
			m_pTutorial.GetNowParam() == TutorialParam.KOYOU_ARCHER_CRYSTAL_BTN ||
			m_pTutorial.GetNowParam() == TutorialParam.KOYOU_ARCHER_DIALOG_YES_BTN)
		{
			// During the six recruit tutorial steps, the unit type being taught is the knight
			// unless an archer step is active.
			CharacterType tutorialType = CharacterType.PC_KNIGHT;
			if (m_pTutorial.GetNowParam() == TutorialParam.KOYOU_ARCHER_BTN ||
				m_pTutorial.GetNowParam() == TutorialParam.KOYOU_ARCHER_CRYSTAL_BTN ||
				m_pTutorial.GetNowParam() == TutorialParam.KOYOU_ARCHER_DIALOG_YES_BTN)
			{
				tutorialType = CharacterType.PC_ARCHER;
			}
			// When three of the taught type are employed, the save data is synced, the menu
			// closes, and the tutorial moves to a set step and advances.
			if( m_pGlobalMng.GetEmploymentUnitCount( tutorialType, false ) >= 3 )
			{
				// 延長分の情報を更新したいので送信処理を行う
				FacilityAutoUpload.Instance.AddSyncUnitSaveData();
				// The data is queued and then sent in one call.
				FacilityAutoUpload.Instance.AddSyncData(SYNC_DATA_TYPE.UPDATE, m_pFacilityBaseClass.GetBlockPos(), m_pFacilityBaseClass);
				FacilityAutoUpload.Instance.SendAllData();

				m_bClose = true;
				m_eDialogMode = DialogMode.None;
				GlobalVariable.Instance.CloseDialog();
				m_pTutorial.YajirushiOff();
				if (tutorialType == CharacterType.PC_KNIGHT)
				{
					m_pTutorial.SetStep(243);
				}
				else if (tutorialType == CharacterType.PC_ARCHER)
				{
					m_pTutorial.SetStep(19);
				}
				m_pTutorial.NextStep();
			}
		}

		// ダイアログ表示中なら以下処理は動かさない
		if (m_eDialogMode != DialogMode.None)
		{
			// While a dialog is open, only the dialog is handled, and the method returns before
			// any input or display updates.
			DialogBoxManager pDlg = m_pGlobalMng.GetDialogBoxManager();
			switch (m_eDialogMode)
			{
			// 確認中
			case DialogMode.Confirmation:
				// In the tutorial's dialog steps, a close without OK is cancelled by clearing the
				// dialog's flags, so the mode stays Confirmation.
				if (m_pTutorial.GetNowParam() == TutorialParam.KOYOU_KNIGHT_DIALOG_YES_BTN ||
					m_pTutorial.GetNowParam() == TutorialParam.KOYOU_ARCHER_DIALOG_YES_BTN)
				{
					if (pDlg.IsClose() && !pDlg.IsOk())
					{
						pDlg.AllFlagOff();
					}
				}
				if (pDlg.IsOk())
				{
					// With m_bUnlockDialog set, OK only closes the dialog and spends nothing.
					if (m_bUnlockDialog)
					{
						m_bUnlockDialog = false;
						m_eDialogMode = DialogMode.None;
						GlobalVariable.Instance.CloseDialog();
					}
					else
					{
						// クリスタルの残りがあるかどうか
						if(m_pGlobalMng.IsSufficientAssetCost(AssetCostKind.Crystal, m_iCrystalNum))
						{
							// 宿屋クラスへのポインタを保存
							InnClass pInnClass = (InnClass)m_pFacilityBaseClass;

							// m_iCrystalNum is the value the time display last computed, the same
							// number shown in the dialog.
							m_pGlobalMng.UseAssetCost( AssetCostKind.Crystal, m_iCrystalNum, false );

							// The facility's complete date is set to now before SetEmployUnit is
							// called on the inn.
							m_pFacilityBaseClass.SetCompleteDate(m_pGlobalMng.GetNowTime());
							pInnClass.SetEmployUnit();

							// 延長分の情報を更新したいので送信処理を行う
							FacilityAutoUpload.Instance.AddSyncUseCrystal(m_iCrystalNum);
							FacilityAutoUpload.Instance.AddSyncUnitSaveData();
							FacilityAutoUpload.Instance.AddSyncData(SYNC_DATA_TYPE.UPDATE, m_pFacilityBaseClass.GetBlockPos(), m_pFacilityBaseClass);
							FacilityAutoUpload.Instance.SendAllData();

							// The queue is cleared only after the sync data has been queued and
							// sent.
							m_pUnitData.ClearProductionUnitList();
							m_eDialogMode = DialogMode.None;
							GlobalVariable.Instance.CloseDialog();

							// The cost and its label drop to zero because the queue is now empty.
							m_iCrystalNum = 0;
							m_pCrystalNum.text = "0";
						}
						else
						{
							// Without enough crystals, the shop dialog replaces the confirmation
							// and the mode switches to Error.
							pDlg.Initialize(BtnType.ShopBtn,
					                        MessageManager.Instance.GetText(Msg.DLG_GOTO_SHOP_TITLE),
					                        MessageManager.Instance.GetText(Msg.DLG_GOTO_SHOP_MSG),
					                        false, 0, BtnItemType.Crystal, string.Empty);
							m_eDialogMode = DialogMode.Error;
						}
					}
				}
				else if (pDlg.IsClose())
				{
					GlobalVariable.Instance.CloseDialog();

					m_eDialogMode = DialogMode.None;
				}
				break;
			case DialogMode.Error:
				// Choosing the shop sets both flags for the caller to read through IsShop and
				// IsEnd.
				if (pDlg.IsShop())
				{
					m_bGotoShop = true;
					m_bClose = true;
					GlobalVariable.Instance.CloseDialog();
					m_eDialogMode = DialogMode.None;
				}
				else if (pDlg.IsClose())
				{
					GlobalVariable.Instance.CloseDialog();

					m_eDialogMode = DialogMode.None;
				}
				break;
			}
			return;
		}

		// The back key goes through the close-button handler, so the same tutorial blocking
		// applies.
		if( GlobalVariable.Instance.IsPressBackKey() )
		{
			InuOnButtonClick( m_pCloseBtn );
			return;
		}

		// 生産ユニット情報が渡されているか
		if( m_pUnitData != null )
		{
			int i;
			int j = 0;
			bool b = false;
			CharaInfo pCInfo;
			// Entry 0 and slot 0 are the defaults; pItem ends as the last filled slot, or slot 0
			// when the queue is empty.
			ProductionUnitInfo pUnit = m_pUnitData.GetProductionUnit(0);
			UnitProductionItem pItem = m_pUnitPushList[0];

			// せーぶでーたの更新分だけ表示を更新
			if (m_iUnitPushListNum != m_pUnitData.GetProductionUnitNum())
			{
				b = true;
				m_iUnitPushListNum = m_pUnitData.GetProductionUnitNum();
			}

			if (b)
			{
				for (i = 0; i < m_pUnitPushList.Count; i++)
				{
					UnitProductionItem pTmpItem = m_pUnitPushList[i];
					pTmpItem.DeleteChara();
				}

				for (i = 0; i < m_pUnitData.GetProductionUnitNum(); i++)
				{
					pUnit = m_pUnitData.GetProductionUnit(i);
					pUnit.SetIndex(i);
					pItem = m_pUnitPushList[i];
					pItem.SetCharacter(pUnit, CharacterManager.Instance.GetUnitLevel(pUnit.GetCharacterType()));
				}
				// The complete flag is reset on the last filled slot.
				pItem.ResetCompleteFlag();

				_CulcUnitProductTime();
				_CulcUseCrystalNum();
			}

			// キャパチェック
			j = 0;
			// Used capacity is recomputed every frame as the sum of capacity number times recast
			// size.
			for (i = 0; i < m_pUnitData.GetProductionUnitNum(); i++)
			{
				pUnit = m_pUnitData.GetProductionUnit(i);
				pCInfo = CharacterManager.Instance.GetCharaInfo(pUnit.GetCharacterType());
				j += pUnit.GetCapacityNum() * pCInfo.GetRecastSize();
			}

			// キャパシティが更新されていたら更新処理
			if (j != m_iCapacity || m_iAttackerNum != m_iAttackerPrevNum)
			{
				// The icons and the Min label are refreshed only when used capacity or the
				// attacker count changed since the last refresh.
				for (i = 0; i < m_pItemList.Count; i++)
				{
					m_pItemList[i]._Update(m_iCapacityMax - j, m_iAttackerMaxNum - m_iAttackerNum);
				}
				UILabel pLabel = transform.FindChild("UnitListWindow/DescWindow/CapacityValue/Min").GetComponent<UILabel>();
				pLabel.text = j.ToString();
				m_iCapacity = j;
				m_iAttackerPrevNum = m_iAttackerNum;
			}
		}


		// This updates the total-time label and sets m_iCrystalNum every frame, which is the cost
		// the crystal dialog shows.
		_DispUnitProductTime();
		// 入力処理（タッチオンリー）
		if( m_pInputMng.IsTouch() && !m_bInfo && m_eDialogMode == DialogMode.None )
		{
			RaycastHit hit;
			Ray ray;

			// タッチ開始
			if( m_pInputMng.GetState() == InputManager.State.Begin )
			{
				// Every new touch clears the previous selection and timer before the raycast.
				m_pSelectedObject = null;
				m_pSelectedCharaBtn = null;
				m_pSelectedProductionItem = null;
				m_iTouchTimer = 0;
				m_eSelectType = SelectType.None;
				m_vTouchPos = new Vector3(0.0f, 0.0f, 0.0f);
				ray = m_pNguiCamera.ScreenPointToRay( m_pInputMng.GetTouchPos() );

				// レイキャスト
				if( Physics.Raycast(ray, out hit, 100f) )
				{
					// ユニットにあたっているか
		 			for (int i = 0; i < m_pIconObjectList.Count; i++)
					{
						GameObject pHitObject = m_pIconObjectList[i];
						// Only icons whose IsPush is true can be selected.
						if (pHitObject == hit.collider.gameObject && m_pItemList[i].IsPush())
						{
							m_pSelectedObject = pHitObject;
							// 初回押下直後の誘致処理を防ぐためしきい値を半分にしておく
							m_iTouchTimer = m_iTouchOverTime / 2;
							// The button component and the start position are kept for hold and
							// release checks.
							m_pSelectedCharaBtn = m_pSelectedObject.GetComponent<UP_IconItem>();
							m_vTouchPos = m_pInputMng.GetTouchPos();
							m_eSelectType = SelectType.EmployChara;
							// Returning here skips the boost and gold updates for this frame.
							return;
						}
					}
				}
			}
			// タッチ上のまま移動中
			else if( m_pInputMng.GetState() == InputManager.State.Moved )
			{
				// ユニットつかみ中
				if (m_eSelectType == SelectType.PushListChara)
				{
					// The dragged slot follows the finger.
					m_pSelectedProductionItem.SetPosition(m_pInputMng.GetTouchPos());
				}
				else
				{
					ray = m_pNguiCamera.ScreenPointToRay( m_pInputMng.GetTouchPos() );
					// チャージしながらの誘致が可能
					if( Physics.Raycast(ray, out hit, 100f) &&
						m_eSelectType == SelectType.EmployChara &&
						GlobalVariable.Instance.CheckVector3(m_vTouchPos, m_pInputMng.GetTouchPos(), 10.0f) &&
						m_pSelectedObject == hit.collider.gameObject )
					{
						// With a threshold of 10, the first repeat comes 5 move frames after the
						// touch and then every 10 frames. This holds while the finger stays within
						// 10 of its start over the same icon.
						m_iTouchTimer -= 1;
						if (m_iTouchTimer <= 0 && m_pSelectedCharaBtn.IsPush())
						{
							_EmploymentProcess();
							m_iTouchTimer = m_iTouchOverTime;
						}
					}
				}
			}
			// タッチ終了
			else if( m_pInputMng.GetState() == InputManager.State.Ended )
			{
				if (m_eSelectType == SelectType.EmployChara)
				{
					// 指から動いていない（位置は指から10ピクセルの範囲であれば許す）
					if ( GlobalVariable.Instance.CheckVector3(m_vTouchPos, m_pInputMng.GetTouchPos(), 10.0f) &&
						m_pSelectedCharaBtn.IsPush())
					{
						// A release within 10 of the start recruits once. A hold that already
						// recruited also adds this one more on release.
						_EmploymentProcess();
					}
				}
				else if (m_eSelectType == SelectType.PushListChara)
				{
					// The dragged slot returns to its place before the drop target is checked.
					m_pSelectedProductionItem.ResetPos();
					ray = m_pNguiCamera.ScreenPointToRay( m_pInputMng.GetTouchPos() );
					// レイキャスト
					if( Physics.Raycast(ray, out hit, 100f) )
					{
						// 誘致リストのアイテムに当たったか判定
						for (int i = 0; i < m_pUnitPushList.Count; i++)
						{
							UnitProductionItem pHitItem = m_pUnitPushList[i];
							if ((pHitItem.gameObject == hit.collider.gameObject))
							{
								// ターゲットが動かしていた自身だったらスルー
								if (m_pSelectedProductionItem == pHitItem) { continue; }
								// タッチしたのが空白の場合はスルー
								if (pHitItem.GetCharaType() == CharacterType.CHR_NONE) { continue; }
								// A seventh item is reset with index 6 and used as scratch space
								// for the three SwapItem calls, which exchange the dragged and hit
								// slots.
								UnitProductionItem pFreeItem = transform.FindChild("SpecialInfomation/UnitList/item/6").GetComponent<UnitProductionItem>();
								pFreeItem.Initialize(6);
								pFreeItem.SwapItem(pHitItem);
								pHitItem.SwapItem(m_pSelectedProductionItem);
								m_pSelectedProductionItem.SwapItem(pFreeItem);

								// After the swap, the queue data is sorted to follow the slots.
								m_pUnitData.SortProductionUnitList();
								break;
							}
						}
					}
				}
			}
		}

		// 施設の能力による誘致時間の表示更新
		if ((m_pFacilityBaseClass != null))
		{
			InnClass pInnClass = (InnClass)m_pFacilityBaseClass;

			// ブースト中か調べる（わざわざ最初に調べるのも無駄っぽい）
			for (int i = 0; i < m_pUnitPushList.Count; i++)
			{
				UnitProductionItem pTmpItem = m_pUnitPushList[i];
				// The inn's current boost value is pushed to every slot each frame.
				pTmpItem.SetBoostValue(pInnClass.GetBoostValue());
			}
		}

		// The gold slider follows the current gold each frame.
		m_pGoldNumUI.UpdateSlider(GlobalVariable.Instance.GetGoldValue().GetValue());
	}

	/** メニューを閉じるかどうかのチェック */
	public bool IsEnd()
	{
		// Set by the close button, the back key, the shop choice or tutorial completion.
		return m_bClose;
	}
	/** インフォ画面の更新処理に移るかどうかのチェック */
	public bool IsInfo()
	{
		// Set by an info button; SelectReset clears it.
		return m_bInfo;
	}
	/** ショップへ移動するかどうかのチェック */
	public bool IsShop()
	{
		// True only after the shop was chosen from the Error dialog.
		return m_bGotoShop;
	}
	/** 選択したキャラの種類を取得 */
	public CharacterType GetSelectCharaType()
	{
		// The type recorded with the info button press; CHR_NONE after SelectReset.
		return m_eSelectCharaType;
	}
	/** インフォを戻ってきた時の初期化処理 */
	public void SelectReset()
	{
		// Clearing m_bInfo lets Update accept touch input again.
		m_bInfo = false;
		m_eSelectCharaType = CharacterType.CHR_NONE;
	}

	/** すでに生産予約対象のキャラが編成されているか（戻り値＝見つからないときNULL）*/
	private UnitProductionItem _GetProductionItem(CharacterType eType)
	{
		// Returns the first slot holding eType. Recruiting adds to an existing slot of the same
		// type, so one type normally fills at most one slot.
		for (int i = 0; i < m_pUnitPushList.Count; i++)
		{
			UnitProductionItem pUnitProductionItem = m_pUnitPushList[i];
			if (eType == pUnitProductionItem.GetCharaType())
			{
				return pUnitProductionItem;
			}
		}
		return null;
	}

	/** 誘致アイテムから空を探す（戻り値＝見つからないときNULL）*/
	private UnitProductionItem _GetFreeProductionItem()
	{
		// Returns the first slot whose type is CHR_NONE, or null when all six are filled.
		for (int i = 0; i < m_pUnitPushList.Count; i++)
		{
			UnitProductionItem pUnitProductionItem = m_pUnitPushList[i];
			if (CharacterType.CHR_NONE == pUnitProductionItem.GetCharaType())
			{
				return pUnitProductionItem;
			}
		}
		return null;
	}

	/** 誘致アイテムから消去ボタンから探す（戻り値＝見つからないときNULL）*/
	private UnitProductionItem _GetProductionItemFromEraseBtnObj(GameObject pEraseObj)
	{
		for (int i = 0; i < m_pUnitPushList.Count; i++)
		{
			UnitProductionItem pUnitProductionItem = m_pUnitPushList[i];
			// Matches by the erase button object each slot returned in Awake.
			if (pEraseObj == pUnitProductionItem.GetEraseBtn())
			{
				return pUnitProductionItem;
			}
		}
		return null;
	}

	/** 誘致アイテムから自身を探し、配列用インデックスを取得 */
	private int _GetProductionItemIndex(UnitProductionItem pObj)
	{
		for (int i = 0; i < m_pUnitPushList.Count; i++)
		{
			UnitProductionItem pUnitProductionItem = m_pUnitPushList[i];
			if (pObj == pUnitProductionItem)
			{
				return i;
			}
		}
		// A slot that is not found gives 0, the same as the first slot.
		return 0;
	}

	/** 雇用処理 */
	private void _EmploymentProcess()
	{
		UnitProductionItem pPItem;
		UP_IconItem				pBtn;
		GlobalVariable pGlobal = GlobalVariable.Instance;

		// IsPush is checked again because the hold timer and the release can both call this
		// method.
		if (!m_pSelectedCharaBtn.IsPush())
		{
			return;
		}
		// The icon's index is its UI index from Initialize, which is its position in m_pItemList.
		pBtn = m_pItemList[m_pSelectedCharaBtn.GetIndex()];
		if (pBtn != null)
		{
			bool bCost = false;
			bool bCap = false;
			// bOverlap stays true when the type is not yet in the camp list, which forces a
			// rebuild below.
			bool bOverlap = true;

			CharacterType eCtype = pBtn.GetCharacterType();
			CharaInfo pCInfo = CharacterManager.Instance.GetCharaInfo(eCtype);
			int iUnitLevel = CharacterManager.Instance.GetUnitLevel(eCtype);
			// まずは条件から確認	
			AssetCostKind eCostKind;
			int iCostNum;
			// コストチェック
			eCostKind = pCInfo.GetCostKind(iUnitLevel);
			// Cost kind and amount depend on the unit's current level.
			iCostNum = pCInfo.GetCostNum(iUnitLevel);

			// 誘致クリスタルを処理中かどうか
			if (m_pTutorial.GetNowParam() == TutorialParam.KOYOU_KNIGHT_CRYSTAL_BTN ||
				m_pTutorial.GetNowParam() == TutorialParam.KOYOU_ARCHER_CRYSTAL_BTN)
			{
				// During a crystal-button tutorial step, no recruiting happens.
				return;
			}

			// 誘致ユニット止める
			if (m_pTutorial.GetNowParam() == TutorialParam.KOYOU_KNIGHT_BTN)
			{
				// During a recruit tutorial step, only the taught type can be recruited.
				if (eCtype != CharacterType.PC_KNIGHT)
				{
					return;
				}
			}
			else if (m_pTutorial.GetNowParam() == TutorialParam.KOYOU_ARCHER_BTN)
			{
				if (eCtype != CharacterType.PC_ARCHER)
				{
					return;
				}
			}

			// お金の残りは足りているかどうか
			if (GlobalVariable.Instance.IsSufficientAssetCost(eCostKind, iCostNum))
			{
				// Nothing is charged or queued unless the cost can be paid.
				bCost = true;
			}

			// キャパシティは許容されているか
			bCap = true;

			// bCap is always true here, so only the cost decides.
			if (bCost && bCap)
			{
				// A type already queued adds to its slot; otherwise the first empty slot is used.
				// With all six full, nothing is charged.
				pPItem = _GetProductionItem(eCtype);
				if (pPItem == null)
				{
					pPItem = _GetFreeProductionItem();
					// 空きがないやんけ
					if (pPItem == null)
					{
						return;
					}
					// 見つからなかったので追加
					pPItem.SetCharacter(eCtype, 0);
					// A new queue entry is made from the slot's unit info, with its index set to
					// the slot position and its timing starting now.
					ProductionUnitInfo pUnit = m_pUnitData.AddEmployUnit(pPItem.GetUnitInfo());
					pUnit.SetIndex(_GetProductionItemIndex(pPItem));
					pUnit.SetLastUpdateTime(GlobalVariable.Instance.GetNowTime());
				}
				// The slot count and the shared employ counter each go up by one per recruit.
				pPItem.AddCharaNum();
				m_iEmployNum.AddValue(1);
				// 見つかったら雇用ユニットリストをリフレッシュ
				for (int i = 0; i < m_pCampUnitList.Count; i++)
				{
					// An existing camp icon for this type gets one more.
					if (m_pCampUnitList[i].GetCharacterType() == eCtype)
					{
						m_pCampUnitList[i].AddLabel(1);
						bOverlap = false;
						break;
					}
				}
				if (bOverlap)
				{
					// A type new to the camp list needs a full rebuild to get its icon.
					_SetCampUnitList();
				}
				// お金を削減
				GlobalVariable.Instance.UseAssetCost(eCostKind, iCostNum, false);

				// 所持金UIを更新
				FacilityAutoUpload.Instance.AddSyncPlayerSaveData();
				// The player and facility data are queued for sync here but not sent.
				FacilityAutoUpload.Instance.AddSyncData(SYNC_DATA_TYPE.UPDATE, m_pFacilityBaseClass.GetBlockPos(), m_pFacilityBaseClass);

				// 終了時間再計算
				_CulcUnitProductTime();

				// The attacker count grows by the unit's recast size. Update then sees the change
				// from the previous value and refreshes the icons.
				m_iAttackerNum += pCInfo.GetRecastSize();
				_DispCampCapacityNum();

				// チュートリアル時の誘致ユニットタップ数処理
				int iNum = 0;
				if (m_pTutorial.GetNowParam() == TutorialParam.KOYOU_KNIGHT_BTN)
				{
					pPItem = _GetProductionItem(CharacterType.PC_KNIGHT);
					if (pPItem != null)
					{
						// The label shows the taps still needed; a slot holding 2 knights shows 1.
						iNum = pPItem.GetCharaNum();
					}
					m_pTutorialTapLabel.text = MessageManager.Instance.GetText(Msg.IFO_TUTORIAL_TAP_LABEL, (3 - iNum).ToString());
					// Knights already employed count too, so the tutorial can advance before three
					// are queued.
					if (iNum + m_pGlobalMng.GetEmploymentUnitCount( CharacterType.PC_KNIGHT, false ) >= 3)
					{
						m_pTutorial.NextStep();
						m_pTutorialTapLabel.text = string.Empty;
						// The tap icon is removed once the step is done.
						Destroy(m_pTutorialTapIcon.gameObject);
						m_pTutorialTapIcon = null;
					}
				}
				else if (m_pTutorial.GetNowParam() == TutorialParam.KOYOU_ARCHER_BTN)
				{
					pPItem = _GetProductionItem(CharacterType.PC_ARCHER);
					if (pPItem != null)
					{
						iNum = pPItem.GetCharaNum();
					}
					m_pTutorialTapLabel.text = MessageManager.Instance.GetText(Msg.IFO_TUTORIAL_TAP_LABEL, (3 - iNum).ToString());
					if (iNum + m_pGlobalMng.GetEmploymentUnitCount( CharacterType.PC_ARCHER, false ) >= 3)
					{
						m_pTutorial.NextStep();
						m_pTutorialTapLabel.text = string.Empty;
						Destroy(m_pTutorialTapIcon.gameObject);
						m_pTutorialTapIcon = null;
					}
				}

				// サウンド再生
				SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);
			}
		}
	}

	/** ボタン押下時に呼び出される */
	public void InuOnButtonClick( GameObject obj )
	{
		// 施設チュートリアル中だと落ちる前に誘致をしていたこともあるので
		// ダイアログが出ているときは無視
		if (m_eDialogMode != DialogMode.None)
		{
			// All clicks are ignored while a dialog is open.
			return;
		}

		// 閉じるボタン
		if( obj == m_pCloseBtn )
		{
			// 施設チュートリアル中なら
			if (m_pTutorial.GetNowParam() == TutorialParam.KOYOU_KNIGHT_BTN ||
				m_pTutorial.GetNowParam() == TutorialParam.KOYOU_KNIGHT_CRYSTAL_BTN ||
				m_pTutorial.GetNowParam() == TutorialParam.KOYOU_ARCHER_BTN ||
				m_pTutorial.GetNowParam() == TutorialParam.KOYOU_ARCHER_CRYSTAL_BTN)
			{
				// The close button does nothing during the recruit and crystal tutorial steps.
				return;
			}
			m_bClose = true;
			SoundManager.Instance.PlaySE(SE_LIST.SYS_CANCEL, false);
		}
		// キャラクタの生産タイマーを切る
		else if( obj == m_pCrystalBtnObj )
		{
			// The crystal button does nothing with an empty queue.
			if (m_pUnitData.GetProductionUnitNum() <= 0) { return; }
			MessageManager pMsg = MessageManager.Instance;
			// チュートリアル処理中のキャラ選択などはやらない
			if( m_pTutorial.IsProcess() && 
				m_pTutorial.GetNowParam() != TutorialParam.KOYOU_KNIGHT_CRYSTAL_BTN &&
				m_pTutorial.GetNowParam() != TutorialParam.KOYOU_ARCHER_CRYSTAL_BTN)
			{
				// Other active tutorial processes block the crystal button.
				return;
			}
			// 誘致クリスタルボタン押したらチュートリアルを進める
			if (m_pTutorial.GetNowParam() == TutorialParam.KOYOU_KNIGHT_CRYSTAL_BTN ||
				m_pTutorial.GetNowParam() == TutorialParam.KOYOU_ARCHER_CRYSTAL_BTN)
			{
				m_pTutorial.NextStep();
			}
			SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);
			m_eDialogMode = DialogMode.Confirmation;
			// The dialog shows the crystal cost the time display computed this frame.
			GlobalVariable.Instance.ShowDialog( BtnType.PurchaseBtn, pMsg.GetText(Msg.DLG_FACILITY_SHOTEN_TITLE), pMsg.GetText(Msg.DLG_FACILITY_SHOTEN_MSG, m_iCrystalNum.ToString()), false, string.Empty );
		}
		else
		{
			// 施設チュートリアル中なら
			if (m_pTutorial.GetNowParam() == TutorialParam.KOYOU_KNIGHT_CRYSTAL_BTN ||
				m_pTutorial.GetNowParam() == TutorialParam.KOYOU_ARCHER_CRYSTAL_BTN)
			{
				// During the crystal-button tutorial steps, only the crystal button responds.
				return;
			}
			// 誘致キャラアイテム検索
			// 誘致リストアイテム削除
			GameObject pObjTmp;
			int i;
			// 誘致リスト
			for (i = 0; i < m_iButtonNum; i++)
			{
				// ボタンにタッチしたか
				pObjTmp = m_pIconObjectList[i];
				// A click on an icon itself does nothing here, because recruiting is handled by
				// the touch code in Update.
				if (pObjTmp == obj)
				{
					return;
				}
				// 施設チュートリアル中だとインフォなどはやらない
				if (m_pTutorial.GetNowParam() == TutorialParam.KOYOU_KNIGHT_BTN ||
					m_pTutorial.GetNowParam() == TutorialParam.KOYOU_ARCHER_BTN)
				{
					// Info buttons are skipped during the recruit tutorial steps.
					continue;
				}
				// インフォメーションボタンにタッチしたか
				pObjTmp = pObjTmp.transform.FindChild("InfoBtn").gameObject;
				// The info button sets the flag and the type for the caller. While m_bInfo is set,
				// Update ignores touches.
				if (pObjTmp == obj)
				{
					m_bInfo = true;
					m_eSelectCharaType = m_pItemList[i].GetCharacterType();
					// サウンド再生
					SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);
					return;
				}
			}

			// 誘致リスト
			for (i = 0; i < m_pUnitPushDelBtnList.Count; i++)
			{
				// Erase button i belongs to slot i, because both lists were filled together in
				// Awake.
				if (obj == m_pUnitPushDelBtnList[i])
				{
					m_eSelectType = SelectType.None;
					// 移動させてたやつを戻し中
					if (m_pSelectedProductionItem != null)
					{
						m_pSelectedProductionItem.ResetPos();
					}
					UnitProductionItem pItem = _GetProductionItemFromEraseBtnObj(obj);
					if (pItem != null)
					{
						// 空ならスルー
						if (pItem.GetCharaType() != CharacterType.CHR_NONE)
						{
							// キャラ削除処理
							CharacterType eType = pItem.GetCharaType();
							CharaInfo pCInfo = CharacterManager.Instance.GetCharaInfo(eType);
							int iUnitLevel = CharacterManager.Instance.GetUnitLevel(eType);
							AssetCostKind eCostKind = CharacterManager.Instance.GetCharaInfo(eType).GetCostKind(iUnitLevel);
							int iCostNum = CharacterManager.Instance.GetCharaInfo(eType).GetCostNum(iUnitLevel);
							// One unit's cost is refunded at the unit's current level.
							GlobalVariable.Instance.AddAssetCost(eCostKind, iCostNum);

							// 所持金UIを更新
							FacilityAutoUpload.Instance.AddSyncPlayerSaveData();
							FacilityAutoUpload.Instance.AddSyncData(SYNC_DATA_TYPE.UPDATE, m_pFacilityBaseClass.GetBlockPos(), m_pFacilityBaseClass);

							// The attacker count drops by one unit's recast size, the reverse of
							// recruiting.
							m_iAttackerNum -= pCInfo.GetRecastSize();
							_DispCampCapacityNum();
							pItem.SubCharaNum();
							UnitProductionItem pTmpItem;
							UnitProductionItem pNextItem;
							// When the slot's count reaches zero, its queue entry is removed and
							// the later slots shift up.
							if (pItem.GetCharaNum() <= 0)
							{
								// データ移動
								ProductionUnitInfo pProductionUnit = m_pUnitData.GetProductionUnit(pItem.GetCharaType());
								TimeSpan elapsedTimeSpan;
								DateTime nextTimeTmp;

								// この要素の迄の所要時間分以降移動させる
								DateTime establishTime = pProductionUnit.GetCompleteTime();
								// From position i on, each complete time is rebased against the
								// removed entry's complete time. An entry finishing 120 s after it
								// now finishes 120 s from now, and entry i itself finishes now.
								for (int j = i; j < m_pUnitData.GetProductionUnitNum(); j++)
								{
									pProductionUnit = m_pUnitData.GetProductionUnit(j);
									// 経過時間を取得( これを加算させる）
									nextTimeTmp = pProductionUnit.GetCompleteTime();
									elapsedTimeSpan = nextTimeTmp.Subtract(establishTime);
									pProductionUnit.SetCompleteTime(GlobalVariable.Instance.GetNowTime().Add(elapsedTimeSpan));
									pProductionUnit.SetLastUpdateTime(GlobalVariable.Instance.GetNowTime());
								}

								// ほかのアイテムをシフトさせてデータ消去
								for (int j = 0; j < m_pUnitPushList.Count - 1; j++)
								{
									pTmpItem = m_pUnitPushList[j];
									// 消したキャラ取得
									if (pTmpItem.GetCharaType() == CharacterType.CHR_NONE)
									{
										// ここまでシフト
										for (int k = j; k < m_pUnitPushList.Count - 1; k++)
										{
											pTmpItem = m_pUnitPushList[k];
											pNextItem = m_pUnitPushList[k + 1];
											pTmpItem.SwapItem(pNextItem);
										}
										pTmpItem = m_pUnitPushList[m_pUnitPushList.Count - 1];
										pTmpItem.DeleteChara();
									}
								}

								// The entry is found again by type and erased, if it still exists.
								pProductionUnit = m_pUnitData.GetProductionUnit(eType);
								if (pProductionUnit != null)
								{
									m_pUnitData.EraseProductionUnit(pProductionUnit);
								}

								// サウンド再生
								SoundManager.Instance.PlaySE(SE_LIST.SYS_CANCEL, false);
							}

							// 軍駐屯駐屯ユニットリスト更新
							for (int j = 0; j < m_pCampUnitList.Count; j++)
							{
								// The camp count drops by one; at zero, the list is rebuilt so the
								// icon disappears.
								if (m_pCampUnitList[j].GetCharacterType() == eType)
								{
									m_pCampUnitList[j].AddLabel(-1);
									if (m_pCampUnitList[j].GetUnitNum() <= 0)
									{
										_SetCampUnitList();
									}
									break;
								}
							}
							// 終了時間再計算
							_CulcUnitProductTime();
						}
					}
					// The method returns once the matching erase button has been handled.
					return;
				}
			}
		}
	}

	/** バックボタンを押した時の処理 */
	public void OnCloseButtonClick()
	{
		// Goes through the same path as the close button, including the tutorial and dialog
		// checks.
		InuOnButtonClick( m_pCloseBtn);
	}

	/***********************************************************
	 * プライベートメソッド
	 ***********************************************************/
	/** 誘致にかかる時間を計算 */
	private void _CulcUnitProductTime()
	{
		// Rebuilds all complete times. Each entry starts at its last update time, and every entry
		// after the first is made to start when the previous one ends.
		int i;
		int j;
		int iCount;
		CharaInfo pCharaInfo;
		int iLevel;
		ProductionUnitInfo pInfo;
		TimeSpan diffCompTime;
		DateTime preCalcTime = GlobalVariable.Instance.GetNowTime();
		DateTime nextCalcTime = GlobalVariable.Instance.GetNowTime();
					
		// 誘致にかかる時間を全て計算
		iCount = m_pUnitData.GetProductionUnitNum();
		for (j = 0; j < iCount; j++)
		{
			// 生産ユニット情報取得
			pInfo = m_pUnitData.GetProductionUnit(j);
			// 取得したキャラの誘致時間を取得
			pCharaInfo = CharacterManager.Instance.GetCharaInfo(pInfo.GetCharacterType());
			iLevel = CharacterManager.Instance.GetUnitLevel(pInfo.GetCharacterType());

			// ２つ目以降は上書きしない（最初の一つはゲーム内でいじるため）
			if (j >= 1)
			{
				// The first entry keeps its own last update time; later entries are given the
				// previous entry's end.
				pInfo.SetLastUpdateTime(nextCalcTime);
			}
			diffCompTime = new TimeSpan(0L);
			preCalcTime = pInfo.GetLastUpdateTime();
			// 最初のユニットのみコンプリート時間保存
			for (i = 0; i < pInfo.GetCapacityNum(); i++)
			{
				// 施設能力による時間短縮
				long iCreateTime;
				InnClass pInn = (InnClass)m_pFacilityBaseClass;
				// Each unit's time is its level's create time divided by the inn's boost, using
				// whole-number division. For example, 90 s with boost 2 gives 45 s, and boost 4
				// gives 22 s.
				iCreateTime = (long)pCharaInfo.GetLevelItem(iLevel).GetCreateTime().TotalSeconds / pInn.GetBoostValue();

				diffCompTime = diffCompTime.Add(new TimeSpan(0, 0, (int)iCreateTime));
				// The stored complete time is when the first unit of the entry finishes.
				if (i == 0)
				{
					nextCalcTime = preCalcTime.Add(diffCompTime);
					// 保存されるのは一つめだけ
					pInfo.SetCompleteTime(nextCalcTime);
				}
			}
			// The next entry starts after all units of this one. For a start at t with 3 units of
			// 45 s, the complete time is t+45 s and the next start is t+135 s.
			nextCalcTime = preCalcTime.Add(diffCompTime);
		}
	}

	/** 誘致にかかる時間の表示（そのための施設にかかる時間計算）*/
	private void _DispUnitProductTime()
	{
		// Computes the time left for the whole queue and the crystal cost of skipping it, then
		// writes both labels.
		int i;
		int count = 0;
		ProductionUnitInfo info;
		DateTime preCalcTime = GlobalVariable.Instance.GetNowTime();
		DateTime nextCalcTime = GlobalVariable.Instance.GetNowTime();
		string stTime = "00:00";
		Color productColor = new Color(255f, 255f, 255f);
		if( m_pUnitData != null )
		{
			// 誘致にかかる時間を表示
			count = m_pUnitData.GetProductionUnitNum();
			if( count > 0 )
			{
				// コンプリート時間が一つ目の生産となる。
				info = m_pUnitData.GetProductionUnit(0);
				// The total runs from the first entry's last update time plus every unit of every
				// entry, again divided by the boost.
				preCalcTime = info.GetLastUpdateTime();
				nextCalcTime = info.GetCompleteTime();

				// ２回目以降は再計算（しなくてもいいかもしれないけど、念のため）
				TimeSpan diffCompTime = new TimeSpan(0L);
				CharaInfo pCharaInfo;
				int iLevel;
				long iCreateTime;
				InnClass pInn;
				pInn = (InnClass)m_pFacilityBaseClass;

				for (i = 0; i < count; i++)
				{
					info = m_pUnitData.GetProductionUnit(i);
					// 取得したキャラの誘致時間を取得
					pCharaInfo = CharacterManager.Instance.GetCharaInfo(info.GetCharacterType());
					iLevel = CharacterManager.Instance.GetUnitLevel(info.GetCharacterType());
					
					// 施設能力による時間短縮
					iCreateTime = (long)pCharaInfo.GetLevelItem(iLevel).GetCreateTime().TotalSeconds / pInn.GetBoostValue();
					for (int j = 0; j < info.GetCapacityNum(); j++)
					{
						diffCompTime = diffCompTime.Add(new TimeSpan(0, 0, (int)iCreateTime));
					}
				}

				// 所要時間加算
				nextCalcTime = preCalcTime.Add(diffCompTime);

				// 終了時間との差
				TimeSpan elapsedTimeSpan = nextCalcTime.Subtract(GlobalVariable.Instance.GetNowTime());
				// The remaining ticks are turned into a DateTime only to format them, with hours
				// shown only when nonzero. 3725 s shows as 01:02:05 and 125 s as 02:05; with no
				// time left it shows 00:00.
				if (elapsedTimeSpan.Ticks > 0L)
				{
					DateTime dtTmp = new DateTime(elapsedTimeSpan.Ticks);
					string sFormat = "HH:mm:ss";
					if (dtTmp.Hour == 0)
					{
						sFormat = "mm:ss";
					}
					stTime = dtTmp.ToString(sFormat);
				}
				// クリスタル数計算
				m_iCrystalNum = m_pCrystalManager.GetCrystal( elapsedTimeSpan );
			}

			// An empty queue costs zero crystals.
			if( m_pUnitData.GetProductionUnitNum() <= 0 )
			{
				m_iCrystalNum = 0;
			}
		}

		// ブースト中か調べる
		if ((m_pFacilityBaseClass != null))
		{
			// A boosted facility shows the total time in red.
			if (m_pFacilityBaseClass.IsBoost())
			{
				productColor = new Color(255f, 0f, 0f);
			}
		}

		if (m_pAllEmployTime != null)
		{
			m_pAllEmployTime.text = stTime;
			m_pAllEmployTime.color = productColor;
		}

		// The crystal label is rewritten every frame from m_iCrystalNum.
		m_pCrystalNum.text = m_iCrystalNum.ToString();
	}

	/** 誘致にかかるクリスタル数（そのための消費クリスタル数）*/
	private void _CulcUseCrystalNum()
	{
	}

	/** 軍駐屯キャパシティ数を表示反映 */
	private void _DispCampCapacityNum()
	{
		// The camp labels use a reddish orange and turn pure red once the attacker count reaches
		// or passes the maximum.
		Color invaderColor = new Color(255f / 255f, 103f / 255f, 73f / 255f);
		// 最大よりも多かったら色変える
		if (m_iAttackerMaxNum <= m_iAttackerNum)
		{
			invaderColor = new Color(255f / 255f, 0f, 0f);
		}

		// The maximum, the current count and the title text all get the same color.
		UILabel pLabel = transform.FindChild("UnitListWindow/DescWindow/CampWindow/Max").GetComponent<UILabel>();
		pLabel.text = m_iAttackerMaxNum.ToString();
		pLabel.color = invaderColor;

		pLabel = transform.FindChild("UnitListWindow/DescWindow/CampWindow/Num").GetComponent<UILabel>();
		pLabel.text = m_iAttackerNum.ToString();
		pLabel.color = invaderColor;

		pLabel = transform.FindChild("UnitListWindow/DescWindow/CampWindow/Text").GetComponent<UILabel>();
		pLabel.color = invaderColor;

	}
}
