// Stand-in for the Unity engine: the object model (Object, GameObject, Component, Transform, Behaviour, MonoBehaviour).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	public class Object
	{
		string m_name = "";
		internal bool m_destroyed;
		internal bool m_destroyPending;

		public virtual string name { get { return m_name; } set { m_name = value; } }

		static bool IsNull(Object o) { return (object)o == null || o.m_destroyed; }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : (o == null && IsNull(this)); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object obj) { Runtime.QueueDestroy(obj); }
		public static void DestroyObject(Object obj) { Runtime.QueueDestroy(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			if (go != null) go.transform.root.gameObject.m_dontDestroy = true;
		}
		public static Object FindObjectOfType(Type type) { return Runtime.FindObjectOfType(type); }
		public static Object Instantiate(Object original) { return Runtime.Instantiate(original); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal Transform m_transform;
		internal bool m_activeSelf = true;
		internal bool m_placeholder;
		internal string m_prefab;	// the Resources path of the prefab a placeholder was made from
		internal bool m_asset;
		internal bool m_dontDestroy;
		internal bool m_wasActive;	// has been active in the hierarchy: a script its prefab carried there has had its Awake
		public string tag = "Untagged";

		public GameObject(string name) : this(name, false, false) { }
		internal GameObject(string name, bool placeholder, bool asset)
		{
			this.name = name;
			m_placeholder = placeholder;
			m_asset = asset;
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			if (!asset) Runtime.Register(this);
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_activeSelf; } }
		internal bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_transform; t != null; t = t.m_parent)
					if (!t.m_gameObject.m_activeSelf) return false;
				return true;
			}
		}
		internal bool InScene { get { return !m_asset && !m_destroyed; } }

		public void SetActive(bool value)
		{
			if (m_activeSelf == value) return;
			bool before = activeInHierarchy;
			m_activeSelf = value;
			bool after = activeInHierarchy;
			if (before != after && InScene) Runtime.ActiveChanged(this, after);
		}

		public Renderer renderer { get { return (Renderer)GetComponent(typeof(Renderer)); } }
		public Collider collider { get { return (Collider)GetComponent(typeof(Collider)); } }

		public Component AddComponent(Type componentType) { return Runtime.AddComponent(this, componentType, true); }
		public Component AddComponent(string className)
		{
			Type t = Runtime.FindComponentType(className);
			if (t == null) { Debug.LogError("AddComponent: no component class named " + className); return null; }
			return AddComponent(t);
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		internal Component FindComponent(Type type)
		{
			foreach (Component c in m_components)
				if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public Component GetComponent(Type type)
		{
			Component c = FindComponent(type);
			// Unity's GetComponent answers null when the object has no component of the type; here
			// a placeholder made from a prefab path asks Runtime.AddForPlaceholder for one
			// instead, so code that reaches into a prefab is handed a component rather than
			// stopping at null.
			if (c == null && m_placeholder) c = Runtime.AddForPlaceholder(this, type);
			return c;
		}
		public Component GetComponent(string type)
		{
			Type t = Runtime.FindComponentType(type);
			return t == null ? null : GetComponent(t);
		}
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public T GetComponentInChildren<T>() where T : Component
		{
			List<Component> list = new List<Component>();
			Runtime.Collect(this, typeof(T), false, list, true);
			if (list.Count > 0) return (T)list[0];
			// As with GetComponent, a placeholder asks Runtime.AddForPlaceholder when no child
			// matches, but only while it is active in the hierarchy; Unity returns null here
			// whenever nothing matches.
			if (m_placeholder && activeInHierarchy) return (T)Runtime.AddForPlaceholder(this, typeof(T));
			return null;
		}
		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			List<Component> list = new List<Component>();
			Runtime.Collect(this, typeof(T), includeInactive, list, false);
			T[] r = new T[list.Count];
			for (int i = 0; i < r.Length; i++) r[i] = (T)list[i];
			return r;
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Runtime.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
		}
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			bool any = false;
			List<GameObject> all = new List<GameObject>();
			Runtime.Descendants(this, all);
			foreach (GameObject go in all)
				if (go.activeInHierarchy && Runtime.Send(go, methodName, parameter)) any = true;
			if (!any && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver! (" + name + ")");
		}

		public static GameObject Find(string name) { return Runtime.Find(name); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Runtime.FindWithTag(tag); }
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;

		public override string name { get { return m_gameObject != null ? m_gameObject.name : base.name; } set { if (m_gameObject != null) m_gameObject.name = value; else base.name = value; } }
		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject != null ? m_gameObject.m_transform : null; } }
		public Renderer renderer { get { return (Renderer)GetComponent(typeof(Renderer)); } }
		public Animation animation { get { return (Animation)GetComponent(typeof(Animation)); } }
		public ParticleSystem particleSystem { get { return (ParticleSystem)GetComponent(typeof(ParticleSystem)); } }

		public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
		public Component GetComponent(string type) { return m_gameObject.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return m_gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return m_gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return m_gameObject.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName) { m_gameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { m_gameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { m_gameObject.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_gameObject.SendMessage(methodName, value, options); }

		// copies the engine-side state of a component for Instantiate
		internal virtual void CopyFrom(Component src) { }
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;
		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null && mb.m_awake && m_gameObject != null && m_gameObject.InScene && m_gameObject.activeInHierarchy)
					Runtime.Call(mb, value ? "OnEnable" : "OnDisable");
			}
		}
		internal override void CopyFrom(Component src) { m_enabled = ((Behaviour)src).m_enabled; }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_awake, m_started;

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Runtime.StartCoroutine(this, routine); }
	}

	public class Transform : Component
	{
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();
		Vector3 m_localPosition;
		Quaternion m_localRotation = Quaternion.identity;
		Vector3 m_localScale = new Vector3(1f, 1f, 1f);

		public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
		public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }
		public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }

		internal Vector3 lossyScale { get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); } }
		public Vector3 TransformPoint(Vector3 p)
		{
			for (Transform t = this; t != null; t = t.m_parent)
				p = t.m_localPosition + t.m_localRotation * Vector3.Scale(t.m_localScale, p);
			return p;
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (m_parent != null) p = m_parent.InverseTransformPoint(p);
			p = m_localRotation.Inverse * (p - m_localPosition);
			return new Vector3(Div(p.x, m_localScale.x), Div(p.y, m_localScale.y), Div(p.z, m_localScale.z));
		}
		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public Vector3 position
		{
			get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
			set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { m_localRotation = m_parent == null ? value : m_parent.rotation.Inverse * value; }
		}
		internal Vector3 forward { get { return rotation * new Vector3(0f, 0f, 1f); } }
		internal Vector3 right { get { return rotation * new Vector3(1f, 0f, 0f); } }
		internal Vector3 up { get { return rotation * new Vector3(0f, 1f, 0f); } }

		public Transform parent
		{
			get { return m_parent; }
			set
			{
				if (value == m_parent) return;
				for (Transform t = value; t != null; t = t.m_parent) if (t == this) return;
				Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
				bool before = m_gameObject.activeInHierarchy;
				if (m_parent != null) m_parent.m_children.Remove(this);
				m_parent = value;
				if (value != null) value.m_children.Add(this);
				position = pos; rotation = rot;
				Vector3 ps = value == null ? new Vector3(1f, 1f, 1f) : value.lossyScale;
				m_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
				bool after = m_gameObject.activeInHierarchy;
				if (before != after && m_gameObject.InScene) Runtime.ActiveChanged(m_gameObject, after);
			}
		}
		public Transform root { get { Transform t = this; while (t.m_parent != null) t = t.m_parent; return t; } }
		public int childCount { get { return m_children.Count; } }
		public Transform GetChild(int index) { return m_children[index]; }

		public Transform Find(string name)
		{
			Transform cur = this;
			foreach (string part in name.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (Transform c in cur.m_children)
					if (c.m_gameObject.name == part) { next = c; break; }
				if (next == null)
				{
					// Unity's Transform.Find returns null for a missing child. Under a
					// placeholder, a missing child is made by Runtime.NewPlaceholderChild instead,
					// unless Runtime.PastNumberedChildren rejects the part. A path such as "a/b"
					// into a prefab therefore resolves one part at a time. Under an ordinary
					// object, a missing part still gives null as in Unity.
					if (!cur.m_gameObject.m_placeholder || Runtime.PastNumberedChildren(part)) return null;
					next = Runtime.NewPlaceholderChild(cur, part);
				}
				cur = next;
			}
			return cur;
		}
		public Transform FindChild(string name) { return Find(name); }

		internal override void CopyFrom(Component src)
		{
			Transform s = (Transform)src;
			m_localPosition = s.m_localPosition; m_localRotation = s.m_localRotation; m_localScale = s.m_localScale;
		}
	}
}
