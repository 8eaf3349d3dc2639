/*
 * Seeds first-run defaults in PlayerPrefs, then plays the title animation, shows the loading
 * object and loads the MainMenu scene. Each key is written only if it is absent, so saved options,
 * diamond counts, unlock levels, scores and combos that already exist survive restarts. Songs
 * numbered 1 through stageUnlock start unlocked on all three difficulties, and later songs start
 * locked. The scene switch waits for the title clip's length plus one second.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class InitialLoadingBlank : MonoBehaviour {

    /// <summary>
    /// Songs with numbers up to this value are seeded as unlocked, and it is also the starting
    /// unlock amount for each difficulty.
    /// </summary>
    int stageUnlock = 1;
    int diamondInitial = 2000;
    int SFXInitial = 1;
    int BGAInitial = 1;

    public GameObject title;
    public GameObject loading;

	public virtual void Awake () {
	
	}
	
	/// <summary>
	/// Runs as a coroutine so the scene change can wait on the title animation.
	/// </summary>
	public virtual IEnumerator Start () {
    
   
        if(!PlayerPrefs.HasKey("Pref_OptionSFX"))
        {

       PlayerPrefs.SetInt("Pref_OptionSFX", SFXInitial); 

        }
         
        if(!PlayerPrefs.HasKey("Pref_OptionBGA"))
        {

       PlayerPrefs.SetInt("Pref_OptionBGA", BGAInitial); 

        }     

        if(!PlayerPrefs.HasKey("Pref_DiamondNumber"))
        {

       PlayerPrefs.SetInt("Pref_DiamondNumber", diamondInitial); 

        }   

        if(!PlayerPrefs.HasKey("Pref_EasyUnlockAmount"))
        {

       PlayerPrefs.SetInt("Pref_EasyUnlockAmount", stageUnlock); 

        }          

        if(!PlayerPrefs.HasKey("Pref_HardUnlockAmount"))
        {

       PlayerPrefs.SetInt("Pref_HardUnlockAmount", stageUnlock); 

        } 

        if(!PlayerPrefs.HasKey("Pref_KhaosUnlockAmount"))
        {

       PlayerPrefs.SetInt("Pref_KhaosUnlockAmount", stageUnlock); 

        }

    // Song numbers run from 1 to PreserveVar.howManySong inclusive. For example, with stageUnlock
    // 1 and three songs, song 1 gets flag 1 on Easy, Hard and Khaos, while songs 2 and 3 get 0.
    for(int i = 1; i <= PreserveVar.howManySong; i++){
        
        if(i <= stageUnlock){

        if(!PlayerPrefs.HasKey("Pref_Song" + i + "_Easy"))
        { 

            PlayerPrefs.SetInt("Pref_Song" + i + "_Easy", 1);

        } 

        if(!PlayerPrefs.HasKey("Pref_Song" + i + "_Hard"))
        { 

            PlayerPrefs.SetInt("Pref_Song" + i + "_Hard", 1);

        } 

        if(!PlayerPrefs.HasKey("Pref_Song" + i + "_Khaos"))
        { 

            PlayerPrefs.SetInt("Pref_Song" + i + "_Khaos", 1);

        } 

        }
        else if(i > stageUnlock){

        if(!PlayerPrefs.HasKey("Pref_Song" + i + "_Easy"))
        { 

            PlayerPrefs.SetInt("Pref_Song" + i + "_Easy", 0);

        } 

        if(!PlayerPrefs.HasKey("Pref_Song" + i + "_Hard"))
        { 

            PlayerPrefs.SetInt("Pref_Song" + i + "_Hard", 0);

        }         

        if(!PlayerPrefs.HasKey("Pref_Song" + i + "_Khaos"))
        { 

            PlayerPrefs.SetInt("Pref_Song" + i + "_Khaos", 0);

        }           

        } 


        // Score and combo keys start at 0 for every song, whether it is locked or not.
        if(!PlayerPrefs.HasKey("Pref_Song" + i + "_EasyScore"))
        { 

            PlayerPrefs.SetInt("Pref_Song" + i + "_EasyScore", 0);

        } 

        if(!PlayerPrefs.HasKey("Pref_Song" + i + "_HardScore"))
        { 

            PlayerPrefs.SetInt("Pref_Song" + i + "_HardScore", 0);

        }          

        if(!PlayerPrefs.HasKey("Pref_Song" + i + "_KhaosScore"))
        { 

            PlayerPrefs.SetInt("Pref_Song" + i + "_KhaosScore", 0);

        }          

        if(!PlayerPrefs.HasKey("Pref_Song" + i + "_EasyCombo"))
        { 

            PlayerPrefs.SetInt("Pref_Song" + i + "_EasyCombo", 0);

        }  

        if(!PlayerPrefs.HasKey("Pref_Song" + i + "_HardCombo"))
        { 

            PlayerPrefs.SetInt("Pref_Song" + i + "_HardCombo", 0);

        }          

        if(!PlayerPrefs.HasKey("Pref_Song" + i + "_KhaosCombo"))
        { 

            PlayerPrefs.SetInt("Pref_Song" + i + "_KhaosCombo", 0);

        }               
   
    }

        title.animation.Play("Title");

        // Waits out the full Title clip, so the loading object appears only after that clip has
        // finished.
        yield return new WaitForSeconds(title.animation["Title"].length);
        
        loading.SetActive(true);

        yield return new WaitForSeconds(1);

        Application.LoadLevel("MainMenu");

	}

}
