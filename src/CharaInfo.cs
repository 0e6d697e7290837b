/*
 * Turns one row of character data into typed settings. Initialize reads each column at its
 * CharaBaseParam index, maps Japanese labels to enums with fixed tables that fall back to a
 * default, and turns label columns into display text through MessageManager. Level-dependent
 * values such as costs, crystals and attack time are not stored here; they are read per call from
 * the CharaLevelInfo that SetLevelInfo registers. Walk speed is kept both as its enum, which
 * GetWalkSpeedText uses, and as the numeric rate derived from it.
 */
using System.Collections.Generic;

public class CharaInfo
{
    // 敵キャラタイプ
    private CharacterType m_eType;

    // キャラの名前
    private string m_strName = string.Empty;

    // キャラの性格
    private CharaPersonalityType m_ePersonalityType;

    // 空中モード
    private CharaGaitType m_eSkyMode;

    // 歩く速さ
    private float m_fWalkSpeed;

    // 歩く速さ(文字列)
    private CharaWalkSpeedType m_eWalkSpeed;

    // 攻撃対象(単体or複数)
    private string m_sAttackType;

    // 攻撃対象(地上or空中or両方)
    private string m_sAttackTarget;

    /// <summary>
    /// AIパラメータS
    /// </summary>
    private CharaAiParam m_eAiParamS;
    /// <summary>
    /// AIパラメータA
    /// </summary>
    private CharaAiParam m_eAiParamA;
    /// <summary>
    /// AIパラメータB
    /// </summary>
    private CharaAiParam m_eAiParamB;
    /// <summary>
    /// AIパラメータC
    /// </summary>
    private CharaAiParam m_eAiParamC;
    /// <summary>
    /// AIパラメータD
    /// </summary>
    private CharaAiParam m_eAiParamD;

    /// <summary>
    /// 敵AIパラメータS
    /// </summary>
    private CharaAiParam m_eEnemyAiParamS;
    /// <summary>
    /// 敵AIパラメータA
    /// </summary>
    private CharaAiParam m_eEnemyAiParamA;
    /// <summary>
    /// 敵AIパラメータB
    /// </summary>
    private CharaAiParam m_eEnemyAiParamB;
    /// <summary>
    /// 敵AIパラメータC
    /// </summary>
    private CharaAiParam m_eEnemyAiParamC;
    /// <summary>
    /// 敵AIパラメータD
    /// </summary>
    private CharaAiParam m_eEnemyAiParamD;

    /// <summary>
    /// キャラ説明
    /// </summary>
    private string m_strDesc;

    /// <summary>
    /// レベル情報クラス
    /// </summary>
    private CharaLevelInfo m_plevelInfo;

    /// <summary>
    /// リキャスト　サイズ
    /// </summary>
    private int m_iRecastSize;

    /// <summary>
    /// リキャスト　時間
    /// </summary>
    private float m_fRecastTime;
	
	private static Dictionary<string,int> dr;

    /// <summary>
    /// 坂道を優先して経路を作成する
    /// </summary>
    private bool m_bStairsPriority;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <returns>void</returns>
	public CharaInfo()
	{

	}

