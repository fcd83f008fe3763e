// Stand-in for the Unity engine, which no package registry serves: only the members that src/ calls,
// written from those calls, and the engine's own part that they need to run (a scene of objects, the
// mouse, the frame loop), which a host drives through Engine. It renders nothing and sounds nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum KeyCode { Mouse0 }
	public enum Space { World }
	public class HideInInspector : Attribute { }

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 right => new Vector3(1, 0, 0);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public float magnitude => MathF.Sqrt(Dot(this, this));
		public Vector3 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : zero;
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => a + -b;
		public static Vector3 operator -(Vector3 a) => a * -1;
		public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
		public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
		public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		public static Vector3 ProjectOnPlane(Vector3 v, Vector3 n) => v - n * (Dot(v, n) / Dot(n, n));
		public static float Angle(Vector3 a, Vector3 b)
		{
			float d = a.magnitude * b.magnitude;
			return d < 1e-15f ? 0 : MathF.Acos(Mathf.Clamp(Dot(a, b) / d, -1, 1)) / Mathf.Deg2Rad;
		}
		// Turns v by a positive angle in degrees about axis k: v cos a + (k x v) sin a + k (k . v)(1 - cos a).
		internal static Vector3 Turn(Vector3 v, Vector3 k, float degrees)
		{
			float a = degrees * Mathf.Deg2Rad;
			k = k.normalized;
			return v * MathF.Cos(a) + Cross(k, v) * MathF.Sin(a) + k * (Dot(k, v) * (1 - MathF.Cos(a)));
		}
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask mask) => mask.value;
		public static implicit operator LayerMask(int value) => new LayerMask { value = value };
	}

	public static class Mathf
	{
		public const float Deg2Rad = MathF.PI / 180;
		public static float Sign(float f) => f >= 0 ? 1 : -1;
		public static float Abs(float f) => MathF.Abs(f);
		public static float Cos(float f) => MathF.Cos(f);
		public static float Sin(float f) => MathF.Sin(f);
		public static float Min(params float[] values) => values.Min();
		public static float Max(params float[] values) => values.Max();
		public static T Clamp<T>(T value, T min, T max) where T : IComparable<T> => value.CompareTo(min) < 0 ? min : value.CompareTo(max) > 0 ? max : value;
		public static float Clamp01(float value) => Clamp(value, 0, 1);
		public static float Repeat(float t, float length) => Clamp(t - MathF.Floor(t / length) * length, 0, length);
		public static float MoveTowards(float current, float target, float maxDelta) => Abs(target - current) <= maxDelta ? target : current + Sign(target - current) * maxDelta;
	}

	public static class Time
	{
		public static float fixedDeltaTime => 0.02f;
		public static float deltaTime => fixedDeltaTime;
	}

	public static class Input
	{
		internal static bool held, wasHeld;
		public static Vector3 mousePosition { get; internal set; }
		public static bool GetKey(KeyCode key) => held;
		public static bool GetKeyDown(KeyCode key) => held && !wasHeld;
		public static bool GetKeyUp(KeyCode key) => !held && wasHeld;
	}

	public class Object
	{
		public string name;
		internal bool destroyed;
		public static implicit operator bool(Object o) => o != null && !o.destroyed;
		public static void Destroy(Object o)
		{
			o.destroyed = true;
			Engine.scene.Remove(o as GameObject);
		}
		// Copies the object into the scene; the only objects copied here are blank placeholders.
		public static Object Instantiate(Object original) => new GameObject(original.name + "(Clone)");
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public bool activeSelf { get; private set; } = true;
		public Transform transform { get; }
		internal readonly List<Component> components = new List<Component>();
		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.scene.Add(this);
		}
		public void SetActive(bool value) => activeSelf = value;
		public T AddComponent<T>() where T : Component, new()
		{
			var component = new T { gameObject = this };
			components.Add(component);
			return component;
		}
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	// Position follows the parent; the axes are kept in world space and turn only through Rotate.
	public class Transform : Component
	{
		public Transform parent { get; private set; }
		public Vector3 localPosition;
		public Vector3 position => parent == null ? localPosition : parent.position + localPosition;
		public Vector3 right { get; private set; } = Vector3.right;
		public Vector3 up { get; private set; } = Vector3.up;
		public Vector3 forward { get; private set; } = Vector3.forward;
		// As in the engine, the object keeps its place in the world unless worldPositionStays is false.
		public void SetParent(Transform parent, bool worldPositionStays = true)
		{
			if (worldPositionStays)
				localPosition = position - parent.position;
			this.parent = parent;
		}
		// The scripts turn only about world axes.
		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			right = Vector3.Turn(right, axis, angle);
			up = Vector3.Turn(up, axis, angle);
			forward = Vector3.Turn(forward, axis, angle);
		}
		public void Rotate(Vector3 eulers)
		{
			Vector3 x = right, y = up, z = forward;
			Rotate(z, eulers.z, Space.World);
			Rotate(x, eulers.x, Space.World);
			Rotate(y, eulers.y, Space.World);
		}
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal int frame;
	}

	public class MonoBehaviour : Component
	{
		internal bool started;
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var coroutine = new Coroutine { owner = this, routine = routine, frame = Engine.frame };
			if (routine.MoveNext())
				Engine.routines.Add(coroutine);
			return coroutine;
		}
		internal bool Live => gameObject && gameObject.activeSelf;
		internal void Call(string message) => GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
	}

	public class Camera : Component
	{
		public int cullingMask = -1;
		public static Camera main => Engine.scene.FirstOrDefault(o => o.activeSelf && o.tag == "MainCamera")?.GetComponent<Camera>();
		// Orthographic: the screen point is laid out in world units along the camera's right and up.
		public Ray ScreenPointToRay(Vector3 position) => new Ray(transform.position + transform.right * position.x + transform.up * position.y, transform.forward);
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Collider collider;
	}

	public class Collider : Component { }
	public class SphereCollider : Collider { public float radius = 0.5f; }

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default;
			foreach (var sphere in Engine.scene.Where(o => o.activeSelf).SelectMany(o => o.components).OfType<SphereCollider>())
			{
				Vector3 toOrigin = ray.origin - sphere.transform.position;
				float b = Vector3.Dot(toOrigin, ray.direction);
				float d = b * b - Vector3.Dot(toOrigin, toOrigin) + sphere.radius * sphere.radius;
				float distance = d < 0 ? -1 : -b - MathF.Sqrt(d);
				if (distance >= 0 && distance <= maxDistance)
				{
					maxDistance = distance;
					hitInfo = new RaycastHit { point = ray.origin + ray.direction * distance, collider = sphere };
				}
			}
			return hitInfo.collider != null;
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		public void SetFloat(string name, float value) => floats[name] = value;
		public float GetFloat(string name) => floats.GetValueOrDefault(name);
	}

	public class Renderer : Component { public Material material = new Material(); }
	public class AudioClip : Object { }

	// Nothing sounds here: the plays are counted and the last volume kept, for the host to read.
	public class AudioSource : Component
	{
		public AudioClip clip;
		public int plays;
		public float lastVolume;
		public void PlayOneShot(AudioClip clip, float volumeScale) { plays++; lastVolume = volumeScale; }
	}

	public class ResourceRequest
	{
		internal int frame;
		internal Object placeholder;
		public bool isDone => Engine.frame > frame;
		public Object asset => isDone ? placeholder : null;
	}

	public static class Resources
	{
		// The models are art that the project lacks: each is a blank object named after its path, kept out of the scene.
		public static ResourceRequest LoadAsync<T>(string path) where T : Object
		{
			var placeholder = new GameObject(path);
			Engine.scene.Remove(placeholder);
			return new ResourceRequest { frame = Engine.frame, placeholder = placeholder };
		}
		public static void UnloadUnusedAssets() { }
	}

	// The engine's own part, driven by the host: the scene and one frame at a time.
	public static class Engine
	{
		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static int frame;

		public static void Clear()
		{
			scene.Clear();
			routines.Clear();
			Input.held = false;
		}

		// One frame: the mouse, Awake then Start for new behaviours, FixedUpdate, Update, then the coroutines.
		public static void Frame(bool mouseHeld = false, Vector3 mousePosition = default)
		{
			frame++;
			Input.wasHeld = Input.held;
			Input.held = mouseHeld;
			Input.mousePosition = mousePosition;
			var behaviours = scene.SelectMany(o => o.components).OfType<MonoBehaviour>().Where(b => b.Live).ToList();
			var fresh = behaviours.Where(b => !b.started).ToList();
			fresh.ForEach(b => b.Call("Awake"));
			fresh.ForEach(b => { b.started = true; b.Call("Start"); });
			foreach (string message in new[] { "FixedUpdate", "Update" })
				foreach (var b in behaviours.Where(b => b.Live))
					b.Call(message);
			foreach (var c in routines.ToList().Where(c => c.frame < frame))
			{
				if (c.owner.Live && c.routine.MoveNext())
					c.frame = frame;
				else
					routines.Remove(c);
			}
		}
	}
}

namespace UnityEngine.UI
{
	public class Image : Component { public Color color; }
	public class Text : Component { public Color color; public string text = ""; }
}
