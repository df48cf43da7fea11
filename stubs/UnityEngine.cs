// Stand-in for the Unity engine, which can't be had here: only the members that src/ and the
// example call. What plays or shows says so on standard output.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine.SocialPlatforms;

namespace UnityEngine {
	public class Object {
		public string name;

		// A named clone at the position and rotation given, live in the level.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			// Only a bare object with a name and a transform: unlike Unity, which copies the
			// original's components and children, this clone gets none of them.
			GameObject clone = new GameObject(original.name + "(Clone)");
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			return clone;
		}

		// Takes the object, and all that is below it, out of the level.
		public static void Destroy(Object obj) {
			// Takes effect at once and runs no OnDestroy, and the cast throws for anything but a
			// GameObject; Unity waits for the end of the frame, calls OnDestroy and can destroy a
			// lone component.
			foreach (Transform below in ((GameObject)obj).GetComponentsInChildren<Transform>()) {
				GameObject.live.Remove(below.gameObject);
			}
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public Rigidbody2D rigidbody2D => GetComponent<Rigidbody2D>();
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class GameObject : Object {
		// The live objects of the loaded level, where the example steps and lists them.
		public static readonly List<GameObject> live = new List<GameObject>();
		readonly List<Component> components = new List<Component>();
		public readonly Transform transform;
		public bool activeSelf { get; private set; } = true;

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			live.Add(this);
		}

		public void SetActive(bool value) => activeSelf = value;

		public Component AddComponent(Type componentType) {
			Component component = (Component)Activator.CreateInstance(componentType);
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public T GetComponent<T>() => GetComponents<T>().FirstOrDefault();
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();
		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

		// Itself first, then every object below it.
		public T[] GetComponentsInChildren<T>() =>
			GetComponents<T>().Concat(transform.children.SelectMany(child => child.gameObject.GetComponentsInChildren<T>())).ToArray();

		// Calls the named method, private ones too, on each script of the object.
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			bool received = false;
			// Scripts of an inactive object get the message too, and a missing receiver is printed
			// to standard output; Unity sends nothing to inactive objects and logs an error.
			foreach (MonoBehaviour script in GetComponents<MonoBehaviour>()) {
				MethodInfo method = script.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (method != null) {
					method.Invoke(script, method.GetParameters().Length == 0 ? null : new[] { value });
					received = true;
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver) {
				Debug.Log("SendMessage " + methodName + " has no receiver!");
			}
		}
	}

	public class Transform : Component {
		public Vector3 localPosition;
		public Quaternion rotation = Quaternion.identity;
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;

		// A child keeps its place relative to its parent's position; rotation is not passed down.
		public Vector3 position {
			get => parent == null ? localPosition : parent.position + localPosition;
			set => localPosition = parent == null ? value : value - parent.position;
		}

		public Transform parent {
			get => parentTransform;
			// The child keeps its localPosition, so its world position moves with the new parent;
			// Unity's parent setter keeps the world position and changes the local one.
			set {
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		public Transform GetChild(int index) => children[index];

		public void RotateAround(Vector3 point, Vector3 axis, float angle) {
			Quaternion turn = Quaternion.AngleAxis(angle, axis);
			position = point + turn * (position - point);
			rotation = turn * rotation;
		}
	}

	public enum RigidbodyInterpolation2D { None, Interpolate, Extrapolate }

	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public RigidbodyInterpolation2D interpolation;
	}

	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 right => new Vector3(1, 0, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public static Vector3 back => new Vector3(0, 0, -1);
		public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
		/// <summary>
		/// A zero vector divides by zero and gives NaN here, where Unity returns the zero vector.
		/// </summary>
		public Vector3 normalized => this / magnitude;

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);

		// Turns a towards b by the share t of the angle between them, as directions, while its
		// length goes from a's towards b's.
		public static Vector3 Slerp(Vector3 a, Vector3 b, float t) {
			t = Math.Clamp(t, 0f, 1f);
			float lengthA = a.magnitude, lengthB = b.magnitude;
			if (lengthA == 0 || lengthB == 0) {
				return a + (b - a) * t;
			}
			Vector3 from = a / lengthA, to = b / lengthB;
			float length = lengthA + (lengthB - lengthA) * t;
			float cos = Math.Clamp(from.x * to.x + from.y * to.y + from.z * to.z, -1f, 1f);
			Vector3 side = to - from * cos;
			if (side.magnitude < 1e-6f) {
				return from * length;
			}
			double angle = Math.Acos(cos) * t;
			return (from * (float)Math.Cos(angle) + side.normalized * (float)Math.Sin(angle)) * length;
		}

		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
	}

	public struct Quaternion {
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		// Turns about z first, then x, then y.
		public static Quaternion Euler(float x, float y, float z) =>
			AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);

		internal static Quaternion AngleAxis(float angle, Vector3 axis) {
			double half = angle * Math.PI / 360;
			Vector3 turn = axis.normalized * (float)Math.Sin(half);
			return new Quaternion(turn.x, turn.y, turn.z, (float)Math.Cos(half));
		}

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		public static Vector3 operator *(Quaternion q, Vector3 v) {
			Quaternion turned = q * new Quaternion(v.x, v.y, v.z, 0) * new Quaternion(-q.x, -q.y, -q.z, q.w);
			return new Vector3(turned.x, turned.y, turned.z);
		}
	}

