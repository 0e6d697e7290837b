/*
 * Creates a sonic effect above the skill's block on the first Process call. On the tenth call it
 * deals one round of damage to enemy characters and facilities inside a fixed shape around the
 * skill's block position, then ends. The power is set once in InitSkill, from the level data of
 * the Grand skill entry.
 */
using UnityEngine;

/// <summary>
/// skill sonic
/// </summary>
public class SkillSonicClass : SkillBaseClass {

	private MapManager		m_pMapManager;
	private CharaBaseClass	m_pCharaBaseClass;
	private CharacterManager	m_pCharacterManager;
	private SkillInfo			m_pSkillInfo;
	private SkillLevelItem		m_pSkillLevelItem;

	/// <summary>
	/// The Process call on which the single hit lands. m_iFrame counts up from 0 and reaches this
	/// value on the tenth call.
	/// </summary>
	private int				m_iHitFrame		= 10;
	private int				m_iFrame;
	private int				m_iHitCount;
	private bool			m_bEffect;

	public override void InitSkill( MonoBehaviour obj ) {
		m_pMapManager = MapManager.Instance;
		m_pCharaBaseClass = (CharaBaseClass)obj;
		m_pCharacterManager = CharacterManager.Instance;

		m_pSkillInfo = SkillManager.Instance.GetSkillInfo( SkillType.Grand );
		m_pSkillLevelItem = m_pSkillInfo.GetSkillLevelItem( GetSkillLevel() );
		SetAttackPoint( m_pSkillLevelItem.GetPower() );

		// スキル範囲エフェクト生成
		Vector3 vPosWorld = m_pMapManager.GetBlockPoint2WorldPos( m_sBlockPos );
		vPosWorld.y += 5f;
		EffectManager.Instance.CreateEffect( EffectType.Skill_Range, 
			vPosWorld,
			true, false, "01"
		);
	}

	public override void Process() {

		m_iFrame++;

		// スキルのエフェクトを召喚
		UpdateEffect();

		// フレームがたったら
		if( m_iHitFrame <= m_iFrame ) {
			int iCount = m_pCharacterManager.GetCharaCount( CharacterType.CHR_NONE );

			// ダメージ
			CharaBaseClass pChara;
			FacilityBlockPos vCharaBlockPos;
			for( int i = 0; i < iCount; i++ ){
				pChara = m_pCharacterManager.GetChara( CharacterType.CHR_NONE, i );
				vCharaBlockPos = pChara.GetBlockPos();
				if( pChara.IsDead() ) { continue; }

				// 使用者と同じ勢力のキャラは除外
				if( pChara.GetCharacterMode() == GetHeroMode() ) { continue; }
				if( pChara == m_pCharaBaseClass ) { continue; }

				// 攻撃範囲内にいない奴は次
				if( !CheckPos(  m_iHitCount, vCharaBlockPos ) ) { continue; }

				// その場にいるやつにダメージ
				pChara.AddDamage( GetAttackPoint(), true, null );
			}

			// 施設のダメージ
			FacilityBaseClass pFacility;
			iCount = m_pMapManager.GetFacilityCount( FacilityType.None );
			for( int i = 0; i < iCount; i++ ){
				pFacility = m_pMapManager.GetFacilityData( i );
				vCharaBlockPos = pFacility.GetBlockPos();
				if( pFacility.IsDead() ) { continue; }

				// 使用者と同じ勢力のキャラは除外
				if( pFacility.GetCharacterMode() == GetHeroMode() ) { continue; }

				// 範囲外のキャラなら次
				if( !CheckPos(  m_iHitCount, vCharaBlockPos ) ) { continue; }
				// ～始点と中継は除外～
				if( pFacility.GetFacilityType() == FacilityType.FacilityStart || pFacility.GetFacilityType() == FacilityType.StaircaseR ) { continue; }

				// その場にいるやつにダメージ
				pFacility.AddDamage( GetAttackPoint(), true, null );
				pFacility.GetResource( GetAttackPoint() );
			}

			// Resetting the counter and setting the end flag in the same step make this a one-shot
			// hit.
			m_iFrame		= 0;
			m_bSkillEnd		= true;
		}

		_Update();
	}

	/// <summary>
	/// スキルエフェクト生成
	/// </summary>
	public void UpdateEffect() {
		// m_bEffect makes the effect and the sound fire once per cast.
		if( !m_bEffect ) {
			// スキルエフェクト生成
			Vector3 vPosWorld = m_pMapManager.GetBlockPoint2WorldPos( m_sBlockPos );
			vPosWorld.y += 5f;
			EffectManager.Instance.CreateEffect( EffectType.SkillSonic, 
				vPosWorld,
				true
			);
			m_bEffect = true;
			// サウンド再生
			SoundManager.Instance.PlaySE( SE_LIST.EFFECT_SKILL_B, false );
		}
	}

	/// <summary>
	/// The hit area is a 3-5-3 block of 11 cells relative to GetBlockPos: the centre row spans x-2
	/// to x+2, and the rows above and below span x-1 to x+1. Example: at (4, 3), row 3 covers x 2
	/// to 6, and rows 2 and 4 cover x 3 to 5.
	/// </summary>
	public bool CheckPos( int iCount, FacilityBlockPos vBlockPos ){
		int iBlockX = GetBlockPos().x;
		int iBlockY = GetBlockPos().y;
		FacilityBlockPos vSkillPos = new FacilityBlockPos( iBlockX, iBlockY );
		int iBlockPosX;
		int iBlockPosY;
		if( vSkillPos == vBlockPos ) {
			return true;
		}
		// ずれた先の判定
		for( int i = 0; i < 3; i++ ){
			iBlockPosX = GetBlockPos().x - 1;
			iBlockPosY = GetBlockPos().y - 1 + i;
			// The middle row gets the wider span. Each pass of j checks one cell on each side:
			// first x+2 and x-2, then x+1 and x-1. The centre itself was already matched above.
			if( iBlockPosY == GetBlockPos().y ) {
				for( int j = 0; j < 2; j++ ){
					iBlockX = GetBlockPos().x + 2 - j;
					iBlockY = iBlockPosY;
					vSkillPos = new FacilityBlockPos( iBlockX, iBlockY );
					if( vSkillPos == vBlockPos ) {
						return true;
					}
					iBlockX = GetBlockPos().x - 2 + j;
					vSkillPos = new FacilityBlockPos( iBlockX, iBlockY );
					if( vSkillPos == vBlockPos ) {
						return true;
					}
				}
			} else {
				// The rows above and below check the three cells from x-1 to x+1.
				for( int j = 0; j < 3; j++ ){
					iBlockX = iBlockPosX + j;
					iBlockY = iBlockPosY;
					vSkillPos = new FacilityBlockPos( iBlockX, iBlockY );
					if( vSkillPos == vBlockPos ) {
						return true;
					}
				}
			}
		}

		return false;
	}

	void Start () {

	}
	
	void Update () {

	}
}
