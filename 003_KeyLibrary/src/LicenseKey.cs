using System;
using System.Linq;
using System.Globalization;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace KeyLibrary {

	public class LicenseKey {

		public LicenseKey(string rawKey) {
			if (rawKey == null) {
				throw new ArgumentNullException("rawKey");
			}

			string[] parts = rawKey.Split('.');
			if (parts.Length != 5) {
				throw new BadKeyException("a valid license key consists of five substrings delimited by periods", BadKeyException.Reasons.BadStructure);
			}
			if (parts.Any(v => v == string.Empty)) {
				throw new BadKeyException("one or more of the five substrings is empty", BadKeyException.Reasons.BadStructure);
			}

			string obfusname = parts[0];
			string obfuscheck = parts[1];
			string obfusnum = parts[2];
			string obfusexpir = parts[3];
			string props_string = parts[4];

			int checksum;
			if (!int.TryParse(new string(obfuscheck.Reverse().ToArray()), NumberStyles.AllowHexSpecifier, null, out checksum)) {
				throw new BadKeyException("checksum is not a (reversed) hexadecimal number", BadKeyException.Reasons.BadChecksum);
			}
			int props;
			if (!int.TryParse(props_string, out props)) {
				throw new BadKeyException("properties is not an integer", BadKeyException.Reasons.BadProperties);
			}
			int namenum = numericValue(obfusname);
			int computed_checksum = namenum + props + numericValue(obfusnum) + numericValue(obfusexpir);
			if (checksum != computed_checksum) {
				throw new BadKeyException("the checksum does not match the computed checksum", BadKeyException.Reasons.BadChecksum);
			}

			string name;
			if (obfusname.EndsWith("$")) {
				string base64EncodedName = obfusname.Substring(0, obfusname.Length - 1);
				try {
					name = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(base64EncodedName));
				} catch {
					throw new BadKeyException("the name is not a valid base 64 encoding", BadKeyException.Reasons.BadName);
				}
			} else {
				if (obfusname.Any(c => char.IsWhiteSpace(c))) {
					throw new BadKeyException("the name has space characters in it", BadKeyException.Reasons.BadName);
				}
				name = obfusname;
			}

			int obfusnum_asint;
			if (!int.TryParse(new string(obfusnum.Reverse().ToArray()), NumberStyles.AllowHexSpecifier, null, out obfusnum_asint)) {
				throw new BadKeyException("numUsers is not a (reversed) hexadecimal number", BadKeyException.Reasons.BadNumUsers);
			}
			int numusers = obfusnum_asint - namenum;
			if (numusers < 0) {
				throw new BadKeyException("numUsers is negative", BadKeyException.Reasons.BadNumUsers);
			}

			long offsetExpiration_int;
			if (!long.TryParse(new string(obfusexpir.Reverse().ToArray()), NumberStyles.AllowHexSpecifier, null, out offsetExpiration_int)) {
				throw new BadKeyException("expiration is not a (reversed) hexadecimal number", BadKeyException.Reasons.BadExpiration);
			}
			long expiration_int = offsetExpiration_int - namenum;
			if (expiration_int < 0) {
				throw new BadKeyException("expiration is negative", BadKeyException.Reasons.BadExpiration);
			}
			DateTime? expiration = null;
			if (expiration_int > 0) {
				if (expiration_int > (DateTime.MaxValue - new DateTime(1970, 1, 1)).TotalSeconds) throw new BadKeyException("expiration is out of range", BadKeyException.Reasons.BadExpiration);
				expiration = new DateTime(1970, 1, 1).AddSeconds(expiration_int);
			}

			if (props < 0) {
				throw new BadKeyException("properties is negative", BadKeyException.Reasons.BadProperties);
			}
			if (props < 100) {
				throw new BadKeyException("properties is missing a product component", BadKeyException.Reasons.BadProperties);
			}
			int license_type_value = (props % 100);
			if (!Enum.IsDefined(typeof(LicenseTypes), license_type_value)) {
				throw new BadKeyException($"license type value {license_type_value} is not defined", BadKeyException.Reasons.BadProperties);
			}
			LicenseTypes licenseType = (LicenseTypes)license_type_value;

			int product_bits = props / 100;
			string productsBitString = Convert.ToString(product_bits, 2);
			List<int> productCodes = productsBitString.Select((bit, index) => bit == '1' ? productsBitString.Length - 1 - index : -1)
			                                          .Where(code => code >= 0)
			                                          .ToList();
			List<Products?> products = productCodes.Select(code => ProductCodes.GetProduct(code)).ToList();
			if (products.Contains(null)) {
				int index = products.IndexOf(null);
				throw new BadKeyException($"there is no product with code {productCodes[index]}", BadKeyException.Reasons.BadProperties);
			}

			RawKey = rawKey;
			Name = name;
			NumUsers = numusers;
			Expiration = expiration;
			Products = new ReadOnlyCollection<Products>(products.Select(p => p.Value).ToList());
			LicenseType = licenseType;
			Checksum = checksum;
		}

		public LicenseKey(string name, int numUsers, DateTime? expiration, IEnumerable<Products> products, LicenseTypes licenseType) {
			if (name == null) {
				throw new ArgumentNullException("name");
			}
			if(name.Length == 0) {
				throw new ArgumentException("name cannot be empty", "name");
			}
			if (!isASCII(name)) {
				throw new ArgumentException("name is not an ascii string", "name");
			}
			DateTime origin = new DateTime(1970, 1, 1);
			if (expiration != null && (DateTime)expiration <= origin) {
				throw new ArgumentException("expiration must be later than Jan 1, 1970", "expiration");
			}
			if (products == null) {
				throw new ArgumentNullException("products");
			}
			List<Products> products_list = products.ToList();
			if (products_list.Count == 0) {
				throw new ArgumentException("products cannot be empty", "products");
			}
			if (!Enum.IsDefined(typeof(LicenseTypes), licenseType)) {
				throw new InvalidEnumArgumentException("the value passed for the licenseType is not a valid enum value");
			}

			Name = name;
			NumUsers = numUsers;
			Expiration = expiration;
			Products = new ReadOnlyCollection<Products>(products_list);
			LicenseType = licenseType;

			string encodedName = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(name)) + "$"; // Add a dollar sign to note that the name is encoded in base64.
			int namenum = numericValue(encodedName);
			string obfusnum = obfuscate(numUsers, namenum);
			int offsetExpiration = expiration != null ? (int)((DateTime)expiration).Subtract(origin).TotalSeconds : 0;
			string obfusexpir = obfuscate(offsetExpiration, namenum);
			int license_type_value = (int)licenseType;
			int product_bits = products_list.Select(p => 1 << ProductCodes.GetCode(p)).Aggregate((accum, val) => accum | val);
			int props = product_bits * 100 + license_type_value;

			int computed_checksum = namenum + numericValue(obfusnum) + numericValue(obfusexpir) + props;

			string obfuscheck = obfuscate(computed_checksum, 0);

			RawKey = string.Format("{0}.{1}.{2}.{3}.{4}", encodedName, obfuscheck,
			                                              obfusnum, obfusexpir, props);
			Checksum = computed_checksum;
		}

		private bool isASCII(string str) {
			return System.Text.Encoding.UTF8.GetByteCount(str) == str.Length;
		}

		private int numericValue(string str) {
			return str.Sum(c => c);
		}

		private string obfuscate(int value, int seed) {
			return new string((value + seed).ToString("X").Reverse().ToArray());
		}

		public string RawKey { get; }

		public string Name { get; }

		public int NumUsers { get; }

		public DateTime? Expiration { get; }

		public IReadOnlyCollection<Products> Products { get; }

		public LicenseTypes LicenseType { get; }

		public int Checksum { get; }

		public bool IsTrial {
			get {
				return LicenseType == LicenseTypes.TrialOverdemoNotSet || LicenseType == LicenseTypes.TrialOverdemoSet ||
				       LicenseType == LicenseTypes.TrialSubscriptionOverdemoNotSet || LicenseType == LicenseTypes.TrialSubscriptionOverdemoSet;
			}
		}

		public bool IsSubscription {
			get {
				return LicenseType == LicenseTypes.SubscriptionActivated || LicenseType == LicenseTypes.SubscriptionNotActivated;
			}
		}

		public bool IsActivated {
			get {
				return LicenseType == LicenseTypes.FullActivated || LicenseType == LicenseTypes.MaintenanceActivated ||
				       LicenseType == LicenseTypes.SubscriptionActivated;
			}
		}

		public bool CanOverwriteKey {
			get {
				return LicenseType != LicenseTypes.Full && LicenseType != LicenseTypes.TrialOverdemoNotSet && LicenseType != LicenseTypes.TrialSubscriptionOverdemoNotSet;
			}
		}

	}

}
