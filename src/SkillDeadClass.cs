/*
 * Deals repeated row strikes that step one row down every eight frames, starting one row above the
 * skill's block position. Each strike covers four two-block segments on its row. It damages every
 * living character except the caster, and every living facility except start and staircase blocks;
 * no team check is made. UpdateEffect ends the skill once its SkillDead effect compares equal to
 * null.
 */
using UnityEngine;

public class SkillDeadClass : SkillBaseClass {

	private MapManager			m_pMapManager;		/// マップマネージャ.
	private CharaBaseClass		m_pCharaBaseClass;	/// Chara基底.
	private CharacterManager	m_pCharacterManager;/// キャラマネージャ.

	private FacilityBlockPos	m_pSkillBlockPos;	/// スキル発動位置.

	private	EffectBaseClass		m_pEffectBaseClass;	///エフェクト.

	private int					m_iFrame;			/// フレーム.
	private int					m_iHitFrame;		/// ヒットまでのフレーム.
	/// <summary>
	/// The four segments are m_iHitX blocks wide and m_iHitX+1 apart, which leaves a one-block gap
	/// between neighbours.
	/// </summary>
	private int					m_iEffectMax = 4;	/// ヒット範囲の数.
	private int					m_iHitCount;		/// ヒットの回数.

	private int					m_iHitX = 2;		/// ヒットの横幅.

	private bool				m_bEffect;			/// エフェクト表示フラグ.

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public SkillDeadClass()
	{	//初期化.
	}

	/// <summary>
	/// SkillBase初期化.
	/// </summary>
	public override void InitSkill( MonoBehaviour obj )
	{	//各Manager取得.
		m_pMapManager		= MapManager.Instance;
		//スキル発動者.
		m_pCharaBaseClass	= (CharaBaseClass)obj;
		m_pCharacterManager	= CharacterManager.Instance;

		m_iFrame			= 0;
		// A strike lands every eight Process calls, because m_iFrame is reset after each one.
		m_iHitFrame			= 8;
		m_iHitCount			= 0;
		m_bEffect			= false;

		//クラス生成時にファンクションの場所にたいして範囲エフェクト発生.
		Vector3 vPos = m_pMapManager.GetBlockPoint2WorldPos( m_sBlockPos );
		vPos.y += 5f;
		EffectManager.Instance.CreateEffect( EffectType.Skill_Range, vPos, true, false, "10" );
	}

	/// <summary>
	/// 処理.
	/// </summary>
	public override void Process()
	{	//フレーム更新.
		m_iFrame++;

		//エフェクから先に作っておきます.
		UpdateEffect();

		if ( m_iHitFrame <= m_iFrame )
		{	//ダメージ処理.
			//レベル情報の取得.
			SkillInfo pSkillInfo	= SkillManager.Instance.GetSkillInfo( SkillType.Dead );
			// Power is re-read from the SkillType.Dead level data before every strike.
			SkillLevelItem	pSkillLevelItem	= pSkillInfo.GetSkillLevelItem( GetSkillLevel() );
			//攻撃力.
			SetAttackPoint( pSkillLevelItem.GetPower() );

			//キャラ.
			int iCount			= m_pCharacterManager.GetCharaCount( CharacterType.CHR_NONE );
			for ( int i = 0; i < iCount; i++ )
			{
				CharaBaseClass	pBase	= m_pCharacterManager.GetChara( CharacterType.CHR_NONE, i );
				//ブロック座標.
				FacilityBlockPos	sBlockPos = pBase.GetBlockPos();
				//死亡中.
				if ( pBase.IsDead() == true )
				{
					continue;
				}
				//範囲内の確認.
				if ( CheckPos( m_iHitCount, sBlockPos ) == false )
				{
					continue;
				}
				//生成者なら飛ばす.
				if ( pBase == m_pCharaBaseClass )
				{
					continue;
				}
				//スキル範囲内確認.
				pBase.AddDamage( GetAttackPoint(), true, null, false );
			}
			//ファシリティ.
			iCount				= MapManager.Instance.GetFacilityCount( FacilityType.None );
			for ( int i = 0; i < iCount; i++ )
			{
				FacilityBaseClass	pBase	= MapManager.Instance.GetFacilityData( i );
				//ブロック座標.
				FacilityBlockPos	sBlockPos = pBase.GetBlockPos();
				//死亡中.
				if ( pBase.IsDead() == true )
				{
					continue;
				}
				//範囲内の確認.
				if ( CheckPos( m_iHitCount, sBlockPos ) == false )
				{
					continue;
				}
				//スタートブロック.
				if ( pBase.GetFacilityType() == FacilityType.FacilityStart ||
					 pBase.GetFacilityType() == FacilityType.StaircaseR )
				{
					continue;
				}
				//スキル範囲内確認.
				pBase.AddDamage( GetAttackPoint(), false, null, false );
				pBase.GetResource( GetAttackPoint() );
			}

			// Advancing m_iHitCount moves the next strike one row lower.
			m_iFrame				= 0;
			m_iHitCount++;
		}

		_Update();
	}

	/// <summary>
	/// エフェクト更新.
	/// </summary>
	public void UpdateEffect()
	{
		// The first call creates the effect and sound. Unity's null comparison is also true once
		// that object has been destroyed, and that is what ends the skill.
		if ( m_bEffect == false )
		{	//座標取得.
			m_pSkillBlockPos = GetBlockPos();

			Vector3 vPos = m_pMapManager.GetBlockPoint2WorldPos( m_sBlockPos );
			vPos.y += 5f;
			m_pEffectBaseClass = EffectManager.Instance.CreateEffect( EffectType.SkillDead, vPos, true, false, string.Empty );

			//再生開始.
			SoundManager.Instance.PlaySE( SE_LIST.EFFECT_SKILL_B, false );

			m_bEffect = true;
		}
		else if ( m_pEffectBaseClass == null )
		{
			m_bSkillEnd	= true;
		}
	}

	/// <summary>
	/// 引数から発動範囲に入っているか確認.
	/// </summary>
	public bool CheckPos( int iY, FacilityBlockPos charaBlockPos )
	{
		int iX, iPosY;
		//攻撃範囲の始点.
		int iPosX		= GetBlockPos().x - 5;
		int iHitPosY	= GetBlockPos().y + 1;
		//攻撃実行までのフレームの個数.
		iPosY			= iHitPosY - iY;
		if ( iPosY < 0 )
		{
			return false;
		}

		//通常の横幅は最大で３キャラ.
		if ( charaBlockPos.y != iPosY )
		{
			return false;
		}

		for ( int i = 0; i < m_iEffectMax; i++ )
		{
			iX				= iPosX + ( ( m_iHitX + 1 ) * i );
			if ( iX <= charaBlockPos.x &&
				 charaBlockPos.x < ( iX + m_iHitX ) )
			{
				return true;
			}
		}
		return false;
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
