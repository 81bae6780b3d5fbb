/*
 * Device snapshot from GetDeviceState; tests expect Charging on external power and NetworkState
 * names such as wifi or roaming.
 */
namespace Xamarin.InsightsCore.States {
	internal class DeviceState
	{
		public bool Charging { get; set; }
		public int BatteryLevel { get; set; }
		public long TotalMemory { get; set; }
		public string NetworkState { get; set; }
		public string MobileOperator { get; set; }
		public string DeviceOrientation { get; set; }
		public long FreeSpace { get; set; }
	}
}
