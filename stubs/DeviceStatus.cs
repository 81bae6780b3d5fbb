// Stand-in for the Windows Phone 8 API: what the device reports is set by the host's part.
namespace Microsoft.Phone.Info {
	public static class DeviceStatus
	{
		public static long ApplicationCurrentMemoryUsage { get; set; }
		public static long DeviceTotalMemory { get; set; }
		public static PowerSource PowerSource { get; set; }
		public static string DeviceName { get; set; }
		public static string DeviceManufacturer { get; set; }
	}
}
