/*
 * Holds the plain data containers that player state, battle rewards, server replies and random
 * numbers pass through. NumberInfo is the shared current/maximum counter used inside
 * PlayerSaveData and ReplayPlayerData for gold, mana, resource, levels and workers, and it
 * serializes itself with LitJson. PlayerSaveData is the save record: its default constructor fills
 * starting values, its copy constructor builds a new record from another with copied lists and
 * arrays, and its helpers index into fixed-size int arrays for tutorials, achievements and
 * special-event flags. PlayerSystemData keeps device-side settings and stores IDs in encoded form
 * through NetworkManager and LocalStorage. NpcMapData and ServerRentalCount turn string fields
 * from server results into ints, and InuRandom gives a seeded, repeatable integer sequence.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Counter pairing a current value with a ceiling. Only SetValue and AddValue clamp against the
/// ceiling. InitValue, SubValue and SetMaxValue write the fields directly, so the value can go
/// below zero or sit above a lowered maximum.
/// </summary>
[Serializable]
public class NumberInfo
{
	public int		m_iValue;
	public int		m_iMaxValue;

	//-----------------------------------------------
	//	コンストラクタ
	//-----------------------------------------------
	public NumberInfo()
	{
		m_iValue = 0;
		m_iMaxValue = 0;
	}

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="val">現在値</param>
	/// <param name="max">最大値</param>
	public NumberInfo( int val, int max )
	{
		m_iValue = val;
		m_iMaxValue = max;
	}

	/// <summary>
	/// コピーコンストラクタ
	/// </summary>
	public NumberInfo( NumberInfo val )
	{
		// A null source leaves both fields at the int default of 0, matching the parameterless
		// constructor.
		if( val != null )
		{
			m_iValue = val.GetValue();
			m_iMaxValue = val.GetMaxValue();
		}
	}

	/// <summary>
    /// jsonに変換
    /// </summary>
    public string ToJsonString()
    {
        // LitJson maps the public fields, so the JSON carries both m_iValue and m_iMaxValue.
        string jsonText = LitJson.JsonMapper.ToJson( this );
        return jsonText; //新しいデータを返す
    }

    /// <summary>
    ///  jsonから
    /// </summary>
    public NumberInfo FromString( string data )
    {
        // Ignores the current instance and returns a new object parsed from data; assign the
        // result, because nothing is written into this one.
        return LitJson.JsonMapper.ToObject<NumberInfo>( data );
    }

	//-----------------------------------------------
	// 値の取得
	//-----------------------------------------------
	public int GetValue(){ return m_iValue; }
	public int GetMaxValue(){ return m_iMaxValue; }

	//-----------------------------------------------
	//	値のセット
	//-----------------------------------------------
	public void InitValue( int val ){ m_iValue = val;m_iMaxValue = val; }

	public void SetValue( int val )
	{
		// Clamps only from above; a negative val is stored as is. Example: with max 10,
		// SetValue(15) stores 10.
		m_iValue = val;
		if( m_iValue > m_iMaxValue ){ m_iValue = m_iMaxValue; }
	}

	/// <summary>
	/// Adds val, clamps to the maximum and returns the part that did not fit. Example: value 8, max
	/// 10, AddValue(5) gives addVal 3 and value 10, and returns 3. When the maximum is 0 or less it
	/// is first raised to value plus val, so that call never overflows and returns 0.
	/// </summary>
	public int AddValue( int val )
	{
		int		addVal = 0;
		if( m_iMaxValue <= 0 ){ m_iMaxValue = m_iValue + val; }
		if( m_iValue + val > m_iMaxValue ){ addVal = m_iValue + val - m_iMaxValue; }
		m_iValue += val;
		if( m_iValue > m_iMaxValue ){ m_iValue = m_iMaxValue; }
		return addVal;
	}

	public void SubValue( int val ) { m_iValue -= val; }


	public void SetMaxValue( int val ){ m_iMaxValue = val; }

	public bool IsMax(){ return (m_iValue >= m_iMaxValue); }
	public bool IsEmpty() { return m_iValue == 0; }

	/// <summary>
	/// 分数(現在値/最大値)
	/// </summary>
	/// <returns>分数</returns>
	public float GetRatio() { return ((float)m_iValue/(float)m_iMaxValue); }
}

//--------------------------------------------------
// バトル報酬管理
//--------------------------------------------------
public class BattleGetMaterial
{
	/// <summary>
	/// Running totals for one battle's rewards. Call Initialize before use, since the constructor
	/// sets nothing and the maxima only matter once SetLimitValue has turned on m_bMaxLimitFlag.
	/// </summary>
	float	m_fGold;
	float	m_fMaxGold;
	float	m_fMana;
	float	m_fMaxMana;
	float	m_fResource;
	float	m_fMaxResource;
	int		m_iCrystal;
	bool	m_bMaxLimitFlag;	//上限チェックを行うか

	public BattleGetMaterial( ) { }

	public void Initialize()
	{
		m_fGold = 0.0f;
		// -1 marks the maximum as unset; it is never compared while m_bMaxLimitFlag is false.
		m_fMaxGold = -1.0f;
		m_fMana = 0.0f;
		m_fMaxMana = -1.0f;
		m_fResource = 0.0f;
		m_fMaxResource = -1.0f;
		m_iCrystal = 0;
		m_bMaxLimitFlag = false;
	}

	/// <summary>
	/// Enables capping for all three float totals at once; there is no per-resource switch, and
	/// crystals are never capped.
	/// </summary>
	public void SetLimitValue( float fGold, float fMana, float fResource )
	{
		m_fMaxGold = fGold;
		m_fMaxMana = fMana;
		m_fMaxResource = fResource;
		m_bMaxLimitFlag = true;
	}

	// Gold
	public void AddGold( float fValue )
	{
		m_fGold += fValue;
		// Caps after adding, so any overshoot is discarded: with a limit of 500 and 480 held,
		// AddGold(50) leaves 500. The Sub methods never apply a floor.
		if( m_bMaxLimitFlag && ( m_fGold >= m_fMaxGold ) )
		{
			m_fGold = m_fMaxGold;
		}
	}

	public void SubGold( float fValue ) { m_fGold -= fValue; }
	public float GetGold(){ return m_fGold; }

	// Mana
	public void AddMana( float fValue ) {
		m_fMana += fValue;
		if( m_bMaxLimitFlag && ( m_fMana >= m_fMaxMana ) )
		{
			m_fMana = m_fMaxMana;
		}
	}
	public void SubMana( float fValue ) { m_fMana -= fValue; }
	public float GetMana(){ return m_fMana; }

	// Resource
	public void AddResource( float fValue ) {
		m_fResource += fValue;
		if( m_bMaxLimitFlag && ( m_fResource >= m_fMaxResource ) )
		{
			m_fResource = m_fMaxResource;
		}
	}
	public void SubResource( float fValue ) { m_fResource -= fValue; }
	public float GetResource(){ return m_fResource; }

	// Crystal
	public void AddCrystal( int fValue ) { m_iCrystal += fValue; }
	public int GetCrystal(){ return m_iCrystal; }
}

//--------------------------------------------------
// リプレイ結果画面管理
//--------------------------------------------------
public class ReplayResultMaxData
{
	/// <summary>
	/// Stores a hero level and result mode pair; both stay at their defaults until Initialize is
	/// called.
	/// </summary>
	int			m_iHeroLevel;
	ResultMode	m_eResultMode;

	public ReplayResultMaxData( ) { }

	public void Initialize( int iHeroLevel, ResultMode eMode )
	{
		m_iHeroLevel = iHeroLevel;
		m_eResultMode = eMode;
	}

	public int GetHeroLevel() { return m_iHeroLevel; }
	public ResultMode GetResultMode() { return m_eResultMode; }
}

/// <summary>
/// Character type with a level. PlayerSaveData holds an array of these sized by CharacterType.Max,
/// created with null entries. SetLevel and AddLevel apply no bounds.
/// </summary>
public class UnitLevelInfo
{
	public CharacterType	m_eCharaType;
	public int				m_iLevel;

	public UnitLevelInfo(){}
	public void Initialize( CharacterType eType, int iLevel ) { m_eCharaType = eType; m_iLevel = iLevel; return; }
	public CharacterType GetCharaType() { return m_eCharaType; }
	public int GetLevel() { return m_iLevel; }
	public void SetLevel( int iVal ) { m_iLevel = iVal; }
	public void AddLevel( int iVal ) { m_iLevel += iVal; }
}

/// <summary>
/// Same shape as UnitLevelInfo for magic types, held in PlayerSaveData.pMagicLevel.
/// </summary>
public class MagicLevelInfo
{
	public MagicType	m_eMagicType;
	public int			m_iLevel;

	public MagicLevelInfo(){}
	public void Initialize( MagicType eType, int iLevel ) { m_eMagicType = eType; m_iLevel = iLevel; return; }
	public MagicType GetMagicType() { return m_eMagicType; }
	public int GetLevel() { return m_iLevel; }
	public void SetLevel( int iVal ) { m_iLevel = iVal; }
	public void AddLevel( int iVal ) { m_iLevel += iVal; }
}

/// <summary>
/// システム絡みのプレイヤー情報
/// </summary>
public class PlayerSystemData
{
	private class GuidKeychain
	{
		public string userID;
		public string userGUID;
	}

	/// <summary>
	/// One-shot override for the GUID: GetGUID returns it once and then clears it, falling back to
	/// the keychain afterwards.
	/// </summary>
	public string globalID;					//!<	グローバルID
	/// <summary>
	/// Holds the NetworkManager-encoded form, not the plain ID; go through SetUserID and GetUserID
	/// rather than assigning it directly.
	/// </summary>
	public string userID;					//!<	ユーザーID
	public string accountID;				//!<	アカウントID
	public string playerUserID;				//!<	プレイヤー側に保存してあるユーザーID
	public int policyFlag;					//!<	規約同意フラグ
	public int bgmVolume;					//!<	BGM出力
	public int seVolume;					//!<	SE出力
	public int langID;						//!<	言語コード
	/// <summary>
	/// -1 means no choice yet; GetLanguage then derives the value from langID and caches it here.
	/// </summary>
	public int Language;					//!<	設定言語
	public int showInfo;					//!<	お知らせ表示
	public int	fbFlag;						//!<	FBフラグ
	public string signed_data;				//!<	サインされたデータ
	public string signature;				//!<	データの署名

	public PlayerSystemData()
	{
		globalID = string.Empty;
		userID = string.Empty;
		accountID = string.Empty;
		playerUserID = string.Empty;
		policyFlag = 0;
		bgmVolume = 100;
		seVolume = 100;
		if( SystemInfoObject.CurrentLanguage() == "ja" )
		{
			langID = 22;
		}
		else if( SystemInfoObject.CurrentLanguage() == "zh" )
		{
			langID = 6;
		}
		else
		{
			langID = 10;
		}
		langID = 10;
		Language = -1;
		showInfo = 0;
		fbFlag = 0;

		signed_data = string.Empty;
		signature = string.Empty;
	}

	/// <summary>
	/// Same defaults as the parameterless constructor except showInfo, which is 1 when bShowInfo is
	/// true.
	/// </summary>
	public PlayerSystemData( bool bShowInfo)
	{
		globalID = string.Empty;
		userID = string.Empty;
		accountID = string.Empty;
		playerUserID = string.Empty;
		policyFlag = 0;
		bgmVolume = 100;
		seVolume = 100;
		if( SystemInfoObject.CurrentLanguage() == "ja" )
		{
			langID = 22;
		}
		else if( SystemInfoObject.CurrentLanguage() == "zh" )
		{
			langID = 6;
		}
		else
		{
			langID = 10;
		}
		langID = 10;
		Language = -1;
		showInfo = bShowInfo ? 1 : 0;
		fbFlag = 0;
		
		signed_data = string.Empty;
		signature = string.Empty;
	}

	/// <summary>
	/// GUIDの取得・GUIDのキーをリセット
	/// </summary>
	public string GetGUID()
	{
		string keyValue = string.Empty;

		// A null globalID also differs from string.Empty, so it is returned as null and replaced
		// with an empty string.
		if( globalID != string.Empty )
		{
			keyValue = globalID;
			globalID = string.Empty;
			return keyValue;
		}


		// Any exception from reading or decoding the keychain entry is swallowed and keyValue
		// stays empty, so callers get "" rather than an error.
		try
		{
			keyValue = NetworkManager.Instance.DecodeDecrypt( LocalStorage.GetKeyChainItem( "userGUID" ) );
		}
		catch ( Exception )
		{
		}

		DebugLog.Log( "LOAD GUID" );
		return keyValue;
	}
	
	public void SetGUID( string id )
	{
		DebugLog.Log( "SAVE GUID" );
		// Written under the same "userGUID" key that GetGUID reads back through DecodeDecrypt.
		LocalStorage.SetKeyChainItem( "userGUID", NetworkManager.Instance.EncryptEncode( id ), "HF" );
	}

	public string GetUserID()
	{
		string	temp = string.Empty;
		// Both an empty and a null field short-circuit to "" before decoding is tried.
		if( this.userID == string.Empty || this.userID == null ){ return string.Empty; }
		try
		{
			temp = NetworkManager.Instance.DecodeDecrypt( this.userID );
		}
		catch( Exception )
		{
			// An exception while decoding is reported as "", which callers cannot tell apart from
			// no ID being stored.
			return string.Empty;
		}
		return temp;
	}

	public void SetUserID( string id )
	{
		this.userID = NetworkManager.Instance.EncryptEncode(id);
	}

	/// <summary>
	/// プレイヤー側に保存してあるユーザーIDを取ってくる。
	/// </summary>
	/// <returns>The player ID.</returns>
	public string GetPlayerID()
	{
		// Normalises null to ""; any other value is returned unchanged.
		if( playerUserID == string.Empty || playerUserID == null ){ return string.Empty; }
		return this.playerUserID;
	}
	
	/// <summary>
	/// プレイヤー側に保存してあるユーザーIDを突っ込む
	/// </summary>
	public void SetPlayerID( string id )
	{
		playerUserID = id;
	}

	/// <summary>
	/// 端末の国コードから言語の初期値更新
	/// </summary>
	public void UpdateLanguage()
	{
		// Uses the device country code, unlike the constructors. It only rewrites langID, so a
		// Language that is already resolved or set is unaffected.
		if( SystemInfoObject.GetContryCodeString() == "ja" )
		{
			langID = 22;
		}
		else if( SystemInfoObject.GetContryCodeString() == "zh" )
		{
			langID = 6;
		}
		else
		{
			langID = 10;
		}
	}

	/// <summary>
	/// 言語の取得
	/// </summary>
	/// <returns>The language.</returns>
	public LanguageType GetLanguage()
	{
		// Resolves once: langID 22, 6 and 10 map to Japan, TraditionalChinese and English, and the
		// result is stored in Language, so later langID changes are ignored. Any other langID
		// leaves Language at -1, which is cast to LanguageType unchanged.
		if( Language == -1 )
		{
			if( langID == 22 )
			{
				Language = (int)LanguageType.Japan;
			}
			else if( langID == 6 )
			{
				Language = (int)LanguageType.TraditionalChinese;
			}
			else if( langID == 10 )
			{
				Language = (int)LanguageType.English;
			}
		}
		return (LanguageType)Language;
	}

	/// <summary>
	/// 言語のセット
	/// </summary>
	/// <param name="eLangType">Language type.</param>
	public void SetLanguage( LanguageType eLangType )
	{
		Language = (int)eLangType;
	}
	/// <summary>
	/// Gets or sets the signed_data.
	/// </summary>
	/// <value>The signed_data.</value>
	public string SignedData
	{
		get
		{
			// Null is reported as "" so callers can compare or concatenate without checks; the
			// setter still stores null as given.
			if( signed_data == null )
			{
				return string.Empty;
			}
			return signed_data;
		}
		set { signed_data = value; }
	}
	
	/// <summary>
	/// Gets or sets the signature.
	/// </summary>
	/// <value>The signature.</value>
	public string Signature
	{
		get
		{
			if( signature == null )
			{
				return string.Empty;
			}
			return signature;
		}
		set { signature = value; }
	}
}

//--------------------------------------------------
// マップ編集リプレイ用プレイヤーステータス
//--------------------------------------------------
public class ReplayPlayerData
{
	/// <summary>
	/// All fields stay null or zero after construction; callers fill them.
	/// </summary>
	public NumberInfo	sGold;
	public NumberInfo	sMana;
	public NumberInfo	sResource;
	public int	iMaxGold;
	public int	iMaxMana;
	public int	iMaxResource;
	public DateTime		tStartDate;

	public ReplayPlayerData( ) { }
}

public class SlimeRetentionInfo
{
	public int			iRank;
	public float		fConf;

	public SlimeRetentionInfo( ) { }
}

public class StaminaClass
{
	public int	staminaNum;
	/// <summary>
	/// PlayerSaveData.UpdateStaminaLastTime writes this as DateTime.ToBinary() in decimal text, so
	/// read it back with long.Parse and DateTime.FromBinary. It is empty by default.
	/// </summary>
	public string	m_tLastTime;

	public StaminaClass()
	{
		staminaNum = 3;	// スタミナ初期値
		m_tLastTime = string.Empty;
	}
	public StaminaClass( int iNum, string lastTime )
	{
		staminaNum = iNum;
		m_tLastTime = lastTime;
	}
}

/// <summary>
/// プレイヤーセーブデータクラス
/// </summary>
public class PlayerSaveData
{
	public int iVer;							//!<        バージョン情報

	public string sName;                       //!<        プレイヤーの名前（日本語はメタメタになるからやめましょう）
	public string sNameArray;                  //!<        ↑のBase64

	public NumberInfo	sLevel;					//!<	リーダーレベル
	public NumberInfo	sHero;					//!<	ライフポイント
	
	public NumberInfo	sGold;					//!<	ゴールド
	public NumberInfo	sMana;					//!<	魔力
	public NumberInfo	sResource;				//!<	資源
	public int	iExp;							//!<	リーダー経験値

	public UnitLevelInfo[] pUnitLevel;			//!<	キャラクターのレベル
	public List<UnitInfo> pUnit;				//!<	モンスター情報
	public List<EmploymentUnitInfo> pEmployUnit;//!<	雇用モンスター情報
	public List<HeroInfo> pHero;				//!<	勇者リスト
	public List<HeroInfo> pPossessHero;			//!<	転生中の前世リスト
	
	public MagicLevelInfo[]	pMagicLevel;		//!<	魔術のレベル
	public List<MagicInfo> pMagic;				//!<	魔術リスト
	
	public int iAttackUp;						//!<	号令

	public List<FacilitySaveItem> pFactoryData;	//!<	施設リスト
	public List<StorageSaveItem> pStorageData;	//!<	倉庫リスト
	public List<MonumentSaveInfo> pMonument;	//!<	モニュメント状態
	public List<SpDecoSaveInfo> pSpDecoData;	//!<	SP飾り情報

	public List<SpDecoSaveInfo> pSpDecoPutData;	//!<	SP飾り配置情報

	/// <summary>
	/// One flag per achievement index, with 1 meaning opened. The arrays have 100 entries, but the
	/// accessors only use indices below 69.
	/// </summary>
	public int[] sAchieveOpen;					//!<	アチーブメント解放管理
	public int[] sAchieve;						//!<	アチーブメント
	public int[] sNpcTable;						//!<	NPCテーブル
	/// <summary>
	/// Slot 0 holds the current main Tutorial value. Slots 1, 3 and 4 hold progress for Single3,
	/// Recovery and Recovery2.
	/// </summary>
	public int[] sTutorial;						//!<	チュートリアル管理
	public int iTutorialStep;					//!<	チュートリアルのステップ

	public string sSocialID;					//!<	ソーシャルネットワーク記録用

	public NumberInfo sWorker;					//!<	職人

	public int iStorageMax;						//!<	倉庫サイズ

	public int iHeroUseNum;						//!<	使用ヒーローポイント

	public int iCrystal;						//!<	有料カガク
	public int iFreeCrystal;					//!<	無料カガク

	// スライム滞在情報
	public string	sSlimeLastTime;
	public List<SlimeRetentionInfo>	pSlimeList;
	public string	sRedSlimeLastTime;
	public List<SlimeRetentionInfo>	pRedSlimeList;
	public string	sGoldSlimeLastTime;
	public List<SlimeRetentionInfo>	pGoldSlimeList;

	public int iFriendMax;						// 保持できるフレンド最大数

	public int[]	sPushList;					//!<	プッシュ通知管理

	/// <summary>
	/// Fifty records of five ints. Element 0 of each record is an event ID, with 0 meaning free,
	/// and elements 1 to 4 are that event's values.
	/// </summary>
	public int[]	sSpEventFlag;				//!<	スペシャルイベント用進捗記録
	public StaminaClass sStamina;				//!<	スタミナ管理

	//------------------------------------------------------------------
	//	コンストラクタ
	//------------------------------------------------------------------
	public PlayerSaveData()
	{
		// Builds a fresh save with starting values: lists start empty, and the fixed-size arrays
		// are allocated at the lengths the accessor methods below assume.
		iVer = 0;

		SetPlayerName();

		this.sLevel = new NumberInfo();
		this.sHero = new NumberInfo();
		this.sGold = new NumberInfo();
		this.sMana = new NumberInfo();
		this.sResource =  new NumberInfo();
		this.iExp = 0;
		this.iFreeCrystal = 350;	//!<	無料勇者石
		this.iCrystal = 0;			//!<	有料勇者石

		// Array elements start null and must be created before use.
		this.pUnitLevel = new UnitLevelInfo[(int)CharacterType.Max];
		this.pUnit = new List<UnitInfo>();
		this.pEmployUnit = new List<EmploymentUnitInfo>();
		this.pHero = new List<HeroInfo>();
		this.pPossessHero = new List<HeroInfo>();

		this.pMagicLevel = new MagicLevelInfo[(int)MagicType.Max];
		this.pMagic = new List<MagicInfo>();
		
		this.pFactoryData = null;
		this.pStorageData = null;

		iAttackUp = 0;

		pMonument = new List<MonumentSaveInfo>();
		pSpDecoData = new List<SpDecoSaveInfo>();
		pSpDecoPutData = new List<SpDecoSaveInfo>();

		sAchieveOpen = new int[100];
		sAchieve = new int[100];
		
		this.sNpcTable = new int[150];
		sNpcTable[0] = 1;
		
		this.sTutorial = new int[10];
		// 10 is stored straight into slot 0, the slot GetTutorialIndex() returns.
		sTutorial[0] = 10;
		iTutorialStep = 0;

		sSocialID = string.Empty;
		sWorker = new NumberInfo( 1, 1 );

		iStorageMax = 10;

		// スライム滞在情報
		sSlimeLastTime = string.Empty;
		pSlimeList = new List<SlimeRetentionInfo>();
		sRedSlimeLastTime = string.Empty;
		pRedSlimeList = new List<SlimeRetentionInfo>();
		sGoldSlimeLastTime = string.Empty;
		pGoldSlimeList = new List<SlimeRetentionInfo>();

		iFriendMax = 20;

		// プッシュ通知情報
		sPushList = new int[]{ 1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
								1, 1, 1, 1, 1, 1, 1, 1, 1, 1 };

		pStorageData = new List<StorageSaveItem>();

		// 250 entries give the 50 five-int records that the event flag methods walk.
		sSpEventFlag = new int[250];

		sStamina = new StaminaClass( 3, string.Empty );	// スタミナの初期管理
	}

	//------------------------------------------------------------------
	/**
	 * @brief	コピーコンストラクタ
	 * @param [in]	pData	コピーもとのデータ
	 */
	//------------------------------------------------------------------
	public PlayerSaveData( PlayerSaveData pData )
	{
		// pData must not be null, and pData.pUnitLevel is cloned without a check, so it must not
		// be null either. Lists are rebuilt with new List<T>(source) and arrays with Clone, which
		// copy references only, so element objects such as UnitInfo, HeroInfo and the level
		// entries are shared with pData.
		iVer = pData.iVer;

		//!< プレイヤー名
		if( pData.sNameArray != null )
		{
			sNameArray = pData.sNameArray;
			// When pData.sNameArray is null, both sName and sNameArray stay null, because the
			// default constructor's SetPlayerName does not run here.
			sName = GlobalVariable.Instance.ConvertBase64ToString( sNameArray );
		}

		//!< レベル
		this.sLevel = new NumberInfo( pData.sLevel );
		this.sHero = new NumberInfo( pData.sHero );

		//!< ゴールド
		this.sGold = new NumberInfo( pData.sGold );

		//!< マナ
		this.sMana = new NumberInfo( pData.sMana );

		//!< 資源
		this.sResource =  new NumberInfo( pData.sResource );

		//!< 経験値
		this.iExp = pData.iExp;

		iFreeCrystal = pData.iFreeCrystal;
		iCrystal = pData.iCrystal;

		//!< キャラレベルデータ
		this.pUnitLevel = (UnitLevelInfo[])pData.pUnitLevel.Clone();
		// Empty defaults come first and are replaced below only when the source member is
		// non-null, so a null source list becomes an empty list rather than null.
		this.pUnit = new List<UnitInfo>();
		this.pEmployUnit = new List<EmploymentUnitInfo>();
		this.pHero = new List<HeroInfo>();
		this.pPossessHero = new List<HeroInfo>();

		//!< 魔術レベルリスト
		this.pMagicLevel = new MagicLevelInfo[(int)MagicType.Max];
		this.pMagic = new List<MagicInfo>();
		
		//!< 施設情報
		this.pFactoryData = new List<FacilitySaveItem>();
		this.pStorageData = new List<StorageSaveItem>();
		
		this.pMonument = new List<MonumentSaveInfo>();
		this.pSpDecoData = new List<SpDecoSaveInfo>();
		this.pSpDecoPutData = new List<SpDecoSaveInfo>();

		//!< 達成情報
		this.sAchieveOpen = new int[100];
		this.sAchieve = new int[100];
		
		this.sNpcTable = new int[150];

		this.sSpEventFlag = new int[250];

		//!< ユニットリスト
		if( pData.pUnit != null )
		{
			this.pUnit = new List<UnitInfo>( pData.pUnit );
		}
		//!< 雇用リスト
		if( pData.pEmployUnit != null )
		{
			this.pEmployUnit = new List<EmploymentUnitInfo>( pData.pEmployUnit );
		}
		//!< ヒーローリスト
		if( pData.pHero != null )
		{
			this.pHero = new List<HeroInfo>( pData.pHero );
		}
		//!< 転生ヒーローリスト
		if( pData.pPossessHero != null )
		{
			this.pPossessHero = new List<HeroInfo>( pData.pPossessHero );
		}
		//!< 魔術レベル
		if( pData.pMagicLevel != null )
		{
			this.pMagicLevel = (MagicLevelInfo[])( pData.pMagicLevel.Clone() );
		}
		
		//!< 魔術リスト
		if( pData.pMagic != null )
		{
			this.pMagic = new List<MagicInfo>( pData.pMagic );
		}
		
		//!< 工場データ
		if( pData.pFactoryData != null )
		{
			this.pFactoryData = new List<FacilitySaveItem>( pData.pFactoryData );
		}
		
		//!< 倉庫データ
		if( pData.pStorageData != null )
		{
			this.pStorageData = new List<StorageSaveItem>( pData.pStorageData );
		}

		//!< 号令
		iAttackUp = pData.iAttackUp;

		//!< モニュメントデータ
		if( pData.pMonument != null )
		{
			this.pMonument = new List<MonumentSaveInfo>( pData.pMonument );
		}
		
		//!< 特殊施設データ
		if( pData.pSpDecoData != null )
		{
			this.pSpDecoData = new List<SpDecoSaveInfo>( pData.pSpDecoData );
		}

		//!<	特殊施設配置データ
		if( pData.pSpDecoPutData != null )
		{
			this.pSpDecoPutData = new List<SpDecoSaveInfo>( pData.pSpDecoPutData );
		}

		//!< 達成情報
		if( pData.sAchieveOpen != null )
		{
			this.sAchieveOpen = (int[])( pData.sAchieveOpen.Clone() );
		}
		
		if( pData.sAchieve != null )
		{
			this.sAchieve = (int[])( pData.sAchieve.Clone() );
		}
		
		//!< 友情度
		if( pData.sNpcTable != null )
		{
			this.sNpcTable = (int[])( pData.sNpcTable.Clone() );
		}

		//!< チュートリアル進行
		if( pData.sTutorial != null )
		{
			// sTutorial, sPushList and the three slime time strings get no empty default here, so
			// a null source leaves them null.
			this.sTutorial = (int[])( pData.sTutorial.Clone() );
		}
		iTutorialStep = pData.iTutorialStep;

		sSocialID = string.Empty;
		if( pData.sSocialID != null )
		{
			this.sSocialID = (string)( pData.sSocialID.Clone() );
		}
		// A null source sWorker yields a 0/0 NumberInfo through that copy constructor's null
		// check.
		this.sWorker = new NumberInfo( pData.sWorker );
		iStorageMax = pData.iStorageMax;

		// スライム滞在情報
		if( pData.sSlimeLastTime != null )
		{
			this.sSlimeLastTime = (string)pData.sSlimeLastTime.Clone();
		}
		this.pSlimeList = new List<SlimeRetentionInfo>();
		if( pData.pSlimeList != null )
		{
			this.pSlimeList = new List<SlimeRetentionInfo>( pData.pSlimeList );
		}

		if( pData.sRedSlimeLastTime != null )
		{
			this.sRedSlimeLastTime = (string)pData.sRedSlimeLastTime.Clone();
		}
		this.pRedSlimeList = new List<SlimeRetentionInfo>();
		if( pData.pRedSlimeList != null )
		{
			this.pRedSlimeList = new List<SlimeRetentionInfo>( pData.pRedSlimeList );
		}

		if( pData.sGoldSlimeLastTime != null )
		{
			this.sGoldSlimeLastTime = (string)pData.sGoldSlimeLastTime.Clone();
		}
		this.pGoldSlimeList = new List<SlimeRetentionInfo>();
		if( pData.pGoldSlimeList != null )
		{
			this.pGoldSlimeList = new List<SlimeRetentionInfo>( pData.pGoldSlimeList );
		}

		iFriendMax = pData.iFriendMax;

		// プッシュ通知情報
		if( pData.sPushList != null )
		{
			this.sPushList = (int[])pData.sPushList.Clone();
		}

		if( pData.pStorageData != null )
		{
			this.pStorageData = new List<StorageSaveItem>( pData.pStorageData );
		}

		if( pData.sSpEventFlag != null )
		{
			// Copies element by element into the freshly allocated 250 entries, so a longer source
			// is truncated and a shorter one is padded with zeros. Example: a 200-entry source
			// fills indices 0 to 199 and leaves 200 to 249 at 0.
			int		iMin = Mathf.Min( sSpEventFlag.Length, pData.sSpEventFlag.Length );
			for( int ii = 0; ii < iMin; ii++ )
			{
				sSpEventFlag[ii] = pData.sSpEventFlag[ii]; 
			}
		}

		// Builds a new StaminaClass so the two saves do not share one; with a null source,
		// sStamina stays null.
		if( pData.sStamina != null )
		{
			sStamina = new StaminaClass( pData.sStamina.staminaNum, pData.sStamina.m_tLastTime );
		}
	}

	//------------------------------------------------------------------
	// プレイヤー取得
	//------------------------------------------------------------------
	/**
	 * @brief	プレイヤー名の設定
	 * プレイヤー名の取得
	 */
	public void SetPlayerName()
	{
		// The default name goes through the same UTF-8 and Base64 path as any other name.
		SetPlayerName( "勇者太郎" );
	}
	public void SetPlayerName( string name )
	{
		// Stores the name as Base64 of its UTF-8 bytes in sNameArray, the field the copy
		// constructor reads, and derives sName from it through GlobalVariable.
		byte[] encode = System.Text.Encoding.UTF8.GetBytes( name );
		SetPlayerNameFromBase64( System.Convert.ToBase64String( encode ) );
	}

	/**
	 * @brief	プレイヤー名の設定(base64版)
	 */
	public void SetPlayerNameFromBase64( string base64 )
	{
		sNameArray = base64;
		sName = GlobalVariable.Instance.ConvertBase64ToString( sNameArray );
	}

	/**
	 * @brief	プレイヤー名の取得
	 */
	public string GetPlayerName()
	{
		return sName;
	}

	public int GetTutorialIndex(){ return sTutorial[0]; }

	public void SetTutorialIndex( int iVal ) { sTutorial[0] = iVal; }

	/// <summary>
	/// Single3, Recovery and Recovery2 each have their own slot and store index there. Every other
	/// Tutorial value replaces slot 0 with the enum value itself, ignoring index.
	/// </summary>
	public void SetTutorialIndex( Tutorial eType, int index )
	{
		switch( eType )
		{
		case Tutorial.Single3:sTutorial[1] = index;break;
		case Tutorial.Recovery:sTutorial[3] = index;break;
		case Tutorial.Recovery2:sTutorial[4] = index;break;
		default:sTutorial[0] = (int)eType;break;
		}
	}

	/// <summary>
	/// Indexes sTutorial directly by the TutorialIndex value, with no bounds check.
	/// </summary>
	public int GetTutorialIndex( TutorialIndex eIndex ) { return sTutorial[(int)eIndex]; }

	/// <summary>
	/// For the three side tutorials, progress means a stored 1. For the rest it means slot 0 equals
	/// the given value exactly, so earlier or later stages return false.
	/// </summary>
	public bool IsTutorialProgress( Tutorial eType )
	{
		switch( eType )
		{
		case Tutorial.Single3:return sTutorial[1] == 1;
		case Tutorial.Recovery:return sTutorial[3] == 1;
		case Tutorial.Recovery2:return sTutorial[4] == 1;
		default:return sTutorial[0] == (int)eType;
		}
	}

	public int GetTutorialStep() { return iTutorialStep; }

	public void SetTutorialStep( int iVal ) { iTutorialStep = iVal; }

	public bool GetAchievementOpenState( int index )
	{
		// Indices from 69 up are treated as unknown: reads return false and writes are ignored.
		// Negative indices are not filtered and throw IndexOutOfRangeException.
		if( index >= 69 ){ return false; }
		return sAchieveOpen[index] == 1;
	}
	public void SetAchievementOpenState( int index )
	{
		if( index >= 69 ){ return; }
		sAchieveOpen[index] = 1;
	}
	
	/// <summary>
	/// Same cut-off at 69; reads out of range give 0.
	/// </summary>
	public int GetAchievementProgress( int index )
	{
		if( index >= 69 ){ return 0;	}
		return sAchieve[index];
	}
	public void SetAchievementProgress( int index, int iCount )
	{
		if( index >= 69 ){ return; }
		sAchieve[index] = iCount;
	}
	public void AddAchievementProgress( int index, int iCount )
	{
		if( index >= 69 ){ return; }
		sAchieve[index] += iCount;
	}

	public void SetCrystalValue( int free, int pay )
	{
		iFreeCrystal = free;
		iCrystal = pay;
	}

	/// <summary>
	/// Writes element x of the first record whose ID matches; with no match, nothing is written.
	/// Elements 1 to 4 are the value slots, 0 rewrites the ID, and an x of 5 or more reaches into
	/// the next record.
	/// </summary>
	public void SetEventFlag( int eventID, int x, int iValue )
	{
		for( int ii = 0; ii < 50; ii++ )
        {
			if( sSpEventFlag[ii * 5] == eventID )
			{
				sSpEventFlag[( ii * 5 ) + x] = iValue;
				break;
			}
		}
	}
	/// <summary>
	/// Writes into the first record whose ID is 0. SetFreeEventFlag(0, 7) makes that record belong
	/// to event 7, while an x of 1 to 4 writes a value into a record that is still free.
	/// </summary>
	public void SetFreeEventFlag( int x, int iValue )
	{
		for( int ii = 0; ii < 50; ii++ )
        {
			if( sSpEventFlag[ii * 5] == 0 )
			{
				sSpEventFlag[( ii * 5 ) + x] = iValue;
				return;
			}
		}
	}

	/// <summary>
	/// Returns the array offset of the matching record, for example 10 for the third record, or -1.
	/// Searching for ID 0 finds the first free record.
	/// </summary>
	public int IsEventFlag( int eventID )
	{
		for( int ii = 0; ii < 50; ii++ )
        {
			if( sSpEventFlag[ii * 5] == eventID )
			{
				return ( ii * 5 );
			}
		}
		return -1;
	}
	/// <summary>
	/// index is the element within the record; -1 is returned when no record matches.
	/// </summary>
	public int GetEventFlag( int eventID, int index )
	{
		for( int ii = 0; ii < 50; ii++ )
        {
			if( sSpEventFlag[ii * 5] == eventID )
			{
				return sSpEventFlag[( ii * 5 ) + index];
				
			}
		}
		return -1;
	}
	/// <summary>
	/// index counts records, not array offsets: index 2 with x 1 reads element 11.
	/// </summary>
	public int GetEventFlagFromIndex( int index, int x )
	{
		return sSpEventFlag[( index * 5 ) + x];
	}

	public int[] GetSpEventFlag() { return sSpEventFlag; }

	public StaminaClass GetStamina() { return sStamina; }
	/// <summary>
	/// Clamps only at the top, to 3, the same as the starting stamina; a negative iValue can take
	/// the count below zero.
	/// </summary>
	public void AddStaminaNum( int iValue )
	{
		sStamina.staminaNum += iValue;
		if( sStamina.staminaNum >= 3 ){ sStamina.staminaNum = 3; }
	}
	public int GetStaminaNum(){ return sStamina.staminaNum; }
	public void UpdateStaminaLastTime( DateTime time ) { sStamina.m_tLastTime = time.ToBinary().ToString(); }
	public string GetStaminaLastTime() { return sStamina.m_tLastTime; }
}

