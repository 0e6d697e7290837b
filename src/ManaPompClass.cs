/*
 * Produces mana over time for a placed pump facility and lets the player collect it by tapping a
 * button above the pump. _Initialize reads the pump's level row and item data for production per
 * interval, storage cap, boost multiplier and interval length. In producing scenes, _Process runs
 * each frame: it keeps the boost multiplier current, converts whole intervals elapsed since
 * m_lastUpdateDate into stored mana, shows the collect button once 10 or more is stored, and turns
 * a press and release on that button into GetMana. GetMana moves stored mana into the player's
 * global total, resets the base time and plays feedback, while the base time, stored amount and
 * boost state round-trip through the JSON save methods.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LitJson;

//-----------------------------------------------------------
// マナポンプクラス
// マナを製造し、プレイヤーにストックする施設
//-----------------------------------------------------------
public class ManaPompClass : FacilityBaseClass
{
	/// <summary>
	/// Save record that adds the production base time, stored mana and boost state to the common
	/// facility fields; both times are written as DateTime.ToBinary values in string form.
	/// </summary>
	private class ManaPompSaveData : FacilityBaseSaveData
	{
		public string m_lastUpdateDate; // マナ製造基準時刻
		public NumberInfo m_iManaValue; // 製造マナ量
		public string m_sBoostEndTime;   // ブースト時間
		public bool m_bBoost;           // ブーストしてるか
	}
	/// <summary>
	/// Mana added per elapsed interval; _Initialize overwrites it from the level row's parameter A,
	/// and SetProductValue can change it.
	/// </summary>
	private int		m_iManaAddValue	= 50;	// ポンプ一つあたりのマナ製造数(1分あたり)

	private bool	m_bInitAnime;			// 初期アニメーションしたか
	private int		m_iAnimIndex;			// 現在のアニメーションの位置
	/// <summary>
	/// Names of the model's animation states in enumeration order; indices 0-3 serve as the
	/// fill-band start animations and 4-7 as the matching wait animations, so at least eight states
	/// are indexed.
	/// </summary>
	private List<string>	m_pAnimNameList;	// アニメーション名リスト

	private	InputManager	m_pInputMng;		// インプットマネージャ
	private NumberInfo		m_iManaValue;		// 製造マナ量
	/// <summary>
	/// Configured multiplier from the item's parameter 3; _Process copies it into m_iBoostValue on
	/// each frame while the boost period is running.
	/// </summary>
	private int             m_iBoost = 1;       // ブースト倍率
	/// <summary>
	/// Multiplier actually applied in _CulcCollectManaValue; it is 1 outside a boost and EndBoost
	/// resets it to 1.
	/// </summary>
	private int             m_iBoostValue = 1;      // ブースト倍率
    /// <summary>
    /// True while the collect button is on screen; it switches _Process from the production check
    /// to button handling, and GetMana clears it.
    /// </summary>
    private bool m_bDispManaCollectBtn;		// マナ回収ボタン表示フラグ
	/// <summary>
	/// Set from outside through SetCollectButtonTouch; outside tutorials, GetMana does nothing
	/// unless this is true.
	/// </summary>
	private bool m_bSelectManaCollectBtn;	// マナ回収ボタン選択フラグ

	/// <summary>
	/// Base time for production: whole intervals since this moment become mana, and it moves to the
	/// current time whenever mana is added or collected.
	/// </summary>
	private DateTime m_lastUpdateDate;	// マナ製造基準時刻
	private TimeSpan m_tIntervalTime;	// インターバル時間

	/// <summary>
	/// Records that the current touch began on the collect button, so a collection needs both the
	/// press and the release to land on it.
	/// </summary>
	private bool m_bCollectButtonTouch;	// 回収ボタンタッチフラグ
	private GameObject m_pCollectButton;	// 回収ボタンオブジェクト
	private Material m_pCollectBtnMaterial;// 回収ボタンマテリアル
	enum DispTexture {				// テクスチャ切り替え
		CollectBtn = 0,		
		CollectDisableBtn,
	}
	/// <summary>
	/// Texture currently on the button; it starts at CollectBtn, so the first swap happens only
	/// when player mana is full.
	/// </summary>
	private DispTexture m_eCollectButtonType;

	private GameObject		m_pBoostEffectObj;	// ブースト中のエフェクトオブジェクト
	/// <summary>
	/// Amount deducted from the stored mana, truncated to int, each time ToJsonString runs; it is
	/// set through AddSubMana.
	/// </summary>
	private float           m_fSubValue;        // マナ減算

	// JSON変換処理
	public override string ToJsonString()
	{
		string jsonstring = "";

		// JSON出力用
		ManaPompSaveData saveData = new ManaPompSaveData();
		saveData.Ver = 1;
		saveData.Hp = m_iHitPoint.GetValue();
		saveData.Lv = m_iLevel;
		saveData.Type = (int)m_eFacilityType;
		saveData.Date = m_completeDate.ToBinary().ToString();
		saveData.Make = m_iMakingFlag;

		saveData.m_lastUpdateDate = m_lastUpdateDate.ToBinary().ToString();
		saveData.m_sBoostEndTime = m_tBoostEndTime.ToBinary().ToString();
        saveData.m_bBoost = m_bBoost;

        // The deduction is applied to the live store and not only to the record, so every call to
        // ToJsonString deducts again.
        m_iManaValue.SubValue((int)m_fSubValue);
        saveData.m_iManaValue = m_iManaValue;
        jsonstring = JsonMapper.ToJson(saveData);

		return jsonstring;
	}

	// JSON読み込み処理
	public override void LoadFromJsonString(string data)
	{
		ManaPompSaveData saveData = JsonMapper.ToObject<ManaPompSaveData>(data);

		// Records with any other version are ignored and leave every field as it was.
		if (saveData.Ver == 1)
		{
			SetLevel(saveData.Lv);
			SetHitPoint(saveData.Hp);
			SetFacilityType((FacilityType)saveData.Type);
			m_completeDate = System.DateTime.FromBinary(long.Parse(saveData.Date));
			m_iMakingFlag = saveData.Make;
			m_lastUpdateDate = System.DateTime.FromBinary(long.Parse(saveData.m_lastUpdateDate));
			m_iManaValue = saveData.m_iManaValue;

			// An absent end time leaves m_tBoostEndTime at its current value.
			if(saveData.m_sBoostEndTime != null)
			{
				m_tBoostEndTime = System.DateTime.FromBinary(long.Parse(saveData.m_sBoostEndTime));
			}
			m_bBoost = saveData.m_bBoost;
			// The boost effect is only rebuilt in the Edit scene; other scenes load the boost flag
			// without any effect object.
			if(m_bBoost && m_eSceneType == FactorySceneType.Edit)
			{
				EffectBaseClass eff = m_pEffMng.CreateEffect(EffectType.FacilityBoost, GetPosition(), false, true, String.Empty);
				m_pBoostEffectObj = eff.transform.gameObject;
				m_pBoostEffectObj.transform.parent = transform;
				m_pBoostEffectObj.transform.localPosition = new Vector3(0, 0, -5);
				m_pBoostEffectObj.transform.localScale = new Vector3(1, 1, 0);
			}

			// This runs after SetLevel so the row matches the loaded level; the loaded amount is
			// kept and only its cap is replaced.
			FacilityItem	fitem = FacilityItemManager.Instance.GetItem(FacilityType.ManaPomp);
			string iFacLevelID = fitem.GetItemID();
			FacilityLevelInfo	fInfo = FacilityItemManager.Instance.GetLevelInfo(iFacLevelID);
			FacilityLevelItem	item = fInfo.GetItem(GetLevel());
			m_iManaValue.SetMaxValue(item.GetPramB());		// パラメータB＝最大マナ量
		}
	}

	// 初期アニメーションフラグ取得
	public bool IsInitAnime()
	{
		return m_bInitAnime;
	}

	// マナ値取得
	public NumberInfo GetManaValue()
	{
		return m_iManaValue;
	}

	// 前回マナ製造時間取得
	public DateTime GetLastUpdateDate()
	{
		return m_lastUpdateDate;
	}

	// 前回マナ製造時間セット
	public void SetLastUpdateDate(DateTime tTime)
	{
		m_lastUpdateDate = tTime;
	}

	// 初期化
	protected override void _Initialize()
	{
		FacilityItem	fitem = FacilityItemManager.Instance.GetItem(FacilityType.ManaPomp);
		string iFacLevelID = fitem.GetItemID();	//レベルアップアイテムの初期化必要。
		FacilityLevelInfo	fInfo = FacilityItemManager.Instance.GetLevelInfo(iFacLevelID);
		FacilityLevelItem	item = fInfo.GetItem(m_iLevel);

		m_pRootObj = transform.FindChild("offset").gameObject;
		GameObject	model = m_pRootObj.transform.FindChild("chr_skin").gameObject;
		m_pRenderer = new List<Renderer>();
		for (int i = 0; i < model.transform.childCount; i++)
		{
			MeshRenderer rend = model.transform.GetChild(i).GetComponent<MeshRenderer>();			
			m_pRenderer.Add(rend);
		}
		m_pCollider = GetComponent<BoxCollider>();
		m_vCenterPos = m_pCollider.bounds.center;
		m_vSize = m_pCollider.bounds.extents;

		m_pAnimation = model.GetComponent<Animation>();
		m_pAnimNameList = new List<string>();
		// Collects every state the model's Animation holds; both the start and wait animation
		// choices index into this list.
		foreach (AnimationState state in m_pAnimation)
		{
			m_pAnimNameList.Add(state.name);
		}

		{
			// The collect button starts hidden with its collider enabled; _Process shows it once
			// enough mana is stored.
			m_pCollectButton = transform.FindChild("ManaCollectButton").gameObject;
			m_pCollectBtnMaterial = m_pCollectButton.GetComponent<MeshRenderer>().material;
			m_pCollectButton.GetComponent<Collider>().enabled = true;
			m_pCollectButton.SetActive(false);
		}

		m_iBlockSize = fitem.GetBlockSize();	// 占有サイズ設定
		m_iZocSize = fitem.GetZocSize();	// 攻撃範囲

		InitHitPoint(fitem.GetHP(m_iLevel));			// 施設HP

		// パラメータＡ＝マナ製造数
		// パラメータＢ＝最大貯蔵数
		// パラメータＣ＝ブースト可能フラグ
		m_iManaValue = new NumberInfo(0, item.GetPramB());

		// アイテムパラメータ
		m_iBoost = fitem.GetParam3();
		m_iManaAddValue = item.GetPramA();

		// パラメータ４＝マナ製造インターバル秒数
		m_tIntervalTime = fitem.GetParam4();

		_initFacilityBase();

		// The collision radius is 30% of the footprint width, e.g. a 3-block pump with blocks 2
		// units wide gives 3 * 2 * 0.3 = 1.8.
		float radius = m_iBlockSize * m_pMapMng.GetBlockWidth() * 0.3f;
		initCollision(radius);
		AddCollision();
		SetGroupMask( (int)GroupMaskType.Facility );

		m_pInputMng = InputManager.Instance;
		m_eMenuMode = OperationMenuMode.ManaCollection;
	}

	// 施設のオペレーションメニューのモードを返す。
	public override OperationMenuMode GetOperationMenuMode()
	{
		// Boost availability is read from the ManaPomp level table at this pump's level.
		FacilityItem fitem = FacilityItemManager.Instance.GetItem(FacilityType.ManaPomp);
		string iFacLevelID = fitem.GetItemID();
		FacilityLevelInfo fInfo = FacilityItemManager.Instance.GetLevelInfo(iFacLevelID);
		FacilityLevelItem item = fInfo.GetItem(m_iLevel);

		// ブーストメニューを生成するタイミングであればブーストメニューにする
		if(GlobalVariable.Instance.IsBoostMenu())
		{
			m_eMenuMode = OperationMenuMode.BoostMana;

			// ブーストできなければマナ回収メニュー
			if (item.GetPramC() <= 0)
			{
				m_eMenuMode = OperationMenuMode.ManaCollection;
			}
		}
		else
		{
			m_eMenuMode = OperationMenuMode.ManaCollection;
		}

		return m_eMenuMode;
	}

	// 作成開始/完了時間セット
	public override bool InitCreateTime(DateTime tTime)
	{
		// The production base starts one interval after completion, so with a 60 s interval,
		// completion at t sets the base to t+60 and mana first appears at t+120. The method always
		// returns false.
		SetCompleteDate(tTime);
		m_lastUpdateDate = tTime.Add(m_tIntervalTime);

		return false;
	}

	// 貯蔵マナ量計算
	private void _CulcCollectManaValue(DateTime nowTime, DateTime lastDate)
	{
		int iManaCount = 0;
		double dSecTotal = 0;
		double dManaAddSec = 0;

		// Only whole intervals count: 150 s elapsed with a 60 s interval gives 2, and a base time
		// still in the future gives a count of zero or less and adds nothing.
		dSecTotal = nowTime.Subtract(lastDate).TotalSeconds;
		dManaAddSec = m_tIntervalTime.TotalSeconds;
		iManaCount = (int)(dSecTotal / dManaAddSec);

		if(iManaCount > 0)
		{
			// Adds production times count times the active multiplier, e.g. 50 * 2 * 3 = 300
			// during a triple boost.
			m_iManaValue.AddValue(m_iManaAddValue * iManaCount * m_iBoostValue);
			_ChengeWaitAnime();
			// The base jumps to now, so any partial interval left over (30 s in the example) is
			// not carried forward.
			m_lastUpdateDate = nowTime;
		}		
	}
	
	// 毎フレーム更新処理
	protected override void _Process()
	{
		if (m_bAllStop)	return;

		if (!m_bInitAnime)
		{
			// The start animation picked by _SetInitAnimation plays to its end once, then the wait
			// animation for the current fill band takes over; this step runs even in the scenes
			// that return below.
			if (!m_pAnimation.IsPlaying(m_pAnimNameList[m_iAnimIndex]))
			{
				_ChengeWaitAnime();
				m_bInitAnime = true;
			}
		}
		
		// Production, boost handling and collection run only in the scene types not listed here,
		// such as Edit.
		if (m_eSceneType == FactorySceneType.Shop)		return;
		if (m_eSceneType == FactorySceneType.Battle)	return;
		if (m_eSceneType == FactorySceneType.Infomation)	return;
		if (m_eSceneType == FactorySceneType.Viewer)	return;


		// ブロック生成アニメーション中は、動作停止
		if(m_pBlockenModel != null)
        {
			return;
        }

		// While the boost period is running the configured multiplier applies; on the first frame
		// past its end with m_bBoost still set, EndBoost drops back to 1 and removes the effect.
		if(!IsEndBoost())
		{
			m_iBoostValue = m_iBoost;
		}
		else
		{
			if(m_bBoost)
			{
				EndBoost();
			}
		}

		if(!m_bDispManaCollectBtn)
		{
			// シーン表示時、かつ最後の更新から数分経っていたら回収ボタンを表示する
			if( m_eSceneType != FactorySceneType.Battle && IsCompleteData())
			{
				// Mana is produced here only while the button is hidden; once the button is up, no
				// further intervals are converted until GetMana runs.
				_CulcCollectManaValue(GlobalVariable.Instance.GetNowTime(), m_lastUpdateDate);

				// The button appears only from 10 stored mana upward; below that the amount keeps
				// accumulating without any button.
				if(m_iManaValue.GetValue() >= 10)
				{
					m_pCollectButton.SetActive(true);
					m_pCollectButton.GetComponent<Collider>().enabled = true;

					// マナ回収ボタン表示
					m_bDispManaCollectBtn = true;
				}
			}
		}
		else if(m_bDispManaCollectBtn)
		{
			// プレイヤーが保持で解るマナがMaxだとロックテクスチャに差し替える。
			if(GlobalVariable.Instance.GetManaValue().IsMax())
			{
				// When the player's global mana is full, the button gets the locked texture and
				// its collider is disabled, and touch handling is skipped unless the
				// mana-collection tutorial step is active.
				if(m_eCollectButtonType != DispTexture.CollectDisableBtn)
				{
					m_pCollectBtnMaterial.mainTexture = (Texture)Resources.Load("design/UI/EditMenu/etc/BtnTex/btn_0175");
					m_pCollectButton.GetComponent<Collider>().enabled = false;
					m_eCollectButtonType = DispTexture.CollectDisableBtn;
				}
				// マナ回収チュートリアル中なら、回収出来るようにする
				if(TutorialManager.Instance.GetTutorialType() == Tutorial.Edit && TutorialManager.Instance.GetNowParam() == TutorialParam.GET_MANA)
				{
					// 処理なし
				}
				else
				{
					return;
				}
			}
			// プレイヤーが保持で解るマナがMaxではないのであれば、差し替える
			else if(m_eCollectButtonType != DispTexture.CollectBtn)
			{
				m_pCollectBtnMaterial.mainTexture = (Texture)Resources.Load("design/UI/EditMenu/etc/BtnTex/btn_0174");
				m_pCollectButton.GetComponent<Collider>().enabled = true;
				m_eCollectButtonType = DispTexture.CollectBtn;
			}
			// マナ回収チュートリアル中なら、回収出来るようにする
			if(TutorialManager.Instance.GetTutorialType() == Tutorial.Edit && TutorialManager.Instance.GetNowParam() == TutorialParam.GET_MANA)
			{
				if(m_eCollectButtonType != DispTexture.CollectBtn)
				{
					m_pCollectBtnMaterial.mainTexture = (Texture)Resources.Load("design/UI/EditMenu/etc/BtnTex/btn_0174");
					m_pCollectButton.GetComponent<Collider>().enabled = true;
					m_eCollectButtonType = DispTexture.CollectBtn;
				}
			}

			// Begin records whether the ray hit the button, Ended calls GetMana only if that
			// earlier press also hit it, and the flag is cleared after every release; rays reach
			// 100 units from the main camera.
			if(m_pInputMng.IsTouch())
			{
				if(m_pInputMng.GetState() == InputManager.State.Begin)
				{
					m_bCollectButtonTouch	= false;
					RaycastHit h;
					Ray ray = Camera.main.ScreenPointToRay(m_pInputMng.GetTouchPos());
					if(Physics.Raycast (ray, out h, 100))
					{
						if(m_pCollectButton == h.collider.gameObject)
						{
							m_bCollectButtonTouch = true;
						}
					}
				}
				if(m_pInputMng.GetState() == InputManager.State.Ended)
				{
					RaycastHit h;
					Ray ray = Camera.main.ScreenPointToRay(m_pInputMng.GetTouchPos());
					if(Physics.Raycast (ray, out h, 100))
					{
						if(m_pCollectButton == h.collider.gameObject)
						{
							if(m_bCollectButtonTouch)
							{
								GetMana();
							}
						}
					}
					m_bCollectButtonTouch	= false;
				}
			}
		}
	}

	// 情報モード移行後の処理
	protected override void _InitInfomationMode()
	{
		// Through the scene type, information mode also stops further production and collection in
		// _Process.
		m_eSceneType = FactorySceneType.Infomation;
		m_bDispManaCollectBtn = false;

		if(m_pCollectButton != null)
			m_pCollectButton.SetActive(false);
	}

	// ゲージ量によって初期アニメーションを流す対象を変更する
	protected override void _SetInitAnimation(bool bLoopAnime)
	{
		// Picks one of four start animations by fill ratio: 0.3 falls in [0.25, 0.5) and plays
		// index 1, while 0.75 or more plays index 3.
		float rate = (float)m_iManaValue.GetValue() / (float)m_iManaValue.GetMaxValue();
		
		if(rate < 0.25f)
		{
			m_iAnimIndex = 0;
		}
		else if(rate < 0.5f)
		{
			m_iAnimIndex = 1;
		}
		else if(rate < 0.75f)
		{
			m_iAnimIndex = 2;
		}
		else
		{
			m_iAnimIndex = 3;
		}

		m_pAnimation.Play(m_pAnimNameList[m_iAnimIndex]);
		
		// Clearing the flag makes _Process wait for this animation to end before switching to the
		// wait animation.
		m_bInitAnime = false;
	}

	// マナを取得する
	public void GetMana()
	{
		// チュートリアル進捗中
		TutorialManager tutorial = TutorialManager.Instance;

		// マナを取得しない
		if (tutorial.IsProcess())
		{
			// During a tutorial, collection is blocked only while a dialogue, frame or OK-button
			// action is in progress, and the selection, empty and full checks below are skipped.
			if (tutorial.GetNowAction() == TutorialAction.MAID_FRAME_IN			|| tutorial.GetNowAction() == TutorialAction.MAID_FRAME_OUT 
				|| tutorial.GetNowAction() == TutorialAction.FUKIDASHI_IN		|| tutorial.GetNowAction() == TutorialAction.FUKIDASHI_OUT
				|| tutorial.GetNowAction() == TutorialAction.KNIGHT_FRAME_IN	|| tutorial.GetNowAction() == TutorialAction.KNIGHT_FRAME_OUT
				|| tutorial.GetNowAction() == TutorialAction.KNIGHT_FUKIDASHI_IN || tutorial.GetNowAction() == TutorialAction.KNIGHT_FUKIDASHI_OUT
				|| tutorial.GetNowAction() == TutorialAction.TALK				|| tutorial.GetNowAction() == TutorialAction.KNIGHT_TALK
				|| tutorial.GetNowAction() == TutorialAction.DISP_OK_BTN		|| tutorial.GetNowParam()  == TutorialParam.OK_BUTTON)
			{
				return;
			}
		}
		else
		{
			// Outside tutorials, collection needs the button selected through
			// SetCollectButtonTouch, a non-empty store and a player total below its maximum.
			if(!m_bSelectManaCollectBtn)	return;
			if (m_iManaValue.GetValue() == 0) return;			// チュートリアル中でない場合は、マナが無ければだめ
			if (GlobalVariable.Instance.GetManaValue().IsMax()) return;
		}
		
		// 最終的な製造数取得(マナ)
		_CulcCollectManaValue(GlobalVariable.Instance.GetNowTime(), m_lastUpdateDate);

		// マナを計算する
		int iSetManaValue = GlobalVariable.Instance.AddAssetCost(AssetCostKind.Mana, m_iManaValue.GetValue());
		// The return value of AddAssetCost becomes what stays in the pump and the difference is
		// shown as collected: with 300 stored and 100 returned, 200 is displayed and 100 remains.
		int iDispMana = m_iManaValue.GetValue() - iSetManaValue;
		m_iManaValue.SetValue(iSetManaValue);

		// UpArrow非表示
		MapManager.Instance.UpdateFacilityUpgradeIcon();

		// 先に範囲チェックをしたのでここで待機アニメーションをする
		_ChengeWaitAnime();

		// 最大マナ量を更新
		GlobalVariable.Instance.UpdateMaxManaValue();
		SoundManager.Instance.PlaySE(SE_LIST.EFFECT_MANA, false);

		m_bDispManaCollectBtn = false;
		m_pCollectButton.SetActive(false);

		// GetManaエフェクト生成
		EffectBaseClass	eff;
		Vector3 vPos = new Vector3();
		vPos.y = GetModelSize().y;
		eff = m_pEffMng.CreateEffect(EffectType.GetMana, vPos, true, false, String.Empty);
		eff.gameObject.transform.parent = transform;
		eff.SetPosition(vPos);

		// GetMana(収穫したマナ量)を表示
		GameObject go = (GameObject)Instantiate(Resources.Load("Prefab/UI/UpNumber"));
		UpNumberClass num = go.GetComponent<UpNumberClass>();
		Color DispColer = new Color(0.14f, 0.87f, 0.62f);
		num.Initialize(iDispMana, DispColer, transform.position);

		// 毎回、直近の収穫時刻を更新
		m_lastUpdateDate = GlobalVariable.Instance.GetNowTime();

		// データを更新する。
		if (m_eSceneType == FactorySceneType.Edit)
		{
			// In the Edit scene the map editor is told about the changed facility.
			MapEditorProc map = GameObject.Find("MapEditorProcObj").GetComponent<MapEditorProc>();
			map.UpdateFacility(this, true, false);
		}

		// チュートリアルのマナ収穫の場合は施設をアップデートする
		if(TutorialManager.Instance.GetNowParam() == TutorialParam.GET_MANA)
		{
			//-=- 自動アップロード処理
			FacilityAutoUpload.Instance.AddSyncData(SYNC_DATA_TYPE.UPDATE, GetBlockPos(), this);
			FacilityAutoUpload.Instance.AddSyncPlayerSaveData();

			// Only during the mana-collection tutorial step is the pump queued for upload together
			// with the player data, and the tutorial advanced.
			TutorialManager.Instance.NextStep();
			TutorialManager.Instance.YajirushiOff();
		}
	}
	
	// ゲージ量によって待機アニメーションの対象を変更する
	private void _ChengeWaitAnime()
	{
		// Uses the same four fill bands as _SetInitAnimation, but plays the matching wait
		// animation four places later in the list.
		float rate = (float)m_iManaValue.GetValue() / (float)m_iManaValue.GetMaxValue();
		
		if(rate < 0.25f)
		{
			m_iAnimIndex = 0;
		}
		else if(rate < 0.5f)
		{
			m_iAnimIndex = 1;
		}
		else if(rate < 0.75f)
		{
			m_iAnimIndex = 2;
		}
		else
		{
			m_iAnimIndex = 3;
		}
		
		m_pAnimation.Play(m_pAnimNameList[m_iAnimIndex+4]);
	}

	// マナを取得できるか
	public bool IsGetMana()
	{
		// Same empty and full checks as GetMana's non-tutorial path, without the button-selection
		// requirement.
		if (m_iManaValue.GetValue() == 0) return false;			// マナがなければだめ
		if (GlobalVariable.Instance.GetManaValue().IsMax()) return false;

		return true;
	}

	public int GetBoostValue()
	{
		return m_iBoost;
	}

	// ブースト処理
	public override void SetBoost()
	{
		m_bBoost = true;

		DateTime nowTime = GlobalVariable.Instance.GetNowTime();
		FacilityItem	fitem = FacilityItemManager.Instance.GetItem(FacilityType.ManaPomp);
		// Boost length comes from the ManaPomp item and is measured from the game's current time;
		// the multiplier itself takes effect on the next _Process frame.
		m_tBoostEndTime = nowTime.Add(fitem.GetBoostTime());

		EffectBaseClass eff = m_pEffMng.CreateEffect(EffectType.FacilityBoost, GetPosition(), false, true, String.Empty);
		m_pBoostEffectObj = eff.transform.gameObject;
		m_pBoostEffectObj.transform.parent = transform;
		m_pBoostEffectObj.transform.localPosition = new Vector3(0, 0, -5);
		m_pBoostEffectObj.transform.localScale = new Vector3(1, 1, 0);
	}
	
	// ブースト終了
	public void EndBoost()
	{
		m_bBoost = false;

		m_iBoostValue = 1;

		if(m_pBoostEffectObj != null)
		{
			Destroy(m_pBoostEffectObj);
			m_pBoostEffectObj = null;
		}
	}

	// ブースト終了判定
	public bool IsEndBoost()
	{
		// The comparison is strict, so an end time equal to the current time still counts as
		// running.
		return m_tBoostEndTime < GlobalVariable.Instance.GetNowTime();
	}

	// 回収ボタンを選択
	public override void SetCollectButtonTouch(bool bTouch)
	{
        m_bSelectManaCollectBtn = bTouch;
	}

	// マナをプラスする
	public void AddManaValue(int iVal)
	{
		m_iManaValue.AddValue(iVal);
	}

	public override int GetProductValue()
	{
		return m_iManaAddValue;
	}

	/// <summary>
	/// _Initialize overwrites this value from the level row.
	/// </summary>
	public override void SetProductValue(int iValue)
	{
		m_iManaAddValue = iValue;
	}

	private void AddSubMana(float fValue)
	{
		m_fSubValue = fValue;
	}
	// ポンプの回収不能ポップアップチェック.
	protected override void CulcCollectPompValue(DateTime nowTime)
	{
		// Converts elapsed intervals into stored mana only once the pump is complete.
		if(IsCompleteData())
		{
			_CulcCollectManaValue(nowTime, m_lastUpdateDate);
		}
	}	
}
