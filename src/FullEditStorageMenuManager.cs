/*
 * Builds and runs the storage list shown in full edit mode. Awake caches the hidden row template,
 * grid, scroll view and window. Initialize rebuilds the rows from the editor's facility storage
 * list, and it folds a facility into an existing row when that row's IsContains accepts it. Update
 * raycasts touches against the close button and the rows to keep the touch flags, and
 * InuOnButtonClick records which row was picked. Nothing is pushed to the owner, which polls
 * IsClose, IsSelect and the GetSelect getters; Initialize needs Awake to have run because it uses
 * the lists created there.
 */
using UnityEngine;
using System.Collections.Generic;

public class FullEditStorageMenuManager : MonoBehaviour
{
	private InputManager				m_pInputMng;
	private Camera						m_pNguiCamera;

	/// <summary>
	/// Inactive template row under the grid. Each row is a clone of it, so the template is never in
	/// the row lists and can never be selected.
	/// </summary>
	private GameObject					m_pItemBase;
	/// <summary>
	/// These two lists run in parallel: index k of m_pItemListObj and index k of m_pItemList are
	/// the same row, and after Initialize m_iItemNum equals their count.
	/// </summary>
	private List<GameObject>			m_pItemListObj;
	private List<FullEditStorageItemManager>	m_pItemList;

	private UIScrollView				m_pScrollView;

	private GameObject					m_pWindowObj;

	private GameObject					m_pListWindow;
	private Vector3						m_vWindowPos;

	private int							m_iItemNum;

	private bool						m_bClose;
	private bool						m_bSelect	 = false;
	private bool						m_bTouchFlag = false;
	private bool						m_bWindowTouchFlag = false;
	/// <summary>
	/// Position in m_pItemList of the last picked row. It is -1 until InuOnButtonClick matches a
	/// row, and every GetSelect getter indexes with it.
	/// </summary>
	private int							m_iSelectIndex = -1;

	private List<FacilityBaseClass>		m_pFacilityStorageList;

	void Awake()
	{
		m_pInputMng		= InputManager.Instance;
		m_pNguiCamera	= (Camera)GameObject.Find("UI/Camera").GetComponent("Camera");

		m_pItemBase = transform.FindChild("Offset/List/Grid/item").gameObject;
		m_pItemBase.SetActive(false);

		m_pScrollView = transform.FindChild("Offset/List").GetComponent<UIScrollView>();
		m_pListWindow = transform.FindChild("Offset/List/Grid").gameObject;
		m_vWindowPos  = m_pListWindow.GetComponent<UIGrid>().transform.position;

		m_pWindowObj = transform.FindChild("Offset/Window").gameObject;

		m_pItemListObj	= new List<GameObject>();
		m_pItemList		= new List<FullEditStorageItemManager>();
	}

	public void Initialize( MapFullEditModeProc pEditor )
	{
		// Tears down the rows from the previous call. Destroy is deferred to the end of the frame,
		// so the objects still exist while the lists are cleared below.
		for( int i2 = 0 ; i2 < m_iItemNum ; i2++ )
		{
			GameObject obj			= m_pItemListObj[ i2 ];
			m_pItemList[ i2 ]		= null;
			Destroy( obj );
		}
		m_iItemNum					= 0;
		m_pItemListObj.Clear();
		m_pItemList.Clear();

		m_pFacilityStorageList = pEditor.GetFacilityStorageList();

		int iSum = m_pFacilityStorageList.Count;
		for( int i = 0 ; i < iSum ; i++ )
		{
			FacilityBaseClass pFacility = m_pFacilityStorageList[i];

			// Entries of type None get no row and are never counted in m_iItemNum.
			if( pFacility.GetFacilityType() == FacilityType.None )
			{
				continue;
			}

			// When an existing row reports that it contains the facility, the facility is added to
			// that row and gets no row of its own, so several storage entries can share one row.
			FullEditStorageItemManager pItem = _GetItem(pFacility);
			if( pItem == null )
			{
				GameObject pItemObj			= (GameObject)Instantiate( m_pItemBase );
				pItemObj.SetActive( true );
				// The name uses the storage list index i, not the row number, so skipped or merged
				// entries leave gaps. For example, i = 7 gives item007 even when it is only the
				// third row.
				pItemObj.name				 = "item" + ( i ).ToString( "d3" );
				pItemObj.transform.parent	 = m_pListWindow.gameObject.transform;
				pItemObj.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
				pItemObj.transform.localScale	 = new Vector3( 1.0f, 1.0f, 1.0f );

				pItem						= pItemObj.GetComponent<FullEditStorageItemManager>();
				// The row is given m_iItemNum, which matches its slot in m_pItemList because the
				// object and the manager are appended together just below.
				pItem.Initialize( m_iItemNum, pFacility );
				m_pItemListObj.Add( pItemObj );
				m_pItemList.Add( pItem );
				m_iItemNum++;
			}
			else
			{
				pItem.Add(pFacility);
			}
		}

		UIGrid Grid					= (UIGrid)m_pListWindow.GetComponent( "UIGrid" );
		// Asks UIGrid to lay out the new children, since every clone was placed at the local
		// origin above.
		Grid.repositionNow			= true;

		m_pScrollView.enabled		= false;
		// Scrolling is turned on only past eight rows; with 8 or fewer rows the list stays fixed.
		if( m_iItemNum > 8 )
		{
			m_pScrollView.enabled	= true;
		}

		// Resets the poll flags. m_bWindowTouchFlag is not reset here; _ItemTouchEvent clears it
		// once no touch is held.
		m_bClose		= false;
		m_bSelect		= false;
		m_bTouchFlag	= false;
		m_iSelectIndex	= -1;
	}

