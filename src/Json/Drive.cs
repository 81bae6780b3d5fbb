/*
 * Storage entry with a name and a size; tests expect -1 for external cards.
 */
namespace Xamarin.InsightsCore.Json {
	internal class Drive
	{
		public string Name { get; set; }
		public long Size { get; set; }
	}
}
