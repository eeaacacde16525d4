using System;
using System.Linq;
using System.Globalization;

namespace KeyLibrary {

	public class ActivationCode {

		public ActivationCode (string rawCode) {
			if (rawCode == null) {
				throw new ArgumentNullException("rawCode");
			}

			string payload;
			try {
				payload = fromBase64(rawCode);
			} catch {
				throw new BadCodeException("the rawCode is not a valid base 64 encoding", BadCodeException.Reasons.BadStructure);
			}

			string[] parts = payload.Split('.');
			if (parts.Length != 9) {
				throw new BadCodeException("a valid payload consists of nine substrings delimited by periods", BadCodeException.Reasons.BadStructure);
			}
			if (parts.Any(v => v == string.Empty)) {
				throw new BadCodeException("one or more of the nine substrings is empty", BadCodeException.Reasons.BadStructure);
			}

			string keystring = string.Join(".", parts.Take(5));
			string encoded_id = parts[5];
			string encoded_email = parts[6];
			string checksum_string = parts[7];
			string expiry_string = parts[8];

			LicenseKey licenseKey = new LicenseKey(keystring);

			int payload_checksum;
			if (!int.TryParse(new string(checksum_string.Reverse().ToArray()), NumberStyles.AllowHexSpecifier, null, out payload_checksum)) {
				throw new BadCodeException("payload checksum is not a (reversed) hexadecimal number", BadCodeException.Reasons.BadChecksum);
			}

			int computed_checksum = numericValue(encoded_id) + numericValue(encoded_email) + numericValue(expiry_string) + licenseKey.Checksum;
			if (payload_checksum != computed_checksum) {
				throw new BadCodeException("the payload checksum does not match the computed payload checksum", BadCodeException.Reasons.BadChecksum);
			}

			string id;
			try {
				id = fromBase64(encoded_id);
			} catch {
				throw new BadCodeException("the id is not a valid base 64 encoding", BadCodeException.Reasons.BadId);
			}

			string email;
			try {
				email = fromBase64(encoded_email);
			} catch {
				throw new BadCodeException("the email is not a valid base 64 encoding", BadCodeException.Reasons.BadEmail);
			}

			long expiration_int;
			if (!long.TryParse(new string(expiry_string.Reverse().ToArray()), NumberStyles.AllowHexSpecifier, null, out expiration_int)) {
				throw new BadCodeException("activation expiration is not a (reversed) hexadecimal number", BadCodeException.Reasons.BadExpiration);
			}
			if (expiration_int > (DateTime.MaxValue - new DateTime(1970, 1, 1)).TotalSeconds) throw new BadCodeException("activation expiration is out of range", BadCodeException.Reasons.BadExpiration);
			DateTime expiration = new DateTime(1970, 1, 1).AddSeconds(expiration_int);

			RawCode = rawCode;
			this.LicenseKey = licenseKey;
			this.Id = id;
			this.Email = email;
			this.Expiration = expiration;
		}

		public ActivationCode(LicenseKey licenseKey, string id, string email, DateTime expiration) {
			if (licenseKey == null) {
				throw new ArgumentNullException("licenseKey");
			}
			if (id == null) {
				throw new ArgumentNullException("id");
			}
			if (id == "") {
				throw new ArgumentException("id is empty", "id");
			}
			if (email == null) {
				throw new ArgumentNullException("email");
			}
			if (email == "") {
				throw new ArgumentException("email is empty", "email");
			}
			DateTime origin = new DateTime(1970, 1, 1);
			if (expiration <= origin) {
				throw new ArgumentException("expiration must be later than Jan 1, 1970", "expiration");
			}

			string encoded_id = toBase64(id);
			string encoded_email = toBase64(email);

			int expiration_int = (int)(expiration.Subtract(origin).TotalSeconds);
			string expiration_string = new string(expiration_int.ToString("X").Reverse().ToArray());

			int checksum = numericValue(encoded_id) + numericValue(encoded_email) + numericValue(expiration_string) + licenseKey.Checksum;
			string checksum_string = new string(checksum.ToString("X").Reverse().ToArray());

			string payload = licenseKey.RawKey + "." + encoded_id + "." + encoded_email + "." + checksum_string + "." + expiration_string;
			RawCode = toBase64(payload);
			this.LicenseKey = licenseKey;
			this.Id = id;
			this.Email = email;
			this.Expiration = expiration;
		}

		private bool isASCII(string str) {
			return System.Text.Encoding.UTF8.GetByteCount(str) == str.Length;
		}

		private int numericValue(string str) {
			return str.Sum(c => c);
		}

		private string toBase64(string str) {
			byte[] toEncodeAsBytes = System.Text.Encoding.UTF8.GetBytes(str);
			return System.Convert.ToBase64String(toEncodeAsBytes);
		}

		private string fromBase64(string str) {
			byte[] encodedDataAsBytes = System.Convert.FromBase64String(str);
			return System.Text.Encoding.UTF8.GetString(encodedDataAsBytes);
		}

		public string RawCode { get; }

		public LicenseKey LicenseKey { get; }

		public string Id { get; }

		public string Email { get; }

		public DateTime Expiration { get; }

	}

}
