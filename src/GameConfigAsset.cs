/*
 * Base asset type whose subclasses each supply their own Initialize step.
 */
using UnityEngine;

public abstract class GameConfigAsset : ScriptableObject
{
	public abstract void Initialize();
}
