using UnityEngine;
using System;

/// <summary>
/// Moves a key group between lanes. Every group starts on the top lane (z 40) and drops once the
/// opposite bar passes a threshold.
/// </summary>
[Serializable]
public class KeySet : MonoBehaviour
{
	//view point
	//+를 향하는 방향은 왼쪽, -를 향하는 방향이 오른쪽
	//position.x+ = left, position.x- = Right  
	
	//Top - z = 40
	//Middle - z = 30
	//Bottom - z = 20
	
	public KhaosPlaying KhaosPlayingScript;
	
	GameObject barL;
	GameObject barR;
	float playFactor;
	
	public virtual void Awake () //막대기 객체 가져옴
	{
		barL = GameObject.Find("BarLGroup");
		barR = GameObject.Find("BarRGroup");
	}

	public virtual void Start ()
	{
		gameObject.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, 40);
	}

	public virtual void Update ()
	{
		CheckPosition(); //막대기 위치 체크
	}
	
	public virtual void CheckPosition() //막대기 위치 체크
	{
		float BarLTiming;
		float BarRTiming;
		
		if(gameObject.name.Contains("KeysR")) //키 이름이 KeysR을 포함할 때
		{
			BarLTiming = barL.transform.position.x;
			
			// KeysR groups follow the left bar and drop to the middle lane (z 30) once it reaches
			// 2.5 or more. Nothing here moves them back up.
			if(BarLTiming >= 2.5f) //막대기 X위치가 2.5보다 크거나 같을 때
			{
				gameObject.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, 30/*여기서 재정렬됨*/); //막대기 X위치가 2.5 이상일 경우 30으로 재구성
			}
		}
		else if(gameObject.name.Contains("KeysL")) //키 이름이 KeysL을 포함할 때
		{
			BarRTiming = barR.transform.position.x;
			
			// KeysL groups follow the right bar and drop to the bottom lane (z 20) once it reaches
			// -2.5 or less.
			if(BarRTiming <= -2.5f) //막대기 X위치가 -2.5보다 작거나 같을 때
			{
				gameObject.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, 20/*여기서 재정렬됨*/); //막대기 X위치가 -2.5 이하일 경우 20으로 재구성
			}
		}
	}
}
