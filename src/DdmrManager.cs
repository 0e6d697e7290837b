// ---------------------------------------------------------------------
// フキダシ君管理
// ---------------------------------------------------------------------

using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows one speech bubble at a time over a maid from the list given to Initialize. A bubble
/// appears either after an idle count of Update calls or when a maid is touched. It closes after a
/// fixed count, when touched again, or when another maid is touched.
/// </summary>
public class DdmrManager : MonoBehaviour {
	/// <summary>
	/// None means no bubble and the idle count is running; FukidashiDisp means a bubble is shown
	/// and the display count is running.
	/// </summary>
	private enum State {
		None = 0,
		FukidashiDisp,
		Max,
	};
	
	private GlobalVariable		m_pGlobal;
	private InputManager		m_pInputMng;
	private MessageManager		m_pMsg;
	
	private State m_eState;
	
	private bool m_bInitialize;
	
	/// <summary>
	/// Counted in Update calls, so it is frame-based. At the game's 30 fps (FPS_VALUE), 1800 frames
	/// is one minute; the note in Update speaks of 30 seconds.
	/// </summary>
	private int m_iTweetTimer = 1800;
	
	/// <summary>
	/// Indexed by the integer value of TweetType, in the row order of data/TweetList, so that
	/// file's row order has to match the enum order.
	/// </summary>
	private List<Msg> m_pTweetList;
	
	/// <summary>
	/// One entry per row of data/DdmrList. Each entry is looked up by character type and maid index
	/// to find that maid's own lines.
	/// </summary>
	private List<UnitDdmrItem> m_pUnitDdmrList;
	private List<maid> m_pMaidList;
	
	private TextMesh		m_pFukidashiTextTest;
	private CharaBaseClass	m_pSelectChara;
	private GameObject		m_pFukidashiObj;

	/// <summary>
	/// Shared by both states as an Update counter. It is reset to 0 on every state change so each
	/// state starts counting from zero.
	/// </summary>
	private int		 m_iTimer;
	
	/// <summary>
	/// The message shown last, kept so the next random pick can avoid repeating it.
	/// </summary>
	private Msg m_eLastDdmrID;
	private Msg m_eLastAdviceID;
	/// <summary>
	/// Index 0 is the plain bubble background and index 1 the background for a maid's own lines.
	/// </summary>
	private Texture[] m_pFukidashiTexture;
	
	/// <summary>
	/// Update does nothing until this has run, because m_bInitialize is only set here.
	/// </summary>
	public void Initialize(List<maid> pMaidList) {
		m_iTweetTimer = 1800;
		
		m_bInitialize = true;
		
		m_pGlobal = GlobalVariable.Instance;
		m_pInputMng = InputManager.Instance;
		m_pMsg = MessageManager.Instance;

		m_pMaidList = pMaidList;
		
		m_iTimer = 0;
		
		// A hidden TextMesh used only to measure text width when wrapping words in
		// _SetFukidashiText.
		GameObject pFukidashiObj = (GameObject)Instantiate(Resources.Load("Prefab/UI/FukidashiText"));
		m_pFukidashiTextTest = pFukidashiObj.GetComponent<TextMesh>();
		m_pFukidashiTextTest.text = string.Empty;
		
		m_pTweetList = new List<Msg>();

		// 事前に予定しておくつぶやき LoadList
		{
			string[] delimiter = new string[] {"\r\n"};
			string[] delimiter2 = new string[] {","};
			TextAsset pTextAsset = (TextAsset)Resources.Load("data/TweetList");
			// The text is split on CRLF, and the last piece is skipped via Length - 1. Example:
			// "A,x\r\nB,y\r\n" splits into "A,x", "B,y" and an empty piece, giving two rows. Only
			// the first comma column of each row is used.
			string[] strArry = pTextAsset.text.Split(delimiter, StringSplitOptions.None );
			int iMax = strArry.Length - 1;
			for (int i = 0; i < iMax; ++i) {
				
				string[] strArry2 = strArry[i].Split(delimiter2, StringSplitOptions.None );
				Msg eMsg = m_pMsg.GetTextID(strArry2[0]);
				m_pTweetList.Add(eMsg);
			}
		}
		
		m_pUnitDdmrList = new List<UnitDdmrItem>();
		// ユニット用のつぶやき LoadList
		{
			string[] delimiter = new string[] {"\r\n"};
			string[] delimiter2 = new string[] {","};
			TextAsset pTextAsset = (TextAsset)Resources.Load("data/DdmrList");
			string[] strArry = pTextAsset.text.Split(delimiter, StringSplitOptions.None );
			int iMax = strArry.Length - 1;
			for (int i = 0; i < iMax; ++i) {
				
				UnitDdmrItem pItem = new UnitDdmrItem();
				string[] strArry2 = strArry[i].Split(delimiter2, StringSplitOptions.None );
				pItem.Initialize(strArry2);
				
				m_pUnitDdmrList.Add(pItem);
			}
		}
		
		m_pFukidashiTexture = new Texture[2];
		m_pFukidashiTexture[0] = (Texture)Resources.Load("design/UI/3D/fukidasi_");
		m_pFukidashiTexture[1] = (Texture)Resources.Load("design/UI/3D/fukidasi_plus01");

		// Passing null turns every maid's collider back on.
		SetCharacterCollider(null);
	}
	
