/*
 * Argument type for TrackEvent; it carries no data of its own.
 */
using System;

namespace Xamarin.InsightsCore {
	internal class PortableTrackEventArgs : EventArgs
	{
	}
}
