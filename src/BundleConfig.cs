/// <summary>
/// The asset bundles the loading screen fetches, by file name, and the server they come from.
/// </summary>
public static class BundleConfig
{
	public const string BaseUrl = "https://downloads.example/bundles/";

	private static readonly string[] bundles = { "Bundle4.unity3d" };

	public static string[] AllBundles()
	{
		return bundles;
	}
}
