/*
 * Drives a training-facility detail window that shows one character's or one magic's stats for a
 * level, with upgrade deltas when the upgrade overload of Initialize is used. Both Initialize
 * overloads fill the window through SetCharaInfo or SetMagicInfo, and those call SetInfoMationMenu
 * to show, hide and title the ten "Infomation" rows. Button clicks only set flags. Update later
 * consumes the upgrade flag. It checks the resource, stores the type and completion time on the
 * TrainingClass, or opens a crystal-purchase dialog and then handles that dialog's result. The
 * owner polls IsEnd, IsBack and IsShop to decide what to do with the window.
 */
using UnityEngine;

//訓練場詳細確認ウィンドウメニュー
public class LaboAdvanceMenuManager : MonoBehaviour {

	private MessageManager m_pMessageManager = null;
	/// <summary>
	/// Created fresh in Awake; it carries the crystal count and cost kind saved when the shortage
	/// dialog opens, and Update reads them back once that dialog closes.
	/// </summary>
	private CrystalManager m_pCrystalManager = null;			//クリスタル管理クラス

	//ウィンドウ表示項目enum
	enum InfoType {
		None = 0,
		Chara,
		Magic,
		Max,
	}

	//ダイアログモードenum
	enum DialogMode {
		None = 0,
		/// <summary>
		/// Set when the upgrade cost cannot be paid; while it is set, Update only watches the
		/// dialog and InuOnButtonClick ignores clicks.
		/// </summary>
		Error,			//リソース不足
	}

	//キャラ設定用メッセージ
	private Msg[] m_eCharaMsg = new Msg[]{
										Msg.ADV_HP,
										 Msg.ADV_ATTACK,
										 Msg.ADV_ATTACK_SPEED,
										 Msg.ADV_MOVE_SPEED,
										 Msg.ADV_SPECIAL,
										 Msg.ADV_ATTACK_TYPE,
										 Msg.ADV_ATTACK_TARGET,
										 Msg.ADV_EMPLOY_TIME,
										 Msg.ADV_COST,
										 Msg.ADV_SIZE,
									};
	
	//magic設定用メッセージ
	private Msg[] m_eMagicMsg = new Msg[]{Msg.Max,
										  Msg.Max,
										  Msg.ADV_MAGIC_EFFECT,
										  Msg.ADV_RANGE,
										  Msg.ADV_SPECIAL,
										  Msg.ADV_CREATE_TIME,
										  Msg.ADV_COST,
										  Msg.ADV_SIZE,
										  Msg.ADV_DURATION_TIME,
										  Msg.Max,
									};

	/// <summary>
	/// Index i matches m_eCharaMsg[i] and the child row "Infomation/i"; all ten rows are shown for
	/// characters.
	/// </summary>
	private bool[] m_bCharaMenu;						//キャラ用メニュー表示フラグ
	/// <summary>
	/// Rows 0, 1 and 9 are hidden by default for magic; SetInfoMationMenu rebuilds this array on
	/// every call, so per-type edits never reach the next magic.
	/// </summary>
	private bool[] m_bMagicMenu;						//魔法用メニュー表示フラグ

	/// <summary>
	/// Set by the upgrade button and processed on the next Update; cleared on a direct purchase or
	/// when the shortage dialog ends.
	/// </summary>
	private bool m_bSelected;							//アップグレードボタンの判定フラグ
	/// <summary>
	/// Polled by the owner through IsEnd; set by the close button, the back key, a successful
	/// upgrade or the shop choice.
	/// </summary>
	private bool m_bClose;								//閉じる判定フラグ
	private bool m_bBack;								//戻る判定フラグ
	private UILabel m_pTitleLabel;						//タイトル用ラベル
	/// <summary>
	/// Level prefix read once in Awake and prepended to the level number in every title.
	/// </summary>
	private string m_sLevel;							//レベル文字列
	/// <summary>
	/// Chooses the character or magic branch in Update and SetInfoMationMenu, so it must be set
	/// before SetInfoMationMenu runs.
	/// </summary>
	private InfoType m_eInfoType;						//ウィンドウ表示項目タイプ
	private CharacterType m_eCharaType;					//表示キャラ用
	private MagicType m_eMagicType;						//表示魔法用
	private GameObject m_pCloseBtn;						//閉じるボタン		
	private GameObject m_pBackBtn;						//戻るボタン		
	private GameObject m_pUpgradeBtn;					//アップグレードボタン
	/// <summary>
	/// Receives the queued type and completion date; it is null after the preview overload of
	/// Initialize, which hides the upgrade button.
	/// </summary>
	private TrainingClass m_pLaboClass;					//訓練場クラス
	private DialogMode m_eDialogMode;		// ダイアログのモード
	private bool m_bShop;					// shopが呼ばれたか
	/// <summary>
	/// Full upgrade cost saved at the shortage so the crystal path can still spend it after the
	/// dialog.
	/// </summary>
	private int m_iCostValue;				//コスト値
	/// <summary>
	/// Upgrade duration saved at the shortage; the crystal path adds it to the current time for the
	/// completion date.
	/// </summary>
	private System.TimeSpan		m_tCreateTime;		//アップグレード時間
	/// <summary>
	/// Captured from the facility just before it is cleared on a shortage, so a crystal purchase
	/// can register it again.
	/// </summary>
	private CharacterType		m_eSetCharaType;	// 設定するキャラのタイプ
	private MagicType			m_eSetMagicType;	// 設定する魔法のタイプ

