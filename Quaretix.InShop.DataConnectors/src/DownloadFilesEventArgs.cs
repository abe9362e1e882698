/*
 * Event data carrying a downloaded-file count, fixed when constructed.
 */
using System;

namespace Quaretix.InShop.DataConnectors {
	public class DownloadFilesEventArgs : EventArgs {
		public DownloadFilesEventArgs(int countFileDownloaded) {
			CountFileDownloaded = countFileDownloaded;
		}

		public int CountFileDownloaded { get; private set; }
	}
}
