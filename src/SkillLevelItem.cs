using UnityEngine;

/// <summary>
/// Power and time for one level of a skill.
/// </summary>
public class SkillLevelItem {

	private int			m_iPower;			/// スキルのパワー.
	/// <summary>
	/// Holds the time value read from the data file.
	/// </summary>
	private	int			m_tTime;			/// スキル発動までの時間.

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public SkillLevelItem()
	{	//初期化.
	}

	/// <summary>
	/// 初期化処理.
	/// </summary>
	public void Initialize( int iPower, int tTime )
	{
		m_iPower	= iPower;
		m_tTime		= tTime;
	}

	/// <summary>
	/// パワー取得.
	/// </summary>
	public int GetPower()
	{
		return m_iPower;
	}

	/// <summary>
	/// 発動時間取得.
	/// </summary>
	public int GetTime()
	{
		return m_tTime;
	}
}
