/*
 * Sweeps a strike down the block grid every ten frames, starting two rows above the skill's block
 * position and moving one row down per strike. Each strike damages living enemy characters other
 * than the caster. It also damages living enemy facilities other than start and staircase blocks,
 * when they lie in that row's hit cells. The SkillGrand effect is created on the first Process
 * call, and the skill ends once that effect compares equal to null.
 */
using UnityEngine;

public class SkillGrandClass : SkillBaseClass {

	private MapManager			m_pMapManager;		/// マップマネージャ.
	private CharaBaseClass		m_pCharaBaseClass;	/// Chara基底.
	private CharacterManager	m_pCharacterManager;/// キャラマネージャ.

	private	EffectBaseClass		m_pEffect;			///エフェクト.

	private FacilityBlockPos	m_pSkillBlockPos;	/// スキル発動位置.

	private int					m_iFrame;			/// フレーム.
	private int					m_iHitFrame = 10;	/// ヒットまでのフレーム.
	private int					m_iHitMax = 5;		/// ヒットの最大回数.
	private int					m_iHitCount;		/// ヒットの回数.

	private bool				m_bEffect;			/// エフェクト表示フラグ.

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public SkillGrandClass()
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

		//クラス生成時にファンクションの場所にたいして範囲エフェクト発生.
		Vector3 vPos = m_pMapManager.GetBlockPoint2WorldPos( m_sBlockPos );
		vPos.y += 5f;
		EffectManager.Instance.CreateEffect( EffectType.Skill_Range, vPos, true, false, "09" );
	}
	
	/// <summary>
	/// Update.
	/// </summary>
	public override void Process()
	{	//フレーム更新.
		// The counter rises before the hit test, so the first strike lands on the tenth call and
		// later ones every ten calls after each reset.
		m_iFrame++;

		if ( m_bEffect == false )
		{	//座標取得.
			m_bEffect = true;
			Vector3 vPos = m_pMapManager.GetBlockPoint2WorldPos( m_sBlockPos );
			vPos.y += 5f;
			m_pEffect = EffectManager.Instance.CreateEffect( EffectType.SkillGrand, vPos, true, false, string.Empty );

			//再生開始.
			SoundManager.Instance.PlaySE( SE_LIST.EFFECT_SKILL_B, false );
		}
		else if( m_pEffect == null )
		{	//エフェクト削除後にスキル削除開始.
			m_bSkillEnd = true;
		}

		if ( m_iHitFrame <= m_iFrame )
		{	//ダメージ処理.
			//レベル情報取得.
			SkillInfo sSkill		= SkillManager.Instance.GetSkillInfo( SkillType.Grand );
			// Power is re-read from the SkillType.Grand level data before every strike.
			SkillLevelItem sSkillLv	= sSkill.GetSkillLevelItem( GetSkillLevel() );
			//攻撃力.
			SetAttackPoint( sSkillLv.GetPower() );

			//キャラ.
			int iCount				= m_pCharacterManager.GetCharaCount( CharacterType.CHR_NONE );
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
				//敵ではない.
				if ( pBase.GetCharacterMode() == GetHeroMode() )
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
			iCount					= MapManager.Instance.GetFacilityCount( FacilityType.None );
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
				//敵ではない.
				if ( pBase.GetCharacterMode() == GetHeroMode() )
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
				// Facilities also receive GetResource with the damage amount, and their second
				// AddDamage argument is false, unlike for characters.
				pBase.GetResource( GetAttackPoint() );
			}

			// Advancing m_iHitCount moves the next strike one row down.
			m_iFrame				= 0;
			m_iHitCount++;
		}

		_Update();
	}

	/// <summary>
	/// エフェクト生成.
	/// </summary>
	public void EffectCreate( int iY )
	{
		// Spawns one SkillGrand effect, tilted -45 about x, on each cell CheckPos would accept for
		// the same strike index, and plays the sound once per cell.
		int	iCount, iPosY, iPosX;
		//スキル攻撃開始まで、攻撃実行までのフレーム数（個数）.
		iPosY				= GetBlockPos().y + 2 - iY;
		if ( iPosY < 0 )
		{
			return;
		}
		//攻撃開始までのフレームに対してEffectを生成する個数を入れてます.
		if ( iPosY == GetBlockPos().y )
		{
			iCount = 9;
			//自身の攻撃始点.
			iPosX = GetBlockPos().x - 4;
		}
		else
		{
			iCount = 3;
			//自身の攻撃始点.
			iPosX = GetBlockPos().x - 1;
		}
		//エフェクトを生成
		for ( int i = 0; i < iCount; i++ )
		{	//x軸にエフェクトを作ります.
			int x = iPosX + i;
			FacilityBlockPos sBlockPos = new FacilityBlockPos( x, iPosY );
			//座標情報取得.
			Vector3 vPos = MapManager.Instance.GetBlockPoint2WorldPos( sBlockPos );
			//情報渡す.
			EffectBaseClass effect = EffectManager.Instance.CreateEffect( EffectType.SkillGrand, vPos, true, false, string.Empty );
			effect.SetRotation( new Vector3( -45f, 0, 0 ) );

			//再生開始.
			SoundManager.Instance.PlaySE( SE_LIST.EFFECT_SKILL_B, false );
		}
	}

	/// <summary>
	/// 引数から発動範囲に入っているか確認.
	/// </summary>
	public bool CheckPos( int iY, FacilityBlockPos charaBlockPos )
	{
		// The row is the block row plus 2, minus the strike index. The row equal to the skill's
		// own row is nine cells wide (x-4 to x+4); any other row is three (x-1 to x+1). At block
		// (10,3), strike 0 checks row 5 at x 9-11, strike 2 checks row 3 at x 6-14, strike 5
		// checks row 0, and strike 6 onward hits nothing.
		int iCount, iPosY, iPosX;
		//スキル攻撃開始まで、攻撃Spanフレーム数（個数）.
		iPosY				= ( GetBlockPos().y + 2 );
		//渡された引数分の数を引きます.
		iPosY				-= iY;
		if ( iPosY < 0 )
		{
			return false;
		}
		//Effectを生成する数を入れています.
		if ( GetBlockPos().y == iPosY )
		{
			iCount			= 9;
			//自身の攻撃始点.
			iPosX			= GetBlockPos().x - 4;
		}
		else
		{
			iCount			= 3;
			//自身の攻撃始点.
			iPosX			= GetBlockPos().x - 1;
		}
		for ( int i = 0; i < iCount; i++ )
		{	//渡された座標が範囲内にいるか確認.
			int x = iPosX + i;
			FacilityBlockPos sBlockPos = new FacilityBlockPos( x, iPosY );
			if ( sBlockPos == charaBlockPos )
			{	//範囲内にいたらTrue.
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