	/// <summary>
	/// Returns the position of the maid whose GameObject is obj, or -1 when obj is not one of the
	/// maids.
	/// </summary>
	private int GetMaidIndex(GameObject obj) {
		for (int i = 0; i < m_pMaidList.Count; ++i) {
			if (m_pMaidList[i].gameObject == obj) {
				return i;
			}
		}
		
		return -1;
	}
	
	/// <summary>
	/// Returns true only for a maid that is not in the Attack think state, and only outside the
	/// tutorial.
	/// </summary>
	public bool GetFreeWalkMaid(GameObject obj) { 

		if(TutorialManager.Instance.IsProcess()){
			return false;
		}
		
		int iIndex = GetMaidIndex(obj);
		if (iIndex >= 0) {
			if (m_pMaidList[iIndex].GetThinkState() == CharaThinkState.Attack) {
				// 攻撃中は無理です
				return false;
			}
			return true;
		}
		
		// ユニットじゃない
		return false;
	}

	//--------------------------------------------------
	public bool CheckTouchObject(GameObject obj) {
		
		// チュートリアル中は入れない
		if(TutorialManager.Instance.IsProcess()){
			return false;
		}
		
		// Returns true when the touch was used by the bubble logic. A maid whose GetAttackObj is
		// set is never given a bubble by touch.
		switch (m_eState) {
		case State.None: {
			int iIndex = GetMaidIndex(obj);
			if (iIndex >= 0) {
				// 攻撃中は無理です
				if (m_pMaidList[iIndex].GetAttackObj()) {
					return false;
				}
				
				// 通常表示
				bool bDdmr = false;
				_SetFukidashiText(m_pMaidList[iIndex],_GetRandomFukidashiText(iIndex, out bDdmr),bDdmr);
				return true;
			}
		} break;

		case State.FukidashiDisp: {
			// m_pSelectChara is set whenever the state becomes FukidashiDisp, so touching either
			// the bubble or the maid speaking closes it.
			if (m_pFukidashiObj == obj || m_pSelectChara.gameObject == obj) {
				// 消す
				Destroy(m_pFukidashiObj);
				m_eState = State.None;
				
				// Resetting the counter here restarts the full idle interval before the next
				// automatic bubble.
				m_iTimer = 0;
				
				SetCharacterCollider(null);
				
				return true;
			}
			
			int iIndex = GetMaidIndex(obj);
			if (iIndex >= 0) {
				// 攻撃中は無理です
				if (m_pMaidList[iIndex].GetAttackObj()) {
					return false;
				}
				
				// 消す
				Destroy(m_pFukidashiObj);
				m_eState = State.None;
				
				// 通常表示
				m_iTimer = 0;
				
				bool bDdmr = false;
				_SetFukidashiText(m_pMaidList[iIndex],_GetRandomFukidashiText(iIndex, out bDdmr),bDdmr);
				return true;
			}
		}break;
		}
		
		return false;
	}
	