public class serverDefenseItem
{
	public string name;
	public string changepoint;
	public string btldate;
	public string unreadflg;
	public string vspid;
	public string lv;
	public string heropoint;
	public string oldheropoint;
}

public class ServerDefenseInfo
{
	public string oldheropoint;
	public string heropoint;
	public List<serverDefenseItem>	list;
}

public class NpcMapData
{
	private string	m_strMapID = string.Empty;
	private string	m_strEventID = string.Empty;
	private string	m_strMapName = string.Empty;
	private PlayerSaveData	m_strMapData;
	private int m_iGold;
	private int m_iMana;
	private int m_iResource;
	private int m_iCrystal;
	private	int		m_iStamina;
	private bool	m_bSpLastStage;

	/// <summary>
	/// Null until one of the Initialize overloads runs with non-null data, so GetItemNum and
	/// GetItemID need that call first.
	/// </summary>
	List<int>		m_iGetItemID;	// 取得した装備ID

	public NpcMapData() { }

	/// <summary>
	/// Converts the string fields of an NPC map result. The name is Base64-decoded, and the four
	/// amounts go through int.Parse, which throws on null or non-numeric text. The event ID is set
	/// to "" and no items are kept. A null pMapData returns with nothing changed.
	/// </summary>
	public void Initialize( ResultNpcMapData pMapData )
	{
		if( pMapData == null ){ return; }
		m_strMapID = pMapData.mapid;
		m_strEventID = string.Empty;
		m_strMapName = GlobalVariable.Instance.ConvertBase64ToString( pMapData.mapname );
		m_strMapData = pMapData.mapdata;
		m_iGold = int.Parse( pMapData.gold );
		m_iMana = int.Parse( pMapData.mana );
		m_iResource = int.Parse( pMapData.resource );
		m_iCrystal = int.Parse( pMapData.garnestone );

		m_iGetItemID = new List<int>();
	}

