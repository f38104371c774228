/*
 * Drives one networked player. The owning instance reads input each frame to move, shoot and
 * toggle its flashlight, while copies it doesn't own only hold their rigidbody still. Damage
 * lowers currentHealth, and the owner's next Update notices zero or less, broadcasts the kill,
 * hides the body under the map and starts RespawnDelay. That coroutine waits out deathTimer and
 * then a key press before RespawnStart places the player at a spawn point and the Respawn RPC
 * restores health on every copy.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Player : MonoBehaviour {

	/// <summary>
	/// Index of the player who dealt the latest Damage; it stays -1 if nobody did, and it is sent
	/// as is in GotKill.
	/// </summary>
	private int lastHitIndex = -1;
	
	public GameObject bulletPrefab, muzzleflash;
	public Transform gun;
	public GameObject bullet_sound,pain_sound,death_sound, bloodPrefab;
	
	[SerializeField]
	private float movementSpeed;

	[SerializeField]
	private int healthPoints;

	public int currentHealth;
	private Light flashlight;
	public NetworkView networkView;

	/// <summary>
	/// Equals 1/√2, so diagonal input keeps the speed of one axis: with movementSpeed 5, each axis
	/// becomes 3.54 and the total stays near 5.
	/// </summary>
	public readonly float piover4 = 0.707106781f;
	private float deathDelay = 3;

	private int playerIndex;

	public bool dead = false;
	public float deathTimer = 3;
	public Text respawnText;
	public Color playercolor;
	
	private Minimap minimap;
	
	static readonly Color[] colorlist = {Color.red, Color.green, Color.blue, Color.yellow, Color.cyan, Color.grey, Color.white, Color.black};

	void Start () {
		flashlight = GetComponentInChildren<Light>();
		networkView = GetComponent<NetworkView>();
		minimap = FindObjectOfType<Minimap>();
		
		respawnText = GameObject.Find("RespawnText").GetComponent<Text>();
		
		print("Spawned");

		if(networkView.isMine){
			if(minimap){
				minimap.ResetMinimap();
				minimap.SetPlayer(this);
			}
		}
		
		currentHealth = healthPoints;
		
		
		// Wraps the index over the eight colours, so index 9 gives green like index 1.
		playercolor = colorlist[playerIndex % colorlist.Length];
		
	}
	
	void Update () {
		if(!dead && networkView.isMine){//If this is the network's character, controll it
			if(currentHealth <= 0){
				//Player is dead
				GameObject death = Network.Instantiate(death_sound, transform.position,transform.rotation,1) as GameObject;
		 		death.GetComponent<AudioSource>().pitch+= Random.Range(-0.1f, 0.1f);
				Debug.Log("Dying : " +currentHealth);
				Client.myClient.GetComponent<NetworkView>().RPC("GotKilled", RPCMode.All, playerIndex); 
				Client.myClient.GetComponent<NetworkView>().RPC("GotKill", RPCMode.All, lastHitIndex); 
				
				dead = true;
				deathTimer = deathDelay;
				
				GetComponent<NetworkView>().RPC("SpawnBlood", RPCMode.All, new Vector3(transform.position.x, 0.01f, transform.position.z), Random.Range(1, 6));

				// Hides the body 50 units below the ground at a random x and z until RespawnStart
				// moves it.
				transform.position = new Vector3(Random.Range(-50, 50),-50 , Random.Range(-50, 50)); //Reset player to a dumb location
				Camera.main.depth = 10000; //set first person camera in front
				
				GameObject.Find("Black").GetComponent<Image>().enabled = true;
				
				StartCoroutine("RespawnDelay");
				
			}
		
			float xMov = Input.GetAxis("Horizontal")*movementSpeed;
			float zMov = Input.GetAxis("Vertical")*movementSpeed;

			if(xMov != 0 && zMov !=0){
				xMov*=piover4;
				zMov*=piover4;
			}
				
			GetComponent<Rigidbody>().velocity = new Vector3(xMov, 0, zMov); 
			
			if(!Mathf.Approximately(GetComponent<Rigidbody>().velocity.sqrMagnitude, 0))
				GetComponent<Animator>().SetBool("Walking", true);
			else
				GetComponent<Animator>().SetBool("Walking", false);
			
			if(Input.GetKeyDown(KeyCode.F)){
				// Other copies only toggle the light, while the owner also moves its minimap
				// camera through ToggleLightLoc.
				networkView.RPC("ToggleLight", RPCMode.Others);
				ToggleLightLoc();
			}
			
			
			
			if(Input.GetMouseButtonDown(0)){
				// The bullet and muzzle flash go in network group 0 and the sounds in group 1, the
				// two groups that Clean purges.
				GameObject go = Network.Instantiate(bulletPrefab, gun.position, transform.rotation, 0) as GameObject; // Bullet
				go.GetComponent<NetworkView>().RPC("SetOwner", RPCMode.All, playerIndex);
				Network.Instantiate(muzzleflash, gun.position, transform.rotation, 0);
				GameObject shoot = Network.Instantiate(bullet_sound, transform.position, transform.rotation, 1) as GameObject;
				shoot.GetComponent<AudioSource>().pitch += Random.Range(-0.2f, 0.2f);
			}
			
		} else { //if dead or not the network's character, don't let it move
			GetComponent<Rigidbody>().velocity = Vector3.zero; 	
		}
        
	}
	
	public void Damage(int amount, int lastHitIndex){
		Debug.Log ("Damaged");
		
		
		// Death is not handled here; the owner's next Update sees currentHealth at or below zero.
		currentHealth-=amount;

		GameObject pain = Network.Instantiate(pain_sound, transform.position,transform.rotation,1) as GameObject;
		pain.GetComponent<AudioSource>().pitch+= Random.Range(-0.2f, 0.2f);
		
		this.lastHitIndex = lastHitIndex;
	}
	
	public void SetOwner(int index){
		playerIndex = index;
	}
	
	public void ToggleLightLoc(){
		flashlight.enabled = !flashlight.enabled;

		Camera cam = GameObject.Find("Minimap Camera").GetComponent<Camera>();
		Rect rect = cam.rect;
		
		// The minimap viewport starts at 0.75, 0.5 while the light is on, and at the far corner 1,
		// 1 otherwise, which leaves it off-screen.
		if(flashlight.enabled){
			rect.x = 0.75f;
			rect.y = 0.5f;
			
		}
		else{
			rect.x = 1;
			rect.y = 1;
		}
		
		cam.rect = rect;
	}
	
	[RPC] 
	public void ToggleLight(){
	  flashlight.enabled = !flashlight.enabled;
	}
	
	IEnumerator RespawnDelay(){
		while(true) {
			deathTimer-= Time.deltaTime;
			
			if(deathTimer <= 0){
				respawnText.text = "Press Any Key To Respawn";
				// Input is polled once per frame between yields, so any key held when the delay
				// ends triggers the respawn.
				if(Input.anyKey){
					respawnText.text = string.Empty;
					RespawnStart();
					break;
				}
				
				yield return null;
			}
			else{
				// Truncates to two decimals, so 2.3456 seconds shows as 2.34.
				respawnText.text = "Can Respawn in " + (int)(deathTimer*100)/100f;
				yield return null;
			}
		}
	}
	
	public void Clean(){
		print("gghg");
		Network.RemoveRPCsInGroup(0);
		Network.RemoveRPCsInGroup(1);
		Network.Destroy(GetComponent<NetworkView>().viewID);
	}
	
	private void RespawnStart(){
		dead = false;
		Camera.main.depth = -1; //hide first person cam		
		GameObject.Find("Black").GetComponent<Image>().enabled = false;
		GameObject[] spawnpoints = GameObject.FindGameObjectsWithTag("SpawnPoint");
		
		if(spawnpoints.Length > 0){
			GameObject spawn = spawnpoints[Random.Range(0, spawnpoints.Length)];
			
			transform.position = spawn.transform.position;
		}
		
		if(minimap)
			minimap.ResetMinimap();
		
		
		 // Health is restored on every copy by RPC, not only locally.
		 networkView.RPC("Respawn", RPCMode.All);
		
	}
	[RPC]
	public void Respawn(){
		currentHealth = healthPoints;
		Debug.Log("Respawning: " + currentHealth);
	}
	
	[RPC]
	void SpawnBlood(Vector3 location, int image){
		GameObject g = Instantiate(bloodPrefab, location, Quaternion.identity) as GameObject;
		// image is 1 to 5 from Random.Range(1, 6), giving the resource names Splatter01 to
		// Splatter05.
		g.GetComponent<MeshRenderer>().material.mainTexture = Resources.Load("Blood/Splatter0"+ image) as Texture;
	}
	
	void OnLevelWasLoaded(int level){
		Network.Destroy(gameObject);	
	}
}
