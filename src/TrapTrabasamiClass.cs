/*
 * A one-shot clamp trap facility. In battle, StartProc arms it for a non-hero character that is
 * neither in enemy mode nor flying, showing the hidden chr_skin model and playing its "Attack"
 * animation. _Process then counts calls. On the 10th call it stuns matching characters standing on
 * this trap's block and spawns a damage effect. On the 60th call it marks itself used and hides
 * its renderers, collider and model. Saving, loading, the grey used icon, the recycling menu
 * choice and the per-scene panel setup follow the cage trap's pattern.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class TrapTrabasamiClass : FacilityBaseClass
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
	/// Set by StartProc and never cleared, so IsProcessing keeps returning true after the trap is
	/// spent.
	/// </summary>
	private bool				m_bProc;				// 処理の開始
	/// <summary>
	/// Calls left until the stun hit. StartProc sets it to 10.
	/// </summary>
	private int					m_iCountdownTimer;		// カウントダウン
	/// <summary>
	/// Calls left until shutdown. StartProc sets it to 60, so shutdown comes 50 calls after the
	/// hit.
	/// </summary>
	private int					m_iTimer;				// タイマー毎に削除
	private bool				m_bInitAnime;			// 初期化アニメーションが終わったか
	// 爆弾のランクによるパラメーターアップ
	private Animation			m_pAttackAnimation;
	private float				m_fAddDamage =	10.0f;
	
	// コンストラクタ
	public TrapTrabasamiClass():base() {}
	
	// セーブデータをJsonで取得
	public override string ToJsonString()
	{
		TrapBomSaveData	data = new TrapBomSaveData();
		
		// Writes format version 1, the only version LoadFromJsonString applies.
		data.Ver = 1;
		data.Hp = m_iHitPoint.GetValue();
		data.Lv = m_iLevel;
		data.Type = (int)m_eFacilityType;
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
		
		// A record with any other version is ignored.
		if (saveData.Ver == 1)
		{
			SetLevel(saveData.Lv);
			SetHitPoint(saveData.Hp);
			SetFacilityType((FacilityType)saveData.Type);
			m_completeDate = System.DateTime.FromBinary(long.Parse(saveData.Date));
			m_iMakingFlag = saveData.Make;
			m_bTrapUse = saveData.m_bUse;
			// Refreshes the icon so that a trap saved as used loads grey.
			DispTrap();
		}
	}
	
	// 初期化処理
	protected override void _Initialize()
	{
		// Block size, ZOC size, HP and attack point are read from the FacilityType.TrapBom item at
		// the current m_iLevel.
		FacilityItem		pItem = FacilityItemManager.Instance.GetItem(FacilityType.TrapBom);
		FacilityLevelInfo	pLevelItem = FacilityItemManager.Instance.GetLevelInfo(pItem.GetItemID());
		
		m_pPanelObject = transform.FindChild("offset/Panel").gameObject;
		// The root object here is the chr_skin model, which stays hidden until StartProc activates
		// it.
		m_pRootObj = transform.FindChild("chr_skin").gameObject;
		m_pRenderer = new List<Renderer>();
		for (int i = 0; i < m_pPanelObject.transform.childCount; i++)
		{
			MeshRenderer	pMesh = m_pPanelObject.transform.GetChild(i).GetComponent<MeshRenderer>();

			m_pRenderer.Add(pMesh);
		}
		

		m_vCenterPos = new Vector3(0, 1.5f, 0);
		m_pCollider = GetComponent<BoxCollider>();
		m_vSize = m_pCollider.bounds.extents;
		m_pAnimation = m_pPanelObject.GetComponent<Animation>();
		// Animation on the clamp model, used to play "Attack" when the trap fires.
		m_pAttackAnimation = m_pRootObj.GetComponent<Animation>();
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
		string		strFileName = "trp_0001_icon_tex";

		if (m_bTrapUse)
		{
			strFileName = "trp_0001_icon_grey_tex";
		}
		Texture2D			resource =(Texture2D)Resources.Load("design/bg/facilities/" + strFileName); 
		
		for (int i = 0; i < m_pRenderer.Count; i++)
		{
			MeshRenderer pMesh = (MeshRenderer)m_pRenderer[i];
			
			// sharedMaterial is the asset itself, so the texture change reaches every renderer
			// sharing it.
			pMesh.sharedMaterial.mainTexture = resource;
		}
	}
	
	// オペレーション用メニューモード取得
	public override OperationMenuMode GetOperationMenuMode()
	{
		int		iMax = m_pMapMng.GetTrapDataCount();
		int		iTrapCount = 0;

		// An unused trap gets the plain Trap menu.
		if (!IsTrapUse())
		{
			return OperationMenuMode.Trap;
		}
		
		if (IsTrapUse())
		{
			iTrapCount++;
		}
		// Counts this trap plus each used entry in the map trap list. A count of 1 gives
		// RecyclingTrap, and anything higher gives RecyclingTrapSelectBtn.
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
		// Every non-battle scene hides the clamp model and shows the panel. The shop and
		// information views also place the panel at its local origin at triple size.
		m_pRootObj.SetActive(false);
		m_pPanelObject.SetActive(true);
	}

	// 編集画面が終わるまで待機
	protected override void _InitEditWaitingMode()
	{
		m_pRootObj.SetActive(false);
		m_pPanelObject.SetActive(true);
	}
	
	// 店表示時のスタート処理
	protected override void _InitShopMode()
	{
		m_pRootObj.SetActive(false);
		m_pPanelObject.SetActive(true);
		m_pPanelObject.transform.localPosition = new Vector3(0, 0.0f, 0);
		m_pPanelObject.transform.localScale = new Vector3(3.0f, 3.0f, 3.0f);
	}

	// 情報表示時のスタート処理
	protected override void _InitInfomationMode()
	{
		m_pRootObj.SetActive(false);
		m_pPanelObject.SetActive(true);
		m_pPanelObject.transform.localPosition = new Vector3(0, 0.0f, 0);
		m_pPanelObject.transform.localScale = new Vector3(3.0f, 3.0f, 3.0f);
	}

	// 戦闘シーンのスタート処理
	protected override void _InitBattleMode()
	{
		// In battle both the model and the panel start hidden, so nothing of the trap shows until
		// StartProc.
		m_pRootObj.SetActive(false);
		m_pPanelObject.SetActive(false);
	}

	#endregion
	
	// 処理開始
	public override void StartProc(CharaBaseClass baseClass)
	{
		// The guards do not check m_bProc. A second qualifying character before shutdown therefore
		// passes them and resets both counters to 10 and 60.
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
		
		// 空中移動
		if (baseClass.GetSkyMode() == CharaGaitType.Fly)
		{
			return;
		}

		if (IsTrapUse())
		{
			return;
		}
		
		if (baseClass.IsHero())
		{
			return;
		}

		m_bProc = true;
		m_iCountdownTimer = 10;
		m_iTimer = 60;
		
		// オブジェクトを発現させる
		m_pRootObj.SetActive(true);
		m_pAttackAnimation.Play("Attack");
		// Moves the model to z -10 in its parent's local space.
		Vector3	vPos = m_pRootObj.transform.localPosition;
		vPos.z = -10.0f;
		m_pRootObj.transform.localPosition = vPos;
		
		// SE再生
		SoundManager.Instance.PlaySE( SE_LIST.EFFECT_SCISSORS, false );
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
			// Runs before the guards, so the "Init" to "Wait" switch happens even once the trap is
			// spent.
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
		
		// カウントダウン
		--m_iCountdownTimer;
		if (m_iCountdownTimer == 0)
		{
			int	i;
			int	iMax = CharacterManager.Instance.GetCharaCount(CharacterType.All);
			FacilityBlockPos	sPosF = GetBlockPos();
			
			for (i = 0; i < iMax; i++)
			{
				CharaBaseClass	pCharBase = CharacterManager.Instance.GetChara(CharacterType.All, i);
				FacilityBlockPos	sPosT;
				
				// The block position is computed for every character before the filters run.
				pCharBase.CulcBlockPos(out sPosT);

				// 死んでいる
				if (pCharBase.IsDead())
				{
					continue;
				}
				
				if (pCharBase.GetCharacterMode() == CharacterMode.Enemy)
				{
					continue;
				}

				// 飛んでいる
				if (pCharBase.GetSkyMode() != CharaGaitType.Normal)
				{
					continue;
				}
				
				if (pCharBase.IsHero())
				{
					continue;
				}
			
				// 地面にいてない
				if (!pCharBase.IsOnGround())
				{
					continue;
				}
			
				// 高さが違う
				if (sPosF.y != sPosT.y)
				{
					continue;
				}
			
				// 位置関係
				if (sPosF.x == sPosT.x)
				{
					pCharBase.SetStunMode(90);
				}
			}

			// エフェクト作成
			EffectManager.Instance.CreateEffect( EffectType.DamageUnit, GetPosition(), true ,false, string.Empty);
		}

		// タイマージョーホン
		--m_iTimer;
		// On the 60th call the trap shuts down. Setting m_bAllStop stops all later StartProc and
		// _Process work.
		if (m_iTimer <= 0)
		{
			m_bAllStop = true;
			SetTrapUse(true);
			for (int i = 0; i < m_pRenderer.Count; i++)
			{
				m_pRenderer[i].enabled = false;
			}
			m_pCollider.enabled = false;
			m_pRootObj.SetActive(false);
			RemoveCollision();
		}
	}
}
