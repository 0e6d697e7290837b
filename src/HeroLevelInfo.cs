/*
 * Loads per-hero level tables from text rows. HeroLevelDataInfo.Initialize reads the character
 * type and skill by matching enum names, then two rank numbers and an entry count, then
 * consecutive triples of EXP, active time and rental cost. Each triple becomes a
 * HeroLevelDataItem, which multiplies the time by 30 when stored. A lookup at or past the end of
 * the list returns a fresh item with all fields zero instead of throwing. GetActiveTimeToString
 * divides the stored time back down and formats it through MessageManager.
 */
using System.Collections.Generic;

// ヒーロー毎のレベル情報
public class HeroLevelDataInfo
{ 
    CharacterType   m_eCharacterType;           // ヒーローのキャラクタータイプ
    int             m_iBaseRank;                // 基本のランク
    int             m_iMaxRank;                 // 最大のランク
    SkillType       m_eSkillType;               // 持ってるヒーロースキル
    List<HeroLevelDataItem> m_pItemList;        // ヒーローのレベル情報リスト

    public HeroLevelDataInfo() { }

	/// 初期化
	public void Initialize( string[] data )
	{
        m_eCharacterType    = _SetCharaType( data[0] );
        m_iBaseRank         = int.Parse( data[1] );  
        m_iMaxRank          = int.Parse( data[2] );

        m_eSkillType        = _SetSkillType( data[3] );

        int nItemNum = int.Parse( data[4] );
        m_pItemList = new List<HeroLevelDataItem>();
        // The loop includes nItemNum itself. A count of 2 therefore reads three triples, from
        // data[5..7], data[8..10] and data[11..13], so a row needs 5 + 3 × (count + 1) cells or
        // indexing throws.
        for( int i=0; i <= nItemNum; ++i )
        {
            int nEXPIndex = 4 + (i*3);

            int nEXPData = int.Parse( data[nEXPIndex + 1] );
            int nActivetime     = int.Parse( data[nEXPIndex + 2] );
            int nRentalMoney    = int.Parse( data[nEXPIndex + 3] );
            HeroLevelDataItem addItem = new HeroLevelDataItem();
            addItem.Initialize( nEXPData, nActivetime, nRentalMoney );
            m_pItemList.Add( addItem );
        }

	}

	/// キャラの種類を取得する
	/// CharacterType キャラの種類
	private CharacterType _SetCharaType( string data )	
	{
		int		i;
		int		iMax;
		CharacterType eType = CharacterType.CHR_NONE;
		for( iMax = (int)CharacterType.Max, i = 0; i < iMax; i++ )
		{
			eType = (CharacterType)i;
			if( eType.ToString() == data )
			{
				return eType;
			}
		}
		return CharacterType.CHR_NONE;
	}

    /// スキルの種類を取得する
    private SkillType _SetSkillType( string data )
    {
        SkillType eType = SkillType.None;
        // This is the same name scan as for the character type: each value below SkillType.Max is
        // compared by ToString, and no match gives None.
        for (int i = 0; i < (int)SkillType.Max; i++)
        {
            eType = (SkillType)i;
            if (eType.ToString() == data)
            {
                return eType;
            }
        }
        return SkillType.None;
    }

    /// <summary>
    /// LV情報の数を取得する
    /// </summary>
    public int GetHeroNum()
    {
        // Before Initialize the list is null, so this reports 0 instead of throwing.
        if( m_pItemList == null )   return 0;
        return m_pItemList.Count;
    }

    /// <summary>
    /// ヒーロー情報を取得
    /// </summary>
    public HeroLevelDataItem GetHeroLevelItem(int iIndex )
    {
        HeroLevelDataItem item = new HeroLevelDataItem() ;
        // An index at or past Count returns a new item whose fields are all zero.
        if( iIndex >= m_pItemList.Count ) return item;
        item = m_pItemList[iIndex];
        return item;
    }

    /// <summary>
    /// キャラクタータイプを取得
    /// </summary>
    public CharacterType GetCharacterType()
    {
        return m_eCharacterType;
    }

    /// <summary>
    /// ヒーロースキルを取得
    /// </summary>
    public SkillType GetSkillType()
    {
        return m_eSkillType;
    }

    /// <summary>
    /// 基本のランクを取得
    /// </summary>
    public int GetBaseRank()
    {
        return m_iBaseRank;
    }

    /// <summary>
    /// 最大のランクを取得
    /// </summary>
    public int GetMaxRank()
    {
        return m_iMaxRank;
    }
}
// ヒーロー毎のレベル情報アイテム
public class HeroLevelDataItem
{ 
    private int     m_iEXP;             // 次のレベルまでに必要なEXP
	private int		m_iActiveTime;		// 待機時間
	private int		m_iRentalMoney;		// 雇用費用

    public HeroLevelDataItem() { }

	/// 初期化
	public void Initialize( int iEXP, int iActiveTime, int iRentalMoney )
	{
        // The stored time is the input × 30; for example, 5 becomes 150. GetActiveTimeToString
        // divides by the same 30.
        int nInterval = 30;
        m_iEXP  = iEXP;
		m_iActiveTime = iActiveTime  * nInterval ;
		m_iRentalMoney = iRentalMoney;
	}

    public int GetEXP()
    {
        return m_iEXP;
    }

	public int GetActiveTime()
	{
		return m_iActiveTime;
	}

	public int GetRentalMoney()
	{
		return m_iRentalMoney;
	}
	
	public string GetActiveTimeToString()
	{
		int iNearestFrame = 30;		//1/30フレームから丸めて送られてくるため
        MessageManager msgMng = MessageManager.Instance;
		// For a stored 2250, this gives 75, which is 1 minute with 15 left, so the minute text is
		// followed by the seconds text for 15. A stored 150 gives 5, whose minute part is 0, so
		// only the seconds text is produced.
		int iFrame = m_iActiveTime/iNearestFrame;
		int iMinute = iFrame / 60;
		string strTime = string.Empty;
		if( iMinute <= 0 )
		{
			strTime = msgMng.GetText( Msg.IFO_TIME_STRING_03 , iFrame.ToString() );
		}
		else
		{
			iFrame -= iMinute * 60;
			strTime = msgMng.GetText( Msg.IFO_TIME_STRING_02 , iMinute.ToString() ) + msgMng.GetText( Msg.IFO_TIME_STRING_03 , iFrame.ToString() );
		}
		return strTime;
	}
}
