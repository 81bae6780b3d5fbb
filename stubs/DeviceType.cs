// Stand-in for the Windows Phone 8 API.
namespace Microsoft.Devices {
	public enum DeviceType
	{
		Device,
		Emulator
	}
}
