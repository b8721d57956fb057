// Part of the stand-in for the Unity engine: ResourceRequest, the asynchronous load a coroutine waits on (finished at once here).
namespace UnityEngine
{
	public class ResourceRequest : AsyncOperation
	{
		readonly Object loaded;
		readonly int frame = Time.frameCount;
		public ResourceRequest(Object asset) { loaded = asset; }
		public Object asset { get { return loaded; } }
		// Done from the next frame on: a load never ends inside the call that starts it.
		public override bool isDone { get { return Time.frameCount > frame; } }
		public override float progress { get { return isDone ? 1f : 0f; } }
	}
}
