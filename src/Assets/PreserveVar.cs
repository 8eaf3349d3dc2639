using UnityEngine;

/// <summary>
/// Static data shared across scenes; Awake fills the song table and keeps the screen awake.
/// </summary>
public class PreserveVar : MonoBehaviour
{
		public static int	selectedDifficulty;
	
	/// <summary>
	/// Must stay declared before song: static initializers run in text order, so otherwise song
	/// would be sized while this is still 0, giving a single row. Changing it later doesn't resize
	/// song.
	/// </summary>
	public static int howManySong = 10;
	
			static public float	keyShowTiming			= 1;					// how fast the keys on the screen appear, smaller number mean faster
	/// <summary>
	/// Row 0 is left empty and songs fill rows 1 to howManySong, hence the +1. The 13 columns are
	/// the fields listed per row in Awake, all kept as strings.
	/// </summary>
	static public string[,] song = new string[howManySong+1, 13];
	/// <summary>
	/// Starts at 1 because row 0 holds no song.
	/// </summary>
	static public int lastPlayedSongID = 1;
	static public bool 	clappedDisabled = true;
	
	static public bool finishedSong;
	static public bool restart = true;
	static public int loadingScene;
	
	///////////////////////////////////////////////////////////////////////////////////////////////

	public void Awake()
	{
		// Stops the device screen from dimming or sleeping while the app runs.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
				 
			// Every row from 1 to howManySong must be filled: the loop below parses columns 9, 10
			// and 12, and a missing or non-numeric value throws. All rows are rewritten from these
			// literals before the loop, so a second Awake doesn't subtract twice.
			song[1,0]        = "Glory Days";	// STRING SONGNAME
			song[1,1]   	 = "140";			// FLOAT BPM
			song[1,2]        = "57";			// INT crotchetCount
			song[1,3]        = "4";				// INT Levels
			song[1,4]        = "162";			// INT Level1Start
			song[1,5]        = "6"; 			// INT Level2 time (in note)
			song[1,6]        = "284"; 			// INT Level3 start
			song[1,7]        = "6";				// INT Level4 time	
			song[1,8]        = "379";			// INT song end;
			song[1,9]	  	 = "41";			// INT spinning notes start (0 means non spin note at all)
			song[1,10]	  	 = "56";			// INT spinning notes time (0 means non spin note at all)
			song[1,11]	  	 = "0";				// INT whether the song has correction (0 no, 1 yes)
			song[1,12]		 = "1";				// INTwhether the song published (0 no, 1 yes)



			song[2,0]        = "Comet Night";	// STRING SONGNAME
			song[2,1]	     = "150";			// FLOAT BPM
			song[2,2]        = "65";			// INT crotchetCount
			song[2,3]        = "2";				// INT Levels
			song[2,4]        = "138";			// INT Level1Start
			song[2,5]        = "5"; 			// INT Level2 time (in note)
			song[2,6]        = "266"; 			// INT Level3 start
			song[2,7]        = "6";				// INT Level4 time	
			song[2,8]        = "331";			// INT song end;
			song[2,9]	     = "40";			// INT spinning notes start (0 means non spin note at all)
			song[2,10]	     = "53";			// INT spinning notes time (0 means non spin note at all)
			song[2,11]	  	 = "0";				// INT whether the song has correction (0 no, 1 yes)
			song[2,12]		 = "1";				// INTwhether the song published (0 no, 1 yes)


			song[3,0]        = "Oh Yeah";		// STRING SONGNAME
			song[3,1]	     = "145";			// FLOAT BPM
			song[3,2]        = "65";			// INT crotchetCount
			song[3,3]        = "3";				// INT Levels
			song[3,4]        = "158";			// INT Level1Start
			song[3,5]        = "4"; 			// INT Level2 time (in note)
			song[3,6]        = "226"; 			// INT Level3 start
			song[3,7]        = "7";				// INT Level4 time	
			song[3,8]        = "446";			// INT song end;
			song[3,9]	     = "73";			// INT spinning notes start (0 means non spin note at all)
			song[3,10]	     = "85";			// INT spinning notes time (0 means non spin note at all)
			song[3,11]	  	 = "0";				// INT whether the song has correction (0 no, 1 yes)
			song[3,12]		 = "1";				// INTwhether the song published (0 no, 1 yes)


			song[4,0]       	  = "Road To The Wonderland";	// STRING SONGNAME
			song[4,1]	     	  = "130";			// FLOAT BPM
			song[4,2]        	  = "57";			// INT crotchetCount
			song[4,3]        	  = "4";				// INT Levels
			song[4,4]        	  = "169";			// INT Level1Start
			song[4,5]        	  = "6"; 			// INT Level2 time (in note)
			song[4,6]        	  = "291"; 			// INT Level3 start
			song[4,7]        	  = "7";				// INT Level4 time	
			song[4,8]        	  = "409";			// INT song end;
			song[4,9]	     	  = "45";			// INT spinning notes start (0 means non spin note at all)
			song[4,10]	     	  = "59";			// INT spinning notes time (0 means non spin note at all)
			song[4,11]	  		  = "0";				// INT whether the song has correction (0 no, 1 yes)
			song[4,12]			  = "1";				// INTwhether the song published (0 no, 1 yes)




			

			song[5,0]        = "Angel Garden";	// STRING SONGNAME
			song[5,1]	     = "120";			// FLOAT BPM
			song[5,2]        = "49";			// INT crotchetCount
			song[5,3]        = "1";				// INT Levels
			song[5,4]        = "116";			// INT Level1Start
			song[5,5]        = "5"; 			// INT Level2 time (in note)
			song[5,6]        = "236"; 			// INT Level3 start
			song[5,7]        = "6";				// INT Level4 time	
			song[5,8]        = "347";			// INT song end;
			song[5,9]	     = "32";			// INT spinning notes start (0 means non spin note at all)
			song[5,10]	     = "47";			// INT spinning notes time (0 means non spin note at all)
			song[5,11]	  	 = "0";				// INT whether the song has correction (0 no, 1 yes)
			song[5,12]		 = "1";				// INTwhether the song published (0 no, 1 yes)


			song[6,0]        = "Khaos Rising";	// STRING SONGNAME
			song[6,1]	     = "130";			// FLOAT BPM
			song[6,2]        = "53";			// INT crotchetCount
			song[6,3]        = "6";				// INT Levels
			song[6,4]        = "202";			// INT Level1Start
			song[6,5]        = "6"; 			// INT Level2 time (in note)
			song[6,6]        = "281"; 			// INT Level3 start
			song[6,7]        = "7";				// INT Level4 time	
			song[6,8]        = "371";			// INT song end;
			song[6,9]	     = "44";			// INT spinning notes start (0 means non spin note at all)
			song[6,10]	     = "58";			// INT spinning notes time (0 means non spin note at all)
			song[6,11]	  	 = "0";				// INT whether the song has correction (0 no, 1 yes)
			song[6,12]		 = "1";				// INTwhether the song published (0 no, 1 yes)

			song[7,0]        = "Endless Battle";	// STRING SONGNAME
			song[7,1]	     = "100";			// FLOAT BPM
			song[7,2]        = "45";			// INT crotchetCount
			song[7,3]        = "6";				// INT Levels
			song[7,4]        = "181";			// INT Level1Start
			song[7,5]        = "6"; 			// INT Level2 time (in note)
			song[7,6]        = "262"; 			// INT Level3 start
			song[7,7]        = "7";				// INT Level4 time	
			song[7,8]        = "353";			// INT song end;
			song[7,9]	     = "42";			// INT spinning notes start (0 means non spin note at all)
			song[7,10]	     = "57";			// INT spinning notes time (0 means non spin note at all)
			song[7,11]	  	 = "1";				// INT whether the song has correction (0 no, 1 yes)
			song[7,12]		 = "1";				// INTwhether the song published (0 no, 1 yes)



			song[8,0]       	  = "Magical Dream";// STRING SONGNAME
			song[8,1]	    	  = "135";			// FLOAT BPM
			song[8,2]       	  = "57";			// INT crotchetCount
			song[8,3]       	  = "4";				// INT Levels
			song[8,4]        	  = "173";			// INT Level1Start
			song[8,5]       	  = "6"; 			// INT Level2 time (in note)
			song[8,6]       	  = "294"; 			// INT Level3 start
			song[8,7]       	  = "7";				// INT Level4 time	
			song[8,8]       	  = "389";			// INT song end;
			song[8,9]	    	  = "50";			// INT spinning notes start (0 means non spin note at all)
			song[8,10]	    	  = "63";			// INT spinning notes time (0 means non spin note at all)
			song[8,11]	    	  = "0";				// INT whether the song has correction (0 no, 1 yes)
			song[8,12]			  = "1";				// INTwhether the song published (0 no, 1 yes)



			
			song[9,0]        = "Theme Of Moji";	// STRING SONGNAME
			song[9,1]	     = "135";			// FLOAT BPM
			song[9,2]        = "51";			// INT crotchetCount
			song[9,3]        = "1";				// INT Levels
			song[9,4]        = "117";			// INT Level1Start
			song[9,5]        = "4"; 			// INT Level2 time (in note)
			song[9,6]        = "224"; 			// INT Level3 start
			song[9,7]        = "5";				// INT Level4 time	
			song[9,8]        = "298";			// INT song end;
			song[9,9]	     = "57";			// INT spinning notes start (0 means non spin note at all)
			song[9,10]	     = "70";			// INT spinning notes time (0 means non spin note at all)
			song[9,11]	  	 = "0";				// INT whether the song has correction (0 no, 1 yes)
			song[9,12]		 = "1";				// INTwhether the song published (0 no, 1 yes)



			song[10,0]       = "Dark Rose";		// STRING SONGNAME
			song[10,1]	     = "160";			// FLOAT BPM
			song[10,2]       = "59";			// INT crotchetCount
			song[10,3]       = "7";				// INT Levels
			song[10,4]       = "236";			// INT Level1Start
			song[10,5]       = "9"; 			// INT Level2 time (in note)
			song[10,6]       = "349"; 			// INT Level3 start
			song[10,7]       = "8";				// INT Level4 time	
			song[10,8]       = "433";			// INT song end;
			song[10,9]	     = "36";			// INT spinning notes start (0 means non spin note at all)
			song[10,10]	     = "47";			// INT spinning notes time (0 means non spin note at all)
			song[10,11]	  	 = "0";				// INT whether the song has correction (0 no, 1 yes)
			song[10,12]		 = "1";				// INTwhether the song published (0 no, 1 yes)


		// For rows whose column 12 is not 1, column 10 becomes the span from column 9 to column 10
		// and column 9 is set to 0. Example: 41 and 56 become 0 and 15. Rows marked 1 keep their
		// values as written.
		for(int i=1; i<=howManySong; i++)
		{ 	if(int.Parse(song[i,12])==1) continue;
			 
			song[i,10] = (int.Parse(song[i,10]) - int.Parse(song[i,9])).ToString();
			song[i,9] = "0";
		}
	}

	///////////////////////////////////////////////////////////////////////////////////////////////
}
