// Stand-in for the Windows Phone 8 API: the host's part sets the charge left.
namespace Windows.Phone.Devices.Power {
	public class Battery
	{
		static readonly Battery battery = new Battery ();

		public static Battery GetDefault ()
		{
			return battery;
		}

		public int RemainingChargePercent { get; set; }
	}
}
