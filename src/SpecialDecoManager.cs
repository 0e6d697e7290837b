/*
 * A persistent singleton that loads special-decoration master rows into SpecialDecoInfo objects.
 * It maps between SpecialDecoType and FacilityType by comparing FacilityItem Param5 with the enum
 * names. UpdateSpdDecoList counts placed special decorations through MapManager, stores the counts
 * in GlobalVariable and queues an upload, and GetSpDecoEffectValue turns those counts into effect
 * values. Initialize must run before any list lookup, since m_pSpDecoList is null until then.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpecialDecoManager : MonoBehaviour {

	// 発動時間情報
	private List<SpecialDecoInfo> m_pSpDecoList;

	protected static SpecialDecoManager instance;

    /// <summary>
    /// Lazy lookup. If no instance exists in the scene, it logs an error and returns null.
    /// </summary>
    public static SpecialDecoManager Instance
    {
        get
        {
            if (instance == null)
            {
				instance = (SpecialDecoManager)FindObjectOfType(typeof(SpecialDecoManager));
                if ( instance == null)
				{
					DebugLog.LogError ("SpecialDecoManager Instance Error");
				}
			}
			return instance;
        }
    }

	void Awake()
    {
		// When a copy already exists under the SpecialDecoManager tag, this one destroys itself;
		// otherwise it survives scene loads. The object must carry that tag.
		GameObject[] objs = GameObject.FindGameObjectsWithTag("SpecialDecoManager");
		if (objs.Length > 1)
        {
			Destroy(this.gameObject);
		}
		else
		{
			DontDestroyOnLoad(this.gameObject);
		}
	}

	public void Initialize()
	{
		// 発動時間情報読み込み
		{
			m_pSpDecoList = new List<SpecialDecoInfo>();
			TextAsset textAsset = (TextAsset)Resources.Load("data/SpecialDecoList");
			string[] data = textAsset.text.Split(new[] { "\r\n" }, System.StringSplitOptions.None);
			// Reads exactly (int)(SpecialDecoType.None + 3) lines from the top, with no header
			// skip. Extra lines are ignored and fewer lines throw. Fields are split on bare
			// commas, so no field may contain one.
			for(int i = 0 ; i < (int)(SpecialDecoType.None+3) ; ++i)
			{
				SpecialDecoInfo info = new SpecialDecoInfo();
				string[] values = data[i].Split(new[] { "," }, System.StringSplitOptions.None);
				info.Initialize(values);
				m_pSpDecoList.Add(info);
			}
		}
	}

	// マスターデータの特殊設置物の数を取得
	public int GetSpDecoInfoNum()
	{
		return m_pSpDecoList.Count;
	}

	// 発動時間情報取得
	public SpecialDecoInfo GetSpDecoInfo(int index)
	{
		// An out-of-range index returns null instead of throwing.
		if (index < 0 || m_pSpDecoList.Count <= index)
		{
			return null;
		}
		return m_pSpDecoList[index];
	}

	// 発動時間情報取得
	public SpecialDecoInfo GetSpDecoInfo(SpecialDecoType eType)
	{
		foreach (SpecialDecoInfo info in m_pSpDecoList)
		{
			if (info.GetSpDecoType() == eType)
			{
				return info;
			}
		}
		return null;
	}

	// 特殊設置物の発動可能時間を更新
	public void SetSpDecoLimitTime(FacilityType eFacilityType , System.DateTime startDate , System.DateTime endDate)
	{
		foreach (SpecialDecoInfo info in m_pSpDecoList)
		{
			// Only the first row whose type maps to the given facility has its window replaced.
			if (GetFacilityType(info.GetSpDecoType()) == eFacilityType)
			{
				info.SetEventTime(startDate, endDate);
				break;
			}
		}
	}

	// 特殊設置物の名前を取得
	public SpecialDecoType GetSpDecoType(FacilityType eType)
	{
		if (!MapManager.Instance.IsSpDeco(eType))
		{
			return SpecialDecoType.None;
		}
		FacilityItem baseItem = FacilityItemManager.Instance.GetItem(eType);
		if(baseItem == null)
		{
			return SpecialDecoType.None;
		}
		// Param5 of the facility item must equal an enum name exactly; otherwise the result is
		// None.
		for (int i = 0 ; i < (int)SpecialDecoType.Max ; ++i)
		{
			SpecialDecoType type = (SpecialDecoType)i;
			if ( baseItem.GetParam5() == type.ToString())
			{
				return type;
			}
		}
		return SpecialDecoType.None;
	}

	// 特殊設置物の効果情報取得
	public SpecialDecoInfo GetSpDecoInfo(FacilityType eType)
	{
		if (!MapManager.Instance.IsSpDeco(eType))
		{
			return null;
		}
		FacilityItem baseItem = FacilityItemManager.Instance.GetItem(eType);
		if(baseItem == null)
		{
			return null;
		}
		for (int i = 0 ; i < (int)SpecialDecoType.Max ; ++i)
		{
			SpecialDecoType type = (SpecialDecoType)i;
			if ( baseItem.GetParam5() == type.ToString())
			{
				return GetSpDecoInfo(type);
			}
		}
		return null;
	}

	public void UpdateSpdDecoList()
	{
		// The list is cleared first, so facility types that are not special decorations end up
		// with no entry.
		GlobalVariable.Instance.InitSpDecoNumList();
		
		FacilityType type;
		int num;

		for (int i = 0; i < (int)FacilityType.Max; ++i)
		{
			type = (FacilityType)i;
			if (!MapManager.Instance.IsSpDeco(type))
			{
				continue;
			}
			num = GetSpDecoCount(type);

            
			GlobalVariable.Instance.SetSpDecoNumList(type, num);
		}

		// 送信
		FacilityAutoUpload.Instance.AddSpDecoPutData();
	}

	// 特殊設置物の数を取得(過去に置いた数も含める)
	public int GetSpDecoCount(FacilityType eType)
	{
		if (!MapManager.Instance.IsSpDeco(eType))
		{
			return 0;
		}
		int num = MapManager.Instance.GetFacilityDataNum(eType, true);
		return num;
	}

	// 特殊設置物の施設タイプを取得
	public FacilityType GetFacilityType(SpecialDecoType eType)
	{
		for (int i = 0; i < (int)FacilityType.Max; ++i)
		{
			FacilityType type = (FacilityType)i;
			if (!MapManager.Instance.IsSpDeco(type))
			{
				continue;
			}
			FacilityItem baseItem = FacilityItemManager.Instance.GetItem(type);
			if(baseItem == null)
			{
				continue;
			}
			if ( baseItem.GetParam5() != eType.ToString())
			{
				continue;
			}
			return type;
		}
		return FacilityType.None;
	}

	// 特殊設置物の効果値取得　
	public int GetSpDecoEffectValue(SpecialDecoType eType)
	{
		int result = 0;
		
		// 設置数
		int iNum = 0;
		FacilityType eFacilityType;
		// 効果時間UP
		if (eType != SpecialDecoType.HeroRankUp)
		{
			// Returns 0 early when the mapped facility type fails IsSpDeco. HeroRankUp skips this
			// lookup because it counts every type below.
			eFacilityType = GetFacilityType(eType);
			if (!MapManager.Instance.IsSpDeco(eFacilityType))
			{
				return 0;
			}
			iNum = GlobalVariable.Instance.GetSpDecoNumList(eFacilityType);
		}

		SpecialDecoInfo info = GetSpDecoInfo(eType);
		
		switch (eType)
		{
			// ヒーロー撤退時間UP
			case SpecialDecoType.HeroTimeUp:
			{
				// Example: 3 placed with effect value 2 gives 3 × (2 × 30) = 180. HeroSkillUp with
				// the same numbers gives 6, and any unlisted type gives 0.
				result = iNum * (info.GetEffectValue() * 30);
			}
			break;
			// ヒーロースキル発動時間UP
			case SpecialDecoType.HeroSkillUp:
			{
				result = iNum * info.GetEffectValue();
			}
			break;
			// ヒーローランクUP
			case SpecialDecoType.HeroRankUp:
			{
				iNum = 0;
				// HeroRankUp sums the counts of every special-decoration facility type straight
				// from MapManager, not from the stored GlobalVariable list.
				for (int i = 0; i < (int)FacilityType.Max; ++i)
				{
					eFacilityType = (FacilityType)i;
					if (!MapManager.Instance.IsSpDeco(eFacilityType))
					{
						continue;
					}
					iNum += MapManager.Instance.GetFacilityDataNum(eFacilityType, true);
				}
				result = iNum * info.GetEffectValue();
			}
			break;
		}

		return result;
	}

	// サーバーから来た値で特殊設置物を決める
	public SpecialDecoType GetSpDecoType()
	{
		List<SpecialDecoType> aData = new List<SpecialDecoType>();
		for (int i = 0; i < (int)SpecialDecoType.Max; ++i)
		{
			SpecialDecoType type = (SpecialDecoType)i;
			if (type == SpecialDecoType.None)
			{
				continue;
			}
			// ヒーロー露店ランクアップはラスボスを倒していないのでサーバーからの受け取り対象外
			if ( type == SpecialDecoType.HeroRankUp )
			{
				continue;
			}
			aData.Add(type);
		}

		// The index comes from GetRandom(0, aData.Count) and is used directly, so that call is
		// relied on to return a value below aData.Count.
		int index = GlobalVariable.Instance.GetRandom(0, aData.Count);
		return aData[index];
	}

	// 特殊設置物のアイコン名を取得
	public string GetIcon(SpecialDecoType eType)
	{
		string result = string.Empty;
		// Types not listed give an empty string.
		switch (eType)
		{
			case SpecialDecoType.HeroTimeUp:
				result = "icon_0223";
				break;
			case SpecialDecoType.HeroSkillUp:
				result = "icon_0224";
				break;
			case SpecialDecoType.None:
				result = "icon_0219";
				break;
		}
		return result;
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
