/*
 * Member-less type that GetExceptionProcessor returns; DefaultExceptionProcessor implements it.
 */
namespace Xamarin.InsightsCore {
	internal interface IExceptionProcessor
	{
	}
}
