/*
 * Drives the license dialog. It wraps the key library's licensing view model and supplies it with
 * file, clipboard, browser and HTTP access through a nested dependency class. Commands and
 * screen-visibility flags are exposed to the window the factory creates. The telemetry choice
 * lives in a switch file that is read once at construction and rewritten through the
 * IsTelemetryEnabled setter. ShowDialog records the prompt mode before opening the window, and the
 * licensing callback uses that mode to either switch to the telemetry screen or close.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Framework.Views;
using KeyLibrary;
using KeyLibrary.New;
using Newtonsoft.Json;
using Serilog;

namespace Framework {
	// a view model for the license check dialog, which shows either the activation key part
	// or a screen for changing telemetry settings
	internal class LicenseViewModel : ViewModel {
		/// <summary>
		/// NeverShow and ShowOnFirstKeyInstall both open on the license key screen, and only the
		/// latter moves to telemetry after a first key. ShowOnly opens straight on the telemetry
		/// screen.
		/// </summary>
		public enum TelemetryPromptModes {
			NeverShow,
			ShowOnFirstKeyInstall,
			ShowOnly
		}
		
		// fields
		private string title;
		/// <summary>
		/// The constructor fills this directly, so startup skips both persistence and change
		/// notification.
		/// </summary>
		private bool isTelemetryEnabled;
		private bool isLicenseKeyScreenVisible;
		private bool isTelemetryScreenVisible;
		
		private readonly ProductInfo productInfo;
		private readonly string telemetrySwitchPath;
		private readonly LicenseWindowFactory windowFactory;
		private readonly LicensingVM licensingVM;
		private readonly string supportUrl;

		/// <summary>
		/// This is set by every ShowDialog call and read by the workflow callback to choose the
		/// next screen.
		/// </summary>
		private TelemetryPromptModes telemetryMode;
		/// <summary>
		/// This is refreshed only at construction and when the licensing workflow completes.
		/// </summary>
		private LicenseKey? activeKey;

		public string Title { get => title; set => SetField(ref title, value); }

		public bool IsTelemetryEnabled {
			get => isTelemetryEnabled;
			set {
				// The file is written before the field changes, and a failed write is only logged,
				// so the in-memory value still changes.
				persistTelemetrySetting(value);
				SetField(ref isTelemetryEnabled, value);
			}
		}
		
		public bool IsLicenseKeyScreenVisible { get => isLicenseKeyScreenVisible; set => SetField(ref isLicenseKeyScreenVisible, value); }
		public bool IsTelemetryScreenVisible { get => isTelemetryScreenVisible; set => SetField(ref isTelemetryScreenVisible, value); }

		public string AppName => productInfo.ProductDisplayName;
		public LicensingVM Licensing => licensingVM;
		public string SupportUrl => supportUrl;
		public string RenewLicenseUrl => licensingVM.RenewLicenseUrl;
		
		public DelegateCommand OkCommand { get; }
		public DelegateCommand CopyTextCommand { get; }
		public DelegateCommand OpenUrlCommand { get; }

		public LicenseViewModel(string appName, Products product, string keyFilePath, string telemetrySwitchPath, LicenseWindowFactory windowFactory, string supportUrl) {
			this.productInfo = new ProductInfo(product, appName);
			this.telemetrySwitchPath = telemetrySwitchPath;
			this.windowFactory = windowFactory;
			this.supportUrl = supportUrl;
			
			var dependencies = new LicensingVMDependencies(keyFilePath);
			this.licensingVM = new LicensingVM(productInfo, dependencies, new StaticLogger(), onLicensingWorkflowCompleted);
			// Init runs before ActiveLicenseKey is read at the end of the constructor.
			licensingVM.Init();
			
			this.OkCommand = Command(_ => ok());
			this.CopyTextCommand = Command(copyText);
			this.OpenUrlCommand = Command(openUrl);

			Title = appName;

			try {
				// Only the exact text t counts as enabled, and any other content disables
				// telemetry. A read failure leaves the field false, while a failed first write
				// still leaves it true.
				if (File.Exists(telemetrySwitchPath)) {
					isTelemetryEnabled = File.ReadAllText(telemetrySwitchPath) == "t";
				}
				else {
					isTelemetryEnabled = true;
					// save to disk, so even though it is effectively an opt out, it saves the setting
					File.WriteAllText(telemetrySwitchPath, "t");
				}
			}
			catch { }

			this.activeKey = licensingVM.ActiveLicenseKey; // this only has a value if user had previously provided valid key
		}

		public LicenseKey? ActiveKey => activeKey;

		public void ShowDialog(TelemetryPromptModes mode, object? ownerWindow = null) {
			telemetryMode = mode;
			switch (mode) {
				case TelemetryPromptModes.NeverShow:
				case TelemetryPromptModes.ShowOnFirstKeyInstall:
					// Init runs again only when the licensing view model reports no pending
					// operation, leaving a pending one untouched.
					if (!licensingVM.HasPendingOperation) licensingVM.Init(); 
					IsLicenseKeyScreenVisible = true;
					IsTelemetryScreenVisible = false;
					break;
				case TelemetryPromptModes.ShowOnly:
					IsLicenseKeyScreenVisible = false;
					IsTelemetryScreenVisible = true;
					break;
			}
			
			windowFactory.ShowDialog(this, ownerWindow);
		}
		
		private void ok() {
			windowFactory.Close();
		}

		private void copyText(object text) {
			// A command parameter that is not a string is logged rather than thrown.
			if (text is string str) {
				try {
					System.Windows.Clipboard.SetText(str);
				}
				catch (Exception ex) {
					Log.Error(ex, "couldn't write to the clipboard");
				}
			}
			else {
				Log.Error("asked to copy a non-string to the clipboard");
			}
		}
		
		private void openUrl(object url) {
			if (url is string str) {
				try {
					// UseShellExecute hands the string to the shell, which opens it with its
					// default handler.
					var psi = new ProcessStartInfo { FileName = str, UseShellExecute = true };
					Process.Start(psi);
				}
				catch (Exception ex) {
					Log.Error(ex, "couldn't open browser to url '{url}'", url);
				}
			}
			else {
				Log.Error("asked to open a non-string url");
			}
		}

		/// <summary>
		/// The file is rewritten only when its state disagrees with the new value. When turning
		/// off, a file with text other than t is already read as off, so it is left alone.
		/// </summary>
		private void persistTelemetrySetting(bool newValue) {
			try {
				if (newValue) {
					bool needsWriting;
					if (!File.Exists(telemetrySwitchPath)) needsWriting = true;
					else needsWriting = File.ReadAllText(telemetrySwitchPath) != "t";
					if (needsWriting) {
						File.WriteAllText(telemetrySwitchPath, "t");
					}
				}
				else {
					bool needsWriting;
					if (!File.Exists(telemetrySwitchPath)) needsWriting = true;
					else needsWriting = File.ReadAllText(telemetrySwitchPath) == "t";
					if (needsWriting) {
						File.WriteAllText(telemetrySwitchPath, "f");
					}
				}
			}
			catch (Exception ex) {
				Log.Error(ex, "couldn't persist telemetry setting");
			}
		}

		private void onLicensingWorkflowCompleted(bool firstKeyInstalled) {
			activeKey = licensingVM.ActiveLicenseKey;
			// The non-short-circuit & evaluates both sides, and either way the result is the same
			// as &&. Any other completion closes the window.
			if (telemetryMode == TelemetryPromptModes.ShowOnFirstKeyInstall & firstKeyInstalled) {
				IsLicenseKeyScreenVisible = false;
				IsTelemetryScreenVisible = true;
			}
			else {
				ok();
			}
		}

		// writes to the static logger as it is at the time, since AppManager sets it only after this view model is made
		class StaticLogger : ILogger {
			public void Write(Serilog.Events.LogEvent logEvent) => Log.Write(logEvent);
		}

		class LicensingVMDependencies : ILicensingDependencies {
			private readonly string licenseFilePath;
			private readonly HttpClient httpClient;
			/// <summary>
			/// One HttpClient serves both POST helpers for the life of this object.
			/// </summary>
			public LicensingVMDependencies(string licenseFilePath) {
				this.licenseFilePath = licenseFilePath;
				this.httpClient = new HttpClient();
			}

			public DateTime NowUtc => DateTime.UtcNow;

			public bool OpenUrl(string? url) {
				if (url == null) {
					Log.Error("licensing VM requested a null url to be opened");
					return false;
				}
				
				try {
					var psi = new ProcessStartInfo { FileName = url, UseShellExecute = true };
					Process.Start(psi);
					return true;
				}
				catch (Exception ex) {
					Log.Error(ex, "couldn't open browser to url '{url}'", url);
					return false;
				}
			}
			
			/// <summary>
			/// Null arguments are sent as empty strings. The HTTP status is never read; the code
			/// comes from the body's errorCode. Deserialization or parse failures, including a null
			/// body, become 500 with the exception, and request failures become 500 as a request
			/// error.
			/// </summary>
			public async Task<ActivationKeysResult> PostToActivationKeys(string name, string email, string licenseKey, System.Threading.CancellationToken token) {
				var text = JsonConvert.SerializeObject(new { licenseKey = licenseKey ?? "", name = name ?? "", email = email ?? "", source = "app" });
				var payload = new StringContent(text, Encoding.UTF8, "application/json");
				try {
					var result = await httpClient.PostAsync("https://api.belrovel.example/api/v1/activatedKeys", payload, token);
					var jsonBody = await result.Content.ReadAsStringAsync();
					try {
						var body = JsonConvert.DeserializeObject<ActivationKeysBodyJson>(jsonBody);
						if (body.errorCode == null || !int.TryParse(body.errorCode, out var errorCode)) return new ActivationKeysResult(500, null, null, null, new Exception("activationKeys returned json body without errorCode property"));
						// Success needs both the key and the activation id. Otherwise errorMsg is
						// used, and with neither the response counts as malformed.
						if (body.activatedKey != null && body.activationId != null) return new ActivationKeysResult(errorCode, null, body.activatedKey, body.activationId, null);
						if (body.errorMsg != null) return new ActivationKeysResult(errorCode, body.errorMsg, null, null, null);
						return new ActivationKeysResult(errorCode, null, null, null, new Exception("activationKeys returned malformed json body"));
					}
					catch (Exception ex) {
						return new ActivationKeysResult(500, apiErrorMessage: null, activatedLicenseKey: null, activationId: null, ex);
					}
				}
				catch (Exception ex) {
					return new ActivationKeysResult(500, apiErrorMessage: null, activatedLicenseKey: null, activationId: null, requestError: ex);
				}
				finally {
					payload?.Dispose();
				}

			}

			public async Task<WasKeyRenewedResult> PostToWasKeyRenewed(string expiredLicenseKey, System.Threading.CancellationToken token) {
				var text = JsonConvert.SerializeObject(new { key = expiredLicenseKey ?? "" });
				var payload = new StringContent(text, Encoding.UTF8, "application/json");
				try {
					var result = await httpClient.PostAsync("https://api.belrovel.example/api/v1/subscription", payload, token);
					var jsonBody = await result.Content.ReadAsStringAsync();
					try {
						var body = JsonConvert.DeserializeObject<WasKeyRenewedBodyJson>(jsonBody);
						if (body.errorCode == null || !int.TryParse(body.errorCode, out var errorCode)) return new WasKeyRenewedResult(500, null, null, null, null, null, null, new Exception("wasKeyRenewed returned json body without errorCode property"));
						// Unlike the activation call, empty strings count as absent here, so an
						// empty newLicenseKey falls through to the error-message check.
						if (!string.IsNullOrEmpty(body.newLicenseKey)) return new WasKeyRenewedResult(errorCode, null, body.newLicenseKey, body.autoRenew, body.endDate, body.myBelrovelUrl, body.stripeUrl, null);
						if (!string.IsNullOrEmpty(body.errorMsg)) return new WasKeyRenewedResult(errorCode, body.errorMsg, null, null, null, null, null, null);
						return new WasKeyRenewedResult(errorCode, null, null, null, null, null, null, new Exception("wasKeyRenewed returned malformed json body"));
					}
					catch (Exception ex) {
						return new WasKeyRenewedResult(500, null, null, null, null, null, null, ex);
					}
				}
				catch (Exception ex) {
					return new WasKeyRenewedResult(500, null, null, null, null, null, null, requestError: ex);
				}
				finally {
					payload?.Dispose();
				}

			}

			public string? ReadClipboard() {
				try {
					// Clipboard access can fail, and any failure becomes null.
					return System.Windows.Clipboard.GetText();
				}
				catch {
					return null;
				}
			}

			public ReadLicenseFileResult? ReadLicenseFile() {
				// The first value reports whether the file exists. A missing file gives no error
				// and no contents, while a read failure gives the exception with null contents.
				if (!File.Exists(licenseFilePath)) return new ReadLicenseFileResult(false, null, null);
				try {
					var fileContents = File.ReadAllText(licenseFilePath);
					return new ReadLicenseFileResult(true, null, fileContents);
				}
				catch (Exception ex) {
					return new ReadLicenseFileResult(true, ex, null);
				}
			}

			public bool WriteClipboard(string contents) {
				if (contents == null) {
					Log.Error("licensing VM requested writing null to the clipboard");
					return false;
				}
				
				try {
					System.Windows.Clipboard.SetText(contents);
					return true;
				}
				catch (Exception ex) {
					Log.Error(ex, "couldn't write to the clipboard");
					return false;
				}
			}

			public bool WriteLicenseFile(string contents) {
				try {
					// WriteAllText replaces any existing license file, and a failure is logged and
					// reported as false.
					File.WriteAllText(licenseFilePath, contents);
					return true;
				}
				catch (Exception ex) {
					Log.Error(ex, "couldn't write license file at {path}", licenseFilePath);
					return false;
				}
			}
			
			#pragma warning disable 8618
			private class ActivationKeysBodyJson {
				public string errorCode { get; set; }
				public string errorMsg { get; set; }
				public string activatedKey { get; set; }
				public string activationId { get; set; }
			}
			
			private class WasKeyRenewedBodyJson {
				public string errorCode { get; set; }
				public string errorMsg { get; set; }
				public string newLicenseKey { get; set; }
				public string autoRenew { get; set; }
				public string endDate { get; set; }
				public string myBelrovelUrl { get; set; }
				public string stripeUrl { get; set; }
			}
			#pragma warning restore 8618
		}
	}
}
