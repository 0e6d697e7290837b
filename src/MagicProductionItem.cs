/*
 * Displays one slot of a magic production queue: an icon, a count, a time string and an erase
 * button, all backed by a MagicProductionInfo. Initialize finds the child widgets and has to run
 * before the other methods. DataInit empties the slot, SetMagic fills it from existing info or
 * from a bare magic type, and SwapItem takes over another slot's info. Slot 0 shows the last
 * update time and other slots the creation time, while Update watches the count each frame to
 * refresh or hide the time display.
 */
using UnityEngine;

public class MagicProductionItem : MonoBehaviour 
{
	int			m_iIndex;
	
	GameObject	m_pBaseObj;
	UITexture	m_pTexture;
	UILabel		m_pMagicNumString;
	UILabel		m_pTimeString;
	UISprite	m_pTimeWindow;
	UISprite	m_pWindow;
	UISprite	m_pEraseBtn;

	MagicProductionInfo	m_sMagicProductionInfo;
	
	/// <summary>
	/// Count seen on the previous frame; Update redraws the count only when it differs.
	/// </summary>
	int			m_iNumBak;

	public void Initialize( int Index )
	{
		m_iIndex = Index;

		m_pWindow = transform.FindChild("window").GetComponent<UISprite>();

		m_pBaseObj = transform.FindChild("base").gameObject;
		m_pTexture = m_pBaseObj.transform.FindChild("image").GetComponent<UITexture>();
		
		m_pMagicNumString = m_pBaseObj.transform.FindChild("Num").GetComponent<UILabel>();

		m_pTimeString = m_pBaseObj.transform.FindChild("time").GetComponent<UILabel>();
		m_pTimeWindow = m_pBaseObj.transform.FindChild("timeWindow").GetComponent<UISprite>();

		m_pEraseBtn = m_pBaseObj.transform.FindChild("EraseBtn").GetComponent<UISprite>();
	}

	public void DataInit()
	{
		m_sMagicProductionInfo = null;
		
		if( m_pTexture )
		{
			m_pTexture.mainTexture = null;
		}
		
		
		m_pMagicNumString.text = string.Empty;
		m_pTimeString.text = string.Empty;
		
		m_pTimeWindow.enabled = false;
		
		m_pEraseBtn.enabled = false;
	}

	/// <summary>
	/// Always loads the level 1 icon art, whatever the info's level.
	/// </summary>
	public void SetMagic( MagicProductionInfo pInfo )
	{
		MagicType	eType = pInfo.GetMagicType();

		m_sMagicProductionInfo = pInfo;

		string	filename;
		filename = MagicManager.Instance.CreateIconFileName( eType, 1 );
		Texture2D pTexture = (Texture2D)Resources.Load("design/UI/MagicIcon/"+filename);
		m_pTexture.mainTexture = pTexture;
		
		m_pMagicNumString.text = pInfo.GetCapacityNum().ToString();
		
		// 受注中
		m_pTimeString.text = pInfo.GetLastUpdateTimeString();
		if(m_iIndex != 0 )
		{
			// 受注済み
			m_pTimeString.text = pInfo.GetCreateTimeString();
		}
		m_pTimeWindow.enabled = true;
		
		m_pEraseBtn.enabled = true;
	}

	/// <summary>
	/// Starts a new info for the type. The count label stays empty until Update sees a change in
	/// count.
	/// </summary>
	public void SetMagic( MagicType eType )
	{
		MagicType	magicType	= eType;
		
		string	filename;
		filename = MagicManager.Instance.CreateIconFileName( magicType, 1 );
		Texture2D pTexture = (Texture2D)Resources.Load("design/UI/MagicIcon/"+filename);
		m_pTexture.mainTexture = pTexture;
		
		m_pMagicNumString.text = string.Empty;

		m_pTimeString.text = string.Empty;

		m_pTimeWindow.enabled = true;

		m_pEraseBtn.enabled = true;

		m_sMagicProductionInfo = new MagicProductionInfo();
		m_sMagicProductionInfo.Initialize( magicType );

	}



	public int GetMagicNum()
	{
		if( m_sMagicProductionInfo == null )
		{
			return 0;
		}

		return m_sMagicProductionInfo.GetCapacityNum();
	}

	public void AddMagicNum()
	{
		m_sMagicProductionInfo.AddCapacityNum( 1 );
	}

