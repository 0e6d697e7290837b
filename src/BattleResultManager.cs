/*
 * Runs the post-battle result screen as a state machine that advances once per frame. Initialize
 * picks the perfect, win or lose presentation, plays the result music and starts a frame countdown
 * on Page1. When Update runs the countdown out, it builds Page2 for home map, single and
 * multiplayer battles: rewards, surviving units, hero experience and level-ups, then a server
 * sync. Every other play type gets Page3 instead: resources, completion rate and used units.
 * Update then waits in Wait01 for buttons or polls an open dialog, and the outcome is exposed
 * through the close, restart and rematch flags read by IsEnd, IsRestart and IsRematch.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Awake finds every child object through a fixed hierarchy path, so renaming or moving one of
/// those children in the prefab makes the lookup fail there.
/// </summary>
public class BattleResultManager : MonoBehaviour
{
	/// <summary>
	/// These three flags are the screen's result for outside code. Every path that sets one sets
	/// all three together, and Initialize and SetEnemyInfo clear them.
	/// </summary>
	private bool m_bClose;						///< 終了ボタンを押した.
	private bool m_bRestart;					///< もう一度対戦する
	private bool m_bRematch;					///< リマッチ.
	/// <summary>
	/// Opponent data stored by SetEnemyInfo. Both _SetPage2 and _SetPage3 read its fields directly,
	/// so it has to be set before the Page1 countdown ends.
	/// </summary>
	private PlayerSaveData m_pEnemySaveData = null;
	private ResultMode m_eResultMode = ResultMode.None;
	/// <summary>
	/// Wait00 is the Page1 countdown, Wait01 is idle and waiting for input, and FriendRequest and
	/// RematchDialog poll an open dialog each frame.
	/// </summary>
	private ResultState m_eResultState = ResultState.Wait00;
	/// <summary>
	/// True when this result follows a rematch. It shows the rematch animation once the next page
	/// appears, and it stops SetExitBtn from offering another rematch.
	/// </summary>
	private bool m_bRematchMode;
	
	private GameObject m_pPage1 = null;
	private GameObject m_pPage2 = null;
	private GameObject m_pPage3 = null;
	
	private UISprite m_pLoseSprite;
	private GameObject m_pLoseWaveSprite;
	private GameObject m_pBackWindow;
	private GameObject m_pPrefectAnimationObj;
	private GameObject m_pWinAnimationObj;
	private GameObject m_pLoseAnimationObj;
	private GameObject m_pRematchAnimationObj;
	private GameObject m_pRentalHeroObj;
	private PlateMenuBase m_pRentalPlayer;
	
	/// <summary>
	/// Frame countdown for Page1. Initialize sets it to 90, or to 120 after a loss.
	/// </summary>
	private int m_iPage1WaitTimer;
	private int m_iSpriteAnimeIndex;
	/// <summary>
	/// Frames between animation steps. The counter is tested before it is decremented, so each step
	/// lasts one Update call longer than this value.
	/// </summary>
	private int m_iSpriteAnimeIntervalTime = 10;
	private int m_iSpriteAnimeTimer;
	
	//Page2.
	// スクロールリスト作成順用
	private GameObject m_pUnitListScrollGridObj;
	/// <summary>
	/// Template row for the unit list. It is reused as the first row and cloned for the others, so
	/// when the list is not empty, index 0 holds this object itself.
	/// </summary>
	private GameObject m_pScrollItemBaseObject;
	/// <summary>
	/// Template for own-hero rows. It is reused and cloned the same way as the unit template.
	/// </summary>
	private GameObject m_pHeroItemBaseObject;
	private GameObject m_pRentalHeroItemObject;
	/// <summary>
	/// Rows built by _SetPage2. A rebuild destroys entries from index 1 onward and then clears the
	/// list, which keeps the template object at index 0 alive.
	/// </summary>
	private List<CharaBtnIconBase> m_pUnitObjList = new List<CharaBtnIconBase>();
	private List<CharaBtnIconBase> m_pHeroObjList = new List<CharaBtnIconBase>();
	private GameObject m_pLoadingObj;
	private GameObject m_pGotoMainbaseButton;
	private GameObject m_pFriendButton;
	private GameObject m_pEndButton;
	private GameObject m_pRestartButton;
	private GameObject m_pRematchButton;
	private GameObject m_pRematchBase;
	
	/// <summary>
	/// Awake fills this with an empty instance and later code only replaces it with new instances,
	/// so GetBattleResultData never returns null after Awake.
	/// </summary>
	private BattleResultDataClass m_pBattleData = null;
	
	private DialogBoxManager m_pDialog;
	/// <summary>
	/// Created in InuOnButtonClick for the rematch button. Update destroys its object and clears
	/// this field once the dialog reports closed.
	/// </summary>
	private RematchDialogBoxManager m_pRematchDialog;
	private bool m_bEscape = false;
	
	/// <summary>
	/// Completion percentage, computed when Page2 or Page3 is built and passed to the rematch
	/// dialog.
	/// </summary>
	private int m_iCompletePercent ;

	// Use this for initialization
	void Awake () 
	{
		// The pages and animation roots are looked up once here, and all later showing and hiding
		// goes through these cached references.
		m_pPage1 = transform.FindChild("Page1").gameObject;
		m_pPage2 = transform.FindChild("Page2").gameObject;
		m_pPage3 = transform.FindChild("Page3").gameObject;
		
		m_pLoseSprite = m_pPage1.transform.FindChild("Lose/LoseSprite").GetComponent("UISprite") as UISprite;
		m_pLoseWaveSprite = m_pPage1.transform.FindChild("Lose/wave").gameObject;
		m_pBackWindow = m_pPage1.transform.FindChild("BackWindw").gameObject;
		m_pPrefectAnimationObj = transform.FindChild("Prefect").gameObject;
		m_pWinAnimationObj = transform.FindChild("Win").gameObject;
		m_pLoseAnimationObj = transform.FindChild("Lose").gameObject;
		m_pRematchAnimationObj = transform.FindChild("Rematch").gameObject;
		
		// When the language is not Japanese, the two defeat-animation sprites switch to other
		// sprite names.
		if (MessageManager.Instance.GetLanguageType() != LanguageType.Japan)
		{
			m_pLoseAnimationObj.transform.FindChild("lose1").GetComponent<UISprite>().spriteName = "DEFEAT4";
			m_pLoseAnimationObj.transform.FindChild("lose2").GetComponent<UISprite>().spriteName = "DEFEAT5";
		}
		
		// Cleared so that no placeholder percentage shows before _SetPage2 writes the real value.
		m_pWinAnimationObj.transform.FindChild("label_70%").GetComponent<UILabel>().text = string.Empty;
		
		//Page2.
		m_pUnitListScrollGridObj = m_pPage2.transform.FindChild("UnitListUI/ScrollOffset/ScrollPanel/Grid").gameObject;
		m_pScrollItemBaseObject = m_pPage2.transform.FindChild("UnitListUI/ScrollOffset/ScrollPanel/Grid/item").gameObject;
		m_pHeroItemBaseObject = m_pPage2.transform.FindChild("HeroExpUI/Offset/item").gameObject;
		m_pRentalHeroObj = m_pPage2.transform.FindChild("RentalHeroUI").gameObject;
		m_pRentalPlayer = m_pPage2.transform.FindChild("RentalHeroUI/NamePlateUI").GetComponent<PlateMenuBase>();
		m_pRentalHeroItemObject = m_pPage2.transform.FindChild("RentalHeroUI/item").gameObject;
		m_pLoadingObj = m_pPage2.transform.FindChild("Loading").gameObject;
		m_pGotoMainbaseButton = m_pPage2.transform.FindChild("BackBtn").gameObject;
		m_pFriendButton = m_pPage2.transform.FindChild("FriendBtn").gameObject;
		m_pRematchButton = m_pPage2.transform.FindChild("Rematch/RematchBtn").gameObject;
		
		m_pEndButton = m_pPage3.transform.FindChild("BackBtn").gameObject;
		m_pRestartButton = m_pPage3.transform.FindChild("RestartBtn").gameObject;
		m_pRematchBase = m_pPage2.transform.FindChild("Rematch").gameObject;
		
		// The friend button starts hidden, and _SetPage2 keeps it hidden.
		m_pFriendButton.SetActive(false);
		m_pGotoMainbaseButton.transform.FindChild("Label").GetComponent<UILabel>().text = MessageManager.Instance.GetText(Msg.DLG_BTN_BACK);
		m_pFriendButton.transform.FindChild("Label").GetComponent<UILabel>().text = MessageManager.Instance.GetText(Msg.DLG_FRIEND_REQUEST_TITLE);
		m_pEndButton.transform.FindChild("Label").GetComponent<UILabel>().text = MessageManager.Instance.GetText(Msg.DLG_BTN_BACK);
		
		//行動シミュレーター用再戦ボタン無効化.
		if (GlobalVariable.Instance.GetBattlePlayType() == BattlePlayType.Recovery)
		{
			m_pRestartButton.SetActive(false);
		}
		// Every page and animation starts hidden; Initialize decides what appears.
		m_pLoseSprite.gameObject.SetActive(false);
		m_pPage1.SetActive(false);
		m_pPage2.SetActive(false);
		m_pPage3.SetActive(false);
		m_pPrefectAnimationObj.SetActive(false);
		m_pWinAnimationObj.SetActive(false);
		m_pLoseAnimationObj.SetActive(false);
		m_pRematchAnimationObj.SetActive(false);
		
		// Placeholder data, replaced whenever SetResultData runs.
		m_pBattleData = new BattleResultDataClass();
		
		MessageManager pMsg = MessageManager.Instance;
		
		// Each Page2 section title is localized text followed by " :".
		m_pPage2.transform.FindChild("HeroExpUI/titleLable").GetComponent<UILabel>().text = pMsg.GetText(Msg.IFO_BTL_RESULT_HERO) + " :";			//勇者ブースト結果.
		m_pPage2.transform.FindChild("RentalHeroUI/titleLable").GetComponent<UILabel>().text = pMsg.GetText(Msg.IFO_BTL_RESULT_RENTAL) + " :";		//レンタル勇者アイテム.
		m_pPage2.transform.FindChild("SpoilsUI/titleLable").GetComponent<UILabel>().text = pMsg.GetText(Msg.IFO_BTL_RESULT_ITEM) + " :";			//分捕獲物.
		m_pPage2.transform.FindChild("UnitListUI/titleLable").GetComponent<UILabel>().text = pMsg.GetText(Msg.IFO_BTL_RESULT_UNIT) + " :";			//生き残ったユニット.
		m_pPage2.transform.FindChild("BonusUI/titleLable").GetComponent<UILabel>().text = pMsg.GetText(Msg.IFO_BTL_RESULT_BONUS) + " :";			//ボーナス.
		// リマッチダイアログ
		m_pPage2.transform.FindChild("Rematch/Title").GetComponent<UILabel>().text = pMsg.GetText(Msg.DLG_REMATCH_CONF_MSG);
		m_pPage3.transform.FindChild("Offense/Title").GetComponent<UILabel>().text = pMsg.GetText(Msg.IFO_OFFENSE_LABEL);			//攻撃側.
		m_pPage3.transform.FindChild("Offense/Label").GetComponent<UILabel>().text = pMsg.GetText(Msg.IFO_UBATTA_LABEL);			//得られた.
		m_pPage3.transform.FindChild("Defense/Title").GetComponent<UILabel>().text = pMsg.GetText(Msg.IFO_DEFENSE_LABEL);			//守備側.
		m_pPage3.transform.FindChild("Defense/Label").GetComponent<UILabel>().text = pMsg.GetText(Msg.IFO_UBAERU_LABEL);			//得られた.
		m_pPage3.transform.FindChild("RestartBtn/Label").GetComponent<UILabel>().text = pMsg.GetText(Msg.IFO_RESTART_LABEL);
	}
	
	//=========================================================
	///	更新
	//=========================================================
	void Update () 
	{
		int iAnime = 0;
		// Each case handles one state for one frame. Any ResultState not listed here makes the
		// frame do nothing.
		switch(m_eResultState)
		{
		case ResultState.Wait00:
			if (m_eResultMode == ResultMode.Win || m_eResultMode == ResultMode.Prefect)
			{
				// Post-decrement check: with an interval of 10, the test passes on the 11th call
				// and the timer is then reloaded.
				if (m_iSpriteAnimeTimer-- <= 0)
				{
					m_iSpriteAnimeIndex++;
					if (m_iSpriteAnimeIndex >= 5)
					{ m_iSpriteAnimeIndex = 0; }
					
					iAnime=70+m_iSpriteAnimeIndex;
					
					m_iSpriteAnimeTimer = m_iSpriteAnimeIntervalTime;
				}
			}
			else if (m_eResultMode == ResultMode.Lose)
			{
				if (m_iSpriteAnimeTimer-- <= 0)
				{
					m_iSpriteAnimeIndex++;
					if (m_iSpriteAnimeIndex >= 6)
					{ m_iSpriteAnimeIndex = 0; }
					
					// The loss cycle increases the index before using it, so after Initialize the
					// sprites run btn_0077, btn_0078 … btn_0081, then btn_0076, and repeat.
					iAnime=76+m_iSpriteAnimeIndex;
					m_pLoseSprite.spriteName = "btn_00" + iAnime.ToString();
					
					m_iSpriteAnimeTimer = m_iSpriteAnimeIntervalTime;
				}
			}
			
			// Page1 stays for 91 Update calls after a win or perfect (timer 90), or 121 after a
			// loss (timer 120), because the zero test happens before the decrement.
			if (m_iPage1WaitTimer-- <= 0)
			{
				m_eResultState = ResultState.Wait01;
				// Home map, single and multiplayer battles get the reward page. Any other play
				// type, such as Recovery, gets Page3.
				if (GlobalVariable.Instance.GetBattlePlayType() == BattlePlayType.MyMap || GlobalVariable.Instance.GetBattlePlayType() == BattlePlayType.Singleplay || GlobalVariable.Instance.GetBattlePlayType() == BattlePlayType.Multiplaye)
				{ _SetPage2(); }
				else
				{ _SetPage3(); }
				
				if (m_bRematchMode)
				{
					m_pRematchAnimationObj.SetActive(true);
				}
			}
			break;
		case ResultState.Wait01:
			// The back key is routed through InuOnButtonClick with the back button of the current
			// page, so the same state and tutorial checks apply as for a tap.
			if (GlobalVariable.Instance.IsPressBackKey())
			{//バックキー押下で終了ボタン押下と同じ処理を実行.
				if (GlobalVariable.Instance.GetBattlePlayType() == BattlePlayType.MyMap || GlobalVariable.Instance.GetBattlePlayType() == BattlePlayType.Singleplay || GlobalVariable.Instance.GetBattlePlayType() == BattlePlayType.Multiplaye)
				{ InuOnButtonClick(m_pGotoMainbaseButton); }
				else
				{ InuOnButtonClick(m_pEndButton); } 
			}
			break;
		case ResultState.FriendRequest:
			// Polls the friend dialog each frame. OK hides the friend button, and returning to
			// Wait01 re-enables button handling.
			if (m_pDialog.IsClose())
			{
				if (m_pDialog.IsOk())
				{
					m_pFriendButton.SetActive(false);
				}
				m_eResultState = ResultState.Wait01;
				GlobalVariable.Instance.CloseDialog();
				m_pDialog = null;
			}
			break;
		case ResultState.RematchDialog:
			if (m_pRematchDialog.IsClose())
			{
				m_eResultState = ResultState.Wait01;
				// Any close other than the crystal choice just returns to Wait01 and leaves the
				// exit flags as they were.
				if (m_pRematchDialog.IsCrystal())
				{//クリスタルで再戦を選んだらTOPに戻ってリマッチさせる.
					m_bClose = true;
					m_bRestart = false;
					m_bRematch = true;
				}
				// The dialog object is destroyed here, so its IsCrystal answer must be read before
				// this line.
				Destroy(m_pRematchDialog.gameObject);
				m_pRematchDialog = null;
			}
			break;
		}
	}
	
	//========================================
	//	相手の情報をセットする
	//========================================
	public void SetEnemyInfo(PlayerSaveData pInfo)
	{
		// Besides storing the opponent, this clears the exit flags, so a caller polling IsEnd sees
		// false until a new choice is made.
		m_bClose			= false;
		m_bRestart			= false;
		m_bRematch			= false;
		m_pEnemySaveData = pInfo;
	}
	
	//========================================
	//	リザルトデータの最終決定情報をセットする
	//========================================
	public void SetResultData(bool bEscape, ResultMode eType)
	{
		// Builds a fresh data object from the currently stored opponent, so SetEnemyInfo should
		// run first or Initialize receives the previous or a null opponent.
		m_pBattleData = new BattleResultDataClass();
		m_pBattleData.Initialize(m_pEnemySaveData, eType, bEscape);
	}
	
	//========================================
	//	レザルトデータの取得
	//========================================
	public BattleResultDataClass GetBattleResultData()
	{
		// Returns the object from the last SetResultData call, or the empty instance made in
		// Awake.
		return m_pBattleData;
	}

	//========================================
	//	初期化
	//========================================
	public void Initialize(ResultMode eMode, bool bRematch)
	{
		// Set only for win or perfect in home map, single or multiplayer play types. It decides
		// whether the three particle effects are created below.
		bool bEffect = false;
		m_bClose			= false;
		m_bRestart			= false;
		m_bRematch			= false;
		m_eResultMode		= eMode;
		m_bRematchMode		= bRematch;
		
		// Default countdown. The Lose case raises it to 120, which keeps the defeat screen longer.
		m_iPage1WaitTimer = 90;
		// All three modes hide Page1's lose sprite, wave and back window. The mode's animation
		// only appears for the three main play types; other types see Page1 without it. A mode not
		// listed here skips music and animation but still starts the countdown.
		switch(m_eResultMode)
		{
		case ResultMode.Prefect:
			m_pLoseSprite.gameObject.SetActive (false);
			m_pLoseWaveSprite.SetActive (false);
			m_pBackWindow.SetActive (false);
			
			if (GlobalVariable.Instance.GetBattlePlayType() == BattlePlayType.MyMap || GlobalVariable.Instance.GetBattlePlayType() == BattlePlayType.Singleplay || GlobalVariable.Instance.GetBattlePlayType() == BattlePlayType.Multiplaye)
			{
				m_pPrefectAnimationObj.SetActive (true);
				bEffect = true;
			}
			// The current music is stopped before the win track is started.
			SoundManager.Instance.StopBGM ();
			SoundManager.Instance.PlayBGM (BGM_LIST.WIN,false);
			break;
		case ResultMode.Win:
			m_pLoseSprite.gameObject.SetActive (false);
			m_pLoseWaveSprite.SetActive (false);
			m_pBackWindow.SetActive (false);
			
			if (GlobalVariable.Instance.GetBattlePlayType() == BattlePlayType.MyMap || GlobalVariable.Instance.GetBattlePlayType() == BattlePlayType.Singleplay || GlobalVariable.Instance.GetBattlePlayType() == BattlePlayType.Multiplaye)
			{
				m_pWinAnimationObj.SetActive (true);
				bEffect = true;
			}
			SoundManager.Instance.StopBGM ();
			SoundManager.Instance.PlayBGM (BGM_LIST.WIN,false);
			break;
		case ResultMode.Lose:
			m_pLoseSprite.gameObject.SetActive (false);
			m_pLoseWaveSprite.SetActive (false);
			m_pBackWindow.SetActive (false);
			
			if (GlobalVariable.Instance.GetBattlePlayType() == BattlePlayType.MyMap || GlobalVariable.Instance.GetBattlePlayType() == BattlePlayType.Singleplay || GlobalVariable.Instance.GetBattlePlayType() == BattlePlayType.Multiplaye)
			{
				m_pLoseAnimationObj.SetActive (true);
			}
			
			SoundManager.Instance.StopBGM ();
			SoundManager.Instance.PlayBGM (BGM_LIST.LOSE,false);
			
			m_iPage1WaitTimer = 120;
			break;
		}

		// Loading is shown in place of the back button and the rematch panel is hidden until
		// SetExitBtn swaps them.
		m_pLoadingObj.SetActive(true);
		m_pGotoMainbaseButton.SetActive(false);
		m_pRematchBase.SetActive(false);
		
		// The sprite animation restarts from index 0 with a full interval on every Initialize.
		m_iSpriteAnimeIndex	= 0;
		m_iSpriteAnimeTimer = m_iSpriteAnimeIntervalTime;
		
		// Going back to Wait00 restarts the countdown even if a previous result was still waiting
		// in Wait01.
		m_eResultState = ResultState.Wait00;
		
		m_pPage1.SetActive(true);
		
		if (bEffect)
		{
			// エフェクト生成
			UnityEngine.Vector3 vec = Camera.main.transform.localPosition;
			// Three ResultFever effects are placed at x/y offsets of (-25,+8), (0,-1) and
			// (+20,+12) from the main camera's local position, all at the camera's z.
			EffectManager.Instance.CreateEffect(EffectType.ResultFever, new Vector3(vec.x - 25f, vec.y + 8, vec.z), true, false, string.Empty);
			EffectManager.Instance.CreateEffect(EffectType.ResultFever, new Vector3(vec.x, vec.y - 1, vec.z), true, false, string.Empty);
			EffectManager.Instance.CreateEffect(EffectType.ResultFever, new Vector3(vec.x + 20, vec.y + 12, vec.z), true, false, string.Empty);
		}
	}
	
	//========================================
	//	Page2設定
	//========================================
	private void _SetPage2()
	{
		int i;
		int iNum;
		int iStatus;
		int lvNum;
		int plLvNum;
		int bossLvNum;
		int plBossLvNum;
		float fVal;
		float fBonus;
		GlobalVariable gva = GlobalVariable.Instance;
		
		MapManager mapMgr = MapManager.Instance;
		
		m_pPage1.SetActive(false);
		m_pPage2.SetActive(true);
		m_pPage3.SetActive(false);
		
		
		//制圧度計算(施設の数とPLを納めた施設の数から).
		int iMaxNum = mapMgr.GetFacilityNum(FacilityTypeForCheck.All, true);
		// Completion is fVal = 1 - first count / second count. For example, counts of 3 and 10
		// give 0.7, shown as 70%.
		int iFullNum = mapMgr.GetFacilityNum(FacilityTypeForCheck.All, false);
		fVal = 1.0f - (iMaxNum / (float)iFullNum);
		
		//ボーナス計算.
		lvNum		= gva.GetLevelValue().GetValue() + 1;
		// Level values are stored zero-based and are shifted by one here; hero values are used as
		// they are.
		iStatus		= gva.GetHeroValue().GetValue();
		plLvNum		= m_pEnemySaveData.sLevel.GetValue() + 1;
		plBossLvNum	= m_pEnemySaveData.sHero.GetValue();
		
		float fDf = 0;
		
		// Difficulty offset: Easy 1.0, Normal 0.8, Hard 0.5. Any other level keeps 0.
		if (gva.GetBattleLevel() == BattleLevel.Easy)
		{
			fDf = 1.0f;
		}
		else if (gva.GetBattleLevel() == BattleLevel.Normal)
		{
			fDf = 0.8f;
		}
		else if (gva.GetBattleLevel() == BattleLevel.Hard)
		{
			fDf = 0.5f;
		}
		
		// Example: enemy hero 5, enemy level index 3 (becomes 4), own level index 2 (becomes 3),
		// own hero 4, Normal: (5 + 4 - 3) / 4 - 0.8 = 0.7. Single play forces the result to 0.
		fBonus = ((float)plBossLvNum+(float)plLvNum-(float)lvNum)/(float)iStatus-fDf;//施設の数に関わらず効果が得られるように施設の差を足す.
		if (gva.GetBattlePlayType() == BattlePlayType.Singleplay)
		{ fBonus = 0.0f; }
		DebugLog.Log ("Bonus : " + fBonus.ToString());
		
		//Page2設定開始.
		if (m_eResultMode != ResultMode.Prefect)
		{
			// A perfect result skips the percentage label. A win writes to the label_70% child and
			// a loss to label_0%, and the cast truncates, so 0.707 shows "70%".
			iNum = (int)(fVal * 100);
			UILabel suc;
			if(m_eResultMode == ResultMode.Win)
			{
				suc = m_pWinAnimationObj.transform.FindChild("label_70%").GetComponent<UILabel>();
			}
			else
			{
				suc = m_pLoseAnimationObj.transform.FindChild("label_0%").GetComponent<UILabel>();
				
				if (GlobalVariable.Instance.GetBattlePlayType() == BattlePlayType.MyMap || GlobalVariable.Instance.GetBattlePlayType() == BattlePlayType.Singleplay || GlobalVariable.Instance.GetBattlePlayType() == BattlePlayType.Multiplaye)
				{
					m_pLoseAnimationObj.SetActive (true);
				}
			}
			suc.text = iNum.ToString() + "%";
		}
		// Stored for every mode, including perfect, so the rematch dialog always receives a value.
		m_iCompletePercent = (int)(fVal * 100);
		
		//リソース表示セット.
		GameObject pSLabel = m_pPage2.transform.FindChild("SpoilsUI/00_HeroLevel").gameObject;
		UILabel pSGetNumLabel = pSLabel.transform.FindChild("getValue").GetComponent<UILabel>();
		UILabel pSDiffNumLabel = pSLabel.transform.FindChild("diffValue").GetComponent<UILabel>();
		
		// Experience comes from the result data but is shown as 0 in single play.
		int iExp = m_pBattleData.GetEXP();
		
		if (gva.GetBattlePlayType() == BattlePlayType.Singleplay)
		{
			iExp = 0;
		}
		
		pSGetNumLabel.text =  iExp.ToString();
		pSDiffNumLabel.text =  string.Empty;
		
		//ゴールドセット.
		pSLabel = m_pPage2.transform.FindChild("SpoilsUI/03_Gold").gameObject;
		pSGetNumLabel = pSLabel.transform.FindChild("getValue").GetComponent<UILabel>();
		pSDiffNumLabel = pSLabel.transform.FindChild("diffValue").GetComponent<UILabel>();
		
		pSGetNumLabel.text =  ((int)gva.GetBattleMaterial().GetGold()).ToString();
		pSDiffNumLabel.text =  string.Empty;
		
		//マジコインセット.
		pSLabel = m_pPage2.transform.FindChild("SpoilsUI/04_Mana").gameObject;
		pSGetNumLabel = pSLabel.transform.FindChild("getValue").GetComponent<UILabel>();
		pSDiffNumLabel = pSLabel.transform.FindChild("diffValue").GetComponent<UILabel>();
		
		pSGetNumLabel.text =  ((int)gva.GetBattleMaterial().GetMana()).ToString();
		pSDiffNumLabel.text =  string.Empty;
		
		//マナ牌セット.
		pSLabel = m_pPage2.transform.FindChild("SpoilsUI/05_Resource").gameObject;
		pSGetNumLabel = pSLabel.transform.FindChild("getValue").GetComponent<UILabel>();
		pSDiffNumLabel = pSLabel.transform.FindChild("diffValue").GetComponent<UILabel>();
		
		pSGetNumLabel.text =  m_pBattleData.GetResource().ToString();
		pSDiffNumLabel.text =  string.Empty;
		
		//クリスタルセット.
		pSLabel = m_pPage2.transform.FindChild("SpoilsUI/06_Crystal").gameObject;
		pSGetNumLabel = pSLabel.transform.FindChild("getValue").GetComponent<UILabel>();
		pSDiffNumLabel = pSLabel.transform.FindChild("diffValue").GetComponent<UILabel>();
		
		iNum = gva.GetBattleMaterial().GetCrystal();

		// The displayed crystal count is capped at 48, so 60 earned shows 48.
		int iMaxCrystal = 48;
		if (iMaxCrystal < iNum)
		{ iNum = iMaxCrystal; }
		pSGetNumLabel.text =  iNum.ToString();
		pSDiffNumLabel.text =  string.Empty;

		//モニュメントセット.
		m_pPage2.transform.FindChild("BonusUI/Offset/item").gameObject.SetActive(false);
		// The bonus item is hidden first and shown only when a monument or special decoration
		// applies. The special decoration block runs later and writes the same item, so if both
		// apply its icon and label are the ones that remain.
		if (gva.IsActiveMonument() == true)
		{
			bool bHavaGold = m_pBattleData.IsMonuResource();
			MonumentType monuType = m_pBattleData.GetMonumentType();
			if (monuType != MonumentType.None || bHavaGold)
			{
				MonumentSaveInfo saveInfo = gva.GetMonumentSaveInfo(monuType);
				
				m_pPage2.transform.FindChild("BonusUI/Offset/item").gameObject.SetActive(true);

				// In the resource case the label is shown, the icon is looked up for None, and no
				// monument is counted. Otherwise the monument count is increased and its upload is
				// queued.
				if (bHavaGold)
				{
					saveInfo = null;
					monuType = MonumentType.None;
					m_pPage2.transform.FindChild("BonusUI/Offset/item/Label").gameObject.SetActive(true);
				}
				else 
				{
					gva.AddMonumentNum(saveInfo);

					m_pPage2.transform.FindChild("BonusUI/Offset/item/Label").gameObject.SetActive(false);
					
					FacilityAutoUpload.Instance.AddMonumentData();
				}
				
				string monuIconFile = MonumentManager.Instance.GetIconFile(monuType);
				Texture2D tex = (Texture2D)Resources.Load("design/UI/Result/" + monuIconFile);
				m_pPage2.transform.FindChild("BonusUI/Offset/item/image").GetComponent<UITexture>().mainTexture = tex;
			}
		}
		
		//コンテニュースペシャルデコセット
		bool haveSD = m_pBattleData.IsSpDecoResource();
		SpecialDecoType spDecoType = m_pBattleData.GetSpDecoType();
		Debug.Log ( "SpDecoType: " + spDecoType.ToString() );
		// Follows the same pattern as the monument block, but it does not depend on
		// IsActiveMonument.
		if (spDecoType != SpecialDecoType.None || haveSD)
		{
			SpDecoSaveInfo saveSpDeco = gva.GetSpDecoSaveInfo(SpecialDecoManager.Instance.GetFacilityType(spDecoType));
			
			m_pPage2.transform.FindChild("BonusUI/Offset/item").gameObject.SetActive(true);
			
			if (haveSD)
			{
				saveSpDeco = null;
				spDecoType = SpecialDecoType.None;
				m_pPage2.transform.FindChild("BonusUI/Offset/item/Label").gameObject.SetActive(true);
			}
			else 
			{
				// Outside the resource case, the saved count for this decoration is increased by
				// one.
				saveSpDeco.AddNum();
				m_pPage2.transform.FindChild("BonusUI/Offset/item/Label").gameObject.SetActive(false);
			}
			
			string SpDecoIconFile = SpecialDecoManager.Instance.GetIcon(spDecoType);
			Texture2D tex = (Texture2D)Resources.Load("design/UI/Result/" + SpDecoIconFile);
			m_pPage2.transform.FindChild("BonusUI/Offset/item/image").GetComponent<UITexture>().mainTexture = tex;
		}
		
		GameObject pObj = null;
		CharaBtnIconBase oBtn = null;
		UnitInfo pInfo = null;
		UnitManager pUnitMgr = UnitManager.Instance;
		Vector3 vec;
		int iCap;
		int iLevelNum;
		int spCnt = 0;
		
		UIGrid grid = m_pUnitListScrollGridObj.GetComponent<UIGrid>();
		
		iNum = m_pUnitObjList.Count;
		// Starts at 1 because index 0 is the template, which must survive to be reused as the
		// first row. Clear then drops every reference.
		for (i=1; i<iNum; ++i)
		{
			oBtn = m_pUnitObjList[i];
			if (oBtn != null)
			{
				Destroy(oBtn.gameObject);
			}
			m_pUnitObjList[i] = null;
		}
		m_pUnitObjList.Clear();
		
		iNum = pUnitMgr.GetEmployUnitNum();
		// Each employed non-hero unit with missing capacity becomes a row. The first row uses the
		// template and later rows are clones, and spCnt counts the rows made.
		for (i=0; i<iNum; ++i)
		{
			pInfo = pUnitMgr.GetEmployUnit(i);
			
			//勇者タイプ以外を表示する.
			if (CharacterManager.Instance.IsHeroType(pInfo.GetCharacterType())) { continue; }
			
			// iCap is maximum minus current capacity; for example, 10 and 7 give 3, which is shown
			// on the row. Units at full capacity get no row.
			iCap = pInfo.GetMaxCapacityNum() - pInfo.GetCapacityNum();
			iLevelNum = CharacterManager.Instance.GetUnitLevel(pInfo.GetCharacterType());
			if (iCap <= 0) { continue; }
			if (spCnt == 0)
			{
				pObj = m_pScrollItemBaseObject;
			}
			else
			{
				pObj = Instantiate(m_pScrollItemBaseObject) as GameObject;
			}
			oBtn = pObj.GetComponent<CharaBtnIconBase>();
			pObj.transform.parent = m_pUnitListScrollGridObj.transform;
			// Each row is named after its employ index, padded to three digits (7 becomes "007").
			// Its x position is only provisional, because the grid is told to reposition
			// afterwards.
			pObj.name = i.ToString("d3");
			pObj.transform.localPosition = new Vector3(0.1f+i*0.1f, 0f, 0f);
			pObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			oBtn.Initialize(i, pInfo.GetCharacterType(), iLevelNum, false);
			oBtn.transform.FindChild("Label").GetComponent<UILabel>().text = iCap.ToString();
			m_pUnitObjList.Add(oBtn);
			spCnt++;
		}
		// After flagging the grid for repositioning, every row is pushed to z = -10.
		grid.repositionNow = true;
		for (i=0; i<spCnt; ++i)
		{
			oBtn = m_pUnitObjList[i];
			vec = oBtn.transform.localPosition;
			vec.z = -10;
			oBtn.transform.localPosition = vec;
		}
		
		// The hero rows get the same template-preserving cleanup as the unit rows.
		iNum = m_pHeroObjList.Count;
		for (i=1; i<iNum; ++i)
		{
			oBtn = m_pHeroObjList[i];
			if (oBtn != null)
			{
				Destroy(oBtn.gameObject);
			}
			m_pHeroObjList[i] = null;
		}
		m_pHeroObjList.Clear();
		spCnt = 0;
		
		// The hero template starts visible and the rental panel hidden, until the loop finds a
		// rental hero.
		m_pHeroItemBaseObject.SetActive(true);
		m_pRentalHeroItemObject.SetActive(false);
		m_pRentalHeroObj.SetActive(false);
		
		iNum = pUnitMgr.GetEmployUnitNum();
		for (i=0; i<iNum; ++i)
		{
			pInfo = pUnitMgr.GetEmployUnit(i);
			
			//勇者タイプのみ表示する.
			if (CharacterManager.Instance.IsHeroType(pInfo.GetCharacterType()) == false) { continue; }
			
			iLevelNum = CharacterManager.Instance.GetUnitLevel(pInfo.GetCharacterType());
			// A rental hero uses its own stored level instead of the shared unit level of its
			// character type.
			if (pInfo.IsRental())
			{
				iLevelNum = pInfo.GetLevel();
			}
			HeroInfo pHeroInfo = GlobalVariable.Instance.GetPossessHeroData(pInfo.GetCharacterType());
			HeroLevelDataInfo pDataInfo = CharacterManager.Instance.GetHeroLevelInfo(pInfo.GetCharacterType());
			// pItem holds the experience threshold for the level after the current one (index
			// iLevelNum+1).
			HeroLevelDataItem pItem = pDataInfo.GetHeroLevelItem(iLevelNum+1);
			
			if (pInfo.IsRental())
			{
				m_pRentalHeroObj.SetActive(true);
				m_pRentalHeroItemObject.SetActive(true);
			}
			
			
			// The rental hero fills one fixed slot: its level is set and its progress widgets are
			// hidden. It is never added to m_pHeroObjList and does not advance spCnt.
			if (pInfo.IsRental() == true)
			{
				pObj = m_pRentalHeroItemObject;
				oBtn = pObj.GetComponent<CharaBtnIconBase>();
				oBtn.Initialize(spCnt, pInfo.GetCharacterType(), iLevelNum, pInfo.IsRental());
				pObj.transform.FindChild("Level").GetComponent<UILabel>().text = (iLevelNum+1).ToString();
				pObj.transform.FindChild("Bar").gameObject.SetActive(false);
				pObj.transform.FindChild("Belt").gameObject.SetActive(false);
				pObj.transform.FindChild("Exp").gameObject.SetActive(false);
				pObj.transform.FindChild("Label").gameObject.SetActive(false);
				pObj.transform.FindChild("AddExp").gameObject.SetActive(false);
				
				//プレート表示周り初期化.
				m_pRentalPlayer.UpdatePlateText (gva.GetRentalHeroInfo(0).GetUserName());
				m_pRentalPlayer.UpdateSliderText ((gva.GetRentalHeroInfo(0).GetLevel() + 1).ToString ());
				
				m_pRentalHeroObj.SetActive(false);
				m_pRentalHeroItemObject.SetActive(false);
				
				m_pRentalPlayer.UpdatePlateText ( string.Empty );
				m_pRentalPlayer.UpdateSliderText ( string.Empty );
			}
			else
			{
				
				// For own heroes, the first uses the template and later heroes use clones.
				if (spCnt == 0)
				{
					pObj = m_pHeroItemBaseObject;
				}
				else
				{
					pObj = Instantiate(m_pHeroItemBaseObject) as GameObject;
				}
				oBtn = pObj.GetComponent<CharaBtnIconBase>();
				oBtn.Initialize(spCnt, pInfo.GetCharacterType(), iLevelNum, pInfo.IsRental());
				pObj.transform.parent = m_pHeroItemBaseObject.transform.parent;
				pObj.name = spCnt.ToString("d3");
				// Rows are spaced 95 apart starting at x = -60: -60, 35, 130, and so on.
				pObj.transform.localPosition = new Vector3(-60.0f+spCnt*95.0f, -190.0f, 0.0f);
				pObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

				int iPlayerCount = MapManager.Instance.GetFacilityNum(FacilityTypeForCheck.All, true); 
				int iCpuCount = MapManager.Instance.GetFacilityNum(FacilityTypeForCheck.All, false);
				CharaBaseClass pChara = null;
				int deathNum = 0;
				// Counts every character that is dead and in Enemy mode.
				int cntMax = CharacterManager.Instance.GetCharaCount (CharacterType.CHR_NONE);
				for (int j=0; j<cntMax; ++j)
				{
					pChara = CharacterManager.Instance.GetChara (CharacterType.CHR_NONE, j);
					if (pChara.IsDead () && pChara.GetCharacterMode () == CharacterMode.Enemy)
					{
						deathNum++;
					}
				}

				// iAdd = enemy level (one-based) × (half the enemy deaths, rounded down, plus
				// second facility count minus first). Example: level 4, 5 deaths, counts 3 and 10:
				// 4 × (2 + 7) = 36. A zero or negative result adds no experience and shows no "+"
				// text.
				int iAdd = plLvNum * ((deathNum/2) + (iCpuCount-iPlayerCount));
				bool bDraw = true;
				//経験値上昇処理.
				oBtn.transform.FindChild("Label").gameObject.SetActive(false);
				// Only heroes with possession data gain experience. Without it, the level and the
				// threshold are still shown.
				if (pHeroInfo != null)
				{
					//勇者のレベルリミットを超えていた場合は.経験値の増減を行わない.
					int iMAXRank = pDataInfo.GetMaxRank();
					// A hero already at maximum rank has its experience set to 0, gains nothing,
					// and shows "---".
					if (iMAXRank <= iLevelNum + 1)
					{
						pHeroInfo.SetEXP(0);

						iAdd = 0;
						bDraw = false;
					}
					else
					{
						
						if (0 < iAdd)
						{ pHeroInfo.AddEXP(iAdd); }
	
						// Level-up loop: subtract the threshold, raise the level through
						// CharacterManager, and fetch the next threshold. Example: threshold 100,
						// experience 250, next threshold 120 gives 150 and then 30, stopping once
						// 30 is below the following threshold. Reaching maximum rank zeroes
						// experience and ends the loop.
						if (pItem.GetEXP() <= pHeroInfo.GetEXP())
						{
							bool bNotLoop = true;
							while(bNotLoop)
							{
								CharacterManager.Instance.AddUnitLevel(pInfo.GetCharacterType());
								int addEXP = pHeroInfo.GetEXP() - pItem.GetEXP();
								pHeroInfo.SetEXP(addEXP);
								iLevelNum += 1;
								pItem = pDataInfo.GetHeroLevelItem(iLevelNum+1);
								
								// Any level gained shows the rank-up text on the row.
								oBtn.transform.FindChild("Label").gameObject.SetActive(true);
								oBtn.transform.FindChild("Label").GetComponent<UILabel>().text = MessageManager.Instance.GetText(Msg.ADV_RANK_UP_TITLE);
								
								if (pHeroInfo.GetEXP() < pItem.GetEXP())
								{
									bNotLoop = false;
								}
								if (iMAXRank <= iLevelNum + 1)
								{
									pHeroInfo.SetEXP(0);

									bNotLoop = false;
									bDraw = false;
									break;
								}
							}
						}
					}
				}
				
				// Shows the one-based level after any level-ups.
				oBtn.transform.FindChild("Level").GetComponent<UILabel>().text = (iLevelNum+1).ToString();
				oBtn.transform.FindChild("Belt").gameObject.SetActive(false);
				oBtn.transform.FindChild("LevelNum").gameObject.SetActive(false);
				if (bDraw)
				{
					if (pHeroInfo != null)
					{
						oBtn.transform.FindChild("Exp/Num").GetComponent<UILabel>().text = pHeroInfo.GetEXP().ToString();
					}
					oBtn.transform.FindChild("Exp/Max").GetComponent<UILabel>().text = pItem.GetEXP().ToString();
				}
				else
				{
					oBtn.transform.FindChild("Exp/Num").GetComponent<UILabel>().text = "---";
					oBtn.transform.FindChild("Exp/Max").GetComponent<UILabel>().text = "---";
				}
				
				string sTxt = string.Empty;
				if (0 < iAdd)
				{ sTxt = "+" + iAdd.ToString(); }
				oBtn.transform.FindChild("AddExp").GetComponent<UILabel>().text = sTxt;
				
				GameObject pBarNow = oBtn.transform.FindChild("Bar").gameObject;
				UISlider slider = pBarNow.GetComponent<UISlider>();
				if (pHeroInfo != null)
				{
					// The bar shows experience / threshold, for example 30 / 140 ≈ 0.21. Without
					// hero data the slider keeps whatever value the row object already had.
					slider.value = pHeroInfo.GetEXP() / (float)pItem.GetEXP();
				}
				
				//体力が最大じゃなければ体力の数値のカウントを実行する
				iCap = pInfo.GetMaxCapacityNum() - pInfo.GetCapacityNum();
				if (iCap > 0)
				{
					int iValue;
					int iBoostVal = 1;
					iLevelNum = iLevelNum+1;
					DateTime nextTime = GlobalVariable.Instance.GetNowTime ();
					DateTime sabTime = GlobalVariable.Instance.GetNowTime ();

					//待機時間計算はマネージャーに任せる
					iValue = CharacterManager.Instance.CalculationWaitTime ( iLevelNum );

					//勇者ブースト補正値.
					gva.IsHeroBaseBoost(out iBoostVal);

					// iValue is divided by the boost value. The whole part and the fractional part
					// × 60 become the last two fields of a three-argument TimeSpan added to the
					// current time; iValue 5 with boost 2 gives 2 and 30. iLevelNum was made
					// one-based just before the calculation.
					int addHour = (iValue / iBoostVal);
					int addMin = (int)(((float)iValue / (float)iBoostVal - addHour) * 60);

					sabTime = nextTime.Add (new TimeSpan(0, addHour, addMin));//補正値を考慮した待機時間を入れる.

					if (pHeroInfo != null)
					{
						pHeroInfo.SetWaitTime(sabTime);
					}
				}
				
				// Only non-rental heroes reach this point, so spCnt and m_pHeroObjList stay
				// aligned for the z-adjust loop below.
				m_pHeroObjList.Add(oBtn);
				spCnt++;
			}
		}
		grid.repositionNow = true;
		for (i=0; i<spCnt; ++i)
		{
			oBtn = m_pHeroObjList[i];
			vec = oBtn.transform.localPosition;
			vec.z = -10;
			oBtn.transform.localPosition = vec;
		}
		
		// The hero template is hidden when no own hero produced a row.
		if (spCnt <= 0)
		{
			m_pHeroItemBaseObject.SetActive(false);
		}
		
		
		bool bFriendFlag = false;
		if ( gva.GetRentalHeroInfo(0) != null )
		{
			bFriendFlag = true;
			if (gva.GetRentalHeroInfo(0).GetFriendFlag() == true)
			{
				bFriendFlag = false;
			}
		}
		
		m_pFriendButton.SetActive(false);
		
		// チュートリアル進行中だったら次へすすめる
		if ( TutorialManager.Instance.IsProcess() == true )
		{
			// Advances the tutorial when it is waiting at the battle-end step.
			if ( TutorialManager.Instance.GetNowParam() == TutorialParam.BATTLE_END )
			{
				TutorialManager.Instance.NextStep();
			}
		}

		// Of the play types that reach Page2, this leaves single and multiplayer. Both queue unit,
		// magic and achievement syncs; single play also queues the NPC list and player data.
		// SendAllData is called after all of them are queued.
		if ( (GlobalVariable.Instance.GetBattlePlayType() != BattlePlayType.MyMap) &&
			 (GlobalVariable.Instance.GetBattlePlayType() != BattlePlayType.Replay) )
		{
			if ( GlobalVariable.Instance.GetBattlePlayType() == BattlePlayType.Singleplay )
			{
				FacilityAutoUpload.Instance.AddNpcListUpdate();
				FacilityAutoUpload.Instance.AddSyncPlayerSaveData();
			}
			FacilityAutoUpload.Instance.AddSyncUnitSaveData();
			FacilityAutoUpload.Instance.AddSyncMagicSaveData();
			FacilityAutoUpload.Instance.AddSyncAchievementData( false );
			FacilityAutoUpload.Instance.SendAllData();
		}
	}
	
	//========================================
	//	Page3設定
	//========================================
	private void _SetPage3()
	{
		m_pPage1.SetActive(false);
		m_pPage2.SetActive(false);
		m_pPage3.SetActive(true);
		
		m_pPrefectAnimationObj.SetActive(false);
		m_pWinAnimationObj.SetActive(false);
		m_pLoseAnimationObj.SetActive(false);
		
		// The arrow is shown only for Recovery.
		bool bSpeedCheck = false;
		if (GlobalVariable.Instance.GetBattlePlayType() == BattlePlayType.Recovery)
		{
			bSpeedCheck = true;
		}
		m_pPage3.transform.FindChild("Arrow").gameObject.SetActive(bSpeedCheck);
		
		m_pPage3.transform.FindChild("UnitList/Title").GetComponent<UILabel>().text = MessageManager.Instance.GetText(Msg.IFO_UNIT_USE_LABEL);
			
		int iGold;
		int iMana;
		int iResource;
		string sStr;
		
		GameObject pObj = m_pPage3.transform.FindChild("Defense").gameObject;
		GlobalVariable pG = GlobalVariable.Instance;
		// Both branches read the replay player's maximum values for the defense panel. They differ
		// only in the label text and, for a defence replay outside Recovery, the unit list title.
		if (pG.GetReplayType() == ReplayType.Defence)
		{
			iGold = pG.GetReplayPlayerData().sGold.GetMaxValue();
			iMana = pG.GetReplayPlayerData().sMana.GetMaxValue();
			iResource = pG.GetReplayPlayerData().sResource.GetMaxValue();
			sStr = MessageManager.Instance.GetText(Msg.IFO_UBAERU_LABEL);
			
			// 行動シミュレータじゃないかチェックを行い、行動シミュレータじゃなかったら画面遷移対応を行う
			if ( pG.GetBattlePlayType() != BattlePlayType.Recovery )
			{
				m_pPage3.transform.FindChild("UnitList/Title").GetComponent<UILabel>().text = MessageManager.Instance.GetText(Msg.IFO_ENEMY_UNIT);
			}
		}
		else
		{
			iGold = pG.GetReplayPlayerData().sGold.GetMaxValue();
			iMana = pG.GetReplayPlayerData().sMana.GetMaxValue();
			iResource = pG.GetReplayPlayerData().sResource.GetMaxValue();
			sStr = MessageManager.Instance.GetText(Msg.IFO_GET_ASSETS_LABEL);
		}
		pObj.SetActive(true);
		m_pPage3.transform.FindChild("Defense/Label").GetComponent<UILabel>().text = sStr;
		
		UILabel pTxtLabel = pObj.transform.FindChild("Name").GetComponent<UILabel>();
		pTxtLabel.text = m_pEnemySaveData.GetPlayerName();
		
		UILabel pGoldLabel = pObj.transform.FindChild("00_Gold/getValue").GetComponent<UILabel>();
		pGoldLabel.text = iGold.ToString();
		
		UILabel pManaLabel = pObj.transform.FindChild("01_Mana/getValue").GetComponent<UILabel>();
		pManaLabel.text = iMana.ToString();
		
		UILabel pResourceLabel = pObj.transform.FindChild("02_Resource/getValue").GetComponent<UILabel>();
		pResourceLabel.text = iResource.ToString();
		
		UILabel pHeroLabel = pObj.transform.FindChild("03_HeroLevel/getValue").GetComponent<UILabel>();
		pHeroLabel.text = m_pEnemySaveData.sHero.GetValue().ToString();
		
		// The defense panel moves to x = 200 unless this is Recovery, the only type that also
		// shows the offense panel.
		Vector3 vec = new Vector3(0, 0, 0);
		
		// 行動シミュレータじゃなかったら画面遷移対応を行う
		if ( pG.GetBattlePlayType() != BattlePlayType.Recovery )
		{
			vec.x = 200.0f;
		}
		pObj.transform.localPosition = vec;

		
		pObj = m_pPage3.transform.FindChild("Offense").gameObject;
		BattleGetMaterial mat = GlobalVariable.Instance.GetBattleMaterial();
		pObj.SetActive(false);
		
		BattlePlayType bpt = GlobalVariable.Instance.GetBattlePlayType();
		// The offense panel is filled only for Recovery and compares gathered battle material with
		// the replay maximum.
		if (bpt == BattlePlayType.Recovery)
		{
			pObj.SetActive(true);
			
			pTxtLabel = pObj.transform.FindChild("Name").GetComponent<UILabel>();
			pTxtLabel.text = GlobalVariable.Instance.GetUserName();

			int dataNum = 0;
			int setNum = 0;

			pGoldLabel = pObj.transform.FindChild("00_Gold/getValue").GetComponent<UILabel>();
			dataNum = (int)mat.GetGold();
			setNum = GlobalVariable.Instance.GetReplayPlayerData().sGold.GetMaxValue();
			
			// With the escape flag set, the panel shows the maximum and a difference of 0 ("±0").
			// Otherwise it shows the gathered amount and setNum - dataNum, for example 500 - 320 =
			// "+180".
			if ( IsEscape() == true )
			{
				pGoldLabel.text = setNum.ToString();
				
				pObj.transform.FindChild("00_Gold/ResultLabel").GetComponent<UILabel>().text = MessageManager.Instance.GetText(Msg.IFO_RESULT_LABEL) + ":";
				pObj.transform.FindChild("00_Gold/ResultNum").GetComponent<UILabel>().text = _GetResultNumStr( 0 );
				pObj.transform.FindChild("00_Gold/ResultNum").GetComponent<UILabel>().color = _GetResultNumColor( 0 );
			}
			else
			{
				pGoldLabel.text = dataNum.ToString();
				
				pObj.transform.FindChild("00_Gold/ResultLabel").GetComponent<UILabel>().text = MessageManager.Instance.GetText(Msg.IFO_RESULT_LABEL) + ":";
				pObj.transform.FindChild("00_Gold/ResultNum").GetComponent<UILabel>().text = _GetResultNumStr( setNum - dataNum);
				pObj.transform.FindChild("00_Gold/ResultNum").GetComponent<UILabel>().color = _GetResultNumColor( setNum - dataNum);
			}

			pManaLabel = pObj.transform.FindChild("01_Mana/getValue").GetComponent<UILabel>();
			dataNum = (int)mat.GetMana();
			setNum = GlobalVariable.Instance.GetReplayPlayerData().sMana.GetMaxValue();
			
			if ( IsEscape() == true )
			{
				pManaLabel.text = setNum.ToString();
				
				pObj.transform.FindChild("01_Mana/ResultLabel").GetComponent<UILabel>().text = MessageManager.Instance.GetText(Msg.IFO_RESULT_LABEL) + ":";
				pObj.transform.FindChild("01_Mana/ResultNum").GetComponent<UILabel>().text = _GetResultNumStr( 0 );
				pObj.transform.FindChild("01_Mana/ResultNum").GetComponent<UILabel>().color = _GetResultNumColor( 0 );
			}
			else
			{
				pManaLabel.text = dataNum.ToString();
				
				pObj.transform.FindChild("01_Mana/ResultLabel").GetComponent<UILabel>().text = MessageManager.Instance.GetText(Msg.IFO_RESULT_LABEL) + ":";
				pObj.transform.FindChild("01_Mana/ResultNum").GetComponent<UILabel>().text = _GetResultNumStr( setNum - dataNum);
				pObj.transform.FindChild("01_Mana/ResultNum").GetComponent<UILabel>().color = _GetResultNumColor( setNum - dataNum);
			}
			
			pResourceLabel = pObj.transform.FindChild("02_Resource/getValue").GetComponent<UILabel>();
			dataNum = (int)mat.GetResource();
			setNum = GlobalVariable.Instance.GetReplayPlayerData().sResource.GetMaxValue();
			
			if ( IsEscape() == true )
			{
				pResourceLabel.text = setNum.ToString();
				
				pObj.transform.FindChild("02_Resource/ResultLabel").GetComponent<UILabel>().text = MessageManager.Instance.GetText(Msg.IFO_RESULT_LABEL) + ":";
				pObj.transform.FindChild("02_Resource/ResultNum").GetComponent<UILabel>().text = _GetResultNumStr( 0 );
				pObj.transform.FindChild("02_Resource/ResultNum").GetComponent<UILabel>().color = _GetResultNumColor( 0 );
			}
			else
			{
				pResourceLabel.text = dataNum.ToString();
				
				pObj.transform.FindChild("02_Resource/ResultLabel").GetComponent<UILabel>().text = MessageManager.Instance.GetText(Msg.IFO_RESULT_LABEL) + ":";
				pObj.transform.FindChild("02_Resource/ResultNum").GetComponent<UILabel>().text = _GetResultNumStr( setNum - dataNum);
				pObj.transform.FindChild("02_Resource/ResultNum").GetComponent<UILabel>().color = _GetResultNumColor( setNum - dataNum);
			}

			// The offense panel's hero level is always shown as "0".
			pHeroLabel = pObj.transform.FindChild("03_HeroLevel/getValue").GetComponent<UILabel>();
			pHeroLabel.text = "0";
		}
		
		//制圧度計算.
		UISprite imgObj = m_pPage3.transform.FindChild("ConquestUI/icon").GetComponent<UISprite>();
		UILabel numLabelObj = m_pPage3.transform.FindChild("ConquestUI/Num").GetComponent<UILabel>();
		float fVal = 0.0f;
		MapManager mapMgr = MapManager.Instance;
		int iMaxNum = mapMgr.GetFacilityNum(FacilityTypeForCheck.All, true);
		int iFullNum = mapMgr.GetFacilityNum(FacilityTypeForCheck.All, false);
		fVal = 1.0f - (iMaxNum / (float)iFullNum);
		// Same completion formula as _SetPage2. The truncated percentage goes into both the label
		// and the field the rematch dialog reads.
		m_iCompletePercent = (int)(fVal * 100);
		
		//現在は0.4で初期化時に制圧度をばらけさせる処理の影響とかもあるので, それも踏まえて98で正解とする.
		if (fVal < 0.3f)
		{
			// Icon bands are below 0.3, below 0.5, below 0.99, and everything else. For example,
			// 0.985 gets icon_0019 and the label "98".
			imgObj.spriteName = "icon_0017";
		}
		else if (fVal < 0.5f)
		{
			imgObj.spriteName = "icon_0018";
		}
		else if (fVal < 0.99f)
		{
			imgObj.spriteName = "icon_0019";
		}
		else
		{
			imgObj.spriteName = "icon_0020";
		}
		numLabelObj.text = m_iCompletePercent.ToString();
		
		int iInde = 0;
		int i = 0;
		int lv = 0;
		int iNum;
		int iStatus;
		bool bEmploy = true;
		GameObject uObj;
		UnitInfo uinfo = null;
		UnitManager uMgr = UnitManager.Instance;
		RecoveryItemInfo hinfo = null;
		RecoveryItemManager hMgr = GlobalVariable.Instance.GetRecoveryItemManager();
		
		string sPath = string.Empty;

		// 配置先を指定
		uObj = m_pPage3.transform.FindChild("UnitList/UnitItem").gameObject;
		
		//リソースクリア.
		for (i=0; i<12; ++i)
		{
			// There are twelve slots named "0" to "11". Only their count labels are cleared here;
			// their images keep their previous textures.
			uObj.transform.FindChild(i.ToString() + "/Num").GetComponent<UILabel>().text = string.Empty;
		}
		
		// Recovery lists its recovery items; every other type lists employed units.
		if (GlobalVariable.Instance.GetBattlePlayType() == BattlePlayType.Recovery)
		{
			iNum = hMgr.GetRecoveryItemNum();
		}
		else
		{
			iNum = uMgr.GetEmployUnitNum();
		}
		
		for (i=0; i<iNum; ++i)
		{
			bEmploy = true;
			if (GlobalVariable.Instance.GetBattlePlayType() == BattlePlayType.Recovery)
			{
				hinfo = hMgr.GetRecoveryItem (i);
				iStatus = hinfo.GetUseNum();
				
				// Magic items keep bEmploy false and later get a magic icon. Hero items are
				// wrapped in a new UnitInfo built from the item's hero type, use count and level,
				// so the unit icon path can handle them.
				if (hinfo.GetMagicType() != MagicType.None)
				{
					bEmploy = false;
				}
				else
				{
					uinfo = new UnitInfo();
					uinfo.Initialize ( hinfo.GetHeroType(), iStatus, hinfo.GetLevel(), true );
				}
			}
			else
			{
				uinfo = uMgr.GetEmployUnit(i);
				// For units, the count is the missing capacity.
				iStatus = uinfo.GetMaxCapacityNum() - uinfo.GetCapacityNum();
			}
			
			// Only positive counts fill a slot, and iInde advances only then, so filled slots are
			// packed from "0".
			if (0 < iStatus)
			{
				UITexture tex = uObj.transform.FindChild(iInde.ToString() + "/image").GetComponent<UITexture>();
				uObj.transform.FindChild(iInde.ToString() + "/Num").GetComponent<UILabel>().text = iStatus.ToString();
				
				if (bEmploy)
				{
					lv = CharacterManager.Instance.GetUnitLevel(uinfo.GetCharacterType());
					string sRental = string.Empty;
					// Rental units load the icon file with the "_f" suffix.
					if (uinfo.IsRental() == true)
					{
						sRental = "_f";
					}
					sStr = CharacterManager.Instance.CreateIconFileName (uinfo.GetCharacterType(), lv);
					Texture2D newTex = (Texture2D)Resources.Load("design/UI/CharaIcon/" + sStr + sRental);
					tex.mainTexture = newTex;
				}
				else
				{
					lv = MagicManager.Instance.GetMagicLevel(hinfo.GetMagicType());
					sStr = MagicManager.Instance.CreateIconFileName (hinfo.GetMagicType(), lv);
					Texture2D newTex = (Texture2D)Resources.Load("design/UI/MagicIcon/" + sStr);
					tex.mainTexture = newTex;
				}
				iInde++;
			}
			// Stops once all twelve slots are used; later entries are not shown.
			if (iInde >= 12)
			{
				break;
			}
		}
	}
	
	//========================================
	//	得られたリソースが負の値や0の時に+や±を付ける
	//========================================
	private string _GetResultNumStr( int iNum )
	{
		string sRet = string.Empty;
		
		// 5 gives "+5", 0 gives "±0", and -3 gives "-3", since negative numbers already carry
		// their own sign.
		if ( 0 < iNum )
		{
			sRet = "+" + iNum.ToString();
		}
		else if ( iNum == 0 )
		{
			sRet = "±" + iNum.ToString();
		}
		else if ( iNum < 0 )
		{
			sRet = iNum.ToString();
		}
		
		return sRet;
	}
	
	//========================================
	//	得られたリソースが負の値や0の時に色をつける
	//========================================
	private Color _GetResultNumColor( int iNum )
	{
		Color cColor = new Color( 255, 255, 255 );
		
		// Uses the same sign split as _GetResultNumStr, so each difference's text and color always
		// come from the same branch.
		if ( 0 < iNum )
		{
			cColor = new Color( 254/255f, 108/255f, 0/255f );
		}
		else if ( iNum == 0 )
		{
			cColor = new Color( 80/255f, 80/255f, 80/255f );
		}
		else if ( iNum < 0 )
		{
			cColor = new Color( 102/255f, 145/255f, 255 );
		}
		
		return cColor;
	}

	//========================================
	//	終了処理
	//========================================
	public bool IsEnd()
	{
		// True only after a back, restart or crystal rematch choice has set the close flag.
		bool bOK = true;
		return (m_bClose == bOK);
	}
	
	//========================================
	//	再戦処理
	//========================================
	public bool IsRestart()
	{
		bool bOK = true;
		return (m_bRestart == bOK);
	}
	
	//========================================
	//	リマッチ処理
	//========================================
	public bool IsRematch()
	{
		bool bOK = true;
		return (m_bRematch == bOK);
	}
	
	//========================================
	//	エスケープフラグをセットする。
	//========================================
	public void SetEscape( bool bFlag )
	{
		// _SetPage3 reads this flag for the Recovery offense panel, so it must be set before Page3
		// is built.
		m_bEscape = bFlag;
	}
	
	//========================================
	//	エスケープフラグが立っているか取得する。
	//========================================
	public bool IsEscape()
	{
		return m_bEscape;
	}
	
	//========================================
	//	次へ遷移ボタンを有効化する
	//========================================
	public void SetExitBtn()
	{
		// Swaps the loading indicator for the back button once outside code decides the player may
		// leave.
		m_pLoadingObj.SetActive(false);
		m_pGotoMainbaseButton.SetActive(true);

		//リマッチ素材がOKならする,やらないを選択させるリマッチ見渡しを表示させる.
		if ((GlobalVariable.Instance.GetBattlePlayType() == BattlePlayType.Multiplaye) && !m_bRematchMode)
		{
			//リマッチ会話はスキップ.
			if ( TutorialManager.Instance.IsProcess() )
			{
				// During a tutorial, and while the tutorial index is 7 or lower, the rematch panel
				// is not shown.
				return;
			}
			
			//広場を表示した最初の会話はスキップ.
			if ( GlobalVariable.Instance.GetPlayerInfo().GetTutorialIndex() <= 7 )
			{ return; }

			// The player's crystal count is shown on the panel and decides whether the button can
			// be used.
			int iMyValue = GlobalVariable.Instance.GetCrystalValue();

			m_pRematchBase.SetActive(true);
			
			m_pRematchBase.transform.FindChild("CrystalNumUI").GetComponent<PlateMenuBase>().InitNumber(iMyValue, 0, true);
			
			m_pRematchButton.GetComponent<BoxCollider>().enabled = true;
			m_pRematchButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "btn_0195";
			// Below 20 crystals the button's collider is disabled and its sprite changes. For
			// example, 19 disables it and 20 enables it.
			if (iMyValue < 20)
			{
				m_pRematchButton.GetComponent<BoxCollider>().enabled = false;
				m_pRematchButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "btn_0198";
			}
		}
	}
	
	//========================================
	// ボタンが押された時.
	//========================================
	void InuOnButtonClick(GameObject obj)
	{
		//選択盤面か?.
		if (m_eResultState != ResultState.Wait01) { return; }

		// Input is accepted only in Wait01, so taps during the Page1 countdown or while a dialog
		// is open are ignored.
		if (m_eResultState == ResultState.RematchDialog) { return; }
		
		if (obj == m_pGotoMainbaseButton || obj == m_pEndButton)
		{ //バトルTOPへ戻るボタン.
			
			// During a tutorial, the back buttons work only at the BATTLE_BACK_BTN step.
			if ( ( TutorialManager.Instance.IsProcess() == true ) &&
			     ( TutorialManager.Instance.GetNowParam() != TutorialParam.BATTLE_BACK_BTN ) )
			{
				return;
			}
			
			m_bClose = true;
			m_bRestart = false;
			m_bRematch = false;

			SoundManager.Instance.PlaySE (SE_LIST.SYS_ENTER, false);
		}
		else if ( obj == m_pRestartButton )
		{
			// Restart also sets the close flag, so outside code sees both IsEnd and IsRestart as
			// true.
			m_bClose = true;
			m_bRestart = true;
			m_bRematch = false;

			SoundManager.Instance.PlaySE (SE_LIST.SYS_ENTER, false);
		}
		else if (obj == m_pRematchButton)
		{
			// The rematch dialog prefab is loaded, parented under "UI/Camera/Anchor" at the origin
			// with unit scale, and given the completion percentage.
			GameObject goReMatch = GameObject.Instantiate(Resources.Load("Prefab/UI/RematchDialogBox")) as GameObject;
			goReMatch.transform.parent = GameObject.Find ("UI/Camera/Anchor").gameObject.transform;
			goReMatch.transform.localPosition = new Vector3(0f, 0f, 0f);
			goReMatch.transform.localScale = new Vector3( 1f, 1f, 1f );
			m_pRematchDialog = goReMatch.GetComponent<RematchDialogBoxManager>();
			m_pRematchDialog.Initialize ( m_iCompletePercent );

			// Switching state makes Update poll the dialog, and leaving Wait01 blocks other
			// buttons until the dialog closes.
			m_eResultState = ResultState.RematchDialog;
			SoundManager.Instance.PlaySE (SE_LIST.SYS_ENTER, false);
		}
	}
}
