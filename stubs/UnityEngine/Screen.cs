// Part of the engine stand-in (Unity is not available here): Screen (size from the host's settings), Cursor, CursorLockMode.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width => Host.ScreenWidth;
		public static int height => Host.ScreenHeight;
		public static bool fullScreen { get; set; }
	}

	public enum CursorLockMode { None, Locked, Confined }

	public static class Cursor
	{
		public static CursorLockMode lockState { get; set; }
		public static bool visible { get; set; } = true;
	}
}