	/// <summary>
	/// Below zero, the slot's texts, time window and erase button are hidden. Otherwise the count
	/// and last update time are redrawn.
	/// </summary>
	public void SubMagicNum()
	{
		m_sMagicProductionInfo.SubCapacityNum( 1 );

		if( m_sMagicProductionInfo.GetCapacityNum() < 0 )
		{
			m_pMagicNumString.text = string.Empty;
			m_pTimeString.text = string.Empty;

			m_pTimeWindow.enabled = false;
			
			m_pEraseBtn.enabled = false;
		}
		else
		{
			m_pMagicNumString.text = m_sMagicProductionInfo.GetCapacityNum().ToString();
			m_pTimeString.text = m_sMagicProductionInfo.GetLastUpdateTimeString();
		}
	}

	public MagicType GetMagicType()
	{
		if( m_sMagicProductionInfo == null )
		{
			return MagicType.None;
		}

		return m_sMagicProductionInfo.GetMagicType();
	}
	
	public Texture2D GetTexture()
	{
		if( m_pTexture == null )
		{
			return null;
		}

		if( m_pTexture.mainTexture == null )
		{
			return null;
		}

		return (Texture2D)m_pTexture.mainTexture;
	}

	public MagicProductionInfo GetProductionInfo()
	{
		return m_sMagicProductionInfo;
	}

	public GameObject GetDelBtnObj()
	{
		return m_pEraseBtn.gameObject;
	}

	/// <summary>
	/// Converts a screen position into the base object's local offset by removing the screen center
	/// and this item's own local position. For example, on an 800x600 screen, vPos (500,400) with
	/// local position (100,0) gives (0,100), and z is set to -10.
	/// </summary>
	public void SetPosition( Vector3 vPos )
	{
		Vector3	vCenter = new Vector3( Screen.width / 2.0f, Screen.height / 2.0f, 0.0f );
		
		// 計算なおし
		Vector3	vWorkPos = vPos - vCenter - gameObject.transform.localPosition;
		vWorkPos.z = -10.0f;
		m_pBaseObj.transform.localPosition = vWorkPos;

	}

	public void ResetPos()
	{
		m_pBaseObj.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
	}

	public int GetCharaNum()
	{
		if( m_sMagicProductionInfo == null )
		{
			return 0;
		}

		return m_sMagicProductionInfo.GetCapacityNum();
	}

	public MagicProductionInfo GetUnitInfo()
	{
		return m_sMagicProductionInfo;
	}

	/// <summary>
	/// The info object becomes shared with item rather than copied, and is re-indexed to this slot.
	/// The texture comes from item's display. With null info, only the texture remains, and the
	/// texts, time window and erase button stay hidden.
	/// </summary>
	public void SwapItem( MagicProductionItem item )
	{
		m_sMagicProductionInfo = item.GetUnitInfo();

		if( m_sMagicProductionInfo != null )
		{
			m_sMagicProductionInfo.SetIndex( m_iIndex );
		}

		m_pTexture.mainTexture = item.GetTexture();
		m_pMagicNumString.text = string.Empty;
		
		m_pTimeString.text = string.Empty;
		
		m_pTimeWindow.enabled = false;
		
		m_pEraseBtn.enabled = false;

		if( m_sMagicProductionInfo != null )
		{
			m_pMagicNumString.text = m_sMagicProductionInfo.GetCapacityNum().ToString();
			
			m_pTimeString.text = m_sMagicProductionInfo.GetLastUpdateTimeString();
			if( m_iIndex != 0 )
			{
				m_pTimeString.text = m_sMagicProductionInfo.GetCreateTimeString();
			}
			m_pTimeWindow.enabled = true;
			
			m_pEraseBtn.enabled = true;
		}

	}

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Skips the redraw when the count is unchanged. A count of zero or below clears the time
		// text and hides its window, once.
		if( m_iNumBak != GetCharaNum() )
		{
			if( 0 < GetCharaNum() )
			{
				m_pTimeString.text = m_sMagicProductionInfo.GetLastUpdateTimeString();
				if( m_iIndex != 0 )
				{
					m_pTimeString.text = m_sMagicProductionInfo.GetCreateTimeString();
				}
				m_pMagicNumString.text = GetCharaNum().ToString();
			}
			else if( m_pTimeWindow != null )
			{
				if( m_pTimeWindow.enabled )
				{
					m_pTimeString.text = string.Empty;
					
					m_pTimeWindow.enabled = false;
				}
			}

			m_iNumBak = GetCharaNum();
		}
		
		


		// Refreshes the time text every frame while the count is positive.
		if( 0 < GetCharaNum() )
		{
			m_pTimeString.text = m_sMagicProductionInfo.GetLastUpdateTimeString();
			if( m_iIndex != 0 )
			{
				m_pTimeString.text = m_sMagicProductionInfo.GetCreateTimeString();
			}
		}
	}

}
