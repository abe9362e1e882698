/*
 * File clean-up and CSV helpers. Clear deletes the files directly inside a directory, removing the
 * read-only flag first, while TryClear and TryDelete do the same but swallow every error. SplitCSV
 * splits one comma-separated line, calling NextCommaPos to find the comma that ends each field so
 * that commas inside double-quoted fields are kept.
 */
using System;
using System.Collections.Generic;
using System.IO;


namespace Quaretix.InShop.Utils {
	public static class ExtensionMethods {
		public static void Clear(string path) {
			Clear(new DirectoryInfo(path));
		}

		public static void Clear(DirectoryInfo directory) {
			foreach (FileInfo fileInfo in directory.GetFiles()) {
				string fileName = fileInfo.FullName;
				bool readonlyAttr = (File.GetAttributes(fileName)
				& FileAttributes.ReadOnly) == FileAttributes.ReadOnly;
				// A set ReadOnly bit makes FileInfo.Delete throw, so XOR is used here to clear
				// that bit, which is known to be set.
				if (readonlyAttr) File.SetAttributes(fileName, File.GetAttributes(fileName) ^ FileAttributes.ReadOnly);
				fileInfo.Delete();
			}
		}

		public static void Clear(DirectoryInfo directory, string searchPattern) {
			foreach (FileInfo fileInfo in directory.GetFiles(searchPattern)) {
				string fileName = fileInfo.FullName;
				bool readonlyAttr = (File.GetAttributes(fileName)
				  & FileAttributes.ReadOnly) == FileAttributes.ReadOnly;
				if (readonlyAttr) File.SetAttributes(fileName, File.GetAttributes(fileName) ^ FileAttributes.ReadOnly);
				fileInfo.Delete();
			}
		}


		public static void TryClear(string path) {
			try {
				TryClear(new DirectoryInfo(path));
			} catch {

			}
		}

		/// <summary>
		/// Each file goes through TryDelete, so a file that cannot be deleted is skipped and the
		/// rest are still tried; read-only flags are not removed on this path.
		/// </summary>
		public static void TryClear(DirectoryInfo directory) {
			try {
				foreach (FileInfo fileInfo in directory.GetFiles()) {
					TryDelete(fileInfo.FullName);
				}
			} catch {
			}
		}

		public static void TryClear(DirectoryInfo directory, string searchPattern) {
			try {
				foreach (FileInfo fileInfo in directory.GetFiles(searchPattern)) {
					TryDelete(fileInfo.FullName);
				}
			} catch {
			}
		}

		public static void TryDelete(string path) {
			bool res;
			TryDelete(path, out res);
		}

		/// <summary>
		/// Any exception from File.Delete is caught and reported only through result.
		/// </summary>
		public static void TryDelete(string path, out bool result) {
			try {
				File.Delete(path);
				result = true;
			} catch {
				result = false;
			}
		}



		/// <summary>
		/// Returns the index of the comma that ends the field starting at startPos, or -1 when that
		/// field is the last. Example for "a""b",c with the whole value quoted as in CSV, i.e.
		/// `"a""b",c`: the quote at 2 is followed by another, so the search goes on from 4, finds
		/// the closing quote at 5 and returns 6.
		/// </summary>
		public static int NextCommaPos(string value, int startPos) {
			if (startPos >= value.Length) return -1;
			if (value[startPos] == '"') {
				while (true) {
					int c = value.IndexOf('"', startPos + 1);
					if (c > 0 && c < (value.Length - 1)) {
						if (value[c + 1] != '"') { startPos = c; break; }
						startPos = c + 2;
					} else {
						startPos = c;
						break;
					}
				}
				if ((startPos + 1) < value.Length && value[startPos + 1] == ',') return startPos + 1; else return -1;
			} else {
				return value.IndexOf(',', startPos);
			}
		}

		/// <summary>
		/// Example: `"a""b",c` gives a"b and c; a trailing comma, as in "a,", adds an empty last
		/// field, and a null or empty value gives an empty list.
		/// </summary>
		public static List<string> SplitCSV(string value) {
			List<string> retval = new List<string>();

			if (string.IsNullOrEmpty(value)) return retval;

			int nextStartPos = 0;
			int currentComaPos = -1;

			int commaPos = NextCommaPos(value, nextStartPos);
			while (true) {
				int itemlenght;
				// currentComaPos starts at -1, so the first field begins at index 0.
				if (commaPos >= 0) itemlenght = commaPos - currentComaPos - 1;
				else itemlenght = value.Length - currentComaPos - 1; //poslední položka bez carky
				string item = value.Substring(currentComaPos + 1, itemlenght);
				// Only a field that both starts and ends with a quote loses its outer quotes and
				// has each doubled quote inside it turned into a single one.
				if (item.Length >= 2 && item[0] == '"' && item[item.Length - 1] == '"') item = item.Substring(1, item.Length - 2).Replace("\"\"", "\"");
				retval.Add(item);

				currentComaPos = commaPos;
				if (commaPos < 0) break;

				nextStartPos = commaPos + 1;
				commaPos = NextCommaPos(value, nextStartPos);
			}
			return retval;
		}
	}
}
