using System;
using Microsoft.Phone.Shell;
using System.Threading.Tasks;

namespace Xamarin.InsightsCore
{
	/// <summary>
	/// Tracks foreground and background state by hooking PhoneApplicationService lifecycle events.
	/// </summary>
	class SuspendManager
	{
		public bool IsBackgrounded;

		public event EventHandler<BackgroundedChangedEventArgs> BackgroundedChanged;
		public event EventHandler<EventArgs> Terminating;

		public SuspendManager ()
		{
			CheckForAppService ();
		}

		void CheckForAppService ()
		{
			if (PhoneApplicationService.Current == null) {
				// Current can still be null at construction, so this polls every 100 ms on a
				// continuation until it is set.
				Task.Delay (100).ContinueWith (task => CheckForAppService ());
				return;
			}

			SetAppService (PhoneApplicationService.Current);
		}

		void SetAppService (PhoneApplicationService appService)
		{
			IsBackgrounded = false;
			// Activated and Launching mean foreground; Deactivated and RunningInBackground mean
			// background.
			appService.Activated += (sender, args) => EmitBackgroundChange (false);
			appService.Launching += (sender, args) => EmitBackgroundChange (false);
			appService.Deactivated += (sender, args) => EmitBackgroundChange (true);
			appService.RunningInBackground += (sender, args) => EmitBackgroundChange (true);
			appService.Closing += ((sender, args) => Terminating (this, args));
		}

		void EmitBackgroundChange (bool state)
		{
			// Repeats are dropped: Deactivated then RunningInBackground both pass true, but only
			// the first raises BackgroundedChanged.
			if (state == IsBackgrounded)
				return;

			IsBackgrounded = state;
			BackgroundedChanged (this, new BackgroundedChangedEventArgs (IsBackgrounded));
		}
    }
}
