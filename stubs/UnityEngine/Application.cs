// Part of the engine stand-in (Unity is not available here): Application (page calls go to the host, frame rate settings, quit).
namespace UnityEngine
{
	public static class Application
	{
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }

		// A call to the hosting page's script.
		public static void ExternalCall(string functionName, params object[] args) => Host.OnExternalCall?.Invoke(functionName, args);

		// Sends OnApplicationQuit; the host's frames go on until its input ends or `quit`.
		public static void Quit()
		{
			PlayerLoop.Quit();
		}
	}
}
