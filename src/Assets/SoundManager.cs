/*
 * Plays sound effects by name through this object's audio source, but only when the SFX option is
 * on. PlaySound maps each known name to a fixed slot in the sound array, assigns that clip and
 * plays it.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	/// <summary>
	/// Filled in the inspector; the switch reads slots 0 to 16, so it needs at least 17 clips.
	/// </summary>
	public AudioClip[] 		sound;
	
	public	void Awake()
	{

	}
	///////////////////////////////////////////////////////////////////////////////////////////////

	public	void Start()
	{

	}
	///////////////////////////////////////////////////////////////////////////////////////////////
	
	public void PlaySound(string soundName)
	{
		// GetInt returns 0 for a missing key, so no effect plays until the option has been stored
		// as nonzero.
		if(PlayerPrefs.GetInt("Pref_OptionSFX")!=0)
		{
			// A name with no matching case leaves the current clip in place, so Play repeats the
			// last clip assigned.
			switch (soundName)
			{
			case "GearSound":	
				audio.clip	= sound[0];
				break;

			case "DiamondSound":	
				audio.clip	= sound[1];
				break;

			case "GetDiamondSound":	
				audio.clip	= sound[2];
				break;
			
			case "MusicSelectedSound":	
				audio.clip	= sound[3];
				break;

			case "ComboCountSound":	
				audio.clip	= sound[4];
				break;
				
			case "Btn1Sound":	
				audio.clip	= sound[5];
				break;
				
			case "Btn2Sound":	
				audio.clip	= sound[6];
				break;
			
			case "Btn3Sound":	
				audio.clip	= sound[7];
				break;
				
			case "StartSound":	
				audio.clip	= sound[8];
				break;
				
			case "GamePlaySound":	
				audio.clip	= sound[9];
				break;
				
			case "ScoreCountSound":	
				audio.clip	= sound[10];
				break;
				
			case "Btn4Sound":	
				audio.clip	= sound[11];
				break;
				
			case "ShuSound":	
				audio.clip	= sound[12];
				break;
				
			case "ToggleSound":	
				audio.clip	= sound[13];
				break;
				
			// An empty name selects slot 14.
			case "":	
				audio.clip	= sound[14];
				break;
			
			case "FailedSound":	
				audio.clip	= sound[15];
				break;				

			case "MasterSound":	
				audio.clip	= sound[16];
				break;
			}

		audio.Play();
		}
	}

	
}
