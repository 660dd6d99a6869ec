// Stands in for the studio SDK's device utility: the device id is this machine's id.
using System;
using System.IO;

namespace JalbetiaGamesSDK {

	public static class Utils {

		public static string GetDeviceUniqueId() {
			if(File.Exists("/etc/machine-id")) {
				return File.ReadAllText("/etc/machine-id").Trim();
			}
			return Environment.MachineName;
		}
	}
}
