/*
 * Drives a thunder spell: the bolt travels along a Bezier curve built from a point three units
 * above its spawn point, a raised control point and the target's position. It then spawns the
 * lightning effect and, a fixed delay later, damages everything in a two-column strip on the
 * target's row. InitAttack fixes the path, the travel time and the target block once. _Proc is the
 * per-frame step: it first moves along the curve, then after the hit frame runs the strike phase
 * and then the damage phase. SetParent must be called before the damage phase, which reads the
 * caster's mode and group mask.
 */
using UnityEngine;


public class EffMgcThunder00 : EffectBaseClass
{
    private CharaBaseClass m_pParentChara = null;
	private EffectManager m_pEffectManager = null;					///< エフェクトマネージャーへのポインタ

    /// <summary>
    /// Captured in InitAttack; later only its IsDead is checked, so its movement never redirects
    /// the bolt.
    /// </summary>
    private ModelBase           m_pTargetModelBase = null;                      ///< 対象へのポインタ
	private Bezier				m_pBezierClass;													///< ベジエ算出クラスのポインタ
    
    /// <summary>
    /// The target's block at InitAttack time; the damage strip is anchored here, not where the
    /// target stands when damage lands.
    /// </summary>
    private FacilityBlockPos    m_vBlockPos;
	
	private Vector3				m_vStartPos;													///< 開始位置
	private Vector3				m_vEndPos;														///< 終了位置	
	private Vector3				m_vNormal;														///< エフェクト法線ベクトル

	private	Vector3				m_vControlPos;													///< コントロールの位置
	/// <summary>
	/// XY distance from the raised start to the end; divided by m_fSpeed it gives the hit frame.
	/// </summary>
	private float				m_fLength;														///< 映像空間距離
	private float				m_fTime;														///< ベジェ用時間変数

	private int					m_iFrame = 0;													///< カウンタ
	private int                 m_iHitFrame = 0;                                                ///< 着弾処理を開始する時間
    private int                 m_iDamageFrame = 0;                                             ///< ダメージ処理の演出時間
    /// <summary>
    /// Set when the strike starts, or when the target is found dead, so the lightning effect and
    /// sound spawn at most once; it also gates the damage phase.
    /// </summary>
    private bool                m_bHitFlag = false;
    /// <summary>
    /// Extra path handed to CreateEffect when the lightning spawns; stays null unless AddEffPath is
    /// called before the hit frame.
    /// </summary>
    private string m_sAddEffPath = null;

	public EffMgcThunder00()
	{

	}


    /// <summary>
    /// obj must be a ModelBase, or the explicit cast throws. Example: spawn at (0,0) is raised to
    /// (0,3); with the target at (8,3) the length is 8, speed 0.5 gives hit frame 16, and the
    /// control point is (4,5).
    /// </summary>
    public override void  InitAttack(MonoBehaviour obj)
	{
        m_pEffectManager = (EffectManager)GameObject.Find("EffectManagerObj").GetComponent("EffectManager");
        m_pTargetModelBase = (ModelBase)obj;
        m_vStartPos = GetPosition();

        m_vEndPos = m_pTargetModelBase.GetPosition();
        m_pTargetModelBase.CulcBlockPos(out m_vBlockPos);

        // The raise happens before the position is written back, so the direction, the length and
        // the curve all start from the raised point.
        m_vStartPos.y += 3f;
        SetPosition( m_vStartPos );

        // Unit direction in the XY plane; _Proc uses it to push each curve point one speed step
        // ahead along the straight line.
        float fAngle = Mathf.Atan2(m_vEndPos.y - m_vStartPos.y, m_vEndPos.x - m_vStartPos.x);
        m_vNormal.y = Mathf.Sin(fAngle);
        m_vNormal.x = Mathf.Cos(fAngle);

        float fDiffX = Mathf.Abs(m_vEndPos.x - m_vStartPos.x);
        float fDiffY = Mathf.Abs(m_vEndPos.y - m_vStartPos.y);

        m_fLength = (fDiffX * fDiffX) + (fDiffY * fDiffY);
        m_fLength = Mathf.Sqrt(m_fLength);

		m_vControlPos	= GetControlPos();

        m_pBezierClass = new Bezier(m_vStartPos, m_vControlPos, m_vEndPos);
		// Truncated toward zero; length 8 at speed 0.5 gives 16, but length 7.9 gives 15.
		m_iHitFrame		= ( int )(  m_fLength	/	m_fSpeed			);
        m_iDamageFrame  = 10;
		m_fTime			= 0.0f;

		m_iFrame		= 0;


        m_bHitFlag  = false;
	}


    public void AddEffPath( string sAddEffPath )
    {
        m_sAddEffPath = sAddEffPath;
    }

	/**
	 * 親のポインタ設定
	 * @param	obj	親のゲームオブジェクトへへのポインタ
	 */
	public override void  SetParent(MonoBehaviour obj)
	{
        m_pParentChara = (CharaBaseClass)obj;
	}


