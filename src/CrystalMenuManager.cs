/*
 * Shows the player's crystal counts on the option screen in three rows: the held total, the
 * charged crystals and the free crystals. Awake caches MessageManager and writes the fixed labels.
 * _Init must run after Awake; it reads the values from GlobalVariable and writes the three
 * numbers, each formatted by NumberSpacing and wrapped in the OPT_CRYS_NUM message.
 */
using UnityEngine;

/********************************************/
/* オプションスクリーンMENU管理クラス       */
/********************************************/
public class CrystalMenuManager : OptionMenuBase
{
	/// <summary>
	/// Set in Awake and used again by _Init, so it is null if _Init ever runs before Awake.
	/// </summary>
	private MessageManager			m_pMessageManager;
	
	//-------------------------------------------------
	//初期化.
	//-------------------------------------------------
	private void Awake()
	{
		//----------------------------------------------
		// 設定
		//----------------------------------------------
		m_pMessageManager = MessageManager.Instance;
		
		m_sTitle = m_pMessageManager.GetText(Msg.OPT_CRYSTAL);

		//----------------------------------------------
		// 翻訳
		//----------------------------------------------
		transform.FindChild("Label").GetComponent<UILabel>().text =
			m_pMessageManager.GetText(Msg.OPT_CRYS_MES);
		
		transform.FindChild("Hold/Title").GetComponent<UILabel>().text = 
			m_pMessageManager.GetText(Msg.OPT_CRYS_HOLD);
		
		transform.FindChild("Charge/Title").GetComponent<UILabel>().text = 
					m_pMessageManager.GetText(Msg.OPT_CRYS_CHARGE);
		
		transform.FindChild("Free/Title").GetComponent<UILabel>().text = 
					m_pMessageManager.GetText(Msg.OPT_CRYS_FREE);
	}
	
	//-------------------------------------------------
	//初期化(外部).
	//-------------------------------------------------
	public override void _Init( MapEditorProc pMapEditor )
	{
		int			iFree   = GlobalVariable.Instance.GetFreeCrystalValue();
		// Charged crystals are the total minus the free ones; for example, a total of 150 with 30
		// free gives 120 charged.
		int			iCharge = GlobalVariable.Instance.GetCrystalValue() - iFree;
		
		// The held row shows iCharge + iFree, which equals the total again: 150 in the example
		// above.
		transform.FindChild("Hold/Num").GetComponent<UILabel>().text = 
			m_pMessageManager.GetText( Msg.OPT_CRYS_NUM , 
			GlobalVariable.Instance.NumberSpacing( iCharge + iFree , true ) );
		
		transform.FindChild("Charge/Num").GetComponent<UILabel>().text = 
			m_pMessageManager.GetText( Msg.OPT_CRYS_NUM , 
			GlobalVariable.Instance.NumberSpacing( iCharge , true ) );
		
		transform.FindChild("Free/Num").GetComponent<UILabel>().text = 
					m_pMessageManager.GetText( Msg.OPT_CRYS_NUM , 
			GlobalVariable.Instance.NumberSpacing( iFree , true ) );
	}
	
	//-------------------------------------------------
	//更新.
	//-------------------------------------------------
	public override void _Update()
	{
    }
	
	//-------------------------------------------------
	//タイトル取得(外部).
	//-------------------------------------------------
	public override string GetTitle()
	{
		return m_sTitle;
	}
	
	// Use this for initialization
	void Start () {
		
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
