// Stand-in for an ad banner component: it counts as loaded once it has started.
using UnityEngine;

public class FullScreenBanner : MonoBehaviour {
	bool loaded;

	void Start() {
		loaded = true;
	}

	public bool IsLouded() {
		return loaded;
	}
}
