// Stand-in for Unity's audio: AudioSource keeps its clip, loop, volume and playing state; nothing is heard.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; } = 1f;
		public bool isPlaying { get; private set; }
		private bool paused;

		public void Play()
		{
			isPlaying = true;
			paused = false;
		}

		public void Stop()
		{
			isPlaying = false;
			paused = false;
		}

		public void Pause()
		{
			paused = isPlaying;
			isPlaying = false;
		}

		public void UnPause()
		{
			if (paused)
				isPlaying = true;
			paused = false;
		}

		public void PlayOneShot(AudioClip clip)
		{
		}
	}

	public class AudioClip : Object
	{
		public float length { get; set; }
	}
}
