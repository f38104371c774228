/*
 * While the rigidbody moves, emits a networked step sound and footprint at most once per 0.2
 * seconds. It tints the print with the player's colour by RPC and mirrors every second print for
 * the other foot.
 */
using UnityEngine;

public class SpawnFootPrint : MonoBehaviour {
	
	public GameObject foot_prefab, step_sound;
	[HideInInspector]
	public bool rightfoot = false;
	[HideInInspector]
	public float sincelast = 0;
	public readonly float mintime = 0.2f;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
			
		// Keeps counting while the player stands still, so the first step after stopping fires at
		// once.
		sincelast += Time.deltaTime;

		if(!Mathf.Approximately(GetComponent<Rigidbody>().velocity.sqrMagnitude, 0) && sincelast >= mintime){
			GameObject step = Network.Instantiate(step_sound, transform.position, transform.rotation, 1) as GameObject;
			step.GetComponent<AudioSource>().pitch += Random.Range(-0.1f, 0.1f);
			
			GameObject go = Network.Instantiate(foot_prefab, transform.position, transform.rotation, 1) as GameObject;
			Color c = GetComponent<Player>().playercolor;
			go.GetComponent<NetworkView>().RPC("SetColor", RPCMode.All, c.r, c.g, c.b);	
			if(rightfoot){
               go.transform.localScale = new Vector3(-go.transform.lossyScale.x, go.transform.lossyScale.y, go.transform.lossyScale.z);
            }
			rightfoot = !rightfoot;
			sincelast = 0;
		}
		
	}
}
