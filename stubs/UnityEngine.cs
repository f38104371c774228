// A stand-in for the Unity engine, not the engine: one network peer, no renderer, audio, physics or network.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public static class Engine {
	public static List<GameObject> objects = new();
	public static List<(MonoBehaviour b, IEnumerator e)> routines = new();
	public const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	public static void Clear() {
		objects.Clear();
		routines.Clear();
		Input.now.Clear();
		Time.time = 0;
	}

	public static object Call(MonoBehaviour b, string name, params object[] args) {
		MethodInfo m = b.GetType().GetMethod(name, Any);
		return m?.GetParameters().Length == args.Length ? m.Invoke(b, args) : null;
	}

	public static void Frame(float dt, IEnumerable<string> keys) {
		Time.deltaTime = dt;
		Time.time += dt;
		Input.last = Input.now;
		Input.now = new HashSet<string>(keys, StringComparer.OrdinalIgnoreCase);
		foreach (GameObject g in objects)
			if (g.GetComponent<Rigidbody>() is Rigidbody r) g.transform.position += r.velocity * dt;
		for (int i = 0; i < objects.Count; i++)
			foreach (MonoBehaviour b in objects[i].components.OfType<MonoBehaviour>().Where(b => !b.started).ToList()) {
				b.started = true;
				Call(b, "Start");
			}
		// Each routine advances one step per frame, whatever it yielded, and before every Update.
		// Unity waits out a WaitForSeconds and resumes yield null after Update.
		foreach (var r in routines.ToList())
			if (!r.b || !r.e.MoveNext()) routines.Remove(r);
		// Disabled behaviours are updated too, since the check covers only destruction; Unity
		// skips Update on a disabled behaviour.
		foreach (MonoBehaviour b in objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
			if (b) Call(b, "Update");
	}
}

public class Object {
	public string name;
	internal bool gone;

	public static implicit operator bool(Object o) => o != null && !o.gone && !(o is Component c && c.gameObject.gone);

	// The copy's references to its own parts point at the copy's parts.
	public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
		Dictionary<Object, Object> map = new();
		GameObject copy = ((GameObject)original).Copy(map);
		copy.name += "(Clone)";
		foreach (Component c in map.Values.OfType<Component>())
			foreach (FieldInfo f in c.GetType().GetFields(Engine.Any))
				if (f.GetValue(c) is Object v && map.ContainsKey(v)) f.SetValue(c, map[v]);
		copy.transform.position = position;
		copy.transform.rotation = rotation;
		return copy;
	}

	/// <summary>
	/// Removal is immediate, and only whole objects can go, since a Component argument fails the
	/// cast. Unity destroys after the current Update loop and accepts components.
	/// </summary>
	public static void Destroy(Object o) {
		var g = (GameObject)o;
		g.gone = true;
		Engine.objects.Remove(g);
		g.transform.children.ForEach(t => Destroy(t.gameObject));
	}

	public static T FindObjectOfType<T>() where T : Component => Engine.objects.Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);

	internal Object Clone() => (Object)MemberwiseClone();
}

public class GameObject : Object {
	public string tag = "Untagged";
	public List<Component> components = new();
	public Transform transform => GetComponent<Transform>();

	public GameObject(string name) {
		this.name = name;
		AddComponent(typeof(Transform));
		Engine.objects.Add(this);
	}

	public Component AddComponent(Type type) {
		var c = (Component)Activator.CreateInstance(type);
		c.gameObject = this;
		components.Add(c);
		return c;
	}

	public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

	public T GetComponentInChildren<T>() where T : Component =>
		GetComponent<T>() ?? transform.children.Select(t => t.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

	public void SendMessage(string name, params object[] args) {
		foreach (MonoBehaviour b in components.OfType<MonoBehaviour>()) Engine.Call(b, name, args);
	}

	public static GameObject Find(string name) => Engine.objects.Find(g => g.name == name);

	public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.FindAll(g => g.tag == tag).ToArray();

	internal GameObject Copy(Dictionary<Object, Object> map) {
		var g = (GameObject)Clone();
		map[this] = g;
		g.components = components.ConvertAll(c => (Component)(map[c] = c.Clone()));
		Engine.objects.Add(g);
		g.transform.children = transform.children.ConvertAll(t => t.gameObject.Copy(map).transform);
		return g;
	}
}

public class Component : Object {
	public GameObject gameObject;
	public Transform transform => gameObject.transform;
	public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
	public T GetComponentInChildren<T>() where T : Component => gameObject.GetComponentInChildren<T>();
}

public class Transform : Component {
	public Vector3 localPosition, localScale = new(1, 1, 1);
	float yaw;
	Transform up;
	public List<Transform> children = new();

	/// <summary>
	/// Unlike Unity, setting a parent leaves the child in its old parent's children, and null
	/// throws instead of unparenting.
	/// </summary>
	public Transform parent {
		get => up;
		set { up = value; value.children.Add(this); }
	}

	float Yaw => (up ? up.Yaw : 0) + yaw;

	public Vector3 position {
		get => up ? up.position + Turn(localPosition, up.Yaw) : localPosition;
		set => localPosition = up ? Turn(value - up.position, -up.Yaw) : value;
	}

	public Quaternion rotation {
		get => new() { eulerAngles = new(0, Yaw, 0) };
		set => yaw = value.eulerAngles.y - (up ? up.Yaw : 0);
	}

	public Vector3 lossyScale {
		get {
			Vector3 s = up ? up.lossyScale : new(1, 1, 1);
			return new(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z);
		}
	}

