// Stand-in for the Android plugin's local notifications: a schedule kept in memory and printed.
using System;
using System.Collections.Generic;

public class AndroidNotificationManager {
	public static AndroidNotificationManager instance { get; } = new AndroidNotificationManager();
	List<string> schedule = new List<string>();
	int lastId;

	public int ScheduleLocalNotification(string title, string message, int seconds) {
		schedule.Add(title + ": " + message);
		Console.WriteLine("notification " + ++lastId + " in " + seconds + " s: " + title + ": " + message);
		return lastId;
	}

	public void CancelAllLocalNotifications() {
		Console.WriteLine("cancelled " + schedule.Count + " notifications");
		schedule.Clear();
	}
}
