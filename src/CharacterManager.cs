/*
 * Keeps one persistent scene object that loads character data tables from CSV text assets, caches
 * template character objects, spawns and tracks live characters, and answers lookups about them.
 * Initialize must run before the lookups, since it fills the level, status, animation and hero
 * tables and builds the texture manager and shaders. Live characters sit in an array of lists
 * indexed by character type, with the All slot holding every character. Create adds to both,
 * ReleaseCharacter removes from both, and the broadcast methods walk only the All slot.
 * DestroyCharaResource tears down the cache, the live lists and the parent object together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class CharacterManager : MonoBehaviour
{
	public CharacterManager()
	{
	}

	/// <summary>
	/// Backing field for the lazy singleton, filled on first access to Instance.
	/// </summary>
	protected static CharacterManager instance;
	/// <summary>
	/// Searches the scene for a CharacterManager only while the cached field is null; if none
	/// exists it logs an error and returns null.
	/// </summary>
	public static CharacterManager Instance
	{
		get
		{
			if(instance == null)
			{		
				instance = (CharacterManager)FindObjectOfType(typeof(CharacterManager));
			
				if (instance == null)
				{
					DebugLog.LogError("CharacterManager Instance Error");
				}
			}
		return instance;
		}
	}

	// キャラの素材保管用の親オブジェクト
	private GameObject m_pBaseObj = null;

	// キャラ素材用の親オブジェクト
	private GameObject m_pCharaResourceObj = null;

	// キャラレベル情報.
	private List<CharaLevelInfo> m_pCharaLevelInfoList = null;

	// キャラ情報.
	private List<CharaInfo> m_pCharaInfoList = null;

	// キャラアニメーション情報.
	private List<CharaAnimeInfo> m_pCharaAnimInfoList = null;

	// ヒーローレベル情報.
	private List<HeroLevelDataInfo> m_pHeroLevelInfoList = null;

	// プレイヤーのユニットのレベル情報配列.
	private UnitLevelInfo[]  m_pUnitLevelList = null;

	// 敵のユニットのレベル情報配列.
	private UnitLevelInfo[]  m_pEnemyUnitLevelList = null;


	// テクスチャー管理
	private TextureManager m_pTextureManager = null;

	// キャラのリスト配列.
	private List<CharaBaseClass>[] m_pCharaList = null;

	/// <summary>
	/// Shader assets loaded and instantiated once in Initialize and handed out through the getters
	/// at the end of the class.
	/// </summary>
	private Shader m_pDefaultShader =null;
	private Shader m_pInfomationShader =null;




	// キャラ素材のリスト配列
	private List<_CharaResourceInfo>	m_pCharaResourceList = null;

	// キャラの素材保管用の構造体
	private struct _CharaResourceInfo
	{
		/// <summary>
		/// Pairs a character type with its inactive template object so Create can clone it instead
		/// of loading the prefab again.
		/// </summary>
		private CharacterType		m_eType;
		private GameObject			m_pObj;
		
	// キャラの種別呼び出し.
	public	CharacterType	GetCharaType()
		{
			return m_eType;
		}
		
	// キャラの種別設定.
		public	void	SetCharaType( CharacterType eType )
		{
			m_eType = eType;
		}
		
	// キャラのオブジェクト呼び出し
		public	GameObject	GetCharaObject()
		{
			return m_pObj;
		}
		
	// キャラのオブジェクト設定.
		public	void	SetCharaObject( GameObject obj )
		{
			m_pObj = obj;
		}
	}



	void	Awake()
	{
		// If more than one object carries the CharacterManager tag, this one destroys itself;
		// otherwise it persists across scene loads. This only works if the manager's object
		// carries that tag.
		GameObject[] objs = GameObject.FindGameObjectsWithTag("CharacterManager");
		if(objs.Length > 1)
		{
			Destroy(this.gameObject);
		}
		else
		{
			DontDestroyOnLoad(this.gameObject);
		}
	}

	/*!
	 * 初期化.
	 * @param	void.
	 * @return	void.
	 */
	public	void	Initialize()
	{
		// キャラの素材保管用.
		m_pCharaResourceObj = new GameObject( "CharaResourceList" );
		// Parenting under this manager plus DontDestroyOnLoad keeps cached templates alive across
		// scene changes.
		m_pCharaResourceObj.transform.parent = this.transform;
		DontDestroyOnLoad( m_pCharaResourceObj );

		m_pCharaResourceList = new List<_CharaResourceInfo>();

		// キャラレベル情報.
		m_pCharaLevelInfoList	= new List<CharaLevelInfo>();

		// キャラステータス情報.
		m_pCharaInfoList = new List<CharaInfo>();

		// キャラアニメーション用情報.
		m_pCharaAnimInfoList = new List<CharaAnimeInfo>();

		// ヒーローレベル情報.
		m_pHeroLevelInfoList = new List<HeroLevelDataInfo>();

		// キャラレベル情報設定.
		TextAsset	levelAsset = (TextAsset)GlobalVariable.ResourceLoad("data/CharaLevelDataList");

		// キャラ基本ステータス情報設定.
		TextAsset	charaAsset = (TextAsset)GlobalVariable.ResourceLoad("data/CharaDataList");

		// キャラアニメーション情報.
		TextAsset	animAsset = (TextAsset)GlobalVariable.ResourceLoad("data/CharaAnimationDataList");

		// ヒーローレベル情報.
		TextAsset	heroLevelAsset = (TextAsset)GlobalVariable.ResourceLoad("data/HeroDataList");
		
		// 一時的に格納しておく変数
		string[] elementsLevel = levelAsset.text.Split(new string[]{"\r\n"},System.StringSplitOptions.None);
		// Rows are separated by CRLF; each row is later split on commas inside the loops below.
		string[] elementsChara = charaAsset.text.Split(new string[]{"\r\n"},System.StringSplitOptions.None);
		string[] elementsAnim = animAsset.text.Split(new string[]{"\r\n"},System.StringSplitOptions.None);
		string[] elementsHeroLevel = heroLevelAsset.text.Split(new string[]{"\r\n"},System.StringSplitOptions.None);

		// The level, status and animation tables each read one row per type value below
		// CharacterType.Max, taking row i for index i.
		int iMax = (int)CharacterType.Max;
		// キャラレベル情報設定.
		int i;
		for( i = 0 ; i < iMax ; ++i)
		{
			CharaLevelInfo	info = new CharaLevelInfo();

			// csvのデータを配列に格納し変数へ渡す.カンマごとに分割する.
			string[] dataLevel = elementsLevel[i].Split(new string[]{","},System.StringSplitOptions.None);		
			info.Initialize( dataLevel );
			m_pCharaLevelInfoList.Add( info );
		}

		// キャラ基本ステータス情報設定.
		for( i = 0 ; i < iMax ; ++i)
		{
			CharaInfo	info = new CharaInfo();

			// csvのデータを配列に格納し変数へ渡す.カンマごとに分割する.
			string[] dataChara = elementsChara[i].Split(new string[]{","},System.StringSplitOptions.None);		
			// The level table must already be filled, because each status entry is linked just
			// below to its level info by type; a type with no level row gets null.
			info.Initialize( dataChara );

			// レベル情報設定.
			info.SetLevelInfo( GetCharaLevelInfo( info.GetCharaType() ) );
			m_pCharaInfoList.Add( info );
		}

		// キャラアニメーション情報.
		for( i = 0 ; i < iMax ; ++i)
		{
			CharaAnimeInfo	info = new CharaAnimeInfo();

			// csvのデータを配列に格納し変数へ渡す.カンマごとに分割する.
			string[] dataAnim = elementsAnim[i].Split(new string[]{","},System.StringSplitOptions.None);		
			info.Initialize( dataAnim );
			m_pCharaAnimInfoList.Add( info );
		}


		// ヒーローレベル情報.
		int iHeroMax = (int)HeroRange.HeroEnd - (int)HeroRange.Hero;
		// The hero table reads one row per hero type, the count being the width of the HeroRange
		// span.
		for( i = 0 ; i < iHeroMax ; ++i)
		{
			HeroLevelDataInfo	info = new HeroLevelDataInfo();

			// csvのデータを配列に格納し変数へ渡す.カンマごとに分割する.
			string[] dataLevel = elementsHeroLevel[i].Split(new string[]{","},System.StringSplitOptions.None);		
			info.Initialize( dataLevel );
			m_pHeroLevelInfoList.Add( info );
		}


		// テクスチャー管理
		GameObject	textureObj = new GameObject("TextureManagerObj");
		textureObj.transform.parent = this.transform;
		// The string overload of AddComponent finds the TextureManager script by name; the manager
		// is initialized here and again on every DestroyCharaResource.
		m_pTextureManager = (TextureManager)textureObj.AddComponent( "TextureManager" );
		m_pTextureManager.Initialize();
		
		// シェーダ
		m_pDefaultShader = (Shader)Instantiate( GlobalVariable.ResourceLoad( "Shader/QrpgSkinnedMeshShader" ) );
		m_pInfomationShader = (Shader)Instantiate( GlobalVariable.ResourceLoad( "Shader/testShader" ) );
	}

	/*!
	 * 対象がNPCか判別
	 * @param	eType	キャラ種別.
	 * @return	bool	判定結果.
	 */
	public	bool	IsNpcType( CharacterType eType )
	{
		// Only the ten NPC_ types listed return true; heroes, PC types and everything else return
		// false.
		switch( eType )
		{
		case CharacterType.NPC_AHRIMAN:
		case CharacterType.NPC_DRAGONA:
		case CharacterType.NPC_GOLEM:
		case CharacterType.NPC_KNIGHT:
		case CharacterType.NPC_MAMMY:
		case CharacterType.NPC_ORC:
		case CharacterType.NPC_SAMURAI:
		case CharacterType.NPC_SKELTON:
		case CharacterType.NPC_SUCCUBUS:
		case CharacterType.NPC_WIZARD:
				return true;

		default:
				return false;
		}
	}

	/*!
	 * 対象がヒーローか判定
	 * @param	eTypeキャラ種別
	 * @return	bool	判定結果.
	 */
	public bool IsHeroType( CharacterType eType )
	{
		// Hero types are taken to be one contiguous enum range. A hero type added outside
		// HeroRange.Hero..HeroEnd would not count as a hero here, in icon naming, or in the
		// hero table size.
		if(  eType >= (CharacterType)HeroRange.Hero && eType < (CharacterType)HeroRange.HeroEnd )
		{
			return true;
		}
		
		return false;
	}

	/*!
	 * プレイヤーのキャラレベル情報を設定する.
	 * @param 	pVal		キャラクターのレベル情報配列.
	 * @return	void.
	 */
	public	void	SetUnitLevelInfo( UnitLevelInfo[] pVal )
	{
		m_pUnitLevelList = pVal;
	}

	/*!
	 * プレイヤーのキャラレベルを返す.
	 * @param	eType		キャラの種別.
	 * @return 	int		キャラのレベル.
	 */
	public	int		GetUnitLevel( CharacterType eType )
	{
		// Max is guarded because it is not a valid index; any other value indexes the array
		// directly, so SetUnitLevelInfo must first supply an array laid out in type order.
		if( eType == CharacterType.Max )
		{
			return 0;
		}
		return m_pUnitLevelList[(int)eType].GetLevel();
	}

	/*!
	 * 指定したプレイヤーのキャラのレベルを加算する.
	 * @param	eType	キャラの種別.
	 * @return	void.
	 */
	public	void	AddUnitLevel( CharacterType eType )
	{
		if( eType == CharacterType.Max )
		{
			return;
		}
		// Raises the stored level by exactly one per call.
		m_pUnitLevelList[(int)eType].AddLevel(1);
	}

	/*!
	 * 敵のキャラレベル情報を設定する.
	 * @param	pVal		キャラクターのレベル情報配列.
	 * @return	void.
	 */
	public	void	SetEnemyUnitLevelInfo( UnitLevelInfo[] pVal )
	{
		// Keeps a reference to the caller's array, not a copy.
		m_pEnemyUnitLevelList = pVal;
	}
	
	/*!
	 * 敵のキャラのレベルを返す.
	 * @param	eType	キャラの種別.
	 * @return	int	キャラのレベル.
	 */
	public	int		GetEnemyUnitLevel( CharacterType eType )
	{
		if( eType == CharacterType.Max )
		{
			return 0;
		}
		// Same indexing rule as GetUnitLevel, applied to the enemy array.
		return m_pEnemyUnitLevelList[(int)eType].GetLevel();
	}
	
	/*!
	 * 敵のキャラのレベル情報配列を返す.
	 * @param	void.
	 * @return	UnitLevelInfo[]	キャラのレベル情報配列.
	 */
	public	UnitLevelInfo[]		GetEnemyUnitLevel()
	{
		return m_pEnemyUnitLevelList;
	}

	/*!
	 * レベル情報を返す.
	 * @param	eType	キャラの種別.
	 * @return	CharaLevelInfo	レベル情報.
	 */
	public	CharaLevelInfo	GetCharaLevelInfo( CharacterType eType )
	{
		// Linear search returning the first entry whose type matches, or null if none does; the
		// status, animation and hero lookups below work the same way.
		int iMax = m_pCharaLevelInfoList.Count;
		for( int i = 0 ; i < iMax ; ++i )
		{
			CharaLevelInfo	info = m_pCharaLevelInfoList[i];
			
			// キャラの種別が違ったら飛ばす.
			if( info.GetCharaType() != eType )
			{
				continue;
			}
			return info;
		}
		return null;
	}

	/*!
	 * 基本情報を返す.
	 * @param	eType	キャラの種別.
	 * @return	CharaInfo	基本情報.
	 */
	public	CharaInfo	GetCharaInfo( CharacterType eType )
	{
		int iMax = m_pCharaInfoList.Count;
		int iCharaType = (int)eType;
		for( int i = 0 ; i < iMax ; ++i )
		{
			CharaInfo	info = m_pCharaInfoList[i];
			
			int iInfoType = (int)info.GetCharaType();

			// キャラの種別が違ったら飛ばす.
			if( info.GetCharaType() != eType )
			{
				continue;
			}
			return info;
		}
		return null;
	}

	/*!
	 * アニメーション情報を返す.
	 * @param	eType	キャラの種別.
	 * @return	CharaAnimeInfo	アニメーション情報.
	 */
	public	CharaAnimeInfo	GetCharaAnimInfo( CharacterType eType )
	{
		int iMax = m_pCharaAnimInfoList.Count;
		for( int i = 0 ; i < iMax ; ++i )
		{
			CharaAnimeInfo	info = m_pCharaAnimInfoList[i];
			
			// キャラの種別が違ったら飛ばす.
			if( info.GetCharaType() != eType )
			{
				continue;
			}
			return info;
		}
		return null;
	}

	/*!
	 * ヒーローレベル情報を返す.
	 * @param	eType	キャラの種別.
	 * @return	HeroLevelDataInfo	ヒーローレベル情報.
	 */
	public	HeroLevelDataInfo	GetHeroLevelInfo( CharacterType eType )
	{
		int iMax = m_pHeroLevelInfoList.Count;
		for( int i = 0 ; i < iMax ; ++i )
		{
			HeroLevelDataInfo	info = m_pHeroLevelInfoList[i];
			
			// キャラの種別が違ったら飛ばす.
			if( info.GetCharacterType() != eType )
			{
				continue;
			}
			return info;
		}
		return null;
	}

	/*!
	 * 素材呼び出し
	 * @param	eType		リソースのKey.
	 * @return	void.
	 */
	public	void	AddCharaResource( CharacterType eType )
	{
		// Noneの場合はなにもしない.
		if( eType == CharacterType.CHR_NONE )
		{
			return;
		}

		// 親オブジェクトがなければ作成する.
		if( m_pBaseObj == null )
		{
			// Created lazily here at z=5; if Create gets there first, it builds the same object at
			// the origin.
			m_pBaseObj = new GameObject( "CharaBaseObject" );
			m_pBaseObj.transform.localPosition = new Vector3( 0.0f, 0.0f, 5.0f );
		}

		// Each type is cached at most once; a repeat call returns without loading.
		int iMax = m_pCharaResourceList.Count;
		for( int i = 0 ; i < iMax ; ++i )
		{
			_CharaResourceInfo	info = m_pCharaResourceList[i];

			// 既に読み込んでいたらなにもしない.
			if( info.GetCharaType() == eType )
			{
				return;
			}
		}
		
		// ここまでいって無かったら読み込み.
		GameObject obj = _Create( eType, eType.ToString() );

		// 読み込んだオブジェクトは表示しないようにして
		// 子オブジェクトに登録する.
		obj.SetActive( false );
		// The template stays inactive and is parked far off-screen under the resource parent, so
		// it neither runs nor renders until it is cloned.
		obj.transform.parent = m_pCharaResourceObj.transform;
		obj.transform.localPosition = new Vector3( 77777.7f, 7777777.7f, -600.0f );

		_CharaResourceInfo	infoResource = new _CharaResourceInfo();
		infoResource.SetCharaType( eType );
		infoResource.SetCharaObject( obj );
		m_pCharaResourceList.Add( infoResource );
	}

	/*!
	 * 素材に格納されたオブジェクトを返す.
	 * @param	eType	キャラの種別.
	 * @return	GameObject	素材に登録したオブジェクトを返す.
	 */
	public	GameObject	GetCharaResource( CharacterType eType )
	{
		int iMax = m_pCharaResourceList.Count;
		for( int i = 0 ; i < iMax ; ++i )
		{
			_CharaResourceInfo	info = m_pCharaResourceList[i];

			// キャラ素材があったら返す.
			if( info.GetCharaType() == eType )
			{
				// Returns the cached template itself; Create clones it before use.
				return info.GetCharaObject();
			}
		}
		
		// 無かった場合はNULL.
		return null;
	}

	/*!
	 * 素材の解放
	 * @param	void.
	 * @return	void.
	 */
	public	void	DestroyCharaResource()
	{
		int iMax = m_pCharaResourceList.Count;
		for( int i = 0 ; i < iMax ; ++i )
		{
			// Destroys each cached template; Clear then empties the list.
			Destroy( m_pCharaResourceList[i].GetCharaObject() );
		}
		m_pCharaResourceList.Clear();


		// キャラリストの物も解放しておく.
		if( m_pCharaList != null )
		{
			// Collisions are removed for every live character before the lists are dropped.
			for( int j = 0 ; j < (int)m_pCharaList[(int)CharacterType.All].Count ; ++j )
			{
				CollisionManager.Instance.RemoveCollision( m_pCharaList[(int)CharacterType.All][j] );
			}
			
			// The array holds All+1 lists, one per type index from 0 through All. Each is cleared
			// and nulled before the array itself is released.
			int icharaMax = (int)CharacterType.All+1;
			for( int i = 0 ; i < icharaMax ; ++i )
			{
				if( m_pCharaList[i] != null )
				{
					m_pCharaList[i].Clear();
				}
				m_pCharaList[i] = null;
			}
		}		
		// After this, GetCharaCount, GetChara and the broadcast methods return early until Create
		// builds a fresh array.
		m_pCharaList = null;

		// キャラ格納用の親オブジェクトがあれば解放する.
		if( m_pBaseObj != null )
		{
			Destroy( m_pBaseObj );
			m_pBaseObj = null;
		}

		// テクスチャー.
		m_pTextureManager.Initialize();
	}

	/*!
	 * キャラ呼び出し
	 * @param	eType	呼び出すキャラの種別.
	 * @param	name	呼び出すキャラの名前.
	 * @return	GameObject	呼び出したキャラ.
	 */
	public GameObject	Create( CharacterType eType, string name )
	{
		// A cached template is cloned; otherwise _Create loads the prefab directly. Either way the
		// result is renamed and activated, since clones of the inactive template start inactive.
		GameObject	character = GetCharaResource( eType );
		if( character )
		{
			character = (GameObject)Instantiate( character );
		}
		else
		{
			character = _Create( eType, name );
		}
		character.name = name;
		character.SetActive( true );

		// キャラ格納用の親オブジェクトが無ければ作る.
		if( m_pBaseObj == null )
		{
			m_pBaseObj = new GameObject( "CharaBaseObject" );
		}

		// The local transform is reset under the base object, replacing the 180-degree Y rotation
		// that _Create applied.
		character.transform.parent = m_pBaseObj.transform;
		character.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
		character.transform.localRotation = Quaternion.Euler( 0.0f, 0.0f, 0.0f );
		character.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );

		// 作成されたキャラを登録する
		if( m_pCharaList == null )
		{
			// Sized All+1 so that index All is valid and every type value up to All has its own
			// list.
			m_pCharaList = new List<CharaBaseClass>[(int)CharacterType.All+1];
			for( int i = 0 ; i < (int)CharacterType.All+1 ; ++i )
			{
				m_pCharaList[i] = new List<CharaBaseClass>();
			}
		}
		// CharacterTypeがAllの方に登録
		m_pCharaList[(int)CharacterType.All].Add( character.GetComponent<CharaBaseClass>() );
		// CharacterTypeの方に登録
		m_pCharaList[(int)eType].Add( character.GetComponent<CharaBaseClass>() );
 
		return character;
	}

	/*!
	 * キャラ生成
	 * @param	eType	キャラの種別.
	 * @param	name	キャラの名前.
	 * @return	生成したキャラ
	 */
	public	GameObject	_Create( CharacterType eType, string name )
	{
		string resourceKey = string.Empty;

		// Types not listed leave the key empty when it reaches the load.
		switch( eType )
		{
		case CharacterType.PC_KNIGHT:		resourceKey = "prefab/character/pc_knight";		break;
		case CharacterType.PC_ARCHER:		resourceKey = "prefab/character/pc_cupid";	break;
		case CharacterType.PC_GOLEM:		resourceKey = "prefab/character/pc_golem";	break;
		case CharacterType.PC_DRAGONAR:		resourceKey = "prefab/character/pc_dragonar";	break;
		case CharacterType.PC_WIZARD:		resourceKey = "prefab/character/pc_wizard";	break;
		case CharacterType.PC_SUCCUBUS:		resourceKey = "prefab/character/pc_succubus";	break;
		case CharacterType.PC_CARBUNCLE:	resourceKey = "prefab/character/pc_carbuncle";	break;
		case CharacterType.PC_FAIRY:		resourceKey = "prefab/character/pc_fairy";	break;
		case CharacterType.PC_MAID:			resourceKey = "prefab/character/pc_maid";	break;
		case CharacterType.PC_SLIME:		resourceKey = "prefab/character/pc_slime";	break;



			// エネミー
		case CharacterType.NPC_AHRIMAN:		resourceKey = "prefab/character/npc_ahriman";		break;
		case CharacterType.NPC_DRAGONA:		resourceKey = "prefab/character/npc_dragona";		break;
		case CharacterType.NPC_GOLEM:		resourceKey = "prefab/character/npc_golem";	break;
		case CharacterType.NPC_KNIGHT:		resourceKey = "prefab/character/npc_knight";	break;
		case CharacterType.NPC_MAMMY:		resourceKey = "prefab/character/npc_mammy";	break;
		case CharacterType.NPC_ORC:			resourceKey = "prefab/character/npc_orc";	break;
		case CharacterType.NPC_SAMURAI:		resourceKey = "prefab/character/npc_samurai";	break;
		case CharacterType.NPC_SKELTON:		resourceKey = "prefab/character/npc_skelton";	break;
		case CharacterType.NPC_SUCCUBUS:	resourceKey = "prefab/character/npc_succubus";	break;
		case CharacterType.NPC_WIZARD:		resourceKey = "prefab/character/npc_wizard";	break;


			// ヒーロー.
		case CharacterType.HERO_MASTERKNIGHT:		resourceKey = "prefab/character/hero_01";	break;
		case CharacterType.HERO_BARUKYURIA:			resourceKey = "prefab/character/hero_02";	break;
		case CharacterType.HERO_MASTERMAHO:			resourceKey = "prefab/character/hero_03";	break;
		case CharacterType.HERO_MASTERMICHAEL:		resourceKey = "prefab/character/hero_04";	break;
		case CharacterType.HERO_NIGUGURATOFU_1:		resourceKey = "prefab/character/hero_05";	break;
		case CharacterType.HERO_REDDRAGON:			resourceKey = "prefab/character/hero_06";	break;
		case CharacterType.HERO_LEVIATHAN:			resourceKey = "prefab/character/hero_07";	break;
		case CharacterType.HERO_ECHIDNA:			resourceKey = "prefab/character/hero_08";	break;
		case CharacterType.HERO_VALKYRIE:			resourceKey = "prefab/character/hero_09";	break;
		case CharacterType.HERO_NIGUGURATOFU_2:		resourceKey = "prefab/character/hero_10";	break;
		}

		GameObject	resource = (GameObject)GlobalVariable.ResourceLoad( resourceKey );

		if( resource == null )
		{
			resource = null;
		}
		
		// キャラ生成
		GameObject	character = (GameObject)Instantiate( resource );
		character.name = name;
		character.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
		// Turns the character 180 degrees around Y; Create later resets this when it reparents the
		// object.
		character.transform.localRotation = Quaternion.Euler( 0.0f, 180.0f, 0.0f );
		character.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
		CharaBaseClass	baseClass = character.GetComponent< CharaBaseClass >();
		// The component is initialized with its type before its default shader is applied.
		baseClass.Initialize( eType );
		baseClass.SetDefaultShader();
		
		return 	character;
	}
	
	/*!
	 * キャラ解放.
	 * @param	baseClass	キャラのクラス.
	 * @return	void.
	 */
	public	void	ReleaseCharacter( CharaBaseClass baseClass )
	{
		// どのキャラか呼び出し.
		int iNo = (int)baseClass.GetCharaType();
		
		// キャラのリストからも除外しておく.
		// CharacterTypeがAllの方を除外
		int index = m_pCharaList[(int)CharacterType.All].IndexOf( baseClass );
		// IndexOf gives -1 when the character is absent, so each list is only edited if it holds
		// the character; the object is destroyed either way.
		if( index >= 0 )
		{
			m_pCharaList[(int)CharacterType.All].RemoveAt( index );
		}
		
		// CharacterTypeに該当するキャラの方を除外
		index = m_pCharaList[iNo].IndexOf( baseClass );
		if( index >= 0 )
		{
			m_pCharaList[iNo].RemoveAt( index );
		}

		// あとはキャラ本体を削除.
		Destroy( baseClass.gameObject );
	}

	// アイコンのファイル名を作成します
	public string CreateIconFileName( CharacterType eCharaType, int iLevel )
	{
		string strFile = string.Empty;
		string hero = string.Empty;
		string directory = string.Empty;

		// デフォルトでブランクを見せておく
		strFile = "icon_blankb";

		switch( eCharaType )
		{
		case CharacterType.PC_CARBUNCLE:						strFile = "icon_pc_carbuncle_";				break;
		case CharacterType.PC_ARCHER:							strFile = "icon_pc_archer_";				break;
		case CharacterType.PC_KNIGHT:							strFile = "icon_pc_knight_";				break;
		case CharacterType.PC_SUCCUBUS:							strFile = "icon_pc_succubus_";				break;
		case CharacterType.PC_GOLEM:							strFile = "icon_pc_golem_";					break;
		case CharacterType.PC_WIZARD:							strFile = "icon_pc_wizard_";				break;
		case CharacterType.PC_DRAGONAR:							strFile = "icon_pc_dragonar_";				break;
		case CharacterType.PC_FAIRY:							strFile = "icon_pc_fairy_";					break;
																												
		case CharacterType.NPC_AHRIMAN:							strFile = "icon_npc_ahriman_";				break;
		case CharacterType.NPC_DRAGONA:							strFile = "icon_npc_dragona_";				break;
		case CharacterType.NPC_GOLEM:							strFile = "icon_npc_golem_";				break;
		case CharacterType.NPC_KNIGHT:							strFile = "icon_npc_knight_";				break;
		case CharacterType.NPC_MAMMY:							strFile = "icon_npc_mammy_";				break;
		case CharacterType.NPC_ORC:								strFile = "icon_npc_orc_";					break;
		case CharacterType.NPC_SAMURAI:							strFile = "icon_npc_samurai_";				break;
		case CharacterType.NPC_SKELTON:							strFile = "icon_npc_skelton_";				break;
		case CharacterType.NPC_SUCCUBUS:						strFile = "icon_npc_succubus_";				break;
		case CharacterType.NPC_WIZARD:							strFile = "icon_npc_wizard_";				break;
																												
		case CharacterType.HERO_MASTERKNIGHT:					strFile = "icon_hero_01";					break;
		case CharacterType.HERO_BARUKYURIA:						strFile = "icon_hero_02";					break;
		case CharacterType.HERO_MASTERMAHO:						strFile = "icon_hero_03";					break;
		case CharacterType.HERO_MASTERMICHAEL:					strFile = "icon_hero_04";					break;
		case CharacterType.HERO_NIGUGURATOFU_1:					strFile = "icon_hero_05";					break;
		case CharacterType.HERO_REDDRAGON:						strFile = "icon_hero_06";					break;
		case CharacterType.HERO_LEVIATHAN:						strFile = "icon_hero_07";					break;
		case CharacterType.HERO_ECHIDNA:						strFile = "icon_hero_08";					break;
		case CharacterType.HERO_VALKYRIE:						strFile = "icon_hero_09";					break;
		case CharacterType.HERO_NIGUGURATOFU_2:					strFile = "icon_hero_10";					break;

		case CharacterType.EX_KUMA:								strFile = "icon_ex_kuma_";					break;
		}

		// Value 0 keeps the bare default name with no folder; every other value gets a folder
		// prefix and a suffix chosen by kind below.
		if( (int)eCharaType != 0 )
		{
			if( IsHeroType( eCharaType ) )
			{
				// Hero names are already complete, so the suffix stays empty, as in
				// NewIcon/HERO/icon_hero_01.
				hero = "HERO/";
			}
			else if( IsNpcType( eCharaType ) )
			{
				// NPC icons always use the 01 variant, as in NewIcon/NPC/icon_npc_orc_01.
				hero = "NPC/";
				directory = "01";
			}
			else if( eCharaType == CharacterType.EX_KUMA )
			{
				hero = "EX/";
				directory = "01";
			}
			else
			{
				hero = "PC/";
				// Player icons step up every three levels: level 4 gives (4/3)+1 = 2, so PC_KNIGHT
				// becomes NewIcon/PC/icon_pc_knight_02; levels 0 to 2 give 01.
				directory = ((iLevel / 3) + 1).ToString("d2");
			}
			strFile = "NewIcon/" + hero + strFile + directory;
		}

		return strFile;
	}

	public string GetInfoIconFileName( CharacterType eType, int iLevel )
	{
		string pAdd = string.Empty;
		string pAdd2 = string.Empty;
		
		switch ( eType )
		{
		case CharacterType.PC_CARBUNCLE:						pAdd = "carbuncle_";						break;
		case CharacterType.PC_ARCHER:							pAdd = "archer_";							break;
		case CharacterType.PC_KNIGHT:							pAdd = "knight_";							break;
		case CharacterType.PC_SUCCUBUS:							pAdd = "succubus_";							break;
		case CharacterType.PC_GOLEM:							pAdd = "golem_";							break;
		case CharacterType.PC_WIZARD:							pAdd = "wizard_";							break;
		case CharacterType.PC_DRAGONAR:							pAdd = "dragonar_";							break;
		case CharacterType.PC_FAIRY:							pAdd = "fairy_";							break;
			
		case CharacterType.HERO_MASTERKNIGHT:					pAdd = "hero_01";							break;
		case CharacterType.HERO_BARUKYURIA:						pAdd = "hero_02";							break;
		case CharacterType.HERO_MASTERMAHO:						pAdd = "hero_03";							break;
		case CharacterType.HERO_MASTERMICHAEL:					pAdd = "hero_04";							break;
		case CharacterType.HERO_NIGUGURATOFU_1:					pAdd = "hero_05";							break;
		case CharacterType.HERO_REDDRAGON:						pAdd = "hero_06";							break;
		case CharacterType.HERO_LEVIATHAN:						pAdd = "hero_07";							break;
		case CharacterType.HERO_ECHIDNA:						pAdd = "hero_08";							break;
		case CharacterType.HERO_VALKYRIE:						pAdd = "hero_09";							break;
		case CharacterType.HERO_NIGUGURATOFU_2:					pAdd = "hero_10";							break;
		}

		if( !IsHeroType( eType ) )
		{
			// Same three-level step as CreateIconFileName: PC_ARCHER at level 7 gives archer_ plus
			// 03, that is archer_03. Heroes return just their name, such as hero_01. Types not in
			// the switch return only the number.
			pAdd2 = ((iLevel / 3) + 1).ToString("d2");
		}
		
		return pAdd + pAdd2;
	}

	/*!
	 * キャラ数を返す.
	 * @param	eType	キャラの種別
	 * @return	int	キャラの数.
	 */
	public	int GetCharaCount( CharacterType eType )
	{
		if( m_pCharaList == null )
		{
			return 0;
		}
		
		// CHR_NONE is read as a request for the total and is answered from the All list.
		if( eType == CharacterType.CHR_NONE )
		{
			return m_pCharaList[(int)CharacterType.All].Count;
		}
		return m_pCharaList[(int)eType].Count;
	}

	/*!
	 * 敵キャラ現在数.
	 * @param	bIsAlive	生きているか.
	 * @return	int	キャラの数.
	 */
	public	int GetEnemyCharaCount( bool bIsAlive )
	{
		int	iNum = 0;
		if( m_pCharaList == null )
		{
			return 0;
		}

		// This counts only units in the All list whose mode is Enemy, and skips dead units when
		// bIsAlive is set.
		for( int i = 0 ; i < m_pCharaList[(int)CharacterType.All].Count ; ++i )
		{
			if( m_pCharaList[(int)CharacterType.All][i].GetCharacterMode() != CharacterMode.Enemy )
			{
				continue;
			}
			if( bIsAlive )
			{
				if( m_pCharaList[(int)CharacterType.All][i].IsDead() )
				{
					continue;
				}
			}
			++iNum;
		}
		return iNum;
	}

	/*!
	 * キャラを返す.
	 * @param	eType	キャラの種別.
	 * @param	index	キャラのインデックス番号.
	 * @return	CharaBaseClass	キャラのクラス.
	 */
	public	CharaBaseClass	GetChara( CharacterType eType, int index )
	{
		if( m_pCharaList == null )
		{
			return null;
		}
		
		if( eType == CharacterType.CHR_NONE )
		{
			// Not bounds-checked here; index must be below the matching GetCharaCount result.
			return m_pCharaList[(int)CharacterType.All][index];
		}
		return m_pCharaList[(int)eType][index];
	}
	
	/*!
	 * 飛行系ユニットか判定する.
	 * @param	eType	キャラの種別.
	 * @return	bool	判定結果
	 */
	public	bool	IsFlyType( CharacterType eType )
	{
		// 飛行系以外か判定.
		return ( GetCharaInfo( eType ).GetSkyMode() != CharaGaitType.Normal );
	}

	/*!
	 * 移動を止める
	 * @param	bVal	停止フラグ.
	 * @return	void.
	 */
	public	void	SendCharacterAllStop( bool bVal )
	{
		if( m_pCharaList == null )
		{
			return;
		}
   		// true puts every character in the All list into the all-stop state and false clears it.
   		for( int i = 0 ; i < m_pCharaList[(int)CharacterType.All].Count ; ++i )
		{
			if( bVal == false )
			{
				m_pCharaList[(int)CharacterType.All][i].inuOnResetAllStop();
			}
			else
			{
				m_pCharaList[(int)CharacterType.All][i].inuOnAllStop();
			}
		}
	}

	/*!
	 * 移動を止める
	 * @param	bVal	停止フラグ.
	 * @return	void.
	 */
	public	void	SendCharacterBreakDownAllStop( bool bVal )
	{
		if( m_pCharaList == null )
		{
			return;
		}
		// Same pattern as SendCharacterAllStop, but for the break-down stop state.
		for( int i = 0 ; i < m_pCharaList[(int)CharacterType.All].Count ; ++i )
		{
			if( bVal == false )
			{
				m_pCharaList[(int)CharacterType.All][i].inuOnResetBreakDownAllStop();
			}
			else
			{
				m_pCharaList[(int)CharacterType.All][i].inuOnBreakDownAllStop();
			}
		}
	}

	/*!
	 * 崩壊爆発待機時間.
	 * @param	iLevel	キャラのレベル.
	 * @return	int	待機時間.
	 */
	public	int 	CalculationWaitTime( int iLevel )
	{
		// Levels of 20 and above keep this 150. Level 6 gives 6*5 = 30, level 10 gives 50, level
		// 15 gives 50 + 5*10 = 100.
		int	iWaitTime = 150;//デフォルトでカンスト待機時間.

		if( iLevel <= 10 )
		{
			iWaitTime = iLevel * 5;
		}
		else if( 10 < iLevel && iLevel < 20  )
		{
			iWaitTime = 50 + ( (iLevel-10) * 10 );
		}
		return  iWaitTime;

	}
	
	/*!
	 * ヒーローの待機時間が過ぎているか.
	 * @param	eType	キャラの種別.
	 * @return	bool	待機時間を過ぎたか.
	 */
	public bool IsHeroWaitTime( CharacterType eType )
	{
		int iLevel = instance.GetUnitLevel( eType );
		int iWaitTime = CalculationWaitTime( iLevel + 1 );
		HeroInfo heroInfo = GlobalVariable.Instance.GetPossessHeroData( eType );

		// Missing hero data and a missing stored time both count as not waiting.
		if( heroInfo == null )
		{
			return false;
		}

		if( heroInfo.GetWaitTime() == null )
		{
			return false;
		}

		// The stored wait time is a string holding the Int64 form that DateTime.ToBinary produces,
		// decoded back with FromBinary.
		DateTime	waitTime = DateTime.FromBinary( Int64.Parse( heroInfo.GetWaitTime() ) );
		    
		// 現在の時刻と待機時間を比べる.
		if( GlobalVariable.Instance.GetNowTime() < waitTime )
		{
			// true means the hero is still waiting, because the current time has not yet reached
			// the stored time.
			return true;
		}

		return false;
	}

	/*!
	 * 現在出撃させているヒーローの待機時間リミットを超えているか.
	 * @param	void.
	 * @return	bool	判定結果.
	 */
	public	bool	IsNowSetHeroWaitTime()
	{
		// Only the first hero among the employed units is checked; its result is returned at once
		// and any later hero is not looked at.
		for( int i = 0 ; i < GlobalVariable.Instance.GetEmployUnitDataNum() ; ++i )
		{
			UnitInfo	unitInfo = GlobalVariable.Instance.GetEmployUnitData( i );

			// ヒーローか.
			if( Instance.IsHeroType( unitInfo.GetCharacterType() ) )
			{
				return IsHeroWaitTime( unitInfo.GetCharacterType() );
			}
		}
		return false;
	}
	
	/*!
	 * 残り時間(作戦待機)の取得
	 * @param	eType	キャラの種別.
	 * @return	TimeSpan	待機時間
	 */
	public TimeSpan GetWaitTimeDate( CharacterType eType, int iBoost = 1 )
	{
		HeroInfo	hero = GlobalVariable.Instance.GetPossessHeroData( eType );

		// Remaining time is stored time minus now, so it goes negative once that time has passed;
		// owned hero data for the type must exist.
		DateTime	waitTime = DateTime.FromBinary( Int64.Parse( hero.GetWaitTime() ) );
		TimeSpan timeTime = waitTime.Subtract( GlobalVariable.Instance.GetNowTime() );
		return  timeTime;
	}

	/*!
	 * キャラのAIを再認識させる.
	 * @param	bFallCheck	落下判定をチェックするのか.
	 * @return	void.
	 */
	public	void	SendCharacterAiRenewal( bool bFallCheck = false )
	{
		if( m_pCharaList == null )
		{
			return;
		}

		for( int i = 0 ; i < m_pCharaList[(int)CharacterType.All].Count ; ++i )
		{
			CharaBaseClass	Chara = m_pCharaList[(int)CharacterType.All][i];
			// Null entries are skipped here.
			if( Chara == null )
			{
				continue;
			}

			if( bFallCheck == false )
			{
				// Default path; with bFallCheck set, the fall-aware renewal is called instead.
				Chara.inuOnAiRenewal();
			}
			else
			{
				Chara.inuOnAiRenewalToFall();
			}
		}
	}

	/*!
	 * キャラ生成時に指定された行動と補正をかけあわさせる.
	 * @param	void.
	 * @return	void.
	 */
	public	void	CharacterCorrectionSetting()
	{
		if( m_pCharaList == null )
		{
			return;
		}

		for( int i = 0 ; i < m_pCharaList[(int)CharacterType.All].Count ; ++i )
		{
			CharaBaseClass	Chara = m_pCharaList[(int)CharacterType.All][i];

			// 死んでいたら再計算しない.
			if(  Chara.IsDead() == true )
			{
				// Dead characters keep their current correction.
				continue;
			}

			Chara.CorrectionIconSetting();
		}
	}

	/*!
	 * 現在いるキャラの更新処理.
	 * @param	void.
	 * @return	void.
	 */
	public	void	UpdateCharacter()
	{
		if( m_pCharaList == null )
		{
			return;
		}
		for( int i = 0 ; i < m_pCharaList[(int)CharacterType.All].Count ; ++i )
		{
			CharaBaseClass	Chara = m_pCharaList[(int)CharacterType.All][i];
			// Each call processes every live character once, in All-list order.
			Chara.Process();
		}
	}
	
	/*!
	 * テクスチャー管理クラスを返す.
	 * @param void.
	 * @return TextureManager	テクスチャークラス.
	 */
	public TextureManager	GetTextureManager()
	{
		return m_pTextureManager;
	}
	
	public void		SetAnimationSpeed( float fVal )
	{
		if( m_pCharaList == null )
		{
			return;
		}

		for( int i = 0 ; i < m_pCharaList[(int)CharacterType.All].Count ; ++i )
		{
			CharaBaseClass	Chara = m_pCharaList[(int)CharacterType.All][i];
			// Applies one speed to every live character.
			Chara.SetAnimationSpeed( fVal );
		}
	}

	/// <summary>
	/// Both shaders stay null until Initialize runs.
	/// </summary>
	public	Shader	GetDefaultShader()
	{
		return m_pDefaultShader;
	}
	public	Shader	GetInfomationShader()
	{
		return m_pInfomationShader;
	}

}
