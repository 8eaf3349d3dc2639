/*
 * Runs a touch-driven main menu and song-selection screen. Awake turns
 * PreserveVar.lastPlayedSongID into a carousel index and fills in the star, lock, high-score and
 * song-info displays. Start loads the saved options and then either plays the opening menu
 * animations or jumps straight to music selection, depending on PreserveVar.restart. Each frame,
 * Update raycasts a single touch and passes the hit to the CheckSelected coroutine, which acts on
 * the name of the hit object to open panels, scroll lists, swipe the song carousel, buy modes or
 * change difficulty. MusicCheck also runs every frame and switches or restarts the background
 * music based on sample positions.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class MenuScene : MonoBehaviour
{
    /// <summary>
    /// Unity calls this before Start, so the carousel and the song displays are in place before
    /// Start chooses which screen to show.
    /// </summary>
    public virtual void Awake()
    {
        // WaitForSeconds counts scaled time, so every coroutine wait in this class would never
        // finish if the previous scene left timeScale at 0.
        Time.timeScale = 1f;
        // CheckSelected ignores every touch unless clicked is exactly 1. Buttons that start a
        // transition raise it to 2, and the transition coroutines lower it again.
        clicked = 1;
        // Song IDs are 1-based and the carousel index is 0-based. For example, ID 3 gives
        // selectedBGNumber 2, and ID 0 is also treated as index 0. A negative ID leaves the field
        // at its default of 0.
        if (PreserveVar.lastPlayedSongID == 0)
        {
            selectedBGNumber = 0;
        }
        else if (PreserveVar.lastPlayedSongID > 0)
        {
            selectedBGNumber = PreserveVar.lastPlayedSongID - 1;
        }
        // This must come after selectedBGNumber is set, because SongBGPosition indexes songList
        // with it.
        SongBGPosition();
        LoadStarLevel();
        LoadLockStatus();
        // LoadHighscore is a coroutine because it waits for the rank badges to fade out before
        // showing the new one.
        StartCoroutine_Auto(LoadHighscore());
        LoadSongInfo();
    }

    public virtual void Start()
    {
        // The options are stored as 0/1 integers. Any other stored value leaves the ON/OFF text as
        // it was in the scene.
        optionBGA = PlayerPrefs.GetInt("Pref_OptionBGA");
        optionSFX = PlayerPrefs.GetInt("Pref_OptionSFX");
        if (optionSFX == 1) UI_Text_SFX_ONOFF.text = "ON";
        else if (optionSFX == 0) UI_Text_SFX_ONOFF.text = "OFF";
        if (optionBGA == 1) UI_Text_BGA_ONOFF.text = "ON";
        else if (optionBGA == 0) UI_Text_BGA_ONOFF.text = "OFF";
        // restart true means a fresh entry to the main menu. The clip assigned in the scene plays
        // as the intro, and MusicCheck later swaps it for the looping theme. Otherwise the menu is
        // skipped and music selection is shown at once.
        if (PreserveVar.restart)
        {
            audio.Play();
            PlayMainMenuAnimations();
        }
        else if (!PreserveVar.restart)
        {
            MainBGBottom.SetActive(false);
            OtherToMusicSelection();
        }
        // Only values 0 to 2 highlight a difficulty button. Any other value leaves all three
        // unblinking.
        if (PreserveVar.selectedDifficulty == 0) UI_Easy.animation.Play("DifficultySelectedBlink");
        else if (PreserveVar.selectedDifficulty == 1) UI_Hard.animation.Play("DifficultySelectedBlink");
        else if (PreserveVar.selectedDifficulty == 2) UI_Khaos.animation.Play("DifficultySelectedBlink");
    }

    public virtual void Update()
    {
        // On mobile the Escape key code also receives the system back button, so pressing back
        // quits from this screen.
        if (Input.GetKeyUp(KeyCode.Escape)) Application.Quit();
        // Touches are handled only when exactly one finger is down. Two or more fingers are
        // ignored completely.
        if (Input.touchCount > 0 && Input.touchCount < 2)
        {
            foreach (Touch touch in Input.touches)
            {
                // With exactly one touch, touches[0] and the loop variable are the same touch. The
                // raycast writes the shared rayCastHit field, which CheckSelected and
                // DifficultyCheck read before their first yield, so they see this frame's hit.
                ray = Camera.main.ScreenPointToRay(Input.touches[0].position);
                // A new CheckSelected coroutine starts on every frame the touch hits a collider,
                // not just once per tap. This is why most branches act only on the Ended phase.
                if (Physics.Raycast(ray, out rayCastHit)) StartCoroutine_Auto(CheckSelected(touch));
            }
        }
        // This runs every frame, touch or not, so music transitions never depend on input.
        MusicCheck();
    }

    public MenuScene()
    {
        // Starting true makes MusicCheck wait for the intro clip to end before it switches to the
        // looping theme.
        MusicBegan = true;
    }

    /// <summary>
    /// Acts on the name of the hit transform. Most buttons react only on TouchPhase.Ended. The
    /// record list and the song carousel also use the Began and Moved phases to track drags and
    /// swipes.
    /// </summary>
    public virtual IEnumerator CheckSelected(Touch touch)
    {
        worldSpaceHitPoint = rayCastHit.point;
        // This converts the hit into the hit object's local coordinates through its world-to-local
        // matrix. It is computed before the clicked check, so it updates even while touches are
        // blocked.
        localSpaceHitPoint = rayCastHit.transform.worldToLocalMatrix.MultiplyPoint(worldSpaceHitPoint);
        // While a transition holds clicked at 2 or higher, every touch is dropped here, including
        // drags on the record list.
        if (clicked != 1) yield break;
        string hitName = rayCastHit.transform.name;
        bool ended = touch.phase == TouchPhase.Ended;
        if (hitName == "UI_StartButton" && ended)
        {
            SoundManagerScript.PlaySound("StartSound");
            StartCoroutine_Auto(MainToMusicSelection());
        }
        else if (hitName == "UI_StoryBackBtn" && ended)
        {
            // The back button's collider is turned off during the transition so a second tap
            // cannot start it again. It is turned back on at the end of this branch.
            UI_StoryBack.collider.enabled = false;
            SoundManagerScript.PlaySound("Btn2Sound");
            LoadWhiteFadeIn();
            UI_StoryButton.animation["UI_StoryButtonFlyRight"].speed = 1f;
            // Starting the fly-in clip at 7 seconds skips its early part, so the story button
            // lands faster than on the first menu entry.
            UI_StoryButton.animation["UI_StoryButtonFlyRight"].time = 7f;
            UI_StoryButton.animation.Play("UI_StoryButtonFlyRight");
            StartCoroutine_Auto(AudioFadeOut());
            yield return new WaitForSeconds(1f);
            // The story panel is hidden only after a 1 second wait, while the white fade covers
            // the screen.
            UI_StoryMenu.SetActive(false);
            Vector3 storyPosition = UI_StoryMenu.transform.position;
            // Vector3 is a struct, so the position is copied, changed and assigned back. Editing
            // transform.position.z directly would not compile.
            storyPosition.z = 350;
            UI_StoryMenu.transform.position = storyPosition;
            audio.clip = MainThemeLooping;
            audio.loop = true;
            audio.Play();
            // Clearing MusicBegan stops MusicCheck from waiting for the intro clip again now that
            // the looping theme is playing.
            MusicBegan = false;
            MusicLooping = true;
            StartCoroutine_Auto(AudioFadeIn());
            StartCoroutine_Auto(LoadWhiteFadeOut());
            UI_StoryBack.collider.enabled = true;
        }
        else if (hitName == "UI_StoryButton" && ended)
        {
            // Raising clicked to 2 blocks all touches until MainToStory lowers it, partway through
            // that coroutine.
            clicked++;
            UI_StoryButton.collider.enabled = false;
            SoundManagerScript.PlaySound("ShuSound");
            StartCoroutine_Auto(MainToStory());
            yield return new WaitForSeconds(1f);
            UI_StoryButton.collider.enabled = true;
        }
        else if (hitName == "UI_RecordBackBtn" && ended)
        {
            // This closes both the record panel and the question panel behind one white fade. It
            // does not touch clicked.
            UI_RecordBack.collider.enabled = false;
            SoundManagerScript.PlaySound("Btn2Sound");
            UI_RecordButton.animation["UI_RecordButtonFlyRight"].speed = 1f;
            UI_RecordButton.animation["UI_RecordButtonFlyRight"].time = 7.5f;
            UI_RecordButton.animation.Play("UI_RecordButtonFlyRight");
            LoadWhiteFadeIn();
            yield return new WaitForSeconds(0.5f);
            UI_RecordMenu.SetActive(false);
            UI_QuestionMenu.SetActive(false);
            StartCoroutine_Auto(LoadWhiteFadeOut());
            UI_RecordBack.collider.enabled = true;
        }
        else if (hitName == "UI_QuestionButton" && ended)
        {
            // The record button's collider is the one switched off for one second here, while
            // MainToQuestion runs.
            clicked++;
            UI_RecordButton.collider.enabled = false;
            SoundManagerScript.PlaySound("Btn1Sound");
            StartCoroutine_Auto(MainToQuestion());
            yield return new WaitForSeconds(1f);
            UI_RecordButton.collider.enabled = true;
        }
        else if (hitName == "UI_RecordButton" && ended)
        {
            clicked++;
            UI_RecordButton.collider.enabled = false;
            SoundManagerScript.PlaySound("ShuSound");
            StartCoroutine_Auto(MainToRecord());
            yield return new WaitForSeconds(1f);
            UI_RecordButton.collider.enabled = true;
        }
        else if (hitName == "Menu_Record")
        {
            // Drag scrolling keeps the last touch y in y1. Each Moved or Stationary step moves the
            // list by three times the finger movement since the previous step.
            if (touch.phase == TouchPhase.Began) y1 = touch.position.y;
            else if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
            {
                dY = touch.position.y - y1;
                dY = dY * 3;
                y1 = touch.position.y;
                Vector3 recordPosition = recordSets.transform.position;
                // The scroll limit grows by 175 for every pair of songs beyond three pairs. For
                // example, 10 songs give (5 - 3) * 175 = 350, and 5 or 6 songs give 0.
                float maxY = (Mathf.Ceil(PreserveVar.howManySong / 2f) - 3) * 175;
                // This clamps to the limit instead of adding past it. A step that would end at or
                // below 0 snaps to 0, and one at or above maxY snaps to maxY. With fewer than five
                // songs, maxY is negative, so any upward step snaps to that negative value.
                if (!(recordPosition.y + dY > 0)) recordPosition.y = 0;
                else if (!(recordPosition.y + dY < maxY)) recordPosition.y = maxY;
                else recordPosition.y = recordPosition.y + dY;
                recordSets.transform.position = recordPosition;
            }
            else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                // The step taken when the touch ends or is cancelled is not multiplied by 3,
                // unlike the Moved and Stationary steps.
                dY = touch.position.y - y1;
                y1 = touch.position.y;
                Vector3 recordPosition = recordSets.transform.position;
                float maxY = (Mathf.Ceil(PreserveVar.howManySong / 2f) - 3) * 175;
                if (!(recordPosition.y + dY > 0)) recordPosition.y = 0;
                else if (!(recordPosition.y + dY < maxY)) recordPosition.y = maxY;
                else recordPosition.y = recordPosition.y + dY;
                recordSets.transform.position = recordPosition;
            }
        }
        else if (hitName == "UI_Text_PLAY" && ended)
        {
            // clicked is raised with no matching decrement because the scene is replaced. The 0.5
            // second wait lets the play sound start first.
            clicked++;
            PreserveVar.loadingScene = 0;
            PausedMenuScript.Check();
            SoundManagerScript.PlaySound("GamePlaySound");
            yield return new WaitForSeconds(0.5f);
            Application.LoadLevel("LoadingBlank");
        }
        else if (hitName == "UI_MenuButton" && ended)
        {
            SoundManagerScript.PlaySound("Btn2Sound");
            UI_SubMenu.SetActive(true);
            UI_SongUnlockMenu.SetActive(false);
            UI_SongSelectedMenu.SetActive(false);
            PausedMenuScript.Check();
        }
        else if (hitName == "UI_Text_BACK" && ended)
        {
            SoundManagerScript.PlaySound("Btn3Sound");
            PausedMenuScript.Check();
            // Re-reading the saved options throws away any toggles made since the last SAVE, both
            // in the fields and in the ON/OFF text.
            optionSFX = PlayerPrefs.GetInt("Pref_OptionSFX");
            optionBGA = PlayerPrefs.GetInt("Pref_OptionBGA");
            if (optionSFX == 1) UI_Text_SFX_ONOFF.text = "ON";
            else if (optionSFX == 0) UI_Text_SFX_ONOFF.text = "OFF";
            if (optionBGA == 1) UI_Text_BGA_ONOFF.text = "ON";
            else if (optionBGA == 0) UI_Text_BGA_ONOFF.text = "OFF";
        }
        else if (hitName == "UI_Text_BUY" && ended)
        {
            PausedMenuScript.Check();
            // ableToBuy was set by the last CheckSongStatus call for the current song and
            // difficulty.
            if (ableToBuy)
            {
                SoundManagerScript.PlaySound("DiamondSound");
                Purchased();
            }
            else
            {
                SoundManagerScript.PlaySound("Btn3Sound");
                NotPurchased();
            }
        }
        else if (hitName == "UI_Text_SFX_ONOFF" && ended)
        {
            SoundManagerScript.PlaySound("ToggleSound");
            // The toggles change only the in-memory value and its label. Nothing is written until
            // UI_Text_SAVE is tapped.
            if (optionSFX == 1)
            {
                UI_Text_SFX_ONOFF.text = "OFF";
                optionSFX = 0;
            }
            else if (optionSFX == 0)
            {
                UI_Text_SFX_ONOFF.text = "ON";
                optionSFX = 1;
            }
        }
        else if (hitName == "UI_Text_BGA_ONOFF" && ended)
        {
            SoundManagerScript.PlaySound("ToggleSound");
            if (optionBGA == 1)
            {
                UI_Text_BGA_ONOFF.text = "OFF";
                optionBGA = 0;
            }
            else if (optionBGA == 0)
            {
                UI_Text_BGA_ONOFF.text = "ON";
                optionBGA = 1;
            }
        }
        else if (hitName == "UI_Text_SAVE" && ended)
        {
            SoundManagerScript.PlaySound("Btn4Sound");
            PausedMenuScript.Check();
            PlayerPrefs.SetInt("Pref_OptionSFX", optionSFX);
            PlayerPrefs.SetInt("Pref_OptionBGA", optionBGA);
        }
        else if (hitName.Contains("UI_BGSong"))
        {
            // Song objects are named with the number as the third part. For example, "UI_BGSong_4"
            // splits into "UI", "BGSong" and "4", giving song 4 and index 3. A name without a
            // numeric third part makes the index or int.Parse throw, which ends this coroutine.
            string[] nameParts = hitName.Split(new char[] {'_'});
            int songNumber = int.Parse(nameParts[2]);
            PreserveVar.lastPlayedSongID = songNumber;
            // Both values are set on every phase, before any swipe changes the ID. The slide
            // coroutines therefore use selectedBGNumber as the outgoing song.
            selectedBGNumber = songNumber - 1;
            if (touch.phase == TouchPhase.Began)
            {
                beganX = rayCastHit.point.x;
                // goThru arms the Ended branch. A release over a song whose touch did not begin on
                // a song is ignored.
                goThru = true;
            }
            else if (ended && goThru)
            {
                goThru = false;
                endedX = rayCastHit.point.x;
                float dX = beganX - endedX;
                float absDX = Mathf.Abs(dX);
                // This counts as a tap when the hit point moved at most 10 units in x and ended
                // inside x -300..300 and y -140..200. A short release outside that area matches
                // neither branch and does nothing.
                if (!(absDX > 10) && !(Mathf.Abs(rayCastHit.point.x) > 300) &&
                    !(rayCastHit.point.y > 200) && !(rayCastHit.point.y < -140))
                {
                    // If column 12 of the song's row parses to 0, the tap stops here without sound
                    // or menu.
                    if (int.Parse(PreserveVar.song[PreserveVar.lastPlayedSongID, 12]) == 0) yield break;
                    SoundManagerScript.PlaySound("MusicSelectedSound");
                    CheckSongStatus();
                    PausedMenuScript.Check();
                }
                else if (absDX > 10)
                {
                    // All carousel colliders are turned off. The slide coroutine turns on only the
                    // new centre song's collider, and only after its animation ends.
                    for (int i = 0; i < PreserveVar.howManySong; i++) songList[i].collider.enabled = false;
                    // dX is the start x minus the end x, so a positive value means the finger
                    // moved toward negative x. Positive steps to the next song and negative to the
                    // previous one, wrapping at the ends. For example, with 8 songs, ID 8 goes to
                    // 1 and ID 1 goes back to 8.
                    if (dX > 0)
                    {
                        if (PreserveVar.lastPlayedSongID == PreserveVar.howManySong) PreserveVar.lastPlayedSongID = 1;
                        else PreserveVar.lastPlayedSongID++;
                        StartCoroutine_Auto(SongBGSlideLeft());
                    }
                    else if (dX < 0)
                    {
                        if (PreserveVar.lastPlayedSongID == 1) PreserveVar.lastPlayedSongID = PreserveVar.howManySong;
                        else PreserveVar.lastPlayedSongID--;
                        StartCoroutine_Auto(SongBGSlideRight());
                    }
                    // These run after the ID has changed, so the displays and the preview music
                    // follow the new song.
                    StartCoroutine_Auto(LoadHighscore());
                    LoadStarLevel();
                    LoadLockStatus();
                    LoadSongInfo();
                    StartCoroutine_Auto(ChangeBGM());
                }
            }
        }
        else if ((hitName == "UI_Easy" || hitName == "UI_Hard" || hitName == "UI_Khaos") && ended)
        {
            // DifficultyCheck reads rayCastHit again, which still holds this frame's hit because
            // there has been no yield yet in this branch.
            SoundManagerScript.PlaySound("Btn1Sound");
            DifficultyCheck();
            LoadStarLevel();
            LoadLockStatus();
            StartCoroutine_Auto(LoadHighscore());
        }
        else if (hitName == "UI_BackButton" && ended)
        {
            clicked++;
            SoundManagerScript.PlaySound("Btn2Sound");
            yield return new WaitForSeconds(0.5f);
            // Setting restart makes the reloaded menu scene take the intro path in Start and
            // MusicCheck.
            PreserveVar.restart = true;
            Application.LoadLevel("MainMenu");
        }
    }

    public virtual void DifficultyCheck()
    {
        // The chosen button plays the selected blink and the other two play the second blink clip.
        // The difficulty index is 0 for easy, 1 for hard and 2 for khaos.
        if (rayCastHit.transform.name == "UI_Easy")
        {
            UI_Easy.animation.Play("DifficultySelectedBlink");
            UI_Hard.animation.Play("DifficultySelectedBlink2");
            UI_Khaos.animation.Play("DifficultySelectedBlink2");
            PreserveVar.selectedDifficulty = 0;
        }
        else if (rayCastHit.transform.name == "UI_Hard")
        {
            UI_Hard.animation.Play("DifficultySelectedBlink");
            UI_Easy.animation.Play("DifficultySelectedBlink2");
            UI_Khaos.animation.Play("DifficultySelectedBlink2");
            PreserveVar.selectedDifficulty = 1;
        }
        else if (rayCastHit.transform.name == "UI_Khaos")
        {
            UI_Khaos.animation.Play("DifficultySelectedBlink");
            UI_Easy.animation.Play("DifficultySelectedBlink2");
            UI_Hard.animation.Play("DifficultySelectedBlink2");
            PreserveVar.selectedDifficulty = 2;
        }
    }

    /// <summary>
    /// Switches or restarts the background music by comparing sample positions, not seconds. While
    /// restart is true it first waits out the intro clip. Once music selection is shown, it
    /// restarts the song preview whenever the preview passes its end time.
    /// </summary>
    public virtual void MusicCheck()
    {
        if (PreserveVar.restart)
        {
            if (MusicBegan)
            {
                // frequency times length is the clip's total sample count. For example, a 10
                // second clip at 44100 Hz ends at 441000 samples, and when timeSamples reaches it
                // the looping theme takes over.
                if (!(audio.timeSamples <
                      audio.clip.frequency * audio.clip.length))
                {
                    audio.clip = MainThemeLooping;
                    audio.loop = true;
                    audio.Play();
                    MusicBegan = false;
                    MusicLooping = true;
                }
            }
            else if (MusicSelection && audio.timeSamples >=
                     int.Parse(PreserveVar.song[PreserveVar.lastPlayedSongID, 10]) *
                     audio.clip.frequency && !StopBGM)
            {
                StopBGM = true;
                StartCoroutine_Auto(ChangeBGM());
            }
        }
        else if (!PreserveVar.restart && audio.timeSamples >=
                 int.Parse(PreserveVar.song[PreserveVar.lastPlayedSongID, 10]) *
                 audio.clip.frequency && !StopBGM)
        {
            StopBGM = true;
            StartCoroutine_Auto(ChangeBGM());
        }
    }

    public virtual void PlayMainMenuAnimations()
    {
        UI_Fade.animation.Play("UI_BlackFadeIn");
        // Speed 0.25 plays the bottom background's intro clip at a quarter of normal speed.
        // PlayQueued then starts the loop clip once the intro clip finishes.
        MainBGBottom.animation["MainBGBottomStart"].speed = 0.25f;
        MainBGBottom.animation.Play("MainBGBottomStart");
        MainBGBottom.animation.PlayQueued("MainBGBottomLoop");
        UI_GameTitle.animation.Play("UI_GameTitle");
        UI_King.animation.Play("UI_KingFlyDown");
        UI_King.animation.PlayQueued("UI_King");
        UI_StoryButton.animation["UI_StoryButtonFlyRight"].speed = 1f;
        UI_StoryButton.animation.Play("UI_StoryButtonFlyRight");
        UI_RecordButton.animation["UI_RecordButtonFlyRight"].speed = 1f;
        UI_RecordButton.animation.Play("UI_RecordButtonFlyRight");
        UI_MenuButton.animation["UI_MenuButtonFlyDown"].speed = 1f;
        UI_MenuButton.animation.Play("UI_MenuButtonFlyDown");
        UI_StartButton.animation.Play("UI_StartButtonBegin");
        UI_StartButton.animation.PlayQueued("UI_StartButtonLoop");
    }

    /// <summary>
    /// Lowers the volume by 0.1 ten times, 0.1 seconds apart, so the fade takes about one second.
    /// AudioSource volume stays within 0 to 1, so steps past the limit have no effect.
    /// </summary>
    public virtual IEnumerator AudioFadeOut()
    {
        int i = 0;
        while (i < 10)
        {
            gameObject.audio.volume = audio.volume - 0.1f;
            yield return new WaitForSeconds(0.1f);
            i++;
        }
    }

    public virtual IEnumerator AudioFadeIn()
    {
        int i = 0;
        while (i < 10)
        {
            // Mirrors AudioFadeOut, raising the volume by 0.1 ten times over about one second.
            gameObject.audio.volume = audio.volume + 0.1f;
            yield return new WaitForSeconds(0.1f);
            i++;
        }
    }

    /// <summary>
    /// Fades out over about 0.5 seconds, then switches to the preview clip for the current song.
    /// The clip comes from SongsBGM at ID minus one, is set not to loop, and is seeked to the start
    /// time in column 9. For example, "30" at 44100 Hz means 1,323,000 samples. It then fades back
    /// in and clears StopBGM so MusicCheck can trigger the next restart.
    /// </summary>
    public virtual IEnumerator ChangeBGM()
    {
        int i = 0;
        while (i < 10)
        {
            gameObject.audio.volume = audio.volume - 0.1f;
            yield return new WaitForSeconds(0.05f);
            i++;
        }
        audio.clip = SongsBGM[PreserveVar.lastPlayedSongID - 1];
        audio.loop = false;
        // timeSamples is set before Play so playback starts at the preview point. It refers to the
        // newly assigned clip, which is why the clip is assigned first.
        audio.timeSamples =
            int.Parse(PreserveVar.song[PreserveVar.lastPlayedSongID, 9]) *
            audio.clip.frequency;
        audio.Play();
        int j = 0;
        while (j < 10)
        {
            gameObject.audio.volume = audio.volume + 0.1f;
            yield return new WaitForSeconds(0.05f);
            j++;
        }
        StopBGM = false;
    }

    /// <summary>
    /// Opens the story panel. It plays the button's selected clip from the start and waits for that
    /// clip plus 0.5 seconds. Then it starts the story music and animation and lowers clicked back
    /// to 1, so touches such as the story back button work during the story.
    /// </summary>
    public virtual IEnumerator MainToStory()
    {
        UI_StoryMenu.SetActive(true);
        UI_StoryButton.animation["UI_StoryButtonSelected"].speed = 1f;
        UI_StoryButton.animation["UI_StoryButtonSelected"].time = 0f;
        UI_StoryButton.animation.Play("UI_StoryButtonSelected");
        yield return new WaitForSeconds(UI_StoryButton.animation["UI_StoryButtonSelected"].clip.length + 0.5f);
        audio.clip = StoryBGM;
        audio.loop = false;
        audio.Play();
        clicked--;
        UI_StoryMenu.animation["Story"].speed = 1f;
        UI_StoryMenu.animation["Story"].time = 0f;
        UI_StoryMenu.animation.Play("Story");
        MusicBegan = false;
        // This waits until 1 second before the story animation ends. The return sequence that
        // follows matches the UI_StoryBackBtn branch in CheckSelected.
        yield return new WaitForSeconds(UI_StoryMenu.animation["Story"].clip.length - 1);
        LoadWhiteFadeIn();
        UI_StoryButton.animation["UI_StoryButtonFlyRight"].speed = 1f;
        UI_StoryButton.animation["UI_StoryButtonFlyRight"].time = 7f;
        UI_StoryButton.animation.Play("UI_StoryButtonFlyRight");
        yield return new WaitForSeconds(0.5f);
        StartCoroutine_Auto(AudioFadeOut());
        UI_StoryMenu.SetActive(false);
        Vector3 storyPosition = UI_StoryMenu.transform.position;
        storyPosition.z = 350;
        UI_StoryMenu.transform.position = storyPosition;
        audio.clip = MainThemeLooping;
        audio.loop = true;
        audio.Play();
        MusicBegan = false;
        MusicLooping = true;
        StartCoroutine_Auto(AudioFadeIn());
        StartCoroutine_Auto(LoadWhiteFadeOut());
        UI_StoryBack.collider.enabled = true;
    }

    /// <summary>
    /// The question panel is turned on 0.5 seconds into the white fade, while the screen is
    /// covered. clicked is restored before the panel appears.
    /// </summary>
    public virtual IEnumerator MainToQuestion()
    {
        LoadWhiteFadeIn();
        yield return new WaitForSeconds(0.5f);
        clicked--;
        UI_QuestionMenu.SetActive(true);
        StartCoroutine_Auto(LoadWhiteFadeOut());
    }

    /// <summary>
    /// Waits for the record button's selected clip plus 0.5 seconds, then another 0.5 seconds into
    /// the white fade before showing the record panel and lowering clicked.
    /// </summary>
    public virtual IEnumerator MainToRecord()
    {
        UI_RecordButton.animation["UI_RecordButtonSelected"].speed = 1f;
        UI_RecordButton.animation["UI_RecordButtonSelected"].time = 0f;
        UI_RecordButton.animation.Play("UI_RecordButtonSelected");
        yield return new WaitForSeconds(UI_RecordButton.animation["UI_RecordButtonSelected"].clip.length + 0.5f);
        LoadWhiteFadeIn();
        yield return new WaitForSeconds(0.5f);
        clicked--;
        UI_RecordMenu.SetActive(true);
        StartCoroutine_Auto(LoadWhiteFadeOut());
    }

    /// <summary>
    /// Leaves the main menu for music selection. The two fly-right clips play backward from their
    /// end, and the song preview starts right away through ChangeBGM. After two 0.15 second steps,
    /// it moves the menu pieces away and shows the selection screen. Finally it sets
    /// MusicSelection, which turns on the preview restart branch in MusicCheck.
    /// </summary>
    public virtual IEnumerator MainToMusicSelection()
    {
        UI_RecordButton.animation["UI_RecordButtonFlyRight"].speed = -1f;
        UI_RecordButton.animation["UI_RecordButtonFlyRight"].time =
            UI_RecordButton.animation["UI_RecordButtonFlyRight"].length;
        UI_RecordButton.animation.Play("UI_RecordButtonFlyRight");
        UI_StoryButton.animation["UI_StoryButtonFlyRight"].speed = -1f;
        UI_StoryButton.animation["UI_StoryButtonFlyRight"].time =
            UI_StoryButton.animation["UI_StoryButtonFlyRight"].length;
        UI_StoryButton.animation.Play("UI_StoryButtonFlyRight");
        LoadWhiteFadeIn();
        MusicBegan = false;
        MusicLooping = true;
        StartCoroutine_Auto(ChangeBGM());
        yield return new WaitForSeconds(0.15f);
        UI_King.animation.Play("UI_OutOfScreen");
        UI_StartButton.animation.Play("UI_OutOfScreen");
        MainBGBottom.animation.Play("UI_OutOfScreen");
        UI_BackButton.animation.Play("UI_BackButtonInPos");
        // This moves the title clip's state to its end and puts the title at y 0, matching the
        // layout OtherToMusicSelection builds directly.
        UI_GameTitle.animation["UI_GameTitle"].time = UI_GameTitle.animation["UI_GameTitle"].length;
        Vector3 titlePosition = UI_GameTitle.transform.position;
        titlePosition.y = 0;
        UI_GameTitle.transform.position = titlePosition;
        UI_MusicSelection.SetActive(true);
        yield return new WaitForSeconds(0.15f);
        StartCoroutine_Auto(LoadWhiteFadeOut());
        UI_TextHighScore.gameObject.SetActive(true);
        MusicSelection = true;
        // Clearing restart means a later visit to this scene takes the direct path in Start,
        // unless UI_BackButton sets restart again.
        PreserveVar.restart = false;
    }

    /// <summary>
    /// Builds the music-selection layout with no menu transition. Each clip's time is set to its
    /// length before Play, so the back and menu buttons appear in their final positions. The title
    /// is placed and scaled to 1.2 in code.
    /// </summary>
    public virtual void OtherToMusicSelection()
    {
        UI_Fade.animation.Play("UI_BlackFadeIn");
        StartCoroutine_Auto(ChangeBGM());
        UI_BackButton.animation["UI_BackButtonInPos"].time = UI_BackButton.animation["UI_BackButtonInPos"].length;
        UI_BackButton.animation.Play("UI_BackButtonInPos");
        UI_MenuButton.animation["UI_MenuButtonFlyDown"].time = UI_MenuButton.animation["UI_MenuButtonFlyDown"].length;
        UI_MenuButton.animation.Play("UI_MenuButtonFlyDown");
        UI_GameTitle.transform.Find("UI_GameTitle1").gameObject.SetActive(false);
        Vector3 titlePosition = UI_GameTitle.transform.position;
        titlePosition.y = 0;
        UI_GameTitle.transform.position = titlePosition;
        Vector3 titleScale = UI_GameTitle.transform.localScale;
        titleScale.x = 1.2f;
        titleScale.y = 1.2f;
        UI_GameTitle.transform.localScale = titleScale;
        UI_MusicSelection.SetActive(true);
        UI_TextHighScore.gameObject.SetActive(true);
    }

    public virtual void LoadWhiteFadeIn()
    {
        // The overlay's collider is turned on here and stays on until LoadWhiteFadeOut finishes
        // the reverse playback.
        UI_Fade.collider.enabled = true;
        UI_Fade.animation["UI_WhiteFadeIn"].speed = 1f;
        UI_Fade.animation["UI_WhiteFadeIn"].time = 0f;
        UI_Fade.animation.Play("UI_WhiteFadeIn");
    }

    public virtual IEnumerator LoadWhiteFadeOut()
    {
        // This plays the same white clip backward from its end rather than using a separate
        // fade-out clip.
        UI_Fade.animation["UI_WhiteFadeIn"].speed = -1f;
        UI_Fade.animation["UI_WhiteFadeIn"].time = UI_Fade.animation["UI_WhiteFadeIn"].length;
        UI_Fade.animation.Play("UI_WhiteFadeIn");
        // The wait uses the clip length, which at speed -1 matches the time the reverse playback
        // takes.
        yield return new WaitForSeconds(UI_Fade.animation["UI_WhiteFadeIn"].length);
        UI_Fade.collider.enabled = false;
    }

    public virtual void BackToMain()
    {
        // Loads the menu scene without changing PreserveVar.restart.
        Application.LoadLevel("MainMenu");
    }

    /// <summary>
    /// Handles a swipe to the next song, with selectedBGNumber as the outgoing song n. Four songs
    /// each play their next SongSelect clip forward: n plays 3, n-1 plays 4, n+2 plays 1 and n+1
    /// plays 2, with indexes wrapping around songList. n+1 becomes the new centre, and its collider
    /// is the only one re-enabled.
    /// </summary>
    public virtual IEnumerator SongBGSlideLeft()
    {
        GearRotateLeft();
        songList[selectedBGNumber].animation["SongSelect_3"].speed = 1f;
        songList[selectedBGNumber].animation["SongSelect_3"].time = 0f;
        songList[selectedBGNumber].animation.Play("SongSelect_3");
        if (selectedBGNumber - 1 >= 0)
        {
            songList[selectedBGNumber - 1].animation["SongSelect_4"].speed = 1f;
            songList[selectedBGNumber - 1].animation["SongSelect_4"].time = 0f;
            songList[selectedBGNumber - 1].animation.Play("SongSelect_4");
        }
        else
        {
            songList[songList.Length - 1].animation["SongSelect_4"].speed = 1f;
            songList[songList.Length - 1].animation["SongSelect_4"].time = 0f;
            songList[songList.Length - 1].animation.Play("SongSelect_4");
        }
        // Wrap cases for n+2. For example, with 6 songs, n=4 uses song 0 and n=5 uses song 1.
        if (selectedBGNumber == songList.Length - 2)
        {
            songList[0].animation["SongSelect_1"].speed = 1f;
            songList[0].animation["SongSelect_1"].time = 0f;
            songList[0].animation.Play("SongSelect_1");
        }
        else if (selectedBGNumber == songList.Length - 1)
        {
            songList[1].animation["SongSelect_1"].speed = 1f;
            songList[1].animation["SongSelect_1"].time = 0f;
            songList[1].animation.Play("SongSelect_1");
        }
        else if (selectedBGNumber < songList.Length - 1)
        {
            songList[selectedBGNumber + 2].animation["SongSelect_1"].speed = 1f;
            songList[selectedBGNumber + 2].animation["SongSelect_1"].time = 0f;
            songList[selectedBGNumber + 2].animation.Play("SongSelect_1");
        }
        if (selectedBGNumber == songList.Length - 1)
        {
            songList[0].animation["SongSelect_2"].speed = 1f;
            songList[0].animation["SongSelect_2"].time = 0f;
            songList[0].animation.Play("SongSelect_2");
            // The new centre's collider waits for the outgoing song's clip, so the next swipe
            // cannot start mid-slide. selectedBGNumber is not changed here; the next touch on a
            // song sets it from that song's name.
            yield return new WaitForSeconds(songList[selectedBGNumber].animation["SongSelect_3"].length);
            songList[0].collider.enabled = true;
        }
        else if (selectedBGNumber < songList.Length - 1)
        {
            songList[selectedBGNumber + 1].animation["SongSelect_2"].speed = 1f;
            songList[selectedBGNumber + 1].animation["SongSelect_2"].time = 0f;
            songList[selectedBGNumber + 1].animation.Play("SongSelect_2");
            yield return new WaitForSeconds(songList[selectedBGNumber].animation["SongSelect_3"].length);
            songList[selectedBGNumber + 1].collider.enabled = true;
        }
    }

    /// <summary>
    /// Handles a swipe to the previous song, the reverse of SongBGSlideLeft. Each clip plays
    /// backward from its end. n plays 2, n+1 plays 1, n-2 plays 4 and n-1 plays 3, with wrapping.
    /// The clip lengths are read from the hit object, before the first yield. For example, with 6
    /// songs and n=0, songs 0, 1, 4 and 5 move, and song 5 becomes the centre.
    /// </summary>
    public virtual IEnumerator SongBGSlideRight()
    {
        GearRotateRight();
        Transform selectedBG = rayCastHit.transform;
        songList[selectedBGNumber].animation["SongSelect_2"].speed = -1f;
        songList[selectedBGNumber].animation["SongSelect_2"].time = selectedBG.animation["SongSelect_2"].length;
        songList[selectedBGNumber].animation.Play("SongSelect_2");
        if (selectedBGNumber == songList.Length - 1)
        {
            songList[0].animation["SongSelect_1"].speed = -1f;
            songList[0].animation["SongSelect_1"].time = selectedBG.animation["SongSelect_1"].length;
            songList[0].animation.Play("SongSelect_1");
        }
        else if (selectedBGNumber < songList.Length - 1)
        {
            songList[selectedBGNumber + 1].animation["SongSelect_1"].speed = -1f;
            songList[selectedBGNumber + 1].animation["SongSelect_1"].time = selectedBG.animation["SongSelect_1"].length;
            songList[selectedBGNumber + 1].animation.Play("SongSelect_1");
        }
        // n-2 wraps by its offset: -2 maps to the second-to-last song and -1 maps to the last
        // song.
        if (selectedBGNumber - 2 >= 0)
        {
            songList[selectedBGNumber - 2].animation["SongSelect_4"].speed = -1f;
            songList[selectedBGNumber - 2].animation["SongSelect_4"].time = selectedBG.animation["SongSelect_4"].length;
            songList[selectedBGNumber - 2].animation.Play("SongSelect_4");
        }
        else if (selectedBGNumber - 2 == -2)
        {
            songList[songList.Length - 2].animation["SongSelect_4"].speed = -1f;
            songList[songList.Length - 2].animation["SongSelect_4"].time = selectedBG.animation["SongSelect_4"].length;
            songList[songList.Length - 2].animation.Play("SongSelect_4");
        }
        else if (selectedBGNumber - 2 == -1)
        {
            songList[songList.Length - 1].animation["SongSelect_4"].speed = -1f;
            songList[songList.Length - 1].animation["SongSelect_4"].time = selectedBG.animation["SongSelect_4"].length;
            songList[songList.Length - 1].animation.Play("SongSelect_4");
        }
        if (selectedBGNumber - 1 >= 0)
        {
            songList[selectedBGNumber - 1].animation["SongSelect_3"].speed = -1f;
            songList[selectedBGNumber - 1].animation["SongSelect_3"].time = selectedBG.animation["SongSelect_3"].length;
            songList[selectedBGNumber - 1].animation.Play("SongSelect_3");
            yield return new WaitForSeconds(songList[selectedBGNumber].animation["SongSelect_2"].length);
            songList[selectedBGNumber - 1].collider.enabled = true;
        }
        else
        {
            songList[songList.Length - 1].animation["SongSelect_3"].speed = -1f;
            songList[songList.Length - 1].animation["SongSelect_3"].time = selectedBG.animation["SongSelect_3"].length;
            songList[songList.Length - 1].animation.Play("SongSelect_3");
            yield return new WaitForSeconds(songList[selectedBGNumber].animation["SongSelect_2"].length);
            songList[songList.Length - 1].collider.enabled = true;
        }
    }

    public virtual void ConvertToInt(string stringContainingNumber)
    {
        // For example, "UI_BGSong_7" gives 7 and sets the index to 6. A string with a non-numeric
        // remainder makes int.Parse throw.
        selectedBGNumber = int.Parse(stringContainingNumber.Replace("UI_BGSong_", string.Empty)) - 1;
    }

    /// <summary>
    /// Plays one rotate clip on each of the five gears, with the clip numbers in reverse order of
    /// the gear numbers, from the start at normal speed.
    /// </summary>
    public virtual void GearRotateRight()
    {
        SoundManagerScript.PlaySound("GearSound");
        UI_Gear01.animation["GearRotate5"].speed = 1f;
        UI_Gear01.animation["GearRotate5"].time = 0f;
        UI_Gear01.animation.Play("GearRotate5");
        UI_Gear02.animation["GearRotate4"].speed = 1f;
        UI_Gear02.animation["GearRotate4"].time = 0f;
        UI_Gear02.animation.Play("GearRotate4");
        UI_Gear03.animation["GearRotate3"].speed = 1f;
        UI_Gear03.animation["GearRotate3"].time = 0f;
        UI_Gear03.animation.Play("GearRotate3");
        UI_Gear04.animation["GearRotate2"].speed = 1f;
        UI_Gear04.animation["GearRotate2"].time = 0f;
        UI_Gear04.animation.Play("GearRotate2");
        UI_Gear05.animation["GearRotate1"].speed = 1f;
        UI_Gear05.animation["GearRotate1"].time = 0f;
        UI_Gear05.animation.Play("GearRotate1");
    }

    /// <summary>
    /// The same five clips as GearRotateRight, but played backward from their end, so the gears
    /// turn the other way.
    /// </summary>
    public virtual void GearRotateLeft()
    {
        SoundManagerScript.PlaySound("GearSound");
        UI_Gear01.animation["GearRotate5"].speed = -1f;
        UI_Gear01.animation["GearRotate5"].time = UI_Gear01.animation["GearRotate5"].length;
        UI_Gear01.animation.Play("GearRotate5");
        UI_Gear02.animation["GearRotate4"].speed = -1f;
        UI_Gear02.animation["GearRotate4"].time = UI_Gear02.animation["GearRotate4"].length;
        UI_Gear02.animation.Play("GearRotate4");
        UI_Gear03.animation["GearRotate3"].speed = -1f;
        UI_Gear03.animation["GearRotate3"].time = UI_Gear03.animation["GearRotate3"].length;
        UI_Gear03.animation.Play("GearRotate3");
        UI_Gear04.animation["GearRotate2"].speed = -1f;
        UI_Gear04.animation["GearRotate2"].time = UI_Gear04.animation["GearRotate2"].length;
        UI_Gear04.animation.Play("GearRotate2");
        UI_Gear05.animation["GearRotate1"].speed = -1f;
        UI_Gear05.animation["GearRotate1"].time = UI_Gear05.animation["GearRotate1"].length;
        UI_Gear05.animation.Play("GearRotate1");
    }

    /// <summary>
    /// Snaps the carousel around song n without animating. Each clip's time is set to its length
    /// and then played, so each song shows its final pose at once. n shows clip 2, n+1 clip 1, n-1
    /// clip 3 and n-2 clip 4, with wrapping. For example, with 6 songs and n=0, songs 0, 1, 5 and 4
    /// are used. Only the centre's collider is enabled.
    /// </summary>
    public virtual void SongBGPosition()
    {
        songList[selectedBGNumber].collider.enabled = true;
        songList[selectedBGNumber].animation["SongSelect_2"].speed = 1f;
        songList[selectedBGNumber].animation["SongSelect_2"].time =
            songList[selectedBGNumber].animation["SongSelect_2"].length;
        songList[selectedBGNumber].animation.Play("SongSelect_2");
        if (selectedBGNumber < songList.Length - 1)
        {
            songList[selectedBGNumber + 1].animation["SongSelect_1"].speed = 1f;
            songList[selectedBGNumber + 1].animation["SongSelect_1"].time =
                songList[selectedBGNumber + 1].animation["SongSelect_1"].length;
            songList[selectedBGNumber + 1].animation.Play("SongSelect_1");
        }
        else if (selectedBGNumber == songList.Length - 1)
        {
            songList[0].animation["SongSelect_1"].speed = 1f;
            songList[0].animation["SongSelect_1"].time = songList[0].animation["SongSelect_1"].length;
            songList[0].animation.Play("SongSelect_1");
        }
        if (selectedBGNumber == 0)
        {
            songList[songList.Length - 1].animation["SongSelect_3"].speed = 1f;
            songList[songList.Length - 1].animation["SongSelect_3"].time =
                songList[songList.Length - 1].animation["SongSelect_3"].length;
            songList[songList.Length - 1].animation.Play("SongSelect_3");
        }
        else if (selectedBGNumber > 0)
        {
            songList[selectedBGNumber - 1].animation["SongSelect_3"].speed = 1f;
            songList[selectedBGNumber - 1].animation["SongSelect_3"].time =
                songList[selectedBGNumber - 1].animation["SongSelect_3"].length;
            songList[selectedBGNumber - 1].animation.Play("SongSelect_3");
        }
        if (selectedBGNumber == 0)
        {
            songList[songList.Length - 2].animation["SongSelect_4"].speed = 1f;
            songList[songList.Length - 2].animation["SongSelect_4"].time =
                songList[songList.Length - 2].animation["SongSelect_4"].length;
            songList[songList.Length - 2].animation.Play("SongSelect_4");
        }
        else if (selectedBGNumber == 1)
        {
            songList[songList.Length - 1].animation["SongSelect_4"].speed = 1f;
            songList[songList.Length - 1].animation["SongSelect_4"].time =
                songList[songList.Length - 1].animation["SongSelect_4"].length;
            songList[songList.Length - 1].animation.Play("SongSelect_4");
        }
        else if (selectedBGNumber > 1)
        {
            songList[selectedBGNumber - 2].animation["SongSelect_4"].speed = 1f;
            songList[selectedBGNumber - 2].animation["SongSelect_4"].time =
                songList[selectedBGNumber - 2].animation["SongSelect_4"].length;
            songList[selectedBGNumber - 2].animation.Play("SongSelect_4");
        }
    }

    public virtual void CheckSongStatus()
    {
        // The lock key combines ID and difficulty. For example, ID 3 on hard reads
        // "Pref_Song3_Hard". A difficulty outside 0 to 2 leaves DIF2 null, which concatenates as
        // empty, giving "Pref_Song3".
        int ID = PreserveVar.lastPlayedSongID;
        int DIF = PreserveVar.selectedDifficulty;
        string DIF2 = null;
        if (DIF == 0) DIF2 = "_Easy";
        else if (DIF == 1) DIF2 = "_Hard";
        else if (DIF == 2) DIF2 = "_Khaos";
        // A stored 1 opens the selected-song menu and a stored 0 opens the unlock menu. Any other
        // value changes no menu and leaves requireDiamond and ableToBuy as they were.
        if (PlayerPrefs.GetInt("Pref_Song" + ID + DIF2) == 1)
        {
            UI_SongSelectedMenu.SetActive(true);
            UI_SongUnlockMenu.SetActive(false);
            UI_SubMenu.SetActive(false);
        }
        else if (PlayerPrefs.GetInt("Pref_Song" + ID + DIF2) == 0)
        {
            UI_SongSelectedMenu.SetActive(false);
            UI_SongUnlockMenu.SetActive(true);
            UI_SubMenu.SetActive(false);
            if (DIF == 0)
            {
                // The price is a base of 5, 15 or 30 times the number of earlier unlocks at that
                // difficulty. The first unlock therefore costs 0 while the count is 0. For
                // example, after two hard unlocks the price is 30.
                requireDiamond = 5 * PlayerPrefs.GetInt("Pref_EasyUnlockAmount");
                UI_Text_Difficulty.text = "EASY";
            }
            else if (DIF == 1)
            {
                requireDiamond = 15 * PlayerPrefs.GetInt("Pref_HardUnlockAmount");
                UI_Text_Difficulty.text = "HARD";
            }
            else if (DIF == 2)
            {
                requireDiamond = 30 * PlayerPrefs.GetInt("Pref_KhaosUnlockAmount");
                UI_Text_Difficulty.text = "KHAOS";
            }
            // The "n0" format adds group separators and no decimals, so 1500 shows as "1,500" in
            // an English culture.
            UI_Text_DiamondRequired.text = requireDiamond.ToString("n0");
            UI_Text_DiamondNumber.text = PlayerPrefs.GetInt("Pref_DiamondNumber").ToString("n0");
            if (PlayerPrefs.GetInt("Pref_DiamondNumber") < requireDiamond) ableToBuy = false;
            else if (PlayerPrefs.GetInt("Pref_DiamondNumber") >= requireDiamond) ableToBuy = true;
        }
    }

    /// <summary>
    /// Completes a purchase using the requireDiamond and difficulty from the last CheckSongStatus,
    /// which must have run for the same song. It raises that difficulty's unlock count, which
    /// raises the next price, marks the song unlocked, and subtracts the price from the saved
    /// diamonds.
    /// </summary>
    public virtual void Purchased()
    {
        int easyUnlockAmount = PlayerPrefs.GetInt("Pref_EasyUnlockAmount");
        int hardUnlockAmount = PlayerPrefs.GetInt("Pref_HardUnlockAmount");
        int khaosUnlockAmount = PlayerPrefs.GetInt("Pref_KhaosUnlockAmount");
        int diamondNumber = PlayerPrefs.GetInt("Pref_DiamondNumber");
        print("You had " + diamondNumber + " Diamonds");
        if (PreserveVar.selectedDifficulty == 0)
        {
            PlayerPrefs.SetInt("Pref_EasyUnlockAmount", easyUnlockAmount + 1);
            PlayerPrefs.SetInt("Pref_Song" + PreserveVar.lastPlayedSongID + "_Easy", 1);
        }
        else if (PreserveVar.selectedDifficulty == 1)
        {
            PlayerPrefs.SetInt("Pref_HardUnlockAmount", hardUnlockAmount + 1);
            PlayerPrefs.SetInt("Pref_Song" + PreserveVar.lastPlayedSongID + "_Hard", 1);
        }
        else if (PreserveVar.selectedDifficulty == 2)
        {
            PlayerPrefs.SetInt("Pref_KhaosUnlockAmount", khaosUnlockAmount + 1);
            PlayerPrefs.SetInt("Pref_Song" + PreserveVar.lastPlayedSongID + "_Khaos", 1);
        }
        // The subtraction does not check ableToBuy. The branch in CheckSelected only calls this
        // when ableToBuy was true.
        diamondNumber -= requireDiamond;
        PlayerPrefs.SetInt("Pref_DiamondNumber", diamondNumber);
        print("You just spend " + requireDiamond + " Diamonds");
        print("You now have " + PlayerPrefs.GetInt("Pref_DiamondNumber") + " Diamonds left");
        UI_TextPurchaseResult.text = ".: Mode Unlocked!!! :.";
        UI_TextPurchaseResult.animation.Play("PurchaseResultYes");
        UI_Lock.animation.Play("UI_Lock2");
    }

    public virtual void NotPurchased()
    {
        UI_TextPurchaseResult.text = ".: Diamond NOT enough :.";
        UI_TextPurchaseResult.animation.Play("PurchaseResultNo");
    }

    /// <summary>
    /// Turns off all nine star objects, then turns on as many as the song row gives. Column
    /// (DIF+2)*2-1 gives 3 for easy, 5 for hard and 7 for khaos. For example, "4" in column 5 on
    /// hard shows the first four stars. A count above the array length throws.
    /// </summary>
    public virtual void LoadStarLevel()
    {
        for (int i = 0; i < 9; i++) UI_StarLevelFull[i].SetActive(false);
        int ID = PreserveVar.lastPlayedSongID;
        int DIF = PreserveVar.selectedDifficulty;
        int starLevel = int.Parse(PreserveVar.song[ID, (DIF + 2) * 2 - 1]);
        for (int i = 0; i < starLevel; i++) UI_StarLevelFull[i].SetActive(true);
    }

    public virtual void LoadLockStatus()
    {
        int ID = PreserveVar.lastPlayedSongID;
        int DIF = PreserveVar.selectedDifficulty;
        string DIF2 = null;
        if (DIF == 0) DIF2 = "_Easy";
        else if (DIF == 1) DIF2 = "_Hard";
        else if (DIF == 2) DIF2 = "_Khaos";
        // Uses the same key as CheckSongStatus. 1 hides the lock, 0 shows it with its clip, and
        // any other value leaves it as it was.
        if (PlayerPrefs.GetInt("Pref_Song" + ID + DIF2) == 1) UI_Lock.SetActive(false);
        else if (PlayerPrefs.GetInt("Pref_Song" + ID + DIF2) == 0)
        {
            UI_Lock.animation.Play("UI_Lock");
            UI_Lock.SetActive(true);
        }
    }

    /// <summary>
    /// Shows the saved high score for the current song and difficulty, then swaps the rank badge.
    /// The key is, for example, "Pref_Song3_HardScore". A missing key reads as 0 and shows "No
    /// Record".
    /// </summary>
    public virtual IEnumerator LoadHighscore()
    {
        // ID and difficulty are captured at the start. A second call started during the wait, for
        // example by a quick swipe, runs with its own values, and both show their badge when their
        // wait ends.
        int ID = PreserveVar.lastPlayedSongID;
        int DIF = PreserveVar.selectedDifficulty;
        string DIF2 = null;
        if (DIF == 0) DIF2 = "Easy";
        else if (DIF == 1) DIF2 = "Hard";
        else if (DIF == 2) DIF2 = "Khaos";
        if (PlayerPrefs.GetInt("Pref_Song" + ID + "_" + DIF2 + "Score") == 0) UI_TextHighScore.text = "No Record";
        else if (PlayerPrefs.GetInt("Pref_Song" + ID + "_" + DIF2 + "Score") != 0)
            UI_TextHighScore.text = PlayerPrefs.GetInt("Pref_Song" + ID + "_" + DIF2 + "Score").ToString("n0");
        UI_Ranks[0].animation.Play("UI_RanksFadeOut");
        UI_Ranks[1].animation.Play("UI_RanksFadeOut");
        UI_Ranks[2].animation.Play("UI_RanksFadeOut");
        UI_Ranks[3].animation.Play("UI_RanksFadeOut");
        // All four badges fade out, and the wait uses the fourth badge's fade-out length before
        // they are all hidden.
        yield return new WaitForSeconds(UI_Ranks[3].animation["UI_RanksFadeOut"].clip.length);
        for (int i = 0; i < 4; i++) UI_Ranks[i].SetActive(false);
        int highScore = PlayerPrefs.GetInt("Pref_Song" + ID + "_" + DIF2 + "Score");
        // Only an exact 1,000,000,000 gets badge 0. Otherwise 900M and up gets 1, 750M and up gets
        // 2, 600M and up gets 3, and lower scores get no badge. For example, 800,000,000 shows
        // badge 2.
        if (highScore == 1000000000)
        {
            UI_Ranks[0].animation.Play("UI_RanksFadeIn");
            UI_Ranks[0].SetActive(true);
        }
        else if (highScore >= 900000000)
        {
            UI_Ranks[1].animation.Play("UI_RanksFadeIn");
            UI_Ranks[1].SetActive(true);
        }
        else if (highScore >= 750000000)
        {
            UI_Ranks[2].animation.Play("UI_RanksFadeIn");
            UI_Ranks[2].SetActive(true);
        }
        else if (highScore >= 600000000)
        {
            UI_Ranks[3].animation.Play("UI_RanksFadeIn");
            UI_Ranks[3].SetActive(true);
        }
    }

    public virtual void LoadSongInfo()
    {
        int ID = PreserveVar.lastPlayedSongID;
        // Column 0 of the song row is shown as the title and column 1 as the BPM text, both
        // unchanged.
        UI_Text_SongTitle.text = PreserveVar.song[ID, 0];
        UI_Text_BPM_Number.text = PreserveVar.song[ID, 1];
    }

    /// <summary>
    /// Its Check method is called after most panel actions.
    /// </summary>
    public PausedMenu PausedMenuScript;

    public SoundManager SoundManagerScript;

    public GameObject UI_SongSelectedMenu;

    public GameObject UI_SongUnlockMenu;

    public GameObject UI_SubMenu;

    public GameObject UI_StoryBack;

    public GameObject UI_StoryMenu;

    public GameObject UI_RecordBack;

    public GameObject UI_RecordMenu;

    public GameObject UI_QuestionMenu;

    public GameObject recordSets;

    public TextMesh UI_TextHighScore;

    public TextMesh UI_TextPurchaseResult;

    public TextMesh UI_Text_BPM_Number;

    public TextMesh UI_Text_SongTitle;

    public TextMesh UI_Text_SFX_ONOFF;

    public TextMesh UI_Text_BGA_ONOFF;

    public TextMesh UI_Text_SAVE;

    public TextMesh UI_Text_DiamondNumber;

    public TextMesh UI_Text_DiamondRequired;

    public TextMesh UI_Text_Difficulty;

    /// <summary>
    /// Carousel objects indexed by song ID minus one. Each needs SongSelect_1 to SongSelect_4 clips
    /// and a collider, and the wrap logic needs at least two entries.
    /// </summary>
    public GameObject[] songList;

    /// <summary>
    /// LoadStarLevel always walks the first nine entries.
    /// </summary>
    public GameObject[] UI_StarLevelFull;

    /// <summary>
    /// Four rank badges, ordered from the highest score band (index 0) to the lowest (index 3).
    /// </summary>
    public GameObject[] UI_Ranks;

    public GameObject UI_Lock;

    public GameObject MainBGBottom;

    public GameObject UI_GameTitle;

    public GameObject UI_King;

    public GameObject UI_StoryButton;

    public GameObject UI_RecordButton;

    public GameObject UI_MenuButton;

    public GameObject UI_BackButton;

    public GameObject UI_StartButton;

    public GameObject UI_Fade;

    public GameObject UI_MusicSelection;

    public GameObject UI_Gear01;

    public GameObject UI_Gear02;

    public GameObject UI_Gear03;

    public GameObject UI_Gear04;

    public GameObject UI_Gear05;

    public GameObject UI_Easy;

    public GameObject UI_Hard;

    public GameObject UI_Khaos;

    public AudioClip MainThemeLooping;

    /// <summary>
    /// Preview clips indexed by song ID minus one, picked by ChangeBGM.
    /// </summary>
    public AudioClip[] SongsBGM;

    public AudioClip StoryBGM;

    private Ray ray;

    /// <summary>
    /// Written by Update's raycast and read by CheckSelected, DifficultyCheck and SongBGSlideRight.
    /// </summary>
    private RaycastHit rayCastHit;

    /// <summary>
    /// Touch gate: CheckSelected acts only when this is exactly 1.
    /// </summary>
    private int clicked;

    private Vector3 worldSpaceHitPoint;

    private Vector3 localSpaceHitPoint;

    /// <summary>
    /// True while the intro clip plays and MusicCheck is waiting for it to end.
    /// </summary>
    private bool MusicBegan;

    private bool MusicLooping;

    /// <summary>
    /// Set by MainToMusicSelection. It turns on the preview restart check in MusicCheck while
    /// restart is true.
    /// </summary>
    private bool MusicSelection;

    /// <summary>
    /// True while a ChangeBGM is running, so MusicCheck does not start another.
    /// </summary>
    private bool StopBGM;

    /// <summary>
    /// 0-based carousel index of the centre song, as of the last touch on a song.
    /// </summary>
    private int selectedBGNumber;

    /// <summary>
    /// Set when a touch begins on a song and cleared on its release, so only one release per press
    /// is acted on.
    /// </summary>
    private bool goThru;

    /// <summary>
    /// Hit-point x values at touch begin and end. Their difference decides tap versus swipe.
    /// </summary>
    private float beganX;

    private float endedX;

    /// <summary>
    /// Price set by CheckSongStatus and charged by Purchased.
    /// </summary>
    private int requireDiamond;

    private bool ableToBuy;

    /// <summary>
    /// Working copies of the two options. They are written to PlayerPrefs only on SAVE.
    /// </summary>
    private int optionBGA;

    private int optionSFX;

    /// <summary>
    /// Last touch y and the step size used by the record list drag.
    /// </summary>
    private float y1;

    private float dY;
}
