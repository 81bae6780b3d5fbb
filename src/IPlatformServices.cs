/*
 * Defines what the core asks of a platform: events for crashes, internal errors, backgrounding,
 * termination, crash blobs, network changes and tracking, plus device and app readings, identity,
 * hashing, time, compression, web posting and a file store keyed by id. Several readings come both
 * as a Task and as a Blocking call with the same result type. The tests and the example attach
 * handlers before calling Ready.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.InsightsCore.Json;
using Xamarin.InsightsCore.States;

namespace Xamarin.InsightsCore {
	internal interface IPlatformServices
	{
		event EventHandler<PortableUnhandledExceptionEventArgs> UnhandledException;
		event EventHandler<PortableUnhandledExceptionEventArgs> InternalException;
		event EventHandler<BackgroundedChangedEventArgs> BackgroundStateChange;
		event EventHandler<EventArgs> Terminating;
		event EventHandler<PortableCrashBlobEventArgs> NewCrashBlob;
		event EventHandler<FuzzyNetworkChangeEventArgs> NetworkChanged;
		event EventHandler<PortableTrackEventArgs> TrackEvent;

		DeviceResolution PhysicalSize { get; }

		void Ready ();
		void InjectMockEventEmitter (IMockUnhandledExceptionEventEmitter eventEmitter);
		IExceptionProcessor GetExceptionProcessor ();
		string GenerateHash (string input);
		/// <summary>
		/// disableInsights defaults to false and reaches handlers as the DisableInsights flag of
		/// the args.
		/// </summary>
		void EmitInternalException (Exception exception, bool disableInsights = false);
		long GetMilliSecondsSinceEpoch ();
		string SystemLogs ();
		AppState GetAppStateBlocking ();
		DeviceState GetDeviceStateBlocking ();
		System.Reflection.Assembly[] GetAssemblies ();
		bool IsBackgrounded ();
		string GetDeviceId ();
		Task<AppState> GetAppState ();
		Task<DeviceState> GetDeviceState ();
		bool IsCompressedStreamSupported ();
		Stream GetCompressedStream (Stream stream, CompressionMode compressionMode);
		IWebPoster CreateWebPoster ();
		IStopwatch GetStopwatch ();
		/// <summary>
		/// In the tests an unknown id reads as an empty stream.
		/// </summary>
		Task<Stream> GetFileReadStream (string id);
		Task<Stream> GetFileWriteStream (string id);
		Stream GetFileWriteStreamBlocking (string id);
		Stream GetFileReadStreamBlocking (string id);
		DeviceInfoData GetDeviceInfoDataBlocking ();
		Task<DeviceInfoData> GetDeviceInfoData ();
		string GetAppVersion ();
		string GetAppExtraVersion ();
		string[] GetDirectoryListing ();
		void DeleteFile (string filename);
		void LogDebug (string message);
		void LogWarning (string message);
	}
}
