/*
 * Builds and refreshes one icon in the lab's training list, for either a character or a magic type
 * at a given level. Each Initialize overload resets which children are shown and loads the icon
 * texture from Resources. It then checks whether the next level has reached the training
 * facility's unlock ceiling, and fills the label with the next level's cost, coloured by whether
 * the player can afford it. Callers can then grey the icon out, toggle the push flag, or overwrite
 * the label. Those later calls use objects cached by Initialize, so Initialize must run first.
 */
using UnityEngine;

/// <summary>
/// ラボキャラアイコンクラス.
/// </summary>
public class LB_IconItem : ButtonBaseClass
{
	/// <summary>
	/// アイコンにインデックスをセット.
	/// </summary>
	private int	m_iIndex;

	/// <summary>
	/// キャラクタータイプ.
	/// </summary>
	private CharacterType	m_eCharaType;

	/// <summary>
	/// マジックタイプ
	/// </summary>
	private MagicType		m_eMagicType;

	/// <summary>
	/// ラボで現在表示しているレベル.
	/// </summary>
	private int	m_iLevel;

	/// <summary>
	/// 数字表示
	/// </summary>
	private UILabel	m_pNumLabel;

	/// <summary>
	/// ゲーム内テクスチャ
	/// </summary>
	private UITexture	m_pTexture;

	#region 設計変更

	/// <summary>
	/// 押せるかどうか.
	/// </summary>
	private bool			m_pPush;

	/// <summary>
	/// レベルが最大かどうか
	/// </summary>
	private bool			m_bLevelMax;

	/// <summary>
	/// 灰色オブジェクト.
	/// </summary>
	private GameObject		m_pGrayObj;

	/// <summary>
	/// 情報取得アイコン.
	/// </summary>
	private GameObject		m_pInfoBtn;