	/// <summary>
	/// Same conversion for a special map, which also keeps the event ID as text and copies itemid
	/// into a new list when present.
	/// </summary>
	public void Initialize( ResultSpecialMapData pMapData )
	{
		if( pMapData == null ){ return; }
		m_strMapID = pMapData.mapid;
		m_strEventID = pMapData.eventid.ToString();
		m_strMapName = GlobalVariable.Instance.ConvertBase64ToString( pMapData.mapname );
		m_strMapData = pMapData.mapdata;
		
		m_iGold = int.Parse( pMapData.gold );
		m_iMana = int.Parse( pMapData.mana );
		m_iResource = int.Parse( pMapData.resource );
		m_iCrystal = int.Parse( pMapData.garnestone );

		m_iGetItemID = new List<int>();
		if( pMapData.itemid != null )
		{
			m_iGetItemID = new List<int>( pMapData.itemid );
		}
	}
	/// <summary>
	/// Stamina and the last-stage flag are not part of either result and must be set separately.
	/// </summary>
	public void SetStaminaNum( int num ) { m_iStamina = num; }
	public void SetSpecialMapLastStage( bool bVal ) { m_bSpLastStage = bVal; }
	public void SetStageName( string name ) { m_strMapName = name; }
	public string GetEventID() { return m_strEventID; }
	public string GetMapID() { return m_strMapID; }
	public string GetStageName() { return m_strMapName; }
	public int GetGold() { return m_iGold; }
	public int GetMana() { return m_iMana; }
	public int GetResource() { return m_iResource; }
	public int GetCrystal() { return m_iCrystal; }
	public bool IsSpecialMapLastStage() { return m_bSpLastStage; }
	public int GetItemNum(){ return m_iGetItemID.Count; }
	public int GetItemID( int index )
	{
		// Indices at or past the end return 0 instead of throwing; negative indices are not
		// checked.
		if( m_iGetItemID.Count <= index ){ return 0; }
		return m_iGetItemID[index];
	}
}

