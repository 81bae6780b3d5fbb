// Stand-in for the Windows Phone 8 API.
namespace Microsoft.Phone.Storage {
	public class ExternalStorageDevice
	{
		public string ExternalStorageID { get; set; }
	}
}
