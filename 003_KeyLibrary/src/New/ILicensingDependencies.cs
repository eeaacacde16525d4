using System;
using System.Threading;
using System.Threading.Tasks;

namespace KeyLibrary.New
{
    /// <summary>
    /// What the licensing view model needs from the application: the clock, the license file,
    /// the activation service, the clipboard and the browser.
    /// </summary>
    public interface ILicensingDependencies
    {
        DateTime NowUtc { get; }

        bool OpenUrl(string url);

        Task<ActivationKeysResult> PostToActivationKeys(string name, string email, string licenseKey, CancellationToken token);

        Task<WasKeyRenewedResult> PostToWasKeyRenewed(string expiredLicenseKey, CancellationToken token);

        string ReadClipboard();

        ReadLicenseFileResult ReadLicenseFile();

        bool WriteClipboard(string contents);

        bool WriteLicenseFile(string contents);
    }
}
