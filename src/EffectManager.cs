/*
 * Creates and tracks effects by type. CreateEffect resolves an EffectType to a prefab path and a
 * component class name, clones an inactive pooled template when one matches, starts the effect and
 * keeps monitored effects in m_pEffList. UpdateEffect calls Process on each monitored effect once
 * per call. Releases requested through ReleaseEffect are queued in m_pEraseList and applied by
 * _RemoveCheck before and after that loop. The manager object persists across scene loads, and the
 * parameterless ReleaseEffect tears down active, queued and pooled effects together.
 */
using UnityEngine;
using System.Collections.Generic;


public class EffectManager : MonoBehaviour
{
	protected static EffectManager instance;
	/// <summary>
	/// Finds the scene's EffectManager on first use and caches it; if none exists, it logs an error
	/// and returns null.
	/// </summary>
	public static EffectManager Instance
	{
		get
		{
			if(instance == null)
			{
				instance = (EffectManager)FindObjectOfType(typeof(EffectManager));
				if (instance == null)
				{
					DebugLog.LogError("EffectManager Instance Error");
				}
			}
			return instance;
		}
	}	

	void Awake()
	{
		//同シーンに同じゲームオブジェクトは生成させない
		GameObject[] obj = GameObject.FindGameObjectsWithTag ("EffectManager");
		// A second object tagged EffectManager destroys itself, so only the first one survives and
		// is kept across scene loads.
		if (obj.Length > 1) {
			Destroy (gameObject);
		} else {
			DontDestroyOnLoad (gameObject);
		}
		
		// Destroy takes effect only at the end of the frame, so even a duplicate still builds its
		// lists here.
		m_pEffPoolList = new List<EffectPoolInfo>();
		m_pEffList = new List<EffectBaseClass> ();
		m_pEraseList = new List<EffectBaseClass> ();
	}

	/// <summary>
	/// Returns an existing nearby effect of the same type instead of making a new one, or else
	/// builds one from the pool or the prefab. bNoMonitor skips both the nearby check and
	/// registration, so such effects are never processed by UpdateEffect. sAddPath is spliced into
	/// the prefab path for the variant types.
	/// </summary>
	public EffectBaseClass CreateEffect(EffectType eType , Vector3 pos , bool bAutoDestroy = true , bool bNoMonitor = false, string sAddPath = "")
	{
		GameObject pEffPrefab;
		EffectBaseClass pEffBaseClass;
		string sLoadPath = string.Empty;
		string sClass = string.Empty;


		if(!bNoMonitor)
		{
			for(int i = 0; i < m_pEffList.Count; i++)
			{
				pEffBaseClass = (EffectBaseClass)m_pEffList[i];
	
				if(pEffBaseClass.GetEffectType() == eType)
				{
					float fOffX,fOffY;
					Vector3 vPos = pEffBaseClass.GetPosition();
					
					fOffX = Mathf.Abs(pos.x - vPos.x);
					fOffY = Mathf.Abs(pos.y - vPos.y);
					// A squared distance under 4 means closer than 2 units. An effect at (0,0)
					// absorbs a request at (1,1), since 1+1 is 2, but not one at (2,0), where the
					// value is exactly 4.
					if(fOffX*fOffX+fOffY*fOffY < 2*2)
					{
						return pEffBaseClass;
					}
				}
			}
		}
		// Each case sets the prefab path to load and the name of the component class to add when
		// the prefab has no EffectBaseClass. The name is resolved by AddComponent at runtime.
		switch(eType)
		{
			case EffectType.Break:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/ef_break_object 1";
				sClass = "EffectBaseClass";
				break;
			}
			case EffectType.Bom:
			{
				sLoadPath = "prefab/Effect/bom";
				sClass = "EffBomClass";
				break;
			}
			case EffectType.CannonSmoke:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/ef_atk_cannon";
				sClass = "EffectBaseClass";
				break;
			}
			// Smoke and DamageObject share one prefab, but the pool key includes the type, so each
			// keeps its own template.
			case EffectType.Smoke:
			case EffectType.DamageObject:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/ef_damage_object";
				sClass = "EffectBaseClass";
	
