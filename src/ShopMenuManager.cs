/*
 * Top shop menu that either waits for the player to pick one of six category buttons or close, or,
 * in some entry modes, ends at once with a preset category. Reset must run before each use: it
 * refreshes the badges from FacilityItemManager, chooses the starting state and places tutorial
 * arrows. InuOnButtonClick only records the pressed object; Update turns it into a ShopMenuItem
 * and moves to End. Callers poll IsEnd and then read GetMenuItem.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopMenuManager : MonoBehaviour {
	enum State{
		None = 0,
		Wait,
		End,
	}
	
	//ゲームオブジェクト参照
	private TutorialManager 	m_pTutorial;
	
	//ステータス
	private State 				m_eState;

	//選択肢
	private GameObject 			m_pSelectItemObj;
	/// <summary>
	/// Only meaningful once IsEnd is true.
	/// </summary>
	private ShopMenuItem		m_eSelectItem;

	private bool				m_bSelected;

	//ボタン
	private GameObject[] 		m_pButtonList = new GameObject[7];
	
	//BadgeButtonClass
	private BadgeButtonClass[]	m_pBadgeBtn;

	//矢印
	private List<GameObject>	m_pTutorialArrowList;

	void Awake () {
		m_pTutorial 				= TutorialManager.Instance;
		// Slot i is cast to ShopMenuItem in Update, so each button's slot fixes the item it
		// yields; slots don't follow the child-name order (01_ShigenButton goes to 3,
		// 05_KekkaiButton to 1), and slot 6 is close.
		m_pButtonList[0] 			= transform.FindChild("Button/00_ZaihouButton").gameObject;
		m_pButtonList[3] 			= transform.FindChild("Button/01_ShigenButton").gameObject;
		m_pButtonList[2] 			= transform.FindChild("Button/02_SousyokuButton").gameObject;
		m_pButtonList[4] 			= transform.FindChild("Button/03_GunjiButton").gameObject;
		m_pButtonList[5] 			= transform.FindChild("Button/04_SeisanButton").gameObject;
		m_pButtonList[1] 			= transform.FindChild("Button/05_KekkaiButton").gameObject;
		m_pButtonList[6] 			= transform.FindChild("Window/CloseBtn").gameObject;
		
		// Badge slots match button slots 0 to 5; close has no badge.
		m_pBadgeBtn					= new BadgeButtonClass[6];
		m_pBadgeBtn[0]				= m_pButtonList[0].transform.FindChild("BadgeButton").GetComponent<BadgeButtonClass>();
		m_pBadgeBtn[3]				= m_pButtonList[3].transform.FindChild("BadgeButton").GetComponent<BadgeButtonClass>();
		m_pBadgeBtn[2]				= m_pButtonList[2].transform.FindChild("BadgeButton").GetComponent<BadgeButtonClass>();
		m_pBadgeBtn[4]				= m_pButtonList[4].transform.FindChild("BadgeButton").GetComponent<BadgeButtonClass>();
		m_pBadgeBtn[5]				= m_pButtonList[5].transform.FindChild("BadgeButton").GetComponent<BadgeButtonClass>();
		m_pBadgeBtn[1]				= m_pButtonList[1].transform.FindChild("BadgeButton").GetComponent<BadgeButtonClass>();
		
		//テキストの読み込み
		MessageManager pMessage 	= MessageManager.Instance;
		m_pButtonList[0].transform.FindChild("Label").GetComponent<UILabel>().text = pMessage.GetText(Msg.IFO_SHOP_TRASURE_BTN);
		m_pButtonList[3].transform.FindChild("Label").GetComponent<UILabel>().text = pMessage.GetText(Msg.IFO_SHOP_FACTORY_BTN);
		m_pButtonList[2].transform.FindChild("Label").GetComponent<UILabel>().text = pMessage.GetText(Msg.IFO_SHOP_DECO_BTN);
		m_pButtonList[4].transform.FindChild("Label").GetComponent<UILabel>().text = pMessage.GetText(Msg.IFO_SHOP_OFFENSE_BTN);
		m_pButtonList[5].transform.FindChild("Label").GetComponent<UILabel>().text = pMessage.GetText(Msg.IFO_SHOP_DEFENSE_BTN);
		m_pButtonList[1].transform.FindChild("Label").GetComponent<UILabel>().text = pMessage.GetText(Msg.IFO_SHOP_SHIELD_BTN);
		this.transform.FindChild("Window/Label").GetComponent<UILabel>().text = pMessage.GetText(Msg.IFO_SHOP_NAME);

		m_pTutorialArrowList = new List<GameObject>();
	}

	public bool IsEnd(){
		return m_eState == State.End;
	}
	
	//選ばれた項目の取得
	public ShopMenuItem GetMenuItem(){
		return m_eSelectItem;
	}
	
	//初期化（リセット）
	public void Reset(ShopMenuDisp eDispMenu){
		m_eState 			= State.None;
		m_bSelected 		= false;
		m_pSelectItemObj 	= null;

		// Each badge is set from whether a facility of its kind can be built now.
		m_pBadgeBtn[0].Initialize((FacilityItemManager.Instance.GetCanMakeNowFacility( FacilityAssetMenuKind.Treasure ) == true));
		m_pBadgeBtn[3].Initialize((FacilityItemManager.Instance.GetCanMakeNowFacility( FacilityAssetMenuKind.Factory ) == true));
		m_pBadgeBtn[2].Initialize((FacilityItemManager.Instance.GetCanMakeNowFacility( FacilityAssetMenuKind.Decoration )== true));
		m_pBadgeBtn[4].Initialize((FacilityItemManager.Instance.GetCanMakeNowFacility( FacilityAssetMenuKind.Offense ) == true));
		m_pBadgeBtn[5].Initialize((FacilityItemManager.Instance.GetCanMakeNowFacility( FacilityAssetMenuKind.Defense ) == true));
		m_pBadgeBtn[1].Initialize((FacilityItemManager.Instance.GetCanMakeNowFacility( FacilityAssetMenuKind.Shield ) == true));
		
		//どこを選択するのか
		switch(eDispMenu){
		case ShopMenuDisp.ShopTopMenu:
			m_eState = State.Wait;
			break;
		case ShopMenuDisp.ShopFactory:
			m_eSelectItem = ShopMenuItem.Factory;
			m_eState = State.End;
			break;
		case ShopMenuDisp.ShopTreasure:
			m_eSelectItem = ShopMenuItem.Treasure;
			m_eState = State.End;
			break;
		case ShopMenuDisp.ShopShield:
			m_eSelectItem = ShopMenuItem.Shield;
			m_eState = State.End;
			break;
		}
		//矢印
		if(m_pTutorialArrowList != null){
			// Arrows placed by a previous Reset are removed before new ones are added.
			for(int i = 0;i < m_pTutorialArrowList.Count;i++){
				Destroy(m_pTutorialArrowList[i]);
			}
			m_pTutorialArrowList.Clear();
		}
		//プレイヤーチュートリアル中の矢印設置
		if(m_pTutorial.GetNowParam() == TutorialParam.SAKABA_ETC_PLACE){
			//大体指定
			if(25 > MapManager.Instance.GetBlockNum()){
				GameObject		pArrow	= (GameObject)Instantiate(m_pTutorial.GetArrowObject());
				pArrow.name				= "Arrow";
				pArrow.SetActive (true);
				pArrow.transform.parent = m_pButtonList[2].transform;
				pArrow.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
				pArrow.transform.localPosition = new Vector3 (0.0f, 120.0f, 0.0f);
				UIWidget pWidget = pArrow.transform.FindChild("Sprite").GetComponent<UIWidget>();
				pWidget.depth = 50;
				m_pTutorialArrowList.Add(pArrow);
			}

			//宿屋
			if(MapManager.Instance.GetFacilityDataNum(FacilityType.Inn, true) == 0 ){
				GameObject		pArrow	= (GameObject)Instantiate(m_pTutorial.GetArrowObject());
				pArrow.name				= "Arrow";
				pArrow.SetActive (true);
				pArrow.transform.parent = m_pButtonList[4].transform;
				pArrow.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
				pArrow.transform.localPosition = new Vector3 (0.0f, 120.0f, 0.0f);
				UIWidget pWidget = pArrow.transform.FindChild("Sprite").GetComponent<UIWidget>();
				pWidget.depth = 50;
				m_pTutorialArrowList.Add(pArrow);
			}
			//守衛
			if(MapManager.Instance.GetFacilityDataNum(FacilityType.GuardCamp, true) == 0 ){
				GameObject		pArrow	= (GameObject)Instantiate(m_pTutorial.GetArrowObject());
				pArrow.name				= "Arrow";
				pArrow.SetActive (true);
				pArrow.transform.parent = m_pButtonList[5].transform;
				pArrow.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
				pArrow.transform.localPosition = new Vector3 (0.0f, 120.0f, 0.0f);
				UIWidget pWidget = pArrow.transform.FindChild("Sprite").GetComponent<UIWidget>();
				pWidget.depth = 50;
				m_pTutorialArrowList.Add(pArrow);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		switch(m_eState){
		case State.None:
			//何もしない
			break;
			
		case State.Wait:	//操作待ち
			if(GlobalVariable.Instance.IsPressBackKey())
			{
				// Only records close; the choice is resolved on the next frame's pass through this
				// case.
				InuOnButtonClick(m_pButtonList[6]);
				return;
			}
			if(m_bSelected){
				if(m_pSelectItemObj == m_pButtonList[6]){
					SoundManager.Instance.PlaySE(SE_LIST.SYS_CANCEL);
					m_eSelectItem = ShopMenuItem.Close;
					m_eState = State.End;
					break;
				}
				// Length - 1 leaves out the close slot, so slot 2 yields (ShopMenuItem)2.
				for(int i = 0; i < m_pButtonList.Length-1; i++) {
					if(m_pSelectItemObj == m_pButtonList[i]){
						SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER);
						m_eSelectItem = (ShopMenuItem)i;
						m_eState = State.End;
						// Picking a button during one of these tutorial steps hides the tutorial
						// display and moves it on.
						if(m_pTutorial.GetNowParam() == TutorialParam.SHOP_DECO_BTN 
						       || m_pTutorial.GetNowParam() == TutorialParam.SHOP_FACTORY_BTN 
						       || m_pTutorial.GetNowParam() == TutorialParam.SHOP_OFFENSE_BTN
						       || m_pTutorial.GetNowParam() == TutorialParam.SHOP_DIFENSE_BTN
						       || m_pTutorial.GetNowParam() == TutorialParam.SHOP_SPECIAL_BTN
						       ){
							//次のステップに移動させておく
							m_pTutorial.DispOff();
							m_pTutorial.NextStep();
						}
					}
				}
			}
			break;
		case State.End:
			break;
		}
	}
	
	//ボタンが押された場合の処理
	public void InuOnButtonClick(GameObject obj){
		//操作待ちじゃない場合は受け付けない
		if(m_eState != State.Wait){
			return;
		}
		//特定の
		if(m_pTutorial.GetNowParam() == TutorialParam.SHOP_DECO_BTN){
			if(obj != m_pButtonList[2]){
				return;
			}
		}
		else if(m_pTutorial.GetNowParam() == TutorialParam.SHOP_FACTORY_BTN){
			if(obj != m_pButtonList[3]){
				return;
			}
		}
		else if(m_pTutorial.GetNowParam() == TutorialParam.SHOP_OFFENSE_BTN){
			if(obj != m_pButtonList[4]){
				return;
			}
		}
		else if(m_pTutorial.GetNowParam() == TutorialParam.SHOP_DIFENSE_BTN){
			if(obj != m_pButtonList[5]){
				return;
			}
		}
		else if(m_pTutorial.GetNowParam() == TutorialParam.SHOP_SPECIAL_BTN){
			if(obj != m_pButtonList[1]){
				return;
			}
		}
		
		//ボタンなので選んだものを設定
		m_pSelectItemObj = obj;
		//選択可能なら選んだ！
		m_bSelected = true;
		
		//矢印
		if(m_pTutorialArrowList != null){
			// Any press clears all tutorial arrows.
			for(int i = 0;i < m_pTutorialArrowList.Count;i++){
				Destroy(m_pTutorialArrowList[i]);
			}
			m_pTutorialArrowList.Clear();
		}
	}
	
	/// <summary>
	/// Same path as the close button, so it is also subject to the tutorial restrictions.
	/// </summary>
	public void OnCloseButtonClick(){
		InuOnButtonClick(m_pButtonList[6]);
	}
}