	// Use this for initialization
	void Awake () {

		//メッセージ関連取得
		m_pMessageManager = MessageManager.Instance;
		//クリスタル管理クラス取得
		m_pCrystalManager = new CrystalManager();

		//タイトルラベル取得
		m_pTitleLabel = transform.FindChild("Window/Title").GetComponent<UILabel>();
		//閉じるボタン取得
		m_pCloseBtn = transform.FindChild("Window/CloseBtn").gameObject;
		//戻るボタン取得
		m_pBackBtn = transform.FindChild("Window/BackBtn").gameObject;
		//アップグレードボタン取得
		m_pUpgradeBtn = transform.FindChild("Button").gameObject;

		//キャラ用ウィンドウ用ボタン表示用フラグ
		m_bCharaMenu = new bool[]{true,true,true,true,true,true,true,true,true,true,};
		//魔法用ウィンドウ用ボタン表示用フラグ
		m_bMagicMenu = new bool[]{false,false,true,true,true,true,true,true,true,false,};

		//レベル文字列取得
		m_sLevel = m_pMessageManager.GetText(Msg.ADV_LEVEL);

		//時間用文字列タイトルラベル取得
		UILabel timetitleLabel = transform.FindChild("ResearchTime/Title").GetComponent<UILabel>();
		// The research-time heading is set only here, because neither Initialize overload changes
		// it.
		timetitleLabel.text = m_pMessageManager.GetText(Msg.ADV_RESEARCH_TIME);

		GlobalVariable.Instance.ChangeUILabelFont (gameObject);
	}
	
	// Update is called once per frame
	void Update () {

		//ダイアログが表示されていたら処理しない
		if(m_eDialogMode != DialogMode.None) {
			// Dialog branch: everything below it is skipped until the dialog result has been
			// handled.
			GlobalVariable GV = GlobalVariable.Instance;
			DialogBoxManager DBM = GV.GetDialogBoxManager();


			// ダイアログの状態で分岐
			switch(m_eDialogMode) {
				//エラー
				case DialogMode.Error: {
					// The shop choice sets both the shop and close flags, so the owner sees IsShop
					// and IsEnd together and can leave for the shop.
					if(DBM.IsShop() == true) {
						m_bShop = true;
						m_bClose = true;
						GlobalVariable.Instance.CloseDialog();
						m_eDialogMode = DialogMode.None;
					}
					else if(DBM.IsClose() == true) {
						// Stays true unless a second dialog replaces the first, in which case the
						// mode must stay Error for the next frames.
						bool end = true;

						// Closing without the crystal choice falls through to the end step, and
						// the facility stays cleared from the shortage branch.
						if(DBM.IsCrystal()) {
							// Crystal count and cost kind stored by SetLastCrystal and SetLastCost
							// when the shortage dialog was shown.
							int num = m_pCrystalManager.GetLastCrystal();
							AssetCostKind costKind = m_pCrystalManager.GetLastCost();

							//クリスタルの所持数を確認
							bool flag = GlobalVariable.Instance.IsSufficientAssetCost(AssetCostKind.Crystal,num);
							//クリスタル購入できるか判定
							if(flag == true) {
								//クリスタル購入完了処理
								GlobalVariable.Instance.UseAssetCost(AssetCostKind.Crystal,num,false);

								//削減資源消費
								GlobalVariable.Instance.UseAssetCost(costKind,m_iCostValue,true);
								//クリスタルを購入したときの同期処理
								FacilityAutoUpload.Instance.AddSyncUseCrystal(num);
								//訓練場にキャラ登録
								m_pLaboClass.SetCharacterType(m_eSetCharaType);
								//訓練場に魔法登録
								m_pLaboClass.SetMagicType(m_eSetMagicType);
								//訓練場にコンプリートタイマー設定
								m_pLaboClass.SetCharaCompleteDate(GlobalVariable.Instance.GetNowTime().Add(m_tCreateTime));

								// Crystals pay only the shortfall, yet the saved full cost is also
								// passed to UseAssetCost with its last argument true, before the
								// saved type and completion date are stored.
								m_bClose = true;// 閉じる
							}
							else {
								//訓練場にキャラ登録なし
								m_pLaboClass.SetCharacterType(CharacterType.CHR_NONE);
								//訓練場に魔法登録なし
								m_pLaboClass.SetMagicType(MagicType.None);

								//ショップ画面へ遷移
								string title = m_pMessageManager.GetText(Msg.DLG_GOTO_SHOP_TITLE_01).ToString ();
								// Not enough crystals either: the facility is cleared again and
								// the same dialog is reused as a go-to-shop prompt.
								string message = m_pMessageManager.GetText(Msg.DLG_GOTO_SHOP_MSG_01,MessageManager.Instance.GetText(Msg.IFO_CRYSTAL_NAME)).ToString();
								// The dialog now offers the shop button, so the next frames go
								// through the IsShop check above.
								DBM.Initialize(global::BtnType.ShopBtn,title,message,false,0,BtnItemType.Crystal);
								// Keeps DialogMode.Error so Update keeps waiting on the new shop
								// prompt.
								end = false;
							}
						}

						// 終了
						if(end == true) {
							// Clearing the flag stops the upgrade branch from running again once
							// the dialog mode returns to None.
							m_bSelected = false;
							GlobalVariable.Instance.CloseDialog();
							m_eDialogMode = DialogMode.None;
						}
					}
				}
				break;
			}

			// Return so the back key and upgrade handling never run while a dialog is open.
			return;
		}

		//戻るボタンを押したら終了する
		if(GlobalVariable.Instance.IsPressBackKey()) {
			// The hardware back key acts like the close button, not the back button.
			InuOnButtonClick(m_pCloseBtn);
			return ;
		}
		
		//アップグレードボタン判定フラグがONになっていたら処理を行う
		if(m_bSelected == true) {
			// Upgrade branch: the costs come from the level after the current one, and the
			// facility is assigned before funds are checked.
			GlobalVariable GV = GlobalVariable.Instance;
			System.DateTime nowDate = GV.GetNowTime();

			//アップグレードキャラか魔法かによって訓練場クラスに登録するものが変わる
			AssetCostKind costKind = AssetCostKind.None;
			int costNum = 0;
			System.TimeSpan timeSpan;

			// Current level. For example, a character at level 2 reads level item 3 for its cost
			// kind, cost amount and training time.
			int iLevel = 0;
			if(m_eInfoType == InfoType.Chara) {
				//キャラのレベルを取得 
				iLevel = CharacterManager.Instance.GetUnitLevel(m_eCharaType);

				//次のレベル
				CharaLevelItem pNextInfo = CharacterManager.Instance.GetCharaInfo(m_eCharaType).GetLevelItem(iLevel + 1);

				//情報を取得
				costKind = pNextInfo.GetLaboCostKind();
				// Cost amount and training duration for the next character level.
				costNum = pNextInfo.GetLaboCostNum();
				timeSpan = pNextInfo.GetLaboCreateTime();

				//訓練場にキャラ登録
				m_pLaboClass.SetCharacterType(m_eCharaType);
				//訓練場に魔法登録なし
				m_pLaboClass.SetMagicType(MagicType.None);
			}
			else {
				//魔法のレベル取得
				iLevel = MagicManager.Instance.GetMagicLevel(m_eMagicType);

				//次のレベル
				MagicTypeLevelInfo pNextInfo = MagicManager.Instance.GetMagicTypeInfo(m_eMagicType).GetMagicTypeLevelInfo(iLevel+1);

				//情報を取得
				costKind = pNextInfo.GetCostType();
				// Magic reads the same three values from its next level info, using differently
				// named getters.
				costNum = pNextInfo.GetCostNum();
				timeSpan = pNextInfo.GetDevelopTime();

				//訓練場にキャラ登録なし
				m_pLaboClass.SetCharacterType(CharacterType.CHR_NONE);
				//訓練場に魔法登録
				m_pLaboClass.SetMagicType(m_eMagicType);
			}

			//リソースの所持数を確認
			bool buyflag = GV.IsSufficientAssetCost(costKind,costNum);
		
			//リソース所持数が条件を満たしているか判定
			if(buyflag == true) {
				//訓練場にコンプリートタイマー設定
				m_pLaboClass.SetCharaCompleteDate(nowDate.Add(timeSpan));
				//リソースを減らす処理
				GV.UseAssetCost(costKind,costNum,false);

				// Paid directly: clear the request and ask the owner to close the window.
				m_bSelected = false;
				m_bClose = true;
			}
			else {

				// Read back what was just assigned above, so the crystal path can restore it after
				// clearing.
				m_eSetCharaType = m_pLaboClass.GetCharacterType();
				m_eSetMagicType = m_pLaboClass.GetMagicType();
			
				//訓練場にキャラ登録なし
				m_pLaboClass.SetCharacterType(CharacterType.CHR_NONE);

				//訓練場に魔法登録なし
				m_pLaboClass.SetMagicType(MagicType.None);

				//所持リソースの取得
				int value = 0;
				string szTxt = string.Empty;
				// Only Mana, Gold and Resource are read; for any other kind value stays 0 and the
				// name stays empty, so lack equals the full cost.
				switch (costKind)
				{
				case AssetCostKind.Mana:
					value = GV.GetManaValue().GetValue();
					szTxt = m_pMessageManager.GetText(Msg.IFO_MANA_NAME);
					break;
				case AssetCostKind.Gold:
					value = GV.GetGoldValue().GetValue();
					szTxt = m_pMessageManager.GetText(Msg.IFO_GOLD_NAME);
					break;
				case AssetCostKind.Resource:
					value = GV.GetResourceInfoValue().GetValue();
					szTxt = m_pMessageManager.GetText(Msg.IFO_RESOURCE_NAME);
					break;
				}

				//LACK値を計算しクリスタル数を取得
				int lack = costNum - value;
				int crystal = m_pCrystalManager.GetCrystal(lack,costKind);

				//LACK値とクリスタル数をダイアログ表示終了後のクリスタル購入用に保存する
				m_pCrystalManager.SetLastCrystal(crystal);
				m_pCrystalManager.SetLastCost(costKind);
				m_iCostValue = costNum;
				m_tCreateTime = timeSpan;


				//追加アイテムの状態でダイアログ初期化
				m_eDialogMode = DialogMode.Error;
				string title = m_pMessageManager.GetText(Msg.DLG_GOTO_SHOP_TITLE_01).ToString ();
				// Message fields are the resource name, the shortfall and the crystal count, each
				// passed through NumberSpacing.
				string message = m_pMessageManager.GetText(Msg.DLG_RESOURCE_BUY_MSG,szTxt,GV.NumberSpacing(lack),GV.NumberSpacing(crystal)).ToString();
				// The crystal count is passed to ShowDialog along with the crystal button type.
				GlobalVariable.Instance.ShowDialog(global::BtnType.CrystalBtn,title,message,crystal, BtnItemType.Crystal);
			}
			
		}
	}

