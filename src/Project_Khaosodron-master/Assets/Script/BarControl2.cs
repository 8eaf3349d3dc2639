/*
 * When called on the object named BarRGroup, plays its right-bar animation at the shared playback
 * speed factor.
 */
using UnityEngine;

[System.Serializable]
public class BarControl2 : MonoBehaviour {

    public KhaosPlaying KhaosPlayingScript;
    
    public virtual void BarStart () {
    
        if(transform.name == "BarRGroup"){

            animation["BarR2_Animation"].speed = KhaosPlaying.playFactor;
            animation.Play("BarR2_Animation");

        }

    }
}
