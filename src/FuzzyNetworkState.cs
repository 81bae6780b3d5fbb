/*
 * Coarse network class for NetworkChanged; tests map cellular to Limited, roaming to Expensive.
 */
namespace Xamarin.InsightsCore {
	internal enum FuzzyNetworkState
	{
		None,
		Limited,
		Unlimited,
		Expensive
	}
}
