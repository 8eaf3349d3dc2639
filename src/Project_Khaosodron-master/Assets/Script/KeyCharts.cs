/*
 * Gathers per-sector key groups from the chart for the chosen difficulty and reveals them one
 * sector at a time. Awake reads the sector count and BPM from the selected song's row in
 * PreserveVar.song. It sizes the keys array to hold sectors 0 through that count, then fills the
 * array by looking up children by name. Each DisplayKey call activates the next sector and
 * destroys the group three sectors back.
 */
using UnityEngine;

[System.Serializable]
public class KeyCharts : MonoBehaviour {

    float songBPM;
    int i;

    public GameObject[] keyCharts;
    public int startingSector;

    [System.NonSerialized]
    public static int loadDifficulty;
    int howManyKeySectors;

    GameObject[] keys;

    public virtual void Awake () {

    i = 0;

    // Column 2 of the song row holds the sector count and column 1 the BPM, and both are parsed
    // from strings.
    howManyKeySectors = int.Parse(PreserveVar.song[PreserveVar.lastPlayedSongID, 2]);
    songBPM = int.Parse(PreserveVar.song[PreserveVar.lastPlayedSongID, 1]);

    keys = new GameObject[howManyKeySectors + 1];
    
    loadDifficulty = PreserveVar.selectedDifficulty;
    
    LoadKeyChart();
    
    }

    public virtual void LoadKeyChart () {

        // Difficulty 0 fills slots from startingSector upward, while difficulties 1 and 2 fill
        // them from 0.
        if(loadDifficulty == 0){

            for(var i = startingSector; i <= howManyKeySectors; i++) {

                // Even sectors are found under a child named like 4_KeysR, and odd sectors under
                // one named like 5_KeysL.
                if(i % 2 == 0){

                keys[i] = keyCharts[0].gameObject.transform.Find(i + "_KeysR").gameObject;        

                }
                else if(i % 2 == 1){

                keys[i] = keyCharts[0].gameObject.transform.Find(i + "_KeysL").gameObject;

                }

            }
        }
        else if(loadDifficulty == 1){

            for(var i = 0; i <= howManyKeySectors; i++) {

                if(i % 2 == 0){

                keys[i] = keyCharts[1].gameObject.transform.Find(i + "_KeysR").gameObject;  

                }
                else if(i % 2 == 1){

                keys[i] = keyCharts[1].gameObject.transform.Find(i + "_KeysL").gameObject;

                }

            }
        }
        else if(loadDifficulty == 2){

            for(var i = 0; i <= howManyKeySectors; i++) {

                if(i % 2 == 0){

                keys[i] = keyCharts[2].gameObject.transform.Find(i + "_KeysR").gameObject;

                }
                else if(i % 2 == 1){

                keys[i] = keyCharts[2].gameObject.transform.Find(i + "_KeysL").gameObject;

                }

            }
        }
    }

    public virtual void DisplayKey () {
        
        if(startingSector < keys.Length){

            if(startingSector > 2){  
                //Terra로 인해 Key의 지속 재생시간 3박자 이상인 경우 전 마디의 keys 제거//
                var oldKey = keys[startingSector - 3];

                Destroy(oldKey);

            }

            keys[startingSector].SetActive(true);
            startingSector += 1;

        }
  

    }

}
