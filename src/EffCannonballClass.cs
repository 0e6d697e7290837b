/*
 * Flies a cannonball in a straight line toward a character. On the hit frame it puts smoke on the
 * struck block and damages nearby grounded characters. InitAttack fixes the start, end and unit
 * direction and derives the hit frame from distance over m_fSpeed; _Proc advances and rotates the
 * ball on each call. The landing point stays where the character was at InitAttack, even if that
 * character later moves.
 */
using UnityEngine;

public class EffCannonballClass : EffectBaseClass
{
	public override void InitAttack(MonoBehaviour obj)
	{
		m_pMapMng = MapManager.Instance;
		m_pCharaMng = CharacterManager.Instance;
		m_pEffMng = EffectManager.Instance;
		m_pCharaBaseClass = (CharaBaseClass)obj;
		m_vStartPos = GetPosition();
		m_vPos = GetPosition();
		m_vEndPos = m_pCharaBaseClass.GetPosition();
		
		
		float fTan;
		fTan = Mathf.Atan2(m_vEndPos.y - m_vStartPos.y , m_vEndPos.x - m_vStartPos.x);
		m_vNormal.y = Mathf.Sin(fTan);
		m_vNormal.x = Mathf.Cos(fTan);
		
		float fOffX,fOffY;
		fOffX = Mathf.Abs(m_vEndPos.x - m_vStartPos.x);
		fOffY = Mathf.Abs(m_vEndPos.y - m_vStartPos.y);
		m_fBallLength = (fOffX*fOffX)+(fOffY*fOffY);
		m_fBallLength = Mathf.Sqrt(m_fBallLength);
		// For example, a 6-unit flight at m_fSpeed 0.5 gives a hit frame of 12, which is reached
		// on the 13th _Proc call.
		m_iHitFrame = (int)(m_fBallLength/m_fSpeed);
		fTan = 0.0f;
		m_iFrame = 0;
	}
	
	protected override void _Proc()
	{
		int i,num;
		Vector3 vPos;
		float fDeg,fTan;
		
		
		
		vPos = GetPosition();
		vPos = vPos + (m_vNormal * m_fSpeed);
		SetPosition(vPos);
		fTan = Mathf.Atan2(vPos.y - m_vPos.y , vPos.x - m_vPos.x);
		fDeg = fTan*Mathf.Rad2Deg;
		fDeg += 180;
		SetRotation(new Vector3(0.0f,0.0f,fDeg));
		m_vPos = vPos;
		
		if(m_iFrame++ >= m_iHitFrame)
		{
			m_bForceDestroy = true;
			CharaBaseClass pBaseChara;
			int charaNum;
			FacilityBlockPos hitPos,charaPos;
			m_pMapMng.GetWorldPos2BlockPoint(m_vEndPos,false,new Vector3(),out hitPos);
			// The landing block is taken one row lower, and that row is used both for the smoke
			// and for the character search.
			hitPos.y --;
			vPos = m_pMapMng.GetBlockPoint2WorldPos(hitPos.x,hitPos.y);
			vPos.z = 1.0f;
			EffectBaseClass effBase;
			effBase = m_pEffMng.CreateEffect(EffectType.CannonSmoke,vPos,true);
			charaNum = m_pCharaMng.GetCharaCount(CharacterType.CHR_NONE);
			for(i = 0; i < charaNum; i++)
			{
				pBaseChara = m_pCharaMng.GetChara(CharacterType.CHR_NONE,i);
				if(pBaseChara.IsDead())
					continue;
				pBaseChara.CulcBlockPos(out charaPos);
				if(charaPos.y != hitPos.y)
					continue;
				if(!pBaseChara.IsOnGround())
					continue;
				// Characters whose mode equals m_eCharaMode are never damaged.
				if(m_eCharaMode == pBaseChara.GetCharacterMode())
					continue;
				// Covers three columns centered on the hit column, so a hit x of 5 damages columns
				// 4, 5 and 6.
				if((hitPos.x-1 <= charaPos.x) && (charaPos.x <= (hitPos.x-1)+3))
				{
					pBaseChara.AddDamage(m_iAddDamage,true);
				}
			}

			SoundManager.Instance.PlaySE(SE_LIST.EFFECT_SHELL);
		}
	}
	
	protected int m_iFrame;
	protected int m_iHitFrame;
	protected float m_fBallLength;
	protected Vector3 m_vNormal;
	
	protected Vector3 m_vStartPos;
	protected Vector3 m_vEndPos;
	protected Vector3 m_vPos;

	protected MapManager m_pMapMng;
	protected CharacterManager m_pCharaMng;
	protected EffectManager m_pEffMng;
	protected CharaBaseClass m_pCharaBaseClass;
}
