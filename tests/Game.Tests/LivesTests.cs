using System;
using System.IO;
using ElmeNex.BubbleShooter.Internal;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class LivesTests
{
	[Fact]
	public void LivesAreClampedAndKeptInPlayerPrefs()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(Path.GetTempPath(), "bs-tests-" + Guid.NewGuid()));
		Engine.Reset();
		SingletonGameObject<PersistentDataSystem>.Instance.SetLives(7);
		Assert.Equal(AppData.maxLives, SingletonGameObject<PersistentDataSystem>.Instance.GetLives());
		Assert.Equal(AppData.maxLives, PlayerPrefs.GetInt("TLD_Lives"));
	}
}
