using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;

namespace Quaretix.InShop.DataConnectors {
	/// <summary>
	/// Downloads files (pictures, attachments) in the background while a connector runs; the
	/// exchange waits for them afterwards. Transformations call Download through the extension
	/// namespace urn:Quaretix.InShop.DataConnectors.FileDownloader.
	/// </summary>
	public class FileDownloader {
		public const string ExtensionNamespace = "urn:Quaretix.InShop.DataConnectors.FileDownloader";

		private readonly object _lock = new object();
		private readonly List<string> _errors = new List<string>();
		private int _countFileForDownload;
		private int _countFileDownloadedWithSuccess;
		private int _countFileDownloadedWithError;

		public event EventHandler<DownloadFilesEventArgs> DownloadedFilesCountChanged;

		public bool IsDownloadCalled { get; private set; }

		public int CountFileForDownload { get { lock (_lock) return _countFileForDownload; } }
		public int CountFileDownloadedWithSuccess { get { lock (_lock) return _countFileDownloadedWithSuccess; } }
		public int CountFileDownloadedWithError { get { lock (_lock) return _countFileDownloadedWithError; } }
		public int CountFileDownloaded { get { lock (_lock) return _countFileDownloadedWithSuccess + _countFileDownloadedWithError; } }

		/// <summary>
		/// Starts downloading source (a URL or a file path) to target and returns target at once.
		/// </summary>
		public string Download(string source, string target) {
			lock (_lock) {
				IsDownloadCalled = true;
				_countFileForDownload++;
			}
			ThreadPool.QueueUserWorkItem(delegate {
				bool success = false;
				try {
					string directory = Path.GetDirectoryName(Path.GetFullPath(target));
					if (!Directory.Exists(directory)) Directory.CreateDirectory(directory);
					using (WebClient client = new WebClient()) client.DownloadFile(new Uri(Path.IsPathRooted(source) ? Path.GetFullPath(source) : source, UriKind.RelativeOrAbsolute), target);
					success = true;
				} catch (Exception ex) {
					lock (_lock) _errors.Add(source + ": " + ex.Message);
				}
				int downloaded;
				lock (_lock) {
					if (success) _countFileDownloadedWithSuccess++; else _countFileDownloadedWithError++;
					downloaded = _countFileDownloadedWithSuccess + _countFileDownloadedWithError;
					Monitor.PulseAll(_lock);
				}
				EventHandler<DownloadFilesEventArgs> handler = DownloadedFilesCountChanged;
				if (handler != null) handler(this, new DownloadFilesEventArgs(downloaded));
			});
			return target;
		}

		/// <summary>
		/// Blocks until every started download has ended.
		/// </summary>
		public void WaitingForAllDownloaded() {
			lock (_lock) {
				while (_countFileDownloadedWithSuccess + _countFileDownloadedWithError < _countFileForDownload) Monitor.Wait(_lock);
			}
		}

		/// <summary>
		/// The failed downloads, one text each (source and error).
		/// </summary>
		public IEnumerable<string> GetErrors() {
			lock (_lock) return _errors.ToArray();
		}
	}
}
