/*
 * Carries the FuzzyNetworkState for NetworkChanged, fixed when the args are built.
 */
using System;

namespace Xamarin.InsightsCore {
	internal class FuzzyNetworkChangeEventArgs : EventArgs
	{
		public FuzzyNetworkChangeEventArgs (FuzzyNetworkState state)
		{
			State = state;
		}

		public FuzzyNetworkState State { get; private set; }
	}
}
