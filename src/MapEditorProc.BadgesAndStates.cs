using UnityEngine;


/// <summary>
/// マップエディター.
/// 表示とユーザー入力を統括
/// </summary>
public partial class MapEditorProc : MonoBehaviour {

	//-----------------------------------------------
	/// <summary>
	/// 経過時間による施設作成実績を記録
	/// </summary>
	/// <param name="eType">施設タイプ</param>
	void _SetCreateFctAchievementProgress(FacilityType eType)
	{
		// Each tank or tower type feeds three achievement IDs with the same completed-facility
		// count, so every tier sees the new total. Other facility types record nothing here.
		switch(eType)
		{
			case FacilityType.GoldTank:		// 金タンク
			{
				m_pGlobalVal.GetPlayerInfo().SetAchievementProgress(12,	m_pMapMng.GetAchievementCompleteFacilityNum(FacilityType.GoldTank) );
				m_pGlobalVal.GetPlayerInfo().SetAchievementProgress(13,m_pMapMng.GetAchievementCompleteFacilityNum(FacilityType.GoldTank) );
				m_pGlobalVal.GetPlayerInfo().SetAchievementProgress(14,m_pMapMng.GetAchievementCompleteFacilityNum(FacilityType.GoldTank) );			
				break;
			}
			case FacilityType.ManaTank:		// 魔法タンク
			{
				m_pGlobalVal.GetPlayerInfo().SetAchievementProgress(15,	m_pMapMng.GetAchievementCompleteFacilityNum(FacilityType.ManaTank) );
				m_pGlobalVal.GetPlayerInfo().SetAchievementProgress(16,m_pMapMng.GetAchievementCompleteFacilityNum(FacilityType.ManaTank) );
				m_pGlobalVal.GetPlayerInfo().SetAchievementProgress(17,m_pMapMng.GetAchievementCompleteFacilityNum(FacilityType.ManaTank) );
				break;
			}
			case FacilityType.SniperTrent:	// 見張り台
			{
				m_pGlobalVal.GetPlayerInfo().SetAchievementProgress(18,	m_pMapMng.GetAchievementCompleteFacilityNum(FacilityType.SniperTrent));
				m_pGlobalVal.GetPlayerInfo().SetAchievementProgress(19,m_pMapMng.GetAchievementCompleteFacilityNum(FacilityType.SniperTrent));
				m_pGlobalVal.GetPlayerInfo().SetAchievementProgress(20,m_pMapMng.GetAchievementCompleteFacilityNum(FacilityType.SniperTrent));
				break;
			}
		}
	}

	//-----------------------------------------------
	/// <summary>
	/// バッジ表示を更新する
	/// </summary>
	public void UpdateBadgeValue()
	{
		//	作成可能施設数を取得し表示
		int num = FacilityItemManager.Instance.GetCanMakeNowFacility();
		// The shop badge counts facilities that can be built right now, not the items on sale.
		m_pShopBadgeBtn.Initialize(num);

		//	戦闘通知数(リプレイ)を取得し表示
		m_pReplayBadgeBtn.Initialize( m_pServerNoticeValue.GetBattleValue() );
		
		//	レイド情報をサーバから更新確認する
		m_pSubEditorMenuMng.UpdateBadge();


		//	素材の所持数を取得
		num = 0;
		// Sums item quantities rather than counting entries, so one stack of 5 and one of 3 shows
		// a badge of 8. An empty storage shows 0.
		for(int i = 0;i < m_pGlobalVal.GetStorageItemNum();i++)
		{
			StorageSaveItem item = m_pGlobalVal.GetStorageItem(i);
			num += item.GetNum();
		}
		m_pStorageBadgeBtn.Initialize(num);

	}

	//-----------------------------------------------
	/// <summary>
	/// 施設アップグレード中のアイコンを取得
	/// </summary>
	/// <returns>施設アップグレード中のアイコン</returns>
	public GameObject GetFacilityUpgradeIcon()
	{
		return m_pFctUpgradeIconObj;
	}

	//-----------------------------------------------
	/// <summary>
	/// ニュースメニューオブジェクトを取得する
	/// </summary>
	/// <returns>ニュースメニューオブジェクト</returns>
	public GameObject GetNewsMenuObject()
	{
		return m_pNewsMenuObj;
	}
	
	//-----------------------------------------------
	/// <summary>
	/// オブジェクトを指定した座標内に収める
	/// </summary>
	/// <returns>修正済みワールド座標</returns>
	/// <param name="worldPos">World position.</param>
	Vector3 _ObjectFitInside(Vector3 worldPos)
	{
		//	左端チェック
		FacilityBlockPos pos = new FacilityBlockPos(0,0);
		Vector3 blockPos = m_pMapMng.GetBlockPoint2WorldPos(pos);
		if( worldPos.x < blockPos.x ) 
		{
			worldPos.x = blockPos.x;
		}
		
		//	右端チェック
		pos = new FacilityBlockPos(m_pMapMng.GetWorldBlockWidthNum()-1,0);
		blockPos = m_pMapMng.GetBlockPoint2WorldPos(pos);
		if(  blockPos.x  < worldPos.x )
		{
			worldPos.x = blockPos.x;
		}
		return worldPos;
	}

