using UnityEngine;
using System.Collections;
using MiniJSON;
using System.Collections.Generic;

public class JsonTools  {
	
	public static string json;
	
	
	public static string getString(string key) {
	
		if(json!=null) {
			IDictionary myJSON = Json.Deserialize(json) as IDictionary;
			string result = myJSON[key] as string;
			return result;
		}
		return null;
	}
}
