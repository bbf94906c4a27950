/*
 * Drives one bus from arrow keys, device tilt or on-screen buttons: it sets the steer angle on the
 * front wheel colliders and motor or brake torque on the rear ones, drains fuel and turns two
 * gauge needles. Game state is shared through MainControl's static fields. PAUSED and DOOR_OPENED
 * gate input, LOSE is raised when fuel runs out, after some collisions, or when the bus leans too
 * far, and money, cash and passages change on payouts and penalties. Bus-stop and fuel triggers
 * show the door button or refill the tank. OpenDoor starts a coroutine that pays for the stop,
 * spawns walking figures, holds the brakes and then asks MainControl for the next stop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameControl : MonoBehaviour {
	public GameObject DoorButton;
	public GameObject FuelImage;
	public GameObject CashMeter;
	public GameObject CashText;
	public WheelCollider[] wheelsForward;
	public WheelCollider[] wheelsBack;
	/// <summary>
	/// Overwritten to 20 in Start, so at steer ±1 the front wheels turn 20 degrees.
	/// </summary>
	private float maxSteer = 30f;
	public float maxAccel = 25f;
	public float maxBrake = 50f;
	public float maxSpeed = 0.5f;
	/// <summary>
	/// Both stay near -1..1; CarRotate scales steer by maxSteer and CarMove scales accel by
	/// maxAccel.
	/// </summary>
	private float accel = 0.0f, steer = 0.0f;
	public GameObject[] cameraPoints;
	public GameObject SpeedometerArrow;
	public GameObject FuelArrow;
	private float speed = 0.0f;
	/// <summary>
	/// Held states from the on-screen gas and brake buttons via the SetForward/SetBack methods,
	/// read alongside the arrow keys.
	/// </summary>
	private bool forward = false;
	private bool back = false;
	private int lastDirection = 0;
	/// <summary>
	/// Fuel added since the bus last entered a fuel trigger; decides when refuelling charges money.
	/// </summary>
	private float fuelAll = 0.0f;
	/// <summary>
	/// Tank level, kept in 0..100 by the refuel clamp; the fuel needle and the lose check read it.
	/// </summary>
	private float fuel = 100.0f;
	/// <summary>
	/// Starts true, so the first OpenDoor skips the payout block; StopTheCar then clears it for
	/// every later stop.
	/// </summary>
	private bool started = true;
	private float deltaSteer = 0.025f;
	/// <summary>
	/// Seconds with doors closed while passengers wait; StopTheCar turns it into a fare penalty.
	/// </summary>
	private float timerRace = 0.0f;
	public GameObject centerOfMass;
	void Start () {
		this.GetComponent<Rigidbody > ().centerOfMass = centerOfMass.transform.localPosition;
		maxSteer = 20f;
		started = true;
		CashMeter.SetActive (false);
		FuelImage.SetActive (false);
		DoorButton.SetActive (false);
	}
	void FixedUpdate () {
		// Reapplies steer every physics step, even while paused.
		CarRotate(steer);
		if (!MainControl.PAUSED) 
		{
			if (!MainControl.DOOR_OPENED && MainControl.humans != 0)
			{
				timerRace += Time.fixedDeltaTime;
			}

			SetSpeedArrow ();
			SetFuelArrow ();
			// At the default maxSpeed of 0.5 this idles away 0.0005 fuel per physics step.
			fuel -= 0.001f * maxSpeed;
		}
	}
	void Update () {
		if (!MainControl.PAUSED)
		{
			SetSpeedArrow ();
			SetFuelArrow ();

			if (fuel <= 0.0f)
			{
				MainControl.LOSE = true;
			}

			if (!MainControl.DOOR_OPENED)
			{
				// Arrow keys move steer by 0.025 per frame, so centre to full lock takes about 40
				// frames.
				if (Input.GetKey (KeyCode.RightArrow))
				{
					if (steer < 1f)
					{
						steer += deltaSteer;
					}
					CarRotate (steer);
				}
				else
				if (Input.GetKey (KeyCode.LeftArrow))
				{
					if (steer > -1f)
					{
						steer -= deltaSteer;
					}
					CarRotate (steer);
				}

				// Tilt past ±0.1 overrides arrow steering this frame, clamped to ±0.85; with no
				// tilt and no arrow key the wheels snap straight.
				if (Input.acceleration.x > 0.1f)
				{
					float real_steer = Input.acceleration.x;
					if (real_steer > 0.85f)
						real_steer = 0.85f;
					steer = real_steer;
					CarRotate (steer);
				}
				else
				if (Input.acceleration.x < -0.1f)
				{
					float real_steer = Input.acceleration.x;
					if (real_steer < -0.85f)
						real_steer = -0.85f;
					steer = real_steer;
					CarRotate (steer);
				}
				else
				if (!Input.GetKey (KeyCode.LeftArrow) && !Input.GetKey (KeyCode.RightArrow))
				{
					steer = 0f;
					CarRotate (steer);
				}

				// accel ramps by 0.02 per frame (50 frames from 0 to full); with no pedal it eases
				// 1% toward 0 each frame and snaps to 0 below 0.01, which makes CarMove brake.
				if (Input.GetKey (KeyCode.UpArrow) || forward) {

					lastDirection = 1;
					if (accel < 1f)
					{
						accel += 0.02f;
					}
					CarMove (accel);

				}
				else
				if (Input.GetKey (KeyCode.DownArrow) || back) {
					lastDirection = -1;
					if (accel > -1f)
					{
						accel -= 0.02f;
					}
					CarMove (accel);
				}
				else
				if (accel != 0)
				{
					accel = Mathf.Lerp (accel, 0f, 0.01f);
					if (Mathf.Abs (accel) < 0.01f)
						accel = 0f;
					CarMove (accel);
				}
			}
		}
	}
	void CarRotate(float steer)
	{
		foreach (WheelCollider coll in wheelsForward)
		{
			coll.steerAngle = steer * maxSteer;
		}
	}
	void CarMove(float accel)
	{
		// Zero accel is the braking case: full maxBrake on the rear wheels.
		if (accel == 0f)
		{
			foreach (WheelCollider coll in wheelsBack)
			{
				coll.brakeTorque = maxBrake;
			}
		}
		else
		{
			// Driving costs 0.005 * maxSpeed per call on top of the idle drain, e.g. 0.0025 per
			// frame at maxSpeed 0.5.
			fuel -= 0.005f * maxSpeed;
			foreach (WheelCollider coll in wheelsBack)
			{
				coll.brakeTorque = 0f;
				coll.motorTorque = accel * maxAccel;
			}
		}
	}

	void SetSpeedArrow(){
		// Angle is 20 - 180 * |accel| * maxSpeed: at accel 1 and maxSpeed 0.5 the needle sits at
		// 20 - 90 = -70 degrees.
		SpeedometerArrow.transform.rotation =  Quaternion.Euler (0f, 0f, 20f - 180f * Mathf.Abs (accel) * maxSpeed);
	}

	void SetFuelArrow(){
		// A full tank (100) points the needle to -175 degrees, an empty one to 0.
		FuelArrow.transform.rotation = Quaternion.Euler (0f, 0f, -175f * fuel / 100f);
	}

	public void SetForwardTrue ()
	{
		forward = true;
	}
	public void SetForwardFalse ()
	{
		forward = false;
	}
	public void SetBackTrue()
	{
		back = true;
	}
	public void SetBackFalse ()
	{
		back = false;
	}
	public void OpenDoor(){
		StartCoroutine (StopTheCar ());
	}
	IEnumerator StopTheCar() {
		float timer = 5.0f;
		accel = 0f;

		if (!started) {
			CashMeter.SetActive (true);
			MainControl.passages++;

			// The car slot is stored 1-based in the "passages" keys, matching passages1..passages4
			// seeded by MenuScript.
			int cur = MainControl.cur + 1;
			int passCar = PlayerPrefs.GetInt ("passages" + cur, 0);
			passCar++;
			// The cast truncates timerRace before multiplying. Example: 3 humans and 70.4 s give
			// 70 * 3 = 210, and 300 - 210 = 90 is under the 150 floor, so c = 150.
			int sub = (int)timerRace * 3; // штраф каждую секунду
			int c = MainControl.humans * 100 - sub;
			if (MainControl.humans * 100 - sub < MainControl.humans * 50) {
				c = MainControl.humans * 50;
			}
			if (c < 0) {
				c = 0;
			}
			MainControl.cash += c;
			MainControl.money += c;

			CashText.GetComponent<Text> ().text = c.ToString ();
			PlayerPrefs.SetInt ("passages" + cur, passCar);
			PlayerPrefs.SetInt ("money", MainControl.money);
			PlayerPrefs.Save ();


			// One figure per counted passenger walks from the door to its own point, offset 0.2
			// along x and 0.5 along z per index; Human destroys it when its 4-second timer ends.
			for (int i = 0; i < MainControl.humans; i++) {
				// r is 0 or 1, so only the first two HumanPrefabs entries are used.
				int r = Random.Range (0, 1000) % 2;
				// Fields are set on the prefab before Instantiate so the clone copies them.
				Camera.main.GetComponent<MainControl> ().HumanPrefabs [r].GetComponent<Human> ().timer = 4.0f;
				GameObject target = new GameObject ();
				target.transform.position = new Vector3 (this.transform.position.x + 0.2f * (i + 1), this.transform.position.y - 1.8f, this.transform.position.z - 0.5f * (i + 1));
				Camera.main.GetComponent<MainControl> ().HumanPrefabs [r].GetComponent<Human> ().target = target;
				Instantiate (Camera.main.GetComponent<MainControl> ().HumanPrefabs [r], new Vector3 (this.transform.position.x + 0.2f, 
					this.transform.position.y - 1.8f, 
					this.transform.position.z - 0.075f * i),
					Camera.main.GetComponent<MainControl> ().HumanPrefabs [r].transform.rotation);
			}
		}
		timerRace = 0.0f;
		started = false;
		MainControl.DOOR_OPENED = true;
		DoorButton.SetActive (false);
		// Rear brakes are reapplied for about 5 seconds of accumulated frame time; meanwhile
		// Update skips driving input because DOOR_OPENED is true.
		while (timer >= 0f)
		{
			foreach (WheelCollider coll in wheelsBack)
			{
				coll.brakeTorque = maxBrake;
			}
			timer -= Time.deltaTime;
			yield return new WaitForSeconds (Time.deltaTime);
		}
		timerRace = 0.0f;
		MainControl.DOOR_OPENED = false;
		CashMeter.SetActive (false);
		// -1 asks for a random stop other than this one.
		Camera.main.GetComponent<MainControl> ().NextBusStop (-1);
	}

	void OnCollisionEnter (Collision coll){
		
		// Hitting a figure with doors closed costs 100 money (floored at 0), saves it and ends the
		// round.
		if (coll.gameObject.tag == "human" && !MainControl.DOOR_OPENED) {
			Destroy (coll.gameObject);
		

			MainControl.money -= 100;
			if (MainControl.money < 0)
				MainControl.money = 0;
			PlayerPrefs.SetInt ("money", MainControl.money);
			PlayerPrefs.Save ();
			MainControl.LOSE = true;
		}
		// A wall ends the round only when hit at |accel| of 0.85 or more.
		if (coll.gameObject.tag == "wall" && Mathf.Abs(accel) >= 0.85f) {
			PlayerPrefs.SetInt ("money", MainControl.money);
			PlayerPrefs.Save ();
			MainControl.LOSE = true;
		}
	}

	private void OnTriggerEnter(Collider coll){
		if (coll.gameObject.tag == "fuel") {
			fuelAll = 0.0f;
		}
		if (coll.gameObject.tag == "road") {
			// A z angle between 80 and 280 means the bus leans more than 80 degrees to either
			// side.
			if (transform.rotation.eulerAngles.z > 80f&&transform.rotation.eulerAngles.z < 280f)
			{
				MainControl.LOSE = true;
			}
		}
	}
	private void OnTriggerExit(Collider coll){
		if (coll.gameObject.tag == "fuel") {
			FuelImage.SetActive (false);
		}
		if (coll.gameObject.tag == "busstop") {
			DoorButton.SetActive (false);
		}
	}
	private void OnTriggerStay(Collider coll){
		if (coll.gameObject.tag == "fuel") {
			// Each physics step inside the fuel zone adds 0.1 fuel, clamped at 100; money drops by
			// one when fuelAll equals 1.0 or the tank reaches 100.
			if (MainControl.money > 0 && fuel < 100.0f) {
				FuelImage.SetActive (true);
				fuelAll += 0.1f;
				fuel += 0.1f;
				if (fuel > 100.0f) {
					fuel = 100.0f;
				}
				if (fuelAll == 1.0f || fuel == 100f) {
					MainControl.money--;
				}
			}
			if (fuel >= 100.0f) {
				FuelImage.SetActive (false);
			}
		}
		if (coll.gameObject.tag == "road") {
			if (transform.rotation.eulerAngles.z > 80f&&transform.rotation.eulerAngles.z < 280f)
			{
				MainControl.LOSE = true;
			}
		}
		if (coll.gameObject.tag == "busstop") {
			// The door button appears only when the doors are closed and the bus is nearly stopped
			// (|accel| < 0.2).
			if (!MainControl.DOOR_OPENED && Mathf.Abs (accel) < 0.2f) {
				DoorButton.SetActive (true);
			}
		}
	}
}
