/*
 * Reports achievements through Unity's Social API when a level progress value matches a configured
 * entry. InitialVariablesAssignment picks the platform list once, and
 * ReportLevelProgressAchievement scans that list, reporting each match as 100 percent complete.
 */
using System.Collections.Generic;
using ElmeNex.BubbleShooter;
using ElmeNex.BubbleShooter.Internal;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;

public class ManagerAchievements : BubbleShooterSingleton<ManagerAchievements>
{
	[SerializeField]
	protected List<LevelProgressAchievementData> androidLPAS = new List<LevelProgressAchievementData>();

	[SerializeField]
	protected List<LevelProgressAchievementData> iosLPAS = new List<LevelProgressAchievementData>();

	[SerializeField]
	protected List<LevelProgressAchievementData> debugLPAS = new List<LevelProgressAchievementData>();

	protected List<LevelProgressAchievementData> progressAchievementsDatas = new List<LevelProgressAchievementData>();

	static System.Action<bool> rq;

	protected override void InitialVariablesAssignment ()
	{
		base.InitialVariablesAssignment ();

		// Every platform other than iPhone, the editor included, uses the Android list.
		progressAchievementsDatas = Application.platform == RuntimePlatform.IPhonePlayer ? iosLPAS : androidLPAS;

		DontDestroyOnLoad(this.gameObject);
	}

	public void ReportLevelProgressAchievement(int progress)
	{
		for(var i = 0; i < progressAchievementsDatas.Count; i++)
		{
			var lpad = progressAchievementsDatas[i];

			// Every entry with an equal progress value is reported, so one value can unlock
			// several ids.
			if(lpad.progress == progress)
			{
				ReporAchievement(lpad.id);
			}
		}
	}

	protected void ReporAchievement(string id)
	{
		// Nothing is reported while no user is signed in, and the callback ignores the result.
		if(Social.localUser.authenticated)
		{
        	Social.ReportProgress(id, 100.0f, (bool success)=>
        	{
        		return;
        	});
        }
	}

}
