/*
 * App snapshot from GetAppState: memory use, orientation text and backgrounded flag.
 */
namespace Xamarin.InsightsCore.States {
	internal class AppState
	{
		public long MemoryUse { get; set; }
		public string Orientation { get; set; }
		public bool Backgrounded { get; set; }
	}
}
