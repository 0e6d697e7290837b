/*
 * Runs the special event map screen. ResultSpecialMapData parses the server reply for one map.
 * SpecialMapManager builds a slide-out list of SpeciaMapItem rows, moves the panel between its
 * closed and open heights, and steps a state machine in Update. Choosing a row sends a
 * map_special_data request and enters InfoDownload, and a good reply opens the info window in
 * Info. Confirming there sets up the battle, or, when stamina is short, first goes through the
 * crystal purchase and shop dialogs. Callers poll IsClose and IsShop to learn when to leave.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class ResultSpecialMapData : ResultBase
{
	public	string	eventid;
	public	string	mapid;
	public	string	mapname;	//	マップ名表示用イベント名称
	public	string	mapdesc;	//	クリア条件
	public	PlayerSaveData	mapdata;
	public	string	mana;		//	最大魔力
	public	string	gold;		//	獲得ゴールド
	public	string	resource;	//	獲得スタック
	public	string	garnestone;
	public	string	recoverydate;
	public	List<int>	itemid;		//	ドロップアイテムID
	
	/// <summary>
	/// Deserializes the raw data string into a new instance and copies every field across,
	/// including result and code.
	/// </summary>
	protected override void _LoadFromJsonString()
	{
		ResultSpecialMapData pData = JsonMapper.ToObject<ResultSpecialMapData>( data );
		result         = pData.result;
		code           = pData.code;
		eventid        = pData.eventid;
		mapid       =   pData.mapid;
		mapname        = pData.mapname;
		mapdesc        = pData.mapdesc;
		mapdata        = pData.mapdata;
		mana        	= pData.mana;
		gold        	= pData.gold;
		resource        = pData.resource;
		garnestone      = pData.garnestone;
		recoverydate    = pData.recoverydate;
		itemid   		= pData.itemid;
	}
}

public class SpecialMapManager : MonoBehaviour
{
    //  ステート管理
    private enum State
    {
        /// <summary>
        /// None is the idle end state: Update does nothing, and it is entered once the battle is
        /// set up or the shop is chosen.
        /// </summary>
        None = 0,
        Wait,

        InfoDownload,
        Info,
        BuyDialog,
        ShopDialog,

        Error,

        Max,
    }

	/// <summary>
	/// Target state of the panel; UpdatePosition moves toward the open or closed height each frame.
	/// </summary>
	private	bool			m_bOpen;
	/// <summary>
	/// True while a drag is active; it switches UpdatePosition from automatic movement to following
	/// the finger.
	/// </summary>
	private	bool			m_bSlide;
	/// <summary>
	/// Set from row selection until the info window is cancelled or an error closes; it blocks
	/// sliding and list closing.
	/// </summary>
	private	bool			m_bInfo;
	private bool			m_bClose;
	private bool			m_bShop;
	/// <summary>
	/// Set by callers to block tap and drag sliding entirely.
	/// </summary>
	private bool			m_bStop;

	private	ResultSpecialMapData	m_pResultSpMapData;		// SpecialMapデータ
	
	// POST送信用構造体
	private struct _special_map_data_send_info
	{
		public string	mapid;
	};
	
	private ConnectionInfo	m_pConnectInfo;

	private	GameObject		m_pSingleMapWindowObj;

	private GameObject					m_pBaseItem;
	private GameObject					m_pListWindow;
	private	UIScrollView				m_pScrollBaseObj;

	private List<GameObject>			m_pItemList;

	private	Camera						m_pNguiCamera;
	private	InputManager				m_pInputMng;

	private	Vector3						m_vCameraPos;
	private float						m_fPrevTouchPos;
	private float						m_fTouchPos;
	/// <summary>
	/// Closed height at index 0 and open height at index 1; every panel move is clamped between
	/// them.
	/// </summary>
	private	float[]						m_fPosition;

	private	SpeciaMapItem				m_pSelectMapItem;

	private	State						m_eState;
	private GameObject					m_pInfoWindowObj;
	private	NpcInfoWindow				m_pInfoWindow;

	private	GameObject					m_pWindowObj;

	private	UITexture					m_pBannerTexture;

	private GameObject					m_pSelectItem;

	private	StaminaDispManager			m_pStaminaDisp;

	private	int				m_iUseCrystal;
	private	int				m_iAddStamina;

	private DialogBoxManager			m_pDialogBoxMng; 

	//
	//	初期化
	//
	void Awake()
	{
		// -538 is the closed local Y and -40 the open one.
		m_fPosition = new float[]{
			-538f,
			-40f,
		};

		m_pItemList = new List<GameObject>();

		m_pListWindow = transform.FindChild ( "List/Grid" ).gameObject;
		m_pScrollBaseObj = transform.FindChild( "List" ).GetComponent<UIScrollView>();

		m_pBaseItem = transform.FindChild ( "List/Grid/item" ).gameObject;
		// The template row stays hidden; Initialize clones visible rows from it.
		m_pBaseItem.SetActive( false );

		// 位置補正
		UIGrid grid = (UIGrid)m_pListWindow.GetComponent( "UIGrid" );
		grid.repositionNow = true;

		m_pInputMng = InputManager.Instance;
		
		m_pNguiCamera = (Camera)GameObject.Find( "UI/Camera" ).GetComponent( "Camera" );

		m_pStaminaDisp = transform.FindChild( "TouchObj/Stamina" ).GetComponent<StaminaDispManager>();
		m_pStaminaDisp.Initialize( StaminaDispMode.MyParam, StaminaDispSize.Big, 0 );

		m_pBannerTexture = transform.FindChild( "Banner" ).GetComponent<UITexture>();
		// The banner name takes the _j suffix for Japanese and _e for every other language.
		string strLang = "_j";
		LanguageType eLang = GlobalVariable.Instance.GetSystemData().GetLanguage();
		if( eLang != LanguageType.Japan ){
			strLang = "_e";
		}
		m_pBannerTexture.mainTexture = (Texture)Resources.Load( "design/UI/SingleMap/single_sp_0029" + strLang );

		//	Opentweenで対象座標が変更されているのでゲームオブジェクト参照も取っておく
		m_pSingleMapWindowObj = transform.FindChild( "SingleMapWindow" ).gameObject;
	}

	/// <summary>
	/// Call after Awake. It resets to Wait, destroys rows from an earlier call, shows the period of
	/// special event 0 and builds rows from the result.
	/// </summary>
	public void Initialize( GameObject pInfoWindow, ResultSpecialMapList pResultData )
	{
		GlobalVariable pGlVal = GlobalVariable.Instance;

		m_pInfoWindowObj = pInfoWindow;
		m_pInfoWindow = m_pInfoWindowObj.GetComponent<NpcInfoWindow>();

		m_bClose = false;
		m_eState = State.Wait;

		m_pSelectItem = null;
		m_pSelectMapItem = null;

		// 前回分の削除
		for( int i = 0; i < m_pItemList.Count; i++ ){
			Destroy( m_pItemList[i] );
		}
		m_pItemList.Clear();
		
		SpecialEventItem pEventData = pGlVal.GetSpecialEvent( 0 );

		//	イベント期限の表示
		UILabel label;
		MessageManager msgMng = MessageManager.Instance;
		label = transform.FindChild( "EventInfo/Title" ).GetComponent<UILabel>();
		label.text = msgMng.GetText( Msg.DLG_EVENT_PERIOD_TITLE );
		label = transform.FindChild( "EventInfo/Label" ).GetComponent<UILabel>();
		label.text = msgMng.GetText( Msg.DLG_EVENT_PERIOD_MSG,
		                             pEventData.GetStartTime().ToString( "yyyy/MM/dd" ),
		                             pEventData.GetEndTime().ToString( "yyyy/MM/dd" )
		 );

		int iIndex;
		int iNum = 0;	/* 全部のマップ数をカウント */
		for( int j = 0; j < 1; j++ ){
			SpecialMapData	pMapData = pResultData.SpecialMapList;
			for( int i = 0; i < pMapData.iStageNum; i++ ){
				// The first stage is always listed. A later stage is listed only while its NPC
				// table entry is nonzero, and the first zero ends the loop, so no stage after it
				// is shown.
				if( 0 != i ){
					//	未開放ならループを抜ける
					if( pGlVal.GetNpcTable( pMapData.iStartIndex + i ) == 0 ){
						break;
					}
				}
				GameObject groupItem = (GameObject)Instantiate( m_pBaseItem );
				SpecialMapItem pStage = pMapData.StageList[i];
				// Rows are numbered in reverse: with 4 stages, stage 0 gets index 3, is named
				// item003 and is placed at Y -216.
				iIndex = (pMapData.iStageNum - i - 1);
				groupItem.SetActive( true );
				groupItem.name = "item" + iIndex.ToString( "d3" );
				groupItem.transform.parent = m_pListWindow.gameObject.transform;
				groupItem.transform.localPosition = new Vector3( 0, (-72 * iIndex), 0 );
				groupItem.transform.localScale    = new Vector3( 1f, 1f, 1f );
				
				SpeciaMapItem pItem = groupItem.GetComponent<SpeciaMapItem>();
				// The last-map flag is true only for stage iStageNum-1, which is reached only if
				// no earlier stage ended the loop.
				pItem.Initialize( pMapData.iStartIndex + i, pStage.StageName, pStage.StageId, pStage.iStageStamina, ( i == (pMapData.iStageNum - 1) ) );
				
				m_pItemList.Add( groupItem );
				iNum++;
			}
		}

		m_pScrollBaseObj = transform.FindChild( "List" ).GetComponent<UIScrollView>();
		//	リストが5マップ以上なら、スクロールするようにする
		m_pScrollBaseObj.enabled = false;
		// Scrolling is turned on only when more than five rows were created.
		if( iNum > 5 ){
			m_pScrollBaseObj.enabled = true;
		}

		// 位置補正
		UIGrid grid = (UIGrid)m_pListWindow.GetComponent( "UIGrid" );
		grid.repositionNow = true;
		
		//	リストを閉じる状態にする
		SetOpen( false );

		// The flags are cleared so the list starts closed, idle and slidable.
		m_bSlide  = false;
		m_bInfo   = false;
		m_bClose  = false;
		m_bShop   = false;
		m_bStop   = false;
	}

	public bool IsClose()
	{
		return	m_bClose;
	}

	public bool IsShop()
	{
		return	m_bShop;
	}

	public bool IsDownloading()
	{
		return	( m_eState == State.InfoDownload );
	}

	//	アイテム情報表示中かどうか
	public bool IsInfomationDisp()
	{
		// True while the info window or one of its purchase dialogs is active; InfoDownload does
		// not count.
		return	( m_eState == State.Info ||
		          m_eState == State.BuyDialog ||
		          m_eState == State.ShopDialog
		       );
	}

	//	スライド停止フラグ設定
	public void SetStop( bool bFlag )
	{
		m_bStop = bFlag;
	}

	//	スライド停止判定
	public bool IsStop()
	{
		return	m_bStop;
	}

	//	開閉フラグ設定
	public void SetForceOpen( bool bOpen )
	{
		// Jumps straight to the open or closed height instead of animating, then records the
		// state.
		Vector3 pos = transform.localPosition;
		if( bOpen ){
			pos.y = m_fPosition[1];
			transform.localPosition = pos;
			SetOpen( bOpen );
		}
		else{
			pos.y = m_fPosition[0];
			transform.localPosition = pos;
			SetOpen( bOpen );
		}
	}
	
	//	開閉フラグ設定
	public void SetOpen( bool bFlag )
	{
		m_bOpen = bFlag;
	}
	
	//	開閉フラグ判定
	public bool IsOpen()
	{
		return m_bOpen;
	}

	//
	//	座標更新
	//
	public void UpdatePosition( )
	{
		Vector3 pos = transform.localPosition;

		// Without a drag, the panel moves 60 per call toward its target and the clamp below stops
		// it; opening from -538 reaches -40 on the ninth call.
		if( !m_bSlide ){
			float distance;
			float moveLength = 60f;
			if( IsOpen() ){
				distance = m_fPosition[1];
			}
			else{
				distance = m_fPosition[0];
				moveLength *= -1f;
			}
			pos.y += moveLength;
		}
		else{
			//	スライダーの滑りを止める
			if( m_pInputMng.IsTouch() ){
				// During a drag the main camera is held at the position saved when the drag began.
				Camera.main.transform.position = m_vCameraPos;
				// nowTouchPos is the finger's travel since the drag began. Only the change since
				// the last frame is added, so the panel moves by the same amount as the finger.
				float nowTouchPos = m_fPrevTouchPos - m_pInputMng.GetTouchPos().y;
				if( m_fTouchPos != nowTouchPos ){
					pos.y += m_fTouchPos-nowTouchPos;
					m_fTouchPos = nowTouchPos;
				}
			}
			else{
				m_bSlide = false;

				//	真ん中より上か下を判定
				float middle = ( (m_fPosition[0] - m_fPosition[1]) / 2.0f ) + m_fPosition[1];

				bool bFlag = true;
				if( pos.y < middle ){
					bFlag = false;
				}
				SetOpen( bFlag );
			}
		}
	
		//	アニメ計算
		if( pos.y < m_fPosition[0] ){
			pos.y = m_fPosition[0];
		}
		else if( pos.y > m_fPosition[1] ){
			pos.y = m_fPosition[1];
		}
		transform.localPosition = pos;
	}
	
	//	更新
	void Update()
	{
		switch( m_eState )
		{
		case State.None:
			break;
			
		case State.Wait:
			// The panel animates every frame in Wait, even while the list is closed.
			UpdatePosition();
			
			if( IsOpen() ){
				if( !m_bInfo ){
					//	リストが開いているならリストを選択して終了
					if( ( IsOpen() ) &&
					    ( m_pInputMng.GetState() == InputManager.State.Ended ) )
					{
						// While the list is open and no info is shown, releasing a touch on
						// SingleMapWindow closes the list.
						Ray ray = m_pNguiCamera.ScreenPointToRay ( m_pInputMng.GetTouchPos() );
						
						RaycastHit hit;
						if( Physics.Raycast( ray, out hit, 100.0f ) )
						{
							if( ( hit.collider.gameObject == m_pSingleMapWindowObj ) ){
								SetOpen( false );
							}
						}
					}
				}
			}

			break;
			
		case State.InfoDownload:
			if( _SpecialMapDataDownloadProc() ){
				GlobalVariable.Instance.LoadingObjDispOff();
			}
			break;

		case State.Info:
			// Waits until the info window reports it is finished, then branches on confirm or
			// cancel.
			if( m_pInfoWindow.IsEnd() ){
				//	戦闘にいくか、キャンセルかを調べる
				if( m_pInfoWindow.IsSelected() ){
					m_pInfoWindow.Reset();
					//	要求スタミナ値と満タンまでのスタミナ値を比べる
					int iNum    = GlobalVariable.Instance.GetPlayerInfo().GetStaminaNum();
					int iNeedSt = m_pInfoWindow.GetStaminaNum();
					//	足りない場合は、クリスタルを使って回復できるようにする
					if( iNeedSt > iNum ){
						//	必要なスタミナ値を表示 クリスタル必要？
						m_iAddStamina = ( iNeedSt - iNum );
						// Missing stamina is bought with crystals. The cost is read with the
						// missing amount minus one, e.g. needing 5 with 2 on hand gives
						// m_iAddStamina 3 and reads entry 2.
						m_iUseCrystal = FacilityItemManager.Instance.GetStaminaData( m_iAddStamina - 1 );
						string StrTitle = MessageManager.Instance.GetText( Msg.DLG_STAMINA_LOST_DIALOG_TITLE );
						string StrMessage = MessageManager.Instance.GetText( Msg.DLG_STAMINA_LOST_DIALOG_MSG, m_iUseCrystal.ToString() );
						GlobalVariable.Instance.ShowDialog( BtnType.CrystalBtn, StrTitle, StrMessage, m_iUseCrystal, BtnItemType.Crystal );

						DialogBoxManager pDialog = GlobalVariable.Instance.GetDialogBoxManager();
						m_pDialogBoxMng = pDialog;
						m_pDialogBoxMng.SetResorceBuy( m_iUseCrystal, true, true );
						m_eState = State.BuyDialog;
					}
					else{
						// With enough stamina the battle data is set and the screen reports
						// closed.
						_SetNpcData();
						m_eState = State.None;
						m_bClose = true;
					}
				}
				else{
					//	アイテム情報画面を閉じる
					m_pInfoWindow.Reset();
					// Cancel returns to Wait, hides the info window and clears the selection so
					// the same row can be picked again.
					m_bInfo = false;
					m_eState = State.Wait;
					m_pSelectItem = null;
					m_pInfoWindowObj.transform.localPosition = new Vector3( 0,0,0 );
					m_pInfoWindowObj.SetActive( false );
				}
			}
			break;

		case State.BuyDialog:
			//	貰える可能性もあるのでマイルーム戻さず続行
			if( m_pDialogBoxMng.IsCrystal() )
			{
				GlobalVariable pGlVl = GlobalVariable.Instance;
				//	クリスタルが足りなかったらショップに誘導、足りてたら購入
				if( pGlVl.IsSufficientAssetCost( AssetCostKind.Crystal, m_iUseCrystal )){
					//	ゲーム内時間反映
					System.DateTime  date;
					// The stored stamina time is parsed as a long in DateTime binary form; if
					// parsing fails, the current time is stored instead.
					long     iNowTime = (long)0;
					//	見つからなかったら
					if( !long.TryParse( pGlVl.GetPlayerInfo().GetStaminaLastTime(), out iNowTime ) ){
						//	ここで更新
						date = pGlVl.GetNowTime();
						pGlVl.GetPlayerInfo().UpdateStaminaLastTime( date );
					}
					//	見つかったよ
					else{
						date = System.DateTime.FromBinary( iNowTime );
					}
					// Spends the crystals, adds exactly the missing stamina and queues crystal,
					// stamina and save data syncs before closing the dialog.
					pGlVl.UseAssetCost( AssetCostKind.Crystal, m_iUseCrystal, false );
					//	賦活
					pGlVl.GetPlayerInfo().AddStaminaNum( m_iAddStamina );

					FacilityAutoUpload.Instance.AddSyncUseCrystal( m_iUseCrystal );
					FacilityAutoUpload.Instance.AddStaminaUpdate();
					FacilityAutoUpload.Instance.AddSyncPlayerSaveData();

					GlobalVariable.Instance.CloseDialog();
					m_pDialogBoxMng = null;
					
					_SetNpcData();
					m_eState = State.None;
					m_bClose = true;
					
				}
				else{
					//	ここでは「クリスタルを入手する方法」と表示
					MessageManager msgMng = MessageManager.Instance;
					// When crystals are short, a shop dialog replaces the purchase dialog and the
					// state moves to ShopDialog.
					pGlVl.ShowDialog( BtnType.ShopBtn, 
					                  msgMng.GetText( Msg.DLG_GOTO_SHOP_TITLE_01 ),
					                  msgMng.GetText( Msg.DLG_GOTO_SHOP_MSG_01,
					               				  msgMng.GetText( Msg.IFO_CRYSTAL_NAME )
					               				  ),
					                  false, string.Empty
					                );
					
					DialogBoxManager pDialog = pGlVl.GetDialogBoxManager();
					m_pDialogBoxMng = pDialog;
					m_eState = State.ShopDialog;
				}
			}
			//	貰えないで閉じた場合
			else if( m_pDialogBoxMng.IsClose() )
			{
				// Closing without buying returns to Info; the info window stays up and a later
				// confirm asks again.
				GlobalVariable.Instance.CloseDialog();
				m_pDialogBoxMng = null;
				m_eState = State.Info;
			}
			break;

		case State.ShopDialog:
			// Choosing the shop sets m_bShop and parks in None for the caller to act on; closing
			// returns to Info.
			if( m_pDialogBoxMng.IsShop() )
			{
				GlobalVariable.Instance.CloseDialog();
				m_pDialogBoxMng = null;
				
				m_eState = State.None;
				m_bShop  = true;
			}
			else if( m_pDialogBoxMng.IsClose() )
			{
				GlobalVariable.Instance.CloseDialog();
				m_pDialogBoxMng = null;
				m_eState = State.Info;
			}
			break;

		case State.Error:
			{
				// Waits for the error dialog to close, then hides the info window and returns to
				// Wait with nothing selected.
				DialogBoxManager dialogBoxMng = GlobalVariable.Instance.GetDialogBoxManager();
				if( dialogBoxMng.IsClose() ){
					GlobalVariable.Instance.CloseDialog();
					m_pInfoWindowObj.transform.localPosition = new Vector3( 0,0,0 );
					m_pInfoWindowObj.SetActive( false );
					m_bInfo = false;
					m_eState = State.Wait;
					m_pSelectItem = null;
				}
			}
			break;
		}
	}

	//	選択したSingleMapのNpc情報を設定する
	private	void	_SetNpcData()
	{
		//	BattleデータをSingleMapが作った物に置き換える
		GlobalVariable.Instance.SetBattleNpcIndex( m_pSelectMapItem.GetNpcIndex() );
		
		// Needs m_pSelectMapItem and m_pResultSpMapData from a successful download. The reply, the
		// stage name and the confirmed stamina from the info window go into a new NpcMapData.
		NpcMapData pMapData = new NpcMapData();
		
		//	TABLE_NPC_MAPにセットする用のマップデータ送る
		pMapData.Initialize( m_pResultSpMapData );
		//	戦闘開始時のマップ名(stage_name)をセットしておく
		pMapData.SetStageName( m_pInfoWindow.GetStageName() );
		//	確定したスタミナを入れる
		pMapData.SetStaminaNum( m_pInfoWindow.GetStaminaNum() );

		//	最後のマップ情報を入れる
		pMapData.SetSpecialMapLastStage( m_pSelectMapItem.IsLastMap() );
		
		GlobalVariable.Instance.SetSpStage( true );
		// eventid must be an integer string, because int.Parse throws on anything else.
		GlobalVariable.Instance.SetEventID( int.Parse( m_pResultSpMapData.eventid ) );
		GlobalVariable.Instance.SetBattleNpcMapData( pMapData );
		
		PlayerSaveData pPlayerData = m_pResultSpMapData.mapdata;
		// The enemy data from the reply gets its hero value and maximum set to 100 before it
		// becomes the enemy info.
		pPlayerData.sHero.SetMaxValue( 100 );
		pPlayerData.sHero.SetValue( 100 );

		GlobalVariable.Instance.SetEnemyInfo( pPlayerData );
		
		GlobalVariable.Instance.SetBattlePlayType( BattlePlayType.Singleplay );
		GlobalVariable.Instance.SetBattleLevel( BattleLevel.Normal );

		// An NPC table entry still at 0 is set to 2, and any other value is left alone.
		if( GlobalVariable.Instance.GetNpcTable( m_pSelectMapItem.GetNpcIndex() ) == 0 ){
			GlobalVariable.Instance.SetNpcTable( m_pSelectMapItem.GetNpcIndex(), 2, false );	//	すでに受け取る選択肢があった後にダウンロードしているので、報酬受取は常にfalse
		}

		FacilityAutoUpload.Instance.AddNpcListUpdate();

		// Queues the NPC list update, then sends all queued data, including syncs queued by the
		// crystal purchase.
		FacilityAutoUpload.Instance.SendAllData();

	}

	//	アイテム選択時のコールバック
	public void InuOnButtonClick( GameObject obj )
	{
		//	状態がWait、Info以外ならそもそも選択を無効にする
		if( ( m_eState != State.Wait ) &&
		    ( m_eState != State.Info ) )
		{
			// Selection works only in Wait or Info, so taps during download or dialogs are
			// ignored.
			return;
		}

		//	アイテム情報が表示されている状態で同じものが選択されたら選択を効かさない
		if( m_pSelectItem == obj ){
			// Reselecting the row already shown is ignored.
			return;
		}

		for( int i = 0; i < m_pItemList.Count; i++ )
		{
			if( obj == m_pItemList[i] )
			{
				//	もしも状態破壊になるなら一旦個別情報をnullにしといたほうが良いかもしれない
				m_pInfoWindow.Reset();
				m_pInfoWindowObj.SetActive( false );
				// The info window stays hidden until the download succeeds, while m_bInfo blocks
				// sliding in the meantime.
				m_bInfo     = true;
				m_eState    = State.Info;

				m_pSelectItem = obj;

				//	ダウンロード中はローディングを表示
				GlobalVariable.Instance.LoadingObjDispOn();

				m_pSelectMapItem = obj.GetComponent<SpeciaMapItem>();
				// Starts the request and switches to InfoDownload, which Update then polls.
				_SpecialMapDataDownload( m_pSelectMapItem.GetMapID() );

				//	サウンド再生（決定）
				SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);

				break;
			}
		}
	}

	//
	//	特別マップの挑戦
	//
	private void _SpecialMapDataDownload( string strMapID )
	{
		string	iEventID = "0";
		
		GlobalVariable pGlVal = GlobalVariable.Instance;

		_special_map_data_send_info	data;
		data.mapid   = strMapID;

		// Sends the map ID as JSON with the player and server identifiers;
		// _SpecialMapDataDownloadProc reads the reply.
		m_pConnectInfo = NetworkManager.Instance.Connect( "map_special_data", pGlVal.GetPlayerUID(), pGlVal.GetServerSID(), JsonMapper.ToJson(data), false );

		//	ステート設定
		m_eState = State.InfoDownload;
	}
	
	/// <summary>
	/// Returns true only once the reply parses with code 0000 and the info window is shown. While
	/// waiting it returns false. On failure it also returns false, shows an error dialog, hides the
	/// loading display and enters Error.
	/// </summary>
	private bool	_SpecialMapDataDownloadProc()
	{
		// Keeps returning false each frame until the connection finishes.
		if( !m_pConnectInfo.IsEnd() ){
			return	false;
		}
		
		DebugLog.Log( "Download[" + m_pConnectInfo.GetDownloadText() );
		m_pResultSpMapData = new ResultSpecialMapData();
		
		try
		{
			m_pResultSpMapData.LoadFromJsonString( m_pConnectInfo.GetDownloadText() );
		}
		catch
		{
			// 原因不明のエラーです
			GlobalVariable.Instance.ShowErrorDialog( "0533", string.Empty );
			m_eState = State.Error;
			GlobalVariable.Instance.LoadingObjDispOff();
			return	false;
		}
		
		// A connection error, or any code other than 0000, shows that code in the error dialog.
		if( m_pConnectInfo.IsError() || m_pResultSpMapData.code != "0000" ){
			GlobalVariable.Instance.ShowErrorDialog( m_pResultSpMapData.code, string.Empty );
			m_eState = State.Error;
			GlobalVariable.Instance.LoadingObjDispOff();
			return	false;
		}
		
		m_pInfoWindowObj.SetActive( true );
		// The window is shown at X 150, and it is put back at the origin whenever it is hidden.
		m_pInfoWindowObj.transform.localPosition = new Vector3( 150,0,0 );
		//	表示を手動に変えた
		m_pInfoWindow.Initialize( m_pSelectMapItem, m_pResultSpMapData );
		m_eState = State.Info;
		
		return	true;
	}

	public void	UpdateBannerTexture( Texture pTex )
	{
		// A null texture leaves the current banner in place.
		if( pTex != null ){
			m_pBannerTexture.mainTexture = pTex;
		}
	}
	
	/// <summary>
	/// A tap flips the open target unless sliding is stopped, a drag is active or info is shown;
	/// UpdatePosition then animates the move.
	/// </summary>
	public void OnSlideBtnObjClick()
	{
		//	停止フラグが立っているならスライドさせない
		if( IsStop() ){
			return;
		}

		if( m_bSlide  )return;
		
		// 情報画面を見ている時に滑らないように
		if( m_bInfo   )return;
		
		bool bOpen = true;
		if( IsOpen() ){
			bOpen = false;
		}

		SetOpen( bOpen );

	}
	
	/// <summary>
	/// Starting a drag saves the camera position and the touch Y, so UpdatePosition can follow the
	/// finger until release.
	/// </summary>
	public void OnSlideBtnObjDrag()
	{
		//	停止フラグが立っているならスライドさせない
		if( IsStop() ){
			return;
		}

		if( m_bSlide  )return;
		
		// 情報画面を見ている時に滑らないように
		if( m_bInfo   )return;
		
		m_bSlide  = true;
		m_fTouchPos = 0;
		m_vCameraPos = Camera.main.transform.position;
		m_fPrevTouchPos = m_pInputMng.GetTouchPos().y;
	}
}
