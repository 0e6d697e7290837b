/*
 * Turns one comma-split row of the monument table into typed fields. Text columns are used as keys
 * for MessageManager lookups, the duration is parsed from a day, hour and minute string, and the
 * type, cost and model names are mapped to enums. Any name not listed falls back to that enum's
 * None value.
 */
using UnityEngine;

public class MonumentInfo
{
	//=---------------------
	//メンバ変数
	//=---------------------
	private MonumentType		m_eType;			//モニュメントの種類
	private string				m_sName;			//名前
	private string				m_sDesc;			//説明
	private string				m_sEffect;			//効果
	private string				m_sRange;			//範囲
	private System.TimeSpan		m_tTime;			//効果時間
	private int					m_iPower;			//威力
	private AssetCostKind		m_eCostType;		//コスト単位
	private int					m_iCostValue;		//コスト数値
	private MonumentModelType	m_eModelType;		//モデルタイプ

	//=---------------------
	//コンストラクタ＆デストラクタ
	//=---------------------
	public MonumentInfo(){}

	//=---------------------
	//初期化
	//=---------------------
	public void Initialize( string[] data )
	{
		// Fields are read by position from data[0] to data[9], so a row with fewer than ten fields
		// throws. int.Parse also throws on a non-numeric power or cost column.
		m_eType			= _SetMonumentType( data[0] );
		m_sName			= _SetMessage( data[1] );
		m_sDesc			= _SetMessage( data[2] );
		m_sEffect		= _SetMessage( data[3] );
		m_sRange		= _SetMessage( data[4] );
		m_tTime			= _SetTimeSpan( data[5] );
		m_iPower		= int.Parse( data[6] );
		m_eCostType		= _SetCostKind( data[7] );
		m_iCostValue	= int.Parse( data[8] );
		m_eModelType	= _SetModelType( data[9] );
	}
	private MonumentType _SetMonumentType( string data )
	{
		switch( data )
		{
		case "BattleTime":	return MonumentType.BattleTime;
		case "HeroDown":	return MonumentType.HeroDown;
		}

		return MonumentType.None;
	}

	private string _SetMessage( string data )
	{
		MessageManager cMessage;

		cMessage = MessageManager.Instance;

		// The column holds a message key, not display text; the result is whatever MessageManager
		// returns for that key.
		return cMessage.GetText( data );
	}

	private MonumentModelType _SetModelType( string data )
	{
		switch( data )
		{
		case "スマホ":	return MonumentModelType.Mobile;
		case "VITA":	return MonumentModelType.Vita;
		// The "両方" value maps to Max, which MonumentManager.GetMonumentType takes for either model.
		case "両方":	return MonumentModelType.Max;
		}

		return MonumentModelType.None;
	}

	private AssetCostKind _SetCostKind( string data )
	{
		// Matches must be exact; any other string gives AssetCostKind.None.
		if( data == "ゴールド" )		{ return AssetCostKind.Gold; }
		if( data == "マナ" )			{ return AssetCostKind.Mana; }
		if( data == "ブレイブコイズ" )	{ return AssetCostKind.Resource; }
		if( data == "ガーネストン" )	{ return AssetCostKind.Crystal; }

		return AssetCostKind.None;
	}

	private System.TimeSpan _SetTimeSpan( string data  )
	{
		System.TimeSpan cTime;

		// Expects "<days>日<hours>時間<minutes>分". For example, "1日2時間30分" splits into "1", then "2",
		// then "30", giving 1 day 2 hours 30 minutes with seconds set to 0. If any marker is
		// missing, an index lookup fails.
		string[] sList = data.Split( new string[]{ "日" } , System.StringSplitOptions.None );
		string[] sTime = sList[1].Split( new string[]{ "時間" } , System.StringSplitOptions.None );
		string[] sMinute = sTime[1].Split( new string[]{ "分" } , System.StringSplitOptions.None );

		cTime = new System.TimeSpan( int.Parse( sList[0] ), int.Parse( sTime[0] ), int.Parse( sMinute[0] ), 0 );
		return cTime;
	}

	//=---------------------
	//取得
	//=---------------------
	public MonumentType GetMonumentType()		{ return m_eType; }
	public string GetName()						{ return m_sName; }
	public string GetDesc()						{ return m_sDesc; }
	public string GetEffect()					{ return m_sEffect; }
	public string GetRange()					{ return m_sRange; }
	public System.TimeSpan GetTime()			{ return m_tTime; }
	public int GetPower()						{ return m_iPower; }
	public AssetCostKind GetCostType()			{ return m_eCostType; }
	public int GetCostValue()					{ return m_iCostValue; }
	public MonumentModelType GetModelType()	{ return m_eModelType; }
}
