/*
 * Runs the pause menu's opening and closing animations while the game's time scale is zero. Check
 * switches between pausing and resuming. Each time it starts one clip and sets Time.timeScale.
 * Update then moves that clip forward by hand through CustomTime and AnimationUpdate, using real
 * elapsed time. When the clip ends, OnAnimationCompleted clears the paused flag so Check can act
 * again. The UI_Screen child of the parent is moved along z to bring it in front or send it back.
 */
using UnityEngine;

public class PausedMenu : MonoBehaviour
{
	bool			paused;

	float 			timeAtLastFrame;		// All these variables are used for custom Time. If I use animation.Play to play an animation, it will pause the game and not animate
	float 			timeAtCurrentFrame;
	float 			deltaTime;
    AnimationState 	currState;	
    bool 			isPlaying;
    float			startTime;
    float			accumTime;
	
	Transform	screenUI;
	
	public void Start()
	{
		// Found by name under the parent; Check and OnAnimationCompleted both move it, and
		// Transform.Find gives null when no such child exists.
		screenUI = transform.parent.gameObject.transform.Find("UI_Screen");
	}
	
	public void Update ()
	{
		CustomTime();
    }
	
	///////////////////////////////////////////////////////////////////////////////////////////////
	
	public void CustomTime()
	{
        // Real time is used because Time.deltaTime is zero while timeScale is 0, which would
        // freeze the clip.
        timeAtCurrentFrame = Time.realtimeSinceStartup;
        deltaTime = timeAtCurrentFrame - timeAtLastFrame;
        timeAtLastFrame = timeAtCurrentFrame;
		
        if (isPlaying) AnimationUpdate();
	}
	
	///////////////////////////////////////////////////////////////////////////////////////////////
	
	public void Check()
	{
		// The flag blocks any further call until the running clip finishes, so repeated presses
		// are ignored rather than stacking animations.
		if(!paused)
		{	
			paused=true;
			if(Time.timeScale != 0)
			{
				Vector3 pos = screenUI.transform.position;
				pos.z = -199.5f;
				screenUI.transform.position = pos;
				PlayPauseAnimations();
				// The clip was started just before this; it still moves because AnimationUpdate
				// feeds it real time, not scaled time.
				Time.timeScale=0;
			}
			else if(Time.timeScale == 0)
			{	
				PlayPauseAnimationsEnd();
				// Time resumes at once here, so OnAnimationCompleted later sees a scale of 1 and
				// moves the screen back.
				Time.timeScale=1;
			}
		}
	}
	
	///////////////////////////////////////////////////////////////////////////////////////////////
	
	public void AnimationUpdate()	// this function will check whether the animation is supposed to stop
    {
        accumTime += deltaTime;
        // For example, 0.3 s into a 1.2 s clip gives 0.25.
        currState.normalizedTime = accumTime / currState.length;
		
        if (accumTime >= currState.length)
        {
            OnAnimationCompleted();
            currState.enabled = false;
            isPlaying = false;
        }
    }
	
	///////////////////////////////////////////////////////////////////////////////////////////////
	
	public void PlayPauseAnimations()
	{
		accumTime = 0;
        currState = animation["UI_PausedMenu"];
        currState.weight = 1;
        currState.blendMode = AnimationBlendMode.Blend;
        currState.wrapMode = WrapMode.Once;
        currState.normalizedTime = 0;
        currState.enabled = true;
        isPlaying = true;
	}
	
	///////////////////////////////////////////////////////////////////////////////////////////////
	
	public void PlayPauseAnimationsEnd()
	{
		accumTime = 0;
        currState = animation["UI_PausedMenuEnd"];
        currState.weight = 1;
        currState.blendMode = AnimationBlendMode.Blend;
        currState.wrapMode = WrapMode.Once;
        currState.normalizedTime = 0;
        currState.enabled = true;
        isPlaying = true;
	}
	
	///////////////////////////////////////////////////////////////////////////////////////////////
	
	public void OnAnimationCompleted()
	{
		paused = false;
		// This holds only after the closing clip; after the opening clip the scale is still 0, so
		// the screen stays in front.
		if(Time.timeScale==1)
		{
			Vector3 pos = screenUI.transform.position;
			pos.z = 200.5f;
			screenUI.transform.position = pos;
		}
	}
	
	///////////////////////////////////////////////////////////////////////////////////////////////

}
