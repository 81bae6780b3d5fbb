/*
 * Windows Phone implementation of IPlatformServices that collects device, app and network state,
 * maps isolated-storage files to streams by id, hashes strings and relays process events. The
 * default constructor routes AppDomain unhandled exceptions, SuspendManager backgrounding and
 * termination, and network-availability changes into this class's own events, which are raised
 * with this instance as sender. The mock constructor hooks only a test emitter, so suspendManager
 * stays null on that path. Each async getter runs its Blocking counterpart on the thread pool.
 * Ready raises the first network state, so subscribers should attach before calling it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using Microsoft.Phone.Info;
using Microsoft.Phone.Net.NetworkInformation;
using Microsoft.Phone.Storage;
using Windows.ApplicationModel.Store;
using Windows.Graphics.Display;
using Windows.Phone.Devices.Power;
using Windows.Phone.System.Analytics;
using Xamarin.InsightsCore.Json;
using Xamarin.InsightsCore.States;

namespace Xamarin.InsightsCore {
	internal class PlatformServices : IPlatformServices
	{
		private readonly SuspendManager suspendManager;

		public PlatformServices ()
		{
			// Each unhandled exception in the process is cast to Exception and passed through
			// HandleException to UnhandledException.
			AppDomain.CurrentDomain.UnhandledException += CurrentDomainOnUnhandledException;

			this.suspendManager = new SuspendManager ();
			// The lambdas replace the sender with this, so subscribers see the platform services
			// instance rather than the SuspendManager.
			this.suspendManager.BackgroundedChanged += (sender, args) => BackgroundStateChange (this, args);
			this.suspendManager.Terminating += (sender, args) => Terminating (this, args);

			// Every availability change recomputes the coarse network state and raises
			// NetworkChanged with it.
			DeviceNetworkInformation.NetworkAvailabilityChanged += (sender, args) => EmitNetworkChanged (GetFuzzyNetworkState ());
		}

		/// <summary>
		/// Test constructor: it wires only the mock emitter and sets up no AppDomain, suspend or
		/// network hooks, so suspendManager remains null.
		/// </summary>
		public PlatformServices (IMockUnhandledExceptionEventEmitter eventEmitter)
		{
			if (eventEmitter != null)
				eventEmitter.UnhandledException += MockOnUnhandledException;
		}

		/// <summary>
		/// A height and width of -1 mark the value as unavailable; each read builds a new instance.
		/// </summary>
		public static DeviceResolution Resolution {
			get { return new DeviceResolution { Height = -1, Width = -1 }; }
		}

		public DeviceResolution PhysicalSize {
			get { return new DeviceResolution { Height = -1, Width = -1 }; }
		}

		public event EventHandler<PortableUnhandledExceptionEventArgs> UnhandledException;
		public event EventHandler<PortableUnhandledExceptionEventArgs> InternalException;
		public event EventHandler<BackgroundedChangedEventArgs> BackgroundStateChange;
		public event EventHandler<EventArgs> Terminating;
		public event EventHandler<PortableCrashBlobEventArgs> NewCrashBlob;

		/// <summary>
		/// With no handlers the raise is skipped, and a NullReferenceException thrown while raising
		/// is swallowed rather than reaching the network callback.
		/// </summary>
		private void EmitNetworkChanged (FuzzyNetworkState state)
		{
			try
			{
				if (NetworkChanged != null)
					NetworkChanged (this, new FuzzyNetworkChangeEventArgs (state));
			}
			catch (NullReferenceException)
			{
			}
		}

		public event EventHandler<FuzzyNetworkChangeEventArgs> NetworkChanged;
		public event EventHandler<PortableTrackEventArgs> TrackEvent;

		/// <summary>
		/// Raises the current state once, so subscribers that attached after construction get an
		/// initial value without waiting for a change.
		/// </summary>
		public void Ready ()
		{
			EmitNetworkChanged (GetFuzzyNetworkState ());
		}

		public void InjectMockEventEmitter (IMockUnhandledExceptionEventEmitter eventEmitter)
		{
			if (eventEmitter != null)
				eventEmitter.UnhandledException += MockOnUnhandledException;
		}

		public IExceptionProcessor GetExceptionProcessor ()
		{
			return new DefaultExceptionProcessor ();
		}

		/// <summary>
		/// Hashes the UTF-16 little-endian bytes of input with SHA-256 and formats the 32-byte
		/// digest as uppercase hex pairs joined by hyphens, which gives 32×2 + 31 = 95 characters;
		/// a null input throws from GetBytes.
		/// </summary>
		public string GenerateHash (string input)
		{
			var sha256 = new SHA256Managed ();

			byte[] digest = sha256.ComputeHash (Encoding.Unicode.GetBytes (input));

			return BitConverter.ToString (digest);
		}

		/// <summary>
		/// disableInsights travels in the event args, and nothing is raised when there are no
		/// subscribers.
		/// </summary>
		public void EmitInternalException (Exception exception, bool disableInsights = false)
		{
			if (InternalException == null)
				return;

			try {
				InternalException (this, new PortableUnhandledExceptionEventArgs (exception, disableInsights));
			}
			catch (NullReferenceException) {
			}
		}

		public long GetMilliSecondsSinceEpoch ()
		{
			// The cast truncates the fractional milliseconds since the Unix epoch toward zero.
			return (long) DateTime.UtcNow.Subtract (new DateTime (1970, 1, 1)).TotalMilliseconds;
		}

		public string SystemLogs ()
		{
			return "";
		}

		/// <summary>
		/// Orientation is always "unknown", and Backgrounded reads suspendManager.
		/// </summary>
		public AppState GetAppStateBlocking ()
		{
			return new AppState {
				MemoryUse = DeviceStatus.ApplicationCurrentMemoryUsage,
				Orientation = "unknown",
				Backgrounded = IsBackgrounded ()
			};
		}

		public DeviceState GetDeviceStateBlocking ()
		{
			// An external power source counts as charging whatever the battery level.
			bool isCharging = DeviceStatus.PowerSource == PowerSource.External;
			int batteryLevel = Battery.GetDefault ().RemainingChargePercent;
			long memory = DeviceStatus.DeviceTotalMemory;
			string state = GetNetworkState ();
			string mobileOperator = DeviceNetworkInformation.CellularMobileOperator;
			long freeSpace;
			// This is the free space of the app's isolated store, not the whole device; the store
			// handle is disposed right after the read.
			using (IsolatedStorageFile file = IsolatedStorageFile.GetUserStoreForApplication ()) {
				freeSpace = file.AvailableFreeSpace;
			}

			return new DeviceState {
				Charging = isCharging,
				BatteryLevel = batteryLevel,
				TotalMemory = memory,
				NetworkState = state,
				MobileOperator = mobileOperator,
				DeviceOrientation = "unknown",
				FreeSpace = freeSpace
			};
		}

		/// <summary>
		/// Mock exceptions are forwarded unchanged and raised with no null check, so
		/// UnhandledException needs a subscriber before the emitter fires.
		/// </summary>
		private void MockOnUnhandledException (object sender, PortableUnhandledExceptionEventArgs portableUnhandledExceptionEventArgs)
		{
			UnhandledException (sender, portableUnhandledExceptionEventArgs);
		}

		private void HandleException (object sender, Exception exception)
		{
			// Only Exception is set, so disableInsights keeps its default.
			var eventArgs = new PortableUnhandledExceptionEventArgs {
				Exception = exception
			};

			UnhandledException (sender, eventArgs);
		}

		private void CurrentDomainOnUnhandledException (object sender, UnhandledExceptionEventArgs unhandledExceptionEventArgs)
		{
			var exception = (Exception) unhandledExceptionEventArgs.ExceptionObject;
			HandleException (sender, exception);
		}

		public System.Reflection.Assembly[] GetAssemblies ()
		{
			return AppDomain.CurrentDomain.GetAssemblies ();
		}

		public bool IsBackgrounded ()
		{
			return suspendManager.IsBackgrounded;
		}

		public string GetDeviceId ()
		{
			return HostInformation.PublisherHostId;
		}

		/// <summary>
		/// Awaiting the task means exceptions from the blocking collection surface on the returned
		/// task.
		/// </summary>
		public async Task<AppState> GetAppState ()
		{
			return await Task.Run (() => { return GetAppStateBlocking(); });
		}

		public async Task<DeviceState> GetDeviceState ()
		{
			return await Task.Run (() => { return GetDeviceStateBlocking(); });
		}

		/// <summary>
		/// Callers should check this before calling GetCompressedStream, which always throws here.
		/// </summary>
		public bool IsCompressedStreamSupported ()
		{
			return false;
		}

		public Stream GetCompressedStream (Stream stream, CompressionMode compressionMode)
		{
			throw new NotImplementedException ("GZipStream is not supported on this platform");
		}

		public IWebPoster CreateWebPoster ()
		{
			return new WebPoster40 ();
		}

		public IStopwatch GetStopwatch ()
		{
			return new PlatformStopWatch ();
		}

		public delegate void UnhandledExceptionMockHandler (Exception exception);

		/// <summary>
		/// The order of checks sets priority: an emulator always reports "wifi", then no network,
		/// then wifi over cellular over roaming. These test whether each data setting is enabled,
		/// not which connection carries traffic.
		/// </summary>
		private static string GetNetworkState ()
		{
			if (Microsoft.Devices.Environment.DeviceType == Microsoft.Devices.DeviceType.Emulator)
				return "wifi";

			if (!DeviceNetworkInformation.IsNetworkAvailable)
				return "none";

			if (DeviceNetworkInformation.IsWiFiEnabled)
				return "wifi";
			if (DeviceNetworkInformation.IsCellularDataEnabled)
				return "cellular";
			if (DeviceNetworkInformation.IsCellularDataRoamingEnabled)
				return "roaming";

			return "unknown";
		}

		/// <summary>
		/// Uses the same order as GetNetworkState but maps to cost: emulator and wifi give
		/// Unlimited, cellular gives Limited, roaming gives Expensive. The fallthrough is None,
		/// where the string version returns "unknown".
		/// </summary>
		private static FuzzyNetworkState GetFuzzyNetworkState ()
		{
			if (Microsoft.Devices.Environment.DeviceType == Microsoft.Devices.DeviceType.Emulator)
				return FuzzyNetworkState.Unlimited;

			if (!DeviceNetworkInformation.IsNetworkAvailable)
				return FuzzyNetworkState.None;

			if (DeviceNetworkInformation.IsWiFiEnabled)
				return FuzzyNetworkState.Unlimited;
			if (DeviceNetworkInformation.IsCellularDataEnabled)
				return FuzzyNetworkState.Limited;
			if (DeviceNetworkInformation.IsCellularDataRoamingEnabled)
				return FuzzyNetworkState.Expensive;

			return FuzzyNetworkState.None;
		}

		/// <summary>
		/// Any value other than the four single orientations, including combined flags, maps to
		/// "unknown".
		/// </summary>
		private static string GetOrientation (DisplayOrientations orientation)
		{
			switch (orientation)
			{
				case DisplayOrientations.Landscape:
					return "landscape";

				case DisplayOrientations.LandscapeFlipped:
					return "landscapeFlipped";

				case DisplayOrientations.Portrait:
					return "portrait";

				case DisplayOrientations.PortraitFlipped:
					return "portraitFlipped";

				default:
					return "unknown";
			}
		}

		/// <summary>
		/// The id is used directly as a file name at the root of the app's isolated store.
		/// </summary>
		public Task<Stream> GetFileReadStream (string id)
		{
			return Task.Run (() => GetFileReadStreamBlocking (id));
		}

		public Task<Stream> GetFileWriteStream (string id)
		{
			return Task.Run (() => GetFileWriteStreamBlocking (id));
		}

		public Stream GetFileWriteStreamBlocking (string id)
		{
			// FileMode.Create truncates an existing file with the same id, so each write replaces
			// its earlier contents.
			LogDebug ("Opening for write: " + id);

			using (IsolatedStorageFile file = IsolatedStorageFile.GetUserStoreForApplication ()) {
				// The stream is created before the using block disposes the store handle, and the
				// caller owns the returned stream and must dispose it.
				return new IsolatedStorageFileStream (id, FileMode.Create, FileAccess.Write, file);
			}
		}

		public Stream GetFileReadStreamBlocking (string id)
		{
			LogDebug ("Opening for read: " + id);

			using (IsolatedStorageFile file = IsolatedStorageFile.GetUserStoreForApplication ()) {
				// With OpenOrCreate, a missing id creates the file instead of raising a
				// file-not-found error; the caller owns and disposes the returned stream.
				return new IsolatedStorageFileStream (id, FileMode.OpenOrCreate, FileAccess.Read, file);
			}
		}

		public DeviceInfoData GetDeviceInfoDataBlocking ()
		{
			// Blocks on the asynchronous enumeration through Result; GetDeviceInfoData runs this
			// method on the thread pool.
			IEnumerable<ExternalStorageDevice> externalStorageDevices = ExternalStorage.GetExternalStorageDevicesAsync ().Result;

			var drives = new List<Drive> ();

			// Add the "system" drive, where app can store stuff
			using (IsolatedStorageFile file = IsolatedStorageFile.GetUserStoreForApplication ()) {
				// The "System" entry reports the isolated store's available free space, not its
				// capacity.
				drives.Add (new Drive {
					Name = "System",
					Size = file.AvailableFreeSpace
				});
			}

			foreach (ExternalStorageDevice externalStorageDevice in externalStorageDevices) {
				// External device sizes are not queried, so -1 marks them as unknown.
				drives.Add (new Drive {
					Name = externalStorageDevice.ExternalStorageID,
					Size = -1,
				});
			}

			// PlatformID is fixed to "WP80", and Jailbroken is always false.
			return new DeviceInfoData {
				ApplicationID = CurrentApp.AppId.ToString (),
				PlatformID = "WP80",
				Model = DeviceStatus.DeviceName,
				Manufacturer = DeviceStatus.DeviceManufacturer,
				MobileOperator = DeviceNetworkInformation.CellularMobileOperator,
				Drives = drives.ToArray (),
				TotalMemory = DeviceStatus.DeviceTotalMemory,
				OS = Environment.OSVersion.Platform.ToString (),
				Version = Environment.OSVersion.Version.ToString (),
				Resolution = Resolution,
				PhysicalSize = PhysicalSize,
				Jailbroken = false,
				CpuCount = Environment.ProcessorCount,
				Locale = System.Globalization.CultureInfo.CurrentUICulture.Name,
			};
		}

		public async Task<DeviceInfoData> GetDeviceInfoData ()
		{
			return await Task.Run (() => { return GetDeviceInfoDataBlocking (); });
		}

		public string GetAppVersion ()
		{
			// The XAP resolver lets the relative manifest name resolve inside the app package.
			var settings = new XmlReaderSettings { XmlResolver = new XmlXapResolver () };

			// Any failure while opening or reading the manifest yields "unknown" instead of an
			// exception.
			try {
				using (var rdr = XmlReader.Create ("WMAppManifest.xml", settings)) {
					rdr.ReadToDescendant ("App");
					return rdr.GetAttribute ("Version");
				}
			}
			catch (Exception) {
				return "unknown";
			}
		}

		public string GetAppExtraVersion ()
		{
			return "";
		}

		/// <summary>
		/// Lists only file names at the store root, not files in subdirectories.
		/// </summary>
		public string[] GetDirectoryListing ()
		{
			using (IsolatedStorageFile file = IsolatedStorageFile.GetUserStoreForApplication ()) {
				return file.GetFileNames ();
			}
		}

		public void DeleteFile (string filename)
		{
			using (IsolatedStorageFile file = IsolatedStorageFile.GetUserStoreForApplication ()) {
				// Any exception is swallowed, including one for a missing file, so the caller gets
				// no signal on failure.
				try {
					file.DeleteFile (filename);
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>
		/// Both logging methods produce no output; LogWarning only prefixes its own local copy of
		/// the message.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void LogDebug (string message)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void LogWarning (string message)
		{
			message = "Warning: " + message;
		}
	}
}