	/// <summary>
	/// キャラ情報初期化
	/// </summary>
	/// <param name="itemData">キャラ情報の行データ</param>
	/// <returns>void</returns>
	public void Initialize( string[] itemData)
	{
		m_eType = _SetCharaType( itemData[(int)CharaBaseParam.CharaType] );
		m_strName = _SetMessageString( itemData[(int)CharaBaseParam.Name] );
		m_strDesc = _SetMessageString( itemData[(int)CharaBaseParam.Desc] );
		m_ePersonalityType = _SetCharaPersonalityType( itemData[(int)CharaBaseParam.PersonalityType] );

		m_eSkyMode = _SetSkyMode(  itemData[(int)CharaBaseParam.SkyMode] );
		// The enum must be set before the next line, because the numeric speed is derived from it.
		// An unrecognised label becomes Normal, which gives 0.2f.
		m_eWalkSpeed = _SetWalkSpeedID( itemData[(int)CharaBaseParam.WalkSpeed] );
		m_fWalkSpeed = _SetWalkSpeed( m_eWalkSpeed );

        // Both parses throw on malformed text. The float uses the invariant culture, so a value
        // like "1.5" reads the same on a device whose locale uses a decimal comma.
        m_iRecastSize  = int.Parse( itemData[(int)CharaBaseParam.RecastSize] );
        m_fRecastTime  = float.Parse( itemData[(int)CharaBaseParam.RecastTime], System.Globalization.CultureInfo.InvariantCulture );
		
		// Attack type and target are stored as localized display text, not as enums. Callers
		// therefore get a ready string but cannot compare kinds.
		m_sAttackType   = _SetMessage( itemData[(int)CharaBaseParam.AttackType] );
		m_sAttackTarget	= _SetMessage( itemData[(int)CharaBaseParam.AttackTarget] );

		// All ten AI columns go through the same label table, and any unrecognised label becomes
		// CharaAiParam.None.
		m_eAiParamS	= _SetCharaAiParam( itemData[(int)CharaBaseParam.AiParamS] );
		m_eAiParamA	= _SetCharaAiParam( itemData[(int)CharaBaseParam.AiParamA] );
		m_eAiParamB	= _SetCharaAiParam( itemData[(int)CharaBaseParam.AiParamB] );
		m_eAiParamC	= _SetCharaAiParam( itemData[(int)CharaBaseParam.AiParamC] );
		m_eAiParamD = _SetCharaAiParam( itemData[(int)CharaBaseParam.AiParamD] );

		m_eEnemyAiParamS	= _SetCharaAiParam( itemData[(int)CharaBaseParam.EnemyAiParamS] );
		m_eEnemyAiParamA	= _SetCharaAiParam( itemData[(int)CharaBaseParam.EnemyAiParamA] );
		m_eEnemyAiParamB	= _SetCharaAiParam( itemData[(int)CharaBaseParam.EnemyAiParamB] );
		m_eEnemyAiParamC	= _SetCharaAiParam( itemData[(int)CharaBaseParam.EnemyAiParamC] );
		m_eEnemyAiParamD	= _SetCharaAiParam( itemData[(int)CharaBaseParam.EnemyAiParamD] );

        // Only the label "優先しない" turns this off; any other text, including an empty cell, leaves
        // it on.
        m_bStairsPriority   = _SetStairsPriorityParam( itemData[(int)CharaBaseParam.StairsPriority] );

    }
    /// <summary>
    /// レベル情報クラスを登録する
    /// </summary>
    /// <returns>void</returns>
    public void SetLevelInfo(CharaLevelInfo levelInfo)
    {
        m_plevelInfo = levelInfo;
    }
    /// <summary>
    /// レベル情報クラスのGetItem関数をコール
    /// </summary>
    /// <returns>CharaLevelItem レベル情報</returns>
    public CharaLevelItem GetLevelItem(int index)
    {
        // m_plevelInfo is null until SetLevelInfo is called, so this and every other level-based
        // getter throws NullReferenceException if called earlier.
        return m_plevelInfo.GetItem(index);
    }

	private CharacterType _SetCharaType( string data )
	{
		CharacterType eType = CharacterType.CHR_NONE;
		try
		{
		    // Enum.Parse is case-sensitive and also accepts a numeric string such as "3". Any
		    // exception, such as one from an unknown name or an empty cell, is swallowed and
		    // leaves CHR_NONE.
		    eType = (CharacterType)System.Enum.Parse( typeof(CharacterType) , data );
		}
		catch {}

		return eType;
	}

	private string _SetMessageString( string data )
	{
        MessageManager pMsg = MessageManager.Instance;
		// The cell holds a message key rather than the text itself; it is turned into an ID first
		// and then into the current text.
		Msg eId = pMsg.GetTextID( data );
		return pMsg.GetText( eId );
	}