	//初期化処理
	//item : 表示アイコン、pBaseClass : 訓練クラス
	public void Initialize( LB_IconItem item, TrainingClass pBaseClass )
	{
		//ウィンドウ情報設定
		if(item.GetCharacterType() != CharacterType.CHR_NONE) {
			// A character is shown when the icon item carries one; otherwise its magic type is
			// used.
			int Level = CharacterManager.Instance.GetUnitLevel(item.GetCharacterType());
			SetCharaInfo(item.GetCharacterType(),Level,true);
		}
		else {
			int Level = MagicManager.Instance.GetMagicLevel(item.GetMagicType());
			SetMagicInfo(item.GetMagicType(),Level,true);
		}
		
		//ウィンドウ調整
		transform.FindChild ("Coming").gameObject.SetActive (false);
		transform.FindChild ("NextArrow").gameObject.SetActive (false);
		transform.FindChild ("Coming/Title").gameObject.SetActive (false);
		transform.FindChild ("Button").gameObject.SetActive (true);
		transform.FindChild ("ResearchTime").gameObject.SetActive (true);

		// Both panels sit at y 100 here; the preview overload uses 100 only for characters.
		transform.FindChild ("Character").localPosition = new Vector3 (-220,100 , 0);
		transform.FindChild ("Magic").localPosition = new Vector3 (-220,100 , 0);

		//初期化
		m_pLaboClass = pBaseClass;

		// Resets every flag and the dialog mode so a reused window does not keep an old result.
		m_bSelected = false;
		m_bClose = false;
		m_bBack = false;
		m_bShop = false;
		m_eDialogMode = DialogMode.None;
	}

