/*
 * Sets up per-application state at startup and puts licensing and logging behind one object. The
 * constructor creates the shared data folder under the user's roaming application data and loads
 * or creates a persisted machine GUID. It then builds the license view model, then the log system
 * from the active key, machine id and telemetry choice, and finally points the static Serilog
 * logger at it. CheckLicense and ShowTelemetryPrompt run the license dialog, then bring the log
 * system in line with whatever the user changed. Close writes a session-end event with OS,
 * transmission and counter data, then waits a bounded time for logs to stop and flush.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using KeyLibrary;
using Logging;
using Serilog;
using Serilog.Core;
using Serilog.Events;

namespace Framework {
	public class AppManager {
		private readonly Products product;
		
		private readonly string belrovelDir;
		private readonly string appDir;
		private readonly string appName;
		private readonly string version;
		private readonly Guid machineId;
		private readonly DateTime sessionStart;
		
		private readonly LicenseViewModel licenseVm;
		private readonly LogSystem logSystem;

		public AppManager(Products product, string version, string applicationName, string supportUrl) {
			if (string.IsNullOrWhiteSpace(applicationName)) throw new ArgumentException("null or whitespace", nameof(applicationName));
			if (string.IsNullOrWhiteSpace(version)) throw new ArgumentException("null or whitespace", nameof(version));

			this.product = product;
			
			this.belrovelDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Belrovel Software");
			this.appDir = Path.Combine(belrovelDir, applicationName);

			this.appName = applicationName;
			this.version = version;
			this.sessionStart = DateTime.UtcNow;
			
			// make sure things exist
			if (!Directory.Exists(belrovelDir)) Directory.CreateDirectory(belrovelDir);

			// machine id, used for telemetry
			{
				var machineIdPath = Path.Combine(belrovelDir, "m");
				Guid? machineId = null;
				// A GUID that parses from the file m is reused across runs. A missing or
				// unparsable file gets a fresh GUID written over it, so the id stays stable from
				// the first start on.
				if (File.Exists(machineIdPath) && Guid.TryParse(File.ReadAllText(machineIdPath), out var id)) machineId = id;
				if (machineId != null) {
					this.machineId = machineId.Value;
				}
				else {
					this.machineId = Guid.NewGuid();
					File.WriteAllText(machineIdPath, this.machineId.ToString());
				}
			}

			// log directory
			var logsDir = Path.Combine(appDir, "logs");
			// Directory.CreateDirectory also creates missing parents, so this is the step that
			// brings the per-app folder into being.
			if (!Directory.Exists(logsDir)) Directory.CreateDirectory(logsDir);

			// license VM
			licenseVm = new LicenseViewModel(
				appName,
				product,
				keyFilePath: Path.Combine(appDir, "l"),
				telemetrySwitchPath: Path.Combine(appDir, "t"),
				new Views.LicenseWindowFactory(),
				supportUrl
			);
			
			// logging system
			string? logToUrl = null;
			try {
				// The optional dev file in the shared folder supplies text handed to the log
				// system as a custom index. Any read failure is swallowed and leaves it null.
				var logToPath = Path.Combine(belrovelDir, "dev");
				if (File.Exists(logToPath)) logToUrl = File.ReadAllText(logToPath);
			}
			catch { }
			// Transmission needs telemetry enabled in the license settings and a dev file whose
			// text is not empty. An empty dev file also maps the index to [default], while no dev
			// file passes a null index.
			var isTelemetryEnabled = licenseVm.IsTelemetryEnabled && logToUrl != "";
			var customIndex = logToUrl == "" ? "[default]" : logToUrl;
			logSystem = new LogSystem(logsDir, licenseVm.ActiveKey?.RawKey, null, machineId.ToString(), product.ToString(), isTelemetryEnabled, customIndex);
			Log.Logger = logSystem.Logger; // the static logger is only used by the ViewModel that we have access to the active key
		}

		public bool CheckLicense(object? dialogOwnerWindow, bool alwaysShowDialog = false, bool showTelemetryPromptOnFirstKeyInstallation = true) {
			// Returns at once when a key is already installed, unless the caller forces the
			// dialog.
			if (licenseVm.ActiveKey != null && !alwaysShowDialog) return true;
			var oldLicenseKey = licenseVm.ActiveKey?.RawKey;
			var wasTelemetryEnabled = licenseVm.IsTelemetryEnabled;
			var telemetryMode = showTelemetryPromptOnFirstKeyInstallation ? LicenseViewModel.TelemetryPromptModes.ShowOnFirstKeyInstall :
				LicenseViewModel.TelemetryPromptModes.NeverShow;
			licenseVm.ShowDialog(telemetryMode, dialogOwnerWindow);
			// The state captured before the dialog is compared with the state after it. Switching
			// telemetry off stops transmission, and a changed key re-identifies the log system
			// before the change is logged.
			if (wasTelemetryEnabled && !licenseVm.IsTelemetryEnabled) logSystem.EndTransmission();
			if (oldLicenseKey != licenseVm.ActiveKey?.RawKey) {
				logSystem.ChangeIdentity(licenseVm.ActiveKey?.RawKey, null);
				Log.Information("user changed license from {oldLicenseKey} to {licenseKey}", oldLicenseKey ?? "[none]", licenseVm.ActiveKey?.RawKey ?? "[none]");
			}
			// The result reflects the key after the dialog, so cancelling with no key installed
			// yields false.
			return licenseVm.ActiveKey != null;
		}

		public void ShowTelemetryPrompt(object? dialogOwnerWindow) {
			var wasTelemetryEnabled = licenseVm.IsTelemetryEnabled;
			licenseVm.ShowDialog(LicenseViewModel.TelemetryPromptModes.ShowOnly, dialogOwnerWindow);
			if (wasTelemetryEnabled && !licenseVm.IsTelemetryEnabled) logSystem.EndTransmission();
		}

		public string AppName => appName;
		public string AppVersion => version;
		public string BelrovelDirectory => belrovelDir;
		public string AppDirectory => appDir;

		public ILogger Logger => logSystem.Logger;

		public void IncrementCounter(string counterName) {
			// This throws on a null or empty name, whereas the extension it calls silently ignores
			// one.
			if (string.IsNullOrEmpty(counterName)) throw new ArgumentException("cannot be null or empty", nameof(counterName));
			Logger.IncrementCounter(counterName);
		}

		public void FlushLogs() {
			logSystem.Flush();
		}

		public async Task Close(int timeLimitMs = 5000) {
			var uptime = DateTime.UtcNow - sessionStart;
			// The enricher attaches session telemetry to this one event only, through ForContext.
			Logger.ForContext(new SessionEndEnricher(this)).Information("session ended after {sessionDur} min", (int) uptime.TotalMinutes);
			// The token cancels 500 ms before the overall limit to give StopAndFlush time to wind
			// down: 5000 gives 4500. Math.Max turns a limit under 500 into 0 rather than a
			// negative delay, which the constructor would reject.
			using (var cts = new System.Threading.CancellationTokenSource(Math.Max(0, timeLimitMs - 500))) {
				var stopAndFlushTask = logSystem.StopAndFlush(cts.Token);
				// The wait is capped at timeLimitMs even if the flush ignores cancellation, and
				// the flush task may still be running when Close returns.
				var winner = await Task.WhenAny(stopAndFlushTask, Task.Delay(timeLimitMs)).ConfigureAwait(false);
			}
		}
		
		class SessionEndEnricher : ILogEventEnricher {
			private readonly AppManager app;

			public SessionEndEnricher(AppManager app) {
				this.app = app;
			}
			
			/// <summary>
			/// Because AddPropertyIfAbsent is used, properties already on the event win. Counters
			/// come after the fixed fields, so a counter named like appVersion cannot replace it.
			/// </summary>
			public void Enrich(LogEvent logEvent, ILogEventPropertyFactory propertyFactory) {
				// add session telemetry

				var (major, minor, build) = Native.GetOSVersion();
				var versionStr = $"{major}.{minor}";
				var fullVersionStr = $"{major}.{minor}.{build}";
				var is64Bit = Environment.Is64BitOperatingSystem;
				var (initMs, numConnections, avgMs, maxMs) = app.logSystem.TransmissionStats;
				
				logEvent.AddPropertyIfAbsent(propertyFactory.CreateProperty("appVersion", app.version));
				logEvent.AddPropertyIfAbsent(propertyFactory.CreateProperty("licenseKey", app.licenseVm.ActiveKey?.RawKey ?? "[none]"));
				logEvent.AddPropertyIfAbsent(propertyFactory.CreateProperty("activationId", "[none]"));
				logEvent.AddPropertyIfAbsent(propertyFactory.CreateProperty("osVersion", versionStr));
				logEvent.AddPropertyIfAbsent(propertyFactory.CreateProperty("osFullVersion", fullVersionStr));
				logEvent.AddPropertyIfAbsent(propertyFactory.CreateProperty("osIs64Bit", is64Bit));
				logEvent.AddPropertyIfAbsent(propertyFactory.CreateProperty("initialTransmissionMs", initMs));
				logEvent.AddPropertyIfAbsent(propertyFactory.CreateProperty("numTransmissions", numConnections));
				logEvent.AddPropertyIfAbsent(propertyFactory.CreateProperty("averageTransmissionMs", avgMs));
				logEvent.AddPropertyIfAbsent(propertyFactory.CreateProperty("maxTransmissionMs", maxMs));
				
				// add session counters to telemetry 
				var counters = Counters.GetCounters();
				foreach (var (name, count) in counters) {
					logEvent.AddPropertyIfAbsent(propertyFactory.CreateProperty(name, count));
				}
			}
		}
	}
}
