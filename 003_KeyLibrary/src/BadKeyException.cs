using System;

namespace KeyLibrary {
	
	public class BadKeyException : Exception {

		public enum Reasons {
			BadStructure,
			BadChecksum,
			BadName,
			BadNumUsers,
			BadExpiration,
			BadProperties,
			Other
		}

		public Reasons Reason { get; }

		public BadKeyException(string message, Reasons reason) : base(message) {
			this.Reason = reason;
		}

		public override string ToString() {
			return this.Reason.ToString() + "\n\n" + base.ToString();
		}

	}

}
