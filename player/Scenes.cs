// The scene layouts: what Unity's scene files held for the scripts, built in code. Art is placeholder: blank clips, silent 44,100 Hz audio clips.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class Scenes
{
	/// <summary>
	/// Maps a name to the first object made under it since the last Clear. Make fills it, and Wire
	/// and the direct lookups in MainMenu read it. A name made more than once, such as
	/// UI_Text_BACK, which is made three times, keeps only its first object. Title and LoadingBlank
	/// never clear it, so their entries stay until MainMenu or Stage runs.
	/// </summary>
	static Dictionary<string, GameObject> named = new Dictionary<string, GameObject>();

	/// <summary>
	/// The keys are the level names that Host.Load looks up. Stage1 to Stage10 all map to the one
	/// Stage builder, which takes its song from PreserveVar.lastPlayedSongID rather than from the
	/// number in the name.
	/// </summary>
	public static void Register()
	{
		Host.scenes["Title"] = Title;
		Host.scenes["MainMenu"] = MainMenu;
		Host.scenes["LoadingBlank"] = LoadingBlank;
		for (int i = 1; i <= 10; i++) Host.scenes["Stage" + i] = Stage;
	}

	static void Title()
	{
		// The PreserveVar holder also gets DontDestroyObject. InitialLoadingBlank is handed its
		// title and loading objects directly, and loading starts inactive.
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
		// Cleared first, so that Wire and the named lookups below see only this scene's objects
		// and not entries left by Title or an earlier stage.
		named.Clear();
		Make("Main Camera", null).AddComponent<Camera>();
		// Physics.Raycast takes the enabled box with the smallest world z. This full-screen box at
		// z 100 is therefore hit only where no nearer box, such as a button at z 0, covers the
		// point.
		Box("Background", null, 0, 0, 100, 10000, 10000);
		// At z -300 the fade box would be nearer than every button and would take every ray, so
		// its collider is turned off.
		Box("UI_Fade", null, 0, 0, -300, 10000, 10000).collider.enabled = false;
		GameObject ui = Make("UI", null);
		PausedMenu paused = Make("PausedMenu", ui).AddComponent<PausedMenu>();
		// World positions add the parent's offset, so every box under this screen sits at world z
		// 200.5.
		GameObject screen = Make("UI_Screen", ui, 0, 0, 200.5f);
		GameObject songSelected = Make("UI_SongSelectedMenu", screen);
		Box("UI_Text_PLAY", songSelected, -200, 0, 0, 150, 80);
		// This is the first UI_Text_BACK made, so named, and through it Wire, resolve that name to
		// this object and not to the two made after it.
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
		// While these are inactive, they and all their children are left out of rays, Find and the
		// frame loop.
		Inactive(songSelected, songUnlock, subMenu);

		GameObject story = Make("UI_StoryMenu", null, 0, 0, 350);
		Box("UI_StoryBackBtn", story, -700, 400, -350, 150, 100);
		// Only the clip's length matters here. It carries no curve, so playing it moves nothing.
		AnimationClip storyClip = new AnimationClip();
		storyClip.length = 30;
		story.animation.AddClip(storyClip, "Story");
		GameObject records = Make("UI_RecordMenu", null);
		Box("Menu_Record", records, 0, 0, -1, 1000, 600);
		Box("UI_RecordBackBtn", records, -700, 400, -2, 150, 100);
		MenuRecord menuRecord = Make("recordSets", records).AddComponent<MenuRecord>();
		// Each song gets one TextMesh per difficulty. ex2DRank holds three slots per song at i * 3
		// + n, so song index 1, rank 2 is slot 5.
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
			// All song panels share the same 600 x 300 spot. Their colliders are off, so none of
			// them ever takes a ray.
			songList[i] = Box("UI_BGSong_" + (i + 1), selection, 0, 0, 0, 600, 300);
			songList[i].collider.enabled = false;
		}
		Box("UI_Easy", selection, -400, -250, 0, 150, 80);
		Box("UI_Hard", selection, 0, -250, 0, 150, 80);
		Box("UI_Khaos", selection, 400, -250, 0, 150, 80);
		Box("UI_BackButton", selection, -700, 400, 0, 150, 100);
		GameObject[] stars = new GameObject[9];
		for (int i = 0; i < stars.Length; i++) stars[i] = Make("UI_StarLevelFull" + (i + 1), selection);
		// The order S, A, B, C gives indexes 0 to 3 of UI_Ranks.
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
		// Wire must run only after every object above exists, because it resolves fields through
		// named. It fills only fields that are still null. The assignments after it set the fields
		// whose objects bear another name, plus the arrays and clips.
		Wire(scene);
		scene.PausedMenuScript = paused;
		scene.SoundManagerScript = sounds;
		scene.UI_StoryBack = named["UI_StoryBackBtn"];
		// Two objects are named UI_RecordBackBtn. named holds the one under UI_RecordMenu, because
		// it is made before the question menu's.
		scene.UI_RecordBack = named["UI_RecordBackBtn"];
		scene.songList = songList;
		scene.UI_StarLevelFull = stars;
		scene.UI_Ranks = ranks;
		scene.MainThemeLooping = Clip("MainThemeLooping", 30);
		scene.StoryBGM = Clip("StoryBGM", 30);
		scene.SongsBGM = new AudioClip[PreserveVar.howManySong];
		// Song index i reads row i + 1 of PreserveVar.song, so rows are counted from 1 here. The
		// clip lasts the number in column 10 plus 10 s: a value of 90 gives 100 s.
		for (int i = 0; i < scene.SongsBGM.Length; i++) scene.SongsBGM[i] = Clip("Song" + (i + 1), int.Parse(PreserveVar.song[i + 1, 10]) + 10);
	}

	static void Stage()
	{
		named.Clear();
		int id = PreserveVar.lastPlayedSongID;
		// Column 2 of the song's row gives the sector count. It sets both the clip length and the
		// size of each chart.
		int sectors = int.Parse(PreserveVar.song[id, 2]);
		Make("Main Camera", null).AddComponent<Camera>();
		Box("Background", null, 0, 0, 60, 10000, 10000);
		GameObject ui = Make("UI", null);
		PausedMenu2 paused = Make("PausedMenu2", ui).AddComponent<PausedMenu2>();
		GameObject screen = Make("UI_Screen", ui, 0, 0, 100);
		// Stage boxes are a few units across, against hundreds in the menu. A hit test compares
		// the ray's x and y with these sizes directly.
		Box("UI_Text_RETRY", screen, -3, -3.5f, 0, 1, 0.6f);
		Box("UI_Text_QUIT", screen, 0, -3.5f, 0, 1, 0.6f);
		Box("UI_Text_CONT", screen, 3, -3.5f, 0, 1, 0.6f);
		Box("UI_MenuButton", null, -5, 4, 0, 1, 1);
		// BarL starts at x -6 and sweeps to +6, and BarR does the reverse, each over 4 s.
		BarControl barL = Bar("BarLGroup", "BarL_Animation", -6).AddComponent<BarControl>();
		BarControl2 barR = Bar("BarRGroup", "BarR2_Animation", 6).AddComponent<BarControl2>();
		BpmChange bpmChange = Make("BpmChange", null).AddComponent<BpmChange>();
		SoundManager sounds = SoundManager();

		GameObject game = Make("KhaosPlaying", null);
		// The clip lasts sectors * 240 / the column 1 value, plus 10 s. For example, 32 sectors
		// with 120 in column 1 give 64 + 10 = 74 s.
		game.audio.clip = Clip("Song" + id, sectors * 240f / float.Parse(PreserveVar.song[id, 1]) + 10);
		KhaosPlaying playing = game.AddComponent<KhaosPlaying>();
		KeyCharts charts = Make("KeyCharts", null).AddComponent<KeyCharts>();
		charts.keyCharts = new GameObject[3];
		// The three charts, d 0 to 2, read their totals from columns 4, 6 and 8 of the song's row.
		for (int d = 0; d < 3; d++) charts.keyCharts[d] = Chart(playing, "KeyChart" + d, sectors, int.Parse(PreserveVar.song[id, 4 + 2 * d]));

		Texts(null, "ScoreNumber3DText", "APerfectCount3DText", "AGoodCount3DText", "ABadCount3DText", "AMissCount3DText");
		Texts(Make("ComboNumber", null), "ComboNumber3DText");
		Make("songBG", null);
		Make("clapSound", null).AddComponent<AudioSource>();
		GameObject[] difficulties = {Make("UI_Easy", null), Make("UI_Hard", null), Make("UI_Khaos", null)};
		GameObject resultDifficulties = Make("UI_ResultDifficulties", null);
		GameObject[] results = {Make("UI_ResultEasy", resultDifficulties), Make("UI_ResultHard", resultDifficulties), Make("UI_ResultKhaos", resultDifficulties)};
		GameObject[] newRecords = {Make("UI_ResultNewScore", null), Make("UI_ResultNewCombo", null)};
		Inactive(difficulties);
		Inactive(results);
		Inactive(newRecords);
		foreach (string name in new string[] {"UI_ResultBackLights", "UI_ResultHeadUp", "UI_ResultJudges", "UI_ResultTitle"}) Make(name, null);
		Texts(Make("UI_ResultNumbers", null), "UI_ResultScoreNumber", "UI_ResultComboNumber");
		Texts(Make("UI_ResultDiamond", null), "UI_ResultDiamondNumber");
		GameObject cleared = Make("UI_ResultCleared", null);
		Inactive(Make("UI_MasterCleared", cleared), Make("UI_Cleared", cleared), Make("UI_Failed", cleared));
		GameObject ranks = Make("UI_ResultRanks", null);
		Inactive(Make("UI_ResultRankS", ranks), Make("UI_ResultRankA", ranks), Make("UI_ResultRankB", ranks), Make("UI_ResultRankC", ranks));
		GameObject buttons = Make("UI_ResultButtons", null, 0, -4.5f, 0);
		Box("UI_ResultButtonAgain", buttons, -2, 0, 0, 1.5f, 0.8f);
		Box("UI_ResultButtonNext", buttons, 2, 0, 0, 1.5f, 0.8f);
		// Host.Prefab unlists these judgement texts, so their KeyJudge gets no Awake or Update.
		// Only copies made by Instantiate enter the scene.
		foreach (string name in new string[] {"Perfect3DText", "Good3DText", "Bad3DText", "Miss3DText", "Perfect3DText2", "Good3DText2", "Bad3DText2", "Miss3DText2"})
		{
			GameObject text = Make(name, null);
			text.AddComponent<TextMesh>();
			text.AddComponent<KeyJudge>();
			Host.Prefab(text);
		}
		foreach (string name in new string[] {"perfectHitRed", "perfectHitBlue", "perfectHitGreen", "perfectHitPurple"}) Host.Prefab(Make(name, null)).AddComponent<DestroyParticle>();

		Wire(playing);
		playing.PausedMenuScript = paused;
		playing.SoundManagerScript = sounds;
		playing.BarControlScript = barL;
		playing.BarControl2Script = barR;
		playing.KeyChartsScript = charts;
		playing.BpmChangeScript = bpmChange;
		playing.UI_Difficulty = difficulties;
		playing.UI_ResultDifficulties = results;
		playing.UI_ResultNewRecord = newRecords;
		playing.ResultBGM = Clip("ResultBGM", 60);
		// The pause menu and both bars are pointed at the same KhaosPlaying that the lines above
		// wire up.
		paused.KhaosPlyaingScript = playing;
		barL.KhaosPlayingScript = playing;
		barR.KhaosPlayingScript = playing;
	}

	// A bar whose clip sweeps it from x to -x in 4 s.
	static GameObject Bar(string name, string clipName, float x)
	{
		GameObject bar = Make(name, null, x, 0, 0);
		AnimationClip clip = new AnimationClip();
		clip.length = 4;
		clip.SetCurve("", typeof(Transform), "localPosition.x", AnimationCurve.Linear(0, x, 4, -x));
		bar.animation.AddClip(clip, clipName);
		return bar;
	}

	// Sectors 0 to the last (left empty), each with KeySet: a tap group in 1, a rev-tap group in 2, a freeze group in 3,
	// and standard keys from sector 6 on, on the 3 x 3 grid, so that the judgements add up to the total.
	static GameObject Chart(KhaosPlaying playing, string name, int sectors, int total)
	{
		GameObject chart = Make(name, null);
		// left is how many standard keys sectors 6 and up must hold: the total less 7.
		int left = total - 7;
		// The loop runs up to and including sectors, so there are sectors + 1 sector objects.
		// Sectors 4 and 5 get nothing either.
		for (int i = 0; i <= sectors; i++)
		{
			// Even sectors end in _KeysR and odd ones in _KeysL, giving 0_KeysR, 1_KeysL, 2_KeysR
			// and so on.
			GameObject sector = Make(i + (i % 2 == 0 ? "_KeysR" : "_KeysL"), chart);
			sector.AddComponent<KeySet>().KhaosPlayingScript = playing;
			// Each sector starts inactive, with its KeySet already linked to playing.
			sector.SetActive(false);
			if (i == 1)
			{
				GameObject group = Make("KeyTapGroup", sector, 0.6f, 2, 0);
				Script<KeyTap>(KeyBox("KeyTap", group, 0), playing);
				Make("TapBarEmpty", group, 0.4f, 0, 0);
				// Script returns the object, not the component, so the calls nest. KeyBox makes
				// KeyTapSubGroup at x 0.4, the object gets its script, and it then becomes the
				// parent of KeyTapSub.
				Script<KeyTapSub>(Make("KeyTapSub", Script<KeyTapSubGroup>(KeyBox("KeyTapSubGroup", group, 0.4f), playing)), playing);
				Script<KeyTapSub>(Make("KeyTapSubEnd", Script<KeyTapSubGroup>(KeyBox("KeyTapSubGroupEnd", group, 0.8f), playing)), playing);
			}
			else if (i == 2)
			{
				GameObject group = Make("KeyRevTapGroup", sector, 0.6f, 2, 0);
				Script<KeyRevTap>(KeyBox("KeyRevTap", group, 0), playing);
				Script<KeyFreezeSub>(Make("RevTapBarEmpty", group, 0.4f, 0, 0), playing);
				Script<KeyTapSub>(Make("KeyRevTapSub", Script<KeyTapSubGroup>(KeyBox("KeyRevTapSubGroupStart", group, 0.8f), playing)), playing);
			}
			else if (i == 3)
			{
				GameObject group = Make("KeyFreezeGroup", sector, 0.6f, 2, 0);
				Script<KeyFreeze>(KeyBox("KeyFreeze", group, 0), playing);
				Script<KeyFreezeSub>(Make("KeyFreezeSub", group), playing);
				GameObject imageGroup = KeyBox("KeyFreezeImageGroup", group, 0.8f);
				// With this collider off, the freeze image group never takes a ray, which leaves
				// the KeyFreeze box as the group's only target.
				imageGroup.collider.enabled = false;
				Script<KeyFreezeSub>(Make("KeyFreezeImage", imageGroup), playing);
				Make("FreezeBarEmpty", group, 0.4f, 0, 0);
				Make("FreezeBar", group, 0.4f, 0, 0).SetActive(false);
			}
			else if (i >= 6 && i < sectors)
			{
				// Each sector from 6 to sectors - 1 takes left divided by the number of sectors
				// still to fill, rounded up. With sectors 10 and total 27, left is 20 and sectors
				// 6 to 9 take 5, 5, 5, 5. With left 10 they take 3, 3, 2, 2. With 6 or fewer
				// sectors this branch never runs.
				int count = (left + sectors - i - 1) / (sectors - i);
				// Key k goes to column k / 3 and row k % 3, giving x 0.6, 1.0, 1.4 and y -2, 0, 2.
				// So k 4 sits at (1.0, 0), and a tenth key would open a fourth column at x 1.8.
				for (int k = 0; k < count; k++) Script<KeyStandard>(Box("KeyStandard", sector, 0.6f + 0.4f * (k / 3), 2 * (k % 3) - 2, 0, 0.38f, 1), playing);
				left -= count;
			}
		}
		return chart;
	}

	// A key part on the y 2 row of its group, with a box collider.
	static GameObject KeyBox(string name, GameObject group, float x)
	{
		return Box(name, group, x, 0, 0, 0.38f, 1);
	}

	/// <summary>
	/// T must declare a public instance field named KhaosPlayingScript. Otherwise GetField returns
	/// null and SetValue throws a NullReferenceException. The object is returned so that calls can
	/// nest.
	/// </summary>
	static GameObject Script<T>(GameObject go, KhaosPlaying playing) where T : MonoBehaviour
	{
		T key = go.AddComponent<T>();
		typeof(T).GetField("KhaosPlayingScript").SetValue(key, playing);
		return go;
	}

	static SoundManager SoundManager()
	{
		GameObject go = Make("SoundManager", null);
		go.AddComponent<AudioSource>();
		SoundManager sounds = go.AddComponent<SoundManager>();
		// Makes 17 one-second clips, Sound0 to Sound16. The AudioSource is added before the
		// SoundManager component.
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
		// The parent is set before localPosition, so x, y and z are offsets from the parent.
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, z);
		// The first object made under a name keeps the entry. Later ones are still made but are
		// not recorded.
		if (!named.ContainsKey(name)) named[name] = go;
		return go;
	}

	// An object with a box collider of w x h, centred on it.
	static GameObject Box(string name, GameObject parent, float x, float y, float z, float w, float h)
	{
		GameObject go = Make(name, parent, x, y, z);
		// Depth is always 1. The raycast checks only x and y against the size.
		go.AddComponent<BoxCollider>().size = new Vector3(w, h, 1);
		return go;
	}

	static TextMesh Texts(GameObject parent, params string[] names)
	{
		// Returns only the last TextMesh made, or null when no names are given. Callers that need
		// the component pass a single name.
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
		// The length in samples per channel is seconds times 44100, truncated, so 74.5 s gives
		// 3,285,450. The clip has two channels.
		return AudioClip.Create(name, (int)(seconds * 44100), 2, 44100, false);
	}

	// Fills each empty public field with the object, or its component, that bears the field's name.
	static void Wire(Component script)
	{
		foreach (FieldInfo f in script.GetType().GetFields())
		{
			// Static fields, fields already set and names with no object are skipped. Value-type
			// fields box to non-null, so they are never touched.
			if (f.IsStatic || f.GetValue(script) != null || !named.ContainsKey(f.Name)) continue;
			GameObject go = named[f.Name];
			if (f.FieldType == typeof(GameObject)) f.SetValue(script, go);
			else if (typeof(Component).IsAssignableFrom(f.FieldType)) f.SetValue(script, go.GetComponent(f.FieldType));
		}
	}
}
