/*
 * When called on the object named BarLGroup, plays its left-bar animation at the shared playback
 * speed factor.
 */
using UnityEngine;

[System.Serializable]
public class BarControl : MonoBehaviour {

    public KhaosPlaying KhaosPlayingScript;
    
    public virtual void BarStart () {
    
        if(transform.name == "BarLGroup"){  

            animation["BarL_Animation"].speed = KhaosPlaying.playFactor;
            animation.Play("BarL_Animation");

        }

    }
}
