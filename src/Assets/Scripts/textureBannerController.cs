using UnityEngine;

public class textureBannerController : MonoBehaviour {	
	public GameObject[] BannerObject;		
	/// <summary>
	/// Starts at 0; each next banner activates only once the previous one reports loaded.
	/// </summary>
	int i;
	
	// Use this for initialization
	void Start () {
		BannerObject[i].SetActive(true);
	}
	
	// Update is called once per frame
	void Update (){ 
		FullScreenBanner fsb = BannerObject[i].GetComponent<FullScreenBanner>();
		if (fsb.IsLouded() && i < BannerObject.Length - 1) {
			i++;
			BannerObject[i].SetActive(true);
		}
	}
}
