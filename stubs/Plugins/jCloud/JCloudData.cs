// Stands in for the jCloud plugin's JCloudData, the iCloud key-value store. Kept in memory for the run;
// Save has nothing further to sync to.
using System.Collections.Generic;

public static class JCloudData
{
	static readonly Dictionary<string, object> values = new Dictionary<string, object>();

	public static bool HasKey(string key)
	{
		return values.ContainsKey(key);
	}

	/// <summary>0 when the key is missing or holds no int.</summary>
	public static int GetInt(string key)
	{
		object value;
		return values.TryGetValue(key, out value) && value is int ? (int)value : 0;
	}

	/// <summary>Null when the key is missing or holds no string.</summary>
	public static string GetString(string key)
	{
		object value;
		values.TryGetValue(key, out value);
		return value as string;
	}

	public static void SetInt(string key, int value)
	{
		values[key] = value;
	}

	public static void SetString(string key, string value)
	{
		values[key] = value;
	}

	public static void DeleteKey(string key)
	{
		values.Remove(key);
	}

	public static void DeleteAll()
	{
		values.Clear();
	}

	public static void Save()
	{
	}
}
