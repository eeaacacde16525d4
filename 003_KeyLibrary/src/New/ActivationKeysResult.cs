/*
 * Holds the outcome of a key-activation request as read-only values: return code, API error
 * message, activated key, activation id and any request exception.
 */
using System;

namespace KeyLibrary.New
{
    public class ActivationKeysResult
    {
        public int ReturnCode { get; }
        public string APIErrorMessage { get; }
        public string ActivatedLicenseKey { get; }
        public string ActivationId { get; }
        public Exception RequestError { get; }

        /// <summary>
        /// Stores each argument unchanged, with no null or consistency checks.
        /// </summary>
        public ActivationKeysResult(int returnCode, string apiErrorMessage, string activatedLicenseKey, string activationId, Exception requestError)
        {
            ReturnCode = returnCode;
            APIErrorMessage = apiErrorMessage;
            ActivatedLicenseKey = activatedLicenseKey;
            ActivationId = activationId;
            RequestError = requestError;
        }
    }
}
