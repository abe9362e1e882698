/*
 * Final step of a local export. It copies the whole output directory tree into the destination
 * directory, optionally appending a timestamp to every copied file name. Before a file is copied,
 * any existing destination file with the entry's own name is renamed with a .bak suffix, so an
 * earlier copy is kept. The step reports no sub-steps and sets Count to 0.
 */
using System;
using Quaretix.InShop.DataTransfer;
using Quaretix.InShop.BusinessLayer;

using Quaretix.InShop.DataExchange;
using System.IO.Win32;
using System.IO;

namespace Quaretix.InShop.DataExchange
{
	public class FinishLocalExportAction : BaseExchangeAction
	{
		private UserData _UserData;

		protected override void Load()
		{
			this._Count = 0;
			base.Load();
		}

		public UserData UserData
		{
			get
			{
				return this._UserData;
			}
		}

		public FinishLocalExportAction(UserData lUserData)
		{
			this._UserData = lUserData;
		}

		string getTimeStamp()
		{
			// Format day-month-year-hour-minute-second, using dashes only, so it can go into file
			// names.
			return DateTime.Now.ToString("dd-MM-yyyy-HH-mm-ss");
		}

		/// <summary>
		/// Copy a directory into another folder.
		/// </summary>
		/// <param name="Src">Source folder</param>
		/// <param name="Dst">Target folder</param>
		public static void copyDirectory(string Src, string Dst, bool AllowLongPathNames, string timeStamp)
		{
			// Empty paths are rejected with a message listing all four arguments.
			if (Dst.Length == 0 || Src.Length == 0)
				throw new Exception(string.Format("Kopírování složky selhalo! copyDirectory({0}, {1}, {2}, {3})", Src, Dst, AllowLongPathNames, timeStamp));

			// A trailing separator is added so that later names can be joined by plain string
			// concatenation.
			if (Dst[Dst.Length - 1] != Path.DirectorySeparatorChar)
			{
				Dst += Path.DirectorySeparatorChar.ToString();
			}
			// A leading dash is added once: for timestamp "T", the file "report.xml" becomes
			// "report-T.xml", and "-T" stays as it is.
			if (!string.IsNullOrEmpty(timeStamp) && !timeStamp.StartsWith("-"))
				timeStamp = "-" + timeStamp;

			DirectoryFunctions.CreateDirectory(Dst, AllowLongPathNames);

			string[] entries = DirectoryFunctions.GetFileSystemEntries(Src, AllowLongPathNames);

			foreach (string entry in entries)
			{
				// Type check
				if (DirectoryFunctions.Exists(entry, AllowLongPathNames))
				{
					copyDirectory(entry, Dst + Path.GetFileName(entry), AllowLongPathNames, timeStamp);
				}

				else
				{
					//Vytvořím bak kopii, aby u atomického záplatování bylo vždy, co vracet
					var dest = Dst + Path.GetFileName(entry);
					var backup = dest + ".bak";
					// The backup is made from the file with the entry's original name; any older
					// .bak is deleted first, because File.Move does not overwrite.
					if (File.Exists(dest))
					{
						if (File.Exists(backup))
							File.Delete(backup);
						File.Move(dest, backup);
					}

					//Uprava nazvu exportu.
					string ext = Path.GetExtension(entry);
					string fileName = Path.GetFileNameWithoutExtension(entry) + timeStamp + ext;

					FileFunctions.Copy(entry, Path.Combine(Dst, fileName), true, AllowLongPathNames);
				}
			}
		}

		protected override EnumFinishState ProcessAction()
		{
			string timeStamp = string.Empty;
			// The timestamp from UserData is used when present; otherwise the current time is
			// used, and without AppendTimeStampToDestFiles it stays empty and names are kept
			// unchanged.
			if (_UserData.AppendTimeStampToDestFiles)
			{
				//timestamp dostavam z user data
				timeStamp = _UserData.TimeStamp;
				
				//fallback
				if (string.IsNullOrEmpty(timeStamp))
					timeStamp = getTimeStamp();
			}
			copyDirectory(_UserData.OutputDir, _UserData.DestDir, _UserData.AllowLongPathNames, timeStamp);
			return EnumFinishState.OK;
		}
	}
}
