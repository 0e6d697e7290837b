/*
 * A gold-producing facility. It adds the level's A parameter × the boost multiplier to its store
 * for each full production interval since m_lastUpdateDate, with the store capped at the level's B
 * parameter. In the Edit scene a collect button appears once the store reaches 10. A touch that
 * both begins and ends on the button calls GetGold, which moves the gold into the player's total
 * and keeps what the total did not take. SetBoost starts a timed multiplier, which _Process
 * applies until it expires and then EndBoost resets. Animation clips 0–3 show the fill level
 * during the init pose, and clips 4–7 during waiting.
 */
using UnityEngine;
using System;

public class GoldPompClass : FacilityBaseClass {

    /// <summary>
    /// Extends the base save record with the production timestamp, the stored gold and the boost
    /// state.
    /// </summary>
    private class GoldPompSaveData : FacilityBaseSaveData
    {
        public string m_lastUpdateDate;
        public NumberInfo m_iGoldValue;
        public string m_sBoostEndTime;
        public bool m_bBoost;       //  施設ブースト(Gold生産施設の場合)
    }

    public GoldPompClass()
      : base()
    {
    }

    public override string ToJsonString()
    {
        string retStr;
        GoldPompSaveData saveData = new GoldPompSaveData();

        saveData.Ver = 1;
        saveData.Hp = m_iHitPoint.GetValue();
        saveData.Lv = m_iLevel;
        saveData.Type = (int)m_eFacilityType;
        saveData.Date = m_completeDate.ToBinary().ToString();
        saveData.Make = m_iMakingFlag;
        saveData.m_lastUpdateDate = m_lastUpdateDate.ToBinary().ToString();
        saveData.m_sBoostEndTime = m_tBoostEndTime.ToBinary().ToString();
        saveData.m_bBoost = m_bBoost;

        //  小数点以下を引く
        m_iGoldValue.SubValue( (int)m_fSubValue );
        // Only the whole part of the accumulated fraction is subtracted before saving, so saving
        // changes live state. For example, 2.7 subtracts 2 and leaves 0.7.
        m_fSubValue -= (int)m_fSubValue;

        saveData.m_iGoldValue = m_iGoldValue;

        retStr = JsonMapper.ToJson(saveData);
        return retStr;
    }

    public override void LoadFromJsonString(string data)
    {
        GoldPompSaveData loadData = JsonMapper.ToObject<GoldPompSaveData>(data);

        if (loadData.Ver == 1)
        {
            SetLevel(loadData.Lv);
            SetHitPoint(loadData.Hp);
            SetFacilityType((FacilityType)loadData.Type);
            m_completeDate = DateTime.FromBinary(long.Parse(loadData.Date));
            m_iMakingFlag = loadData.Make;

            m_lastUpdateDate = DateTime.FromBinary(long.Parse(loadData.m_lastUpdateDate));
            // The loaded store's cap is reset below from the current level table, not taken from
            // the save.
            m_iGoldValue = loadData.m_iGoldValue;
            if (loadData.m_sBoostEndTime != null)
            {
                m_tBoostEndTime = DateTime.FromBinary(long.Parse(loadData.m_sBoostEndTime));
            }
            m_bBoost = loadData.m_bBoost;

			// ゲーム画面の時のみ
			if( m_eSceneType == FactorySceneType.Edit ){
	            if( m_bBoost ){
	                EffectBaseClass effect = m_pEffMng.CreateEffect(EffectType.FacilityBoost, GetPosition(), false, true, string.Empty);
	                m_pBoostEffectObj = effect.transform.gameObject;
	                m_pBoostEffectObj.transform.parent = transform;
	                m_pBoostEffectObj.transform.localPosition = new Vector3(0.0f, 0.0f, -5.0f);
	                m_pBoostEffectObj.transform.localScale = new Vector3(1.0f, 1.0f, 0.0f);
	            }
			}

            // 上限値をセット
            FacilityItem item = FacilityItemManager.Instance.GetItem(FacilityType.GoldPomp);
            FacilityLevelInfo levelInfo = FacilityItemManager.Instance.GetLevelInfo(item.GetItemID());
            FacilityLevelItem levelItem = levelInfo.GetItem(GetLevel());
            m_iGoldValue.SetMaxValue(levelItem.GetPramB());
        }
    }

