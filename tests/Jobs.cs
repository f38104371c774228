/*
 * Drives the scene through Scene.Step, one typed line per frame, and checks the resulting player,
 * cameras, interface texts and scoreboard. xUnit makes a new instance per test, so the constructor
 * rebuilds the whole scene each time and keeps the single live Player for the checks.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One class, so that the tests, sharing the stand-in's scene, run one at a time.
public class Jobs {
	readonly Player player;

	public Jobs () {
		Scene.Build();
		player = Object.FindObjectOfType<Player>();
	}

	static T Get<T> (string name) where T : Component => GameObject.Find(name).GetComponent<T>();
	static int[] Row (int index) => Client.myClient.scoreboard.Find(row => row[0] == index);
	/// <summary>
	/// bob joins as player 2, then four 25-point bullets from him spend the 100 health set in
	/// Build.
	/// </summary>
	static void Kill () => Scene.Step("join bob hit 2 hit 2 hit 2 hit 2");

	[Fact]
	public void MovingSetsVelocityAndHoldsTheDeadStill () {
		Scene.Step("W D");
		// W and D hold both axes at 1; movementSpeed 5 along the diagonal gives 5 / √2 ≈ 3.54 on x
		// and z.
		Assert.Equal("(3.54, 0.00, 3.54)", player.GetComponent<Rigidbody>().velocity.ToString());
		Assert.True(player.GetComponent<Animator>().GetBool("Walking"));
		Scene.Step("");
		Assert.False(player.GetComponent<Animator>().GetBool("Walking"));
		Kill();
		Scene.Step("W");
		Assert.Equal(Vector3.zero, player.GetComponent<Rigidbody>().velocity);
	}

	[Fact]
	public void FlashlightTogglesOnKeyDownWithTheMinimap () {
		Light light = player.GetComponentInChildren<Light>();
		Scene.Step("F");
		// F still held in the second step is not a new press, so the light, on by default, turns
		// off once.
		Scene.Step("F");
		Assert.False(light.enabled);
		Assert.Equal(new Rect { x = 1, y = 1 }, Get<Camera>("Minimap Camera").rect);
		Scene.Step("");
		// After a frame with no keys, F counts as a fresh press again.
		Scene.Step("F");
		Assert.True(light.enabled);
		Assert.Equal(new Rect { x = 0.75f, y = 0.5f }, Get<Camera>("Minimap Camera").rect);
	}

	[Fact]
	public void ShootingFiresAnOwnedBulletWithFlashAndSound () {
		Scene.Step("Mouse0");
		Bullet bullet = Object.FindObjectOfType<Bullet>();
		Assert.Equal(Network.player, bullet.owner);
		Assert.NotNull(GameObject.Find("Shot Sound(Clone)"));
		// At 20 units a second, 0.03 seconds moves the bullet 0.6 beyond its start.
		Scene.Step("0.03");
		Assert.Equal(1.6f, bullet.transform.position.z, 3);
		Assert.NotNull(Object.FindObjectOfType<flash_dis>());
		Scene.Step("0.03");
		Assert.Null(Object.FindObjectOfType<flash_dis>());
	}

	[Fact]
	public void BeingHitTakesDamageAndKeepsTheLastHitter () {
		// bob is 2 and carol is 3; one 25-point hit leaves 75.
		Scene.Step("join bob join carol hit 2");
		Assert.Equal(75, player.currentHealth);
		// carol's three hits finish the player, so she, the last hitter, gets the kill and bob
		// gets none.
		Scene.Step("hit 3 hit 3 hit 3");
		Assert.Equal(new[] { 2, 0, 0 }, Row(2));
		Assert.Equal(new[] { 3, 1, 0 }, Row(3));
	}

	[Fact]
	public void DyingParksThePlayerLeavesBloodAndScores () {
		Scene.Step("W");
		Kill();
		Assert.Equal(-50, player.transform.position.y);
		Assert.True(Get<Image>("Black").enabled);
		Assert.Equal(10000, Camera.main.depth);
		GameObject blood = GameObject.Find("Blood(Clone)");
		// z 0.5 is speed 5 over one default 0.1-second frame of walking.
		Assert.Equal("(0.00, 0.01, 0.50)", blood.transform.position.ToString());
		Assert.Matches("^Splatter0[1-5]$", blood.GetComponent<MeshRenderer>().material.mainTexture.name);
		// Row columns are index, kills, deaths.
		Assert.Equal(new[] { 1, 0, 1 }, Row(1));
		Assert.Equal(new[] { 2, 1, 0 }, Row(2));
	}

	[Fact]
	public void DeathByAnUnregisteredShooterCreditsNoKill () {
		// Player 7 never joined, so no row gains the kill.
		Scene.Step("hit 7 hit 7 hit 7 hit 7");
		Assert.Equal(new[] { 1, 0, 1 }, Assert.Single(Client.myClient.scoreboard));
	}

	[Fact]
	public void RespawningCountsDownThenWaitsForAKey () {
		Kill();
		Assert.StartsWith("Can Respawn in 2.", Get<Text>("RespawnText").text);
		// A key pressed before the countdown ends does not respawn.
		Scene.Step("X");
		Assert.True(player.dead);
		// A three-second frame ends the countdown.
		Scene.Step("3");
		Assert.Equal("Press Any Key To Respawn", Get<Text>("RespawnText").text);
		Scene.Step("X");
		Assert.Equal(100, player.currentHealth);
		Assert.False(player.dead || Get<Image>("Black").enabled);
		Vector3 at = player.transform.position;
		Assert.Contains(GameObject.FindGameObjectsWithTag("SpawnPoint"), spawn => spawn.transform.position.Equals(at));
		Assert.Equal(new Vector3(at.x, 20, at.z), GameObject.Find("Minimap Camera").transform.position);
	}

	[Fact]
	public void RespawningWithNoSpawnPointOrMinimapStaysParked () {
		GameObject.FindGameObjectsWithTag("SpawnPoint").ToList().ForEach(Object.Destroy);
		GameObject.Find("Minimap Camera").components.RemoveAll(c => c is Minimap);
		// Start runs again so that whatever it looks up is taken from the changed scene.
		Engine.Call(player, "Start");
		Kill();
		Vector3 parked = player.transform.position;
		Scene.Step("3");
		Scene.Step("X");
		Assert.False(player.dead);
		Assert.Equal(parked, player.transform.position);
	}

	[Fact]
	public void FootprintsMarkAMovingPlayerInItsColour () {
		Scene.Step("W 0.2");
		Scene.Step("W");
		Scene.Step("W");
		Scene.Step("0.5");
		var prints = Engine.objects.Where(g => g.GetComponent<FootPrint>()).Select(g => g.GetComponent<MeshRenderer>()).ToList();
		Assert.Equal(2, prints.Count);
		Assert.Equal(player.playercolor, prints[1].material.color);
		Assert.True(prints[0].transform.localScale.x > 0 && prints[1].transform.localScale.x < 0);
	}

	[Fact]
	public void ScoreboardShowsOnTabWithTheLocalNameInBold () {
		Scene.Step("join bob");
		Scene.Step("Tab");
		Assert.Equal("Name\n\n<b>Player</b>\nbob", Get<Text>("Names").text);
		Assert.Equal("Kills\n\n<b>0</b>\n0", Get<Text>("Kills").text);
		Assert.Equal("Deaths\n\n<b>0</b>\n0", Get<Text>("Deaths").text);
		Assert.True(Get<Image>("Background").enabled);
		Scene.Step("");
		Assert.False(Get<Text>("Names").enabled);
	}

	[Fact]
	public void MinimapFollowsThePlayer () {
		// Engine.Frame moves bodies before any Update runs, so the first D frame only sets the
		// velocity. The second moves 5 × 1 = 5 along x, and the minimap follows at its height of
		// 20.
		Scene.Step("D 1");
		Scene.Step("D 1");
		Assert.Equal(new Vector3(5, 20, 0), GameObject.Find("Minimap Camera").transform.position);
	}

	[Fact]
	public void CubeTurnsAndBobs () {
		Transform cube = Object.FindObjectOfType<Movement>().transform;
		Scene.Step("0.5");
		Assert.Equal(5, cube.rotation.eulerAngles.y, 3);
		Assert.Equal(1.5f, cube.position.y, 3);
	}

	[Fact]
	public void LeavingRemovesThePlayer () {
		player.Clean();
		// Clean takes the Gun child away along with the player.
		Assert.Null(Object.FindObjectOfType<Player>());
		Assert.Null(GameObject.Find("Gun"));
	}
}
