using UnityEngine;

[System.Serializable]
public class BpmChange : MonoBehaviour {

    [System.NonSerialized]
    public static float[] bpmChanges;
    [System.NonSerialized]
    public static int[] bpmChangeSector;

    public virtual void Awake () {
    
        bpmChanges = new float[5];
        // One slot longer than bpmChanges so the 1000 entry can follow the last real change
        // sector.
        bpmChangeSector = new int[6];
        

        // Only song ID 7 fills these tables; for any other song both arrays stay all zero.
        if(PreserveVar.lastPlayedSongID == 7){  //--For TerrorZone BPM Change Section--

        bpmChanges[0] = 110;      //From Sector 0~7
        bpmChanges[1] = 120;      //From Sector 9~13 
        bpmChanges[2] = 130;      //From Sector 15~19   
        bpmChanges[3] = 140;      //From Sector 21~27
        bpmChanges[4] = 150;      //From Sector 29~33

        bpmChangeSector[0] = 7;       //At Sector 7
        bpmChangeSector[1] = 13;       //At Sector 13
        bpmChangeSector[2] = 19;       //At Sector 19
        bpmChangeSector[3] = 27;       //At Sector 27
        bpmChangeSector[4] = 33;       //At Sector 33

        // Trailing value far past the last change sector (33), marking the end of the list.
        bpmChangeSector[5] = 1000;

        }
    }
        
}