	private	bool					m_bInitAnime;
	
	public	bool IsInitAnime() {
		return m_bInitAnime;
	}
	
	/// <summary>
	/// Indexes the fill-level band, 0–3. Init clips use it directly and wait clips use it plus 4.
	/// </summary>
	private int						m_iAnimIndex;
	private	System.Collections.Generic.List<string>	m_pAnimNameList;
	private	InputManager					m_pInputMng;
	private	NumberInfo 						m_iGoldValue;					//	生産ゴールド
	/// <summary>
	/// True while the collect button is shown; while false, _Process recomputes production every
	/// frame.
	/// </summary>
	private	bool							m_bDispGoldCollectBtn;
	/// <summary>
	/// Set through SetCollectButtonTouch; outside the tutorial, GetGold does nothing unless it is
	/// true.
	/// </summary>
	private	bool							m_bSelectGoldCollectBtn;
	private DateTime						m_lastUpdateDate;				//	最終更新日
	public  NumberInfo GetGoldValue() {
		return m_iGoldValue;
	}
	public	DateTime GetLastUpdateDate() {
		return m_lastUpdateDate;
	}
	public	void SetLastUpdateDate( DateTime tTime ){
		m_lastUpdateDate = tTime;
	}
	private int						m_iGoldAddValue = 50;		//	生産値
	private int						m_iBoost = 1;				//	ブースト値
	/// <summary>
	/// Multiplier actually used in production: set to m_iBoost while a boost lasts and reset to 1
	/// by EndBoost.
	/// </summary>
	private int						m_iBoostValue = 1;
	private	TimeSpan						m_tIntervalTime;			//	生産時間
	/// <summary>
	/// Records that the current touch began on the collect button, so a press and release both on
	/// it are needed.
	/// </summary>
	private	bool							m_bCollectButtonTouch;
	
	private	GameObject						m_pCollectButton;
	private	Material						m_pCollectBtnMaterial;
	private enum DispTexture {
		CollectBtn,
		CollectDisableBtn,
	}
	/// <summary>
	/// Starts as CollectBtn, the enum's first value, matching the button's initial texture.
	/// </summary>
	private DispTexture						m_eCollectButtonType;
	
    private GameObject              m_pBoostEffectObj;

	protected override void	_Initialize(){
		FacilityItem item = FacilityItemManager.Instance.GetItem( FacilityType.GoldPomp );
        FacilityLevelInfo levelInfo = FacilityItemManager.Instance.GetLevelInfo(item.GetItemID());
        FacilityLevelItem levelItem = levelInfo.GetItem(m_iLevel);

		m_pRootObj = transform.FindChild("offset").gameObject;
		GameObject skin = m_pRootObj.transform.FindChild("chr_skin").gameObject;
		m_pRenderer = new System.Collections.Generic.List<Renderer>();
		for(int ii=0; ii<skin.transform.childCount; ii++){
			MeshRenderer meshRenderer = skin.transform.GetChild(ii).GetComponent<MeshRenderer>();
			m_pRenderer.Add( meshRenderer);
		}

		m_pCollider = GetComponent<BoxCollider>();
		m_vCenterPos = m_pCollider.bounds.center;
		m_vSize = m_pCollider.bounds.extents;

		m_pAnimation = skin.GetComponent<Animation>();
	
		//	Animationの数値を取得
		m_pAnimNameList = new System.Collections.Generic.List<string>();
		// Clip names are stored in the Animation component's order; the code indexes up to
		// position 7, so eight clips are expected.
		foreach( AnimationState state in m_pAnimation ){
			m_pAnimNameList.Add( state.name );
		}
		
		//	ゴールドを集めるボタン
		m_pCollectButton = transform.FindChild("GoldCollectButton").gameObject;
		m_pCollectBtnMaterial = m_pCollectButton.GetComponent<MeshRenderer>().material;
		// The button starts hidden and unclickable until enough gold has been produced.
		m_pCollectButton.GetComponent<Collider>().enabled = false;
		m_pCollectButton.SetActive(false);

        m_iBlockSize = item.GetBlockSize();
        m_iZocSize = item.GetZocSize();
        InitHitPoint(item.GetHP(m_iLevel));

		// The store starts empty with its cap at the level's B parameter; the amount per interval
		// is the A parameter.
		m_iGoldValue = new NumberInfo( 0, levelItem.GetPramB() );
        m_iBoost = item.GetParam3();        // ブースト
		m_iGoldAddValue = levelItem.GetPramA();
		
 		m_tIntervalTime = item.GetParam4();			//	生産時間

		_initFacilityBase();
		initCollision( m_iBlockSize * m_pMapMng.GetBlockWidth() * 0.3f );
		AddCollision();
        SetGroupMask(0x02);

		//	入力ハンドラー
		m_pInputMng = InputManager.Instance;
		
		m_eMenuMode = OperationMenuMode.GoldCollection;
	}

