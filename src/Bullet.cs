/*
 * Flies forward along its own facing at speed units a second. On touching a Player it deals damage
 * credited to owner, then destroys itself.
 */
using UnityEngine;

public class Bullet : MonoBehaviour {

	public float speed = 20;
	public int damage = 25;
	public int owner;

	// Update is called once per frame
	void Update () {
		transform.Translate(0, 0, speed * Time.deltaTime);
	}

	[RPC]
	void SetOwner (int index) {
		owner = index;
	}

	void OnTriggerEnter (Collider other) {
		Player player = other.GetComponent<Player>();
		if(player){
			player.Damage(damage, owner);
			Destroy(gameObject);
		}
	}
}
