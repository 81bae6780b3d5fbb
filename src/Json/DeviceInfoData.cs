/*
 * Static device description returned by GetDeviceInfoData; the tests expect PlatformID WP80, the
 * system drive first in Drives, external drives sized -1 and a PhysicalSize width of -1.
 */
namespace Xamarin.InsightsCore.Json {
	internal class DeviceInfoData
	{
		public string ApplicationID { get; set; }
		public string PlatformID { get; set; }
		public string Model { get; set; }
		public string Manufacturer { get; set; }
		public string MobileOperator { get; set; }
		public Drive[] Drives { get; set; }
		public long TotalMemory { get; set; }
		public string OS { get; set; }
		public string Version { get; set; }
		public DeviceResolution Resolution { get; set; }
		public DeviceResolution PhysicalSize { get; set; }
		public bool Jailbroken { get; set; }
		public int CpuCount { get; set; }
		public string Locale { get; set; }
	}
}
