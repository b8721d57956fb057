/*
 * A ScriptableObject that lists every level and looks levels up by name or by progress value. It
 * also returns the configured final level. An editor Fill button sets each level's character from
 * its scene mode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ElmeNex;

[DisallowMultipleComponent]
public class GameLevelsData : ScriptableObject {

	public int FinalLevelIndex;
	[Button("Fill","doFill")]
	public bool buttonFill;
	public List<GameLevelData> datas;

	/// <summary>
	/// An index past the end falls back to the last level: with 50 levels and index 60, datas[49]
	/// is returned. An empty list makes the fallback index -1, which throws.
	/// </summary>
	public GameLevelData GetFinalLevel () {
		if (FinalLevelIndex < datas.Count) {
			return datas[FinalLevelIndex];
		} else {
			return datas[datas.Count - 1];
		}
	}

	/// <summary>
	/// Levels whose mode is not one of these three keep their current character.
	/// </summary>
	public void doFill(){

		for (int i = 0; i < datas.Count; i++)
		{
			if (datas[i].sceneMode == GameplaySceneMode.AVIATOR_YARD)
			{
				datas[i].sceneCharacter = GameplaySceneCharacter.OLDAVIATOR_YARD;
			}
			else if (datas[i].sceneMode == GameplaySceneMode.STREET)
			{
				datas[i].sceneCharacter = GameplaySceneCharacter.GIRL_STREET;
			}
			else if (datas[i].sceneMode == GameplaySceneMode.LITTLEPRINCE_DESERT)
			{
				datas[i].sceneCharacter = GameplaySceneCharacter.LITTLEPRINCE_DESERT;
			} 	
		}

	}

	/// <summary>
	/// Returns the first level whose name matches exactly, or null if none does.
	/// </summary>
	public GameLevelData getLevelDataByName(string name)
	{
		for (int i = 0; i < datas.Count; i++)
		{
            if (datas[i].levelName == name)
			{
				return datas[i];
			}
		}
		return null;
	}

	/// <summary>
	/// This matches on progressValue, not on list position. It returns the first match, or null
	/// when no level has that value.
	/// </summary>
	public GameLevelData getDataByIndex(int index) {
		for (int i = 0; i < datas.Count; i++)
		{
			if (datas[i].progressValue == index)
			{
				return datas[i];
			}
		}
		return null;
	}
}
