/*
 * Builds and runs the map editor scene. _Initialize is a coroutine that yields between steps to
 * spread the work over frames. It resets global view state, loads the player's facilities in two
 * passes with worker NPCs spawned in between, builds map tables, obstacles and height data, and
 * assigns free workers to facilities under construction. Then it spawns and possibly adds slimes,
 * sets up menus and achievements, and finally switches m_eState to FadeIn. The other members share
 * m_pWorkerList and the three slime lists: they find free workers, turn a tapped slime into
 * resources that are reported for upload, poll the player-data download and toggle the
 * battle-select buttons.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class MapEditorProc : MonoBehaviour {

	/// <summary>
	/// Each bare "yield return true" only hands control back to the coroutine runner, so the next
	/// step runs on a later frame. The order matters: map data is initialised before any facility
	/// loads, base facilities load before workers, and m_pWorkerList is filled before construction
	/// jobs are handed out and before DdmrManager receives it.
	/// </summary>
	private System.Collections.IEnumerator _Initialize( GameObject obj ) {
		
		DebugLog.Log("MapEditor Initialize");
		FacilityDataManager pDataManager = FacilityDataManager.Instance;
		m_pMapMng.SetCameraShake(false);
		
		// チュートリアルUIの参照をセットして初期化
		m_pTutorialUI.SetMapEditor( this );
		m_pTutorialMng.SetUiManager( m_pTutorialUI );
		// The tutorial manager starts in Tutorial.None here, and the UI reference is set just
		// before, so tutorial calls made later in this coroutine and in the slime handlers have a
		// UI to drive.
		m_pTutorialMng.InitMode( Tutorial.None, MaidColor.Yellow, 0, 0 );
		yield return true;

		System.GC.Collect();
		//------------------------------------------------
		// MapView用PIDを空に
		//------------------------------------------------
		m_pGlobalVal.SetMapViewPID( string.Empty );
		yield return true;
		//------------------------------------------------
		// 特殊イベント情報を更新
		//------------------------------------------------
		m_pGlobalVal.RenewSpecialEvent();
		yield return true;
		//------------------------------------------------
		// ゲーム内フォント適用処理
		//------------------------------------------------
		m_pGlobalVal.ChangeUILabelFont();
		yield return true;
		//------------------------------------------------
		// ゲーム内決定ボタンスケール値修正処理
		//------------------------------------------------
		m_pGlobalVal.ChangeUIButtonScale();
		yield return true;
		//------------------------------------------------
		// ブロックポインタ-補正アイコンを初期化
		//------------------------------------------------
		m_pMapMng.ResetCorrectionIcon();
		//------------------------------------------------
		// ブロックポインタ-補正アイコンを作成
		//------------------------------------------------
		for( int i = 0 ; i < 5 ; i++ ){ m_pMapMng.LoadCorrectionIcon( i ); yield return true; }
		// Five correction icons are loaded, indices 0 to 4, one per frame, after
		// ResetCorrectionIcon clears the previous set.
		yield return true;
		//------------------------------------------------
		// 自分の施設リストを取得
		//------------------------------------------------
		List<FacilitySaveItem> pFactoryDataList = m_pGlobalVal.GetFactoryList();

		//------------------------------------------------
		// 施設データ初期化
		//------------------------------------------------
		m_pMapMng.InitializeMapData( SceneMode.MapEditor );
		yield return true;

		//------------------------------------------------
		// 土台施設配置
		//------------------------------------------------
		DateTime nowTime = m_pGlobalVal.GetNowTime();
		// First pass, with the third argument true. It is labelled in the code as placing base
		// facilities, and it runs before workers so that their random blocks come from the loaded
		// map. ResetTime follows every load, and the same nowTime value is used for both passes.
		for( int i = 0 ; i < pFactoryDataList.Count ; i++ ){
			pDataManager.LoadFacility( SceneMode.MapEditor, pFactoryDataList[i], true, nowTime );
			m_pGlobalVal.ResetTime();
			yield return true;
		}

		//------------------------------------------------
		// 従業員配置
		//------------------------------------------------
		m_pWorkerList = new List<maid>();
		int nMaxCnt = GlobalVariable.Instance.GetWorkerValue().GetMaxValue();
		// One worker is spawned for each unit of the worker value's maximum. If that maximum is 0,
		// m_pWorkerList stays empty and no construction job can be given a worker.
		for( int i = 0 ; i < nMaxCnt ; i++ ){
			_AddWorker();
			yield return true;
		}

		//------------------------------------------------
		// 通常施設配置
		//------------------------------------------------
		for( int i = 0 ; i < pFactoryDataList.Count ; i++ ){
			// Second pass over the same save list with the flag false, labelled as placing normal
			// facilities. It runs after the workers exist.
			pDataManager.LoadFacility( SceneMode.MapEditor, pFactoryDataList[i], false, nowTime );
			m_pGlobalVal.ResetTime();
			yield return true;
		}

		m_pMapMng.CreateFaciiltyTable();
		m_pMapMng.CreateRainbowBridgeBlock();
		yield return true;

		//------------------------------------------------
		// 側面ブロック作成
		//------------------------------------------------
		m_pMapMng.CreateSideBlock();
		yield return true;

		//------------------------------------------------
		// 障害物配置
		//------------------------------------------------
		m_pMapMng.CreateObstacle( SceneMode.MapEditor );
		yield return true;

		//------------------------------------------------
		// 高低差作成
		//------------------------------------------------
		m_pMapMng.CulcHeightLength();

		// Yielding the AsyncOperation from Resources.UnloadUnusedAssets pauses the coroutine until
		// the unload has finished, before monument data is added.
		yield return Resources.UnloadUnusedAssets();
		GlobalVariable.Instance.AddMonumentData();

		yield return true;
		FacilityAutoUpload.Instance.AddSpDecoData();
		yield return true;

		m_pGlobalVal.ResetTime();

		m_pMapMng.CreateZocTable();
		// The ZOC table is built and then hidden at once, so the editor opens with the zone
		// display off.
		m_pMapMng.DispZoc( false );
		yield return true;
		
		// 消滅予定の施設達を作る
		m_pMapMng.ReCreateRemovalObstacle();
		yield return true;

		// 消滅予定の施設をマップビュー専用の配列に参照しておく
		m_pMapMng.BlockOnRemovalObstacle();
		yield return true;

		// 装飾施設起動エフェクト開始
		m_pMapMng.SetDecoEffect();

		// カメラ移動して初期位置に
		m_vCameraPos = Camera.main.transform.position;
		// The camera position and orthographic size are stored as the starting view, to be
		// restored later.
		m_fOrthoSize = Camera.main.orthographicSize;
 
		// メニュー等を非表示に
		_MenuAllDispOFF();

		// BGM開始
		SoundManager.Instance.StopBGM();
		SoundManager.Instance.PlayBGM( BGM_LIST.EDIT_01, true );
		yield return true;

		// 自動アップロード起動
		m_pAutoUploadProc.SetSceneMode( SceneMode.MapEditor );
		// Auto-upload is switched to MapEditor mode before it is started with the argument 10. The
		// slime code below queues updates through this same object.
		m_pAutoUploadProc.StartAutoUpdate( 10 );

		// 最大マナを更新
		GlobalVariable.Instance.UpdateMaxManaValue();
		// The maximum mana, gold and resource values and the player level are recalculated after
		// every facility and monument has been loaded.
		GlobalVariable.Instance.UpdateMaxGoldValue();
		GlobalVariable.Instance.UpdateMaxResourceValue();	// MAXリソースを更新
		GlobalVariable.Instance.UpdatePlayerLevelValue();

		// 建設中の施設があったら建設開始
		List<FacilityBaseClass> pConstructionFacilityList = m_pMapMng.GetConstructionFacilityList();
		// For each facility under construction, _GetFreeWorker takes the first worker whose
		// GetAttackObj is null and calls InitWorkerState with that facility. If
		// GetFreeWorkerNum(true) reports 0, the facility gets no worker. Example: with 3 workers
		// and 4 construction sites, the fourth is skipped as soon as no worker is left without an
		// attack object.
		for( int i = 0 ; i < pConstructionFacilityList.Count ; i++ ){
			if( GetFreeWorkerNum(true) > 0 ){
				CharaBaseClass pWorker = _GetFreeWorker();
				if( pWorker != null) pWorker.InitWorkerState( pConstructionFacilityList[i], pConstructionFacilityList[i].GetBlockPos() );
			}
		}
		yield return true;

		// DDMRを作成
		GameObject pDDmrObj = new GameObject( "DDMR" );
		m_pDdmrManager = pDDmrObj.AddComponent<DdmrManager>();
		// DdmrManager sits on a new GameObject named "DDMR" and gets the worker list that was just
		// filled.
		m_pDdmrManager.Initialize( m_pWorkerList );
		yield return true;

		//----------
		// 施設のアイコンを更新
		//----------
		m_pMapMng.UpdateFacilityUpgradeIcon();

		//施設の時間をリセット
		m_pGlobalVal.ResetTime();

		//----------
		// 再作成用リストを初期化
		//----------
		m_pRemakeFacilityList.Clear();

		//スライム初期化
		_InitSlime( SlimeType.Blue );
		// The three slime colours are set up in turn, one per frame. Each call replaces its
		// colour's list, so these must run before anything reads m_pSlimeList, m_pRedSlimeList or
		// m_pGoldSlimeList.
		yield return true;
		_InitSlime( SlimeType.Red );
		yield return true;
		_InitSlime( SlimeType.Gold );
		yield return true;

		//インフォメーションメニュー
		m_pInfomationMenuMng.SetMapEditor( this );
		// The information menu gets this editor as its owner before Initialize runs.
		m_pInfomationMenuMng.Initialize();
		yield return true;

		// マルチプレイボタン解放
		m_pButtonList[(int)TouchObject.MultiPlayBtn].GetComponent<UISprite>().spriteName = "icon_0048";
		m_pButtonList[(int)TouchObject.MultiPlayBtn].GetComponent<Collider>().enabled = true;
		m_pButtonList[(int)TouchObject.MultiPlayBtn].GetComponent<UIButtonScale>().enabled = true;
		// The multiplay button is first enabled with its normal sprite. While the tutorial index
		// is between 1 and 5 inclusive, it is switched to the tutorial sprite, its collider and
		// scale effect are disabled, and the gold-cost window is hidden and its label cleared.
		if( 1 <= m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() && m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() <= 5 ){
			m_pButtonList[(int)TouchObject.MultiPlayBtn].GetComponent<UISprite>().spriteName = "tutorial_06";
			m_pButtonList[(int)TouchObject.MultiPlayBtn].GetComponent<Collider>().enabled = false;
			m_pButtonList[(int)TouchObject.MultiPlayBtn].GetComponent<UIButtonScale>().enabled = false;
			m_pMultiGoldWindow.SetActive(false);
			m_pMultiGoldLabel.text = string.Empty;
		}
		yield return true;

		// ブロックレベル平均を計算
		m_pMapMng.InitBlockLevelAvarage();
		// 実績更新
		_SetAchievementProgress();
		yield return true;
		_SetCreateFctAchievementProgress( FacilityType.GoldTank );
		_SetCreateFctAchievementProgress( FacilityType.ManaTank );
		_SetCreateFctAchievementProgress( FacilityType.SniperTrent );
		yield return true;
		// Casts each integer from 0 to 41 to CharacterType and updates the upgrade achievement for
		// it.
		for( int i = 0 ; i < 42 ; i++ ){ _SetUpgradeCharaAchievementProgress( (CharacterType)i ); }
		yield return true;
		//--------------------
		// 本社サーバーメンテナンスチェック
		//--------------------
		m_pServerNoticeValue.SetMapEditor( this );
		// The notice holder gets its owner here, before the badge counts are refreshed.
		UpdateBadgeValue();
		yield return true;

		m_bAppliQuit = false;
		m_bFullEditMode = false;
		m_bShowMapViewer = false;
		// Mode flags are cleared only at the very end, so state from an earlier session stays in
		// place until everything above has run.
		m_bSpEvent = false;

		System.GC.Collect();

		m_pFadeMng.EndTransition();

		// Only after the fade manager's EndTransition call does the state machine move to FadeIn,
		// which marks initialisation as complete.
		m_eState = MapEditorState.FadeIn;
		DebugLog.Log("MapEditor Initialize End");
	}

	//--------------------------------------------------
	///	残り時間切れメッセージフラグ
	//--------------------------------------------------

	/// <summary>残り時間切れメッセージフラグのセット</summary>
	public void SetTimeUpMessage( bool bFlag ) {
		m_bTimeUpMessage = bFlag;
	}

	/// <summary>残り時間切れメッセージフラグの判定</summary>
	public bool IsTimeUpMessage() {
		return m_bTimeUpMessage;
	}

	/// <summary>バトルのセレクト状態の判定</summary>
	public bool IsBattleSelect() {
		// True only in the rental-hero selection menu or the single-map menu state.
		if( m_eState == MapEditorState.RentalHeroSelMenu || m_eState == MapEditorState.SingleMapMenu ) return true;
		return false;
	}


	//----------------------------------------------------------------------------------------
	//----------------------------------------------------------------------------------------
	//----------------------------------------------------------------------------------------

	// 従業員追加
	private void _AddWorker()
	{
		//----------
		// 従業員NPC作成
		//----------
		GameObject pWorkerNpc = CharacterManager.Instance.Create( CharacterType.PC_MAID, ("Worker" + m_pWorkerList.Count) );
		// The GameObject is named "Worker" plus the current list size, so the names run Worker0,
		// Worker1, and so on. The same count is passed to ChangeModelColor below.
		maid	pMaid = pWorkerNpc.GetComponent< maid >();
		
		//----------
		// ブロックデータ取得
		//----------
		FacilityBlockPos	tblockpos;
		Vector3				vposition;
		// Picks a random block from GetBlockDataCount and rerolls while it lies in row y 0 with x
		// at most 2 or at least 38. For example, (1,0) and (39,0) are rejected, but (1,1) is
		// accepted.
		while( true ) {
			tblockpos = m_pMapMng.GetBlockData( m_pGlobalVal.GetRandom( 0, m_pMapMng.GetBlockDataCount() ) ).GetBlockPos();
			if( tblockpos.y == 0 && ( tblockpos.x <= 2 || tblockpos.x >= 38 ) ) continue;	// 場所補正
			vposition = m_pMapMng.GetBlockPoint2WorldPos( tblockpos );
			break;
		}
		pMaid.SetBlockPos( tblockpos );
		pMaid.SetPosition( vposition );

		//----------
		// 最低限ステータス初期化
		//----------
		pMaid.InitMapEditMode();
		// Map-edit setup and worker-state setup are done before the model colour and group mask
		// are applied.
		pMaid.InitWorkerState();
		pMaid.ChangeModelColor( m_pWorkerList.Count );

		//----------
		// フィールドに参加
		//----------
		pMaid.SetGroupMask( 0 );
		pMaid.SetCharacterMode( CharacterMode.Player );

		//----------
		// リストに追加
		//----------
		m_pWorkerList.Add( pMaid );
	}

	// 動かせる従業員の数を取得
	public int GetFreeWorkerNum( bool bFlag = false )
	{
		// With bFlag false, the result is GetWorkerNum minus the number of facilities whose making
		// flag is non-zero; null entries are skipped. Example: 5 workers and 2 facilities being
		// built gives 3, and the result can go below 0 if more facilities are busy than there are
		// workers. With bFlag true, it counts the workers in m_pWorkerList whose GetAttackObj is
		// null.
		if( bFlag == false ){
			int nFreeCnt = 0;
			int nDataCnt = MapManager.Instance.GetFacilityDataCount();
			for( int i = 0 ; i < nDataCnt ; i++ ){
				FacilityBaseClass pFct = MapManager.Instance.GetFacilityData( i );
				if( pFct == null ) continue;
				if( pFct.GetMakingFlag() == 0 ) continue;
				nFreeCnt ++;
			}

			return m_pGlobalVal.GetWorkerNum() - nFreeCnt;
		}else{
			int nFreeCnt = 0;
			for( int i = 0 ; i < m_pWorkerList.Count ; i++ ){
				if( m_pWorkerList[i].GetAttackObj() == null ){
					nFreeCnt ++;
				}
			}

			return nFreeCnt;
		}
	}
	
	// 動かせる従業員を取得
	private maid _GetFreeWorker()
	{
		// Returns the first worker in list order with no attack object, or null when every worker
		// is busy or the list is empty.
		for( int i = 0 ; i < m_pWorkerList.Count ; i++ ){
			if( m_pWorkerList[i].GetAttackObj() == null ){
				return m_pWorkerList[i];
			}
		}
	
		return null;
	}

	// 指定施設に着いている従業員を取得
	private maid _GetUseWorker( FacilityBaseClass facilityBase )
	{
		// Returns the first worker whose attack object is exactly this facility, or null if no
		// worker is on it.
		for( int i = 0 ; i < m_pWorkerList.Count ; i++ ){
			if( m_pWorkerList[i].GetAttackObj() == facilityBase ){
				return m_pWorkerList[i];
			}
		}
		return null;
	}

	// 指定インデックスの従業員が使用中かどうかを取得
	public bool IsUseWorker( int index ) {
		// No bounds check is made: an index outside m_pWorkerList makes List throw
		// ArgumentOutOfRangeException.
		if( m_pWorkerList[index].GetAttackObj() ) return true;
		return false;
	}

	//----------------------------------------------------------------------------------------
	///	スライム処理
	//----------------------------------------------------------------------------------------
	
	//--------------------------------------------------
	/// スライムオブジェクトリストの初期化
	//--------------------------------------------------
	private void _InitSlime( SlimeType eSlimeType ) {

		//----------
		// 必要な変数を用意
		//----------
		int						ti;
		int						ttotalcount;							// スライムの所持数
		int						tblockcount = m_pMapMng.GetBlockDataCount();
		FacilityBaseClass		tbase;
		SlimeRetentionInfo		tretentioninfo;
		List<slime>				tslimelist = null;

		//----------
		// スライムリストを作成し、同時に参照も取っておく
		//----------
		switch( eSlimeType ) {
		// A fresh list is allocated for the chosen colour, which drops any slimes already held by
		// this script. tslimelist keeps a reference to it for the tutorial check further down.
		case SlimeType.Blue:
			m_pSlimeList = new List<slime>();
			tslimelist = m_pSlimeList;
			break;
		case SlimeType.Red:
			m_pRedSlimeList = new List<slime>();
			tslimelist = m_pRedSlimeList;
			break;
		case SlimeType.Gold:
			m_pGoldSlimeList = new List<slime>();
			tslimelist = m_pGoldSlimeList;
			break;
		}

		//----------
		// 所持しているスライムぶん召喚
		//----------
		ttotalcount = m_pGlobalVal.GetSlimeNum( eSlimeType );
		// Re-spawns every stored slime of this colour at a random block, keeping its saved
		// retention info, so only the positions change between sessions.
		for( ti = 0; ti < ttotalcount; ti++ ) {
			tretentioninfo = m_pGlobalVal.GetSlimeInfo( eSlimeType, ti );
			tbase = m_pMapMng.GetBlockData( m_pGlobalVal.GetRandom( 0, tblockcount ) );
			_AddSlime( eSlimeType, tbase.GetBlockPos(), tretentioninfo );							// 座標リセット
		}

		//------------------------------------------------
		// チュートリアル中は以下の処理は行わない
		//------------------------------------------------
		if( m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() <= 5 ) return;

		//----------
		// スライム出現判定
		//----------
		TimeSpan		tslimeinterval = m_pGlobalVal.GetSlimeInterval( eSlimeType );
		DateTime		tnowtime = m_pGlobalVal.GetNowTime();
		TimeSpan		txtime = tnowtime.Subtract( m_pGlobalVal.GetSlimeLastDate( eSlimeType ) );
		// When the elapsed time since the last slime date is shorter than the interval, only an
		// empty update (0, 0, 0) is queued, in the else branch.
		if( txtime >= tslimeinterval ) {																// 間隔が空いていればスライム召喚判定へ
			int				trank = 0;

			//----------
			// 召喚数が上限に達していれば何もしない
			//----------
			if( m_pGlobalVal.GetSlimeNum( eSlimeType ) >= m_pGlobalVal.GetSlimeMaxNum( eSlimeType ) ) {
				DebugLog.Log( "Slime Max!" );
				return;
			}

			//----------
			// フォートレスからランク参照
			//----------
			tbase = m_pMapMng.GetFacilityData( FacilityType.Fortress );
			// trank is the Fortress level plus 1, or 0 if there is no Fortress. It drives both the
			// spawn chance and the rank saved with the new slime.
			if( tbase != null ) trank = tbase.GetLevel() + 1;

			//----------
			// 排出確立計算
			//----------
			float			fborder = 50f - ( trank - 2 ) * m_pGlobalVal.GetSlimeEmergenceCoefficient( eSlimeType );			// 確率の境界値
			// Worked example: Fortress level 3 gives trank 4, and with a coefficient of 5 the
			// border is 50 - 2 * 5 = 40. With no Fortress, trank is 0 and the border is 50 + 2 *
			// coefficient. A slime spawns when fget is at or below the border.
			float			fget;
			fget = m_pGlobalVal.GetRandom( 0, 100 );

			if( m_pTutorialMng.IsProcess() == true && m_pTutorialMng.IsTutorialProgress( Tutorial.PreMulti ) && tslimelist.Count == 0 ) {
				// During the PreMulti tutorial, if this colour has no slimes yet, fget is forced
				// to the border, so the check below passes and a slime always appears.
				fget = fborder;
			}

			if( fget <= fborder ) {
				tretentioninfo = new SlimeRetentionInfo();
				tretentioninfo.fConf = m_pGlobalVal.GetSlimeGetCoefficient( eSlimeType );
				tretentioninfo.iRank = trank;
				m_pGlobalVal.AddSlimeInfo( eSlimeType, tretentioninfo );													// 情報を追加
				m_pGlobalVal.SetSlimeLastDate( eSlimeType, m_pGlobalVal.GetNowTime() );
				// The new slime is saved to the global info and stamped with the current time
				// before an empty update is queued and the object is spawned.
				m_pAutoUploadProc.AddSlimeUpdate( 0, 0, 0 );

				// 位置調整省略
				tbase = m_pMapMng.GetBlockData( m_pGlobalVal.GetRandom( 0, tblockcount ) );
				_AddSlime( eSlimeType, tbase.GetBlockPos(), tretentioninfo );
				DebugLog.Log( "Add Slime" );
			}
		}
		else {
			m_pAutoUploadProc.AddSlimeUpdate( 0, 0, 0 );
		}
	}

	//--------------------------------------------------
	/// スライムの追加(召喚・生成で使用)
	//--------------------------------------------------
	private void _AddSlime( SlimeType eSlimeType, FacilityBlockPos pos, SlimeRetentionInfo pRetentionInfo ) {

		//----------
		// ここでスライムをつくる
		//----------
		GameObject		tslimeobj = CharacterManager.Instance.Create( CharacterType.PC_SLIME, "Slime" );
		slime					ttemp = tslimeobj.GetComponent<slime>();
		// The block row is lowered by one when it is above 0, and the result is copied into tpos.
		if( pos.y > 0 ) pos.y --;
		FacilityBlockPos		tpos = new FacilityBlockPos( pos );
		Vector3					vpos = m_pMapMng.GetBlockPoint2WorldPos( tpos );
		vpos.y -= 5f;
		// The world height is lowered by 5. If that reaches 0 or below, 5 is used instead; for
		// example, 3 becomes -2, which is then replaced by 5.
		if( vpos.y <= 0.0f ) vpos.y = 5.0f;
		ttemp.SetBlockPos( tpos );
		ttemp.SetPosition( vpos );
		ttemp.Initialize( CharacterType.PC_SLIME );
		ttemp.InitMapEditMode();
		// Initialize, map-edit setup, the fall state from vpos and InitSlime run in this order,
		// before the slime joins the field.
		ttemp.InitFallState( vpos, tpos );
		ttemp.InitSlime();

		//----------
		// フィールドに追加
		//----------
		ttemp.SetGroupMask( 0 );
		ttemp.SetCharacterMode( CharacterMode.Player );

		//----------
		// スライムオブジェクトを制御に追加
		//----------
		ttemp.RentInfo = pRetentionInfo;
		ttemp.SetSlimeType( eSlimeType );
		// The slime is added to the list for its colour. The matching _InitSlime call must already
		// have created that list.
		switch( eSlimeType ) {
		case SlimeType.Blue:
			m_pSlimeList.Add( ttemp );
			break;
		case SlimeType.Red:
			m_pRedSlimeList.Add( ttemp );
			break;
		case SlimeType.Gold:
			m_pGoldSlimeList.Add( ttemp );
			break;
		}
	}
	
	//--------------------------------------------------
	/// スライムオブジェクトの取得
	//--------------------------------------------------
	private slime GetSlime( SlimeType eSlimeType ) {				// スライムオブジェクトのキャッシュ

		//----------
		// 指定色のリストにオブジェクトが入っているか判定
		//----------
		switch( eSlimeType ) {
		case SlimeType.Blue:
			// Returns the first slime of the colour, or null when its list is empty or the type is
			// not one of the three colours.
			if( m_pSlimeList.Count <= 0 ) return null;
			return m_pSlimeList[ 0 ];
		case SlimeType.Red:
			if( m_pRedSlimeList.Count <= 0 ) return null;
			return m_pRedSlimeList[ 0 ];
		case SlimeType.Gold:
			if( m_pGoldSlimeList.Count <= 0 ) return null;
			return m_pGoldSlimeList[ 0 ];
		default:
			return null;
		}
	}
	
	//--------------------------------------------------
	/// スライムオブジェクトの取得
	//--------------------------------------------------
	private slime GetSlimeCharacter( SlimeType eSlimeType, GameObject obj ) {				// スライムオブジェクトのキャッシュ

		//----------
		// 指定色のリストから指定オブジェクトを探す
		//----------
		switch( eSlimeType ) {
		case SlimeType.Blue:
			// Linear search that compares each slime's gameObject with obj. It returns null if
			// there is no match in the chosen colour's list.
			for( int i = 0 ; i < m_pSlimeList.Count ; i++ ){
				if( m_pSlimeList[i].gameObject == obj ) return m_pSlimeList[i];
			}
			break;
		case SlimeType.Red:
			for( int i = 0 ; i < m_pRedSlimeList.Count ; i++ ){
				if( m_pRedSlimeList[i].gameObject == obj ) return m_pRedSlimeList[i];
			}
			break;
		case SlimeType.Gold:
			for( int i = 0 ; i < m_pGoldSlimeList.Count ; i++ ){
				if( m_pGoldSlimeList[i].gameObject == obj ) return m_pGoldSlimeList[i];
			}
			break;
		}
		return null;
	}

	//--------------------------------------------------
	/// ブレイブポイントの取得
	//--------------------------------------------------
	private void _GetBraveFromSlime( slime pSlimeObj ) {

		//----------
		// チュートリアル中はできないように処理
		//----------
		if( m_pTutorialMng.IsProcess() == true && m_pTutorialMng.GetNowParam() != TutorialParam.SLIME_MODEL ) {
			return;
		}
		
		//----------
		// 獲得
		//----------
		int iget;
		float fok = m_pGlobalVal.GetRandom( 500, 800 ) * 0.001f;					// 50%～80%の値で計算
		// Worked example: fConf 2, iRank 3 and fok 0.6 give 8 * 9 * 0.6 = 43.2, which the ceiling
		// turns into 44. When iRank is 0 the product is 0, so the next line raises it to 1.
		iget = (int)Mathf.Ceil( Mathf.Pow( pSlimeObj.RentInfo.fConf, 3 ) * Mathf.Pow( pSlimeObj.RentInfo.iRank, 2 ) * fok );
		if( iget <= 0 ) iget = 1;																		// 0は通知しない
		m_pGlobalVal.AddAssetCost( AssetCostKind.Resource, iget );

		//----------
		// アニメーション
		//----------
		EffectManager.Instance.CreateEffect( EffectType.SlimeBreak, pSlimeObj.transform.localPosition, true, false, string.Empty );
		EffectManager.Instance.CreateEffect( EffectType.GetBravequoise, pSlimeObj.transform.localPosition, true, false, string.Empty );
		// The large damage value makes the slime die through its normal damage path.
		pSlimeObj.AddDamage( 100000, false );															// ダメージで死亡へ

		//----------
		// 獲得数描画
		//----------
		GameObject tobj = (GameObject)Instantiate( Resources.Load( "Prefab/UI/UpNumber" ) );
		UpNumberClass tscr = tobj.GetComponent<UpNumberClass>();
		// ブレイブポイント獲得数の表示はUpNumberクラスを流用
		tscr.Initialize( iget, new Color( 0f, 0.58f, 1.0f, 1.0f ), pSlimeObj.transform.localPosition + new Vector3(0.0f,-3.0f,0.0f) );

		//----------
		// サーバーに情報を送る
		//----------
		m_pGlobalVal.RemoveSlimeInfo( pSlimeObj.GetSlimeType(), pSlimeObj.RentInfo );					// スライムの情報を削除
		// The saved slime info is removed first, and then the amount is queued in the first of the
		// three upload slots.
		m_pAutoUploadProc.AddSlimeUpdate( iget, 0, 0 );

		// SEによる演出
		SoundManager.Instance.PlaySE( SE_LIST.EFFECT_SLIME_BAGOON );
		SoundManager.Instance.StopSE( SE_LIST.EFFECT_SLIME_WALK );

		//------------------------------------------------
		// チュートリアルでの獲得はシーケンスを操作
		//------------------------------------------------
		if( m_pTutorialMng.GetNowParam() == TutorialParam.SLIME_MODEL ) {
			m_pTutorialMng.YajirushiOff();
			m_pTutorialMng.NextStep();
		}
	}
	
	//--------------------------------------------------
	/// 水晶石の取得
	//--------------------------------------------------
	private void _GetCrystalFromSlime( slime pSlimeObj ) {

		//----------
		// チュートリアル中はできないように処理
		//----------
		if( m_pTutorialMng.IsProcess() == true && m_pTutorialMng.GetNowParam() != TutorialParam.SLIME_MODEL ) {
			return;
		}
		
		//----------
		// 獲得
		//----------
		int iget;
		float fok = m_pGlobalVal.GetRandom( 500, 800 ) * 0.001f;					// 50%～80%の値で計算
		// Uses the same formula as the brave harvest. The amount goes to Crystal, with a minimum
		// of 1.
		iget = (int)Mathf.Ceil( Mathf.Pow( pSlimeObj.RentInfo.fConf, 3 ) * Mathf.Pow( pSlimeObj.RentInfo.iRank, 2 ) * fok );
		if( iget <= 0 ) iget = 1;																		// 0は通知しない
		m_pGlobalVal.AddAssetCost( AssetCostKind.Crystal, iget );

		//----------
		// アニメーション
		//----------
		EffectManager.Instance.CreateEffect( EffectType.RedSlimeBreak, pSlimeObj.transform.localPosition, true, false, string.Empty );
		EffectManager.Instance.CreateEffect( EffectType.GetCrystal, pSlimeObj.transform.localPosition, true, false, string.Empty );
		pSlimeObj.AddDamage( 100000, false );															// ダメージで死亡へ

		//----------
		// 獲得数描画
		//----------
		GameObject tobj = (GameObject)Instantiate( Resources.Load( "Prefab/UI/UpNumber" ) );
		UpNumberClass tscr = tobj.GetComponent<UpNumberClass>();
		tscr.Initialize( iget, new Color( 1.0f, 0.19f, 0.83f, 1.0f ), pSlimeObj.transform.localPosition + new Vector3(0.0f,-3.0f,0.0f) );

		//----------
		// サーバーに情報を送る
		//----------
		m_pGlobalVal.RemoveSlimeInfo( SlimeType.Red, pSlimeObj.RentInfo );								// スライムの情報を削除
		// The crystal amount is queued in the second upload slot.
		m_pAutoUploadProc.AddSlimeUpdate( 0, iget, 0 );
		
		// SEによる演出
		SoundManager.Instance.PlaySE( SE_LIST.EFFECT_SLIME_BAGOON );
		SoundManager.Instance.StopSE( SE_LIST.EFFECT_SLIME_WALK );
	}
	
	//--------------------------------------------------
	/// 金塊の取得
	//--------------------------------------------------
	private void _GetGoldFromSlime( slime pSlimeObj ) {

		//----------
		// チュートリアル中はできないように処理
		//----------
		if( m_pTutorialMng.IsProcess() == true && m_pTutorialMng.GetNowParam() != TutorialParam.SLIME_MODEL ) {
			return;
		}

		//----------
		// 獲得
		//----------
		int iget;
		float fok = m_pGlobalVal.GetRandom( 500, 800 ) * 0.001f;					// 50%～80%の値で計算
		// Uses the same formula again. The amount goes to Gold, with a minimum of 1.
		iget = (int)Mathf.Ceil( Mathf.Pow( pSlimeObj.RentInfo.fConf, 3 ) * Mathf.Pow( pSlimeObj.RentInfo.iRank, 2 ) * fok );
		if( iget <= 0 ) iget = 1;																		// 0は通知しない
		m_pGlobalVal.AddAssetCost( AssetCostKind.Gold, iget );

		//----------
		// アニメーション
		//----------
		Vector3 spawnpos = pSlimeObj.transform.localPosition;
		// Only the break effect uses the copy with z set to 2. The GetGold effect uses the slime's
		// own position.
		spawnpos.z = 2.0f;
		EffectManager.Instance.CreateEffect( EffectType.GetGold, pSlimeObj.transform.localPosition, true, false, string.Empty );
		EffectManager.Instance.CreateEffect( EffectType.GoldSlimeBreak, spawnpos, true, false, string.Empty );
		pSlimeObj.AddDamage( 100000, false );															// ダメージで死亡へ

		//----------
		// 獲得数描画
		//----------
		GameObject tobj = (GameObject)Instantiate( Resources.Load( "Prefab/UI/UpNumber" ) );
		UpNumberClass tscr = tobj.GetComponent<UpNumberClass>();
		tscr.Initialize( iget, new Color32( 255, 240, 0, 255 ), pSlimeObj.transform.localPosition + new Vector3(0.0f,-3.0f,0.0f) );

		//----------
		// サーバーに情報を送る
		//----------
		m_pGlobalVal.RemoveSlimeInfo( SlimeType.Gold, pSlimeObj.RentInfo );								// スライムの情報を削除
		// The gold amount is queued in the third upload slot.
		m_pAutoUploadProc.AddSlimeUpdate( 0, 0, iget );
		
		// SEによる演出
		SoundManager.Instance.PlaySE( SE_LIST.EFFECT_SLIME_BAGOON );
		SoundManager.Instance.StopSE( SE_LIST.EFFECT_SLIME_WALK );
	}

	//====================
	// 初期ダウンロード処理
	//====================
	private void _ServerPlayerDataDownload()
	{
		// Starts the download. _ServerPlayerDataDownloadProc then has to be polled until it
		// returns true.
		m_pPlayerSaveDataDownloadProc = new PlayerSaveDataDownloadProc();
		m_pPlayerSaveDataDownloadProc.ServerPlayerDataDownload();
	}

	//====================
	// 初期ダウンロード処理の更新
	//====================
	private bool _ServerPlayerDataDownloadProc()
	{
		// Returns false while the download is running and also on failure. On failure it shows an
		// error dialog and sets the state to Error, so callers must check m_eState to tell the two
		// apart. Any error code other than "0000" is treated as a failure.
		m_pPlayerSaveDataDownloadProc.Proc();
		if( m_pPlayerSaveDataDownloadProc.IsEnd() == false ){
			return false;
		}

		if( m_pPlayerSaveDataDownloadProc.IsError() == true ){
			GlobalVariable.Instance.ShowErrorDialog( m_pPlayerSaveDataDownloadProc.GetErrorCode(), string.Empty );
			m_eState = MapEditorState.Error;
			return false;
		}
		if( m_pPlayerSaveDataDownloadProc.GetErrorCode() != "0000" ){
			GlobalVariable.Instance.ShowErrorDialog( m_pPlayerSaveDataDownloadProc.GetErrorCode(), string.Empty );
			m_eState = MapEditorState.Error;
			return false;
		}

		// When the server is connected, the downloaded player info, the notice counts and the
		// rental count are applied. Otherwise FacilityDataManager loads its debug file instead.
		if( GlobalVariable.Instance.IsServerNotConnect() == false ) {
			//----------
			// ダウンロードしたPLAYER FILE情報を反映
			//----------
			GlobalVariable.Instance.SetPlayerInfo( m_pPlayerSaveDataDownloadProc.GetPlayerSaveData() );

			//----------
			// 探訪通知のカウント値を設定
			//----------
			PlayerSaveDataDownloadProc.ResumeNotice pResumeNotice = m_pPlayerSaveDataDownloadProc.GetResumeNoticeData();
			m_pServerNoticeValue.SetValue( pResumeNotice.battle, pResumeNotice.present, pResumeNotice.capture );

			//----------
			// フレンド通知のカウント値を設定
			//----------
			m_pServerNoticeValue.SetValue( pResumeNotice.friend );

			//----------
			// 拠点防衛差し込み回数を更新
			//----------
			GlobalVariable.Instance.SetServerRentalCount( m_pPlayerSaveDataDownloadProc.GetServerRentalCount() );
		} else {
			FacilityDataManager.Instance.DebugFileLoad();
		}
		// The reference is cleared after success, so calling this method again without a new
		// _ServerPlayerDataDownload would dereference null.
		m_pPlayerSaveDataDownloadProc = null;
		return true;
	}

	// バトル選択中のメニュー表示を切り替え
	private void _SetBattleMenuUI( bool bVal ) {
		// True shows the single-play and multi-play buttons, the gold window with the current
		// matching cost and the employ item list, and hides the storage, shop, friend and replay
		// buttons. False reverses the buttons and hides the employ list.
		if( bVal ) {
			m_pButtonList[ (int)TouchObject.SinglePlayBtn ].SetActive( true );
			m_pButtonList[ (int)TouchObject.MultiPlayBtn  ].SetActive( true );
			m_pMultiGoldWindow.SetActive( true );
			m_pMultiGoldLabel.text = m_pFacilityItemMng.GetMatchingCost().ToString();
			m_pButtonList[ (int)TouchObject.StorageMenuBtn    ].SetActive( false );
			m_pButtonList[ (int)TouchObject.ShopBtn    ].SetActive( false );
			m_pButtonList[ (int)TouchObject.FriendBtn      ].SetActive( false );
			m_pButtonList[ (int)TouchObject.ReplayBtn    ].SetActive( false );
			m_pEmployItemListObj.SetActive( true );
			m_pEmployItemListMng.Initalize();
		} else {
			m_pButtonList[ (int)TouchObject.SinglePlayBtn ].SetActive( false );
			m_pButtonList[ (int)TouchObject.MultiPlayBtn  ].SetActive( false );
			m_pButtonList[ (int)TouchObject.StorageMenuBtn  ].SetActive( true );
			m_pButtonList[ (int)TouchObject.ShopBtn  ].SetActive( true );
			m_pButtonList[ (int)TouchObject.FriendBtn    ].SetActive( true );
			m_pButtonList[ (int)TouchObject.ReplayBtn  ].SetActive( true );
			m_pEmployItemListObj.SetActive( false );
		}
	}

	//======================================
	// インアニメ開始
	//======================================
	private void _StartTransitionIn()
	{
		// Asks the fade manager to start the transition-in animation.
		m_pFadeMng.StartTransitionIn();
	}

	private void Start() {
		// Unity calls Start once, before the first Update, so the fade manager is already in its
		// waiting transition while the scene starts up.
		m_pFadeMng.StartTransitionWait();
	}

}
