/*
 * Direction asked of GetCompressedStream: compress a stream or decompress it.
 */
namespace Xamarin.InsightsCore {
	internal enum CompressionMode
	{
		Compress,
		Decompress
	}
}
