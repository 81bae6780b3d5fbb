/*
 * Implements the member-less IExceptionProcessor interface and adds no members itself.
 */
namespace Xamarin.InsightsCore {
	internal class DefaultExceptionProcessor : IExceptionProcessor
	{
	}
}