	// Update is called once per frame
	void Update()
	{
		_ItemTouchEvent();
	}


	//------------------------------------------------------
	// アイテムのタッチイベント
	//------------------------------------------------------
	private void	_ItemTouchEvent()
	{
		// While a touch is held, a hit within 100 units on the close button or on a row sets
		// m_bTouchFlag. A hit anywhere else leaves the flags unchanged.
		if( m_pInputMng.IsTouch() == true )
		{
			Vector3 touchPos	= m_pInputMng.GetTouchPos();
			Ray ray				= m_pNguiCamera.ScreenPointToRay( touchPos );

			RaycastHit hit;
			if( Physics.Raycast( ray, out hit, 100 ) )
			{
				if( transform.FindChild("Offset/CloseBtn").gameObject == hit.collider.gameObject )
				{
					m_bTouchFlag = true;
					return;
				}
				for( int i = 0; i < m_pItemListObj.Count; i++ )
				{
					GameObject pItem	= m_pItemListObj[i];
					if( pItem == hit.collider.gameObject )
					{
						m_bTouchFlag	= true;
						return;
					}
				}
			}
		}
		else
		{
			// On release both touch flags drop, and the back key is acted on only while nothing is
			// touched.
			m_bTouchFlag		= false;
			m_bWindowTouchFlag	= false;
			if( GlobalVariable.Instance.IsPressBackKey() == true )
			{
				CloseButtonClick();
				return;
			}
		}
	}

	//------------------------------------------------------
	// ウインドウのタッチをしているか
	//------------------------------------------------------
	public bool		IsWindowTouch()
	{
		return m_bWindowTouchFlag;
	}


	//------------------------------------------------------
	// タッチ中か
	//------------------------------------------------------
	public bool		IsTouch()
	{
		return m_bTouchFlag;
	}

	//------------------------------------------------------
	// ウインドウを閉じるか
	//------------------------------------------------------
	public bool		IsClose()
	{
		return m_bClose;
	}

	//------------------------------------------------------
	// アイテムを選んだか
	//------------------------------------------------------
	public bool		IsSelect()
	{
		return m_bSelect;
	}


	//------------------------------------------------------
	// アイテムを選んだかフラグを設定
	//------------------------------------------------------
	public void		SetSelect(bool bFlag)
	{
		m_bSelect	= bFlag;
	}


	//------------------------------------------------------
	// アイテムを選んだ場所のインデックスを取得
	//------------------------------------------------------
	public int		GetSelectFacilityIndex()
	{
		// Valid only after a row has been picked, because with m_iSelectIndex at -1 the list
		// indexer throws.
		return m_pItemList[ m_iSelectIndex ].GetIndex();
	}


	//------------------------------------------------------
	// アイテムを選んだ場所の建物の種類を取得
	//------------------------------------------------------
	public FacilityType		GetSelectFacilityType()
	{
		return m_pItemList[ m_iSelectIndex ].GetFacilityType();
	}


	//------------------------------------------------------
	// アイテムを選んだ場所の建物のレベルを取得
	//------------------------------------------------------
	public int		GetSelectFacilityLevel()
	{
		return	m_pItemList[ m_iSelectIndex ].GetLevel();
	}


	//------------------------------------------------------
	// アイテムを選んだ場所の建物データ取得
	//------------------------------------------------------
	public FacilityBaseClass GetSelectFacility()
	{
		return m_pItemList[ m_iSelectIndex ].GetFacility();
	}


	//------------------------------------------------------
	// ボタンをタッチされた場合呼ばれる
	//------------------------------------------------------
	public void	InuOnButtonClick( GameObject obj )
	{
		// A click on the window background only marks a window touch and selects nothing.
		if( m_pWindowObj == obj )
		{
			m_bWindowTouchFlag	= true;
			return;
		}
		// The clicked object is compared with the rows by identity. An object that is neither the
		// window nor a row is ignored.
		for( int i = 0; i < m_iItemNum; i++ )
		{
			if( obj == m_pItemListObj[i] )
			{
				m_iSelectIndex	= i;
				m_bSelect		= true;
				SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER );
				return;
			}
		}
	}


	//------------------------------------------------------
	// 閉じるボタンが押された
	//------------------------------------------------------
	public void CloseButtonClick()
	{
		// Only raises the flag and plays the cancel sound; closing is left to whoever polls
		// IsClose. Only Initialize clears the flag again.
		m_bClose			= true;
		SoundManager.Instance.PlaySE( SE_LIST.SYS_CANCEL );
	}


	//------------------------------------------------------
	// アイテム取得
	//------------------------------------------------------
	private FullEditStorageItemManager _GetItem(FacilityBaseClass pFacility)
	{
		// Returns the first row whose IsContains accepts the facility. It returns null when no row
		// does, which makes Initialize create a new row.
		for( int i = 0; i < m_pItemList.Count; i++ )
		{
			if( m_pItemList[i].IsContains(pFacility) == true )
			{
				return m_pItemList[i];
			}
		}
		return null;
	}
}