	//初期化処理
	//eCharaType :	表示するキャラのタイプ
	//eMagicType :	表示する魔法のタイプ
	//iLevel :		表示レベル
	public void Initialize( CharacterType eCharaType, MagicType eMagicType, int iLevel )
	{
		bool bShowInfo 			= false;	// 説明表示フラグ
		bool bShowUnlock		= false;		// 解放レベル表示フラグ

		float			fUpPosY = 0.0f;

		int iViewLevel = iLevel;	// 開放表示レベル

		// The unlock table for the training facility decides whether a next level is shown in the
		// preview.
		UnlockInfo pInfo = FacilityItemManager.Instance.GetUnloCkInfo(FacilityType.Training);
		FacilityItem pMaxLevelItem = FacilityItemManager.Instance.GetItem(FacilityType.Training);	// 訓練場のレベル
		// The facility's top level index, used to read the character's unlock level at that
		// facility level.
		int iMaxLevel = pMaxLevelItem.GetMaxLevel() - 1;
		//キャラ情報表示
		if(eCharaType != CharacterType.CHR_NONE) {
			SetCharaInfo(eCharaType,iLevel,false);
			
			//レベル毎解放用情報取得
			TrainingUnlockItem item = pInfo.GetTrainingUnlockItem(eCharaType);

			//最大レベルでの解放レベルを取得
			int iNextExp = item.GetUnlockLevel(iMaxLevel);
			//次のレベルが解放レベルに達している場合の処理
			if(iNextExp <= (iLevel+1)) {
				// The next level reaches the unlock level. For example, unlock 5 with iLevel 4
				// gives 5 <= 5, so the unlock title shows and the icon stays at level 4.
				bShowUnlock = true;	//アップグレード不可
				iViewLevel = iLevel;
			}
			else {
				// Otherwise the "Coming" icon previews the next level, e.g. 3 for iLevel 2.
				iViewLevel = iLevel + 1;
			}
			// Only characters move the panels to y 100 and show the Coming panel; magic keeps y 0
			// with the panel hidden.
			fUpPosY = 100f;
			bShowInfo = true;
		
			string CharaIconFile = CharacterManager.Instance.GetInfoIconFileName(eCharaType,iViewLevel);

			Texture2D apDemoIcon = (Texture2D)Resources.Load("design/UI/CharaIcon/InfoIcon/" + CharaIconFile);

			transform.FindChild("Coming/InfoIcon").GetComponent<UITexture>().mainTexture = apDemoIcon;
			transform.FindChild("Coming/InfoIcon").gameObject.transform.localPosition = new Vector3(0f, 25f,0f);

		}
		//魔法情報表示
		else {
			SetMagicInfo(eMagicType,iLevel,false);
		}

		transform.FindChild ("Coming").gameObject.SetActive (bShowInfo);
		transform.FindChild ("NextArrow").gameObject.SetActive (bShowInfo);
		transform.FindChild ("Coming/Title").gameObject.SetActive (bShowUnlock);
		// Preview mode hides the upgrade button and research time, so nothing can be bought from
		// it.
		transform.FindChild ("Button").gameObject.SetActive (false);
		transform.FindChild ("ResearchTime").gameObject.SetActive (false);
		//ウィンドウ調整
		transform.FindChild("Character").localPosition = new Vector3(-220,fUpPosY , 0);
		transform.FindChild("Magic").localPosition = new Vector3(-220,fUpPosY , 0);

		// No facility in preview mode; the upgrade branch of Update expects a non-null
		// m_pLaboClass.
		m_pLaboClass = null;
		//初期化
		m_bSelected = false;
		m_bClose = false;
		m_bBack = false;
		m_bShop = false;
		m_eDialogMode = DialogMode.None;
	}

