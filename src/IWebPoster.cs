/*
 * Member-less type that CreateWebPoster returns; WebPoster40 implements it.
 */
namespace Xamarin.InsightsCore {
	internal interface IWebPoster
	{
	}
}