	public override OperationMenuMode GetOperationMenuMode() {
		FacilityItem item = FacilityItemManager.Instance.GetItem( FacilityType.GoldPomp );
        FacilityLevelInfo levelInfo = FacilityItemManager.Instance.GetLevelInfo(item.GetItemID());
        FacilityLevelItem levelItem = levelInfo.GetItem(m_iLevel);

        if (GlobalVariable.Instance.IsBoostMenu())
        {
            // The boost menu is offered only when boost mode is on globally and the level has a
            // positive C parameter; otherwise collection is shown.
            m_eMenuMode = OperationMenuMode.BoostGold;
            // ブースト値がなければ
            if (levelItem.GetPramC() <= 0)
            {
                m_eMenuMode = OperationMenuMode.GoldCollection;
            }
        }
        else {
            m_eMenuMode = OperationMenuMode.GoldCollection;
        }

		return m_eMenuMode;
	}

    //  初期生成時間をセットする
    public override bool InitCreateTime(DateTime tTime)
    {
        //  完成時間
        SetCompleteDate(tTime);

        //  最終更新日時
        m_lastUpdateDate = tTime.Add(m_tIntervalTime);

        //  生産します 
        return false;
    }

	//	生産時間から収穫値を計算する
	private	void	_CulcCollectGoldValue( DateTime nowTime, DateTime lastDate ){
		int CollectValue = 0;
		
		double lastUpdateTime = nowTime.Subtract( lastDate ).TotalSeconds;
		double intervalTime = m_tIntervalTime.TotalSeconds;
		
		// Counts whole intervals only. For example, 150 s elapsed at a 60 s interval gives 2,
		// adding 50 × 2 × 1 = 100. Setting the timestamp to now then drops the remaining 30 s.
		// When fewer than one interval has passed, nothing changes and the partial time keeps
		// accumulating.
		CollectValue = (int)(lastUpdateTime / intervalTime);
		if( CollectValue > 0 ){
			m_iGoldValue.AddValue( m_iGoldAddValue * CollectValue * m_iBoostValue );
			_ChengeWaitAnime();
			m_lastUpdateDate = nowTime;
		}
	}
	
