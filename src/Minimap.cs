/*
 * Each frame, once SetPlayer has given a player, places the camera over it, copying its x and z
 * and keeping its own height.
 */
using UnityEngine;

public class Minimap : MonoBehaviour {

	private Player player;

	// Update is called once per frame
	void Update () {
		ResetMinimap();
	}

	public void SetPlayer (Player player) {
		this.player = player;
	}

	public void ResetMinimap () {
		if(player){
			Vector3 position = player.transform.position;
			transform.position = new Vector3(position.x, transform.position.y, position.z);
		}
	}
}
