/*
 * Car selection screen: the main camera slides between four car slots. Each slot shows either a
 * buy panel with its price, or its pass count and a button to continue. Unlock flags, pass counts
 * and money are read from PlayerPrefs at Start. Buying takes the money and saves the unlock, and
 * continuing saves the chosen index for the level scene.
 */
using UnityEngine;
using System.Collections;

public class ChangeCar : MonoBehaviour {
	
	int currentPos = 0;			
	
	public GameObject ImageLocked;
	public GameObject NextSceneButton;	
	
	public GameObject BuyPanel;
	public GameObject PriceLabel;
	public GameObject MoneyLabel;
	public GameObject NoMoneyPanel;
	
	public GameObject PassagesPanel;
	public GameObject PassagesLabel;		

	/// <summary>
	/// Indexed by slot 0 to 3. cameraX, carPrices and carUnlocked must share this length, and
	/// NextCar and PrevCar wrap on it.
	/// </summary>
	private float[] cameraX = new float[] {0.0f, 14.0f, 28.0f, 42.0f};
	private int[] carPrices = new int[] {0, 3000, 5000, 10000};	
	
	private int[] carUnlocked = new int[] {1, 0, 0, 0};	
	private int[] carPassages = new int[4];
	
	private int money;

	// Use this for initialization
	void Start () {		
		// WaitForSeconds in ViewNotMoneyPanel follows timeScale, so at 0 it would never finish.
		Time.timeScale = 1f;
		
		NoMoneyPanel.SetActive(false);
		
		BuyPanel.SetActive(false);
		PassagesPanel.SetActive(false);
		
		// The default is 100 here but 0 in ChangeLevel.
		money = PlayerPrefs.GetInt("money", 100);
		
		MoneyLabel.GetComponent<UnityEngine.UI.Text>().text = money.ToString();
		
		LoadSettings();
		
		SetCameraPosition(currentPos);
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			BackToMenu();
		}
	}
	
	public void NextCar() {
				
		currentPos ++;
		if (currentPos > cameraX.Length - 1) {
			currentPos = 0;
		}
			
		SetCameraPosition(currentPos);
	}
	
	public void PrevCar() {
	
		currentPos --;
		if (currentPos < 0) {
			currentPos = cameraX.Length - 1;
		}	
		
		SetCameraPosition(currentPos);
	}
	
	public void OpenNextScene() {		

		PlayerPrefs.SetInt("selected_car", currentPos);		
		PlayerPrefs.Save();	

		Application.LoadLevel("change_level");
	}
	
	public void BackToMenu() {	
		PlayerPrefs.SetString("prev_scene", "change_car");
		PlayerPrefs.Save();	
			
		Application.LoadLevel("menu");
	}
	
	private void SetCameraPosition(int pos) {
		Camera.main.transform.position = new Vector3(cameraX[pos], Camera.main.transform.position.y, Camera.main.transform.position.z);
		
		if(carUnlocked[pos] == 0) {
			ImageLocked.SetActive(true);			
			BuyPanel.SetActive(true);			
			PriceLabel.GetComponent<UnityEngine.UI.Text>().text = carPrices[pos].ToString();
			NextSceneButton.SetActive(false);
			PassagesPanel.SetActive(false);
		}
		else {			
			PassagesPanel.SetActive(true);
			PassagesLabel.GetComponent<UnityEngine.UI.Text>().text = carPassages[pos].ToString();
			ImageLocked.SetActive(false);
			BuyPanel.SetActive(false);
			NextSceneButton.SetActive(true);
		}
	}	
	
	private void LoadSettings() {
	
		int unlockAll = PlayerPrefs.GetInt("unlock_cars", 0);
			
		// Keys car1 to car4 map to slots 0 to 3. The stored car1 value, which is 0 when unset,
		// replaces the default 1 for slot 0.
		for(int i = 1; i <= 4; i++) {
			int unlocked = PlayerPrefs.GetInt("car" + i, 0);
			if(unlockAll == 0) {
				carUnlocked[i-1] = unlocked;	
			}
			else {
				// Any non-zero unlock_cars value is copied into every slot, and SetCameraPosition
				// treats that as unlocked.
				carUnlocked[i-1] = unlockAll;	
			}
			
			int passages = PlayerPrefs.GetInt("passages" + i, 0);
			carPassages[i-1] = passages;
		}
	}	
	
	public void BuyTheCar() {
		// Example: 5000 money buys slot 2 exactly and leaves 0.
		if (carPrices[currentPos] <= money) {			
			BuyPanel.SetActive(false);					
			ImageLocked.SetActive(false);
			NextSceneButton.SetActive(true);
		
			money -= carPrices[currentPos];
			
			PlayerPrefs.SetInt("money", money);
			// Saved under car1 to car4, matching the keys LoadSettings reads.
			PlayerPrefs.SetInt("car" + (currentPos+1).ToString(), 1);
			PlayerPrefs.Save();					
			carUnlocked[currentPos] = 1;
			
			MoneyLabel.GetComponent<UnityEngine.UI.Text>().text = money.ToString();
		
		}
		else {
			StartCoroutine(ViewNotMoneyPanel());
		}
	}
	
	IEnumerator ViewNotMoneyPanel() {
		NoMoneyPanel.SetActive(true);
		yield return new WaitForSeconds (1.0f);
		NoMoneyPanel.SetActive(false);
	}
}
