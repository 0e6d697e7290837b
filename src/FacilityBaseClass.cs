/*
 * Common base behaviour for a map facility: it loads and saves its state as JSON, builds
 * per-facility HP bars, ZOC tiles, timers and name plates, and runs a per-frame update through
 * Process. Set-up goes Initialize, then _initFacilityBase, then InitConstructior or
 * InitFromJsonString, which both end in _ConstructorInit. That last step settles the starting HP,
 * a broken model, a build timer, or a finished upgrade. While running, _Update counts down the
 * build timer and finishes the build through CloseCompleteDate. It also swaps a destroyed facility
 * for a broken model once, and in the editor restores it when its recovery time passes.
 * m_iMakingFlag and m_completeDate together carry the build state between these steps: 0 means
 * nothing is building, 1 an upgrade and 2 a new build.
 */
using System;
using UnityEngine;
using LitJson;

/// <summary>
/// Subclasses fill in the empty virtual hooks (_Initialize, _InitBattleMode, _DeadInit, _Process
/// and others), while this class keeps the shared timer, HP, ZOC, stun and resource logic that
/// calls them.
/// </summary>
public class FacilityBaseClass : CollisionBaseClass
{
	//****************************************************
	//フィールド

	protected FactorySceneType m_eSceneType;

	/// <summary>
	/// Model root that is rotated by SetRotation and hidden when the facility dies; SetBlackColor
	/// falls back to it when there is no panel object.
	/// </summary>
	protected GameObject m_pRootObj;
	protected GameObject m_pPanelObject;
	
	/// <summary>
	/// Set by AllStop and by the stun logic; SetStun turns it on and _UpdateStun turns it off when
	/// the stun runs out.
	/// </summary>
	protected bool m_bAllStop;
	protected bool m_bBattleStart;

	protected MapManager m_pMapMng;
	protected EffectManager m_pEffMng;

	protected Collider m_pCollider;

	protected Animation m_pAnimation;

	[SerializeField]
	protected FacilityType m_eFacilityType;

	/// <summary>
	/// Separate from m_eFacilityType and only read or written through GetBlockType and
	/// SetBlockType.
	/// </summary>
	protected FacilityType m_eFacilityBlockType;

	[SerializeField]
	protected int m_iBlockSize;

	/// <summary>
	/// Number of extra ZOC tiles on each side; the ZOC row spans m_iBlockSize + 2 * m_iZocSize
	/// tiles.
	/// </summary>
	protected int m_iZocSize;

	protected FacilityDirection m_eDirection;

	/// <summary>
	/// Parent of the ZOC tiles, or null for blocks and traps; its local y is 0 when shown and -700
	/// when hidden.
	/// </summary>
	protected GameObject m_pZocModel;

	//****************************************************
	//プロパティ

	protected GameObject m_pBlockenModel;

	/// <summary>
	/// Raised either by inuOnRecoveryFacility or by the recovery time passing, and consumed by the
	/// next edit-mode _Update that rebuilds the facility.
	/// </summary>
	protected bool m_bRecoveryFlag;
	protected DateTime m_tRecoveryTime;
	protected OperationMenuMode m_eMenuMode;

	/// <summary>
	/// 0 when nothing is being built, 1 for a level upgrade and 2 for a new building; on
	/// completion, only 1 adds a level.
	/// </summary>
	protected int   m_iMakingFlag;

	/// <summary>
	/// Build finish time; while the current time is before it, IsCompleteData is false. The default
	/// DateTime.MinValue counts as complete.
	/// </summary>
	protected DateTime m_completeDate;

	protected TextMesh m_completeDateText;
	protected GameObject m_completeDateTextWindow;

	/// <summary>
	/// Scaffold prefab shown during construction for non-block facilities, chosen by block size and
	/// removed in CloseCompleteDate.
	/// </summary>
	protected GameObject m_pConstructionObj;

	protected HpBarClass m_pHpBarClass;

	protected bool m_bBoost;
	protected DateTime m_tBoostEndTime;

	protected bool m_bTrapUse;
	

	private TextMesh m_pNamePlate;
	private TextMesh m_pLevelPlate;
	private TextMesh m_pHpPlate;
	private TextMesh m_pAttackPlate;

	private GameObject m_pNamePlateObj;
	private GameObject m_pLevelPlateObj;
	private GameObject m_pHpPlateObj;
	private GameObject m_pAttackPlateObj;

	/// <summary>
	/// Counts down once per Process call while m_bStunMode is set.
	/// </summary>
	private int m_iStunFrame = 0;
	private bool m_bStunMode = false;
	private EffectBaseClass m_pStunEffect;

	private GameObject m_pUpgradeIconObj;

	private FacilityBlockPos m_sOldBlockPos;

	//*********************************************

	//コンストラクタの内容
	protected void _ConstructorInit(SceneMode eMode, DateTime nowTime)
	{
		// Cached first, because IsTrapObject and the dead-state branch below look up types through
		// the map manager.
		m_pMapMng = MapManager.Instance;

		// The map viewer starts with 1 HP, so unless the trap branch resets it, the facility takes
		// the non-dead branch below.
		if (eMode == SceneMode.MapViewer)
		{
			SetHitPoint(1);
		}
		// Traps take their HP from the level table for their current level rather than from the
		// loaded save.
		if (IsTrapObject())
		{
			//ダメージの設定
			FacilityItem sItemData = FacilityItemManager.Instance.GetItem(GetFacilityType());
			FacilityLevelInfo sInfo = FacilityItemManager.Instance.GetLevelInfo(sItemData.GetItemID());
			FacilityLevelItem sLvItem = sInfo.GetItem(GetLevel());
			SetHitPoint(sLvItem.GetHP());
		}

		//死亡状態から初期化されるバグの対策
		if (GetHitPoint() <= 0)
		{
			DebugLog.Log("_ConstructorInit FacilityName " + GetFacilityType().ToString()); //仮コード。調査のため

			// Marks the one-time death set-up as done, so that _Update does not play the break
			// effect and sound again for a facility that loads already dead.
			m_bIsDeadInit = true;
			if (m_pRenderer != null)
			{
				for (int i = 0; i < m_pRenderer.Count; i++)
				{
					m_pRenderer[i].enabled = false;
				}
			}
			if (m_pCollider != null)
			{
				m_pCollider.enabled = false;
			}
			if (m_pRootObj != null)
			{
				m_pRootObj.SetActive(false);
			}
			if (m_pHpBarClass != null)
			{
				m_pHpBarClass.DispOff();
			}
			// Removes this facility's row from the map's ZOC table while it is dead.
			m_pMapMng.UpdateZocTable(m_sBlockPos.y, false);
			if (m_pZocModel != null)
			{
				m_pZocModel.SetActive(false);
			}

			m_bIsDeadInit = true;
			RemoveCollision();
			// Picks the broken model by footprint: sizes 1, 2 and 3 map to the one-, two- and
			// three-block broken types, and any other size keeps the one-block type.
			FacilityType eCreateType = FacilityType.BlokenOne;
			if (GetBlockSize() == 1)
			{
				eCreateType = FacilityType.BlokenOne;
			}
			else if (GetBlockSize() == 2)
			{
				eCreateType = FacilityType.BlokenTow;
			}
			else if (GetBlockSize() == 3)
			{
				eCreateType = FacilityType.BlokenThree;
			}
			// Traps and obstacles get no broken model, so IsBrokenMode stays false for them.
			if( m_pMapMng.IsFacilityTrapType(GetFacilityType()) == false
			  && m_pMapMng.IsFacilityObstacleType(GetFacilityType()) == false)
			{
				m_pBlockenModel = m_pMapMng.CreateFacility(0, 0, eCreateType, 0, true);
				m_pBlockenModel.name = "blockenModel";
				m_pBlockenModel.transform.parent = gameObject.transform;
				m_pBlockenModel.transform.localPosition = new Vector3(0, 0, 0);
			}


			// In the editor a dead-loaded facility is given a 300-HP pool and a recovery time 10
			// seconds from now; _Update restores it when that time passes.
			if (m_eSceneType == FactorySceneType.Edit)
			{
				m_iHitPoint.SetMaxValue(300);
				m_iHitPoint.SetValue(300);
				m_tRecoveryTime = GlobalVariable.Instance.GetNowTime().Add(new System.TimeSpan(0, 0, 10));
			}

		}
		else
		{
			// A live facility always starts at full HP, whatever HP the save held.
			SetHitPoint(GetMaxHitPoint());

			// Pump production is worked out up to nowTime only in battle and in the full map
			// editor.
			if (eMode == SceneMode.Battle || eMode == SceneMode.MapFullEditor)
			{
				CulcCollectPompValue(nowTime);
			}
		}

		// Under construction: the timer text and scaffold are rebuilt, and flag 2 (new build) is
		// passed as the bNewObject argument.
		if (IsCompleteData() == false)
		{
			//時間表示
			_CreateDispTimer(m_iMakingFlag == 2 ? true : false);
		}
		else if (m_iMakingFlag != 0)
		{
			//替わり
			if (m_iMakingFlag == 1)
			{
				// The build finished while the game was not running: an upgrade (flag 1) gains its
				// level here, then experience for the resulting level is added once. After that,
				// the flag is cleared so the award does not repeat.
				AddLevel();
			}
			// CheckFacilityType maps right-hand variants to their left or start type, so both
			// share one item entry.
			FacilityItem sItemData = FacilityItemManager.Instance.GetItem(CheckFacilityType(GetFacilityType()));
			GlobalVariable.Instance.AddPlayerExp(sItemData.GetExp(GetLevel()));

			m_iMakingFlag = 0;
			GameObject pObj = GameObject.Find("MapEditorProcObj");
			if (pObj)
			{
				MapEditorProc script = pObj.GetComponent<MapEditorProc>();
				if (script != null)
				{
					script.UpdateFacility(this, true, true);
					// Finishing a Fortress also refreshes the map's upgrade icons and the monument
					// maximums, because other facilities' upgrade rules read the Fortress level.
					if (GetFacilityType() == FacilityType.Fortress)
					{
						//ブレイブポイント数が
						script.SetTimeUpMessage(true);
						m_pMapMng.UpdateFacilityUpgradeIcon();

						GlobalVariable.Instance.MonumentInfoMaxUpdate();
					}
				}
			}
		}
		//死亡状態から初期化されるバグの対策
		SetInitAnimation();
	}

