/*
 * A one-shot cage trap facility. In a battle scene, StartProc stuns a hero that is not in enemy
 * mode, along with every other living hero on the same block. The trap then plays an effect and a
 * sound, marks itself used and hides its panel, collider and collision. Its used flag is saved to
 * and loaded from versioned JSON, and once used, DispTrap swaps the panel icon to a grey one. The
 * base class calls the per-scene _Init methods and _Process, and here _Process only moves the
 * panel animation from "Init" to "Wait" once.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class TrapMetalCageClass : FacilityBaseClass
{
	// セーブデータ
	class TrapBomSaveData: FacilityBaseSaveData
	{
		// コンストラクタ
		public TrapBomSaveData():base()
		{}
		
		public bool		m_bUse;			// 使用されてるかどうか
	}
	
	/// <summary>
	/// Set once StartProc passes all its checks and never cleared here, so IsProcessing stays true
	/// from then on.
	/// </summary>
	private bool				m_bProc;				// 処理の開始
	private int					m_iCountdownTimer;		// カウントダウン
	/// <summary>
	/// Guards the one-time switch from the "Init" to the "Wait" animation in _Process.
	/// </summary>
	private bool				m_bInitAnime;			// 初期化アニメーションが終わったか
	// 爆弾のランクによるパラメーターアップ
	private float				m_fAddDamage =	10.0f;
	
	// コンストラクタ
	public TrapMetalCageClass():base() {}
	
	// セーブデータをJsonで取得
	public override string ToJsonString()
	{
		// Writes format version 1, the only version LoadFromJsonString applies.
		TrapBomSaveData	data = new TrapBomSaveData();
		
		data.Ver = 1;
		data.Hp = m_iHitPoint.GetValue();
		data.Lv = m_iLevel;
		data.Type = (int)m_eFacilityType;
		// DateTime.ToBinary packs the ticks and the kind into one long, which is stored as a
		// string and parsed back by LoadFromJsonString.
		data.Date = m_completeDate.ToBinary().ToString();
		data.Make = m_iMakingFlag;
		data.m_bUse = m_bTrapUse;

		string	ret = JsonMapper.ToJson(data);
		
		return ret;
	}
	
	// セーブデータからデータ設定
	public override void LoadFromJsonString(string data)
	{
		TrapBomSaveData	saveData = JsonMapper.ToObject<TrapBomSaveData>(data);
		
		// A record with any other version is ignored, and the facility keeps its current state.
		if (saveData.Ver == 1)
		{
			SetLevel(saveData.Lv);
			SetHitPoint(saveData.Hp);
			SetFacilityType((FacilityType)saveData.Type);
			// long.Parse throws if the stored date string is not an integer.
			m_completeDate = System.DateTime.FromBinary(long.Parse(saveData.Date));
			m_iMakingFlag = saveData.Make;
			m_bTrapUse = saveData.m_bUse;
			// Refreshes the icon so that a trap saved as used comes back grey.
			DispTrap();
		}
	}
	
	// 初期化処理
	protected override void _Initialize()
	{
		// Block size, ZOC size, HP and attack point come from the TrapMetalCage item at whatever
		// m_iLevel holds when this runs.
		FacilityItem		pItem = FacilityItemManager.Instance.GetItem(FacilityType.TrapMetalCage);
		FacilityLevelInfo	pLevelItem = FacilityItemManager.Instance.GetLevelInfo(pItem.GetItemID());
		
		m_pPanelObject = transform.FindChild("offset/Panel").gameObject;
		m_pRootObj = transform.FindChild("offset/Panel/kanban").gameObject;
		m_pRenderer = new List<Renderer>();
		// Each child of the panel adds one renderer entry. DispTrap retextures these entries and
		// StartProc hides them.
		for (int i = 0; i < m_pPanelObject.transform.childCount; i++)
		{
			MeshRenderer	pMesh = m_pPanelObject.transform.GetChild(i).GetComponent<MeshRenderer>();

			m_pRenderer.Add(pMesh);
		}

		m_vCenterPos = new Vector3(0, 1.5f, 0);
		m_pCollider = GetComponent<BoxCollider>();
		m_vSize = m_pCollider.bounds.extents;
		m_pAnimation = m_pPanelObject.GetComponent<Animation>();
		m_iBlockSize = pItem.GetBlockSize();
		m_iZocSize = pItem.GetZocSize();
		InitHitPoint(pItem.GetHP(m_iLevel));
		m_eMenuMode = OperationMenuMode.Default;
		// The attack point is scaled by one hundredth, so 250 becomes 2.5.
		m_fAddDamage = pItem.GetAttackPoint(m_iLevel) * (1.0f / 100.0f);
		_initFacilityBase();
	}
	
	// 表示の変更
	public override void DispTrap()
	{
		string		strFileName = "trp_0003_icon_tex";

		if (m_bTrapUse)
		{
			strFileName = "trp_0003_icon_grey_tex";
		}
		// Resources.Load returns null when no asset exists at the path.
		Texture2D			resource =(Texture2D)Resources.Load("design/bg/facilities/" + strFileName); 
		
		for (int i = 0; i < m_pRenderer.Count; i++)
		{
			MeshRenderer pMesh = (MeshRenderer)m_pRenderer[i];
			
			// sharedMaterial is the material asset itself, so the new texture reaches every
			// renderer using that material, not only this facility.
			pMesh.sharedMaterial.mainTexture = resource;
		}
	}
	
	// オペレーション用メニューモード取得
	public override OperationMenuMode GetOperationMenuMode()
	{
		int		iMax = m_pMapMng.GetTrapDataCount();
		int		iTrapCount = 0;

		// A trap that has not been used always gets the plain Trap menu.
		if (!IsTrapUse())
		{
			return OperationMenuMode.Trap;
		}
		
		if (IsTrapUse())
		{
			iTrapCount++;
		}
		// The count starts at 1 for this trap and adds one for each used entry in the map
		// manager's trap list. If this trap and two others are used, the count is 3 and the result
		// is RecyclingTrapSelectBtn. A count of 1 gives RecyclingTrap.
		for (int i = 0; i < iMax; i++)
		{
			FacilityBaseClass		pFacilityBase = m_pMapMng.GetTrapData(i);
			
			if (pFacilityBase.IsTrapUse())
			{
				iTrapCount++;
			}
		}
		if (iTrapCount != 0)
		{
			if (IsTrapUse())
			{
				if (iTrapCount == 1)
				{
					return OperationMenuMode.RecyclingTrap;
				}
				
				return OperationMenuMode.RecyclingTrapSelectBtn;
			}
			
			return OperationMenuMode.RecyclingTrapAll;
		}

		return OperationMenuMode.Trap;
	}
	
	// 移動時に保管する施設か
	public override bool IsStorageType()
	{
		return true;
	}
	
	
	
	#region シーン毎の初期化処理
	// 編集画面時のスタート処理
	protected override void _InitEditMode()
	{
		m_pPanelObject.SetActive(true);
	}

	// 編集画面が終わるまで待機
	protected override void _InitEditWaitingMode()
	{
		m_pPanelObject.SetActive(true);
	}
	
	// 店表示時のスタート処理
	protected override void _InitShopMode()
	{
		// The shop and information views show the panel at its local origin at triple size.
		m_pPanelObject.SetActive(true);
		m_pPanelObject.transform.localPosition = new Vector3(0, 0.0f, 0);
		m_pPanelObject.transform.localScale = new Vector3(3.0f, 3.0f, 3.0f);
	}

	// 情報表示時のスタート処理
	protected override void _InitInfomationMode()
	{
		m_pPanelObject.SetActive(true);
		m_pPanelObject.transform.localPosition = new Vector3(0, 0.0f, 0);
		m_pPanelObject.transform.localScale = new Vector3(3.0f, 3.0f, 3.0f);
	}

	// 戦闘シーンのスタート処理
	protected override void _InitBattleMode()
	{
		// In battle the panel starts hidden.
		m_pPanelObject.SetActive(false);
	}

	#endregion
	
	// 処理開始
	public override void StartProc(CharaBaseClass baseClass)
	{
		int	i;
		
		// Each guard returns before any state changes. The trap fires only in battle, for a hero
		// not in enemy mode, while unused, and m_bAllStop set at the end limits it to one firing.
		if (m_bAllStop)
		{
			return;
		}
		
		if (m_eSceneType != FactorySceneType.Battle)
		{
			return;
		}
		
		if (baseClass.GetCharacterMode() == CharacterMode.Enemy)
		{
			return;
		}

		if (IsTrapUse())
		{
			return;
		}
		
		if (!baseClass.IsHero())
		{
			return;
		}

		m_bProc = true;

		Vector3	vPos = m_pRootObj.transform.localPosition;
		vPos.z = -10.0f;
		m_pRootObj.transform.localPosition = vPos;
		
		// 包囲された
		baseClass.SetStunMode(150);
		
		// 同じ位置の人を立ち止まらす
		int	iMax = CharacterManager.Instance.GetCharaCount(CharacterType.All);
		
		// Also stuns each other living hero not in enemy mode whose block x and y both match this
		// trap's block.
		for (i = 0; i < iMax; i++)
		{
			CharaBaseClass	pCharBase = CharacterManager.Instance.GetChara(CharacterType.All, i);
			
			if (pCharBase == null)
			{
				continue;
			}

			if (pCharBase == baseClass)
			{
				continue;
			}
			
			if (pCharBase.IsDead())
			{
				continue;
			}

			if (!pCharBase.IsHero())
			{
				continue;
			}
			
			if (pCharBase.GetCharacterMode() == CharacterMode.Enemy)
			{
				continue;
			}
			
			if (pCharBase.GetBlockPos().y != GetBlockPos().y)
			{
				continue;
			}
			
			if (pCharBase.GetBlockPos().x != GetBlockPos().x)
			{
				continue;
			}

			pCharBase.SetStunMode(150);
		}

		// エフェクト作成
		Vector3	vEffPos = GetPosition();
		// The cage effect spawns 5 units above the trap's position.
		vEffPos.y += 5.0f;
		EffectManager.Instance.CreateEffect( EffectType.MetalCage, vEffPos, true ,false, string.Empty);
		
		// SE再生
		SoundManager.Instance.PlaySE( SE_LIST.EFFECT_BIND, false );

		// Marks the trap spent. m_bAllStop blocks further StartProc and _Process work, SetTrapUse
		// switches the menu to recycling, and the renderers, collider, root object and collision
		// are all turned off.
		m_bAllStop = true;
		SetTrapUse(true);
		for (i = 0; i < m_pRenderer.Count; i++)
		{
			m_pRenderer[i].enabled = false;
		}
		m_pCollider.enabled = false;
		m_pRootObj.SetActive(false);
		RemoveCollision();
	}
	
	// 処理中か
	public override bool IsProcessing()
	{
		return m_bProc;
	}
	
	#region アニメーションチェンジ
	private void _ChengeAnime()
	{
		m_pAnimation.Play("Wait");
	}
	#endregion

	// メイン処理
	protected override void _Process()
	{
		if (m_eSceneType == FactorySceneType.Battle)
		{
			// Runs before the m_bAllStop check, so the animation switch still happens after the
			// trap is spent.
			if (!m_bInitAnime && !m_pAnimation.IsPlaying("Init"))
			{
				_ChengeAnime();
				m_bInitAnime = true;
			}
		}
		
		if (m_bAllStop)
		{
			return;
		}
		
		if (m_eSceneType != FactorySceneType.Battle)
		{
			return;
		}
		
		if (!m_bProc)
		{
			return;
		}
		
	}
}
