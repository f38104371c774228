using UnityEngine;

public class CameraScript : MonoBehaviour {
    private float r, g, b;
	// Use this for initialization
	void Start () {
        // Float Random.Range includes both ends, so each value lies between 0.5 and 10.
        r = Random.Range(0.5f, 10);
        g = Random.Range(0.5f, 10);
        b = Random.Range(0.5f, 10);
	}
	
	// Update is called once per frame
	void Update () {
	}
}
