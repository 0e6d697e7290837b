/*
 * Shows a scrollable list of rental heroes fetched from the server and records which one the
 * player picks. Reset clears the previous selection, releases stored rental hero info and starts
 * the download. Update then runs a state machine: Download, an optional tutorial arrow step, then
 * Wait, where a press sets m_bSelected. After that it goes to Connecting until FacilityAutoUpload
 * reports waiting mode, and finally End. ResetBtn rebuilds one HeroPlateBtn per hero from the
 * template item. Choosing a hero the resource total can't cover opens a crystal purchase dialog,
 * which Update resolves; callers poll IsEnd, then read GetSelectID and IsShop.
 */
using System.Collections.Generic;
using UnityEngine;

public class RentalHeroSelectMenuManager : MonoBehaviour {
	/// <summary>
	/// Steps of the Update state machine; None idles until Reset starts a download, and End is the
	/// state IsEnd reports.
	/// </summary>
	enum State{
		None = 0,
		Download,
		StartTutorial,
		Wait,
		Connecting,
		Error,
		End,
	}
	
	private InputManager 			m_pInputMng;
	private FacilityItemManager 	m_pFacilityItemMng;
	private TutorialManager 		m_pTutorial;
	private CrystalManager 			m_pCrystalManager;

	//ステータス
	private State 					m_eState;

	//NumUI
	private PlateMenuBase			m_pManaNumUI;

	//スクロールバービュー部分
	private UIScrollView			m_pScrollBaseObj;
	private UIGrid					m_pGridBaseObj;
	private GameObject				m_pItemBaseObj;
	
	//選択肢
	private bool					m_bSelected;
	private bool					m_bClose;

	//ボタン
	private GameObject				m_pCloseButton;
	private GameObject				m_pSkipButton;
	/// <summary>
	/// Buttons in hero order; indexes stored in m_iSelectIndex or passed to SetRentalHero point
	/// into this list, and element 0, when present, is the template object itself.
	/// </summary>
	private List<HeroPlateBtn>	    m_pButtonList;
	private Vector3					m_vInitBtnPos;
	
	//チュートリアル
	private List<GameObject>		m_pTutorialArrowList;

	//レンタル英雄のリスト
	private ConnectionInfo			m_pConnectInfo;
	
	//ひし形ダイアログ
	private DialogBoxManager		m_pDialog;
	
	//DebugUIDgetWindow
	private GameObject				m_pDebugInputWindow;
	private UILabel					m_pDebugInputLabel;

	//ダイアログが出しっぱなしにならないように
	private int						m_iSelectIndex;
	/// <summary>
	/// Set when the player leaves the purchase flow through the shop button; only Reset clears it.
	/// </summary>
	private bool					m_bShop;
	
	//Selectボタン配置用
	private GameObject 				m_pWindowLabelObj;

	/// <summary>
	/// Value returned by GetSelectID: 65535 after Reset, close or error, and 1 after skip or a hero
	/// pick.
	/// </summary>
	private int m_eSelectID = 65535;

	void Awake () {
		m_pInputMng 		= InputManager.Instance;
		m_pFacilityItemMng 	= FacilityItemManager.Instance;
		m_pTutorial 		= TutorialManager.Instance;
		m_pCrystalManager	= new CrystalManager();
		
		UILabel pTitle = transform.FindChild("Window/Title").GetComponent<UILabel>();
		pTitle.text = MessageManager.Instance.GetText(Msg.RTL_TITLE);
		
		m_pCloseButton = transform.FindChild("Window/CloseBtn").gameObject;

		m_pSkipButton = transform.FindChild("Window/SkipBtn").gameObject;
		m_pSkipButton.transform.FindChild("Label").GetComponent<UILabel>().text = MessageManager.Instance.GetText(Msg.DLG_BTN_SKIP);
		
		m_pScrollBaseObj 	= transform.FindChild("List").GetComponent<UIScrollView>();
		m_pGridBaseObj 		= m_pScrollBaseObj.transform.FindChild("Grid").GetComponent<UIGrid>();
		m_pItemBaseObj 		= m_pGridBaseObj.transform.FindChild("item").gameObject;
		// The template stays hidden until ResetBtn reuses it as the first hero button.
		m_pItemBaseObj.SetActive(false);
		
		m_pManaNumUI = transform.FindChild("Window/ManaNumUI").GetComponent<PlateMenuBase>();
		m_pManaNumUI.InitNumber(GlobalVariable.Instance.GetResourceInfoValue().GetValue(), GlobalVariable.Instance.GetResourceInfoValue().GetMaxValue(), true);
		
		m_pButtonList = new List<HeroPlateBtn>();
		
		m_vInitBtnPos = m_pGridBaseObj.transform.position;
		
		m_pTutorialArrowList	= new List<GameObject>();
		
		//DebugInputについて
		m_pDebugInputWindow 		= this.transform.FindChild("DebugUID").gameObject;
		m_pDebugInputLabel 			= m_pDebugInputWindow.transform.FindChild("Label").GetComponent<UILabel>();
		m_pDebugInputLabel.text 	= string.Empty;
		
		m_pWindowLabelObj			= this.transform.FindChild("Window/Label").gameObject;
		m_pWindowLabelObj.GetComponent<UILabel>().text = MessageManager.Instance.GetText(Msg.RTL_NOT_RENTAL_LABEL);
		// Hidden here; ResetBtn shows it when the hero list is empty.
		m_pWindowLabelObj.SetActive(false);
	}
	