	//--------------------------------------------------
	private void SetCharacterCollider(CharaBaseClass charaBase) {
		if (charaBase == null) {
			// 全部をONに
			for (int i = 0; i < m_pMaidList.Count; ++i) {
				m_pMaidList[i].SetCollider(true);
			}
		} else {
			// 対象以外をOFF
			for (int i = 0; i < m_pMaidList.Count; ++i) {
				if (charaBase == m_pMaidList[i]) {
					m_pMaidList[i].SetCollider(true);
				} else {
					m_pMaidList[i].SetCollider(false);
				}
			}
		}
	}

	private void Update() {
		if (!m_bInitialize) {
			return;
		}
		
		if(TutorialManager.Instance.IsProcess()){
			return;
		}
		
		switch (m_eState) {
		case State.None: {
			// The post-increment means the selection runs once the counter has reached
			// m_iTweetTimer. If _FukidashiSelectProc picks nobody, the state stays None and the
			// counter stays past the limit, so selection is tried again on every following Update
			// until a bubble is shown.
			if (m_iTimer++ >= m_iTweetTimer) {
				// 30秒ごとに
				_FukidashiSelectProc();
			}
		} break;

		case State.FukidashiDisp: {
			bool bEnd = false;

			// With the counter reset to 0 when the bubble appears, the check becomes true on the
			// 241st Update, and the bubble is removed then.
			if(m_iTimer ++ >= 240){
				bEnd = true;

			}
			
			if (bEnd) {
				Destroy(m_pFukidashiObj);
				m_eState = State.None;
				
				m_iTimer = 0;
				
				SetCharacterCollider(null);
			}
		}break;
		}
	}
	
	/// <summary>
	/// Walks the maids from last to first and gives each a random roll against its weight. The
	/// first maid that passes, is not attacking and did not speak last gets the bubble. If none
	/// passes, nothing is shown this time.
	/// </summary>
	private void _FukidashiSelectProc() {
		int iMaidCount = m_pMaidList.Count;
		// One weight per maid slot: slot 0 passes when the roll is at most 60 and the other slots
		// when it is at most 20.
		int[] iMaidRatio = new int[]{ 60,20,20,20,20 };
		for (int i = iMaidCount - 1; i >= 0;i --) {
			int iRand = GlobalVariable.Instance.GetRandom(0, 100);
			if (iRand <= iMaidRatio[i]) {
				// 攻撃中は無理です
				if (m_pMaidList[i].GetAttackObj()) {
					continue;
				}
				
				// 同じキャラは続けない(一体しかいない場合は除く)
				if (m_pSelectChara == m_pMaidList[i] && m_pMaidList.Count != 1) {
					continue;
				}
				
				// 通常表示
				bool bDdmr = false;
				string strText = _GetRandomFukidashiText(i, out bDdmr);
				_SetFukidashiText(m_pMaidList[i],strText,bDdmr);
				break;
			}
		}
	}
	
