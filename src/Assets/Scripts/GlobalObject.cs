/*
 * Keeps one controller alive across scene loads and links app lifecycle events to notifications
 * through GlobalMessage and GlobalWord. Pausing, quitting or QuitApplication schedules reminders,
 * while Start and resuming from pause cancel them.
 */
using UnityEngine;
using System;

public class GlobalObject : MonoBehaviour {
		
	public static GlobalObject	Instance { get; private set; }
	public bool messageSend = false;

	void Update () {
	}
	
	void Awake(){
		// A second copy, created when a scene loads again, destroys itself so that the first
		// instance stays in Instance.
		if(Instance) {
			DestroyImmediate(gameObject);
		}else {
			DontDestroyOnLoad(gameObject);
			Instance = this;
		}
	}

	void Start ()
	{
		GlobalMessage.Instance.CancelNotifications();
	}
	
	void OnApplicationPause(bool pauseStatus){
		if(pauseStatus) {
			Messager();
		} else {
			GlobalMessage.Instance.CancelNotifications();
		}
	}
	
	public void QuitApplication() {
		Messager();
		Application.Quit();
	}
	
	void OnApplicationQuit(){
		Messager();
	}
	
	void Messager() {
		if (!messageSend) {
			messageSend = true;
			GlobalMessage.Instance.CancelNotifications();
			// Delays are in seconds, so 1, 2 and 5 days give 86400, 172800 and 432000. Each call
			// to GetNextWord moves GlobalWord's rotating message forward.
			int timeOut = 1 * 24 * 3600;
			GlobalMessage.Instance.PushAfter(timeOut, GlobalWord.Instance.GetNextTitle(), GlobalWord.Instance.GetNextWord());
			timeOut = 2 * 24 * 3600;
			GlobalMessage.Instance.PushAfter(timeOut, GlobalWord.Instance.GetNextTitle(), GlobalWord.Instance.GetNextWord());
			
			timeOut = 5 * 24 * 3600;
			GlobalMessage.Instance.PushAfter(timeOut, GlobalWord.Instance.GetNextTitle(), GlobalWord.Instance.GetNextWord());
		}
	}
	
	public void Saver() {
		PlayerPrefs.SetString("QuitTime", GlobalTime.Instance.getTimeString());
		PlayerPrefs.SetInt("Energy", GlobalEnergy.Instance.Energy);
		PlayerPrefs.Save();
	}
	
	string SecondsToTime(int sec) {
		TimeSpan t = TimeSpan.FromSeconds( sec );
		return string.Format("{0}", t);
	}
}
