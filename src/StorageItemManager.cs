/*
 * Drives one row of the storage list. Initialize copies a saved storage entry into the row, writes
 * its rank and count labels, replaces any earlier preview model with a new facility model from
 * MapManager, and decides whether a countdown is shown. Update refreshes that countdown every
 * frame while it is active, and the getters hand the copied values back to the list that owns the
 * row.
 */
using UnityEngine;

public class StorageItemManager : ButtonBaseClass
{
	private UILabel					m_pLevelLabel;
	private UILabel					m_pNumLabel;
	private GameObject				m_pModelObject;
	private GameObject				m_pTimeObj;
	private bool					m_bTimeActive;

	/// <summary>
	/// These fields are copied from the StorageSaveItem in Initialize. m_tTime is set only when the
	/// computed duration ts is positive; otherwise it keeps the default DateTime.
	/// </summary>
	int								m_iIndex;
	FacilityType					m_eType;
	int								m_iLevel;
	int								m_iNum;
	System.DateTime					m_tTime;
	bool							m_bUse;
	MonumentType					m_eMonumentType;

	public void Initialize( int index, StorageSaveItem item )
	{
		float fOffset	 = 0.0f;
		float fScale	 = 1.0f;

		m_iIndex		 = index;
		m_eType			 = item.GetFacilityType();
		m_iLevel		 = item.GetLevel();
		m_iNum			 = item.GetNum();
		m_bUse           = item.IsUse();
		m_eMonumentType  = item.GetMonumentType();

		m_pLevelLabel		= transform.FindChild("Rank").GetComponent<UILabel>();
		m_pNumLabel			= transform.FindChild("Label").GetComponent<UILabel>();

		SetLevelUI();
		SetNumUI();

		// Block types are raised by 120 and shrunk to 0.8, and trap types are only shrunk. Every
		// other type keeps offset 0 and scale 1.
		if( MapManager.Instance.IsBlockType( m_eType ) == true )
		{
			fOffset = 120.0f;
		}
		if( MapManager.Instance.IsFacilityTrapType( m_eType ) == true || MapManager.Instance.IsBlockType( m_eType ) == true )
		{
			fScale = 0.8f;
		}
		// Removes a model left by an earlier Initialize on this row. The new model is named obj
		// below so that this lookup finds it next time.
		if( transform.FindChild("FactoryBase/offset/obj") != null )
		{
			Destroy(transform.FindChild("FactoryBase/offset/obj").gameObject);
		}
		if( m_pModelObject != null )
		{
			Destroy(m_pModelObject);
		}
		GameObject pOffset	= transform.FindChild("FactoryBase/offset").gameObject;
		// For a block this sets the offset node to (0, 120, -10); for other types it sets (0, 0,
		// -10).
		pOffset.transform.localPosition	 = new Vector3( 0.0f, fOffset, -10.0f );

		m_pModelObject						= MapManager.Instance.CreateFacility( 0.0f, 0.0f, m_eType, m_iLevel );
		m_pModelObject.name					= "obj";
		m_pModelObject.transform.parent		= pOffset.transform;
		m_pModelObject.transform.localPosition	= new Vector3( 0.0f, 0.0f, 0.0f );
		m_pModelObject.transform.localScale		= new Vector3( fScale, fScale, fScale );

		// InitInfomationMode is called first, then the saved trap-use flag is applied, and only
		// then does DispTrap run.
		m_pModelObject.GetComponent<FacilityBaseClass>().InitInfomationMode();
		m_pModelObject.GetComponent<FacilityBaseClass>().SetTrapUse( m_bUse );
		m_pModelObject.GetComponent<FacilityBaseClass>().DispTrap();
		if( MapManager.Instance.IsMonument( m_eType ) == true )
		{
			m_pModelObject.GetComponent<MonumentClass>().SetMonumentType( m_eMonumentType );
			m_pModelObject.GetComponent<MonumentClass>().SetMonumentBall();
		}

		// 時間用の設定
		m_pTimeObj		= transform.FindChild("Time").gameObject;
		m_pTimeObj.SetActive( false );
		m_bTimeActive	= false;

		if( MapManager.Instance.IsFacilityDecoType( m_eType ) == true || MapManager.Instance.IsMonument( m_eType ) == true )
		{
			// ts only decides whether a countdown applies. The time actually counted down is the
			// entry's own GetTime.
			System.TimeSpan ts  = new System.TimeSpan();

			if( MapManager.Instance.IsFacilityDecoType( m_eType ) == true )
			{
				if( MapManager.Instance.IsSpDeco( m_eType ) == true )
				{
					SpecialDecoInfo decoInfo	= SpecialDecoManager.Instance.GetSpDecoInfo( m_eType );
					// For special decorations ts is the time left until the entry's stored time.
					// An entry whose stored time has already passed gives a ts that is not
					// positive, so it gets no countdown.
					ts							= item.GetTime().Subtract(GlobalVariable.Instance.GetNowTime()); // 生成すると伸びちゃうので
				}
				else
				{
					DecoEffectInfo decoInfo		= FacilityItemManager.Instance.GetDecoEffectInfo( m_eType );
					DecoEffectItem levelItem	= decoInfo.GetLevelItem( m_iLevel );
					ts							= levelItem.GetTime(); // 生成すると伸びちゃうので
				}
			}
			else if( MapManager.Instance.IsMonument( m_eType ) == true )
			{
				MonumentInfo monumentInfo		= MonumentManager.Instance.GetMonumentInfo( m_eMonumentType );
				ts								= monumentInfo.GetTime(); // 生成すると伸びちゃうので
			}

			// Example: a monument whose info time is 10 minutes and whose stored time is 5 minutes
			// ahead shows the countdown. If its stored time is already past, the Time object stays
			// hidden.
			if( 0<ts.TotalSeconds )
			{
				m_tTime			= item.GetTime();
				if( GlobalVariable.Instance.GetNowTime() < m_tTime )
				{
					m_pTimeObj.SetActive( true );
					m_bTimeActive	= true;
				}
			}
		}
	}

