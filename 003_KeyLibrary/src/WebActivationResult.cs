using System;
using System.Linq;

namespace KeyLibrary
{
    /// <summary>
    /// Immutable representation of the result of calling the website we use to create an activated
    /// license key from a passed plain license key.
    ///
    /// Variables are prefixed with a "this one is valid" because it's possible to have a RequestCompleted
    /// that returned garbage results for, say, the ActivatedKey.
    /// </summary>
    public class WebActivationResult
    {
        /// <summary>
        /// True if the web request did anything at all
        /// </summary>
        public bool RequestCompleted { get; }

        /// <summary>
        /// This is not null if the webrequest returned a valid activated key
        /// </summary>
        public string ActivatedKey { get; }
        
        /// <summary>
        /// This is not null if the web request returned a valid activation Id.
        /// </summary>
        public string ActivationId { get; }

        /// <summary>
        /// This is not null if the web request returned a valid http error code > 100.
        /// </summary>
        public int? ErrorCode { get; }

        /// <summary>
        /// This is not null if the web request returned a valid http error code > 100
        /// </summary>
        public string ErrorMessage { get; }

        /// <summary>
        /// Default ctor -- this is a failed web request.
        /// </summary>
        public WebActivationResult()
        {
        }


        /// <summary>
        /// A successful web request
        /// </summary>
        /// <param name="activatedKey"></param>
        /// <param name="activationId"></param>
        public WebActivationResult(string activatedKey, string activationId)
        {
            if ( activatedKey == null ) { throw new ArgumentNullException(nameof(activatedKey)); }
            if ( activationId == null) { throw new ArgumentNullException(nameof(activationId)); }

            RequestCompleted = true;
            ActivatedKey = activatedKey;
            ActivationId = activationId;
        }

        /// <summary>
        /// An unsuccessful web request
        /// </summary>
        /// <param name="errorCode"></param>
        /// <param name="errorMessage"></param>
        public WebActivationResult(int errorCode, string errorMessage)
        {
            if ( errorCode < 100 ) { throw new ArgumentException("errorCode cannot be less than 100"); }
            if ( errorMessage == null) { throw new ArgumentNullException(nameof(errorMessage)); }

            RequestCompleted = true;
            ErrorCode = errorCode;
            ErrorMessage = errorMessage;
        }
    }
}