	/// <summary>
	/// Returns the first entry matching both type and maid index, or null when that maid has no
	/// lines of her own.
	/// </summary>
	private UnitDdmrItem _GetUnitDdmrItem(CharacterType eType, int index) {

		foreach (var item in m_pUnitDdmrList) {
			if (item.GetCharacterType() == eType && item.GetMaidIndex() == index) {
				return item;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Builds a candidate list of advice types from the current base state and picks one entry at
	/// random. A condition that adds several types gains weight in the draw, one share per entry
	/// added.
	/// </summary>
	private Msg _GetAdviceFukidashiText() {
		// 条件をみて、喋る内容が違う
		//----------------------------------------
		int iFortressLevel = 0;
		int iRemainingComplete = 0;
		int iTotalResource = 0;
		int iTotalMax = 0;
		
		MapManager pMap = MapManager.Instance;
		
		{
			// 表示するつぶやきリスト
			List<TweetType> pRandList = new List<TweetType>();
			
			iRemainingComplete = m_pGlobal.GetRemainingCompleteNpcState();
			
			// When a fortress exists and a scene object named "newObject" is found, that object's
			// FacilityBaseClass is used for the level instead. If it has no such component, the
			// level stays 0.
			FacilityBaseClass pFacility = MapManager.Instance.GetFacilityData(FacilityType.Fortress);
			if (pFacility != null) {
				GameObject pNewObj = GameObject.Find("newObject");
				if(pNewObj){
					pFacility = pNewObj.GetComponent<FacilityBaseClass>();
				}
			}

			if (pFacility != null) {
				iFortressLevel = pFacility.GetLevel();
			}
			bool bSetHero = CharacterManager.Instance.IsNowSetHeroWaitTime();
			
			if (FacilityItemManager.Instance.GetCanMakeNowFacility() > 0) {
				pRandList.Add (TweetType.SHOP);				// 建築可能です
			}

			// MAINBASE is added at most once, for the first facility showing an upgrade icon,
			// skipping the fortress and walls.
			for (int i = 0; i < pMap.GetFacilityDataCount(); i++) {
				// fortressは除外
				pFacility = pMap.GetFacilityData(i);
				if(pFacility.GetFacilityType() == FacilityType.Fortress){
					continue;
				}
				// wallは除外
				if(pFacility.IsWallObject()){
					continue;
				}
				if (pFacility.IsUpgradeIcon()) {
					pRandList.Add (TweetType.MAINBASE);		// 要塞が建築できます
					break;
				}
			}
			if (m_pGlobal.GetAllResourceRatio() <= 0.3f) {
				pRandList.Add (TweetType.NO_MONEY);			// お金がないのでもっといれると
			}
			pRandList.Add (TweetType.WINNER);				// 攻撃で稼いでいきましょう
			pRandList.Add (TweetType.BAGOOON);				// めんどくさくなってきた三
			if (iRemainingComplete > 0) {
				pRandList.Add (TweetType.GOOD_LUCK);		// ヒー君まだ回復中
			}
			//----------------------------------------
			if (iRemainingComplete > 0) {
				pRandList.Add (TweetType.SINGLE);
			}
			if (m_pGlobal.GetNoticeValue().GetBattleValue() > 0) {
				pRandList.Add (TweetType.REPLAY);			// 防衛ログが見れます
			}
			if (m_pGlobal.GetNoticeValue().GetBattleValue() > 0) {
				pRandList.Add (TweetType.RECOVERY_1);		// ときどきリカバリー要求
			}
			if (m_pGlobal.GetNoticeValue().GetBattleValue() > 0) {
				pRandList.Add (TweetType.RECOVERY_2);		// ときどきリカバリー要求
			}
			
			//----------------------------------------
			if (iFortressLevel + 1 >= 6) {
				pRandList.Add (TweetType.MAGIC_1);			// 稲妻落下します
			}
			if (iFortressLevel + 1 >= 6) {
				pRandList.Add (TweetType.MAGIC_2);			// リザードシザーズもおすすめです
			}
			//----------------------------------------
			if (bSetHero) {
				pRandList.Add (TweetType.HERO_CHANGE);		// 他の子も入れ替え可能になったよ
			}
			if (bSetHero) {
				pRandList.Add (TweetType.HERO_WAKEUP);		// ヒーくんの使用が可能になったよ
			}
			if (iFortressLevel + 1 < 6) {
				pRandList.Add (TweetType.HELP);				// ヘルプが見れるよ
			}
			if (iFortressLevel + 1 < 6) {
				pRandList.Add (TweetType.SUB_MENU);			// サブメニューが使えるね
			}
			
			if (FacilityItemManager.Instance.GetCanMakeNowFacility(FacilityType.Block) > 0) {
				pRandList.Add (TweetType.BLOCK_1);			// 壁が建築できるので設置しよう
			}
			// 常に表示追加 (デザイン追加)
			pRandList.Add (TweetType.BLOCK_2);				// 壁を追加してみるのはどう？

			
			if (iFortressLevel + 1 < 8) {
				pRandList.Add (TweetType.DEFENSE);			// 防衛施設をうごかします
			}
			if (iFortressLevel + 1 < 5) {
				pRandList.Add (TweetType.HERO_LEVELUP);		// マスター君の特訓はいかが？
			}
			
			if (pMap.GetRemovalObstacleLevel(FacilityType.RemovalObstacle_L) > 0
			    || pMap.GetRemovalObstacleLevel(FacilityType.RemovalObstacle_R) > 0) {
				pRandList.Add (TweetType.OBSTACLE_1);		// 古井戸を撤去します・・・
			}
			if (pMap.GetRemovalObstacleLevel(FacilityType.RemovalObstacle_L) > 0
			    || pMap.GetRemovalObstacleLevel(FacilityType.RemovalObstacle_R) > 0) {
				pRandList.Add (TweetType.OBSTACLE_2);		// マンドラゴラが生息していますよ
			}
			
			if (m_pGlobal.GetHeroValue().GetValue() < 3000) {
				pRandList.Add (TweetType.RANKUP);			// ランクアップしていきましょう
			}
			
			if (iFortressLevel + 1 < 4) {
				pRandList.Add (TweetType.UNIT_LEVELUP);		// 雇ってきちんと鍛えましょう
			}
			
			// 宿屋
			{
				FacilityLevelInfo pLevelInfo;
				
				FacilityItem pItem = FacilityItemManager.Instance.GetItem(FacilityType.Inn);
				pLevelInfo = FacilityItemManager.Instance.GetLevelInfo(pItem.GetItemID());
				
				// For each inn, the capacity used is the sum of each production unit's capacity
				// times that character's recast size, compared with the level's GetPramB limit.
				// Example: a limit of 20 and units of 3×2 and 4×1 give 10, so EMPLOY is added.
				// EMPLOY can be added once per inn.
				for (int i = 0; i < pMap.GetFacilityDataCount(); i ++) {
					FacilityBaseClass pBase = pMap.GetFacilityData(i);
					if (pBase.GetFacilityType() != FacilityType.Inn) {
						continue;
					}
					
					InnClass pInn = (InnClass)pBase;
					
					iTotalMax = pLevelInfo.GetItem(pInn.GetLevel()).GetPramB();
					for (int data = 0; data < pInn.GetUnitData().GetProductionUnitNum(); data ++) {
						ProductionUnitInfo pUnitInfo2 = pInn.GetUnitData().GetProductionUnit(data);
						CharaInfo pCharaInfo = CharacterManager.Instance.GetCharaInfo(pUnitInfo2.GetCharacterType());
						iTotalResource += pUnitInfo2.GetCapacityNum() * pCharaInfo.GetRecastSize();
					}
					
					// 残りコストが1以上ある場合
					if (iTotalMax > iTotalResource) {
						pRandList.Add(TweetType.EMPLOY);	// 雇用できるのでどんどんあつめます
					}
				}
			}
			
			// 兵舎
			{
				FacilityLevelInfo pLevelInfo;
				
				FacilityItem pItem = FacilityItemManager.Instance.GetItem(FacilityType.GuardCamp);
				pLevelInfo = FacilityItemManager.Instance.GetLevelInfo(pItem.GetItemID());
				
				// Same check for guard camps against the GetPramA limit. Null production entries
				// are skipped, and the loop stops after the first camp that adds CAMP.
				for (int i = 0; i < pMap.GetFacilityDataCount(); i ++) {
					FacilityBaseClass pBase = pMap.GetFacilityData(i);
					if (pBase.GetFacilityType() != FacilityType.GuardCamp) {
						continue;
					}
					
					GuardCampClass pGuard = (GuardCampClass)pBase;
					iTotalMax = pLevelInfo.GetItem(pGuard.GetLevel()).GetPramA();
					for (int data = 0; data < pGuard.GetUnitProduceData().GetProductionUnitNum(); data ++) {
						ProductionUnitInfo pUnitInfo2 = pGuard.GetUnitProduceData().GetProductionUnit(data);
						if (pUnitInfo2 == null) {
							continue;
						}
						
						CharaInfo pCharaInfo = CharacterManager.Instance.GetCharaInfo(pUnitInfo2.GetCharacterType());
						iTotalResource += pUnitInfo2.GetCapacityNum() * pCharaInfo.GetRecastSize();
					}
					
					// 残りコストが1以上ある場合
					if (iTotalMax > iTotalResource) {
						pRandList.Add (TweetType.CAMP);		// 駐屯地では兵士を調整できるよ
						break;
					}
				}
			}
			
			
			{
				// random確定追加
				pRandList.Add (TweetType.RANKING);			// ランキング進出は戦略的
				pRandList.Add (TweetType.FRIEND_HERO);		// 練習したらリレーに配置してみてはどう
			}
			if (iFortressLevel + 1 < 7) {
				pRandList.Add (TweetType.STORAGE_1);		// 攻撃設備強化はすぐに
			}
			if (iFortressLevel + 1 < 7) {
				pRandList.Add (TweetType.STORAGE_2);		// 訓練は無駄が生まれません
			}
			if (iFortressLevel + 1 < 7) {
				pRandList.Add (TweetType.STOREGE_3);		// トラップはドラゴラにも効く
			}
			if (iFortressLevel + 1 < 18) {
				pRandList.Add (TweetType.BATTLE_TIME);		// バトルタイム繰り上がり
			}
			if (iFortressLevel + 1 < 8) {
				pRandList.Add (TweetType.BRAVEQUOISE);		// ブレイブワーカーズがおすすめ
			}
			pRandList.Add (TweetType.GANESUTON);			// ガネストンが話しかけます
			pRandList.Add (TweetType.CORRECTION_EFFECT);	// ユニットレベルアップ補正
			pRandList.Add (TweetType.SLIME);				// スライムは不滅
			pRandList.Add (TweetType.SINGLE_2);
			pRandList.Add (TweetType.SINGLE_3);
			pRandList.Add (TweetType.BAGOOON_2);			// 防衛でも反撃するよ
			pRandList.Add (TweetType.BLOCK_3);
			pRandList.Add (TweetType.BLOCK_4);				// 低レベルの施設にカネをかける必要は無い
			
			//----------------------------------------
			// ランダムを使い、最終的に表示するつぶやき決定
			
			Msg eShowMsgKey = Msg.DDMR_OSHIETE_005;
			// Several types are added without any condition, so the list has entries and a random
			// one is drawn here.
			if (pRandList.Count > 0) {
				int iRand = pRandList.Count;
				iRand = GlobalVariable.Instance.GetRandom(0, iRand);
				// The TweetType value is used as the row index into m_pTweetList, which maps it to
				// a message ID.
				eShowMsgKey = m_pTweetList[(int)pRandList[iRand]];
			}
			
			return eShowMsgKey;
		}
	}
	
	// maid用の処理
	private string _GetRandomFukidashiText(int index, out bool bDdmr, bool bForce = false) {
		Msg eResult = Msg.DDMR_FREE_TALK_001;
		bool bGetDdmr = false;
		bDdmr = false;
		while (true) {
			// フキダシ君判別
			UnitDdmrItem pItem = _GetUnitDdmrItem(CharacterType.PC_MAID, index);
			if (pItem != null) {
				// フキダシ君が発言する場合
				// 70%がつぶやきで30%がフキダシ君発言
				int iRandom = GlobalVariable.Instance.GetRandom(0, 100);
				if (iRandom < 70) {
					eResult = _GetAdviceFukidashiText();
					bGetDdmr = false;
				} else {
					int iTextCount = pItem.GetMessageListCount();
					eResult = pItem.GetMessageID(GlobalVariable.Instance.GetRandom(0, iTextCount));
					bGetDdmr = true;
				}
			}

			if (bForce || pItem == null) {
				break;
			}
			
			// 連続したつぶやきにならないようにチェックする
			if (m_eLastDdmrID != eResult) {
				break;
			}
		}
		
		// Stored so the next call can avoid picking the same message again.
		m_eLastDdmrID = eResult;
		bDdmr = bGetDdmr;
		return MessageManager.Instance.GetText(m_eLastDdmrID);
	}
	
	//--------------------------------------------------
	// フキダシに対して指定のテキストをセットする
	private void _SetFukidashiText(CharaBaseClass pChara,string text, bool ddmr) {
		
		// pFukidashiTextを使ってテキストのサイズを計測していき、行数を決める
		// PCはマルチバイト文字がだめなので1文字づつみていき、超えない境界で改行を設置していきます
		
		int iIndex = 0;
		int iValue = 0;
		int iNum = 1;
		// Maximum characters per line when text has no spaces to break on.
		int iMaxLineLength = 10;
		string[] strArry = null;
		
		string strPiece;
		string strTempResult = string.Empty;
		string strResult = string.Empty;
		
		// 日本語の場合
		// 改行の無い文章は文章をバラバラにしていく(1文字ごと)
		strArry = text.Split(new string[]{ " " }, StringSplitOptions.None);
		if (strArry.Length == 1) {
			//--------------------------------------------------
			do {
				// 1バイトづつ文章をチェックしていく
				strPiece = strArry[0].Substring(iIndex, 1);
				
				// 改行はスペースをつくるだけ
				if (strPiece == "\n") {
					// 最初の始めの〆はスルーします
					if (iValue == 0) {
						iIndex ++;
						continue;
					}
					
					strResult += "\n";
					++iIndex;
					iValue = 0;
					continue;
				}
				
				strResult += strPiece;
				
				++iIndex;
				++iValue;
				
				// 終端地点
				if (iIndex >= strArry[0].Length) {
					break;
				}
				
				// 最大行値か
				if (iValue >= iMaxLineLength) {
					strResult += "\n";
					iValue = 0;
					continue;
				}
			} while (strArry[0].Length > iIndex);
		} else {
			// スペース区切りでただしく改行できるようにする(測定はprimitiveのみでできるので)
			for (int i = 0; i < strArry.Length; ++i) {
				if (i > 0) {
					strTempResult += " ";
				}
				// Measures the current line plus the next word to see whether that word still
				// fits.
				m_pFukidashiTextTest.text = strTempResult + strArry[i];
				
				// 大きさ計算して、ボックスサイズを超えたら改行する
				Bounds pTextBounds = m_pFukidashiTextTest.renderer.bounds;
				
				// 改行を優先する
				if (pTextBounds.size.x >= 18.0f && i > 0) {
					strResult += strTempResult;
					if (!strTempResult.Contains("\n")) {
						strResult += "\n";
					}
					strTempResult = string.Empty;
				}
				
				strTempResult += strArry[i];
			}
			
			// The last line, still in the buffer, is appended here.
			strResult += strTempResult;
			
			// 終了
			m_pFukidashiTextTest.text = string.Empty;
		}
		
		// 行数をチェックし適切なやつを生成
		strArry = strResult.Split(new string[]{ "\n" }, StringSplitOptions.None);
		// The line count chooses the bubble prefab Fukidashi1 to Fukidashi3. Four or more lines
		// still use Fukidashi3.
		iNum = strArry.Length;
		if (iNum > 3) {
			iNum = 3;
		}

		m_pFukidashiObj = (GameObject)Instantiate(Resources.Load("Prefab/UI/Fukidashi" + iNum));
		// The bubble is parented to the character so it follows her, placed above and in front of
		// her.
		m_pFukidashiObj.transform.parent = pChara.transform;
		m_pFukidashiObj.transform.localPosition = new Vector3(0.0f, 5.0f, -5.0f);
		m_pFukidashiObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		
		TextMesh[] pAryTextMesh = m_pFukidashiObj.transform.FindChild("Text").GetComponentsInChildren<TextMesh>();
		if (pAryTextMesh != null) {
			for (int i = 0; i < pAryTextMesh.Length; ++i) {
				pAryTextMesh[i].text = strResult;
			}
		}
		
		// 背景スイッチ
		int iNo = ddmr ? 1 : 0;
		m_pFukidashiObj.transform.FindChild("Window").renderer.material.mainTexture = m_pFukidashiTexture[iNo];
		
		// The display counter restarts and the maid is recorded as the one speaking.
		// CheckTouchObject and _FukidashiSelectProc both rely on m_pSelectChara.
		m_iTimer = 0;
		
		m_eState = State.FukidashiDisp;
		m_pSelectChara = pChara;
		
		SetCharacterCollider(null);
	}
}
