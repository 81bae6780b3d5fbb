// Stand-in for the Windows Phone 8 API: what the network reports is set, and its change raised, by the host's part.
using System;

namespace Microsoft.Phone.Net.NetworkInformation {
	public static class DeviceNetworkInformation
	{
		public static bool IsNetworkAvailable { get; set; }
		public static bool IsWiFiEnabled { get; set; }
		public static bool IsCellularDataEnabled { get; set; }
		public static bool IsCellularDataRoamingEnabled { get; set; }
		public static string CellularMobileOperator { get; set; }

		public static event EventHandler NetworkAvailabilityChanged;

		public static void RaiseNetworkAvailabilityChanged ()
		{
			NetworkAvailabilityChanged?.Invoke (null, EventArgs.Empty);
		}
	}
}
