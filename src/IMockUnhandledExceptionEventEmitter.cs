/*
 * Lets a test emitter feed UnhandledException events into PlatformServices through
 * InjectMockEventEmitter.
 */
using System;

namespace Xamarin.InsightsCore {
	internal interface IMockUnhandledExceptionEventEmitter
	{
		event EventHandler<PortableUnhandledExceptionEventArgs> UnhandledException;
	}
}
