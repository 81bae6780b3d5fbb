/*
 * Height and width pair; tests expect width -1 for PhysicalSize.
 */
namespace Xamarin.InsightsCore.Json {
	internal class DeviceResolution
	{
		public int Height { get; set; }
		public int Width { get; set; }
	}
}
