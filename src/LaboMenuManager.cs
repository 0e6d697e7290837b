/*
 * Drives the lab selection menu. Awake fills the fixed texts and the gold and mana displays, then,
 * for each of two scroll lists (units under "Offense", magic under "Defense"), finds the grid and
 * hides its single "item" template. Initialize rebuilds both lists, cloning the template per entry
 * in a fixed display order and greying entries locked by facility or training level. Update
 * mirrors gold and mana each frame and treats the back key as the close button. InuOnButtonClick
 * records a close, a selection or an info request in flags that the caller polls through IsEnd,
 * IsSelect and IsInfo, reading the chosen icon through GetSelectItem.
 */
using UnityEngine;
using System.Collections.Generic;

public class LaboMenuManager : MonoBehaviour 
{
	/// <summary>
	/// Indexes every per-list array. Unit maps to "Offense" and Magic to "Defense" by position in
	/// pListName, and Max is the number of lists.
	/// </summary>
	private enum BtnType
	{
		Unit,
		Magic,

		Max,
	}

	/// <summary>
	/// Entry count returned by the last sort helper; it is reused for each list in turn.
	/// </summary>
	int		m_iNum;

	/// <summary>
	/// Buttons built so far per list; it always matches the length of that list's
	/// m_pIconObjectList.
	/// </summary>
	int[]	m_iButtonNum;
	/// <summary>
	/// These three flags are raised by InuOnButtonClick and cleared only by Initialize, so they
	/// stay raised until the menu is rebuilt.
	/// </summary>
	bool	m_bSelected;
 	bool	m_bClose;
	bool	m_bInfo;

	GameObject		m_pCloseBtn;
	GameObject[]	m_pButtonWindowObj;
	/// <summary>
	/// Per-list template button. It is used as the first button itself and cloned for every later
	/// one.
	/// </summary>
	GameObject[]	m_pButtonBaseObject;

	UIScrollView[]	m_pScrollViewObj;

	/// <summary>
	/// Buttons per list in build order; entry 0 is the template object itself.
	/// </summary>
	List<GameObject>[]	m_pIconObjectList;
	Vector3[]			m_vInitPos;


	// 選択されたアイテム
	GameObject		m_pSelectedObject;

	// UI表示制御用
	PlateMenuBase	m_pGoldNumUI;
	PlateMenuBase	m_pManaNumUI;

	void Awake()
	{
		MessageManager	pMessageManager = MessageManager.Instance;

		// 閉じる
		m_pCloseBtn = transform.FindChild("Window/CloseBtn").gameObject;

		// タイトル
		UILabel	pTitle = transform.FindChild("Window/Title").GetComponent<UILabel>();
		pTitle.text = pMessageManager.GetText( Msg.LAB_LABO_TITLE );

		UILabel	pMessageTitle = transform.FindChild("MessageWindow/Title").GetComponent<UILabel>();
		pMessageTitle.text = pMessageManager.GetText( Msg.LAB_SELECT );

		// 説明
		UILabel	pMessage = transform.FindChild("Label").GetComponent<UILabel>();
		pMessage.text = pMessageManager.GetText( Msg.LAB_LABO_MESSAGE );

		// UI表示系
		m_pGoldNumUI = transform.FindChild("Window/GoldNumUI").GetComponent<PlateMenuBase>();
		m_pGoldNumUI.InitNumber( GlobalVariable.Instance.GetGoldValue().GetValue(), GlobalVariable.Instance.GetGoldValue().GetMaxValue(), true );

		m_pManaNumUI = transform.FindChild("Window/ManaNumUI").GetComponent<PlateMenuBase>();
		m_pManaNumUI.InitNumber( GlobalVariable.Instance.GetManaValue().GetValue(), GlobalVariable.Instance.GetManaValue().GetMaxValue(), true );

		GameObject	pScrollOffsetObj;

		// ボタンリスト生成
		pScrollOffsetObj = transform.FindChild("Offense/ScrollOffset").gameObject;
		// Both scroll roots are switched off here, and each is switched back on inside the loop
		// below before its children are looked up.
		pScrollOffsetObj.SetActive( false );

		pScrollOffsetObj = transform.FindChild("Defense/ScrollOffset").gameObject;
		pScrollOffsetObj.SetActive( false );

		m_iButtonNum = new int[(int)BtnType.Max];

		m_vInitPos				= new Vector3[(int)BtnType.Max];

		string[]	pListName = { "Offense", "Defense", };

		m_pIconObjectList		= new List<GameObject>[(int)BtnType.Max];
		m_pButtonWindowObj		= new GameObject[(int)BtnType.Max];
		m_pButtonBaseObject		= new GameObject[(int)BtnType.Max];

		m_pScrollViewObj		= new UIScrollView[(int)BtnType.Max];

		for( int j = 0; j < (int)BtnType.Max; j++ )
		{
			m_pIconObjectList[j] = new List<GameObject>(); 

			pScrollOffsetObj = transform.FindChild(pListName[j]+"/ScrollOffset").gameObject;
			pScrollOffsetObj.SetActive( true );

			m_pButtonWindowObj[j] = transform.FindChild(pListName[j]+"/ScrollOffset/ScrollPanel/Grid").gameObject;
			m_pScrollViewObj[j] = transform.FindChild(pListName[j]+"/ScrollOffset/ScrollPanel").gameObject.GetComponent<UIScrollView>();

			m_vInitPos[j] = m_pButtonWindowObj[j].transform.position;

			// The grid's "item" child becomes the template; it stays hidden until Initialize
			// activates it as the first button.
			pScrollOffsetObj = m_pButtonWindowObj[j].transform.FindChild("item").gameObject;
			pScrollOffsetObj.SetActive(false);

			m_pButtonBaseObject[j] = pScrollOffsetObj;
		}
	}

