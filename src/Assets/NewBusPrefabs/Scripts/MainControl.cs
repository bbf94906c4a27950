/*
 * Runs one round. On start it resets the shared statics, loads money and the chosen car from
 * PlayerPrefs, places that bus at the start point and opens the first stop. Its static fields link
 * it with GameControl and Human: PAUSED, DOOR_OPENED and LOSE drive pausing and the lose screen,
 * and humans, cash, passages and money carry the current stop's count and the totals. Each frame
 * the camera and an overhead marker follow the bus. The pause, tutorial and lose panels freeze
 * time through Time.timeScale and hide the driving buttons. NextBusStop switches the active stop
 * and spawns its waiting figures.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainControl : MonoBehaviour {
	public GameObject[] BusStopes;
	public GameObject CarPrefab;
	public GameObject[] HumanPrefabs;
	public static bool LOSE = false;
	public static bool DOOR_OPENED = false;
	public GameObject[] cars;
	private GameObject selectedCar;
	/// <summary>
	/// Index of the selected car from "selected_car"; GameControl adds 1 to build its per-car
	/// PlayerPrefs key.
	/// </summary>
	public static int cur;
	public static int money = 0;
	public static int cash = 0;
	public static int passages = 0;
	/// <summary>
	/// Figures spawned at the current stop; GameControl pays fare for this many and only runs its
	/// penalty timer while it is nonzero.
	/// </summary>
	public static int humans = 0;
	public GameObject MoneyLabel;
	public GameObject CashPauseLabel;
	public GameObject PassagesPauseLabel;
	public GameObject CashLoseLabel;
	public GameObject PassagesLoseLabel;
	public GameObject PausePanel;
	public GameObject LosePanel;
	public GameObject TutorialPanel;
	public GameObject MenuButton;
	public GameObject CameraButton;
	public GameObject GasButton;
	public GameObject BreakButton;
	public GameObject DoorButton;
	public GameObject TutorialButton;
	public GameObject StartPoint;
	private int currentCameraPosition;
	private float mainTimer = 0.5f;
	public GameObject MarkerBus;
	/// <summary>
	/// -1 until the first stop is chosen, so NextBusStop has no previous stop to hide.
	/// </summary>
	private int currentMarkerBus = -1;
	public static bool PAUSED = false;
	void Start () {
		// Statics outlive scene loads, so each round clears them here.
		LOSE = false;
		PAUSED = false;
		DOOR_OPENED = false;
		OSHookBridge.TryToShowBanner ();
		Time.timeScale = 1f;
		for (int i = 0; i < BusStopes.Length; i++) {
			BusStopes [i].SetActive (false);
		}
		TutorialPanel.SetActive (false);
		LosePanel.SetActive (false);
		PausePanel.SetActive (false);
		DoorButton.SetActive (false);
		money = PlayerPrefs.GetInt ("money", 0);
		cash = 0;
		passages = 0;
		cur = PlayerPrefs.GetInt ("selected_car", 0);
		print (cur);
		// Only the car at index cur is activated; cur must be a valid index into cars for
		// selectedCar to be set.
		for (int i = 0; i < cars.Length; i++) {
			if (cur == i) {
				selectedCar = cars [i];
				cars [i].SetActive (true);
			} else {
				cars [i].SetActive (false);
			}
		}
		selectedCar.transform.position = StartPoint.transform.position;
		selectedCar.transform.rotation = StartPoint.transform.rotation;
		// The marker hovers at height 30 over the bus and takes the bus's yaw.
		MarkerBus.transform.position = new Vector3 (selectedCar.transform.position.x, 30, selectedCar.transform.position.z);
		MarkerBus.transform.rotation = Quaternion.Euler (MarkerBus.transform.rotation.eulerAngles.x, 
			selectedCar.transform.rotation.eulerAngles.y, 
			MarkerBus.transform.rotation.eulerAngles.z); 
		currentCameraPosition = 0;
		SetCamera (currentCameraPosition);
		MoneyLabel.GetComponent<Text> ().text = money.ToString ();
		NextBusStop (0);
		print ("tutorial =" + PlayerPrefs.GetInt ("tutorial", 0));
		// The flag is set to 1 before the panel opens, so the tutorial shows only on the first
		// round.
		if (PlayerPrefs.GetInt ("tutorial", 0) == 0) {
			PlayerPrefs.SetInt ("tutorial", 1);
			PlayerPrefs.Save ();
			OpenTutorialPanel ();
		}
	}
	void FixedUpdate()
	{
		if (!PAUSED) {
			
			// Refreshes the money label every 0.5 s of physics time.
			mainTimer -= Time.fixedDeltaTime;
			if (mainTimer <= 0) {
				mainTimer = 0.5f;
				MoneyLabel.GetComponent<Text> ().text = money.ToString ();
			}
		}
	}
	void Update()
	{
		
		if (!PAUSED) 
		{
				// The camera follows its point's x and z but keeps its own height; it copies the
				// point's yaw only when the bus yaw is over 1 degree.
				Camera.main.transform.position = new Vector3 (
					selectedCar.GetComponent<GameControl> ().cameraPoints [currentCameraPosition].transform.position.x,
					Camera.main.transform.position.y,
					selectedCar.GetComponent<GameControl> ().cameraPoints [currentCameraPosition].transform.position.z);
			
				if (Mathf.Abs (selectedCar.transform.rotation.eulerAngles.y) > 1)
				{
					Camera.main.transform.rotation = Quaternion.Euler (Camera.main.transform.rotation.eulerAngles.x, 
						selectedCar.GetComponent<GameControl> ().cameraPoints [currentCameraPosition].transform.rotation.eulerAngles.y, 
						Camera.main.transform.rotation.eulerAngles.z);
				}
			
				MarkerBus.transform.position = new Vector3 (selectedCar.transform.position.x, 30, selectedCar.transform.position.z);
				MarkerBus.transform.rotation = Quaternion.Euler (MarkerBus.transform.rotation.eulerAngles.x, 
					                               selectedCar.transform.rotation.eulerAngles.y, 
					                               MarkerBus.transform.rotation.eulerAngles.z);

			
				// GameControl sets LOSE; the lose panel opens once here because PAUSED then blocks
				// this branch.
				if (LOSE == true) {
					PAUSED = true;
					OpenLosePanel ();
				} 
			if (Input.GetKeyDown (KeyCode.Escape)) {
				Application.LoadLevel ("change_level");
				}
		}
	}
	private void SetCamera(int c)
	{
		Camera.main.transform.position = selectedCar.GetComponent<GameControl> ().cameraPoints [c].transform.position;
		Camera.main.transform.rotation = selectedCar.GetComponent<GameControl> ().cameraPoints [c].transform.rotation;
	}
	public void NextCamera()
	{
		currentCameraPosition++;
		// Cycles 0, 1, 2, so each car needs at least three cameraPoints.
		if (currentCameraPosition > 2) {
			currentCameraPosition = 0;
		}
		SetCamera (currentCameraPosition);
	}


	public void OpenPausePanel()
	{
		PAUSED = true;
		PausePanel.SetActive (true);
		// timeScale 0 halts physics and deltaTime-driven motion; PAUSED also gates the scripts'
		// own logic.
		Time.timeScale = 0f;
		SetElementsActive (false);
		CashPauseLabel.GetComponent<Text> ().text = cash.ToString ();
		PassagesPauseLabel.GetComponent<Text> ().text = passages.ToString ();
		if (DOOR_OPENED) {
			DoorButton.SetActive (false);
		}
	}
	public void ClosePausePanel()
	{
		PAUSED = false;
		PausePanel.SetActive (false);
		Time.timeScale = 1f;
		SetElementsActive (true);
		if (DOOR_OPENED) {
			DoorButton.SetActive (false);
		}

	}
	public void GoToMenu()
	{
		Application.LoadLevel ("change_level");
	}
	public void RestartCurrentLevel()
	{
		Application.LoadLevel (Application.loadedLevelName);
	}
	public void OpenLosePanel()
	{
		PAUSED = true;
		LosePanel.SetActive (true);
		Time.timeScale = 0f;
		SetElementsActive (false);
		CashLoseLabel.GetComponent<Text> ().text = cash.ToString ();
		PassagesLoseLabel.GetComponent<Text> ().text = passages.ToString ();
		if (DOOR_OPENED) {
			DoorButton.SetActive (false);
		}
	}
	public void OpenTutorialPanel()
	{
		PAUSED = true;
		TutorialPanel.SetActive (true);
		Time.timeScale = 0f;
		SetElementsActive (false);
		if (DOOR_OPENED) {
			DoorButton.SetActive (false);
		}
	}
	public void CloseTutorialPanel()
	{
		PAUSED = false;
		TutorialPanel.SetActive (false);
		Time.timeScale = 1f;
		SetElementsActive (true);
		if (DOOR_OPENED) {
			DoorButton.SetActive (false);
		}
	}
	void SetElementsActive(bool active)
	{
		MenuButton.SetActive(active);
		CameraButton.SetActive (active);
		GasButton.SetActive (active);
		BreakButton.SetActive (active);
		TutorialButton.SetActive (active);
	}
	public void NextBusStop(int bus)
	{
		
			// Local stop index, separate from the static car index cur.
			int cur;
			if (bus == -1) {
				// Redraws until the index differs from the current stop, so the same stop never
				// comes twice in a row.
				do {
					cur = Random.Range (0, BusStopes.Length);
				} while (cur == currentMarkerBus);
			} else {
				cur = bus;
			}

			if (currentMarkerBus != -1) {
				BusStopes [currentMarkerBus].SetActive (false);
			}
			BusStopes [cur].SetActive (true);

			// 1 to 5 waiting people; the upper bound is exclusive.
			int r = Random.Range (1, 6);
			// Includes inactive children and the stop's own transform; only children tagged
			// "human_point" are used.
			Transform[] points = BusStopes [cur].GetComponentsInChildren<Transform> (true);
			
			List<GameObject> points_list = new List<GameObject> ();
			int n = points.Length;
			int k = 0;
			// The first r tagged points in hierarchy order get a figure, but humans is still set
			// to r: 3 points and r = 5 give 3 figures with humans = 5.
			for (int i = 0; i < n; i++) {
				if (points [i].gameObject.tag == "human_point") {
					points_list.Add (points [i].gameObject);
					if (k < r) {
						k++;
						int cr = Random.Range (0, 1000) % HumanPrefabs.Length;
						// Set on the prefab before Instantiate so the clone starts as a waiting
						// passenger bound for this bus.
						HumanPrefabs [cr].GetComponent<Human> ().isPassanger = true;
						HumanPrefabs [cr].GetComponent<Human> ().car = selectedCar;
						HumanPrefabs [cr].GetComponent<Human> ().timer = -1.0f;
						Instantiate (HumanPrefabs [cr], points [i].transform.position, points [i].transform.rotation);
					}
				}
			}
			humans = r;
			print (points_list.Count + " / " + r + " / " + currentMarkerBus);
			currentMarkerBus = cur;
		
	}
}
