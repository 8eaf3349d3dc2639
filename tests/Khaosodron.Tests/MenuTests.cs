/*
 * Drives the menus through the player's text commands and checks what the MainMenu scene shows,
 * plays and stores. Each test starts from a fresh Title through Game, so prefs written in a test
 * before its first wait are already there when the menu reads them. Songs are browsed by swiping
 * the current song's background sideways and chosen by tapping it. Scores, diamonds, unlocks and
 * options are read back from PlayerPrefs and from TextMesh texts. The waits are counted in frames
 * of 1/60 s, so each assertion depends on the frame count its waits produce.
 */
using UnityEngine;
using Xunit;

public class MenuTests : Game
{
	/// <summary>
	/// The menu music plays on the AudioSource of the MenuScene object, and the tests read its
	/// clip, loop flag, volume and time from there.
	/// </summary>
	static AudioSource Music
	{
		get { return Object("MenuScene").audio; }
	}

	[Fact]
	public void IntroThenLoopingThemeThenStartShowsTheSelectedSong()
	{
		// Three seconds take the game past Title to MainMenu, where the intro clip plays; five
		// seconds later the looping theme has replaced it.
		Run("wait 3");
		Assert.Equal("MainThemeIntro", Music.clip.name);
		Assert.True(Music.isPlaying);
		Run("wait 5");
		Assert.Equal("MainThemeLooping", Music.clip.name);
		Assert.True(Music.loop);
		Run("tap UI_StartButton", "wait 1");
		Assert.Equal("Glory Days", Text("UI_Text_SongTitle"));
		Assert.Equal("140", Text("UI_Text_BPM_Number"));
		Assert.Equal("No Record", Text("UI_TextHighScore"));
	}

	[Fact]
	public void SwipeBrowsesWithStarsLockAndPreview()
	{
		ToMusicSelection();
		Assert.Equal("Song1", Music.clip.name);
		// Swiping the first song 200 units left moves to song 2, and the music volume is checked
		// 0.2 s into that change.
		Run("swipe UI_BGSong_1 -200 0", "wait 0.2");
		Assert.InRange(Music.volume, 0.3f, 0.7f);
		Run("wait 0.8");
		Assert.Equal("Comet Night", Text("UI_Text_SongTitle"));
		Assert.Equal("150", Text("UI_Text_BPM_Number"));
		Assert.NotNull(Object("UI_StarLevelFull2"));
		// Song 2 on Easy shows two full stars and no third, and it shows the lock because it has
		// not been bought.
		Assert.Null(Object("UI_StarLevelFull3"));
		Assert.NotNull(Object("UI_Lock"));
		Assert.Equal("Song2", Music.clip.name);
		// The time is in the same range 13 s later, so the preview does not simply run on from 40
		// s.
		Assert.InRange(Music.time, 40, 41);
		Run("wait 13");
		Assert.InRange(Music.time, 40, 41);
	}

	[Fact]
	public void BrowsingWrapsBetweenTheLastSongAndTheFirst()
	{
		ToMusicSelection();
		// Browsing wraps: swiping song 1 right reaches song 10, and swiping song 10 left returns
		// to song 1, which shows no lock.
		Run("swipe UI_BGSong_1 200 0", "wait 1");
		Assert.Equal("Dark Rose", Text("UI_Text_SongTitle"));
		Run("swipe UI_BGSong_10 -200 0", "wait 1");
		Assert.Equal("Glory Days", Text("UI_Text_SongTitle"));
		Assert.Null(Object("UI_Lock"));
	}

	[Fact]
	public void DifficultySetsStarsLockAndHighScore()
	{
		// A Hard score written before the menu loads is shown with commas as song 1's best, with
		// rank A and six stars.
		PlayerPrefs.SetInt("Pref_Song1_HardScore", 950000000);
		ToMusicSelection();
		Run("tap UI_Hard", "wait 1");
		Assert.Equal(1, PreserveVar.selectedDifficulty);
		Assert.NotNull(Object("UI_StarLevelFull6"));
		Assert.Null(Object("UI_StarLevelFull7"));
		Assert.Equal("950,000,000", Text("UI_TextHighScore"));
		Assert.NotNull(Object("UI_RankA"));
		// Khaos has no saved score, so it shows No Record and no rank object.
		Run("tap UI_Khaos", "wait 1");
		Assert.Equal("No Record", Text("UI_TextHighScore"));
		Assert.Null(Object("UI_RankA"));
	}

