/*
 * Prepares saved settings when the menu scene starts. It makes sure a tutorial flag exists, seeds
 * missing defaults for money, cars, a map and per-car passage counts, and sets the unlock flags
 * from two inspector switches. Its buttons load the car selection scene, show or hide the exit
 * panel, or quit.
 */
using UnityEngine;

public class MenuScript : MonoBehaviour {
	public bool UnlockCars = false;
	public bool UnlockMaps = false;
	public GameObject ExitPanel;
	public GameObject ExitButton;
	public GameObject ClosePanelButton;
	// Use this for initialization
	void Start () {
		if (!PlayerPrefs.HasKey ("tutorial") || PlayerPrefs.GetInt ("tutorial", 0) == 0) {
			PlayerPrefs.SetInt ("tutorial", 0);
			PlayerPrefs.Save ();
		}
		ExitPanel.SetActive (false);

		// The banner shows only when returning from "change_car"; the key is then cleared so other
		// arrivals don't show it.
		if (PlayerPrefs.HasKey ("prev_scene") && PlayerPrefs.GetString ("prev_scene", string.Empty) == "change_car") {
			OSHookBridge.TryToShowBanner ();
		}
		PlayerPrefs.SetString ("prev_scene", string.Empty);
		PlayerPrefs.Save ();
		SetSettings ();
		// Overrides the 0 that SetSettings has just written.
		if (UnlockCars) {
			PlayerPrefs.SetInt ("unlock_cars", 1);
		} else {
			PlayerPrefs.SetInt ("unlock_cars", 0);
		}
		if (UnlockMaps) {
			PlayerPrefs.SetInt ("unlock_maps", 1);
		} else {
			PlayerPrefs.SetInt ("unlock_maps", 0);
		}
		PlayerPrefs.Save ();
	}
	
	// Update is called once per frame
	void Update () {
	}
	public void OpenNextScene()
	{
		Application.LoadLevel ("change_car");
	}
	public void ClosePanel()
	{
		ExitPanel.SetActive (false);
	}
	public void OpenPanel()
	{
		ExitPanel.SetActive (true);
	}
	public void CloseApplication()
	{
		Application.Quit ();
	}
	private void SetSettings()
	{
		PlayerPrefs.SetInt ("unlock_maps", 0);
		PlayerPrefs.SetInt ("unlock_cars", 0);

		// Existing saves are kept: only missing keys get defaults, except car1 (always 1) and the
		// unlock flags (always reset to 0).
		if (!PlayerPrefs.HasKey ("money")) {
			PlayerPrefs.SetInt ("money", 100);
		}
		if (!PlayerPrefs.HasKey ("location2")) {
			PlayerPrefs.SetInt ("location2", 0);
		}
		PlayerPrefs.SetInt ("car1", 1);
		if (!PlayerPrefs.HasKey ("passages1")) {
			PlayerPrefs.SetInt ("passages1", 0);
		}
		for (int i = 2; i <= 4; i++) {
			
			if (!PlayerPrefs.HasKey ("car"+i)) {
				PlayerPrefs.SetInt ("car"+i, 0);
			}
			if (!PlayerPrefs.HasKey ("passages"+i)) {
				PlayerPrefs.SetInt ("passages"+i, 0);
			}
		}
		PlayerPrefs.Save ();
	}

}
