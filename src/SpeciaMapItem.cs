/*
 * Fills one row of the special map list. Awake finds the title, stamina, state icon and new-mark
 * widgets. Initialize fills them from stage data and keeps the stage index, map ID, stamina cost
 * and last-map flag, which SpecialMapManager reads back through the getters when this row is
 * chosen.
 */
using UnityEngine;

public class SpeciaMapItem : MonoBehaviour
{
	private UILabel				m_pTitle;           //	Title
	private StaminaDispManager	m_pStamina;         //	Stamina (including Icon)
	private UISprite			m_pDominationIcon;  //	Attribute
	private UISprite			m_pNewIcon;			//	新規アイコン

	private	int		m_iStageIndex;
	private	string	m_strStageID;
	private	int		m_iStaminaNum;
	/// <summary>
	/// True for the final stage of its map group; it is passed on into the battle map data when the
	/// row is chosen.
	/// </summary>
	private	bool	m_bLastMap;

	// Awake
	void Awake()
	{
		m_pTitle = transform.FindChild("Name").GetComponent<UILabel>();
		
		m_pStamina = transform.FindChild("Stamina").GetComponent<StaminaDispManager>();
		
		m_pDominationIcon = transform.FindChild("ResultObj").GetComponent<UISprite>();

		m_pNewIcon = transform.FindChild("New").GetComponent<UISprite>();
	}

	//	初期化
	public void Initialize( int stageIndex, string stageName, string stageID, int stamina, bool bLastMap )
	{
		GlobalVariable pGlVal = GlobalVariable.Instance;
		// The stage name arrives Base64-encoded and is converted before it is shown.
		m_pTitle.text        = pGlVal.ConvertBase64ToString( stageName );
		m_iStageIndex = stageIndex;
		m_strStageID = stageID;

		m_iStaminaNum = stamina;
		m_bLastMap = bLastMap;

		// Shows the stage's stamina cost as a fixed value in the small layout, not the player's
		// own stamina.
		m_pStamina.Initialize( StaminaDispMode.Fix, StaminaDispSize.Small,m_iStaminaNum );

		// The release state read here picks the icon below; None and NewStage share one
		// sprite, and a state matching none of the branches leaves the sprite unchanged.
		NpcReleaseStatus	npcState = (NpcReleaseStatus)pGlVal.GetNpcTable( stageIndex );

		//	マップ状態アイコン変更
		if( npcState == NpcReleaseStatus.None ){
			m_pDominationIcon.spriteName = "icon_0017";
		}
		else if( npcState == NpcReleaseStatus.NewStage ) {
			m_pDominationIcon.spriteName = "icon_0017";
		}
		else if( npcState == NpcReleaseStatus.ReleaseStage ){
			m_pDominationIcon.spriteName = "icon_0018";
		}
		else if( npcState == NpcReleaseStatus.CompleteStage ){
			m_pDominationIcon.spriteName = "icon_0020";
		}
		else if( npcState == NpcReleaseStatus.ReleaseStage2 ){
			m_pDominationIcon.spriteName = "icon_0019";
		}

		// The new mark is cleared first, so a row shows it only when the state is NewStage.
		m_pNewIcon.enabled = false;
		if( npcState == NpcReleaseStatus.NewStage ){
			m_pNewIcon.enabled = true;
		}
	}

	//	SingleMapのNpc番号を返す
	public int GetNpcIndex()
	{
		return	m_iStageIndex;
	}

	public string GetMapID()
	{
		return	m_strStageID;
	}

	public int GetStaminaNum()
	{
		return	m_iStaminaNum;
	}

	public bool IsLastMap()
	{
		return	m_bLastMap;
	}
}
