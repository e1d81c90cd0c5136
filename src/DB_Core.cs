/*
 * Parses the web script's text format and converts field values to typed data. A response is rows
 * separated by RowSeparator, each row is fields separated by FieldSeparator, and each field is a
 * key and value joined by ValueSeparator, as in id=2/name=abc/. The Get helpers read a key from a
 * parsed row and fall back to a default with a warning when the key is missing. Awake keeps the
 * first instance as the shared one and keeps its object across scene loads.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;


/// <summary>
/// Class DB_Core - neodvisny od dat
/// </summary>
public class DB_Core : MonoBehaviour {
	public static DB_Core instance;


	public static char FieldSeparator = '/';
	public static char RowSeparator = '|';
	public static char ValueSeparator = '=';


	static string mysqlStringFormat = "yyyy-MM-dd HH:mm:ss";

	void Awake() {
		// Later copies are still kept across loads but never replace the first instance.
		if (instance == null) {
			instance = this;
		}
		DontDestroyOnLoad(this);
	}



    /// Converts data from MySQL to dictionary. Need also keys...
    public static Dictionary<string, string> ConvertDataToDictionary(string dataRow) {
		// Empty fields are dropped first, so a trailing separator such as id=2/ yields a single
		// field.
		string[] fieldsArray = ParseDBData(dataRow);

		Dictionary<string,string> dictionary = new Dictionary<string, string>();

		for (int i = 0; i < fieldsArray.Length;i++) {
				// Only the text before the first and second separators is used, so a=b=c maps a to
				// b; a field with no separator throws, and a repeated key throws from Add.
				dictionary.Add(fieldsArray[i].Split(ValueSeparator)[0], fieldsArray[i].Split(ValueSeparator)[1]);
		}

		return dictionary;
	}


	static string[] ParseDBData(string dataRow) {
		return RemoveEmptyValues(new List<string>(dataRow.Split(FieldSeparator))).ToArray(); 
	}

	static List<string> RemoveEmptyValues(List<string> array) {
		List<string> newArray = new List<string>(array);

		List<int> removeOn = new List<int>();
		for (int i = 0; i < newArray.Count; i++) {
			if (newArray[i] == string.Empty) {
				removeOn.Add(i);
			}
		}
		// Indices are removed from last to first so that earlier removals do not shift the ones
		// still pending.
		for (int i = removeOn.Count - 1; i >= 0; i--) {
			newArray.RemoveAt(removeOn[i]);
		}
		return newArray;
	}

	#region GetKeys
	public static string GetKeyString(string key, Dictionary<string, string> dictionary) {
		if (dictionary.ContainsKey(key)) {
			return dictionary[key];
		}
		else {
			Debug.LogWarning("Key not found in dictionary - key: " + key);
			return string.Empty;
		}
	}

	/// <summary>
	/// A missing key gives -1; a value that is present but not numeric throws from int.Parse.
	/// </summary>
	public static int GetKeyInt(string key, Dictionary<string, string> dictionary) {
		if (dictionary.ContainsKey(key)) {
			return int.Parse(dictionary[key]);
		}
		else {
			Debug.LogWarning("Key not found in dictionary - key: " + key);
			return -1;
		}
	}

	public static float GetKeyFloat(string key, Dictionary<string, string> dictionary) {
		if (dictionary.ContainsKey(key)) {
			// Invariant culture makes a dot the decimal separator whatever the device locale.
			return float.Parse(dictionary[key], CultureInfo.InvariantCulture);
		}
		else {
			Debug.LogWarning("Key not found in dictionary - key: " + key);
			return -1f;
		}
	}

	/// <summary>
	/// Missing, empty and unparsable values all fall back to the current UTC time; parsing uses the
	/// device culture.
	/// </summary>
	public static DateTime GetKeyDateTime(string key, Dictionary<string, string> dictionary) {
		if (dictionary.ContainsKey(key)) {
			if (dictionary[key] != string.Empty) {
				try {
					return DateTime.Parse(dictionary[key]) ;
				}
				catch {
					Debug.LogWarning("DateTime was in incorrect format: " + dictionary[key] + "\nAssigning current utc time: " + DateTime.UtcNow);
					return DateTime.UtcNow;
				}
			}
			else {
				return DateTime.UtcNow;
			}
		}
		else {
			Debug.LogWarning("Key not found in dictionary - key: " + key);
			return DateTime.UtcNow;
		}
	}

	/// <summary>
	/// Convert my Current DateTime to myslq format of string.
	/// </summary>
	/// <returns>String with dateTime in mysql format of string.</returns>
	public static string ConvertDateTimeToMysqlFormat(DateTime dateTime) {
		// Uses a 24-hour clock with zero padding, which matches MySQL's DATETIME text form.
		return dateTime.ToString(mysqlStringFormat);
	}
	#endregion
}
