/*
 * Runs a yes/no confirmation dialog. Its owner polls IsClose and then IsYesBtn or IsUseCrystal,
 * which both return the same OK flag. One Initialize sets the facility shortcut text with the
 * crystal cost for the facility's current level. The other picks a title and a message for a
 * character by mode. InuOnButtonClick sets the flags according to which button object was passed,
 * and the back key counts as the cancel button.
 */
using UnityEngine;

public class UpgradeShortMenuManager : MonoBehaviour {

	private FacilityType			m_eFacilityType;
	private FacilityItem			m_pFacilityItem;	//アイテム情報
	private GameObject				m_pOkBtnObj;
	private GameObject				m_pNoBtnObj;

	private bool					m_bOkBtn;
	private bool					m_bClose;

	void Awake(){
		
		m_pOkBtnObj = transform.FindChild( "OkBtn" ).gameObject;
		m_pNoBtnObj = transform.FindChild( "CanselBtn" ).gameObject;
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		//戻るキーのチェック
		if( GlobalVariable.Instance.IsPressBackKey() ){
			InuOnButtonClick( m_pNoBtnObj );
		}
	}

	public void Initialize( FacilityBaseClass pBaseClass ){

		FacilityType	eType = pBaseClass.GetFacilityType();
		
		//ファシリティアイテム情報を取得
		m_pFacilityItem = FacilityItemManager.Instance.GetItem( eType );
		// When no item exists for the type, this returns before the flags are reset, so they keep
		// their earlier values.
		if( null == m_pFacilityItem ){
			return;
		}
		
		int level = pBaseClass.GetLevel();

		m_eFacilityType = eType;

		//メッセージを変更
		UILabel	title = transform.FindChild( "Title" ).GetComponent<UILabel>();
		title.text = MessageManager.Instance.GetText( Msg.DLG_FACILITY_SHOTEN_TITLE );
		UILabel	message = transform.FindChild( "Message" ).GetComponent<UILabel>();
		message.text = MessageManager.Instance.GetText( Msg.DLG_FACILITY_SHOTEN_MSG, ( m_pFacilityItem.GetCrystalCostNum( level ) ).ToString() );

		m_bOkBtn = false;
		m_bClose = false;
	}

	//スタメン画面で能力UPキャンセルの場合
	public void Initialize( CharacterType eCharaType, UpgradeInfoMode eMode ){
		
		CharaInfo pInfo = CharacterManager.Instance.GetCharaInfo( eCharaType );
		// A missing CharaInfo likewise returns before the flags are reset.
		if( null == pInfo ){ return; }
		
		UILabel	pTitleLabel = transform.FindChild( "Title" ).GetComponent<UILabel>();
		UILabel	pMessageLabel = transform.FindChild( "Message" ).GetComponent<UILabel>();
		// A mode other than these three leaves both labels as they were.
		if( UpgradeInfoMode.Shortcut == eMode ){
			pTitleLabel.text = MessageManager.Instance.GetText( Msg.DLG_RESEARCH_SHOTEN_TITLE );
			pMessageLabel.text = MessageManager.Instance.GetText( Msg.DLG_REDUCE_RESEARCH_MSG, pInfo.GetName() );
		}
		else if( UpgradeInfoMode.Cansel == eMode ){
			pTitleLabel.text = MessageManager.Instance.GetText( Msg.DLG_CANSEL_RESEARCH_TITLE );
			pMessageLabel.text = MessageManager.Instance.GetText( Msg.DLG_CANSEL_RESEARCH_MSG, pInfo.GetName() );
		}
		else if( UpgradeInfoMode.HeroCansel == eMode ){
			pTitleLabel.text = MessageManager.Instance.GetText( Msg.DLG_HERO_RANKUP_CANCEL_TITLE );
			pMessageLabel.text = MessageManager.Instance.GetText( Msg.DLG_HERO_RANKUP_CANCEL_MSG );
		}
		
		m_bOkBtn = false;
		m_bClose = false;
	}

	// ボタンが押された時の処理(呼び出し)
	public void InuOnButtonClick( GameObject obj ){

		// Any other object, including null, changes nothing.
		if( obj == m_pOkBtnObj ){
			m_bOkBtn = true;
			m_bClose = true;
		}
		else if( obj == m_pNoBtnObj ){
			m_bClose = true;
		}
	}

	public bool IsClose(){
		return m_bClose;
	}
	
	public bool IsYesBtn(){
		return m_bOkBtn;
	}

	public bool IsUseCrystal(){
		return m_bOkBtn;
	}
}
