/*
 * A decoration facility that plays its "Init" clip and then "Wait", but only in the Edit scene. It
 * saves and loads its state, including the time its effect ends. It reads once, for its level,
 * whether its effect is time-limited. When it is, _Process shows a countdown above the model while
 * IsDecoEffect holds. On the first frame after the effect expires, it removes that text and asks
 * MapManager to reset and reapply the decoration effects. _SetDecoEffectTime supplies the end
 * time.
 */
using System;
using UnityEngine;

public class DecoWindmillClass : FacilityBaseClass {
	private bool	m_bInitAnime;
    private bool    m_bEffectTime;
	
    /// <summary>
    /// End of the time-limited effect. Until _SetDecoEffectTime or a save sets it, this holds the
    /// default DateTime, so IsDecoEffect reports a time-limited effect as already expired.
    /// </summary>
    private DateTime m_tEndEffectTime;

	//	納品後に表示用
	private GameObject 	m_pTimeObj;
	private TextMesh		m_pTimeText;

    public DecoWindmillClass():base() {
        
    }

    public override string	ToJsonString(){
		FacilityDecoSaveData saveData = new FacilityDecoSaveData();
		saveData.Ver   = 1;
		saveData.Hp    = m_iHitPoint.GetValue() ;
		saveData.Lv    = m_iLevel ;
		saveData.Type  = (int)m_eFacilityType ;
        saveData.Date  = m_completeDate.ToBinary().ToString();
		saveData.Make  = m_iMakingFlag;
        saveData.sEndEffectTime = m_tEndEffectTime.ToBinary().ToString();

    	string str = JsonMapper.ToJson(saveData);
		return str;
	}

	public override void	LoadFromJsonString(string data){
		FacilityDecoSaveData loadData = JsonMapper.ToObject<FacilityDecoSaveData>(data);

		// Only version 1 data is applied; any other version leaves every field as it was.
		if( loadData.Ver == 1 ){
			SetLevel( loadData.Lv );
			SetHitPoint( loadData.Hp );
			SetFacilityType( (FacilityType)loadData.Type );
            m_completeDate = DateTime.FromBinary( long.Parse(loadData.Date) );
			m_iMakingFlag = loadData.Make;
            // Saves written without this field keep the end time already in memory.
            if (loadData.sEndEffectTime != null) {
                m_tEndEffectTime = DateTime.FromBinary(long.Parse(loadData.sEndEffectTime));
            }
		}
	}
	
	protected override void	_Initialize(){
		FacilityItem item = FacilityItemManager.Instance.GetItem( FacilityType.DecoWindmill );
        FacilityLevelInfo levelInfo = FacilityItemManager.Instance.GetLevelInfo(item.GetItemID());
		
		m_pRootObj = transform.FindChild("offset").gameObject;
		GameObject skin = m_pRootObj.transform.FindChild("chr_skin").gameObject;
		m_pRenderer = new System.Collections.Generic.List<Renderer>();
		for(int ii=0; ii<skin.transform.childCount; ii++){
			MeshRenderer meshRenderer = skin.transform.GetChild(ii).GetComponent<MeshRenderer>();
			m_pRenderer.Add( meshRenderer );
		}
			
		m_pCollider = GetComponent<BoxCollider>();
		m_vCenterPos = m_pCollider.bounds.center;
		m_vSize = m_pCollider.bounds.extents;

		m_pAnimation = skin.GetComponent<Animation>();
		
        m_iBlockSize = item.GetBlockSize();
        m_iZocSize = item.GetZocSize();
        InitHitPoint(item.GetHP(0));

		m_eMenuMode = OperationMenuMode.Default;

        DecoEffectInfo pInfo = FacilityItemManager.Instance.GetDecoEffectInfo(FacilityType.DecoWindmill);
        DecoEffectItem pItem = pInfo.GetLevelItem( GetLevel() );
        // The time-limit flag is taken from the effect table entry for the level current at
        // initialisation.
        m_bEffectTime = pItem.IsTimeActive();

		_initFacilityBase();
        SetGroupMask(0x02);
	}
	
