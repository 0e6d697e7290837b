/*
 * Shows a range marker and a heal effect, then after a fixed countdown heals, in one burst, each
 * living, grounded character of the caster's faction other than the caster, and ends. No position
 * test is made, so distance does not matter. The heal power is read from the level data at the
 * moment of the burst.
 */
using UnityEngine;

public class SkillHealClass : SkillBaseClass {

	private ModelBase m_pModelBase;
	private CharaBaseClass m_pCharaBase;
	private EffectManager m_pEffectManager;
	private EffectBaseClass m_pEffectBaseClass;
	private Vector3 m_vSetPos;
	private FacilityBlockPos m_vSetBlockPos;

	private int m_iFrame;

	/// <summary>
	/// スキル初期化
	/// </summary>
	public override void InitSkill( MonoBehaviour obj ) {
		m_pModelBase = (ModelBase)obj;
		m_pCharaBase = (CharaBaseClass)obj;
		m_pEffectManager = (EffectManager)GameObject.Find( "EffectManagerObj" ).GetComponent( "EffectManager" );
		m_pEffectBaseClass = null;

		m_vSetPos = GetPosition();
		m_vSetBlockPos = m_sBlockPos;
		// Countdown in Process calls. The post-decrement test sees the values 30 down to 0, so the
		// heal fires on the 31st call.
		m_iFrame = 30;

		// スキル範囲エフェクト生成
		EffectManager.Instance.CreateEffect( EffectType.Skill_Range, 
			MapManager.Instance.GetBlockPoint2WorldPos( m_sBlockPos ),
			true, false, "04"
		);
	}

	public override void Process() {

		UpdateEffect();

		// The m_bSkillEnd guard limits the burst to one firing, even if Process is called again
		// after the end flag is set.
		if( m_iFrame-- <= 0 && !m_bSkillEnd ) {

			CharaBaseClass pChara;
			CharacterManager pCharaManager = CharacterManager.Instance;
			
			SkillInfo pSkillInfo = SkillManager.Instance.GetSkillInfo( SkillType.Heal );
			SkillLevelItem pSkillLevelItem = pSkillInfo.GetSkillLevelItem( GetSkillLevel() );
			SetAttackPoint( pSkillLevelItem.GetPower() );

			// キャラの回復
			int iCount = pCharaManager.GetCharaCount( CharacterType.CHR_NONE );
			for( int iCharaCount = 0; iCharaCount < iCount; iCharaCount++ ){
				pChara = pCharaManager.GetChara( CharacterType.CHR_NONE, iCharaCount );

				if( pChara.IsDead() ) { continue; }

				if( pChara.IsDead() ) { continue; }
				if( pChara == m_pCharaBase ) { continue; }
				if( !pChara.IsOnGround() ) { continue; }

				// 使用者と同じ勢力じゃないなら次
				if( pChara.GetCharacterMode() != GetHeroMode() ) { continue; }

				// キャラを回復
				pChara.RecoveryHitPoint( GetAttackPoint() );
				m_pEffectManager.CreateEffect( EffectType.Heal, pChara.GetPosition(), true);
			}

			m_bSkillEnd = true;
		}

		_Update();
	}

	/// <summary>
	/// スキルエフェクト
	/// </summary>
	public void UpdateEffect() {
		// The returned effect is stored, so this null check skips creating the effect and playing
		// the sound on later calls.
		if( m_pEffectBaseClass == null ) {
			m_pEffectBaseClass = m_pEffectManager.CreateEffect( EffectType.SkillHeal,  
				GetPosition(),
				true
			);
			// サウンド再生
			SoundManager.Instance.PlaySE( SE_LIST.EFFECT_SKILL_H, false );
		}
	}

	void Start () {

	}
	
	void Update () {

	}
}