	public bool IsEnd(){
		return m_eState == State.End;
	}
	
	public bool IsShop(){
		return m_bShop;
	}
	
	public int GetSelectID(){
		return m_eSelectID;
	}
	
	/// <summary>
	/// Must be called each time the menu opens; the loading indicator it turns on is turned off
	/// when the download result is handled.
	/// </summary>
	public void Reset(){
		m_eState = State.None;
		m_bSelected = false;
		m_bClose = false;
		m_bShop = false;
		m_eSelectID = 65535;
		m_iSelectIndex = -1;
		m_pDialog = null;
		m_pWindowLabelObj.SetActive(false);
		GlobalVariable.Instance.ReleaseRentalHeroInfo();
		m_pManaNumUI.InitNumber(GlobalVariable.Instance.GetResourceInfoValue().GetValue(), GlobalVariable.Instance.GetResourceInfoValue().GetMaxValue(), true);

		m_pDebugInputWindow.SetActive(false);
		GlobalVariable.Instance.LoadingObjDispOn();
		_RentalHeroDownload();
	}
	
	//ボタンの削除 => 新規配置
	public void ResetBtn(List<HeroListInfo> pHeroList){
		//まずは全削除
		for(int i = 0;i < m_pTutorialArrowList.Count;i++){
			Destroy(m_pTutorialArrowList[i]);
		}
		m_pTutorialArrowList.Clear();
		
		// Starts at 1 because element 0 is the template m_pItemBaseObj, which is kept for reuse;
		// only clones at 1 and above are destroyed.
		for(int i = 1;i < m_pButtonList.Count;i++){
			Destroy(m_pButtonList[i].gameObject);
		}
		m_pButtonList.Clear();
		m_pItemBaseObj.SetActive(false);
		//ボタンの生成
		for(int i = 0;i < pHeroList.Count;i++){
			GameObject pItemObj;
			// The first hero reuses the template and later heroes get clones, so no hidden
			// template sits beside the real buttons.
			if(i == 0){
				pItemObj = m_pItemBaseObj;
			}
			else{
				pItemObj = (GameObject)Instantiate(m_pItemBaseObj);
			}
			pItemObj.SetActive(true);
			// Zero-padded to three digits, so i = 7 gives "item007".
			pItemObj.name = "item" + i.ToString("d3");
			pItemObj.transform.parent		= m_pGridBaseObj.transform;
			pItemObj.transform.localPosition= new Vector3(0f, 0f, 0f);
			pItemObj.transform.localScale	= new Vector3(1f, 1f, 1f);
			HeroPlateBtn pButton = pItemObj.GetComponent<HeroPlateBtn>();
			pButton.Initialize(i,pHeroList[i]);
			m_pButtonList.Add(pButton);
		}
		// Positions were zeroed above; the grid spreads the buttons out on its next reposition.
		m_pGridBaseObj.repositionNow = true;

		//そして0人だったらWindow/Labelを表示
		if(pHeroList.Count <= 0){
			m_pWindowLabelObj.SetActive(true);
		}
	}
	