	//キャラ情報を設定する
	public void SetCharaInfo(CharacterType eType,int iLevel,bool bUpGrade)
	{
		// Container of the ten numbered info rows that are filled below.
		GameObject infoObj = transform.FindChild("Infomation").gameObject;
		
		//ウィンドウ表示タイプ設定
		m_eInfoType = InfoType.Chara;
		//ウィンドウ調整
		SetInfoMationMenu();

		//アップグレードキャラを取得
		m_eCharaType = eType;
		// Setting the magic type to None keeps the current state character-only.
		m_eMagicType = MagicType.None;

		//キャラを表示用に設定
		GameObject Obj = transform.FindChild("Character").gameObject;
		Obj.SetActive(true);
		
		//魔法を非表示用に設定
		Obj = transform.FindChild("Magic").gameObject;
		Obj.SetActive(false);

		// The icon shows the current level, not the next one.
		string CharaIconFile = CharacterManager.Instance.GetInfoIconFileName(m_eCharaType,iLevel);
		
		Texture2D apDemoIcon = (Texture2D)Resources.Load("design/UI/CharaIcon/InfoIcon/" + CharaIconFile);
		
		transform.FindChild("Character/InfoIcon").GetComponent<UITexture>().mainTexture = apDemoIcon;
		transform.FindChild("Character/InfoIcon").gameObject.transform.localPosition = new Vector3(0f, 25f,0f);
		
		CharaInfo Info = CharacterManager.Instance.GetCharaInfo(m_eCharaType);
		// The next level is read even without bUpGrade, because the research time and cost below
		// use it.
		CharaLevelItem LevInfo = Info.GetLevelItem(iLevel);
		CharaLevelItem NextLevInfo = Info.GetLevelItem(iLevel + 1);
		//タイトルを"名前 (LV.レベル" or "名前 (LV.レベル → LV.レベル)"に設定
		if(bUpGrade == true) {
			// The title is left without a closing parenthesis; _SetTitleLabel adds "→" and
			// "(iLevel+2))". For example, iLevel 0 reads "Name (LV1 → 2)".
			m_pTitleLabel.text = Info.GetName() + " (" + m_sLevel + (iLevel + 1).ToString();
			_SetTitleLabel(iLevel);
		}
		else {
			// Preview titles close the parenthesis and blank the arrow and next-level labels.
			m_pTitleLabel.text = Info.GetName() + " (" + m_sLevel + (iLevel + 1).ToString() + ")";
			transform.FindChild("Window/ArrowText").GetComponent<UILabel>().text = string.Empty;
			transform.FindChild("Window/Text").GetComponent<UILabel>().text = string.Empty;			
		}

		//工房所要時間設定
		UILabel timelabel = transform.FindChild("ResearchTime/time").GetComponent<UILabel>();
		// IsDispTimeSecond decides whether GetTimeStr includes seconds for this duration.
		bool bSecond = GlobalVariable.Instance.IsDispTimeSecond(NextLevInfo.GetLaboCreateTime());
		timelabel.text = GlobalVariable.Instance.GetTimeStr (NextLevInfo.GetLaboCreateTime(),bSecond,false,false,false,false);

		//工房リソースコスト設定
		UILabel costnum = transform.FindChild("Button/Number").GetComponent<UILabel>();
		costnum.text = NextLevInfo.GetLaboCostNum().ToString();
		// Each cost kind below Max except None has an icon child named after the enum value; only
		// the next level's kind is left active.
		for(int i = 0;i < (int)AssetCostKind.Max;i++) {
			AssetCostKind eCostType = (AssetCostKind)i;
			//コスト表示判定
			if(eCostType == AssetCostKind.None) {
				continue;
			}
			//リソース設定
			if(eCostType == NextLevInfo.GetLaboCostKind()) {
				transform.FindChild("Button/Icon/" + eCostType.ToString()).gameObject.SetActive(true);
			}
			else {
				transform.FindChild("Button/Icon/" + eCostType.ToString()).gameObject.SetActive(false);
			}
		}
		//貯蓄リソースに対してコストが足りてない場合の処理
		Color textcolor = new Color(1f,1f,1f);
		// The cost number turns red when the held amount is short; white is restored otherwise
		// because the window is reused.
		bool flag = GlobalVariable.Instance.IsSufficientAssetCost(NextLevInfo.GetLaboCostKind(),NextLevInfo.GetLaboCostNum());
		//判定
		if(flag == false) {
			//設定色・・・赤
			textcolor = new Color(1f,0f,0f);
		}
		costnum.color = textcolor;
		
		//HP
		LaboInfomationItem itemObj = infoObj.transform.FindChild("0").GetComponent<LaboInfomationItem>();
		itemObj.SetLabel(LevInfo.GetHP().ToString());
		// Upgrade delta is next minus current, e.g. HP 120 to 150 shows 30.
		itemObj.SetUpgradeLabel( bUpGrade == true ? (NextLevInfo.GetHP() - LevInfo.GetHP()).ToString() : string.Empty );
		
		//攻撃力
		itemObj = infoObj.transform.FindChild("1").GetComponent<LaboInfomationItem>();
		itemObj.SetLabel(LevInfo.GetAttackPoint().ToString());
		itemObj.SetUpgradeLabel( bUpGrade == true ? (NextLevInfo.GetAttackPoint() - LevInfo.GetAttackPoint() ).ToString() : string.Empty );
		
		//攻撃速度
		itemObj = infoObj.transform.FindChild("2").GetComponent<LaboInfomationItem>();
		itemObj.SetLabel(LevInfo.GetAttackInterval().ToString());
		string messageText = string.Empty;
		// The attack interval delta is shown only when it grows; zero or a drop leaves the label
		// empty.
		if( bUpGrade == true && 0.0f < NextLevInfo.GetAttackInterval() - LevInfo.GetAttackInterval() ) {
				messageText = (NextLevInfo.GetAttackInterval() - LevInfo.GetAttackInterval()).ToString();
		}
		itemObj.SetUpgradeLabel( messageText );
		
		//移動速度
		itemObj = infoObj.transform.FindChild("3").GetComponent<LaboInfomationItem>();
		itemObj.SetLabel(Info.GetWalkSpeedText());
		itemObj.SetUpgradeLabel(string.Empty);
		
		//特殊効力
		itemObj = infoObj.transform.FindChild("4").GetComponent<LaboInfomationItem>();
		itemObj.SetLabel(Info.GetDesc());
		itemObj.SetUpgradeLabel(string.Empty);
		
		//攻撃タイプ
		itemObj = infoObj.transform.FindChild("5").GetComponent<LaboInfomationItem>();
		itemObj.SetLabel(Info.GetAttackType());
		itemObj.SetUpgradeLabel(string.Empty);
		
		//攻撃対象/優先順位
		itemObj = infoObj.transform.FindChild("6").GetComponent<LaboInfomationItem>();
		itemObj.SetLabel(Info.GetAttackTarget() + "/" + Info.GetAttackPriprity());
		itemObj.SetUpgradeLabel(string.Empty);
		
		//雇用時間	
		itemObj = infoObj.transform.FindChild("7").GetComponent<LaboInfomationItem>();
		itemObj.SetLabel(GlobalVariable.Instance.GetTimeStr (LevInfo.GetCreateTime(),true,false,false,false,false));
		itemObj.SetUpgradeLabel(string.Empty);
		// This second call decides the label: the creation-time delta from _SetSubTime, which is
		// empty unless the time grows.
		itemObj.SetUpgradeLabel( bUpGrade == true ? _SetSubTime(LevInfo.GetCreateTime(),NextLevInfo.GetCreateTime()) : string.Empty );
		
		//削減資源
		itemObj = infoObj.transform.FindChild("8").GetComponent<LaboInfomationItem>();
		itemObj.SetLabel(LevInfo.GetCostNum().ToString());
		itemObj.SetUpgradeLabel( bUpGrade == true ? (NextLevInfo.GetCostNum() - LevInfo.GetCostNum() ).ToString() : string.Empty );

		//天界石コスト
		itemObj = infoObj.transform.FindChild("9").GetComponent<LaboInfomationItem>();
		itemObj.SetLabel(Info.GetRecastSize().ToString());
		itemObj.SetUpgradeLabel(string.Empty);
		
	}
	
