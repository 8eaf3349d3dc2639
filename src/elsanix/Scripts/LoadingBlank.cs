/*
 * Waits one second on a blank scene, then loads either the last played song's stage or the main
 * menu.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class LoadingBlank : MonoBehaviour {

	public virtual void Awake ()  {
		// WaitForSeconds runs on scaled time, so a paused scale would stall this load.
		Time.timeScale = 1f;
	}

	public virtual IEnumerator Start ()  {
		yield return new WaitForSeconds(1f);
		if (PreserveVar.loadingScene == 0) {
			string stageName = "Stage" + PreserveVar.lastPlayedSongID;
			Application.LoadLevel(stageName);
		} else if (PreserveVar.loadingScene == 1) {
			Application.LoadLevel("MainMenu");
		}
	}
}
