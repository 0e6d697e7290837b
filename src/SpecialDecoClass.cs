/*
 * Keeps a special decoration's effect end time, saving it with the common facility fields as
 * version-1 JSON and restoring it on load. IsDecoEffect reports the effect as active until that
 * time passes. In the Edit scene, _Process shows a countdown label while the effect is active. On
 * the first frame after the effect ends, it removes the label and asks MapManager to rebuild
 * decoration effects. GetSpDecoType finds the decoration kind by matching the item's Param5 text
 * to an enum name.
 */
using System;
using UnityEngine;

public class SpecialDecoClass : FacilityBaseClass
{

    /// <summary>
    /// Set through _SetDecoEffectTime or on load. The default value is far in the past, so
    /// IsDecoEffect starts out false.
    /// </summary>
    DateTime m_tEndEffectTime = new DateTime();

	/// <summary>
	/// Countdown label; its presence also marks that the effect was active, which triggers the
	/// one-time refresh when it ends.
	/// </summary>
	GameObject m_pTimeObj = null;
	TextMesh m_pTimeText = null;

    public SpecialDecoClass()
        : base()
    {

    }

    /// <summary>
    /// Saves as version 1, with the end time stored as the text of its ToBinary value.
    /// </summary>
    public override string ToJsonString()
    {
        FacilityDecoSaveData tData = new FacilityDecoSaveData()
        {
            Ver = 1,
            Hp = m_iHitPoint.GetValue(),
            Lv = m_iLevel,
            Type = (int)m_eFacilityType,
            Date = m_completeDate.ToBinary().ToString(),

            Make = m_iMakingFlag,
            sEndEffectTime = m_tEndEffectTime.ToBinary().ToString(),
        };

        string sRet = LitJson.JsonMapper.ToJson(tData);
        return sRet;
    }

    /// <summary>
    /// Reads only version 1, and other versions leave the current state. A null sEndEffectTime
    /// keeps the existing end time.
    /// </summary>
    public override void LoadFromJsonString(string data)
    {
        FacilityDecoSaveData tData = LitJson.JsonMapper.ToObject<FacilityDecoSaveData>(data);
        if (tData.Ver == 1)
        {
            SetLevel(tData.Lv);
            SetHitPoint(tData.Hp);
            SetFacilityType((FacilityType)tData.Type);
            m_completeDate = DateTime.FromBinary(long.Parse(tData.Date));

            m_iMakingFlag = tData.Make;

            if (tData.sEndEffectTime != null)
            {
                m_tEndEffectTime = DateTime.FromBinary(long.Parse(tData.sEndEffectTime));
            }
        }
    }

	/// <summary>
	/// Item data is read from the DecoWindmill entry, and HP from its level 0.
	/// </summary>
	protected override void _Initialize()
	{
		FacilityItem pItem = FacilityItemManager.Instance.GetItem( FacilityType.DecoWindmill );
		FacilityLevelInfo pLevelInfo = FacilityItemManager.Instance.GetLevelInfo(pItem.GetItemID());
		Transform pOffset = transform.FindChild("offset");

		m_pRootObj = pOffset.gameObject;

		m_pRenderer = new System.Collections.Generic.List<Renderer>();

		GameObject pSkinObj = pOffset.FindChild("chr_skin").gameObject;
		for (int i = 0; i < pSkinObj.transform.childCount; i++)
		{
			MeshRenderer pMesh = pSkinObj.transform.GetChild(i).GetComponent<MeshRenderer>();
			m_pRenderer.Add(pMesh);
		}

        m_pCollider = GetComponent<BoxCollider>();
        m_vCenterPos = m_pCollider.bounds.center;
        m_vSize = m_pCollider.bounds.extents;

        m_pAnimation = pSkinObj.GetComponent<Animation>();

		m_iBlockSize = pItem.GetBlockSize();
		m_iZocSize = pItem.GetZocSize();

		InitHitPoint( pItem.GetHP( 0 ) );

		m_eMenuMode = OperationMenuMode.Default;

		//フィールドの施設基礎パラメータ初期化
		_initFacilityBase();

        SetGroupMask(2);
	}

	protected override void _Process()
	{
		// Runs only in the Edit scene, so both the countdown and the expiry refresh are
		// Edit-only.
		if( m_eSceneType != FactorySceneType.Edit ) return;

		if( m_bAllStop ) return;

        if (IsDecoEffect())
        {
			if (m_pTimeObj == null)
			{
                // The label height staggers by column: x % 3 gives 0, 1 or 2, so heights are 6,
                // 7.5 or 9, e.g. block x = 4 gives 7.5.
                float fAddHei = 6.0f + 1.5f * (GetBlockPos().x % 3);

				GameObject pTimeObj = (GameObject)Instantiate(m_pMapMng.GetTimeFontObject( ));
				pTimeObj.SetActive(true);
				pTimeObj.name = "EffectTime";
				pTimeObj.transform.parent = transform;
				m_pTimeText = pTimeObj.GetComponent<TextMesh>();

				m_pTimeText.transform.localPosition = new Vector3(0.0f, fAddHei, -5.0f);
				m_pTimeObj = pTimeObj;
			}

			// IsDecoEffect guarantees the end has not yet passed here, so the span is not
			// negative.
			TimeSpan pSpn = m_tEndEffectTime.Subtract( GlobalVariable.Instance.GetNowTime() );
			string sTime = GlobalVariable.Instance.GetTimeStr( pSpn, true, false, false, false, false );
			m_pTimeText.text = sTime;
        }
        else
        {
            // Runs once per expiry because the label is cleared. The map's decoration effects are
            // reset with InitDecoEffect and then reapplied with SetDecoEffect.
            if (m_pTimeObj != null)
            {
                Destroy(m_pTimeObj);
                m_pTimeObj = null;
                MapManager.Instance.InitDecoEffect();
                MapManager.Instance.SetDecoEffect();
            }
        }
	}

    /// <summary>
    /// デコタイプを取得
    /// </summary>
    public SpecialDecoType GetSpDecoType()
    {
        // Compares Param5 with each enum name from value 0 up to Max - 1 and returns the first
        // match, or None if nothing matches.
        FacilityItem pItem = FacilityItemManager.Instance.GetItem(m_eFacilityType);

        for (int i = 0; i < (int)SpecialDecoType.Max; ++i)
        {
            SpecialDecoType eType = (SpecialDecoType)i;

            if (pItem.GetParam5() == eType.ToString())
                return eType;
        }

        return SpecialDecoType.None;
    }

	public override bool IsStorageType()
	{
		return true;
	}

    protected override void _SetDecoEffectTime(DateTime tTime)
	{
        m_tEndEffectTime = tTime;
	}

    public override DateTime GetEndEffectTime()
    {
        return m_tEndEffectTime;
    }

    /// <summary>
    /// Active while the end time is at or after now; it turns false only once now is strictly
    /// later.
    /// </summary>
    public override bool IsDecoEffect()
    {
        if (m_tEndEffectTime < GlobalVariable.Instance.GetNowTime())
            return false;

        return true;
    }




	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
	}
}