	//魔法情報を設定する
	public void SetMagicInfo(MagicType eType,int iLevel,bool bUpGrade)
	{
		MessageManager pMessageManager = MessageManager.Instance;
		
		GameObject infoObj = transform.FindChild("Infomation").gameObject;
		
		//ウィンドウ表示タイプ設定
		m_eCharaType = CharacterType.CHR_NONE;
		m_eMagicType = eType;
		m_eInfoType = InfoType.Magic;
		//ウィンドウ調整
		SetInfoMationMenu();
		
		//キャラを非表示用に設定		
		GameObject Obj = transform.FindChild("Character").gameObject;
		Obj.SetActive(false);
		
		//魔法を表示用に設定
		Obj = transform.FindChild("Magic").gameObject;
		Obj.SetActive(true);
		
		//魔法情報を取得
		MagicTypeInfo Info = MagicManager.Instance.GetMagicTypeInfo(m_eMagicType);
		MagicTypeLevelInfo LevInfo = Info.GetMagicTypeLevelInfo(iLevel);
		// Without bUpGrade the next level equals the current one, so the time and cost show
		// current values and every delta is zero.
		MagicTypeLevelInfo NextLevInfo = LevInfo;
		if(bUpGrade == true) {
			NextLevInfo = Info.GetMagicTypeLevelInfo(iLevel+1);
		}

		//タイトルを"名前 (LV.レベル" or "名前 (LV.レベル → LV.レベル)"に設定
		if(bUpGrade == true) {
			// Same open-parenthesis title as for characters, finished by _SetTitleLabel.
			m_pTitleLabel.text = Info.GetMagicName() + " (" + m_sLevel + (iLevel + 1).ToString();
			_SetTitleLabel(iLevel);
		}
		else {
			m_pTitleLabel.text = Info.GetMagicName() + " (" + m_sLevel + (iLevel + 1).ToString() + ")";
			transform.FindChild("Window/ArrowText").GetComponent<UILabel>().text = string.Empty;
			transform.FindChild("Window/Text").GetComponent<UILabel>().text = string.Empty;			
		}


		//工房所要時間設定
		UILabel timelabel = transform.FindChild("ResearchTime/time").GetComponent<UILabel>();
		bool bSecond = GlobalVariable.Instance.IsDispTimeSecond(NextLevInfo.GetDevelopTime());
		timelabel.text = GlobalVariable.Instance.GetTimeStr (NextLevInfo.GetDevelopTime(),bSecond,false,false,false,false);
		
		//工房リソースコスト設定
		UILabel costnum = transform.FindChild("Button/Number").GetComponent<UILabel>();
		costnum.text = NextLevInfo.GetCostNum().ToString();
		for(int i = 0;i < (int)AssetCostKind.Max;i++) {
			AssetCostKind eCostType = (AssetCostKind)i;
			//コスト表示判定
			if(eCostType == AssetCostKind.None) {
				continue;
			}
			//リソース設定
			if(eCostType == NextLevInfo.GetCostType()) {
				transform.FindChild("Button/Icon/" + eCostType.ToString()).gameObject.SetActive(true);
			}
			else {
				transform.FindChild("Button/Icon/" + eCostType.ToString()).gameObject.SetActive(false);
			}
		}
		
		//貯蓄リソースに対してコストが足りてない場合の処理
		Color textcolor = new Color(1f,1f,1f);
		
		bool flag = GlobalVariable.Instance.IsSufficientAssetCost(NextLevInfo.GetCostType(),NextLevInfo.GetCostNum());
		
		//判定
		if(flag == false) {
			//設定色・・・赤
			textcolor = new Color(1f,0f,0f);
		}
		costnum.color = textcolor;
		
		//アイコン登録
		UITexture texture = transform.FindChild("Magic/Icon").GetComponent<UITexture>();
		// Icon folder; CreateIconFileName supplies the file for the current level.
		string ResPath = "design/UI/MagicIcon/";
		
		//アイコンの画像名取得
		string IconName = MagicManager.Instance.CreateIconFileName(m_eMagicType,iLevel);
		
		//登録
		texture.mainTexture = (Texture2D)Resources.Load(ResPath + IconName);
		
		// Only these three types have a second effect in row 1, matching the rows that
		// SetInfoMationMenu enables.
		if(	eType == MagicType.ClockUp ||
			eType == MagicType.Fever ||
			eType == MagicType.Rolling ) {
			//効果1
			LaboInfomationItem itemObj = infoObj.transform.FindChild("1").GetComponent<LaboInfomationItem>();
			itemObj.SetLabel(_SetMagicEffectText(LevInfo.GetPramA(),eType,1));
			// Effect number 1 picks the secondary wording; a delta that is not positive gives an
			// empty label.
			itemObj.SetUpgradeLabel(bUpGrade == true ? _SetMagicEffectText(NextLevInfo.GetPramA() - LevInfo.GetPramA(),eType,1) : string.Empty );
		}
		
		int power = LevInfo.GetPower();
		int upgradePower = NextLevInfo.GetPower();
		//ローリングアップの場合PramBの値で表示を行う
		if( eType == MagicType.Rolling ) {
			// Rolling shows PramB in row 2 instead of power.
			power = LevInfo.GetPramB();
			upgradePower = NextLevInfo.GetPramB();
		}
		
		//効果２および３
		LaboInfomationItem item2Obj = infoObj.transform.FindChild("2").GetComponent<LaboInfomationItem>();
		item2Obj.SetLabel(_SetMagicEffectText(power,eType,0));
		// Effect number 0 picks the main wording for each type.
		item2Obj.SetUpgradeLabel(bUpGrade == true ? _SetMagicEffectText(upgradePower - power,eType,0) : string.Empty );
		
		//範囲
		LaboInfomationItem item3Obj = infoObj.transform.FindChild("3").GetComponent<LaboInfomationItem>();
		// The range message id comes from the magic's range value, and PramC is inserted as the
		// number.
		item3Obj.SetLabel(pMessageManager.GetText(pMessageManager.GetTextID(Info.GetMagicRange()),LevInfo.GetPramC().ToString()));
		item3Obj.SetUpgradeLabel(string.Empty);
		
		//特殊効力
		LaboInfomationItem item4Obj = infoObj.transform.FindChild("4").GetComponent<LaboInfomationItem>();
		item4Obj.SetLabel(Info.GetMagicProperty());
		
		//詠唱時間
		LaboInfomationItem item5Obj = infoObj.transform.FindChild("5").GetComponent<LaboInfomationItem>();
		// Cast time uses the same time formatting as the character creation time.
		item5Obj.SetLabel( GlobalVariable.Instance.GetTimeStr (LevInfo.GetTime(),true,false,false,false,false) );
		item5Obj.SetUpgradeLabel( bUpGrade == true ? _SetSubTime(LevInfo.GetTime(),NextLevInfo.GetTime()) : string.Empty );
		
		//使用マナ
		LaboInfomationItem item6Obj = infoObj.transform.FindChild("6").GetComponent<LaboInfomationItem>();
		item6Obj.SetLabel(LevInfo.GetMana().ToString());
		// Mana delta is printed as is, including zero or negative values.
		item6Obj.SetUpgradeLabel( bUpGrade == true ? ( NextLevInfo.GetMana() - LevInfo.GetMana() ).ToString() : string.Empty );
		
		//天界石消費量
		LaboInfomationItem item7Obj = infoObj.transform.FindChild("7").GetComponent<LaboInfomationItem>();
		item7Obj.SetLabel(Info.GetCost().ToString());
		item7Obj.SetUpgradeLabel(string.Empty);
		
		//効果時間(エクスプロージョン、フィーバー以外)
		if(m_eMagicType != MagicType.Explosion && m_eMagicType != MagicType.Fever) {
			// Row 8 holds the effect duration; for ClockUp it comes from PramB, for the others
			// from PramA.
			string label = string.Empty;
			string upgradeLabel = string.Empty;
			int value = 0;
			
			//効果値が他と異なるためここでのみ判定
			if(m_eMagicType == MagicType.ClockUp) {
				
				label = m_pMessageManager.GetText(Msg.IFO_TIME_STRING_03,LevInfo.GetPramB().ToString());
				value = NextLevInfo.GetPramB() - LevInfo.GetPramB();
			}
			else {
				label = m_pMessageManager.GetText(Msg.IFO_TIME_STRING_03,LevInfo.GetPramA().ToString());
				value = NextLevInfo.GetPramA() - LevInfo.GetPramA();
			}
			
			// The duration delta is shown only when upgrading and it is positive.
			if(bUpGrade == true && 0 < value ) {
				upgradeLabel = m_pMessageManager.GetText(Msg.IFO_TIME_STRING_03,value.ToString());
			}
			LaboInfomationItem item8Obj = infoObj.transform.FindChild("8").GetComponent<LaboInfomationItem>();
			item8Obj.SetLabel(label);
			item8Obj.SetUpgradeLabel(upgradeLabel);
		}
		else {
			// Explosion and Fever hide row 8; the next SetInfoMationMenu call turns it back on
			// from the rebuilt flags.
			infoObj.transform.FindChild("8").gameObject.SetActive(false);
		}
	}

