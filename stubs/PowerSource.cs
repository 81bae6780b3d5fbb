// Stand-in for the Windows Phone 8 API.
namespace Microsoft.Phone.Info {
	public enum PowerSource
	{
		Battery,
		External
	}
}
