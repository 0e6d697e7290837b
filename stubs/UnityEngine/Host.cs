// Stand-in for the Unity engine: the player loop (scenes, frames, messages, coroutines, destroy) and its host-side driver EngineHost.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_seconds;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal object m_wait;
		internal int m_readyFrame;
		internal bool m_done;
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get { return true; } }
	}

	/// <summary>The host's side of the engine: scenes, the frame loop, input and what the game asked of the device.</summary>
	public static class EngineHost
	{
		public static int FrameCount { get { return Runtime.frameCount; } }
		public static string CurrentScene { get; internal set; }
		public static bool QuitRequested { get; internal set; }
		public static string LastOpenedURL { get; internal set; }
		/// <summary>The host's browser: told of each address the game opens.</summary>
		public static Action<string> URLOpened;
		/// <summary>The last exception the game's code threw into the engine (Unity logs these and goes on).</summary>
		public static Exception LastException { get; internal set; }

		/// <summary>The host's answer to which script a prefab (by its Resources path) or scene placeholder (by its path in the scene) carries when a class is asked of it; null: the one it is named after; typeof(void): none of that kind.</summary>
		public static Func<string, Type, Type> PrefabScript;
		/// <summary>The host's answer to whether a placeholder stands for an object holding a collider, which a ray then meets: the box's rectangle in the object's own space; null: none.</summary>
		public static Func<GameObject, Bounds?> PlaceholderCollider;

		public static void RegisterScene(string name, Action build) { Runtime.scenes[name] = build; }
		public static void LoadScene(string name) { Runtime.LoadSceneNow(name); }
		public static void Frame() { Runtime.Frame(); }
		public static void Reset() { Runtime.Reset(); }

		/// <summary>A blank scene object standing for scene content that is not here (children and components appear as looked up).</summary>
		public static GameObject CreatePlaceholder(string name) { return new GameObject(name, true, false); }
		/// <summary>The active object at the path, as GameObject.Find, but making no placeholder child on the way.</summary>
		public static GameObject Find(string path) { return Runtime.Find(path, false); }
		/// <summary>The object's path in the scene, its root's name first.</summary>
		public static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

		public static void SetTouches(params Vector2[] points) { Input.hostPoints = points ?? new Vector2[0]; }
		public static void TypeText(string text)
		{
			TouchScreenKeyboard kb = TouchScreenKeyboard.s_open;
			if (kb == null || !kb.active) throw new InvalidOperationException("no on-screen keyboard is open");
			kb.text = text;
			kb.m_done = true;
			kb.m_active = false;
			TouchScreenKeyboard.s_open = null;
		}
	}

	internal static class Runtime
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static string pendingLevel;
		internal static int frameCount;
		internal static readonly Stopwatch clock = Stopwatch.StartNew();

		internal static void Register(GameObject go) { objects.Add(go); }

		internal static void Report(Exception e)
		{
			if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			EngineHost.LastException = e;
			Console.Error.WriteLine("[engine] exception: " + e);
		}

		// ---------- components and messages ----------

		static readonly Dictionary<string, Type> typeByName = new Dictionary<string, Type>();
		internal static Type FindComponentType(string name)
		{
			Type t;
			if (typeByName.TryGetValue(name, out t)) return t;
			LoadReferences();
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type c in types)
					if (c != null && c.Name == name && typeof(Component).IsAssignableFrom(c) && (t == null || c.Namespace == null)) t = c;
			}
			if (t != null) typeByName[name] = t;
			return t;
		}

		// assemblies load lazily: make sure those the game refers to (NGUI, plugins) are there before searching by name
		static void LoadReferences()
		{
			HashSet<string> seen = new HashSet<string>();
			Queue<Assembly> todo = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
			while (todo.Count > 0)
			{
				Assembly a = todo.Dequeue();
				if (!seen.Add(a.FullName)) continue;
				foreach (AssemblyName r in a.GetReferencedAssemblies())
				{
					if (seen.Contains(r.FullName) || r.Name.StartsWith("System") || r.Name.StartsWith("Microsoft") || r.Name == "netstandard" || r.Name == "mscorlib") continue;
					try { todo.Enqueue(Assembly.Load(r)); } catch (Exception) { }
				}
			}
		}

		internal static Component AddComponent(GameObject go, Type type, bool awake)
		{
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type == typeof(Transform))
			{
				Debug.LogError("AddComponent: cannot add " + type);
				return null;
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_gameObject = go;
			go.m_components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && go.InScene)
			{
				behaviours.Add(mb);
				if (awake && go.activeInHierarchy) Awake(mb);
			}
			return c;
		}

		internal static Component AddForPlaceholder(GameObject go, Type type)
		{
			if (type == typeof(Renderer)) type = typeof(MeshRenderer);
			else if (type == typeof(Collider)) type = typeof(BoxCollider);
			if (type.IsAbstract || type.IsInterface || !typeof(Component).IsAssignableFrom(type)
				|| type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour) || type == typeof(Transform))
				return null;
			Type script = ScriptOf(go, type);
			if (script == null) return null;
			Component c = AddComponent(go, script, false);
			if (c == null) return null;
			FillSerialized(c, 0);
			if (c is Animation) ((Animation)c).Blend(null);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && go.InScene && (go.activeInHierarchy || go.m_wasActive)) Awake(mb);
			return c;
		}

		// A prefab that is asked for a script class carries the script of that kind that it is named after
		// (prefab/character/pc_maid: maid; Prefab/facilities/bdg_GoldPomp_01: GoldPompClass), else the class asked for.
		static Type ScriptOf(GameObject go, Type type)
		{
			Type script = EngineHost.PrefabScript != null ? EngineHost.PrefabScript(go.m_prefab ?? EngineHost.PathOf(go.m_transform), type) : null;
			if (script == typeof(void)) return null;
			if (script != null && script.IsSubclassOf(type) && !script.IsAbstract) return script;
			string name = (go.m_prefab ?? go.name);
			name = name.Substring(name.LastIndexOf('/') + 1).Replace("_", "").ToLowerInvariant();
			Type best = type;
			int bestLength = 0;
			foreach (Type t in type.Assembly.GetTypes())
			{
				if (!t.IsSubclassOf(type) || t.IsAbstract) continue;
				string n = t.Name.ToLowerInvariant();
				if (n.EndsWith("class")) n = n.Substring(0, n.Length - 5);
				if (n.Length > bestLength && name.Contains(n)) { best = t; bestLength = n.Length; }
			}
			return best;
		}

		// the fields Unity serializes: public or [SerializeField], not readonly or [NonSerialized], up to MonoBehaviour
		static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))) yield return f;
		}

		// A component that a prefab carries comes out of Unity's serializer, which leaves no serialized field null:
		// strings are empty, arrays and lists empty, and [Serializable] classes made (nested up to 7 levels).
		static void FillSerialized(object o, int depth)
		{
			foreach (FieldInfo f in SerializedFields(o.GetType()))
				{
					if (f.GetValue(o) != null) continue;
					Type ft = f.FieldType;
					object v = null;
					if (ft == typeof(string)) v = "";
					else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
					else if (depth < 7 && ft.IsClass && !ft.IsAbstract && ft.IsSerializable && !typeof(Object).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
					{
						v = Activator.CreateInstance(ft);
						FillSerialized(v, depth + 1);
					}
					if (v != null) f.SetValue(o, v);
				}
		}

		static void Awake(MonoBehaviour mb)
		{
			mb.m_awake = true;
			Call(mb, "Awake");
			if (mb.m_enabled && !mb.m_destroyed && mb.m_gameObject.activeInHierarchy) Call(mb, "OnEnable");
		}

		static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
		static MethodInfo FindMethod(Type type, string name, int paramCount)
		{
			string key = type.FullName + ":" + name + ":" + paramCount;
			MethodInfo found;
			if (methodCache.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == paramCount && !m.IsGenericMethodDefinition) { found = m; break; }
			methodCache[key] = found;
			return found;
		}

		static object Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			object r = m.Invoke(mb, args);
			IEnumerator routine = r as IEnumerator;
			if (routine != null) StartCoroutine(mb, routine);
			return r;
		}

		/// <summary>Lifecycle call: exceptions are reported, as Unity logs them.</summary>
		internal static void Call(MonoBehaviour mb, string name)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, 0);
			if (m == null) return;
			try { Invoke(mb, m, null); }
			catch (Exception e) { Report(e); }
		}

		/// <summary>SendMessage on one object: every behaviour with a method of that name (0 or 1 argument).</summary>
		internal static bool Send(GameObject go, string name, object value)
		{
			bool any = false;
			if (!go.activeInHierarchy) return false;
			foreach (Component c in go.m_components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_destroyed) continue;
				MethodInfo m1 = FindMethod(mb.GetType(), name, 1), m0 = FindMethod(mb.GetType(), name, 0);
				MethodInfo m = (value != null && m1 != null) || m0 == null ? m1 : m0;
				if (m == null) continue;
				any = true;
				object[] args = null;
				if (m == m1)
				{
					Type pt = m.GetParameters()[0].ParameterType;
					object arg = value;
					if (arg == null && pt.IsValueType) arg = Activator.CreateInstance(pt);
					args = new object[] { arg };
				}
				try { Invoke(mb, m, args); }
				catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
			}
			return any;
		}

		internal static void ActiveChanged(GameObject go, bool nowActive)
		{
			List<GameObject> affected = new List<GameObject>();
			CollectActiveSubtree(go, affected, true);
			foreach (GameObject g in affected) g.m_wasActive = true;
			foreach (GameObject g in affected)
				foreach (Component c in g.m_components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || mb.m_destroyed) continue;
					if (nowActive)
					{
						if (!mb.m_awake) Awake(mb);
						else if (mb.m_enabled) Call(mb, "OnEnable");
					}
					else
					{
						if (mb.m_awake && mb.m_enabled) Call(mb, "OnDisable");
						StopCoroutines(mb);
					}
				}
		}
		static void CollectActiveSubtree(GameObject go, List<GameObject> list, bool top)
		{
			if (!top && !go.m_activeSelf) return;
			list.Add(go);
			foreach (Transform c in go.m_transform.m_children.ToArray()) CollectActiveSubtree(c.m_gameObject, list, false);
		}

		internal static void Descendants(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform c in go.m_transform.m_children.ToArray()) Descendants(c.m_gameObject, list);
		}

		internal static void Collect(GameObject go, Type type, bool includeInactive, List<Component> list, bool firstOnly)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			List<GameObject> all = new List<GameObject>();
			Descendants(go, all);
			foreach (GameObject g in all)
			{
				if (!includeInactive && !g.activeInHierarchy) continue;
				foreach (Component c in g.m_components)
					if (!c.m_destroyed && type.IsInstanceOfType(c))
					{
						list.Add(c);
						if (firstOnly) return;
					}
			}
		}

		// ---------- finding ----------

		static bool Live(GameObject go) { return go.InScene && go.activeInHierarchy; }

		internal static GameObject Find(string path, bool make = true)
		{
			if (path == null) return null;
			bool rootOnly = path.StartsWith("/");
			string[] parts = path.Trim('/').Split('/');
			List<GameObject> first = new List<GameObject>();
			foreach (GameObject go in objects)
				if (go.name == parts[0] && Live(go) && go.m_transform.m_parent == null) first.Add(go);
			if (!rootOnly)
				foreach (GameObject go in objects)
					if (go.name == parts[0] && Live(go) && go.m_transform.m_parent != null) first.Add(go);
			foreach (GameObject go in first)
			{
				Transform t = FindExisting(go.m_transform, parts);
				if (t != null && t.m_gameObject.activeInHierarchy) return t.m_gameObject;
			}
			foreach (GameObject go in first)
			{
				if (!go.m_placeholder || !make) continue;
				Transform t = go.m_transform.Find(string.Join("/", parts, 1, parts.Length - 1));
				if (t != null && t.m_gameObject.activeInHierarchy) return t.m_gameObject;
			}
			return null;
		}
		static Transform FindExisting(Transform cur, string[] parts)
		{
			for (int i = 1; i < parts.Length && cur != null; i++)
			{
				Transform next = null;
				foreach (Transform c in cur.m_children)
					if (c.m_gameObject.name == parts[i]) { next = c; break; }
				cur = next;
			}
			return cur;
		}

		// A prefab carries a bounded run of numbered children (tree00, tree01...): a placeholder makes them up to 31, so
		// that code probing for the first missing one ends.
		internal static bool PastNumberedChildren(string name)
		{
			int i = name.Length;
			while (i > 0 && char.IsDigit(name[i - 1])) i--;
			int n;
			return i < name.Length && int.TryParse(name.Substring(i), out n) && n > 31;
		}

		internal static Transform NewPlaceholderChild(Transform parent, string name)
		{
			GameObject go = new GameObject(name, true, parent.m_gameObject.m_asset);
			go.m_transform.m_parent = parent;
			parent.m_children.Add(go.m_transform);
			go.m_wasActive = go.activeInHierarchy;
			return go.m_transform;
		}

		internal static GameObject[] FindWithTag(string tag)
		{
			List<GameObject> r = new List<GameObject>();
			foreach (GameObject go in objects)
				if (go.tag == tag && Live(go)) r.Add(go);
			return r.ToArray();
		}

		internal static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in objects)
			{
				if (!Live(go)) continue;
				if (type.IsInstanceOfType(go)) return go;
				foreach (Component c in go.m_components)
					if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		// ---------- instantiate and destroy ----------

		internal static Object Instantiate(Object original)
		{
			if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject;
			Component srcComp = original as Component;
			if (srcComp != null) srcGo = srcComp.m_gameObject;
			if (srcGo == null)
			{
				Object copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
				copy.name = original.name + "(Clone)";
				copy.m_destroyed = false;
				return copy;
			}
			List<MonoBehaviour> made = new List<MonoBehaviour>();
			GameObject clone = CloneTree(srcGo, null, made);
			clone.name = srcGo.name + "(Clone)";
			clone.m_transform.localPosition = srcGo.m_transform.position;
			clone.m_transform.localRotation = srcGo.m_transform.rotation;
			foreach (MonoBehaviour mb in made)
				if (!mb.m_destroyed && !mb.m_awake && mb.m_gameObject.activeInHierarchy) Awake(mb);
			if (srcComp != null) return clone.m_components[srcGo.m_components.IndexOf(srcComp)];
			return clone;
		}
		static GameObject CloneTree(GameObject src, Transform parent, List<MonoBehaviour> made)
		{
			GameObject go = new GameObject(src.name, src.m_placeholder, false);
			go.m_prefab = src.m_prefab;
			go.tag = src.tag;
			go.m_activeSelf = src.m_activeSelf;
			if (parent != null) { go.m_transform.m_parent = parent; parent.m_children.Add(go.m_transform); }
			go.m_transform.CopyFrom(src.m_transform);
			foreach (Component c in src.m_components)
			{
				if (c is Transform) continue;
				Component n = c.m_destroyed ? null : AddComponent(go, c.GetType(), false);
				if (n == null) { go.m_components.Add(new Component { m_gameObject = go, m_destroyed = true }); continue; }
				n.CopyFrom(c);
				if (n is MonoBehaviour) { CopySerialized(c, n, 0); made.Add((MonoBehaviour)n); }
			}
			foreach (Transform ch in src.m_transform.m_children) CloneTree(ch.m_gameObject, go.m_transform, made);
			return go;
		}

		// Instantiate copies a script's serialized fields (public or [SerializeField]); a [Serializable] class is copied too, not shared
		static void CopySerialized(object src, object dst, int depth)
		{
			foreach (FieldInfo f in SerializedFields(src.GetType()))
				{
					object v = f.GetValue(src);
					Type ft = f.FieldType;
					if (v is Array) v = ((Array)v).Clone();
					else if (v != null && ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft, v);
					else if (v != null && depth < 7 && ft.IsClass && ft.IsSerializable && !(v is Object) && !(v is string) && ft.GetConstructor(Type.EmptyTypes) != null)
					{
						object copy = Activator.CreateInstance(ft);
						CopySerialized(v, copy, depth + 1);
						v = copy;
					}
					f.SetValue(dst, v);
				}
		}

		internal static void QueueDestroy(Object obj)
		{
			if ((object)obj == null || obj.m_destroyed || obj.m_destroyPending) return;
			obj.m_destroyPending = true;
			destroyQueue.Add(obj);
		}

		static void ProcessDestroys()
		{
			while (destroyQueue.Count > 0)
			{
				Object[] batch = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object o in batch) DestroyNow(o);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_destroyed) return;
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if (go != null)
			{
				if (go.m_asset) { obj.m_destroyPending = false; return; }
				foreach (Transform ch in go.m_transform.m_children.ToArray()) DestroyNow(ch.m_gameObject);
				bool active = go.activeInHierarchy;
				foreach (Component c in go.m_components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && !mb.m_destroyed)
					{
						if (mb.m_awake && mb.m_enabled && active) Call(mb, "OnDisable");
						if (mb.m_awake) Call(mb, "OnDestroy");
					}
					c.m_destroyed = true;
				}
				if (go.m_transform.m_parent != null) go.m_transform.m_parent.m_children.Remove(go.m_transform);
				go.m_destroyed = true;
				objects.Remove(go);
			}
			else if (comp != null)
			{
				if (comp is Transform) { obj.m_destroyPending = false; return; }
				MonoBehaviour mb = comp as MonoBehaviour;
				if (mb != null && mb.m_awake)
				{
					if (mb.m_enabled && mb.m_gameObject.activeInHierarchy) Call(mb, "OnDisable");
					Call(mb, "OnDestroy");
				}
				comp.m_destroyed = true;
				comp.m_gameObject.m_components.Remove(comp);
			}
			else obj.m_destroyed = true;
		}

		// ---------- coroutines ----------

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine();
			co.m_owner = owner;
			if (routine == null) { co.m_done = true; return co; }
			co.m_stack.Push(routine);
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in coroutines)
				if (co.m_owner == (object)owner) { co.m_done = true; co.m_stack.Clear(); }
		}

		static void Advance(Coroutine co)
		{
			while (!co.m_done)
			{
				if (co.m_stack.Count == 0) { Finish(co); return; }
				IEnumerator top = co.m_stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Report(e); co.m_done = true; co.m_stack.Clear(); return; }
				if (co.m_done) return;
				if (!moved) { co.m_stack.Pop(); continue; }
				object cur = top.Current;
				if (cur is IEnumerator) { co.m_stack.Push((IEnumerator)cur); continue; }
				co.m_wait = cur;
				WaitForSeconds wfs = cur as WaitForSeconds;
				co.m_readyFrame = frameCount + (wfs == null ? 1 : Math.Max(1, (int)Math.Round(wfs.m_seconds * 30f)));
				return;
			}
		}

		// a coroutine that waits on this one goes on in the same frame, as in Unity
		static void Finish(Coroutine co)
		{
			co.m_done = true;
			foreach (Coroutine w in coroutines.ToArray())
				if (!w.m_done && w.m_wait == co && frameCount >= w.m_readyFrame) Advance(w);
		}

		static bool Ready(Coroutine co)
		{
			if (frameCount < co.m_readyFrame) return false;
			Coroutine other = co.m_wait as Coroutine;
			if (other != null) return other.m_done;
			WWW www = co.m_wait as WWW;
			if (www != null) return www.isDone;
			AsyncOperation op = co.m_wait as AsyncOperation;
			if (op != null) return op.isDone;
			return true;
		}

		static void StepCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.m_done) continue;
				if (co.m_owner.m_destroyed || !co.m_owner.m_gameObject.activeInHierarchy) { co.m_done = true; continue; }
				if (Ready(co)) Advance(co);
			}
			coroutines.RemoveAll(c => c.m_done);
		}

		// ---------- frames and scenes ----------

		internal static void Frame()
		{
			WWW.WaitForPending();
			frameCount++;
			Input.BeginFrame();
			MonoBehaviour[] snapshot = behaviours.ToArray();
			foreach (MonoBehaviour mb in snapshot)
				if (Runs(mb) && !mb.m_started) { mb.m_started = true; Call(mb, "Start"); }
			foreach (MonoBehaviour mb in snapshot)
				if (Runs(mb) && mb.m_started) Call(mb, "Update");
			StepCoroutines();
			foreach (MonoBehaviour mb in snapshot)
				if (Runs(mb) && mb.m_started) Call(mb, "LateUpdate");
			ProcessDestroys();
			behaviours.RemoveAll(b => b.m_destroyed);
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				LoadSceneNow(level);
			}
		}
		static bool Runs(MonoBehaviour mb) { return !mb.m_destroyed && mb.m_awake && mb.m_enabled && mb.m_gameObject.activeInHierarchy; }

		internal static void LoadSceneNow(string name)
		{
			Action build;
			if (!scenes.TryGetValue(name, out build))
			{
				Console.Error.WriteLine("[engine] Level '" + name + "' couldn't be loaded because it is not registered.");
				return;
			}
			foreach (GameObject go in objects.ToArray())
				if (go.m_transform.m_parent == null && !go.m_dontDestroy && !go.m_destroyed) DestroyNow(go);
			ProcessDestroys();
			behaviours.RemoveAll(b => b.m_destroyed);
			coroutines.RemoveAll(c => c.m_done || c.m_owner.m_destroyed);
			EngineHost.CurrentScene = name;
			build();
		}

		internal static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
				if (go.m_transform.m_parent == null && !go.m_destroyed) DestroyNow(go);
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			destroyQueue.Clear();
			scenes.Clear();
			pendingLevel = null;
			frameCount = 0;
			EngineHost.CurrentScene = null;
			EngineHost.QuitRequested = false;
			EngineHost.LastOpenedURL = null;
			EngineHost.LastException = null;
			Input.ResetState();
			TouchScreenKeyboard.s_open = null;
			Resources.ClearCache();
			WWW.AbandonPending();
			PlayerPrefs.Forget();
		}
	}
}
