// The start's answer to which script a facility or hero prefab carries, since the prefabs are not here: the
// FacilityType whose model MapManager.GetModelFileName gives the prefab's path, joined by name to the
// FacilityBaseClass subclass named after that type (GoldTank: GoldTankClass, Wall_L: WallClass, RemovalObstacle_R:
// ObstacleClass, BlockStaircaseL: GroundBlockBase); and the hero CharacterType whose info icon
// (CharacterManager.GetInfoIconFileName) has the prefab's name (hero_01), joined to the CharaBaseClass subclass
// named after it (HERO_MASTERKNIGHT: masterKnight). Nothing here is prefab content: both halves are the game's own names.
// Effect prefabs carry no script, so that the game's own code gives each effect its class. Also which placeholders hold
// the collider that NGUI's touches need: the game's buttons.
// The option menu's pages (scene placeholders, Contents/05_Sound) carry the class named after the
// OptionMenuManager.MenuBtnType that names them (SoundMenuManager), by the game's own names as well.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Play
{
	static class Prefabs
	{
		static readonly Dictionary<string, Type> s_facilityScripts = new Dictionary<string, Type>();

		internal static Type ScriptOf(string path, Type asked)
		{
			// An effect prefab is art and carries no script: EffectManager adds the class it names for each effect
			// (EffArrowClass for a tower's arrow) when the prefab has none.
			if (asked == typeof(EffectBaseClass)) return typeof(void);
			if (asked == typeof(OptionMenuBase)) return OptionPageOf(path, asked);
			if (asked == typeof(CharaBaseClass)) return HeroScriptOf(path.Substring(path.LastIndexOf('/') + 1), asked);
			if (asked != typeof(FacilityBaseClass) || MapManager.Instance == null) return null;
			Type script;
			if (s_facilityScripts.TryGetValue(path, out script)) return script;
			foreach (FacilityType type in Enum.GetValues(typeof(FacilityType)))
			{
				// models are numbered by level; a type with no model gives an empty path at once
				for (int level = 0; level <= 100 && script == null; level++)
				{
					string model = MapManager.Instance.GetModelFileName(type, level);
					if (model.Length == 0) break;
					if (model == path) script = ClassNamedAfter(type, asked) ?? asked;
				}
				if (script != null) break;
			}
			s_facilityScripts[path] = script;
			return script;
		}

		// The subclass holding the longest run of the type's words (of any of its names); an earlier run in the type's
		// name wins a tie, then the shorter class name.
		static Type ClassNamedAfter(FacilityType type, Type asked)
		{
			Type best = null;
			int bestRun = 0, bestStart = 0;
			foreach (string typeName in Enum.GetNames(typeof(FacilityType)))
			{
				if (!Enum.Parse(typeof(FacilityType), typeName).Equals(type)) continue;
				string[] typeWords = Words(typeName);
				foreach (Type c in asked.Assembly.GetTypes())
				{
					if (!c.IsSubclassOf(asked) || c.IsAbstract) continue;
					string classWords = " " + string.Join(" ", Words(c.Name)) + " ";
					for (int start = 0; start < typeWords.Length; start++)
						for (int run = typeWords.Length - start; run > 0; run--)
						{
							if (!classWords.Contains(" " + string.Join(" ", typeWords, start, run) + " ")) continue;
							if (run > bestRun || (run == bestRun && (start < bestStart || (start == bestStart && c.Name.Length < best.Name.Length))))
							{
								best = c;
								bestRun = run;
								bestStart = start;
							}
							break;
						}
				}
			}
			return best;
		}

		// NGUI hands a touch to the object whose collider the UI camera's ray meets, and those colliders are prefab content.
		// An object holds one where the game's code makes it a button: it carries NGUI's UIButtonMessage (the game's
		// ButtonBaseClass adds one to each of its icons), or a child carries the game's badge of a button
		// (BadgeButtonClass). The collider covers the active widgets of the object and of its children.
		internal static Bounds? ColliderOf(GameObject go)
		{
			bool button = false;
			foreach (MonoBehaviour part in go.GetComponentsInChildren<MonoBehaviour>())
				button |= (part is UIButtonMessage && part.gameObject == go) || (part is BadgeButtonClass && part.transform.parent == go.transform);
			if (!button) return null;
			UIWidget[] widgets = go.GetComponentsInChildren<UIWidget>();
			if (widgets.Length == 0) return null;
			Vector3 min = new Vector3(float.MaxValue, float.MaxValue, 0f), max = new Vector3(float.MinValue, float.MinValue, 0f);
			foreach (UIWidget w in widgets)
				foreach (float corner in new[] { -0.5f, 0.5f })
				{
					Vector3 p = go.transform.InverseTransformPoint(w.transform.TransformPoint(new Vector3(w.width, w.height, 0f) * corner));
					min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), 0f);
					max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), 0f);
				}
			return new Bounds((min + max) * 0.5f, max - min);
		}

		static Type HeroScriptOf(string name, Type asked)
		{
			if (CharacterManager.Instance == null) return null;
			foreach (CharacterType type in Enum.GetValues(typeof(CharacterType)))
			{
				if (!CharacterManager.Instance.IsHeroType(type) || CharacterManager.Instance.GetInfoIconFileName(type, 0) != name) continue;
				// HERO_NIGUGURATOFU_1: niguguratofu (the prefix and the number are not part of the class's name)
				string named = Regex.Replace(type.ToString(), "^[A-Z]+_|_[0-9]+$", "");
				foreach (Type c in asked.Assembly.GetTypes())
					if (c.IsSubclassOf(asked) && !c.IsAbstract && string.Equals(c.Name, named, StringComparison.OrdinalIgnoreCase)) return c;
			}
			return null;
		}

		// An option menu's page, Contents/NN_<MenuBtnType name> (05_Sound), carries the class named after that
		// OptionMenuManager.MenuBtnType (SoundMenuManager); NN is the type's value, as OptionMenuManager numbers them.
		static Type OptionPageOf(string path, Type asked)
		{
			Match m = Regex.Match(path, "/Contents/([0-9]+)_([A-Za-z]+)$");
			OptionMenuManager.MenuBtnType type;
			if (!m.Success || !Enum.TryParse(m.Groups[2].Value, out type) || (int)type != int.Parse(m.Groups[1].Value)) return null;
			return asked.Assembly.GetType(type + "MenuManager");
		}

		static string[] Words(string name)
		{
			MatchCollection m = Regex.Matches(name, "[A-Z]?[a-z]+|[A-Z]+(?![a-z])|[0-9]+");
			string[] words = new string[m.Count];
			for (int i = 0; i < m.Count; i++) words[i] = m[i].Value;
			return words;
		}
	}
}
