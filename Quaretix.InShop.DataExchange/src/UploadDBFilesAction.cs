/*
 * Imports files listed in an XML manifest into the SQL-backed file store and links each stored
 * file to a business object through a GUID held in one of its properties. ProcessAction picks one
 * of two paths: UploadFilesToDB handles entries one by one, and UploadFilesToDBConcurrently
 * spreads them over up to four business cores through importFileInDBAsync. Both paths look the
 * object up by external ID. They then either insert a new file row and save its GUID on the
 * object, or rewrite the row behind the GUID the object already has. Insert and update read the
 * file from under the import folder, optionally shrink product thumbnails, build a thumbnail, and
 * call EXCH_SQLFS_File_Insert or EXCH_SQLFS_File_Update. Failures are collected in InValidData and
 * turn the result into WARNING, and either path may end by running a procedure that deletes
 * unreferenced files.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Windows.Forms;
using System.IO;
using System.IO.Win32;
using System.Data.SqlClient;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Threading.Tasks;
using System.Xml;
using System.Collections.Generic;
using System.Collections.Concurrent;

using Quaretix.InShop.Misc.LockTypes;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.DataTransfer;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.DataExchange.Properties;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
namespace Quaretix.InShop.DataExchange
{
	internal class UploadDBFilesAction: BaseExchangeAction
	{
		#region Objects for private use

		#region asynchronni importy
		/// <summary>
		/// Static, so every instance shares it: the synchronous space check holds it while running
		/// the check procedure and re-reading the used space, so only one thread does that at a
		/// time.
		/// </summary>
		private static object _checkNewFilesDBLock = new object();
		/// <summary>
		/// Static gate for the asynchronous space check; CheckNewFilesDBIfNeededAsync gives up its
		/// check when it cannot take this gate.
		/// </summary>
		private static RunLock _checkNewFilesDBRunLock = new RunLock();
		#endregion

		/// <summary>
		/// One record per manifest entry that failed to import, copied from the entry so the caller
		/// can report it; Error holds the exception that was caught.
		/// </summary>
		public class ErrorData
		{
			public string ExternalID;
			public string Property;
			public Exception Error;
			public string Path;
			public int IDISObjectType;
		}

		#endregion

		#region Private variables

		private const int MAX_STEPS = 1;
		/// <summary>
		/// Number of import slots in the concurrent path; it sizes both the task array and the
		/// array of business cores, one core per slot.
		/// </summary>
		private const int MAX_CONCURRENT_FILES = 4;

    	/// <summary>
    	/// Both paths add to this list; the concurrent tasks add only while holding a lock on the
    	/// list itself.
    	/// </summary>
    	private List<ErrorData> _InValidData = new List<ErrorData> ();
		private ExchangeConfig _ExchCfg = null;

		private UserData _UserData;
		private BusinessCore _Core;

		/// <summary>
		/// Separate cancel flag kept alongside the base flag, so a cancel set from a worker task
		/// shows through the Cancel property.
		/// </summary>
		private LockBool _isCancel = new LockBool(false);
		/// <summary>
		/// Running estimate of the used space in the open files database; -1 means it has not yet
		/// been read from the database.
		/// </summary>
		private LockLong _UsedSpace = new LockLong(-1);
		/// <summary>
		/// Value of _UsedSpace when the check procedure last ran; it starts at -1, so the first
		/// 200,000,000-byte step is measured from about zero.
		/// </summary>
		private LockLong _LastCheck = new LockLong(-1);
		/// <summary>
		/// Shared result of the concurrent import: worker tasks lower it to WARNING on a failure,
		/// and the dispatcher sets it to BREAK or DONE.
		/// </summary>
		private EnumFinishState _result = EnumFinishState.OK;
		/// <summary>
		/// Incremented in the finally of every import task, so it counts failed files too; the
		/// dispatcher reports it as the progress position.
		/// </summary>
		private LockLong _finishedFilesCounter = new LockLong(0);
		/// <summary>
		/// When set, the dispatcher stops handing out further files.
		/// </summary>
		private LockBool _isBreakOnError = new LockBool(false);
		/// <summary>
		/// Lock keyed by an object's long primary key, so two tasks never save the same object at
		/// the same time.
		/// </summary>
		private RunLockForID _saveLock = new RunLockForID();
      #endregion

		#region Public properties

		/// <summary>
		/// Returns the live list, not a copy; in the concurrent path read it only after the import
		/// task has finished.
		/// </summary>
		public List<ErrorData> InValidData
		{
			get
			{
				return _InValidData;
			}
		}

		/// <summary>
		/// Reports cancellation when either the base flag or the local flag is set; the setter
		/// writes both flags.
		/// </summary>
		public override Boolean Cancel
		{
			get
			{
				return base.Cancel || _isCancel.Bool;
			}
			set
			{
				_isCancel.Change(value);
				base.Cancel = value;
			}
		}
		#endregion

		#region Public variables

		/// <summary>
		/// When true, the run ends with the sp_delete_unreferenced_files procedure as an extra step
		/// with its own progress entry.
		/// </summary>
		public bool DeleteUnreferencedFiles = true;

      #endregion
     
    	#region Constructor and Destructor
		
		/// <summary>
		/// Looked up once for the process from the installed encoders; it stays null if no encoder
		/// reports the image/jpeg MIME type.
		/// </summary>
		private static ImageCodecInfo JPEGEncoderInfo = GetEncoderInfo("image/jpeg");

		/// <summary>
		/// Only stores the collaborators; nothing is read from the configuration or the manifest
		/// until ProcessAction runs.
		/// </summary>
		public UploadDBFilesAction(
			UserData userData, BusinessCore core,
			ExchangeConfig ExchCfg)
		{
			_ExchCfg = ExchCfg;
			_Core = core;
			_UserData = userData;
		}

		#endregion
		
		#region Private methods

		/// <summary>
		/// _Count is set before base.Load runs, so the base load already sees a count of one.
		/// </summary>
		protected override void Load()
		{
			_Count = 1;
			base.Load();
		}

		/// <summary>
		/// A configuration with no child nodes means there is nothing to import, so the action
		/// reports DONE without reading the manifest; otherwise the user setting chooses the
		/// concurrent or the sequential upload.
		/// </summary>
		protected override EnumFinishState ProcessAction()
		{
			if(_ExchCfg.Configuration.ChildNodes.Count > 0)
			{
				if(_UserData.UploadFilesConcurrently)
					return UploadFilesToDBConcurrently();

				return UploadFilesToDB();
			}

			return EnumFinishState.DONE;
		}

		/// <summary>
		/// Overload with no size limit: the file is stored exactly as read and never resized.
		/// </summary>
		private void UpdateData(
			string OriginalFile, string guid, bool ThumbIsDisabled)
		{
			UpdateData(OriginalFile, guid, ThumbIsDisabled, null);
		}
		
		/// <summary>
		/// Asynchronous overload with no size limit; it runs on the given core, which in the
		/// concurrent path is the slot's own core.
		/// </summary>
		private async Task UpdateDataAsync(
			BusinessCore core, string OriginalFile, string guid,
			bool ThumbIsDisabled)
		{
			await UpdateDataAsync(
				core, OriginalFile, guid, ThumbIsDisabled, null);
		}

		private void UpdateData(
			string OriginalFile, string guid, bool ThumbIsDisabled, Size? maxSize)
		{
			OriginalFile = PathFunctions.Combine(
				_UserData.LocalFilesInDir, OriginalFile,
				_UserData.AllowLongPathNames);
			// zmena syntaxe podle OS
			OriginalFile = OriginalFile.Replace('/', '\\');
			// Must run before any file access: a manifest path such as "..\..\x.jpg" resolves
			// outside the import folder and throws UnauthorizedAccessException, which the callers
			// record as a failed entry.
			EnsureInsideLocalFilesDir(OriginalFile);

			if(FileFunctions.Exists(OriginalFile, _UserData.AllowLongPathNames))
			{
				SqlParameter[] myParams = new SqlParameter[8];

				myParams[0] = new SqlParameter("@guidID", SqlDbType.UniqueIdentifier);
				myParams[0].Value = new Guid(guid);
				myParams[1] = new SqlParameter("@strOriginalFileName", PathFunctions.GetFileNameWithoutExtension(
					OriginalFile, _UserData.AllowLongPathNames));
				myParams[2] = new SqlParameter("@strOriginalExtension", PathFunctions.GetExtension(
					OriginalFile, _UserData.AllowLongPathNames));
				myParams[3] = new SqlParameter("@strOriginalPath", OriginalFile);

				using (FileStream fs = FileFunctions.OpenRead(OriginalFile, _UserData.AllowLongPathNames))
				{
					// When resizing happens, the returned stream is a new MemoryStream and fs has
					// already been closed; otherwise it is fs itself. Either way, the finally
					// below closes it.
					Stream inputStream = ResizePictureIfNeeded(maxSize, fs);
					long imgSize = inputStream.Length;

					try
					{
						using (MemoryStream ms = new MemoryStream())
						{
							int intImgSize = 0;
							int imgHeight = 0;
							int imgWidth = 0;

							// With thumbnails enabled, a file that cannot be decoded as an image
							// gets the built-in none48 icon as its thumbnail instead of failing;
							// with thumbnails disabled, ms stays empty and @ThumbData is sent as
							// NULL.
							if ((!ThumbIsDisabled))
							{
								try
								{
									inputStream.Position = 0;
									ImageSelector.CreateThumbnailFromStream(inputStream, ms,
										out imgWidth, out imgHeight, out intImgSize);
								}
								catch
								{
									// Pokud nelze načíst vstup jako obrázek
									// Vložit informační obrázek
									Resources.none48.Save(ms, ImageFormat.Png);
								}
							}

							// Building the thumbnail moved the stream position, so the stream is
							// rewound before all of it is copied into the blob buffer.
							inputStream.Position = 0;
							myParams[5] = new SqlParameter("@blobData", SqlDbType.Binary);
							byte[] buffer = new byte[inputStream.Length];
							inputStream.Read(buffer, 0, buffer.Length);
							myParams[5].Value = buffer;
							// Index 4 is filled after index 5 because its value comes from the
							// buffer length; the procedure receives the parameters in array order,
							// whatever order they were filled in.
							myParams[4] = new SqlParameter("@intSize", buffer.Length);

							myParams[6] = new SqlParameter("@ThumbData", SqlDbType.Binary);
							if (ms.Length > 0)
							{
								ms.Position = 0;
								buffer = new byte[ms.Length];
								ms.Read(buffer, 0, (int)ms.Length);
								myParams[6].Value = buffer;
							}
							else
								myParams[6].Value = DBNull.Value;

							myParams[7] = new SqlParameter("@intDataHashCode", SqlDbType.BigInt);
							myParams[7].Value = Document.evalHashCode(buffer);
                   		}
					}
					finally
					{
						#region Zavrit inputStream (pokud nalezeno zmensovani)
						inputStream.Close();
						#endregion
					}
				}

				#region Vlozit file do DB
				// Runs after both streams are closed, so the file is not held open during the
				// database call.
				_Core.DBEngineMod.ExecuteNonQuery(
					CommandType.StoredProcedure, "EXCH_SQLFS_File_Update", myParams);
				#endregion
			}
		}

		/// <summary>
		/// Asynchronous counterpart that opens the file with asynchronous I/O and runs every query
		/// on the given core, so each concurrent slot uses its own database engine. Unless
		/// ForceFilesUpdateInDB is set, it first asks getIsFileDataChangedAsync whether anything
		/// changed, and it skips EXCH_SQLFS_File_Update when the stored name, size and hash all
		/// match.
		/// </summary>
		private async Task UpdateDataAsync(
			BusinessCore core, string OriginalFile, string guid, bool ThumbIsDisabled,
			Size? maxSize)
		{
			OriginalFile = PathFunctions.Combine(
				_UserData.LocalFilesInDir, OriginalFile,
				_UserData.AllowLongPathNames);
			// zmena syntaxe podle OS
			OriginalFile = OriginalFile.Replace('/', '\\');
			EnsureInsideLocalFilesDir(OriginalFile);

			if(FileFunctions.Exists(OriginalFile, _UserData.AllowLongPathNames))
			{
				bool canUpdate = true;
				SqlParameter[] myParams = new SqlParameter[8];
				myParams[0] = new SqlParameter("@guidID", SqlDbType.UniqueIdentifier);
				myParams[0].Value = new Guid(guid);
				myParams[1] = new SqlParameter("@strOriginalFileName", PathFunctions.GetFileNameWithoutExtension(
					OriginalFile, _UserData.AllowLongPathNames));
				myParams[2] = new SqlParameter("@strOriginalExtension", PathFunctions.GetExtension(
					OriginalFile, _UserData.AllowLongPathNames));
				myParams[3] = new SqlParameter("@strOriginalPath", OriginalFile);

				// The FileStream is built directly here, with useAsync set so the reads below are
				// truly asynchronous, on the name returned by Win32File.PreprocessFileName.
				string preprocessedFile = Win32File.PreprocessFileName(OriginalFile);

				using (FileStream fs = new FileStream(preprocessedFile, FileMode.Open,
					FileAccess.Read, FileShare.Read, 4096, true))
				{
					Stream inputStream = await ResizePictureIfNeededAsync(maxSize, fs);
					long imgSize = inputStream.Length;

					try
					{
						using (MemoryStream ms = new MemoryStream())
						{
							int intImgSize = 0;
							int imgHeight = 0;
							int imgWidth = 0;

							if (!ThumbIsDisabled)
							{
								try
								{
									inputStream.Position = 0;
									ImageSelector.CreateThumbnailFromStream(inputStream, ms,
										out imgWidth, out imgHeight, out intImgSize);
								}
								catch
								{
									// Pokud nelze načíst vstup jako obrázek
									// Vložit informační obrázek
									Resources.none48.Save(ms, ImageFormat.Png);
								}
							}

							inputStream.Position = 0;
							myParams[5] = new SqlParameter("@blobData", SqlDbType.Binary);
							byte[] buffer = new byte[inputStream.Length];
							// The length is captured now because buffer is reused for the
							// thumbnail bytes below; the change check compares the stored size
							// with the blob length.
							int dataLength = buffer.Length;
							await inputStream.ReadAsync(buffer, 0, buffer.Length);
							myParams[5].Value = buffer;
							myParams[4] = new SqlParameter("@intSize", buffer.Length);

							myParams[6] = new SqlParameter("@ThumbData", SqlDbType.Binary);
							if (ms.Length > 0)
							{
								ms.Position = 0;
								buffer = new byte[ms.Length];
								await ms.ReadAsync(buffer, 0, (int)ms.Length);
								myParams[6].Value = buffer;
							}
							else
								myParams[6].Value = DBNull.Value;

							myParams[7] = new SqlParameter("@intDataHashCode", SqlDbType.BigInt);
							long dataHash = Document.evalHashCode(buffer);
							myParams[7].Value = dataHash;

							// Example: re-importing an unchanged file under the same name finds a
							// matching name, hash and size, so canUpdate becomes false and no
							// update is sent.
							bool forceUpdate = _UserData.ForceFilesUpdateInDB;
							// Kontrola zda je potreba aktualizace v DB
							if (!forceUpdate)
							{
								bool isDataChange = await getIsFileDataChangedAsync(
									core, guid, Path.GetFileName(OriginalFile),
									dataLength, dataHash);
								if (!isDataChange) canUpdate = false;
							}
						} // using ms
					}
					finally
					{
						inputStream.Close();
					}
				} // using fs

				// When canUpdate is false, the existing database row is left exactly as it was.
				if (canUpdate)
					await core.DBEngineMod.ExecuteNonQueryAsync(
						CommandType.StoredProcedure, "EXCH_SQLFS_File_Update",
						myParams);
			}
		}
		
		/// <summary>
		/// Returns true (changed) when no row exists for the GUID, or when the stored name plus
		/// extension differs ignoring case, or the stored hash differs, or the stored size differs.
		/// It returns false only when all three match. Example: fileName "Shoe.JPG" against stored
		/// "Shoe" + ".jpg" counts as the same name.
		/// </summary>
		private bool getIsFileDataChanged(
			BusinessCore core, string guid, string fileName, int size, long dataHash)
		{
			const string SELECT = "Select guidID, strOriginalFileName, strOriginalExtension, "
				+ "intSize, intType, intDataWidth, intDataHeight, intDataHashCode "
				+ "from dbo.DSG_SQLFS_File where guidID=@guid";

			// Ziska z DB prvni obrazek odpovidajici dodanym parametrum
			using (DbDataReader reader = core.DBEngineMod.ExecuteReaderTypedParams(
					"Read_DSG_SQLFS_File",
					CommandType.Text, SELECT, new SqlParameter[] { new SqlParameter("@guid", guid) }))
			{
				// 1. Precti prvni polozku
				if (reader.Read())
				{
					// Posledni shodne hodnoty
					string prevFileName = reader.GetString(1);
					string prevExt = reader.GetString(2);
					int prevSize = reader.GetInt32(3);
					int prevType = reader.GetInt32(4);
					int prevDataWidth = reader.GetInt32(5);
					int prevDataHeight = reader.GetInt32(6);
					long prevDataHash = reader.GetInt64(7);

					if (0 != String.Compare(fileName, prevFileName+prevExt, true))
						return true;
					if (dataHash != prevDataHash)
						return true;
					if (prevSize != size)
						return true;

					return false;
				}
			}

			return true;
		}
		
		/// <summary>
		/// Asynchronous form of the same check with the same rules; UpdateDataAsync calls it on the
		/// slot's own core.
		/// </summary>
		private async Task<bool> getIsFileDataChangedAsync(
			BusinessCore core, string guid, string fileName, int size, long dataHash)
		{
			const string SELECT = "Select guidID, strOriginalFileName, strOriginalExtension, "
				+ "intSize, intType, intDataWidth, intDataHeight, intDataHashCode "
				+ "from dbo.DSG_SQLFS_File where guidID=@guid";

			using (DbDataReader reader = await core.DBEngineMod.ExecuteReaderAsync(
				CommandType.Text, SELECT, 
				new SqlParameter[] { new SqlParameter("@guid", guid) }))
			{
				if (await reader.ReadAsync())
				{
					// Posledni shodne hodnoty
					string prevFileName = await reader.GetFieldValueAsync<string>(1);
					string prevExt = await reader.GetFieldValueAsync<string>(2);
					int prevSize = await reader.GetFieldValueAsync<int>(3);
					int prevType = await reader.GetFieldValueAsync<int>(4);
					int prevDataWidth = await reader.GetFieldValueAsync<int>(5);
					int prevDataHeight = await reader.GetFieldValueAsync<int>(6);
					long prevDataHash = await reader.GetFieldValueAsync<long>(7);

					if (0 != String.Compare(fileName, prevFileName+prevExt, true))
						return true;
					if (dataHash != prevDataHash)
						return true;
					if (prevSize != size)
						return true;

					return false;
				}
			}

			return true;
		}
		
		/// <summary>
		/// Overload that inserts the file without any resizing.
		/// </summary>
		private string InsertData(
			int IDOwner, int? IDISObjectType, string OriginalFile,
			int Level, int SubLevel, int PictType, bool ThumbIsDisabled)
		{
			return InsertData(
				IDOwner, IDISObjectType, OriginalFile, Level, SubLevel,
				PictType, ThumbIsDisabled, null);
		}
		
		/// <summary>
		/// Asynchronous overload without resizing; it forwards to the full version on the given
		/// core.
		/// </summary>
		private async Task<string> InsertDataAsync(
			BusinessCore core, int IDOwner, int? IDISObjectType,
			string OriginalFile, int Level, int SubLevel, int PictType,
			bool ThumbIsDisabled)
		{
			return await InsertDataAsync(
				core, IDOwner, IDISObjectType, OriginalFile, Level, SubLevel,
				PictType, ThumbIsDisabled, null);
		}

		/// <summary>
		/// Creates a new file row under a freshly generated GUID and returns that GUID as a string.
		/// It returns string.Empty when the resolved file does not exist, and then nothing is
		/// written. Level, SubLevel and PictType describe the owning object's property, while
		/// IDOwner and IDISObjectType identify the owner as chosen by the caller.
		/// </summary>
		private string InsertData(
			int IDOwner, int? IDISObjectType, string OriginalFile,
			int Level, int SubLevel, int PictType, bool ThumbIsDisabled, Size? maxSize)
		{
			// The GUID is generated before the file is checked, but it is only returned, and only
			// written, when the insert actually runs.
			Guid result = Guid.NewGuid();

			OriginalFile = PathFunctions.Combine(_UserData.LocalFilesInDir, OriginalFile.Replace('/', '\\'),
				_UserData.AllowLongPathNames);
			EnsureInsideLocalFilesDir(OriginalFile);

			if (FileFunctions.Exists(OriginalFile, _UserData.AllowLongPathNames))
			{
				SqlParameter[] myParams = new SqlParameter[15];
				myParams[0] = new SqlParameter("@guidID", SqlDbType.UniqueIdentifier);
				myParams[0].Value = result;
				myParams[1] = new SqlParameter("@strOriginalFileName", PathFunctions.GetFileNameWithoutExtension(
					OriginalFile, _UserData.AllowLongPathNames));
				myParams[2] = new SqlParameter("@strOriginalExtension", PathFunctions.GetExtension(
					OriginalFile, _UserData.AllowLongPathNames));
				myParams[3] = new SqlParameter("@strOriginalPath", OriginalFile);
				myParams[6] = new SqlParameter("@intLevelID", Level);
				myParams[7] = new SqlParameter("@intSubLevelID", SubLevel);
				myParams[8] = new SqlParameter("@intType", PictType);

				// First taken from the file on disk, then replaced by the stream length after any
				// resizing, so @intSize matches the stored blob.
				long imgSize = FileFunctions.FileSize(OriginalFile, _UserData.AllowLongPathNames);

				using (FileStream fs = FileFunctions.OpenRead(OriginalFile, _UserData.AllowLongPathNames))
				{
					Stream inputStream = ResizePictureIfNeeded(maxSize, fs);
					imgSize = inputStream.Length;

					try
					{
						using (MemoryStream ms = new MemoryStream())
						{
							int imgHeight = 0;
							int imgWidth = 0;

							#region Zmena velikosti obrazku an Thumb
							if ((!ThumbIsDisabled))
							{
								try
								{
									inputStream.Position = 0;
									int intImgSize;
									ImageSelector.CreateThumbnailFromStream(inputStream, ms,
										out imgWidth, out imgHeight, out intImgSize);
								}
								catch
								{
									// Pokud nelze nacist vstup jako obrazek
									// Vlozit informacni obrazek
									Resources.none48.Save(ms, ImageFormat.Png);
								}
							}
							#endregion

							#region Vlozit obrazek do DB
							// Called with the size about to be stored, before the blob is copied,
							// so a due files-database check runs before this insert adds its data.
							CheckNewFilesDBIfNeeded(imgSize);
							inputStream.Position = 0;
							myParams[5] = new SqlParameter("@blobData", SqlDbType.Binary);
							byte[] buffer = new byte[inputStream.Length];
							inputStream.Read(buffer, 0, (int)inputStream.Length);
							myParams[5].Value = buffer;
							myParams[4] = new SqlParameter("@intSize", imgSize);
							#endregion

							#region Vlozit do DB
							myParams[9] = new SqlParameter("@intHeight", imgHeight);
							myParams[10] = new SqlParameter("@intWidth", imgWidth);
							myParams[11] = new SqlParameter("@ThumbData", SqlDbType.Binary);

							if (ms.Length > 0)
							{
								ms.Position = 0;
								buffer = new byte[ms.Length];
								ms.Read(buffer, 0, (int)ms.Length);
								myParams[11].Value = buffer;
							}
							else
								myParams[11].Value = DBNull.Value;

							long hashCode = Document.evalHashCode(buffer);
							myParams[12] = new SqlParameter("@intDataHashCode", hashCode);
							#endregion
						}
					}
					finally
					{
						inputStream.Close();
					}
				}

				myParams[13] = new SqlParameter("@intIDOwner", IDOwner);
				// Declared as Int without a value; it receives one only for the picture levels
				// where the caller passed an object type.
				myParams[14] = new SqlParameter("@intIDISObjectType", SqlDbType.Int);

				if (IDISObjectType.HasValue)
					myParams[14].Value = IDISObjectType.Value;

				_Core.DBEngineMod.ExecuteNonQuery(
					CommandType.StoredProcedure, "EXCH_SQLFS_File_Insert", myParams);

				// The caller writes this GUID into the object's property and saves the object.
				return result.ToString();
			}
			else
				return string.Empty;
		}
		
		/// <summary>
		/// Asynchronous counterpart of the insert. It reads the file with asynchronous I/O and uses
		/// the given core for both the space check and the insert procedure.
		/// </summary>
		private async Task<string> InsertDataAsync(
			BusinessCore core, int IDOwner, int? IDISObjectType, 
			string OriginalFile, int Level, int SubLevel, int PictType,
			bool ThumbIsDisabled, Size? maxSize)
		{
			Guid result = Guid.NewGuid();

			OriginalFile = PathFunctions.Combine(_UserData.LocalFilesInDir, OriginalFile.Replace('/', '\\'),
				_UserData.AllowLongPathNames);
			EnsureInsideLocalFilesDir(OriginalFile);

			if (FileFunctions.Exists(OriginalFile, _UserData.AllowLongPathNames))
			{
				SqlParameter[] myParams = new SqlParameter[15];
				myParams[0] = new SqlParameter("@guidID", SqlDbType.UniqueIdentifier);
				myParams[0].Value = result;
				myParams[1] = new SqlParameter("@strOriginalFileName", PathFunctions.GetFileNameWithoutExtension(
					OriginalFile, _UserData.AllowLongPathNames));
				myParams[2] = new SqlParameter("@strOriginalExtension", PathFunctions.GetExtension(
					OriginalFile, _UserData.AllowLongPathNames));
				myParams[3] = new SqlParameter("@strOriginalPath", OriginalFile);
				myParams[6] = new SqlParameter("@intLevelID", Level);
				myParams[7] = new SqlParameter("@intSubLevelID", SubLevel);
				myParams[8] = new SqlParameter("@intType", PictType);

				long imgSize = FileFunctions.FileSize(OriginalFile, _UserData.AllowLongPathNames);

				string preprocessedFile = Win32File.PreprocessFileName(OriginalFile);

				using (FileStream fs = new FileStream(preprocessedFile, FileMode.Open,
					FileAccess.Read, FileShare.Read, 4096, true))
				{
					Stream inputStream = await ResizePictureIfNeededAsync(maxSize, fs);
					imgSize = inputStream.Length;

					try
					{
						using (MemoryStream ms = new MemoryStream())
						{
							int imgHeight = 0;
							int imgWidth = 0;

							#region Zmena velikosti obrazku an Thumb
							if ((!ThumbIsDisabled))
							{
								try
								{
									inputStream.Position = 0;
									int intImgSize;
									ImageSelector.CreateThumbnailFromStream(inputStream, ms,
										out imgWidth, out imgHeight, out intImgSize);
								}
								catch
								{
									// Pokud nelze nacist vstup jako obrazek
									// Vlozit informacni obrazek
									Resources.none48.Save(ms, ImageFormat.Png);
								}
							}
							#endregion

							#region Vlozit obrazek do DB
							// Uses the slot's database engine, but the space counters it updates
							// are shared by every slot of this instance.
							await CheckNewFilesDBIfNeededAsync(core.DBEngineMod, imgSize);
							inputStream.Position = 0;
							myParams[5] = new SqlParameter("@blobData", SqlDbType.Binary);
							byte[] buffer = new byte[inputStream.Length];
							await inputStream.ReadAsync(buffer, 0, (int)inputStream.Length);
							myParams[5].Value = buffer;
							myParams[4] = new SqlParameter("@intSize", imgSize);
							#endregion

							#region Vlozit do DB
							myParams[9] = new SqlParameter("@intHeight", imgHeight);
							myParams[10] = new SqlParameter("@intWidth", imgWidth);
							myParams[11] = new SqlParameter("@ThumbData", SqlDbType.Binary);

							if (ms.Length > 0)
							{
								ms.Position = 0;
								buffer = new byte[ms.Length];
								await ms.ReadAsync(buffer, 0, (int)ms.Length);
								myParams[11].Value = buffer;
							}
							else
								myParams[11].Value = DBNull.Value;

							long hashCode = Document.evalHashCode(buffer);
							myParams[12] = new SqlParameter("@intDataHashCode", hashCode);
							#endregion
						}
					}
					finally
					{
						inputStream.Close();
					}
				}

				myParams[13] = new SqlParameter("@intIDOwner", IDOwner);
				myParams[14] = new SqlParameter("@intIDISObjectType", SqlDbType.Int);

				if (IDISObjectType.HasValue)
					myParams[14].Value = IDISObjectType.Value;

				await core.DBEngineMod.ExecuteNonQueryAsync(
					CommandType.StoredProcedure, "EXCH_SQLFS_File_Insert", 
					myParams);

				return result.ToString();
			}

			return string.Empty;
		}

		// presunuto na pozadi pres SP kontroly obsazenosti DB
		// a zaroven upravena logika uvolnovani mista pro nove soubory
		void CheckNewFilesDBIfNeeded(long newSize)
		{
			// Server kontroluje obsazenost po 200 MB a soubor muze byt az 2GB

			if (_UsedSpace.Long == -1)
			{
				// The used space of the open files database is read on the first call only. If
				// there is no open row, the query gives -1, and the Add at the end moves the
				// counter off -1, so the query is not repeated.
				_UsedSpace.Long = getCurrentFilesDBUsedSpace();
			}

			// A check runs when the counter is above 2,000,000,000 bytes, or has grown more than
			// 200,000,000 bytes since the last check. Example: a first read of 150,000,000 with
			// _LastCheck at -1 gives a difference of 150,000,001, so no check runs. After
			// 50,000,000 more bytes the difference passes 200,000,000, the check runs, and
			// _LastCheck takes the fresh value. Above 2,000,000,000, every call runs the check.
			if ((_UsedSpace.Long > 2000000000L) || (_UsedSpace.Long - _LastCheck.Long > 200000000))
			{
				// Kontrolovat pouze jedno vlakno
				lock (_checkNewFilesDBLock)
				{
					// CheckNewFilesDB takes the same lock again; Monitor locks are re-entrant for
					// the thread that owns them, so this does not block.
					CheckNewFilesDB();
					// Re-read so that both the counter and _LastCheck restart from the database's
					// own figure rather than from the local estimate.
					_UsedSpace.Long = getCurrentFilesDBUsedSpace();
					_LastCheck.Long = _UsedSpace.Long;
				}
			}

			// pridani vetsiho objemu nez se vejde na disk namisto hazeni vyjimky
			_UsedSpace.Add(newSize);
		}
		
		/// <summary>
		/// Asynchronous counterpart with the same thresholds. It uses a RunLock instead of a
		/// monitor because the check and the re-read are awaited.
		/// </summary>
		async Task CheckNewFilesDBIfNeededAsync(
			DBEngine dbEngine, long newSize)
		{
			// Server kontroluje obsazenost po 200 MB a soubor muze byt az 2GB

			if (_UsedSpace.Long == -1)
			{
				_UsedSpace.Long = await getCurrentFilesDBUsedSpaceAsync(dbEngine);
			}

			if ((_UsedSpace.Long > 2000000000L) || (_UsedSpace.Long - _LastCheck.Long > 200000000))
			{
				// If TryLockAsync(1000) reports false, the method returns at once: this call runs
				// no check and adds nothing to the counter.
				if(!await _checkNewFilesDBRunLock.TryLockAsync(1000))
					return;
				
				try
				{
					await CheckNewFilesDBAsync(dbEngine);
					_UsedSpace.Long = await getCurrentFilesDBUsedSpaceAsync(dbEngine);
					_LastCheck.Long = _UsedSpace.Long;
				}
				finally
				{
					// Released in a finally, so a failing procedure or read does not leave the
					// gate held against the other slots.
					_checkNewFilesDBRunLock.Unlock();
				}
			}

			// pridani vetsiho objemu nez se vejde na disk namisto hazeni vyjimky
			_UsedSpace.Add(newSize);
		}
		
		/// <summary>
		/// Reads intUsedSpace from the newest (highest intID) files-database row that is not
		/// closed. Returns -1 when no such row exists or its value is NULL.
		/// </summary>
		long getCurrentFilesDBUsedSpace()
		{
			string SELECT =
				"Select top 1 intUsedSpace from dbo.DSG_SQLFS_FilesDB "
				+ "where bitIsClosed=0 order by intID desc";
			using (DbDataReader reader = _Core.DBEngineMod.ExecuteReader(CommandType.Text, SELECT))
			{
				// 1.Precti prvni polozku
				if (reader.Read())
				{
					if (!reader.IsDBNull(0))
					{
						return reader.GetInt64(0);
					}
				}
			}

			return -1;
		}
		
		/// <summary>
		/// Asynchronous form of the same query. It is static because it uses only the engine passed
		/// in.
		/// </summary>
		private static async Task<long> getCurrentFilesDBUsedSpaceAsync(
			DBEngine dbEngine)
		{
			string SELECT =
				"Select top 1 intUsedSpace from dbo.DSG_SQLFS_FilesDB "
				+ "where bitIsClosed=0 order by intID desc";
			using (DbDataReader reader = await dbEngine.ExecuteReaderAsync(
				CommandType.Text, SELECT))
			{
				// 1.Precti prvni polozku
				if (await reader.ReadAsync())
				{
					if (!await reader.IsDBNullAsync(0))
					{
						return await reader.GetFieldValueAsync<long>(0);
					}
				}
			}

			return -1;
		}
		
		/// <summary>
		/// Runs the DSG_SQLFS_Check_FilesDB procedure under the shared static lock, so across all
		/// instances only one thread runs it through this overload or the engine-taking overload
		/// below.
		/// </summary>
		void CheckNewFilesDB()
		{
			lock(_checkNewFilesDBLock)
			{
				const string SP_NAME = "DSG_SQLFS_Check_FilesDB";
				_Core.DBEngineMod.ExecuteSP(SP_NAME);
			}
		}
		
		/// <summary>
		/// Static overload for a given engine, guarded by the same lock as the instance overload.
		/// </summary>
		static void CheckNewFilesDB(DBEngine dbEngine)
		{
			lock(_checkNewFilesDBLock)
			{
				const string SP_NAME = "DSG_SQLFS_Check_FilesDB";
				dbEngine.ExecuteSP(SP_NAME);
			}
		}
		
		/// <summary>
		/// No monitor is taken here, since an await cannot appear inside a lock statement;
		/// CheckNewFilesDBIfNeededAsync guards this call with the RunLock instead.
		/// </summary>
		static async Task CheckNewFilesDBAsync(
			DBEngine dbEngine)
		{
			const string SP_NAME = "DSG_SQLFS_Check_FilesDB";
			await dbEngine.ExecuteSPAsync(SP_NAME);
		}

		/// <summary>
		/// Returns fs unchanged when maxSize is null, when the content cannot be decoded as an
		/// image, when it already fits, or when the scale factor is 0.95 or more. Otherwise it
		/// draws a bicubic-scaled copy and encodes it: as JPEG at quality 90 when the source was
		/// JPEG, or in the source's own format otherwise. It then closes fs and returns the new
		/// MemoryStream, which the caller owns from then on.
		/// </summary>
		private static Stream ResizePictureIfNeeded(Size? maxSize, FileStream fs)
		{
			Stream inputStream = fs;

			// Resize if needed
			if (maxSize != null)
			{
				try
				{
					// Pokud selze ziskani informaci o obrazku do neni obrazek
					using (Image myImage = Image.FromStream(fs))
					{
						if ((myImage.Width > maxSize.Value.Width)
							|| (myImage.Height > maxSize.Value.Height))
						{
							double scale = getScaleFactor(maxSize.Value, myImage.Size);
							// Example with an 800×600 limit: an 820×500 picture gives 800/820 ≈
							// 0.976, so it is stored as is. A 1600×900 picture gives min(0.5,
							// 0.667) = 0.5 and becomes 800×450.
							if (scale < 0.95) // nema cenu zvetsit img o par px
							{
								int newWidth = (int)Math.Round(scale * myImage.Width);
								int newHeight = (int)Math.Round(scale * myImage.Height);

								Bitmap resizedImage = new Bitmap(newWidth, newHeight);

								using (Graphics graphics = Graphics.FromImage(resizedImage))
								{
									graphics.CompositingQuality = CompositingQuality.HighQuality;
									graphics.SmoothingMode = SmoothingMode.HighQuality;
									graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
									graphics.DrawImage(myImage, 0, 0, newWidth, newHeight);

									Stream newMs = new MemoryStream();
									try
									{
										// save using correct codec
										if (myImage.RawFormat == ImageFormat.Jpeg)
										{
											// JPEG goes through the explicit encoder so that the
											// quality can be set; the ImageFormat comparison
											// matches on the format GUID.
											EncoderParameters encParams =
												new EncoderParameters(1);
											encParams.Param[0] = new EncoderParameter(
												System.Drawing.Imaging.Encoder.Quality,
												(byte)90);

											resizedImage.Save(
												newMs, JPEGEncoderInfo, encParams);
										}
										else
										{
											resizedImage.Save(newMs, myImage.RawFormat);
										}

										// The file stream is closed and swapped only after the new
										// stream is fully written. If the save fails, the new
										// stream is closed, the outer catch swallows the
										// exception, and the original stream is returned.
										inputStream.Close();
										inputStream = newMs;
									}
									catch(Exception)
									{
										newMs.Close();
										throw;
									}
								}
							}
						}
					}
				}
				catch(Exception)
				{}
			}

			return inputStream;
		}
		
		/// <summary>
		/// Used by the asynchronous paths. Without a size limit, the file stream is returned
		/// untouched. Otherwise the whole file is copied into memory in 4096-byte asynchronous
		/// reads, fs is closed, and the stream overload resizes the in-memory copy, returning
		/// either that copy or a new resized stream.
		/// </summary>
		private static async Task<Stream> ResizePictureIfNeededAsync(
			Size? maxSize, FileStream fs)
		{
			// resize without using System.IO.Stream.CopyTo

			if (maxSize != null)
			{
				// read stream async (writing)
				byte[] buffer = new byte[4096];
				MemoryStream ms = new MemoryStream();
				
				try
				{
					while (true)
					{
						int readCount = await fs.ReadAsync(buffer, 0, buffer.Length);
						if(readCount > 0)
							await ms.WriteAsync(buffer, 0, readCount);
						// The copy stops at the first read that returns fewer bytes than the
						// buffer holds, including a read of zero at end of file.
						if(readCount < buffer.Length)
							break;
					}
					
					// set to begin for reading
					ms.Seek(0, SeekOrigin.Begin);
					
					// do resize synchronously
					return ResizePictureIfNeeded(maxSize, ms);
				}
				catch(Exception)
				{
					ms.Close();
				}
				finally
				{
					// The finally closes fs on every exit from the block, including the successful
					// return, since the stream returned there is the in-memory copy or its resized
					// replacement.
					fs.Close();
				}
			}
			
			// no resize
			return fs;
		}

		/// <summary>
		/// Applies the same resizing rules as the FileStream overload. Callers must pass a non-null
		/// maxSize, because its Value is read without a check. Decoding failures are swallowed and
		/// the input stream is returned.
		/// </summary>
		private static Stream ResizePictureIfNeeded(Size? maxSize, Stream inputStream)
		{
			// Resize if needed
			try
			{
				// Pokud selze ziskani informaci o obrazku do neni obrazek
				using(var myImage = Image.FromStream(inputStream))
				{
					if((myImage.Width > maxSize.Value.Width)
						|| (myImage.Height > maxSize.Value.Height))
					{
						double scale = getScaleFactor(maxSize.Value, myImage.Size);
						if(scale < 0.95) // nema cenu zvetsit img o par px
						{
							int newWidth = (int) Math.Round(scale * myImage.Width);
							int newHeight = (int) Math.Round(scale * myImage.Height);

							Bitmap resizedImage = new Bitmap(newWidth, newHeight);

							using(Graphics graphics = Graphics.FromImage(resizedImage))
							{
								graphics.CompositingQuality = CompositingQuality.HighQuality;
								graphics.SmoothingMode = SmoothingMode.HighQuality;
								graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
								graphics.DrawImage(myImage, 0, 0, newWidth, newHeight);

								Stream newMs = new MemoryStream();
								try
								{
									// save using correct codec
									if(myImage.RawFormat == ImageFormat.Jpeg)
									{
										EncoderParameters encParams = new EncoderParameters(1);
										encParams.Param[0] = new EncoderParameter(
											Encoder.Quality, (byte) 90);

										resizedImage.Save(
											newMs, JPEGEncoderInfo, encParams);
									}
									else
									{
										resizedImage.Save(newMs, myImage.RawFormat);
									}

									// The input memory stream is closed only when a resized stream
									// replaces it.
									inputStream.Close();
									inputStream = newMs;
								}
								catch(Exception)
								{
									newMs.Close();
									throw;
								}
							}
						}
					}
				}
			}
			catch(Exception)
			{ }

			return inputStream;
		}

		/// <summary>
		/// Linear search of the installed encoders by MIME type; returns null when none matches.
		/// </summary>
		private static ImageCodecInfo GetEncoderInfo(string mimeType)
		{
			ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();

			for(int i = 0; i < encoders.Length; i++)
			{
				if(encoders[i].MimeType == mimeType)
					return encoders[i];
			}

			return null;
		}

		/// <summary>
		/// Resolves both the base folder (or the current directory when LocalFilesInDir is empty)
		/// and the file path to full paths. It throws UnauthorizedAccessException unless the file
		/// lies under the base, comparing without regard to case. The trailing separator matters:
		/// with base "C:\in\", the path "C:\input\a.jpg" is rejected even though it starts with
		/// "C:\in".
		/// </summary>
		private void EnsureInsideLocalFilesDir(string filePath)
		{
			string baseDir = string.IsNullOrEmpty(_UserData.LocalFilesInDir)
				? Directory.GetCurrentDirectory()
				: Path.GetFullPath(_UserData.LocalFilesInDir);
			baseDir = baseDir.TrimEnd('\\', '/') + Path.DirectorySeparatorChar;

			string resolved = Path.GetFullPath(filePath);
			if (!resolved.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
				throw new UnauthorizedAccessException(
					"File path is outside the import folder: " + filePath);
		}

		/// <summary>
		/// Returns the ratio that brings the oversized side within the limit. When both sides
		/// exceed, it takes the smaller of the two ratios; when one side exceeds, that side's
		/// ratio; when neither does, 1. Example: limit 800×600 with picture 1000×500 gives 0.8.
		/// </summary>
		private static double getScaleFactor(Size maxSize, Size pictureSize)
		{
			double widthRatio = (double) maxSize.Width / (double) pictureSize.Width;
			double heightRatio = (double) maxSize.Height / (double) pictureSize.Height;

			if(pictureSize.Width > maxSize.Width && pictureSize.Height > maxSize.Height)
			{
				return Math.Min(widthRatio, heightRatio);
			}
			else if(pictureSize.Width > maxSize.Width)
			{
				return widthRatio;
			}
			else if(pictureSize.Height > maxSize.Height)
				return heightRatio;

			return 1;
		}

		/// <summary>
		/// Sequential import. It loads the manifest and collects the Path, ExternalID, ISObjectType
		/// and Property of each element child. It then handles the entries one at a time on the
		/// calling thread, letting the UI process messages after each. A failing entry is recorded
		/// and makes the result WARNING without stopping the loop. A cancel returns BREAK at the
		/// next entry.
		/// </summary>
		private EnumFinishState UploadFilesToDB()
		{
			EnumFinishState retVal = EnumFinishState.OK;
			Cancel = false;

			// When file download was skipped, the sub-action is finished as SKIP and the manifest
			// is never read.
			if(_UserData.FilesDownloadSkipped)
			{
				RunFinishSubAction(EnumFinishState.SKIP);
				return EnumFinishState.SKIP;
			}

			XmlDocument doc = new XmlDocument();

			// An explicit ImportFileInfoPath takes precedence; otherwise fileinfos.xml is read
			// from the local import folder.
			if(_UserData.ImportFileInfoPath != string.Empty)
				doc.Load(_UserData.ImportFileInfoPath);
			else
				doc.Load(Path.Combine(
					_UserData.LocalFilesInDir,
					"fileinfos.xml"));

			// The root switch happens after the manifest is loaded. The manifest therefore comes
			// from the old folder, while entry paths and the folder check resolve against the new
			// root.
			if(_UserData.ImportFileRootDir != string.Empty)
				_UserData.LocalFilesInDir = _UserData.ImportFileRootDir;

			// The arrays are sized by all child nodes. Non-element children such as comments leave
			// null slots at the end, which the loop below skips.
			PictureInfo[] infos = new PictureInfo[doc.DocumentElement.ChildNodes.Count];
			string[] paths = new string[doc.DocumentElement.ChildNodes.Count];

			bool cancel;
			// Announces the step with the slot count as its total. A cancel here sets Cancel, and
			// the loop then returns BREAK before the first entry.
			Next(EnumAction.UPLOADFILESTODB.ToString(), paths.Length, EnumFinishState.OK, out cancel);
			if(cancel)
				Cancel = true;

			// udela se jeden pruchod, kter nacte xml do promennych pathsa infos
			int iter = 0;
			foreach(XmlNode node in doc.DocumentElement.ChildNodes)
			{
				if(node.NodeType == XmlNodeType.Element)
				{
					// A missing Path, ExternalID, ISObjectType or Property node, or a non-numeric
					// ISObjectType, throws here and ends the whole method before any file is
					// handled.
					XmlNode path = node.SelectSingleNode("Path");
					paths[iter] = PathFunctions.Combine(
						_UserData.LocalFilesInDir, path.InnerText,
						_UserData.AllowLongPathNames);
					infos[iter] = new PictureInfo();
					infos[iter].ExternalID = node.SelectSingleNode("ExternalID").InnerText;
					infos[iter].IDISObjectType = Convert.ToInt32(node.SelectSingleNode("ISObjectType").InnerText);
					infos[iter].Property = node.SelectSingleNode("Property").InnerText;
					iter++;
				}
			}

			// resizing thumbnails
			Size? maxThumbSize = null;
			// Use thumb resizing
			if(_UserData.ResizeBigProductThumbs)
			{
				if(_UserData.MaxThumbWidth > 0
					&& _UserData.MaxThumbHeight > 0)
				{
					maxThumbSize = new Size(
						_UserData.MaxThumbWidth, _UserData.MaxThumbHeight);
				}
			}

			for(int pathsIter = 0; pathsIter < paths.Length; pathsIter++)
			{
				try
				{
					if(Cancel)
						return EnumFinishState.BREAK;

					if(infos[pathsIter] == null)
						continue;

					ISObjectType type =
						_Core.GetISObjectType(infos[pathsIter].IDISObjectType);

					ISObjectBase insert =
						_Core.GetISObjectByExternalID(
							type, infos[pathsIter].ExternalID);

					// Objects whose total save state is INSERTED get no file work at all.
					if(insert.GetTotalSaveState() != EnumSaveState.INSERTED)
					{
						bool thumbIsDisabled =
							insert.ThumbIsDisabled(infos[pathsIter].Property);

						string guid = insert.GetPictureGuid(
							infos[pathsIter].Property);

						// ToUpper makes the property match case-insensitive, so "thumbs" and
						// "Thumbs" both select the resizing path.
						bool isProductThumb =
							(insert is Product)
							&& (infos[pathsIter].Property.ToUpper() == "THUMBS");

						// An empty GUID means the property has no stored file yet, so a new row is
						// inserted; otherwise the row behind the GUID is rewritten.
						if(guid == string.Empty)
						{
							int sublevel = insert.GetPictureSubLevel(
								infos[pathsIter].Property);
							int picttype = insert.GetPictureType(
								infos[pathsIter].Property);
							int level = insert.GetPictureLevel(
								infos[pathsIter].Property);

							int IDOwner = insert.PrimaryKey;
							int? idISObjectType = null;

							EnumPictureLevel pictureLevel = (EnumPictureLevel) insert.GetPictureLevel(
								infos[pathsIter].Property);

							// For these three picture levels, the file row is owned by the generic
							// object (IDISObject) and carries the object type. For any other
							// level, the owner is the object's primary key and the type stays
							// null.
							if(pictureLevel
								== EnumPictureLevel.ISOBJECTHASMANYSQLFILES
								|| pictureLevel
									== EnumPictureLevel.ISOBJECTHASONESQLFILE
								|| pictureLevel == EnumPictureLevel.APPLICATION)
							{
								idISObjectType =
									infos[pathsIter].IDISObjectType;
								IDOwner =
									insert.IDISObject;
							}

							if(isProductThumb)
							{
								guid = InsertData(
									IDOwner, idISObjectType,
									paths[pathsIter],
									level, sublevel, picttype, thumbIsDisabled,
									maxThumbSize);
							}
							else
							{
								guid = InsertData(
									IDOwner, idISObjectType,
									paths[pathsIter],
									level, sublevel, picttype, thumbIsDisabled);
							}

							// An empty result means the file was missing on disk, so the object is
							// left unchanged and not saved.
							if(guid != string.Empty)
							{
								insert.SetPictureGuid(infos[pathsIter].Property, guid);
								int version = insert.ISObject.VersionID;
								insert.Save();
							}
						}
						else
						{
							if(isProductThumb)
							{
								UpdateData(
									paths[pathsIter], guid, thumbIsDisabled,
									maxThumbSize);
							}
							else
							{
								UpdateData(
									paths[pathsIter], guid, thumbIsDisabled);
							}

							// After an update, only a product's files property with thumbnails
							// enabled gets the GUID written back and the object saved.
							if((insert is Product)
								&& insert.IsFilesProp(infos[pathsIter].Property)
								&& !thumbIsDisabled)
							{
								insert.SetPictureGuid(
									infos[pathsIter].Property, guid);

								int version = insert.ISObject.VersionID;
								insert.Save();
							}
						}
					}
				}
				catch(Exception exc)
				{
					// Any exception from the lookup, file access, insert, update or save lands
					// here. The entry is recorded, the result drops to WARNING, Error keeps the
					// latest exception, and the loop continues with the next entry.
					ErrorData err = new ErrorData();
					err.Path = infos[pathsIter].Path;
					err.IDISObjectType = infos[pathsIter].IDISObjectType;
					err.Property = infos[pathsIter].Property;
					err.Error = exc;
					err.ExternalID = infos[pathsIter].ExternalID;
					_InValidData.Add(err);
					retVal = EnumFinishState.WARNING;
					Error = exc;
				}

				// Progress is reported after every entry, failed or not, and a cancel request
				// takes effect at the top of the next pass.
				Progress(pathsIter, paths[pathsIter], out cancel);
				if(cancel)
					Cancel = true;

				// This loop runs on the calling thread, so DoEvents lets the UI process pending
				// messages between files.
				Application.DoEvents();
			}

			// An untouched OK is reported to the sub-action as DONE; WARNING is passed on
			// unchanged.
			RunFinishSubAction((retVal == EnumFinishState.OK) ? (EnumFinishState.DONE) : retVal);

			if(DeleteUnreferencedFiles && (retVal != EnumFinishState.SKIP))
			{
				// The cleanup announces its own step. A cancel at this point returns BREAK without
				// running the procedure.
				Next(EnumAction.DELETEUNREFERENCEDFILES.ToString(), 1, EnumFinishState.OK, out cancel);
				if(cancel)
				{
					Cancel = true;
					return EnumFinishState.BREAK;
				}

				const string SP_NAME = "sp_delete_unreferenced_files";
				_Core.DBEngineMod.ExecuteSP(SP_NAME);

				Progress(1, "", out _Cancel); // file name isnt saved after finishing of this action

				RunFinishSubAction(EnumFinishState.DONE);
			}

			if(retVal == EnumFinishState.OK)
			{
				retVal = EnumFinishState.DONE;
			}

			return retVal;
		}

		#endregion

		#region asynchronni importy
		/// <summary>
		/// Entry point for the concurrent import, called on the calling thread. It reads the
		/// manifest like the sequential path, but stores each entry's resolved path in its
		/// PictureInfo. It then runs UploadFilesToDBConcurrentlyAsync on a pool thread and waits
		/// for it in one-second steps while the UI keeps processing messages. The outcome comes
		/// from the shared _result field, and a failed cleanup turns it into ERROR.
		/// </summary>
		private EnumFinishState UploadFilesToDBConcurrently()
		{
			if(_UserData.FilesDownloadSkipped)
			{
				return EnumFinishState.SKIP;
			}

			XmlDocument doc = new XmlDocument();

			if(_UserData.ImportFileInfoPath != string.Empty)
				doc.Load(_UserData.ImportFileInfoPath);
			else
				doc.Load(Path.Combine(
					_UserData.LocalFilesInDir,
					"fileinfos.xml"));

			if(_UserData.ImportFileRootDir != string.Empty)
				_UserData.LocalFilesInDir = _UserData.ImportFileRootDir;

			PictureInfo[] infos = new PictureInfo[doc.DocumentElement.ChildNodes.Count];

			bool cancel;
			// Unlike the sequential path, a cancel here returns BREAK before the manifest entries
			// are even read.
			Next(EnumAction.UPLOADFILESTODB.ToString(), infos.Length, EnumFinishState.OK, out cancel);
			if(cancel)
				return EnumFinishState.BREAK;

			// udela se jeden pruchod, kter nacte xml do promennych pathsa infos
			int iter = 0;
			foreach(XmlNode node in doc.DocumentElement.ChildNodes)
			{
				if(node.NodeType == XmlNodeType.Element)
				{
					// A missing node or a non-numeric ISObjectType throws here, before any file
					// task starts.
					XmlNode path = node.SelectSingleNode("Path");
					string innerPath = PathFunctions.Combine(
						_UserData.LocalFilesInDir, path.InnerText,
						_UserData.AllowLongPathNames);
					infos[iter] = new PictureInfo();
					infos[iter].ExternalID = node.SelectSingleNode("ExternalID").InnerText;
					infos[iter].IDISObjectType = Convert.ToInt32(node.SelectSingleNode("ISObjectType").InnerText);
					infos[iter].Property = node.SelectSingleNode("Property").InnerText;
					infos[iter].Path = innerPath;
					iter++;
				}
			}
			
			// parallel continuous import of files
			var importFileTask = Task.Run(() => UploadFilesToDBConcurrentlyAsync(infos));
			var allTasks = new Task[] { importFileTask };
			// WaitAll with a 1000 ms timeout returns false while the import is still running, and
			// each time DoEvents lets the UI handle messages such as progress and cancel. An
			// exception escaping the import task surfaces here as an AggregateException.
			while(!Task.WaitAll(allTasks, 1000))
			{
				Application.DoEvents(); // update UI for the main thread
			}
			
			// finish states and cleanup
			var retVal = _result;
			// The sub-action is finished with DONE for OK, or with the stored result otherwise;
			// the dispatcher normally has already turned OK into DONE.
			RunFinishSubAction((retVal == EnumFinishState.OK) ? (EnumFinishState.DONE) : retVal);

			if(DeleteUnreferencedFiles && (retVal != EnumFinishState.SKIP))
			{
				Next(
					EnumAction.DELETEUNREFERENCEDFILES.ToString(), 1,
					EnumFinishState.OK, out cancel);
				
				// The try covers the cancel check, the procedure and the progress call. Any
				// exception makes the result ERROR and finishes the sub-action with it.
				try
				{
					if(cancel)
					{
						Cancel = true;
						return EnumFinishState.BREAK;
					}

					const string SP_NAME = "sp_delete_unreferenced_files";
					_Core.DBEngineMod.ExecuteSP(SP_NAME);

					// file name isnt saved after finishing of this action
					Progress(1, "", out cancel);

					RunFinishSubAction(EnumFinishState.DONE);
				}
				catch(Exception)
				{
					retVal = EnumFinishState.ERROR;
					RunFinishSubAction(retVal);
				}
			}
			
			return retVal;
		}
		
		/// <summary>
		/// Dispatcher that drains a queue of manifest entries into four slots, each owning one
		/// business core: slot 0 uses the action's own core and slots 1–3 use clones. For each
		/// entry it waits until some slot's task has completed, starts importFileInDBAsync there
		/// and reports progress. A cancel sets BREAK and stops dispatching; an exception while
		/// dispatching records the entry, sets WARNING and stops. Tasks already started are awaited
		/// before the result is finalised.
		/// </summary>
		private async Task UploadFilesToDBConcurrentlyAsync(
			PictureInfo[] infos)
		{
			_result = EnumFinishState.OK;
			
			// Allocated before the try, so the finally can dispose whatever clones were created
			// even if cloning fails partway through.
			var cores = new BusinessCore[MAX_CONCURRENT_FILES];

			try
			{
				Cancel = false;
				
				Size? maxThumbSize = null;
				// Use thumb resizing
				if(_UserData.ResizeBigProductThumbs)
				{
					if(_UserData.MaxThumbWidth > 0
						&& _UserData.MaxThumbHeight > 0)
					{
						maxThumbSize = new Size(
							_UserData.MaxThumbWidth, _UserData.MaxThumbHeight);
					}
				}

				// copy all infos to concurrent queue
				// (queue is thread safe, array not)
				var infoQueue = new ConcurrentQueue<PictureInfo>(infos);

				// (max. MAX_CONCURRENT_FILES) tasks for importing picture files
				var importTasks = new Task[MAX_CONCURRENT_FILES];
				// The slots start out as completed tasks, so the first four entries are dispatched
				// without any waiting.
				for(int i = 0; i < importTasks.Length; i++)
					importTasks[i] = Task.CompletedTask;

				//prepare private cores
				cores[0] = _Core;
				// Each clone gives its slot a separate database engine, so slots query
				// independently; slot 0 reuses _Core, which the finally leaves alone.
				for(int i = 1; i < importTasks.Length; i++)
					cores[i] = _Core.Clone();

				// import all files in queue asynchronously
				while(!infoQueue.IsEmpty)
				{
					PictureInfo pictInfo;
					if(!infoQueue.TryDequeue(out pictInfo))
						break;

					try
					{
						// look for break
						if(Cancel)
						{
							_result = EnumFinishState.BREAK;
							break;
						}

						// Null entries come from non-element manifest children and are skipped
						// without using a slot.
						if(pictInfo == null)
							continue;

						// Takes the first finished slot. When all four are busy, WhenAny resumes
						// on the first completion and the search repeats. Example: with slots 0–3
						// busy and slot 2 finishing first, the next file goes to slot 2 and its
						// core.
						int availableIndex = Array.FindIndex(importTasks,
							(task) => task.IsCanceled || task.IsCompleted);
						while(availableIndex == -1)
						{
							await Task.WhenAny(importTasks);
							availableIndex = Array.FindIndex(importTasks,
								(task) => task.IsCanceled || task.IsCompleted);
						}

						if(_isBreakOnError.Bool)
						{
							break;
						}

						Task importTask = importFileInDBAsync(
							cores[availableIndex], maxThumbSize,
							pictInfo.Path, pictInfo);

						// The task is stored, not awaited, so the loop keeps dispatching while up
						// to four imports run at once.
						importTasks[availableIndex] = importTask;

						bool cancel = false;
						// Progress shows the number of finished files, which lags behind the
						// number of entries already dispatched.
						Progress((int) _finishedFilesCounter.Int, pictInfo.Path, out cancel);
						if(cancel)
							Cancel = true;
					}
					catch(Exception e)
					{
						// data of not-imported file have to be returned back
						ErrorData errorData = new ErrorData();
						errorData.Error = e;
						if(pictInfo != null)
						{
							errorData.Path = pictInfo.Path;
							errorData.IDISObjectType = pictInfo.IDISObjectType;
							errorData.Property = pictInfo.Property;
							errorData.ExternalID = pictInfo.ExternalID;
						}
						lock(_InValidData)
							_InValidData.Add(errorData);
						_result = EnumFinishState.WARNING;
						
						break;
					}

					pictInfo = null;	// free memory
				}

				// wait for all parallels tasks to complete
				// do not dispose tasks, they will be disposed by Auto GC
				// http://blogs.msdn.com/b/pfxteam/archive/2009/08/02/9841564.aspx
				await Task.WhenAll(importTasks);

				// A WARNING or BREAK set by the loop or by any task is kept; only an untouched OK
				// becomes DONE.
				if(_result == EnumFinishState.OK)
					_result = EnumFinishState.DONE;
			}
			finally
			{
				// dispose cloned cores
				for(int i = 1; i < cores.Length; i++)
				{
					// Only cloned cores that have an engine are disposed; index 0 is never visited
					// because it holds the action's own core.
					if(cores[i] != null && cores[i].DBEngineMod != null)
					{
						cores[i].DBEngineMod.Dispose();
						cores[i] = null;
					}
				}
			}
		}
		
		/// <summary>
		/// Imports one manifest entry on the slot's core, making the same insert-or-update choice
		/// as the sequential path but awaiting the file, database and save calls. Objects that are
		/// already inserted are skipped. Every exception is caught and recorded, so one bad file
		/// does not fault the slot's task. The finished-files counter is incremented whatever
		/// happens.
		/// </summary>
		async Task importFileInDBAsync(
			BusinessCore core,
			Size? maxThumbSize, string aPath, PictureInfo pictInfo)
		{
			try
			{
				ISObjectType type =
					core.GetISObjectType(pictInfo.IDISObjectType);

				ISObjectBase insert =
					await core.GetISObjectByExternalIDAsync(type, pictInfo.ExternalID);

				if(!insert.IsInserted)
				{
					// setting DisableChangeMark before Save() method call
					// do not change ISObject version to avoid smashed versions
					bool changeIsDisabled = core.ImportFromServer;
					if(changeIsDisabled)
					{
						insert.DisableChangeMark();
					}

					bool thumbIsDisabled =
						insert.ThumbIsDisabled(pictInfo.Property);

					// get GUID from file
					string guid = await insert.GetPictureGuidAsync(
						pictInfo.Property);

					bool isProductThumb =
						(insert is Product)
						&& (pictInfo.Property.ToUpper() == "THUMBS");

					if(guid == string.Empty)
					{
						int sublevel = insert.GetPictureSubLevel(
							pictInfo.Property);
						int picttype = insert.GetPictureType(
							pictInfo.Property);
						int level = insert.GetPictureLevel(
							pictInfo.Property);

						int IDOwner = insert.PrimaryKey;
						int? idISObjectType = null;

						EnumPictureLevel pictureLevel = (EnumPictureLevel) insert.GetPictureLevel(
							pictInfo.Property);

						if(pictureLevel == EnumPictureLevel.ISOBJECTHASMANYSQLFILES
							|| pictureLevel == EnumPictureLevel.ISOBJECTHASONESQLFILE
							|| pictureLevel == EnumPictureLevel.APPLICATION)
						{
							idISObjectType = pictInfo.IDISObjectType;
							IDOwner = insert.IDISObject;
						}

						if(isProductThumb)
						{
							guid = await InsertDataAsync(
								core, IDOwner, idISObjectType,
								aPath, level,
								sublevel, picttype, thumbIsDisabled, maxThumbSize);
						}
						else
						{
							guid = await InsertDataAsync(
								core, IDOwner, idISObjectType,
								aPath, level, sublevel, picttype,
								thumbIsDisabled);
						}

						if(guid != string.Empty)
						{
							// Saving goes through setPictureIDAndSaveAsync, which allows one save
							// per object at a time and retries on version conflicts.
							await setPictureIDAndSaveAsync(
								pictInfo, insert, guid, 0);
						}
					}
					else
					{
						if(isProductThumb)
						{
							await UpdateDataAsync(core, aPath, guid, thumbIsDisabled,
								maxThumbSize);
						}
						else
						{
							await UpdateDataAsync(core, aPath, guid, thumbIsDisabled);
						}

						if((insert is Product)
							&& insert.IsFilesProp(pictInfo.Property)
							&& !thumbIsDisabled)
						{
							// As in the sequential path, the GUID is written back and saved only
							// for a product's files property with thumbnails enabled.
							await setPictureIDAndSaveAsync(
								pictInfo, insert, guid, 0);
						}
					}
				}
			}
			catch(Exception exc)
			{
				// data of not-imported file have to be returned back
				ErrorData err = new ErrorData();
				err.Path = pictInfo.Path;
				err.IDISObjectType = pictInfo.IDISObjectType;
				err.Property = pictInfo.Property;
				err.Error = exc;
				err.ExternalID = pictInfo.ExternalID;
				// Concurrent tasks add to this list under its lock.
				lock(_InValidData)
					_InValidData.Add(err);
				// Several tasks may write here at once, but they all write the same WARNING value.
				_result = EnumFinishState.WARNING;
			}
			finally
			{
				_finishedFilesCounter.Inc();
			}
		}
		
		/// <summary>
		/// Sets the GUID on the property, then saves while holding the per-object lock keyed by
		/// LongPrimaryKey. If TryLockAsync with its 5000 argument reports false, a TimeoutException
		/// goes to the caller, which records the file as failed. On EObjectOldVersion the object is
		/// refreshed and the whole step repeated with nesting+1. Attempts run at nesting 0 to 5,
		/// and a conflict at nesting 5 is caught without a retry or rethrow, so the call returns
		/// normally.
		/// </summary>
		async Task setPictureIDAndSaveAsync(
			PictureInfo pictInfo, ISObjectBase isobjectbase, string guid, int nesting)
		{
			await isobjectbase.SetPictureGuidAsync(pictInfo.Property, guid);
			int id = isobjectbase.ISObject.VersionID;
			try
			{
				// forbid concurrent save of the same object
				// this quaranties that object always obtain fresh datagram
				// this means no ObjectIsOldException is expected
				// and not necessary perform Refresh()
				var locked = await _saveLock.TryLockAsync(
					isobjectbase.LongPrimaryKey, 5000);
				if(locked)
				{
					try
					{
						await isobjectbase.SaveAsync(true);
					}
					finally
					{
						_saveLock.Unlock(isobjectbase.LongPrimaryKey);
					}
				}
				else
					throw new TimeoutException(
						"Cannot obtain lock for object to save.");
			}
			catch(EObjectOldVersion)
			{
				// Povolenim transakci ve vnejsim kodu by to nemelo byt nutne

				// Refreshnout hodnotu VersionID a zkusit znova
				if(nesting < 5)
				{
					// Refresh reloads the object, including VersionID, before the GUID is set
					// again and the save is retried.
					await isobjectbase.RefreshAsync();
					await setPictureIDAndSaveAsync(pictInfo, isobjectbase, guid, nesting + 1);
				}
			}
		}
		#endregion asynchronni importy
	}
}