	protected override void	_InitInfomationMode(){
	}
	
    //  どのタイプの施設か(箇所施設ならtrue,範囲施設ならfalse)
    public override bool IsStorageType()
    {
        return true;
    }

	//	施設正面にzocを作る
    public override void CreateAttackZoneZoc(ref int[,] zocOutTable)
    {
        int ii;
        int iPosX, iPosZ;
        // The zone is the cell on each side of the facility in its own row, and the table is
        // indexed [z, x]. Each coordinate is clamped into the map. For example, at x = 0 the left
        // cell clamps to 0 and marks the facility's own column.
        iPosZ = m_sBlockPos.y;

        //  横に作る
        for (ii = 0; ii < 2; ii++)
        {
            if (ii == 0)
            {
                iPosX = m_sBlockPos.x - 1;
            }
            else
            {
                iPosX = m_sBlockPos.x + 1;
            }
            if (iPosX < 0)
            {
                iPosX = 0;
            }
            if (iPosX >= m_pMapMng.GetWorldBlockWidthNum())
            {
                iPosX = m_pMapMng.GetWorldBlockWidthNum() - 1;
            }
            if (iPosZ < 0)
            {
                iPosZ = 0;
            }
            if (iPosZ >= m_pMapMng.GetWorldBlockHeightNum())
            {
                iPosZ = m_pMapMng.GetWorldBlockHeightNum() - 1;
            }

            zocOutTable[iPosZ, iPosX] = 1;
        }
    }

	public bool IsInitAnime() {
		return m_bInitAnime;
	}
	
	protected override void	_SetInitAnimation(bool bLoopAnime) {
		m_pAnimation.Play("Init");
		// Clearing the flag lets _Process notice when "Init" stops and switch to "Wait" exactly
		// once.
		m_bInitAnime = false;
	}
	
	private void	_ChengeAnime(){
		m_pAnimation.Play("Wait");
	}
	
	protected override void	_Process(){
		// Animation switching and the effect countdown run only in the Edit scene.
		if( m_eSceneType != FactorySceneType.Edit ){
			return;
		}
		
		if( m_bAllStop ){
			return;
		}
		
		if( !m_bInitAnime ){
			if( !m_pAnimation.IsPlaying( "Init" ) ){
				_ChengeAnime();
				m_bInitAnime = true;
			}
		}

        // 施設効果
        if( !m_bEffectTime ){
            return;
        }

        // While the effect holds, the countdown text is created lazily on the first such frame and
        // then reused.
        if (IsDecoEffect())
        {
            // 効果の残り時間を表示
            if (m_pTimeObj == null)
            {
                GameObject prefab = m_pMapMng.GetTimeFontObject();
                GameObject obj = (GameObject)Instantiate(prefab);
                obj.SetActive(true);
                obj.name = "EffectTime";
                obj.transform.parent = transform;
                m_pTimeText = obj.GetComponent<TextMesh>();
                m_pTimeText.transform.localPosition = new Vector3(0.0f, 5.7f, -5.0f);

                m_pTimeObj = obj;
            }

            TimeSpan span = m_tEndEffectTime.Subtract(GlobalVariable.Instance.GetNowTime());
            m_pTimeText.text = GlobalVariable.Instance.GetTimeStr(span, true);
        } else if (m_pTimeObj != null) {
            Destroy(m_pTimeObj);
            m_pTimeObj = null;

            MapManager.Instance.InitDecoEffect();
            MapManager.Instance.SetDecoEffect();
        }
	}

    protected override void _SetDecoEffectTime(DateTime tTime)
    {
        m_tEndEffectTime = tTime;
    }

    public override DateTime GetEndEffectTime()
    {
        return m_tEndEffectTime;
    }

    // 施設効果を利用できるかどうか
    public override bool IsDecoEffect()
    {
        // 期間判定
        if( m_bEffectTime ){
            // The end time only matters when the level's effect is time-limited; otherwise the
            // effect always counts as available.
            if (m_tEndEffectTime < GlobalVariable.Instance.GetNowTime())
            {
                return false;
            }
        }

        return true;
    }
}
