/*
 * Throws a nut in a straight line from its spawn point toward a point three units above a
 * character, turning the sprite to face its travel. On the computed arrival frame it spawns an
 * enlarged burst effect there, damages only that character and requests destruction. InitAttack
 * fixes the direction and the arrival frame; _Proc is the per-frame step.
 */
using UnityEngine;

public class EffTreeNutsClass : EffectBaseClass
{
	
    private MapManager m_pMapMng = null;
    private CharacterManager m_pCharaMng = null;
    private EffectManager m_pEffMng = null;
    private CharaBaseClass m_pCharaBaseClass = null;

    private Vector3				m_vStartPos;													///< 開始位置
	private Vector3				m_vEndPos;														///< 終了位置	
	private Vector3				m_vNormal = new Vector3();										///< エフェクト法線ベクトル
    /// <summary>
    /// Position from the previous call, used to derive the travel angle.
    /// </summary>
    private Vector3 m_vPos;

    private int m_iFrame = 0;                                                    ///< カウンタ
    private int m_iHitFrame = 0;
    private float m_fBallLength = 0.0f;

	public EffTreeNutsClass()
	{
		
	}
	
	
    public override void  InitAttack(MonoBehaviour obj)
	{
        m_pMapMng = MapManager.Instance;
        m_pCharaMng = CharacterManager.Instance;
        m_pEffMng = EffectManager.Instance;
        m_pCharaBaseClass = (CharaBaseClass)obj;

        m_vStartPos = m_vPos = GetPosition();
        m_vEndPos = m_pCharaBaseClass.GetPosition();
        m_vEndPos.y += 3f;

        float fAngle = Mathf.Atan2(m_vEndPos.y - m_vStartPos.y, m_vEndPos.x - m_vStartPos.x);
        m_vNormal.y = Mathf.Sin(fAngle);
        m_vNormal.x = Mathf.Cos(fAngle);

        float fDiffX = Mathf.Abs(m_vEndPos.x - m_vStartPos.x);
        float fDiffY = Mathf.Abs(m_vEndPos.y - m_vStartPos.y);

        m_fBallLength = ( fDiffX * fDiffX ) + ( fDiffY * fDiffY );
        m_fBallLength = Mathf.Sqrt( m_fBallLength );

        // Truncated toward zero: a length of 12 at speed 0.5 gives 24.
        m_iHitFrame = (int)(m_fBallLength / m_fSpeed);

      fAngle = 0.0f;
        m_iFrame = 0;
	}

	/**
	 * 実処理
	 */
	protected override void  _Proc()
	{
        Vector3 vPos = GetPosition();
        vPos += m_vNormal * m_fSpeed;
        SetPosition( vPos );

        float fAngle = Mathf.Atan2(vPos.y - m_vPos.y, vPos.x - m_vPos.x);
        // Converts radians to degrees and adds 180. The direction is constant, so after the first
        // call the rotation stays the same.
        float fSpin = fAngle * 57.29578f + 180.0f;
        SetRotation( new Vector3( 0.0f, 0.0f, fSpin ) );
        m_vPos = vPos;

        // Exact equality with a post-increment fires only once, on the call where the old counter
        // equals the hit frame: the 25th call for 24.
        if( m_iFrame++ == m_iHitFrame )
        {
            m_bForceDestroy = true;
            CharaBaseClass pChara;
            FacilityBlockPos vBlock;
            m_pMapMng.GetWorldPos2BlockPoint( m_vEndPos, false, Vector3.zero, out vBlock );
            vBlock.y--;
            EffectBaseClass pBaseClass = m_pEffMng.CreateEffect( EffectType.ThreeNutsEx, m_vEndPos, true, false, string.Empty );
            pBaseClass.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);

            // Damages the original target directly, wherever it now stands; there is no area test.
            m_pCharaBaseClass.AddDamage( m_iAddDamage, true, null );
			SoundManager.Instance.PlaySE(SE_LIST.EFFECT_SHELL);
        }
	}
}
