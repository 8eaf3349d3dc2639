// The base of the tests: a new game from Title, driven by the player's own commands, with its own prefs file and console.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Game : IDisposable
{
	protected StringWriter console = new StringWriter();
	/// <summary>
	/// Each game gets its own temp file. It is deleted again before Start, so every test begins
	/// with no prefs file.
	/// </summary>
	string prefs = Path.GetTempFileName();

	public Game()
	{
		// These statics outlive a test in the same process, so each game resets them. Tests run
		// one at a time because of them and the shared console.
		PreserveVar.selectedDifficulty = 0;
		PreserveVar.lastPlayedSongID = 1;
		PreserveVar.restart = true;
		PreserveVar.finishedSong = false;
		PreserveVar.loadingScene = 0;
		KhaosPlaying.playFactorChange = false;
		File.Delete(prefs);
		Environment.SetEnvironmentVariable("PLAYERPREFS", prefs);
		Console.SetOut(console);
		Program.Start();
	}

	public void Dispose()
	{
		// Hands the console back to standard output, since this game's writer goes with it.
		Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) {AutoFlush = true});
		File.Delete(prefs);
	}

	protected void Run(params string[] commands)
	{
		foreach (string command in commands) Program.Run(command);
	}

	// Title, then MainMenu, then the music selection.
	protected void ToMusicSelection()
	{
		Run("wait 3", "tap UI_StartButton", "wait 1");
	}

	// From the music selection, the selected song on the selected difficulty, until its stage has loaded.
	protected void ToStage()
	{
		Run("tap UI_BGSong_" + PreserveVar.lastPlayedSongID, "wait 0.5", "tap UI_Text_PLAY", "wait 1.6");
		Assert.StartsWith("Stage", Application.loadedLevelName);
	}

	protected static float BarL
	{
		get { return GameObject.Find("BarLGroup").transform.position.x; }
	}

	// Whether the left bar has just reached the key's x plus offset (within half a unit past it).
	static bool Reached(GameObject key, float bar, float offset)
	{
		float x = key.transform.position.x + offset;
		// The half-unit window makes this true only just after the bar passes x, not for the rest
		// of the stage.
		return bar >= x && bar < x + 0.5f;
	}

	// Runs frames until the first waiting key so named has the left bar at its x plus offset.
	protected static GameObject WaitForBar(string name, float offset)
	{
		// 12,000 frames is 200 seconds at 60 frames per second.
		for (int i = 0; i < 60 * 200; i++)
		{
			GameObject key = Program.Find(name);
			if (key != null && Reached(key, BarL, offset)) return key;
			Program.Frame();
		}
		throw new Exception("the bar never reached " + name);
	}

	static string[] keyNames = {"KeyStandard", "KeyTap", "KeyTapSubGroup", "KeyTapSubGroupEnd", "KeyRevTap", "KeyRevTapSubGroupStart", "KeyFreeze"};

	// Plays to the results, touching each key for a frame as the left bar reaches its x plus offset, with four fingers.
	protected void PlayAlong(float offset)
	{
		List<GameObject> touched = new List<GameObject>();
		int[] lastUsed = {-9, -9, -9, -9};
		List<Touch> touches = new List<Touch>();
		// With no marker the split gives one piece. The loop ends only when a new marker appears,
		// so results printed earlier don't stop it.
		int results = console.ToString().Split("Result Buttons Appeared").Length;
		for (int frame = 0; console.ToString().Split("Result Buttons Appeared").Length == results; frame++)
		{
			// Each touch made this frame is sent again as Ended on the next.
			List<Touch> ending = touches;
			touches = new List<Touch>();
			float bar = BarL;
			foreach (GameObject key in Host.ActiveObjects())
			{
				if (Array.IndexOf(keyNames, key.name) < 0 || touched.Contains(key) || !key.collider.enabled || !Reached(key, bar, offset)) continue;
				int finger = 0;
				while (finger < 4 && frame - lastUsed[finger] < 3) finger++;
				if (finger == 4) break;
				lastUsed[finger] = frame;
				Touch touch = new Touch();
				touch.fingerId = finger;
				touch.position = key.transform.position;
				touches.Add(touch);
				touched.Add(key);
			}
			List<Touch> all = new List<Touch>(touches);
			foreach (Touch touch in ending)
			{
				Touch end = touch;
				end.phase = TouchPhase.Ended;
				all.Add(end);
			}
			Host.touches = all.ToArray();
			Program.Frame();
		}
	}

	protected static GameObject Object(string name)
	{
		foreach (GameObject go in Host.ActiveObjects())
		{
			if (go.name == name) return go;
		}
		return null;
	}

	protected static string Text(string name)
	{
		return Object(name).GetComponent<TextMesh>().text;
	}
}