	protected override void	_Process(){
		if( m_bAllStop ){
			return;
		}
		if( !m_bInitAnime ){
			if( !m_pAnimation.IsPlaying( m_pAnimNameList[m_iAnimIndex] ) ){
				_ChengeWaitAnime();
				m_bInitAnime = true;
			}
		}
		
		// 施設情報画面ではボタンを表示しない
		if( m_eSceneType == FactorySceneType.Infomation ){
			return;
		}

		// マップボタンで表示しない
		if( m_eSceneType == FactorySceneType.Shop ){
			return;
		}

		// バトル時には表示しない
		if( m_eSceneType == FactorySceneType.Battle ){
			return;
		}

        // スタンバイ時には何もしない
        if (m_pBlockenModel != null)
        {
            return;
        }
		
		//	ビューアーは終了
		if( m_eSceneType == FactorySceneType.Viewer ){
			return;
		}

        // ブーストを確認
        if (!IsEndBoost())
        {
            m_iBoostValue = m_iBoost;
        }
        else {
            if (m_bBoost)
            {
                // 終了
                EndBoost();
            }
        }

		if( !m_bDispGoldCollectBtn ){
			if( m_eSceneType != FactorySceneType.Battle &&
				IsCompleteData() ){
				_CulcCollectGoldValue( GlobalVariable.Instance.GetNowTime(), m_lastUpdateDate );
				// The button is revealed at 10 gold or more; smaller amounts stay stored.
				if( m_iGoldValue.GetValue() >= 10 ){
					m_pCollectButton.SetActive(true);
					m_pCollectButton.GetComponent<Collider>().enabled = true;
					m_bDispGoldCollectBtn = true;
				}
			}
		}else{
			//	上限ならテクスチャー切り替え
			if( m_bDispGoldCollectBtn ){
				// While the player's gold is at its maximum, the button shows the disabled texture
				// and cannot be clicked. Touch handling is skipped too, except during the Edit
				// tutorial's GET_MONEY step, where the block below forces the enabled state.
				if( GlobalVariable.Instance.GetGoldValue().IsMax() ){
					if( m_eCollectButtonType != DispTexture.CollectDisableBtn ){
						//	テクスチャーの変更
						m_pCollectBtnMaterial.mainTexture = (Texture)GlobalVariable.ResourceLoad("design/UI/EditMenu/etc/BtnTex/btn_0177");
						m_pCollectButton.transform.GetComponent<Collider>().enabled = false;
						m_eCollectButtonType = DispTexture.CollectDisableBtn;
					}
					//	チュートリアル時
					if( TutorialManager.Instance.GetTutorialType() != Tutorial.Edit ||
						TutorialManager.Instance.GetNowParam() != TutorialParam.GET_MONEY ){
						return;
					}
				}else{
					//	テクスチャーの変更
					if( m_eCollectButtonType != DispTexture.CollectBtn ){
						m_pCollectBtnMaterial.mainTexture = (Texture)GlobalVariable.ResourceLoad("design/UI/EditMenu/etc/BtnTex/btn_0176");
						m_pCollectButton.transform.GetComponent<Collider>().enabled = true;
						m_eCollectButtonType = DispTexture.CollectBtn;
					}
				}
				
				//	チュートリアル時
				TutorialManager tutoMng = TutorialManager.Instance;
				if( tutoMng.GetTutorialType() == Tutorial.Edit &&
					tutoMng.GetNowParam() == TutorialParam.GET_MONEY ){
					if( m_eCollectButtonType != DispTexture.CollectBtn ){
						m_pCollectBtnMaterial.mainTexture = (Texture)GlobalVariable.ResourceLoad("design/UI/EditMenu/etc/BtnTex/btn_0176");
						m_pCollectButton.transform.GetComponent<Collider>().enabled = true;
						m_eCollectButtonType = DispTexture.CollectBtn;
					}
				}
			}
			
			if( m_pInputMng.IsTouch() ){
				RaycastHit hit;
				Ray ray;
				
				if( m_pInputMng.GetState() == InputManager.State.Begin ){
					m_bCollectButtonTouch = false;
					ray = Camera.main.ScreenPointToRay(m_pInputMng.GetTouchPos());
					// Both the press and the release must raycast, within 100 units, onto the
					// button object before GetGold runs.
					if(Physics.Raycast(ray, out hit, 100)) {
						if( m_pCollectButton == hit.collider.gameObject ){
							m_bCollectButtonTouch = true;
						}
					}
				}
				if( m_pInputMng.GetState() == InputManager.State.Ended ){
					ray = Camera.main.ScreenPointToRay(m_pInputMng.GetTouchPos());
					if(Physics.Raycast(ray, out hit, 100)) {
						if( m_pCollectButton == hit.collider.gameObject ){
							if( m_bCollectButtonTouch ){
								GetGold();
							}
						}
					}
					m_bCollectButtonTouch = false;
				}
			}
		}
	}

	protected override void	_InitInfomationMode(){
		m_eSceneType = FactorySceneType.Infomation;
		m_bDispGoldCollectBtn = false;
		
		if( m_pCollectButton != null ){
			m_pCollectButton.SetActive(false);
		}
	}
	
