using UnityEngine;

public class Spotlight : MonoBehaviour {
	//Random values
    private float r, g, b;
    public float movementSpeed = 3;
    
	// Use this for initialization
	void Start () {
	//Randomize values
        r = Random.Range(0.5f, 10);
        g = Random.Range(0.5f, 10);
        b = Random.Range(0.5f, 10);
	}
	
	// Update is called once per frame
	void Update () {
	}
}
