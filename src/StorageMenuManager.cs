/*
 * Builds and runs the storage list outside full edit mode. Awake caches the hidden row template,
 * grid, scroll view, window and edit-mode button, and sets the title. Initialize creates one
 * StorageItemManager row for each non-None entry of the saved storage held by GlobalVariable.
 * Update either waits on the edit-mode confirmation dialog or handles the back key and touch
 * tracking, and InuOnButtonClick records the picked row or opens that dialog. The owner polls
 * IsClose, IsSelect and IsFullEditMode and reads the picked entry through the GetSelect getters,
 * which forward to the row at m_iSelectIndex.
 */
using UnityEngine;
using System.Collections.Generic;

public class StorageMenuManager : MonoBehaviour
{
	private InputManager				m_pInputMng;
	private Camera						m_pNguiCamera;

	private GameObject					m_pItemBase;
	/// <summary>
	/// These two lists run in parallel: index k of each is the same row, and after Initialize
	/// m_iItemNum equals their count.
	/// </summary>
	private List<GameObject>			m_pItemListObj;
	private List<StorageItemManager>	m_pItemList;

	private UIScrollView				m_pScrollView;

	private GameObject					m_pWindowObj;

	private GameObject					m_pListWindow;
	private Vector3						m_vWindowPos;

	private int							m_iItemNum;

	private bool						m_bClose;
	private bool						m_bFullEditMode;
	private bool						m_bSelect        = false;
	private bool						m_bTouchFlag     = false;
	private bool						m_bWindowTouchFlag = false;

	private GameObject					m_pCloseBtn;
	private GameObject					m_pEditModeBtn;

	/// <summary>
	/// Dialog opened by the edit-mode button. While it is non-null, Update only watches the dialog,
	/// and touches on the list are not handled.
	/// </summary>
	private DialogBoxManager			m_pDialog;

	/// <summary>
	/// Position in the row lists of the last picked row. It is -1 until a row is clicked, and every
	/// GetSelect getter indexes with it.
	/// </summary>
	private int							m_iSelectIndex   = -1;

	void Awake()
	{
		m_pInputMng		= InputManager.Instance;
		m_pNguiCamera	= (Camera)GameObject.Find("UI/Camera").GetComponent("Camera");

		m_pItemBase = transform.FindChild("List/Offset/List/Grid/item").gameObject;
		m_pItemBase.SetActive(false);

		m_pScrollView = transform.FindChild("List/Offset/List").GetComponent<UIScrollView>();
		m_pListWindow = transform.FindChild("List/Offset/List/Grid").gameObject;
		m_vWindowPos  = m_pListWindow.GetComponent<UIGrid>().transform.position;

		m_pWindowObj = transform.FindChild("List/Offset/Window").gameObject;

		transform.FindChild("List/Offset/Title").GetComponent<UILabel>().text = MessageManager.Instance.GetText( Msg.IFO_STORAGE_NAME ); 

		m_pEditModeBtn = transform.FindChild("Container/Infomation/OkBtn").gameObject;
		// The edit-mode button starts hidden here; InuOnButtonClick still handles it whenever it
		// is clicked.
		m_pEditModeBtn.SetActive(false);

		m_pItemListObj	= new List<GameObject>();
		m_pItemList		= new List<StorageItemManager>();
	}

	public void Initialize()
	{
		// Tears down the previous rows. Destroy is deferred to the end of the frame, and the lists
		// are then emptied.
		for( int i2 = 0 ; i2 < m_iItemNum ; i2++ )
		{
			GameObject obj			= m_pItemListObj[ i2 ];
			m_pItemList[ i2 ]		= null;
			Destroy( obj );
		}
		m_iItemNum					= 0;
		m_pItemListObj.Clear();
		m_pItemList.Clear();

		// Each row is built directly from one save entry, with no merging of entries.
		for( int i = 0 ; i < GlobalVariable.Instance.GetStorageItemNum() ; i++ )
		{
			StorageSaveItem item	= GlobalVariable.Instance.GetStorageItem( i );

			// None save entries get no row, so the row index can differ from the save index i.
			if( item.GetFacilityType() == FacilityType.None )
			{
				continue;
			}

			GameObject obj			= (GameObject)Instantiate( m_pItemBase );
			obj.SetActive( true );
			// The name and the index both come from the save position. With entries A, None, B,
			// row B sits at position 1 in the lists, yet it is named item002 and reports index 2.
			obj.name				 = "item" + ( i ).ToString( "d3" );
			obj.transform.parent	 = m_pListWindow.gameObject.transform;
			obj.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
			obj.transform.localScale	 = new Vector3( 1.0f, 1.0f, 1.0f );

			StorageItemManager pItem	= (StorageItemManager)obj.GetComponent("StorageItemManager");
			// The row is given the save index i, not its row number.
			pItem.Initialize( i, item );
			m_pItemListObj.Add( obj );
			m_pItemList.Add( pItem );
			m_iItemNum++;
		}

		UIGrid Grid					= (UIGrid)m_pListWindow.GetComponent( "UIGrid" );
		Grid.repositionNow			= true;

		m_pScrollView.enabled		= false;
		// Scrolling is turned on only past eight rows.
		if( m_iItemNum > 8 )
		{
			m_pScrollView.enabled	= true;
		}

		// Resets the poll flags and drops any dialog reference, so a rebuilt list starts with no
		// pending selection, close or edit-mode request.
		m_bClose		= false;
		m_bSelect		= false;
		m_bTouchFlag	= false;
		m_bFullEditMode	= false;

		m_pDialog		= null;
		m_iSelectIndex	= -1;
	}

