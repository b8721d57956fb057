// Part of the stand-in for the Unity engine: UnityEngine.Rendering (a script imports the namespace; this enum gives it a type).
namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
}
