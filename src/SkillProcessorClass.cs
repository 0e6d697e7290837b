/*
 * Fires up to eight delayed blasts at fixed offsets around the caster's block. Each blast damages
 * enemy characters and facilities in a three-cell horizontal strip centred on it. InitSkill turns
 * the offset tables into EffectInfo entries, skips offsets that land above row 0, and gives the
 * inner four a trigger frame of 5 and the outer four a frame of 10. Process counts calls in
 * m_iFrame and fires each unfired entry whose frame has been reached. It marks and counts each
 * one, and ends the skill when the fired count equals the entry count.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class SkillProcessorClass : SkillBaseClass {

	/// <summary>
	/// One pending blast: its trigger frame, its target cell, and a fired flag that stops it from
	/// being resolved twice.
	/// </summary>
	class EffectInfo {
		private int				m_iEventFrame;	// 攻撃が当たるフレーム
		private bool			m_bEvent;		// このエフェクトが発動したか？
		private FacilityBlockPos	m_vBlockPos;

		public EffectInfo() {}
	
		public void Initialize( int iFrame, FacilityBlockPos vBlockPos ) {
			m_bEvent		= false;
			m_iEventFrame	= iFrame;
			m_vBlockPos		= vBlockPos;
		}

	public int GetEventFrame() {
		return m_iEventFrame;
	}

	public void SetEventFlag( bool bFlag ) {
		m_bEvent = bFlag;
	}
	public bool GetEventFlag() {
		return m_bEvent;
	}

		public FacilityBlockPos GetBlockPos() {
			return m_vBlockPos;
		}
	}

	private int				m_iEffectMax	= 8;

	private MapManager		m_pMapManager;
	private CharaBaseClass	m_pCharaBaseClass;
	private CharacterManager	m_pCharacterManager;
	private List<EffectInfo> m_pEffectList;

	private int				m_iFrame		= 0;
	/// <summary>
	/// Number of blasts fired so far. It is compared with the list size to end the skill.
	/// </summary>
	private int				m_iEventCount	= 0;

	private int[] m_iBlockX;
	private int[] m_iBlockY;

	public override void InitSkill( MonoBehaviour obj ) {
		m_pMapManager = MapManager.Instance;
		m_pCharaBaseClass = (CharaBaseClass)obj;
		m_pCharacterManager = CharacterManager.Instance;
		// The two arrays pair up by index: 0 to 3 are (±2, ±1) and 4 to 7 are (±5, ±2). They must
		// be set before the loop below reads them through GetEffectCreatePos.
		m_iBlockX = new int[]{  2,  2, -2, -2, 5, 5, -5, -5 };
		m_iBlockY = new int[]{  1, -1, -1,  1, 2,-2, -2,  2 };
		m_pEffectList = new List<EffectInfo>();

		// 攻撃のセット
		for( int i = 0; i < m_iEffectMax; i++ ){
			FacilityBlockPos vPos;
			// Example: a caster at (3, 0) loses indices 1, 2, 5 and 6 because their rows go
			// negative. That leaves blasts at (5, 1), (1, 1), (8, 2) and (-2, 2).
			if( !GetEffectCreatePos( i, out vPos ) ) { continue; }

			int iFrame = 0;
			switch( i ){

			case 0:
			case 1:
			case 2:
			case 3:
				iFrame = 5;
				break;

			case 4:
			case 5:
			case 6:
			case 7:
				iFrame = 10;
				break;
			}

			EffectInfo pInfo = new EffectInfo();
			pInfo.Initialize( iFrame, vPos );
			m_pEffectList.Add( pInfo );
		}

		// スキル範囲エフェクト生成
		Vector3 vPosWorld = m_pMapManager.GetBlockPoint2WorldPos( m_sBlockPos );
		vPosWorld.y += 5f;
		EffectManager.Instance.CreateEffect( EffectType.Skill_Range, 
			vPosWorld,
			true, false, "05"
		);
	}

	public override void Process() {
		m_iFrame++;

		// 生成した攻撃のフレーム数が経過したら発動
		for( int i = 0; i < m_pEffectList.Count; i++ ){
			EffectInfo pInfo = m_pEffectList[i];
			if( pInfo.GetEventFlag() ) { continue; }

			// The test uses <= rather than ==, so an entry still fires if the counter has passed
			// its frame. The flag check above keeps it from firing again.
			if( pInfo.GetEventFrame() <= m_iFrame ) {
				// 攻撃力のセット
				SkillInfo pSkillInfo = SkillManager.Instance.GetSkillInfo( SkillType.Grand );
				SkillLevelItem pSkillLevelItem = pSkillInfo.GetSkillLevelItem( GetSkillLevel() );
				// The power is taken from the Grand skill entry at each blast.
				SetAttackPoint( pSkillLevelItem.GetPower() );

				// キャラのダメージ
				CharaBaseClass pChara;
				int iCount = m_pCharacterManager.GetCharaCount( CharacterType.CHR_NONE );
				for( int j = 0; j < iCount; j++ ){
					pChara = m_pCharacterManager.GetChara( CharacterType.CHR_NONE, j );

					FacilityBlockPos vCharaBlockPos = pChara.GetBlockPos();
					if( pChara.IsDead() ) { continue; }
					if( pChara == m_pCharaBaseClass ) { continue; }

					// 使用者と同じ勢力のキャラは除外
					if( pChara.GetCharacterMode() == GetHeroMode() ) { continue; }

					// 外にいるキャラは除外
					if( !CheckPos(  pInfo.GetBlockPos(), vCharaBlockPos ) ) { continue; }

					// ダメージ処理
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
					if( !CheckPos(  pInfo.GetBlockPos(), vCharaBlockPos ) ) { continue; }
					if( pFacility.GetFacilityType() == FacilityType.FacilityStart || pFacility.GetFacilityType() == FacilityType.StaircaseR ) { continue; }

					// ダメージ処理
					pFacility.AddDamage( GetAttackPoint(), true, null );
					pFacility.GetResource( GetAttackPoint() );
				}

				pInfo.SetEventFlag( true );

				// スキルエフェクト生成
				Vector3 vWorldPos = m_pMapManager.GetBlockPoint2WorldPos( pInfo.GetBlockPos() );
				vWorldPos.y += 5f;
				EffectManager.Instance.CreateEffect( EffectType.SkillProce, vWorldPos, true );

				// エフェクトに入る
				SoundManager.Instance.PlaySE( SE_LIST.EFFECT_SKILL_R_02, false );

				m_iEventCount++;
			}
		}

		// 生成した攻撃が全部使われたら終了
		if( m_pEffectList.Count <= m_iEventCount ) {
			// If every offset was skipped, the list is empty and the skill ends on the first call.
			m_bSkillEnd = true;
		}

		_Update();
	}

	public bool GetEffectCreatePos( int iIndex, out FacilityBlockPos blockPos ) {
		blockPos = new FacilityBlockPos( 0, 0 );
		int iBlockX = GetBlockPos().x + m_iBlockX[iIndex];
		int iBlockY = GetBlockPos().y + m_iBlockY[iIndex];
		// Only the row is bounded here. Columns may fall outside the map, including negative
		// values.
		if( iBlockY < 0 ) return false;
		blockPos.x = iBlockX;
		blockPos.y = iBlockY;

		return true;
	}

	public bool CheckPos( FacilityBlockPos effBlockPos, FacilityBlockPos charaBlockPos ){
		int iBlockX;
		// Example: a blast at (5, 1) matches cells (4, 1), (5, 1) and (6, 1).
		int iLeft = effBlockPos.x - 1;
		for( int i = 0; i < 3; i++ ){
			iBlockX = iLeft + i;
			FacilityBlockPos vBlockPos = new FacilityBlockPos( iBlockX, effBlockPos.y );
			if( vBlockPos == charaBlockPos ) return true;
		}

		return false;
	}

	void Start () {

	}
	
	void Update () {

	}
}
