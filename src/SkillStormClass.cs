/*
 * Sweeps an attack along the caster's row, one column per Process call, from column 0 up to the
 * map's width in blocks. Each call damages enemy characters and facilities in the current column.
 * The first call also starts a storm effect that is kept. That effect is force-destroyed, and the
 * skill ends, only after every column has been hit and m_iFrame has climbed past 150; m_iFrame
 * restarts from 0 after each hit. EffectCreate places a rotated pair of storm effects at every
 * third column.
 */
using UnityEngine;

/// <summary>
/// skill Storm
/// </summary>
public class SkillStormClass : SkillBaseClass {

	private MapManager		m_pMapManager;
	private CharaBaseClass	m_pCharaBaseClass;
	private CharacterManager	m_pCharacterManager;
	private EffectBaseClass	m_pEffect;
	private SkillInfo			m_pSkillInfo;
	private SkillLevelItem		m_pSkillLevelItem;

	/// <summary>
	/// m_iFrame is reset to 0 after each hit and incremented at the start of each call, so a value
	/// of 1 means a hit on every call.
	/// </summary>
	private int				m_iHitFrame		= 1;
	private int				m_iFrame;
	/// <summary>
	/// The next column to hit, which is also the number of columns already hit.
	/// </summary>
	private int				m_iCount;
	private int				m_iWidthMax;
	private bool			m_bEffect;

	public override void InitSkill( MonoBehaviour obj ) {
		m_pMapManager = MapManager.Instance;
		m_pCharaBaseClass = (CharaBaseClass)obj;
		m_pCharacterManager = CharacterManager.Instance;

		m_pSkillInfo = SkillManager.Instance.GetSkillInfo( SkillType.Storm );
		m_pSkillLevelItem = m_pSkillInfo.GetSkillLevelItem( GetSkillLevel() );
		SetAttackPoint( m_pSkillLevelItem.GetPower() );
		m_iWidthMax = m_pMapManager.GetWorldBlockWidthNum();

		// スキル範囲エフェクト生成
		Vector3 vPosWorld = m_pMapManager.GetBlockPoint2WorldPos( m_sBlockPos );
		vPosWorld.y += 5f;
		EffectManager.Instance.CreateEffect( EffectType.Skill_Range, 
			vPosWorld,
			true, false, "02"
		);
	}

	public override void Process() {

		m_iFrame++;

		if( !m_bEffect ) {
			m_bEffect = true;

			Vector3 vPosWorld = m_pMapManager.GetBlockPoint2WorldPos( m_sBlockPos );
			vPosWorld.y += 5f;
			m_pEffect = EffectManager.Instance.CreateEffect( EffectType.SkillStorm, 
				vPosWorld,
				false
			);

			// サウンド再生
			SoundManager.Instance.PlaySE( SE_LIST.EFFECT_SKILL_W, false );

		} else {
			// Example: on a map 20 blocks wide, columns 0 to 19 are hit on calls 1 to 20, and the
			// skill ends on call 171, when m_iFrame first exceeds 150 after the last reset. A
			// width of 0 gives no hits and ends on call 151.
			if( (150 < m_iFrame ) && (m_iWidthMax <= m_iCount ) ) {
				m_pEffect.SetForceDestroy( true );
				m_bSkillEnd = true;
			}
		}

		// フレームがたったら
		if( m_iHitFrame <= m_iFrame && m_iCount < m_iWidthMax ) {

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

				// 外にいるキャラは除外
				if( GetBlockPos().y != vCharaBlockPos.y ) { continue; }
				// The row comes from GetBlockPos and the column from m_iCount, so a target is hit
				// only when the sweep reaches its cell.
				if( vCharaBlockPos.x != m_iCount ) { continue; }

				// 同じ座標にいたらダメージ
				pChara.AddDamage( GetAttackPoint(), true, null );
			}

			// 施設のダメージ
			FacilityBaseClass pFacility;
			iCount = m_pMapManager.GetFacilityCount( FacilityType.None );
			for( int i = 0; i < iCount; i++ ){
				pFacility = m_pMapManager.GetFacilityData( i );
				vCharaBlockPos = pFacility.GetBlockPos();
				if( pFacility.IsDead() ) { continue; }
				if( GetBlockPos().y != vCharaBlockPos.y ) { continue; }

				// 使用者と同じ勢力のキャラは除外
				if( pFacility.GetCharacterMode() == GetHeroMode() ) { continue; }

				// 外にいるキャラは除外
				if( vCharaBlockPos.x != m_iCount ) { continue; }
				if( pFacility.GetFacilityType() == FacilityType.FacilityStart || pFacility.GetFacilityType() == FacilityType.StaircaseR ) { continue; }

				// 座標が同じなら当たる
				pFacility.AddDamage( GetAttackPoint(), true, null );
				pFacility.GetResource( GetAttackPoint() );
			}

			m_iCount++;
			m_iFrame = 0;
		}

		_Update();
	}

	/// <summary>
	/// 当たるエフェクトの生成
	/// </summary>
	public void EffectCreate( int iBlockX, int iBlockY ) {

		// 左詰めにしか攻撃は当たらない
		if( (iBlockX-1) % 3 == 0 ) {

			// Only columns 1, 4, 7 and so on produce effects. Each one spawns two storm effects 4
			// units left and right of the block centre, 2 units up, rotated -90 degrees about z.
			Vector3[] vSkillPos = new Vector3[2];// 座標用

			// 発生座標のセット
			Vector3 vTmp		= m_pMapManager.GetBlockPoint2WorldPos( new FacilityBlockPos( iBlockX, iBlockY ) );
			float iPosWorldX	= vTmp.x - 4f;
			float iPosWorldY	= vTmp.y + 2;// 見た目の問題の補正
			vSkillPos[0] = new Vector3( iPosWorldX, iPosWorldY );
			iPosWorldX	= vTmp.x + 4f;
			iPosWorldY	= vTmp.y + 2;
			vSkillPos[1] = new Vector3( iPosWorldX, iPosWorldY );

			// エフェクト生成
			for( int i = 0; i < 2; i++ ){
				EffectBaseClass pEffect = EffectManager.Instance.CreateEffect( EffectType.SkillStorm, vSkillPos[i], true );
				// 回転のセット
				pEffect.SetRotation( new Vector3( 0, 0, -90 ) );
			}
		}
	}

	void Start () {

	}
	
	void Update () {

	}
}
