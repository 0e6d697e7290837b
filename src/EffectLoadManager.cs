/*
 * Builds a set of Resources paths for the effect and UI prefabs a scene needs, then loads each one
 * through ResourcesLoadManager so later requests hit its cache. Either FirstLoadInit or
 * BattleLoadInit runs first: each clears the set and refills it, and then ResourcesLoad runs as a
 * coroutine over the result. BattleLoadInit walks the player's employed units, the player's magic,
 * the enemy's camp units and the enemy's heroes. It turns each character or magic type into paths
 * through SetCharaEfPath or SetMagicEfPath, which in turn build the strings with GetEffectPath.
 * Because the store is a HashSet, a path requested by several units or spells is loaded once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EffectLoadManager : MonoBehaviour 
{
	/// <summary>
	/// Paths waiting to be loaded; the set drops repeats, so a Wizard and a MasterMaho both adding
	/// MagicThunderBall "01" leave a single ef_atk_magic_01B entry.
	/// </summary>
	private HashSet<string> m_HsLoadPath = new HashSet<string>();
	protected static EffectLoadManager instance;

	public static EffectLoadManager Instance
	{
		get
		{
			// The first access searches the loaded scenes for an EffectLoadManager and caches it;
			// if none is found it logs an error and still returns null, so callers receive null.
			if(instance == null)
			{
				instance = (EffectLoadManager)FindObjectOfType(typeof(EffectLoadManager));
				if(instance == null)
				{
                    Debug.LogError("EffectLoadManager Instance Error");
				}
			}

			return instance;
		}
	}

	void Awake()
	{
        GameObject obj = GameObject.Find("EffectLoadManagerObj");
        // The component's own GameObject is kept across scene loads only when an object named
        // EffectLoadManagerObj is found at Awake; otherwise it is unloaded with its scene.
        if (obj != null)
        {
			DontDestroyOnLoad(gameObject);
		}
	}

	/// <summary>
	/// Unity also calls a MonoBehaviour method named Reset in the editor when the component is
	/// added or reset, so this clear runs there as well as from the two Init methods.
	/// </summary>
	private void Reset()
	{
		m_HsLoadPath.Clear();
	}

	public void FirstLoadInit()
	{
		// Clearing first makes the set hold only this list, dropping any battle paths left from an
		// earlier BattleLoadInit.
		Reset();

		// These literal paths bypass GetEffectPath and are loaded as written.
		m_HsLoadPath.Add("Prefab/UI/TransitionIn3");
		m_HsLoadPath.Add("Prefab/UI/TransitionWait2");
		m_HsLoadPath.Add("Prefab/UI/TransitionOut2");
		m_HsLoadPath.Add("Prefab/UI/DialogBox");
		m_HsLoadPath.Add("Prefab/UI/LaboAdvancedMenu");
	}

	public void BattleLoadInit()
	{
        // GlobalVariable, UnitManager and CharacterManager must already have instances, and
        // GetEnemyInfo must return data whose pEmployUnit and pUnit lists exist, since they are
        // read with no null check.
        GlobalVariable saveManager = GlobalVariable.Instance;
		UnitManager unitManager = UnitManager.Instance;
		PlayerSaveData pEnemy = saveManager.GetEnemyInfo();

		// Collects enemy units (merged camp units plus heroes) whose effects are added after the
		// player's own units and magic.
		List<UnitInfo> campList = new List<UnitInfo>();
		
		Reset();

		// ユニット
		for (int i = 0; i < unitManager.GetEmployUnitNum(); i++)
		{
			UnitInfo unitInfo = unitManager.GetEmployUnit(i);

			// Only employed units with a capacity above zero contribute paths; one at zero or
			// below is skipped entirely.
			if (unitInfo.GetCapacityNum() <= 0)
			{
				continue;
			}

			int iCharaLevel = CharacterManager.Instance.GetUnitLevel(unitInfo.GetCharacterType());
			if (unitInfo.IsRental())
			{ // レンタルだったらレンタル専用レベルが取れないので自分のレベルを入れる
				iCharaLevel = unitInfo.GetLevel();
			}
			CharacterType charaType = unitInfo.GetCharacterType();
			// The level only changes the result for Archer, Succubus and MasterMaho, whose cases
			// add extra paths above fixed thresholds.
			SetCharaEfPath(m_HsLoadPath, charaType, iCharaLevel);
		}

		// マジック
		for (int i = 0; i < saveManager.GetMagicDataNum(); ++i)
		{
			MagicInfo magicInfo = saveManager.GetMagicData(i);
			// Magic with a capacity of zero or less adds no paths, matching the unit rule above.
			if (magicInfo.GetCapacityNum() <= 0)
			{
				continue;
			}

			MagicType magicType = magicInfo.GetMagicType();
			SetMagicEfPath(m_HsLoadPath, magicType);
		}


		// 敵がキャンプ配置していたキャラはキャンプにいる
		for (int i = 0; i < pEnemy.pEmployUnit.Count; i++)
		{
			// Becomes false when a camp entry of the same character type already exists in
			// campList, so that entry is extended instead of a new one created.
			bool bAdd = true;
			EmploymentUnitInfo pUnitInfo = pEnemy.pEmployUnit[i];

			// Null slots in the enemy's employ list are skipped; only entries that are in camp go
			// on.
			if (pUnitInfo == null)
			{
				continue;
			}

			if (pUnitInfo.IsCamp())
			{
				// Each character type appears at most once in campList while this loop runs, so
				// the search changes at most one entry even without a break.
				for (int j = 0; j < campList.Count; j++)
				{
					if (campList[j].GetCharacterType() == pUnitInfo.GetCharacterType())
					{
						bAdd = false;
						// For example, three camp entries of one type produce one UnitInfo from
						// Initialize and then two AddCapacityNum(1) calls on it; for paths, only
						// the type matters.
						campList[j].AddCapacityNum(1);
					}
				}

				if (bAdd)
				{
					UnitInfo unitInfo = new UnitInfo();
					unitInfo.Initialize(pUnitInfo.GetCharacterType(), 1, 0, false);
					campList.Add(unitInfo);
				}
			}
		}

		// 敵が持ってる英雄がいたらそのまま配置する
		for (int i = 0; i < pEnemy.pUnit.Count; i++)
		{
			// Hero entries are added as they are, so a hero type that also sits in camp appears
			// twice in campList; the HashSet keeps its paths once.
			UnitInfo unitInfo = pEnemy.pUnit[i];

			if (CharacterManager.Instance.IsHeroType(unitInfo.GetCharacterType()))
			{
				campList.Add(unitInfo);
			}
		}

		for (int i = 0; i < campList.Count; i++)
		{
			UnitInfo unitInfo = campList[i];

			// Enemy units take their level from GetEnemyUnitLevel, never from the rental or
			// own-level rule used for the player.
			int iCharaLevel = CharacterManager.Instance.GetEnemyUnitLevel(unitInfo.GetCharacterType());

			CharacterType charaType = unitInfo.GetCharacterType();
			SetCharaEfPath(m_HsLoadPath, charaType, iCharaLevel);
		}

	}

	/// <summary>
	/// Iterates the live HashSet, so an Init call made while this coroutine is suspended changes
	/// the set and makes the next step throw InvalidOperationException.
	/// </summary>
	public IEnumerator ResourcesLoad()
	{
		foreach (string path in m_HsLoadPath)
		{
			// The returned object is not kept here; the call fills ResourcesLoadManager's cache,
			// so later Load calls for this path return the stored object.
			Object obj = ResourcesLoadManager.Load(path);

			// Yields once per path, so a coroutine runner spreads the loads over frames; the five
			// paths from FirstLoadInit take five steps.
			yield return true;
		}
	}

	/// <summary>
	/// Adds to hs the effect paths used by one character type; Golem, Dragonar and any type without
	/// a case add nothing, and the default level of 0 skips every level-gated path.
	/// </summary>
	void SetCharaEfPath(HashSet<string> hs, CharacterType type, int level=0)
    {
        switch (type)
        {
            //ナイト
            case CharacterType.PC_KNIGHT:
                // Knight needs both sides of its attack: "L" and "R" give ef_hatk_01_L and
                // ef_hatk_01_R.
                hs.Add(GetEffectPath(EffectType.AttackHatk01, "L"));
                hs.Add(GetEffectPath(EffectType.AttackHatk01, "R"));

                break;

            //アーチャー
            case CharacterType.PC_ARCHER:
                hs.Add(GetEffectPath(EffectType.CupidArrow));
               
                // Archer ranges: below 12 only CupidArrow, 12 to 17 also FireArrow, 18 and up
                // DarkArrow instead; level 15 gives cupid plus fire, level 20 gives cupid plus
                // dark.
                if ((12 <= level) && (level <= 17))
                {
                    hs.Add(GetEffectPath(EffectType.FireArrow));
                }
                if (18 <= level)
                {
                    hs.Add(GetEffectPath(EffectType.DarkArrow));
                }

                break;
             
            //ゴーレム
            case CharacterType.PC_GOLEM:
                break;

            //ドラゴナー
            case CharacterType.PC_DRAGONAR:
                break;

            //ウィザード
            case CharacterType.PC_WIZARD:
                // The "01" suffix becomes ef_atk_magic_01B, since GetEffectPath appends "B" for
                // MagicThunderBall.
                hs.Add(GetEffectPath(EffectType.MagicThunderBall, "01"));
                break;

            //淫魔
            case CharacterType.PC_SUCCUBUS:
                // Gives ef_atk_succubus_01A; from level 18 ef_atk_succubus_03A is added alongside
                // it, not in its place.
                hs.Add(GetEffectPath(EffectType.HeartBom, "01"));
                if (18 <= level)
                {
                    hs.Add(GetEffectPath(EffectType.HeartBom, "03"));
                }
                break;

            //カーバンクル
            case CharacterType.PC_CARBUNCLE:
                hs.Add(GetEffectPath(EffectType.Storm));
                break;

            //妖精
            case CharacterType.PC_FAIRY:
                // The suffix is joined directly, so "_03" gives ef_heal_03 rather than the plain
                // ef_heal used by EffectType.Heal.
                hs.Add(GetEffectPath(EffectType.Recovery,"_03"));
                break;

            //マスター・ナイト
            case CharacterType.HERO_MASTERKNIGHT:
                hs.Add(GetEffectPath(EffectType.SkillSonic));
                // Each hero case passes its own two-digit Skill_Range suffix, from "01" here to
                // "10" for the second Niguguratofu, giving ef_hero_range_01 and so on.
                hs.Add(GetEffectPath(EffectType.Skill_Range,"01"));
                break;

            //バルキュリア
            case CharacterType.HERO_BARUKYURIA:
                hs.Add(GetEffectPath(EffectType.AttackStormG));
                hs.Add(GetEffectPath(EffectType.SkillStorm));
                hs.Add(GetEffectPath(EffectType.Skill_Range, "02"));

                break;

            //マスター・マホウ
            case CharacterType.HERO_MASTERMAHO:
                hs.Add(GetEffectPath(EffectType.MagicThunderBall, "01"));
                // MasterMaho follows the Succubus pattern: the "01" variant always, and the "03"
                // variant added from level 18.
                if (18 <= level)
                {
                    hs.Add(GetEffectPath(EffectType.MagicThunderBall, "03"));
                }
                hs.Add(GetEffectPath(EffectType.SkillUniverse));
                hs.Add(GetEffectPath(EffectType.Skill_Range, "03"));
                break;

            //マスター・ミカエル
            case CharacterType.HERO_MASTERMICHAEL:
                hs.Add(GetEffectPath(EffectType.SkillHeal));
                hs.Add(GetEffectPath(EffectType.Skill_Range, "04"));
                break;

            //ニグラトフ
            case CharacterType.HERO_NIGUGURATOFU_1:
                hs.Add(GetEffectPath(EffectType.SkillProce));
                hs.Add(GetEffectPath(EffectType.Skill_Range, "05"));
                break;

            //レッドドラゴン
            case CharacterType.HERO_REDDRAGON:
                hs.Add(GetEffectPath(EffectType.AttackFlame));
                hs.Add(GetEffectPath(EffectType.SkillMeteo));
                hs.Add(GetEffectPath(EffectType.Skill_Range, "06"));
                break;

            //リヴァイアサン
            case CharacterType.HERO_LEVIATHAN:
                hs.Add(GetEffectPath(EffectType.AttackStormB));
                hs.Add(GetEffectPath(EffectType.SkillCascade));
                hs.Add(GetEffectPath(EffectType.Skill_Range, "07"));
                break;

            //エキドナ
            case CharacterType.HERO_ECHIDNA:
                // Echidna shares the Succubus "03" pair, so with a high-level Succubus in the same
                // battle these two paths collapse in the set.
                hs.Add(GetEffectPath(EffectType.HeartBom, "03"));
                hs.Add(GetEffectPath(EffectType.HeartBomExplostion, "03"));
                hs.Add(GetEffectPath(EffectType.SkillWind));
                hs.Add(GetEffectPath(EffectType.SkillWindBom));
                hs.Add(GetEffectPath(EffectType.Skill_Range, "08"));
                break;

            //ヴァルキリー
            case CharacterType.HERO_VALKYRIE:
                hs.Add(GetEffectPath(EffectType.AttackThunder));
                hs.Add(GetEffectPath(EffectType.SkillGrand));
                hs.Add(GetEffectPath(EffectType.Skill_Range, "09"));
                break;

            //ニグラトフ2
            case CharacterType.HERO_NIGUGURATOFU_2:
                hs.Add(GetEffectPath(EffectType.AttackHatk02, "L"));
                hs.Add(GetEffectPath(EffectType.AttackHatk02, "R"));
                hs.Add(GetEffectPath(EffectType.SkillDead));
                hs.Add(GetEffectPath(EffectType.Skill_Range, "10"));
                break;
        }
    }
    /// <summary>
    /// Adds the paths for one magic type; types without a case add nothing.
    /// </summary>
    void SetMagicEfPath(HashSet<string> hs, MagicType type)
    {
        switch (type)
        {
            //爆炎の矢マジック
            case MagicType.Explosion:
                hs.Add(GetEffectPath(EffectType.MagicExplosion));
                hs.Add(GetEffectPath(EffectType.MagicExplosionCenter));
                
                break;

            //フレッシュ・フラッシュマジック
            case MagicType.FreshFlash:
                // FreshFlash maps to EffectType.Heal (ef_heal), not to MagicFresh.
                hs.Add(GetEffectPath(EffectType.Heal));
                
                break;

            //クロックアップマジック
            case MagicType.ClockUp:
                hs.Add(GetEffectPath(EffectType.MagicClockUp));

                break;

            //岩石罠落としマジック
            case MagicType.Rolling:
                // Rolling needs five numbered prefabs, mgc_rolling_01 through mgc_rolling_05.
                hs.Add(GetEffectPath(EffectType.MagicRolling, "01"));
                hs.Add(GetEffectPath(EffectType.MagicRolling, "02"));
                hs.Add(GetEffectPath(EffectType.MagicRolling, "03"));
                hs.Add(GetEffectPath(EffectType.MagicRolling, "04"));
                hs.Add(GetEffectPath(EffectType.MagicRolling, "05"));

                break;
            
            //体ピューンマジック
            case MagicType.Typhoon:
                hs.Add(GetEffectPath(EffectType.MagicTyphoon));

                break;

            case MagicType.Fever:
                hs.Add(GetEffectPath(EffectType.MagicFever01));
                hs.Add(GetEffectPath(EffectType.MagicFever02));
                break;
        }
    }

    /// <summary>
    /// Maps an effect type to its Resources path. sAddPath is inserted only by HeartBom,
    /// HeartBomExplostion, Recovery, MagicThunderBall, MagicThunder00, MagicRolling, Skill_Range
    /// and AttackHatk01/02; every other case ignores it, and a type with no case returns
    /// string.Empty.
    /// </summary>
    string GetEffectPath(EffectType eType, string sAddPath = "")
    {
        string pathName = string.Empty;
        switch (eType)
        {
            //////////////////////////////////////////////////////////
            //////////gimmick
            //////////////////////////////////////////////////////////
            case EffectType.Break:
                pathName = "design/effect/xxxeffect/Prefabs/ef_break_object 1";
                break;
            case EffectType.Bom:
                pathName = "prefab/Effect/bom";
                break;
            // Smoke falls through to DamageObject, so both resolve to ef_damage_object.
            case EffectType.Smoke:
            case EffectType.DamageObject:
                pathName = "design/effect/xxxeffect/Prefabs/ef_damage_object";
                break;
            //////////////////////////////////////////////////////////
            //////////unit
            //////////////////////////////////////////////////////////
            case EffectType.DamageUnit:
                pathName = "design/effect/xxxeffect/Prefabs/ef_damage_unit";
                break;
            case EffectType.Arrow:
                pathName = "prefab/Effect/arrow";
                break;
            case EffectType.FireArrow:
                pathName = "design/effect/xxxeffect/Prefabs/ef_atk_bow_01";
                break;
            case EffectType.DarkArrow:
                pathName = "design/effect/xxxeffect/Prefabs/ef_atk_bow_02";
                break;
            case EffectType.Cannonball:
                pathName = "prefab/Effect/cannonball";
                break;
            case EffectType.CupidArrow:
                pathName = "prefab/Effect/cupidArrow";
                break;
            case EffectType.HeartBom:
                // The suffix goes between the prefix and a fixed letter: "03" gives
                // ef_atk_succubus_03A here and ef_atk_succubus_03B for the explosion variant.
                pathName = "design/effect/xxxeffect/Prefabs/ef_atk_succubus_" + sAddPath + "A";
                break;
            case EffectType.HeartBomExplostion:
                pathName = "design/effect/xxxeffect/Prefabs/ef_atk_succubus_" + sAddPath + "B";
                break;
            case EffectType.Storm:
                pathName = "design/effect/xxxeffect/Prefabs/ef_atk_leviathan";
                break;
            case EffectType.MagicShooter:
                pathName = "design/effect/xxxeffect/Prefabs/ef_atk_magic_04B";
                break;
            case EffectType.MortarBom:
                pathName = "prefab/Effect/IronBall";
                break;
            case EffectType.GetMana:
                pathName = "design/effect/xxxeffect/Prefabs/ef_get_mana";
                break;
            case EffectType.GetGold:
                pathName = "design/effect/xxxeffect/Prefabs/ef_get_money";
                break;
            case EffectType.GetResource:
                pathName = "design/effect/xxxeffect/Prefabs/ef_get_brave";
                break;
            case EffectType.GetCrystal:
                pathName = "design/effect/xxxeffect/Prefabs/ef_get_crystal_02";
                break;
            case EffectType.Heal:
                pathName = "design/effect/xxxeffect/Prefabs/ef_heal";
                break;
            case EffectType.Recovery:
                pathName = "design/effect/xxxeffect/Prefabs/ef_heal" + sAddPath;
                break;
            case EffectType.MagicThunderBall:
                pathName = "design/effect/xxxeffect/Prefabs/ef_atk_magic_" + sAddPath + "B";
                break;
            case EffectType.MagicThunder00:
                // Unlike MagicThunderBall, no letter is appended, so "01" gives ef_atk_magic_01.
                pathName = "design/effect/xxxeffect/Prefabs/ef_atk_magic_" + sAddPath;
                break;
            //////////////////////////////////////////////////////////
            //////////UI
            //////////////////////////////////////////////////////////
            case EffectType.BreakStage:
                pathName = "design/effect/xxxeffect/Prefabs/ef_break_stage";
                break;
            // GetGarnestone shares GetCrystal's path, and likewise GetBravequoise with
            // GetResource, Upgrade with Heal, and SkillUniverse with MagicExplosion; in the load
            // set such shared paths are stored once.
            case EffectType.GetGarnestone:
                pathName = "design/effect/xxxeffect/Prefabs/ef_get_crystal_02";
                break;
            case EffectType.GetBravequoise:
                pathName = "design/effect/xxxeffect/Prefabs/ef_get_brave";
                break;
            case EffectType.HeroAura:
                pathName = "design/effect/xxxeffect/Prefabs/ef_hero_aura";
                break;
            case EffectType.BreakRush01:
                pathName = "prefab/Effect/BreakRush001";
                break;
            case EffectType.BreakRush02:
                pathName = "prefab/Effect/BreakRush002";
                break;
            case EffectType.FctStun:
                pathName = "design/effect/xxxeffect/Prefabs/ef_paralysis_02";
                break;

            case EffectType.Muzzle:
                pathName = "design/effect/xxxeffect/Prefabs/ef_atk_muzzle";
                break;

            //////////////////////////////////////////////////////////
            //////////magic
            //////////////////////////////////////////////////////////
            case EffectType.MagicSquare:
                pathName = "design/effect/xxxeffect/Prefabs/ef_magic_start_01";
                break;
            case EffectType.MagicExplosion:
                pathName = "design/effect/xxxeffect/Prefabs/ef_magic_explosion_01";
                break;
            case EffectType.MagicExplosionCenter:
                pathName = "design/effect/xxxeffect/Prefabs/ef_magic_explosion_03";
                break;
            case EffectType.MagicRolling:
                pathName = "prefab/Effect/mgc_rolling_" + sAddPath;
                break;
            case EffectType.MagicTyphoon:
                pathName = "design/effect/xxxeffect/Prefabs/ef_magic_typhoon_01";
                break;
            case EffectType.MagicClockUp:
                pathName = "design/effect/xxxeffect/Prefabs/ef_magic_clockUP_01";
                break;
            case EffectType.MagicFever01:
                pathName = "design/effect/xxxeffect/Prefabs/ef_magic_pachi_01";
                break;
            case EffectType.MagicFever02:
                pathName = "design/effect/xxxeffect/Prefabs/ef_magic_pachi_02";
                break;
            case EffectType.MagicFresh:
                pathName = "design/effect/xxxeffect/Prefabs/ef_magic_FreshFlash_01";
                break;
            //////////////////////////////////////////////////////////
            //////////eventlog
            //////////////////////////////////////////////////////////
            case EffectType.Portal_01:
                pathName = "design/effect/xxxeffect/Prefabs/ef_portal_01";
                break;
            case EffectType.Portal_02:
                pathName = "design/effect/xxxeffect/Prefabs/ef_portal_02";
                break;
            //////////////////////////////////////////////////////////
            //////////upgrade
            //////////////////////////////////////////////////////////
            case EffectType.Upgrade:
                pathName = "design/effect/xxxeffect/Prefabs/ef_heal";
                break;

            //////////////////////////////////////////////////////////
            //////////Skill
            //////////////////////////////////////////////////////////
            case EffectType.SkillSquare:
                pathName = "design/effect/xxxeffect/Prefabs/ef_hero_skill_01";
                break;
            case EffectType.SkillSonic:
                pathName = "design/effect/xxxeffect/Prefabs/hero/ef_skill_01";
                break;
            case EffectType.SkillHeal:
                pathName = "design/effect/xxxeffect/Prefabs/hero/ef_skill_02_heal";
                break;
            case EffectType.SkillProce:
                pathName = "design/effect/xxxeffect/Prefabs/hero/ef_skill_03_explosion";
                break;
            case EffectType.SkillUniverse:
                pathName = "design/effect/xxxeffect/Prefabs/ef_magic_explosion_01";
                break;
            case EffectType.SkillStorm:
                pathName = "design/effect/xxxeffect/Prefabs/hero/ef_skill_02_tornado";
                break;
            case EffectType.SkillMeteo:
                pathName = "design/effect/xxxeffect/Prefabs/hero/ef_skill_meteo";
                break;
            case EffectType.SkillCascade:
                pathName = "design/effect/xxxeffect/Prefabs/hero/ef_skill_07_tornado";
                break;
            case EffectType.SkillGrand:
                pathName = "design/effect/xxxeffect/Prefabs/hero/ef_skill_09_thunder";
                break;
            case EffectType.SkillWindBom:
                pathName = "design/effect/xxxeffect/Prefabs/hero/ef_skill_08_hart_bomb";
                break;
            case EffectType.SkillWind:
                pathName = "design/effect/xxxeffect/Prefabs/hero/ef_skill_05_heart";
                break;
            case EffectType.SkillDead:
                pathName = "design/effect/xxxeffect/Prefabs/hero/ef_skill_10_laser";
                break;
            case EffectType.Skill_Range:
                // Only the suffix tells hero ranges apart; an empty suffix yields a path ending in
                // ef_hero_range_.
                pathName = "design/effect/xxxeffect/Prefabs/hero/ef_hero_range_" + sAddPath;
                break;
            //////////////////////////////////////////////////////////
            //////////Skill CutIn
            //////////////////////////////////////////////////////////

            case EffectType.AttackHatk01:
                // Called with "L" or "R" to choose the side of the attack prefab.
                pathName = "design/effect/xxxeffect/Prefabs/ef_hatk_01_" + sAddPath;
                break;
            case EffectType.AttackHatk02:
                pathName = "design/effect/xxxeffect/Prefabs/ef_hatk_02_" + sAddPath;
                break;
            case EffectType.AttackStormG:
                pathName = "design/effect/xxxeffect/Prefabs/ef_atk_carbuncle_01";
                break;
            case EffectType.AttackStormB:
                pathName = "design/effect/xxxeffect/Prefabs/hero/ef_skill_tornado_01";
                break;
            case EffectType.AttackFlame:
                pathName = "design/effect/xxxeffect/Prefabs/ef_atk_reddragon_01";
                break;
            case EffectType.AttackThunder:
                pathName = "design/effect/xxxeffect/Prefabs/ef_atk_thunder";
                break;
            //////////////////////////////////////////////////////////
            //////////etc
            //////////////////////////////////////////////////////////
            
            case EffectType.MetalCage:
                pathName = "design/effect/xxxeffect/Prefabs/ef_hero_sealed";
                break;
            case EffectType.ThreeNuts:
                pathName = "design/effect/xxxeffect/Prefabs/ef_atk_S_torrent_01A";
                break;
            case EffectType.ThreeNutsEx:
                pathName = "design/effect/xxxeffect/Prefabs/ef_atk_S_torrent_01B";
                break;
            case EffectType.Training:
                pathName = "design/effect/xxxeffect/Prefabs/ef_obj_labo_01";
                break;
            case EffectType.MagicLabo:
                pathName = "design/effect/xxxeffect/Prefabs/ef_obj_magicLabo_01";
                break;
            case EffectType.HeroBase:
                pathName = "design/effect/xxxeffect/Prefabs/ef_portal_04";
                break;
            case EffectType.HeroWaitTime:
                pathName = "design/effect/xxxeffect/Prefabs/ef_z";
                break;
            case EffectType.FacilityBoost:
                pathName = "design/effect/xxxeffect/Prefabs/ef_obj_manapump_01";
                break;
            case EffectType.BreakDownBG_02:
                pathName = "design/effect/xxxeffect/Prefabs/ef_BK_01";
                break;
            case EffectType.BreakDownBG_03:
                pathName = "design/effect/xxxeffect/Prefabs/ef_BK_02";
                break;
            case EffectType.BreakDownBG_Front:
                pathName = "design/effect/xxxeffect/Prefabs/ef_BK_front";
                break;
            case EffectType.ResultFever:
                pathName = "design/effect/xxxeffect/Prefabs/ef_result_01";
                break;
            case EffectType.SlimeBreak:
                pathName = "design/effect/xxxeffect/Prefabs/ef_break_slime";
                break;
			case EffectType.RedSlimeBreak:
                pathName = "design/effect/xxxeffect/Prefabs/ef_break_redslime";
                break;
			case EffectType.UpgradeComp:
				pathName = "design/effect/xxxeffect/Prefabs/ef_obj_rank_UP";
				break;
        }
        return pathName;
    }
}
