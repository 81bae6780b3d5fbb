/*
 * xUnit tests of PlatformServices that set the phone classes' static properties, drive events
 * through them and check what comes back. xUnit builds a new instance for each test, so the
 * constructor gives every test its own app service, services object and event lists, and resets
 * the network flags and device type. Other statics keep what an earlier test left, so each test
 * sets the ones it checks. Parallel runs are disabled for the assembly because every test shares
 * those statics.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Devices;
using Microsoft.Phone.Info;
using Microsoft.Phone.Net.NetworkInformation;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Storage;
using Windows.ApplicationModel.Store;
using Windows.Phone.Devices.Power;
using Windows.Phone.System.Analytics;
using Xamarin.InsightsCore;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

namespace Tests {
	public class PlatformServicesTests
	{
		readonly PhoneApplicationService appService;
		readonly PlatformServices services;
		readonly List<bool> backgroundChanges = new List<bool> ();
		readonly List<FuzzyNetworkState> networkChanges = new List<FuzzyNetworkState> ();

		public PlatformServicesTests ()
		{
			// A real device with Wi-Fi on and no cellular data, which the tests read as Unlimited
			// and wifi.
			Microsoft.Devices.Environment.DeviceType = DeviceType.Device;
			DeviceNetworkInformation.IsNetworkAvailable = true;
			DeviceNetworkInformation.IsWiFiEnabled = true;
			DeviceNetworkInformation.IsCellularDataEnabled = false;
			DeviceNetworkInformation.IsCellularDataRoamingEnabled = false;
			// Made before the services so that Current already points at it when PlatformServices
			// is built.
			appService = new PhoneApplicationService ();
			services = new PlatformServices ();
			services.BackgroundStateChange += (sender, args) => backgroundChanges.Add (args.IsBackgrounded);
			services.NetworkChanged += (sender, args) => networkChanges.Add (args.State);
		}

		[Fact]
		public void CrashFromMockEmitterReachesUnhandledException ()
		{
			var exception = new InvalidOperationException ("crash");
			var received = new List<Exception> ();
			// Two routes in: InjectMockEventEmitter and the constructor that takes an emitter.
			// Both handlers share one list, so exactly two entries means each raise arrives once.
			var injected = new MockEmitter ();
			var handed = new MockEmitter ();
			var mocked = new PlatformServices (handed);
			services.InjectMockEventEmitter (injected);
			services.UnhandledException += (sender, args) => received.Add (args.Exception);
			mocked.UnhandledException += (sender, args) => received.Add (args.Exception);

			injected.Raise (exception);
			handed.Raise (exception);

			Assert.Equal (new[] { exception, exception }, received);
		}

		[Fact]
		public void InternalExceptionCarriesExceptionAndFlag ()
		{
			var exception = new InvalidOperationException ("internal");
			// No handler is attached yet, so this call must simply not throw.
			services.EmitInternalException (exception, true);

			PortableUnhandledExceptionEventArgs received = null;
			services.InternalException += (sender, args) => received = args;
			services.EmitInternalException (exception, true);

			Assert.Same (exception, received.Exception);
			Assert.True (received.DisableInsights);
		}

		[Fact]
		public void LifecycleRaisesOnlyChangesAndTerminating ()
		{
			bool terminated = false;
			services.Terminating += (sender, args) => terminated = true;

			// Six raises give four changes: Deactivated gives true; RunningInBackground while
			// already backgrounded gives nothing; Launching gives false; RunningInBackground gives
			// true; Activated gives false; Closing raises only Terminating.
			appService.RaiseDeactivated ();
			Assert.True (services.IsBackgrounded ());
			appService.RaiseRunningInBackground ();
			appService.RaiseLaunching ();
			Assert.False (services.IsBackgrounded ());
			appService.RaiseRunningInBackground ();
			appService.RaiseActivated ();
			Assert.False (terminated);
			appService.RaiseClosing ();

			Assert.Equal (new[] { true, false, true, false }, backgroundChanges);
			Assert.True (terminated);
		}

		[Fact]
		public void LifecycleFollowsAppServiceMadeLater ()
		{
			// With Current cleared, the new services find no app service and must pick up the one
			// made afterwards.
			PhoneApplicationService.Current = null;
			var early = new PlatformServices ();
			var changes = new List<bool> ();
			early.BackgroundStateChange += (sender, args) => changes.Add (args.IsBackgrounded);
			var later = new PhoneApplicationService ();

			// Attaching can take time, so Deactivated is retried up to 250 times 20 ms apart,
			// about five seconds, until a change arrives; one raise must then give exactly one
			// change.
			for (int i = 0; i < 250 && changes.Count == 0; i++) {
				later.RaiseDeactivated ();
				Thread.Sleep (20);
			}

			Assert.Equal (new[] { true }, changes);
		}

		/// <summary>
		/// The rows fix the precedence: the emulator is always Unlimited and wifi; otherwise no
		/// network is None and none; then Wi-Fi wins, then cellular (Limited), then roaming
		/// (Expensive); a network with none of these is None and unknown.
		/// </summary>
		[Theory]
		[InlineData (DeviceType.Emulator, false, false, false, false, "Unlimited", "wifi")]
		[InlineData (DeviceType.Device, false, true, true, true, "None", "none")]
		[InlineData (DeviceType.Device, true, true, true, true, "Unlimited", "wifi")]
		[InlineData (DeviceType.Device, true, false, true, true, "Limited", "cellular")]
		[InlineData (DeviceType.Device, true, false, false, true, "Expensive", "roaming")]
		[InlineData (DeviceType.Device, true, false, false, false, "None", "unknown")]
		public void NetworkStateIsReadInOrder (DeviceType type, bool available, bool wifi, bool cellular, bool roaming, string fuzzy, string name)
		{
			// Ready runs under the constructor's flags, which gives the leading Unlimited. Rows
			// one and three show that NetworkChanged fires even when the state is unchanged,
			// unlike BackgroundStateChange.
			services.Ready ();
			Microsoft.Devices.Environment.DeviceType = type;
			DeviceNetworkInformation.IsNetworkAvailable = available;
			DeviceNetworkInformation.IsWiFiEnabled = wifi;
			DeviceNetworkInformation.IsCellularDataEnabled = cellular;
			DeviceNetworkInformation.IsCellularDataRoamingEnabled = roaming;
			DeviceNetworkInformation.RaiseNetworkAvailabilityChanged ();

			Assert.Equal (new[] { "Unlimited", fuzzy }, networkChanges.Select (state => state.ToString ()));
			Assert.Equal (name, services.GetDeviceStateBlocking ().NetworkState);
		}

		[Fact]
		public async Task AppStateReportsMemoryAndBackground ()
		{
			DeviceStatus.ApplicationCurrentMemoryUsage = 1234;
			// Deactivated sets Backgrounded; no orientation is set here, and the test expects it
			// to read as unknown.
			appService.RaiseDeactivated ();

			var state = await services.GetAppState ();

			Assert.Equal (1234, state.MemoryUse);
			Assert.Equal ("unknown", state.Orientation);
			Assert.True (state.Backgrounded);
		}

		[Theory]
		[InlineData (PowerSource.External, true)]
		[InlineData (PowerSource.Battery, false)]
		public async Task DeviceStateReadsThePhone (PowerSource source, bool charging)
		{
			// External power reads as charging and Battery as not; wifi comes from the
			// constructor's flags.
			DeviceStatus.PowerSource = source;
			DeviceStatus.DeviceTotalMemory = 2048;
			Battery.GetDefault ().RemainingChargePercent = 42;
			DeviceNetworkInformation.CellularMobileOperator = "Operator";

			var state = await services.GetDeviceState ();

			Assert.Equal (charging, state.Charging);
			Assert.Equal (42, state.BatteryLevel);
			Assert.Equal (2048, state.TotalMemory);
			Assert.Equal ("wifi", state.NetworkState);
			Assert.Equal ("Operator", state.MobileOperator);
			// Compared with a fresh reading of the isolated store's free space, so nothing may
			// write there between the two reads.
			Assert.Equal (IsolatedStorageFile.GetUserStoreForApplication ().AvailableFreeSpace, state.FreeSpace);
		}

		[Fact]
		public async Task DeviceInfoListsSystemDriveFirst ()
		{
			var appId = Guid.NewGuid ();
			CurrentApp.AppId = appId;
			DeviceStatus.DeviceName = "Model";
			DeviceStatus.DeviceManufacturer = "Maker";
			// Two cards give three drives: System with the isolated store's free space, then each
			// card by its ID, in order, with size -1.
			ExternalStorage.Devices = new[] { new ExternalStorageDevice { ExternalStorageID = "SD-1" }, new ExternalStorageDevice { ExternalStorageID = "SD-2" } };

			var info = await services.GetDeviceInfoData ();

			Assert.Equal (appId.ToString (), info.ApplicationID);
			Assert.Equal ("WP80", info.PlatformID);
			Assert.Equal ("Model", info.Model);
			Assert.Equal ("Maker", info.Manufacturer);
			var free = IsolatedStorageFile.GetUserStoreForApplication ().AvailableFreeSpace;
			Assert.Equal (new[] { "System " + free, "SD-1 -1", "SD-2 -1" }, info.Drives.Select (d => d.Name + " " + d.Size));
			Assert.Equal (-1, info.PhysicalSize.Width);
			Assert.Equal (System.Environment.ProcessorCount, info.CpuCount);
		}

		[Fact]
		public void IdentityIsHostIdAndUtf16Hash ()
		{
			HostInformation.PublisherHostId = "host-7";

			// GetDeviceId returns PublisherHostId unchanged; the hash of ab must match a fixed
			// uppercase, dash-separated hex string, so changing the encoding or the hash changes
			// the result.
			Assert.Equal ("host-7", services.GetDeviceId ());
			Assert.Equal ("8F-B2-0E-F6-3C-ED-41-45-FC-2E-98-3F-FE-59-7D-1D-CF-F3-91-54-C3-BF-21-F0-FA-9D-DE-6A-0C-50-FD-C9", services.GenerateHash ("ab"));
		}

		[Fact]
		public void AppVersionComesFromManifest ()
		{
			// The version is the App element's Version attribute in WMAppManifest.xml under the
			// base folder; finally deletes the file so no later test sees it.
			string manifest = Path.Combine (AppContext.BaseDirectory, "WMAppManifest.xml");
			File.WriteAllText (manifest, "<Deployment><App Version=\"3.4.5.6\" /></Deployment>");
			try {
				Assert.Equal ("3.4.5.6", services.GetAppVersion ());
			}
			finally {
				File.Delete (manifest);
			}
			// After deletion the same call gives unknown, so the version is read afresh and not
			// kept from the earlier call.
			Assert.Equal ("unknown", services.GetAppVersion ());
		}

		[Fact]
		public async Task FileStoreKeepsWhatWasLastWritten ()
		{
			// Writing abcdef and then xy under one id must read back xy, not xycdef: opening a
			// write stream replaces the old content.
			using (var stream = await services.GetFileWriteStream ("store-test"))
				stream.Write (Encoding.UTF8.GetBytes ("abcdef"));
			using (var stream = services.GetFileWriteStreamBlocking ("store-test"))
				stream.Write (Encoding.UTF8.GetBytes ("xy"));

			using (var reader = new StreamReader (services.GetFileReadStreamBlocking ("store-test")))
				Assert.Equal ("xy", reader.ReadToEnd ());
			Assert.Contains ("store-test", services.GetDirectoryListing ());
			// Deleting twice, or deleting an id never written, must not throw; an unknown id reads
			// as an empty stream.
			services.DeleteFile ("store-test");
			services.DeleteFile ("store-test");
			Assert.DoesNotContain ("store-test", services.GetDirectoryListing ());

			using (var stream = await services.GetFileReadStream ("store-unknown"))
				Assert.Equal (0, stream.Length);
			services.DeleteFile ("store-unknown");
		}

		[Fact]
		public void HelpersWork ()
		{
			// Unix milliseconds: the result must fall between two UtcNow readings taken around the
			// call.
			long before = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds ();
			long now = services.GetMilliSecondsSinceEpoch ();

			Assert.InRange (now, before, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds ());
			Assert.Contains (typeof (PlatformServices).Assembly, services.GetAssemblies ());
			Assert.Throws<NotImplementedException> (() => services.GetCompressedStream (Stream.Null, CompressionMode.Compress));
		}
	}
}
