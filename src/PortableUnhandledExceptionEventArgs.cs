/*
 * Shared by UnhandledException and InternalException: the exception plus DisableInsights, set by
 * the two-argument constructor or later through the public setters.
 */
using System;

namespace Xamarin.InsightsCore {
	internal class PortableUnhandledExceptionEventArgs : EventArgs
	{
		public PortableUnhandledExceptionEventArgs ()
		{
		}

		public PortableUnhandledExceptionEventArgs (Exception exception, bool disableInsights)
		{
			Exception = exception;
			DisableInsights = disableInsights;
		}

		public Exception Exception { get; set; }
		public bool DisableInsights { get; set; }
	}
}
