using System.Linq;
using ElmeNex.BubbleShooter;
using ElmeNex.BubbleShooter.Internal;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// Music per scene, effects by id through the scene's AudioManagerPerScene, the win voice and the saved mutes.
public class AudioTests
{
	// The effects group's source that last took the clip (sources keep their clip after it ends), or null.
	static AudioSource Effect(string clip)
	{
		return GameObject.Find("AudioManager/SFX").GetComponents<AudioSource>().LastOrDefault(a => a.clip != null && a.clip.name == clip);
	}

	// What the command's log shows of the sounds ("[audio] <source> plays|muted <clip>").
	static string Heard(string command)
	{
		return string.Join("\n", Player.Logged(() => Commands.Run(command)).Split('\n').Where(l => l.StartsWith("[audio]")));
	}

	static bool Playing(string clip)
	{
		return Object.FindObjectsOfType<AudioSource>().Any(a => a.isPlaying && a.clip.name == clip);
	}

	// The title, the map and a level each start their own music; the title's Play button and a map level button click.
	[Fact]
	public void EachSceneStartsItsMusicAndButtonsClick()
	{
		Player.NewGame();
		Assert.Matches("\naudio AudioManager/Music[AB] title_music\n", Commands.Look());
		Assert.StartsWith("[audio] SFX plays btn_click\n", Heard("click Play"));
		Assert.Matches("\naudio AudioManager/Music[AB] map_music\n", Commands.Look());
		Assert.DoesNotContain("title_music", Commands.Look());
		Player.TapLevel("Level_01");
		Assert.NotNull(Effect("map_button_click"));
		Commands.Run("click Play");
		Assert.Matches("\naudio AudioManager/Music[AB] gameplay_music\n", Commands.Look());
		Assert.Empty(Engine.Exceptions);
	}

	// In play a power-up with none in stock sounds "btn_click" (and offers to buy), one from stock "powerup_select"; an id
	// the scene lacks plays nothing.
	[Fact]
	public void SoundsPlayByIdAndAnUnknownIdPlaysNothing()
	{
		Player.NewGame();
		SingletonGameObject<PersistentDataSystem>.Instance.SetPowerUpAmount(POWERUP_TYPES.Rainbow, 1);
		Unlock();
		Player.StartLevel("Level_01");
		Assert.Equal("[audio] SFX plays btn_click", Heard("click Fireball"));
		Commands.Run("click Close");
		Assert.Equal("[audio] SFX plays powerup_select", Heard("click Rainbow"));

		int playing = Object.FindObjectsOfType<AudioSource>().Count(a => a.isPlaying);
		((TLPScene)com.CYNORIX.GameManagerFramework.SingletonGameManager.Instance.currentScene).PlayAudio("no_such_sound");
		Assert.Equal(playing, Object.FindObjectsOfType<AudioSource>().Count(a => a.isPlaying));
		Assert.Empty(Engine.Exceptions);
	}

	// A win plays the "vo_youwon" voice on the voices channel after the result pop-up opens.
	[Fact]
	public void AWinPlaysTheYouWonVoice()
	{
		Player.NewGame();
		Player.StartLevel("Level_01");
		PopUpTests.EndAtTheNextShot(BubbleGameConditionType.WIN);
		Commands.Run("shoot 360 900");
		Commands.Run("wait 2");
		Assert.Equal(CommonFlowPopUpsManager.POPUP_YOU_WON, SingletonGameObject<CommonFlow>.Instance.popUpsMgr.currentGroup.name);
		Assert.Equal("vo_youwon", GameObject.Find("AudioManager/Voices").GetComponent<AudioSource>().clip.name);
		Assert.Empty(Engine.Exceptions);
	}

	// Music and effects switched off in the pause (settings) pop-up are silent, and stay so after a new start.
	[Fact]
	public void SettingsMutesStayAfterARestart()
	{
		Player.NewGame();
		Unlock();
		Player.StartLevel("Level_01");
		Commands.Run("click Pause");
		Commands.Run("click Music");
		Commands.Run("click Sound");
		Assert.Matches("\naudio AudioManager/Music[AB] gameplay_music \\(muted\\)\n", Commands.Look());
		Commands.Run("click Close");
		Assert.Equal("[audio] SFX plays btn_click\n[audio] SFX muted btn_click", Heard("click Fireball"));

		PlayerPrefs.Save();
		Content.Start(1);
		Assert.False(Playing("title_music"));
		Assert.StartsWith("[audio] SFX plays btn_click\n[audio] SFX muted btn_click", Heard("click Play"));
		Assert.False(Playing("map_music"));
		Assert.Empty(Engine.Exceptions);
	}

	// The game paused and resumed: the voice line that had ended stays silent, and an effect paused mid-play goes on,
	// muted when its group was muted meanwhile.
	[Fact]
	public void ResumeContinuesOnlyPausedSoundsAndKeepsAMuteMadeWhilePaused()
	{
		Player.NewGame();
		Player.StartLevel("Level_01");
		var scene = (TLPScene)com.CYNORIX.GameManagerFramework.SingletonGameManager.Instance.currentScene;
		scene.PlayAudio("vo_youwon");
		Commands.Run("wait 2");
		scene.PlayAudio("btn_click");
		AudioManager audio = SingletonGameObject<AudioManager>.Instance;
		string log = Player.Logged(() => { audio.Pause(); audio.MuteGroup("SFX"); audio.Resume(); });
		Assert.DoesNotContain("plays", log);
		Assert.True(Effect("btn_click").isPlaying);
		Assert.True(Effect("btn_click").mute);
		Assert.Empty(Engine.Exceptions);
	}

	// The power-ups unlocked before level 1 (it would give three rainbows, the fireball waits for level 2).
	static void Unlock()
	{
		SingletonGameObject<PersistentDataSystem>.Instance.SetUnlockableItemUnlocked(UnlockableTypes.UNLOCK_POWERUP_RAINBOW, true);
		SingletonGameObject<PersistentDataSystem>.Instance.SetUnlockableItemUnlocked(UnlockableTypes.UNLOCK_POWERUP_FIREBALL, true);
	}
}
