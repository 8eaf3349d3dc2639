// The player: does Unity's part for this game. It registers the scenes, loads Title and runs frames for the typed commands.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// This is the step every frame advances the game by, and durations in commands become counts
	/// of frames of this size.
	/// </summary>
	public const float FrameTime = 1f / 60;
	const string Usage = "commands: wait S, tap NAME, swipe NAME DX DY, hold NAME S, escape, show";
	/// <summary>
	/// Counts the scene loads already reported; Frame compares it with Host.loads so that each new
	/// level name is printed once.
	/// </summary>
	static int loadsSeen;

	public static void Main()
	{
		// Start runs the first frame before any command is read, and the loop stops at the end of
		// input or once Host.quit is set.
		Start();
		string line;
		while (!Host.quit && (line = Console.ReadLine()) != null) Run(line);
	}

	public static void Start()
	{
		Scenes.Register();
		Host.Reset();
		Host.Load("Title");
		// Zeroed here so that the following Frame reports any load Host has counted since Reset.
		loadsSeen = 0;
		Frame();
	}

	public static void Run(string command)
	{
		string[] words = command.Split(new char[] {' '}, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		// Complete checks the word count and the numbers first, so the indexing and Number calls
		// below get the words they need.
		if (!Complete(words))
		{
			Console.WriteLine(Usage);
			return;
		}
		if (words[0] == "wait") Wait(Number(words[1]));
		else if (words[0] == "escape")
		{
			// Host.keyUp is read during the next Frame, which then clears it, so the key counts
			// for exactly one frame.
			Host.keyUp = KeyCode.Escape;
			Frame();
		}
		else if (words[0] == "show") Show();
		else if (words[0] == "tap" || words[0] == "swipe" || words[0] == "hold")
		{
			GameObject target = Find(words[1]);
			if (target == null)
			{
				Console.WriteLine("nothing to touch named " + words[1]);
				return;
			}
			// Touches land at the target's world x and y, and the Vector2 conversion drops z.
			Vector2 spot = target.transform.position;
			Touch(spot, TouchPhase.Began);
			if (words[0] == "swipe")
			{
				// For example, a swipe at (10, 5) with -200 0 gives a Moved touch at (-90, 5) and
				// the Ended touch at (-190, 5), which is three frames in all.
				Vector2 end = new Vector2(spot.x + Number(words[2]), spot.y + Number(words[3]));
				Touch(new Vector2((spot.x + end.x) / 2, (spot.y + end.y) / 2), TouchPhase.Moved);
				spot = end;
			}
			else if (words[0] == "hold")
			{
				// "hold NAME 0.5" gives Round(0.5 * 60) = 30 Stationary frames between Began and
				// Ended.
				for (int i = 0; i < Frames(Number(words[2])); i++) Touch(spot, TouchPhase.Stationary);
			}
			Touch(spot, TouchPhase.Ended);
		}
		else Console.WriteLine(Usage);
	}

	public static void Frame()
	{
		// Once the game has quit, no further frame runs.
		if (Host.quit) return;
		Host.Frame(FrameTime);
		// Touches and the key last only for the frame they were set for.
		Host.touches = new Touch[0];
		Host.keyUp = KeyCode.None;
		if (Host.loads != loadsSeen)
		{
			loadsSeen = Host.loads;
			Console.WriteLine("== " + Application.loadedLevelName);
		}
	}

	public static void Wait(float seconds)
	{
		for (int i = 0; i < Frames(seconds); i++) Frame();
	}

	// The first active object so named that has an enabled collider.
	public static GameObject Find(string name)
	{
		foreach (GameObject go in Host.ActiveObjects())
		{
			// An object that is present but has a disabled collider is passed over, so a later
			// object of the same name can still be found.
			if (go.name == name && go.collider != null && go.collider.enabled) return go;
		}
		return null;
	}

	static void Touch(Vector2 position, TouchPhase phase)
	{
		Touch touch = new Touch();
		touch.position = position;
		touch.phase = phase;
		Host.touches = new Touch[] {touch};
		Frame();
	}

	static void Show()
	{
		Console.WriteLine("level " + Application.loadedLevelName);
		foreach (GameObject go in Host.ActiveObjects())
		{
			TextMesh text = go.GetComponent<TextMesh>();
			if (text != null && !string.IsNullOrEmpty(text.text)) Console.WriteLine(go.name + ": " + text.text);
		}
	}

	static int Frames(float seconds)
	{
		// Rounds to the nearest whole frame, so "wait 0.35" gives 21 frames.
		return (int)Math.Round(seconds / FrameTime);
	}

	// Whether the command has all its words, and numbers where it takes them.
	static bool Complete(string[] words)
	{
		// The words needed are 4 for swipe, 3 for hold, 2 for wait and tap, and 1 for anything
		// else. Numeric checks start at word 1 for wait and at word 2 otherwise, so a touch
		// target's name is never parsed. For example, "wait" alone gives false.
		int count = words[0] == "swipe" ? 4 : words[0] == "hold" ? 3 : words[0] == "wait" || words[0] == "tap" ? 2 : 1;
		float number;
		for (int i = words[0] == "wait" ? 1 : 2; i < count && i < words.Length; i++)
		{
			if (!float.TryParse(words[i], NumberStyles.Float, CultureInfo.InvariantCulture, out number)) return false;
		}
		return words.Length >= count;
	}

	static float Number(string word)
	{
		// The invariant culture makes a dot the decimal separator whatever the system culture is.
		return float.Parse(word, CultureInfo.InvariantCulture);
	}
}
