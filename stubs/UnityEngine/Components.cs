// Stand-in for the Unity engine: the built-in components and assets the game uses (renderers, colliders, camera, physics ray casts, animation, sound, particles, meshes, materials, textures, text).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
		internal int width, height;
	}

	public class Texture2D : Texture
	{
		Color[] m_pixels;
		public Texture2D(int width, int height) { this.width = width; this.height = height; m_pixels = new Color[Math.Max(0, width * height)]; }
		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < width && y < height) m_pixels[y * width + x] = color;
		}
		public void Apply() { }
	}

	public class Shader : Object { }
	public class AudioClip : Object { }
	public class Motion : Object { }
	public class AnimationClip : Motion { }

	public class TextAsset : Object
	{
		internal string m_text;
		public string text { get { return m_text; } }
		public override string ToString() { return m_text; }
	}

	public class Material : Object
	{
		public Color color = new Color(1f, 1f, 1f, 1f);
		public Texture mainTexture;
		public Vector2 mainTextureOffset;
		public Shader shader;
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public Vector2[] uv2 = new Vector2[0];
		public Color32[] colors32 = new Color32[0];
		public void MarkDynamic() { }
	}

	public class MeshFilter : Component
	{
		Mesh m_mesh;
		public Mesh mesh { get { if (m_mesh == null) m_mesh = new Mesh { name = name }; return m_mesh; } set { m_mesh = value; } }
		internal override void CopyFrom(Component src) { m_mesh = ((MeshFilter)src).m_mesh; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material[] m_materials;

		Material[] Mats
		{
			get
			{
				// a placeholder's renderer stands for a model of unknown make-up: it carries two material slots (body, weapon)
				if (m_materials == null)
				{
					int n = m_gameObject != null && m_gameObject.m_placeholder ? 2 : 1;
					m_materials = new Material[n];
					for (int i = 0; i < n; i++) m_materials[i] = new Material { name = "Default-Material" };
				}
				return m_materials;
			}
		}
		public Material material { get { return Mats[0]; } set { Mats[0] = value; } }
		public Material sharedMaterial { get { return Mats[0]; } set { Mats[0] = value; } }
		public Material[] materials { get { return Mats; } set { m_materials = value; } }

		public Bounds bounds
		{
			get
			{
				Transform t = transform;
				return new Bounds(t.position, t.lossyScale.Abs);
			}
		}
		internal override void CopyFrom(Component src)
		{
			Renderer r = (Renderer)src;
			enabled = r.enabled;
			if (r.m_materials != null) m_materials = (Material[])r.m_materials.Clone();
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Bounds localBounds = new Bounds(Vector3.zero, new Vector3(1f, 1f, 1f));
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		internal override void CopyFrom(Component src) { enabled = ((Collider)src).enabled; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = new Vector3(1f, 1f, 1f);
		public override Bounds bounds
		{
			get
			{
				Transform t = transform;
				return new Bounds(t.TransformPoint(center), Vector3.Scale(size, t.lossyScale).Abs);
			}
		}
		internal override void CopyFrom(Component src)
		{
			base.CopyFrom(src);
			BoxCollider b = (BoxCollider)src;
			center = b.center; size = b.size;
		}
	}

	public static class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance) { return Raycast(new Ray(origin, direction), out hitInfo, distance); }
		/// <summary>Nearest enabled BoxCollider on an active object whose world box the ray meets within distance (a placeholder that the host says holds one is given it first).</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			float best = float.MaxValue;
			foreach (GameObject go in Runtime.objects.ToArray())
			{
				if (go.m_destroyed || !go.activeInHierarchy) continue;
				Bounds? area = go.m_placeholder && EngineHost.PlaceholderCollider != null && go.FindComponent(typeof(Collider)) == null ? EngineHost.PlaceholderCollider(go) : null;
				if (area != null)
				{
					BoxCollider made = (BoxCollider)Runtime.AddComponent(go, typeof(BoxCollider), false);
					made.center = area.Value.center;
					made.size = new Vector3(area.Value.size.x, area.Value.size.y, made.size.z);
				}
				foreach (Component c in go.m_components)
				{
					BoxCollider box = c as BoxCollider;
					if (box == null || box.m_destroyed || !box.enabled) continue;
					float d;
					if (Hit(ray, box.bounds, out d) && d <= distance && d < best)
					{
						best = d;
						hitInfo.m_collider = box;
						hitInfo.m_distance = d;
						hitInfo.m_point = ray.GetPoint(d);
					}
				}
			}
			return hitInfo.m_collider != null;
		}
		static bool Hit(Ray ray, Bounds b, out float dist)
		{
			float tmin = 0f, tmax = float.MaxValue;
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, dir = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] lo = { b.min.x, b.min.y, b.min.z }, hi = { b.max.x, b.max.y, b.max.z };
			dist = 0f;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(dir[i]) < 1e-8f)
				{
					if (o[i] < lo[i] || o[i] > hi[i]) return false;
					continue;
				}
				float t1 = (lo[i] - o[i]) / dir[i], t2 = (hi[i] - o[i]) / dir[i];
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				tmin = Math.Max(tmin, t1);
				tmax = Math.Min(tmax, t2);
				if (tmin > tmax) return false;
			}
			dist = tmin;
			return true;
		}
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public bool orthographic;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);

		/// <summary>The enabled camera on an active object tagged MainCamera, else the first such camera.</summary>
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (GameObject go in Runtime.objects)
				{
					if (go.m_destroyed || !go.activeInHierarchy) continue;
					foreach (Component c in go.m_components)
					{
						Camera cam = c as Camera;
						if (cam == null || cam.m_destroyed || !cam.enabled) continue;
						if (go.tag == "MainCamera") return cam;
						if (first == null) first = cam;
					}
				}
				return first;
			}
		}

		// screen point -> (offset across the view at distance 1 for perspective, or in world units for orthographic)
		void View(Vector3 p, out Vector3 across)
		{
			float aspect = (float)Screen.width / Screen.height;
			float nx = p.x / Screen.width * 2f - 1f, ny = p.y / Screen.height * 2f - 1f;
			float h = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Math.PI / 360.0);
			Transform t = transform;
			across = t.right * (nx * h * aspect) + t.up * (ny * h);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Transform t = transform;
			Vector3 across;
			View(position, out across);
			if (orthographic) return new Ray(t.position + across + t.forward * nearClipPlane, t.forward);
			Vector3 dir = (t.forward + across).Normalized;
			return new Ray(t.position + dir * nearClipPlane, dir);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Transform t = transform;
			Vector3 across;
			View(position, out across);
			if (orthographic) return t.position + across + t.forward * position.z;
			return t.position + (t.forward + across) * position.z;
		}

		/// <summary>The screen point where the world point is drawn (z: its distance in front of the camera).</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Transform t = transform;
			Vector3 d = position - t.position;
			float z = Vector3.Dot(d, t.forward);
			float h = orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * Math.PI / 360.0);
			float aspect = (float)Screen.width / Screen.height;
			return new Vector3((Vector3.Dot(d, t.right) / (h * aspect) + 1f) * 0.5f * Screen.width, (Vector3.Dot(d, t.up) / h + 1f) * 0.5f * Screen.height, z);
		}

		internal override void CopyFrom(Component src)
		{
			base.CopyFrom(src);
			Camera c = (Camera)src;
			orthographicSize = c.orthographicSize; orthographic = c.orthographic; fieldOfView = c.fieldOfView;
			nearClipPlane = c.nearClipPlane; farClipPlane = c.farClipPlane; backgroundColor = c.backgroundColor;
		}
	}

	public class TrackedReference { }

	public class AnimationState : TrackedReference
	{
		public string name;
		public float speed = 1f;
		internal AnimationClip clip;
	}

	/// <summary>Records clips and plays; a clip has no data to run, so every play lasts BlankLength seconds. A placeholder's
	/// animation stands for the prefab's art, which plays as its object awakes: it plays as it appears or is copied.</summary>
	public class Animation : Behaviour, IEnumerable
	{
		internal const float BlankLength = 1f;
		readonly List<AnimationState> m_states = new List<AnimationState>();
		public bool playAutomatically = true;
		internal string m_lastPlayed;
		float m_playEnd = -1f;

		public AnimationState this[string name]
		{
			get
			{
				foreach (AnimationState s in m_states) if (s.name == name) return s;
				// a placeholder animation stands for one that carries the clip asked for
				if (m_gameObject != null && m_gameObject.m_placeholder)
				{
					AnimationState s = new AnimationState { name = name };
					m_states.Add(s);
					return s;
				}
				return null;
			}
		}
		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState s = null;
			foreach (AnimationState x in m_states) if (x.name == newName) s = x;
			if (s == null) { s = new AnimationState { name = newName }; m_states.Add(s); }
			s.clip = clip;
		}
		public int GetClipCount() { return m_states.Count; }
		public bool Play() { Blend(m_states.Count > 0 ? m_states[0].name : null); return m_lastPlayed != null; }
		public bool Play(string animation) { Blend(animation); return this[animation] != null; }
		public void Blend(string animation) { m_lastPlayed = animation; m_playEnd = Time.time + BlankLength; }
		public void Stop() { m_playEnd = -1f; }
		public bool IsPlaying(string name) { return isPlaying && name == m_lastPlayed; }
		public bool isPlaying { get { return Time.time < m_playEnd; } }
		// a placeholder's animation stands for the prefab's clips, which the art is not here to name: 16 blank ones
		public IEnumerator GetEnumerator()
		{
			if (m_states.Count == 0 && m_gameObject != null && m_gameObject.m_placeholder)
				for (int i = 0; i < 16; i++) m_states.Add(new AnimationState { name = "clip" + i.ToString("d2") });
			return new List<AnimationState>(m_states).GetEnumerator();
		}
		internal override void CopyFrom(Component src)
		{
			base.CopyFrom(src);
			Animation a = (Animation)src;
			playAutomatically = a.playAutomatically;
			foreach (AnimationState s in a.m_states) m_states.Add(new AnimationState { name = s.name, speed = s.speed, clip = s.clip });
			if (m_gameObject.m_placeholder) Blend(null);
		}
	}

	/// <summary>Records the clip and settings; a play ends at once (there is no sound output).</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop, mute;
		public float volume = 1f;
		public void Play() { }
		public void Stop() { }
		public bool isPlaying { get { return false; } }
		internal override void CopyFrom(Component src)
		{
			base.CopyFrom(src);
			AudioSource a = (AudioSource)src;
			clip = a.clip; loop = a.loop; mute = a.mute; volume = a.volume;
		}
	}

	/// <summary>There are no particles to run: a play lasts Animation.BlankLength seconds.</summary>
	public class ParticleSystem : Component
	{
		float m_playEnd = -1f;
		public void Play() { m_playEnd = Time.time + Animation.BlankLength; }
		public void Play(bool withChildren) { Play(); }
		public void Pause() { m_playEnd = -1f; }
		public void Clear() { }
		public bool isPlaying { get { return Time.time < m_playEnd; } }
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = new Color(1f, 1f, 1f, 1f);
		internal override void CopyFrom(Component src) { TextMesh t = (TextMesh)src; text = t.text; color = t.color; }
	}

	public class GUIElement : Behaviour { }
	public class GUIText : GUIElement { }
	public class GUITexture : GUIElement
	{
		public Rect pixelInset;
	}
}