	private string _SetMessage( string data )
	{
		// Msg.Max stays as the ID when the cell is none of the five labels below, and it is still
		// passed to GetText.
		Msg eId = Msg.Max;
        MessageManager pMsg = MessageManager.Instance;
        switch (data)
        {
            case "単体":
                eId = Msg.ADV_ATTACK_TYPE_SIMPLE;
                break;
            case "複数":
                eId = Msg.ADV_ATTACK_TYPE_MALT;
                break;
            case "地上":
                eId = Msg.ADV_ATTACK_TARGET_GROUND;
                break;
            case "空中":
                eId = Msg.ADV_ATTACK_TARGET_FLY;
                break;
            case "地上&空中":
                eId = Msg.ADV_ATTACK_TARGET_ALL;
                break;
        }
		return pMsg.GetText( eId );
	}

	private CharaPersonalityType _SetCharaPersonalityType( string data )
	{
        // Any other label, including an empty cell, yields None.
        if (data == "遊撃")    return CharaPersonalityType.SearchAndKill;
        if (data == "攻城")    return CharaPersonalityType.Siege;
        if (data == "工作")    return CharaPersonalityType.Work;
        return CharaPersonalityType.None;
	}

	private CharaGaitType _SetSkyMode( string data )
	{
        // "浮遊" gives Floating and "空中" gives Fly; anything else counts as normal ground movement.
        if (data == "浮遊")   return CharaGaitType.Floating;
        if (data == "空中")   return CharaGaitType.Fly;
        return CharaGaitType.Normal;
	}

	private float _SetWalkSpeed( CharaWalkSpeedType eSpeedType )
	{
		// The rate steps by 0.05 from 0.1f for VerySlow up to 0.3f for VeryFast. A value outside
		// the five listed types returns 0.0f.
		if( eSpeedType == CharaWalkSpeedType.VeryFast ) return 0.3f;
		if( eSpeedType == CharaWalkSpeedType.Fast ) return 0.25f;
		if( eSpeedType == CharaWalkSpeedType.Normal ) return 0.2f;
		if( eSpeedType == CharaWalkSpeedType.Slow ) return 0.15f;
		if( eSpeedType == CharaWalkSpeedType.VerySlow ) return 0.1f;
		return 0.0f;
	}

	private CharaWalkSpeedType _SetWalkSpeedID( string data )
	{
		// An unknown label returns Normal, the same as "普通".
		if( data == "超速い" )	return CharaWalkSpeedType.VeryFast;
		if( data == "速い" )		return CharaWalkSpeedType.Fast;
		if( data == "普通" )		return CharaWalkSpeedType.Normal;
		if( data == "遅い" )		return CharaWalkSpeedType.Slow;
		if( data == "超遅い" )	return CharaWalkSpeedType.VerySlow;
		return CharaWalkSpeedType.Normal;
	}

	private CharaAiParam _SetCharaAiParam( string data )
	{
		// "なし" and any unrecognised label both give None, so a mistyped label is indistinguishable
		// from an intentional none.
		if( data == "なし" )				return CharaAiParam.None;
		if( data == "敵キャラなんでも" )	return CharaAiParam.ENEMY_ETC;
		if( data == "ヒーローなんでも" )	return CharaAiParam.HERO_ETC;
		if( data == "施設なんでも" )		return CharaAiParam.FACTORY_ETC;
		if( data == "タンクorポンプ" )		return CharaAiParam.TANK_POMP_ETC;
		if( data == "攻撃施設なんでも" )	return CharaAiParam.ATTACK_FACTORY;
		if( data == "壁" )					return CharaAiParam.WALL;
        if (data == "施設なんでもor壁")     return CharaAiParam.FACTORY_AND_WALL;

		return CharaAiParam.None;
	}