	/// <summary>
	/// Only the y angle turns; x and z are ignored, unlike Unity's full rotation.
	/// </summary>
	public void Rotate(float x, float y, float z) => yaw += y;

	public void Translate(float x, float y, float z) => position += Turn(new(x, y, z), Yaw);

	static Vector3 Turn(Vector3 v, float degrees) {
		float c = (float)Math.Cos(degrees * Math.PI / 180), s = (float)Math.Sin(degrees * Math.PI / 180);
		return new(v.x * c + v.z * s, v.y, v.z * c - v.x * s);
	}
}

public class Behaviour : Component {
	public bool enabled = true;
}

public class MonoBehaviour : Behaviour {
	internal bool started;

	public static void print(object message) => Console.WriteLine(message);

	public void StartCoroutine(string name) {
		var e = (IEnumerator)Engine.Call(this, name);
		if (e.MoveNext()) Engine.routines.Add((this, e));
	}
}

public class Camera : Behaviour {
	public float depth;
	public Rect rect;
	public static Camera main => Engine.objects.Find(g => g.tag == "MainCamera")?.GetComponent<Camera>();
}

public class Light : Behaviour { }
public class Collider : Component { }
public class Texture : Object { }

public class Rigidbody : Component {
	public Vector3 velocity;
}

public class AudioSource : Component {
	public float pitch = 1;
}

public class MeshRenderer : Component {
	public Material material;
}

public struct Material {
	public Color color;
	public Texture mainTexture;
}

public class Animator : Component {
	HashSet<string> on = new();
	public void SetBool(string name, bool value) => _ = value ? on.Add(name) : on.Remove(name);
	public bool GetBool(string name) => on.Contains(name);
}

public class NetworkView : Component {
	public int viewID;
	public bool isMine;

	/// <summary>
	/// Only this peer's components receive the call: Others reaches nobody and nothing is buffered.
	/// Unity also sends to remote peers.
	/// </summary>
	public void RPC(string name, RPCMode mode, params object[] args) {
		if (mode != RPCMode.Others) gameObject.SendMessage(name, args);
	}
}

public enum RPCMode { Others, All, AllBuffered }

public static class Network {
	public static int player;
	static int views;

	// The server is player 0; this peer connects as player 1.
	public static void Connect(string ip, int port) {
		player = 1;
		// OnConnectedToServer arrives at once, inside Connect, whereas Unity calls it later, once
		// the connection is made.
		foreach (GameObject g in Engine.objects.ToList()) g.SendMessage("OnConnectedToServer");
	}

	public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group) {
		var g = (GameObject)Object.Instantiate(prefab, position, rotation);
		if (g.GetComponent<NetworkView>() is NetworkView v) {
			v.viewID = ++views;
			v.isMine = true;
		}
		return g;
	}

	public static void Destroy(int viewID) => Object.Destroy(Engine.objects.Find(g => g.GetComponent<NetworkView>()?.viewID == viewID));
	public static void Destroy(GameObject g) => Object.Destroy(g);
	/// <summary>
	/// Does nothing; Unity removes the group's buffered RPCs.
	/// </summary>
	public static void RemoveRPCsInGroup(int group) { }
}

public class RPC : Attribute { }
public class SerializeField : Attribute { }
public class HideInInspector : Attribute { }

public struct Vector3 {
	public float x, y, z;
	public static Vector3 zero;

	public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

	public float sqrMagnitude => x * x + y * y + z * z;
	public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
	public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
	public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
	public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

public struct Quaternion {
	public Vector3 eulerAngles;
	public static Quaternion identity;
}

public struct Rect {
	public float x, y;
}

public struct Color {
	public float r, g, b;
	public static Color red = new(1, 0, 0), green = new(0, 1, 0), blue = new(0, 0, 1), yellow = new(1, 1, 0),
		cyan = new(0, 1, 1), grey = new(0.5f, 0.5f, 0.5f), white = new(1, 1, 1), black = new(0, 0, 0);

	public Color(float r, float g, float b) => (this.r, this.g, this.b) = (r, g, b);

	public override string ToString() => $"({r:F2}, {g:F2}, {b:F2})";
}

public enum KeyCode { F, Tab }

public static class Input {
	public static HashSet<string> now = new(), last = now;
	public static bool anyKey => now.Count > 0;
	public static bool GetKeyDown(KeyCode key) => Down(key.ToString());
	public static bool GetKeyUp(KeyCode key) => last.Contains(key.ToString()) && !now.Contains(key.ToString());
	public static bool GetMouseButtonDown(int button) => Down("Mouse" + button);
	static bool Down(string key) => now.Contains(key) && !last.Contains(key);
	/// <summary>
	/// Gives raw values of -1, 0 or 1; Unity smooths keyboard GetAxis values toward them.
	/// </summary>
	public static float GetAxis(string axis) => axis == "Horizontal" ? Held("D") - Held("A") : Held("W") - Held("S");
	static float Held(string key) => now.Contains(key) ? 1 : 0;
}

public static class Time {
	public static float time, deltaTime;
}

public static class Mathf {
	public static float Sin(float f) => (float)Math.Sin(f);
	public static bool Approximately(float a, float b) => Math.Abs(a - b) < 1e-6f;
}

public static class Random {
	static System.Random random = new();
	public static float Range(float min, float max) => min + random.Next(16777217) / 16777216f * (max - min);
	public static int Range(int min, int max) => random.Next(min, max);
}

public static class Debug {
	public static void Log(object message) => Console.WriteLine(message);
}

public static class Resources {
	public static Object Load(string path) =>
		File.Exists(AppContext.BaseDirectory + "Resources/" + path + ".png") ? new Texture { name = Path.GetFileName(path) } : null;
}
