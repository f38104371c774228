using UnityEngine;

public class Movement : MonoBehaviour {
	
	//This script controls the rotation speed, an upDown movement speed of the cube.
	
	//Rotation Speed (Public means you can change this in the inspector directly without changing the script
	public float rotationSpeed = 10;
	//Up and down speed of cube
	public float upDownSpeed = 3.0f;

	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
		//Rotate the cube a certain amounth (degrees) per second determined by multiplying rotationSpeed by the time passed since last update.
		transform.Rotate(0, rotationSpeed * Time.deltaTime, 0);
		
		//This moves the cube only in the Y - axis.
		//We are using Sin(float) to give us a value from -1 to 1
		//Sin(Time.time...) gives us a nice, smooth back and forth movement
		//when Time.time is multiplied by Pi (3.14159...) that makes 2 seconds per cycle
		transform.Translate(0, Mathf.Sin (Time.time* 3.141592f)*upDownSpeed*Time.deltaTime, 0); 
	}
}
