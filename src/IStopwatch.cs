/*
 * Member-less timing type; PlatformStopWatch supplies it by deriving from Stopwatch.
 */
namespace Xamarin.InsightsCore {
	internal interface IStopwatch
	{
	}
}
