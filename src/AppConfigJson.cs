/// <summary>
/// Where the bundled copy of the app config lives: a TextAsset under Resources holding the JSON
/// of AppConfigData (the same file the remote URL serves).
/// </summary>
public static class AppConfigJson
{
	public static string GetJsonReadPath()
	{
		return "TLPAppConfig";
	}
}
