using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Serilog;

namespace KeyLibrary.New
{
    /// <summary>
    /// View model of the license key screen. The license file holds what the activation service
    /// answered (an activation code); a key is active only while that activation is for this product
    /// and neither the key nor its activation has expired. Entering a key posts it to the activation
    /// service and installs what an activating answer returns. Every refusal or failure leaves the
    /// refused key inactive and a message to show.
    /// </summary>
    public class LicensingVM : INotifyPropertyChanged
    {
        private readonly ProductInfo productInfo;
        private readonly ILicensingDependencies deps;
        private readonly ILogger logger;
        private readonly Action<bool> onLicensingWorkflowCompleted;

        private LicenseKey activeLicenseKey;
        private bool hasPendingOperation;
        private string renewLicenseUrl;
        private string key;
        private string name;
        private string email;
        private string message;

        public LicensingVM(ProductInfo productInfo, ILicensingDependencies deps, ILogger logger, Action<bool> onLicensingWorkflowCompleted)
        {
            this.productInfo = productInfo ?? throw new ArgumentNullException(nameof(productInfo));
            this.deps = deps ?? throw new ArgumentNullException(nameof(deps));
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
            this.onLicensingWorkflowCompleted = onLicensingWorkflowCompleted ?? throw new ArgumentNullException(nameof(onLicensingWorkflowCompleted));
            ActivateCommand = new DelegateCommand(_ => run(activate));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The installed key, or null while no valid activation for this product is installed.
        /// </summary>
        public LicenseKey ActiveLicenseKey { get => activeLicenseKey; private set => set(ref activeLicenseKey, value); }

        public bool HasPendingOperation { get => hasPendingOperation; private set => set(ref hasPendingOperation, value); }

        public string RenewLicenseUrl { get => renewLicenseUrl; private set => set(ref renewLicenseUrl, value); }

        public string Key { get => key; set => set(ref key, value); }

        public string Name { get => name; set => set(ref name, value); }

        public string Email { get => email; set => set(ref email, value); }

        public string Message { get => message; private set => set(ref message, value); }

        public DelegateCommand ActivateCommand { get; }

        /// <summary>
        /// Reads the license file and makes its key active if its activation holds. An expired key
        /// asks the renewal service whether it was renewed.
        /// </summary>
        public void Init()
        {
            ActiveLicenseKey = null;
            var file = deps.ReadLicenseFile();
            if (file == null || !file.FileExists)
            {
                Message = $"Enter your license key, name and e-mail to activate {productInfo.ProductDisplayName}.";
                return;
            }
            if (file.ReadError != null)
            {
                logger.Error(file.ReadError, "couldn't read the license file");
                Message = "The license file could not be read: " + file.ReadError.Message;
                return;
            }

            ActivationCode code;
            try
            {
                code = new ActivationCode(file.FileContents.Trim());
            }
            catch (Exception ex)
            {
                logger.Error(ex, "the license file holds no valid activation");
                Message = "The installed license is not valid. Enter your license key to activate it again.";
                return;
            }

            Key = code.LicenseKey.RawKey;
            Name = code.LicenseKey.Name;
            Email = code.Email;
            var refusal = check(code);
            if (refusal == null)
            {
                ActiveLicenseKey = code.LicenseKey;
                Message = $"Licensed to {code.LicenseKey.Name}.";
                return;
            }
            Message = refusal;
            if (isExpired(code.LicenseKey)) run(() => renew(code.LicenseKey.RawKey));
        }

        private bool isExpired(LicenseKey licenseKey)
        {
            return licenseKey.Expiration != null && licenseKey.Expiration.Value <= deps.NowUtc;
        }

        /// <summary>
        /// null if the activation makes its key active here, else why not.
        /// </summary>
        private string check(ActivationCode code)
        {
            if (!code.LicenseKey.Products.Contains(productInfo.Product))
            {
                return $"This license key is not for {productInfo.ProductDisplayName}.";
            }
            if (isExpired(code.LicenseKey))
            {
                return $"The license expired on {code.LicenseKey.Expiration.Value:d}.";
            }
            if (code.Expiration <= deps.NowUtc)
            {
                return $"The activation expired on {code.Expiration:d}. Activate the key again.";
            }
            return null;
        }

        private async void run(Func<Task> operation)
        {
            if (HasPendingOperation) return;
            HasPendingOperation = true;
            try
            {
                await operation();
            }
            catch (Exception ex)
            {
                logger.Error(ex, "licensing operation failed");
                Message = "The license could not be activated: " + ex.Message;
            }
            finally
            {
                HasPendingOperation = false;
            }
        }

        private async Task activate()
        {
            Message = "Activating...";
            var result = await deps.PostToActivationKeys(Name ?? "", Email ?? "", (Key ?? "").Trim(), CancellationToken.None);
            if (result.RequestError != null)
            {
                logger.Error(result.RequestError, "activation request failed with {returnCode}", result.ReturnCode);
                Message = $"The activation service could not be reached ({result.ReturnCode}): {result.RequestError.Message}";
                return;
            }
            if (result.ActivatedLicenseKey == null)
            {
                logger.Information("activation refused with {returnCode}: {msg}", result.ReturnCode, result.APIErrorMessage);
                Message = $"Activation refused ({result.ReturnCode}): {result.APIErrorMessage}";
                return;
            }

            ActivationCode code;
            try
            {
                code = new ActivationCode(result.ActivatedLicenseKey);
            }
            catch (Exception ex)
            {
                logger.Error(ex, "the activation service answered with an invalid activation");
                Message = "The activation service answered with an invalid activation.";
                return;
            }
            var refusal = check(code);
            if (refusal != null)
            {
                Message = refusal;
                return;
            }
            if (!deps.WriteLicenseFile(result.ActivatedLicenseKey))
            {
                Message = "The license could not be saved.";
                return;
            }

            var firstKeyInstalled = ActiveLicenseKey == null;
            ActiveLicenseKey = code.LicenseKey;
            Message = $"Licensed to {code.LicenseKey.Name}.";
            onLicensingWorkflowCompleted(firstKeyInstalled);
        }

        private async Task renew(string expiredLicenseKey)
        {
            var result = await deps.PostToWasKeyRenewed(expiredLicenseKey, CancellationToken.None);
            RenewLicenseUrl = result.MyBelrovelUrl ?? result.StripeUrl;
            if (result.RequestError != null)
            {
                logger.Error(result.RequestError, "renewal request failed with {returnCode}", result.ReturnCode);
                Message += " The renewal service could not be reached.";
                return;
            }
            if (string.IsNullOrEmpty(result.NewLicenseKey))
            {
                Message += " " + result.APIErrorMessage;
                return;
            }
            Key = result.NewLicenseKey;
            await activate();
        }

        private void set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
