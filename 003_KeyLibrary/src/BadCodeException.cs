using System;

namespace KeyLibrary {
	
	class BadCodeException : Exception {

		public enum Reasons {
			BadStructure,
			BadChecksum,
			BadExpiration,
			BadId,
			BadEmail,
			Other
		}

		public Reasons Reason { get; }

		public BadCodeException(string message, Reasons reason) : base(message) {
			this.Reason = reason;
		}

	}

}