	//解放タイプタイトルラベル設定
	private void _SetTitleLabel(int iLevel) {
		// Title's left edge plus half its width, e.g. x -100 with width 300 gives 50; the arrow
		// goes at 55 and the level text at 55+32+5 = 92.
		float fPosX = transform.FindChild("Window/Title").gameObject.transform.localPosition.x;
		float fTitleFrameWidthHalf = m_pTitleLabel.width / 2f;
		
		float fCenterPos = fPosX + fTitleFrameWidthHalf;
		
		//矢印設定
		transform.FindChild("Window/ArrowText").gameObject.SetActive(true);
		// Arrow between the current and next level.
		transform.FindChild("Window/ArrowText").GetComponent<UILabel>().text = "→";
		//位置調整
		Vector3 ArrowPos = transform.FindChild("Window/ArrowText").gameObject.transform.localPosition;
		ArrowPos.x = fCenterPos + 5f;
		transform.FindChild("Window/ArrowText").gameObject.transform.localPosition = ArrowPos;
		
		//カッコ表示設定
		transform.FindChild("Window/Text").GetComponent<UILabel>().text = (iLevel + 2).ToString() + ")";
		//位置調整
		Vector3 PosParent = transform.FindChild("Window/Text").gameObject.transform.localPosition;
		PosParent.x = fCenterPos + 5f + 32f + 5f;
		transform.FindChild("Window/Text").gameObject.transform.localPosition = PosParent;
	}
	
	//差分の時刻表示設定
	//time:現在時刻,upgradeTime:アップグレード後の時刻
	private string _SetSubTime(System.TimeSpan time,System.TimeSpan upgradeTime) {
		
		string str;
		// Difference as next minus current; for example, 30s to 25s gives -5s.
		System.TimeSpan ans = upgradeTime.Subtract(time);

		str = GlobalVariable.Instance.GetTimeStr(ans,true,false,false,false,false);
		// A zero or negative difference gives an empty string, so only longer times are shown.
		if(ans.TotalSeconds <= 0.0) {
			str = string.Empty;
		}
		return str;
		
	}
	
