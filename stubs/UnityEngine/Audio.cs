// Stand-in for Unity 4's AudioClip and AudioSource: silent clips whose play position advances with real time.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public int samples;
		public int frequency;

		public float length { get { return samples / (float)frequency; } }

		/// <summary>
		/// The channels and stream arguments are dropped here, whereas Unity's clip keeps its
		/// channel count.
		/// </summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.samples = lengthSamples;
			clip.frequency = frequency;
			return clip;
		}
	}

	public class AudioSource : Behaviour
	{
		AudioClip audioClip;
		double position;
		float audioVolume = 1;
		public bool loop;
		public bool isPlaying;

		public AudioClip clip
		{
			get { return audioClip; }
			set
			{
				audioClip = value;
				position = 0;
			}
		}

		public float volume
		{
			get { return audioVolume; }
			set { audioVolume = Mathf.Clamp01(value); }
		}

		public int timeSamples
		{
			get { return (int)position; }
			set { position = value; }
		}

		public float time
		{
			get { return audioClip == null ? 0 : (float)(position / audioClip.frequency); }
			set { position = audioClip == null ? 0 : value * (double)audioClip.frequency; }
		}

		public void Play()
		{
			if (audioClip != null) isPlaying = true;
		}

		public void Pause()
		{
			isPlaying = false;
		}

		internal void Advance(float dt)
		{
			if (!isPlaying) return;
			position += dt * (double)audioClip.frequency;
			if (position < audioClip.samples) return;
			if (loop) position -= audioClip.samples;
			else
			{
				position = audioClip.samples;
				isPlaying = false;
			}
		}
	}
}