	public void SetLevelUI()
	{
		// Levels are stored from 0 and shown from 1, so an m_iLevel of 2 is shown as rank 3.
		m_pLevelLabel.text = MessageManager.Instance.GetText(Msg.PRO_RANK, (m_iLevel+1).ToString() );
	}

	public void SetNumUI()
	{
		// A count of 3 is shown as ×3.
		m_pNumLabel.text = "×" + m_iNum.ToString();
	}

	//------------------------------------------------------
	// インデックスを返す
	//------------------------------------------------------
	public int		GetIndex()
	{
		return m_iIndex;
	}

	//------------------------------------------------------
	// 施設の種類を返す
	//------------------------------------------------------
	public FacilityType		GetFacilityType()
	{
		return m_eType;
	}

	//------------------------------------------------------
	// レベルを返す
	//------------------------------------------------------
	public int		GetLevel()
	{
		return m_iLevel;
	}

	//------------------------------------------------------
	// 個数を返す
	//------------------------------------------------------
	public int		GetNum()
	{
		return m_iNum;
	}

	//------------------------------------------------------
	// 時間を返す
	//------------------------------------------------------
	public System.DateTime		GetTime()
	{
		return m_tTime;
	}

	//------------------------------------------------------
	// 罠の使用設定を返す
	//------------------------------------------------------
	public bool		IsUse()
	{
		return m_bUse;
	}

	//------------------------------------------------------
	// モニュメントの種類を返す
	//------------------------------------------------------
	public MonumentType		GetMonumentType()
	{
		return m_eMonumentType;
	}

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Once the current time passes m_tTime the span keeps its zero default, so the label shows
		// zero and never a negative time. Nothing here turns m_bTimeActive off.
		if( m_bTimeActive == true )
		{
			 System.TimeSpan timeSpan = new System.TimeSpan();
			 if( GlobalVariable.Instance.GetNowTime() <= m_tTime )
			{
	   		     timeSpan		 		  = m_tTime.Subtract(GlobalVariable.Instance.GetNowTime());
			}
			m_pTimeObj.transform.FindChild("Label").GetComponent<UILabel>().text = GlobalVariable.Instance.GetTimeStr( timeSpan, true, false, false, false, false );
		}
	}
}
