/*
 * Strikes the block that a target model stands on after a fixed delay. InitAttack snaps the effect
 * to the horizontal center of that block, and SetParent must also have been called because _Proc
 * reads the attacker. On the eleventh _Proc call, a player attacker damages living facilities in
 * that exact block. Any attacker also damages every living, grounded character of a different mode
 * anywhere in that block row.
 */
using UnityEngine;

public class EffAttackThunder : EffectBaseClass
{
	public override void InitAttack(MonoBehaviour obj)
	{
		m_pEffectManager = GameObject.Find("EffectManagerObj").GetComponent("EffectManager") as EffectManager;

		m_pTargetModelBase = (ModelBase)obj;
		m_pTargetModelBase.CulcBlockPos(out m_vBlockPos);
		m_vPos = MapManager.Instance.GetBlockPoint2WorldPos(m_vBlockPos);
		
		// Adding half a block width to the block's world point centers the strike horizontally.
		m_vPos.x += MapManager.Instance.GetBlockWidth()*0.5f;

		m_vPos.z = 1.0f;
		SetPosition(m_vPos);

		m_iHitFrame = 10;
	}


	public override void SetParent(MonoBehaviour obj)
	{
		//	攻撃者
		m_pParentChara = (CharaBaseClass)obj;
	}

	protected override void _Proc()
	{
		// Post-decrement from 10 fires on the eleventh call, when the counter reads 0.
		if(m_iHitFrame-- <= 0)
		{
			int charaNum;

			MapManager mapMgr = MapManager.Instance;
			CharacterManager charaMgr = CharacterManager.Instance;
			CharaBaseClass pBaseChara;
			if( m_pParentChara.GetCharacterMode() == CharacterMode.Player )
			{
				charaNum = mapMgr.GetFacilityNum(FacilityTypeForCheck.All);
				for(int i = 0; i < charaNum;i++)
				{
					FacilityBaseClass facilityBase = mapMgr.GetFacilityItem(FacilityTypeForCheck.All,i);
					FacilityBlockPos fblockpos = facilityBase.GetBlockPos();
					
					if(facilityBase.IsDead())
						continue;
					
					if(m_vBlockPos != fblockpos)
						continue;

					facilityBase.AddDamage(m_iAddDamage,true);
					m_pEffectManager.CreateEffect(EffectType.DamageObject,facilityBase.GetPosition(),true);
					// Only facilities from the All list also receive GetResource with the damage
					// amount; walls get only damage and an effect.
					facilityBase.GetResource(m_iAddDamage);
				}			

				charaNum = mapMgr.GetFacilityNum(FacilityTypeForCheck.Wall);
				for(int i = 0; i < charaNum;i++)
				{
					FacilityBaseClass facilityBase = mapMgr.GetFacilityItem(FacilityTypeForCheck.Wall,i);
					FacilityBlockPos fblockpos = facilityBase.GetBlockPos();
					
					if(facilityBase.IsDead())
						continue;
					
					if(m_vBlockPos != fblockpos)
						continue;
					facilityBase.AddDamage(m_iAddDamage,true);
					m_pEffectManager.CreateEffect(EffectType.DamageObject,facilityBase.GetPosition(),true);
				}			
			}
			charaNum = charaMgr.GetCharaCount( CharacterType.CHR_NONE);
			for(int i = 0; i < charaNum; i++)
			{
				FacilityBlockPos fblockpos;
				pBaseChara = charaMgr.GetChara(CharacterType.CHR_NONE,i);
				
				pBaseChara.CulcBlockPos(out fblockpos);
				// Skips the attacker itself, dead characters, characters of the attacker's own
				// mode and characters not on the ground.
				if(m_pParentChara == pBaseChara)
					continue;

				if(pBaseChara.IsDead())
					continue;
				
				if(m_pParentChara.GetCharacterMode() == pBaseChara.GetCharacterMode())
					continue;

				//	飛び道具は当たらない
				if(!pBaseChara.IsOnGround())
					continue;

				// Characters are matched by row alone, so every column of the struck row is hit.
				if(m_vBlockPos.y != fblockpos.y)
					continue;

				pBaseChara.AddDamage(m_iAddDamage,true);
				m_pEffectManager.CreateEffect(EffectType.DamageObject,pBaseChara.GetPosition(),true);
			}
			
			// Setting the counter to int.MaxValue stops the strike from firing again.
			m_iHitFrame = int.MaxValue;
		}
	}

	void Start()
	{
	}

	void Update()
	{
	}

	protected EffectManager m_pEffectManager;
	protected CharaBaseClass  m_pParentChara;
	protected FacilityBlockPos m_vBlockPos;
	protected Vector3 m_vPos;
	protected int m_iHitFrame;
	protected ModelBase m_pTargetModelBase;
}
