/*
 * Carries the new backgrounded flag for BackgroundStateChange, set once in the constructor.
 */
using System;

namespace Xamarin.InsightsCore {
	internal class BackgroundedChangedEventArgs : EventArgs
	{
		public BackgroundedChangedEventArgs (bool isBackgrounded)
		{
			IsBackgrounded = isBackgrounded;
		}

		public bool IsBackgrounded { get; private set; }
	}
}
