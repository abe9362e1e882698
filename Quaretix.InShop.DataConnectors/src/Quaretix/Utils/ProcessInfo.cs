using System;
using System.Diagnostics;

namespace Quaretix.Utils {
	/// <summary>
	/// Facts about the process the code runs in, for the exchange records.
	/// </summary>
	public static class ProcessInfo {
		public static string ExGetUserNameByCurrentProcess() {
			try {
				return string.IsNullOrEmpty(Environment.UserDomainName) ? Environment.UserName : Environment.UserDomainName + "\\" + Environment.UserName;
			} catch {
				return string.Empty;
			}
		}

		public static string ExGetCurrentProcessFileName() {
			try {
				return Process.GetCurrentProcess().MainModule.FileName;
			} catch {
				return string.Empty;
			}
		}
	}
}
