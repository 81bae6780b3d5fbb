// Stand-in for the Windows Phone 8 API: the app's lifecycle service, whose events the host's part raises.
using System;

namespace Microsoft.Phone.Shell {
	public class PhoneApplicationService
	{
		public PhoneApplicationService ()
		{
			Current = this;
		}

		public static PhoneApplicationService Current { get; set; }

		public event EventHandler Launching;
		public event EventHandler Activated;
		public event EventHandler Deactivated;
		public event EventHandler RunningInBackground;
		public event EventHandler Closing;

		/// <summary>
		/// Only this stub has Raise methods; on the phone the system raises these lifecycle events
		/// itself.
		/// </summary>
		public void RaiseLaunching () { Launching?.Invoke (this, EventArgs.Empty); }
		public void RaiseActivated () { Activated?.Invoke (this, EventArgs.Empty); }
		public void RaiseDeactivated () { Deactivated?.Invoke (this, EventArgs.Empty); }
		public void RaiseRunningInBackground () { RunningInBackground?.Invoke (this, EventArgs.Empty); }
		public void RaiseClosing () { Closing?.Invoke (this, EventArgs.Empty); }
	}
}
