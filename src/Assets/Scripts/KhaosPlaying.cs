/*
 * Runs one play session of a four-lane touch chart against the song's audio clock. Awake builds
 * state through Initial. Start waits two seconds, starts the clip at the starting sector, and
 * launches coroutines that poll audio.timeSamples to tell KeyChartsScript when to show each
 * sector's keys and the two bar controllers when to sweep. Each frame, Update raycasts touches,
 * and CheckIn routes the hit object by name to a grading method that scores it by x-distance to
 * BarLGroup or BarRGroup. Per-finger arrays carry freeze holds across frames. When
 * PreserveVar.finishedSong is set, LoadResults saves records and plays the results screen.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class KhaosPlaying : MonoBehaviour 
{
	public PausedMenu2 PausedMenuScript;
	public SoundManager SoundManagerScript;
	public GameObject songBG, clapSound;
	/// <summary>
	/// Index of the final sector, taken from column 2 of the song row. It is parsed as an int but
	/// stored as a float, and the sync coroutines compare it against their int loop counters.
	/// </summary>
	private float keySector;
	/// <summary>
	/// Note count for the selected difficulty, set by CheckSongInfo. The score formula divides by
	/// three times this value, and LoadResults reconciles the judged counts against it.
	/// </summary>
	private int totalKeyNumber;
	/// <summary>
	/// Points for the latest judgement: Perfect 3, Good 2, Bad 1. ScoreNumber3DTextUpdate reads it
	/// right after it is set. Misses leave it unchanged and add no score.
	/// </summary>
	[NonSerialized]public static int judgePoint;
	public GameObject perfectHitRed, perfectHitBlue, perfectHitGreen, perfectHitPurple;
	public GameObject[] UI_Difficulty;
	public AudioClip ResultBGM;
	public GameObject UI_ResultBackLights, UI_ResultButtons, UI_ResultDiamond;
	public GameObject[] UI_ResultDifficulties;
	public GameObject UI_ResultHeadUp, UI_ResultJudges, UI_ResultNumbers, UI_ResultRanks, UI_ResultTitle, UI_ResultCleared;
	public GameObject[] UI_ResultNewRecord;
	public TextMesh UI_ResultScoreNumber, UI_ResultComboNumber, UI_ResultDiamondNumber;
	public TextMesh ScoreNumber3DText, ComboNumber3DText, APerfectCount3DText, AGoodCount3DText, ABadCount3DText, AMissCount3DText;
	public GameObject Perfect3DText, Good3DText, Bad3DText, Miss3DText;
	public GameObject Perfect3DText2, Good3DText2, Bad3DText2, Miss3DText2;
	public BarControl BarControlScript;
	public BarControl2 BarControl2Script;
	public KeyCharts KeyChartsScript;
	public BpmChange BpmChangeScript;
	/// <summary>
	/// Parsed from column 1 of the song row and divided by 60 to give the starting playFactor.
	/// </summary>
	public float musicSpeed;
	private Ray ray;
	private RaycastHit rayCastHit;
	private Vector3 worldSpaceHitPoint;
	
	/// <summary>
	/// Shared tempo divisor. Clip frequency / playFactor is the sample length of a quarter sector,
	/// and every end animation plays at this speed so it keeps pace. BarSync replaces it at each
	/// BpmChange sector.
	/// </summary>
	[NonSerialized]public static float playFactor;
	private int iPerfect, iGood, iBad, iMiss, iCombo, iComboMax, hitCount;
	private float scoreNumber;
	/// <summary>
	/// touched[f] is true while finger f holds a freeze key.
	/// </summary>
	private bool[] touched, freezeHeadFollow;
	private bool gameStarted, newRecord, newRecord2;
	/// <summary>
	/// Sample position captured when playback pauses, stored before PausedMenuScript.Check runs.
	/// </summary>
	[NonSerialized]public static float audioPausedSample;
	private int startingSector;
	/// <summary>
	/// Per-segment sample anchors for charts with BPM changes: nSampleArray for KeySync,
	/// nSampleArray2 for BarSync. Each entry holds the last sample computed for its segment, and
	/// the next segment is measured from the previous entry.
	/// </summary>
	private int[] nSampleArray, nSampleArray2, nSampleArray3;
	private bool bpmChange;
	[NonSerialized]public static bool playFactorChange, playFactorChange2;
	/// <summary>
	/// Extra samples added to every bar start threshold; set by DelaySampleUpdate.
	/// </summary>
	private float delaySample2;
	/// <summary>
	/// Per-finger frame counters. counter[f] rises by one each frame finger f is down, and
	/// counterPrev[f] holds the value at the last check. A value of 1 marks the first counted frame
	/// of a touch, which is when taps may be judged.
	/// </summary>
	private int[] counter, counterPrev;
	/// <summary>
	/// Screen positions of each finger, now and at the last check. CounterForLoop uses them to
	/// restart a touch after it moves 35 pixels or more.
	/// </summary>
	private Vector2[] coordinatePrev;
	private Vector2[] coordinate;
	/// <summary>
	/// Freeze key held by each finger, or null when that finger holds none.
	/// </summary>
	private GameObject[] key_Info;
	/// <summary>
	/// Per-finger hold counters. CheckIn raises freezeCountCur while the finger stays on a held
	/// freeze key. If the value still equals freezeCountPrev at the next check, the finger has left
	/// the key and the hold is scored.
	/// </summary>
	private int[] freezeCountCur, freezeCountPrev;
	private bool paused;
	/// <summary>
	/// Copy of the Pref_OptionBGA setting; 0 selects the "2" variants of the judgement text
	/// prefabs.
	/// </summary>
	private int BGAPlay;

	/// <summary>
	/// Runs after Awake, so playFactor and startingSector are already set. Example: startingSector
	/// 3, a 44100 Hz clip and playFactor 2 give 3 × 4 × 44100 / 2 = 264600 samples as the start
	/// point. timeSamples is set after Play so playback jumps there. The three sync coroutines
	/// start only once audio runs, because they compare against audio.timeSamples.
	/// </summary>
	IEnumerator Start () 
	{
		ReadyGo ();
		if (PlayerPrefs.GetInt ("Pref_OptionBGA") == 1) songBG.animation.Play ("SongBG");
		float audioStartingPoint = startingSector * 4 * audio.clip.frequency / playFactor;

		yield return new WaitForSeconds (2f);
		audio.Play ();
		audio.timeSamples = (int)audioStartingPoint;

		StartCoroutine (KeySync ());
		StartCoroutine (BarSync ());
		StartCoroutine (BarSync2 ());
		gameStarted = true;
	}

	void Awake()
	{
		// WaitForSeconds counts scaled time, so a time scale left at 0 would stall Start and the
		// results sequence.
		Time.timeScale = 1;
		Initial ();
	}

	void Update()
	{
		// KeySync sets this flag; clearing it at once makes LoadResults start only once.
		if (PreserveVar.finishedSong == true)
		{
			print ("LEVEL ENDED");
			PreserveVar.finishedSong = false;
			StartCoroutine (LoadResults ());
		}
		
		// With fingers down, touches are raycast and judged. With none, the tap counters are
		// cleared so the next touch starts at count 1.
		if (Input.touchCount > 0)
			CheckTouch ();
		
		if (Input.touchCount == 0)
			NoTouchReset ();
		
		// Must come after CheckTouch. CheckTouch lets CheckIn raise the freeze counters of fingers
		// still on their keys this frame, so an unchanged counter here means the finger has left
		// its key.
		FreezeHoldCheck ();

		// The flag is cleared first so the pause runs once. The audio position is then saved to
		// the static audioPausedSample before the pause menu is checked.
		if (paused == true)
		{
			paused = false;
			audio.Pause ();
			audioPausedSample = audio.timeSamples;
			PausedMenuScript.Check ();
		}
	}

	/// <summary>
	/// Clears tap counters and stored coordinates for every slot that has a count. Freeze state is
	/// left alone, so FreezeHoldCheck still sees unchanged counters and ends any hold that was in
	/// progress.
	/// </summary>
	void NoTouchReset()
	{
		for (int i = 0; i < 4; i++)	
		{
			if (counter[i] > 0)
			{
				counter[i] = 0;
				counterPrev[i] = 0;
				coordinatePrev[i] = new Vector2(0,0);
				coordinate[i] = new Vector2(0,0);
			}
		}
	}

	/// <summary>
	/// Reads the current song row from PreserveVar.song and resets every per-play field. Column 11
	/// equal to 1 selects the BPM-change timing paths. DelaySampleUpdate reads bpmChange and
	/// playFactor, so both are set before it is called. The anchor arrays are sized from
	/// BpmChange.bpmChangeSector, so that array must be assigned by this point.
	/// </summary>
	void Initial()
	{
		if (int.Parse (PreserveVar.song [PreserveVar.lastPlayedSongID, 11]) == 1)
			bpmChange = true;

		CheckSongInfo ();
		iPerfect = 0;
		iGood = 0;
		iBad = 0;
		iMiss = 0;
		iCombo = 0;
		hitCount = 0;
		keySector = int.Parse (PreserveVar.song [PreserveVar.lastPlayedSongID, 2]);
		musicSpeed = int.Parse (PreserveVar.song [PreserveVar.lastPlayedSongID, 1]);
		startingSector = KeyChartsScript.startingSector;
		playFactor = musicSpeed/60;
		DelaySampleUpdate ();
		
		if (bpmChange == true)
		{
			nSampleArray = new int[BpmChange.bpmChangeSector.Length];
			nSampleArray2 = new int[BpmChange.bpmChangeSector.Length];
		}
		
		scoreNumber = 0;
		touched = new bool[4];
		freezeHeadFollow = new bool[4];
		key_Info = new GameObject[4];
		freezeCountCur = new int[4];
		freezeCountPrev = new int[4];
		counter = new int[4];
		counterPrev = new int[4];
		coordinatePrev = new Vector2[4];
		coordinate = new Vector2[4];
		
		for (int i = 0; i < 4; i++)
		{
			touched[i] = false;
			freezeHeadFollow[i] = false;
			key_Info[i] = null;
			freezeCountCur[i] = 0;
			freezeCountPrev[i] = 0;
			counter[i] = 0;
			counterPrev[i] = 0;
			coordinatePrev[i] = new Vector2(0,0);
			coordinate[i] = new Vector2(0,0);
		}
		
		// Shows the in-play difficulty label indexed by PreserveVar.selectedDifficulty.
		UI_Difficulty[PreserveVar.selectedDifficulty].SetActive (true);
		BGAPlay = PlayerPrefs.GetInt ("Pref_OptionBGA");
	}
	
	/// <summary>
	/// Sets the sample offset that BarSync and BarSync2 add to each bar start. Without BPM changes
	/// it is a fixed value chosen by PreserveVar.clappedDisabled; with BPM changes it follows the
	/// current tempo. Example: playFactor 2 gives playFactor2 = 120, so the offset is 120 × 150 =
	/// 18000 with claps disabled, or (120 − 100) × 200 = 4000 otherwise. Below 100 the second form
	/// is negative, so bars start earlier. BarSync calls this again after each tempo change.
	/// </summary>
	public void DelaySampleUpdate()
	{
		float playFactor2 = playFactor * 60;
		
		if (bpmChange == false)
		{
			if (PreserveVar.clappedDisabled == true)
				delaySample2 = 13000;
			else
				delaySample2 = 0;
		}
		else if (bpmChange == true)
		{
			if (PreserveVar.clappedDisabled == true)
				delaySample2 = playFactor2 * 150;
			else
				delaySample2 = (playFactor2 - 100) * 200;
		}
		
		print ("Delay Sample is " + delaySample2);
	}
	
	/// <summary>
	/// Shows each sector's keys slightly ahead of time by polling audio.timeSamples, yielding once
	/// per frame. Sector i is due at i × 4 × frequency / playFactor plus one more quarter, and
	/// DisplayKey fires once playback is within 500 samples of that. The loop includes keySector
	/// itself only to wait four seconds and then set PreserveVar.finishedSong, which Update turns
	/// into the results sequence.
	/// </summary>
	public IEnumerator KeySync()
	{
		if (bpmChange == false)
		{
			for (int i = startingSector; i <= keySector; i++)
			{
				if (i < keySector)
				{
					// Example: at 44100 Hz and playFactor 2 a quarter is 22050 samples, so sector
					// 5 is due at 5 × 88200 + 22050 = 463050 and its keys show from 462550.
					float nSample = i * 4 * audio.clip.frequency / playFactor + (1 * ( audio.clip.frequency / playFactor));
					
					while (audio.timeSamples < nSample-500)
						yield return null;
					
					KeyChartsScript.DisplayKey ();
				}
				
				else if (i == keySector)
				{
					yield return new WaitForSeconds(4);
					PreserveVar.finishedSong = true;
				}
			}
		}
		
		else if (bpmChange == true)
		{
			// count indexes the current tempo segment and advances at each change sector. Later
			// segments use whatever playFactor is current at that moment, and BarSync is what
			// updates it, so this timing depends on BarSync running alongside.
			int count = 0;
			
			for (int i = startingSector; i <= keySector; i++)
			{
				if (i < BpmChange.bpmChangeSector [0])
				{
					// Before the first change sector the formula matches the constant-tempo case,
					// and the result is kept in anchor 0.
					nSampleArray[0] = (int)(i * 4 * audio.clip.frequency / playFactor + (1 * ( audio.clip.frequency / playFactor))); 

					while (audio.timeSamples < nSampleArray[0]-500)
						yield return null;
						
					KeyChartsScript.DisplayKey ();
				}
				
			else if (i == keySector)
				{
					yield return new WaitForSeconds(4);
					PreserveVar.finishedSong = true;
				}
			
			
			else if (i < BpmChange.bpmChangeSector [count])
				{
					// Inside a segment, the due point is the previous segment's anchor plus the
					// whole sectors since the previous change sector, at the current playFactor.
					// Example: anchor 900000, change sector 8, sector 10, 44100 Hz at playFactor 3
					// gives 2 × 58800 + 900000 = 1017600.
					nSampleArray[count] = (int)((i - BpmChange.bpmChangeSector [count-1])*4 * audio.clip.frequency / playFactor + nSampleArray[count-1]);
				
					while (audio.timeSamples < nSampleArray[count]-500)	
						yield return null;
						
					KeyChartsScript.DisplayKey ();
				}

				else if (i == BpmChange.bpmChangeSector [count])
				{
					// At a change sector the anchor moves one full sector past its stored value.
					// Example: anchor 0 last set for sector 7 at 639450 (44100 Hz, playFactor 2)
					// becomes 727650, the usual due point of sector 8. count then advances so the
					// following sectors measure from it.
					nSampleArray[count] = (int)(1 * 4 * audio.clip.frequency / playFactor + nSampleArray[count]);
					
					while (audio.timeSamples < nSampleArray[count]-500)
						yield return null;

					KeyChartsScript.DisplayKey ();
					count ++;
				}
			}
		}
	}

	/// <summary>
	/// Starts the bar sweep at each sector boundary: i × 4 × frequency / playFactor plus
	/// delaySample2. Unlike KeySync there is no quarter offset, and the loop stops before
	/// keySector. Without BPM changes only BarControlScript is driven here. With BPM changes this
	/// coroutine drives both bars: even sectors start BarControlScript, odd sectors start
	/// BarControl2Script.
	/// </summary>
	public IEnumerator BarSync()
	{
		if (bpmChange == false)
		{
			for (int i = startingSector; i < keySector; i++)
			{
				float nSample2 = i * 4 * audio.clip.frequency / playFactor ;
			
				while (audio.timeSamples  < nSample2 + delaySample2)
					yield return null;
				BarControlScript.BarStart ();
			}
		}
		
		else if (bpmChange == true)
		{
			int count = 0;
			
			for (int i = startingSector; i < keySector; i++)
			{
				if (i < BpmChange.bpmChangeSector [0])
				{
					nSampleArray2[0] = (int)(i * 4 * audio.clip.frequency / playFactor) ;
				
					while (audio.timeSamples  < nSampleArray2[0] + delaySample2)
						yield return null;
					
					if (i % 2 == 0)
						BarControlScript.BarStart ();
					else if (i % 2 == 1)
						BarControl2Script.BarStart ();
				}
				
				else if (i < BpmChange.bpmChangeSector [count])
				{
					nSampleArray2[count] = (int)((i - BpmChange.bpmChangeSector [count-1])*4 * audio.clip.frequency / playFactor + nSampleArray2[count-1]) ;
					
					while (audio.timeSamples  < nSampleArray2[count] + delaySample2)
						yield return null;
					
					if (i % 2 == 0)
						BarControlScript.BarStart ();
					else if (i % 2 == 1)
						BarControl2Script.BarStart ();
				}
			
				else if (i == BpmChange.bpmChangeSector [count])
				{
					// (i − bpmChangeSector[count] + 1) equals 1 here, so the anchor moves one
					// sector on from its last stored value and both bars start together.
					nSampleArray2[count] = (int)((i - BpmChange.bpmChangeSector [count] + 1) * 4 * audio.clip.frequency / playFactor + nSampleArray2[count]) ;
				
					while (audio.timeSamples  < nSampleArray2[count] + delaySample2)
						yield return null;
				
					BarControlScript.BarStart ();
					BarControl2Script.BarStart ();

					// Waits one more quarter at the old tempo before switching; at 44100 Hz and
					// playFactor 2 that is 22050 samples.
					while (audio.timeSamples < nSampleArray2[count] + delaySample2 + audio.clip.frequency / playFactor)
						yield return null;

					// From here on every sample formula and end-animation speed uses the new
					// tempo. The public static change flags are raised and both bars restart.
					playFactor = BpmChange.bpmChanges[count]/60;
					DelaySampleUpdate ();
					count ++;
					playFactorChange = true;
					playFactorChange2 = true;				
					BarControlScript.BarStart ();
					BarControl2Script.BarStart ();
				}
			}
		}
	}

	/// <summary>
	/// Acts only on charts without BPM changes. It starts the second bar at each sector from
	/// startingSector + 1, with the same threshold as BarSync, so both bars start at every sector
	/// after the first.
	/// </summary>
	public IEnumerator BarSync2()
	{
		if (bpmChange == false)
		{
			for (int i= startingSector + 1; i< keySector; i++)
			{
				float nSample3 = i * 4 * audio.clip.frequency / playFactor;
			
				while (audio.timeSamples  < nSample3 + delaySample2)
					yield return null;
				BarControl2Script.BarStart ();
			}
		}
	}
	
	/// <summary>
	/// Grades a standard key by the absolute x distance from the key to BarLGroup and BarRGroup,
	/// which are found by name on each call. A grade needs the left distance within its limit and
	/// the right distance beyond it, checked from the tightest: 0.8 Perfect, 1 Good, 1.25 Bad. Miss
	/// needs the reverse. Example: distL 0.9 and distR 3 skip Perfect and land on Good. If no
	/// branch matches, for instance both distances above 1.25, only the end animation plays and
	/// nothing is counted.
	/// </summary>
	public void UserHitKeyStandard(Transform hitStandard)
	{
		float distL, distR;
		
		distL = GameObject.Find ("BarLGroup").transform.position.x - hitStandard.gameObject.transform.position.x;
		distR = GameObject.Find ("BarRGroup").transform.position.x - hitStandard.gameObject.transform.position.x;
		distL = Mathf.Abs (distL);
		distR = Mathf.Abs (distR);
		
		// The end animation speed follows playFactor so it keeps pace with the tempo.
		hitStandard.gameObject.animation["KeyEnd_Animation2"].speed = playFactor;
		hitStandard.gameObject.animation.Play ("KeyEnd_Animation2");
		
		if (distL <= 0.8f && distR > 0.8f)
		{
			PerfectJudge3DTextUpdate ();
			Instantiate (perfectHitRed, hitStandard.gameObject.transform.position, transform.rotation);
			// BGAPlay 0 picks the alternate judgement text prefab; any other value picks the
			// standard one.
			if (BGAPlay == 0)
				Instantiate (Perfect3DText2, hitStandard.gameObject.transform.position, transform.rotation);
			else
				Instantiate (Perfect3DText, hitStandard.gameObject.transform.position, transform.rotation);
		}
		
		else if (distL <= 1 && distR > 1)
		{
			GoodJudge3DTextUpdate ();
			if (BGAPlay == 0)
				Instantiate (Good3DText2, hitStandard.gameObject.transform.position, transform.rotation);
			else
				Instantiate (Good3DText, hitStandard.gameObject.transform.position, transform.rotation);
		}
		
		else if (distL <= 1.25 && distR > 1.25)
		{
			BadJudge3DTextUpdate ();
			if (BGAPlay == 0)
				Instantiate (Bad3DText2, hitStandard.gameObject.transform.position, transform.rotation);
			else
				Instantiate (Bad3DText, hitStandard.gameObject.transform.position, transform.rotation);	
		}
			
		else if (distL > 1.25 && distR <= 1.25)
		{
			MissJudge3DTextUpdate ();
			if (BGAPlay == 0)
				Instantiate (Miss3DText2, hitStandard.gameObject.transform.position, transform.rotation);
			else		
				Instantiate (Miss3DText, hitStandard.gameObject.transform.position, transform.rotation);
		}
	}
	
	/// <summary>
	/// Same grading as UserHitKeyStandard, applied to a tap key, with a green Perfect effect and no
	/// end animation.
	/// </summary>
	public void UserHitKeyTap(Transform childTap)
	{
		float distL, distR;
		
		distL = GameObject.Find ("BarLGroup").transform.position.x - childTap.position.x;
		distR = GameObject.Find ("BarRGroup").transform.position.x - childTap.position.x;
		distL = Mathf.Abs (distL);
		distR = Mathf.Abs (distR);

		if (distL <= 0.8f && distR > 0.8f)
		{
			PerfectJudge3DTextUpdate ();
			Instantiate (perfectHitGreen, childTap.gameObject.transform.position, transform.rotation);
			if (BGAPlay == 0)
				Instantiate (Perfect3DText2, childTap.gameObject.transform.position, transform.rotation);
			else
				Instantiate (Perfect3DText, childTap.gameObject.transform.position, transform.rotation);
		}
		
		else if (distL <= 1 && distR > 1)
		{
			GoodJudge3DTextUpdate ();
			if (BGAPlay == 0)
				Instantiate (Good3DText2, childTap.gameObject.transform.position, transform.rotation);
			else
				Instantiate (Good3DText, childTap.gameObject.transform.position, transform.rotation);
		}
		
		else if (distL <= 1.25 && distR > 1.25)
		{
			BadJudge3DTextUpdate ();
			if (BGAPlay == 0)
				Instantiate (Bad3DText2, childTap.gameObject.transform.position, transform.rotation);
			else
				Instantiate (Bad3DText, childTap.gameObject.transform.position, transform.rotation);
		}
			
		else if (distL > 1.25 && distR <= 1.25)
		{
			MissJudge3DTextUpdate ();
			if (BGAPlay == 0)
				Instantiate (Miss3DText2, childTap.gameObject.transform.position, transform.rotation);
			else
				Instantiate (Miss3DText, childTap.gameObject.transform.position, transform.rotation);
		}
	}

	/// <summary>
	/// Grades by the KeyTapSub child of the hit object rather than the hit object itself, and plays
	/// that child's end animation.
	/// </summary>
	public void UserHitKeyTap2(Transform parentTap)
	{
		Transform keyTapSub = parentTap.Find ("KeyTapSub");
		float distL, distR;
		
		distL = GameObject.Find ("BarLGroup").transform.position.x - keyTapSub.position.x;
		distR = GameObject.Find ("BarRGroup").transform.position.x - keyTapSub.position.x;
		distL = Mathf.Abs (distL);
		distR = Mathf.Abs (distR);
		
		keyTapSub.gameObject.animation["KeyEnd_Animation2"].speed = playFactor;
		keyTapSub.gameObject.animation.Play("KeyEnd_Animation2");
		
		if (distL <= 0.8f && distR > 0.8f)
		{
			PerfectJudge3DTextUpdate ();
			Instantiate (perfectHitGreen, keyTapSub.gameObject.transform.position, transform.rotation);
			if (BGAPlay == 0)
				Instantiate (Perfect3DText2, keyTapSub.gameObject.transform.position, transform.rotation);
			else
				Instantiate (Perfect3DText, keyTapSub.gameObject.transform.position, transform.rotation);
		}
		
		else if (distL <= 1 && distR > 1)
		{
			GoodJudge3DTextUpdate ();
			if (BGAPlay == 0)
				Instantiate (Good3DText2, keyTapSub.gameObject.transform.position, transform.rotation);
			else
				Instantiate (Good3DText, keyTapSub.gameObject.transform.position, transform.rotation);
		}
		
		else if (distL <= 1.25 && distR > 1.25)
		{
			BadJudge3DTextUpdate ();
			if (BGAPlay == 0)
				Instantiate (Bad3DText2, keyTapSub.gameObject.transform.position, transform.rotation);
			else
				Instantiate (Bad3DText, keyTapSub.gameObject.transform.position, transform.rotation);
		}
			
		else if (distL > 1.25 && distR <= 1.25)
		{
			MissJudge3DTextUpdate ();
			if (BGAPlay == 0)
				Instantiate (Miss3DText2, keyTapSub.gameObject.transform.position, transform.rotation);
			else
				Instantiate (Miss3DText, keyTapSub.gameObject.transform.position, transform.rotation);
		}
	}

	/// <summary>
	/// Grades by KeyTapSubEnd under the hit object. It also ends the sibling KeyTap and that key's
	/// TapBarEmpty, found through the parent chain, so the whole tap group finishes on this hit.
	/// </summary>
	public void UserHitKeyTap3(Transform parentTap)
	{
		Transform keyTapSub = parentTap.Find ("KeyTapSubEnd");
		Transform keyTap = parentTap.parent.gameObject.transform.Find ("KeyTap");
		Transform tapBarEmpty = keyTap.parent.gameObject.transform.Find ("TapBarEmpty");
		float distL, distR;
		
		distL = GameObject.Find ("BarLGroup").transform.position.x - keyTapSub.position.x;
		distR = GameObject.Find ("BarRGroup").transform.position.x - keyTapSub.position.x;
		distL = Mathf.Abs (distL);
		distR = Mathf.Abs (distR);
		
		keyTapSub.gameObject.animation["KeyEnd_Animation2"].speed = playFactor;
		keyTapSub.gameObject.animation.Play("KeyEnd_Animation2");
		
		keyTap.gameObject.animation["KeyEnd_Animation2"].speed = playFactor;
		keyTap.gameObject.animation.Play ("KeyEnd_Animation2");
		tapBarEmpty.animation["KeyEnd_Animation2"].speed = playFactor;
		tapBarEmpty.animation.Play ("KeyEnd_Animation2");
		
		if (distL <= 0.8f && distR > 0.8f)
		{
			PerfectJudge3DTextUpdate ();
			Instantiate (perfectHitGreen, keyTapSub.gameObject.transform.position, transform.rotation);
			if (BGAPlay == 0)
				Instantiate (Perfect3DText2, keyTapSub.gameObject.transform.position, transform.rotation);
			else
				Instantiate (Perfect3DText, keyTapSub.gameObject.transform.position, transform.rotation);
		}
		
		else if (distL <= 1 && distR > 1)
		{
			GoodJudge3DTextUpdate ();
			if (BGAPlay == 0)
				Instantiate (Good3DText2, keyTapSub.gameObject.transform.position, transform.rotation);
			else
				Instantiate (Good3DText, keyTapSub.gameObject.transform.position, transform.rotation);
		}
		
		else if (distL <= 1.25 && distR > 1.25)
		{
			BadJudge3DTextUpdate ();
			if (BGAPlay == 0)
				Instantiate (Bad3DText2, keyTapSub.gameObject.transform.position, transform.rotation);
			else
				Instantiate (Bad3DText, keyTapSub.gameObject.transform.position, transform.rotation);
		}
			
		else if (distL > 1.25 && distR <= 1.25)
		{
			MissJudge3DTextUpdate ();
			if (BGAPlay == 0)
				Instantiate (Miss3DText2, keyTapSub.gameObject.transform.position, transform.rotation);
			else
				Instantiate (Miss3DText, keyTapSub.gameObject.transform.position, transform.rotation);
		}
	}
	
	/// <summary>
	/// Grades a reverse tap with a purple Perfect effect, after hiding its sibling RevTapBarEmpty.
	/// </summary>
	public void UserHitKeyRevTap(Transform childTap)
	{
		Transform revTapBarEmpty = childTap.parent.gameObject.transform.Find ("RevTapBarEmpty");
		
		childTap.gameObject.animation["KeyEnd_Animation2"].speed = playFactor;
		childTap.gameObject.animation.Play ("KeyEnd_Animation2");
		revTapBarEmpty.gameObject.SetActive (false);
		
		float distL, distR;
		
		distL = GameObject.Find ("BarLGroup").transform.position.x - childTap.transform.position.x;
		distR = GameObject.Find ("BarRGroup").transform.position.x - childTap.transform.position.x;
		distL = Mathf.Abs (distL);
		distR = Mathf.Abs (distR);
		
		if (distL <= 0.8f && distR > 0.8f)
		{
			PerfectJudge3DTextUpdate ();
			Instantiate (perfectHitPurple, childTap.gameObject.transform.position, transform.rotation);
			if (BGAPlay == 0)
				Instantiate (Perfect3DText2, childTap.gameObject.transform.position, transform.rotation);
			else
				Instantiate (Perfect3DText, childTap.gameObject.transform.position, transform.rotation);
		}
		
		else if (distL <= 1 && distR > 1)
		{
			GoodJudge3DTextUpdate ();
			if (BGAPlay == 0)
				Instantiate (Good3DText2, childTap.gameObject.transform.position, transform.rotation);
			else
				Instantiate (Good3DText, childTap.gameObject.transform.position, transform.rotation);
		}
		
		else if (distL <= 1.25 && distR > 1.25)
		{
			BadJudge3DTextUpdate ();
			if (BGAPlay == 0)
				Instantiate (Bad3DText2, childTap.gameObject.transform.position, transform.rotation);
			else
				Instantiate (Bad3DText, childTap.gameObject.transform.position, transform.rotation);
		}
			
		else if (distL > 1.25 && distR <= 1.25)
		{
			MissJudge3DTextUpdate ();
			if (BGAPlay == 0)
				Instantiate (Miss3DText2, childTap.gameObject.transform.position, transform.rotation);
			else
				Instantiate (Miss3DText, childTap.gameObject.transform.position, transform.rotation);
		}
	}
	
	/// <summary>
	/// Grades by the KeyRevTapSub child of the hit object.
	/// </summary>
	public void UserHitKeyRevTap2(Transform parentTap)
	{
		Transform keyRevTapSub = parentTap.Find ("KeyRevTapSub");

		float distL, distR;
		
		distL = GameObject.Find ("BarLGroup").transform.position.x - keyRevTapSub.position.x;
		distR = GameObject.Find ("BarRGroup").transform.position.x - keyRevTapSub.position.x;
		distL = Mathf.Abs (distL);
		distR = Mathf.Abs (distR);
		
		keyRevTapSub.gameObject.animation["KeyEnd_Animation2"].speed = playFactor;
		keyRevTapSub.gameObject.animation.Play("KeyEnd_Animation2");
		
		if (distL <= 0.8f && distR > 0.8f)
		{
			PerfectJudge3DTextUpdate ();
			Instantiate (perfectHitPurple, keyRevTapSub.gameObject.transform.position, transform.rotation);
			if (BGAPlay == 0)
				Instantiate (Perfect3DText2, keyRevTapSub.gameObject.transform.position, transform.rotation);
			else
				Instantiate (Perfect3DText, keyRevTapSub.gameObject.transform.position, transform.rotation);
		}
		
		else if (distL <= 1 && distR > 1)
		{
			GoodJudge3DTextUpdate ();
			if (BGAPlay == 0)
				Instantiate (Good3DText2, keyRevTapSub.gameObject.transform.position, transform.rotation);
			else
				Instantiate (Good3DText, keyRevTapSub.gameObject.transform.position, transform.rotation);
		}
		
		else if (distL <= 1.25 && distR > 1.25)
		{
			BadJudge3DTextUpdate ();
			if (BGAPlay == 0)
				Instantiate (Bad3DText2, keyRevTapSub.gameObject.transform.position, transform.rotation);
			else
				Instantiate (Bad3DText, keyRevTapSub.gameObject.transform.position, transform.rotation);
		}
			
		else if (distL > 1.25 && distR <= 1.25)
		{
			MissJudge3DTextUpdate ();
			if (BGAPlay == 0)
				Instantiate (Miss3DText2, keyRevTapSub.gameObject.transform.position, transform.rotation);
			else
				Instantiate (Miss3DText, keyRevTapSub.gameObject.transform.position, transform.rotation);
		}
	}
	
	/// <summary>
	/// Grades the start of a freeze hold on the key in rayCastHit, which CheckTouch set just
	/// before. Only one bar counts: the left when FreezeBarEmpty's local x is positive, the right
	/// when it is negative. At exactly 0 the distance stays 0 and the head counts as Perfect.
	/// Perfect, Good and Bad start the looping head animation. Beyond 1.25 the whole freeze closes
	/// as missed and the finger slot is cleared.
	/// </summary>
	public void UserHitKeyFreeze(Touch _touch)
	{
		Transform key = rayCastHit.transform;
		Transform keyHead = key.parent.gameObject.transform.Find ("KeyFreezeSub");
		Transform keyHeadGroup = key.parent.gameObject.transform.Find ("KeyFreezeImageGroup");
		Transform keyHeadStandard = keyHeadGroup.transform.Find ("KeyFreezeImage");
		Transform freezeBarEmpty = key.parent.gameObject.transform.Find ("FreezeBarEmpty");
		Transform freezeBar = key.parent.gameObject.transform.Find ("FreezeBar");
		float distT, distL, distR;
		
		distT = 0;
		
		distL = GameObject.Find ("BarLGroup").transform.position.x;
		distR = GameObject.Find ("BarRGroup").transform.position.x;
		
		keyHeadGroup.collider.enabled = true;
		
		if (freezeBarEmpty.localPosition.x > 0)
		{
			distT = distL - rayCastHit.transform.position.x;
		}
		else if (freezeBarEmpty.localPosition.x < 0)
		{	
			distT = distR - rayCastHit.transform.position.x;
		}

		distT = Mathf.Abs (distT);
		
		if (distT <= 0.8f)
		{
			PerfectJudge3DTextUpdate ();
			Instantiate (perfectHitBlue, rayCastHit.transform.gameObject.transform.position, transform.rotation);
			keyHead.gameObject.animation["KeyHeadLoop_Animation"].speed = playFactor;
			keyHead.gameObject.animation.Play ("KeyHeadLoop_Animation");
			if (BGAPlay == 0)
				Instantiate (Perfect3DText2, rayCastHit.transform.gameObject.transform.position, transform.rotation);
			else
				Instantiate (Perfect3DText, rayCastHit.transform.gameObject.transform.position, transform.rotation);
		}
		
		else if (distT <= 1)
		{
			GoodJudge3DTextUpdate ();
			keyHead.gameObject.animation["KeyHeadLoop_Animation"].speed = playFactor;
			keyHead.gameObject.animation.Play ("KeyHeadLoop_Animation");
			if (BGAPlay == 0)
				Instantiate (Good3DText2, rayCastHit.transform.gameObject.transform.position, transform.rotation);
			else
				Instantiate (Good3DText, rayCastHit.transform.gameObject.transform.position, transform.rotation);
		}
		
		else if (distT <= 1.25)
		{
			BadJudge3DTextUpdate ();
			keyHead.gameObject.animation["KeyHeadLoop_Animation"].speed = playFactor;
			keyHead.gameObject.animation.Play ("KeyHeadLoop_Animation");
			if (BGAPlay == 0)
				Instantiate (Bad3DText2, rayCastHit.transform.gameObject.transform.position, transform.rotation);
			else
				Instantiate (Bad3DText, rayCastHit.transform.gameObject.transform.position, transform.rotation);
		}
		
		else if (distT > 1.25)
		{
			rayCastHit.transform.collider.enabled = false;
			BoxCollider keyColl = (BoxCollider)rayCastHit.transform.collider;
			keyColl.size = new Vector3 (0, keyColl.size.y, keyColl.size.z);
			keyColl.size = new Vector3 (keyColl.size.x, 0, keyColl.size.z);
			freezeBar.gameObject.SetActive (false);
			touched [_touch.fingerId] = false;
			key_Info[_touch.fingerId] = null;
			freezeCountCur [_touch.fingerId] = 0;
			freezeCountPrev [_touch.fingerId] = 0;
			// Two misses are counted here, matching the two miss texts spawned below at the head
			// image and at the key.
			MissJudge3DTextUpdate ();
			MissJudge3DTextUpdate ();
			
			key.animation["KeyEnd_Animation2"].speed = playFactor;
			key.animation.Play("KeyEnd_Animation2");
			keyHeadStandard.animation["KeyEnd_Animation2"].speed = playFactor;
			keyHeadStandard.animation.Play("KeyEnd_Animation2");
			freezeBarEmpty.animation["KeyEnd_Animation2"].speed = playFactor;
			freezeBarEmpty.animation.Play("KeyEnd_Animation2");
			keyHead.gameObject.animation["KeyEnd_Animation2"].speed = playFactor;
			keyHead.gameObject.animation.Play ("KeyEnd_Animation2");
			
			if (BGAPlay == 0)
			{
				Instantiate (Miss3DText2, keyHeadStandard.transform.position, transform.rotation);
				Instantiate (Miss3DText2, rayCastHit.transform.gameObject.transform.position, transform.rotation);
			}
			else
			{
				Instantiate (Miss3DText, keyHeadStandard.transform.position, transform.rotation);
				Instantiate (Miss3DText, rayCastHit.transform.gameObject.transform.position, transform.rotation);
			}
		}
	}
	
	/// <summary>
	/// Perfect adds 3 points and grows the combo. The score coroutine runs synchronously up to its
	/// first yield, so it reads judgePoint before anything else can change it.
	/// </summary>
	public void PerfectJudge3DTextUpdate()
	{
		iPerfect++;
		APerfectCount3DText.text = "" + iPerfect;
		judgePoint = 3;
		StartCoroutine (ScoreNumber3DTextUpdate ());
		iCombo++;
		ComboNumber3DTextUpdate ();
	}

	public void GoodJudge3DTextUpdate()
	{
		iGood++;
		AGoodCount3DText.text = "" + iGood;		
		judgePoint = 2;
		StartCoroutine (ScoreNumber3DTextUpdate ());
		iCombo++;
		ComboNumber3DTextUpdate ();
	}

	/// <summary>
	/// Bad still adds 1 point of score but breaks the combo.
	/// </summary>
	public void BadJudge3DTextUpdate()
	{
		iBad++;
		ABadCount3DText.text = "" + iBad;
		judgePoint = 1;
		StartCoroutine (ScoreNumber3DTextUpdate ());
		iCombo = 0;
		ComboNumber3DTextUpdate ();
	}

	/// <summary>
	/// Miss adds no score and breaks the combo.
	/// </summary>
	public void MissJudge3DTextUpdate()
	{
		iMiss++;
		AMissCount3DText.text = "" + iMiss;
		iCombo = 0;
		ComboNumber3DTextUpdate ();
	}
	
	/// <summary>
	/// Adds judgePoint / (3 × totalKeyNumber) of 1,000,000,000, rounded, so a run of all Perfects
	/// totals one billion. Once every key is Perfect the score is set to exactly that, absorbing
	/// rounding. Example: with 500 keys a Good adds round(1e9 × 2 / 1500) = 1,333,333. The text
	/// then steps from the old score to the new one in five 0.015-second steps.
	/// </summary>
	public IEnumerator ScoreNumber3DTextUpdate()
	{
		float scoreNumberNow = scoreNumber;
		if (iPerfect == totalKeyNumber)
			scoreNumber = 1000000000;
		else
			scoreNumber = Mathf.Round (scoreNumber + 1000000000 * (judgePoint / (totalKeyNumber * 3f)));
		float scoreNumberDiff = scoreNumber - scoreNumberNow;
		
		int addUp = 1;
		
		while (addUp < 6)
		{
			float scoreNumberDisplay = scoreNumberNow + addUp * scoreNumberDiff / 5;
			ScoreNumber3DText.text = scoreNumberDisplay.ToString("n0");
			yield return new WaitForSeconds (0.015f);
			addUp++;
		}
	}
	
	public void ComboNumber3DTextUpdate()
	{
		// A nonzero combo restarts the pop animation from time 0; a broken combo just shows 0.
		if ( iCombo != 0 )
		{
			ComboNumber3DText.animation["ComboNumber3DtextAnimation"].time = 0;
			ComboNumber3DText.animation.Play("ComboNumber3DtextAnimation");
		}
		ComboNumber3DText.text = iCombo + "";
		if ( iCombo > iComboMax )
			iComboMax = iCombo ;
	}

	/// <summary>
	/// Runs once per song, after KeySync ends it. It first makes the judged total equal
	/// totalKeyNumber by adjusting misses. It then saves a higher score or max combo under
	/// per-song, per-difficulty PlayerPrefs keys and plays the result panels in order, each wait
	/// taken from the length of the clip just started. Diamonds are added to Pref_DiamondNumber
	/// before they are counted up on screen.
	/// </summary>
	public IEnumerator LoadResults()
	{
		int totalResultKey = iMiss + iBad + iGood + iPerfect;
		
		if (totalResultKey != totalKeyNumber)
		{
			print ("Total key does not match up, difference is : " + (totalResultKey - totalKeyNumber));
			// Example: 500 keys with 498 judged gives a difference of −2, so iMiss grows by 2; an
			// excess lowers iMiss instead.
			iMiss -= (totalResultKey - totalKeyNumber);
		}
		
		gameStarted = false;
		int ID = PreserveVar.lastPlayedSongID;
		int DIF = PreserveVar.selectedDifficulty;
		string DIF2 = null;
		// Difficulties 0, 1 and 2 give the key fragments Easy, Hard and Khaos, as in
		// Pref_Song3_HardScore.
		if (DIF == 0)
			DIF2 = "Easy";
		else if (DIF == 1)
			DIF2 = "Hard";
		else if (DIF == 2)
			DIF2 = "Khaos";

		GameObject comboParent = ComboNumber3DText.transform.parent.gameObject;
		comboParent.animation.Play ("ComboNumberDisappear");
		// PlayerPrefs.GetInt returns 0 for a missing key, so the first nonzero score for a song
		// and difficulty is a record.
		if (scoreNumber > PlayerPrefs.GetInt ("Pref_Song" + ID + "_" + DIF2 + "Score"))
		{
			PlayerPrefs.SetInt ("Pref_Song" + ID + "_" + DIF2 + "Score" , (int)scoreNumber);
			newRecord = true;
		}
		if ( iComboMax > PlayerPrefs.GetInt ("Pref_Song" + ID + "_" + DIF2 + "Combo"))
		{
			PlayerPrefs.SetInt ("Pref_Song" + ID + "_" + DIF2 + "Combo" , iComboMax );
			newRecord2 = true;
		}
		
		// CheckPass picks and starts the clear banner; the next wait uses that banner's clip
		// length.
		CheckPass ();
		yield return new WaitForSeconds (UI_ResultCleared.animation["UI_ResultCleared"].clip.length);
		
		audio.clip = ResultBGM;
		audio.loop = true;
		audio.Play();
		
		UI_ResultDifficulties[DIF].SetActive (true);
		UI_ResultDifficulties[DIF].transform.parent.gameObject.animation.Play("UI_ResultDifficulties");
		UI_ResultHeadUp.animation.Play ("UI_HeadUpResults");
		yield return new WaitForSeconds (UI_ResultHeadUp.animation["UI_HeadUpResults"].clip.length + 1);
		
		UI_ResultBackLights.animation.Play ("UI_BackLights");
		SoundManagerScript.PlaySound ("ShuSound");
		yield return new WaitForSeconds (UI_ResultBackLights.animation["UI_BackLights"].clip.length);
		
		UI_ResultJudges.animation.Play ("UI_Judges");
		yield return new WaitForSeconds (UI_ResultJudges.animation["UI_Judges"].clip.length);

		UI_ResultNumbers.animation.Play ("UI_ResultNumbers");
		yield return new WaitForSeconds (UI_ResultNumbers.animation["UI_ResultNumbers"].clip.length + 1);
		
		int scoreNumberDisplay = 0;
		UI_ResultScoreNumber.text = "0";
		
		// Counts up in 75 steps 0.01 s apart. The first 74 steps add the truncated score/75 and
		// the last shows the exact score. Example: 750,000,000 adds 10,000,000 per step and
		// reaches 740,000,000 before the final step shows 750,000,000. A zero score skips the
		// count-up and its sound.
		if (scoreNumber != 0)
		{
			SoundManagerScript.PlaySound ("ScoreCountSound");
			
			int addUp = 1;
			
			while (addUp < 76)
			{
				if ( addUp != 75 )
				{
					scoreNumberDisplay += (int)(scoreNumber/75);
					UI_ResultScoreNumber.text = scoreNumberDisplay.ToString("n0");
				}
				
				else if (addUp == 75)
					UI_ResultScoreNumber.text = scoreNumber.ToString("n0");
				
				yield return new WaitForSeconds(0.01f);
				addUp++;
			}
			yield return new WaitForSeconds (1);
		}
		print ("Score completed");
		
		if (newRecord == true)
			UI_ResultNewRecord[0].SetActive (true);
		
		CheckRanking ();
		
		UI_ResultRanks.animation.Play ("UI_Ranks0");
		yield return new WaitForSeconds (UI_ResultRanks.animation["UI_Ranks0"].clip.length + 0.5f);
		print ("Stamp Rank Complete");
		
		scoreNumberDisplay = 0;
		UI_ResultComboNumber.text = iComboMax.ToString("n0");
		UI_ResultRanks.animation.Play ("UI_Ranks1");
		yield return new WaitForSeconds (UI_ResultRanks.animation["UI_Ranks1"].clip.length);
		print ("Combo completed");
		
		if (newRecord2 == true)
			UI_ResultNewRecord[1].SetActive (true);
		
		int ResultDiamond = 0;
		
		// Diamonds are awarded only for scores of 600,000,000 or more: round((1 + 0.5 ×
		// difficulty) × max combo / 100 × 1.5). Example: Hard (1) with a max combo of 400 gives
		// 1.5 × 4 × 1.5 = 9.
		if (scoreNumber >= 600000000)
		{
			ResultDiamond = (int) Mathf.Round ((1 + 0.5f * PreserveVar.selectedDifficulty) * iComboMax / 100 * 1.5f);
		}
		
		print ("You had " + PlayerPrefs.GetInt ("Pref_DiamondNumber") + " Diamonds") ;
		
		PlayerPrefs.SetInt ("Pref_DiamondNumber", PlayerPrefs.GetInt ("Pref_DiamondNumber") + ResultDiamond);
		
		print ("Now you have " + PlayerPrefs.GetInt ("Pref_DiamondNumber") + " Diamonds");
		
		// Counts from 0 up to the award, one step every 0.25 s, with a sound on every step after
		// 0.
		for (int addUp = 0; addUp < ResultDiamond + 1; addUp++)
		{
			if (addUp != 0)
				SoundManagerScript.PlaySound ("GetDiamondSound");
			UI_ResultDiamondNumber.text = "x " + addUp.ToString ("n0");
			yield return new WaitForSeconds (0.25f);
		}
		
		print ("Diamond completed");
		
		UI_ResultButtons.animation.Play ("UI_ResultButtons");
		
		print ("Result Buttons Appeared");
	}

	/// <summary>
	/// Chooses the banner by score: exactly 1,000,000,000 shows UI_MasterCleared, 600,000,000 or
	/// more shows UI_Cleared, and anything lower shows UI_Failed, each with its own sound. The
	/// other two children are hidden so only one banner shows.
	/// </summary>
	public void CheckPass()
	{
		Transform cleared = UI_ResultCleared.transform.Find ("UI_MasterCleared");
		Transform perfect = UI_ResultCleared.transform.Find	("UI_Cleared");
		Transform failed = UI_ResultCleared.transform.Find	("UI_Failed");

		if (scoreNumber == 1000000000)
		{
			SoundManagerScript.PlaySound ("MasterSound");
			cleared.gameObject.SetActive (true);
			perfect.gameObject.SetActive (false);
			failed.gameObject.SetActive (false);
		}
		
		else if (scoreNumber >= 600000000)
		{
			SoundManagerScript.PlaySound ("StartSound");
			cleared.gameObject.SetActive (false);
			perfect.gameObject.SetActive (true);
			failed.gameObject.SetActive (false);
		}
		
		else if (scoreNumber < 600000000)
		{
			SoundManagerScript.PlaySound ("FailedSound");
			cleared.gameObject.SetActive (false);
			perfect.gameObject.SetActive (false);
			failed.gameObject.SetActive (true);
		}
		
		UI_ResultCleared.animation.Play ("UI_ResultCleared");
	}

	/// <summary>
	/// Activates one rank stamp: S at exactly 1,000,000,000, A from 900,000,000, B from 750,000,000
	/// and C from 600,000,000. Below 600,000,000 no stamp is shown and no sound plays.
	/// </summary>
	public void CheckRanking()
	{
		if (scoreNumber >= 600000000)
		{
			GameObject UI_Rank = null;
			SoundManagerScript.PlaySound ("GamePlaySound");
			
			if (scoreNumber == 1000000000)
				UI_Rank = UI_ResultRanks.transform.Find("UI_ResultRankS").gameObject;
			else if (scoreNumber >= 900000000)
				UI_Rank = UI_ResultRanks.transform.Find("UI_ResultRankA").gameObject;
			else if (scoreNumber >= 750000000)
				UI_Rank = UI_ResultRanks.transform.Find("UI_ResultRankB").gameObject;
			else if (scoreNumber >= 600000000)
				UI_Rank = UI_ResultRanks.transform.Find("UI_ResultRankC").gameObject;
			UI_Rank.SetActive (true);
		}
	}



	public void CheckSongInfo()
	{
		// The key count for difficulty 0, 1 or 2 comes from column 4, 6 or 8 of the song row.
		if (PreserveVar.selectedDifficulty == 0)
			totalKeyNumber = int.Parse (PreserveVar.song[PreserveVar.lastPlayedSongID, 4]);
		else if (PreserveVar.selectedDifficulty == 1)
			totalKeyNumber = int.Parse (PreserveVar.song[PreserveVar.lastPlayedSongID, 6]);
		else if (PreserveVar.selectedDifficulty == 2)
			totalKeyNumber = int.Parse (PreserveVar.song[PreserveVar.lastPlayedSongID, 8]);
	}

	/// <summary>
	/// Sets PreserveVar.loadingScene to 0 and goes through the LoadingBlank scene.
	/// </summary>
	public void loadPlayAgain()
	{
		PreserveVar.loadingScene = 0;
		Application.LoadLevel ("LoadingBlank");
	}
	
	/// <summary>
	/// Same route as loadPlayAgain, with loadingScene set to 1.
	/// </summary>
	public void loadMainMenu()
	{
		PreserveVar.loadingScene = 1;
		Application.LoadLevel ("LoadingBlank");
	}
	
	public void ReadyGo()
	{
		// The coroutine is started on this object, so it stops if this object is disabled or
		// destroyed.
		StartCoroutine (PausedMenuScript.ReadyGo ());
	}
	
	public void ClapSound()
	{
		// Starts the clap clip, then jumps 0.08 seconds into it.
		clapSound.audio.Play ();
		clapSound.audio.time = 0.08f;
	}

	/// <summary>
	/// Runs the end-of-hold test for one touch. A zero counter means no hold and does nothing. A
	/// changed counter is stored. An unchanged counter closes the held key and grades the release
	/// by the head group's distance to the bar chosen by FreezeBarEmpty's sign, with a local x of 0
	/// counting as Perfect.
	/// </summary>
	public void CheckFreezeCount(Touch _touch)
	{
		if (freezeCountCur [_touch.fingerId] != 0)
		{
			if (freezeCountCur[_touch.fingerId] != freezeCountPrev[_touch.fingerId])
				freezeCountPrev[_touch.fingerId] = freezeCountCur[_touch.fingerId];
			else
			{
				Transform key = key_Info[_touch.fingerId].transform;
				Transform keyHeadGroup = key.parent.gameObject.transform.Find ("KeyFreezeImageGroup");
				Transform keyHeadStandard = keyHeadGroup.transform.Find ("KeyFreezeImage");
				Transform freezeBar = key.parent.gameObject.transform.Find ("FreezeBar");
				Transform freezeBarEmpty = key.parent.gameObject.transform.Find ("FreezeBarEmpty");
				Transform freezeHead = key.parent.gameObject.transform.Find ("KeyFreezeSub");
				float L = GameObject.Find ("BarLGroup").transform.position.x;
				float R = GameObject.Find ("BarRGroup").transform.position.x;
				float distT;
				
				key.collider.enabled = false;
				freezeBar.gameObject.SetActive (false);
				touched [_touch.fingerId] = false;
				key_Info[_touch.fingerId] = null;
				freezeCountCur [_touch.fingerId] = 0;
				freezeCountPrev [_touch.fingerId] = 0;
			
				if (freezeBarEmpty.transform.localPosition.x > 0)
					distT = L - keyHeadGroup.transform.position.x;
				else if (freezeBarEmpty.transform.localPosition.x < 0)	
					distT = R - keyHeadGroup.transform.position.x;
				
				else distT = 0;
			
				distT = Mathf.Abs (distT);

				key.animation["KeyEnd_Animation2"].speed = playFactor;
				key.animation.Play("KeyEnd_Animation2");
				keyHeadGroup.animation["KeyEnd_Animation2"].speed = playFactor;
				keyHeadGroup.animation.Play ("KeyEnd_Animation2");
				freezeBarEmpty.animation["KeyEnd_Animation2"].speed = playFactor;
				freezeBarEmpty.animation.Play("KeyEnd_Animation2");
				freezeHead.animation["KeyHeadEnd_Animation2"].speed = playFactor;
				freezeHead.animation.Play ("KeyHeadEnd_Animation2");
			
				if (distT <= 0.8f)
				{
					PerfectJudge3DTextUpdate ();
					Instantiate (perfectHitBlue, keyHeadGroup.transform.position, transform.rotation);
					if (BGAPlay == 0)
						Instantiate (Perfect3DText2, keyHeadGroup.transform.position, transform.rotation);
					else
						Instantiate (Perfect3DText, keyHeadGroup.transform.position, transform.rotation);
				}			
			
				else if (distT <= 1)
				{
					GoodJudge3DTextUpdate ();
					if (BGAPlay == 0)
						Instantiate (Good3DText2, keyHeadGroup.transform.position, transform.rotation);
					else
						Instantiate (Good3DText, keyHeadGroup.transform.position, transform.rotation);
				}			
					
				else if (distT <= 1.25)
				{
					BadJudge3DTextUpdate ();
					if (BGAPlay == 0)
						Instantiate (Bad3DText2, keyHeadGroup.transform.position, transform.rotation);
					else
						Instantiate (Bad3DText, keyHeadGroup.transform.position, transform.rotation);
				}
					
				else if (distT > 1.25)
				{
					MissJudge3DTextUpdate ();
					if (BGAPlay == 0)
						Instantiate (Miss3DText2, keyHeadGroup.transform.position, transform.rotation);
					else
						Instantiate (Miss3DText, keyHeadGroup.transform.position, transform.rotation);
				}
			}
		}
	}
	
	
	/// <summary>
	/// Runs every frame after CheckTouch. For each finger holding a freeze key, an unchanged
	/// counter means CheckIn did not reach the key this frame, so FreezeEndScore grades the
	/// release; otherwise the new count is stored. Example: counters 6 and 4 store 6; if the
	/// counter is still 6 next frame, the hold is scored.
	/// </summary>
	public void FreezeHoldCheck()
	{
		for (int i = 0; i < 4; i++)
		{
			if (touched[i] == true)
			{
				if (freezeCountCur[i] > 0)
				{
					if (freezeCountCur[i] == freezeCountPrev[i])
						FreezeEndScore (i);
					else
						freezeCountPrev[i] = freezeCountCur[i];
				}
			}
 		}
	}
	
	/// <summary>
	/// Closes the freeze held by finger slot _NO. It disables the key's collider, hides FreezeBar,
	/// clears the slot and plays the end animations. It then grades the release by
	/// KeyFreezeImageGroup's x distance to the bar picked by FreezeBarEmpty's sign, using the same
	/// 0.8 / 1 / 1.25 limits. key_Info[_NO] must still be set on entry, because it is read before
	/// being cleared.
	/// </summary>
	public void FreezeEndScore(int _NO)
	{
		Transform key = null;
		Transform keyHeadGroup = null;
		Transform keyHeadStandard = null;
		Transform freezeBarEmpty = null;
		Transform freezeHead = null;
		Transform freezeBar = null;
		float L = 0;
		float R = 0;
		float distB = 0;
		BoxCollider keyColl = null;
		
		key = key_Info[_NO].transform;
		keyHeadGroup = key.parent.gameObject.transform.Find ("KeyFreezeImageGroup");
		keyHeadStandard = keyHeadGroup.transform.Find ("KeyFreezeImage");
		freezeBarEmpty = key.parent.gameObject.transform.Find ("FreezeBarEmpty");
		freezeHead = key.parent.gameObject.transform.Find ("KeyFreezeSub");
		freezeBar = key.parent.gameObject.transform.Find ("FreezeBar");
		L = GameObject.Find ("BarLGroup").transform.position.x;
		R = GameObject.Find ("BarRGroup").transform.position.x;
		keyColl = (BoxCollider)key.collider;
		key.collider.enabled = false;
		// The box is also shrunk to zero width and height so the key cannot be judged twice.
		keyColl.size = new Vector3 (0, keyColl.size.y, keyColl.size.z);
		keyColl.size = new Vector3 (keyColl.size.x, 0, keyColl.size.z);
		freezeBar.gameObject.SetActive (false);
		touched [_NO] = false;
		key_Info[_NO] = null;
		freezeCountCur [_NO] = 0;
		freezeCountPrev [_NO] = 0;
		
		
		if (freezeBarEmpty.transform.localPosition.x > 0)
			distB = L - keyHeadGroup.transform.position.x;
		else if (freezeBarEmpty.transform.localPosition.x < 0)	
			distB = R - keyHeadGroup.transform.position.x;
		distB = Mathf.Abs (distB);
		
		key.animation["KeyEnd_Animation2"].speed = playFactor;
		key.animation.Play ("KeyEnd_Animation2");
		keyHeadGroup.animation["KeyEnd_Animation2"].speed = playFactor;
		keyHeadGroup.animation.Play ("KeyEnd_Animation2");
		freezeBarEmpty.animation["KeyEnd_Animation2"].speed = playFactor;
		freezeBarEmpty.animation.Play ("KeyEnd_Animation2");
		freezeHead.animation["KeyHeadEnd_Animation2"].speed = playFactor;
		freezeHead.animation.Play ("KeyHeadEnd_Animation2");
		
		if (distB <= 0.8f)
		{
			PerfectJudge3DTextUpdate ();
			Instantiate (perfectHitBlue, keyHeadGroup.transform.position, transform.rotation);
			if (BGAPlay == 0)
				Instantiate (Perfect3DText2, keyHeadGroup.transform.position, transform.rotation);
			else
				Instantiate (Perfect3DText, keyHeadGroup.transform.position, transform.rotation);
		}			
	
		else if (distB <= 1)
		{
			GoodJudge3DTextUpdate ();
			if (BGAPlay == 0)
				Instantiate (Good3DText2, keyHeadGroup.transform.position, transform.rotation);
			else
				Instantiate (Good3DText, keyHeadGroup.transform.position, transform.rotation);
		}			
			
		else if (distB <= 1.25)
		{
			BadJudge3DTextUpdate ();
			if (BGAPlay == 0)
				Instantiate (Bad3DText2, keyHeadGroup.transform.position, transform.rotation);
			else
				Instantiate (Bad3DText, keyHeadGroup.transform.position, transform.rotation);
		}
			
		else if (distB > 1.25)
		{
			MissJudge3DTextUpdate ();
			if (BGAPlay == 0)
				Instantiate (Miss3DText2, keyHeadGroup.transform.position, transform.rotation);
			else
				Instantiate (Miss3DText, keyHeadGroup.transform.position, transform.rotation);
		}
	}
	
	/// <summary>
	/// Handles one raycast hit for one touch. It reads the hit from the rayCastHit field that
	/// CheckTouch set just before starting it; everything before the first yield runs inside that
	/// call, so the field still matches. Key objects are routed by name to their grading method. On
	/// a touch's Ended phase, the hit name is also checked against the pause, result and menu
	/// buttons.
	/// </summary>
	public IEnumerator CheckIn(Touch _touch)
	{
		Transform key = null;
		Transform keyHeadGroup = null;
		Transform keyHeadStandard = null;
		Transform keyFreezeSub = null;
		Transform freezeBarEmpty = null;
		Transform freezeBar = null;
		float L, R, dist;
		L = 0;
		R = 0;
		dist = 0;
		BoxCollider keyColl = null;
		string rayName = rayCastHit.transform.name;
		
		if (rayName == "KeyFreeze")
		{
			key = rayCastHit.transform;
			keyHeadGroup= key.parent.gameObject.transform.Find ("KeyFreezeImageGroup");
			keyHeadStandard = keyHeadGroup.transform.Find ("KeyFreezeImage");
			freezeBarEmpty = key.parent.gameObject.transform.Find ("FreezeBarEmpty");
			keyFreezeSub = key.parent.gameObject.transform.Find ("KeyFreezeSub");
			freezeBar = key.parent.gameObject.transform.Find ("FreezeBar");
			L = GameObject.Find ("BarLGroup").transform.position.x;
			R = GameObject.Find ("BarRGroup").transform.position.x;
			
			// No hold yet on this finger, so a hold starts only if the key has not passed the bar
			// by more than 0.1. The left side uses L − key x, the right side key x − R. Example: L
			// −3 with the key at −3.05 gives 0.05, so the hold starts, stores the key in key_Info
			// and shows FreezeBar.
			if (freezeCountCur[_touch.fingerId] <= 0 )
			{
				if (freezeBarEmpty.transform.localPosition.x > 0)
					dist = L - key.transform.position.x;
				else if (freezeBarEmpty.transform.localPosition.x < 0)	
					dist = key.transform.position.x - R;
				else
					dist = 0;
				
				if(dist >= -0.1)
				{
					UserHitKeyFreeze (_touch);
					freezeCountCur[_touch.fingerId] += 1;
					touched [_touch.fingerId] = true;
					key_Info[_touch.fingerId] = rayCastHit.transform.gameObject;
					freezeBar.gameObject.SetActive (true);
				}
			}
			
			else
			{
				// The finger is still holding. The counter rises so FreezeHoldCheck sees a change,
				// the KeyFreezeSub head is pinned to the bar's x, and FreezeBar's y scale follows
				// KeyFreezeSub's local x.
				freezeCountCur[_touch.fingerId] += 1;
				if (freezeBarEmpty.transform.localPosition.x > 0)
				{
					dist = L - keyHeadStandard.transform.position.x;
					keyFreezeSub.transform.position = new Vector3 (L, keyFreezeSub.transform.position.y, keyFreezeSub.transform.position.z);
				}
				else if (freezeBarEmpty.transform.localPosition.x < 0)	
				{
					dist = keyHeadStandard.transform.position.x - R;
					keyFreezeSub.transform.position = new Vector3 (R, keyFreezeSub.transform.position.y, keyFreezeSub.transform.position.z);
				}
				freezeBar.transform.localScale = new Vector3 (freezeBar.transform.localScale.x, keyFreezeSub.transform.localPosition.x, freezeBar.transform.localScale.z);
				
				freezeCountCur[_touch.fingerId] += 1;
				// Once the head image is more than 0.1 past the bar, the hold ends as Perfect and
				// the slot is cleared. Example: L −3 with the head at −2.8 gives −0.2.
				if (dist < -0.1)
				{
					key.collider.enabled = false;
					keyColl = (BoxCollider)key.collider;
					keyColl.size = new Vector3 (0, keyColl.size.y, keyColl.size.z);
					keyColl.size = new Vector3 (keyColl.size.x, 0, keyColl.size.z);
					freezeBar.gameObject.SetActive (false);
					touched [_touch.fingerId] = false;
					key_Info[_touch.fingerId] = null;
					freezeCountCur[_touch.fingerId] = 0;
					freezeCountPrev[_touch.fingerId] = 0;
					PerfectJudge3DTextUpdate ();
					Instantiate (perfectHitBlue, keyHeadStandard.transform.position, transform.rotation);
					if (BGAPlay == 0)
						Instantiate (Perfect3DText2, keyHeadStandard.transform.position, transform.rotation);
					else
						Instantiate (Perfect3DText, keyHeadStandard.transform.position, transform.rotation);
					
					key.animation["KeyEnd_Animation2"].speed = playFactor;
					key.animation.Play ("KeyEnd_Animation2");
					keyHeadStandard.animation["KeyEnd_Animation2"].speed = playFactor;
					keyHeadStandard.animation.Play ("KeyEnd_Animation2");
					freezeBarEmpty.animation["KeyEnd_Animation2"].speed = playFactor;
					freezeBarEmpty.animation.Play ("KeyEnd_Animation2");
					keyFreezeSub.animation["KeyHeadEnd_Animation2"].speed = playFactor;
					keyFreezeSub.animation.Play ("KeyHeadEnd_Animation2");
				}
			}
		}
		
		else if (rayName == "KeyStandard")
		{
			// Counter ≤ 1 limits tap judging to a touch's first counted frame, or the first frame
			// after CounterForLoop restarts it on a 35-pixel move.
			if (counter[_touch.fingerId] <= 1)
			{
				UserHitKeyStandard (rayCastHit.transform);
					
				// The collider is disabled and shrunk to zero width and height so the same key
				// cannot be judged again.
				rayCastHit.transform.gameObject.collider.enabled = false;
				BoxCollider keyColl2 = (BoxCollider)rayCastHit.transform.gameObject.collider;
				keyColl2.size = new Vector3 (0, keyColl2.size.y, keyColl2.size.z);
				keyColl2.size = new Vector3 (keyColl2.size.x, 0, keyColl2.size.z);
			}
		}
		
		else if (rayName == "KeyTap")
		{
			if (counter[_touch.fingerId] <= 1)
			{
				UserHitKeyTap(rayCastHit.transform);
	
				rayCastHit.transform.gameObject.collider.enabled = false;
				BoxCollider keyColl2 = (BoxCollider)rayCastHit.transform.gameObject.collider;
				keyColl2.size = new Vector3 (0, keyColl2.size.y, keyColl2.size.z);
				keyColl2.size = new Vector3 (keyColl2.size.x, 0, keyColl2.size.z);
			}
		}

		else if (rayName == "KeyTapSubGroup")
		{
			if (counter[_touch.fingerId] <= 1)
			{
				UserHitKeyTap2(rayCastHit.transform);
				
				rayCastHit.transform.gameObject.collider.enabled = false;
				BoxCollider keyColl2 = (BoxCollider)rayCastHit.transform.gameObject.collider;
				keyColl2.size = new Vector3 (0, keyColl2.size.y, keyColl2.size.z);
				keyColl2.size = new Vector3 (keyColl2.size.x, 0, keyColl2.size.z);
			}
		}
		
		else if (rayName == "KeyTapSubGroupEnd")
		{
			if (counter[_touch.fingerId] <= 1)
			{
				UserHitKeyTap3(rayCastHit.transform);
				
				rayCastHit.transform.gameObject.collider.enabled = false;
				BoxCollider keyColl2 = (BoxCollider)rayCastHit.transform.gameObject.collider;
				keyColl2.size = new Vector3 (0, keyColl2.size.y, keyColl2.size.z);
				keyColl2.size = new Vector3 (keyColl2.size.x, 0, keyColl2.size.z);
			}
		}

		else if (rayName == "KeyRevTap")
		{
			if ((counter[_touch.fingerId] <= 1 ))
			{
				UserHitKeyRevTap(rayCastHit.transform);
				rayCastHit.transform.gameObject.collider.enabled = false;
				BoxCollider keyColl2 = (BoxCollider)rayCastHit.transform.gameObject.collider;
				keyColl2.size = new Vector3 (0, keyColl2.size.y, keyColl2.size.z);
				keyColl2.size = new Vector3 (keyColl2.size.x, 0, keyColl2.size.z);
			}
		}

		else if (rayName == "KeyRevTapSubGroup" || rayName == "KeyRevTapSubGroupStart")
		{
			if (counter[_touch.fingerId] <= 1)
			{
				UserHitKeyRevTap2(rayCastHit.transform);
				rayCastHit.transform.gameObject.collider.enabled = false;
				BoxCollider keyColl2 = (BoxCollider)rayCastHit.transform.gameObject.collider;
				keyColl2.size = new Vector3 (0, keyColl2.size.y, keyColl2.size.z);
				keyColl2.size = new Vector3 (keyColl2.size.x, 0, keyColl2.size.z);
			}
		}

		// Buttons react only when the touch lifts, using whatever object the ray hit.
		if (_touch.phase == TouchPhase.Ended)
		{
			string rayName2 = rayCastHit.transform.name;
			if (rayName2 == "UI_MenuButton")
			{
				SoundManagerScript.PlaySound ("Btn2Sound");
				audio.Pause ();
				audioPausedSample = audio.timeSamples;
				PausedMenuScript.Check ();
			}
			
			else if (rayName2 == "UI_Text_RETRY")
			{
				SoundManagerScript.PlaySound ("Btn1Sound");
				// timeScale returns to 1 before the wait because WaitForSeconds counts scaled time
				// and would not finish at a scale of 0.
				Time.timeScale = 1;
				yield return new WaitForSeconds (1);
				loadPlayAgain ();
			}
			
			else if (rayName2 == "UI_Text_QUIT")
			{
				SoundManagerScript.PlaySound ("Btn3Sound");
				Time.timeScale = 1;
				yield return new WaitForSeconds (1);
				loadMainMenu ();
			}
			
			else if (rayName2 == "UI_Text_CONT")
			{
				SoundManagerScript.PlaySound ("Btn4Sound");
				PausedMenuScript.Check ();
			}
			
			else if (rayName2 == "UI_ResultButtonAgain")
			{
				SoundManagerScript.PlaySound ("Btn1Sound");
				yield return new WaitForSeconds (1.5f);
				loadPlayAgain ();
			}
			
			else if (rayName2 == "UI_ResultButtonNext")
			{
				SoundManagerScript.PlaySound ("Btn1Sound");
				yield return new WaitForSeconds (1.5f);
				loadMainMenu ();
			}
		}
	}
	
	/// <summary>
	/// First updates the per-finger counters and positions, then raycasts each touch from the main
	/// camera and starts CheckIn for every hit. CounterForLoop runs before the increment so it
	/// compares against the previous frame's counts. Only finger ids below 4 are raycast, matching
	/// the four-slot arrays. The bookkeeping loop does its work only while at most four fingers are
	/// down.
	/// </summary>
	public void CheckTouch()
	{
		CounterForLoop ();
		for (int i = 0; i < Input.touchCount; i++)
		{
			if (Input.touchCount <= 4)
			{
				coordinate [Input.GetTouch (i).fingerId] = new Vector2(Input.GetTouch (i).position.x, Input.GetTouch (i).position.y);
				counter[Input.GetTouch (i).fingerId] += 1;
				// On a touch's first counted frame the start position is also recorded, so
				// movement is measured from there.
				if (counter [Input.GetTouch (i).fingerId] <= 1)
					coordinatePrev [Input.GetTouch (i).fingerId] = new Vector2 (Input.GetTouch (i).position.x, Input.GetTouch (i).position.y);
			}
		}
		
		foreach (Touch touch in Input.touches)
		{
			if (touch.fingerId < 4)
			{
				ray = Camera.main.ScreenPointToRay (touch.position);
				if (Physics.Raycast(ray, out rayCastHit))
					StartCoroutine (CheckIn (touch));
			}
		}
	}
	
	/// <summary>
	/// Restarts a finger's tap count in two cases. Either its counter has not risen since the last
	/// check, so that finger is no longer down, or it moved 35 pixels or more on either axis. A
	/// restart sets counter to 0, so CheckTouch raises it to 1 and the next hit is judged as a
	/// fresh tap. Example: a move from x 100 to 140 is a gap of 40, which restarts the count.
	/// </summary>
	public void CounterForLoop()
	{
		float coorXGap, coorYGap;
		for (int i = 0; i < 4; i++)
		{
			if (counter [i] > 0)
			{	
				if (counter [i] == counterPrev [i])
				{
					counter[i] = 0;
					counterPrev[i] = 0;
					coordinatePrev [i] = new Vector2(0, 0);
					coordinate [i] = new Vector2(0, 0);
				}
				
				else if(counter [i] != counterPrev [i])
				{
					coorXGap = Mathf.Abs(coordinate [i].x - coordinatePrev [i].x);
					coorYGap = Mathf.Abs(coordinate [i].y - coordinatePrev [i].y);
					if (coorXGap >= 35 || coorYGap >= 35)
					{
						counter[i] = 0;
						counterPrev[i] = 0;
						coordinatePrev [i] = new Vector2(0, 0);
						coordinate [i] = new Vector2(0, 0);
					}
					else
					{
						counterPrev[i] = counter[i];
						coordinatePrev[i] = coordinate [i];
					}
				}
			}
		}
	}

	
}
