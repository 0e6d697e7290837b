/*
 * Builds a list of m_iItemMax help topics in Awake by cloning a hidden template row and filling
 * each title from a message key. Clicking a row shows a dialog with that topic's title and
 * description. While the dialog is open, SetOperation(true) is in effect and the click handler
 * ignores rows. Only the dialog's button closes the dialog and clears the selection.
 */
using UnityEngine;
using System.Collections.Generic;

/********************************************/
/* オプションスクリーンMENU管理クラス       */
/********************************************/
public class HelpMenuManager : OptionMenuBase
{	
	/// <summary>
	/// Number of rows built. Row index i reads its keys with i + 1 written in three digits.
	/// </summary>
	private int									m_iItemMax = 32;
	/// <summary>
	/// -1 means no topic is selected, and _DispDialog returns without doing anything in that case.
	/// </summary>
	private int									m_iSelectIndex;
	
	private GameObject							m_pDialog;
	private GameObject							m_pDialogBtn;
	
	//-------------------------------------------------
	// GameObject
	//-------------------------------------------------
	private GameObject							m_pItemBaseObj;
	private List<GameObject>					m_pBtnList;
	
	//-------------------------------------------------
	//初期化.
	//-------------------------------------------------
	private void Awake()
	{
		UILabel				label;
		GameObject			obj;
		MessageManager	mgmg = MessageManager.Instance;
		//----------------------------------------------
		// 設定
		//----------------------------------------------
		m_sTitle = mgmg.GetText(Msg.OPT_HELP);
		
		m_pDialog	= transform.FindChild("Dialog").gameObject;
		m_pDialog.SetActive(false);
		
		m_pDialogBtn	= m_pDialog.transform.FindChild("Btn").gameObject;
		
		m_pItemBaseObj		= transform.FindChild("List/Grid/item").gameObject;
		m_pItemBaseObj.SetActive(false);
		
		m_pBtnList = new List<GameObject>();
		
        for( int i = 0 ; i < m_iItemMax ; ++ i )
        {
			// Each row is a clone of the hidden template, which itself stays inactive and is never
			// added to m_pBtnList.
			obj = Instantiate(m_pItemBaseObj) as GameObject;
			obj.SetActive(true);
			obj.name = "item" + i.ToString("d3");
			
			obj.transform.parent = transform.FindChild("List/Grid").transform;
			obj.transform.localPosition = new Vector3( 0.0f, 0.0f , 0.0f );
			obj.transform.localScale	= new Vector3( 1.0f, 1.0f , 1.0f );
			
			
			label = obj.transform.FindChild("Title").GetComponent<UILabel>();
			
			// Keys start at 001: i = 0 reads HELP_HELP_001 and i = 31 reads HELP_HELP_032.
			label.text = mgmg.GetText("HELP_HELP_" + ( i + 1 ).ToString("d3") );
			
			m_pBtnList.Add(obj);
		}
		
		transform.FindChild("List/Grid").GetComponent<UIGrid>().repositionNow = true;
	}
	
	//-------------------------------------------------
	//初期化(外部).
	//-------------------------------------------------
	public override void _Init( MapEditorProc pMapEditor )
	{
		m_iSelectIndex = -1;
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
	
	//-------------------------------------------------
	//ダイアログ表示.
	//-------------------------------------------------
	private void _DispDialog()
	{
		if( m_iSelectIndex == -1 ){
			return;
		}
		
		m_pDialog.SetActive(true);
		
		MessageManager	mgmg = MessageManager.Instance;
		
		string		sTitle;
		string		sLabel;
		sTitle = mgmg.GetText("HELP_HELP_" + ( m_iSelectIndex + 1 ).ToString("d3") );
		// The description key is the title key plus _DESC; for example, index 4 uses HELP_HELP_005
		// and HELP_HELP_005_DESC.
		sLabel = mgmg.GetText("HELP_HELP_" + ( m_iSelectIndex + 1 ).ToString("d3") + "_DESC");
		
		m_pDialog.transform.FindChild("Title").GetComponent<UILabel>().text = sTitle;
		m_pDialog.transform.FindChild("Label").GetComponent<UILabel>().text = sLabel;
		
		SetOperation( true );
	}
	
	//-------------------------------------------------
	//ボタン.
	//-------------------------------------------------
	public void InuOnButtonClick( GameObject obj )
	{
		// The dialog button is checked before IsOperation, so it still works while the dialog
		// blocks the list.
		if( obj == m_pDialogBtn )
		{
			m_iSelectIndex = -1;
			m_pDialog.SetActive(false);
			SetOperation( false );
			return;
		}
		
		if( IsOperation() ){
			return;
		}
		
        for( int i = 0 ; i < m_iItemMax ; ++ i)
        {	
			// There is no break here, but each row is a different object, so at most one of them
			// matches.
			if( obj == m_pBtnList[i] )
			{
				m_iSelectIndex = i;
				_DispDialog();
			}
        }
    }	
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
