/*
 * Plays stage songs through the player's commands and raw touches, and checks sector timing,
 * judgements, scoring, pause and results. Song time is measured in samples at 44,100 a second, so
 * one frame of 1/60 s is 735 samples, and the bounds below allow for that. Keys are hit when the
 * left bar reaches them plus an offset, found through WaitForBar or PlayAlong from Game, and that
 * offset picks the judgement band. Counters and judgement words are read from TextMesh objects,
 * and saved results from PlayerPrefs.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class StageTests : Game
{
	/// <summary>
	/// The stage song plays on the AudioSource of the KhaosPlaying object.
	/// </summary>
	static AudioSource Song
	{
		get { return Object("KhaosPlaying").audio; }
	}

	/// <summary>
	/// The tests use depth to tell which sector is in front and whether the pause screen is shown.
	/// </summary>
	static float Z(string name)
	{
		return Object(name).transform.position.z;
	}

	[Fact]
	public void SectorsShowOnTheirBeatsAsTheBarsSweep()
	{
		ToMusicSelection();
		ToStage();
		Assert.False(Song.isPlaying);
		// A sector is four beats at 140 BPM: 4 * 44100 / (140 / 60) = 75,600 samples.
		float sector = 4 * 44100 / (140 / 60f);
		List<int> shown = new List<int>();
		while (!shown.Contains(7))
		{
			Program.Frame();
			int next = shown.Count;
			// Sectors appear in turn, with even numbers as _KeysR and odd ones as _KeysL; a frame
			// without the next sector is skipped.
			if (Object(next + (next % 2 == 0 ? "_KeysR" : "_KeysL")) == null) continue;
			shown.Add(next);
			// Each sector must appear a quarter sector after its start, from 500 samples early to
			// 235 late, once the 735 samples of the frame just run are taken off; sector 1 is due
			// near 75,600 + 18,900 = 94,500.
			Assert.InRange(Song.timeSamples - 735, next * sector + sector / 4 - 500, next * sector + sector / 4 + 235);
		}
		Program.Frame();
		// When sector 7 shows, sectors 3 and 4 are gone while 5 remains, and the newest sector
		// sits at z 40 with the one before it at z 30.
		Assert.Null(Object("3_KeysL"));
		Assert.Null(Object("4_KeysR"));
		Assert.NotNull(Object("5_KeysL"));
		Assert.Equal(40, Z("7_KeysL"));
		Assert.Equal(30, Z("6_KeysR"));
		// A sector lasts 240 / 140 s, so this waits 0.35 of a sector; both bars then lie near x 0.
		Run("wait " + 0.35f * 240 / 140);
		Assert.InRange(BarL, -1.5f, 0.5f);
		Assert.InRange(GameObject.Find("BarRGroup").transform.position.x, -0.5f, 1.5f);
		Run("wait " + 0.4f * 240 / 140);
		Assert.Equal(20, Z("7_KeysL"));
	}

	[Fact]
	public void HitCountsScoresAndShowsItsJudgement()
	{
		ToMusicSelection();
		ToStage();
		// A tap with the bar exactly on the key is a Perfect, which starts the combo and scores
		// 6,172,840.
		WaitForBar("KeyStandard", 0);
		Run("tap KeyStandard", "wait 0.1");
		Assert.Equal("1", Text("APerfectCount3DText"));
		Assert.Equal("1", Text("ComboNumber3DText"));
		Assert.Equal("6,172,840", Text("ScoreNumber3DText"));
		Assert.Equal("PERFECT!!!", Text("Perfect3DText(Clone)"));
		Assert.NotNull(Object("perfectHitRed(Clone)"));
		// The judgement text is gone within 0.3 s of the hit, while the particle lasts until
		// somewhere between 0.3 s and 1 s.
		Run("wait 0.2");
		Assert.Null(Object("Perfect3DText(Clone)"));
		Assert.NotNull(Object("perfectHitRed(Clone)"));
		Run("wait 0.7");
		Assert.Null(Object("perfectHitRed(Clone)"));
	}

	static Touch Finger(int id, float x, float y, TouchPhase phase)
	{
		Touch touch = new Touch();
		touch.fingerId = id;
		touch.position = new Vector2(x, y);
		touch.phase = phase;
		return touch;
	}

	/// <summary>
	/// All of a frame's touches are sent together so that several fingers can act in the same
	/// frame.
	/// </summary>
	static void Fingers(params Touch[] touches)
	{
		Host.touches = touches;
		Program.Frame();
	}

	[Fact]
	public void AFingerSlidingOntoAKeyHitsItAfterAnotherFingerLifts()
	{
		ToMusicSelection();
		ToStage();
		GameObject key = WaitForBar("KeyStandard", -0.2f);
		float x = key.transform.position.x, y = key.transform.position.y;
		// Two fingers press 40 units left of the key and one lifts; the other then slides onto the
		// key, and after the Moved frame and one Stationary frame the key has been judged Perfect.
		Fingers(Finger(0, x - 40, y, TouchPhase.Began), Finger(1, x - 40, y, TouchPhase.Began));
		Fingers(Finger(0, x - 40, y, TouchPhase.Ended), Finger(1, x - 40, y, TouchPhase.Stationary));
		Fingers(Finger(1, x - 40, y, TouchPhase.Stationary));
		Fingers(Finger(1, x, y, TouchPhase.Moved));
		Fingers(Finger(1, x, y, TouchPhase.Stationary));
		Assert.Equal("1", Text("APerfectCount3DText"));
	}

	/// <summary>
	/// Offsets of 0.85 and 1.12 put the bar that far past the key, for GOOD and BAD; an offset of
	/// -2 taps before the bar arrives, for a MISS.
	/// </summary>
	[Theory]
	[InlineData(0.85f, "AGoodCount3DText", "GOOD")]
	[InlineData(1.12f, "ABadCount3DText", "BAD")]
	[InlineData(-2, "AMissCount3DText", "MISS")]
	public void DistanceBandsJudgeGoodBadAndMiss(float offset, string count, string judgement)
	{
		ToMusicSelection();
		ToStage();
		WaitForBar("KeyStandard", offset);
		// A counter that has no text yet is taken as 0.
		int before = int.Parse(Text(count) ?? "0");
		Run("tap KeyStandard");
		Assert.Equal(before + 1, int.Parse(Text(count)));
		// The object name comes from the word, so GOOD gives Good3DText(Clone). Only a GOOD keeps
		// the combo at 1.
		Assert.Equal(judgement, Text(judgement[0] + judgement.Substring(1).ToLower() + "3DText(Clone)"));
		Assert.Equal(judgement == "GOOD" ? "1" : "0", Text("ComboNumber3DText"));
	}

	[Fact]
	public void EveryKindOfTapKeyIsJudged()
	{
		ToMusicSelection();
		ToStage();
		// Each of the five tap kinds, tapped as the bar reaches it, gives a Perfect, so the combo
		// reaches five.
		foreach (string key in new string[] {"KeyTap", "KeyTapSubGroup", "KeyTapSubGroupEnd", "KeyRevTap", "KeyRevTapSubGroupStart"})
		{
			WaitForBar(key, 0);
			Run("tap " + key);
		}
		Assert.Equal("5", Text("APerfectCount3DText"));
		Assert.Equal("5", Text("ComboNumber3DText"));
	}

	[Fact]
	public void FreezeHeldAsTheBarReachesItCompletes()
	{
		ToMusicSelection();
		ToStage();
		WaitForBar("KeyFreeze", 0);
		// Holding the freeze key for 0.5 s, 30 frames, from when the bar reaches it counts two
		// Perfects and removes the key from the ones Find can reach.
		Run("hold KeyFreeze 0.5");
		Assert.Equal("2", Text("APerfectCount3DText"));
		Assert.Null(Program.Find("KeyFreeze"));
	}

	[Fact]
	public void FreezeReleasedIsJudgedByTheBarsDistanceToTheHead()
	{
		ToMusicSelection();
		ToStage();
		// A freeze touched at 0.85 past its head and released after 0.3 s is judged GOOD and adds
		// one miss.
		WaitForBar("KeyFreeze", 0.85f);
		int misses = int.Parse(Text("AMissCount3DText"));
		Run("hold KeyFreeze 0.3", "wait 0.1");
		Assert.Equal("1", Text("AGoodCount3DText"));
		Assert.Equal((misses + 1).ToString(), Text("AMissCount3DText"));
		Assert.Null(Program.Find("KeyFreeze"));
	}

	[Fact]
	public void KeysLeftAloneAreMissed()
	{
		ToMusicSelection();
		ToStage();
		WaitForBar("KeyTap", 0);
		Run("tap KeyTap");
		Assert.Equal("1", Text("ComboNumber3DText"));
		while (Text("AMissCount3DText") == null) Program.Frame();
		Program.Frame();
		Assert.Equal("0", Text("ComboNumber3DText"));
		Assert.Equal("MISS", Text("Miss3DText(Clone)"));
		while (Object("6_KeysR") == null) Program.Frame();
		Assert.Equal("6", Text("AMissCount3DText"));
	}

	// Whether every key's loop runs at the song's present speed, where a key has set it.
	static bool LoopsAtPresentSpeed()
	{
		foreach (GameObject go in Host.ActiveObjects())
		{
			if (go.animation == null) continue;
			foreach (string loop in new string[] {"KeyLoop_Animation", "KeyLoopNC_Animation", "KeyTapSubGroup_Animation"})
			{
				// A speed of 1 is taken as not set, and any other speed must equal
				// KhaosPlaying.playFactor.
				if (go.animation[loop].speed != 1 && go.animation[loop].speed != KhaosPlaying.playFactor) return false;
			}
		}
		return true;
	}

	[Fact]
	public void TempoChangesOfSongSevenPlayThroughToResults()
	{
		ToMusicSelection();
		// Four swipes right step from song 1 through 10, 9 and 8 to song 7, which is then bought
		// on Easy.
		Run("swipe UI_BGSong_1 200 0", "wait 1", "swipe UI_BGSong_10 200 0", "wait 1", "swipe UI_BGSong_9 200 0", "wait 1", "swipe UI_BGSong_8 200 0", "wait 1");
		Run("tap UI_BGSong_7", "wait 0.5", "tap UI_Text_BUY", "wait 0.5");
		ToStage();
		List<int> shown = new List<int>();
		List<float> tempos = new List<float>();
		while (!console.ToString().Contains("Result Buttons Appeared"))
		{
			Program.Frame();
			int next = shown.Count;
			if (Object(next + (next % 2 == 0 ? "_KeysR" : "_KeysL")) != null) shown.Add(next);
			// playFactor * 60 is the tempo. Each change is recorded once, and on frames without a
			// change every key loop must run at the present speed.
			if (tempos.Count == 0 || tempos[tempos.Count - 1] != KhaosPlaying.playFactor * 60) tempos.Add(KhaosPlaying.playFactor * 60);
			else Assert.True(LoopsAtPresentSpeed());
		}
		// Left untouched, the song shows 45 sectors, steps through six tempos from 100 to 150, and
		// ends Failed with 181 misses.
		Assert.Equal(45, shown.Count);
		Assert.Equal(new float[] {100, 110, 120, 130, 140, 150}, tempos);
		Assert.Equal("181", Text("AMissCount3DText"));
		Assert.NotNull(Object("UI_Failed"));
	}

	[Fact]
	public void PauseStopsTimeThenContinueRetryAndQuit()
	{
		ToMusicSelection();
		ToStage();
		// Pause sets timeScale to 0 and stops the song, and the bar then stays put through a
		// second of frames.
		Run("wait 3", "tap UI_MenuButton");
		Assert.Equal(0, Time.timeScale);
		Assert.False(Song.isPlaying);
		Assert.Equal(0, Z("UI_Screen"));
		int paused = Song.timeSamples;
		float bar = BarL;
		Run("wait 1");
		Assert.Equal(bar, BarL);
		Run("tap UI_Text_CONT", "wait 0.1");
		Assert.Equal(1, Time.timeScale);
		Assert.True(Song.isPlaying);
		// After Continue, the song is at most seven frames' worth of samples, 735 each, past the
		// point where it stopped.
		Assert.InRange(Song.timeSamples, paused, paused + 735 * 7);
		Assert.Equal(100, Z("UI_Screen"));
		// Retry reloads Stage1 through LoadingBlank, and Quit returns to MainMenu with the music
		// selection open.
		Run("tap UI_MenuButton", "tap UI_Text_RETRY", "wait 2.5");
		Assert.Contains("== LoadingBlank\n== Stage1\n", console.ToString().Replace("\r", ""));
		Run("tap UI_MenuButton", "tap UI_Text_QUIT", "wait 2.5");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.NotNull(Object("UI_MusicSelection"));
	}

	[Fact]
	public void ResultsSaveTheRecordAndPayDiamonds()
	{
		ToMusicSelection();
		Run("tap UI_Khaos");
		ToStage();
		// Touching every key 0.1 before the bar reaches it gives a full Perfect run on Khaos:
		// 1,000,000,000 points, a combo of 379, rank S and 11 diamonds, so 2,000 + 11 = 2,011.
		PlayAlong(-0.1f);
		Assert.Equal(1000000000, PlayerPrefs.GetInt("Pref_Song1_KhaosScore"));
		Assert.Equal(379, PlayerPrefs.GetInt("Pref_Song1_KhaosCombo"));
		Assert.NotNull(Object("UI_MasterCleared"));
		Assert.NotNull(Object("UI_ResultRankS"));
		Assert.NotNull(Object("UI_ResultNewScore"));
		Assert.Equal("x 11", Text("UI_ResultDiamondNumber"));
		Assert.Equal(2011, PlayerPrefs.GetInt("Pref_DiamondNumber"));
		Run("tap UI_ResultButtonNext", "wait 3");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Equal("1,000,000,000", Text("UI_TextHighScore"));
	}

	[Fact]
	public void ClearedFailedAndARecordKeptOnlyWhenBetter()
	{
		ToMusicSelection();
		ToStage();
		// Every key hit at 0.85 past is a GOOD, which clears with rank C and pays 2 diamonds. The
		// second run, with an offset of 100, fails, pays nothing and leaves the better score
		// stored.
		PlayAlong(0.85f);
		Assert.NotNull(Object("UI_Cleared"));
		Assert.NotNull(Object("UI_ResultRankC"));
		int score = PlayerPrefs.GetInt("Pref_Song1_EasyScore");
		Assert.InRange(score, 600000000, 750000000);
		Assert.Equal(2002, PlayerPrefs.GetInt("Pref_DiamondNumber"));
		Run("tap UI_ResultButtonAgain", "wait 3");
		PlayAlong(100);
		Assert.NotNull(Object("UI_Failed"));
		Assert.Null(Object("UI_ResultRankC"));
		Assert.Null(Object("UI_ResultNewScore"));
		Assert.Equal(score, PlayerPrefs.GetInt("Pref_Song1_EasyScore"));
		Assert.Equal(2002, PlayerPrefs.GetInt("Pref_DiamondNumber"));
	}

	[Fact]
	public void OneGoodAmongPerfectsIsClearedWithRankA()
	{
		ToMusicSelection();
		ToStage();
		// One GOOD among Perfects loses Master Cleared and rank S but still clears with rank A.
		WaitForBar("KeyTap", 0.85f);
		Run("tap KeyTap");
		PlayAlong(-0.1f);
		Assert.NotNull(Object("UI_Cleared"));
		Assert.Null(Object("UI_MasterCleared"));
		Assert.NotNull(Object("UI_ResultRankA"));
	}

	[Fact]
	public void WithBgaOffJudgeTextsComeFromTheSecondPrefabsAndParticlesGoSooner()
	{
		// BGA is switched off and saved from the options menu before the song is started.
		Run("wait 3", "tap UI_MenuButton", "wait 0.5", "tap UI_Text_BGA_ONOFF", "tap UI_Text_SAVE", "wait 0.5", "tap UI_StartButton", "wait 1");
		ToStage();
		WaitForBar("KeyStandard", 0);
		Run("tap KeyStandard");
		// With BGA off, the judgement text comes from Perfect3DText2 and the particle is gone
		// within 0.3 s.
		Assert.Equal("PERFECT!!!", Text("Perfect3DText2(Clone)"));
		Assert.Null(Object("Perfect3DText(Clone)"));
		Run("wait 0.3");
		Assert.Null(Object("perfectHitRed(Clone)"));
	}
}
