using UnityEngine;

public class flash_dis : MonoBehaviour {

    public float time_passed = 0;
	public readonly float MAX_TIME = 0.05f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        time_passed += Time.deltaTime;

        // Lives about 0.05 seconds, roughly three frames at 60 fps.
        if (time_passed >= MAX_TIME)
        {
            Destroy(this.gameObject);
        }
    }
}
