// The scene layouts: what Unity's scene files held for the scripts, built in code. Art is placeholder: blank clips, silent 44,100 Hz audio clips.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class Scenes
{
	static Dictionary<string, GameObject> named = new Dictionary<string, GameObject>();

	public static void Register()
	{
		Host.scenes["Title"] = Title;
		Host.scenes["MainMenu"] = MainMenu;
		Host.scenes["LoadingBlank"] = LoadingBlank;
		for (int i = 1; i <= 10; i++) Host.scenes["Stage" + i] = Stage;
	}

	static void Title()
	{
		GameObject preserve = Make("PreserveVar", null);
		preserve.AddComponent<PreserveVar>();
		preserve.AddComponent<DontDestroyObject>();
		InitialLoadingBlank blank = Make("InitialLoadingBlank", null).AddComponent<InitialLoadingBlank>();
		blank.title = Make("Title", null);
		blank.loading = Make("Loading", null);
		blank.loading.SetActive(false);
	}

	static void LoadingBlank()
	{
		Make("LoadingBlank", null).AddComponent<LoadingBlank>();
	}

	static void MainMenu()
	{
		named.Clear();
		Make("Main Camera", null).AddComponent<Camera>();
		Box("Background", null, 0, 0, 100, 10000, 10000);
		Box("UI_Fade", null, 0, 0, -300, 10000, 10000).collider.enabled = false;
		GameObject ui = Make("UI", null);
		PausedMenu paused = Make("PausedMenu", ui).AddComponent<PausedMenu>();
		GameObject screen = Make("UI_Screen", ui, 0, 0, 200.5f);
		GameObject songSelected = Make("UI_SongSelectedMenu", screen);
		Box("UI_Text_PLAY", songSelected, -200, 0, 0, 150, 80);
		Box("UI_Text_BACK", songSelected, 200, 0, 0, 150, 80);
		GameObject songUnlock = Make("UI_SongUnlockMenu", screen);
		Box("UI_Text_BUY", songUnlock, -200, 0, 0, 150, 80);
		Box("UI_Text_BACK", songUnlock, 200, 0, 0, 150, 80);
		Texts(songUnlock, "UI_Text_Difficulty", "UI_Text_DiamondRequired", "UI_Text_DiamondNumber", "UI_TextPurchaseResult");
		GameObject subMenu = Make("UI_SubMenu", screen);
		Box("UI_Text_SFX_ONOFF", subMenu, 0, 200, 0, 150, 80).AddComponent<TextMesh>();
		Box("UI_Text_BGA_ONOFF", subMenu, 0, 100, 0, 150, 80).AddComponent<TextMesh>();
		Box("UI_Text_SAVE", subMenu, -200, 0, 0, 150, 80).AddComponent<TextMesh>();
		Box("UI_Text_BACK", subMenu, 200, 0, 0, 150, 80);
		Inactive(songSelected, songUnlock, subMenu);

		GameObject story = Make("UI_StoryMenu", null, 0, 0, 350);
		Box("UI_StoryBackBtn", story, -700, 400, -350, 150, 100);
		AnimationClip storyClip = new AnimationClip();
		storyClip.length = 30;
		story.animation.AddClip(storyClip, "Story");
		GameObject records = Make("UI_RecordMenu", null);
		Box("Menu_Record", records, 0, 0, -1, 1000, 600);
		Box("UI_RecordBackBtn", records, -700, 400, -2, 150, 100);
		MenuRecord menuRecord = Make("recordSets", records).AddComponent<MenuRecord>();
		menuRecord.UI_EasyScore = new TextMesh[PreserveVar.howManySong];
		menuRecord.UI_HardScore = new TextMesh[PreserveVar.howManySong];
		menuRecord.UI_KhaosScore = new TextMesh[PreserveVar.howManySong];
		menuRecord.ex2DRank = new exSpriteAnimation[PreserveVar.howManySong * 3];
		for (int i = 0; i < PreserveVar.howManySong; i++)
		{
			menuRecord.UI_EasyScore[i] = Texts(menuRecord.gameObject, "Song" + (i + 1) + "_EasyScore");
			menuRecord.UI_HardScore[i] = Texts(menuRecord.gameObject, "Song" + (i + 1) + "_HardScore");
			menuRecord.UI_KhaosScore[i] = Texts(menuRecord.gameObject, "Song" + (i + 1) + "_KhaosScore");
			for (int n = 0; n < 3; n++) menuRecord.ex2DRank[i * 3 + n] = Make("Song" + (i + 1) + "_Rank" + n, menuRecord.gameObject).AddComponent<exSpriteAnimation>();
		}
		GameObject question = Make("UI_QuestionMenu", null);
		Box("UI_RecordBackBtn", question, -700, 400, -2, 150, 100);

		GameObject selection = Make("UI_MusicSelection", null);
		GameObject[] songList = new GameObject[PreserveVar.howManySong];
		for (int i = 0; i < songList.Length; i++)
		{
			songList[i] = Box("UI_BGSong_" + (i + 1), selection, 0, 0, 0, 600, 300);
			songList[i].collider.enabled = false;
		}
		Box("UI_Easy", selection, -400, -250, 0, 150, 80);
		Box("UI_Hard", selection, 0, -250, 0, 150, 80);
		Box("UI_Khaos", selection, 400, -250, 0, 150, 80);
		Box("UI_BackButton", selection, -700, 400, 0, 150, 100);
		GameObject[] stars = new GameObject[9];
		for (int i = 0; i < stars.Length; i++) stars[i] = Make("UI_StarLevelFull" + (i + 1), selection);
		GameObject[] ranks = {Make("UI_RankS", selection), Make("UI_RankA", selection), Make("UI_RankB", selection), Make("UI_RankC", selection)};
		Make("UI_Lock", selection);
		Texts(selection, "UI_TextHighScore", "UI_Text_SongTitle", "UI_Text_BPM_Number");
		Inactive(story, records, question, selection);

		Box("UI_StartButton", null, 0, -400, 0, 200, 100);
		Box("UI_StoryButton", null, -500, 250, 0, 150, 100);
		Box("UI_RecordButton", null, 500, 250, 0, 150, 100);
		Box("UI_QuestionButton", null, 500, -400, 0, 150, 100);
		Box("UI_MenuButton", null, -500, -400, 0, 150, 100);
		Make("UI_GameTitle1", Make("UI_GameTitle", null));
		Make("MainBGBottom", null);
		Make("UI_King", null);
		for (int i = 1; i <= 5; i++) Make("UI_Gear0" + i, null);
		SoundManager sounds = SoundManager();

		GameObject menu = Make("MenuScene", null);
		menu.audio.clip = Clip("MainThemeIntro", 5);
		MenuScene scene = menu.AddComponent<MenuScene>();
		Wire(scene);
		scene.PausedMenuScript = paused;
		scene.SoundManagerScript = sounds;
		scene.UI_StoryBack = named["UI_StoryBackBtn"];
		scene.UI_RecordBack = named["UI_RecordBackBtn"];
		scene.songList = songList;
		scene.UI_StarLevelFull = stars;
		scene.UI_Ranks = ranks;
		scene.MainThemeLooping = Clip("MainThemeLooping", 30);
		scene.StoryBGM = Clip("StoryBGM", 30);
		scene.SongsBGM = new AudioClip[PreserveVar.howManySong];
		for (int i = 0; i < scene.SongsBGM.Length; i++) scene.SongsBGM[i] = Clip("Song" + (i + 1), int.Parse(PreserveVar.song[i + 1, 10]) + 10);
	}

	static void Stage()
	{
		named.Clear();
	}

	static SoundManager SoundManager()
	{
		GameObject go = Make("SoundManager", null);
		go.AddComponent<AudioSource>();
		SoundManager sounds = go.AddComponent<SoundManager>();
		sounds.sound = new AudioClip[17];
		for (int i = 0; i < sounds.sound.Length; i++) sounds.sound[i] = Clip("Sound" + i, 1);
		return sounds;
	}

	static GameObject Make(string name, GameObject parent)
	{
		return Make(name, parent, 0, 0, 0);
	}

	static GameObject Make(string name, GameObject parent, float x, float y, float z)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, z);
		if (!named.ContainsKey(name)) named[name] = go;
		return go;
	}

	// An object with a box collider of w x h, centred on it.
	static GameObject Box(string name, GameObject parent, float x, float y, float z, float w, float h)
	{
		GameObject go = Make(name, parent, x, y, z);
		go.AddComponent<BoxCollider>().size = new Vector3(w, h, 1);
		return go;
	}

	static TextMesh Texts(GameObject parent, params string[] names)
	{
		TextMesh text = null;
		foreach (string name in names) text = Make(name, parent).AddComponent<TextMesh>();
		return text;
	}

	static void Inactive(params GameObject[] objects)
	{
		foreach (GameObject go in objects) go.SetActive(false);
	}

	static AudioClip Clip(string name, float seconds)
	{
		return AudioClip.Create(name, (int)(seconds * 44100), 2, 44100, false);
	}

	// Fills each empty public field with the object, or its component, that bears the field's name.
	static void Wire(Component script)
	{
		foreach (FieldInfo f in script.GetType().GetFields())
		{
			if (f.IsStatic || f.GetValue(script) != null || !named.ContainsKey(f.Name)) continue;
			GameObject go = named[f.Name];
			if (f.FieldType == typeof(GameObject)) f.SetValue(script, go);
			else if (typeof(Component).IsAssignableFrom(f.FieldType)) f.SetValue(script, go.GetComponent(f.FieldType));
		}
	}
}