    private bool _SetStairsPriorityParam( string data )
    {
        // Starting at true makes "on" the default for missing or unknown labels.
        bool certain = true;
        if      (data == "優先する" ) certain = true;
        else if (data == "優先しない" ) certain = false;

        return certain;
    }
	/// <summary>
	/// キャラの種類を取得する
	/// </summary>
	/// <returns>CharacterType キャラの種類</returns>
	public CharacterType GetCharaType()
	{
		return m_eType;
	}

    /// <summary>
    /// インスタンスの名称を取得する
    /// </summary>
    /// <returns>string インスタンスの名称を返す</returns>
    public string GetName()
    {
        return m_strName;
    }

	/// <summary>
	/// キャラ説明を取得する
	/// </summary>
	/// <returns>string キャラ説明</returns>
	public string GetDesc()
	{
		return m_strDesc;
	}

	/// <summary>
	/// 性格を取得する
	/// </summary>
	/// <returns>CharaPersonalityType 性格の列挙型</returns>
	public CharaPersonalityType GetCharaPersonalityType()
	{
		return m_ePersonalityType;
	}

	/// <summary>
	/// 歩行状態を取得する
	/// </summary>
	/// <returns>CharaGaitType 歩行状態</returns>
	public CharaGaitType GetSkyMode()
	{
		return m_eSkyMode;
	}

	/// <summary>
	/// 歩行速度を取得する
	/// </summary>
	/// <returns>float 歩行速度</returns>
	public float GetWalkSpeed( CharaWalkSpeedType eSpeedType )
	{
		// Converts any speed type with the same table as Initialize, without reading this
		// instance's own speed.
		return _SetWalkSpeed( eSpeedType );
	}
	
	public float GetWalkSpeed()
	{
		return m_fWalkSpeed;
	}
	
	public string GetWalkSpeedText()
	{
		// The Normal message is the default, so a speed type outside the switch shows as normal
		// speed.
		Msg eMsg = Msg.ADV_SPEED_NORMAL;
		switch( m_eWalkSpeed )
		{
			case CharaWalkSpeedType.VeryFast:	eMsg = Msg.ADV_SPEED_VERY_FAST;	break;
			case CharaWalkSpeedType.Fast:		eMsg = Msg.ADV_SPEED_FAST;		break;
			case CharaWalkSpeedType.Normal:		eMsg = Msg.ADV_SPEED_NORMAL;	break;
			case CharaWalkSpeedType.Slow:		eMsg = Msg.ADV_SPEED_SLOW;		break;
			case CharaWalkSpeedType.VerySlow:	eMsg = Msg.ADV_SPEED_VERY_SLOW;	break;
		}

		return MessageManager.Instance.GetText(eMsg);
	}

	/// <summary>
	/// 攻撃対象の種類を取得する
	/// </summary>
	/// <returns>string 攻撃対象の種類</returns>
	public string GetAttackType()
	{
		return m_sAttackType;
	}

	/// <summary>
	/// 攻撃対象を取得する
	/// </summary>
	/// <returns>string 攻撃対象</returns>
	public string GetAttackTarget()
	{
		return m_sAttackTarget;
	}

	/// <summary>
	/// 攻撃優先度を取得する
	/// </summary>
	/// <returns>string 攻撃優先度</returns>
	public string GetAttackPriprity()
	{
		// Only AI parameter S is turned into text. HERO_ETC and FACTORY_AND_WALL have no case
		// here, so they leave Msg.Max as the ID passed to GetText.
		Msg eMsg = Msg.Max;
        MessageManager pMsg = MessageManager.Instance;

        switch( m_eAiParamS )
        {
            case CharaAiParam.None:				eMsg = Msg.ADV_ATTACK_PRIORITY_NONE;		break;
            case CharaAiParam.ENEMY_ETC:		eMsg = Msg.ADV_ATTACK_PRIORITY_UNIT;		break;
            case CharaAiParam.FACTORY_ETC:		eMsg = Msg.ADV_ATTACK_PRIORITY_FCT;		    break;
            case CharaAiParam.TANK_POMP_ETC:	eMsg = Msg.ADV_ATTACK_PRIORITY_STORAGE;		break;
            case CharaAiParam.ATTACK_FACTORY:	eMsg = Msg.ADV_ATTACK_PRIORITY_ATK_FCT;		break;
            case CharaAiParam.WALL:				eMsg = Msg.ADV_ATTACK_PRIORITY_WALL;		break;
        }
        return pMsg.GetText( eMsg );
    }

