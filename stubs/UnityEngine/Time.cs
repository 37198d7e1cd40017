// Stand-in for Unity's Time, written for this project: scaled frame time driven by the engine stand-in.
namespace UnityEngine
{
	public static class Time
	{
		/// <summary>
		/// Plain writable fields here, whereas Unity's deltaTime, time and frameCount are read-only
		/// properties.
		/// </summary>
		public static float deltaTime;
		public static float unscaledDeltaTime;
		public static float time;
		public static float fixedDeltaTime = 0.02f;
		public static float maximumDeltaTime = 0.3333333f;
		public static int frameCount;
		static float sTimeScale = 1f;

		public static float timeScale
		{
			get { return sTimeScale; }
			set { sTimeScale = value < 0f ? 0f : value; }
		}


		internal static void BeginFrame(float realDeltaTime)
		{
			frameCount++;
			unscaledDeltaTime = realDeltaTime;
			deltaTime = Mathf.Min(realDeltaTime, maximumDeltaTime) * sTimeScale;
			time += deltaTime;
		}

		internal static void Reset()
		{
			deltaTime = unscaledDeltaTime = time = 0f;
			fixedDeltaTime = 0.02f;
			sTimeScale = 1f;
			frameCount = 0;
		}
	}
}
