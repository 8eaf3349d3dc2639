/*
 * Destroys spawned clones after one second when the BGA option is 1, or after a quarter second
 * when it is 0; objects without "(Clone)" in their name are left alone.
 */
using UnityEngine;

[System.Serializable]
public class DestroyParticle : MonoBehaviour {

    public virtual void Start () {
        
        if(gameObject.name.Contains("(Clone)")){

            if(PlayerPrefs.GetInt("Pref_OptionBGA") == 1){

            animation.wrapMode = WrapMode.Once;
            Destroy(gameObject, 1);

            }

            if(PlayerPrefs.GetInt("Pref_OptionBGA") == 0){

            Destroy(gameObject, 0.25f);

            }

        }
        
    }
}