	#endregion

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize( int index, CharacterType eCharaType, int iLevel )
	{
		_Awake();

		m_iIndex	 = index;
		m_eCharaType = eCharaType;
		m_iLevel	 = iLevel;
		// Every icon starts pushable; only SetPush changes this afterwards.
		m_pPush		 = true;

		// Restores the normal layout, since SetDarkGray and SetThinGray hide these same children.
		transform.FindChild( "Icon" ).gameObject.SetActive( true );
		transform.FindChild( "Text" ).gameObject.SetActive( false );
		transform.FindChild( "Label" ).gameObject.SetActive( true );
		transform.FindChild( "Texture" ).gameObject.SetActive( true );

		// マックスレベルを取得する
		FacilityItemManager pFacilityItemManager = FacilityItemManager.Instance;
		UnlockInfo pUnloCkInfo = pFacilityItemManager.GetUnloCkInfo( FacilityType.Training );
		FacilityItem pFacilityItem = pFacilityItemManager.GetItem( FacilityType.Training );
		// The ceiling is taken one below the facility's max level; for example, a facility max of
		// 5 asks GetUnlockLevel about level 4.
		int iLvMax = pFacilityItem.GetMaxLevel() - 1;
		TrainingUnlockItem pTrainingUnlockItem = null;
		int iUnlockLevel;

		pTrainingUnlockItem = pUnloCkInfo.GetTrainingUnlockItem( eCharaType ) ;
		iUnlockLevel		= pTrainingUnlockItem.GetUnlockLevel( iLvMax );
		m_bLevelMax			= false;
		
		// The flag is set when the next level (m_iLevel + 1) is at or past that unlock level; for
		// example, unlock level 3 and current level 2 give 3 <= 3, so it is true. SetThinGray
		// reads it to pick between the rank text and "COMING SOON".
		if( iUnlockLevel <= m_iLevel + 1 )
		{
			m_bLevelMax = true;
		}
		
		// iconファイル名を作成する
		CharacterManager pCharacterManager = CharacterManager.Instance;
		string sCharaIconImageName = string.Empty;
		// The file name depends on both type and current level, so the picture follows the level
		// being shown.
		sCharaIconImageName = pCharacterManager.CreateIconFileName( m_eCharaType, m_iLevel );

		// iconファイルを取得する
		Texture2D texture = ( Texture2D )Resources.Load( "design/UI/CharaIcon/"+ sCharaIconImageName ); 
		
		// アイコン設定
		m_pTexture			= transform.FindChild( "image" ).GetComponent<UITexture>();
		m_pTexture.mainTexture = texture;

		#region 設計変更
		// 情報ボタンの取得
		m_pInfoBtn = transform.FindChild( "Info" ).gameObject;

		#region ラベル表示処理

		// ラベルの表示
		m_pNumLabel			= transform.FindChild( "Label" ).GetComponent<UILabel>();
		m_pNumLabel.text	= string.Empty;

		CharaLevelItem pCharaLevelItem;

		// キャラクターの次レベル情報
		pCharaLevelItem = CharacterManager.Instance.GetCharaLevelInfo( m_eCharaType ).GetItem( m_iLevel + 1 );
		// The label shows the cost of the next level, not the current one.
		m_pNumLabel.text	 = pCharaLevelItem.GetLaboCostNum().ToString();

		// コストアイコンの表示

		AssetCostKind eAssetCostKind = AssetCostKind.None;

		// Walks every AssetCostKind value below Max except None and expects a child under Icon
		// named after each one. Only the child matching the next level's cost kind stays shown.
		for( int i = 0; i < (int)AssetCostKind.Max; i++ )
		{
			eAssetCostKind = (AssetCostKind)i;

			if( eAssetCostKind == AssetCostKind.None )
			{
				continue;
			}

			if( eAssetCostKind == pCharaLevelItem.GetLaboCostKind() )
			{
				// コストタイプと一致
				transform.FindChild( "Icon/" + eAssetCostKind ).gameObject.SetActive( true );
			}
			else
			{
				//コストタイプと不一致
				transform.FindChild( "Icon/" + eAssetCostKind ).gameObject.SetActive( false );
			}
		}

		// 必要素材を持っているか
		Color pColor = new Color( 255, 255, 255 );

		// The label is recoloured red when the player cannot cover the cost.
		if( !GlobalVariable.Instance.IsSufficientAssetCost( pCharaLevelItem.GetLaboCostKind(), pCharaLevelItem.GetLaboCostNum() ) )
		{
			// 足りていない
			pColor = new Color( 255, 0, 0 );
		}

		m_pNumLabel.color = pColor;

		#endregion

		//非活性を初期化
		m_pGrayObj = transform.FindChild( "Gray" ).gameObject;
		// The overlay stays hidden until one of the gray methods shows it.
		m_pGrayObj.SetActive( false );

		#endregion
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize( int index, MagicType eMagicType, int iLevel )
	{
		// Follows the character overload, but reads costs from MagicTypeInfo, loads from the
		// MagicIcon folder, and resets the gray overlay before the label section.
		_Awake();

		m_iIndex	 = index;
		m_eMagicType = eMagicType;
		m_iLevel	 = iLevel;
		m_pPush		 = true;

		transform.FindChild( "Icon" ).gameObject.SetActive( true );
		transform.FindChild( "Text" ).gameObject.SetActive( false );
		transform.FindChild( "Label" ).gameObject.SetActive( true );
		transform.FindChild( "Texture" ).gameObject.SetActive( true );

		// マックスレベルを取得する
		FacilityItemManager pFacilityItemManager = FacilityItemManager.Instance;
		UnlockInfo pUnloCkInfo = pFacilityItemManager.GetUnloCkInfo( FacilityType.Training );
		FacilityItem pFacilityItem = pFacilityItemManager.GetItem( FacilityType.Training );
		int iLvMax = pFacilityItem.GetMaxLevel() - 1;
		TrainingUnlockItem pTrainingUnlockItem = null;
		int iUnlockLevel;

		pTrainingUnlockItem = pUnloCkInfo.GetTrainingUnlockItem( eMagicType );
		iUnlockLevel		= pTrainingUnlockItem.GetUnlockLevel( iLvMax );
		m_bLevelMax			= false;
		
		if( iUnlockLevel <= m_iLevel + 1 )
		{
			m_bLevelMax = true;
		}
		
		// iconファイル名を作成する
		MagicManager pMagicManager = MagicManager.Instance;
		string sMagicIconImageName = string.Empty;
		sMagicIconImageName = pMagicManager.CreateIconFileName( m_eMagicType, m_iLevel );

		// iconファイルを取得する
		Texture2D texture = ( Texture2D )Resources.Load( "design/UI/MagicIcon/"+ sMagicIconImageName ); 
		
		// アイコン設定
		m_pTexture			= transform.FindChild( "image" ).GetComponent<UITexture>();
		m_pTexture.mainTexture = texture;

		#region 設計変更
		// 情報ボタンの取得
		m_pInfoBtn = transform.FindChild( "Info" ).gameObject;

		//非活性を初期化
		m_pGrayObj = transform.FindChild( "Gray" ).gameObject;
		m_pGrayObj.SetActive( false );

		#region ラベル表示処理

		// 魔法タイプ情報の取得
		MagicTypeInfo pMagicTypeInfo = MagicManager.Instance.GetMagicTypeInfo( m_eMagicType );

		// Only levels below the magic rank max get a cost label; at the top rank the label is
		// left empty and the cost icons are hidden.
		m_pNumLabel			= transform.FindChild( "Label" ).GetComponent<UILabel>();
		m_pNumLabel.text	= string.Empty;
		transform.FindChild( "Icon" ).gameObject.SetActive( m_iLevel + 1 < pMagicTypeInfo.GetRankMax() );
		// For example, with a rank max of 5, level 3 gives 4 < 5 and shows level 4's cost, while
		// level 4 gives 5 < 5, which is false, so the label stays empty.
		if( m_iLevel + 1 < pMagicTypeInfo.GetRankMax() )
		{
			// ラベルの表示
			MagicTypeLevelInfo pMagicTypeLevelInfo = null;

			// 魔法の次レベル情報
			pMagicTypeLevelInfo = pMagicTypeInfo.GetMagicTypeLevelInfo( m_iLevel + 1 );
			// The cost comes from the next level's entry, matching the character version.
			m_pNumLabel.text	 = pMagicTypeLevelInfo.GetCostNum().ToString();

			// コストアイコンの表示

			AssetCostKind eAssetCostKind = AssetCostKind.None;

			for( int i = 0; i < (int)AssetCostKind.Max; i++ )
			{
				eAssetCostKind = (AssetCostKind)i;

				if( eAssetCostKind == AssetCostKind.None )
				{
					continue;
				}

				if( eAssetCostKind == pMagicTypeLevelInfo.GetCostType() )
				{
					// コストタイプと一致
					transform.FindChild( "Icon/" + eAssetCostKind ).gameObject.SetActive( true );
				}
				else
				{
					//コストタイプと不一致
					transform.FindChild( "Icon/" + eAssetCostKind ).gameObject.SetActive( false );
				}
			}

			// 必要素材を持っているか
			Color pColor = new Color( 255, 255, 255 );

			if( !GlobalVariable.Instance.IsSufficientAssetCost( pMagicTypeLevelInfo.GetCostType(), pMagicTypeLevelInfo.GetCostNum() ) )
			{
				// 足りていない
				pColor = new Color( 255, 0, 0 );
			}

			// The colour is only assigned inside this branch.
			m_pNumLabel.color = pColor;
		}

		#endregion

		#endregion
	}

	public int GetIndex()
	{
		// Returns the index passed to Initialize unchanged.
		return m_iIndex;
	}

	/// <summary>
	/// キャラクタータイプを取得する
	/// </summary>
	public CharacterType GetCharacterType()
	{
		return m_eCharaType;
	}

	/// <summary>
	/// マジックタイプを取得する
	/// </summary>
	public MagicType GetMagicType()
	{
		// This field is set only by the magic overload of Initialize.
		return m_eMagicType;
	}

	/// <summary>
	/// レベルを取得
	/// </summary>
	public int GetLevel()
	{
		return m_iLevel;
	}

	#region 設計変更

	/// <summary>
	/// 情報ボタンを取得する
	/// </summary>
	/// <returns>オブジェクト</returns>
	public GameObject GetInfoBtnObj()
	{
		return m_pInfoBtn;
	}

	/// <summary>
	/// 押させるかどうかをセット
	/// </summary>
	public void SetPush( bool bFlag )
	{
		// Only stores the flag; within this class, only IsPush reads it, so callers decide what it
		// blocks.
		m_pPush = bFlag;
	}

	/// <summary>
	/// 押せるかどうかを取得
	/// </summary>
	public bool IsPush()
	{
		return m_pPush;
	}

	/// <summary>
	/// 濃いグレー表示
	/// </summary>
	public void SetDarkGray()
	{
		// Shows the overlay with the dark sprite and hides all four content children, Text
		// included, so only the overlay remains. A later Initialize call reverses this.
		m_pGrayObj.SetActive( true );

		m_pGrayObj.GetComponent<UISprite>().spriteName = "plt_0107";

		transform.FindChild( "Icon" ).gameObject.SetActive( false );
		transform.FindChild( "Text" ).gameObject.SetActive( false );
		transform.FindChild( "Label" ).gameObject.SetActive( false );
		transform.FindChild( "Texture" ).gameObject.SetActive( false );
	}

	/// <summary>
	/// 薄いグレー表示
	/// </summary>
	public void SetThinGray( int iRank )
	{
		// Uses the lighter sprite and hides the content, but shows Text in its place.
		m_pGrayObj.SetActive( true );

		m_pGrayObj.GetComponent<UISprite>().spriteName = "plt_0106";

		transform.FindChild( "Icon" ).gameObject.SetActive( false );
		transform.FindChild( "Label" ).gameObject.SetActive( false );
		transform.FindChild( "Texture" ).gameObject.SetActive( false );
		transform.FindChild( "Text" ).gameObject.SetActive( true );

		// Depends on m_bLevelMax from Initialize: below the ceiling it shows the required rank
		// iRank through the message table, and at the ceiling it shows a fixed two-line text.
		if( !m_bLevelMax )
		{
			transform.FindChild( "Text" ).GetComponent<UILabel>().text = MessageManager.Instance.GetText( Msg.LAB_LABO_RANK, iRank.ToString() );
		}
		else
		{
			transform.FindChild( "Text" ).GetComponent<UILabel>().text = "COMING\r\nSOON";
		}
	}

	#endregion

	#region ラベルに数値設定

	/// <summary>
	/// 数値設定
	/// </summary>
	public void SetNumber( int iVal )
	{
		// Replaces only the text; the colour and cost icons stay as Initialize left them.
		m_pNumLabel.text = iVal.ToString();
	}

	/// <summary>
	/// 数値更新
	/// </summary>
	public void UpdateNumber()
	{
		UnitInfo pUnitInfo = null;

		GlobalVariable pGlobal = GlobalVariable.Instance;

		// Looks the unit up by m_eCharaType and shows its capacity; when no data is found, the
		// label keeps its previous text.
		pUnitInfo = pGlobal.GetUnitData( m_eCharaType );

		if( pUnitInfo != null )
		{
			m_pNumLabel.text = pUnitInfo.GetCapacityNum().ToString();
		}
	}

	#endregion

	/// <summary>
	/// 更新
	/// </summary>
	private void Update()
	{
		// Forwards each frame's update to the base class.
		_Update();
	}
}
