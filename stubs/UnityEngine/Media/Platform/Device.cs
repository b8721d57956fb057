// Part of the stand-in for the Unity engine: the device facts the scripts read (network reachability, graphics device).
namespace UnityEngine
{
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

	public static class SystemInfo
	{
		public static string graphicsDeviceVersion { get { return "Stand-in (no graphics device)"; } }
	}
}
