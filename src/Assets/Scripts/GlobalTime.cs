/*
 * Keeps a UTC timestamp refreshed every five seconds. It prefers a time fetched from a web service
 * and falls back to the device clock when the request or the parse fails. Awake starts an endless
 * coroutine that clears timeSeted and launches checkGlobalTime. That coroutine fills the date
 * fields, and setTime turns them into timeString and timeClass and sets timeSeted again. Callers
 * read the result through getTimeString and getTimeClass, which use the device clock until a first
 * value exists.
 */
using UnityEngine;
using System.Collections;
using System;



public class GlobalTime : MonoBehaviour {
	int year;
	int month;
	int day;
	int hour;
	int minute;
	int seconds;
	
	string timeString;
	DateTime timeClass;
	
	public bool timeSeted =false;
	public static GlobalTime Instance {get; private set;}
	
	string timeUrl = "http://www.timeapi.org/utc/now?format=%25Y-%25m-%25d%20%25H:%25M:%25S";
	
	public void Awake(){
		Instance = this;
		StartCoroutine(checkTimeOverSeconds(5.0f));
	}
	
	IEnumerator checkTimeOverSeconds(float seconds){
		while(true){
			prepareTime();
			yield return new WaitForSeconds(seconds);
		}
	}
	
	void prepareTime(){
		timeSeted =false;
		StartCoroutine("checkGlobalTime");	
	}
	
	void setTime(){
		// Numbers are not zero-padded, so 7 minutes is written as 7, not 07.
		timeString = year + "-" + month + "-" + day + " " + hour + ":" + minute + ":" + seconds;
		timeClass  = new DateTime(year,month,day,hour,minute,seconds);
		timeSeted = true;
	}
	
	public string getTimeString(){
		if(timeString == string.Empty || timeString == null){
			timeString = DateTime.UtcNow.Year + "-" + DateTime.UtcNow.Month + "-" + DateTime.UtcNow.Day + " " + 
		   				 DateTime.UtcNow.Hour + ":" + DateTime.UtcNow.Minute + ":" + DateTime.UtcNow.Second;	
		}
		return timeString;
	}
	
	public DateTime getTimeClass(){
		// timeClass keeps its default of DateTime.MinValue until setTime first runs.
		if(timeClass != DateTime.MinValue){
			return timeClass;
		}else{
			return getTimeClassFast();
		}
	}
	
	public DateTime getTimeClassFast(){
		int myear = DateTime.UtcNow.Year, mmonth = DateTime.UtcNow.Month , mday = DateTime.UtcNow.Day, mhour = DateTime.UtcNow.Hour, 
		    mminute = DateTime.UtcNow.Minute , mseconds = DateTime.UtcNow.Second;
		
		// Rebuilding from the parts drops the sub-second portion of UtcNow.
		DateTime time = new DateTime(myear,mmonth,mday,mhour,mminute,mseconds);
		return time;
	}
		
	void checkSystemTime(){
		year 	= DateTime.UtcNow.Year;
		month 	= DateTime.UtcNow.Month;
		day 	= DateTime.UtcNow.Day;
		hour 	= DateTime.UtcNow.Hour;
		minute 	= DateTime.UtcNow.Minute;
		seconds	= DateTime.UtcNow.Second;
		setTime();
	}
		
	IEnumerator checkGlobalTime(){
		WWW www = new WWW(timeUrl);
		yield return www;
	
		if(www.error == null) {
			if(ParseTimeString(www.data)){
				setTime();
			}else {
				// All six fields are read again here, because a failed parse may already have
				// overwritten some of them.
				checkSystemTime();
			}
		} else {
			checkSystemTime();
		}
	}
	
	bool ParseTimeString(string timeS){
		bool valid = true;
		string[] times = timeS.Split(new char[]{':',' ','-'});
		if(times.Length > 5) {
		if(!int.TryParse(times[0] , out year)) {
			valid = false;
		}
		if(!int.TryParse(times[1] , out month)){
			valid = false;
		}
		if(!int.TryParse(times[2] , out day)){
			valid = false;
		}
		if(!int.TryParse(times[3] , out hour)){
			valid = false;
		}
		if(!int.TryParse(times[4] , out minute)){
			valid = false;
		}
		if(!int.TryParse(times[5] , out seconds)){
			valid = false;
		}
		}else {
			valid = false;
		}
		return valid;
	}
	
}
