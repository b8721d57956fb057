/*
 * Serializable pair linking a progress value to an achievement id.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class LevelProgressAchievementData
{
	public int progress;
	public string id;
}
