namespace Xamarin.InsightsCore {
	/// <summary>
	/// Adds no members; it only satisfies IWebPoster, which declares none.
	/// </summary>
	internal class WebPoster40 : IWebPoster
	{
	}
}
