/*
 * Sets seven lives on a new game and expects both the getter and PlayerPrefs to hold
 * AppData.maxLives.
 */
using ElmeNex.BubbleShooter.Internal;
using UnityEngine;
using Xunit;

public class LivesTests
{
	[Fact]
	public void LivesAreClampedAndKeptInPlayerPrefs()
	{
		Player.NewGame();
		SingletonGameObject<PersistentDataSystem>.Instance.SetLives(7);
		Assert.Equal(AppData.maxLives, SingletonGameObject<PersistentDataSystem>.Instance.GetLives());
		// Reading the raw key shows the clamp is applied before storing, not only when the lives
		// are read.
		Assert.Equal(AppData.maxLives, PlayerPrefs.GetInt("TLD_Lives"));
	}
}
