/*
 * Drives one freeze-key note: it shows the note when a bar comes near, watches for the bar passing
 * it unhit, and plays the miss sequence on its sibling parts. Awake zeroes the note's x and y
 * scale and caches both bars, the parent note group and the group above it. Each Update keeps the
 * loop speed matched to KhaosPlaying.playFactor, then runs CheckPosition and CheckAppear. The
 * passed and appeared flags let the miss and the entrance each fire only once.
 */
using UnityEngine;

[System.Serializable]
public class KeyFreeze : MonoBehaviour {

    public KhaosPlaying KhaosPlayingScript;
    private float playFactor;

	GameObject barL;
	GameObject barR;
    
    bool passed = false;
    bool appeared = false;
    /// <summary>
    /// Starts true when PreserveVar.clappedDisabled is set, and in that case no clap sound plays
    /// for this note.
    /// </summary>
    bool clapped = PreserveVar.clappedDisabled;

    GameObject keyParentTop;
    GameObject keyParent;

    BoxCollider colliderBox;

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

    colliderBox = gameObject.collider as BoxCollider;

    BGAPlay = PlayerPrefs.GetInt("Pref_OptionBGA");

	}

	public virtual void Start () {
	
	playFactor = KhaosPlaying.playFactor;
		
	}
	
	public virtual void Update () {
		
        if(playFactor != KhaosPlaying.playFactor){

        animation["KeyLoop_Animation"].speed = KhaosPlaying.playFactor;
        playFactor = KhaosPlaying.playFactor;

        }

        CheckPosition();
        CheckAppear();

	}
	
	public virtual void CheckPosition () {

        // Judging runs only while the note is unjudged and the sibling KeyFreezeImageGroup
        // collider is off. A zero collider width marks a note that has already missed.
        if(passed == false && gameObject.transform.parent.gameObject.transform.Find("KeyFreezeImageGroup").collider.enabled == false){
         
            if(colliderBox.size.x != 0){

                // Notes at z 35 or beyond are skipped. A z from 25 up to 35 is judged against the
                // left bar, and any lower z against the right bar.
                if(transform.position.z >= 35){
                    
                    return;

                }else if(transform.position.z >= 25){
            
                    
                    // A miss comes once the left bar is more than 1.3 units past the note group in
                    // x. For example, a bar at 4.0 and a group at 2.5 give 1.5, which is a miss.
                    if(barL.transform.position.x - keyParent.transform.position.x > 1.3f){
            
                    colliderBox.size = new Vector3(0, 0, colliderBox.size.z);

                    PlayMiss();
            
                    }
                    else if(clapped == false){

                        // Before any miss, the clap plays once when the bar reaches the group's x.
                        if(barL.transform.position.x - keyParent.transform.position.x <= 0){
                        
                        clapped = true;

                        KhaosPlayingScript.ClapSound();

                        }                    

                    }


                }else{
            
                    if(transform.position.z >= 35){
                     
                        return;

                    }else if(keyParent.transform.position.x - barR.transform.position.x > 1.3f){

                    colliderBox.size = new Vector3(0, 0, colliderBox.size.z);
                    
                    PlayMiss();

                    }
                    else if(clapped == false){

                        if(keyParent.transform.position.x - barR.transform.position.x <= 0){
                        
                        clapped = true;

                        KhaosPlayingScript.ClapSound();

                        }

                    }
                }
            }
        }
        
	}
	
	public virtual void CheckAppear () {

        if(appeared == false){

            if(keyParentTop.name.Contains("KeysR")){

                // Right-side notes appear when the left bar's x plus the group's x is within 2 of
                // zero. For example, a bar at -3.0 and a group at 1.5 sum to -1.5, so the note
                // appears.
                if(Mathf.Abs(barL.transform.position.x + keyParent.transform.position.x) <= 2){

                    PlayAnimation();
                    appeared = true;

                }
            }
            else if(keyParentTop.name.Contains("KeysL")){

                if(Mathf.Abs(barR.transform.position.x + keyParent.transform.position.x) <= 2){

                    PlayAnimation();
                    appeared = true;
                
                }
            }
        }
	}
	
	public virtual void PlayAnimation () {

    animation["KeyBegin_Animation"].speed = playFactor;
    animation.Play("KeyBegin_Animation");

    // The loop clip is queued only when the BGA option is not 0; otherwise only the entrance
    // plays.
    if(BGAPlay != 0){

    var state = animation.PlayQueued("KeyLoop_Animation");
    state.speed = playFactor;

    }
 
	}
	
	public virtual void PlayMiss () {
	
    collider.enabled = false;
    var freezeSub = gameObject.transform.parent.gameObject.transform.Find("KeyFreezeSub");
    var freezeSubImage = gameObject.transform.parent.gameObject.transform.Find("KeyFreezeImageGroup");
    var freezeSubImageText = freezeSubImage.transform.Find("KeyFreezeImage");
    var freezeBarEmpty = gameObject.transform.parent.gameObject.transform.Find("FreezeBarEmpty");
    freezeSubImage.collider.enabled = false;

    animation["KeyEnd_Animation"].speed = playFactor;
    animation.Play("KeyEnd_Animation");

    freezeSub.animation["KeyEnd_Animation"].speed = playFactor;
    freezeSub.animation.Play("KeyEnd_Animation");

    freezeSubImageText.animation["KeyEnd_Animation"].speed = playFactor;
    freezeSubImageText.animation.Play("KeyEnd_Animation");

    freezeBarEmpty.animation["KeyEnd_Animation"].speed = playFactor;
    freezeBarEmpty.animation.Play("KeyEnd_Animation");

    // The miss is reported twice, and two Miss texts are spawned below: one at the note and one at
    // the freeze image group.
    KhaosPlayingScript.MissJudge3DTextUpdate();
    KhaosPlayingScript.MissJudge3DTextUpdate();

    passed = true;

    // BGA option 1 spawns Miss3DText and option 0 spawns Miss3DText2; any other value spawns
    // neither.
    if(BGAPlay == 1){

    Instantiate(KhaosPlayingScript.Miss3DText, gameObject.transform.position, transform.rotation);   
    Instantiate(KhaosPlayingScript.Miss3DText, freezeSubImage.position, transform.rotation);  

    }
    else if(BGAPlay == 0){

    Instantiate(KhaosPlayingScript.Miss3DText2, gameObject.transform.position, transform.rotation);   
    Instantiate(KhaosPlayingScript.Miss3DText2, freezeSubImage.position, transform.rotation);  

    }
	}
	
}