	/**
	 * 実処理
	 */
	protected override void _Proc()
	{
        Vector3 vPos = GetPosition();
        // Post-increment compares the old counter. With hit frame 16, the strike starts on the
        // call that moves the counter from 16 to 17.
        if ( m_iFrame++ >= m_iHitFrame )
        {
            //targetが死んでいたら攻撃しない
            if (m_pTargetModelBase.IsDead())
            {
                // With a dead target the flag is set first, so the lightning effect and sound
                // below are skipped and destruction is requested instead.
                m_bHitFlag = true;
                m_bForceDestroy = true;
            }

            if ( !m_bHitFlag )
            {
                m_bHitFlag = true;
                // Hides the bolt as the lightning effect takes over at the bolt's current
                // position.
                this.gameObject.SetActive( false );
                m_pEffectManager.CreateEffect( EffectType.MagicThunder00, vPos, true, false, m_sAddEffPath );
                SoundManager.Instance.PlaySE(SE_LIST.ACTION_CAST_B);
            }

            // Damage waits until the counter reaches hit frame plus damage frame; with 16 and 10
            // that is the call moving it from 25 to 26, nine calls after the strike.
            if (m_iFrame >= m_iHitFrame + m_iDamageFrame && m_bHitFlag)
            {
                FacilityBaseClass pFacility = null;
                CharaBaseClass pChara = null;
                FacilityBlockPos vBlockPos;

                MapManager      pMapManager = MapManager.Instance;
                CharacterManager pCharaManager  = CharacterManager.Instance;

                int iNum;

                // 伯爵
                if (CharacterMode.Player == m_pParentChara.GetCharacterMode())
                {
                    // Facilities are only scanned when the caster is in Player mode; every
                    // facility of the Full check type is tested.
                    iNum = pMapManager.GetFacilityNum(FacilityTypeForCheck.Full);
                    
                    for (int i = 0 ; i < iNum ; i++)
                    {
                        pFacility = pMapManager.GetFacilityItem(FacilityTypeForCheck.Full, i);
                        if( pFacility.IsDead() ) continue;
                        vBlockPos = pFacility.GetBlockPos();

                        if ( vBlockPos.y != m_vBlockPos.y) continue;

                        // The strip is the target column and the one to its right: a target at x=4
                        // hits x=4 and x=5 on the same row.
                        if (m_vBlockPos.x <= vBlockPos.x &&
                            vBlockPos.x <= m_vBlockPos.x + 1)
                        {
                            pFacility.AddDamage(m_iAddDamage, true, null);								
                            m_pEffectManager.CreateEffect(EffectType.DamageObject, vPos, true, false, string.Empty);
                            // After the damage, GetResource is called with the same amount as the
                            // damage.
                            pFacility.GetResource(m_iAddDamage);

                        }

                    }
                }

                
                //人にあたった場合
                iNum = pCharaManager.GetCharaCount(CharacterType.CHR_NONE);
                for (int i = 0; i < iNum; i++)
                {
                    // Every character of any type is tested. Dead, airborne and same-group
                    // characters, the caster itself, other rows and columns outside the strip are
                    // skipped in turn.
                    pChara = pCharaManager.GetChara(CharacterType.CHR_NONE, i);

                    if (pChara.IsDead())
                    {
                        continue;
                    }

                    pChara.CulcBlockPos(out vBlockPos);
                    if (!pChara.IsOnGround())
                    {
                        continue;
                    }

                    //同じ属性なら当たらない
                    if(pChara.GetGroupMask() == m_pParentChara.GetGroupMask() )
                    {
                        continue;
                    }

                    if (m_pParentChara == pChara)
                    {
                        continue;
                    }

                    if (vBlockPos.y != m_vBlockPos.y)
                    {
                        continue;
                    }


                    if (m_vBlockPos.x <= vBlockPos.x &&
                        vBlockPos.x <= m_vBlockPos.x + 1)
                    {
                        
                        pChara.AddDamage(m_iAddDamage, true, null);
                        m_pEffectManager.CreateEffect(EffectType.DamageObject, vPos, true, false, string.Empty);
                    }
                }


                // Destruction is requested after one damage pass, so damage lands only once.
                m_bForceDestroy = true;
            }
        }
        else
        {
            // ビームの位置を設定
            float fDiffX = Mathf.Abs(m_vEndPos.x - m_vStartPos.x);
            float fDiffY = Mathf.Abs(m_vEndPos.y - m_vStartPos.y);

            float fLength = (fDiffX * fDiffX) + (fDiffY * fDiffY);
            fLength = Mathf.Sqrt(fLength);

            // A step of speed over length lets t cover 0 to 1 in about m_iHitFrame calls: 0.5/8 =
            // 0.0625 reaches 1 after 16 calls. Past 1, t wraps to 0, which moves the bolt back to
            // its start.
            m_fTime += m_fSpeed / fLength;
            if (m_fTime > 1.0f)
            {
                m_fTime = 0.0f;
            }

            vPos = m_pBezierClass.GetPointAtTime(m_fTime);
            // Shifts the curve point one speed step along the straight start-to-end direction.
            vPos += m_vNormal * m_fSpeed;
            SetPosition(vPos);
        }

	}


	/**
	 * コントロールへの座標を取得する
	 * @return	位置
	 */
	Vector3 GetControlPos()
	{
		// The control point sits above the midpoint of start and end by a quarter of their
		// horizontal span: start (0,3) and end (8,3) give (4,5). Depth is copied from the start.
		Vector3 vPos		= new Vector3();
		Vector3 vHalfPos	= new Vector3();
		float	fWidth		= Mathf.Abs( m_vEndPos.x - m_vStartPos.x );
		vHalfPos.x			= m_vStartPos.x + ( m_vEndPos.x - m_vStartPos.x ) / 2;		
		vHalfPos.y			= m_vStartPos.y + ( m_vEndPos.y - m_vStartPos.y ) / 2;		
		float fLength		= fWidth / 4;
		
		
		vPos.x = vHalfPos.x;
		vPos.y = vHalfPos.y + fLength;
		
		vPos.z = m_vStartPos.z;

		return vPos;
	}



	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {
	}


}