//--------------------------------------------------
// サーバー通知取得のためのデータ
//--------------------------------------------------
public class ServerNoticeValue
{
	int		m_iBattle;		// 戦争結果件数
	int		m_iPresent;		// プレゼント件数
	int		m_iCapture;		// 切断件数
	int		m_iFriend;		// フレンド・フレンド申請件数

	/// <summary>
	/// Optional; when set, friend count updates refresh its badge.
	/// </summary>
	MapEditorProc m_pMapEditor;

	public ServerNoticeValue() { }

	public void SetMapEditor( MapEditorProc pMapEditor ){ m_pMapEditor = pMapEditor; }
	/// <summary>
	/// Updates three counts without touching the map editor; only the friend overload triggers
	/// UpdateBadgeValue.
	/// </summary>
	public void SetValue( int battle, int present, int capture )
	{
		m_iBattle = battle;
		m_iPresent = present;
		m_iCapture = capture;
	}
	public void SetValue( int friend )
	{
		m_iFriend = friend;
		// Skips the refresh when no editor has been assigned.
		if( m_pMapEditor )
		{
			m_pMapEditor.UpdateBadgeValue();
		}
	}

	// 戦争結果件数取得
	public int GetBattleValue() { return m_iBattle; }
	// プレゼント件数取得
	public int GetPresentValue() { return m_iPresent; }
	// 切断件数取得
	public int GetCaptureValue() { return m_iCapture; }
	// フレンド・フレンド申請件数取得
	public int GetFriendValue() { return m_iFriend; }

