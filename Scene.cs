// The program's start, in the Unity engine's place: it lays out the scene and runs a frame a typed line.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using static System.Console;

public static class Scene {
	/// <summary>
	/// Kept so that a "hit" in Step can copy a bullet; it is set once, in Build.
	/// </summary>
	static GameObject bulletPrefab;
	/// <summary>
	/// Highest player index given out so far. Build sets it to this peer's 1, so the first "join"
	/// gets 2.
	/// </summary>
	static int peers;

	public static void Main () {
		Build();
		for (string line; (line = ReadLine()) != null;)
			Step(line);
	}

	static GameObject Make (string name, params Type[] types) {
		var g = new GameObject(name);
		foreach (Type t in types)
			g.AddComponent(t);
		return g;
	}

	// A prefab is kept out of the scene.
	static GameObject Prefab (GameObject g) {
		// Objects outside Engine.objects get no Start or Update, and Find does not see them. Only
		// direct children are taken out, which covers every prefab built here.
		Engine.objects.Remove(g);
		g.transform.children.ForEach(t => Engine.objects.Remove(t.gameObject));
		return g;
	}

	static GameObject Sound (string name) => Prefab(Make(name + " Sound", typeof(AudioSource)));

	/// <summary>
	/// Clears the engine first, so each call (one per test constructor) starts from an empty scene,
	/// with no held keys and time zero.
	/// </summary>
	public static void Build () {
		Engine.Clear();
		Make("Main Camera", typeof(Camera), typeof(CameraScript)).tag = "MainCamera";
		Make("Spotlight", typeof(Spotlight));
		Make("Cube", typeof(Movement));
		GameObject minimap = Make("Minimap Camera", typeof(Camera), typeof(Minimap));
		minimap.GetComponent<Camera>().rect = new Rect { x = 0.75f, y = 0.5f };
		minimap.transform.position = new(0, 20, 0);
		foreach (string name in new[] { "RespawnText", "Names", "Kills", "Deaths" })
			Make(name, typeof(Text));
		Make("Black", typeof(Image)).GetComponent<Image>().enabled = false;
		Make("Background", typeof(Image));
		Make("Scoreboard", typeof(Scoreboard_Writer));
		for (int i = 0; i < 3; i++) {
			GameObject spawn = Make("SpawnPoint");
			spawn.tag = "SpawnPoint";
			spawn.transform.position = new(i * 10 - 10, 0, 10);
		}

		GameObject player = Make("Player", typeof(NetworkView), typeof(Rigidbody), typeof(Animator), typeof(Collider), typeof(Player), typeof(SpawnFootPrint));
		Make("Flashlight", typeof(Light)).transform.parent = player.transform;
		Transform gun = Make("Gun").transform;
		gun.parent = player.transform;
		gun.localPosition = new(0, 0, 1);
		Player script = player.GetComponent<Player>();
		// The prefab's serialized values.
		typeof(Player).GetField("movementSpeed", Engine.Any).SetValue(script, 5f);
		typeof(Player).GetField("healthPoints", Engine.Any).SetValue(script, 100);
		script.gun = gun;
		script.bulletPrefab = bulletPrefab = Prefab(Make("Bullet", typeof(NetworkView), typeof(Bullet)));
		script.muzzleflash = Prefab(Make("Muzzle Flash", typeof(flash_dis)));
		script.bullet_sound = Sound("Shot");
		script.pain_sound = Sound("Pain");
		script.death_sound = Sound("Death");
		script.bloodPrefab = Prefab(Make("Blood", typeof(MeshRenderer)));
		SpawnFootPrint feet = player.GetComponent<SpawnFootPrint>();
		feet.step_sound = Sound("Step");
		feet.foot_prefab = Prefab(Make("FootPrint", typeof(NetworkView), typeof(MeshRenderer), typeof(FootPrint)));
		// The player object itself becomes the prefab, so no live Player exists until Client
		// copies it on connecting.
		Make("Network", typeof(NetworkView), typeof(Client)).GetComponent<Client>().playerPrefab = Prefab(player);

		// A zero-length frame runs every Start, so Client connects as player 1, announces itself
		// and spawns the live player. peers is read only after that.
		Step("0");
		peers = Network.player;
	}

	public static void Step (string line) {
		var before = Engine.objects.ToList();
		List<string> keys = new();
		// One tenth of a second unless the line holds a number; if there are several numbers, the
		// last wins.
		float dt = 0.1f;
		// For example, "W D 0.5" holds W and D for half a second, and "join bob hit 2" adds bob
		// and then shoots as player 2.
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < words.Length; i++) {
			if (words[i] == "join") {
				// The word after join is the name; ++i steps past it so it is not also read as a
				// key.
				GameObject.Find("Network").GetComponent<NetworkView>().RPC("AddPlayer", RPCMode.AllBuffered, ++peers, words[++i]);
				WriteLine(words[i] + " joined as player " + peers);
			} else if (words[i] == "hit") {
				// The physics engine would tell the bullet of the contact.
				Player target = GameObject.FindObjectOfType<Player>();
				var bullet = (GameObject)GameObject.Instantiate(bulletPrefab, target.transform.position, target.transform.rotation);
				// A missing owner word throws IndexOutOfRangeException; a non-numeric one throws
				// FormatException.
				bullet.GetComponent<NetworkView>().RPC("SetOwner", RPCMode.All, int.Parse(words[++i]));
				bullet.SendMessage("OnTriggerEnter", target.GetComponent<Collider>());
			} else if (float.TryParse(words[i], out float seconds)) {
				dt = seconds;
			} else {
				keys.Add(words[i]);
			}
		}
		Engine.Frame(dt, keys);

		Player player = GameObject.FindObjectOfType<Player>();
		Transform minimap = GameObject.Find("Minimap Camera").transform;
		Rect view = minimap.GetComponent<Camera>().rect;
		if (player)
			WriteLine($"player {player.transform.position} health {player.currentHealth} light {On(player.GetComponentInChildren<Light>())}"
				+ $" bullets [{string.Join(" ", Engine.objects.Where(g => g.GetComponent<Bullet>()).Select(g => g.transform.position))}]"
				+ $" minimap {minimap.position} viewport ({view.x}, {view.y}) depth {Camera.main.depth}"
				+ $" black {On(GameObject.Find("Black").GetComponent<Image>())} respawn \"{Shown("RespawnText")}\"");
		if (GameObject.Find("Names").GetComponent<Text>().enabled)
			WriteLine("scoreboard " + string.Join(" | ", new[] { "Names", "Kills", "Deaths" }.Select(n => Shown(n).Replace('\n', ' '))));
		// Objects made and destroyed within the same step appear in neither list, such as a bullet
		// that hits.
		foreach (GameObject g in Engine.objects.Except(before)) {
			MeshRenderer art = g.GetComponent<MeshRenderer>();
			WriteLine($"+ {g.name} at {g.transform.position}" + (art ? $" colour {art.material.color} texture {art.material.mainTexture?.name}"
				+ (g.transform.localScale.x < 0 ? " mirrored" : "") : ""));
		}
		foreach (GameObject g in before.Except(Engine.objects))
			WriteLine($"- {g.name} at {g.transform.position}");
	}

	static string On (Behaviour b) => b.enabled ? "on" : "off";

	static string Shown (string name) => GameObject.Find(name).GetComponent<Text>().text;
}
