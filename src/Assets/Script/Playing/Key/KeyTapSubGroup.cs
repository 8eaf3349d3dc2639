/*
 * Starts a group's animation once, when the opposite bar reaches the key's mirrored X position.
 * Each frame, Update first matches the animation speed to KhaosPlaying.playFactor, then
 * CheckAppear measures the distance; the appeared flag keeps the animation from restarting.
 */
using UnityEngine;
using System;

[Serializable]
public class KeyTapSubGroup : MonoBehaviour
{
	public KhaosPlaying KhaosPlayingScript;
	
	float playFactor;
	
	GameObject barL;
	GameObject barR;
	
	GameObject keyParentTop;
	GameObject keyParent;
	bool appeared = false;
	
	public virtual void Awake () 
	{
		barL = GameObject.Find("BarLGroup");
		barR = GameObject.Find("BarRGroup");
		keyParent = transform.parent.gameObject;
		// The grandparent's name picks the side: KeysR compares against barL, KeysL against barR.
		keyParentTop = keyParent.transform.parent.gameObject;
	}

	public virtual void Start ()
	{
		playFactor = KhaosPlaying.playFactor;
	}

	public virtual void Update () 
	{
		//노트 플레이 시간 변경에 따라 애니메이션 속도 조정
		if(playFactor != KhaosPlaying.playFactor)
		{
			animation["KeyTapSubGroup_Animation"].speed = KhaosPlaying.playFactor;
			playFactor = KhaosPlaying.playFactor;
		}
		
		//각 노트가 화면에 나타나는 시점 체크 및 애니메이션 재생
		CheckAppear();
	}
	
	public virtual void CheckAppear() //각 노트가 화면에 나타나는 시점 체크 및 애니메이션 재생
	{
		if(appeared == false)
		{
			if (keyParentTop.name.Contains("KeysR"))
			{
				if (gameObject.name.Contains("KeyTap")) //KeyTap 포함된 객체 기준
				{
					// The sum is near zero when the bar mirrors the key: barL at 3.5 and a key
					// parent at -2 give 1.5, within 2, so the animation starts.
					if (!(Mathf.Abs(barL.transform.position.x + keyParent.transform.position.x) > 2))
					{
						PlayAnimation();	
						appeared = true;
					}
				}
				else if (gameObject.name.Contains("KeyRev")) //KeyRev 포함된 객체 기준
				{
					// KeyRev objects measure from the nested KeyRevTapSub child instead of the
					// parent itself.
					if (!(Mathf.Abs(barL.transform.position.x + keyParent.transform.Find("KeyRevTapSubGroupStart").transform.Find("KeyRevTapSub").position.x) > 2))
					{
						PlayAnimation();	
						appeared = true;
					}
				}
			}
			else if (keyParentTop.name.Contains("KeysL"))
			{
				if (gameObject.name.Contains("KeyTap"))
				{
					if (!(Mathf.Abs(barR.transform.position.x + keyParent.transform.position.x) > 2))
					{
						PlayAnimation();	
						appeared = true;
					}
				}
				else if (gameObject.name.Contains("KeyRev"))
				{
					if (!(Mathf.Abs(barR.transform.position.x + keyParent.transform.Find("KeyRevTapSubGroupStart").transform.Find("KeyRevTapSub").position.x) > 2))
					{
						PlayAnimation();	
						appeared = true;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Uses the cached playFactor, which Update keeps in step with the global value.
	/// </summary>
	public virtual void PlayAnimation() //KeyTapSubGroup 애니메이션 재생
	{
		animation["KeyTapSubGroup_Animation"].speed = playFactor;
		animation.Play("KeyTapSubGroup_Animation");
	}
}
