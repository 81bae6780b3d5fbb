/*
 * Runs PlatformServices end to end against the phone classes: it sets what the device reports,
 * prints each event it subscribes to, plays a lifecycle and a network change, then reads back
 * state, identity, version and the file store. Environment.DeviceType keeps its default, Device,
 * so the network mapping for a real device applies.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Phone.Info;
using Microsoft.Phone.Net.NetworkInformation;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Storage;
using Windows.ApplicationModel.Store;
using Windows.Phone.Devices.Power;
using Windows.Phone.System.Analytics;
using Xamarin.InsightsCore;

namespace Example {
	class Program
	{
		static async Task Main ()
		{
			// The phone's part: what the device reports, and the app's lifecycle service.
			DeviceStatus.DeviceName = "Lumia 920";
			DeviceStatus.DeviceManufacturer = "NOKIA";
			// 1L << 30 is 1,073,741,824 bytes of total memory; 25L << 20 on the next line is
			// 26,214,400 bytes of app memory use.
			DeviceStatus.DeviceTotalMemory = 1L << 30;
			DeviceStatus.ApplicationCurrentMemoryUsage = 25L << 20;
			DeviceStatus.PowerSource = PowerSource.External;
			Battery.GetDefault ().RemainingChargePercent = 80;
			DeviceNetworkInformation.IsNetworkAvailable = true;
			DeviceNetworkInformation.IsWiFiEnabled = true;
			DeviceNetworkInformation.CellularMobileOperator = "Carrier";
			ExternalStorage.Devices = new[] { new ExternalStorageDevice { ExternalStorageID = "SD-1" } };
			CurrentApp.AppId = Guid.Parse ("4b1a3c2e-0d5f-4a6b-9c8d-7e6f5a4b3c2d");
			HostInformation.PublisherHostId = "publisher-host-42";
			// Constructing it sets PhoneApplicationService.Current; made before PlatformServices,
			// it is in place at once, while the tests show one made later is picked up only after
			// a wait.
			var appService = new PhoneApplicationService ();

			IPlatformServices services = new PlatformServices ();
			services.NetworkChanged += (s, e) => Console.WriteLine ("NetworkChanged: " + e.State);
			services.BackgroundStateChange += (s, e) => Console.WriteLine ("BackgroundStateChange: backgrounded " + e.IsBackgrounded);
			services.Terminating += (s, e) => Console.WriteLine ("Terminating");
			services.UnhandledException += (s, e) => Console.WriteLine ("UnhandledException: " + e.Exception.Message);
			services.InternalException += (s, e) => Console.WriteLine ("InternalException: " + e.Exception.Message + ", disableInsights " + e.DisableInsights);

			// In the tests Ready reports the network once with the flags set at that moment, here
			// Wi-Fi on, so NetworkChanged: Unlimited prints first.
			services.Ready ();
			// These print backgrounded True, then backgrounded False, then Terminating.
			appService.RaiseDeactivated ();
			appService.RaiseActivated ();
			appService.RaiseClosing ();

			// Wi-Fi off, cellular on and roaming left false map to Limited, so the raise below
			// prints NetworkChanged: Limited.
			DeviceNetworkInformation.IsWiFiEnabled = false;
			DeviceNetworkInformation.IsCellularDataEnabled = true;
			DeviceNetworkInformation.RaiseNetworkAvailabilityChanged ();

			var app = await services.GetAppState ();
			Console.WriteLine ("App state: memory {0}, orientation {1}, backgrounded {2}", app.MemoryUse, app.Orientation, app.Backgrounded);
			var device = await services.GetDeviceState ();
			Console.WriteLine ("Device state: charging {0}, battery {1}%, memory {2}, network {3}, operator {4}, free {5}",
				device.Charging, device.BatteryLevel, device.TotalMemory, device.NetworkState, device.MobileOperator, device.FreeSpace);
			var info = await services.GetDeviceInfoData ();
			Console.WriteLine ("Device info: app {0}, {1}, {2} {3}, drives {4}, OS {5} {6}, CPUs {7}, locale '{8}'",
				info.ApplicationID, info.PlatformID, info.Manufacturer, info.Model,
				string.Join (", ", info.Drives.Select (d => d.Name + " " + d.Size)), info.OS, info.Version, info.CpuCount, info.Locale);

			Console.WriteLine ("Device id: " + services.GetDeviceId ());
			Console.WriteLine ("Hash of \"ab\": " + services.GenerateHash ("ab"));
			Console.WriteLine ("App version: " + services.GetAppVersion ());

			// A write stream replaces earlier content under its id, so the read-back is exactly
			// crash report.
			using (Stream stream = services.GetFileWriteStreamBlocking ("report-1"))
				stream.Write (Encoding.UTF8.GetBytes ("crash report"));
			using (var reader = new StreamReader (await services.GetFileReadStream ("report-1")))
				Console.WriteLine ("Read back: " + reader.ReadToEnd ());
			Console.WriteLine ("Files: " + string.Join (", ", services.GetDirectoryListing ()));
			services.DeleteFile ("report-1");
			Console.WriteLine ("Files after delete: " + string.Join (", ", services.GetDirectoryListing ()));

			services.EmitInternalException (new InvalidOperationException ("internal"), true);
			Console.WriteLine ("Milliseconds since epoch: " + services.GetMilliSecondsSinceEpoch ());
		}
	}
}
