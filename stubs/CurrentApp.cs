// Stand-in for the Windows Phone 8 store API: only the app's id, set by the host's part. It checks no licence.
using System;

namespace Windows.ApplicationModel.Store {
	public static class CurrentApp
	{
		public static Guid AppId { get; set; }
	}
}