	/// <summary>
	/// Serialises the fields that LoadFromJsonString reads back; the completion time is stored as
	/// the string form of DateTime.ToBinary, so it round-trips exactly through Int64.Parse and
	/// FromBinary.
	/// </summary>
	public virtual string ToJsonString()
	{
		FacilityBaseSaveData data = new FacilityBaseSaveData();

		data.Ver = 1;

		data.Hp = m_iHitPoint.GetValue();
		data.Lv = m_iLevel;
		data.Type = (int)m_eFacilityType;

		data.Date = m_completeDate.ToBinary().ToString();

		data.Make = m_iMakingFlag;
		

		string sJsonData = JsonMapper.ToJson(data);

		return sJsonData;
	}


	//読み込んだJos情報からデータを反映させる
	public virtual void LoadFromJsonString(string data)
	{
		// Only version 1 data is applied; any other Ver value leaves every field unchanged.
		FacilityBaseSaveData dataBase = JsonMapper.ToObject<FacilityBaseSaveData>(data);

		if (dataBase.Ver == 1)
		{
			SetLevel(dataBase.Lv);
			SetHitPoint(dataBase.Hp);
			SetFacilityType((FacilityType)dataBase.Type);
			m_completeDate = DateTime.FromBinary(Int64.Parse(dataBase.Date));
			m_iMakingFlag = dataBase.Make;
		}

	}


	//データ転送処理
	public void DataTransfer(FacilityBaseClass pSrcData)
	{
		
		//読み込みjson情報による復元
		LoadFromJsonString(pSrcData.ToJsonString());

		_DataTransfer(pSrcData);

		// Same finishing rule as in _ConstructorInit, except that a finished build only clears the
		// flag here and awards no level or experience.
		if (!IsCompleteData())
		{
			_CreateDispTimer(m_iMakingFlag == 2 ? true : false);
		}
		else if (m_iMakingFlag != 0)
		{
			ResetMakingFlag();
		}

	}

	public virtual void _DataTransfer(FacilityBaseClass pSrcData)
	{

	}


	public void ResetMakingFlag()
	{
		m_iMakingFlag = 0;
	}
	public int GetMakingFlag()
	{
		return m_iMakingFlag;
	}

	//読み込みjson情報による構築
	public void InitFromJsonString(SceneMode eMode, string data, DateTime nowTime)
	{
		// Loading comes first so that _ConstructorInit sees the saved HP, level, completion date
		// and making flag.
		LoadFromJsonString(data);
		_ConstructorInit(eMode, nowTime);
	}

	//通常の構築
	public void InitConstructior(SceneMode eMode, DateTime nowTime)
	{
		
		_ConstructorInit(eMode, nowTime);

	}

	/// <summary>
	/// Sets the type and level, runs the subclass hook, then switches the renderers to shared
	/// materials.
	/// </summary>
	public void Initialize(FacilityType eType, int iLevel)
	{
		m_pMapMng = MapManager.Instance;

		SetFacilityType(eType);
		SetLevel(iLevel);
		_Initialize();
		_SetMaterial();
	}

	virtual protected void _Initialize()
	{
	}
	//--------------------------

	public virtual void InitFacility()
	{
	}
	public virtual void StartFacility()
	{
	}


	//-----------------------------------------------------------------------------

	private void _SetMaterial()
	{
		// Each renderer's material is swapped for one shared by name through the texture manager.
		// The first facility to use a name registers a clone, and later facilities reuse that
		// clone.
		TextureManager pTexMng = m_pMapMng.GetTextureManager();
		if (m_pRenderer != null)
		{
			Material pMaterial;
			for (int i = 0; i < m_pRenderer.Count; i++)
			{
				pMaterial = pTexMng.GetMaterial(m_pRenderer[i].material.name);
				if (pMaterial == null)
				{
					pMaterial = pTexMng.AddMaterial(m_pRenderer[i].material.name, (Material)Instantiate(m_pRenderer[i].material));
				}
				m_pRenderer[i].material = pMaterial;
			}
		}

	}

	protected void _initFacilityBase()
	{
		// Re-applies the current level through SetLevel, whose effects are defined in the base
		// class.
		SetLevel(m_iLevel);
		SetObjType(ObjType.Facility);

		m_pMapMng = MapManager.Instance;
		m_pEffMng = EffectManager.Instance;

		// Blocks and self-removing obstacles get no HP bar; _Update returns early for exactly
		// these types, before it touches m_pHpBarClass.
		if (!IsBlockObject() && !IsRemovalObstacleObject())
		{
			// The bar sits 5 units above the model top, offset left by 2.155.
			Vector3 vLocalPosition = new Vector3(-2.155f, GetModelSize().y + 5f, 0f);
			GameObject pObj = (GameObject)Instantiate(GlobalVariable.Instance.GetHpBarObject());
			pObj.SetActive(true);
			pObj.name = "HpBar";
			pObj.transform.parent = transform;
			m_pHpBarClass = (HpBarClass)pObj.GetComponent("HpBarClass");
			m_pHpBarClass.Initialize(m_iHitPoint);
			m_pHpBarClass.SetParentFacility(this);
			m_pHpBarClass.SetPosition(vLocalPosition);
			m_pHpBarClass.SetRotation(new Vector3(0, 360, 0));
		}

		m_pZocModel = null;
		
		// Blocks and traps get no ZOC tiles, so m_pZocModel stays null for them and ChangeZocType
		// and the ZOC display messages do nothing.
		if (!IsBlockObject() && !IsTrapObject())
		{
			int i;
			GameObject pZocObject;
			float fBlockSize = m_pMapMng.GetBlockWidth();
			m_pZocModel = new GameObject("ZocModel");
			m_pZocModel.transform.parent = transform;
			
			// 位置調整
			m_pZocModel.transform.localPosition = new Vector3(0, -700f, -5f);

			int iBlockPos;
			// Example: block size 2 and ZOC size 1 give 4 tiles; fPosX starts at -(4*w)/2 + w/2 =
			// -1.5w, and the tiles are placed at -1.5w, -0.5w, 0.5w and 1.5w, centred on the
			// facility.
			iBlockPos = m_iBlockSize + m_iZocSize * 2;

			float fSX = fBlockSize * 0.5f; ;
			float fPosX = -(iBlockPos * fBlockSize) * 0.5f + fSX;
			for (i = 0; i < iBlockPos; i++)
			{
				pZocObject = (GameObject)Instantiate(GlobalVariable.Instance.GetZocObject());
				pZocObject.SetActive(true);
				// Two-digit names ("00", "01", and so on) are what ChangeZocType uses with
				// FindChild to reach each tile.
				pZocObject.name = i.ToString("d2");
				pZocObject.transform.parent = m_pZocModel.transform;
				pZocObject.transform.localPosition = new Vector3(fPosX, 0, 0);

				fPosX += fBlockSize;
			}

		}

		//施設＋Lvアイコン
		if (m_pUpgradeIconObj == null)
		{
			GameObject pObj = GameObject.Find("MapEditorProcObj");
			if (pObj)
			{
				MapEditorProc script = pObj.GetComponent<MapEditorProc>();
				if (script != null)
				{
					m_pUpgradeIconObj = (GameObject)Instantiate(script.GetFacilityUpgradeIcon());
					m_pUpgradeIconObj.SetActive(false);
					m_pUpgradeIconObj.name = "UpgradeIcon";
					m_pUpgradeIconObj.transform.parent = transform;
				}
			}
		}
		if (m_pUpgradeIconObj != null)
		{
			Vector3 vPos = new Vector3(0, 6, -10);

			// The icon's x offset grows with footprint: 2 for one block, 3.5 for two, and 6 for
			// any other size.
			if (GetBlockSize() == 1)
			{
				vPos.x = 2;
			}
			else if (GetBlockSize() == 2)
			{
				vPos.x = 3.5f;
			}
			else
			{
				vPos.x = 6;
			}

			m_pUpgradeIconObj.transform.localPosition = vPos;
		}


		m_bAllStop = false;
		m_bBattleStart = false;

		//死亡状態から初期化されるバグの対策
		SetInitAnimation();
	}

	public void AllStop(bool bVal)
	{
		m_bAllStop = bVal;
	}

	public bool IsAllStop()
	{
		return m_bAllStop;
	}


	public void BattleStart(bool bVal)
	{
		m_bBattleStart = bVal;
	}

	/// <summary>
	/// Hook for subclasses to write their attack zone into the ZOC table passed by reference; the
	/// base does nothing.
	/// </summary>
	public virtual void CreateAttackZoneZoc(ref int[,] zocOutTable)
	{
	}

	public virtual void ReleaseAttackZoneZoc()
	{
	}

