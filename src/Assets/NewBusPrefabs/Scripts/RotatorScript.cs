using UnityEngine;

public class RotatorScript : MonoBehaviour {
	public float angle;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// angle is in degrees per second about the Y axis, scaled by frame time.
		transform.Rotate (0f, angle * Time.deltaTime, 0f);
	}
}
