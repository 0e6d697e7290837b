/*
 * Keeps the skill data table and the list of running skills. Initialize loads the table.
 * CreateSkill builds a GameObject, attaches the component named for the requested type and wraps
 * it in a SkillExecInfo. UpdateSkill drives every wrapper once, then removes those that asked to
 * be released. Removal is deferred through m_pEraseList because wrappers call ReleaseEffect inside
 * that loop, and removing from m_pSkillList there would shift indices and skip the next entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillManager : MonoBehaviour {

	protected static SkillManager instance;

	private List<SkillExecInfo>	m_pSkillList;	/// スキル使用中リスト.
	private List<SkillExecInfo>	m_pEraseList;	/// 削除予定リスト.

	private List<SkillInfo>		m_pSkillDataList;	/// スキル情報リスト.

	/// Singleton property.
	public static SkillManager Instance
	{	//SkillManagerを使用.
		get {
			//null時対応.
			if ( instance == null )
			{	//もしnullの場合シーン上から検索を行う.
				// Falls back to a scene search when the field is unset; if nothing is found, an
				// error is logged and null is returned.
				instance = (SkillManager)GameObject.FindObjectOfType( typeof( SkillManager ) );
				//検索して見つからなかった場合エラーを表示させます.
				if ( instance == null )
					DebugLog.LogError( "SkillManager Instance Error" );
			}
			return instance;
		}
	}

	void Awake()
	{	//オブジェクト検索.
		// Only objects tagged SkillManager are counted. When more than one exists, this copy
		// destroys itself; otherwise it is kept across scene loads.
		GameObject[] skillObj = GameObject.FindGameObjectsWithTag( "SkillManager" );
		//オブジェクト数が2個以上か.
		if ( skillObj.Length > 1 )
		{	//自身を消します.
			Destroy( this.gameObject );
		}
		else
		{	//破棄対象から外します.
			DontDestroyOnLoad( this.gameObject );
		}
	}

	/// <summary>
	/// Skill初期化処理.
	/// </summary>
	public void Initialize()
	{
		//スキルリスト生成.
		m_pSkillList		= new List<SkillExecInfo>();
		// The lists exist only after this runs, so GetSkillInfo, CreateSkill and UpdateSkill must
		// come after Initialize.
		m_pEraseList		= new List<SkillExecInfo>();
		m_pSkillDataList	= new List<SkillInfo>();

		//スキル情報取得.
		TextAsset			textObject;
		textObject			= Resources.Load( "data/SkillDataList" ) as TextAsset;
		// Only CRLF separates lines. The first eleven lines are read, matching the eleven types
		// mapped in CreateSkill, and each line is split on commas into SkillInfo fields.
		string[] str		= textObject.text.Split( new string[] { "\r\n" }, System.StringSplitOptions.None );
		for ( int i = 0; i < 11; i++ )
		{	//スキル情報生成.
			SkillInfo sSkillInfo = new SkillInfo();
			string[] splitLine	= str[i].Split( new string[] { "," }, System.StringSplitOptions.None );
			sSkillInfo.Initialize( splitLine );
			m_pSkillDataList.Add( sSkillInfo );
		}
	}

	/// <summary>
	/// スキル情報取得.
	/// </summary>
	public SkillInfo GetSkillInfo( SkillType eType )
	{
		for ( int i = 0; i < m_pSkillDataList.Count; i++ )
		{
			SkillInfo sInfo = m_pSkillDataList[i];
			if ( sInfo.GetSkillType() == eType )
			{
				return sInfo;
			}
		}
		// Null when no table row has the requested type.
		return null;
	}

	/// <summary>
	/// スキル生成処理.
	/// </summary>
	public SkillBaseClass CreateSkill( SkillType eType, Vector3 vPos )
	{
		string strClass = string.Empty;
		//Typeによって生成するClassを設定します.
		switch ( eType )
		{
			case SkillType.Sonic:		//ソニックブレード.
				{
					strClass = "SkillSonicClass";
				}
				break;
			case SkillType.Storm:		//ストーム.
				{
					strClass = "SkillStormClass";
				}
				break;
			case SkillType.Universe:	//ユニバース.
				{
					strClass = "SkillUniverseClass";
				}
				break;
			case SkillType.Heal:		//回復.
				{
					strClass = "SkillHealClass";
				}
				break;
			case SkillType.HealAuto:	//オート回復.
				{
					strClass = "SkillHealAutoClass";
				}
				break;
			case SkillType.Processor:	//プロセッサ.
				{
					strClass = "SkillProcessorClass";
				}
				break;
			case SkillType.Meteo:		//メテオ.
				{
					strClass = "SkillMeteoClass";
				}
				break;
			case SkillType.Cascade:		//カスケード.
				{
					strClass = "SkillCascadeClass";
				}
				break;
			case SkillType.Wind:		//ウィンド.
				{
					strClass = "SkillWindClass";
				}
				break;
			case SkillType.Grand:		//リッジ.
				{
					strClass = "SkillGrandClass";
				}
				break;
			case SkillType.Dead:		//デッド.
				{
					strClass = "SkillDeadClass";
				}
				break;
			default:
				break;
		}

		//ゲームオブジェクトを生成します.
		GameObject pObj = new GameObject( "Skill" );

		//Classをアタッチ.
		SkillBaseClass baseClass =  (SkillBaseClass)pObj.AddComponent( strClass );
		//位置を決める.
		baseClass.SetPosition( vPos );
		//各Classの初期化処理.
		baseClass.Initialize();
		//スキルサークルエフェクト..
		EffectBaseClass pEffect = EffectManager.Instance.CreateEffect( EffectType.SkillSquare, vPos, false, false, string.Empty );

		//再生開始.
		SoundManager.Instance.PlaySE( SE_LIST.EFFECT_SKILL, false );

		//スキルリストにスキル登録.
		SkillExecInfo pInfo = new SkillExecInfo();
		//リストに登録.
		pInfo.InitSkillInfo( baseClass , pEffect );
		// InitSkill has not run on the returned component. The SkillSquare effect passed here
		// makes the wrapper wait 30 calls before the skill's first Process.
		m_pSkillList.Add( pInfo );

		return baseClass;
	}

	/// <summary>
	/// スキル生成処理.
	/// </summary>
	public SkillBaseClass CreateSkill(AbilitySkillType eType, Vector3 vPos )
	{
		string strClass = string.Empty;
		//Typeによって生成するClassを設定します.
		switch ( eType )
		{
			case AbilitySkillType.Conquest_1:	// 支配力UP.
			case AbilitySkillType.Conquest_2:	// 支配力UP.
			case AbilitySkillType.Conquest_3:	// 支配力UP.
				{
					strClass = "AbilitySkillConquestClass";
				}
				break;
		}

		// Only the three Conquest types create a component; any other type returns null with
		// nothing registered.
		if ( strClass == string.Empty )
		{
			return null;
		}

		//ゲームオブジェクトを生成します.
		GameObject pObj = new GameObject( "AbilitySkill" );

		//Classをアタッチ.
		SkillBaseClass baseClass =  (SkillBaseClass)pObj.AddComponent( strClass );
		//位置を決める.
		baseClass.SetPosition( vPos );
		//各Classの初期化処理.
		baseClass.Initialize();

		//スキルリストにスキル登録.
		SkillExecInfo pInfo = new SkillExecInfo();
		//リストに登録.
		pInfo.InitSkillInfo( baseClass , null );
		// With no lead-in effect, the wrapper processes this skill from its first update.
		m_pSkillList.Add( pInfo );

		return baseClass;
	}

	/// <summary>
	/// スキル更新処理.
	/// </summary>
	public void UpdateSkill()
	{
		//管理スキルリストの更新処理.
		SkillExecInfo pSkill;
		for ( int i = 0; i < m_pSkillList.Count; i++ )
		{
			pSkill = m_pSkillList[i];
			pSkill.Process();
		}

		//削除予定リストに登録か.
		if ( m_pEraseList.Count > 0 )
		{
			// Removal happens after the full pass, so a skill that ends during this call was still
			// processed once in it.
			for ( int i = 0; i < m_pEraseList.Count; i++ )
			{
				pSkill = m_pEraseList[i];
				//スキルリストから削除します.
				m_pSkillList.Remove( pSkill );
			}
			//リスト削除.
			m_pEraseList.Clear();
		}
	}

	/// <summary>
	/// スキル再生数を取得.
	/// </summary>
	public int GetExecSkillNum()
	{
		// Includes skills still waiting out their lead-in effect.
		return m_pSkillList.Count;
	}

	/// <summary>
	/// Effect開放予約処理.
	/// </summary>
	public void ReleaseEffect( SkillExecInfo baseClass )
	{
		//リストに登録.
		m_pEraseList.Add( baseClass );
	}


	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
	}
}
