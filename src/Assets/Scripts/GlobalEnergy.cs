/*
 * Keeps an energy count, reachable through Instance once Awake runs.
 */
using UnityEngine;

public class GlobalEnergy : MonoBehaviour {
	public static GlobalEnergy Instance {get; private set;}
	public int Energy;
	
	void Awake(){
		Instance = this;
	}
}