	protected override void	_SetInitAnimation(bool bLoopAnime){
		//	容量の割合
		float collectf = (float)m_iGoldValue.GetValue() / (float)m_iGoldValue.GetMaxValue();
		if( collectf < 0.25f ){
			m_iAnimIndex = 0;
		}else if( collectf < 0.50f ){
			m_iAnimIndex = 1;
		}else if( collectf < 0.75f ){
			m_iAnimIndex = 2;
		}else{
			m_iAnimIndex = 3;
		}
		m_pAnimation.Play( m_pAnimNameList[m_iAnimIndex] );
		
		m_bInitAnime = false;
	}
	
	//	ゴールドを所持金に追加
	public void GetGold(){
		int AddValue = 0;
		//	チュートリアル時
		TutorialManager tutoMng = TutorialManager.Instance;
		// In the tutorial, collection is blocked during narration and frame actions and at the
		// OK-button step, but it skips the normal checks below.
		if( tutoMng.IsProcess() ){
			switch( tutoMng.GetNowAction() ){
			case TutorialAction.MAID_FRAME_IN:
			case TutorialAction.MAID_FRAME_OUT:
			case TutorialAction.FUKIDASHI_IN:
			case TutorialAction.FUKIDASHI_OUT:
			case TutorialAction.KNIGHT_FRAME_IN:
			case TutorialAction.KNIGHT_FRAME_OUT:
			case TutorialAction.KNIGHT_FUKIDASHI_IN:
			case TutorialAction.KNIGHT_FUKIDASHI_OUT:
			case TutorialAction.TALK:
			case TutorialAction.KNIGHT_TALK:
			case TutorialAction.DISP_OK_BTN:
				return;
			default:
				break;
			}
			switch( tutoMng.GetNowParam() ){
			case TutorialParam.OK_BUTTON:
				return;
			}
		}else{
			if( !m_bSelectGoldCollectBtn ){
				return;
			}
			if(m_iGoldValue.GetValue()==0){
				return;
			}
			if( GlobalVariable.Instance.GetGoldValue().IsMax() ){
				return;
			}
		}
		// Production is brought up to date first, so the collected amount includes every interval
		// finished up to now.
		_CulcCollectGoldValue( GlobalVariable.Instance.GetNowTime(), m_lastUpdateDate );
		AddValue = GlobalVariable.Instance.AddAssetCost( AssetCostKind.Gold, m_iGoldValue.GetValue() );
		
		int iPlusValue = m_iGoldValue.GetValue() - AddValue;
		// The facility keeps the value returned by AddAssetCost and shows the difference as
		// gained. For example, with 300 stored and a return of 50, the floating number shows 250
		// and the facility keeps 50.
		m_iGoldValue.SetValue(AddValue);
		
		MapManager.Instance.UpdateFacilityUpgradeIcon();
	
		_ChengeWaitAnime();		//	変更

		GlobalVariable.Instance.UpdateMaxGoldValue();
		
		SoundManager.Instance.PlaySE( SE_LIST.EFFECT_GOLD, false );
		
		m_bDispGoldCollectBtn = false;
		m_pCollectButton.SetActive(false);
		
		//	quadにUVアニメを作る
		EffectBaseClass collectEffect;
		Vector3 pos = new Vector3();
		pos.y = GetModelSize().y;
		collectEffect = m_pEffMng.CreateEffect(EffectType.GetGold, pos, true, false, string.Empty );
		collectEffect.gameObject.transform.parent = transform;
		collectEffect.SetPosition(pos);
		//	上に数値移動
		GameObject obj = (GameObject)Instantiate(Resources.Load("Prefab/UI/UpNumber"));
		UpNumberClass upNumClass = obj.GetComponent<UpNumberClass>();
		upNumClass.Initialize( iPlusValue, new Color(1.0f,1.0f,0.0f,1.0f), transform.position );
		
		//	最終更新時間の更新
		m_lastUpdateDate = GlobalVariable.Instance.GetNowTime();

        // エディタ時
        if (m_eSceneType == FactorySceneType.Edit)
        {
            MapEditorProc editMap = GameObject.Find("MapEditorProcObj").GetComponent<MapEditorProc>();
            //	アップデート
            editMap.UpdateFacility(this, true);
        }

		//	チュートリアル時
		tutoMng = TutorialManager.Instance;
		// At the tutorial's GET_MONEY step, the facility and player data are queued for sync
		// before the tutorial advances.
		if( tutoMng.GetNowParam() == TutorialParam.GET_MONEY ){
			//  施設データ保存用リストにブロックデータを追加
            FacilityAutoUpload FacilityManager = FacilityAutoUpload.Instance;

            //　施設データを保存用に追加
            FacilityManager.AddSyncData(SYNC_DATA_TYPE.UPDATE, GetBlockPos(), this);

            //  プレイヤーデータを保存用に追加する
            FacilityManager.AddSyncPlayerSaveData();

			TutorialManager.Instance.NextStep();
			
			TutorialManager.Instance.YajirushiOff();
		}
	}
	
