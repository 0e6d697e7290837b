/*
 * Guard camp facility holding employed units and a production queue, both saved as JSON. In the
 * edit scene, each _Process call spawns wandering display characters for employed types, keeps the
 * max icon in step with m_bMax, and shows a countdown for the first queued entry. Finished
 * production is moved into the employed data. After InuOnBattleStartMessage, the camp scans its
 * row for a character of another group. Once one is found, it spawns enemy characters from the
 * employed entries at fixed intervals until all are used. _DataTransfer carries display characters
 * over from a previous instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

//---------------------------------------------------------------------------
//!	番兵キャンプ定義ファイル.
//---------------------------------------------------------------------------
public class GuardCampClass : FacilityBaseClass
{
	// セーブデータ.
	private class GuardCampSaveData : FacilityBaseSaveData
	{
		/// <summary>
		/// Employed and queued units are stored as whole objects inside the save data.
		/// </summary>
		public UnitEmployData	m_pUnitData;
		public UnitProduceData	m_pProduceData;
	}

	private		CharacterManager	m_pCharaMng;
	public		UnitEmployData		m_pEmployUnitData;
	public		NumberInfo			m_iEmployNum;
	public		UnitProduceData		m_pProduceUnitData;
	public		bool				m_bActive;
	/// <summary>
	/// Set once a foreign-group character is detected; from then on the camp stops scanning and
	/// spawns units.
	/// </summary>
	public		bool				m_bEmergence;
	/// <summary>
	/// Set when every employed entry has been used up, which ends spawning.
	/// </summary>
	public		bool				m_bSendStop;
	/// <summary>
	/// Index into m_pEmployUnitData of the entry being spawned from; it advances when that entry's
	/// capacity reaches zero.
	/// </summary>
	public		int					m_iUseEmployUnitIndex;
	/// <summary>
	/// Count of spawned units, used to give each spawned object a distinct name.
	/// </summary>
	public		int					m_iUseEmployUnitNum;
	/// <summary>
	/// Calls left until the next detection check; starting at 0 makes the first check happen on the
	/// first call.
	/// </summary>
	private		int					m_iTimer;
	private		int[]				m_iAttackCollisionSize;
	/// <summary>
	/// Display characters walking around the camp in the edit scene, one per unit type at the time
	/// it is spawned.
	/// </summary>
	private		List<CharaBaseClass>	m_pWalkAroundUnitList;
	private		bool				m_bInitAnime;
	private		GameObject			m_pMaxIcon;
	private		TextMesh			m_pEmplyTime;
	private		GameObject			m_pEmpltTimeObj;
	private		GameObject			m_pEmplyIconObj;
	private		FacilityIcon		m_pEmplyIconMng;
	private		CharacterType		m_eEmplyUnitType;
	private		CharacterType		m_ePrevEmplyUnitType;
	/// <summary>
	/// Whether the employed load has reached the level's limit; UpdateMaxIcon computes it and
	/// _Process shows it.
	/// </summary>
	private		bool				m_bMax;
	/// <summary>
	/// Countdown in _Process calls to the next spawn. The initial -1 becomes -2 on the first
	/// emergence call, so the first unit appears at once.
	/// </summary>
	public		int					m_iUnitActiveTime			= -1;
	public		int					m_iUnitActiveIntervalTime	= 30;
	/// <summary>
	/// Calls between detection checks while nothing is found.
	/// </summary>
	private		int					m_iWaitkIntervalTimer		= 30;

	public GuardCampClass() : base(){}

	//!	セーブデータを作成.
	public override string ToJsonString()
	{
		string str= "";
		GuardCampSaveData savedata	= new GuardCampSaveData();
		savedata.Ver				= 1;

		savedata.Hp				= m_iHitPoint.GetValue();
		savedata.Lv				= m_iLevel;
		savedata.Type			= (int)m_eFacilityType;
		savedata.Date			= m_completeDate.ToBinary().ToString();
		savedata.Make			= m_iMakingFlag;
		// References are stored, so the JSON reflects the live employ and production data at the
		// moment of the call.
		savedata.m_pUnitData	= m_pEmployUnitData;
		savedata.m_pProduceData	= m_pProduceUnitData;

		str	= JsonMapper.ToJson(savedata);

		return str;
	}
	//!	セーブデータから作成.
	public override void LoadFromJsonString(string data)
	{
		GuardCampSaveData	savedata	=JsonMapper.ToObject<GuardCampSaveData>(data);

		// Only version 1 is read; other versions keep the current data.
		if (savedata.Ver == 1)
		{
			SetLevel(savedata.Lv);
			SetHitPoint(savedata.Hp);
			SetFacilityType((FacilityType)savedata.Type);
			m_completeDate	= DateTime.FromBinary(long.Parse(savedata.Date));
			m_iMakingFlag	= savedata.Make;

			m_pEmployUnitData	= savedata.m_pUnitData;
			m_pEmployUnitData.RefleshList();
			// Data without production gets an empty queue, so later calls on m_pProduceUnitData
			// have an object to use.
			if (savedata.m_pProduceData != null)
			{
				m_pProduceUnitData	= savedata.m_pProduceData;
			}
			else
			{
				m_pProduceUnitData	= new UnitProduceData();
			}
		}
	}

	// データの受け渡し.
	public override void _DataTransfer(FacilityBaseClass pSrcData)
	{
		GuardCampClass	pSrc	= (GuardCampClass)pSrcData;

		// 行動中ユニットは、引き継ぎ.
		m_pWalkAroundUnitList	= pSrc.GetWalkAroundUnitList();
	}

	//! 初期化.
	protected override void _Initialize()
	{
		FacilityItem		pFacilityItem;
		FacilityLevelInfo	pLevelInfo;
		FacilityLevelItem	pLevelItem;
		pFacilityItem	= FacilityItemManager.Instance.GetItem(FacilityType.GuardCamp);
		pLevelInfo		= FacilityItemManager.Instance.GetLevelInfo(pFacilityItem.GetItemID());
		pLevelItem		= pLevelInfo.GetItem(m_iLevel);
		// Detection reach to the left and right of the camp, in blocks; see _IsHitCharacter.
		m_iAttackCollisionSize	= new int[]{3, 3};

		m_pRootObj		 = base.transform.FindChild("offset").gameObject;

		GameObject pMeshObj		 = m_pRootObj.transform.FindChild("chr_skin").gameObject;

		m_pRenderer		= new List<Renderer>();
		{
			MeshRenderer	pMeshRend;
			for(int i=0; i<pMeshObj.transform.childCount; i++)
			{
				pMeshRend	= pMeshObj.transform.GetChild(i).GetComponent<MeshRenderer>();
				m_pRenderer.Add(pMeshRend);
			}
		}

		m_pCollider		= GetComponent<BoxCollider>();

		m_vCenterPos	= m_pCollider.bounds.center;
		m_vSize			= m_pCollider.bounds.extents;
		m_pAnimation	= pMeshObj.GetComponent<Animation>();

		m_iBlockSize		= pFacilityItem.GetBlockSize();
		m_iZocSize			= pFacilityItem.GetZocSize();
		InitHitPoint(pFacilityItem.GetHP(m_iLevel));

		m_eMenuMode			= OperationMenuMode.Employ;

		m_pEmployUnitData	= new UnitEmployData();

		// Capacity starts at 0, with the level's parameter A as its maximum.
		m_iEmployNum		= new NumberInfo(0, pLevelItem.GetPramA());

		// ブロック単位から時間単位に変更.
		if (TutorialManager.Instance.GetTutorialType() == Tutorial.Multi)
		{
			m_iUnitActiveIntervalTime	= 15;
		}
		else
		{
			m_iUnitActiveIntervalTime	= pFacilityItem.GetParam2();
		}

		_initFacilityBase();

		// The collision radius is 30% of the footprint width.
		initCollision((float)(m_iBlockSize * m_pMapMng.GetBlockWidth()) * 0.3f);
		AddCollision();
		SetGroupMask(2);

		m_pCharaMng = CharacterManager.Instance;

		m_pWalkAroundUnitList	= new List<CharaBaseClass>();
	}


	// 所持しているリソースを取得してよいかどうか.
	public override bool IsStorageType()
	{
		return true;
	}
	// ストレージを表示するかどうか.
	public override bool IsStorageDisp()
	{
		// 作成予定が入っている場合には、表示しないでおく.
		if (m_pProduceUnitData == null){
			// Shown only when the queue exists and both the employed units and the production
			// queue are empty.
			return false;
		}

		// 生産予定がはいっているか.
		if (m_pEmployUnitData.GetEmployUnitNum() > 0){
			return false;
		}

		// 作成予定が入っているか.
		if (m_pProduceUnitData.GetProductionUnitNum() > 0){
			return false;
		}

		return true;
	}

	//!	生成初期アニメーション再生.
	protected override void _SetInitAnimation(bool bLoopAnime)
	{
		m_pAnimation.Play("Init");
		m_bInitAnime	= false;
	}

	//! 更新処理.
	protected override void _Process()
	{
		// Runs before the all-stop check, so the idle starts even while everything is stopped.
		if (m_bInitAnime == false)
		{
			if (m_pAnimation.IsPlaying("Init") == false)
			{
				ChengeAnime();
				m_bInitAnime = true;
			}
		}

		//全体停止中は処理しない
		if (m_bAllStop) { return; }

		// 建設の途中であれば実行しない.
		if (m_pBlockenModel != null) {
			return;
		}

		// 建設がすまないと使用できない.
		if (m_iMakingFlag != 0) {
			return;
		}

		// ロード中は適切なブロックが出来上がっていないので実行しない.
		if (MapManager.Instance.GetCulcHeightLength() <= 0) {
			return;
		}


		UnitInfo	pInfo;
		if (m_eSceneType == FactorySceneType.Edit)
		{
			int		i, j, iMax;

			// 行動中ユニット出す.
			int		iUnitListCount	= m_pWalkAroundUnitList.Count;
			int		iUnitProductionCount	= m_pEmployUnitData.GetEmployUnitNum();
			// Spawns one display character for each employed type that has none in the list yet
			// and has capacity above zero.
			for(j=0; j<iUnitProductionCount; j++)
			{
				pInfo	= m_pEmployUnitData.GetEmployUnit(j);

				// リストから調べて、同じモデルで既にリストに入っている場合は作らない.
				CharaBaseClass	pCheckClass;
				bool	bCheck	= false;
				for (i=0; i<iUnitListCount; i++)
				{
					pCheckClass	= m_pWalkAroundUnitList[i];
					if (pInfo.GetCharacterType() == pCheckClass.GetCharaType()){
						bCheck	= true;
						break;
					}
				}
				// 既に別のキャラだったらスキップ.
				if (bCheck)	{ continue; }

				if (pInfo.GetCapacityNum() > 0)
				{
					FacilityBlockPos	sBottomGroundPos;
					// Drop position is one unit above the camp's block. If the map finds no ground
					// under it, nothing is made now and the next call tries again.
					Vector3		vPos	= m_pMapMng.GetBlockPoint2WorldPos(m_sBlockPos);
					vPos.y	+= 1.0f;
					if (m_pMapMng.GetCharacterFallPos(vPos, out sBottomGroundPos) == true)
					{
						CharacterType	eCharaType	= pInfo.GetCharacterType();
						GameObject		pObj		= m_pCharaMng.Create(eCharaType, "Chara");
						pCheckClass	= pObj.GetComponent<CharaBaseClass>();
						pCheckClass.Initialize(eCharaType);
						// 色を無色にしてください.
						pCheckClass.SetDefaultShader();
						pCheckClass.ChangeModelColor(m_pCharaMng.GetUnitLevel(eCharaType));
						pCheckClass.InitMapEditMode();
						pCheckClass.InitFallState(vPos, sBottomGroundPos);
						pCheckClass.InitWalkAroundState(m_sBlockPos);
						pCheckClass.SetGroupMask(1);
						pCheckClass.SetCharacterMode(CharacterMode.Player);

						m_pWalkAroundUnitList.Add(pCheckClass);
					}
				}
			}

			// Creates or destroys the max icon only when it disagrees with m_bMax.
			if (m_bMax == true && m_pMaxIcon == null)
			{
				GameObject	pObj	= (GameObject)Instantiate(Resources.Load("Prefab/UI/MaxIcon"));
				pObj.name 				= "MaxIcon";
				pObj.transform.parent	= this.transform;
				m_pMaxIcon				= pObj.gameObject;
				m_pMaxIcon.transform.localPosition	= new Vector3(0.0f, 0.0f, 0.0f);
			}
			else if (m_bMax == false && m_pMaxIcon != null)
			{
				Destroy(m_pMaxIcon);
				m_pMaxIcon	= null;
			}


			bool		bUpdateFlag	= false;
			iMax	= 0;
			if (m_pProduceUnitData != null){
				iMax	= m_pProduceUnitData.GetProductionUnitNum();
			}
			// The queue has entries: show the countdown and icon for the first entry, and move
			// finished units into the employed data.
			if (iMax > 0)
			{
				if (m_pEmpltTimeObj == null)
				{
					GameObject	pObj	= (GameObject)Instantiate(m_pMapMng.GetTimeFontObject());
					pObj.SetActive(true);
					pObj.name 				= "EmplyTime";
					pObj.transform.parent	= this.transform;
					m_pEmplyTime			= pObj.GetComponent<TextMesh>();
					m_pEmplyTime.transform.localPosition	= new Vector3(0.0f, 3.0f, -5.0f);
					m_pEmpltTimeObj			= pObj;

					m_pEmplyIconObj			= (GameObject)Instantiate(Resources.Load("Prefab/UI/FacilityIcon"));
					m_pEmplyIconObj.name 				= "EmplyIcon";
					m_pEmplyIconObj.transform.parent	= this.transform;
					m_pEmplyIconObj.transform.localPosition	= new Vector3(0.0f, 1.0f, 0.0f);
					m_pEmplyIconObj.SetActive(true);
				}


				// Remaining time of the first queued entry, measured against the game clock.
				TimeSpan	span	= m_pProduceUnitData.GetProductionUnit(0).GetCompleteTime().Subtract(GlobalVariable.Instance.GetNowTime());

				m_pEmplyTime.text	= GlobalVariable.Instance.GetTimeStr(span, GlobalVariable.Instance.IsDispTimeSecond(span));

				m_eEmplyUnitType	= m_pProduceUnitData.GetProductionUnit(0).GetCharacterType();
				// The icon is reinitialized only when the first entry's type changes. Both types
				// reset to CHR_NONE when the queue empties, so a new entry always reinitializes
				// it.
				if (m_eEmplyUnitType != m_ePrevEmplyUnitType)
				{
					m_pEmplyIconMng	= m_pEmplyIconObj.GetComponent<FacilityIcon>();
					m_pEmplyIconMng.Initalize();
					m_pEmplyIconMng.SetIcon(m_eEmplyUnitType);
					m_ePrevEmplyUnitType	= m_eEmplyUnitType;
				}

				// Pops finished entries from the front until one is still in progress or
				// _CulcProductionNum receives null; any pop marks the facility for sync.
				while (true)
				{
					if (_CulcProductionNum(m_pProduceUnitData.GetProductionUnit(0)) == true)
					{
						m_pProduceUnitData.PopUnitList();
						bUpdateFlag	= true;
					}
					else {
						break;
					}
				}

				// UIの更新.
				if (bUpdateFlag) {
					FacilityAutoUpload.Instance.AddSyncData(SYNC_DATA_TYPE.UPDATE, GetBlockPos(), this);
					MapManager.Instance.UpdateFacilityUpgradeIcon();
				}
			}
			else if (m_pEmpltTimeObj != null)
			{
				Destroy(m_pEmpltTimeObj);
				m_pEmpltTimeObj	= null;
				Destroy(m_pEmplyIconObj);
				m_pEmplyIconObj	= null;
				m_pEmplyIconMng	= null;
				m_eEmplyUnitType		= CharacterType.CHR_NONE;
				m_ePrevEmplyUnitType	= CharacterType.CHR_NONE;
			}
		}

		if (IsDead() == false)
		{
			// 活動.
			if (m_bEmergence == false){
				// Detection runs only until the first hit.
				_UpdateWatching();
			}
			// 活動.
			if (m_bEmergence == true && m_bSendStop == false)
			{
				// Counted down on each call once emergence has begun and spawning has not stopped.
				m_iUnitActiveTime--;
				// 送り出し時間になった.
				if (m_iUnitActiveTime <= 0)
				{
					if (m_pMapMng.IsBreakEventWaiting() == true){
						// Returning here skips the timer reset, so the spawn is retried on the
						// next call.
						return;
					}
					GlobalVariable.Instance.DebugOutput("GuardCamp UnitCreate! ");

					// Current entry; if it is missing or empty, nothing spawns, but the timer
					// still resets below.
					pInfo	= m_pEmployUnitData.GetEmployUnit(m_iUseEmployUnitIndex);
					// 作成対象があるか.
					if (pInfo != null && pInfo.GetCapacityNum() > 0)
					{
						FacilityBlockPos	sBottomGroundPos;
						Vector3		vPos	= m_pMapMng.GetBlockPoint2WorldPos(m_sBlockPos);
						vPos.y	+= 1.0f;
						if (m_pMapMng.GetCharacterFallPos(vPos, out sBottomGroundPos) == true)
						{
							CharacterType	eCharaType	= pInfo.GetCharacterType();
							GameObject		pObj		= m_pCharaMng.Create(eCharaType, "Enemy"+m_iUseEmployUnitNum.ToString());
							CharaBaseClass	pCheckClass	= pObj.GetComponent<CharaBaseClass>();
							pCheckClass.Initialize(eCharaType);
							// 色を無色にしてください.
							pCheckClass.SetDefaultShader();
							pCheckClass.ChangeModelColor(m_pCharaMng.GetEnemyUnitLevel(eCharaType));
							pCheckClass.InitBattleMode();
							pCheckClass.InitFallState(vPos, sBottomGroundPos);
							// Group mask 2 is the camp's own, so this camp's detection ignores the
							// units it spawns.
							pCheckClass.SetGroupMask(2);
							pCheckClass.SetCharacterMode(CharacterMode.Enemy);
							pInfo.SubCapacityNum(1);

							// ここで生成したキャラクターは敵のユニット情報からは消してしまう.
							EmploymentUnitInfo	pEmployInfo;
							List<EmploymentUnitInfo>	pEmployList	= GlobalVariable.Instance.GetEnemyInfo().pEmployUnit;
							// Removes only the first camp entry of the same type from the global
							// enemy list, one per spawned unit.
							for(int j=0;j<pEmployList.Count;j++)
							{
								pEmployInfo	= pEmployList[j];
								if (pEmployInfo == null) { continue; }
								if (!pEmployInfo.IsCamp()) { continue; }
								if (pEmployInfo.GetCharacterType() != pInfo.GetCharacterType()) { continue; }

								GlobalVariable.Instance.GetEnemyInfo().pEmployUnit.RemoveAt(j);
								break;
							}

							// 最後までいったらそのキャラクターは打ち止めにして次のキャラクターを使用する.
							if (pInfo.GetCapacityNum() == 0){
								m_iUseEmployUnitIndex++;
							}
							// 使用できるすべてのユニットを使い切った.
							if (m_iUseEmployUnitIndex >= m_pEmployUnitData.GetEmployUnitNum()) {
								m_bSendStop	= true;
							}

							m_iUseEmployUnitNum++;
						}
					}

					// Reset after every attempt, so spawns are m_iUnitActiveIntervalTime calls
					// apart.
					m_iUnitActiveTime	= m_iUnitActiveIntervalTime;
				}
			}
		}
	}

	// 生産されたユニットを受け取る.
	public void SetEmployUnit()
	{
		{
			int		iEmployLevel;
			UnitInfo				pEmployInfo;
			ProductionUnitInfo		pProductionUnitInfo;
			// Moves every queued entry's full remaining count into the employed data at once,
			// whatever its completion time. Matching types add to the existing entry, new types
			// get a UnitInfo at the current unit level, and null entries are skipped; the queue is
			// cleared afterwards.
			int		iProductionUnitCount	= m_pProduceUnitData.GetProductionUnitNum();
			for(int j=0; j<iProductionUnitCount; j++)
			{
				pProductionUnitInfo	= m_pProduceUnitData.GetProductionUnit(j);
				if (pProductionUnitInfo == null){
					continue;
				}
				iEmployLevel	= CharacterManager.Instance.GetUnitLevel(pProductionUnitInfo.GetCharacterType());

				// 配置決定ユニットデータに生産されたデータがあるか.
				bool bFindFlag	= true;
				for (int i=0; i<m_pEmployUnitData.GetEmployUnitNum(); i++)
				{
					pEmployInfo	= m_pEmployUnitData.GetEmployUnit(i);
					if (pEmployInfo.GetCharacterType() == pProductionUnitInfo.GetCharacterType())
					{
						bFindFlag	= false;
						//見つかったら数を増やしておく.
						pEmployInfo.AddCapacityNum(pProductionUnitInfo.GetCapacityNum());
						break;
					}
				}
				// 足りなかったら追加する.
				if (bFindFlag)
				{
					pEmployInfo	= new UnitInfo();
					pEmployInfo.Initialize(pProductionUnitInfo.GetCharacterType(), pProductionUnitInfo.GetCapacityNum(), iEmployLevel, false);
					m_pEmployUnitData.AddEmployUnit(pEmployInfo);
				}
			}
		}

		// 追加が終わったら生産ユニットは削除しておく.
		m_pProduceUnitData.ClearProductionUnitList();
	}

	// 生産が終わったかを判定する.
	private bool _CulcProductionNum(ProductionUnitInfo productionUnitInfo)
	{
		if (productionUnitInfo == null) { return false; }

		UnitInfo		pInfo;
		CharaInfo		pCharaInfo	= CharacterManager.Instance.GetCharaInfo(productionUnitInfo.GetCharacterType());
		int				iLevel = CharacterManager.Instance.GetUnitLevel(productionUnitInfo.GetCharacterType());
		int				iCompNum	= 0;
		double			dNow		= 0.0f;
		double			dRetCom		= 0.0f;
		// データがない.
		if (pCharaInfo == null) { return false; }

		TimeSpan		pLast;
		TimeSpan		pComm;
		DateTime		dtLast		= productionUnitInfo.GetLastUpdateTime();
		DateTime		dtNow		= GlobalVariable.Instance.GetNowTime();
		pComm	= pCharaInfo.GetLevelItem(iLevel).GetCreateTime();
		pLast	= dtNow.Subtract(dtLast);
		dNow	= pLast.TotalSeconds;
		dRetCom	= pComm.TotalSeconds;
		// Whole units finished since the last update, truncated, e.g. 150 s elapsed at 60 s per
		// unit gives 2.
		iCompNum	= (int)(dNow / dRetCom);

		if (iCompNum > 0)
		{
			// Capped at what is still queued, e.g. 2 finished with 1 left gives 1.
			int	iMakeNum	= iCompNum;
			if (iMakeNum > productionUnitInfo.GetCapacityNum()){
				iMakeNum	= productionUnitInfo.GetCapacityNum();
			}

			// 保存しておく.
			bool	bFindFlag	= true;
			// Finished units are added to the employed entry of the same type, or a new entry at
			// the current unit level is appended.
			for (int i=0; i<m_pEmployUnitData.GetEmployUnitNum(); i++)
			{
				pInfo	= m_pEmployUnitData.GetEmployUnit(i);
				if (pInfo.GetCharacterType() == productionUnitInfo.GetCharacterType())
				{
					bFindFlag	= false;
					//見つかったら数を増やしておく.
					pInfo.AddCapacityNum(iMakeNum);
					break;
				}
			}
			// 足りなかったら追加する.
			if (bFindFlag)
			{
				pInfo	= new UnitInfo();
				pInfo.Initialize(productionUnitInfo.GetCharacterType(), iMakeNum, iLevel, false);
				m_pEmployUnitData.AddEmployUnit(pInfo);
			}

			// 生産が済む.
			productionUnitInfo.SubCapacityNum(iMakeNum);

			//!	すでにカウントされた時間の計測.
			long	span_tmp	= (long)dNow - ((long)dRetCom * (long)iMakeNum);

			//生産中なら生成時刻を更新
			productionUnitInfo.SetLastUpdateTime(dtNow.Subtract(new TimeSpan(0, 0, (int)span_tmp)));

			//!	次の生産予定があったら.
			if (productionUnitInfo.GetCapacityNum() > 0)
			{
				//!	次の生成時刻を計算.
				pComm	= new TimeSpan(0);

				// The leftover seconds after the counted units (150 − 2×60 = 30 in the example)
				// move the last update time back by 30 s. The next completion becomes now plus the
				// create time minus that leftover, 60 − 30 = 30 s.
				long	comm_tmp	= (long)pCharaInfo.GetLevelItem(iLevel).GetCreateTime().TotalSeconds;

				pComm		= pComm.Add(new TimeSpan(0, 0, (int)(comm_tmp - span_tmp)));

				productionUnitInfo.SetCompleteTime(dtNow.Add(pComm));
			}

			// 保存しておく.
			FacilityAutoUpload.Instance.AddSyncUnitSaveData();
			// 施設情報もついでに.
			FacilityAutoUpload.Instance.AddSyncData(SYNC_DATA_TYPE.UPDATE, GetBlockPos(), this);

			// True only when the entry has no units left, which lets _Process pop it; partial
			// progress returns false.
			if (productionUnitInfo.GetCapacityNum() <= 0){
				return true;
			}
		}
		return false;
	}

	private void _UpdateWatching()
	{
		if (m_bActive == false){
			return;
		}

		// Post-decrement: a check runs when the counter was 0 or less. Without a hit the counter
		// is set to 30, so checks are 31 calls apart.
		if (m_iTimer-- <= 0) {
			// 硬直が終わったら検知.
			if (_IsHitCharacter() == true){
				m_bEmergence	= true;
			}
			else {
				m_iTimer	= m_iWaitkIntervalTimer;
			}
		}
	}

	//! 待機アニメーションに切り替える.
	public void ChengeAnime()
	{
		m_pAnimation.Play("Wait");
	}


	// 検知用ジャッジ.
	private bool _IsHitCharacter()
	{
		{
			int				i, x, y, iScanMax;
			CharaBaseClass	pClass;
			// A hit is a living character with a different group mask on the camp's row within
			// reach. For a camp at x=10 with sizes {3,3}, that covers x 6–9 on the left, 11–14 on
			// the right, and 10 itself.
			int		iSMax	= m_pCharaMng.GetCharaCount(CharacterType.CHR_NONE);
			for(i=0; i<iSMax; i++)
			{
				pClass	= m_pCharaMng.GetChara(CharacterType.CHR_NONE, i);
				// 生存していなかったらスキップ.
				if (pClass.IsDead()) { continue; }

				//　同じグループマスクフラグの場合はスキップ.
				if (GetGroupMask() == pClass.GetGroupMask()) { continue; }

				// 座標を取得.
				FacilityBlockPos	pos;
				pClass.CulcBlockPos(out pos);

				// 検知用.
				bool	bHitFlag	= false;
				for (y=0, iScanMax=3; y<iScanMax; y++)
				{
					if (y == 0)
					{
						if (pos.y == m_sBlockPos.y)
						{
							int		t1	= m_sBlockPos.x - 1 - m_iAttackCollisionSize[y];
							int		t2	= m_sBlockPos.x - 1;
							if (t1 <= pos.x && pos.x <= t2)
							{
								bHitFlag	= true;
								break;
							}
						}
					}
					else if (y == 1)
					{
						if (pos.y == m_sBlockPos.y)
						{
							int		t1	= m_sBlockPos.x + 1;
							int		t2	= m_sBlockPos.x + 1 + m_iAttackCollisionSize[y];
							if (t1 <= pos.x && pos.x <= t2)
							{
								bHitFlag	= true;
								break;
							}
						}
					}
					else
					{
						if (pos.y == m_sBlockPos.y && pos.x == m_sBlockPos.x)
						{
							bHitFlag	= true;
							break;
						}
					}
				}
				if (bHitFlag) { return true; }
			}
		}
		return false;
	}

	// 現在駐在しているユニットのデータを外パッケージに渡す.
	public UnitEmployData GetUnitData()
	{
		return m_pEmployUnitData;
	}
	public UnitProduceData GetUnitProduceData()
	{
		return m_pProduceUnitData;
	}

	// 駐在可能数の取得.
	public NumberInfo GetEmployNum()
	{
		return m_iEmployNum;
	}

	// MAXアイコンの更新.
	public override void UpdateMaxIcon()
	{
		int		i, iLoop, iMaxNum, iNum;
		UnitInfo	pInfo;
		CharaInfo	pCharaInfo;
		FacilityItem		pFacilityItem	= FacilityItemManager.Instance.GetItem(FacilityType.GuardCamp);
		FacilityLevelInfo	pLevelInfo		= FacilityItemManager.Instance.GetLevelInfo(pFacilityItem.GetItemID());
		FacilityLevelItem	pLevelItem		= pLevelInfo.GetItem(GetLevel());

		iMaxNum	= 0;
		// The limit is the level's parameter A, and each employed unit counts by its recast size.
		// For example, 3 units of size 2 plus 1 of size 4 make 10, so a limit of 10 sets m_bMax.
		iLoop	= pLevelItem.GetPramA();
		{
			int		iSamonMax	= m_pEmployUnitData.GetEmployUnitNum();
			for(i=0; i<iSamonMax; i++)
			{
				pInfo		= m_pEmployUnitData.GetEmployUnit(i);
				pCharaInfo	= CharacterManager.Instance.GetCharaInfo(pInfo.GetCharacterType());

				iMaxNum	+= pInfo.GetCapacityNum() * pCharaInfo.GetRecastSize();
			}
		}

		iNum	= iMaxNum;
		m_bMax	= ((iLoop <= iNum) ? true : false );
	}

	// USE_BATTLE,バトル開始時からキャラクターを表示しておく.
	// (殲滅型バトルで追加要請として呼び出される前の)、呼ばれ状態を生成.
	public override void InuOnBattleStartMessage()
	{
		// Enables detection in _UpdateWatching; until this is called, the camp never scans.
		m_bActive	= true;
	}

	// マップエディット中に出しているキャラクターを取得する.
	public List<CharaBaseClass>	GetWalkAroundUnitList()
	{
		return m_pWalkAroundUnitList;
	}
	// マップエディット中に出しているキャラクターをリセットする.
	public void ResetWalkAroundUnitList()
	{
		{
			int				iMax	= m_pWalkAroundUnitList.Count;
			CharaBaseClass	pClass;
			for (int i=0; i<iMax; i++)
			{
				pClass	= m_pWalkAroundUnitList[i];
				if (pClass != null) {
					// Each display character is released through the manager before the list is
					// cleared.
					m_pCharaMng.ReleaseCharacter(pClass);
				}
			}
		}

		m_pWalkAroundUnitList.Clear();
	}
	// マップエディット中に出しているキャラクターのレベルだけリセットする.
	public void ResetWalkAroundUnitListLevel()
	{
		{
			int				iMax	= m_pWalkAroundUnitList.Count;
			int				iLevel;
			CharaBaseClass	pClass;
			for (int i=0; i<iMax; i++)
			{
				pClass	= m_pWalkAroundUnitList[i];
				if (pClass != null) {
					// Recolors each display character to its type's current unit level without
					// spawning it again.
					iLevel	= m_pCharaMng.GetUnitLevel(pClass.GetCharaType());
					pClass.ChangeModelColor(iLevel);
				}
			}
		}
	}

}
