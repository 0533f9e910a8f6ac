/*
 * Parses JSON text into a string dictionary through JSONObject's ToDictionary.
 */
using System.Collections.Generic;

public static class JsonSerializer {
	
	public static Dictionary<string, string> ToDictionary(string jsonText) {
		return new JSONObject(jsonText).ToDictionary();
	}
}
