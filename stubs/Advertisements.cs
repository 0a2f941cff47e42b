// Stand-in for Unity's ad service (UnityEngine.Advertisements), written for this project: an ad is
// always ready, and Show counts the ads shown.
namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		public static int ShownCount { get; private set; }

		static Advertisement() { EngineHost.reset += () => ShownCount = 0; }

		public static bool IsReady() { return true; }
		public static void Show()
		{
			ShownCount++;
			Debug.Log("Video ad shown");
		}
	}
}