	/// <summary>
	/// Rebuilds both lists from scratch, using iLevel as the training facility level for every
	/// unlock check. It needs Awake to have found the templates first, and it can run again because
	/// clones from the previous build are destroyed.
	/// </summary>
	public void Initialize( int iLevel )
	{
		FacilityBaseClass		pFacility;

		m_bSelected		= false;
		m_bClose		= false;
		m_bInfo			= false;
		m_pSelectedObject = null;

		GlobalVariable	pGlobalVariable = GlobalVariable.Instance;

		UnitInfo		pUnitData = null;
		UnitInfo[]		pSortUnitDataList = null;

		MagicInfo		pMagicInfo = null;
		MagicInfo[]		pSortMagicInfoList = null;
		
		for( int j = 0; j < (int)BtnType.Max; j++ )
		{
			// 施設の最大レベルを求める
			int		iMaxInnLevel = 0;

			if( j == (int)BtnType.Unit )
			{
				for( int i = 0; i < MapManager.Instance.GetFacilityDataCount(); i++ )
				{
					pFacility = MapManager.Instance.GetFacilityData( i );
					
					if( pFacility == null )
					{
						continue;
					}
					
					if( pFacility.GetFacilityType() != FacilityType.Inn )
					{
						continue;
					}
					
					if( iMaxInnLevel < pFacility.GetLevel() )
					{
						iMaxInnLevel = pFacility.GetLevel();
					}
				}

				// ストレージスキャン
				for( int i = 0; i < pGlobalVariable.GetStorageItemNum(); i++ )
				{
					StorageSaveItem	pItem = pGlobalVariable.GetStorageItem( i );
					
					if( pItem == null )
					{
						continue;
					}
					
					if( pItem.GetFacilityType() != FacilityType.Inn )
					{
						continue;
					}
					
					if( iMaxInnLevel < pItem.GetLevel() )
					{
						iMaxInnLevel = pItem.GetLevel();
					}
				}


			}
			else
			{
				for( int i = 0; i < MapManager.Instance.GetFacilityDataCount(); i++ )
				{
					pFacility = MapManager.Instance.GetFacilityData( i );
					
					if( pFacility == null )
					{
						continue;
					}
					
					if( pFacility.GetFacilityType() != FacilityType.MagicLabo )
					{
						continue;
					}
					
					if( iMaxInnLevel < pFacility.GetLevel() )
					{
						iMaxInnLevel = pFacility.GetLevel();
					}
				}

				// ストレージスキャン
				for( int i = 0; i < pGlobalVariable.GetStorageItemNum(); i++ )
				{
					StorageSaveItem	pItem = pGlobalVariable.GetStorageItem( i );
					
					if( pItem == null )
					{
						continue;
					}
					
					if( pItem.GetFacilityType() != FacilityType.MagicLabo )
					{
						continue;
					}
					
					if( iMaxInnLevel < pItem.GetLevel() )
					{
						iMaxInnLevel = pItem.GetLevel();
					}
				}
			}

			UIGrid			pGrid = m_pButtonWindowObj[j].GetComponent<UIGrid>() as UIGrid;

			// 既存のアイテムを破棄
			for( int i = 1; i < m_iButtonNum[j]; i++ )
			{
				GameObject	pTop = m_pIconObjectList[j][i];

				if( pTop != null )
				{
					Destroy( pTop );
				}
				
				m_pIconObjectList[j][i] = null;
			}

			m_pIconObjectList[j].Clear();
			m_iButtonNum[j] = 0;

			if( j == (int)BtnType.Unit )
			{
				// 表示順に並び替え
				pSortUnitDataList = _SortUnitList( out m_iNum );
			}
			else
			{
				pSortMagicInfoList = _SortMagicList( out m_iNum ); 
			}
			
			int	iButtonIndex = 0;

			for( int i = 0; i < m_iNum; i++ )
			{
				if( j == (int)BtnType.Unit )
				{
					pUnitData = pSortUnitDataList[i];

					// Heroes are skipped without using a button slot, so iButtonIndex can end
					// below m_iNum.
					if( CharacterManager.Instance.IsHeroType( pUnitData.GetCharacterType() ) )
					{
						// ヒーローは無視
						continue;
					}
				}
				else
				{
					pMagicInfo = pSortMagicInfoList[i];
				}

				GameObject	pButtonObject;

				// The first shown entry reuses the template and each later one is a clone. For
				// example, three entries give the template renamed item000, then clones item001
				// and item002.
				if( iButtonIndex == 0 )
				{
					pButtonObject = m_pButtonBaseObject[j];
				}
				else
				{
					pButtonObject = (GameObject)Instantiate( m_pButtonBaseObject[j] );
				}

				pButtonObject.SetActive( true );
				pButtonObject.name = "item"+iButtonIndex.ToString( "d3" );
				pButtonObject.transform.parent = m_pButtonWindowObj[j].transform;
				pButtonObject.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );

				// Spreads the buttons slightly along x; the grid repositions them after the loop.
				pButtonObject.transform.localPosition = new Vector3( 0.1f + (iButtonIndex*0.1f), 0.0f, 0.0f );
						
				LB_IconItem	pBtn = pButtonObject.GetComponent<LB_IconItem>();

				if( j == (int)BtnType.Unit )
				{
					// Passes m_iButtonNum[j] before it is incremented, so the icon's index equals
					// its position in m_pIconObjectList.
					pBtn.Initialize( m_iButtonNum[j], pUnitData.GetCharacterType(), CharacterManager.Instance.GetUnitLevel( pUnitData.GetCharacterType() ) );
				}
				else
				{
					pBtn.Initialize( m_iButtonNum[j], pMagicInfo.GetMagicType(), MagicManager.Instance.GetMagicLevel( pMagicInfo.GetMagicType() ) );
				}

				m_pIconObjectList[j].Add( pButtonObject );
				
				m_iButtonNum[j]++;

				iButtonIndex++;

				// 訓練場の解除レベルと、施設の解除レベルを比較
				bool	bUnlockA = true;
				bool	bUnlockB = true;
				int		iLv;
				int		iUnlockLevel = 0;
				
				// 訓練場チェック
				if( j == (int)BtnType.Unit )
				{
					iLv = CharacterManager.Instance.GetUnitLevel( pUnitData.GetCharacterType() );
					// 職業をひも付けして判定
					if( !FacilityItemManager.Instance.IsUnlock( iLevel, FacilityType.Training, iLv, pUnitData.GetCharacterType() ) )
					{
						bUnlockA = false;
						iUnlockLevel = FacilityItemManager.Instance.GetUnlockLevel( FacilityType.Training, iLv, pUnitData.GetCharacterType(), MagicType.None );
					}
					
					if( !FacilityItemManager.Instance.IsUnlock( iMaxInnLevel, FacilityType.Inn, iLv, pUnitData.GetCharacterType() ) )
					{
						bUnlockB = false;		
					}
				}
				else
				{
					iLv = MagicManager.Instance.GetMagicLevel( pMagicInfo.GetMagicType() );

					// 魔法をひも付けして判定
					if( !FacilityItemManager.Instance.IsUnlock( iLevel, FacilityType.Training, iLv, pMagicInfo.GetMagicType() ) )
					{
						bUnlockA = false;
						iUnlockLevel = FacilityItemManager.Instance.GetUnlockLevel( FacilityType.Training, iLv, CharacterType.CHR_NONE, pMagicInfo.GetMagicType() );
					}
					
					if( !FacilityItemManager.Instance.IsUnlock( iMaxInnLevel, pMagicInfo.GetMagicType() ) )
					{
						bUnlockB = false;		
					}
				}

 				// The facility lock takes precedence over the training lock. Both disable pushing,
 				// but only the training case shows the level needed, through SetThinGray.
 				if( !bUnlockB )
 				{
 					// 施設によるロック
 					pBtn.SetPush( false );
 					pBtn.SetDarkGray();
 				}
 				else if( !bUnlockA )
 				{
 					// 訓練場によるロック
 					pBtn.SetPush( false );
 					pBtn.SetThinGray( iUnlockLevel );
 				}
 			}

			UIScrollView	pScrollView;

			if( j == (int)BtnType.Unit )
			{
				pScrollView = transform.FindChild("Offense/ScrollOffset/ScrollPanel").GetComponent<UIScrollView>();
			}
			else
			{
				pScrollView = transform.FindChild("Defense/ScrollOffset/ScrollPanel").GetComponent<UIScrollView>();
			}

			// 六個以下はスクロール無効化
			if( iButtonIndex < 7 )
			{
				pScrollView.enabled = false;
			}
			else
			{
				// スクロール有効化
				pScrollView.enabled = true;
			}
			// Asks the grid to lay out its children again; the loop below then forces each
			// button's local z to 0.
			pGrid.repositionNow = true;

			for( int i = 0; i < m_iButtonNum[j]; i++ )
			{
				GameObject	pButtonObject = m_pIconObjectList[j][i];
				
				Vector3	vWorkLocalPos = pButtonObject.transform.localPosition;
				vWorkLocalPos.z = 0.0f;
				pButtonObject.transform.localPosition = vWorkLocalPos;
			}
		}
	}

	/// <summary>
	/// Fills an array in the fixed order of pSortOrder by matching each unit read from
	/// GlobalVariable on character type. A slot with no match keeps a fresh UnitInfo. iButtonNum is
	/// always the order's length, 8.
	/// </summary>
	private UnitInfo[] _SortUnitList( out int iButtonNum )
	{
		// ユニットボタン生成
		// ユニットのボタンを表示順に並び替え
		CharacterType[]	pSortOrder =
		{
			CharacterType.PC_KNIGHT,
			CharacterType.PC_ARCHER,
			CharacterType.PC_GOLEM,
			CharacterType.PC_DRAGONAR,
			CharacterType.PC_WIZARD,
			CharacterType.PC_SUCCUBUS,
			CharacterType.PC_CARBUNCLE,
			CharacterType.PC_FAIRY,
		};

		UnitInfo[]	pUnitList = new UnitInfo[pSortOrder.Length];

		for( int i = 0; i < pUnitList.Length; i++ )
		{
			pUnitList[i] = new UnitInfo();
		}

		for( int i = 0; i < pUnitList.Length; i++ )
		{
			UnitInfo	pUnitData = GlobalVariable.Instance.GetUnitData( i );

			for( int j = 0; j < pSortOrder.Length; j++ )
			{
				if( pSortOrder[j] == pUnitData.GetCharacterType() )
				{
					// データ代入
					pUnitList[j] = pUnitData;
					break;
				}
			}

		}

		iButtonNum = pSortOrder.Length;

		return pUnitList;
	}

	/// <summary>
	/// Same scheme as _SortUnitList for magic: matched by magic type into pSortOrder's positions,
	/// with unmatched slots left as fresh MagicInfo and iButtonNum fixed at 6.
	/// </summary>
	private MagicInfo[] _SortMagicList( out int iButtonNum )
	{
		// 魔法ボタン生成
		// 魔法のボタンを表示順に並び替え
		MagicType[]	pSortOrder =
		{
			MagicType.Explosion,
			MagicType.Rolling,
			MagicType.Typhoon,
			MagicType.ClockUp,
			MagicType.Fever,
			MagicType.FreshFlash,
		};
		
		MagicInfo[]	pMagicList = new MagicInfo[pSortOrder.Length];
		
		for( int i = 0; i < pMagicList.Length; i++ )
		{
			pMagicList[i] = new MagicInfo();
		}
		
		for( int i = 0; i < pMagicList.Length; i++ )
		{
			MagicInfo	pData = GlobalVariable.Instance.GetMagicData( i );

			for( int j = 0; j < pSortOrder.Length; j++ )
			{
				if( pSortOrder[j] == pData.GetMagicType() )
				{
					// データ代入
					pMagicList[j] = pData;
					break;
				}
			}
		}

		iButtonNum = pSortOrder.Length;

		return pMagicList;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Routes the back key through the close-button path, so it plays the same cancel sound,
		// raises m_bClose and skips the gauge refresh for that frame.
		if( GlobalVariable.Instance.IsPressBackKey() )
		{
			InuOnButtonClick( m_pCloseBtn );
			return;
		}

		// 所持金額とMPの更新
		m_pGoldNumUI.UpdateSlider( GlobalVariable.Instance.GetGoldValue().GetValue() );
		m_pManaNumUI.UpdateSlider( GlobalVariable.Instance.GetManaValue().GetValue() );
	}

	// getter/setter
	public bool IsEnd()
	{
		return m_bClose;
	}

	// getter/setter
	public bool IsSelect()
	{
		return m_bSelected;
	}

	// getter/setter
	public bool IsInfo()
	{
		return m_bInfo;
	}

	/// <summary>
	/// Returns null until a button or an info button has been clicked since the last Initialize.
	/// </summary>
	public LB_IconItem GetSelectItem()
	{
		if( m_pSelectedObject != null )
		{
			return m_pSelectedObject.GetComponent<LB_IconItem>();
		}

		return null;
	}

	/// <summary>
	/// Compares obj with every built button and with its info button. A click on a button that
	/// cannot be pushed returns with no flag changed. A pushable button sets close and select, and
	/// an info button sets close and info; either way the owning button is stored in
	/// m_pSelectedObject.
	/// </summary>
	public void InuOnButtonClick( GameObject obj )
	{
		if(obj == m_pCloseBtn)
		{
			m_bClose = true;
			SoundManager.Instance.PlaySE( SE_LIST.SYS_CANCEL, false );
			return;
		}
		
		// ボタンを総当りで当たり判定
		for( int j = 0; j < (int)BtnType.Max; j++ )
		{
			for( int i = 0; i < m_pIconObjectList[j].Count; i++ )
			{
				GameObject	pButtonObject = m_pIconObjectList[j][i];
				LB_IconItem	pBtn = pButtonObject.GetComponent<LB_IconItem>();

				if( obj == pButtonObject )
				{
					if( !pBtn.IsPush() )
					{
						// ボタン回避
						return;
					}

					m_bClose = true;
					m_bSelected = true;
					
					m_pSelectedObject = obj;
					SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );
					break;
				}
			
				if( obj == pBtn.GetInfoBtnObj() )
				{
					m_bClose = true;
					m_bInfo = true;

					m_pSelectedObject = pButtonObject;
					SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );
					break;
				}
			}
		}
	}

	/// <summary>
	/// Close-button callback; it shares the close handling of InuOnButtonClick.
	/// </summary>
	public void OnCloseButtonClick()
	{
		InuOnButtonClick( m_pCloseBtn );
	}
}
