// Stand-in for Unity's audio types, written for this project: plain state holders (nothing is heard).
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length = 1f;
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool mute;
		public bool loop;
		public bool playOnAwake = true;
		public float pitch = 1f;
		public float volume = 1f;
		public float time;
		bool mIsPlaying;
		bool mIsPaused;

		public bool isPlaying { get { return mIsPlaying && !mIsPaused; } }
		public void Play() { mIsPlaying = true; mIsPaused = false; time = 0f; }
		/// <summary>
		/// The delay is ignored; Unity starts playing after that many samples.
		/// </summary>
		public void Play(ulong delay) { Play(); }
		public void Stop() { mIsPlaying = false; mIsPaused = false; }
		public void Pause() { mIsPaused = true; }
	}
}
