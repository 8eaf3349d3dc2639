/*
 * Checks the first launch: Title fills in missing prefs without overwriting one already set, loads
 * the song table, and leads to MainMenu. Commands that lack a word or a number print the usage
 * line.
 */
using UnityEngine;
using Xunit;

public class TitleTests : Game
{
	[Fact]
	public void FirstLaunchWritesMissingPrefsAndLoadsTheMenu()
	{
		PlayerPrefs.SetInt("Pref_DiamondNumber", 7);
		Run("wait 3");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Contains("== MainMenu", console.ToString());
		Assert.Equal(7, PlayerPrefs.GetInt("Pref_DiamondNumber"));
		Assert.Equal(1, PlayerPrefs.GetInt("Pref_OptionSFX"));
		Assert.Equal(1, PlayerPrefs.GetInt("Pref_Song1_Khaos"));
		Assert.True(PlayerPrefs.HasKey("Pref_Song10_Easy"));
		Assert.Equal(0, PlayerPrefs.GetInt("Pref_Song10_Easy"));
		Assert.NotNull(Object("PreserveVar"));
		Assert.Equal("Dark Rose", PreserveVar.song[10, 0]);
		// Each of these three commands lacks a word or a number, so each one prints the usage line
		// once.
		Run("wait", "swipe UI_StartButton 200", "hold UI_StartButton x");
		Assert.Equal(3, console.ToString().Split("commands: wait S").Length - 1);
	}
}
