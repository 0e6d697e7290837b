/*
 * Shows a character icon button in two setups. The first Initialize builds an upgrade entry with a
 * level cost, a capacity and a lock, and _Update then enables or grays it against the player's
 * assets and free capacity. The second Initialize builds a plain count display, which AddLabel
 * increases. IsPush reports the button clickable only when it is both enabled and unlocked.
 */
using UnityEngine;

public class UP_IconItem : ButtonBaseClass
{
	private int m_iIndex;
	private CharacterType	m_eCharaType;
	private int				m_iLevel;
	
	private UILabel			m_pLabel;
	private UITexture		m_pTexture;
	private GameObject		m_pGrayObj;

	private int	m_iCost;
	private int	m_iCapacity;
	private AssetCostKind m_eCostType;

	private bool			m_bPush;
	private bool			m_bLock;
	private int				m_iUnitNum;		//個数表示

	//新規データの初期化用
	public void Initialize( int index, CharacterType eCharaType, int iLevel,bool bLockFlag)
	{
		string IconFileName = string.Empty;

		//データ計算
		CharaInfo charaData = CharacterManager.Instance.GetCharaInfo(eCharaType);

		//クラスAwake確保
		_Awake();

		// _Awake has already run by this point; m_bPush starts true and stays so until the first
		// _Update.
		m_iIndex = index;
		m_eCharaType = eCharaType;
		m_iLevel = iLevel;
		m_bPush = true;
		m_bLock = bLockFlag;

		//対象ユニットを区画に入れる際の表示ナンバー
		m_iCapacity = charaData.GetRecastSize();
		//ユニットレベルアップ際のコスト
		m_iCost = charaData.GetLevelItem( m_iLevel).GetCostNum();
		m_eCostType = charaData.GetLevelItem( m_iLevel).GetCostKind();
		
		//アクセス
		m_pLabel = transform.FindChild("Label").GetComponent<UILabel>();
		m_pTexture = transform.FindChild("image").GetComponent<UITexture>();
		m_pGrayObj = transform.FindChild("Gray").gameObject;
		
		//画像の差し替え
		IconFileName = CharacterManager.Instance.CreateIconFileName(m_eCharaType, m_iLevel);
		Texture2D icon = (Texture2D)Resources.Load("design/UI/CharaIcon/" + IconFileName);
		m_pTexture.mainTexture = icon;

		//鍵情報適応
		if( m_bLock == false)
		{
			// Unlocked items hide the gray overlay and show the cost with the gold and belt.
			// Locked items show the overlay with another sprite and a blank label, and IsPush
			// stays false whatever _Update computes.
			m_pGrayObj.SetActive(false);
			m_pGrayObj.GetComponent<UISprite>().spriteName = "plt_0106";
			m_pLabel.text = m_iCost.ToString();
			transform.FindChild("Gold").gameObject.SetActive(true);
			transform.FindChild("Belt").gameObject.SetActive(true);
		}
		else
		{
			m_pGrayObj.SetActive(true);
			m_pGrayObj.GetComponent<UISprite>().spriteName = "plt_0107";
			m_pLabel.text = string.Empty;
			transform.FindChild("Gold").gameObject.SetActive(false);
			transform.FindChild("Belt").gameObject.SetActive(false);
		}
	}

	//セイホウ用 派生型
	public void Initialize( int iNum,int iLevel, CharacterType eType)
	{
		string IconFileName = string.Empty;
		// This setup sets only the type, texture and count; it does not set m_pLabel, cost,
		// capacity, index or lock.
		m_eCharaType = eType;

		//アクセス
		m_pTexture = transform.FindChild("image").GetComponent<UITexture>();

		//画像の差し替え
		IconFileName = CharacterManager.Instance.CreateIconFileName(eType, iLevel);
		Texture2D icon = (Texture2D)Resources.Load("design/UI/CharaIcon/" + IconFileName);
		m_pTexture.mainTexture = icon;


		//情報反映
		m_iUnitNum = iNum;
		transform.FindChild ("Label").GetComponent<UILabel>().text = MessageManager.Instance.GetText(Msg.IFO_PRODUCT_UNIT_NUM , iNum.ToString());
	}

	//個数加算
	public void AddLabel(int iNum)
	{
		// Adds to the running count and rewrites the label: after Initialize with 2, AddLabel(3)
		// shows 5.
		m_iUnitNum += iNum;
		transform.FindChild ("Label").GetComponent<UILabel>().text = MessageManager.Instance.GetText(Msg.IFO_PRODUCT_UNIT_NUM , m_iUnitNum.ToString());

	}

	public int GetUnitNum(){ return m_iUnitNum;}

	public int GetIndex(){ return m_iIndex; }
	public CharacterType GetCharacterType(){return m_eCharaType;}
	public int	GetLevel(){ return m_iLevel;}
	public bool IsPush()
	{ 
		return m_bPush && !m_bLock; 
	}

	//表示色
	public void SetTexColor( Color color)
	{

	}

	//パラメータ更新処理
	public void _Update( int iRestCapacity , int iCampRestCapacity)
	{
		// Unaffordable cost zeroes blue and green, leaving the label red. Both remaining
		// capacities must be at least m_iCapacity: with capacity 3 and only 2 left in either, the
		// item is disabled and grayed. The gray overlay is changed only for unlocked items.
		bool isPush = true;
		bool isGrayFlag = false;
		Color col = new Color(255,255,255);
		
		//足りているか
		if( GlobalVariable.Instance.IsSufficientAssetCost(m_eCostType,m_iCost) == false)
		{
			isPush = false;
			col.b = 0f;
			col.g = 0f;
		}
		m_pLabel.color = col;
		
		//容量足りているか
		if( iRestCapacity < m_iCapacity || iCampRestCapacity < m_iCapacity)
		{
			isPush = false;
			isGrayFlag = true;
		}

		if( m_bLock == false)
		{
			m_pGrayObj.SetActive(isGrayFlag);
		}
		
		//処理反映
		m_bPush = isPush;
	}
	
	void Update () 
	{
		_Update();
	}
}
