/*
 * Fires a mortar shell on a gravity arc at a character's spot. InitAttack records the target's
 * position and block, counts the flight frames with GetHitFrame, and sets a horizontal speed that
 * covers the distance in exactly that many frames. Each _Proc call applies gravity and moves the
 * shell. When the counter reaches the precomputed count, living, grounded characters of another
 * mode inside CheckPos's three-column strip take damage. Smoke and a sound then play at the target
 * block and destruction is requested. The landing moment comes only from the counter, not from the
 * shell's actual height.
 */
using UnityEngine;

public class EffMortarBomClass : EffectBaseClass
{
	private	MapManager			m_pMapManager;												///< 地面管理クラスへのポインタ
	private EffectManager		m_pEffectManager;											///< エフェクトマネージャーへのポインタ

	private CharacterManager	m_pCharacterManager;										///< キャラマネージャーへのポインタ
	private int					m_iFrame;													///< 発射してからのフレーム
	/// <summary>
	/// Precomputed by GetHitFrame; _Proc triggers the blast when m_iFrame reaches it.
	/// </summary>
	private int					m_iHitFrame;												///< 着弾するまでのフレーム

	private float				m_fSpeedX;													///< X軸速度
	private float				m_fSpeedY;													///< Y軸速度
	private float				m_fGravity;													///< 重力
    private FacilityBlockPos    m_vFacilityBlockPos;
    /// <summary>
    /// The target's block at launch; the blast is centred here even if the target moves.
    /// </summary>
    private FacilityBlockPos	m_vHitBlockPos;												///< 落ちてくる場所
	/// <summary>
	/// Only its y is read, as the height the shell must fall below in GetHitFrame.
	/// </summary>
	private Vector3				m_vHitPos;													///< 落ちていく高さ
	public EffMortarBomClass()
	{

	}


	public override void  InitAttack(MonoBehaviour obj)
	{
		m_pMapManager = MapManager.Instance;
		m_pEffectManager = EffectManager.Instance;
		m_pCharacterManager = CharacterManager.Instance;

		CharaBaseClass pChara = (CharaBaseClass)obj;
		m_vHitPos = pChara.GetPosition();
        m_vHitBlockPos                      = pChara.GetBlockPos();
        m_pMapManager.GetWorldPos2BlockPoint(GetPosition(),
                                  false,
                                  Vector3.zero,
                                  out m_vFacilityBlockPos  );

		// Must be set before GetHitFrame, which reads speed, gravity and m_vHitPos.
		m_fSpeedY		= 4.5f;
        m_fGravity      = 0.3f;
        m_iHitFrame     = GetHitFrame();

        // GetHitFrame returns at least 1 here because its rise loop runs once with speed 4.5.
        // Example: a 62-unit gap over about 31 frames gives about 2 units per frame.
        m_fSpeedX       = (pChara.GetPosition().x - GetPosition().x) / m_iHitFrame;
	}


	/**
	 * 親のポインタ設定
	 * @param	obj	親のゲームオブジェクトへへのポインタ
	 */
	public override void  SetParent(MonoBehaviour obj)
	{
	}


	/**
	 * 実処理
	 */
	protected override void  _Proc()
	{
		// Gravity is subtracted before moving, so the first step rises 4.2, not 4.5.
		m_fSpeedY -= m_fGravity;

		Vector3 vPos = GetPosition();
		vPos.x += m_fSpeedX;
		vPos.y += m_fSpeedY;
		SetPosition(vPos );

		m_iFrame ++;
		if( m_iHitFrame <= m_iFrame )
		{
			int iNum = m_pCharacterManager.GetCharaCount( CharacterType.CHR_NONE );

            CharaBaseClass pChara;
            EffectBaseClass pEffectBaseClass;
            FacilityBlockPos vFacilityBlockPos;
            for (int i = 0; i < iNum; i++)
            {
                pChara = m_pCharacterManager.GetChara(CharacterType.CHR_NONE, i);
                vFacilityBlockPos = pChara.GetBlockPos();

                if (pChara.IsDead())
                {
                    continue;
                }
                if (!pChara.IsOnGround())
                {
                    continue;
                }

                if (!CheckPos(vFacilityBlockPos))
                {
                    continue;
                }

                // m_eCharaMode comes from the base class; characters sharing it are spared.
                if (m_eCharaMode == pChara.GetCharacterMode())
                {
                    continue;
                }

                pChara.AddDamage(m_iAddDamage, true, null);

            }//end for

            // Smoke is placed at the world position of the target block at depth 1, whether or not
            // anyone was hit.
            vPos = m_pMapManager.GetBlockPoint2WorldPos(m_vHitBlockPos.x, m_vHitBlockPos.y);
            vPos.z = 1.0f;
            pEffectBaseClass = m_pEffectManager.CreateEffect(EffectType.CannonSmoke, vPos, true, false, string.Empty);

			SoundManager.Instance.PlaySE(SE_LIST.EFFECT_SHELL);
			m_bForceDestroy = true;
		}
	}

	/**
	 * ヒットするフレーム数を返す
	 * @return	ヒットするフレーム
	 */
	public int GetHitFrame()
	{
		// The rise loop adds gravity to the step until it reaches the launch speed: 0.3 per frame
		// to 4.5 takes about 15 frames and climbs about 36 units. fHeight accumulates the altitude
		// reached.
		int			iFrame				= 0;				//飛んでいるフレーム
		float		fMove				= 0.0f;				//現在の移動量
		float		fHeight				= GetPosition().y;	//高さ
		
		
		//飛んでいるフレーム数を数える
		while( fMove < m_fSpeedY )
		{
			iFrame ++;
			fMove		+= m_fGravity;
			fHeight		+= fMove;
		}


		//落ちて来るフレーム数を数える
		fMove	= 0;
		
		// The fall loop builds a downward step by gravity until the height drops below the
		// target's y. From the same height as the target that takes about 16 more frames, about 31
		// in total.
		while( m_vHitPos.y <= fHeight )
		{
			iFrame ++;
			
			fMove -= m_fGravity;
			fHeight	+= fMove;
			
		}
		
		return iFrame;
	}
    
	/**
	 * ギョソンの座標に爆弾があるか判別する
	 * @param	vBlockPos	検査対象
	 * @return	true	爆発範囲内	false	範囲外
	 */
	public bool CheckPos( FacilityBlockPos vBlockPos )
	{
		// A hit needs the same row and a column from one left to one right of the hit block: hit
		// x=5 accepts 4, 5 and 6.
		if( m_vHitBlockPos.y != vBlockPos.y )
		{
			return false;
		}

		

		int			iX;
		FacilityBlockPos	vCheckBlockPos;
		int iX1         = m_vHitBlockPos.x - 1;
		int iXNum       = 2 + 1;
		
		for( int x = 0; x < iXNum; x ++ )
		{
			iX				= iX1 + x;
			vCheckBlockPos	= new FacilityBlockPos( iX, m_vHitBlockPos.y );   
			
			if( vCheckBlockPos == vBlockPos )
			{
				return true;
			}
		}
		
		return false;
	}
	// Use this for initialization
	void Start () {
	
	}
	

	// Update is called once per frame
	void Update () {
	
	}
}
