/*
 * Drops 15 meteors, one every two Process calls, on distinct random cells around the caster. Each
 * meteor strikes enemy characters and facilities standing exactly on its cell. InitSkill plans
 * every strike up front as a MeteoInfo holding a hit frame and a cell. Process advances each entry
 * by one frame, resolves those whose frame matches, and counts them in m_iEndCount. The skill ends
 * once all planned meteors have struck, which is on the 30th Process call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// メテオスキル
/// </summary>
public class SkillMeteoClass : SkillBaseClass {

	/// <summary>
	/// One planned strike. Its own counter advances once per Process call, and it hits only on the
	/// call where the counter equals the stored hit frame, so it fires exactly once.
	/// </summary>
	class MeteoInfo {
		private int						m_iFrame;
		private int						m_iHitFrame;
		private FacilityBlockPos	m_vBlockPos;

		public MeteoInfo() {}
		public void Initialize( int iFrame, FacilityBlockPos vPos ) {
			m_iHitFrame = iFrame;
			m_vBlockPos = vPos;
		}

		public void Update() {

			// This runs before IsHitFrame is read, so a hit frame of 2 fires on the second call.
			m_iFrame++;
		}

		public bool IsHitFrame() {
			return m_iHitFrame == m_iFrame;
		}

		public FacilityBlockPos GetHitBlockPos() {
			return m_vBlockPos;
		}
	}

	private int				m_iMeteoMax		= 15;

	private MapManager		m_pMapManager;
	private CharaBaseClass	m_pCharaBaseClass;
	private CharacterManager m_pCharacterManager;
	private FacilityBlockPos m_vSkillBloockPos;
	private List<MeteoInfo> m_pMeteoInfoList;

	private int	m_iEndCount	= 0;
	private bool m_bEffect = false;

	public override void InitSkill( MonoBehaviour obj ) {
		m_pMapManager = MapManager.Instance;
		m_pCharaBaseClass = (CharaBaseClass)obj;
		m_pCharacterManager = CharacterManager.Instance;
		m_vSkillBloockPos = m_pCharaBaseClass.GetBlockPos();

		m_pMeteoInfoList = new List<MeteoInfo>();

		// メテオセット
		MeteoInfo pInfo;
		for( int i = 0; i < m_iMeteoMax; ){
			FacilityBlockPos vPos = new FacilityBlockPos();
			// Hit frames are 2, 4, ..., 30. The index i advances only when a cell is accepted, so
			// retries keep the frames consecutive.
			int iFrame = ( i + 1 ) * 2;
			// 発動枠
			vPos.x = m_vSkillBloockPos.x - 6 + GlobalVariable.Instance.GetRandom( 0, ( 6 + 1 + 6 ) );
			vPos.y = m_vSkillBloockPos.y + GlobalVariable.Instance.GetRandom( 0, ( 0 + 1 + 2 ) );

			// 同じ落下場所がないか
			bool bFind = false;
			// Linear scan over the cells already accepted. A repeated cell sends the loop round
			// again without advancing i, so drawing continues until 15 distinct cells exist.
			for( int j = 0; j < m_pMeteoInfoList.Count; j++ ){
				if( m_pMeteoInfoList[j].GetHitBlockPos().x == vPos.x ) {
					if( m_pMeteoInfoList[j].GetHitBlockPos().y == vPos.y ) {
						bFind = true;
						break;
					}
				}
			}

			// もし被ったならもう一回
			if( bFind ) {
				continue;
			}


			pInfo = new MeteoInfo();
			pInfo.Initialize( iFrame, vPos );

			m_pMeteoInfoList.Add( pInfo );
			i++;
		}

		m_iEndCount = 0;
		m_bEffect = false;

		// スキル範囲エフェクト生成
		Vector3 vPosWorld = m_pMapManager.GetBlockPoint2WorldPos( new FacilityBlockPos( m_sBlockPos.x, m_sBlockPos.y + 1 ) );
		vPosWorld.y += 5f;
		EffectManager.Instance.CreateEffect( EffectType.Skill_Range, 
			vPosWorld,
			true, false, "06"
		);
	}

	public override void Process() {

		// スキルのエフェクトを召喚
		if( !m_bEffect ) {
			SetEffect();
		}

		// ダメージ判定位置にいたらダメージ
		int iCount;
		Vector3 vWorldPos;
		MeteoInfo pInfo;
		for( int i = 0; i < m_pMeteoInfoList.Count; i++ ){
			pInfo = m_pMeteoInfoList[i];
			pInfo.Update();
			if( pInfo.IsHitFrame() ) {

				// 攻撃力のセット
				SkillInfo pSkillInfo = SkillManager.Instance.GetSkillInfo( SkillType.Meteo );
				SkillLevelItem pSkillLevelItem = pSkillInfo.GetSkillLevelItem( GetSkillLevel() );
				SetAttackPoint( pSkillLevelItem.GetPower() );

				// ダメージ
				CharaBaseClass pChara;
				iCount = m_pCharacterManager.GetCharaCount( CharacterType.CHR_NONE );
				for( int j = 0; j < iCount; j++ ){
					pChara = m_pCharacterManager.GetChara( CharacterType.CHR_NONE, j );

					FacilityBlockPos vCharaBlockPos = pChara.GetBlockPos();
					if( pChara.IsDead() ) { continue; }

					// 使用者と同じ勢力のキャラは除外
					if( pChara.GetCharacterMode() == GetHeroMode() ) { continue; }

					// 外にいるキャラは除外
					if( !CheckPos( pInfo.GetHitBlockPos(), vCharaBlockPos ) ) { continue; }

					// 座標が同じなら当たる
					if( pChara == m_pCharaBaseClass ) { continue; }
					pChara.AddDamage( GetAttackPoint(), true, null );
				}

				// 施設のダメージ
				FacilityBaseClass pFacility;
				iCount = m_pMapManager.GetFacilityCount( FacilityType.None );
				for( int j = 0; j < iCount; j++ ){
					pFacility = m_pMapManager.GetFacilityData( j );
					FacilityBlockPos vCharaBlockPos = pFacility.GetBlockPos();
					if( pFacility.IsDead() ) { continue; }

					// 使用者と同じ勢力のキャラは除外
					if( pFacility.GetCharacterMode() == GetHeroMode() ) { continue; }

					// 外にいるキャラは除外
					if( !CheckPos( pInfo.GetHitBlockPos(), vCharaBlockPos ) ) { continue; }
					// The start facility and StaircaseR are never hit. Other enemy facilities on
					// the cell take damage (with false as the second argument, where characters
					// get true), and GetResource is called with the same power.
					if( pFacility.GetFacilityType() == FacilityType.FacilityStart || pFacility.GetFacilityType() == FacilityType.StaircaseR ) { continue; }

					// 座標が同じなら当たる
					pFacility.AddDamage( GetAttackPoint(), false, null );
					pFacility.GetResource( GetAttackPoint() );
				}

				// スキルエフェクト生成
				vWorldPos = m_pMapManager.GetBlockPoint2WorldPos( pInfo.GetHitBlockPos() );
				EffectManager.Instance.CreateEffect( EffectType.MagicExplosion, vWorldPos, true );
				m_iEndCount++;
			}
		}

		// Each entry increments m_iEndCount once, so the count reaches the list size on the last
		// strike.
		if( m_pMeteoInfoList.Count <= m_iEndCount ) {
			m_bSkillEnd = true;
		}

		_Update();
	}


	/// <summary>
	/// スキルエフェクト生成
	/// </summary>
	public void SetEffect() {

		// スキルエフェクト生成
		EffectManager.Instance.CreateEffect( EffectType.SkillMeteo, 
			GetPosition(),
			true
		);

		m_bEffect = true;

		// エフェクトに入る
		SoundManager.Instance.PlaySE( SE_LIST.EFFECT_SKILL_R_03, false );
	}

	public bool CheckPos( FacilityBlockPos skillPos, FacilityBlockPos charaPos ) {
		if( skillPos == charaPos ) return true;
		return false;
	}

	void Start () {

	}
	
	void Update () {

	}
}
