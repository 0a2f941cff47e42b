// Stand-in for the Unity engine's core (UnityEngine), written for this project: objects, components,
// the transform hierarchy, the frame loop and its messages, scenes, time, input, maths, PlayerPrefs,
// and the renderers, animator and audio that only keep the values they are given (there is no
// renderer, no sound and no device). EngineHost is the host's control: the example and the tests
// register the scenes, run the frames and pass on the pointer through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName;

		public string name
		{
			get { return this is Component c ? c.gameObject.objectName : objectName; }
			set { if(this is Component c) c.gameObject.objectName = value; else objectName = value; }
		}

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			if(IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
		public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if(!IsNull(obj)) EngineHost.pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}
		public static void DestroyImmediate(Object obj) { EngineHost.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component c ? c.gameObject : target as GameObject;
			if(go != null) go.transform.root.gameObject.kept = true;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type)
		{
			Array all = FindObjectsOfType(type);
			return all.Length > 0 ? (Object)all.GetValue(0) : null;
		}
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach(GameObject go in EngineHost.sceneObjects)
			{
				if(!go.activeInHierarchy) continue;
				if(type.IsAssignableFrom(typeof(GameObject))) found.Add(go);
				foreach(Component c in go.components)
					if(type.IsInstanceOfType(c)) found.Add(c);
			}
			Array result = Array.CreateInstance(type, found.Count);
			for(int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
			return (Object[])result;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object clone = EngineHost.Clone(original, true, position, rotation);
			return clone;
		}
		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)EngineHost.Clone(original, false, Vector3.zero, Quaternion.identity);
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool activeSelf = true;
		internal bool isPrefab;
		internal bool kept;
		string objectTag = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			EngineHost.sceneObjects.Add(this);
		}

		public Transform transform { get; internal set; }
		public GameObject gameObject { get { return this; } }
		public int layer { get; set; }
		public string tag { get { return objectTag; } set { objectTag = value; } }
		public bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			activeSelf = value;
			if(value && activeInHierarchy && !isPrefab) EngineHost.AwakeAll(this);
		}

		public T AddComponent<T>() where T : Component
		{
			T c = (T)Activator.CreateInstance(typeof(T), true);
			if(c is Transform t)
			{
				// A RectTransform takes the place of the plain Transform, as in a UI object.
				Transform old = transform;
				t.gameObject = this;
				t.CopyPlace(old);
				components[0] = t;
				transform = t;
				return c;
			}
			c.gameObject = this;
			components.Add(c);
			EngineHost.SerializedDefaults(c);
			EngineHost.Awaken(c);
			return c;
		}

		public T GetComponent<T>() { return EngineHost.Get<T>(this); }
		public T GetComponentInChildren<T>() { return EngineHost.InChildren<T>(this); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			EngineHost.CollectInChildren(this, includeInactive, list);
			return list.ToArray();
		}

		public static GameObject Find(string name)
		{
			foreach(GameObject go in EngineHost.sceneObjects)
				if(go.activeInHierarchy && go.name == name) return go;
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach(GameObject go in EngineHost.sceneObjects)
				if(go.activeInHierarchy && go.tag == tag) found.Add(go);
			return found.ToArray();
		}
	}

	public class Component : Object
	{
		internal bool awoken;
		internal bool started;

		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
	}

	public class MonoBehaviour : Behaviour { }

	public class Transform : Component, IEnumerable
	{
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		Vector3 localPos;
		Quaternion localRot = Quaternion.identity;
		Vector3 localScl = new Vector3(1, 1, 1);

		internal void CopyPlace(Transform old)
		{
			localPos = old.localPos;
			localRot = old.localRot;
			localScl = old.localScl;
			parentTransform = old.parentTransform;
			children = old.children;
			foreach(Transform child in children) child.parentTransform = this;
			if(parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(old)] = this;
		}

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				Vector3 s = lossyScale;
				if(parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if(value != null)
				{
					value.children.Add(this);
					if(value.gameObject.isPrefab) EngineHost.MarkPrefab(gameObject);
				}
				position = p;
				rotation = r;
				Vector3 ps = value == null ? new Vector3(1, 1, 1) : value.lossyScale;
				localScl = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
			}
		}

		static float Div(float a, float b) { return b == 0 ? a : a / b; }

		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value.Normalized(); } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }

		internal Vector3 lossyScale
		{
			get
			{
				if(parentTransform == null) return localScl;
				Vector3 p = parentTransform.lossyScale;
				return new Vector3(p.x * localScl.x, p.y * localScl.y, p.z * localScl.z);
			}
		}

		public Vector3 position
		{
			get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
			set { localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRot : Quaternion.Multiply(parentTransform.rotation, localRot); }
			set { localRot = parentTransform == null ? value.Normalized() : Quaternion.Multiply(Quaternion.Inverse(parentTransform.rotation), value.Normalized()); }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.ToEuler(); }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		internal Vector3 TransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale;
			return position + rotation * new Vector3(p.x * s.x, p.y * s.y, p.z * s.z);
		}

		internal Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale;
			Vector3 v = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
		}

		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
		public void Translate(Vector3 translation) { position = position + rotation * translation; }
		public void Rotate(Vector3 eulers) { localRot = Quaternion.Multiply(localRot, Quaternion.Euler(eulers)); }

		public Transform Find(string name) { return FindChild(name); }
		public Transform FindChild(string name)
		{
			foreach(Transform child in children)
				if(child.name == name) return child;
			return null;
		}

		public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition { get; set; }
		public Vector2 offsetMin { get; set; }
		public Vector2 offsetMax { get; set; }
		public Vector2 sizeDelta { get; set; }
	}

	public struct Vector2
	{
		public float x;
		public float y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero { get { return new Vector2(0, 0); } }
		public static Vector2 up { get { return new Vector2(0, 1); } }
		public static Vector2 down { get { return new Vector2(0, -1); } }
		public static Vector2 right { get { return new Vector2(1, 0); } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator -(Vector2 a) { return new Vector2(-a.x, -a.y); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public override string ToString() { return "(" + x.ToString("0.00") + ", " + y.ToString("0.00") + ")"; }
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 right { get { return new Vector3(1, 0, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public Vector3 normalized
		{
			get { float m = magnitude; return m > 1e-5f ? new Vector3(x / m, y / m, z / m) : zero; }
		}
		public static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
		public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp(t, 0, 1);
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public override string ToString() { return "(" + x.ToString("0.00") + ", " + y.ToString("0.00") + ", " + z.ToString("0.00") + ")"; }
	}

	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			Vector3 n = axis.normalized;
			double half = angle * Math.PI / 360.0;
			float s = (float)Math.Sin(half);
			return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(half));
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = Vector3.Cross(u, v) * 2f;
			return v + t * q.w + Vector3.Cross(u, t);
		}

		// A zero quaternion (the scripts pass new Quaternion(0,0,0,0)) stands for no rotation.
		internal Quaternion Normalized()
		{
			double n = Math.Sqrt(x * x + y * y + z * z + w * w);
			if(n < 1e-6) return identity;
			return new Quaternion((float)(x / n), (float)(y / n), (float)(z / n), (float)(w / n));
		}

		internal static Quaternion Multiply(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		internal static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

		// Euler angles in degrees, applied z, then x, then y.
		internal static Quaternion Euler(Vector3 e)
		{
			return Multiply(Multiply(AngleAxis(e.y, Vector3.up), AngleAxis(e.x, Vector3.right)), AngleAxis(e.z, Vector3.forward));
		}

		internal Vector3 ToEuler()
		{
			double sinX = 2.0 * (w * x - y * z);
			sinX = Math.Max(-1.0, Math.Min(1.0, sinX));
			double ex = Math.Asin(sinX);
			double ey, ez;
			if(Math.Abs(sinX) < 0.9999)
			{
				ey = Math.Atan2(2.0 * (w * y + x * z), 1.0 - 2.0 * (x * x + y * y));
				ez = Math.Atan2(2.0 * (w * z + x * y), 1.0 - 2.0 * (x * x + z * z));
			}
			else
			{
				ey = Math.Atan2(-2.0 * (x * z - w * y), 1.0 - 2.0 * (y * y + z * z));
				ez = 0;
			}
			return new Vector3(Deg(ex), Deg(ey), Deg(ez));
		}

		static float Deg(double r)
		{
			double d = r * 180.0 / Math.PI;
			while(d < 0) d += 360.0;
			while(d >= 360.0) d -= 360.0;
			return (float)(Math.Abs(d - 360.0) < 1e-3 ? 0 : d);
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static bool operator ==(Color p, Color q)
		{
			return Math.Abs(p.r - q.r) < 1e-4f && Math.Abs(p.g - q.g) < 1e-4f && Math.Abs(p.b - q.b) < 1e-4f && Math.Abs(p.a - q.a) < 1e-4f;
		}
		public static bool operator !=(Color p, Color q) { return !(p == q); }
		public override bool Equals(object other) { return other is Color c && this == c; }
		public override int GetHashCode() { return r.GetHashCode() ^ g.GetHashCode() ^ b.GetHashCode() ^ a.GetHashCode(); }
		public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
		public override string ToString() { return "RGBA(" + r.ToString("0.###") + ", " + g.ToString("0.###") + ", " + b.ToString("0.###") + ", " + a.ToString("0.###") + ")"; }
	}

	public struct Color32
	{
		public byte r;
		public byte g;
		public byte b;
		public byte a;
		public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public static class Mathf
	{
		public const float Rad2Deg = 57.29578f;
		public static float Abs(float f) { return Math.Abs(f); }
		public static int Abs(int i) { return Math.Abs(i); }
		public static float Asin(float f) { return (float)Math.Asin(f); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
	}

	public static class Random
	{
		internal static System.Random generator = new System.Random();
		public static float Range(float min, float max) { return min + (float)generator.NextDouble() * (max - min); }
		// The upper bound is left out; with the bounds reversed the range is (max, min].
		public static int Range(int min, int max) { return max == min ? min : max > min ? generator.Next(min, max) : generator.Next(max + 1, min + 1); }
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
		public static float timeScale { get; set; } = 1f;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public static class PlayerPrefs
	{
		internal static Dictionary<string, object> values = new Dictionary<string, object>();
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static string GetString(string key) { return values.TryGetValue(key, out object v) && v is string s ? s : string.Empty; }
		public static void SetString(string key, string value) { values[key] = value; }
	}

	public enum RuntimePlatform { WindowsPlayer, IPhonePlayer, Android }

	public static class Application
	{
		// The game is built for Android.
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static void LoadLevel(string name) { EngineHost.LoadLevel(name); }
	}

	public class Sprite : Object { }
	public class AudioClip : Object { }

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public string sortingLayerName { get; set; } = "Default";
		public int sortingOrder { get; set; }
	}

	public class SpriteRenderer : Renderer
	{
		public Color color { get; set; } = new Color(1, 1, 1, 1);
		public Sprite sprite { get; set; }
	}

	public class MeshRenderer : Renderer { }
	public class TrailRenderer : Renderer { }
	public class Collider : Component { }

	public class ParticleSystem : Component
	{
		internal int emitted;
		public float startSpeed { get; set; }
		public void Emit(int count) { emitted += count; }
	}

	/// <summary>
	/// Keeps its parameters, and plays the clips of the states the scene gives it (its controller):
	/// the first state whose condition holds plays, and the clip's events are sent to the scripts on
	/// its object as the clip passes them. Nothing is drawn.
	/// </summary>
	public class Animator : Behaviour
	{
		public class Clip
		{
			internal readonly Func<Animator, bool> when;
			internal readonly float length;
			internal readonly bool loop;
			internal readonly List<KeyValuePair<float, string>> events = new List<KeyValuePair<float, string>>();
			/// <summary>The state is left through a transition with exit time: its clip plays to its end first.</summary>
			public bool hasExitTime;

			/// <summary>Events come in pairs: the time in the clip, then the name of the method it calls.</summary>
			public Clip(Func<Animator, bool> when, float length, bool loop, params object[] events)
			{
				this.when = when;
				this.length = length;
				this.loop = loop;
				for(int i = 0; i + 1 < events.Length; i += 2)
					this.events.Add(new KeyValuePair<float, string>(Convert.ToSingle(events[i]), (string)events[i + 1]));
			}
		}

		internal Dictionary<string, object> parameters = new Dictionary<string, object>();
		public List<Clip> clips = new List<Clip>();
		Clip playing;
		float clipTime;

		public float speed { get; set; } = 1f;
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && v is bool b && b; }
		public int GetInteger(string name) { return parameters.TryGetValue(name, out object v) && v is int i ? i : 0; }

		internal void Advance(float dt)
		{
			Clip next = clips.Find(c => c.when(this));
			bool leaving = next != playing && playing != null && playing.hasExitTime && clipTime < playing.length;
			if(leaving) next = playing;
			float from = clipTime;
			if(next != playing)
			{
				playing = next;
				clipTime = from = -1e-6f;
			}
			if(playing == null || dt * speed <= 0) return;
			clipTime += dt * speed;
			while(true)
			{
				foreach(KeyValuePair<float, string> e in playing.events.ToArray())
					if(e.Key > from && e.Key <= clipTime && !destroyed) EngineHost.SendAll(gameObject, e.Value);
				if(clipTime < playing.length || playing == null) return;
				if(!playing.loop || leaving) { clipTime = playing.length; return; }
				clipTime -= playing.length;
				from = -1e-6f;
			}
		}
	}

	public class AudioSource : Behaviour
	{
		internal int played;
		public bool mute { get; set; }
		public float volume { get; set; } = 1f;
		public void PlayOneShot(AudioClip clip) { played++; }
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;
	}

	public class Camera : Behaviour
	{
		public bool orthographic { get; set; } = true;
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public static Camera main
		{
			get
			{
				foreach(GameObject go in EngineHost.sceneObjects)
					if(go.activeInHierarchy && go.tag == "MainCamera")
					{
						Camera c = go.GetComponent<Camera>();
						if(c != null && c.enabled) return c;
					}
				return null;
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float unit = 2f * orthographicSize / Screen.height;
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * unit, c.y + (p.y - Screen.height / 2f) * unit, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			float unit = 2f * orthographicSize / Screen.height;
			Vector3 c = transform.position;
			return new Vector3((w.x - c.x) / unit + Screen.width / 2f, (w.y - c.y) / unit + Screen.height / 2f, 0);
		}

		public Ray ScreenPointToRay(Vector3 p)
		{
			Ray ray;
			ray.origin = ScreenToWorldPoint(p);
			ray.direction = Vector3.forward;
			return ray;
		}
	}

	public static class Screen
	{
		public static int width { get { return 1280; } }
		internal static int height { get { return 720; } }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position { get; internal set; }
		public Vector2 deltaPosition { get; internal set; }
		public TouchPhase phase { get; internal set; }
		public int tapCount { get; internal set; }
	}

	public static class Input
	{
		internal static bool buttonHeld;
		internal static bool buttonDown;
		internal static float scroll;
		public static Vector3 mousePosition { get; internal set; }
		public static bool touchSupported { get { return false; } }
		public static int touchCount { get { return 0; } }
		public static Touch GetTouch(int index) { return new Touch(); }
		public static bool GetMouseButton(int button) { return button == 0 && buttonHeld; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && buttonDown; }
		public static float GetAxis(string axisName) { return axisName == "Mouse ScrollWheel" ? scroll : 0f; }
	}

	public static class Physics
	{
		public static Vector3 gravity { get { return new Vector3(0, -9.81f, 0); } }
	}

	/// <summary>
	/// The host's control of the stand-in engine: scenes, frames, the pointer. Not part of Unity.
	/// </summary>
	public static class EngineHost
	{
		internal static List<GameObject> sceneObjects = new List<GameObject>();
		internal static List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		static List<Component> pendingAwakes;
		static readonly List<string> sceneNames = new List<string>();
		static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
		static string pendingLevel;
		static bool inFrame;
		static List<GameObject> pointerOver = new List<GameObject>();
		static GameObject pointerPressed;
		static readonly List<UI.Button> pendingClicks = new List<UI.Button>();
		static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();

		/// <summary>Called after a scene is built and awake, before OnLevelWasLoaded (the networking spawns the scene's objects).</summary>
		internal static Action sceneLoaded;
		/// <summary>Called by Reset, so each stand-in clears what it keeps.</summary>
		internal static Action reset;

		/// <summary>Exceptions thrown by the scripts' messages, logged and kept as Unity's console would.</summary>
		public static List<Exception> Exceptions = new List<Exception>();
		public static string CurrentScene { get; private set; }

		public static void RegisterScene(string name, Action build)
		{
			if(!sceneBuilders.ContainsKey(name)) sceneNames.Add(name);
			sceneBuilders[name] = build;
		}

		/// <summary>Forgets every object, time, input, PlayerPrefs and service state, and seeds Random.</summary>
		public static void Reset(int seed)
		{
			foreach(GameObject go in sceneObjects)
			{
				go.destroyed = true;
				foreach(Component c in go.components) c.destroyed = true;
			}
			sceneObjects.Clear();
			pendingDestroys.Clear();
			pendingClicks.Clear();
			pendingLevel = null;
			pendingAwakes = null;
			inFrame = false;
			pointerOver = new List<GameObject>();
			pointerPressed = null;
			Exceptions.Clear();
			PlayerPrefs.values.Clear();
			Time.time = Time.deltaTime = Time.timeSinceLevelLoad = 0;
			Time.frameCount = 0;
			Time.timeScale = 1;
			AudioListener.volume = 1;
			Input.buttonDown = Input.buttonHeld = false;
			Input.scroll = 0;
			Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
			Random.generator = new System.Random(seed);
			CurrentScene = null;
			Physics2D.Reset();
			UI.UIHost.Reset();
			if(reset != null) reset();
		}

		/// <summary>A template outside the scene: not found, not updated; Instantiate makes live copies.</summary>
		public static GameObject Prefab(string name)
		{
			GameObject go = new GameObject(name);
			MarkPrefab(go);
			return go;
		}

		internal static void MarkPrefab(GameObject go)
		{
			go.isPrefab = true;
			sceneObjects.Remove(go);
			foreach(Transform child in go.transform.children) MarkPrefab(child.gameObject);
		}

		internal static void LoadLevel(string name)
		{
			if(!sceneBuilders.ContainsKey(name))
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			if(inFrame) pendingLevel = name;
			else Load(name);
		}

		static void Load(string name)
		{
			foreach(GameObject go in sceneObjects.ToArray())
				if(go.transform.parent == null && !go.kept && !go.destroyed) DestroyNow(go);
			pendingDestroys.RemoveAll(p => p.Key.destroyed);
			CurrentScene = name;
			Time.timeSinceLevelLoad = 0;
			pendingAwakes = new List<Component>();
			try { sceneBuilders[name](); }
			finally
			{
				List<Component> awakes = pendingAwakes;
				pendingAwakes = null;
				foreach(Component c in awakes) Awaken(c);
			}
			if(sceneLoaded != null) sceneLoaded();
			int index = sceneNames.IndexOf(name);
			foreach(Component c in LiveComponents()) Send(c, "OnLevelWasLoaded", index);
			DestroyDue();
		}

		// What was destroyed is gone at the end of the frame, or of the scene's loading.
		static void DestroyDue()
		{
			foreach(KeyValuePair<Object, float> p in pendingDestroys.ToArray())
			{
				if(p.Value <= Time.time)
				{
					pendingDestroys.Remove(p);
					DestroyNow(p.Key);
				}
			}
		}

		public static void Frames(int count)
		{
			for(int i = 0; i < count; i++) Frame();
		}

		public static void Frame()
		{
			inFrame = true;
			try
			{
				Time.frameCount++;
				Time.deltaTime = 0.02f * Time.timeScale;
				Time.time += Time.deltaTime;
				Time.timeSinceLevelLoad += Time.deltaTime;
				RunStarts();
				if(Time.deltaTime > 0)
				{
					foreach(Component c in LiveComponents()) if(c.started) Send(c, "FixedUpdate");
					Physics2D.Step(Time.deltaTime);
				}
				PointerMessages();
				foreach(UI.Button b in pendingClicks.ToArray())
				{
					if(b == null || !b.gameObject.activeInHierarchy || !b.enabled || !b.interactable) continue;
					try { b.onClick.Invoke(); }
					catch(Exception e)
					{
						Exceptions.Add(e);
						Console.WriteLine("Exception in " + b.name + ".onClick: " + e);
					}
				}
				pendingClicks.Clear();
				RunStarts();
				foreach(Component c in LiveComponents()) if(c.started) Send(c, "Update");
				foreach(Component c in LiveComponents()) if(c is Animator a && !c.destroyed) a.Advance(Time.deltaTime);
				DestroyDue();
			}
			finally
			{
				inFrame = false;
				Input.buttonDown = false;
				Input.scroll = 0;
			}
			if(pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				Load(level);
			}
		}

		/// <summary>The pointer goes to a point of the screen, in pixels.</summary>
		public static void PointAtScreen(Vector3 screen)
		{
			Input.mousePosition = new Vector3(screen.x, screen.y, 0);
			UI.UIHost.overUI = null;
		}

		/// <summary>The pointer goes over a point of the world, as the main camera shows it.</summary>
		public static void PointAtWorld(Vector3 world)
		{
			Camera cam = Camera.main;
			PointAtScreen(cam != null ? cam.WorldToScreenPoint(world) : world);
		}

		/// <summary>The button goes down for the next frame and up after it.</summary>
		public static void Press()
		{
			Input.buttonDown = true;
			Input.buttonHeld = true;
			Frame();
			Input.buttonHeld = false;
			Frame();
		}

		/// <summary>The pointer goes over a UI element: on a screen-space canvas its position is in pixels, else in the world.</summary>
		public static void PointAtUI(GameObject element)
		{
			Vector3 p = element.transform.position;
			Camera cam = Camera.main;
			bool screenSpace = element.transform.root is RectTransform;
			Input.mousePosition = screenSpace || cam == null ? new Vector3(p.x, p.y, 0) : cam.WorldToScreenPoint(p);
			UI.UIHost.overUI = element;
		}

		/// <summary>The pointer goes over a UI element, and a click on it reaches its Button in the next frame.</summary>
		public static void ClickUI(GameObject target)
		{
			PointAtUI(target);
			UI.Button b = target.GetComponent<UI.Button>();
			if(b != null) pendingClicks.Add(b);
			Press();
		}

		public static void Scroll(float amount)
		{
			Input.scroll = amount;
			Frame();
		}

		// Every object whose collider is under the pointer is over it (OnMouseOver, then OnMouseExit
		// when it leaves); the nearest to the camera takes the press (OnMouseDown, OnMouseUp).
		static void PointerMessages()
		{
			Camera cam = Camera.main;
			List<GameObject> over = new List<GameObject>();
			GameObject nearest = null;
			if(cam != null)
			{
				Vector3 w = cam.ScreenToWorldPoint(Input.mousePosition);
				foreach(Collider2D c in Physics2D.At(new Vector2(w.x, w.y), ~0, true))
				{
					if(!over.Contains(c.gameObject)) over.Add(c.gameObject);
					if(nearest == null || c.transform.position.z < nearest.transform.position.z) nearest = c.gameObject;
				}
			}
			foreach(GameObject go in pointerOver)
				if(go != null && !over.Contains(go)) SendAll(go, "OnMouseExit");
			pointerOver = over;
			foreach(GameObject go in over) SendAll(go, "OnMouseOver");
			if(nearest != null && Input.buttonDown)
			{
				pointerPressed = nearest;
				SendAll(nearest, "OnMouseDown");
			}
			if(!Input.buttonHeld && pointerPressed != null)
			{
				GameObject pressed = pointerPressed;
				pointerPressed = null;
				if(pressed != null) SendAll(pressed, "OnMouseUp");
			}
		}

		static void RunStarts()
		{
			for(int pass = 0; pass < 10; pass++)
			{
				bool any = false;
				foreach(Component c in LiveComponents())
				{
					if(c.started || !c.awoken || (c is Behaviour b && !b.enabled)) continue;
					c.started = true;
					any = true;
					Send(c, "Start");
				}
				if(!any) return;
			}
		}

		static List<Component> LiveComponents()
		{
			List<Component> list = new List<Component>();
			foreach(GameObject go in sceneObjects)
			{
				if(!go.activeInHierarchy) continue;
				foreach(Component c in go.components)
					if(c is Behaviour b && b.enabled && !c.destroyed) list.Add(c);
			}
			return list;
		}

		internal static void AwakeAll(GameObject go)
		{
			foreach(Component c in go.components.ToArray()) Awaken(c);
			foreach(Transform child in go.transform.children.ToArray())
				if(child.gameObject.activeSelf) AwakeAll(child.gameObject);
		}

		internal static void Awaken(Component c)
		{
			if(c.awoken || c.destroyed || c.gameObject.isPrefab || !c.gameObject.activeInHierarchy) return;
			if(pendingAwakes != null)
			{
				pendingAwakes.Add(c);
				return;
			}
			c.awoken = true;
			Send(c, "Awake");
		}

		internal static void SendAll(GameObject go, string message, params object[] args)
		{
			foreach(Component c in go.components.ToArray())
				if(c is MonoBehaviour && !c.destroyed) Send(c, message, args);
		}

		internal static void Send(Component c, string message, params object[] args)
		{
			if(c is Transform) return;
			Type type = c.GetType();
			string key = type.FullName + "." + message;
			MethodInfo method;
			if(!messages.TryGetValue(key, out method))
			{
				for(Type t = type; t != null && method == null; t = t.BaseType)
					foreach(MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
						if(m.Name == message && m.GetParameters().Length == args.Length) { method = m; break; }
				messages[key] = method;
			}
			if(method == null) return;
			try { method.Invoke(c, args); }
			catch(TargetInvocationException e)
			{
				Exceptions.Add(e.InnerException);
				Console.WriteLine("Exception in " + type.Name + "." + message + ": " + e.InnerException);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if((object)obj == null || obj.destroyed) return;
			if(obj is GameObject go)
			{
				foreach(Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach(Component c in go.components.ToArray())
					if(c.awoken) Send(c, "OnDestroy");
				foreach(Component c in go.components) c.destroyed = true;
				go.destroyed = true;
				if(go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				sceneObjects.Remove(go);
			}
			else if(obj is Component comp && !(obj is Transform))
			{
				if(comp.awoken) Send(comp, "OnDestroy");
				comp.destroyed = true;
				comp.gameObject.components.Remove(comp);
			}
		}

		internal static T Get<T>(GameObject go)
		{
			foreach(Component c in go.components)
				if(c is T t) return t;
			return default(T);
		}

		internal static T InChildren<T>(GameObject go)
		{
			if(!go.activeInHierarchy) return default(T);
			T found = Get<T>(go);
			if(found != null) return found;
			foreach(Transform child in go.transform.children)
			{
				found = InChildren<T>(child.gameObject);
				if(found != null) return found;
			}
			return default(T);
		}

		internal static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> list)
		{
			if(!includeInactive && !go.activeInHierarchy) return;
			foreach(Component c in go.components)
				if(c is T t) list.Add(t);
			foreach(Transform child in go.transform.children) CollectInChildren(child.gameObject, includeInactive, list);
		}

		// Instantiate: the whole hierarchy is copied and references inside it point at the copies.
		internal static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			GameObject source = original is Component oc ? oc.gameObject : (GameObject)original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<GameObject> created = new List<GameObject>();
			GameObject copy = CopyTree(source, null, map, created);
			foreach(KeyValuePair<Object, Object> pair in map)
				if(pair.Key is Component src && !(src is Transform))
				{
					CopyFields(src, (Component)pair.Value, map);
					SerializedDefaults((Component)pair.Value);
				}
			copy.name = source.name + "(Clone)";
			if(place)
			{
				copy.transform.position = position;
				copy.transform.rotation = rotation;
			}
			else
			{
				copy.transform.position = source.transform.position;
				copy.transform.rotation = source.transform.rotation;
			}
			if(copy.activeSelf) AwakeAll(copy);
			return map[original];
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<GameObject> created)
		{
			GameObject copy = new GameObject(source.name);
			created.Add(copy);
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.activeSelf = source.activeSelf;
			map[source] = copy;
			if(source.transform is RectTransform) copy.AddComponent<RectTransform>();
			map[source.transform] = copy.transform;
			if(parent != null)
			{
				copy.transform.parent = parent;
				copy.transform.localPosition = source.transform.localPosition;
				copy.transform.localRotation = source.transform.localRotation;
			}
			copy.transform.localScale = source.transform.localScale;
			foreach(Component c in source.components)
			{
				if(c is Transform) continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.gameObject = copy;
				copy.components.Add(cc);
				map[c] = cc;
			}
			foreach(Transform child in source.transform.children) CopyTree(child.gameObject, copy.transform, map, created);
			return copy;
		}

		static readonly Assembly stubs = typeof(Object).Assembly;

		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			for(Type t = src.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
			{
				bool engineType = t.Assembly == stubs;
				foreach(FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if(f.IsInitOnly) continue;
					// The scripts' fields are copied as Unity serializes them: public fields of the kinds it keeps.
					if(!engineType && (!f.IsPublic || f.IsNotSerialized || !Serializable(f.FieldType))) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map));
				}
			}
		}

		// A script's arrays and lists that Unity serializes are never null: unset, they are empty.
		internal static void SerializedDefaults(Component c)
		{
			if(c.GetType().Assembly == stubs) return;
			foreach(FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if(f.IsInitOnly || f.IsNotSerialized || f.GetValue(c) != null || !Serializable(f.FieldType)) continue;
				if(f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
				else if(f.FieldType.IsGenericType) f.SetValue(c, Activator.CreateInstance(f.FieldType));
			}
		}

		static bool Serializable(Type t)
		{
			if(t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || (t.IsValueType && t.Assembly == stubs);
		}

		static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if(value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
			if(value is Array a)
			{
				Array copy = (Array)a.Clone();
				for(int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(copy.GetValue(i), map), i);
				return copy;
			}
			if(value is IList list && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach(object item in list) copy.Add(CopyValue(item, map));
				return copy;
			}
			if(value is Dictionary<string, object> d) return new Dictionary<string, object>(d);
			if(value is Events.UnityEventBase) return Activator.CreateInstance(value.GetType());
			return value;
		}
	}
}
