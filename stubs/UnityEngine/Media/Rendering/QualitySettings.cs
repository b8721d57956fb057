// Part of the stand-in for the Unity engine: the quality settings the scripts set (nothing is rendered).
namespace UnityEngine
{
	public sealed class QualitySettings : Object
	{
		public static int vSyncCount;
	}
}
