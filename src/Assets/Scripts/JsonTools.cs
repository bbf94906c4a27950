/*
 * Looks up a string by key in the static json text and parses it again on each call. Returns null
 * when json is unset.
 */
using UnityEngine;
using System.Collections;
using MiniJSON;
using System.Collections.Generic;

public class JsonTools  {
	
	public static string json;
	
	
	public static string getString(string key) {
	
		if(json!=null) {
			IDictionary myJSON = Json.Deserialize(json) as IDictionary;
			return myJSON[key] as string;
		}
		return null;
	}
}