	void Update () {
		switch(m_eState){
		case State.None:
			break;
		case State.Download:
			// True on success, including the empty-list case; on failure the proc has already
			// switched to Error, so this case is not entered again.
			if(_RentalHeroDownloadProc()){
				m_eState = State.Wait;
				if(m_pTutorial.IsProcess() && m_pTutorial.GetNowParam() == TutorialParam.HERO_RENTAL_MENU){
					//次のステップに移動させておく
					m_pTutorial.NextStep();
					m_eState = State.StartTutorial;
				}
				GlobalVariable.Instance.LoadingObjDispOff();
			}
			break;
		case State.StartTutorial:
			// Waits for the tutorial to reach HERO001_BTN, then points an arrow at the first hero
			// button, the only one accepted at that step.
			if(m_pTutorial.GetNowParam() == TutorialParam.HERO001_BTN){
				GameObject		pArrow	= (GameObject)Instantiate(m_pTutorial.GetArrowObject());
				pArrow.name				= "Arrow";
				pArrow.SetActive (true);
				pArrow.transform.parent = m_pButtonList[0].transform;
				pArrow.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
				pArrow.transform.localPosition = new Vector3 (140.0f, 20.0f, 0.0f);
				UIWidget pWidget = pArrow.transform.FindChild("Sprite").GetComponent<UIWidget>();
				pWidget.depth = 50;
				m_pTutorialArrowList.Add(pArrow);
				m_eState = State.Wait;
			}
			break;
		case State.Wait:	//操作待ち
			
			//ダイアログが開いていたら
			if(m_pDialog != null){
				if(m_pDialog.IsClose()){
					bool bFlag = true;
					// IsCrystal means the player confirmed the purchase opened by
					// InuOnButtonClick: the saved crystal amount is spent, the stored hero's full
					// GetOffCost is added as resource, the change is synced, and that hero is
					// selected.
					if(m_pDialog.IsCrystal()){
						//リソース購入の場合だけクリスタルがたっているので
						//これは、リソースを買うたずねの場合しかありえないので
						if(GlobalVariable.Instance.IsSufficientAssetCost( AssetCostKind.Crystal, m_pCrystalManager.GetLastCrystal() ) == true){
							GlobalVariable.Instance.UseAssetCost(AssetCostKind.Crystal, m_pCrystalManager.GetLastCrystal(), false);
							GlobalVariable.Instance.AddAssetCost(AssetCostKind.Resource,m_pButtonList[m_iSelectIndex].GetOffCost());
							FacilityAutoUpload.Instance.AddSyncUseCrystal(m_pCrystalManager.GetLastCrystal());
							FacilityAutoUpload.Instance.AddSyncPlayerSaveData();
							FacilityAutoUpload.Instance.SendAllData();
							SetRentalHero(m_iSelectIndex);
						}
						else{
							//ショップへ
							string szTitle = MessageManager.Instance.GetText(Msg.DLG_GOTO_SHOP_TITLE_01);
							string szMsg   = MessageManager.Instance.GetText(Msg.DLG_GOTO_SHOP_MSG_01, MessageManager.Instance.GetText(Msg.IFO_RESOURCE_NAME) );
							m_pDialog.Initialize(BtnType.ShopBtn,szTitle,szMsg,false, 0, BtnItemType.Crystal, string.Empty );
							bFlag = false;
						}
					}
					if(bFlag){
						GlobalVariable.Instance.CloseDialog();
						m_pDialog = null;
					}
				}
				else if(m_pDialog.IsShop()){
					m_bShop = true;
					GlobalVariable.Instance.CloseDialog();
					m_pDialog = null;
				}
			}
			
			//もどる処理
			if(GlobalVariable.Instance.IsPressBackKey()){
				// Goes through the same checks as the close button, so it is ignored while a
				// selection or dialog is pending or at HERO001_BTN.
				InuOnButtonClick(m_pCloseButton);
				break;
			}
			
			if(m_bSelected){
				// During the tutorial a selection only proceeds at BATTLE_START; until then the
				// state stays Wait with m_bSelected true, so further presses are ignored.
				if(m_pTutorial.IsProcess() && m_pTutorial.GetNowParam() != TutorialParam.BATTLE_START){
					break;
				}

				if(m_pTutorial.IsProcess() && m_pTutorial.GetNowParam() == TutorialParam.BATTLE_START){
					//チュートリアルの時だけは足りない分を補填する。
					int iNum = 0;
					iNum += GlobalVariable.Instance.GetEmploymentUnitCount(CharacterType.PC_KNIGHT, false);
					iNum += GlobalVariable.Instance.GetEmploymentUnitCount(CharacterType.PC_ARCHER, false);

					// Tops knights and archers up to six, e.g. 4 existing gives 2 added knights; 7
					// or more adds none.
					if(iNum <= 6){
						for(int i = 0; i < 6 - iNum;++i){
							GlobalVariable.Instance.AddEmploymentUnit(CharacterType.PC_KNIGHT);
						}
					}
					// Every possessed hero gets its wait time set to the current time.
					for(int i = 0; i < GlobalVariable.Instance.GetPossessHeroDataNum(); ++i){
						GlobalVariable.Instance.GetPossessHeroData(i).SetWaitTime(GlobalVariable.Instance.GetNowTime());
					}
					
					FacilityAutoUpload.Instance.AddSyncUnitSaveData();
					FacilityAutoUpload.Instance.SendAllData();
				}
				m_eState = State.Connecting;
			}
			break;
			
		case State.Error:
			DialogBoxManager pDialog = GlobalVariable.Instance.GetDialogBoxManager();
			if( pDialog.IsOk() == true ){
				GlobalVariable.Instance.CloseDialog();
				// After an error the menu behaves like close: m_bClose and m_bSelected are set and
				// the ID is 65535. The state goes to End, so IsEnd becomes true from this
				// path.
				m_bClose = true;
				m_bSelected = true;
				m_eSelectID = 65535;
				m_eState = State.End;
			}
			break;
		case State.Connecting:
			if(FacilityAutoUpload.Instance.IsWaitingMode()){
				m_eState = State.End;
			}
			break;
		case State.End:
			break;
		}
	}

