/*
 * Keeps a monument facility's timed effect. It records which monument type it is and when the
 * effect ends, saves both with the common facility fields as version-1 JSON, and restores them on
 * load. Each frame _Process lazily fetches the per-type object from MonumentManager and marks it
 * ended on every frame after the end time has passed. While the timer runs in the map editor, it
 * shows a countdown label instead, and in every case it then forwards processing to that object.
 * SetEndTime reads the duration for the current type, so the type must be set first, and the
 * monument ball's texture is also picked from the type.
 */
using System;
using UnityEngine;

public class MonumentClass : FacilityBaseClass
{
	/// <summary>
	/// End of the effect; it matters only while m_bActiveEndTime is true, because IsEndTime ignores
	/// it otherwise.
	/// </summary>
	DateTime m_tEndEffectTime = new DateTime();

    /// <summary>
    /// False when the type's configured duration is zero or less, which turns off both expiry and
    /// the editor countdown.
    /// </summary>
    bool m_bActiveEndTime = false;

    /// <summary>
    /// Countdown label, created lazily in _Process in the map editor and destroyed once the end
    /// time passes.
    /// </summary>
    GameObject m_pTimeObj = null;
    TextMesh m_pTimeText = null;

   MonumentType m_eMonumentType = MonumentType.None;

   /// <summary>
   /// JSON shape for saves: the end time is stored as the text of its DateTime.ToBinary value, and
   /// the type as its int value.
   /// </summary>
   class MonumentSaveData : FacilityBaseSaveData
   {
       public string sEndEffectTime = null;
       public bool bActiveEndTime = false;
       public int iMonumentType = (int)MonumentType.None;
   };

	MonumentBaseClass m_pBaseClass = null;