	/// <summary>
	/// チュートリアルスキップダイアログを表示
	/// </summary>
	public void ShowSkipTutorialDlg()
	{
		// The menus are hidden before the dialog opens so their buttons cannot take touches while
		// the skip choice is pending.
		m_pInfomationUiObj.SetActive(false);
		m_pTopMenuObj.SetActive(false);
		m_pSubEditorMenuObj.SetActive(false);

		m_pDialogBoxObj.SetActive(true);

		// The dialog offers a choice with a crystal-type button item; the extra red line is added
		// after Initialize, which would otherwise reset the message.
		m_pDialogBoxMng.Initialize( BtnType.SelectBtn ,
													m_pMsg.GetText(Msg.DLG_TUTORIAL_SKIP_TITLE) , 
													m_pMsg.GetText(Msg.DLG_TUTORIAL_SKIP_MSG) ,
													false , 0, 
													BtnItemType.Crystal ,
													"" );
		// 赤文字追加
		m_pDialogBoxMng.AddRedMessage( m_pMsg.GetText(Msg.DLG_TUTORIAL_SKIP_MSG_2) );

		// Setting the state last hands input over to the skip-dialog handling only after the
		// dialog is fully built.
		m_eState = MapEditorState.TutorialSkipDlg;
	}

	/// <summary>
	/// チュートリアルスキップ通信待ち
	/// </summary>
	void _TutorialSkipWait()
	{
		// Starts the request and returns at once; _TutorialSkipWaitProc polls m_pConnectInfo, so
		// this must run before that method is called.
		m_pConnectInfo = NetworkManager.Instance.Connect("tutorial_skip",m_pGlobalVal.GetPlayerUID() , m_pGlobalVal.GetServerSID(),null,false);
	}

	/// <summary>
	/// チュートリアルスキップ通信待ち処理
	/// </summary>
	/// <returns>処理終了</returns>
	bool _TutorialSkipWaitProc()
	{
		// Returns false while the request is still in flight so the caller polls again next frame;
		// false is also returned on failure, so the caller must check m_eState to tell waiting
		// from error.
		if( m_pConnectInfo.IsEnd() == false )
		{
			return false;
		}
		Debug.Log( m_pConnectInfo.GetDownloadText() );
		ResultBase result = new ResultBase();
		// An unparsable body cannot yield a server code, so a fixed client-side code is shown
		// instead and the editor moves to the Error state.
		try
		{
			result.LoadFromJsonString(m_pConnectInfo.GetDownloadText());
		}
		catch
		{
			m_pGlobalVal.ShowErrorDialog("0535","");
			m_eState = MapEditorState.Error;
			return false;
		}

		// The transport error is checked only after parsing, so a failed request whose body still
		// parses reports the server's code; a non-"0000" code is treated as failure even when the
		// transport succeeded.
		if( m_pConnectInfo.IsError() == true || result.code != "0000" )
		{
			m_pGlobalVal.ShowErrorDialog(result.code,"");
			m_eState = MapEditorState.Error;
			return false;
		}

		return true;
	}

	/// <summary>
	/// マップエディタカメラステート
	/// </summary>
	public enum MapEditorCameraState
	{
		None = 0,			//!< なんでもない
		CameraMove,			//!< カメラ移動中
		CameraPinch,		//!< カメラピンチ中
	};

	/// <summary>
	/// マップエディタステート
	/// </summary>
	public enum MapEditorState
	{
		None = 0,			//!< なんでもない

		Download,			//!< ダウンロードチェック
		Load,				//!< 読み込み中

		FadeIn,				//!< フェードイン
		/// <summary>
		/// StandbyInit, StandbyWait and Standby run in sequence through the same idle screen; the
		/// comments share one label but they are separate states.
		/// </summary>
		StandbyInit,		//!< 通常状態
		StandbyWait,		//!< 通常状態
		Standby,			//!< 通常状態
		NewsInfo,			//!< ニュース表示中

		PresentMenu,		//!< プレゼントメニュー

		DefenseInfo,		//!< 防衛隊情報表示中

		RankingAnnounce,	//!< ランキング情報発表表示中

		DetailWindow,		//!< 詳細 施設、ヒーロー選択時のウィンドウ表示中

		CreateObj,			//!< オブジェクト作成中

		ObjMove,			//!< オブジェクト移動中
		SelectEnd,			//!< オブジェクト選択終了

		CameraMove,			//!< カメラ移動中
		CameraPinch,		//!< カメラピンチ中

		ShopMenuInit,
		ShopMenu,			//!< ショップメニュー表示
		
		FacilityMenuInit,	//!< 施設メニュー表示
		FacilityMenu,		//!< 施設メニュー表示

		BattleSelectMenu,	//!< バトル選択画面
		BattleSelectDialog,
		BattleSelectMenuError,

