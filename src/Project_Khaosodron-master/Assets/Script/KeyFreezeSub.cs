/*
 * Animates the secondary parts of a freeze or reverse-tap note, and picks the behaviour from the
 * object's own name. Awake zeroes the part's x and y scale and caches both bars, the parent group
 * and the group above it. Each Update keeps the loop speed matched to KhaosPlaying.playFactor.
 * After that, KeyFreezeImage runs CheckAppear2, RevTapBarEmpty runs CheckAppear plus
 * UpdateEmptyLine, and every other name runs CheckAppear. The appeared flag lets the entrance
 * animation play only once.
 */
using UnityEngine;

[System.Serializable]
public class KeyFreezeSub : MonoBehaviour {

    public KhaosPlaying KhaosPlayingScript;
    private float playFactor;

	GameObject barL;
	GameObject barR;

    GameObject keyParentTop;
    GameObject keyParent;

    bool appeared = false;
    bool stopUpdateEmptyLine = false;
    /// <summary>
    /// Starts true when PreserveVar.clappedDisabled is set, and then CheckPosition never plays the
    /// clap.
    /// </summary>
    bool clapped = PreserveVar.clappedDisabled;

    int BGAPlay;

	public virtual void Awake () {

    Vector3 scale = gameObject.transform.localScale;
    scale.x = 0;
    scale.y = 0;
    gameObject.transform.localScale = scale;

    barL = GameObject.Find("BarLGroup");
    barR = GameObject.Find("BarRGroup");

    keyParent = transform.parent.gameObject;
    keyParentTop = keyParent.transform.parent.gameObject;

    BGAPlay = PlayerPrefs.GetInt("Pref_OptionBGA");

	}

	public virtual void Start () {
		
        playFactor = KhaosPlaying.playFactor;

	}
	
	public virtual void Update () {
	
        if(playFactor != KhaosPlaying.playFactor){

        animation["KeyLoopNC_Animation"].speed = KhaosPlaying.playFactor;
        playFactor = KhaosPlaying.playFactor;

        }

        // The third branch catches every name other than the two above.
        if(gameObject.name == "KeyFreezeImage"){
        
        CheckAppear2();

        }
        else if(gameObject.name == "RevTapBarEmpty"){

        CheckAppear();
        UpdateEmptyLine();

        }
        else if(gameObject.name != "KeyFreezeImage"){

        CheckAppear();

        }
        
	}	

    public virtual void CheckPosition () {
  
        if(clapped == false){

            // Unlike KeyFreeze, this check compares the part's own x rather than the parent
            // group's x, and it has no miss case. A z from 25 up to 35 is checked against the left
            // bar, and a lower z against the right bar.
            if(transform.position.z >= 35){
                
                return;

            }else if(transform.position.z >= 25){

                    if(barL.transform.position.x - transform.position.x <= 0){
                    
                    clapped = true;

                    KhaosPlayingScript.ClapSound();

                    }
  
            }else if(transform.position.z >= 35){
             
                return;

            }else if(transform.position.x - barR.transform.position.x <= 0){
                
                clapped = true;

                KhaosPlayingScript.ClapSound();

            }
        }
    }