				break;
			}
			case EffectType.DamageUnit:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/ef_damage_unit";
				sClass = "EffectBaseClass";
				break;
			}
			case EffectType.Arrow:
			{
				sLoadPath = "prefab/Effect/arrow";
				sClass = "EffArrowClass";
				break;
			}
			case EffectType.FireArrow:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/ef_atk_bow_01";
				sClass = "EffectBaseClass";
				break;
			}
			case EffectType.DarkArrow:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/ef_atk_bow_02";
				sClass = "EffectBaseClass";
				break;
			}
			case EffectType.Cannonball:
			{
				sLoadPath = "prefab/Effect/cannonball";
				sClass = "EffCannonballClass";
				break;
			}
			case EffectType.CupidArrow:
			{
				sLoadPath = "prefab/Effect/cupidArrow";
				sClass = "EffCupidArrowClass";
				break;
			}
			case EffectType.HeartBom:
			{
				// The variant text goes between the prefix and the A suffix; HeartBomExplostion
				// builds its path the same way with B.
				sLoadPath = "design/effect/xxxeffect/Prefabs/ef_atk_succubus_"+sAddPath+"A";
				sClass = "EffHeartBomClass";
				break;
			}
			case EffectType.HeartBomExplostion:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/ef_atk_succubus_"+sAddPath+"B";
				sClass = "EffectBaseClass";
				break;
			}
			case EffectType.Storm:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/ef_atk_leviathan";
				sClass = "EffStormClass";
				break;
			}
			case EffectType.MagicShooter:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/ef_atk_magic_04B";
				sClass = "EffMagicShooterClass";
				break;
			}
			case EffectType.MortarBom:
			{
				sLoadPath = "prefab/Effect/IronBall";
				sClass = "EffMortarBomClass";

				break;
			}

			
			case EffectType.GetMana:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/ef_get_mana";
				sClass = "EffectBaseClass";
				break;
			}

			case EffectType.GetGold:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/ef_get_money";
				sClass = "EffectBaseClass";
				break;
			}
			
			case EffectType.GetResource:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/ef_get_brave";
				sClass = "EffectBaseClass";
				break;
			}
			case EffectType.GetCrystal:
			{
				// GetCrystal and GetGarnestone load the same prefab, and the pool still holds one
				// template per type.
				sLoadPath = "design/effect/xxxeffect/Prefabs/ef_get_crystal_02";
				sClass = "EffectBaseClass";
				break;
			}
			case EffectType.Heal:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/ef_heal";
				sClass = "EffectBaseClass";
				break;
			}
			case EffectType.Recovery:
			{
				// Unlike Heal, Recovery appends sAddPath directly after the base name with no
				// separator.
				sLoadPath = "design/effect/xxxeffect/Prefabs/ef_heal"+sAddPath;
				sClass = "EffHealClass";
				break;
			}

			case EffectType.MagicThunderBall:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/ef_atk_magic_"+sAddPath+"B";
				sClass = "EffMgcThunder00";
				break;
			}

			case EffectType.MagicThunder00:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/ef_atk_magic_"+sAddPath;
				sClass = "EffectBaseClass";
				break;
			}
			
			case EffectType.BreakStage:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/ef_break_stage";
				sClass = "EffectBaseClass";
				break;
			}
			
			case EffectType.GetGarnestone:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/ef_get_crystal_02";
				sClass = "EffectBaseClass";
				break;
			}

			case EffectType.GetBravequoise:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/ef_get_brave";
				sClass = "EffectBaseClass";
				break;
			}
			case EffectType.HeroAura:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/ef_hero_aura";
				sClass = "EffectBaseClass";
				break;
			}
			case EffectType.BreakRush01:
			{
				sLoadPath = "prefab/Effect/BreakRush001";
				sClass = "EffBreakRushClass";
				break;
			}
			case EffectType.BreakRush02:
			{
				sLoadPath = "prefab/Effect/BreakRush002";
				sClass = "EffBreakRushClass";
				break;
			}

			case EffectType.FctStun:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/ef_paralysis_02";
				sClass = "EffectBaseClass";
				break;
			}
			case EffectType.Muzzle:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/ef_atk_muzzle";
				sClass = "EffectBaseClass";
				break;
			}
			case EffectType.MagicSquare:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/ef_magic_start_01";
				sClass = "EffectBaseClass";
				break;
			}
			case EffectType.MagicExplosion:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/ef_magic_explosion_01";
				sClass = "EffectBaseClass";
				break;
			}

			case EffectType.MagicExplosionCenter:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/ef_magic_explosion_03";
				sClass = "EffectBaseClass";
				break;
			}

			case EffectType.MagicRolling:
			{
				sLoadPath = "prefab/Effect/mgc_rolling_"+sAddPath;
				sClass = "EffMagicRollingClass";
				break;
			}

			case EffectType.MagicTyphoon:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/ef_magic_typhoon_01";
				sClass = "EffectBaseClass";
				break;
			}

			case EffectType.MagicClockUp:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/ef_magic_clockUP_01";
				sClass = "EffectBaseClass";
				break;
			}

			case EffectType.MagicFever01:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/ef_magic_pachi_01";
				sClass = "EffectBaseClass";
				break;
			}

			case EffectType.MagicFever02:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/ef_magic_pachi_02";
				sClass = "EffectBaseClass";
				break;
			}
			case EffectType.MagicFresh:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/ef_magic_FreshFlash_01";
				sClass = "EffectBaseClass";
				break;
			}
			
			case EffectType.Portal_01:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/ef_portal_01";
				sClass = "EffectBaseClass";
				break;
			}
			case EffectType.Portal_02:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/ef_portal_02";
				sClass = "EffectBaseClass";
				break;
			}

			case EffectType.Upgrade:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/ef_heal";
				sClass = "EffectBaseClass";
				break;
			}

			case EffectType.SkillSquare:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/ef_hero_skill_01";
				sClass = "EffectBaseClass";
				break;
			}
			case EffectType.SkillSonic:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/hero/ef_skill_01";
				sClass = "EffectBaseClass";
				break;
			}
			case EffectType.SkillHeal:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/hero/ef_skill_02_heal";
				sClass = "EffectBaseClass";
				break;
			}
			case EffectType.SkillProce:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/hero/ef_skill_03_explosion";
				sClass = "EffectBaseClass";
				break;
			}
			case EffectType.SkillUniverse:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/ef_magic_explosion_01";
				sClass = "EffectBaseClass";
				break;
			}
			
			case EffectType.SkillStorm:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/hero/ef_skill_02_tornado";
				sClass = "EffectBaseClass";
				break;
			}
			
			case EffectType.SkillMeteo:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/hero/ef_skill_meteo";
				sClass = "EffectBaseClass";
				break;
			}
			
			case EffectType.SkillCascade:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/hero/ef_skill_07_tornado";
				sClass = "EffectBaseClass";
				break;
			}
			
			case EffectType.SkillGrand:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/hero/ef_skill_09_thunder";
				sClass = "EffectBaseClass";
				break;
			}
			
			case EffectType.SkillWindBom:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/hero/ef_skill_08_hart_bomb";
				sClass = "EffectBaseClass";
				break;
			}
			
			case EffectType.SkillWind:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/hero/ef_skill_05_heart";
				sClass = "EffectBaseClass";
				break;
			}
			
			case EffectType.SkillDead:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/hero/ef_skill_10_laser";
				sClass = "EffectBaseClass";
				break;
			}
			
			case EffectType.Skill_Range:
			{
				// Skill_Range and the two AttackHatk types pick their variant by appending
				// sAddPath after an underscore.
				sLoadPath = "design/effect/xxxeffect/Prefabs/hero/ef_hero_range_"+sAddPath;
				sClass = "EffectBaseClass";
				break;
			}
			case EffectType.AttackHatk01:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/ef_hatk_01_"+sAddPath;
				sClass = "EffectBaseClass";
				break;
			}
			case EffectType.AttackHatk02:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/ef_hatk_02_"+sAddPath;
				sClass = "EffectBaseClass";
				break;
			}
			case EffectType.AttackStormG:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/ef_atk_carbuncle_01";
				sClass = "EffectBaseClass";
				break;
			}
			case EffectType.AttackStormB:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/hero/ef_skill_tornado_01";
				sClass = "EffectBaseClass";
				break;
			}	
			case EffectType.AttackFlame:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/ef_atk_reddragon_01";
				sClass = "EffectBaseClass";
				break;
			}	
			case EffectType.AttackThunder:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/ef_atk_thunder";
				sClass = "EffAttackThunder";
				break;
			}
			
			case EffectType.MetalCage:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/ef_hero_sealed";
				sClass = "EffectBaseClass";
				break;
			}	
			case EffectType.ThreeNuts:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/ef_atk_S_torrent_01A";
				sClass = "EffTreeNutsClass";
				break;
			}						
			case EffectType.ThreeNutsEx:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/ef_atk_S_torrent_01B";
				sClass = "EffectBaseClass";
				break;
			}
			
			
			
			
			case EffectType.Training:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/ef_obj_labo_01";
				sClass = "EffectBaseClass";
				break;
			}
			case EffectType.MagicLabo:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/ef_obj_magicLabo_01";
				sClass = "EffectBaseClass";
				break;
			}
			
			case EffectType.HeroBase:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/ef_portal_04";
				sClass = "EffectBaseClass";
				break;
			}
			
			
			case EffectType.HeroWaitTime:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/ef_z";
				sClass = "EffectBaseClass";
				break;
			}
			
			case EffectType.FacilityBoost:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/ef_obj_manapump_01";
				sClass = "EffectBaseClass";
				break;
			}
			
			
			case EffectType.BreakDownBG_02:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/ef_BK_01";
				sClass = "EffectBaseClass";
				break;
			}
			
			case EffectType.BreakDownBG_03:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/ef_BK_02";
				sClass = "EffectBaseClass";
				break;
			}
			
			case EffectType.BreakDownBG_Front:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/ef_BK_front";
				sClass = "EffectBaseClass";
				break;
			}
			case EffectType.ResultFever:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/ef_result_01";
				sClass = "EffectBaseClass";
				break;
			}
			case EffectType.SlimeBreak:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/ef_break_slime";
				sClass = "EffectBaseClass";
				break;
			}
			case EffectType.RedSlimeBreak:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/ef_break_redslime";
				sClass = "EffectBaseClass";
				break;
			}
			case EffectType.GoldSlimeBreak:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/ef_break_slime_gold";
				sClass = "EffectBaseClass";
				break;
			}

			case EffectType.UpgradeComp:
			{
				sLoadPath = "design/effect/xxxeffect/Prefabs/ef_obj_rank_UP";
				sClass = "EffectBaseClass";
				break;
			}

		}

		// The pool lookup needs both the type and the exact path, so variants built from different
		// sAddPath values get separate templates.
		pEffBaseClass = _GetEffectBaseClass(eType,sLoadPath);
		
		if(pEffBaseClass == null)
		{
			// On a pool miss the prefab is loaded and instantiated. This first instance is used
			// directly, while a separate clone becomes the pooled template.
			pEffPrefab = (GameObject)Instantiate(GlobalVariable.ResourceLoad(sLoadPath));
			pEffBaseClass = pEffPrefab.GetComponent<EffectBaseClass>();
			if(pEffBaseClass == null)
			{
				// Prefabs without an EffectBaseClass get one added by the class name chosen in the
				// switch.
				pEffBaseClass =(EffectBaseClass)pEffPrefab.AddComponent(sClass);
			}
			pEffBaseClass.SetPath(sLoadPath);
			_AddEffectPoolList(eType,pEffBaseClass);
		}
		// Pooled and fresh instances go through the same setup: Initialize with the type, the
		// auto-destroy flag, the position, then Play.
		pEffBaseClass.Initialize(eType);
		pEffBaseClass.SetAutoDestroy(bAutoDestroy);
		pEffBaseClass.SetPosition(pos);

		pEffBaseClass.Play();
		
		if(!bNoMonitor)
		{
			// Only monitored effects join m_pEffList, which both the nearby check and UpdateEffect
			// read.
			m_pEffList.Add(pEffBaseClass);
		}

		return pEffBaseClass;
	}


	public void UpdateEffect()
	{
		// Applying queued removals first stops effects released since the last call from being
		// processed again; the second pass drops those released during this loop.
		_RemoveCheck();
		for(int i = 0; i < m_pEffList.Count; i++)
		{
			EffectBaseClass pEffBaseClass = (EffectBaseClass)m_pEffList[i];
			// A destroyed Unity object compares equal to null. Its slot is removed and the loop
			// stops, leaving the rest of the list for the next call.
			if(pEffBaseClass == null)
			{
				m_pEffList.RemoveAt(i);
				break;
			}
			pEffBaseClass.Process();
		}		
		_RemoveCheck();

	}

	/// <summary>
	/// With bFource, the effect leaves m_pEffList at once, and an entry that is not found is
	/// ignored. Otherwise it is queued for the next _RemoveCheck, which keeps the list unchanged
	/// while UpdateEffect walks it. Neither branch destroys the GameObject.
	/// </summary>
	public void ReleaseEffect(EffectBaseClass baseClass , bool bFource = false)
	{
		if(bFource)
		{
			int index;
			index = m_pEffList.IndexOf(baseClass);
			if(index >= 0)
				m_pEffList.RemoveAt(index);
		}
		else
		{
			m_pEraseList.Add(baseClass);
		}
	}

	/// <summary>
	/// 強制破棄
	/// </summary>
	public void ReleaseEffect()
	{
		// Destroys the GameObjects of active and queued effects, skipping null entries, then those
		// of the pooled templates, and empties all three lists.
		int i;
		for(i = 0; i < m_pEffList.Count;i++)
		{
			if(m_pEffList[i] != null)
				Destroy(((EffectBaseClass)m_pEffList[i]).gameObject);
		}
		m_pEffList.Clear();
		for(i = 0; i < m_pEraseList.Count;i++)
		{
			if(m_pEraseList[i] != null)
				Destroy(((EffectBaseClass)m_pEraseList[i]).gameObject);
		}
		m_pEraseList.Clear();
		for(i = 0; i < m_pEffPoolList.Count;i++)
		{
			Destroy(((EffectPoolInfo)m_pEffPoolList[i]).GetEffectClass().gameObject);
		}
		m_pEffPoolList.Clear();

	}

	private void _RemoveCheck()
	{
		if(m_pEraseList.Count > 0)
		{ 
			for(int i = 0; i < m_pEraseList.Count; i++)
			{
				EffectBaseClass baseClass = (EffectBaseClass)m_pEraseList[i];
				// List.Remove drops only the first match and ignores entries already gone, so an
				// entry that was queued twice or already removed changes nothing further.
				m_pEffList.Remove(baseClass);
			}
			m_pEraseList.Clear();
		}
	}
	
	/// <summary>
	/// Finds the first pool entry with the same type and path and returns an active clone of its
	/// template. It returns null when nothing matches, which makes CreateEffect load the prefab.
	/// </summary>
	private EffectBaseClass _GetEffectBaseClass(EffectType eEffType , string sPath)
	{
		EffectBaseClass pEffBaseClass = null;
		for(int i = 0; i < m_pEffPoolList.Count; i++)
		{
			if(((EffectPoolInfo)m_pEffPoolList[i]).GetEffectType() == eEffType &&
			   ((EffectPoolInfo)m_pEffPoolList[i]).GetEffectClass().GetPath() == sPath)
			{
				// The template itself stays inactive in the pool; only the clone is handed out.
				pEffBaseClass = (EffectBaseClass)Instantiate(((EffectPoolInfo)m_pEffPoolList[i]).GetEffectClass());
				break;
			}
		}
		if(pEffBaseClass != null)
		{
			pEffBaseClass.gameObject.SetActive(true);
		}
		return pEffBaseClass;
	}
	
	private void _AddEffectPoolList(EffectType eEffType , EffectBaseClass pBaseClass)
	{
		// Builds the template as a clone that is initialized and stopped, then parented under the
		// manager so it persists with it across scene loads, and deactivated so it neither shows
		// nor runs.
		EffectBaseClass pEffBaseClass = (EffectBaseClass)Instantiate(pBaseClass);
		pEffBaseClass.Initialize(eEffType);
		pEffBaseClass.Stop();
		pEffBaseClass.transform.parent = this.transform;
		pEffBaseClass.gameObject.SetActive(false);
		// The path is copied onto the clone so that _GetEffectBaseClass can match it later.
		pEffBaseClass.SetPath(pBaseClass.GetPath());

		EffectPoolInfo info = new EffectPoolInfo(eEffType , pEffBaseClass);
		m_pEffPoolList.Add(info);
	}
	
	private List<EffectPoolInfo> m_pEffPoolList;			// プールのリスト
	private List<EffectBaseClass> m_pEffList;				// エフェクトのリスト
	private List<EffectBaseClass> m_pEraseList;				// 削除するエフェクトのリスト
}