	//魔法効果時間用文字列取得
	//iValue:表示する値,eType:魔法のタイプ
	private string _SetMagicEffectText(int iValue,MagicType eType,int iEffectNum = 0) {
		
		string label = string.Empty;

		//値が0の場合空欄にする
		if(iValue <= 0) {
			return label;
		}

		// Types not listed here also return an empty label.
		switch(eType) {
		case MagicType.Explosion:
			label = m_pMessageManager.GetText(Msg.ADV_MAGIC_DAMAGE,iValue.ToString());
			break;
		case MagicType.Rolling:
			// For Rolling, ClockUp and Fever, effect 0 picks the row-2 wording and any other
			// number the row-1 wording.
			if(iEffectNum == 0) {
				label = m_pMessageManager.GetText(Msg.ADV_MAGIC_NUM,iValue.ToString());
			}
			else {
				label = m_pMessageManager.GetText(Msg.ADV_MAGIC_ROLL_LV,iValue.ToString());
			}
			break;
		case MagicType.Typhoon:
			label = m_pMessageManager.GetText(Msg.ADV_MAGIC_ON_NUM,iValue.ToString());
			break;
		case MagicType.FreshFlash:
			label = m_pMessageManager.GetText(Msg.ADV_MAGIC_HEAL,iValue.ToString());
			break;
		case MagicType.ClockUp:
			if(iEffectNum == 0) {
				label = m_pMessageManager.GetText(Msg.ADV_MAGIC_ATTACK_UP,iValue.ToString());
			}
			else {
				label = m_pMessageManager.GetText(Msg.ADV_MAGIC_SPEED_UP,iValue.ToString());
			}
			break;
		case MagicType.Fever:
			if(iEffectNum == 0) {
				label = m_pMessageManager.GetText(Msg.ADV_MAGIC_FEVER_00,iValue.ToString());
			}
			else {
				label = m_pMessageManager.GetText(Msg.ADV_MAGIC_FEVER_01,iValue.ToString());
			}
			break;
		
		}

		return label;
	}
	
	//ウィンドウ調整処理
	public void SetInfoMationMenu() {
		
		// Rebuilt each call so the Typhoon change to row 8 and the row 1 change do not carry over.
		m_bMagicMenu = new bool[]{false,false,true,true,true,true,true,true,true,false,};

		Msg[] eMsg;
		bool[] btype;
		// タイプにより表示、非表示を切り替え
		if (m_eInfoType == InfoType.Chara) {
			// The character rows use the fixed titles and flags as they are.
			eMsg = m_eCharaMsg;
			btype = m_bCharaMenu;
		}
		else {
			eMsg = m_eMagicMsg;
			btype = m_bMagicMenu;

			if( m_eMagicType == MagicType.ClockUp ||
				m_eMagicType == MagicType.Fever ||
				m_eMagicType == MagicType.Rolling ) {
				// Writes into the shared m_eMagicMsg array, so this title stays for later calls;
				// row 1 is only shown for these three types.
				eMsg[1] = Msg.ADV_MAGIC_EFFECT;
				btype[1] = true;
			}
			else if( m_eMagicType == MagicType.Typhoon ) {
				// Typhoon hides the duration row, although SetMagicInfo still fills it.
				btype[8] = false;
			}
		}

		// Ten rows, matching the length of both message arrays and both flag arrays.
		for(int i = 0; i < 10; i++) {
			UILabel TitleLabel;

			GameObject obj = transform.FindChild ("Infomation/"+ i.ToString()).gameObject;
			TitleLabel = obj.transform.FindChild("Title").GetComponent<UILabel>();

			// Hidden rows keep their old title text, because titles are set only for visible rows.
			obj.SetActive(btype[i]);

			if(btype[i]) {
				TitleLabel.text = m_pMessageManager.GetText(eMsg[i]);
			}
			
		}
	}
	

	//終了用処理
	public void Release () {
		
	}

	//閉じるボタン該当判定
	public bool IsEnd()
	{
		// Polled by the owner; true after close, the back key, a paid upgrade or the shop choice.
		return m_bClose;
	}

	//戻るボタン該当判定
	public bool IsBack()
	{
		// True after the window's back button, which differs from the hardware back key.
		return m_bBack;
	}
	
	//Shop判定
	public bool IsShop()
	{
		// True only when the shortage dialog's shop button was used.
		return m_bShop;
	}
	
	//ボタン処理
	//obj:クリックされたオブジェクト(閉じる、アップグレードボタン)
	public void InuOnButtonClick(GameObject obj)
	{
		//ダイアログが表示されていたら飛ばす
		if(m_eDialogMode != DialogMode.None) {
			// Clicks are ignored while the shortage or shop dialog is open.
			return;
		}

		//閉じるボタンの判定フラグを設定する
		if( obj == m_pCloseBtn ) {
			m_bClose = true;
			//効果音
			SoundManager.Instance.PlaySE(SE_LIST.SYS_CANCEL, false);
		}
		//アップグレードボタンの判定フラグを設定する
		else if( obj == m_pUpgradeBtn ) {
			// Only raises the request; Update does the cost check on the next frame.
			m_bSelected = true;
			//効果音
			SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);
			
		}	
		//戻るボタンの判定フラグを設定する
		else if( obj == m_pBackBtn ) {
			// Sets only the back flag, with the same cancel sound as close.
			m_bBack = true;			
			//効果音
			SoundManager.Instance.PlaySE(SE_LIST.SYS_CANCEL, false);
		}
	}
	
	
	//戻るボタンを押した際の処理
	public void OnBackButtonClick()
	{
		// UI event entry for the back button; it goes through the same dialog guard.
		InuOnButtonClick(m_pBackBtn);
	}
	
	//ウィンドウを閉じるボタンを押した際の処理
	public void OnCloseButtonClick()
	{
		// UI event entry for the close button.
		InuOnButtonClick(m_pCloseBtn);
	}
}
