/*
 * Describes how an exchange run was started: the parameterless constructor marks it manual, the
 * other marks it scheduled and keeps the task, run and description. Both also record the current
 * process user and file name, since the field initializers run before either constructor body.
 */
using Quaretix.Utils;

namespace Quaretix.InShop.DataConnectors {
	public class ExchangeInvokeInfo {
		public EnumExchangeInvokeType InvokeType;
		public int IDScheduledTask;
		public int IDRun;
		public string Description;
		public string ProcessUserName = ProcessInfo.ExGetUserNameByCurrentProcess();
		public string ProcessFileName = ProcessInfo.ExGetCurrentProcessFileName();

		public ExchangeInvokeInfo() {
			InvokeType = EnumExchangeInvokeType.MANUAL;
		}

		public ExchangeInvokeInfo(int IDScheduledTask, int IDRun, string Description) {
			InvokeType = EnumExchangeInvokeType.SCHEDULED;
			this.IDScheduledTask = IDScheduledTask;
			this.IDRun = IDRun;
			this.Description = Description;
		}


	}
}
