/*
 * Holds the outcome of a key-renewal query as read-only values: return code, API error message,
 * new license key, auto-renew and end-date text, two URLs and any request exception.
 */
using System;

namespace KeyLibrary.New
{
    public class WasKeyRenewedResult
    {
        public int ReturnCode { get; }
        public string APIErrorMessage { get; }
        public string NewLicenseKey { get; }
        public string AutoRenew { get; }
        public string EndDate { get; }
        public string MyBelrovelUrl { get; }

        public string StripeUrl { get; }

        public Exception RequestError { get; }

        /// <summary>
        /// Assigns every argument unchanged with no validation, so null or contradictory
        /// combinations are accepted.
        /// </summary>
        public WasKeyRenewedResult(
            int returnCode, 
            string apiErrorMessage,
            string newLicenseKey,
            string autoRenew,
            string endDate,
            string myBelrovelUrl,
            string stripeUrl,
            Exception requestError)
        {
            ReturnCode = returnCode;
            APIErrorMessage = apiErrorMessage;
            NewLicenseKey = newLicenseKey;
            AutoRenew = autoRenew;
            EndDate = endDate;
            MyBelrovelUrl = myBelrovelUrl;
            StripeUrl = stripeUrl;
            RequestError = requestError;
        }
    }
}