	[Fact]
	public void ChoosingAnOpenSongOrALockedOne()
	{
		ToMusicSelection();
		Run("tap UI_BGSong_1", "wait 0.5");
		Assert.NotNull(Object("UI_SongSelectedMenu"));
		// BACK closes the song menu. Song 2 chosen on Hard then opens the unlock menu, which asks
		// 15 diamonds of the 2,000 held.
		Run("tap UI_Text_BACK", "wait 0.5", "swipe UI_BGSong_1 -200 0", "wait 1", "tap UI_Hard", "tap UI_BGSong_2", "wait 0.5");
		Assert.NotNull(Object("UI_SongUnlockMenu"));
		Assert.Null(Object("UI_SongSelectedMenu"));
		Assert.Equal("HARD", Text("UI_Text_Difficulty"));
		Assert.Equal("15", Text("UI_Text_DiamondRequired"));
		Assert.Equal("2,000", Text("UI_Text_DiamondNumber"));
	}

	[Fact]
	public void BuyOpensTheSongAndSpendsTheDiamonds()
	{
		ToMusicSelection();
		// The Easy unlock of song 2 costs 5 of the 2,000 starting diamonds, leaving 2,000 - 5 =
		// 1,995, and the Easy unlock count goes from 1 to 2.
		Run("swipe UI_BGSong_1 -200 0", "wait 1", "tap UI_BGSong_2", "wait 0.5", "tap UI_Text_BUY", "wait 0.5");
		Assert.Equal(".: Mode Unlocked!!! :.", Text("UI_TextPurchaseResult"));
		Assert.Equal(1, PlayerPrefs.GetInt("Pref_Song2_Easy"));
		Assert.Equal(1995, PlayerPrefs.GetInt("Pref_DiamondNumber"));
		Assert.Equal(2, PlayerPrefs.GetInt("Pref_EasyUnlockAmount"));
		Assert.Contains("You now have 1995 Diamonds left", console.ToString());
		Run("tap UI_BGSong_2", "wait 0.5");
		Assert.NotNull(Object("UI_SongSelectedMenu"));
	}

	[Fact]
	public void BuyWithoutEnoughDiamondsChangesNothing()
	{
		// Four diamonds are fewer than the five this unlock takes, so no pref changes.
		PlayerPrefs.SetInt("Pref_DiamondNumber", 4);
		ToMusicSelection();
		Run("swipe UI_BGSong_1 -200 0", "wait 1", "tap UI_BGSong_2", "wait 0.5", "tap UI_Text_BUY", "wait 0.5");
		Assert.Equal(".: Diamond NOT enough :.", Text("UI_TextPurchaseResult"));
		Assert.Equal(0, PlayerPrefs.GetInt("Pref_Song2_Easy"));
		Assert.Equal(4, PlayerPrefs.GetInt("Pref_DiamondNumber"));
		Assert.Equal(1, PlayerPrefs.GetInt("Pref_EasyUnlockAmount"));
	}

	[Fact]
	public void OptionsAreStoredBySaveAndRestoredByBack()
	{
		// The SFX switch is saved as 0. A later BGA toggle is undone by BACK, and SoundManager's
		// AudioSource is then not playing.
		Run("wait 3", "tap UI_MenuButton", "wait 0.5");
		Assert.Equal("ON", Text("UI_Text_SFX_ONOFF"));
		Run("tap UI_Text_SFX_ONOFF", "tap UI_Text_SAVE", "wait 0.5");
		Assert.Equal(0, PlayerPrefs.GetInt("Pref_OptionSFX"));
		Run("tap UI_MenuButton", "wait 0.5", "tap UI_Text_BGA_ONOFF");
		Assert.Equal("OFF", Text("UI_Text_BGA_ONOFF"));
		Run("tap UI_Text_BACK", "wait 0.5");
		Assert.Equal("ON", Text("UI_Text_BGA_ONOFF"));
		Assert.Equal("OFF", Text("UI_Text_SFX_ONOFF"));
		Assert.Equal(1, PlayerPrefs.GetInt("Pref_OptionBGA"));
		Assert.False(Object("SoundManager").audio.isPlaying);
	}

