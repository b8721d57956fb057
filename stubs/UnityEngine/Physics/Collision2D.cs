// Part of the stand-in for the Unity engine: Collision2D, the argument of OnCollisionEnter2D.
// The stand-in sends no collision messages: the scripts' receivers of them are empty.
namespace UnityEngine
{
	public class Collision2D
	{
	}
}
