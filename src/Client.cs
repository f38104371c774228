/*
 * Holds the scoreboard as rows of player index, kills and deaths, with each name kept at the same
 * position in names. Start connects; on connecting, the client announces itself through AddPlayer
 * and spawns its own player from playerPrefab, giving it its index. The GotKill and GotKilled RPCs
 * raise the kill or death count of every row with that index.
 */
using UnityEngine;
using System.Collections.Generic;

public class Client : MonoBehaviour {

	public static Client myClient;

	public string ip = "127.0.0.1";
	public int port = 25000;
	public string playerName = "Player";
	public GameObject playerPrefab;

	public List<int[]> scoreboard = new List<int[]>();
	public List<string> names = new List<string>();

	void Start () {
		myClient = this;
		Network.Connect(ip, port);
	}

	void OnConnectedToServer () {
		int index = int.Parse(Network.player.ToString());
		GetComponent<NetworkView>().RPC("AddPlayer", RPCMode.AllBuffered, index, playerName);

		GameObject player = Network.Instantiate(playerPrefab, transform.position, Quaternion.identity, 0) as GameObject;
		player.GetComponent<Player>().SetOwner(index);
	}

	[RPC]
	void AddPlayer (int index, string name) {
		scoreboard.Add(new int[] {index, 0, 0});
		names.Add(name);
	}

	[RPC]
	void GotKilled (int index) {
		AddTo(index, 2);
	}

	[RPC]
	void GotKill (int index) {
		AddTo(index, 1);
	}

	void AddTo (int index, int column) {
		// An index with no row changes nothing.
		foreach (int[] row in scoreboard){
			if(row[0] == index)
				row[column]++;
		}
	}

	public string GetName () {
		return playerName;
	}
}
