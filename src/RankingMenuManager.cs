/*
 * Drives a ranking screen through a per-frame state machine. It optionally fetches Facebook friend
 * IDs, waits for the facility auto-upload to pause, requests period or total ranking JSON, parses
 * it and then builds the scroll list, reward panel and countdown. Tab clicks change
 * m_eRankMenuType, and the Waiting state reacts to that. It downloads again only when the needed
 * data kind (period or total) differs from the one last loaded; otherwise it rebuilds the list
 * from the cached result. Failures raise an error dialog, and confirming it sets the close flag
 * that callers read through IsClose.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class RankingMenuManager : MonoBehaviour
{
	//=========================================================================
	//	列挙型
	//=========================================================================
	enum State {
		/// <summary>
		/// None and End do nothing in Update, so the machine idles until Initialize is called
		/// again.
		/// </summary>
		None,
		FBDownloadFriendDataRequest,
		FBDownloadFriendDataWait,
		Initialize, 
		Download,
		Waiting,
		Error,
		End
	};
	
	//=========================================================================
	//	内部データ
	//=========================================================================
	[Serializable]
	public class FacebookFriendList {
		/// <summary>
		/// LitJson uses this public field name as the JSON key when the list is serialized in
		/// _RankingDownload.
		/// </summary>
		public string[] pFacebookids;
	};
	
	[Serializable]
	public class _facebookids_send_info {
		/// <summary>
		/// Holds the friend list already serialized to JSON, so the request body carries JSON
		/// nested inside a JSON string.
		/// </summary>
		public string	facebookids;			// JSON文字列
	};

	//=========================================================================
	//	メンバ変数
	//=========================================================================
	//基本変数
	private bool m_bClose;
	private State	m_eState;
	private ConnectionInfo m_pConnectInfo;
	private string m_sPlayerID = string.Empty;

	//ダウンロード変数
	private ResultRankingTotalDownload m_pResultTotalRanking;
	private ResultRankingPeriodDownload m_pResultPeriodRanking;

	//オブジェクト
	private GameObject m_pBaseObject;
	private GameObject m_pInfoObject;
	/// <summary>
	/// Three reward rows for first, second and third place; InitInfo indexes them 0 to 2 against
	/// reward[0..2].
	/// </summary>
	private GameObject[] m_pRewardObject;
	private GameObject m_pScrollBase;
	private GameObject m_pScrollGridBase;
	private GameObject m_pScrollItemBase;
	private GameObject m_pScrollBreakLineItem;
	/// <summary>
	/// Ordered Period, All, Friend, Rival; RankMenuDisp and InuOnButtonClick convert between this
	/// index and RankingMenuType by casting, so the enum order must match.
	/// </summary>
	private GameObject[] m_pRankingMenuBtnList;
	private UILabel		m_pTimeLabel;
	private GameObject m_pTimeObj;

	//オブジェクト用変数
	private Vector3 m_vInitPos;		//スクロール位置初期化用
	/// <summary>
	/// Index 0 is always the template item m_pScrollItemBase reused in place, and later entries are
	/// clones.
	/// </summary>
	private List<RankingListItem> m_pRankingList;
	/// <summary>
	/// Count of list rows built in RankingItemDisp; it grows while the player's own rows are
	/// appended.
	/// </summary>
	private int m_iAllRankNum;		//roopをまわすために宣言している

	private RankingDataType m_eRankDataType;
	/// <summary>
	/// Set only after a successful download, so RankDataType compares against data actually held.
	/// </summary>
	private RankingDataType m_ePrevRankDataType;
	private RankingMenuType m_eRankMenuType;
	/// <summary>
	/// Updated in RankMenuDisp, so the Waiting state redraws once per tab change.
	/// </summary>
	private RankingMenuType m_ePrevRankMenuType;
	private bool m_bInfoBtn;


	/// <summary>
	/// Time the last period response was parsed; UpdateTime adds the server's remaining seconds to
	/// it.
	/// </summary>
	private DateTime m_tLastUpdateTime;





	//=========================================================================
	//	関数
	//=========================================================================
	/// <summary>
	/// 初期化処理.
	/// </summary>
	void Awake () 
	{
		// Resolves the child objects once and writes the localized labels. The result is a hidden
		// menu with every tab's "BtnOn" state off.
		MessageManager pMessageMng = MessageManager.Instance;

		//オブジェクト登録
		m_pRankingMenuBtnList = new GameObject [4];

		m_pBaseObject = transform.FindChild("offset").gameObject;

		//報酬オブジェクト
		m_pInfoObject = m_pBaseObject.transform.FindChild("Info").gameObject;
		m_pInfoObject.transform.FindChild("Offset/Title").GetComponent<UILabel>().text = pMessageMng.GetText(Msg.FRD_REMUNERATION);
		m_pRewardObject = new GameObject [3];
		m_pRewardObject[0] = m_pInfoObject.transform.FindChild("Offset/First").gameObject;
		m_pRewardObject[1] = m_pInfoObject.transform.FindChild("Offset/Second").gameObject;
		m_pRewardObject[2] = m_pInfoObject.transform.FindChild("Offset/Third").gameObject;
		m_pInfoObject.transform.FindChild("Offset/First/Label").GetComponent<UILabel>().text = pMessageMng.GetText(Msg.FRD_FIRST_LABEL);
		m_pInfoObject.transform.FindChild("Offset/Second/Label").GetComponent<UILabel>().text = pMessageMng.GetText(Msg.FRD_SECOND_LABEL);
		m_pInfoObject.transform.FindChild("Offset/Third/Label").GetComponent<UILabel>().text = pMessageMng.GetText(Msg.FRD_THIRD_LABEL);

		//時間オブジェクト初期化
		m_pBaseObject.transform.FindChild("Time/Title").GetComponent<UILabel>().text = pMessageMng.GetText(Msg.FRD_REST_TIME_TITLE);
		m_pTimeLabel = m_pBaseObject.transform.FindChild("Time/Label").GetComponent<UILabel>();
		m_pTimeObj = m_pBaseObject.transform.FindChild("Time").gameObject;

		//ボタンオブジェクト計算
		m_pRankingMenuBtnList[0] = m_pBaseObject.transform.FindChild("MenuBtn/BtnPeriod").gameObject;
		m_pRankingMenuBtnList[1] = m_pBaseObject.transform.FindChild("MenuBtn/BtnAll").gameObject;
		m_pRankingMenuBtnList[2] = m_pBaseObject.transform.FindChild("MenuBtn/BtnFriend").gameObject;
		m_pRankingMenuBtnList[3] = m_pBaseObject.transform.FindChild("MenuBtn/BtnRival").gameObject;
		
		//ラベルの修正しておく
		m_pRankingMenuBtnList[0].transform.FindChild("Label").GetComponent<UILabel>().text = pMessageMng.GetText(Msg.FRD_PERIOD_RANKING);
		m_pRankingMenuBtnList[1].transform.FindChild("Label").GetComponent<UILabel>().text = pMessageMng.GetText(Msg.FRD_ALL_RANKING);
		m_pRankingMenuBtnList[2].transform.FindChild("Label").GetComponent<UILabel>().text = pMessageMng.GetText(Msg.FRD_FRIEND_LABEL);
		m_pRankingMenuBtnList[3].transform.FindChild("Label").GetComponent<UILabel>().text = pMessageMng.GetText(Msg.FRD_RAIVAL_LABEL);
		
		//最初はオフにしておく
		m_pRankingMenuBtnList[0].transform.FindChild("BtnOn").gameObject.SetActive(false);
		m_pRankingMenuBtnList[1].transform.FindChild("BtnOn").gameObject.SetActive(false);
		m_pRankingMenuBtnList[2].transform.FindChild("BtnOn").gameObject.SetActive(false);
		m_pRankingMenuBtnList[3].transform.FindChild("BtnOn").gameObject.SetActive(false);
		
		//スクロールに各アイテムをはっつけます
		m_pScrollBase = m_pBaseObject.transform.FindChild("ScrollPanel").gameObject;
		m_pScrollGridBase = m_pBaseObject.transform.FindChild("ScrollPanel/Grid").gameObject;
		m_pScrollItemBase = m_pBaseObject.transform.FindChild("ScrollPanel/Grid/item").gameObject;
		m_pScrollBreakLineItem = m_pBaseObject.transform.FindChild("ScrollPanel/Grid/BreakLine").gameObject;
		m_pScrollBreakLineItem.transform.FindChild("Label").GetComponent<UILabel>().text = pMessageMng.GetText(Msg.FRD_MY_RANKING_LABEL);

		//スクロールの初期化位置入手
		m_vInitPos = m_pScrollGridBase.transform.position;
		
		//ロード情報
		m_pRankingList = new List<RankingListItem>();

		this.Disp(false);
	}

	public bool IsClose()
	{
		return m_bClose;
	}

	public bool IsConnecting()
	{
		return ( m_eState == State.Download );
	}

	public bool IsInfoBtn()
	{
		return m_bInfoBtn;
	}

	public string GetPlayerID()
	{
		return m_sPlayerID;
	}

	public bool IsError()
	{
		return ( m_eState == State.Error );
	}


	/// <summary>
	/// ランキング情報初期化
	/// </summary>
	public void Initialize()
	{
		// Clears the close, info-button and player-ID results left from the previous session.
		this.Reset();
		this.Disp (false);
		//デフォルト届くのは期間ランキングデータ
		m_eRankDataType = RankingDataType.DATA_PER;
		//デフォルトで期間ランキング
		m_eRankMenuType = RankingMenuType.MENU_PER;

		// Auto upload stays stopped until a download succeeds and the Download state restarts it.
		FacilityAutoUpload.Instance.StopAutoUpdate();

		m_eState = State.FBDownloadFriendDataRequest;
	}

	public void Reset()
	{
		m_bClose = false;
		m_bInfoBtn = false;
		m_sPlayerID = string.Empty;
	}


	/// <summary>
	/// 更新処理
	/// </summary>
	void Update () 
	{
		switch ( m_eState )
		{
		case State.None:
			break;
			
		case State.FBDownloadFriendDataRequest:		// Facebook フレンドリスト取得要求
			// ここでは取得を強制しません。
			//   (データのクリアは行っておく)
			FacebookManager.Instance.InitDownloadFriendData();
			// Friend data is requested only when the system flag is non-zero and Facebook is
			// logged in; otherwise the ranking request proceeds without friend IDs.
			if ( GlobalVariable.Instance.GetSystemData().fbFlag != 0 && FacebookManager.Instance.IsLogin() ) {
				DebugLog.Log( "RankingMenuManager Update FBGetFriendInfoRequest" );
				FacebookManager.Instance.RequestDownloadFriendData();
				m_eState = State.FBDownloadFriendDataWait;
			} else {
				DebugLog.Log( "RankingMenuManager Update No FBGetFriendInfoRequest" );
				m_eState = State.Initialize;
			}
			break;
			
		case State.FBDownloadFriendDataWait:		// Facebook フレンドリスト取得
			DebugLog.Log( "RankingMenuManager Update FBGetFriendInfoWait" );
			// Moves to Initialize once the download finishes, whether or not friend data exists;
			// the rest of this block only logs it.
			if ( FacebookManager.Instance.IsFinishDownloadFriendData() ) {
				m_eState = State.Initialize;
				if ( FacebookManager.Instance.ExistsFriendData() ) {
					string sMyUserId;
					string[] sFriendIds;
					
					sMyUserId = FacebookManager.Instance.GetMyUserId();
					sFriendIds = FacebookManager.Instance.GetFriendUserIds();
					
					DebugLog.Log( "#----- FBDownloadFriendDataWait -----#" );
					DebugLog.Log( "MyUserID : " + sMyUserId );
					if ( sFriendIds == null ) {
						DebugLog.Log( "Hahaha. I have no friends." );
					}
					else {
						foreach ( string s in sFriendIds ) {
							DebugLog.Log( s );
						}
					}
					DebugLog.Log( "#------------------------------------#" );
					
				}
			}
			break;
			
		case State.Initialize:
			// Polled each frame; the request is sent only once auto upload reports waiting mode.
			if ( FacilityAutoUpload.Instance.IsWaitingMode() ) {
				// ウェイトで待つとそこで処理が終了する
				_RankingDownload();
				//待ち状態の間はローディング出す
				GlobalVariable.Instance.LoadingObjDispOn();
			}
			break;
			
		case State.Download:
			// Returns true only on a successfully parsed response with code "0000", and only then
			// are auto upload and the loading indicator restored.
			if ( _RankingDownloadProc() ) {
				FacilityAutoUpload.Instance.StartAutoUpdate();
				GlobalVariable.Instance.LoadingObjDispOff();
			}
			break;
			
		case State.Waiting:
			// A tab click changes m_eRankMenuType. RankMenuDisp then copies it to
			// m_ePrevRankMenuType, so this block runs once per click. If RankDataType starts a new
			// download, the list is built later by _RankingDownloadProc.
			if ( m_ePrevRankMenuType != m_eRankMenuType )
			{
				//ヤメとき確認用
				this.Disp(true);
				
				//ボタンの表示を切り替える
				this.RankMenuDisp();
				
				//アイデー見て情報情報切り替えるか
				if(!this.RankDataType())
				{
					//通信せずにアイテムリストを表示しなおさせる
					this.RankingItemDisp();
				}
				//通信した場合物があるからOK
			}
			break;
			
		case State.Error:
			// 終了チェック
			DialogBoxManager pDialogBoxMng = GlobalVariable.Instance.GetDialogBoxManager();
			// Stays in Error until the dialog's OK is pressed, then reports closing through
			// IsClose.
			if ( pDialogBoxMng.IsOk() ) {
				GlobalVariable.Instance.CloseDialog();
				m_bClose = true;
				m_eState = State.End;
			}
			break;
		}

		//自分で動くもの
		UpdateTime();
	}

	/// <summary>
	/// 表示切替
	/// </summary>
	public void Disp(bool bVal)
	{
		m_pBaseObject.SetActive(bVal);
	}

	/// <summary>
	/// ボタンだぜ
	/// </summary>
	public void RankMenuDisp()
	{
		//全部オフにしてONを選択を選ぶ
		GameObject BtnObj;
		// Exactly one tab shows its "BtnOn" child, the one whose index equals the current menu
		// type; all others show "BtnOff".
		for(int i = 0; i < m_pRankingMenuBtnList.Length; ++i)
		{
			if(i == (int)m_eRankMenuType)
			{
				//ONにする
				BtnObj = m_pRankingMenuBtnList[i].transform.FindChild("BtnOn").gameObject;
				BtnObj.SetActive(true);
				//OFFにする
				BtnObj = m_pRankingMenuBtnList[i].transform.FindChild("BtnOff").gameObject;
				BtnObj.SetActive(false);
			}
			else {
				//ONにする
				BtnObj = m_pRankingMenuBtnList[i].transform.FindChild("BtnOn").gameObject;
				BtnObj.SetActive(false);
				//OFFにする
				BtnObj = m_pRankingMenuBtnList[i].transform.FindChild("BtnOff").gameObject;
				BtnObj.SetActive(true);
			}
		}
		m_ePrevRankMenuType = m_eRankMenuType;

		RankingInfoDisp();
	}

	/// <summary>
	/// 期間か全体か。
	/// </summary>
	/// <returns><c>true</c>, if data type was changed, <c>false</c> otherwise.</returns>
	public bool RankDataType()
	{
		//期間ランキング
		if ( m_eRankMenuType == RankingMenuType.MENU_PER ) m_eRankDataType = RankingDataType.DATA_PER;
		//ほか
		else m_eRankDataType = RankingDataType.DATA_ALL;

		//データ種別が変わったか
		if(m_ePrevRankDataType != m_eRankDataType) 
		{
			//通信に飛ぶよ
			m_eState = State.Initialize;
			return true;
		}

		return false;
	}

	/// <summary>
	/// ランキングの上で報酬出す
	/// </summary>
	public void RankingInfoDisp()
	{
		//スクロールの設定
		//画面最大まで伸ばしたとき
		Vector4 Value = new Vector4(0,-70,1000,320);	//デフォ:0, -70, 1202, 392

		m_pTimeObj.SetActive(true);

		//報酬情報を表示する
		m_pInfoObject.SetActive(true);
		this.InitInfo();

		//トップのスクロールパネルあてめ
		m_pScrollBase.GetComponent<UIPanel>().baseClipRegion = Value;
	}

	/// <summary>
	/// ランキング報酬
	/// </summary>
	public void InitInfo()
	{
		//データぬるチェック
		if(m_pResultPeriodRanking == null) return;

		//報酬の種類
		int iNum = int.Parse(m_pResultPeriodRanking.reward[0].rewardid);
		AssetCostKind eKind;
		if(iNum == 0) { eKind = AssetCostKind.Mana; }
		else if(iNum == 1) { eKind = AssetCostKind.Gold; }
		else if(iNum == 2) { eKind = AssetCostKind.Resource; }
		else {  eKind = AssetCostKind.Crystal; }

		//アイコン表示出し分け処理
		for(int iKind = 0; iKind < (int)AssetCostKind.Max; ++iKind)
		{
			AssetCostKind eCheck = (AssetCostKind)iKind;

			//マナはパスする
			if(eCheck == AssetCostKind.Mana) continue;

			//表示するモノはアクティブに
			if(eCheck == eKind)
			{
				m_pInfoObject.transform.FindChild("Offset/GetItemIcon/" + eCheck.ToString()).gameObject.SetActive(true);
			}
			else {
				//表示しないのはオフオフに
				m_pInfoObject.transform.FindChild("Offset/GetItemIcon/" + eCheck.ToString()).gameObject.SetActive(false);
			}
		}

		// Expects at least three reward entries, one per place.
		for(int Count = 0; Count < 3; ++Count)
		{
			//報酬数
			iNum = int.Parse(m_pResultPeriodRanking.reward[Count].rewardnum);

			UILabel pLabel = m_pRewardObject[Count].transform.FindChild("Num").GetComponent<UILabel>();

			//informationだけ変える
			pLabel.text = MessageManager.Instance.GetText( Msg.FRD_NUMBER_LABEL, iNum.ToString() );
		}
	}

	/// <summary>
	/// 時間情報
	/// </summary>
	public void UpdateTime()
	{
		// Both guards keep the label unchanged until a period response with a countdown has
		// arrived.
		if(m_pResultPeriodRanking == null) return;
		if(m_pResultPeriodRanking.countdate == null) return;

		long lValue;
		string time = string.Empty;
		// countdate is a number of seconds counted from when the response was parsed. If it is
		// 3600 and ten minutes have passed since m_tLastUpdateTime, 50 minutes remain. The long is
		// cast to int for the TimeSpan.
		lValue = long.Parse(m_pResultPeriodRanking.countdate);

		//最終更新時間にサーバーから健本入手する残り時間を足す
		DateTime updatetime = m_tLastUpdateTime.Add(new TimeSpan(0,0,(int)lValue));
		//残り時間割り出す
		TimeSpan timer = updatetime.Subtract(GlobalVariable.Instance.GetNowTime());

		//文字列に変換
		time = GlobalVariable.Instance.GetTimeStr(timer);

		m_pTimeLabel.text = time;
	}


//===========================================================================
//
//	自分で立ち上げるアイテムだぜ
//
//===========================================================================
	/// <summary>
	/// ランキングリストアイテムの初期化
	/// </summary>	
	public void RankingItemInit()
	{
		//データ確認用
		if(m_pRankingList == null) return;
		
		//現在出ているアイテムを消す。
		for(int i = 1; i < m_pRankingList.Count;++i)
		{
			if(m_pRankingList[i] != null)
			{
				m_pRankingList[i].Release();
				Destroy(m_pRankingList[i].gameObject);
			}
		}
		
		m_pRankingList.Clear();
	}

	/// <summary>
	/// ランキングリストアイテムの表示
	/// </summary>
	public void RankingItemDisp()
	{
		int Count;
		int iCount = 0;		//ロープカウント

		//リストクリアしておく
		for(Count = 1; Count < m_pRankingList.Count;++Count)
		{
			if(m_pRankingList[Count] != null)
			{
				m_pRankingList[Count].Release();
				Destroy(m_pRankingList[Count].gameObject);
			}
		}
		m_pRankingList.Clear();

		//オブジェクトを消しておく
		m_pScrollItemBase.SetActive(false);
		m_pScrollBreakLineItem.SetActive(false);

		//どのデータを出すかチェック
		List<List<RankingData>> DataAray;

		//期間ランキング
		if(m_eRankDataType == RankingDataType.DATA_PER)
		{
			if(m_pResultPeriodRanking == null)return;
			DataAray = m_pResultPeriodRanking.rankingdata;
			iCount = 0;
		}//全体のランキング
		else {
			if(m_pResultTotalRanking == null)return;
			DataAray = m_pResultTotalRanking.rankingdata;
			if(m_eRankMenuType == RankingMenuType.MENU_ALL) iCount = 0;
			else if(m_eRankMenuType == RankingMenuType.MENU_FRIEND) iCount = 1;
			else if(m_eRankMenuType == RankingMenuType.MENU_RIVAL) iCount = 2;
		}

		//ロープ回数チェックしておく
		m_iAllRankNum = DataAray[iCount].Count;

		//データがあるなら処理する
		if(0 < m_iAllRankNum)
		{
			UIGrid pGridComponent;
			UIDragScrollView pDragScrollComp;
			GameObject ItemObj;
			RankingListItem ItemComp;

			//スクロールの関連付け
			UIScrollView pScrollComp = m_pScrollBase.GetComponent<UIScrollView>();

			//数が2以下の場合はスクロールさせねぇ
			if(m_iAllRankNum <= 2)
			{
				pScrollComp.enabled = false;
			}
			else {
				pScrollComp.enabled = true;
			}
			
			//一つ目は別で作っていたから無効を解除しておく
			m_pScrollItemBase.SetActive(true);

			//データがある回数ループ
			for(Count = 0; Count < m_iAllRankNum;++Count)
			{
				//データ数とindexは一緒だから最初だけflg
				if(Count == 0)
				{
					ItemObj = m_pScrollItemBase;
				}
				else {
					//倍複製
					ItemObj = (GameObject)Instantiate(m_pScrollItemBase);
				}

				//データがなかったら新しいのを作らねぇ
				if(ItemObj == null) break;			
				
				//オブジェクト再登録
				ItemObj.SetActive(true);
				// Names are zero-padded to three digits, so row 7 becomes "007".
				ItemObj.name = Count.ToString("d3");		//三桁
				ItemObj.transform.parent = m_pScrollGridBase.transform;
				ItemObj.transform.localPosition = new Vector3(0,0,0);
				ItemObj.transform.localScale = new Vector3(1,1,1);

				//スクロールのためのアタッチ
				pDragScrollComp = ItemObj.GetComponent<UIDragScrollView>();
				pDragScrollComp.scrollView = pScrollComp;
				
				//メニュー初期化
				ItemComp = ItemObj.GetComponent<RankingListItem>();

				//順位表
				ItemComp.Initialize(m_eRankMenuType,DataAray[iCount][Count]);

				//友達画像表示
				if(m_eRankMenuType == RankingMenuType.MENU_RIVAL)
				{
					ItemComp.DispFaceBookIcon();
				}

				//処理ループ情報格納
				m_pRankingList.Add( ItemComp);
			}

			//期間ランキングと全体ランキングの時だけ
			if(m_eRankMenuType == RankingMenuType.MENU_PER || m_eRankMenuType == RankingMenuType.MENU_ALL)
			{
				int MaxNum = DataAray[3].Count;

				//自分のランキングデータの確認
				if(MaxNum > 0)
				{
					//微妙に上下してるのはサンをスクロールさせると値がずれるから
					m_pScrollBreakLineItem.SetActive(true);
					m_pScrollBreakLineItem.name = m_iAllRankNum.ToString("d3");
					m_pScrollBreakLineItem.transform.parent = m_pScrollGridBase.transform;
					// Rows are 115 units apart, so after ten ranking rows the divider is named
					// "010" and placed at y = -1150.
					m_pScrollBreakLineItem.transform.localPosition = new Vector3(0,-(m_iAllRankNum * 115),0);
					m_pScrollBreakLineItem.transform.localScale = new Vector3(1,1,1);

					//アタッチ
					pDragScrollComp = m_pScrollBreakLineItem.GetComponent<UIDragScrollView>();
					pDragScrollComp.scrollView = pScrollComp;

					//リストイテレータ
					for(int ItrCount = 0; ItrCount < MaxNum; ++ItrCount)
					{
						//データ数とindexは一緒だから最初だけflg
						if(m_iAllRankNum + ItrCount == 0)
						{
							ItemObj = m_pScrollItemBase;
						}
						else {
							//倍複製
							ItemObj = (GameObject)Instantiate(m_pScrollItemBase);
						}
						
						//データがなかったら新しいのを作らねぇ
						if(ItemObj == null) break;			
						
						//オブジェクト再登録
						ItemObj.SetActive(true);
						// Names continue after the divider; with ten ranking rows the first own
						// row is "011", the counter becomes 11 and the next is "012".
						ItemObj.name = (m_iAllRankNum +1).ToString("d3");		//三桁
						ItemObj.transform.parent = m_pScrollGridBase.transform;
						ItemObj.transform.localPosition = new Vector3(0,0,0);
						ItemObj.transform.localScale = new Vector3(1,1,1);
						
						//スクロールのためのアタッチ
						pDragScrollComp = ItemObj.GetComponent<UIDragScrollView>();
						pDragScrollComp.scrollView = pScrollComp;
						
						//メニュー初期化
						ItemComp = ItemObj.GetComponent<RankingListItem>();
						
						//順位表
						ItemComp.Initialize(m_eRankMenuType,DataAray[3][ItrCount]);
						
						//処理ループ情報格納
						m_pRankingList.Add( ItemComp);

						//インクリメント
						m_iAllRankNum++;
					}
				}
			}

			//スクロールも最初に
			m_pScrollGridBase.transform.position = m_vInitPos;

			pGridComponent = m_pScrollGridBase.GetComponent<UIGrid>();
			// Asks the grid to re-lay out its children, which places the rows added above.
			pGridComponent.repositionNow = true;	
		}
	}

//================================================================================
//	イベントハンドラ
//================================================================================
	/// <summary>
	/// 各タブが押された機の処理
	/// </summary>
	private void InuOnButtonClick( GameObject obj )
	{
		SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER );

		//ランキングメニュー
		for(int i = 0; i < m_pRankingMenuBtnList.Length; ++i)
		{
			if(obj == m_pRankingMenuBtnList[i]) 
			{
				//ボタン
				m_eRankMenuType= (RankingMenuType)i;
				break;
			}
		}

		//情報ボタンは基本ツールになっていて本体部別にしか存在しない
		for(int i = 0; i < m_pRankingList.Count; ++i)
		{
			//名前プレートか情報ボタン
			if(obj == m_pRankingList[i].GetNamePlate() ||
			   obj == m_pRankingList[i].GetInfoBtn() )
			{
				m_bInfoBtn = true;
				m_sPlayerID = m_pRankingList[i].GetPlayerID();
			}
		}
	}












	/// <summary>
	/// ランキングを入手しませう。
	/// </summary>
	private void _RankingDownload ()
	{
		GlobalVariable pGV = GlobalVariable.Instance;
		
		//GET文字列
		string GetStr;
		
		//送り先情報保存つき
		string GetData = null;
		
		//期間割りかばるか判定しとる
		if(m_eRankMenuType == RankingMenuType.MENU_PER)
		{
			//期間割りのランキング
			GetStr = "ranking_period_data";
		}
		else {
			//全体ランキング
			GetStr = "ranking_total_data";

			//フレンド取得しておきたい
			string[] FriendID = FacebookManager.Instance.GetFriendUserIds();

			//いなかったら空にする
			if(FriendID == null)
			{
				// Without friend data the request still carries a one-element array holding an
				// empty string.
				FriendID = new string[1];
				FriendID[0] = string.Empty;
			}

			//情報
			FacebookFriendList pData = new FacebookFriendList();
			//代入
			pData.pFacebookids = FriendID;

			//データにして飛ばす
			string jsontext = JsonMapper.ToJson ( pData ) ;
			DebugLog.Log(jsontext);

			// 送り先情報を作る
			GetData = JsonMapper.ToJson ( new _facebookids_send_info (){
				facebookids = jsontext
			} );
		}
		
		
		// メニューコンテナを非表示
		this.Disp(false);

		// 通信要求を行う
		m_pConnectInfo = NetworkManager.Instance.Connect( GetStr, pGV.GetPlayerUID(), pGV.GetServerSID(),GetData,false );
		
		// 状態を待機中に遷移
		m_eState = State.Download;
	}
	
	/// <summary>
	/// ランキングの取得チェック
	/// </summary>
	private bool _RankingDownloadProc ()
	{
		// 通信処理中かチェックし、エラー発生かどうかを調べる
		// エラー発生時はダイアログを表示する

		string sCode = string.Empty;	// 返答を示す文字コード
		
		// 通信が終了するまでは処理しない
		if ( m_pConnectInfo.IsEnd() == false ) return false;
		
		// デバッグ用、返答内容の表示
		DebugLog.Log ( "Download[" + m_pConnectInfo.GetDownloadText() );
		
		//期間算出
		if(m_eRankDataType == RankingDataType.DATA_PER)
		{
			// 期間別のランキングデータを初期化
			m_pResultPeriodRanking = new ResultRankingPeriodDownload ();

			try
			{
				//ランキングデータのダウンロードを取り出す
				m_pResultPeriodRanking.LoadFromJsonString( m_pConnectInfo.GetDownloadText() );
			}
			catch
			{
				// 表示が得られませんでした
				GlobalVariable.Instance.ShowErrorDialog( "0515" );
				m_eState = State.Error;
				GlobalVariable.Instance.LoadingObjDispOff();
				return false;
			}

			// 返答を示す文字コードを取得
			sCode = m_pResultPeriodRanking.code;

			// The countdown is measured from this moment, not from when the request was sent.
			m_tLastUpdateTime = GlobalVariable.Instance.GetNowTime();

		}
		else
		{
			// 全体ランキングのデータを初期化
			m_pResultTotalRanking = new ResultRankingTotalDownload ();

			try
			{
				//ランキングデータのダウンロードを取り出す
				m_pResultTotalRanking.LoadFromJsonString( m_pConnectInfo.GetDownloadText() );
			}
			catch
			{
				// 表示が得られませんでした
				GlobalVariable.Instance.ShowErrorDialog( "0516" );
				m_eState = State.Error;
				GlobalVariable.Instance.LoadingObjDispOff();
				return false;
			}

			// 返答を示す文字コードを取得
			sCode = m_pResultTotalRanking.code;
		}

		// エラー発生チェック
		if ( m_pConnectInfo.IsError() || sCode != "0000") {
			// エラーが出たのでダイアログ表示
			GlobalVariable.Instance.ShowErrorDialog( sCode );
			m_eState = State.Error;
			GlobalVariable.Instance.LoadingObjDispOff();
			return false;
		}

		//全体ランキングと切り替わったように見えても見えなくなるからなおす
		this.Disp(true);

		//ボタンの表示を切り替える
		this.RankMenuDisp();

		// 表示に必要なリストを生成する
		this.RankingItemDisp();

		// Recorded only here, after a full success, so RankDataType requests again if the download
		// failed.
		m_ePrevRankDataType = m_eRankDataType;

		m_eState = State.Waiting;
		
		return true;
	}


}
