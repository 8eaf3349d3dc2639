// The base of the tests: a new game from Title, driven by the player's own commands, with its own prefs file and console.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Game : IDisposable
{
	protected StringWriter console = new StringWriter();
	string prefs = Path.GetTempFileName();

	public Game()
	{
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