	public static class Time {
		public static float fixedDeltaTime = 0.02f;
		/// <summary>
		/// Only stored: nothing in this stub reads it, whereas in Unity it scales deltaTime and how
		/// often FixedUpdate runs.
		/// </summary>
		public static float timeScale = 1f;
	}

	public static class Random {
		static readonly System.Random random = new System.Random();
		/// <summary>
		/// Never returns max, since NextDouble stays below 1; Unity's float Range includes max.
		/// </summary>
		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
	}

	public class AudioClip : Object {
	}

	public class AudioSource : Behaviour {
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) =>
			Debug.Log("play " + clip.name + " at " + position + ", volume " + AudioListener.volume);
	}

	public static class AudioListener {
		public static float volume = 1f;
	}

	public class Animator : Behaviour {
		public void SetTrigger(string name) => Debug.Log(gameObject.name + ": trigger " + name);
	}

	public class ParticleSystem : Component {
		public float playbackSpeed = 1f;
	}

	public class Sprite : Object {
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; a = 1f; }
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
	}

	// Kept in memory for the run.
	public static class PlayerPrefs {
		public static readonly SortedDictionary<string, int> values = new SortedDictionary<string, int>(StringComparer.Ordinal);
		public static int GetInt(string key, int defaultValue) => values.TryGetValue(key, out int value) ? value : defaultValue;
		public static void SetInt(string key, int value) => values[key] = value;
	}

	public static class Application {
		public static int loadedLevel;
		// The level asked for, kept for the example to load; -1 while none is.
		public static int levelToLoad = -1;

		/// <summary>
		/// Loads nothing and returns nothing, unlike Unity, which returns an AsyncOperation and
		/// loads the level over later frames.
		/// </summary>
		public static void LoadLevelAsync(int index) {
			Debug.Log("LoadLevelAsync " + index);
			levelToLoad = index;
		}
	}

	public static class Debug {
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class Social {
		static ISocialPlatform active;

		// Signed out until a platform is activated; setting null puts that back.
		public static ISocialPlatform Active {
			get => active ??= new SignedOutPlatform();
			set => active = value;
		}

		public static ILocalUser localUser => Active.localUser;
		public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);
		public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
		public static void ShowAchievementsUI() => Active.ShowAchievementsUI();

		class SignedOutPlatform : ISocialPlatform, ILocalUser {
			public ILocalUser localUser => this;
			public bool authenticated => false;
			public void Authenticate(Action<bool> callback) => callback(false);
			public void ReportScore(long score, string board, Action<bool> callback) => callback(false);
			public void ReportProgress(string achievementID, double progress, Action<bool> callback) => callback(false);
			public void ShowLeaderboardUI() => Debug.Log("Leaderboards: signed out");
			public void ShowAchievementsUI() => Debug.Log("Achievements: signed out");
		}
	}

	// A Java object of Android's: records the calls made on it; startActivity prints the intent.
	public class AndroidJavaObject {
		readonly string className;
		readonly List<string> calls = new List<string>();

		public AndroidJavaObject(string className) { this.className = className; }

		public T Call<T>(string methodName, params object[] args) {
			calls.Add(methodName + "(" + string.Join(", ", args) + ")");
			// Every call gives the default of T; Unity's calls the Java method and returns its
			// result.
			return default;
		}

		public void Call(string methodName, params object[] args) {
			Call<object>(methodName, args);
			if (methodName == "startActivity") {
				Debug.Log(className + ".startActivity: " + args[0]);
			}
		}

		// A static field stands for itself: its name as a string, else an object of that name.
		public T GetStatic<T>(string fieldName) {
			string name = className + "." + fieldName;
			return (T)(typeof(T) == typeof(string) ? name : (object)new AndroidJavaObject(name));
		}

		public override string ToString() => className + " " + string.Join(", ", calls);
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) : base(className) { }
	}
}
