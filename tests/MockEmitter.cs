/*
 * Lets a test fire UnhandledException on demand, carrying its exception with DisableInsights
 * false.
 */
using System;
using Xamarin.InsightsCore;

namespace Tests {
	class MockEmitter : IMockUnhandledExceptionEventEmitter
	{
		public event EventHandler<PortableUnhandledExceptionEventArgs> UnhandledException;

		public void Raise (Exception exception)
		{
			UnhandledException (this, new PortableUnhandledExceptionEventArgs (exception, false));
		}
	}
}
