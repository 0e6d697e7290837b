/*
 * Heals each living character of the caster's own faction that stands near the skill's block, once
 * every 30 Process calls, until a time taken from the skill's level data runs out. InitSkill must
 * run first: it caches the level data, sets the heal amount, and turns the level's time into a
 * frame limit that Process counts toward.
 */
using UnityEngine;

/// <summary>
/// オート自動回復スキル
/// </summary>
public class SkillHealAutoClass : SkillBaseClass {

	private CharaBaseClass m_pCharaBase;
	private SkillLevelItem m_pSkillLevelItem;
	private EffectManager  m_pEffectManager;
	private CharacterManager m_pCharacterManager;

	/// <summary>
	/// Number of Process calls between heal pulses, and the multiplier that turns the level's time
	/// into frames.
	/// </summary>
	private int	m_iFPS		= 30;	// fps
	private int	m_iFrame	= 0;	// スキル発動カウンタ
	private int m_iEndFrame = 0;	// スキル終了フレーム

	/// <summary>
	/// スキル初期化
	/// </summary>
	public override void InitSkill( MonoBehaviour obj ) {
		m_pCharaBase = (CharaBaseClass)obj;
		SkillInfo pSkillInfo = SkillManager.Instance.GetSkillInfo( SkillType.HealAuto );
		m_pSkillLevelItem = pSkillInfo.GetSkillLevelItem( GetSkillLevel() );
		SetAttackPoint( m_pSkillLevelItem.GetPower() );

		m_pEffectManager = EffectManager.Instance;
		m_pCharacterManager = CharacterManager.Instance;

		m_iFPS = 30;
		// Example: a level time of 5 gives 150, so pulses land on calls 30, 60, 90, 120 and 150,
		// and the skill ends on call 150. A time of 0 ends the skill on the first call with no
		// heal.
		m_iEndFrame = m_pSkillLevelItem.GetTime() * (int)m_iFPS;
		m_iFrame = 0;
	}

	public override void Process() {

		m_iFrame++;
		if( (m_iFrame%m_iFPS) == 0 ) {
			CharaBaseClass pChara;
			FacilityBlockPos vCharaBlockPos;
			int iCount = m_pCharacterManager.GetCharaCount( CharacterType.CHR_NONE );
			for( int i = 0; i < iCount; i++ ){
				pChara = m_pCharacterManager.GetChara( CharacterType.CHR_NONE, i );
				vCharaBlockPos = pChara.GetBlockPos();

				if( pChara.IsDead() ) { continue; }

				// 使用者と同じ勢力じゃないなら次
				if( pChara.GetCharacterMode() != GetHeroMode() ) { continue; }

				// 範囲外のキャラなら次
				if( !CheckPos( vCharaBlockPos ) ) { continue; }

				// キャラを回復
				pChara.RecoveryHitPoint( GetAttackPoint() );
				m_pEffectManager.CreateEffect( EffectType.Heal, pChara.GetPosition(), true );
			}
		}

		// 規定時間に達したら発動終了
		if( m_iEndFrame <= m_iFrame ) {
			m_bSkillEnd = true;
		}

		_Update();
	}

	/// <summary>
	/// 座標がスキルの影響有りか判定
	/// </summary>
	public bool CheckPos( FacilityBlockPos charaBlockPos ) {
		// The range is the same row as m_sBlockPos plus two columns on either side. With
		// m_sBlockPos.x = 4, a character at x 2 through 6 on that row counts.
		int iWidth			= 2;
		int iHeight			= 0;

		if( ( m_sBlockPos.y - iHeight <= charaBlockPos.y && charaBlockPos.y <= m_sBlockPos.y + iHeight ) &&
			( m_sBlockPos.x - iWidth <= charaBlockPos.x && charaBlockPos.x <= m_sBlockPos.x + iWidth )
		) {
			return true;
		}

		return false;
	}

	void Start () {

	}
	
	void Update () {

	}
}
