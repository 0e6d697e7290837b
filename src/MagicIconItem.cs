/*
 * Shows one magic icon, either as a selectable entry with a mana cost and a capacity check, or as
 * a plain counter. The first Initialize overload loads cost data and the lock state, and _Update
 * then re-checks mana and remaining capacity to decide whether IsPush allows a press. The second
 * overload only shows the icon and a number that AddLabel changes.
 */
using UnityEngine;

public class MagicIconItem : ButtonBaseClass 
{
	int			m_iIndex;
	int			m_iLevel;
	MagicType	m_eMagicType;

	UILabel		m_pLabel;
	UITexture	m_pTexture;

	GameObject	m_pGrayObj;

	int			m_iCost;
	int			m_iCapacity;

	bool		m_bPush;
	bool		m_bLock;

	int			m_iNum;

	/// <summary>
	/// m_iCost is the mana for this magic at m_iLevel, and m_iCapacity is the type's cost, compared
	/// against remaining capacity in _Update. A locked icon shows the gray mask with a different
	/// sprite and an empty label, and hides Mana and Belt.
	/// </summary>
	public void Initialize( int index, int iLevel, MagicType eMagicType, bool bLockFlag )
	{
		m_iIndex		= index;
		m_iLevel		= iLevel;
		m_eMagicType	= eMagicType;

		_Awake();

		m_bPush			= true;
		m_bLock			= bLockFlag;

		MagicManager	pMagicManager = MagicManager.Instance;

		MagicTypeInfo		pMagicTypeInfo		= pMagicManager.GetMagicTypeInfo( m_eMagicType );
		MagicTypeLevelInfo	pMagicTypeLevelInfo = pMagicTypeInfo.GetMagicTypeLevelInfo( m_iLevel );
		m_iCost		= pMagicTypeLevelInfo.GetMana();
		m_iCapacity	= pMagicTypeInfo.GetCost();

		// 画像
		m_pTexture	= transform.FindChild("image").GetComponent<UITexture>();
		m_pLabel	= transform.FindChild("Label").GetComponent<UILabel>();
		m_pGrayObj	= transform.FindChild("Gray").gameObject;

		GameObject	pMana = transform.FindChild("Mana").gameObject;

		string	filename;
		filename = MagicManager.Instance.CreateIconFileName( m_eMagicType, m_iLevel );
		Texture2D pTexture = (Texture2D)Resources.Load("design/UI/MagicIcon/"+filename);
		m_pTexture.mainTexture = pTexture;

		if( !m_bLock )
		{
			m_pGrayObj.SetActive( false );
			m_pGrayObj.GetComponent<UISprite>().spriteName = "plt_0106";
			m_pLabel.text = m_iCost.ToString();

			if( transform.FindChild("Mana") )
			{
				transform.FindChild("Mana").gameObject.SetActive( true );
			}
			transform.FindChild("Belt").gameObject.SetActive( true );
		}
		else
		{
			m_pGrayObj.SetActive( true );
			m_pGrayObj.GetComponent<UISprite>().spriteName = "plt_0107";
			m_pLabel.text = string.Empty;
			transform.FindChild("Mana").gameObject.SetActive( false );
			transform.FindChild("Belt").gameObject.SetActive( false );
		}
	}

	public void Initialize( int index, int iLevel, int iNum, MagicType eMagicType )
	{
		m_iIndex		= index;
		m_iLevel		= iLevel;
		m_iNum			= iNum;
		m_eMagicType	= eMagicType;
			
		// Counter icons are never pushable, because IsPush needs m_bPush.
		m_bPush			= false;
		m_bLock			= false;
			
		// 画像
		m_pTexture	= transform.FindChild("image").GetComponent<UITexture>();
		m_pLabel	= transform.FindChild("Label").GetComponent<UILabel>();
		// 描画数を表示
		string	filename;
		filename = MagicManager.Instance.CreateIconFileName( m_eMagicType, m_iLevel );
		Texture2D pTexture = (Texture2D)Resources.Load("design/UI/MagicIcon/"+filename);
		m_pTexture.mainTexture = pTexture;

		m_pLabel.text = m_iNum.ToString();
	}

	public int GetIndex()
	{
		return m_iIndex;
	}

	// Getter
	public int GetLevel()
	{
		return m_iLevel;
	}

	public MagicType GetMagicType()
	{
		return m_eMagicType;
	}

	public int GetCapacity()
	{
		return m_iCapacity;
	}

	public bool IsPush()
	{
		if( m_bPush && !m_bLock )
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	// Setter
	public void AddLabel( int iNum )
	{
		m_iNum += iNum;
		m_pLabel.text = m_iNum.ToString();
	}

	/// <summary>
	/// Locked icons are left unchanged. When mana is short, the label color loses its blue and
	/// green and pushing is disabled. When iRestCapacity is below m_iCapacity, for example 2 left
	/// against a capacity of 3, pushing is disabled and the gray mask is shown.
	/// </summary>
	public void _Update( int iRestCapacity )
	{
		bool	bPush	= true;
		bool	bLock	= false;

		if( m_bLock )
		{
			return;
		}

		// MPチェック
		Color	pColor = new Color( 255.0f, 255.0f,255.0f );

		if( !GlobalVariable.Instance.IsSufficientAssetCost( AssetCostKind.Mana, m_iCost ) )
		{
			bPush = false;

			pColor.b = 0.0f;
			pColor.g = 0.0f;
		}

		m_pLabel.color = pColor;

		// 枠超え
		if( iRestCapacity < m_iCapacity )
		{
			bPush = false;
			bLock = true;
		}
		
		// グレーマスク設定
		if( !m_bLock )
		{
			m_pGrayObj.SetActive( bLock );
		}

		m_bPush = bPush;
	}


	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
