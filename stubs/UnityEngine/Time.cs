// Part of the engine stand-in (Unity is not available here): Time (real seconds since start, taken at the start of each frame).
using System;
using System.Diagnostics;

namespace UnityEngine
{
	public static class Time
	{
		static readonly Stopwatch clock = Stopwatch.StartNew();

		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static int frameCount { get; private set; }
		public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;

		// Start of a frame; like Unity, one frame's step is at most 1/3 s.
		internal static void Advance()
		{
			float now = realtimeSinceStartup;
			deltaTime = Math.Min(now - time, 1f / 3f);
			time = now;
			frameCount++;
		}
	}
}
