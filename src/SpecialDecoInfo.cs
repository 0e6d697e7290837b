/*
 * Holds one parsed row of special-decoration master data: its type, availability window, cost,
 * effect value, duration and three message texts. It can also report whether the current time lies
 * inside the window, and SetEventTime can replace that window later. SpDecoSaveInfo pairs a
 * facility type with a count.
 */
using UnityEngine;

public class SpecialDecoInfo {
	private SpecialDecoType m_eType;
	private System.DateTime m_tStartTime;
	private System.DateTime m_tEndTime;
	private AssetCostKind m_eCostType;
	private int m_iCostValue;
	private int m_iValue;
	private System.TimeSpan m_tTime;
	private string m_sDesc;
	private string m_sEffect;
	private string m_sRange;

	/// <summary>
	/// Expects at least ten fields in a fixed order. Missing fields throw IndexOutOfRangeException,
	/// and malformed numbers or dates throw from Parse.
	/// </summary>
	public void Initialize(string[] data)
	{
		m_eType = _SetSpDecoType(data[0]);
		m_tStartTime = System.DateTime.Parse(data[1]);
		m_tEndTime = System.DateTime.Parse(data[2]);
		m_eCostType = _SetCostType(data[3]);
		m_iCostValue = int.Parse(data[4]);
		m_iValue = int.Parse(data[5]);
		m_tTime = _SetTimeSpan(data[6]);
		m_sDesc = _SetMessage(data[7]);
		// The effect text uses message key data[8], with the raw effect-value string data[5]
		// passed as a second argument to GetText.
		m_sEffect = _SetMessage(data[8] , data[5]);
		m_sRange = _SetMessage(data[9]);
	}

	// 種類設定
	private SpecialDecoType _SetSpDecoType(string data)
	{
		// Case-sensitive match against the enum names from 0 up to Max-1; any unmatched text gives
		// None.
		for (int i = 0; i < (int)SpecialDecoType.Max; ++i)
		{
			SpecialDecoType type = (SpecialDecoType)i;
			if (data == type.ToString())
			{
				return type;
			}
		}
		return SpecialDecoType.None;
	}

	// コスト設定
	private AssetCostKind _SetCostType(string data)
	{
		// Any label not listed keeps None.
		AssetCostKind type = AssetCostKind.None;
		switch (data)
		{
			case "マナ":
				type = AssetCostKind.Mana;
				break;
			case "ゴールド":
				type = AssetCostKind.Gold;
				break;
			case "ブレイブコイズ":
				type = AssetCostKind.Resource;
				break;
			case "ガーネストン":
				type = AssetCostKind.Crystal;
				break;
		}
		return type;
	}

	// 効果時間のTimeSpan設定
	private System.TimeSpan _SetTimeSpan(string data)
	{
		System.TimeSpan span;
		// Format is days 日 hours 時間 minutes 分. For example, "1日2時間30分" splits into "1", then "2",
		// then "30", which gives TimeSpan(1,2,30,0). A missing marker throws on the [1] index.
		string[] values = data.Split(new[] { "日" }, System.StringSplitOptions.None);
		string[] values2 = values[1].Split(new[] { "時間" }, System.StringSplitOptions.None);
		string[] values3 = values2[1].Split(new[] { "分" }, System.StringSplitOptions.None);

		span = new System.TimeSpan(int.Parse(values[0]), int.Parse(values2[0]), int.Parse(values3[0]), 0);
		return span;
	}

	// メッセージ取得
	private string _SetMessage(string data)
	{
		MessageManager pMesMng = MessageManager.Instance;
		return pMesMng.GetText(data);
	}
	private string _SetMessage(string data , string data1)
	{
		MessageManager pMesMng = MessageManager.Instance;
		return pMesMng.GetText(data , data1);
	}

	// 特殊設置物の名前を取得
	public SpecialDecoType GetSpDecoType()
	{
		return m_eType;
	}

	// 特殊設置物の発動可能開始時間を取得
	public System.DateTime GetStartTime()
	{
		return m_tStartTime;
	}

	// 特殊設置物の発動可能終了時間を取得
	public System.DateTime GetEndTime()
	{
		return m_tEndTime;
	}

	// 特殊設置物の価格(タイプ)を取得
	public AssetCostKind GetCostType()
	{
		return m_eCostType;
	}

	// 特殊設置物の価格(値)を取得
	public int GetCostValue()
	{
		return m_iCostValue;
	}

	// 特殊設置物の効果値を取得
	public int GetEffectValue()
	{
		return m_iValue;
	}

	// 特殊設置物の効果時間を取得
	public System.TimeSpan GetTime()
	{
		return m_tTime;
	}

	// 特殊設置物の説明文を取得
	public string GetDesc()
	{
		return m_sDesc;
	}
	// 特殊設置物の効果文を取得
	public string GetEffect()
	{
		return m_sEffect;
	}
	// 特殊設置物の範囲文を取得
	public string GetRange()
	{
		return m_sRange;
	}
	// 効果時間か
	public bool IsEventTime()
	{
		System.DateTime now = GlobalVariable.Instance.GetNowTime();

		// Both ends of the window are inclusive.
		return m_tStartTime <= now && now <= m_tEndTime;
	}

	// 効果時間を設定
	public void SetEventTime(System.DateTime startDate , System.DateTime endDate)
	{
		m_tStartTime = startDate;
		m_tEndTime = endDate;
	}
}

// 特殊設置物の情報
public class SpDecoSaveInfo
{
	/// <summary>
	/// Public fields, so callers can bypass the setters.
	/// </summary>
	public FacilityType m_eType;

	public int m_iNum;

	public void Initialize(FacilityType eType, int iNum)
	{
		m_eType = eType;
		m_iNum = iNum;
	}

	// 種類
	public FacilityType GetFacilityType()
	{
		return m_eType;
	}
	// 数をセット
	public void SetNum(int iNum)
	{
		m_iNum = iNum;
	}
	// 数足し
	public void AddNum()
	{
		m_iNum++;
	}
	// 数を取得
	public int GetNum()
	{
		return m_iNum;
	}
}
