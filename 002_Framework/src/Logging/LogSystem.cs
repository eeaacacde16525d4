using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Serilog;
using Serilog.Core;
using Serilog.Events;
using Serilog.Formatting.Json;

namespace Logging {
	// writes the session's log to daily files in the logs folder; while telemetry is on and the optional
	// `dev` file names an http(s) address (customIndex), the events are also sent there, and nowhere else
	public class LogSystem {
		private readonly Logger logger;
		private readonly Uri? sendTo;
		private readonly ConcurrentQueue<string> pending = new ConcurrentQueue<string>();
		private readonly SemaphoreSlim sending = new SemaphoreSlim(1, 1);
		private readonly HttpClient httpClient = new HttpClient();
		private volatile bool isTransmitting;
		private volatile string? licenseKey;
		private volatile string? activationId;
		private long initMs, totalMs, maxMs;
		private int numConnections;

		public LogSystem(string logDir, string? licenseKey, string? activationId, string machineId, string productName, bool isTelemetryEnabled, string? customIndex) {
			this.licenseKey = licenseKey;
			this.activationId = activationId;
			isTransmitting = isTelemetryEnabled && Uri.TryCreate(customIndex?.Trim(), UriKind.Absolute, out sendTo) &&
				(sendTo.Scheme == Uri.UriSchemeHttp || sendTo.Scheme == Uri.UriSchemeHttps);
			var hooks = new Hooks(this);
			var config = new LoggerConfiguration()
				.MinimumLevel.Debug()
				.Enrich.With(hooks)
				.Enrich.WithProperty("machineId", machineId)
				.Enrich.WithProperty("product", productName)
				.WriteTo.File(Path.Combine(logDir, "log-.txt"), rollingInterval: RollingInterval.Day, retainedFileCountLimit: 14);
			if (isTransmitting) config = config.WriteTo.Sink(hooks);
			logger = config.CreateLogger();
		}

		public ILogger Logger => logger;

		public (long initMs, int numConnections, double avgMs, long maxMs) TransmissionStats =>
			(initMs, numConnections, numConnections == 0 ? 0.0 : (double) totalMs / numConnections, maxMs);

		// the user turned telemetry off: nothing more is sent
		public void EndTransmission() {
			isTransmitting = false;
			pending.Clear();
		}

		public void ChangeIdentity(string? licenseKey, string? activationId) {
			this.licenseKey = licenseKey;
			this.activationId = activationId;
		}

		public void Flush() {
			_ = send(CancellationToken.None);
		}

		public async Task StopAndFlush(CancellationToken token) {
			logger.Dispose();
			await send(token).ConfigureAwait(false);
		}

		private async Task send(CancellationToken token) {
			try {
				await sending.WaitAsync(token).ConfigureAwait(false);
			}
			catch (OperationCanceledException) {
				return;
			}
			try {
				var batch = new StringBuilder();
				while (pending.TryDequeue(out var line)) batch.Append(line);
				if (batch.Length == 0 || !isTransmitting || sendTo == null) return;
				var watch = Stopwatch.StartNew();
				using (var content = new StringContent(batch.ToString(), Encoding.UTF8, "application/json"))
				using (var response = await httpClient.PostAsync(sendTo, content, token).ConfigureAwait(false)) { }
				var ms = watch.ElapsedMilliseconds;
				if (numConnections == 0) initMs = ms;
				numConnections++;
				totalMs += ms;
				maxMs = Math.Max(maxMs, ms);
			}
			catch (Exception) {
				// sending is best effort: the events stay in the log files
			}
			finally {
				sending.Release();
			}
		}

		class Hooks : ILogEventEnricher, ILogEventSink {
			private readonly LogSystem system;
			private readonly JsonFormatter formatter = new JsonFormatter();

			public Hooks(LogSystem system) {
				this.system = system;
			}

			public void Enrich(LogEvent logEvent, ILogEventPropertyFactory propertyFactory) {
				logEvent.AddPropertyIfAbsent(propertyFactory.CreateProperty("licenseKey", system.licenseKey ?? "[none]"));
				logEvent.AddPropertyIfAbsent(propertyFactory.CreateProperty("activationId", system.activationId ?? "[none]"));
			}

			public void Emit(LogEvent logEvent) {
				if (!system.isTransmitting) return;
				var writer = new StringWriter();
				formatter.Format(logEvent, writer);
				system.pending.Enqueue(writer.ToString());
			}
		}
	}
}