	// 戦争結果件数リセット
	public void ResetBattleValue() { m_iBattle = 0; }

	// プレゼント件数
	public void SubPresentValue()
	{
		// No floor: calling this at 0 makes the count -1.
		m_iPresent--;
	}
}

//--------------------------------------------------
// JSON解析データ
//--------------------------------------------------
public class ServerRentalCount
{
	public string id;			// 職人ID
	public string count;			// 職人の貸出数

	public CharacterType GetCharaType()
	{
		// Parses on every call. A non-numeric id throws FormatException, and the number is cast to
		// CharacterType without a range check.
		return (CharacterType)( int.Parse( id ) );
	}
	public int GetRentalCount() { return int.Parse( count ); }
}

//! 疑似乱数クラス
public class InuRandom
{
	/// <summary>
	/// Four words of generator state that shift along on each draw; seed keeps the value last
	/// passed to SetSeed.
	/// </summary>
	int	x;
	int y;
	int z;
	int w;
	int seed;

	//! コンストラクタ
	public InuRandom()
	{
		// Fixed default seed, so two default instances yield the same sequence.
		SetSeed(123456);
	}

	//! コンストラクタ
	public InuRandom( int seed )
	{
		SetSeed( seed );
	}
	
	//! シード値の取得
	/*!
		@return SEED値
	*/
	public int GetSeed() { return seed; }