	/// <summary>
	/// Select mode raises the tiles to y 0 and tints them translucent cyan; otherwise they go back
	/// to y -700 with a fully transparent colour. Each tile is looked up by the same two-digit name
	/// set in _initFacilityBase.
	/// </summary>
	public void ChangeZocType(bool bSelectMode)
	{
		if (m_pZocModel == null)
		{
			return;
		}

		int i;
		int iBlockPos;
		iBlockPos = m_iBlockSize + m_iZocSize * 2;
		Transform pTransform;
		if (bSelectMode)
		{
			m_pZocModel.transform.localPosition = new Vector3(0, 0, 1);
			for (i = 0; i < iBlockPos; i++)
			{
				pTransform = m_pZocModel.transform.FindChild(i.ToString("d2"));
				pTransform.FindChild("block00_01").GetComponent<MeshRenderer>().renderer.material.color = new Color(0, 1, 1, 0.3125f);
			}
		}
		else
		{
			m_pZocModel.transform.localPosition = new Vector3(0, -700f, -1);
			for (i = 0; i < iBlockPos; i++)
			{
				pTransform = m_pZocModel.transform.FindChild(i.ToString("d2"));
				pTransform.FindChild("block00_01").GetComponent<MeshRenderer>().renderer.material.color = new Color(1, 0, 0, 0f);
			}
		}

	}


	/// <summary>
	/// Restores the default shader and opaque white tint on every renderer, undoing the shop and
	/// information looks.
	/// </summary>
	public void	SetDefaultShader()
	{
		if (m_pRenderer != null)
		{
			for (int i = 0; i < m_pRenderer.Count; i++)
			{
				m_pRenderer[i].material.shader = m_pMapMng.GetDefaultShader();
				m_pRenderer[i].material.color = new Color(1f, 1f, 1f, 1.0f);
			}
		}
	}

	//エディット モードではマウスでのプレハブ移動が可能
	public void InitEditMode()
	{
		m_eSceneType = FactorySceneType.Edit;

		if (m_pRenderer != null)
		{
			for (int i = 0; i < m_pRenderer.Count; i++)
			{
				m_pRenderer[i].material.shader = m_pMapMng.GetDefaultShader();
				m_pRenderer[i].material.color = new Color(1f, 1f, 1f, 1.0f);
			}
		}
		_InitEditMode();
	}

	virtual protected void _InitEditMode()
	{

	}

	public void InitViewerMode()
	{
		m_eSceneType = FactorySceneType.Viewer;

		if (m_pRenderer != null)
		{
			for (int i = 0; i < m_pRenderer.Count; i++)
			{
				m_pRenderer[i].material.shader = m_pMapMng.GetDefaultShader();
				m_pRenderer[i].material.color = new Color(1f, 1f, 1f, 1.0f);
			}
		}
		_InitEditMode();
	}

	/// <summary>
	/// Sets the scene type to Shop without changing the shader, unlike InitShopMode.
	/// </summary>
	public void InitEditWaitingMode()
	{
		m_eSceneType = FactorySceneType.Shop;

		_InitEditWaitingMode();

	}

	virtual protected void _InitEditWaitingMode()
	{

	}

	/// <summary>
	/// Uses the information shader with a white colour of alpha 0.
	/// </summary>
	public void InitShopMode()
	{
		m_eSceneType = FactorySceneType.Shop;

		if (m_pRenderer != null)
		{
			for (int i = 0; i < m_pRenderer.Count; i++)
			{
				m_pRenderer[i].material.shader = m_pMapMng.GetInfomationShader();
				m_pRenderer[i].material.color = new Color(1f, 1f, 1f, 0f);
			}
		}
		_InitShopMode();

	}

	virtual protected void _InitShopMode()
	{

	}
	
	/// <summary>
	/// Uses the information shader with colour (0,0,0,0).
	/// </summary>
	public void InitInfomationMode()
	{
		m_eSceneType = FactorySceneType.Infomation;

		if (m_pRenderer != null)
		{
			for (int i = 0; i < m_pRenderer.Count; i++)
			{
				m_pRenderer[i].material.shader = m_pMapMng.GetInfomationShader();
				m_pRenderer[i].material.color = new Color(0, 0, 0, 0);
			}
		}
		_InitInfomationMode();

	}

	virtual protected void _InitInfomationMode()
	{

	}

	public void SetBattleMode()
	{
		//ブロックを戻すボタンを押したときのバグです
		if(m_eFacilityType == FacilityType.FacilityStart
			|| m_eFacilityType == FacilityType.StaircaseR
			|| m_eFacilityType == FacilityType.Block)
		{
			m_pCollider.enabled = false;
		}

		// Setting the scene type to Battle also stops the edit-mode recovery code in _Update from
		// running.
		m_eSceneType = FactorySceneType.Battle;

		if (m_pHpBarClass != null)
		{
			HpBarColor eType = HpBarColor.Blue;
			if (m_eSceneType == FactorySceneType.Battle)
			{
				eType = HpBarColor.Green;
			}
			m_pHpBarClass.ChangeColor(eType);
		}

		// Unlike the other mode setters, this loop has no null check, so m_pRenderer must be set
		// before battle mode starts.
		for (int i = 0; i < m_pRenderer.Count; i++)
		{
			m_pRenderer[i].material.shader = m_pMapMng.GetDefaultShader();
			m_pRenderer[i].material.color = new Color(1f, 1f, 1f, 1.0f);
		}

		_InitBattleMode();
	}

	virtual protected void _InitBattleMode()
	{

	}

	public void SetCollider(bool bVal)
	{
		m_pCollider.enabled = bVal;
	}

	// 生成時間を初期化する
	public virtual bool InitCreateTime(DateTime tTime)
	{
		// 継承してね
		return false;
	}

	/// <summary>
	/// Sets the finish time and build kind, then either starts the timer (returning true) or, if
	/// tTime is already past, finishes at once (returning false). In that case only an upgrade
	/// earns a level and experience, because CloseCompleteDate receives !bNewObject.
	/// </summary>
	public bool SetUpgradeTime(DateTime tTime, bool bNewObject)
	{
		InitCreateTime(tTime);
		SetCompleteDate(tTime);
		m_iMakingFlag = 1;
		if (bNewObject)
		{
			m_iMakingFlag = 2;
		}

		if (IsCompleteData() == false)
		{
			_CreateDispTimer(bNewObject);
			return true;
		}

		CloseCompleteDate(!bNewObject);

		m_iMakingFlag = 0;
		return false;
	}

	protected void _CreateDispTimer(bool bNewObject)
	{
		if (m_completeDateText == null)
		{
			// Labels are staggered by column to limit overlap: x = 4 gives 6 + 1.5 * (4 % 3) =
			// 7.5, and x = 3 gives 6.
			float fLocalPosY = 6f + (1.5f * (GetBlockPos().x % 3));
			GameObject pObj = (GameObject)Instantiate(m_pMapMng.GetTimeFontObject());
			pObj.SetActive(true);
			pObj.name = "Time";
			pObj.transform.parent = transform;
			m_completeDateText = pObj.GetComponent<TextMesh>();
			m_completeDateText.text = GetCompleteDateString();
			m_completeDateText.transform.localPosition = new Vector3(0f, fLocalPosY, -5f);
			m_completeDateTextWindow = pObj;

			// For blocks, the text sits at the facility's origin instead of above it.
			if (IsBlockObject())
			{
				m_completeDateText.transform.localPosition = new Vector3(0f, 0, 0f);
			}

			// Sets the making flag here too, so callers such as DataTransfer that only rebuild the
			// display still record the build kind.
			m_iMakingFlag = 1;
			if (bNewObject)
			{
				m_iMakingFlag = 2;
			}
		}

		if (!IsBlockObject() && m_pConstructionObj == null)
		{
			// The scaffold prefab path ends in the two-digit block size, for example "_02" for a
			// two-block facility.
			m_pConstructionObj = (GameObject)Instantiate(GlobalVariable.ResourceLoad("Prefab/facilities/bdg_Construction_" + m_iBlockSize.ToString("d2")));
			m_pConstructionObj.name = "Construction";
			m_pConstructionObj.transform.parent = transform;
			m_pConstructionObj.transform.localPosition = new Vector3(0, 0, -2);
		}

	}

	/// <summary>
	/// Removes only the timer text; the scaffold stays. Only in Edit mode is the making flag
	/// cleared as well.
	/// </summary>
	public void DeleteDispTimerText()
	{
		if (m_completeDateText != null)
		{
			Destroy(m_completeDateText);
			Destroy(m_completeDateTextWindow);
		}
		m_completeDateText = null;
		m_completeDateTextWindow = null;

		if (m_eSceneType == FactorySceneType.Edit)
		{
			m_iMakingFlag = 0;
		}

	}

	/// <summary>
	/// 向きを設定
	/// </summary>
	/// <param name="rot"></param>
	public override void SetRotation(Vector3 rot)
	{
		if (m_pRootObj != null)
		{
			m_pRootObj.transform.localRotation = Quaternion.Euler(rot);
		}
	}

	/// <summary>
	/// 向きを取得
	/// </summary>
	public FacilityDirection GetDirection()
	{
		return m_eDirection;
	}
	/// <summary>
	/// 向きを設定
	/// </summary>
	/// <param name="eDir"></param>
	public void SetDirection(FacilityDirection eDir)
	{
		m_eDirection = eDir;

		// Left faces the model at 0 degrees of Y rotation; Right and Both turn it by 180. Any
		// other direction is stored without changing the rotation.
		switch (m_eDirection)
		{
			case FacilityDirection.Left:
				SetRotation(new Vector3(0, 0, 0));
				break;
			case FacilityDirection.Both:
			case FacilityDirection.Right:
				SetRotation(new Vector3(0, 180, 0));
				break;
		}
	}

	/// <summary>
	/// ブロックサイズを取得
	/// </summary>
	public int GetBlockSize()
	{
		return m_iBlockSize;
	}
	/// <summary>
	/// ブロックサイズを設定
	/// </summary>
	/// <param name="iVal"></param>
	public void SetBlockSize(int iVal)
	{
		m_iBlockSize = iVal;
	}

