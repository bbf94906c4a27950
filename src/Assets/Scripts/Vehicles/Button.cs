/*
 * Clicking this object spawns effectToPlay at effectPos after 0.4 seconds, rotated by effectAngle
 * around the X axis.
 */
using UnityEngine;
using System.Collections;

//код кнопки 



public class Button : MonoBehaviour {
	
	public Transform effectToPlay;
	public Vector3 effectPos;
	public float effectAngle;

	void OnMouseDown () {
		StartCoroutine(PlayEffect());
	}
		
	IEnumerator PlayEffect() {
		yield return new WaitForSeconds (0.4f);
		Instantiate(effectToPlay, effectPos, Quaternion.Euler(effectAngle, 0, 0));
	}
	
}
