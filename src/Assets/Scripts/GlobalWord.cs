/*
 * Supplies notification titles and texts by cycling through words. The position is saved under
 * Push index, so the cycle carries on across launches.
 */
using UnityEngine;

public class GlobalWord : MonoBehaviour {
	public string[] words;
	string productName;
	int index = -1;
	string placeHolder = "_producName_";
	
	public static GlobalWord Instance {get; private set;}
	// Use this for initialization
	void Awake () {
		index = PlayerPrefs.GetInt("Push index");
		Instance = this;
		productName = OSHookBridge.GetProductName();
	}
	
	public string GetNextTitle(){
		return productName;
	}
	
	public string GetNextWord() {
		index++;
		// Wraps to 0 past the last entry, so with three words the order after index 2 is 0, 1, 2.
		if (index > words.Length - 1){
			index = 0;
		}
		PlayerPrefs.SetInt("Push index", index);
		string word = words[index];
		word = word.Replace(placeHolder, productName);
		return word;
	}
	
	public string getRandomWord() {
		int i = Random.Range(0, words.Length);
		return words[i];
	}
}
