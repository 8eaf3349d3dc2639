/*
 * Keeps this object alive across scene loads by marking it during Awake.
 */
using UnityEngine;

[System.Serializable]
public class DontDestroyObject : MonoBehaviour {

	public virtual void Awake () {
	
		DontDestroyOnLoad(this);	
	
	}
	
}
