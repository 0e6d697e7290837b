/*
 * Fills one row of a battle log list from a BattleLogData record and records which of its buttons
 * was pressed. Awake looks up the child buttons, labels and the template unit icon, so Initialize
 * must run after it; Initialize then sets the result badge, point value, elapsed time, name,
 * level, resources and a grid of unit icons. InuOnButtonClick only sets flags. The list owner
 * polls IsClose and then reads the Is and Get accessors to decide what to open. Initialize can be
 * called again on the same item, which is why it hides every badge and rebuilds the icon list each
 * time.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class BtlLogInfomationItem : MonoBehaviour {
	//--------------------------------------------------
	// member variable
	//--------------------------------------------------
	private int m_iIndex;
	/// <summary>
	/// Copied from the log data in Initialize so the list owner can read them through
	/// GetReplaySeqID and GetPID after a button is pressed.
	/// </summary>
	private string m_strReplaySeqID;
	private string m_strPid;
	
	/// <summary>
	/// Only InuOnButtonClick sets these to true, and only Initialize clears them.
	/// </summary>
	private bool m_bRecoveryFlag;
	private bool m_bReplayFlag;
	private bool m_bClose;
	
	private GameObject m_pRecoveryBtn;
	private GameObject m_pReplayBtn;
	
	/// <summary>
	/// Holds the parsed deffpoint field, not the lv field shown on the name plate.
	/// </summary>
	private int m_iHeroLevel;
	private int m_iGoldValue;
	private int m_iManaValue;
	private int m_iResourceValue;
	
	/// <summary>
	/// Template icon under the grid. It becomes the first unit icon and is cloned for every further
	/// one.
	/// </summary>
	private GameObject m_pUnitListBaseObject;
	private List<GameObject> m_pUnitList;
	
	private GameObject m_pInfoBtn;
	private bool m_bInfo;
	
	private ResultMode m_eResultMode;
	private BattleLogData m_pLogData;
	
	//--------------------------------------------------
	// method
	//--------------------------------------------------
	// constructor
	public BtlLogInfomationItem() {
	}
	
	// unity awake
	private void Awake() {
		// recovery button.
		m_pRecoveryBtn = this.transform.FindChild("Recovery").gameObject;
		// replay button.
		m_pReplayBtn = this.transform.FindChild("Replay").gameObject;
		
		// label.
		GameObject pRecovery = this.transform.FindChild("Recovery/Label").gameObject;
		// Button captions come from MessageManager so they follow the current language.
		GameObject pReplay = this.transform.FindChild("Replay/Label").gameObject;
		pRecovery.GetComponent<UILabel>().text = MessageManager.Instance.GetText(Msg.IFO_RECOVERY_LABEL);
		pReplay.GetComponent<UILabel>().text = MessageManager.Instance.GetText(Msg.IFO_REPLAY_LABLE);
		
		// m_pUnit.
		m_pUnitList = new List<GameObject>();
		// The item's own scroll grid holds this first icon when the prefab is built.
		m_pUnitListBaseObject = this.transform.FindChild("ScrollOffset/ScrollPanel/Grid/item").gameObject;
		
		// m_pInfoBtn.
		m_pInfoBtn = this.transform.FindChild("PlayerInfomation").gameObject;
		
		// For any language other than Japanese, the Lose badge uses a different sprite. The badge
		// is then forced to 150 wide, keeping the atlas sprite's own height.
		UISprite pWindow = this.transform.FindChild("Result/Sprite/Lose").GetComponent<UISprite>();
		if (MessageManager.Instance.GetLanguageType() != LanguageType.Japan) {
			pWindow.spriteName = "btn_0240";
		}
		pWindow.SetDimensions(150,pWindow.GetAtlasSprite().height);
	}
	
	// initialize.
	public void Initialize(int index, ModeSelect eMode, BattleLogData pLogData) {
		// Point value shown in the result area; Initialize gives it a negative sign in defense
		// mode.
		int iPoint = 0;
		
		m_bRecoveryFlag = false;
		m_bReplayFlag = false;
		m_bClose = false;
		m_bInfo = false;
		
		m_pLogData = pLogData;
		
		m_iIndex = index;
		m_strReplaySeqID = pLogData.replayseq;
		m_strPid = pLogData.vspid;
		
		UISprite pInfoWindow = this.transform.FindChild("PlayerInfoWindow").GetComponent<UISprite>();
		// Only the two listed modes change the window sprite; any other mode keeps whatever sprite
		// is already set.
		if (eMode == ModeSelect.Defiense) {
			pInfoWindow.spriteName = "plt_0065";
		} else if (eMode == ModeSelect.Offense){
			pInfoWindow.spriteName = "plt_0063";
		}
		
		
		UISprite pRecovery = m_pRecoveryBtn.GetComponent<UISprite>();
		UISprite pReplay = m_pReplayBtn.GetComponent<UISprite>();
		
		UILabel pRecoveryLabel = pRecovery.transform.FindChild("Label").GetComponent<UILabel>();
		
		// In defense mode the recovery button is shown. A recoveryflg of "0" greys out both
		// buttons and turns off their colliders, so a click never reaches InuOnButtonClick.
		if (eMode == ModeSelect.Defiense){
			pRecovery.enabled = true;
			pRecoveryLabel.enabled = true;
			
			pRecovery.spriteName = "btn_0226";
			pReplay.spriteName = "btn_0112";
			
			m_pRecoveryBtn.collider.enabled = true;
			m_pReplayBtn.collider.enabled = true;
			
			if(pLogData.recoveryflg == "0"){
				pRecovery.spriteName = "btn_0116";
				pReplay.spriteName = "btn_0116";
				m_pRecoveryBtn.collider.enabled = false;
				m_pReplayBtn.collider.enabled = false;
			}
			
			// Example: a point field of "15" is shown as -15 in defense and as 15 in offense.
			// Int32.Parse throws on text that is not a number.
			iPoint = -Int32.Parse(pLogData.point);
		} else if(eMode == ModeSelect.Offense){
			// Offense mode hides the recovery sprite and its label but leaves the replay button
			// usable.
			pRecovery.enabled = false;
			pRecoveryLabel.enabled = false;
			
			pReplay.spriteName = "btn_0112";
			
			m_pReplayBtn.collider.enabled = true;
			
			iPoint = Int32.Parse(pLogData.point);
		}
		
		
		// Percentage of conquest, shown with a "%" suffix and used to choose between the Perfect
		// and Victory badges.
		int conquestValue = Int32.Parse(pLogData.percent);
		// All four badges are hidden first, so a reused item never shows a badge left over from an
		// earlier record.
		this.transform.FindChild("Result/Sprite/Perfect").GetComponent<UISprite>().enabled = false;
		this.transform.FindChild("Result/Sprite/Victory").GetComponent<UISprite>().enabled = false;
		this.transform.FindChild("Result/Sprite/Lose").GetComponent<UISprite>().enabled = false;
		this.transform.FindChild("Result/Sprite/Rematch").GetComponent<UISprite>().enabled = false;
		
		if (eMode == ModeSelect.Offense){
			// In offense, a result of "2" means Lose. Any other value means Perfect when the
			// percentage is 100 or more, for example 100, and Victory otherwise, for example 85.
			if(pLogData.result != "2"){
				if(100 <= conquestValue)	{
					this.transform.FindChild("Result/Sprite/Perfect").GetComponent<UISprite>().enabled = true;
					m_eResultMode = ResultMode.Prefect;
				}else{
					this.transform.FindChild("Result/Sprite/Victory").GetComponent<UISprite>().enabled = true;
					m_eResultMode = ResultMode.Win;
				}				
			}else{
				this.transform.FindChild("Result/Sprite/Lose").GetComponent<UISprite>().enabled = true;
				m_eResultMode = ResultMode.Lose;
			}
			
			// The Rematch badge is added on top of the result badge whenever rematchflg is not
			// "0".
			if(pLogData.rematchflg != "0" )	{
				this.transform.FindChild("Result/Sprite/Rematch").GetComponent<UISprite>().enabled = true;
			}
		}else{
			// In defense the mapping is reversed: a result of "2" shows the Victory badge and
			// stores ResultMode.Prefect, and anything else shows Lose.
			if(pLogData.result != "2"){
				this.transform.FindChild("Result/Sprite/Lose").GetComponent<UISprite>().enabled = true;
				m_eResultMode = ResultMode.Lose;
			}else{
				this.transform.FindChild("Result/Sprite/Victory").GetComponent<UISprite>().enabled = true;
				m_eResultMode = ResultMode.Prefect;

			}
		}

		this.transform.FindChild("Result/ConquestValue").GetComponent<UILabel>().text = conquestValue.ToString()+"%";
		this.transform.FindChild("Result/HeroLevel/Label").GetComponent<UILabel>().text = iPoint.ToString();
		
		DateTime okBattledate;
		long battlDateNum;
		
		// battledate may be either a numeric DateTime binary value or date text. The TryParse
		// check picks FromBinary for numbers and DateTime.Parse otherwise.
		if (long.TryParse(pLogData.battledate, out battlDateNum)) {
			// long 変換の場合
			okBattledate = DateTime.FromBinary(long.Parse(pLogData.battledate));
		} else {
			// DateTime 変換の場合
			okBattledate = DateTime.Parse(pLogData.battledate);
		}

		
		// The elapsed time since the battle, measured against the game clock, is what the label
		// shows, not the date itself.
		TimeSpan pTime = GlobalVariable.Instance.GetNowTime().Subtract(okBattledate);	

		UILabel pTimeLabel = this.transform.FindChild("BattleTime").GetComponent<UILabel>();
		pTimeLabel.text = GlobalVariable.Instance.GetTimeStr(pTime,true,true,false,false,false);
		
		UILabel pNameLabel = this.transform.FindChild("NamePlate/Name").GetComponent<UILabel>();
		// The opponent name is stored base64 encoded in the log data and is decoded before
		// display.
		pNameLabel.text = GlobalVariable.Instance.ConvertBase64ToString(pLogData.name);
		
		UILabel pNamePlateLabel = this.transform.FindChild("NamePlate/Level").GetComponent<UILabel>();
		// The lv field is shown plus one; for example, "4" is displayed as 5.
		pNamePlateLabel.text = (Int32.Parse(pLogData.lv)+1).ToString();
		
		// Deffpoint 
		m_iHeroLevel = Int32.Parse(pLogData.deffpoint);
		
		UILabel pHeroLabel = this.transform.FindChild("HeroLevel/Label").GetComponent<UILabel>();
		pHeroLabel.text = m_iHeroLevel.ToString();
		
		// Resource
		m_iGoldValue = Int32.Parse(pLogData.gold.ToString());
		UILabel pGld = this.transform.FindChild("PlayerInfoWindow/Gold/Label").GetComponent<UILabel>();
		pGld.text = GlobalVariable.Instance.NumberSpacing(m_iGoldValue,true);
		
		m_iManaValue = Int32.Parse(pLogData.mana.ToString());
		UILabel pMan = this.transform.FindChild("PlayerInfoWindow/Mana/Label").GetComponent<UILabel>();
		pMan.text = GlobalVariable.Instance.NumberSpacing(m_iManaValue,true);
		
		m_iResourceValue = Int32.Parse(pLogData.resource.ToString());
		UILabel pRes = this.transform.FindChild("PlayerInfoWindow/Resource/Label").GetComponent<UILabel>();
		pRes.text = GlobalVariable.Instance.NumberSpacing(m_iResourceValue,true);
		
		
		// Unit List.
		if(pLogData.unitdata != null){
			UIGrid pGrid = this.transform.FindChild("ScrollOffset/ScrollPanel/Grid").GetComponent<UIGrid>();
			
			// unitdata is a JSON array parsed by LitJson into one SendUnitInfo per unit icon.
			List<SendUnitInfo> pList = JsonMapper.ToObject<List<SendUnitInfo>>(pLogData.unitdata);
			
			//--------------------------------------------------
			// 今あるオブジェクトを廃棄
			for (int i = 1; i < m_pUnitList.Count; ++i) {
				Destroy(m_pUnitList[i]);
			}
			m_pUnitList.Clear();
			
			// 表示してあるオブジェクトを非表示に
			m_pUnitListBaseObject.SetActive(false);
			
			//--------------------------------------------------
			for (int i = 0; i < pList.Count; ++i) {
				// 最初の一個考える
				GameObject pObj;
				// The first unit reuses the template and later units are clones of it. With an
				// empty list the template stays hidden and no icon shows.
				if (i == 0) {
					// 元のやつをそのまま使う
					pObj = m_pUnitListBaseObject;
				} else {
					// 複製
					pObj = (GameObject)Instantiate(m_pUnitListBaseObject);
				}
				pObj.SetActive(true);
				
				// 配置
				pObj.transform.parent = pGrid.transform;
				pObj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
				pObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				
				GC_Of_IconItem pIcon = pObj.GetComponent<GC_Of_IconItem>();
				pIcon.Initialize(i,(CharacterType)pList[i].type,pList[i].level,pList[i].num, false, pList[i].rental);
				
				m_pUnitList.Add (pObj);
			}
			// Asks the grid to lay out its children again now that icons have been added or
			// removed.
			pGrid.repositionNow = true;
		}
	}
	
	/// <summary>
	/// Button callback shared by the recovery, replay and info buttons, told apart by the sender
	/// object. Clicks are ignored while a tutorial is running.
	/// </summary>
	public void InuOnButtonClick(GameObject obj){
		if (TutorialManager.Instance.IsProcess()) {
			return;
		}
		if(obj == m_pRecoveryBtn){
			// recovery button.
			m_bRecoveryFlag = true;
			// Recovery and replay clear each other, so at most one of the two flags is set after a
			// click.
			m_bReplayFlag = false;
			
			m_bClose = true;
			
			SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);
		}else if(obj == m_pReplayBtn) {
			// replay button.
			m_bRecoveryFlag = false;
			m_bReplayFlag = true;
			
			m_bClose = true;
			
			SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);
		}else if(obj == m_pInfoBtn) {
			// info button.
			m_bInfo = true;
			
			m_bClose = true;
			
			SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER, false);
		}
	}
	
	//--------------------------------------------------
	// is_xxx
	//--------------------------------------------------

	public bool IsClose() {
		return m_bClose;
	}

	public bool IsRecoveryFlag() {
		return m_bRecoveryFlag;
	}
	
	public bool IsReplayFlag() {
		return m_bReplayFlag;
	}
	
	public bool IsInfoFlag() {
		return m_bInfo;
	}
	
	//--------------------------------------------------
	// get_xxx
	//--------------------------------------------------
	public string GetReplaySeqID() {
		return m_strReplaySeqID;
	}
	
	public string GetPID() {
		return m_strPid;
	}
	
	public int GetHeroLevel() {
		return m_iHeroLevel;
	}
	
	public int GetGoldValue() {
		return m_iGoldValue;
	}
	
	public int GetManaValue() {
		return m_iManaValue;
	}
	
	public int GetResourceValue() {
		return m_iResourceValue;
	}
	
	public ResultMode GetResultMode() {
		return m_eResultMode;
	}
	
	public BattleLogData GetLogData() {
		return m_pLogData;
	}
}
