// Stand-in for the Windows Phone 8 API: the host's part lists the external storage devices.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Microsoft.Phone.Storage {
	public static class ExternalStorage
	{
		public static IEnumerable<ExternalStorageDevice> Devices { get; set; } = new ExternalStorageDevice[0];

		public static Task<IEnumerable<ExternalStorageDevice>> GetExternalStorageDevicesAsync ()
		{
			return Task.FromResult (Devices);
		}
	}
}
