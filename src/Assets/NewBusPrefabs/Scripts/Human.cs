/*
 * Moves a person figure each unpaused frame in one of three modes. A figure with a countdown walks
 * to its target and is destroyed when the timer runs out. A non-passenger paces between two
 * points. A waiting passenger walks to the bus while its doors are open and is destroyed on
 * reaching it.
 */
using UnityEngine;

public class Human : MonoBehaviour {
	public GameObject[] points;
	private int i = 0;
	private Animator anim;
	public GameObject car;
	public GameObject target;
	public bool isPassanger = true;
	/// <summary>
	/// -1 means no countdown; GameControl sets 4 for figures leaving the bus.
	/// </summary>
	public float timer = -1.0f;
	// Use this for initialization
	void Start () {
		anim = GetComponent<Animator> ();
		if (!isPassanger) {
			anim.SetBool ("go", true);
			anim.SetBool ("stay", false);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (!MainControl.PAUSED) 
		{
			// Countdown figures move at 0.3 units per second; while timer is not -1 the passenger
			// branch below does nothing.
			if (timer != -1) {
				transform.LookAt (target.transform);
				transform.position = Vector3.MoveTowards (transform.position, target.transform.position, Time.deltaTime * 0.3f);
				timer -= Time.deltaTime;
				if (timer <= 0) {
					Destroy (this.gameObject); 
				}
			}
			// Paces at 1 unit per second and switches target within 0.1 of it, so points needs at
			// least two entries.
			if (!isPassanger) {
				if (i == 0) {
					transform.position = Vector3.MoveTowards (transform.position, points [1].transform.position, Time.deltaTime);
					transform.LookAt (points[1].transform);
					if (Vector3.Distance (transform.position, points [1].transform.position) < 0.1f) {
						i = 1;
					}
				} else
				{
					transform.position = Vector3.MoveTowards (transform.position, points [0].transform.position, Time.deltaTime);
					transform.LookAt (points[0].transform);
					if (Vector3.Distance (transform.position, points [0].transform.position) < 0.1f) {
						i = 0;
					}
				}
			} else {
				
				// Each waiting passenger walks at 0.2 units per second while the doors are open
				// and is destroyed within 0.25 of the bus.
				if (MainControl.DOOR_OPENED && timer == -1) {
					anim.SetBool ("go", true);
					anim.SetBool ("stay", false);
					transform.position = Vector3.MoveTowards (transform.position, car.transform.position, Time.deltaTime * 0.2f);
					transform.LookAt (car.transform);
					if (Vector3.Distance (transform.position, car.transform.position) < 0.25f) {
						Destroy (this.gameObject);
					}
				}
			}
		}
	}
}
