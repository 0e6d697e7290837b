/*
 * Per-hero record holding index, character type, clear time, rental count, experience, a
 * wait-limit time and two ability slots. Times are kept as strings of DateTime.ToBinary values so
 * they survive serialization. The private DateTime copy of the clear time is rebuilt by
 * InitTimeFromData after loading.
 */
using UnityEngine;

// ヒーロー情報の管理クラス
public class HeroInfo
{
	// 情報
	public int m_iIndex;
	public CharacterType m_eType;
	private System.DateTime m_tCompDate;	// クリアした時間
	public string m_tComp;					// クリアした時間
	public int m_iRental;					// レンタルされた回数
	public int m_iEXP;						// 経験値
	/// <summary>
	/// This initializer runs on every construction, so GlobalVariable.Instance must already exist.
	/// </summary>
	public string m_tWait = GlobalVariable.Instance.GetNowTime().ToBinary().ToString();						// 雇用時間の制限が切れるまでの時間
	/// <summary>
	/// Initialize sets both slots to None. Before that, they hold the enum default.
	/// </summary>
	public AbilitySkillType[]	m_eAbilityType = new AbilitySkillType[2];	// 能力スキルタイプ

	public HeroInfo()
	{
	}

	public void Initialize(int iIndex, CharacterType eType)
	{
		m_iIndex	= iIndex;
		m_eType		= eType;
		m_tCompDate	= GlobalVariable.Instance.GetNowTime();
		m_tComp		= m_tCompDate.ToBinary().ToString();
		m_tWait		= GlobalVariable.Instance.GetNowTime().ToBinary().ToString();
		m_iRental	= 0;
		m_iEXP		= 0;
		m_eAbilityType[0] = AbilitySkillType.None;
		m_eAbilityType[1] = AbilitySkillType.None;
	}

	public int GetIndex()
	{
		return m_iIndex;
	}

	public CharacterType GetCharacterType()
	{
		return m_eType;
	}

	public void SetCompTime(System.DateTime tTime)
	{
		m_tCompDate = tTime;
		m_tComp = m_tCompDate.ToBinary().ToString();
	}

	public System.DateTime GetCompTime()
	{
		return m_tCompDate;
	}

	public string GetCompTimeStr()
	{
		return m_tComp;
	}

	// 待ち時間の設定
	public void SetWaitTime( System.DateTime tTime )
	{
		m_tWait = tTime.ToBinary().ToString();
	}

	// 待ち時間の取得
	public string GetWaitTime()
	{
		return m_tWait;
	}

	public void SetRentalNum(int iNum)
	{
		m_iRental = iNum;
	}

	public void AddRentalNum()
	{
		m_iRental++;
	}

	public int GetRentalNum()
	{
		return m_iRental;
	}

	public void AddEXP(int iNum)
	{
		m_iEXP += iNum;
	}

	public void SetEXP(int iNum)
	{
		m_iEXP = iNum;
	}

	public int GetEXP()
	{
		return m_iEXP;
	}

	public AbilitySkillType[] GetAbilitySkillType()
	{
		// Returns the array itself, so a caller's writes change this hero's slots.
		return m_eAbilityType;
	}

	// 時間の初期化
	public void InitTimeFromData()
	{
		long iBianryTime;
		// A numeric string is read as a ToBinary value. Any other text goes to DateTime.Parse,
		// which throws on text it cannot read.
		if (long.TryParse(m_tComp, out iBianryTime))
		{
			// Android上にある経過時間からの取得がうまくいかない時があるためバイナリを使用する
			m_tCompDate = System.DateTime.FromBinary(long.Parse(m_tComp));
		}
		else
		{
			// Serverとの互換性を保つためのロジック
			m_tCompDate = System.DateTime.Parse(m_tComp);
		}
	}
}
