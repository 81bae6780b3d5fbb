// Stand-in for the Windows Phone 8 API: the host's part sets the publisher host id.
namespace Windows.Phone.System.Analytics {
	public static class HostInformation
	{
		public static string PublisherHostId { get; set; }
	}
}