		RentalHeroSelMenuInit,	//!< レンタルヒーロー選択
		RentalHeroSelMenuInitWait,
		RentalHeroSelMenuFadeIn,
		RentalHeroSelMenu,
		
		BattleLevelSelMenuInit,	//!< バトル地点選択
		BattleLevelSelMenu,
		
		EmployMenu,			//!< 雇用メニュー
		GuardCampMenu,		//!< 防衛基地メニュー

		HeroMenu,			//!< ヒーローメニュー
		HeroInfoMenu,		//!< ヒーロー詳細メニュー
		HeroBaseInfoMenu,	//!< ヒーロー詳細メニュー

		MagicProductionMenu,//!< 魔力生成メニュー

		LaboMenu,			//!< 研究メニュー
		LaboAdvancedMenu,	//!< 研究内容詳細メニュー
		AdvancedInfoMenu,	//!< 研究内容詳細項目メニュー

		BattleLogMenu,		//!< バトルログ

		FactoryInfomationMenuInit,	//!< 施設詳細情報初期化
		FactoryInfomationMenu,		//!< 施設詳細情報
		FactoryUpgradeMenuInit,		//!< 施設アップグレード初期化
		FactoryUpgradeMenu,			//!< 施設アップグレードメニュー
		UpgradeCanselMenuInit,		//!< 施設アップグレードキャンセル表示初期化
		UpgradeCanselMenu,			//!< 施設アップグレードキャンセル表示
		UpgradeShorteningMenuInit,	//!< 施設アップグレード短縮表示初期化
		UpgradeShorteningMenu,		//!< 施設アップグレード短縮表示
		UpgradeGotoShopWindow,		//!< 施設作成中にショップへのリンクを出す

		FriendRankingMenu,			//!< フレンドランキングメニュー

		DialogBox,			//!< ダイアログ画面表示中

		Profile,			//!< ユーザ情報

		RecordMenu,			//!< 戦績メニュー

		OptionMenu,			//!< オプションメニュー
		
		SubEditorMenu,
		RecoveryMenu,

		SpEventManzai,		//!< スペシャルイベント「漫才」

		SingleMapMenu,		//!< シングルプレイ

		MaidMove,			//!< メイド画面移動中

		StaminaDlg,			//!< スタミナ回復ダイアログ
		AddStamina,			//!< スタミナ回復

		TutorialSkipDlg,	//!< チュートリアルスキップダイアログ
		TutorialSkipWait,	//!< チュートリアルスキップ通信
		TutorialSkipFade,	//!< チュートリアルスキップフェード


		EndMessage,			//!< 終了メッセージ
		Error,				//!< エラー処理
		ErrorFade,			//!< エラーフェード
		Fade,				//!< フェードアウト中
		End,				//!< 終了
	};


	/// <summary>
	/// タッチしたオブジェクト識別子
	/// </summary>
	private enum TouchObject
	{
		None = 0,

		BattleBtn,			//!< バトルボタン
		FriendBtn,			//!< フレンドボタン
		RankingBtn,			//!< ランキングボタン
		ReplayBtn,			//!< リプレイボタン
		ShopBtn,			//!< ショップボタン
		SinglePlayBtn,		//!< シングルプレイボタン
		MultiPlayBtn,		//!< マルチプレイボタン
		StorageMenuBtn,		//!< 素材ボタン
		ProfileBtn,			//!< プロフィールボタン

		CrystalBtn,			//!< クリスタル購入
		InfoBtn,			//!< 情報

		NoBtn,				//!< いいえボタン
		OnBtn,				//!< はいボタン

		UpgradeBtn,			//!< アップグレードボタン

		ManaCollection,		//!< 魔力収集ボタン
		GoldCollection,		//!< 金採掘ボタン
		Labo,				//!< 研究所
		Employ,				//!< 雇用所
		Magic,				//!< 魔術師
		Erase,				//!< 削除ボタン
		Turn,				//!< 回転ボタン
		Hero,				//!< ヒーロー
		HeroUp,				//!< 上にスクロール
		DebugErase,			//!< デバッグデータ削除ボタン
		BoostBtn,			//!< ブーストボタン
		StairsBtn,			//!< 階段ボタン
		TrapBtn,			//!< 落とし穴ボタン
		TrapAllBtn,			//!< 落とし穴ALLボタン
		StorageBtn,			//!< 素材ボタン
		RemovalBtn,			//!< 掘削施設
		AddCrystalBtn,		//!< クリスタル購入

		GoldDetail,			//!< 金詳細ボタン
		ManaDetail,			//!< 魔力詳細ボタン
		ResourceDetail,		//!< 資源の詳細ボタン
		AddStamina,			//!< スタミナ回復ボタン


		Max,

		// Not in m_pButtonList: named only by the tutorial checks of InuOnButtonClick.
		Menu_Get, Menu_Up, Purchase, Purchase_All, UpgradeCanselMenuYes, HelpBtn,
	};
}
