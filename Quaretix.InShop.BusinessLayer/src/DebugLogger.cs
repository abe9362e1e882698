/*
 * Appends timestamped lines to a single log file and prunes old files from that file's directory
 * tree. Each write creates the directory if needed, opens the file for appending and closes it
 * again, so no handle stays open between calls. The error variants append the text from
 * StaticFunctions.ExceptionsToString to the line before writing it.
 */
using System;
using System.IO;
using System.Web;
using Quaretix.InShop.Misc.General;
using System.Threading.Tasks;

namespace Quaretix.InShop.BusinessLayer
{
	public class DebugLogger
	{
		string GUID = Guid.NewGuid().ToString();
		string _fileName;
		string _dir;
		public DebugLogger(string fileName)
		{
			_fileName = fileName;
			// This directory is fixed at construction, and the instance DeleteOldFiles works on
			// it.
			_dir=Path.GetDirectoryName(_fileName);
		}
		public static void DeleteOldFiles(string dir,int daysOld)
		{
			try
			{
				string[] files = Directory.GetFiles(dir);
				foreach (string file in files)
				{
					// A file survives if it was written within daysOld days. For example, with
					// daysOld 7, a file last written 8 days ago is deleted.
					if (File.GetLastWriteTime(file).AddDays(daysOld) < DateTime.Now)
						File.Delete(file);
				}

				string[] dirs = Directory.GetDirectories(dir);
				foreach (string d in dirs)
				{
					DeleteOldFiles(d, daysOld);
					// Without the recursive flag, Directory.Delete throws if newer files remain in
					// the subdirectory. The empty catch then ends the rest of the walk silently.
					Directory.Delete(d);
				}

			}
			catch
			{
			}
		}
		/// <summary>
		/// Smaze stare soubory starsiho nez pozadovany pocet dni
		/// </summary>
		/// <param name="daysOld"></param>
		public void DeleteOldFiles(int daysOld)
		{
			DeleteOldFiles(_dir, daysOld);
		}
		public void Write(string line)
		{
			string fName = Path.GetDirectoryName(_fileName);
			if (! Directory.Exists(fName))
				Directory.CreateDirectory(fName);

			var l = DateTime.Now.ToString("yyy-MM-dd HH:mm:ss.fff") + " - " + line;


			// The second argument true opens the file in append mode.
			using (StreamWriter outputFile = new StreamWriter(_fileName, true))
			{
				outputFile.WriteLine(l);
			}
		}
		public async System.Threading.Tasks.Task WriteAsync(string line)
		{
			string fName = Path.GetDirectoryName(_fileName);
			if (!Directory.Exists(fName))
				Directory.CreateDirectory(fName);

			var l = DateTime.Now.ToString("yyy-MM-dd HH:mm:ss.fff") + " - " + line;


			using (StreamWriter outputFile = new StreamWriter(_fileName, true))
			{
				await outputFile.WriteLineAsync(l);
			}
		}
		public void LogError(string line, Exception e)
		{
			string l = line;
			l = l + StaticFunctions.ExceptionsToString(e, false, false, true);
			Write(l);
		}
		public async System.Threading.Tasks.Task LogErrorAsync(string line, Exception e)
		{
			string l = line;
			l = l + StaticFunctions.ExceptionsToString(e, false, false, true);
			await WriteAsync(l);
		}
	}
}
