using UnityEngine;
using System;

/// <summary>
/// A single note. Its lane (z) decides which bar judges it: below 25 the left bar, 25 up to 35 the
/// right bar, and 35 or more it is not judged.
/// </summary>
[Serializable]
public class KeyStandard : MonoBehaviour
{
	public KhaosPlaying KhaosPlayingScript;
	
	float playFactor;

	GameObject barL;
	GameObject barR;
	bool passed = false;
	bool appeared = false;
	bool clapped = PreserveVar.clappedDisabled;
	BoxCollider colliderBox;
	
	int BGAPlay;
	
	public virtual void Awake () 
	{
		// Hidden by zero x and y scale. Nothing in this class restores the scale, so the begin
		// animation has to.
		gameObject.transform.localScale = new Vector3(0, //애니메이션 키가 보이지 않도록 비활성화 상태로 각 값이 완전히 계산될때까지 숨김
		                                              gameObject.transform.localScale.y,
		                                              gameObject.transform.localScale.z);
		gameObject.transform.localScale = new Vector3(gameObject.transform.localScale.x,
		                                              0,
		                                              gameObject.transform.localScale.z);
		
		barL = GameObject.Find("BarLGroup");
		barR = GameObject.Find("BarRGroup");
		colliderBox = (BoxCollider)gameObject.collider;

		// PlayerPrefs.GetInt returns 0 when the key is unset, so the animation-skipping path is
		// the default.
		BGAPlay = PlayerPrefs.GetInt("Pref_OptionBGA");
	}

	public virtual void Start ()
	{
		playFactor = KhaosPlaying.playFactor;
	}

	public virtual void Update()
	{	
		//노트 플레이 시간 변경에 따라 애니메이션 속도 조정
		if(playFactor != KhaosPlaying.playFactor)
		{
			animation["KeyLoop_Animation"].speed = KhaosPlaying.playFactor;
			playFactor = KhaosPlaying.playFactor;
		}
		
		//각 노트 치기 시점 체크
		CheckPosition();
		
		//각 노트가 화면에 나타나는 시점 체크 및 애니메이션 재생
		CheckAppear();
	}
	
	public virtual void CheckPosition() //각 노트 치기 시점 체크
	{
		if(passed == false) //노트가 지나지 않은 상태일 때
		{
			// Judging waits until the collider has been given a width.
			if(colliderBox.size.x != 0) //애니메이션이 완료되어 콜라이더의 너비가 0이 아닐 때
			{
				if(transform.position.z < 35) //노트의 Z축 좌표가 35.00보다 작을 때
				{
					if(transform.position.z < 25) //노트의 Z축 좌표가 25.00보다 작을 때
					{
						// Miss when the bar is more than 1.3 past the key. With the key at x 0, a
						// left bar at 1.4 is a miss, while a bar at 0.5 claps once.
						if(barL.transform.position.x - transform.position.x <= 1.3f) //L막대와 키가 있는 X축 좌표의 차이가 1.3보다 작거나 같을 때
						{
							// clapped starts as PreserveVar.clappedDisabled, so when that is true
							// no clap ever plays.
							if(clapped != true) //박수 소리를 내지 않았을 때
							{
								if(barL.transform.position.x - transform.position.x > 0) //막대가 키를 지나갔을 때
								{
									clapped = true;
									KhaosPlayingScript.ClapSound();
								}
							}
						}
						else //막대 좌표가 키 좌표로부터 1.3을 넘도록 치지 못했을 경우
						{
							PlayMiss();
						}
					}
					else //노트의 Z축 좌표가 25.00 이상일 때
					{
						if(transform.position.z < 35) //노트의 Z축 좌표가 35.00보다 작을 때
						{
							if(transform.position.x - barR.transform.position.x <= 1.3f) //키와 R막대의 X축 좌표 차이가 1.3보다 작거나 같을 때
							{
								if(clapped != true) //박수 소리를 내지 않았을 때
								{
									if(transform.position.x - barR.transform.position.x > 0) //막대가 키를 지나갔을 때
									{
										clapped = true;
										KhaosPlayingScript.ClapSound();
									}
								}
							}
							else //막대 좌표가 키 좌표로부터 1.3을 넘도록 치지 못했을 경우
							{
								PlayMiss();
							}
						}
					}
				}
			}
		}
	}
	
	public virtual void CheckAppear() //각 노트가 화면에 나타나는 시점 체크 및 애니메이션 재생
	{
		if(appeared == false)
		{
			if (gameObject.transform.parent.gameObject.name.Contains("KeysR"))
			{
				// Shows when the bar is within keyShowTiming of the key's mirrored x. A key at 1.0
				// shows while the bar is in [-1.0 - t, -1.0 + t].
				if (!(Mathf.Abs(barL.transform.position.x + transform.position.x) > PreserveVar.keyShowTiming))
				{
					PlayAnimation();
					appeared = true;
				}
				
			}
			else if (gameObject.transform.parent.gameObject.name.Contains("KeysL"))
			{
				if (!(Mathf.Abs(barR.transform.position.x + transform.position.x) > PreserveVar.keyShowTiming))
				{
					PlayAnimation();
					appeared = true;
				}
			}
		}
	}
	
	public virtual void PlayAnimation() //KeyBegin, KeyLoop 애니메이션 재생 분리
	{
		animation["KeyBegin_Animation"].speed = playFactor;
		animation.Play("KeyBegin_Animation");
		
		if(BGAPlay == 0) { return; } //애니메이션 진행 건너뜀 (속도 최적화 / Skip Animation)
		
		AnimationState state = animation.PlayQueued("KeyLoop_Animation");
		state.speed = playFactor;
	}
	
	public virtual void PlayMiss() //터치 키 처리
	{
		KhaosPlayingScript.MissJudge3DTextUpdate();
		
		animation["KeyEnd_Animation"].speed = playFactor;
		animation.Play("KeyEnd_Animation"); //Key 확인 -> 실행
		
		gameObject.collider.enabled = false;
		
		// passed stops all later judging, so the miss is reported only once.
		passed = true;
		
		if(BGAPlay == 0) 
		{ 
			Instantiate(KhaosPlayingScript.Miss3DText2, gameObject.transform.position, transform.rotation);
		}
		else 
		{ 
			Instantiate(KhaosPlayingScript.Miss3DText, gameObject.transform.position, transform.rotation);
		}
	}
	
}