	public AssetCostKind GetCostKind( int iLevel )
	{
		// Each level getter forwards iLevel unchanged to CharaLevelInfo.GetItem, so the range of
		// valid levels is whatever that method accepts.
		return m_plevelInfo.GetItem( iLevel ).GetCostKind();
	}

	public int GetCostNum( int iLevel )
	{
        return m_plevelInfo.GetItem(iLevel).GetCostNum();
	}

    /// <summary>
    /// 結晶の数を取得する
    /// </summary>
    /// <returns>int 結晶の数</returns>
    public int GetCrystalNum( int iLevel )
	{
        return m_plevelInfo.GetItem(iLevel).GetCrystalNum();
	}

    /// <summary>
    /// 攻撃にかける時間を取得する
    /// </summary>
    /// <returns>int 攻撃にかける時間</returns>
    public int GetAttackTime( int iLevel )
	{
		// The interval is scaled by 30 and truncated toward zero. For example, 1.25 gives 37.5,
		// which becomes 37.
		return (int)( 30.0f * m_plevelInfo.GetItem( iLevel ).GetAttackInterval() );
	}

	/// <summary>
	/// パラメータを取得
	/// </summary>
	/// <returns>CharaAiParam 行動パラメータ</returns>
	public CharaAiParam GetAiParamS()
	{
		return m_eAiParamS;
	}

	/// <summary>
	/// パラメータを取得
	/// </summary>
	/// <returns>CharaAiParam 行動パラメータ</returns>
	public CharaAiParam GetAiParamA()
	{
		return m_eAiParamA;
	}

	/// <summary>
	/// パラメータを取得
	/// </summary>
	/// <returns>CharaAiParam 行動パラメータ</returns>
	public CharaAiParam GetAiParamB()
	{
		return m_eAiParamB;
	}

	/// <summary>
	/// パラメータを取得
	/// </summary>
	/// <returns>CharaAiParam 行動パラメータ</returns>
	public CharaAiParam GetAiParamC()
	{
		return m_eAiParamC;
	}

	/// <summary>
	/// パラメータを取得
	/// </summary>
	/// <returns>CharaAiParam 行動パラメータ</returns>
	public CharaAiParam GetAiParamD()
	{
		return m_eAiParamD;
	}

	public CharaAiParam GetEnemyAiParamS()
	{
		return m_eEnemyAiParamS;
	}

	public CharaAiParam GetEnemyAiParamA()
	{
		return m_eEnemyAiParamA;
	}

	public CharaAiParam GetEnemyAiParamB()
	{
		return m_eEnemyAiParamB;
	}

	public CharaAiParam GetEnemyAiParamC()
	{
		return m_eEnemyAiParamC;
	}

	public CharaAiParam GetEnemyAiParamD()
	{
		return m_eEnemyAiParamD;
	}

    /// <summary>
    /// リキャスト　サイズを返却
    /// </summary>
    /// <returns>1リキャストで送出する数</returns>
    public int GetRecastSize()
    {
        return m_iRecastSize;
    }

    /// <summary>
    /// リキャスト　時間を返却
    /// </summary>
    /// <returns>リキャスト時間(s)</returns>
    public float GetRecastTime()
    {
        return m_fRecastTime;
    }

    /// <summary>
    /// 坂道優先で経路を作成するか
    /// </summary>
    /// <returns>坂道優先ならtrue、そうでないならfalse</returns>
    public bool GetStairsPriority()
    {
        return m_bStairsPriority;
    }
}
