/*
 * Schedules and cancels local notifications through AndroidNotificationManager, and only on
 * Android. GlobalObject decides when each happens, and Awake publishes the instance for that use.
 */
using UnityEngine;

public class GlobalMessage : MonoBehaviour {
	public static GlobalMessage Instance {get; private set;}
	int LastNotificationId;
	
	int	hour = 3600; 
	// Use this for initialization
	void Start () { 
	}
	
	void Awake(){
		Instance = this;
	}
	
	public void PushAfter(int time, string title, string message)
	{
		if(Application.platform == RuntimePlatform.Android) {	
			LastNotificationId = AndroidNotificationManager.instance.ScheduleLocalNotification (title, message, time);
		}
	}
	
	public void CancelNotifications()
	{
		// On other platforms nothing is cancelled, but messageSend on GlobalObject is still
		// cleared.
		if(Application.platform == RuntimePlatform.Android) {	
			AndroidNotificationManager.instance.CancelAllLocalNotifications ();
		}
		GlobalObject.Instance.messageSend = false;
	}
}
