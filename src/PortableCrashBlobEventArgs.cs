/*
 * Argument type for NewCrashBlob; it carries no data of its own.
 */
using System;

namespace Xamarin.InsightsCore {
	internal class PortableCrashBlobEventArgs : EventArgs
	{
	}
}