	[Fact]
	public void StoryEndsByItselfOrAtOnceWithBack()
	{
		// BACK ends the story at once and the looping theme returns; when the story is opened
		// again, it ends by itself within the following 30 s.
		Run("wait 3", "tap UI_StoryButton", "wait 1");
		Assert.NotNull(Object("UI_StoryMenu"));
		Assert.Equal("StoryBGM", Music.clip.name);
		Run("tap UI_StoryBackBtn", "wait 1");
		Assert.Null(Object("UI_StoryMenu"));
		Assert.Equal("MainThemeLooping", Music.clip.name);
		Run("tap UI_StoryButton", "wait 2");
		Assert.Equal("StoryBGM", Music.clip.name);
		Run("wait 30");
		Assert.Null(Object("UI_StoryMenu"));
		Assert.Equal("MainThemeLooping", Music.clip.name);
	}

	[Fact]
	public void RecordsShowBestScoresAndRanks()
	{
		PlayerPrefs.SetInt("Pref_Song1_EasyScore", 1000000000);
		PlayerPrefs.SetInt("Pref_Song2_EasyScore", 800000000);
		PlayerPrefs.SetInt("Pref_Song2_HardScore", 650000000);
		PlayerPrefs.SetInt("Pref_Song2_KhaosScore", 500000000);
		// Ranks follow the saved scores: 1,000,000,000 gives S, 800,000,000 gives B and
		// 650,000,000 gives C, while the 500,000,000 Khaos score has no rank object.
		Run("wait 3", "tap UI_RecordButton", "wait 2");
		Assert.Equal("1,000,000,000", Text("Song1_EasyScore"));
		Assert.Equal("NO DATA", Text("Song1_HardScore"));
		Assert.Equal("RankS", Object("Song1_Rank0").GetComponent<exSpriteAnimation>().playing);
		Assert.Equal("RankB", Object("Song2_Rank0").GetComponent<exSpriteAnimation>().playing);
		Assert.Equal("RankC", Object("Song2_Rank1").GetComponent<exSpriteAnimation>().playing);
		Assert.Null(Object("Song2_Rank2"));
		// A swipe of 100 upward leaves recordSets at y 200, twice the distance swiped.
		Run("swipe Menu_Record 0 100");
		Assert.Equal(200, Object("recordSets").transform.position.y);
		Run("tap UI_RecordBackBtn", "wait 1");
		Assert.Null(Object("UI_RecordMenu"));
	}

	[Fact]
	public void RecordScrollStaysWithinItsBounds()
	{
		// A swipe of 400 stops the list at y 350, and a swipe back down stops it at 0.
		Run("wait 3", "tap UI_RecordButton", "wait 2", "swipe Menu_Record 0 400");
		Assert.Equal(350, Object("recordSets").transform.position.y);
		Run("swipe Menu_Record 0 -400");
		Assert.Equal(0, Object("recordSets").transform.position.y);
	}

	[Fact]
	public void HelpOpensAndCloses()
	{
		// The help menu also closes with the object named UI_RecordBackBtn.
		Run("wait 3", "tap UI_QuestionButton", "wait 1");
		Assert.NotNull(Object("UI_QuestionMenu"));
		Run("tap UI_RecordBackBtn", "wait 1");
		Assert.Null(Object("UI_QuestionMenu"));
	}

	[Fact]
	public void BackReloadsTheMenuAtItsTitleThenPlayGoesThroughLoadingBlank()
	{
		ToMusicSelection();
		Run("tap UI_BackButton", "wait 1");
		// Splitting on "== MainMenu" gives one piece more than the number of matches, so 2 means
		// the menu loaded twice, once from Title and once by Back.
		Assert.Equal(2, console.ToString().Split("== MainMenu").Length - 1);
		Assert.Null(Object("UI_MusicSelection"));
		Assert.Equal("MainThemeIntro", Music.clip.name);
		Run("tap UI_StartButton", "wait 1");
		ToStage();
		// Carriage returns are removed so that the check holds with either line ending.
		Assert.Contains("== LoadingBlank\n== Stage1", console.ToString().Replace("\r", ""));
	}

	[Fact]
	public void EscapeQuits()
	{
		// Escape is sent as one frame's key-up once the menu has loaded.
		Run("wait 3", "escape");
		Assert.True(Host.quit);
	}
}
