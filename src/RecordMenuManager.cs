/*
 * Runs the achievement list screen. Awake caches widgets and reads a text table whose lines are
 * rows of achievement names. Initialize rebuilds the list with at most one entry per row, taking
 * the first achievement in each row whose reward is not yet claimed. InuOnButtonClick handles
 * closing, the social button and claiming a cleared achievement's rewards. Update advances a small
 * state machine for Google Play sign-in and server registration, and resets state once a dialog is
 * dismissed.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

// 実績達成メニュー
public class RecordMenuManager : MonoBehaviour
{
	// 内部状態
	private enum State
	{
		None,
		GooglePlayLoginProc,
		GooglePlayServerSendProc,
		Error,
	};

	/// <summary>
	/// Only None accepts button input. Any other value blocks InuOnButtonClick until a dismissed
	/// dialog or a successful _ServerRecieveProc returns the state to None.
	/// </summary>
	private State			m_eState;
	private GameObject		m_pCloseBtn;
	private GameObject		m_pFriendBtn;
	private MessageManager	m_pMessageManager;
	private GlobalVariable	m_pGlobalMng;
	private SocialManager	m_pSocialMng;
	private int				m_iListNum;
	private Vector3			m_vInitPos;
	private UIScrollView	m_pScrollBaseObj;
	private UIGrid			m_pGridBaseObj;
	/// <summary>
	/// An inactive template row in the grid; Initialize reuses it for row 0 and clones it for every
	/// other row.
	/// </summary>
	private GameObject		m_pItemBaseObj;
	private List<RecordItemManager> m_pItemList;		// ベースオブジェクトから複製したItemを取っておく
	private List<RecordSammaryItem>	m_pSammaryList;

	private bool			m_bClose;			// 閉じるボタン押されました
	private bool			m_bFriend;			// Googleゲームサービス押されました
	private bool			m_bSignin;			// Googleログイン処理中

	private DialogBoxManager	m_pDialog;

	private ConnectionInfo		m_pConnectInfo;

	// snsid/set
	private struct _snsid_set_send_info {
		public string snsid;
	}

	// Unity側のの初期化処理
	void Awake()
	{
		m_pGlobalMng   = GlobalVariable.Instance;
		m_pMessageManager = MessageManager.Instance;
		m_pSocialMng = SocialManager.Instance;

		// 各ボタンオブジェクトを取得しておく
		m_pCloseBtn = transform.FindChild("Window/CloseBtn").gameObject;
		m_pFriendBtn = transform.FindChild("Window/FriendBtn").gameObject;
		m_pScrollBaseObj = transform.FindChild("List").GetComponent<UIScrollView> ();
		m_pGridBaseObj = m_pScrollBaseObj.transform.FindChild ("Grid").GetComponent<UIGrid> ();
		m_pItemBaseObj = m_pGridBaseObj.transform.FindChild ("item").gameObject;
		m_pItemBaseObj.SetActive (false);

		m_vInitPos = m_pGridBaseObj.transform.position;

		// 各ラベルに文字列を登録しておく
		UILabel label;
		label = transform.FindChild("Window/Title").GetComponent<UILabel>();
		label.text = m_pMessageManager.GetText(Msg.REC_TITLE);
		label = transform.FindChild("Window/Record/Label").GetComponent<UILabel>();
		label.text = m_pMessageManager.GetText(Msg.REC_COMP);
		label = transform.FindChild("Window/Center/Title").GetComponent<UILabel>();
		label.text = m_pMessageManager.GetText(Msg.REC_GOOGLE_PLAY);
		label = transform.FindChild ("Window/FriendBtn/Title").GetComponent<UILabel> ();
		label.text = "GameCenter";
		label.text = "GooglePlay";

		// アイテム作成
		this.m_pItemList = new List<RecordItemManager>();
		this.m_pSammaryList = new List<RecordSammaryItem> ();

		// データテーブル
		TextAsset text = Resources.Load ("data/AchieveDispType") as TextAsset;
		string[] divideSets = text.text.Split(new string[]{"\r\n"}, System.StringSplitOptions.None);
		// The loop stops one short of the number of split pieces, so whatever follows the final
		// CRLF is not parsed. Each remaining line becomes one RecordSammaryItem row, split on
		// commas.
		for (int j = divideSets.Length-1, i = 0; i < j; i++) {
			// それぞれのカテゴリをスプリット
			string[] divideSammary = divideSets[i].Split(new string[]{","}, System.StringSplitOptions.None);
			RecordSammaryItem item = new RecordSammaryItem ();
			item.Initialize (divideSammary);
			this.m_pSammaryList.Add (item);
		}

		// GameCenterボタンは非表示
		transform.FindChild ("Window/Center").gameObject.SetActive (false);
		// The social title and its button are both hidden, so the m_pFriendBtn branch of the click
		// handler is reached only if the button is shown again.
		transform.FindChild ("Window/FriendBtn").gameObject.SetActive (false);

		// 関連変数初期化
		m_bSignin = false;
		return;
	}

	// 初期化処理
	public void Initialize()
	{
		AchievementManager achievMgr = AchievementManager.Instance;
		GlobalVariable		gv       = GlobalVariable.Instance;

		// 内部状態初期化
		m_eState = State.None;

		// 進捗テキスト初期化
		UILabel TextObj;
		// The header shows the released count through a message template, with the total number of
		// achievements beside it.
		TextObj = transform.FindChild ("Window/Record/Num").GetComponent<UILabel>();
		TextObj.text = m_pMessageManager.GetText(Msg.REC_COMP_NUM, achievMgr.GetReleaseCount().ToString());
		TextObj = transform.FindChild ("Window/Record/NumMax").GetComponent<UILabel>();
		TextObj.text = achievMgr.GetAchievementNum().ToString();

		// 前回の内容を削除する
		for (int i = 1; i < m_pItemList.Count; i++){
			// The loop starts at 1 because entry 0, when row 0 produced one, is the template
			// itself. The template must survive to be cloned, so it is only deactivated below.
			Destroy (m_pItemList [i].gameObject);
		}
		this.m_pItemList.Clear ();
		m_pItemBaseObj.SetActive (false);

		// リストを更新
		m_iListNum = this.m_pSammaryList.Count;
		for (int i = 0; i < m_iListNum; i++) {
			for (int j = 0; j < this.m_pSammaryList [i].GetItemCount (); j++) {
				bool complFlag = false;
				// 実績とステータスを取得
				Achieve id = this.m_pSammaryList[i].GetItem(j);
				int progressMax = GlobalVariable.Instance.GetPlayerInfo().GetAchievementProgress((int)id);
				int settingMax  = AchievementManager.Instance.GetReleaseNum(id);
				bool stat = GlobalVariable.Instance.GetPlayerInfo().GetAchievementOpenState((int)id);
				// Achievements that are cleared and already claimed are skipped, except the last
				// one in the row. Example: in a row of A, B, C where A is claimed and B is not yet
				// reached, B is shown; if all three are claimed, C is still shown.
				if (settingMax <= progressMax && stat == true && j < this.m_pSammaryList [i].GetItemCount () - 1) continue;

				// 実績取得
				AchievementItem item = achievMgr.GetAchievementItem(id);

				GameObject obj;
				if (i == 0) {
					obj = m_pItemBaseObj;
				} else {
					// ベースオブジェクトを複製
					obj = (GameObject)Instantiate(m_pItemBaseObj);
				}
				if (obj == null) break;

				obj.SetActive (true);

				// 座標等を設定しておく
				obj.name = "item" + i.ToString ("d3");
				obj.transform.parent = m_pGridBaseObj.transform;
				obj.transform.localPosition = new Vector3(0f, 0f, 0f);
				obj.transform.localScale = new Vector3(1f, 1f, 1f);
				RecordItemManager manager = obj.GetComponent<RecordItemManager>();

				// 初期化
				manager.Initialize (((int)id));

				// 進捗取得
				int progress = gv.GetPlayerInfo().GetAchievementProgress((int)id);
				int setting = achievMgr.GetReleaseNum(id);
				// Clamping keeps the gauge at most full: threshold 10 with progress 13 gives
				// 10/10, which also marks the row complete.
				if (setting < progress) progress = setting;    // 表示する数がオーバーしないよう調整。
				if (progress == setting) complFlag = true;

				manager.SetTitleLabel(item.GetName());					// タイトルバー設定
				manager.SetTitleNum((i + 1).ToString());				// 番号をふる
				manager.SetCrystalNum(item.GetRemunerationNum(0));		// クリスタル数
				manager.SetExpNum(item.GetRemunerationNum(1));			// 経験値数
				manager.SetBarLabel(progress);							// ゲージラベル数値設定
				manager.SetBarNum(setting);								// ゲージラベル数値設定
				manager.SetBar(progress, setting);						// ゲージバー設定
				manager.SetLabel(item.GetDesc());						// 開示条件文言設定
				manager.SetIcon(complFlag);								// ロックアイコン
				
				// リストにもぶち込む
				this.m_pItemList.Add(manager);
				break;
			}
		}
		
		// 表示を更新
		m_pGridBaseObj.repositionNow = true;

		// 関連変数初期化
		m_bClose = false;
		m_bFriend = false;
		return;
	}

	// 「close」が押されたら停止
	public bool IsClose()
	{
		return m_bClose;
	}
	// 「friend」が押されたら停止
	public bool IsFriend()
	{
		return m_bFriend;
	}

	// ボタンが押された際の汎用ハンドラ
	public void InuOnButtonClick(GameObject obj)
	{
		// ダイアログが表示中の場合は何の応答もさせない
		if(m_pDialog != null){
			// While a dialog is open every click is ignored; Update clears m_pDialog once the
			// dialog reports OK or close.
			return;
		}

		// ユーザーデータアップロード中はすべての操作無効
		if (m_bSignin == true)		return;
		// 処理中は無効
		if (m_eState != State.None) return;

		if(obj == m_pCloseBtn)
		{
			// BACKキーで閉じる場合はここに来る
			// 閉じるボタンが押された時の処理
			m_bClose = true;

			// 前回の内容を削除する
			for (int i = 1; i < m_pItemList.Count; i++){
				Destroy (m_pItemList [i].gameObject);
			}
			this.m_pItemList.Clear ();

			// キャンセルSE
			SoundManager.Instance.PlaySE(SE_LIST.SYS_CANCEL, false);
		}
		else if(obj == m_pFriendBtn)
		{
			// SNS接続
			if (m_pSocialMng.IsSignin() == true) {
				// If already signed in, the platform achievements view opens directly. Otherwise
				// initialisation starts and Update waits for the result.
				m_pSocialMng.ShowAchievementsUI ();
			}
			else {
				// GooglePlayのログインチェック開始
				m_pSocialMng.Initialize();
				m_eState = State.GooglePlayLoginProc;
			}

			// OKSE
			SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);
		}
		else
		{
			// 全てのRplayItemのリストを回る
			for(int i = 0; i < m_pItemList.Count; i++){
				// 表示している各実績アイテム以外のオブジェクトの場合は次へ
				if(obj != m_pItemList[i].gameObject){
					continue;
				}
				// クリアなのに開放されていない実績アイテムの場合
				if(m_pItemList[i].GetClearMode() == true && m_pGlobalMng.GetPlayerInfo().GetAchievementOpenState((int)m_pItemList[i].GetAchieveID()) == false){
					m_pGlobalMng.GetPlayerInfo().SetAchievementOpenState((int)m_pItemList[i].GetAchieveID());
					m_pItemList[i].Initialize((int)m_pItemList[i].GetAchieveID());
					// プレゼント報酬ダイアログを表示する
					MessageManager msgMgr = MessageManager.Instance;
					// The crystal amount is shown in the present dialog and then added, and
					// experience comes from the row's stored value. The crystal gain, save data
					// and achievement data are then queued for automatic upload.
					int data = m_pItemList[i].GetCrystalValue();
					m_pGlobalMng.ShowDialog(BtnType.PresentBtn, msgMgr.GetText(Msg.REC_TITLE), string.Empty, data, BtnItemType.Crystal);
					m_pDialog = m_pGlobalMng.GetDialogBoxManager();
					// ポイント付与
					m_pGlobalMng.AddPlayerExp(m_pItemList[i].GetExpValue());
					// クリスタル付与
					m_pGlobalMng.AddAssetCost(AssetCostKind.Crystal, data);
					// 自動反映・クリスタル獲得
					FacilityAutoUpload.Instance.AddSyncGetCrystal(data);
					// 自動反映・キャラクターレンタル状況
					FacilityAutoUpload.Instance.AddSyncPlayerSaveData();
					FacilityAutoUpload.Instance.AddSyncAchievementData(false);
					// OKSE
					SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);
				}
				break;
			}
		}
	}

	// パブリック関数、リストの閉じるボタン実行時
	public void OnCloseButtonClick()
	{
		// 画面外のイベント処理をここからスタートさせる
		this.InuOnButtonClick (m_pCloseBtn);
	}
		
	// フレーム更新
	void Update()
	{
		//　ネットワーク通信関連のメッセージハンドリング
		switch (m_eState) {
		// Googleのログイン状態の取得
		case State.GooglePlayLoginProc:
			// Polled each frame until the social manager finishes initialising. A signed-in result
			// moves on to server registration; anything else shows the sign-in error dialog and
			// parks the state in Error.
			if(m_pSocialMng.IsInitialize() == true){
				if(m_pSocialMng.IsSignin() == true){
					// SnSIDの情報を送る
					_SendSndID();
				}else{
					// エラーダイアログ表示
					MessageManager msgMgr = MessageManager.Instance;
					m_pGlobalMng.ShowDialog(BtnType.ErrorBtn, msgMgr.GetText(Msg.DLG_SOCIAL_LOGIN_TITLE), msgMgr.GetText(Msg.DLG_SOCIAL_LOGIN_ERROR_MSG), false, string.Empty);
					m_pDialog = m_pGlobalMng.GetDialogBoxManager();

					m_eState = State.Error;
				}
			}
			break;

		case State.GooglePlayServerSendProc:
			// Googleの情報をサーバー側に送った場合
			_ServerRecieveProc();
			break;

		case State.Error:
			break;
		}

		// 通常時にやりたいこと
		if(m_pDialog != null){
			// ダイアログが一度でもでたらメニューはここに飛ばすだけ
			if( m_pDialog.IsOk() == true || m_pDialog.IsClose() == true ) {
				// Dismissing any dialog returns the state to None, which is the only way out of
				// Error.
				m_pGlobalMng.CloseDialog();
				m_pDialog = null;
				m_eState = State.None;
			}
		}else{
			// BACKキーが押されたら終了
			if(GlobalVariable.Instance.IsPressBackKey() == true){
				// The back key takes the same path as the close button, so it is subject to the
				// same guards.
				this.InuOnButtonClick(m_pCloseBtn);
				return;
			}
		}
		return;
	}

	// snsSIDを送る
	private void _SendSndID()
	{
		_snsid_set_send_info send;
		send = new _snsid_set_send_info();
		// LitJson serialises the account ID into an object with a single snsid field, which is
		// posted as the snsid_set request.
		send.snsid = m_pGlobalMng.GetSystemData().accountID;

		// ゲーム開始を通信
		m_pConnectInfo = NetworkManager.Instance.Connect("snsid_set", m_pGlobalMng.GetPlayerUID(), m_pGlobalMng.GetServerSID(), JsonMapper.ToJson(send), false);

		// サーバーと通信中に切り替え
		m_eState = State.GooglePlayServerSendProc;
	}
	
	// Googleの情報をサーバー側に送った場合
	private void _ServerRecieveProc()
	{
		if(m_pConnectInfo.IsEnd() == false){
			return;
		}

		ResultBase result = new ResultBase();

		// 初めてのログインユーザ等、アクセスしても反応が無いユーザがいるらしいので、デバッグ表示
		try{
			// A response that cannot be parsed is handled like a failed registration: sign out,
			// clear the social and account IDs, save, and show an error dialog.
			result.LoadFromJsonString(m_pConnectInfo.GetDownloadText());
		}catch{
			// Google からの Signout を呼び出す
			m_pSocialMng.SignOut();
			// 環境を初期化致します
			m_pGlobalMng.GetPlayerInfo().sSocialID = string.Empty;
			m_pGlobalMng.GetSystemData().accountID = string.Empty;
			// SYSTEM初期化側登録
			FacilityDataManager.Instance.SaveSystemData();
			// エラーダイアログ表示
			m_pGlobalMng.ShowErrorDialog("0519", string.Empty);
			m_pDialog = m_pGlobalMng.GetDialogBoxManager();
			m_eState = State.Error;
			return;
		}

		// A transport error, or any result code other than "0000", takes the same reset path, with
		// the dialog showing the server's code.
		if(m_pConnectInfo.IsError() == true || result.code != "0000"){
			DebugLog.Log(m_pConnectInfo.GetDownloadText());
			// Google からの Signout を呼び出す
			m_pSocialMng.SignOut();
			// 環境を初期化致します
			m_pGlobalMng.GetPlayerInfo().sSocialID = string.Empty;
			m_pGlobalMng.GetSystemData().accountID = string.Empty;
			// SYSTEM初期化側登録
			FacilityDataManager.Instance.SaveSystemData();
			// エラーダイアログ表示
			m_pGlobalMng.ShowErrorDialog(result.code, string.Empty);
			m_pDialog = m_pGlobalMng.GetDialogBoxManager();
			m_eState = State.Error;
			return;
		}

		// アクセスID通信成功時にセッションを更新
		if(m_pGlobalMng.GetSystemData().accountID	!= string.Empty){
			// The session timeout is refreshed only when an account ID is present; in either case
			// the state returns to None.
			FacilityAutoUpload.Instance.SetSessionTimeout();
		}
		m_eState = State.None;
	}
}
