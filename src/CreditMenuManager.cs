/*
 * Shows the credit text on the option screen. Awake loads the text asset at data/Credit from
 * Resources into the label of the single list item. It then sizes that item's BoxCollider to the
 * label's bounds, so the area that can be dragged matches the text. _Init and _Update do nothing,
 * so the text is loaded once for the life of the object.
 */
using UnityEngine;
using System.Collections.Generic;

/********************************************/
/* オプションスクリーンMENU管理クラス       */
/********************************************/
public class CreditMenuManager : OptionMenuBase
{
	//-------------------------------------------------
	// GameObject
	//-------------------------------------------------
	private GameObject			m_pItemBaseObj;
	private int					m_iItemMax = 3;
		
	//-------------------------------------------------
	//初期化.
	//-------------------------------------------------
	private void Awake()
	{
		float				left = 0.0f;
		float				top  = 0.0f;
		float				step = 48;
		
		
		Vector3				vPos;
		
		GameObject			pObj;
		UILabel				pLabel;
		
		MessageManager	mgmg = MessageManager.Instance;
		
		//----------------------------------------------
		// 設定
		//----------------------------------------------
		m_sTitle = mgmg.GetText(Msg.OPT_CREDIT);

		m_pItemBaseObj = transform.FindChild("List/item").gameObject;
		
		pLabel = m_pItemBaseObj.transform.FindChild("Label").GetComponent<UILabel>();
		
		// Resources.Load returns null when no asset exists at that path, so the next line throws
		// if the file is missing.
		TextAsset file = (TextAsset)Resources.Load("data/Credit");  //Resources/data/Credit から読み込む
		// TextAssetのtextからテキストデータを取得する
		pLabel.text = file.text;  //上で読み込んだファイル    

		// The bounds are taken after the text is set, so they cover the whole credit text. The
		// collider keeps x and z at 0 and follows only the label's vertical centre.
		Bounds	 b = pLabel.CalculateBounds();
		
		BoxCollider	box;
		
		box = transform.FindChild("List/item").GetComponent<BoxCollider>();
		box.size = b.size;
		box.center = new Vector3( 0.0f , b.center.y , 0.0f );
		
		UIPanel					panel = transform.FindChild("List").GetComponent<UIPanel>();
		
		UIScrollView			scroll = transform.FindChild("List").GetComponent<UIScrollView>();
		// Turning the scroll view off and back on makes Unity call its OnDisable and OnEnable
		// again, after the collider has its new size.
		scroll.enabled = false;
		scroll.enabled = true;
	}
	
	//-------------------------------------------------
	//初期化(外部).
	//-------------------------------------------------
	public override void _Init( MapEditorProc pMapEditor )
	{
		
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
