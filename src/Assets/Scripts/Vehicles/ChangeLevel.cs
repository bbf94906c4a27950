/*
 * Level selection screen: level 1 has no lock check here. Level 2 stays behind a 10000-money
 * purchase unless location2 or unlock_maps is set in PlayerPrefs. Escape returns to the car
 * selection scene.
 */
using UnityEngine;
using System.Collections;

public class ChangeLevel : MonoBehaviour {
	
	public GameObject ButtonLevel2;
	public GameObject ButtonLocked;
	public GameObject BuyPanel;
		
	public GameObject NoMoneyPanel;
	
	public GameObject MoneyLabel;
	
	private int location2 = 0;		
	
	private int money;

	// Use this for initialization
	void Start () {
		// Restores normal speed so that the one-second wait in ViewNotMoneyPanel can pass.
		Time.timeScale = 1f;
		
		NoMoneyPanel.SetActive(false);
		
		money = PlayerPrefs.GetInt("money", 0);
		
		MoneyLabel.GetComponent<UnityEngine.UI.Text>().text = money.ToString();
		
		location2 = PlayerPrefs.GetInt("location2", 0);
		
		int unlockAll = PlayerPrefs.GetInt("unlock_maps", 0);	
		// Only exactly 1 unlocks here, unlike ChangeCar, where any non-zero value does.
		if(unlockAll == 1) {
			location2 = 1;
		}
		
		if(location2 == 0) {
			ButtonLevel2.SetActive(false);
			ButtonLocked.SetActive(true);
			BuyPanel.SetActive(true);
		}
		else {
			ButtonLevel2.SetActive(true);
			ButtonLocked.SetActive(false);
			BuyPanel.SetActive(false);
		}

	}
	
	// Update is called once per frame
	void Update () {
		
		if (Input.GetKeyDown(KeyCode.Escape)) {
			BackToMenu();
		}
	}
	
	/// <summary>
	/// Scene names must match scenes in the build settings for LoadLevel to find them.
	/// </summary>
	public void OpenNextScene1() {		
		Application.LoadLevel("game1");
	}
	
	public void OpenNextScene2() {		
		Application.LoadLevel("game2");
	}
	
	public void BackToMenu() {
		Application.LoadLevel("change_car");
	}
	
	public void UnlockLocation() {
		int price = 10000;
		// Example: with 12000 money the purchase leaves 2000, which is saved at once along with
		// location2 set to 1.
		if (price <= money) {
			BuyPanel.SetActive(false);					
			ButtonLocked.SetActive(false);
			ButtonLevel2.SetActive(true);
		
			money -= price;
			
			PlayerPrefs.SetInt("money", money);
			PlayerPrefs.SetInt("location2", 1);
			PlayerPrefs.Save();					
		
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
