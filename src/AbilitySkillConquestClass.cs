using UnityEngine;

/// <summary>
/// Changes its caster's attack each update while attacking: double against characters, normal
/// against anything else.
/// </summary>
public class AbilitySkillConquestClass : SkillBaseClass {

	private CharaBaseClass		m_pCharaBase;		/// Chara基底.
	private CharacterManager	m_pCharacterManager;/// キャラマネージャ.

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public AbilitySkillConquestClass()
	{	//初期化.
	}

	/// <summary>
	/// SkillBase初期化.
	/// </summary>
	public override void InitSkill( MonoBehaviour obj )
	{	//各Manager取得.
		m_pCharacterManager	= CharacterManager.Instance;
		//スキル発動者.
		m_pCharaBase		= (CharaBaseClass)obj;
	}

	/// <summary>
	/// Update.
	/// </summary>
	public override void Process()
	{
		// The attack value is changed only in the attack state, and whatever value was last set
		// stays in place afterwards.
		if ( m_pCharaBase.GetThinkState() == CharaThinkState.Attack )
		{	//攻撃対象がモデルか.
			ModelBase pTarget = m_pCharaBase.GetAttackObj();
			//攻撃力を上げる.
			CharaInfo sCharaInfo	= m_pCharacterManager.GetCharaInfo( m_pCharaBase.GetCharaType() );
			//パラメータ情報.
			CharaLevelItem sCharaLevel	= sCharaInfo.GetLevelItem( m_pCharaBase.GetLevel() );
			if ( pTarget.GetObjType() == ObjType.Character )
			{	//モデルなら通常の２倍量のダメージを与える.
				// The doubled value comes from the level table, so it never compounds across
				// frames.
				m_pCharaBase.ChangeAttackValue( sCharaLevel.GetAttackPoint() * 2 );
			}
			else
			{	//通常の攻撃量に戻す.
				m_pCharaBase.ChangeAttackValue( sCharaLevel.GetAttackPoint() );
			}
		}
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
