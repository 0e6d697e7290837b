/*
 * Moves an arrow in a straight line from its spawn point toward the vertical middle of a target
 * model and turns the sprite to match its heading. InitAttack must run first: it caches the effect
 * manager, the target, the start point and a fixed unit direction. Each _Proc call advances the
 * arrow and recomputes the hit frame from the target's current position. On the hit frame it runs
 * HitAttack against the arrow's last position and applies damage, then plays a damage effect and
 * sound only if the target's hit points changed.
 */
using UnityEngine;

public class EffArrowClass : EffectBaseClass
{
	public override void InitAttack(MonoBehaviour obj)
	{
		m_pEffMng = GameObject.Find("EffectManagerObj").GetComponent("EffectManager") as EffectManager;
		m_vStartPos = GetPosition();
		m_vPos = GetPosition();
		m_pModelBaseClass = (ModelBase)obj;
		m_vEndPos = m_pModelBaseClass.GetPosition();
		m_vModelSize = m_pModelBaseClass.GetModelSize();
		// Aims at half the model height above its position, so a model at y 2 with height 4 is
		// aimed at y 4.
		m_vEndPos.y += m_vModelSize.y/2;
		
		
		float fTan;
		// Atan2 of the offset gives the heading, and its cosine and sine form a unit vector, so
		// each step moves exactly m_fSpeed.
		fTan = Mathf.Atan2(m_vEndPos.y - m_vStartPos.y , m_vEndPos.x - m_vStartPos.x);
		m_vNormal.y = Mathf.Sin(fTan);
		m_vNormal.x = Mathf.Cos(fTan);
		
		float fOffX,fOffY;
		fOffX = Mathf.Abs(m_vEndPos.x - m_vStartPos.x);
		fOffY = Mathf.Abs(m_vEndPos.y - m_vStartPos.y);
		m_fArrowLength = (fOffX*fOffX)+(fOffY*fOffY);
		m_fArrowLength = Mathf.Sqrt(m_fArrowLength);
		// Frames until impact: a start of (0,0) and an aim of (3,4) give length 5, and with
		// m_fSpeed 0.5 the hit frame is 10.
		m_iHitFrame = (int)(m_fArrowLength/m_fSpeed);
		fTan = 0.0f;
		m_iFrame = 0;
	}
	
	protected override void _Proc()
	{
		Vector3 vPos;
		float fDeg,fTan;
		float fOffX,fOffY;
		Vector3 vEffPos,vModelPos;
		
		vModelPos = m_pModelBaseClass.GetPosition();
		fOffX = Mathf.Abs(vModelPos.x - m_vStartPos.x);
		
		vModelPos = m_pModelBaseClass.GetPosition();
		fOffY = Mathf.Abs(vModelPos.y+m_vModelSize.y/2 - m_vStartPos.y);
		m_fArrowLength = (fOffX*fOffX)+(fOffY*fOffY);
		m_fArrowLength = Mathf.Sqrt(m_fArrowLength);
		// The hit frame follows the target as it moves, while the direction stays as fixed in
		// InitAttack.
		m_iHitFrame = (int)(m_fArrowLength/m_fSpeed);
		
		vPos = GetPosition();
		vPos = vPos + (m_vNormal * m_fSpeed);
		SetPosition(vPos);
		fTan = Mathf.Atan2(vPos.y - m_vPos.y , vPos.x - m_vPos.x);
		fDeg = fTan*Mathf.Rad2Deg;
		// Heading in degrees plus 180, so travelling straight right gives a z rotation of 180.
		fDeg += 180;
		SetRotation(new Vector3(0.0f,0.0f,fDeg));
		m_vPos = vPos;


		

		// Post-increment means a hit frame of 10 first passes this check on the 11th call.
		if(m_iFrame++ >= m_iHitFrame)
		{
			EffectType eType = EffectType.DamageUnit;
			if(m_pModelBaseClass.GetObjType() == ObjType.Facility)
				eType = EffectType.DamageObject;
			
			vEffPos = m_pModelBaseClass.GetPosition();
			vEffPos.z = 1.0f;
			m_bForceDestroy = true;

			// Hit points are sampled before the attack so that the effect and sound play only when
			// damage actually changed them.
			int nowPoint = m_pModelBaseClass.GetHitPoint();
			if(HitAttack(m_pModelBaseClass))
			{
				m_pModelBaseClass.AddDamage(m_iAddDamage , true);
			}

			if(nowPoint != m_pModelBaseClass.GetHitPoint())
			{
				m_pEffMng.CreateEffect(eType,vEffPos, true);	
				SoundManager.Instance.PlaySE(SE_LIST.ACTION_ARCHER_B);
			}
		}
	}	
	
	/// <summary>
	/// Maps the arrow's position to a block and compares its row with the target's block row. It
	/// reports a hit when the rows match and either the columns match or the arrow's x is within
	/// 1.5 world units of the target's x.
	/// </summary>
	public bool HitAttack(ModelBase mChara)
	{
		//	ブロック座標
		FacilityBlockPos	clsHitPosChara;	//	キャラ
		FacilityBlockPos	clsHitPosAttackHit;	//	攻撃着弾位置
		Vector3 vBlockPointPos;	//	ブロック原点位置
		vBlockPointPos  = new Vector3();
		MapManager mapMgr = MapManager.Instance;
		clsHitPosChara = mChara.GetBlockPos();

		//			って事で着弾位置のブロックを保存
		mapMgr.GetWorldPos2BlockPoint( m_vPos , false, vBlockPointPos , out clsHitPosAttackHit );
		// The impact block is taken one row below the block that the arrow's position maps to.
		clsHitPosAttackHit.y -= 1;

		//	同じレイヤに攻撃が居たら
		if( clsHitPosAttackHit.y == clsHitPosChara.y )
		{
			//	さらに攻撃の着弾位置に坐標が合致していたら
			if( clsHitPosChara.x == clsHitPosAttackHit.x )
			{
				return true;	//	当たり
			}
			//	さらに攻撃の着弾位置+1マス以下の位置にキャラの左辺か
			else if(((mChara.GetPosition().x - 1.5f) <= m_vPos.x )
			/*	さらに攻撃の着弾位置-1マス以上の位置にキャラの右辺が	*/
			 && (m_vPos.x <= ( mChara.GetPosition().x + 1.5f )))
			{
				return true;	//	当たり
			}
		}	
		return false;	//	外れ
	}
	
	
	protected int m_iFrame;
	protected int m_iHitFrame;
	protected Vector3 m_vNormal;
	
	protected Vector3 m_vModelSize;
	protected Vector3 m_vStartPos;
	protected Vector3 m_vEndPos;
	protected Vector3 m_vPos;
	protected float m_fArrowLength;

	protected EffectManager m_pEffMng;
	protected ModelBase m_pModelBaseClass;
}
