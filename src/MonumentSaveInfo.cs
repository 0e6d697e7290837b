/*
 * Holds the count and cap for one monument type.
 */
using UnityEngine;

public class MonumentSaveInfo
{
	//=------------------
	//メンバ変数
	//=------------------
	public MonumentType m_eType;		//モニュメントの種類
	public int	m_iNum;					//個数
	public int  m_iMax;					//最大個数

	//=-----------
	//コンストラクタ&デストラクタ
	//=-----------
	public MonumentSaveInfo(){}
	
	//=-----------
	//初期化
	//=-----------
	public void Initialize( MonumentType eType , int iNum ,  int iMax )
	{
		m_eType = eType;
		m_iNum = iNum;
		m_iMax = iMax;
	}

	//=-----------
	//取得
	//=-----------
	public MonumentType GetMonumentType()		{ return m_eType; }
	public int GetNum()							{ return m_iNum; }
	public void AddNum( int iValue )
	{
		// Adding clamps at the maximum, e.g. 4 of 5 plus 3 gives 5; negative values are not
		// clamped below zero.
		m_iNum += iValue;

		if( m_iMax < m_iNum )
		{
			m_iNum = m_iMax;
		}
	}

	/// <summary>
	/// Changing the cap leaves the current count unchanged, even if the count is now above the cap.
	/// </summary>
	public void SetMax( int iValue )			{ m_iMax = iValue; }
	public int GetMax()							{ return m_iMax; }

	public bool IsMaxNum()						{ return m_iMax <= m_iNum; }
}