	// Update is called once per frame
	void Update()
	{
		if( m_pDialog != null )
		{
			// While the dialog is open, IsWindowTouch stays true for the owner.
			m_bWindowTouchFlag	= true;
			if( m_pDialog.IsClose() == true )
			{
				// Only an OK answer sets m_bFullEditMode. Either answer closes the dialog through
				// GlobalVariable and clears the reference, so list input resumes on the next
				// frame.
				if( m_pDialog.IsOk() == true )
				{
					m_bFullEditMode	= true;
				}
				GlobalVariable.Instance.CloseDialog();
				m_pDialog	= null;
			}
		}
		else
		{
			// The back key closes the menu before any touch handling runs in this frame.
			if( GlobalVariable.Instance.IsPressBackKey() == true )
			{
				CloseButtonClick();
				return;
 			}
			_ItemTouchEvent();
		}
	}

	//------------------------------------------------------
	// アイテムのタッチイベント
	//------------------------------------------------------
	private void	_ItemTouchEvent()
	{
		// While a touch is held, a hit within 100 units on the close button or on a row sets
		// m_bTouchFlag. Other hits change nothing.
		if( m_pInputMng.IsTouch() == true )
		{
			Vector3 touchPos	= m_pInputMng.GetTouchPos();
			Ray ray				= m_pNguiCamera.ScreenPointToRay( touchPos );

			RaycastHit hit;
			if( Physics.Raycast( ray, out hit, 100 ) )
			{
				if( transform.FindChild("List/Offset/CloseBtn").gameObject == hit.collider.gameObject )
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
			// On release both touch flags drop, including the window flag set by clicks or by the
			// dialog.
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
	// 編集モードか
	//------------------------------------------------------
	public bool		IsFullEditMode()
	{
		return m_bFullEditMode;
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
		// Returns the save index the row was given in Initialize, not its position in the list.
		// Valid only once a row has been picked, because -1 makes the indexer throw.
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
	// アイテムを選んだ場所の建物の設置した時間を取得
	//------------------------------------------------------
	public System.DateTime		GetSelectFacilityTime()
	{
		// Returns the default DateTime for rows that are not decorations or monuments, and for
		// rows whose computed duration was not positive.
		return	m_pItemList[ m_iSelectIndex ].GetTime();
	}

	//------------------------------------------------------
	// アイテムを選んだ場所のモニュメントの種類を取得
	//------------------------------------------------------
	public MonumentType		GetSelectMonumentType()
	{
		return m_pItemList[ m_iSelectIndex ].GetMonumentType();
	}

	//------------------------------------------------------
	// アイテムを選んだ場所の罠の使用設定を取得
	//------------------------------------------------------
	public bool		IsUse()
	{
		return m_pItemList[ m_iSelectIndex ].IsUse();
	}


	//------------------------------------------------------
	// ボタンをタッチされた場合呼ばれる
	//------------------------------------------------------
	public void	InuOnButtonClick( GameObject obj )
	{
		// The edit-mode button plays the enter sound and opens a SelectBtn dialog. Its answer is
		// read in Update, not here.
		if( m_pEditModeBtn == obj )
		{
			SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER );
			m_pDialog	= GlobalVariable.Instance.ShowDialog( BtnType.SelectBtn, "ストレージ", "トリデ編集モードに切り替えますか？" );
			m_bWindowTouchFlag	= true;
			return;
		}
		// A click on the window background only marks a window touch and selects nothing.
		if( m_pWindowObj == obj )
		{
			m_bWindowTouchFlag	= true;
			return;
		}
		// The clicked object is compared with the rows by identity. Anything else that reaches
		// this point is ignored.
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
		// IsClose.
		m_bClose			= true;
		SoundManager.Instance.PlaySE( SE_LIST.SYS_CANCEL );
	}
}
