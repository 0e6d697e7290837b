/*
 * Runs an inn facility that hires units over time from a queue of production entries, with an
 * optional speed boost. Saved state goes through InnSaveData as JSON, and times are stored as
 * DateTime.ToBinary strings. In the Edit scene, _Process runs each frame: it ends an expired
 * boost, turns elapsed time into hired units through _CulcProductionNum, and shows the timer, hire
 * icon, attack-up text and MAX icon. SetBoost and EndBoost rescale every queued entry's times by
 * m_iBoost. UpdateMaxIcon sets m_bMax, and _Process shows or hides the MAX icon from it on a later
 * frame.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class InnClass : FacilityBaseClass
{

	/// <summary>
	/// Serialized shape for one inn: the base facility fields plus the hire queue, the hire count
	/// and the boost state.
	/// </summary>
	private class InnSaveData : FacilityBaseSaveData
	{
		public UnitProduceData		unitData;
		public NumberInfo			num;

		/// <summary>
		/// Holds DateTime.ToBinary() as a decimal string, so LoadFromJsonString must read it back
		/// with Int64.Parse and FromBinary.
		/// </summary>
		public string				m_sBoostEndTime;
		public bool					m_bBoost;
	}

	/// <summary>
	/// Queue of hire entries; entry 0 is the one whose timer is shown and whose progress is counted
	/// first.
	/// </summary>
	public UnitProduceData m_pProduceUnit;
	public NumberInfo m_iProduceNum;
	/// <summary>
	/// Taken from the level table's PramA in _Initialize; it is also the upper bound given to
	/// m_iProduceNum.
	/// </summary>
	public int m_iCapacityMax;

	 /// <summary>
	 /// Boost multiplier read from the facility item's third parameter; SetBoost divides queued
	 /// times by it and EndBoost multiplies them back.
	 /// </summary>
	 int	m_iBoost					= 1;
	 /// <summary>
	 /// Divisor used for per-unit hire time: 1 with no boost, m_iBoost while the boost end time is
	 /// still ahead.
	 /// </summary>
	 int	m_iBoostValue				= 1;

	GameObject			m_pBoostEffectObj;
	TextMesh			m_pEmplyTime;
	GameObject			m_pEmpltTimeObj;
	GameObject			m_pMaxIcon;
	GameObject			m_pEmplyIconObj;
	FacilityIcon		m_pEmplyIconMng;
	/// <summary>
	/// Remembered so the hire icon is rebuilt only when the head entry's character type changes.
	/// </summary>
	CharacterType		m_eEmplyUnitType;
	CharacterType		m_ePrevEmplyUnitType;
	/// <summary>
	/// Set by UpdateMaxIcon and read by _Process to show or remove the MAX icon.
	/// </summary>
	bool				m_bMax;
	TextMesh			m_pAttackValue;
	GameObject			m_pAttackValueObj;


	public override string ToJsonString()
	{
		// Ver is written as 1, the only version LoadFromJsonString accepts.
		string sSaveData = JsonMapper.ToJson(new InnSaveData
			{
				Ver				= 1,
				Hp				= m_iHitPoint.GetValue(),
				Lv				= m_iLevel,
				Type			= (int)m_eFacilityType,
				Date			= m_completeDate.ToBinary().ToString(),
				Make			= m_iMakingFlag,

				unitData		= m_pProduceUnit,
				num				= m_iProduceNum,
				m_sBoostEndTime	= m_tBoostEndTime.ToBinary().ToString(),
				m_bBoost		= m_bBoost,
			});
		return sSaveData;
	}

	public override void LoadFromJsonString(string data)
	{
		// Load Data
		InnSaveData jSaveData = JsonMapper.ToObject<InnSaveData>(data);
		// Any other version is ignored, so the facility keeps the state it already had.
		if(jSaveData.Ver == 1){
				SetLevel(jSaveData.Lv);
				SetHitPoint(jSaveData.Hp);
				SetFacilityType((FacilityType)jSaveData.Type);
				m_completeDate	= System.DateTime.FromBinary((long)System.Int64.Parse(jSaveData.Date));
				m_iMakingFlag	= jSaveData.Make;

				m_pProduceUnit	= jSaveData.unitData;
				m_iProduceNum	= jSaveData.num;

		// When the saved boost end time is missing, the current m_tBoostEndTime is left as it is.
		if( jSaveData.m_sBoostEndTime != null ){
			m_tBoostEndTime		= System.DateTime.FromBinary((long)System.Int64.Parse(jSaveData.m_sBoostEndTime));
		}
		m_bBoost				= jSaveData.m_bBoost;

		// The boost effect is only built in the Edit scene, matching _Process, which does nothing
		// in other scenes.
		if( m_bBoost && m_eSceneType == FactorySceneType.Edit ){
			EffectBaseClass effectBaseClass = m_pEffMng.CreateEffect(EffectType.FacilityBoost, GetPosition(), false, true);
			m_pBoostEffectObj = effectBaseClass.transform.gameObject;
			m_pBoostEffectObj.transform.parent = transform;
			m_pBoostEffectObj.transform.localPosition = new Vector3(0, 0, -5);
			m_pBoostEffectObj.transform.localScale = new Vector3(1, 1, 0);
		}

		}
	}

	protected override void _Initialize()
	{
		FacilityItem pFacilityItem = FacilityItemManager.Instance.GetItem(FacilityType.Inn);
		FacilityLevelInfo pFacilityLevelInfo = FacilityItemManager.Instance.GetLevelInfo(pFacilityItem.GetItemID());
		FacilityLevelItem pFacilityLevelItem = pFacilityLevelInfo.GetItem(m_iLevel);

		m_pRootObj		= transform.FindChild("offset").gameObject;
		GameObject skinObj		= m_pRootObj.transform.FindChild("chr_skin").gameObject;
		m_pRenderer		= new List<Renderer>();
		MeshRenderer renderer	= skinObj.GetComponent<MeshRenderer>();
		m_pRenderer.Add(renderer as Renderer);
		m_pCollider		= GetComponent<BoxCollider>();
		m_vCenterPos	= m_pCollider.bounds.center;
		m_vSize			= m_pCollider.bounds.extents;
		m_pAnimation	= skinObj.GetComponent<Animation>();

		// The item, the level info and the level row are looked up for the Inn type as a whole,
		// not per instance, so every inn shares these table values.
		m_iBoost =pFacilityItem.GetParam3();
		m_iBlockSize	= pFacilityItem.GetBlockSize();
		m_iZocSize		= pFacilityItem.GetZocSize();

		InitHitPoint(pFacilityItem.GetHP(m_iLevel)); 

		m_pProduceUnit	= new UnitProduceData();
		// For example, a level row with PramA 20 gives a hire counter that ranges from 0 to 20.
		m_iCapacityMax	= pFacilityLevelItem.GetPramA();
		m_iProduceNum	= new NumberInfo(0, m_iCapacityMax);
	
		this._initFacilityBase();

		// The collision radius scales with footprint: 3 blocks of width 10 give 3 × 10 × 0.3 = 9.
		initCollision(m_iBlockSize * m_pMapMng.GetBlockWidth() * 0.3f);
		AddCollision();
		SetGroupMask(2);

		m_eMenuMode		= OperationMenuMode.Employ;
	}

	public override OperationMenuMode GetOperationMenuMode()
	{
		FacilityItem pFacilityItem = FacilityItemManager.Instance.GetItem(FacilityType.Inn);
		FacilityLevelInfo pFacilityLevelInfo = FacilityItemManager.Instance.GetLevelInfo(pFacilityItem.GetItemID());
		FacilityLevelItem pFacilityLevelItem = pFacilityLevelInfo.GetItem(m_iLevel);
		// The boost menu is offered only when the global flag is on and this level's PramC is
		// positive; otherwise the menu is Employ.
		if( GlobalVariable.Instance.IsBoostMenu()){
			m_eMenuMode = OperationMenuMode.BoostInn;
			if( pFacilityLevelItem.GetPramC() <= 0){
				m_eMenuMode = OperationMenuMode.Employ;
			}
		}else{
			m_eMenuMode = OperationMenuMode.Employ;
		}
		return m_eMenuMode;
	}

	public override bool IsStorageType()
	{
		return(true);
	}



	/// <summary>
	/// Returns true only when the queue exists and is empty and every unit-data entry in
	/// GlobalVariable reports a capacity of zero.
	/// </summary>
	public override bool IsStorageDisp()
	{

		int 		iProductionNum;
		int			iCapacity;
		UnitInfo	pPlayerData;
		int			i;

		iProductionNum = 0;

		if( m_pProduceUnit == null )
		{
			return false;
		}

		if( 0 < m_pProduceUnit.GetProductionUnitNum() )
		{
			return false;
		}

		iCapacity = GlobalVariable.Instance.GetUnitDataNum();
		for(i = 0 ; i < iCapacity ; i++)
		{
			pPlayerData = GlobalVariable.Instance.GetUnitData(i);
			iProductionNum += pPlayerData.GetCapacityNum();
		}

		if( 0 < iProductionNum )
		{
			return false;
		}
		
		return( true );
	}

	/// <summary>
	/// Does nothing while stopped, while a broken model is present, or outside the Edit scene, so
	/// no hiring progresses there.
	/// </summary>
	protected override void _Process()
	{
		int iProductionUnitNum;
		bool bIconUpdate;
		if( m_bAllStop )
		{
			return;
		}
		if( m_pBlockenModel != null )
		{
			return;
		}
		if( m_eSceneType != FactorySceneType.Edit )
		{
			return;
		}
		// ブースト終了
		if( IsEndBoost() )
		{
			// The boost is ended once, on the first frame after its end time; later frames skip
			// this because m_bBoost is then false.
			if( m_bBoost )
			{
				EndBoost();
			}
		}
		else
		{
			// While the end time is still ahead, the per-unit divisor follows the multiplier;
			// SetBoost itself leaves m_iBoostValue unchanged, so the new rate takes effect from
			// this line on the next frame.
			m_iBoostValue	= m_iBoost;
		}

		// The timer and icon objects are built lazily on the first frame with queued entries and
		// destroyed on the first frame without any.
		iProductionUnitNum = m_pProduceUnit.GetProductionUnitNum();
		if( 0 < iProductionUnitNum)
		{
			// タイマー生成
			if( m_pEmpltTimeObj == null )
			{
				GameObject pTimeObj = Instantiate(m_pMapMng.GetTimeFontObject()) as GameObject;
				pTimeObj.SetActive(true);
				pTimeObj.name	= "EmplyTime";
				pTimeObj.transform.parent = transform;
				m_pEmplyTime	= pTimeObj.GetComponent<TextMesh>();
				m_pEmplyTime.transform.localPosition = new Vector3(0, 3, -5);
				m_pEmpltTimeObj	= pTimeObj;
				m_pEmplyIconObj	= Instantiate(Resources.Load("Prefab/UI/FacilityIcon")) as GameObject;
				m_pEmplyIconObj.name	= "EmplyIcon";
				m_pEmplyIconObj.transform.parent = transform;
				m_pEmplyIconObj.transform.localPosition = new Vector3(0,1,0);
				m_pEmplyIconObj.SetActive(true);
			}

			// 研修時間を設定
			System.TimeSpan	time;
			// The countdown shows the time left until the head entry's complete time, as formatted
			// by GlobalVariable.
			time	= m_pProduceUnit.GetProductionUnit(0).GetCompleteTime().Subtract(GlobalVariable.Instance.GetNowTime());
			m_pEmplyTime.text = GlobalVariable.Instance.GetTimeStr(time, GlobalVariable.Instance.IsDispTimeSecond(time), false, false, false);

			// 雇用アイコン
			m_eEmplyUnitType = m_pProduceUnit.GetProductionUnit(0).GetCharacterType();
			if(m_eEmplyUnitType != m_ePrevEmplyUnitType)
			{
				m_pEmplyIconMng	= m_pEmplyIconObj.GetComponent<FacilityIcon>();
				m_pEmplyIconMng.Initalize();
				m_pEmplyIconMng.SetIcon(m_eEmplyUnitType);

				m_ePrevEmplyUnitType = m_eEmplyUnitType ;
			}

			// 雇用数
			bIconUpdate	= false;
			// Each pass pops a head entry whose capacity has reached zero and then checks the next
			// one; a null entry ends the loop, because _CulcProductionNum returns false for null.
			while(_CulcProductionNum(m_pProduceUnit.GetProductionUnit(0)) )
			{
				m_pProduceUnit.PopUnitList();
				bIconUpdate = true;
			}
			if( bIconUpdate == true )
			{
				// The facility is queued for upload and the map's upgrade icons are refreshed only
				// when at least one entry was removed this frame.
				FacilityAutoUpload.Instance.AddSyncData(SYNC_DATA_TYPE.UPDATE, GetBlockPos(), this);
				MapManager.Instance.UpdateFacilityUpgradeIcon();
			}
		}
		else
		{
			// Resetting both type fields to CHR_NONE makes the icon be set up again the next time
			// hiring starts.
			if( m_pEmpltTimeObj != null )
			{
				Destroy(m_pEmpltTimeObj);
				m_pEmpltTimeObj	= null;
				Destroy(m_pEmplyIconObj);
				m_pEmplyIconObj	= null;
				m_pEmplyIconMng	= null;
				m_eEmplyUnitType	= CharacterType.CHR_NONE;
				m_ePrevEmplyUnitType	= CharacterType.CHR_NONE;
			}
		}

		// The attack-up label is created once and its text is fixed at creation, so later changes
		// to the value do not update it.
		if( 0 < GlobalVariable.Instance.GetAttackUpValue())
		{
			//攻撃UP表示ON時
			if(m_pAttackValueObj == null)
			{
				GameObject pTimeObj = Instantiate(m_pMapMng.GetTimeFontObject()) as GameObject;
				pTimeObj.SetActive(true);
				pTimeObj.name				= "AttackValue";
				pTimeObj.transform.parent	= transform;
				pTimeObj.transform.FindChild("Window").gameObject.SetActive(false);
				m_pAttackValue				= pTimeObj.GetComponent<TextMesh>();  
				m_pAttackValue.color		= new Color(255, 0, 0);
				m_pAttackValue.transform.localPosition	= new Vector3(0, 0.5f, -5);
				m_pAttackValue.transform.localScale		= new Vector3(0.7f, 0.7f, 1);
				m_pAttackValueObj			= pTimeObj;
				m_pAttackValue.text			= "+" + GlobalVariable.Instance.GetAttackUpValue().ToString() + "%";
			}
		}

		// The MAX icon follows m_bMax, which only changes when UpdateMaxIcon is called.
		if( m_bMax )
		{
			// MAX
			if( m_pMaxIcon == null)
			{
				GameObject pMaxIconObj	= Instantiate(Resources.Load("Prefab/UI/MaxIcon")) as GameObject;
				pMaxIconObj.name			= "MaxIcon";
				pMaxIconObj.transform.parent = transform;
				m_pMaxIcon				= pMaxIconObj.gameObject;
				m_pMaxIcon.transform.localPosition = new Vector3(0, -2, 0);
			}
		}
		else
		{
			if( m_pMaxIcon != null)
			{
				Destroy(m_pMaxIcon);
				m_pMaxIcon			= null;
			}
		}
	}

	public UnitProduceData GetUnitData()
	{
		return m_pProduceUnit;
	}

	public NumberInfo GetEmployNum()
	{
		return m_iProduceNum;
	}

	/// <summary>
	/// Finishes the whole queue at once: each non-null entry's remaining capacity is credited to
	/// the global employ data, one employment record is added per unit, and then the list is
	/// cleared.
	/// </summary>
	public void SetEmployUnit()
	{
		int iProductionUnitNum;
		ProductionUnitInfo pProductionUnitInfo;
		int i;
		int j;

		iProductionUnitNum = m_pProduceUnit.GetProductionUnitNum();
		for(i = 0 ; i < iProductionUnitNum ; i++)
		{
			pProductionUnitInfo		= m_pProduceUnit.GetProductionUnit(i);
			if( pProductionUnitInfo == null )
			{
				continue;
			}
			GlobalVariable.Instance.AddEmployUnit(pProductionUnitInfo.GetCharacterType(), pProductionUnitInfo.GetCapacityNum(), 0);
			for( j = 0; j < pProductionUnitInfo.GetCapacityNum(); j++ )
			{
				GlobalVariable.Instance.AddEmploymentUnit(pProductionUnitInfo.GetCharacterType());
			}
		}
		m_pProduceUnit.ClearProductionUnitList();
	}

	/// <summary>
	/// Credits every unit of one entry that has finished since its last update time and carries the
	/// leftover seconds forward. Returns true only when the entry has no capacity left, which tells
	/// _Process to pop it.
	/// </summary>
	private bool _CulcProductionNum(ProductionUnitInfo productionUnitInfo)
	{
		CharaInfo 		pCharaInfo;
		int 			iUnitLevel;
		int 			i;

		double			elapsedTime;
		double			needTime;
		long			exTIme;

		if( productionUnitInfo == null )
		{
			return false;
		}

		pCharaInfo = CharacterManager.Instance.GetCharaInfo(productionUnitInfo.GetCharacterType());
		iUnitLevel = CharacterManager.Instance.GetUnitLevel(productionUnitInfo.GetCharacterType());
		elapsedTime = 0;
		needTime = 0;

		if( pCharaInfo == null )
		{
			return false;
		}

		System.TimeSpan CreateTime = pCharaInfo.GetLevelItem(iUnitLevel).GetCreateTime();
		System.DateTime LastUpdate = productionUnitInfo.GetLastUpdateTime();
		System.DateTime now = GlobalVariable.Instance.GetNowTime();

		// Worked example: create time 600 s with boost value 2 gives needTime 300 s; 700 s elapsed
		// gives 700 / 300 → 2 finished units.
		needTime		= CreateTime.TotalSeconds / m_iBoostValue;
		System.TimeSpan subTime = now.Subtract(LastUpdate);
		elapsedTime		= subTime.TotalSeconds;
		int iSubCnpNum			= (int)(elapsedTime / needTime);

		if( 0 < iSubCnpNum )
		{
			// The count is capped at what the entry still holds: with 1 unit left, 2 finished
			// becomes 1.
			if( productionUnitInfo.GetCapacityNum() < iSubCnpNum)
			{
				iSubCnpNum = productionUnitInfo.GetCapacityNum();
			}

			GlobalVariable.Instance.AddEmployUnit(productionUnitInfo.GetCharacterType(), iSubCnpNum, 0);
			productionUnitInfo.SubCapacityNum( iSubCnpNum );
			// The leftover is elapsed minus the time used: 700 − 300 × 2 = 100 s, so the last
			// update becomes now − 100 s and that partial progress is kept.
			exTIme = (long)elapsedTime - ( (long)needTime * iSubCnpNum);
			productionUnitInfo.SetLastUpdateTime(now.Subtract( new System.TimeSpan(0,0,(int)exTIme )));
			if( 0 < productionUnitInfo.GetCapacityNum())
			{
				CreateTime = new System.TimeSpan(0);
				long	iNextCreteTime;
				// The next complete time is now plus one unit's time minus the leftover: 300 − 100
				// = 200 s from now.
				iNextCreteTime = (long)pCharaInfo.GetLevelItem(iUnitLevel).GetCreateTime().TotalSeconds / GetBoostValue();
				CreateTime = CreateTime.Add(new System.TimeSpan(0, 0, (int)(iNextCreteTime - exTIme)));
				productionUnitInfo.SetCompleteTime(now.Add(CreateTime));
			}
			for( i = 0; i < iSubCnpNum; i++ )
			{
				GlobalVariable.Instance.AddEmploymentUnit(productionUnitInfo.GetCharacterType());
			}
			// Unit save data and this facility are queued for upload whenever at least one unit
			// was credited.
			FacilityAutoUpload.Instance.AddSyncUnitSaveData();
			FacilityAutoUpload.Instance.AddSyncData(SYNC_DATA_TYPE.UPDATE, GetBlockPos(), this);

			if( productionUnitInfo.GetCapacityNum() <= 0)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Starts the boost: sets the end time and the effect, then shrinks each queued entry's
	/// remaining and elapsed times by m_iBoost.
	/// </summary>
	public override void SetBoost()
	{
		m_bBoost		= true;
		System.DateTime	endBoostTime;
		System.DateTime	now;

		now = GlobalVariable.Instance.GetNowTime();
		FacilityItem			pFacilityItem = FacilityItemManager.Instance.GetItem(FacilityType.Inn);
		// The boost length comes from the Inn item, so every inn gets the same duration.
		endBoostTime		= now.Add(pFacilityItem.GetBoostTime());
		m_tBoostEndTime		= endBoostTime;
		EffectBaseClass effectBaseClass = m_pEffMng.CreateEffect(EffectType.FacilityBoost, GetPosition(), false, true);
		m_pBoostEffectObj = effectBaseClass.transform.gameObject;
		m_pBoostEffectObj.transform.parent = transform;
		m_pBoostEffectObj.transform.localPosition = new Vector3(0, 0, -5);
		m_pBoostEffectObj.transform.localScale = new Vector3(1, 1, 0);

		if( m_pProduceUnit == null)
		{
			return;
		}
		int			iProductionUnitNum;
		iProductionUnitNum = m_pProduceUnit.GetProductionUnitNum();
		if( 0 < iProductionUnitNum )
		{
			{
				int 		i;
				ProductionUnitInfo	pProductionUnitInfo;
				System.DateTime		completeTime;
				System.DateTime		lastUpdateTime;
				System.TimeSpan		subTime;
				long				exTime;

				for(i = 0 ; i < iProductionUnitNum ; i++)
				{
					pProductionUnitInfo		= m_pProduceUnit.GetProductionUnit(i);
					completeTime			= pProductionUnitInfo.GetCompleteTime();
					subTime					= completeTime.Subtract(GlobalVariable.Instance.GetNowTime());
					// For example, with 600 s remaining and m_iBoost 2 the entry completes 300 s
					// from now; 200 s elapsed puts the last update 100 s before now.
					exTime					= (long)subTime.TotalSeconds / m_iBoost;
					completeTime			= GlobalVariable.Instance.GetNowTime().Add(new System.TimeSpan(0, 0, (int)exTime));
					pProductionUnitInfo.SetCompleteTime(completeTime);
					lastUpdateTime			= pProductionUnitInfo.GetLastUpdateTime();
					subTime					= GlobalVariable.Instance.GetNowTime().Subtract(lastUpdateTime);
					// Elapsed progress is also divided and the last update set that far back from
					// now, so the elapsed part is rescaled to the faster rate.
					exTime					= (long)subTime.TotalSeconds / m_iBoost;
					lastUpdateTime			= GlobalVariable.Instance.GetNowTime().Add(new System.TimeSpan(0, 0, (int)-exTime));
					pProductionUnitInfo.SetLastUpdateTime(lastUpdateTime);
				}
			}
		}
	}


	 /// <summary>
	 /// Read by _CulcProductionNum when it works out the next complete time, so it must agree with
	 /// the divisor used for needTime.
	 /// </summary>
	 public int GetBoostValue()
	{
		return(m_iBoostValue);
	}

	/// <summary>
	/// Undoes SetBoost: resets the divisor to 1, removes the effect, and multiplies each entry's
	/// remaining and elapsed times by m_iBoost.
	/// </summary>
	public  void EndBoost()
	{
		m_bBoost		= false;
		m_iBoostValue	= 1;

		if( m_pBoostEffectObj != null )
		{
			Destroy(m_pBoostEffectObj);
			m_pBoostEffectObj = null;
		}
		if( m_pProduceUnit == null)
		{
			return;
		}
		int			iProductionUnitNum;
		iProductionUnitNum = m_pProduceUnit.GetProductionUnitNum();
		if( 0 < iProductionUnitNum )
		{
			{
				int 		i;
				ProductionUnitInfo	pProductionUnitInfo;
				System.DateTime		completeTime;
				System.DateTime		lastUpdateTime;
				System.TimeSpan		subTime;
				long				exTime;

				for(i = 0 ; i < iProductionUnitNum ; i++)
				{
					pProductionUnitInfo		= m_pProduceUnit.GetProductionUnit(i);
					completeTime			= pProductionUnitInfo.GetCompleteTime();
					subTime					= completeTime.Subtract(GlobalVariable.Instance.GetNowTime());
					// For example, 150 s remaining with m_iBoost 2 becomes 300 s, restoring the
					// unboosted rate for the rest of the unit.
					exTime					= (long)subTime.TotalSeconds * m_iBoost;
					completeTime			= GlobalVariable.Instance.GetNowTime().Add(new System.TimeSpan(0, 0, (int)exTime));
					pProductionUnitInfo.SetCompleteTime(completeTime);
					lastUpdateTime			= pProductionUnitInfo.GetLastUpdateTime();
					subTime					= GlobalVariable.Instance.GetNowTime().Subtract(lastUpdateTime);
					exTime					= (long)subTime.TotalSeconds * m_iBoost;
					// As in SetBoost, the last update is measured back from now, not from the old
					// last update time.
					lastUpdateTime			= GlobalVariable.Instance.GetNowTime().Add(new System.TimeSpan(0, 0, (int)-exTime));
					pProductionUnitInfo.SetLastUpdateTime(lastUpdateTime);
				}
			}
		}
	}


	/// <summary>
	/// Compares the total room of all inns with the room taken up by hired non-hero units and
	/// stores the result in m_bMax.
	/// </summary>
	public override void UpdateMaxIcon()
	{
		int				iCnt;
		int				iUnitStock;
		int				iRoomMax;
		UnitInfo		unitData;
		CharaInfo		pCharaInfo;
		FacilityBaseClass	facilityDataTmp;

		FacilityItem			pFacilityItem = FacilityItemManager.Instance.GetItem(FacilityType.Inn);
		FacilityLevelInfo		pFacilityLevelInfo	= FacilityItemManager.Instance.GetLevelInfo(pFacilityItem.GetItemID());
		FacilityLevelItem		pFacilityLevelItem	= pFacilityLevelInfo.GetItem(GetLevel());

		iUnitStock = 0;

		// Room starts with this inn's PramA, then the loop adds the PramA of every other inn at
		// its own level; this inn is skipped so it is not counted twice.
		iRoomMax	= pFacilityLevelItem.GetPramA();

		iCnt = MapManager.Instance.GetFacilityDataCount();
		for(int i = 0 ; i < iCnt ; i++ )
		{
			facilityDataTmp = MapManager.Instance.GetFacilityData(i);
			if( facilityDataTmp == null)
			{
				continue;
			}
			if( facilityDataTmp == this)
			{
				continue;
			}
			if( facilityDataTmp.GetFacilityType() != FacilityType.Inn )
			{
				continue;
			}
			pFacilityLevelItem	= pFacilityLevelInfo.GetItem(facilityDataTmp.GetLevel());
			iRoomMax	+= pFacilityLevelItem.GetPramA();
		}

		// 雇用している人数
		iCnt = GlobalVariable.Instance.GetEmployUnitDataNum();

		for(int i = 0 ; i < iCnt ; i++)
		{
			// グローバルから一人ずつ
			unitData = GlobalVariable.Instance.GetEmployUnitData(i);
			if( unitData == null )
			{
				continue;
			}
			// ヒーローはとりあえず回避しとく
			if( CharacterManager.Instance.IsHeroType(unitData.GetCharacterType() ) )
				continue;

			pCharaInfo = CharacterManager.Instance.GetCharaInfo(unitData.GetCharacterType());

			// Each unit type takes capacity × recast size: 4 units of size 3 use 12 room.
			iUnitStock += unitData.GetCapacityNum() * pCharaInfo.GetRecastSize();
		}

		// The flag is also set when stock exactly equals room, so a full inn counts as MAX.
		m_bMax = iRoomMax <= iUnitStock;
	}

	// ブースト終了チェック
	public bool IsEndBoost()
	{
		// True as soon as the current time is past the end time; _Process uses it to end the boost
		// and to decide whether the boost divisor applies.
		return(m_tBoostEndTime < GlobalVariable.Instance.GetNowTime());
	}

	/// <summary>
	/// Updates which character types can be hired, based on the highest level among all facilities
	/// of this type.
	/// </summary>
	public override void _Unlock()
	{
		int 		i;
		int 		iLevel;
		int 		iFacilityNum;
		CharacterType	charType;
		FacilityBaseClass	facility;

		FacilityItemManager pFacilityItemMng		= FacilityItemManager.Instance;

		// Starts from this inn's level, so the result is never below it.
		iLevel				= GetLevel();

		// 同じ施設のうち、一番Levelが高いものを引っ張る
		iFacilityNum		= m_pMapMng.GetFacilityNum(GetFacilityType());
		for(i = 0 ; i < iFacilityNum ; i++)
		{
			facility = m_pMapMng.GetFacilityData(this.GetFacilityType(), i);
			if( iLevel < facility.GetLevel())
			{
				iLevel = facility.GetLevel();
			}
		}

		// 雇用可能かチェック
		for(i = 0 ; i < (int)CharacterType.Max ; i++)
		{
			charType	= (CharacterType)i;

			// Unlocked types are added with a count of 0 and locked types are removed, so every
			// character type is checked on each call.
			if( pFacilityItemMng.IsUnlock(iLevel, GetFacilityType(), 0, charType) )
			{
				// 拠点層的にOK
				GlobalVariable.Instance.AddEmployUnit(charType, 0, 0);
			}
			else
			{
				// 拠点層的にNG
				GlobalVariable.Instance.SubEmployUnit(charType);
			}
		}
	}
}