	/// <summary>
	/// ZOCサイズを取得
	/// </summary>
	public int GetZocSize()
	{
		return m_iZocSize;
	}
	/// <summary>
	/// ZOCサイズを設定
	/// </summary>
	/// <param name="iVal"></param>
	public void SetZocSize(int iVal)
	{
		m_iZocSize = iVal;
	}

	/// <summary>
	/// 施設種別の取得
	/// </summary>
	public FacilityType GetFacilityType()
	{
		return m_eFacilityType;
	}
	/// <summary>
	/// 施設種別の設定
	/// </summary>
	/// <param name="eType"></param>
	public void SetFacilityType(FacilityType eType)
	{
		m_eFacilityType = eType;
	}

	/// <summary>
	/// Right-hand variants share item data with their left or start counterparts: StaircaseR maps
	/// to FacilityStart and Wall_R to Wall_L, and any other type is returned unchanged.
	/// </summary>
	public FacilityType CheckFacilityType(FacilityType eType)
	{
		if (eType == FacilityType.StaircaseR)
		{
			eType = FacilityType.FacilityStart;
		}
		else if (eType == FacilityType.Wall_R)
		{
			eType = FacilityType.Wall_L;
		}

		return eType;
	}

	/// <summary>
	/// 施設ブロック種別の取得
	/// </summary>
	public FacilityType GetBlockType()
	{
		return m_eFacilityBlockType;
	}
	/// <summary>
	/// 施設ブロック種別の設定
	/// </summary>
	/// <param name="eType"></param>
	public void SetBlockType(FacilityType eType)
	{
		m_eFacilityBlockType = eType;
	}


	/// <summary>
	/// 施設データがブロック系かを判定出来る
	/// </summary>
	public bool IsBlockObject()
	{
		return m_pMapMng.IsBlockType(m_eFacilityType);
	}

	/// <summary>
	/// 施設データが城壁系かを判定出来る
	/// </summary>
	public bool IsWallObject()
	{
		return m_pMapMng.IsFacilityWallType(m_eFacilityType);
	}

	/// <summary>
	/// 施設データがトラップ系かを判定出来る
	/// </summary>
	public bool IsTrapObject()
	{
		return m_pMapMng.IsFacilityTrapType(m_eFacilityType);
	}

	/// <summary>
	/// 施設データが障害物系かを判定出来る
	/// </summary>
	public bool IsObstacleObject()
	{
		return m_pMapMng.IsFacilityObstacleType(m_eFacilityType);
	}
	/// <summary>
	/// 施設データが障害物系(自動消化)かを判定出来る
	/// </summary>
	public bool IsRemovalObstacleObject()
	{
		return m_pMapMng.IsRemovalObstacleType(m_eFacilityType);
	}

	/// <summary>
	/// 施設データがモニュメント系かを判定出来る
	/// </summary>
	public bool IsMonumentObject()
	{
		return m_pMapMng.IsMonument(m_eFacilityType);
	}

	/// <summary>
	/// 施設データが特殊飾り系 かを判定出来る
	/// </summary>
	/// <returns></returns>
	public bool IsSpDecoObject()
	{
		return m_pMapMng.IsSpDeco(m_eFacilityType);
	}

	////************************************************


	/// <summary>
	/// 施設データの完成date
	/// </summary>
	public DateTime GetCompleteDate()
	{
		return m_completeDate;
	}
	/// <summary>
	/// 施設データの完成 時間のセット
	/// </summary>
	/// <param name="compTime">施設データの完成 時間</param>
	public void SetCompleteDate(DateTime compTime)
	{
		m_completeDate = compTime;
	}

	/// <summary>
	/// 完成までの残り時間文字列を取得
	/// </summary>
	public string GetCompleteDateString()
	{
		// The remaining time is negative once the finish time has passed.
		TimeSpan nokoriTime = m_completeDate.Subtract(GlobalVariable.Instance.GetNowTime());
		return GetDateString(nokoriTime);
	}

	public string GetDateString(TimeSpan dateTime)
	{
		// Whether seconds are shown is decided from the span itself.
		return GlobalVariable.Instance.GetTimeStr(dateTime, GlobalVariable.Instance.IsDispTimeSecond(dateTime), false, false, false, false);
	}

	public string GetDateString(DateTime dateTime)
	{
		// Hours are dropped when the hour is 0; for example, 00:05:30 is shown as "05:30".
		string timeString = "HH:mm:ss";
		if (dateTime.Hour == 0)
		{
			timeString = "mm:ss";
		}
		return dateTime.ToString(timeString);
	}

