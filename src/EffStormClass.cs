/*
 * Places a tornado six units above the target's block, shifted half a block width along x, and
 * after a short delay deals one burst of damage to a two-column strip on that row. The strip
 * extends toward the caster's walking direction. SetParent mirrors the sprite for rightward
 * walkers and supplies the caster whose mode and direction _Proc reads, so it must be called
 * before the burst. Facilities are included only when the caster is in Player mode.
 */
using UnityEngine;


/**
 * ストームクラス
 * 
 * 竜巻なのです..
 */
public class EffStormClass : EffectBaseClass
{
	private EffectManager		m_pEffectManager;								///< エフェクトマネージャーへのポインタ
    private CharaBaseClass      m_pParentChara;                                 ///< 親へのポインタ
    private ModelBase           m_pTargetModelBase;                             ///< 対象へのポインタ
	
	/// <summary>
	/// The target's block at InitAttack; the damage strip is anchored here.
	/// </summary>
	private FacilityBlockPos    m_vBlockPos;                                    ///< ブロック位置
	private Vector3				m_vPos;											///< 座標
	
	int							m_iHitFrame;									///< 攻撃開始フレーム

	public EffStormClass()
	{
		
	}
	
	/**
	 * 攻撃用の初期化処理
	 * @param	obj	座標決めに使うモデルベースへのポインタ
	 */
	public override void  InitAttack(MonoBehaviour obj)
	{
        m_pEffectManager = (EffectManager)GameObject.Find("EffectManagerObj").GetComponent("EffectManager");
        m_pTargetModelBase = (ModelBase)obj;

        m_pTargetModelBase.CulcBlockPos( out m_vBlockPos );


        m_vPos = MapManager.Instance.GetBlockPoint2WorldPos(m_vBlockPos);
        m_vPos.x += MapManager.Instance.GetBlockWidth() * 0.5f;
        m_vPos.y += 6f;
        m_vPos.z = 1.0f;

		SetPosition( m_vPos );
        // With the post-decrement in _Proc, the burst fires on the 11th call.
        m_iHitFrame = 10;
	
	}
	
	/**
	 * 親のポインタ設定
	 * @param	obj	親のゲームオブジェクトへへのポインタ
	 */
	public override void  SetParent(MonoBehaviour obj)
	{
        m_pParentChara = (CharaBaseClass)obj;

        // A positive walk x turns the object 180° about Y; zero or negative leaves its rotation
        // unchanged.
        if( m_pParentChara.GetWalkVector().x > 0 ){
            transform.localRotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);
        }
	}

	/**
	 * 実処理
	 */
	protected override void _Proc()
	{
		// 攻撃判定
        if(m_iHitFrame-- <= 0)
        {
            int iNum;

            CharaBaseClass pChara = null;
            FacilityBaseClass pFacility = null;
            FacilityBlockPos vBlock;
            int iMinX, iMaxX;

            MapManager pMapManager = MapManager.Instance;
            CharacterManager pCharaManager = CharacterManager.Instance;



            // The default strip runs to the right: block x=7 covers 7 and 8, and walking left
            // covers 6 and 7. A walk x of exactly 0 keeps the rightward strip.
            iMinX = m_vBlockPos.x;
            iMaxX = m_vBlockPos.x + 1;

            if( m_pParentChara.GetWalkVector().x < 0.0f ){
                iMinX = m_vBlockPos.x - 1;
                iMaxX = m_vBlockPos.x;
            }

            // 伯爵
            if (CharacterMode.Player == m_pParentChara.GetCharacterMode())
            {
                // Every facility of the Full check type is scanned; dead ones, other rows and
                // columns outside the strip are skipped.
                iNum = pMapManager.GetFacilityNum(FacilityTypeForCheck.Full);
                
                for (int i = 0 ; i < iNum ; i++)
                {
                    pFacility = pMapManager.GetFacilityItem(FacilityTypeForCheck.Full, i);
                    vBlock = pFacility.GetBlockPos();

                    if( pFacility.IsDead() ) continue;
                    if( m_vBlockPos.y != vBlock.y) continue;
                    if( iMinX > vBlock.x || vBlock.x > iMaxX ) continue;

                    pFacility.AddDamage(m_iAddDamage, true, null);
                    m_pEffectManager.CreateEffect(EffectType.DamageObject, pFacility.GetPosition(), true, false, string.Empty);
                    pFacility.GetResource(m_iAddDamage);
                }
            }


            //人にあたった場合
            iNum = pCharaManager.GetCharaCount(CharacterType.CHR_NONE);
            for (int i = 0; i < iNum; i++)
            {
                // Skips the caster, dead characters, characters of the caster's mode, airborne
                // ones and anything outside the strip's row and columns.
                pChara = pCharaManager.GetChara(CharacterType.CHR_NONE, i);
                pChara.CulcBlockPos(out vBlock);

                if (m_pParentChara == pChara) continue;
                if (pChara.IsDead()) continue;
                if ( m_pParentChara.GetCharacterMode() == pChara.GetCharacterMode() ) continue;
                if (!pChara.IsOnGround()) continue;
                // Y座標が違ったら飛ばす
                if (m_vBlockPos.y != vBlock.y) continue;
                // X座標の範囲内か
                if (iMinX > vBlock.x || vBlock.x > iMaxX ) continue;

                pChara.AddDamage(m_iAddDamage, true, null);
                m_pEffectManager.CreateEffect(EffectType.DamageObject, pChara.GetPosition(), true, false, string.Empty);
            }

			SoundManager.Instance.PlaySE(SE_LIST.ACTION_HERO_A);

            // Pushes the counter far out of reach, so the burst does not repeat in practice.
            m_iHitFrame = int.MaxValue;
        }
        
	}
}
