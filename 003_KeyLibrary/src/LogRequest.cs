using System;

namespace KeyLibrary
{
    /// <summary>
    /// Immutable representation of a message the .dll wants to be logged. Returned to the user, but interpretation
    /// is left to the user.
    /// </summary>
    public class LogRequest
    {
        /// <summary>
        /// Message we would like to log
        /// </summary>
        public string Message { get;  }

        /// <summary>
        /// If true, this is an error, if false, it is not.
        /// </summary>
        public bool IsError { get;  }

        /// <summary>
        /// Creates a new LogRequest with a message to log and a flag for whether this was an error or not.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="isError"></param>
        public LogRequest(string message, bool isError)
        {
            if ( message == null ) { throw new ArgumentNullException(nameof(message)); }

            Message = message;
            IsError = isError;
        }
    }
}