	//! シード値の設定 (xyzwすべて同じ数字が入ることはありえない)
	public void SetSeed( int iSeed )
	{
		// C# uses only the low five bits of an int shift count, so 16 + iSeed acts as a count from
		// 0 to 31. Default seed 123456: the count is 16, the left shift moves the low 16 bits to
		// the top and the arithmetic right shift sign-extends them back, giving x = -7616, then y
		// = 123456 + (-7616) = 115840 and z = x ^ y.
		w = iSeed;
		x = ( iSeed << ( 16 + iSeed ) ) >> 16;
		y = w + x;
		z = x ^ y;
		
		seed = iSeed;
	}

	//! 疑似乱数を取得する		(0～最大値)
	/*!
		@return 疑似乱数を返す   (Math.random()が0以上1未満なのに対してこちらはそのまま整数として扱える)
	*/
	public int GetRandom()
	{
		// Rotates the state so the oldest word, x, is mixed with the newest, w, into a new w that
		// is both stored and returned; each draw therefore depends on every draw since SetSeed.
		int t = x;
		x = y;
		y = z;
		z = w;
		
		t = t ^ (int)( t << 11 );
		// The result is never negative: with >> keeping the sign bit, w ^ ( w >> 19 ) and
		// t ^ ( t >> 8 ) both have the sign bit clear.
		return w = w ^ ( w >> 19 ) ^ ( t ^ ( t >> 8 ) );
	}

	//! 疑似乱数を取得する		(指定数値内ランダム)
	/*!
		@param[in] minValue 最小値
		@param[in] maxValue 最大値
		@return 指定範囲の疑似乱数を返す   (Math.random()が0以上1未満なのに対してこちらはそのまま整数として扱える)
	*/
	public int GetRandomRange( int minValue, int maxValue )
	{
		// Equal bounds return that bound without drawing, so the sequence does not advance.
		if( minValue == maxValue ){ return minValue; }
		// Swapped bounds are put in order first, so (7, 3) behaves like (3, 7).
		if( minValue > maxValue )
		{
			int	temp = minValue;
			minValue = maxValue;
			maxValue = temp;
		}
		// GetRandom() is never negative, so the result never falls below minValue. maxValue
		// itself is never returned: (3, 7) gives minValue plus 0 to 3, so 3 to 6.
		return ( ( GetRandom() >> 1 ) % ( maxValue - minValue ) ) + minValue;
	}
}
