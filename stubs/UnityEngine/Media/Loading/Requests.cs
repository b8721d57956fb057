// Part of the stand-in for the Unity engine: ResourceRequest, the asynchronous load a coroutine waits on (finished at once here).
namespace UnityEngine
{
	public class ResourceRequest : AsyncOperation
	{
		readonly Object loaded;
		public ResourceRequest(Object asset) { loaded = asset; }
		public Object asset { get { return loaded; } }
		public override bool isDone { get { return true; } }
		public override float progress { get { return 1f; } }
	}
}
