// Stand-in for the ex2D plugin's exSpriteAnimation: no sprites are drawn, Play remembers the animation playing.
using UnityEngine;

public class exSpriteAnimation : MonoBehaviour
{
	public string playing;

	public void Play(string name)
	{
		playing = name;
	}
}
