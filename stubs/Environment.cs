// Stand-in for the Windows Phone 8 API: the host's part sets whether this is a device or the emulator.
namespace Microsoft.Devices {
	public static class Environment
	{
		public static DeviceType DeviceType { get; set; }
	}
}