    /// <summary>
    /// Shrinks this empty bar's y scale to follow the gap between the moving bar and this end
    /// point, and runs only on RevTapBarEmpty.
    /// </summary>
    public virtual void UpdateEmptyLine () {

        if(stopUpdateEmptyLine == false){

            if(transform.position.z >= 35){
                
                return;

            }else if(keyParentTop.name.Contains("KeysL")){
            
                // Shrinking starts only once the left bar has moved past the KeyRevTapSub marker
                // under KeyRevTapSubGroupStart.
                if(barL.transform.position.x - keyParent.transform.Find("KeyRevTapSubGroupStart").transform.Find("KeyRevTapSub").position.x > 0){

                // For left-side groups the distance is this end's x minus the left bar's x. The
                // factor is 0.97 above 6, 0.96 above 4 and 0.95 otherwise, so a distance of 5
                // gives a y scale of 4.8.
                var distanceBetweenBarAndEnd = transform.position.x - barL.transform.position.x;

                    if(distanceBetweenBarAndEnd > 6){

                        gameObject.transform.localScale = new Vector3(gameObject.transform.localScale.x, distanceBetweenBarAndEnd * 0.97f, gameObject.transform.localScale.z);

                    }
                    else if(distanceBetweenBarAndEnd > 4){

                        gameObject.transform.localScale = new Vector3(gameObject.transform.localScale.x, distanceBetweenBarAndEnd * 0.96f, gameObject.transform.localScale.z);

                    }
                    else{

                        gameObject.transform.localScale = new Vector3(gameObject.transform.localScale.x, distanceBetweenBarAndEnd * 0.95f, gameObject.transform.localScale.z);

                    }

   
                    // Once the scale reaches zero or below, updates stop for good.
                    if(gameObject.transform.localScale.y <= 0){

                        stopUpdateEmptyLine = true;

                    }
                }
            }else if(keyParentTop.name.Contains("KeysR")){

                if(keyParent.transform.Find("KeyRevTapSubGroupStart").transform.Find("KeyRevTapSub").position.x - barR.transform.position.x > 0){
                
                // Right-side groups measure the other way, as the right bar's x minus this end's
                // x, and use the same factors.
                var distanceBetweenBarAndEnd = barR.transform.position.x - transform.position.x;
                
                    if(distanceBetweenBarAndEnd > 6){

                        gameObject.transform.localScale = new Vector3(gameObject.transform.localScale.x, distanceBetweenBarAndEnd * 0.97f, gameObject.transform.localScale.z);

                    }
                    else if(distanceBetweenBarAndEnd > 4){

                        gameObject.transform.localScale = new Vector3(gameObject.transform.localScale.x, distanceBetweenBarAndEnd * 0.96f, gameObject.transform.localScale.z);

                    }
                    else{

                        gameObject.transform.localScale = new Vector3(gameObject.transform.localScale.x, distanceBetweenBarAndEnd * 0.95f, gameObject.transform.localScale.z);

                    }

                    if(gameObject.transform.localScale.y <= 0){

                        stopUpdateEmptyLine = true;

                    }
                }
            }        
        }
    } 

    public virtual void CheckAppear () {

        if(appeared == false){

            if(keyParentTop.name.Contains("KeysR")){

                // RevTapBarEmpty appears relative to the KeyRevTapSub marker rather than the group
                // position, and it plays only the entrance clip through PlayAnimation2.
                if(gameObject.name == "RevTapBarEmpty"){

                    // As in the other checks, the part appears when bar x plus marker x falls
                    // within 2 of zero. For example, -2.5 plus 1.0 gives 1.5, so it appears.
                    if(Mathf.Abs(barL.transform.position.x + keyParent.transform.Find("KeyRevTapSubGroupStart").transform.Find("KeyRevTapSub").position.x) <= 2){
                    
                        PlayAnimation2();
                        appeared = true;

                    }

                }
                else{

                    if(Mathf.Abs(barL.transform.position.x + keyParent.transform.position.x) <= 2){
                        
                        PlayAnimation();
                        appeared = true;

                    }
                }
            }
            else if(keyParentTop.name.Contains("KeysL")){

                if(gameObject.name == "RevTapBarEmpty"){

                    if(Mathf.Abs(barR.transform.position.x + keyParent.transform.Find("KeyRevTapSubGroupStart").transform.Find("KeyRevTapSub").position.x) <= 2){

                        PlayAnimation2();
                        appeared = true;

                    }

                }
                else{

                    if(Mathf.Abs(barR.transform.position.x + keyParent.transform.position.x) <= 2){

                        PlayAnimation();
                        appeared = true;

                    }   
                }
            }
        }
    }

    /// <summary>
    /// Used by KeyFreezeImage, which sits one level deeper. The side is read from the name of
    /// keyParentTop's parent, and the distance uses keyParentTop's x.
    /// </summary>
    public virtual void CheckAppear2 () {

        if(appeared == false){

            if(keyParentTop.transform.parent.gameObject.name.Contains("KeysR")){

                if(Mathf.Abs(barL.transform.position.x + keyParentTop.transform.position.x) <= 2){
                 
                        PlayAnimation();
                        appeared = true;

                }
            }
            else if(keyParentTop.transform.parent.gameObject.name.Contains("KeysL")){

                if(Mathf.Abs(barR.transform.position.x + keyParentTop.transform.position.x) <= 2){

                        PlayAnimation();
                        appeared = true;

                }
            }
        }
    }

	
	public virtual void PlayAnimation () {
	
    animation["KeyBegin_Animation"].speed = playFactor;
    animation.Play("KeyBegin_Animation");

    // The looping clip is queued only when the BGA option is not 0.
    if(BGAPlay != 0){

    var state = animation.PlayQueued("KeyLoopNC_Animation");
    state.speed = playFactor;

    }

	}

    /// <summary>
    /// Plays the entrance without queuing a loop, whatever the BGA option is.
    /// </summary>
    public virtual void PlayAnimation2 () {

    animation["KeyBegin_Animation"].speed = playFactor;
    animation.Play("KeyBegin_Animation");

	}
}
