/*
 * Sets a judgement TextMesh's text from its GameObject name prefix, empty for unknown names, then
 * plays its animation and destroys the object 0.25 seconds later.
 */
using UnityEngine;
using System;

[Serializable]
public class KeyJudge : MonoBehaviour
{
	private KhaosPlaying KhaosPlayingScript;
	
	public virtual void Start() //Judgement 3D Text
	{
		if(gameObject.name.StartsWith("Perfect3DText")) 
		{
			((TextMesh)GetComponent(typeof(TextMesh))).text = "PERFECT!!!";
		}
		else if(gameObject.name.StartsWith("Good3DText")) 
		{
			((TextMesh)GetComponent(typeof(TextMesh))).text = "GOOD";
		}
		else if(gameObject.name.StartsWith("Bad3DText")) 
		{
			((TextMesh)GetComponent(typeof(TextMesh))).text = "BAD";
		}
		else if(gameObject.name.StartsWith("Miss3DText")) 
		{
			((TextMesh)GetComponent(typeof(TextMesh))).text = "MISS";
		}
		else 
		{
			((TextMesh)GetComponent(typeof(TextMesh))).text = String.Empty;
		}
		
		gameObject.animation.Play("Judge3DtextAnimation");
		// The object is removed after 0.25 seconds even if the animation runs longer.
		Destroy(gameObject, 0.25f);
	}
}
