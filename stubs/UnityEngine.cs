// Stand-in for the Unity engine, not Unity: only the members the game's scripts call, plus the
// frame step (Host.Frame), the input a host sets for one frame and a GUI that prints each call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;
		private bool m_destroyed;

		// As in Unity, a destroyed object compares equal to null and converts to false.
		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.m_destroyed; }
		public static bool operator ==(Object a, Object b) { return a ? ReferenceEquals(a, b) : !b; }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return base.Equals(o); }
		public override int GetHashCode() { return base.GetHashCode(); }

		/// <summary>
		/// Here the object is marked destroyed at once, and only the GameObject's own components go
		/// with it; Unity waits until the end of the frame and also destroys child objects.
		/// </summary>
		public static void Destroy(Object o) {
			o.m_destroyed = true;
			GameObject g = o as GameObject;
			if (!ReferenceEquals(g, null)) {
				GameObject.s_live.Remove(g);
				g.m_components.ForEach(c => c.m_destroyed = true);
			}
		}

		public static void DontDestroyOnLoad(GameObject g) { g.m_keep = true; }
	}

	public class GameObject : Object {
		internal static List<GameObject> s_live = new List<GameObject>();
		internal List<Component> m_components = new List<Component>();
		internal bool m_keep;
		public int layer;
		public Transform transform;

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			s_live.Add(this);
		}

		public T AddComponent<T>() where T : Component, new() {
			T c = new T { gameObject = this, name = name };
			m_components.Add(c);
			Host.Call(c, "Awake");
			return c;
		}

		public T GetComponent<T>() where T : Component { return m_components.OfType<T>().FirstOrDefault(); }

		public static GameObject Find(string name) { return s_live.Find(g => g.name == name); }
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }

		public T[] GetComponentsInChildren<T>() where T : Component {
			return gameObject.m_components.OfType<T>().Concat(transform.m_children.SelectMany(t => t.GetComponentsInChildren<T>())).ToArray();
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool m_started;
	}

	public class Transform : Component, IEnumerable {
		internal List<Transform> m_children = new List<Transform>();
		private Transform m_parent;
		public Vector3 localPosition;

		public Transform parent {
			get { return m_parent; }
			// Unlike Unity, setting the parent keeps localPosition rather than the world position,
			// leaves the child in its old parent's list and throws on null.
			set { m_parent = value; value.m_children.Add(this); }
		}

		public Vector3 position {
			// Only offsets add up here; Unity's position also applies the parents' rotation and
			// scale.
			get { return m_parent ? m_parent.position + localPosition : localPosition; }
		}

		public Transform FindChild(string name) { return m_children.Find(t => t.name == name); }
		public IEnumerator GetEnumerator() { return m_children.GetEnumerator(); }
	}

	// The Unity player's frame: Start once before a behaviour's first Update, then Update and OnGUI.
	public static class Host {
		public static void Frame(float deltaTime) {
			Time.time += deltaTime;
			var all = GameObject.s_live.SelectMany(g => g.m_components).OfType<MonoBehaviour>().ToList();
			foreach (var b in all) {
				if (b && b.enabled && !b.m_started) {
					b.m_started = true;
					Call(b, "Start");
				}
			}
			// Each behaviour gets one OnGUI call per frame here; Unity calls OnGUI several times
			// per frame, once for each GUI event.
			foreach (string method in new[] { "Update", "OnGUI" }) {
				foreach (var b in all) {
					if (b && b.enabled && b.m_started) {
						Call(b, method);
					}
				}
			}
			Input.mouseButtonUp = -1;
			Input.keyDown = KeyCode.None;
		}

		internal static void Call(object o, string method) {
			MethodInfo m = o.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m != null) {
				m.Invoke(o, null);
			}
		}
	}

	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
	}

	public struct Rect {
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public float xMax { get { return x + width; } }
		public float yMax { get { return y + height; } }
		public bool Contains(Vector2 p) { return p.x >= x && p.x < xMax && p.y >= y && p.y < yMax; }
		public override string ToString() { return string.Format("({0}, {1}, {2}, {3})", x, y, width, height); }
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static Color green { get { return new Color(0, 1, 0, 1); } }
		public static Color red { get { return new Color(1, 0, 0, 1); } }
		public override string ToString() { return string.Format("RGBA({0:0.##}, {1:0.##}, {2:0.##}, {3:0.##})", r, g, b, a); }
	}

	public static class Mathf {
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Max(float a, float b) { return Math.Max(a, b); }
		public static float Clamp01(float f) { return Math.Clamp(f, 0, 1); }
	}

	public static class Time {
		public static float time;
	}

	public static class Debug {
		public static void LogWarning(object message) { Console.Error.WriteLine(message); }
	}

	public static class Screen {
		public static int width = 800;
		public static int height = 600;
	}

	public enum TextAlignment { Left, Center, Right }

	public enum KeyCode { None, Escape, M }

	public static class Input {
		public static Vector3 mousePosition;
		public static int mouseButtonUp = -1;
		public static KeyCode keyDown;
		public static bool GetMouseButtonUp(int button) { return button == mouseButtonUp; }
		public static bool GetKeyDown(KeyCode key) { return key == keyDown; }
	}

	public class Texture : Object { }

	public class AudioClip : Object { }

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop;

		public void Play() { Console.WriteLine("Audio play {0}{1}", clip.name, loop ? " (loop)" : ""); }

		public void PlayOneShot(AudioClip c) { Console.WriteLine("Audio play {0}", c.name); }
	}

	public static class RenderSettings {
		public static bool fog;
		public static Color ambientLight;
	}

	public static class GUI {
		public static Color color = Color.white;
		public static int depth;

		private static void Draw(string call, Rect r, string content) {
			Console.WriteLine("{0} {1} {2}{3}", call, r, content, color.Equals(Color.white) ? "" : " " + color);
		}

		public static void Label(Rect r, string text) { Draw("Label", r, text); }
		public static void Box(Rect r, string text) { Draw("Box", r, text); }
		public static void DrawTexture(Rect r, Texture t) { Draw("DrawTexture", r, t.name); }
		public static void DrawTextureWithTexCoords(Rect r, Texture t, Rect uv) { Draw("DrawTextureWithTexCoords", r, t.name + " " + uv); }

		public static bool Button(Rect r, string text) {
			Draw("Button", r, text);
			return Input.GetMouseButtonUp(0) && r.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));
		}
	}

	public static class Application {
		public static string persistentDataPath = ".";
		public static string loadedLevelName = "";

		/// <summary>
		/// Here old objects are destroyed at once and the new name shows immediately; Unity
		/// finishes the load in the next frame.
		/// </summary>
		public static void LoadLevel(string name) {
			foreach (var g in GameObject.s_live.Where(g => !g.m_keep).ToList()) {
				Object.Destroy(g);
			}
			loadedLevelName = name;
		}
	}

	// Kept as "key=value" lines in prefs.txt in persistentDataPath.
	public static class PlayerPrefs {
		private static Dictionary<string, string> Load() {
			string file = Path.Combine(Application.persistentDataPath, "prefs.txt");
			var prefs = new Dictionary<string, string>();
			if (File.Exists(file)) {
				foreach (string line in File.ReadAllLines(file)) {
					string[] kv = line.Split('=');
					prefs[kv[0].Trim()] = kv[1].Trim();
				}
			}
			return prefs;
		}

		public static bool HasKey(string key) { return Load().ContainsKey(key); }
		/// <summary>
		/// A missing key throws here, whereas Unity's GetInt returns 0.
		/// </summary>
		public static int GetInt(string key) { return int.Parse(Load()[key]); }
	}
}
