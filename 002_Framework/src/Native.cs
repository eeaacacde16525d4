using System;

namespace Framework {
	internal static class Native {
		// the version Windows reports of itself (.NET reads it without the compatibility shims)
		internal static (int major, int minor, int build) GetOSVersion() {
			var v = Environment.OSVersion.Version;
			return (v.Major, v.Minor, v.Build);
		}
	}
}