	//ボタンが押された場合の処理
	void InuOnButtonClick(GameObject obj){
		//選択済みなら無視
		if(m_bSelected){
			// Every press comes through here, including the back key and OnCloseButtonClick; once
			// a choice is made or a dialog is open, presses are ignored.
			return;
		}
		//ダイアログがあるなら無視
		if(m_pDialog != null){
			return;
		}
		//チュートリアル
		if(m_pTutorial.GetNowAction() == TutorialAction.MAID_FRAME_IN 	 || 
		   m_pTutorial.GetNowAction() == TutorialAction.MAID_FRAME_OUT 	 || 
		   m_pTutorial.GetNowAction() == TutorialAction.FUKIDASHI_IN 	 || 
		   m_pTutorial.GetNowAction() == TutorialAction.FUKIDASHI_OUT 	 || 
		   m_pTutorial.GetNowAction() == TutorialAction.TALK 			 || 
		   m_pTutorial.GetNowAction() == TutorialAction.DISP_OK_BTN 	 || 
			m_pTutorial.GetNowParam() == TutorialParam.OK_BUTTON){
			// No input is taken while the tutorial is in one of the listed actions or at the
			// OK_BUTTON step.
			return;
		}

		//閉じる
		if(obj == m_pCloseButton){
			// Closing is blocked at HERO001_BTN so the tutorial must pick the first hero.
			if(m_pTutorial.GetNowParam() == TutorialParam.HERO001_BTN){
				return;
			}
			SoundManager.Instance.PlaySE(SE_LIST.SYS_CANCEL);
			m_bClose = true;
			m_bSelected = true;
			m_eSelectID = 65535;
		}
		//スキップ
		else if(obj == m_pSkipButton){
			if(m_pTutorial.GetNowParam() == TutorialParam.HERO001_BTN){
				return;
			}
			SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER);
			m_bClose = true;
			m_bSelected = true;
			// Skip reports 1 like a hero pick but stores no rental hero info.
			m_eSelectID = 1;
		}
		else if(obj == m_pDebugInputWindow){
			//何もしない
		}
		else{
			for(int i = 0;i < m_pButtonList.Count;i++){
				if(m_pButtonList[i].gameObject == obj){
					//チュートリアルの場合は・・1か0のみ。
					if(m_pTutorial.GetNowParam() == TutorialParam.HERO001_BTN && i != 0){
						break;
					}
					if(GlobalVariable.Instance.IsSufficientAssetCost(AssetCostKind.Resource, m_pButtonList[i].GetOffCost()) == false){
						//購入ダイアログへ
						int iResourceValue 	= GlobalVariable.Instance.GetResourceInfoValue().GetValue();
						string szResourceStr= MessageManager.Instance.GetText(Msg.IFO_RESOURCE_NAME);
						//選択されたキャラを保存しておく
						m_iSelectIndex = i;
						//マナは足りないのはこの値
						int iLackResource 	= m_pButtonList[m_iSelectIndex].GetOffCost() - iResourceValue;
						int iCrystalCost 	= m_pCrystalManager.GetCrystal(iLackResource, AssetCostKind.Resource);
						//購入クリスタルは保存しておく
						m_pCrystalManager.SetLastCrystal(iCrystalCost);
						m_pCrystalManager.SetLastCost(AssetCostKind.Resource);
						
						string szTitle	= MessageManager.Instance.GetText(Msg.DLG_GOTO_SHOP_TITLE_01);
						string szMsg 	= MessageManager.Instance.GetText(Msg.DLG_RESOURCE_BUY_MSG, 
						                                                  szResourceStr, 
						                                                  GlobalVariable.Instance.NumberSpacing(iLackResource,true),
						                                                  GlobalVariable.Instance.NumberSpacing(iCrystalCost, true));
						GlobalVariable.Instance.ShowDialog(BtnType.CrystalBtn, szTitle, szMsg, iCrystalCost, BtnItemType.Crystal);
						// Holding the shared dialog blocks further presses until Update resolves
						// it.
						m_pDialog = GlobalVariable.Instance.GetDialogBoxManager();
						SoundManager.Instance.PlaySE(SE_LIST.SYS_CANCEL);
						// Leaving here skips the enter sound and the tutorial step advance; those
						// happen only for an affordable hero.
						break;
					}
					//OK
					else{
						SetRentalHero(i);
					}
					SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER);
					
					//チュートリアルだったらのメッセージを送らないと
					if(m_pTutorial.GetNowParam() == TutorialParam.HERO001_BTN){
						//矢印を消す
						m_pTutorial.YajirushiOff();
						m_pTutorial.NextStep();
						//矢印削除
						for(int j = 0;j < m_pTutorialArrowList.Count;j++){
							Destroy(m_pTutorialArrowList[j]);
						}
						m_pTutorialArrowList.Clear();
					}
					break;
				}
			}
		}
	}
	
	//レンタル英雄のダウンロード
	void _RentalHeroDownload(){
		GlobalVariable pGlobal = GlobalVariable.Instance;
		// Starts the request; _RentalHeroDownloadProc polls the returned ConnectionInfo each
		// frame.
		m_pConnectInfo = NetworkManager.Instance.Connect("hero_rental_data",pGlobal.GetPlayerUID(),pGlobal.GetServerSID(), null, false);
		m_eState = State.Download;
	}
	//レンタル英雄のダウンロードProc
	bool _RentalHeroDownloadProc(){
		//まだダウンロード中
		if(m_pConnectInfo.IsEnd() == false){
			return false;
		}

		DebugLog.Log(m_pConnectInfo.GetDownloadText());
		ResultRentalHeroDownload pResult = new ResultRentalHeroDownload();
		//JSONはおかしい
		try{
			// A parse failure shows error "0524" and moves to Error, so the Download case stops
			// running.
			pResult.LoadFromJsonString( m_pConnectInfo.GetDownloadText() );
		}
		catch{
			GlobalVariable.Instance.ShowErrorDialog( "0524", string.Empty );
			m_eState = State.Error;
			GlobalVariable.Instance.LoadingObjDispOff();
			return false;
		}

		// Code "0150" is handled as an empty list: the no-rental label shows and the menu waits
		// normally.
		if(pResult.code == "0150"){
			//表示するレンタル冒険者はおりませんのボタン
			ResetBtn(new List<HeroListInfo>());
			GlobalVariable.Instance.LoadingObjDispOff();
			return true;
		}
		// A connection error or any code other than "0000" shows that code in an error dialog.
		if( m_pConnectInfo.IsError() == true || pResult.code != "0000" ){
			GlobalVariable.Instance.ShowErrorDialog(pResult.code, string.Empty);
			m_eState = State.Error;
			GlobalVariable.Instance.LoadingObjDispOff();
			return false;
		}
		
		//成功したのでボタン置きかえる
		ResetBtn(pResult.list);
		return true;
	}
	
	public void OnCloseButtonClick(){
		InuOnButtonClick(m_pCloseButton);
	}
	
	/// <summary>
	/// Builds RentalHeroInfo from the button at index, stores it in GlobalVariable and adds one
	/// employed unit of that hero's type and level; index must be valid for m_pButtonList.
	/// </summary>
	public void SetRentalHero(int index){
		m_eSelectID = 1;
		m_bSelected = true;
		RentalHeroInfo pInfo = new RentalHeroInfo();
		pInfo.Initialize(	m_pButtonList[index].GetUserID(),
							m_pButtonList[index].GetUserName(),
							m_pButtonList[index].GetHeroType(),
							m_pButtonList[index].GetLevel(),
							m_pButtonList[index].GetOffCost(),
							m_pButtonList[index].GetCost(),
							m_pButtonList[index].GetFriendFlag());
		GlobalVariable.Instance.AddRentalHeroInfo(pInfo);
		GlobalVariable.Instance.AddEmployUnit(pInfo.GetHeroType(), 1 , pInfo.GetLevel(), true );
	}
}
