/*
 * Moves the object through the points waypoints at one unit per second while not paused. It faces
 * each target and destroys itself on reaching the last one.
 */
using UnityEngine;

public class Car : MonoBehaviour {
	
	
	
	public GameObject[] points;
	int i;
	// Use this for initialization
	void Start () {
		// Starting at 1 means the car never moves toward points[0].
		i = 1;
	}
	
	// Update is called once per frame
	void Update () {
		if(!MainControl.PAUSED && i<points.Length ) {
			transform.position = Vector3.MoveTowards(transform.position, points[i].transform.position, Time.deltaTime);
			transform.LookAt(points[i].transform);
			if(Vector3.Distance(transform.position, points[i].transform.position) < 0.1f) {
				if(i == points.Length-1){
					Destroy(gameObject);
				} else {
					i++;
				}
			}
		}
	}
}
