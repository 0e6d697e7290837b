/*
 * Runs a laboratory facility that researches one unit or one magic type at a time until a stored
 * completion time. Callers set the type and completion date through the setters. In the Edit
 * scene, _Process then shows a countdown and icon above the building; once the current time
 * reaches the date, it raises the unit or magic level, clears both types and queues sync uploads.
 * CanselResearch instead refunds half the cost, and the JSON methods persist the research state
 * beside the base facility fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class TrainingClass : FacilityBaseClass
{
	/// <summary>
	/// Save record that adds the research completion time as ToBinary text, plus the character and
	/// magic types as integers.
	/// </summary>
	private class TrainingLaboSaveData : FacilityBaseSaveData
	{
		public string	m_tCompDate;
		public int		m_iCharaID;
		public int		m_iMagicID;
	};


	private CharacterType m_eCharacterType = CharacterType.CHR_NONE;
	private MagicType m_eMagicType = MagicType.None;
	private DateTime m_tCompleteDate = new DateTime();
	private TextMesh m_pCompleteText;
	private GameObject m_pEffectObj;
	private bool m_bStop = false;

	private TextMesh		m_pEmplyTime = null;
	private	GameObject		m_pEmpltTimeObj = null;
	private	GameObject		m_pEmplyIconObj = null;
	private	FacilityIcon	m_pEmplyIconMng = null;


	public TrainingClass() : base()
	{
	}

	public override string ToJsonString()
	{
		TrainingLaboSaveData saveDate = new TrainingLaboSaveData();
		saveDate.Ver = 1;
		saveDate.Hp = m_iHitPoint.GetValue();
		saveDate.Lv = m_iLevel;
		saveDate.Type = (int)m_eFacilityType;
		saveDate.Date = m_completeDate.ToBinary().ToString();
		saveDate.Make = m_iMakingFlag;

		// ToBinary text round-trips through long.Parse and DateTime.FromBinary on load, keeping
		// the DateTime kind as well as the ticks.
		saveDate.m_tCompDate = m_tCompleteDate.ToBinary().ToString();
		saveDate.m_iCharaID = (int)m_eCharacterType;
		saveDate.m_iMagicID = (int)m_eMagicType;

		string jsonStr = JsonMapper.ToJson(saveDate);
		return jsonStr;
	}

	public override void LoadFromJsonString(string data)
	{
		TrainingLaboSaveData saveDate = JsonMapper.ToObject<TrainingLaboSaveData>(data);
		// Only version 1 records are applied; any other Ver leaves every field as it was.
		if (saveDate.Ver == 1){
			SetLevel(saveDate.Lv);
			SetHitPoint(saveDate.Hp);
			SetFacilityType((FacilityType)saveDate.Type);
			m_completeDate = DateTime.FromBinary(long.Parse(saveDate.Date));
			m_iMakingFlag = saveDate.Make;

			// long.Parse throws if the stored text is null or not numeric.
			m_tCompleteDate = DateTime.FromBinary(long.Parse(saveDate.m_tCompDate));
			m_eCharacterType = (CharacterType)saveDate.m_iCharaID;
			m_eMagicType = (MagicType)saveDate.m_iMagicID;

			// The training effect is only recreated in the Edit scene and only when research is
			// in progress.
			if(m_eSceneType == FactorySceneType.Edit){
				if ((m_eCharacterType != CharacterType.CHR_NONE) || (m_eMagicType != MagicType.None)){
					SetEffect();
				}
			}
		}
	}

	protected override void _Initialize()
	{
		FacilityItem pItem = FacilityItemManager.Instance.GetItem(FacilityType.Training);
		FacilityLevelInfo pLv = FacilityItemManager.Instance.GetLevelInfo(pItem.GetItemID());

		m_pRootObj = base.transform.FindChild("offset").gameObject;
		GameObject pLaboObj = m_pRootObj.transform.FindChild("chr_skin").gameObject;

		m_pRenderer = new List<Renderer>();
		MeshRenderer pRenderer1  = pLaboObj.GetComponent<MeshRenderer>();
		m_pRenderer.Add((Renderer)pRenderer1);

		m_pCollider = base.GetComponent<BoxCollider>();
		m_vCenterPos = m_pCollider.bounds.center;
		m_vSize = m_pCollider.bounds.extents;
		m_pAnimation = pLaboObj.GetComponent<Animation>();

		{
			m_iBlockSize = pItem.GetBlockSize();
			m_iZocSize = pItem.GetZocSize();
			InitHitPoint(pItem.GetHP(m_iLevel));
			m_eMenuMode = OperationMenuMode.Labo;
		}
		//　基礎プログラム初期化
		_initFacilityBase();

		// Collision radius is 30% of the footprint width; for example, 3 blocks of width 2 give 3
		// × 2 × 0.3 = 1.8.
		initCollision(m_iBlockSize * m_pMapMng.GetBlockWidth() * 0.3f);
		AddCollision();

		this.SetGroupMask (0x0002);
	}

	/// <summary>
	/// Research in either slot yields the cancel menu; only an idle lab offers starting a new
	/// design.
	/// </summary>
	public override OperationMenuMode GetOperationMenuMode()
	{
		//キャラ設計中
		if (m_eCharacterType != CharacterType.CHR_NONE) {
			return OperationMenuMode.LaboCansel;
		}
		//魔法設計中
		else if (m_eMagicType != MagicType.None) {
			return OperationMenuMode.LaboCansel;
		}

		//設計できます
		return OperationMenuMode.Labo;
	}

	//ストレージはできる
	public override bool IsStorageType()
	{
		return true;
	}

	//ストレージのUI表示制御
	public override bool IsStorageDisp()
	{
		//キャラ設計中
		if (m_eCharacterType != CharacterType.CHR_NONE) {
			return false;
		}
		//魔法設計中
		else if (m_eMagicType != MagicType.None) {
			return false;
		}
		
		//置ける
		return true;
	}

	protected override void _Process()
	{
		if (m_bAllStop == true) {
			return;
		}

		if (m_pBlockenModel != null) {
			return;
		}

		//エディット以外は無視
		if (m_eSceneType != FactorySceneType.Edit) { 
			return; 
		}

		//キャラ設計中
		if ((m_eCharacterType != CharacterType.CHR_NONE) || (m_eMagicType != MagicType.None)){
			bool bUpdate = false;
			bool bUnit = false;
			bool bMagic = false;

			// The countdown text and icon are created the first time research is seen and kept
			// until both types are cleared, when the else branch destroys them.
			if (m_pEmpltTimeObj == null) {
				GameObject pTmpObj = (GameObject)Instantiate(m_pMapMng.GetTimeFontObject());
				pTmpObj.SetActive(true);
				pTmpObj.name = "EmplyTime";
				pTmpObj.transform.parent = this.transform;
				m_pEmplyTime = pTmpObj.GetComponent<TextMesh>();

				m_pEmplyTime.transform.localPosition = new Vector3(0,3.0f,-5);

				m_pEmplyTime.transform.FindChild("Window").transform.localPosition = new Vector3(0, 1.6f, 1);

				//アイコン
				m_pEmpltTimeObj = pTmpObj;
				m_pEmplyIconObj = (GameObject)Instantiate(Resources.Load("Prefab/UI/FacilityIcon"));
				m_pEmplyIconObj.name = "EmplyIcon";
				m_pEmplyIconObj.transform.parent = this.transform;
				m_pEmplyIconObj.transform.localPosition = new Vector3(0,1.0f,-2.0f);
				m_pEmplyIconObj.SetActive(true);
			}

			// Recomputed every frame as completion minus now; it can be zero or negative on the
			// frame completion is detected below.
			TimeSpan tmp = m_tCompleteDate.Subtract(GlobalVariable.Instance.GetNowTime());
			m_pEmplyTime.text = GlobalVariable.Instance.GetTimeStr(tmp, GlobalVariable.Instance.IsDispTimeSecond(tmp), false, false, false, false);
			
			//アイコン
			m_pEmplyIconMng = m_pEmplyIconObj.GetComponent<FacilityIcon> ();
			m_pEmplyIconMng.Initalize();
			if(m_eCharacterType != CharacterType.CHR_NONE){
				m_pEmplyIconMng.SetIcon(m_eCharacterType);
			}
			else if(m_eMagicType != MagicType.None){
				m_pEmplyIconMng.SetIcon(m_eMagicType);
			}

			//キャラ特訓完了
			if (_IsCharaCompleteDate() == true){
				bUpdate = true;
				if (m_eCharacterType != CharacterType.CHR_NONE){
					CharacterManager.Instance.AddUnitLevel(m_eCharacterType);
					if(m_pMapMng.GetSceneMode() == SceneMode.MapEditor){
						// Assumes a MapEditorProcObj object with a MapEditorProc component exists
						// in the map editor scene.
						MapEditorProc TmpProc = GameObject.Find ("MapEditorProcObj").GetComponent<MapEditorProc>();
						TmpProc.UpdateCharacter(m_eCharacterType);
					}
					// Asks every GuardCamp facility on the map to reset its walk-around unit list
					// level after the unit level rises.
					_UnitLevelMessage();
					bUnit = true;
				}
				//魔法研究完了
				else
				{
					MagicManager.Instance.AddMagicLevel(m_eMagicType);
					bMagic = true;
				}

				if(m_pEffectObj != null){
					Destroy(m_pEffectObj);
					m_pEffectObj = null;
				}

				// Clearing both types ends research, so the next frame takes the else branch and
				// removes the countdown UI.
				m_eCharacterType = CharacterType.CHR_NONE;
				m_eMagicType = MagicType.None;
			}

			// The facility state is queued first, then unit or magic save data, depending on which
			// kind finished.
			if (bUpdate == true) {
				FacilityAutoUpload.Instance.AddSyncData(SYNC_DATA_TYPE.UPDATE, GetBlockPos(), this);
				if(bUnit == true){
					FacilityAutoUpload.Instance.AddSyncUnitSaveData();
				}
				else if(bMagic == true){
					FacilityAutoUpload.Instance.AddSyncMagicSaveData();
				}
			}
		}
		else {
			if (m_pEmpltTimeObj != null) {
				Destroy(m_pEmpltTimeObj);
				m_pEmpltTimeObj = null;
				Destroy(m_pEmplyIconObj);
				m_pEmplyIconObj = null;
				m_pEmplyIconMng = null;
			}
		}
	}

	public CharacterType GetCharacterType()
	{
		return m_eCharacterType;
	}
	
	public void SetCharacterType(CharacterType eType)
	{
		m_eCharacterType = eType;
	}

	public MagicType GetMagicType()
	{
		return m_eMagicType;
	}
	
	public void SetMagicType(MagicType eType)
	{
		m_eMagicType = eType;
	}

	public bool IsUpgradeStop()
	{
		return m_bStop;
	}

	public void SetUpgradeStop(bool bFlag)
	{
		m_bStop = bFlag;
	}


	public DateTime GetCharaCompleteDate()
	{
		return m_tCompleteDate;
	}

	public void SetCharaCompleteDate(DateTime time)
	{
		m_tCompleteDate = time;
	}

	/// <summary>
	/// The effect is created near GetPosition, but after reparenting its local position is
	/// overwritten with (0,6,-1) and its Z scale is set to 0.
	/// </summary>
	public void SetEffect()
	{
		Vector3 TmpPos = GetPosition();
		TmpPos.x -= 1.8f;
		TmpPos.y += 1.5f;
		EffectBaseClass TmpEffectClass = EffectManager.Instance.CreateEffect(EffectType.Training, TmpPos, false, false, string.Empty);
		m_pEffectObj = TmpEffectClass.transform.gameObject;
		m_pEffectObj.transform.parent = this.transform;
		m_pEffectObj.transform.localPosition = new Vector3(0,6,-1);
		m_pEffectObj.transform.localScale = new Vector3(1,1,0);
	}

	/// <summary>
	/// Refunds half the cost of the level under research, looked up as current level + 1. Integer
	/// division applies, so a cost of 75 returns 37. The character table is used when a character
	/// type is set, otherwise the magic table.
	/// </summary>
	public void CanselResearch()
	{
		//素体値より半分加算
		int iCost = 0;
		AssetCostKind iKind = AssetCostKind.Mana;
		if (m_eCharacterType != CharacterType.CHR_NONE) {
			CharaLevelInfo pCharaLevelInfo = CharacterManager.Instance.GetCharaLevelInfo(m_eCharacterType);
			CharaLevelItem pCharaLevelItem = pCharaLevelInfo.GetItem(CharacterManager.Instance.GetUnitLevel(m_eCharacterType) + 1);
			iCost = pCharaLevelItem.GetLaboCostNum();
			iKind = pCharaLevelItem.GetLaboCostKind();
		} else {
			MagicTypeInfo pMagicTypeInfo = MagicManager.Instance.GetMagicTypeInfo(m_eMagicType);
			MagicTypeLevelInfo pMagicTypeLevelInfo = pMagicTypeInfo.GetMagicTypeLevelInfo(MagicManager.Instance.GetMagicLevel(m_eMagicType) + 1);
			iCost = pMagicTypeLevelInfo.GetCostNum();
			iKind = pMagicTypeLevelInfo.GetCostType();
		}
		GlobalVariable.Instance.AddAssetCost(iKind, iCost/2);
		FacilityAutoUpload.Instance.AddSyncPlayerSaveData();
		
		m_eCharacterType = CharacterType.CHR_NONE;
		m_eMagicType = MagicType.None;
		// The completion date is reset to now, so the saved state carries no pending time.
		m_tCompleteDate = GlobalVariable.Instance.GetNowTime();
		if(m_pEffectObj != null){
			Destroy(m_pEffectObj);
			m_pEffectObj = null;
		}
	}

	private bool _IsCharaCompleteDate()
	{
		if (GlobalVariable.Instance.GetNowTime() >= m_tCompleteDate) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Casts each facility whose type is GuardCamp to GuardCampClass; it is called only after a
	/// unit level has been raised.
	/// </summary>
	private void _UnitLevelMessage()
	{
		int iCount = MapManager.Instance.GetFacilityDataCount();
		for (int i = 0; i < iCount; i++) {
			FacilityBaseClass pItem = MapManager.Instance.GetFacilityData(i);
			if(pItem.GetFacilityType() == FacilityType.GuardCamp){
				GuardCampClass pClass = (GuardCampClass)pItem;
				pClass.ResetWalkAroundUnitListLevel();
			}
		}
	}
}
