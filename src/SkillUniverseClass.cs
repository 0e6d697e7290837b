/*
 * Sweeps upward through the map's rows, one row every three Process calls, starting at row 0. Each
 * step damages enemy characters and facilities in the three columns centred on the skill's x, and
 * plays an effect and a sound at that row. The power comes once from the Grand skill entry in
 * InitSkill. The skill ends when the row counter reaches the map's height in blocks.
 */
using UnityEngine;

/// <summary>
/// skill universe
/// </summary>
public class SkillUniverseClass : SkillBaseClass {

	private MapManager		m_pMapManager;
	private CharaBaseClass	m_pCharaBaseClass;
	private CharacterManager	m_pCharacterManager;
	private SkillInfo			m_pSkillInfo;
	private SkillLevelItem		m_pSkillLevelItem;

	/// <summary>
	/// Number of Process calls between rows. m_iFrame resets to 0 after each row.
	/// </summary>
	private int				m_iHitFrame		= 3;
	private int				m_iFrame;
	private int				m_iCount;
	private int				m_iHeightMax;

	public override void InitSkill ( MonoBehaviour obj ) {
		m_pMapManager = MapManager.Instance;
		m_pCharaBaseClass = (CharaBaseClass)obj;
		m_pCharacterManager = CharacterManager.Instance;

		m_pSkillInfo = SkillManager.Instance.GetSkillInfo( SkillType.Grand );
		m_pSkillLevelItem = m_pSkillInfo.GetSkillLevelItem( GetSkillLevel() );
		SetAttackPoint( m_pSkillLevelItem.GetPower() );
		m_iHeightMax = m_pMapManager.GetWorldBlockHeightNum();

		// スキル範囲エフェクト生成
		EffectManager.Instance.CreateEffect( EffectType.Skill_Range, 
			m_pMapManager.GetBlockPoint2WorldPos( m_sBlockPos ),
			true, false, "03"
		);
	}

	public override void Process() {

		m_iFrame++;

		// フレームがたったらエフェクト生成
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
				if( !CkeckPos( m_iCount, vCharaBlockPos ) ) { continue; }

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
				if( !CkeckPos( m_iCount, vCharaBlockPos ) ) { continue; }
				// ～始点と中継は除外～
				if( pFacility.GetFacilityType() == FacilityType.FacilityStart || pFacility.GetFacilityType() == FacilityType.StaircaseR ) { continue; }

				// その場にいるやつにダメージ
				pFacility.AddDamage( GetAttackPoint(), true, null );
				pFacility.GetResource( GetAttackPoint() );
			}

			// スキルエフェクト生成
			Vector3 vWorldPos = m_pMapManager.GetBlockPoint2WorldPos( new FacilityBlockPos( GetBlockPos().x, m_iCount ) );
			vWorldPos.y += 4f;
			EffectManager.Instance.CreateEffect( EffectType.SkillUniverse, vWorldPos, true );
			// エフェクトに入る
			SoundManager.Instance.PlaySE( SE_LIST.EFFECT_SKILL_R_02, false );

			m_iCount++;
			m_iFrame = 0;
		}
		// 範囲に達したら終了
		if( m_iHeightMax <= m_iCount ) {
			// Example: a height of 10 hits rows 0 to 9 on calls 3, 6, ..., 30 and ends on call 30.
			// A height of 0 ends on the first call with no hit.
			m_bSkillEnd = true;
		}

		_Update();
	}

	/// <summary>
	/// Example: with GetBlockPos().x = 7 and row 2, the matching cells are (6, 2), (7, 2) and (8,
	/// 2).
	/// </summary>
	public bool CkeckPos( int iY, FacilityBlockPos vBlockPos ) {
		int iWidth = 3;
		int iBlockX;
		int iTop = GetBlockPos().x - 1;
		for( int i = 0; i < iWidth; i++ ){
			iBlockX = iTop + i;
			FacilityBlockPos vSkillPos = new FacilityBlockPos( iBlockX, iY );
			if( vBlockPos == vSkillPos ) {
				return true;
			}
		}
		return false;
	}

	void Start () {

	}
	
	void Update () {

	}
}
