using System;

namespace Quaretix.InShop.DataConnectors {
	/// <summary>
	/// Progress of reading or writing records; a handler sets Cancel to stop.
	/// </summary>
	public class ProgressEventArgs : EventArgs {
		public ProgressEventArgs(int progressPercentage, int maxCount, object userState) {
			ProgressPercentage = progressPercentage;
			MaxCount = maxCount;
			UserState = userState;
		}

		public int ProgressPercentage { get; set; }
		public int MaxCount { get; set; }
		public object UserState { get; set; }
		public bool Cancel { get; set; }
	}
}