	private	void	_ChengeWaitAnime(){
		float collectf = (float)m_iGoldValue.GetValue() / (float)m_iGoldValue.GetMaxValue();
		if( collectf < 0.25f ){
			m_iAnimIndex = 0;
		}else if( collectf < 0.5f ){
			m_iAnimIndex = 1;
		}else if( collectf < 0.75f ){
			m_iAnimIndex = 2;
		}else{
			m_iAnimIndex = 3;
		}
		// Wait clips are the init clips' counterparts, 4 positions later. For example, a 0.6 fill
		// picks band 2 and plays clip 6.
		m_pAnimation.Play( m_pAnimNameList[m_iAnimIndex+4] );
	}

	//	ゴールドが取得できるか判定
	public	bool IsGetGold() {
		// Mirrors GetGold's non-tutorial checks, without the button selection flag.
		if( m_iGoldValue.GetValue() == 0 ){
			return false;
		}
		if( GlobalVariable.Instance.GetGoldValue().IsMax() ){
			return false;
		}
		return true;
	}

    //  ブースト値を教えて
    public int GetBoostValue()
    {
        return m_iBoost;
    }

    //  ブースト開始して
    public override void SetBoost()
    {
        m_bBoost = true;

        //  終了時間算出
        DateTime tNowTime = GlobalVariable.Instance.GetNowTime();
        FacilityItem item = FacilityItemManager.Instance.GetItem(FacilityType.GoldPomp);
        // The boost length comes from the item table, counted from the current game time, and the
        // visual effect is parented to the facility.
        m_tBoostEndTime = tNowTime.Add(item.GetBoostTime());

        EffectBaseClass effect = m_pEffMng.CreateEffect(EffectType.FacilityBoost, GetPosition(), false, true, string.Empty);
        m_pBoostEffectObj = effect.transform.gameObject;
        m_pBoostEffectObj.transform.parent = transform;
        m_pBoostEffectObj.transform.localPosition = new Vector3(0.0f, 0.0f, -5.0f);
        m_pBoostEffectObj.transform.localScale = new Vector3(1.0f, 1.0f, 0.0f);
    }

    //  ブースト終了して
    public void EndBoost()
    {
        m_bBoost = false;
        m_iBoostValue = 1;

        if (m_pBoostEffectObj != null)
        {
            Destroy(m_pBoostEffectObj);
            m_pBoostEffectObj = null;
        }
    }

    //  ブーストが切れた？
    public bool IsEndBoost()
    {
        DateTime tNowTime = GlobalVariable.Instance.GetNowTime();

        // Also true when no boost was ever set, since the default end time lies in the past.
        return m_tBoostEndTime < tNowTime;
    }

    public override void SetCollectButtonTouch(bool bTouch) {
        m_bSelectGoldCollectBtn = bTouch;
    }

    public void  AddGoldValue(int iVal) {
        m_iGoldValue.AddValue(iVal);
	}

    public override int GetProductValue()
    {
        return m_iGoldAddValue;
    }

    public override void SetProductValue(int iValue)
    {
        m_iGoldAddValue = iValue;
    }

    //  生産buffしてる施設用
    //  小数点以下の値を加算し、最終的に小数点切り捨てで保存する 
    float m_fSubValue = 0.0f;
    public void AddSubGold(float fValue)
    {
        m_fSubValue += fValue;
    }

    //  buff処理用
    //  時間経過による生産値を更新する
    protected override void CulcCollectPompValue(DateTime nowTime)
    {
        // Production is advanced only once the facility is complete.
        if (IsCompleteData()) {
            _CulcCollectGoldValue(nowTime, m_lastUpdateDate);
        }
    }
}