	/// <summary>
	/// 建築完了しているかを判定（時間確認のみ）
	/// </summary>
	public bool IsCompleteData()
	{
		DateTime now = GlobalVariable.Instance.GetNowTime();
		if (now >= m_completeDate)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// 建築完了しているかを判定
	/// </summary>
	public bool IsConstruction()
	{
		return IsCompleteData();
	}

	/// <summary>
	/// 黒色判定の色をゲットする
	/// </summary>
	public float GetBlackColor()
	{
		return 1.0f;
	}

	/// <summary>
	/// 黒色判定の色を施設カラーにセットする
	/// </summary>
	public virtual void SetBlackColor(float fVal)
	{
		// パネルがあるならオブジェクトを変更する
		GameObject pTargetObject = m_pPanelObject != null ? m_pPanelObject : m_pRootObj;

		int i;

		Color32 c = new Color32(255, 210, 210, (byte)(255.0f * fVal));

		MeshFilter[] mfs = pTargetObject.GetComponentsInChildren<MeshFilter>();
		for (i = 0; i < mfs.Length; i++)
		{
			// Reading .mesh gives each filter its own mesh instance, so writing colors32 changes
			// only this object's copy.
			Vector3[] vertices = mfs[i].mesh.vertices;
			Color32[] col = new Color32[vertices.Length];
			for (int n = 0; n < vertices.Length; n++)
			{
				col[n] = c;
			}
			mfs[i].mesh.colors32 = col;
		}
	}

	public virtual Texture2D GetTexture()
	{
		// Assumes at least one renderer; it returns the first material's main texture cast to
		// Texture2D.
		return (Texture2D)m_pRenderer[0].material.mainTexture;
	}

	public bool GetCollisionEnable()
	{
		if (m_pCollider == null)
		{
			return false;
		}

		return m_pCollider.enabled;
	}

	public void SetCollisionEnable(bool bVal)
	{
		if (m_pCollider == null)
		{
			return;
		}

		m_pCollider.enabled = bVal;
	}

	public virtual OperationMenuMode GetOperationMenuMode()
	{
		return m_eMenuMode;
	}

	public virtual float GetAttackSpeed()
	{
		return 0;
	}

	public virtual int GetAttackPower()
	{
		return 0;
	}

	public virtual void SetAttackPower(int iValue)
	{
	}

	public virtual int GetProductValue()
	{
		return 0;
	}

	public virtual void SetProductValue(int iValue)
	{
	}

	public virtual void StartProc(CharaBaseClass baseClass)
	{


	}

	public virtual bool IsProcessing()
	{
		return false;
	}

	public bool IsTrapUse()
	{
		return m_bTrapUse;
	}

	public void SetTrapUse(bool bFlag)
	{
		m_bTrapUse = bFlag;
	}

	public virtual void DispTrap()
	{

	}

	/// <summary>
	/// Obstacles and traps ignore damage. Other facilities lose iVal HP, floored at 0, so a
	/// 50-point hit at 30 HP leaves 0. The wait, attacker and settlement arguments are not used
	/// here.
	/// </summary>
	public override void AddDamage(int iVal, bool bDamageWait, ModelBase pAttackPlayer = null, bool bSettlement = false)
	{
		if (m_pMapMng.IsFacilityObstacleType(GetFacilityType()))
		{
			//障害物はダメージを受けない
			return;
		}

		if(IsTrapObject())
		{
			//トラップはダメージを受けない
			return;
		}

		m_iHitPoint.SubValue(iVal);
		if (m_iHitPoint.GetValue() < 0)
		{
			m_iHitPoint.SetValue(0);
		}

	}


	/// <summary>
	/// Per-frame order: shared timer, HP and death handling first, then the subclass's own logic,
	/// then the stun countdown.
	/// </summary>
	public void Process()
	{
		_Update();
		_Process();

		_UpdateStun();
	}

	protected virtual void _Process()
	{
	}

	//-------------------------------------------------
	//初期化
	protected virtual void _SetInitAnimation(bool bLoopAnime)
	{
		if (m_pAnimation != null)
		{
			// Direction is applied again after Play in case the clip resets the root's rotation.
			m_pAnimation.Play();
			SetDirection(m_eDirection);
		}
	}

	public void SetInitAnimation()
	{
		_SetInitAnimation(true);
	}

	//-------------------------------------------------

	public void CloseCompleteDate(bool bUpgrade)
	{
		// Tears down the timer text and scaffold and resets the finish time to now, so
		// IsCompleteData stays true afterwards.
		if (m_completeDateText != null)
		{
			Destroy(m_completeDateText.gameObject);
			Destroy(m_completeDateTextWindow);
		}
		m_completeDateText = null;
		m_completeDateTextWindow = null;

		if (m_pConstructionObj != null)
		{
			Destroy(m_pConstructionObj.gameObject);
		}
		m_pConstructionObj = null;

		_SetInitAnimation(true);

		FacilityItem sItemData = FacilityItemManager.Instance.GetItem(CheckFacilityType(GetFacilityType()));
		m_completeDate = GlobalVariable.Instance.GetNowTime();

		// Upgrades (flag 1) gain their level before experience is counted, so the award uses the
		// new level. New builds (flag 2) earn experience without a level change, and bUpgrade
		// false skips both.
		if (bUpgrade)
		{
			if (m_iMakingFlag == 1)
			{
				AddLevel();
			}
			GlobalVariable.Instance.AddPlayerExp(sItemData.GetExp(GetLevel()));
		}
		// HP is refilled to the maximum for the possibly new level.
		m_iHitPoint.SetMaxValue(sItemData.GetHP(GetLevel()));
		m_iHitPoint.SetValue(m_iHitPoint.GetMaxValue());

		//マップの施設の更新
		FacilityLevelInfo sInfo = FacilityItemManager.Instance.GetLevelInfo(sItemData.GetItemID());
		FacilityLevelItem sLvItem = sInfo.GetItem(GetLevel());
		if (0 < sLvItem.GetTimeSpan().TotalSeconds)
		{
			m_iMakingFlag = 0;
		}

		// Notifies the editor process so the map data reflects the finished build; this assumes
		// the object named "MapEditorProcObj" exists.
		GameObject pObj = GameObject.Find("MapEditorProcObj");
		MapEditorProc script = pObj.GetComponent<MapEditorProc>();
		if (script != null)
		{
			script.UpdateFacility(this, true, bUpgrade);
		}

		//ALL０で生成が完了する
		m_iMakingFlag = 0;


		// A finished Fortress refreshes the upgrade icons and the monument maximums, as in
		// _ConstructorInit.
		if (GetFacilityType() == FacilityType.Fortress)
		{
			//ブレイブポイント数が
			script.SetTimeUpMessage(true);
			m_pMapMng.UpdateFacilityUpgradeIcon();

			GlobalVariable.Instance.MonumentInfoMaxUpdate();

		}

	}

	public virtual void SetBoost()
	{
		
	}
	public virtual bool IsBoost()
	{
		return m_bBoost;
	}

	public TimeSpan GetBoostEndTime()
	{
		// Remaining boost time, which turns negative once the end time has passed.
		TimeSpan nokoriTime = m_tBoostEndTime.Subtract(GlobalVariable.Instance.GetNowTime());
		return nokoriTime;
	}

	/// <summary>
	/// Only mana pumps, gold pumps, hero bases and inns count as boostable.
	/// </summary>
	public bool IsBoostFacility()
	{
		return m_eFacilityType == FacilityType.ManaPomp
			|| m_eFacilityType == FacilityType.GoldPomp
		    || m_eFacilityType == FacilityType.HeroBase
		    || m_eFacilityType == FacilityType.Inn;
	}

	//-------------------------------------------------
	// 生成効果待ち状態を解除する
	virtual public void _Unlock()
	{

	}

	virtual protected void _DeadInit()
	{
	}

	/// <summary>
	/// Called first in Process; besides the timer it handles invincibility, the HP bar, edit-mode
	/// recovery and the one-time death set-up.
	/// </summary>
	protected void _Update()
	{
		//建築時間　更新
		if (m_completeDateText != null)
		{
			if (IsCompleteData() == false)
			{
				// めんどくさいので生成中の施設は毎回更新しています。
				// ちゃんとやるなら別クラスに更新情報持たせてください。
				m_completeDateText.text = GetCompleteDateString();
			}
			else
			{
				// On the frame the timer expires, the build is finished as an upgrade, and this
				// facility's block position is queued and sent to the upload service.
				CloseCompleteDate(true);

				//GAE上にクリスタル更新データを転送
				FacilityAutoUpload.Instance.AddSyncData(SYNC_DATA_TYPE.UPDATE, GetBlockPos(), this);
				FacilityAutoUpload.Instance.SendAllData();

			}
		}


		// The checks below need an HP bar, which blocks and self-removing obstacles never get.
		if (IsBlockObject()
		   || IsRemovalObstacleObject())
		{
			//ブロックが障害物は切り替えない
			return;
		}

		if (m_iInvincibleTime > 0)
		{
			m_iInvincibleTime--;
		}

		//HPバーの更新
		m_pHpBarClass.UpdateHpBar();

		//施設復活
		if (m_eSceneType == FactorySceneType.Edit)
		{
			if (m_pBlockenModel != null)
			{
				//データ型変換のバグが確認出来たので仮コードを付け足しました
				m_iHitPoint.SubValue(1);

				DateTime now = GlobalVariable.Instance.GetNowTime();
				// The recovery time is set in _ConstructorInit to ten seconds after a dead load in
				// the editor.
				if (now >= m_tRecoveryTime)
				{
					m_bRecoveryFlag = true;
				}

				if (m_bRecoveryFlag)
				{
					// Restoring undoes each dead-state change: broken model, dead flag, HP at the
					// level's maximum, renderers, collider and root.
					Destroy(m_pBlockenModel);
					m_pBlockenModel = null;
					m_bIsDeadInit = false;
					m_bRecoveryFlag = false;

					FacilityItem sItemData = FacilityItemManager.Instance.GetItem(CheckFacilityType(GetFacilityType()));
					FacilityLevelInfo sInfo = FacilityItemManager.Instance.GetLevelInfo(sItemData.GetItemID());
					FacilityLevelItem sLvItem = sInfo.GetItem(GetLevel());
					m_iHitPoint.SetMaxValue(sLvItem.GetHP());
					m_iHitPoint.SetValue(m_iHitPoint.GetMaxValue());

					//クリスタルを復帰する
					for (int i = 0; i < m_pRenderer.Count; i++)
					{
						m_pRenderer[i].enabled = true;
					}
					m_pCollider.enabled = true;
					m_pRootObj.SetActive(true);

					_SetInitAnimation(true);

					GameObject pObj = GameObject.Find("MapEditorProcObj");
					MapEditorProc script = pObj.GetComponent<MapEditorProc>();
					if (script != null)
					{
						script.UpdateFacility(this, false, false);
					}
				}
			}
		}

		//施設が崩壊を始めた場合

		//★ブロックおきかえ--------------------------------

		if (IsDead())
		{
			//初期化は1度だけ行う
			if (m_bIsDeadInit == false)
			{
				for (int i = 0; i < m_pRenderer.Count; i++)
				{
					m_pRenderer[i].enabled = false;
				}
				m_pCollider.enabled = false;
				m_pRootObj.SetActive(false);
				//クリスタルモデルで不要になったHPバーを消す
				m_pHpBarClass.DispOff();
				m_pMapMng.UpdateZocTable(m_sBlockPos.y, false);
				if (m_pZocModel != null)
				{
					m_pZocModel.SetActive(false);
				}

				m_bIsDeadInit = true;
				RemoveCollision();
				Vector3 effPos = GetPosition();
				m_pEffMng.CreateEffect(EffectType.Break, effPos, true, false, string.Empty);
				// The broken model is chosen by footprint as in _ConstructorInit, but here it is
				// created for every type, traps and obstacles included.
				FacilityType eCreateType = FacilityType.BlokenOne;
				if (GetBlockSize() == 1)
				{
					eCreateType = FacilityType.BlokenOne;
				}
				else if (GetBlockSize() == 2)
				{
					eCreateType = FacilityType.BlokenTow;
				}
				else if (GetBlockSize() == 3)
				{
					eCreateType = FacilityType.BlokenThree;
				}
				m_pBlockenModel = m_pMapMng.CreateFacility(0, 0, eCreateType, 0, true);
				m_pBlockenModel.name = "blockenModel";
				m_pBlockenModel.transform.parent = gameObject.transform;
				m_pBlockenModel.transform.localPosition = new Vector3(0, 0, 0);
				SoundManager.Instance.PlaySE(SE_LIST.EFFECT_COLLAPSE);

				//********************************************
				//TOPクリスタル001
				if (GetFacilityType() == FacilityType.FacilityStart
					|| GetFacilityType() == FacilityType.StaircaseR)
				{
					return;
				}
				if (GetFacilityType() == FacilityType.Wall_L
					|| GetFacilityType() == FacilityType.Wall_R)
				{
					return;
				}
				if (m_pMapMng.IsFacilityDecoType(GetFacilityType()))
				{
					return;
				}

				m_pMapMng.BreakFacility(m_sBlockPos.y, m_sBlockPos.x);

				_DeadInit();
			}
		}

	}

	/// <summary>
	/// Hides and detaches the facility like the death path, but without the broken model, effect or
	/// sound. It uses the HP bar and ZOC model without null checks.
	/// </summary>
	public void RemoveObject()
	{
		for (int i = 0; i < m_pRenderer.Count; i++)
		{
			m_pRenderer[i].enabled = false;
		}
		m_pCollider.enabled = false;
		m_pRootObj.SetActive(false);
		//クリスタルモデルで不要になったHPバーを消す
		m_pHpBarClass.DispOff();
		m_pMapMng.UpdateZocTable(m_sBlockPos.y, false);
		m_pZocModel.SetActive(false);

		m_bIsDeadInit = true;
		RemoveCollision();

	}

	public virtual void InuOnBattleStartMessage()
	{
		BattleStart(true);
	}

	public virtual void PlayAttackSE()
	{

	}

	/// <summary>
	/// Moves the ZOC row up to y 0 and keeps its x and z; InuOnZocDispOffMessage moves it back to
	/// -700.
	/// </summary>
	public virtual void InuOnZocDispOnMessage()
	{
		//バトルモードに移行した際にZOCライン表示
		if (m_pZocModel)
		{
			Vector3 localPos = m_pZocModel.transform.localPosition;
			localPos.y = 0f;
			m_pZocModel.transform.localPosition = localPos;
		}
	}

	public virtual void InuOnZocDispOffMessage()
	{
		//バトルモードに移行した際にZOCライン表示
		if (m_pZocModel)
		{
			Vector3 localPos = m_pZocModel.transform.localPosition;
			localPos.y = -700f;
			m_pZocModel.transform.localPosition = localPos;
		}
	}

	/// <summary>
	/// 施設復活を行う
	/// </summary>
	public void inuOnRecoveryFacility()
	{
		if (m_pBlockenModel != null)
		{
			m_bRecoveryFlag = true;
		}
	}

	public bool IsBrokenMode()
	{
		// Staircase facilities never report broken, even with a broken model attached.
		if (m_pMapMng.IsStaircaseFacility(m_eFacilityType) == true)
		{
			return false;
		}
		return m_pBlockenModel != null;
	}

	/// <summary>
	/// 停止を行う
	/// </summary>
	public void inuOnAllStop()
	{
		AllStop(true);
	}	

	/// <summary>
	/// 停止解除を行う
	/// </summary>
	public void inuOnResetAllStop()
	{
		AllStop(false);
	}



	public virtual void SetCollectButtonTouch(bool bTouch)
	{
		
	}


	public void SetAnimSpeed(float fValue)
	{
		if (m_pAnimation == null)
		{
			return;
		}

		//再生速度を一度に更新しないと動作が重くなる
		int iAnimeCount;
		int iCount = 0;
		iAnimeCount = m_pAnimation.GetClipCount();
		foreach (AnimationState animState in m_pAnimation)
		{
			m_pAnimation[animState.name].speed = fValue;
			iCount++;
			if (iAnimeCount <= iCount)
			{
				break;
			}

		}

	}

	/// <summary>
	/// ストレージ種別で判定します。
	/// </summary>
	public virtual bool IsStorageType()
	{
		return false;
	}

	public virtual bool IsStorageDisp()
	{
		return true;
	}


	public void DispPlate()
	{
		// No plates are shown while a build is in progress.
		if (!IsCompleteData())
		{
			//まだ建築中
			return;
		}

		//とりあえず
		int iLevel;
		string sName;
		float fdispOffsetY;
		GameObject pTextObject;
		FacilityItem sData = FacilityItemManager.Instance.GetItem(GetFacilityType());
		// Shown level is the stored level plus one, so stored level 0 displays as 1.
		iLevel = GetLevel() + 1;
		sName = sData.GetName();
		if (IsMonumentObject())
		{
			//ブレイブモニュメントで表示を変える
			MonumentClass sMonument = (MonumentClass)this;
			MonumentInfo sInfo = MonumentManager.Instance.GetMonumentInfo(sMonument.GetMonumentType());
			sName = sInfo.GetName();
		}


		//倍率系はバトル中のみ表示されます
		SceneMode mode = m_pMapMng.GetSceneMode();

		Vector3 vScale = new Vector3(2.3f, 2f, 1f);

		// Outside battle, only name and level plates appear from a base offset of 9. A one-block
		// facility at an even x drops by 1, and traps drop by a further 3.5; for example, a
		// one-block trap at x = 4 gets 9 - 1 - 3.5 = 4.5.
		if (mode != SceneMode.Battle)
		{
			fdispOffsetY = 9f;
			if (!IsCompleteData())
			{
				fdispOffsetY -= 0.5f;
			}
			if (GetBlockSize() == 1)
			{
				if (GetBlockPos().x % 2 == 0)
				{
					fdispOffsetY -= 1f;
				}
			}

			if (m_pMapMng.IsFacilityTrapType(GetFacilityType()))
			{
				//特殊
				fdispOffsetY = fdispOffsetY - 3.5f;
			}
			
		}
		else
		{
			FacilityLevelInfo sInfo = FacilityItemManager.Instance.GetLevelInfo(sData.GetItemID());
			FacilityLevelItem sLvItem = sInfo.GetItem(GetLevel());


			// In battle, the offset is 12 and HP and attack plates are added: name at 12, level at
			// 10.3, HP at 8.6 and attack at 6.9.
			fdispOffsetY = 12f;

			//テラー
			pTextObject = (GameObject)Instantiate(m_pMapMng.GetTimeFontObject());
			pTextObject.SetActive(true);
			pTextObject.name = "HP";
			pTextObject.transform.parent = transform;
			m_pHpPlate = pTextObject.GetComponent<TextMesh>();
			m_pHpPlate.transform.localPosition = new Vector3(0f, fdispOffsetY - 3.4f, -5f);
			m_pHpPlate.text = MessageManager.Instance.GetText(Msg.ADV_HP)
				+ ": " + sLvItem.GetHP().ToString();
			m_pHpPlateObj = pTextObject;
			m_pHpPlateObj.transform.FindChild("Window").gameObject.transform.localScale = vScale;


			// The attack plate is added only for items whose kind is Attack.
			if (sData.GetKind() == FacilityAssetKind.Attack)
			{
				pTextObject = (GameObject)Instantiate(m_pMapMng.GetTimeFontObject());
				pTextObject.SetActive(true);
				pTextObject.name = "Attack";
				pTextObject.transform.parent = transform;
				m_pAttackPlate = pTextObject.GetComponent<TextMesh>();
				m_pAttackPlate.transform.localPosition = new Vector3(0f, fdispOffsetY - 5.1f, -5f);
				m_pAttackPlate.text = MessageManager.Instance.GetText(Msg.ADV_ATTACK)
					+ ": " + sLvItem.GetAttackPoint().ToString();
				m_pAttackPlateObj = pTextObject;
				m_pAttackPlateObj.transform.FindChild("Window").gameObject.transform.localScale = vScale;
			}

		}

		//名前
		pTextObject = (GameObject)Instantiate(m_pMapMng.GetTimeFontObject());
		pTextObject.SetActive(true);
		pTextObject.name = "Name";
		pTextObject.transform.parent = transform;
		m_pNamePlate = pTextObject.GetComponent<TextMesh>();
		m_pNamePlate.transform.localPosition = new Vector3(0f, fdispOffsetY - 0f, -5f);
		m_pNamePlate.text = sName;
		m_pNamePlateObj = pTextObject;
		m_pNamePlateObj.transform.FindChild("Window").gameObject.transform.localScale = vScale;

		//レベル
		pTextObject = (GameObject)Instantiate(m_pMapMng.GetTimeFontObject());
		pTextObject.SetActive(true);
		pTextObject.name = "Level";
		pTextObject.transform.parent = transform;
		m_pLevelPlate = pTextObject.GetComponent<TextMesh>();
		m_pLevelPlate.transform.localPosition = new Vector3(0f, fdispOffsetY - 1.7f, -5f);
		m_pLevelPlate.color = new Color32(0xfe, 0xc9, 0x27, 0xff);
		m_pLevelPlate.text = MessageManager.Instance.GetText(Msg.IFO_LEVEL_NAME) + iLevel.ToString();
		m_pLevelPlateObj = pTextObject;
		m_pLevelPlateObj.transform.FindChild("Window").gameObject.transform.localScale = vScale;

	}
	public void ClearPlate()
	{
		// Destroys whichever plates exist and nulls all four references, so calling it twice or
		// before DispPlate is harmless.
		if (m_pNamePlateObj != null)
		{
			Destroy(m_pNamePlateObj);
		}
		if (m_pLevelPlateObj != null)
		{
			Destroy(m_pLevelPlateObj);
		}
		if (m_pHpPlateObj != null)
		{
			Destroy(m_pHpPlateObj);
		}
		if (m_pAttackPlateObj != null)
		{
			Destroy(m_pAttackPlateObj);
		}

		m_pNamePlateObj = null;
		m_pLevelPlateObj = null;
		m_pHpPlateObj = null;
		m_pAttackPlateObj = null;

	}

	/// <summary>
	/// ZOCモデルの削除
	/// </summary>
	public void DeleteZocModel()
	{
		Destroy(m_pZocModel);
		m_pZocModel = null;
	}

	/// <summary>
	/// 効果時間付きデコ施設かどうか
	/// </summary>
	/// <returns></returns>
	public virtual bool IsDecoEffect()
	{
		return false;
	}

	/// <summary>
	/// 終了時間を取得
	/// </summary>
	/// <returns></returns>
	public virtual DateTime GetEndEffectTime()
	{
		return GlobalVariable.Instance.GetNowTime();
	}

	
	/// <summary>
	/// デコ施設の効果を設置
	/// </summary>
	public void SetDecoEffect()
	{
		// Only decoration facilities apply effects.
		if (m_pMapMng.IsFacilityDecoType(m_eFacilityType) == false)
		{
			return;
		}

		FacilityBaseClass pFacility = null;
		int x, num;

		DecoEffectInfo info = FacilityItemManager.Instance.GetDecoEffectInfo(m_eFacilityType);
		DecoEffectItem item = info.GetLevelItem(m_iLevel);

		// 左右確認する
		for (int i = 0; i < 2; i++)
		{
			bool bExist = false;
			if (i == 0)
			{
				x = m_sBlockPos.x - 1;
			}
			else
			{
				x = m_sBlockPos.x + 1;
			}

			FacilityType eType;
			// The type at the neighbouring cell selects which facility list to search for the
			// object that covers it.
			eType = m_pMapMng.GetBlockPosToFacilityType(x, m_sBlockPos.y);

			FacilityTypeForCheck sCheckType = m_pMapMng.ChangeFacilityTypeTable(eType);
			num = m_pMapMng.GetFacilityNum(sCheckType);
			for (int n = 0; n < num; n++)
			{
				pFacility = m_pMapMng.GetFacilityItem(sCheckType, n);

				if (pFacility == null)
				{
					continue;
				}

				if (pFacility.GetBlockPos().y != m_sBlockPos.y)
				{
					continue;
				}
				// The check covers pos.x up to pos.x + size - 1, the cells the facility occupies.
				if (pFacility.GetBlockPos().x <= x
					&& x < pFacility.GetBlockPos().x + pFacility.GetBlockSize())
				{
					bExist = true;
					break;
				}
			}

			if (bExist)
			{
				_SetDecoEffect(item, pFacility);
			}
		}

	}

	/// <summary>
	/// Applies each non-zero, non-None effect entry as a percentage of the neighbour's level-table
	/// base value.
	/// </summary>
	private void _SetDecoEffect(DecoEffectItem item, FacilityBaseClass facility)
	{
		int num = item.GetEffectType().Length;

		int value;
		DecoEffectType eType;
		for (int i = 0; i < num; i++)
		{
			value = item.GetValue()[i];
			eType = item.GetEffectType()[i];

			if (value == 0
				|| eType == DecoEffectType.None)
			{
				continue;
			}

			int iaddValue;
			float fvalue;
			FacilityItem sItemData = FacilityItemManager.Instance.GetItem(facility.GetFacilityType());
			FacilityLevelInfo sInfo = FacilityItemManager.Instance.GetLevelInfo(sItemData.GetItemID());
			FacilityLevelItem sLvItem = sInfo.GetItem(facility.GetLevel());

			switch (eType)
			{
				case DecoEffectType.ManaProduct:
				case DecoEffectType.GoldProduct:
					if (facility.GetFacilityType() == FacilityType.GoldPomp
						|| facility.GetFacilityType() == FacilityType.ManaPomp)
					{
						int orgValue = sLvItem.GetPramA();
						fvalue = value / (float)100;
						// Example: base 100 and value 20 give +20. If the current output is
						// already 110, the new bonus is (110 - 100) + 20 = 30, so 130 is stored
						// and the bonuses add up.
						iaddValue = (int)(orgValue * fvalue);

						iaddValue = (facility.GetProductValue() - orgValue) + iaddValue;

						facility.SetProductValue(orgValue + iaddValue);
					}
					break;

				case DecoEffectType.AttackPoint:
					// Attack bonuses apply only to types the map manager treats as attack
					// facilities.
					if (m_pMapMng.GetCheckTypeAttackFacility(facility.GetFacilityType()) == true)
					{
						int orgValue = sLvItem.GetAttackPoint();
						fvalue = value / (float)100;
						iaddValue = (int)(orgValue * fvalue);

						iaddValue = (facility.GetAttackPower() - orgValue) + iaddValue;

						facility.SetAttackPower(orgValue + iaddValue);
					}
					break;
				case DecoEffectType.HitPoint:
					// HP bonuses go to any non-decoration neighbour; the new maximum is also sent
					// to the HP bar's old-HP value.
					if (!m_pMapMng.IsFacilityDecoType(facility.GetFacilityType()))
					{
						int orgValue = sLvItem.GetHP();
						fvalue = value / (float)100;
						iaddValue = (int)(orgValue * fvalue);

						iaddValue = (facility.GetMaxHitPoint() - orgValue) + iaddValue;
						facility.SetMaxHitPoint(orgValue + iaddValue);
						facility.UpdateOldHp(orgValue + iaddValue);

					}
					break;
			}

		}
	}

	/// <summary>
	/// デコ施設の効果設定時間
	/// </summary>
	public void SetDecoEffectTime()
	{
		// 施設の建築後に効果設定を行うので
		// Util.SetActive() に入れてる
		// 特殊飾りは建築後 一定の時間 持続

		if (m_pMapMng.IsFacilityDecoType(m_eFacilityType) == false)
		{
			return;
		}

		DateTime tEnd;
		// Special decorations use the duration from their special info; other decorations use the
		// level's time, and only when that level has a timed effect.
		if (m_pMapMng.IsSpDeco(m_eFacilityType))
		{
			SpecialDecoInfo info = SpecialDecoManager.Instance.GetSpDecoInfo(m_eFacilityType);
			tEnd = GlobalVariable.Instance.GetNowTime().Add(info.GetTime());
			_SetDecoEffectTime(tEnd);
		}
		else
		{
			DecoEffectInfo info = FacilityItemManager.Instance.GetDecoEffectInfo(m_eFacilityType);
			DecoEffectItem item = info.GetLevelItem(m_iLevel);

			if (item.IsTimeActive() == false)
			{
				// 時間効果が無い場合
				return;
			}

			tEnd = GlobalVariable.Instance.GetNowTime().Add(item.GetTime());
			_SetDecoEffectTime(tEnd);

		}
	}


	/// <summary>
	/// デコ施設の効果設定時間
	/// </summary>
	public void SetDecoEffectTime(System.DateTime tTime)
	{
		_SetDecoEffectTime(tTime);
	}


	protected virtual void _SetDecoEffectTime(System.DateTime tTime)
	{

	}

	/// <summary>
	/// Forwards to the HP bar when one exists; facilities without a bar ignore the call.
	/// </summary>
	public void UpdateOldHp(int iValue)
	{
		if (m_pHpBarClass != null)
		{
			m_pHpBarClass.UpdateOldHp(iValue);
		}
	}

	/// <summary>
	/// 施設を壊した時にリソースが 増加する
	/// </summary>
	public void GetResource(int iAttackValue)
	{
		int iMaxValue, iAddValue;

		float fValue = 0f;
		float fMaxValue;

		bool bTeraMode;
		EffectType eResourceEffect;
		AssetCostKind eCostKind = AssetCostKind.None;

		bTeraMode = true;
		eResourceEffect = EffectType.None;

		PlayerSaveData savedata = GlobalVariable.Instance.GetEnemyInfo();

		//シングルプレイの際には売買しない
		if (GlobalVariable.Instance.GetBattlePlayType() == BattlePlayType.Singleplay)
		{
			bTeraMode = false;
		}

		switch (m_eFacilityType)
		{
			case FacilityType.ManaPomp:

				eResourceEffect = EffectType.GetMana;

				if (bTeraMode)
				{
					ManaPompClass script = (ManaPompClass)this;
					fMaxValue = script.GetManaValue().GetValue();

					// Example: 1000 stored, 50 damage and 500 max HP give 1000 * 0.5 * 50 / 500 =
					// 50.
					fValue = fMaxValue * 0.50f * iAttackValue / GetMaxHitPoint();
					fMaxValue = fMaxValue * 0.50f;
					fValue = _GetResourceCheck(fValue, fMaxValue, AssetCostKind.Mana);
					eCostKind = AssetCostKind.Mana;
					SoundManager.Instance.PlaySE(SE_LIST.EFFECT_MANA);
				}
				break;
			case FacilityType.ManaTank:
				eResourceEffect = EffectType.GetMana;

				if (bTeraMode)
				{
					iMaxValue = MapManager.Instance.GetFacilityDataNum(FacilityType.ManaTank, true);
					fMaxValue = savedata.sMana.GetValue();

					// Tanks split the owner's total by tank count: 2000 mana over 4 tanks, with
					// 100 damage and 400 max HP, gives 2000 / 4 * 0.25 * 100 / 400 = 31.25.
					fValue = fMaxValue / iMaxValue * 0.25f * iAttackValue / GetMaxHitPoint();
					fMaxValue = fMaxValue * 0.25f;
					fValue = _GetResourceCheck(fValue, fMaxValue, AssetCostKind.Mana);
					eCostKind = AssetCostKind.Mana;
					SoundManager.Instance.PlaySE(SE_LIST.EFFECT_MANA);
				}
				break;

			case FacilityType.GoldPomp:
				eResourceEffect = EffectType.GetGold;

				if (bTeraMode)
				{
					GoldPompClass script = (GoldPompClass)this;
					fMaxValue = script.GetGoldValue().GetValue();

					fValue = fMaxValue * 0.50f * iAttackValue / GetMaxHitPoint();
					fMaxValue = fMaxValue * 0.50f;
					fValue = _GetResourceCheck(fValue, fMaxValue, AssetCostKind.Gold);
					eCostKind = AssetCostKind.Gold;
					script.AddSubGold(fValue);
					SoundManager.Instance.PlaySE(SE_LIST.EFFECT_GOLD);
				}
				break;

			case FacilityType.GoldTank:
				eResourceEffect = EffectType.GetGold;

				if (bTeraMode)
				{
					iMaxValue = MapManager.Instance.GetFacilityDataNum(FacilityType.GoldTank, true);
					fMaxValue = savedata.sGold.GetValue();

					fValue = fMaxValue / iMaxValue * 0.25f * iAttackValue / GetMaxHitPoint();
					fMaxValue = fMaxValue * 0.25f;
					fValue = _GetResourceCheck(fValue, fMaxValue, AssetCostKind.Gold);
					eCostKind = AssetCostKind.Gold;
					SoundManager.Instance.PlaySE(SE_LIST.EFFECT_GOLD);
				}
				break;

			case FacilityType.Fortress:
				eResourceEffect = EffectType.GetResource;

				if (bTeraMode)
				{
					fMaxValue = MapManager.Instance.GetBravePoint();

					// A Fortress yields 13% of the brave points, scaled by damage over max HP.
					fValue = fMaxValue * 0.13f * iAttackValue / GetMaxHitPoint();
					fMaxValue = fMaxValue * 0.13f;
					fValue = _GetResourceCheck(fValue, fMaxValue, AssetCostKind.Resource);
					eCostKind = AssetCostKind.Resource;
					SoundManager.Instance.PlaySE(SE_LIST.EFFECT_GOLD);
				}
				break;

			default:
				return;
		}

		if (eCostKind == AssetCostKind.None)
		{
			return;
		}

		GlobalVariable.Instance.AddBattleGetResource(fValue, eCostKind);

		// The running battle total is recorded first; IsAddResource then decides, through its out
		// value, how much is added to the player's stores.
		if (GlobalVariable.Instance.IsAddResource(eCostKind, out iAddValue) == true)
		{
			if (eCostKind == AssetCostKind.Mana)
			{
				GlobalVariable.Instance.GetManaValue().AddValue(iAddValue);
				GlobalVariable.Instance.GetBattleMaterial().AddMana(iAddValue);
			}
			else if (eCostKind == AssetCostKind.Gold)
			{
				GlobalVariable.Instance.GetGoldValue().AddValue(iAddValue);
				GlobalVariable.Instance.GetBattleMaterial().AddGold(iAddValue);
			}
			else if (eCostKind == AssetCostKind.Resource)
			{
				GlobalVariable.Instance.GetResourceInfoValue().AddValue(iAddValue);
				GlobalVariable.Instance.GetBattleMaterial().AddResource(iAddValue);
			}
		}

		/////////////////////////////////////////////////////////

		EffectBaseClass pEffect;
		Vector3 vPosition = new Vector3();
		vPosition.y = GetModelSize().y;
		pEffect = EffectManager.Instance.CreateEffect(eResourceEffect, vPosition, true, false, string.Empty);
		pEffect.gameObject.transform.parent = transform;
		pEffect.SetPosition(vPosition);

	}


	//各施設 上　上限以下になるように設定
	private float _GetResourceCheck(float fValue, float fMaxValue, AssetCostKind eType)
	{
		float fbattleValue = 0;

		if (eType == AssetCostKind.Mana)
		{
			fMaxValue = GlobalVariable.Instance.GetBattleMaterialMax().GetMana();
			fbattleValue = GlobalVariable.Instance.GetBattleMaterial().GetMana();
		}
		else if (eType == AssetCostKind.Gold)
		{
			fMaxValue = GlobalVariable.Instance.GetBattleMaterialMax().GetGold();
			fbattleValue = GlobalVariable.Instance.GetBattleMaterial().GetGold();
		}
		else if (eType == AssetCostKind.Resource)
		{
			fMaxValue = GlobalVariable.Instance.GetBattleMaterialMax().GetResource();
			fbattleValue = GlobalVariable.Instance.GetBattleMaterial().GetResource();
		}


		// Trims a gain that would push the total past the maximum: with a maximum of 800, a
		// current total of 780 and a gain of 50, 50 - (830 - 800) = 20 is kept.
		if (fbattleValue <= fMaxValue
			&& fMaxValue < fbattleValue + fValue)
		{
			fValue -= (fbattleValue + fValue) - fMaxValue;
		}

		// When the hit destroys this facility and no source of that kind is left, the gain becomes
		// whatever remains up to the maximum, so the full battle maximum is reached.
		if (IsDead())
		{
			//資源を全て壊している場合は収集
			int iNum = 0;
			int iMaxValue = 0;

			bool bValCheck = false;
			FacilityType[] eCheckTypes = null;
			FacilityBaseClass pobj;

			BattleGetMaterial sBattleMax = GlobalVariable.Instance.GetBattleMaterialMax();

			switch (eType)
			{
				case AssetCostKind.Mana:
					iMaxValue = (int)sBattleMax.GetMana();
					eCheckTypes = new FacilityType[] { FacilityType.ManaPomp, FacilityType.ManaTank };
					break;
				case AssetCostKind.Gold:
					iMaxValue = (int)sBattleMax.GetGold();
					eCheckTypes = new FacilityType[] { FacilityType.GoldPomp, FacilityType.GoldTank };
					break;
				case AssetCostKind.Resource:
					iMaxValue = (int)sBattleMax.GetResource();
					eCheckTypes = new FacilityType[] { FacilityType.Fortress };

					//障害物が残ってるか
					for (int i = 1; i < m_pMapMng.GetWorldBlockHeightNum(); i++)
					{
						iNum += m_pMapMng.GetBlockLineCount(i);
					}

					//数が０じゃなければ
					if (0 < iNum)
					{
						bValCheck = true;
					}
					break;
			}

			for (int i = 0; i < eCheckTypes.Length; i++)
			{
				iNum = m_pMapMng.GetFacilityNum(eCheckTypes[i]);
				for (int n = 0; n < iNum; n++)
				{
					pobj = m_pMapMng.GetFacilityData(eCheckTypes[i], n);
					if (pobj.IsDead() == false)
					{
						bValCheck = true;
						break;
					}
				}
				if (bValCheck)
				{
					break;
				}
			}

			//値の変更
			if (!bValCheck)
			{
				// Example: maximum 800 and collected 650 give a final gain of 150.
				fValue = iMaxValue - fbattleValue;
			}
		}

		return fValue;
	}

	/// <summary>
	/// Traps cannot be stunned. Stunning also sets the all-stop flag; a repeated call restarts the
	/// count and keeps the one effect.
	/// </summary>
	public void SetStun(int iFrame)
	{
		if (IsTrapObject())
		{
			return;
		}
		m_iStunFrame = iFrame;
		m_bStunMode = true;
		m_bAllStop = true;

		if (m_pStunEffect == null)
		{
			Vector3 pos = GetPosition();
			pos.y += 4;
			m_pStunEffect = EffectManager.Instance.CreateEffect(EffectType.FctStun, pos, false, false, string.Empty);;
		}
	}

	/// <summary>
	/// Counts down once per Process call, so SetStun(60) lasts 60 calls. Death removes the effect
	/// right away, but leaves the stun mode and all-stop flags as they are.
	/// </summary>
	void _UpdateStun()
	{
		if (IsDead())
		{
			if (m_pStunEffect != null)
			{
				Destroy(m_pStunEffect.gameObject);
				m_pStunEffect = null;
			}
			return;
		}

		if (m_bStunMode == false)
		{
			return;
		}

		m_iStunFrame--;

		if(m_iStunFrame <= 0)
		{
			m_iStunFrame = 0;
			m_bStunMode = false;
			m_bAllStop = false;

			if (m_pStunEffect != null)
			{
				Destroy(m_pStunEffect.gameObject);
				m_pStunEffect = null;
			}
		}
	}



	/// <summary>
	/// 施設注意を更新
	/// </summary>
	public void UpdateUpgradeIconObj()
	{
		bool bDipFlag = true;

		//空き作業員がいない場合は非表示
		FacilityType eFacilityType = GetFacilityType();
		GameObject pObj = GameObject.Find("MapEditorProcObj");
		if (pObj)
		{
			MapEditorProc script = pObj.GetComponent<MapEditorProc>();
			if (script != null && script.GetFreeWorkerNum(false) <= 0)
			{
				bDipFlag = false;
			}
		}

		if (bDipFlag)
		{
			//建築中は非表示
			if (!IsCompleteData())
			{
				bDipFlag = false;
			}

			//エレメンタル系は非表示
			else if (m_pMapMng.IsBlockType(eFacilityType)
					|| m_pMapMng.IsFacilityObstacleType(eFacilityType))
			{
				bDipFlag = false;
			}

			//階段状に隠れている場合は非表示
			else if (m_pMapMng.IsStaircaseFacility(eFacilityType))
			{
				bDipFlag = false;
			}

			//罠は非表示
			else if (m_pMapMng.IsFacilityTrapType(eFacilityType))
			{
				bDipFlag = false;
			}

			else
			{
				//施設MAXレベルの場合は非表示
				FacilityItem sItemData = FacilityItemManager.Instance.GetItem(eFacilityType);
				FacilityLevelInfo sInfo = FacilityItemManager.Instance.GetLevelInfo(sItemData.GetItemID());
				// Levels are stored zero-based, so stored level 4 with a maximum of 5 already
				// counts as the top level.
				if (sItemData.GetMaxLevel() <= GetLevel() + 1)
				{
					bDipFlag = false;
				}
				else
				{
					//建築に必要な資源が足りているかをチェック
					FacilityLevelItem sLvItem = sInfo.GetItem(GetLevel() + 1);
					int iNum = sLvItem.GetCostKind().Length;
					int iValue;
					AssetCostKind eCostType;
					for (int n = 0; n < iNum; n++)
					{
						iValue = sLvItem.GetCostNum()[n];
						eCostType = sLvItem.GetCostKind()[n];
						if (eCostType != AssetCostKind.None)
						{
							if (GlobalVariable.Instance.IsSufficientAssetCost(eCostType, iValue) == false)
							{
								bDipFlag = false;
								break;
							}
						}
					}

					//ブレイブポイント数が
					if (bDipFlag && eFacilityType != FacilityType.Fortress)
					{
						FacilityBaseClass pfacility = m_pMapMng.GetFacilityData(FacilityType.Fortress);
						if (pfacility != null)
						{
							// The Fortress's displayed level (stored + 1) must reach the next
							// level's required level; Fortress upgrades skip this check.
							int iNeedLvNum = pfacility.GetLevel() + 1;
							if (iNeedLvNum < sLvItem.GetNeedLevel())
							{
								bDipFlag = false;
							}
						}
						else
						{
							// Without a Fortress on the map, the icon keeps its current state.
							return;
						}
					}
				}
			}
		}

		if (m_pUpgradeIconObj)
		{
			m_pUpgradeIconObj.SetActive(bDipFlag);
		}
	}

	public bool IsUpgradeIcon()
	{
		// Reports the icon's own active flag, or false when no icon was created.
		if (m_pUpgradeIconObj)
		{
			return m_pUpgradeIconObj.activeSelf;
		}
		return false;
	}

	//****************************************************
	//プロパティ

	public void SetOldBlockPos(FacilityBlockPos sPos)
	{
		m_sOldBlockPos = sPos;
	}

	public FacilityBlockPos GetOldBlockPos()
	{
		return m_sOldBlockPos;
	}

	public virtual void UpdateMaxIcon()
	{
	}

	protected virtual void CulcCollectPompValue(DateTime nowTime)
	{

	}

}