    bool m_bInit = false;

	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
	}

    /// <summary>
    /// Serializes as version 1, and loading reads only that version.
    /// </summary>
    public override string ToJsonString()
    {
        MonumentSaveData tData = new MonumentSaveData()
        {
            Ver = 1,
            Hp = m_iHitPoint.GetValue(),
            Lv = m_iLevel,
            Type = (int)m_eFacilityType,
            Date = m_completeDate.ToBinary().ToString(),
  
            Make = m_iMakingFlag,
            sEndEffectTime = m_tEndEffectTime.ToBinary().ToString(),
            bActiveEndTime = m_bActiveEndTime,
            iMonumentType = (int)m_eMonumentType,
        };

        string sRet = LitJson.JsonMapper.ToJson(tData);
        return sRet;
    }

    /// <summary>
    /// Restores state from ToJsonString output. Data with any other Ver is ignored, and the object
    /// keeps its current values. A null sEndEffectTime leaves the end time unchanged.
    /// </summary>
    public override void LoadFromJsonString(string data)
    {
        MonumentSaveData tData = LitJson.JsonMapper.ToObject<MonumentSaveData>(data);
        if (tData.Ver == 1)
        {
            SetLevel(tData.Lv);
            SetHitPoint(tData.Hp);
            SetFacilityType((FacilityType)tData.Type);
            // Date holds the ToBinary value as text, so long.Parse followed by FromBinary rebuilds
            // the same DateTime, including its Kind.
            m_completeDate = DateTime.FromBinary(long.Parse(tData.Date));
           
            m_iMakingFlag = tData.Make;

			if(tData.sEndEffectTime != null)
			{
				m_tEndEffectTime = DateTime.FromBinary(long.Parse(tData.sEndEffectTime));
			}
            m_bActiveEndTime = tData.bActiveEndTime;
            m_eMonumentType = (MonumentType)tData.iMonumentType;

            // Runs after the type is restored because the texture name depends on it.
            SetMonumentBall();
        }
    }

	/// <summary>
	/// Builds the renderer list, collider bounds, footprint and HP, with HP taken from level 0 of
	/// the item data rather than the current level.
	/// </summary>
	protected override void _Initialize()
	{
		FacilityItem pItem = FacilityItemManager.Instance.GetItem( FacilityType.Monument_Mobile );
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

        // Passes 30% of the footprint width in world units, e.g. block size 2 and block width 10
        // give 6.
        initCollision(m_iBlockSize * m_pMapMng.GetBlockWidth() * 0.3f);

        //算出された点をコリジョンマネージャに登録
        AddCollision();


        SetGroupMask(2);

		// Reset here so _Process repeats the per-type lookup after every initialization.
		m_pBaseClass = null;
        m_bInit = false;
	}

	protected override void _Process()
	{
        // The per-type object is looked up on the first frame rather than in _Initialize, so it
        // reflects whatever type is set by then.
        if (!m_bInit)
        {
            m_pBaseClass = MonumentManager.Instance.GetMonumentBaseClass(m_eMonumentType);
            m_bInit = true;
        }

        if (IsEndTime())
        {
			m_pBaseClass.SetEndTime(true);

            if (m_pTimeObj != null)
            {
                Destroy(m_pTimeObj);
                m_pTimeObj = null;
            }
        }
        else if (MapManager.Instance.GetSceneMode() == SceneMode.MapEditor && m_bActiveEndTime)
        {
            // The label is built once from the map's time font prefab and parented to this
            // facility at a fixed offset above it.
            if (m_pTimeObj == null)
            {
                GameObject pTimeObj = (GameObject)Instantiate(m_pMapMng.GetTimeFontObject());
                pTimeObj.SetActive(true);
                pTimeObj.name = "EffectTime";
                pTimeObj.transform.parent = transform;
                m_pTimeText = pTimeObj.GetComponent<TextMesh>();

                m_pTimeText.transform.localPosition = new Vector3(0.0f, 5.7f, -5.0f);
                m_pTimeObj = pTimeObj;
            }

            // In this branch the timer is active and IsEndTime was false, so the end is still
            // ahead and the span is positive.
            TimeSpan pSpn = m_tEndEffectTime.Subtract(GlobalVariable.Instance.GetNowTime());
            string sTime = GlobalVariable.Instance.GetTimeStr(pSpn, true, false, false, false, false);
            m_pTimeText.text = sTime;
        }



		// Runs every frame regardless of scene or timer state.
		m_pBaseClass.Prossece();
	}

    public override bool IsStorageType()
    {
        return true;
    }

    public override DateTime GetEndEffectTime()
    {
        return m_tEndEffectTime;
    }

    public void SetMonumentType(MonumentType eType)
    {
        m_eMonumentType = eType;
    }

    public MonumentType GetMonumentType()
    {
        return m_eMonumentType;
    }

    /// <summary>
    /// Starts the effect now for the current type's duration, e.g. a 2-hour duration sets the end
    /// two hours from now. A duration of zero or less keeps the timer inactive, so IsEndTime stays
    /// false.
    /// </summary>
    public void SetEndTime()
    {
        MonumentInfo pInfo = MonumentManager.Instance.GetMonumentInfo(m_eMonumentType);
        m_tEndEffectTime = GlobalVariable.Instance.GetNowTime().Add(pInfo.GetTime()); ;
        m_bActiveEndTime = true;

        if (pInfo.GetTime().TotalSeconds <= 0.0f)
        {
            m_bActiveEndTime = false;
        }
    }

    /// <summary>
    /// Sets an explicit end time, but whether the timer is active still depends on the current
    /// type's configured duration, not on tTime.
    /// </summary>
    public void SetEndTime(DateTime tTime)
    {
        m_tEndEffectTime = tTime;

        MonumentInfo pInfo = MonumentManager.Instance.GetMonumentInfo(m_eMonumentType);
        m_bActiveEndTime = true;

        if (pInfo.GetTime().TotalSeconds <= 0.0f)
        {
            m_bActiveEndTime = false;
        }
    }

    /// <summary>
    /// True only when the timer is active and the end time is at or before the current time from
    /// GlobalVariable.
    /// </summary>
    public bool IsEndTime()
    {
        if (m_bActiveEndTime)
        {
            if (m_tEndEffectTime <= GlobalVariable.Instance.GetNowTime())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Applies the type's texture to the ball mesh under offset/chr_skin, a hierarchy this method
    /// expects to exist.
    /// </summary>
    public void SetMonumentBall()
    {
		Transform pOffset = transform.FindChild("offset");
        m_pRootObj = pOffset.gameObject;

		GameObject pBall = pOffset.FindChild("chr_skin/bdg_monumentball").gameObject;//記念碑のボール

		// The texture path is the facilities folder plus the type-specific name from GetFileName.
		string sName = GetFileName();

        // Setting material changes only this ball's own material instance, not other renderers
        // that share the original.
        Texture2D pTex = (Texture2D)Resources.Load("design/bg/facilities/" + sName);

        pBall.GetComponent<MeshRenderer>( ).material.mainTexture = pTex;
    }

    /// <summary>
    /// Maps BattleTime and HeroDown to their ball texture names; every other type returns
    /// string.Empty.
    /// </summary>
    public string GetFileName()
    {
        string sRetName = string.Empty;

        switch (m_eMonumentType)
        {

            case MonumentType.BattleTime:
                sRetName = "bdg_monumentball_01";
                break;
            case MonumentType.HeroDown:
                sRetName = "bdg_monumentball_02";
                break;
        }
        return sRetName;
    }
}
