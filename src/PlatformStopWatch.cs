/*
 * Gives IStopwatch the behaviour of System.Diagnostics.Stopwatch by inheritance, adding nothing.
 */
using System.Diagnostics;

namespace Xamarin.InsightsCore {
	internal class PlatformStopWatch : Stopwatch, IStopwatch
	{
	}
}
